/*
 * Small entity types: a bundle of parts looked up by type, one minute of intraday data, and the
 * chart period enum.
 */
using System;

namespace BRITEZA.RENRILIN.Entity
{
    /// <summary>
    /// 证券资料：由几部分组成（如证券信息），按类型取出其中一部分
    /// </summary>
    public class StockData
    {
        private object[] parts;

        public StockData(params object[] parts)
        {
            this.parts = parts;
        }

        /// <summary>
        /// Returns the first part that is a T, so constructor argument order decides which one wins
        /// when several match. With no match it returns default(T), which is null for classes.
        /// </summary>
        public T Get<T>()
        {
            foreach (object part in parts)
            {
                if (part is T)
                    return (T)part;
            }
            return default(T);
        }
    }

    /// <summary>
    /// 一分钟的分时数据
    /// </summary>
    public class MinuteDataItem
    {
        public int TimeStamp { get; set; }  //时间 HHmm
    }

    /// <summary>
    /// 图的周期
    /// </summary>
    public enum DataPeriods
    {
        M1  //1分钟
    }
}
