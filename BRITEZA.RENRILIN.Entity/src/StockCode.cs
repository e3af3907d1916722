/*
 * Identifies a security by exchange and code, with value equality so it can key dictionaries and
 * hash sets. Also defines a plate record and a per-stock mapping from one StockCode to a list of
 * plate ids.
 */
using System;
using System.Collections.Generic;

namespace BRITEZA.RENRILIN.Entity
{
    /// <summary>
    /// 交易所类型
    /// </summary>
    public enum ExchangeType
    {
        SH_STOCK,   //上海
        SZ_STOCK,   //深圳
        SSHA        //上海A股
    }

    /// <summary>
    /// 证券代码：交易所 + 代码，按值比较
    /// </summary>
    public class StockCode
    {
        /// <summary>
        /// Both fields are set only in the constructor, which keeps the hash stable while the
        /// object is a dictionary key.
        /// </summary>
        private ExchangeType exchange;
        private string stockId;

        public StockCode(ExchangeType exchange, string stockId)
        {
            this.exchange = exchange;
            this.stockId = stockId;
        }

        public ExchangeType Exchange
        {
            get { return exchange; }
        }

        public string StockId
        {
            get { return stockId; }
        }

        public override bool Equals(object obj)
        {
            StockCode other = obj as StockCode;
            // Compares exchange and id by value; a subclass instance with equal fields also counts
            // as equal, because the as-cast accepts it.
            return other != null && other.exchange == exchange && other.stockId == stockId;
        }

        public override int GetHashCode()
        {
            // XOR of both hashes, with a null id contributing 0; this agrees with Equals, which
            // treats two null ids as equal.
            return exchange.GetHashCode() ^ (stockId == null ? 0 : stockId.GetHashCode());
        }
    }

    /// <summary>
    /// 板块（StockGroup.db中的一条记录）
    /// </summary>
    public class StockGroupItem
    {
        private int id;
        private string name;

        public StockGroupItem(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public int ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }
    }

    /// <summary>
    /// 个股所属板块（StockGroupMapping.db中的一条记录）
    /// </summary>
    public class StockGroupMappingItem
    {
        /// <summary>
        /// Created once and exposed without a setter, so callers add ids to this list in place.
        /// </summary>
        private List<int> groupIDs = new List<int>();

        public StockCode StockCode { get; set; }

        public List<int> GroupIDs
        {
            get { return groupIDs; }
        }
    }
}
