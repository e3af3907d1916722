/*
 * Identifies a security by market and code. Equality and hashing use only those two fields. Two
 * StockInfo objects that differ only in InstrumentType therefore compare equal and act as the same
 * dictionary key.
 */
using System;

namespace BRITEZA.IndexCenterCore.Common
{
    /// <summary>
    /// 市场
    /// </summary>
    public enum MarketType
    {
        SH,                                 //上海
        SZ,                                 //深圳
        /// <summary>
        /// SHSE and MarketDataType_Shanghai are aliases of SH, and SZSE is an alias of SZ, so
        /// Enum.Parse of any of them gives the same value.
        /// </summary>
        SHSE = SH,
        SZSE = SZ,
        MarketDataType_Shanghai = SH
    }

    /// <summary>
    /// 证券品种
    /// </summary>
    public enum InstrumentType
    {
        MarketDataType_Stock,
        MarketDataType_STOCK_North,
        MarketDataType_Snapshot,
        MarketDataType_Quote,
        MarketDataType_INDX,                //基金
        MarketDataType_Bond,
        MarketDataType_Bond_NXBDCg,
        MarketDataType_Bond_NXBDCq,
        MarketDataType_Bond_NXBDCs,
        MarketDataType_Bond_NXBDCz,
        INDEX,                              //指数
        INDEXFUTURES                        //股指期货
    }

    /// <summary>
    /// 证券：代码 + 市场，按值比较（品种不参与比较）
    /// </summary>
    [Serializable]
    public class StockInfo
    {
        public string StockCode { get; set; }
        public MarketType MarketType { get; set; }
        /// <summary>
        /// With an internal setter, only this assembly can assign the kind; ClientDataProvider does
        /// so when reading the list.
        /// </summary>
        public InstrumentType InstrumentType { get; internal set; }

        public static bool Equal(StockInfo a, StockInfo b)
        {
            if (ReferenceEquals(a, b)) return true;
            // If exactly one side is null the result is false; two nulls were already handled by
            // ReferenceEquals.
            if (a == null || b == null) return false;
            return a.MarketType == b.MarketType && a.StockCode == b.StockCode;
        }

        public override bool Equals(object obj)
        {
            // An object of another type becomes null through as, and so compares unequal.
            return Equal(this, obj as StockInfo);
        }

        public override int GetHashCode()
        {
            // XOR of the two hashes. A null code contributes 0, consistent with Equal treating two
            // null codes as equal.
            return MarketType.GetHashCode() ^ (StockCode == null ? 0 : StockCode.GetHashCode());
        }
    }
}
