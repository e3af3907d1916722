/*
 * Keeps the base data for real-time calculation of one security, a daily K-line series and an
 * intraday minute series plus stock info, and SetData routes each incoming series to its slot by
 * data type.
 */
namespace ZenvaDex
{
    using BRITEZA.IndexCenterCore.Common;

    /// <summary>
    /// 实时计算基础数据,在接收实时数据如果基础数据为空则实时获取相关基础数据，180天前交易日对应的日K收盘价，尾日分钟线所有数据
    /// </summary>
    internal sealed class RealTimeBaseData
    {
        public HistoryKData baseDayKData;
        public HistoryKData base5MinKData;
        public StockInfo stockInfo;
        /// <summary>
        /// Starts at zero in both constructors, because the two-argument one chains to the
        /// parameterless one.
        /// </summary>
        public int VisitCount;

        public RealTimeBaseData()
        {
            VisitCount = 0;
        }

        public RealTimeBaseData(HistoryKData baseDayK, HistoryKData base5MinK)
            : this()
        {
            baseDayKData = baseDayK;
            base5MinKData = base5MinK;
        }

        public void SetData(HistoryKData data)
        {
            // Any of the 5 to 30 minute types lands in base5MinKData. Every other type overwrites
            // baseDayKData, including ones not listed here.
            switch (data.type)
            {
                //5,10,15,20,30min
                case DATA_TYPE.DATA_TYPE_5MIN:
                case DATA_TYPE.DATA_TYPE_10MIN:
                case DATA_TYPE.DATA_TYPE_15MIN:
                case DATA_TYPE.DATA_TYPE_20MIN:
                case DATA_TYPE.DATA_TYPE_30MIN:
                    base5MinKData = data;
                    break;
                default:
                    baseDayKData = data;
                    break;
            }
        }
    }
}
