/*
 * Data shapes for K-line history. MktData mirrors one fixed-size binary record of a daily file,
 * and HistoryKData holds a whole series as parallel arrays, one per field.
 */
using System;
using System.Runtime.InteropServices;

namespace BRITEZA.IndexCenterCore.Common
{
    /// <summary>
    /// 日线文件中的一条记录（32字节）：日期yyyyMMddHHmm，价格以分为单位，成交量，成交额
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MktData
    {
        /// <summary>
        /// Sequential layout keeps this field order for binary reads. The sizes add up to 8 + 4×4 +
        /// 2×4 = 32 bytes.
        /// </summary>
        public long date;
        public int open;
        public int high;
        public int low;
        public int close;
        public float vol;
        public float value;
    }

    /// <summary>
    /// K线序列
    /// </summary>
    public class HistoryKData
    {
        public StockInfo Stock;
        public StockBonusType bonusType;
        public DATA_TYPE type;
        public float[] highs;
        public float[] opens;
        public float[] lows;
        public float[] closes;
        public float[] vols;
        public float[] amounts;
        public long[] dates;

        /// <summary>
        /// The arrays are stored as given. Nothing checks that they have one common length, so
        /// index i is the same bar in every array only if the caller keeps them aligned.
        /// </summary>
        public HistoryKData(StockInfo stock, StockBonusType bonusType, DATA_TYPE type, float[] highs, float[] opens, float[] lows, float[] closes, float[] vols, float[] amounts, long[] dates)
        {
            this.Stock = stock;
            this.bonusType = bonusType;
            this.type = type;
            this.highs = highs;
            this.opens = opens;
            this.lows = lows;
            this.closes = closes;
            this.vols = vols;
            this.amounts = amounts;
            this.dates = dates;
        }
    }
}
