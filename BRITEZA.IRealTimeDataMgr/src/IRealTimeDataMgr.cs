/*
 * Holds one price snapshot for an index or stock, and declares how callers get today's synthesized
 * K-line for the current quote, the base index or a chosen stock, plus the newest snapshot.
 */
using BRITEZA.IndexCenterCore.Common;


namespace BRITEZA.IRealTimeDataMgr
{
    public class RealTimeData
    {
        /// <summary>
        /// Starts as null until something assigns it, so callers must check it before reading it.
        /// </summary>
        public StockInfo info = null; //指数，或者是个股
        public float High;            //最高价
        public float Low;             //最低价
        public float Open;            //开盘价
        public float Close;           //现价
        public float Rate;            //涨跌幅
        public float ExchargeRate;    //振幅
        public long Date;             //上次更新时间
    }

    public interface IRealTimeDataMgr
    {
        //获取当日合成K线
        HistoryKData GetCurrentQuoteData();

        //获取上证指数当日合成K线
        HistoryKData CurrentBaseQuoteData { get; }

        //获取最近时间的实时指数数据
        RealTimeData GetCurrentQuoteLatestData();

        // 获取指定个股的数据
        HistoryKData GetSpecifiedQuoteData(StockInfo info);
    }
}
