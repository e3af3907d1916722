/*
 * The interface the indicator engine uses to read market data. It covers stock lists from the
 * default range, industry types or plate mappings; date arrays; price and volume series with a
 * chosen adjustment type; bar counts; whole histories; finance items; and stock names. The
 * interface holds no state. Each call names the stock, data type and date window it needs, so one
 * implementation can serve every caller.
 */
using System;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.RENRILIN.Entity;

namespace BRITEZA.IDataProvision
{
    /// <summary>
    /// 行情数据提供接口：日线/分钟线、复权、板块、财务数据
    /// </summary>
    public interface IDataProvider
    {
        //默认股票范围
        StockInfo[] GetDefaultStockRange();
        //按板块取股票，setType为板块的合并方式
        StockInfo[] GetStockInfoByIndustryType(IndustryInfo[] industryTypes, PlateSets setType);
        IndustryInfo[] GetAllIndustryType();
        StockInfo[] GetStockInfoFromPlate(List<StockGroupMappingItem> items);

        //日期序列，preDate/postDate为0表示不限
        long[] GetDateArray(StockInfo s, DATA_TYPE type, long preDate, long postDate);
        /// <summary>
        /// Same as the overload above, but the caller passes the real-time flag explicitly instead
        /// of leaving the choice to the implementation.
        /// </summary>
        long[] GetDateArray(StockInfo s, DATA_TYPE type, long preDate, long postDate, bool useRealTime);
        /// <summary>
        /// Takes no stock argument, only the data type and date window.
        /// </summary>
        long[] GetMaxDateArray(DATA_TYPE type, long preDate, long postDate);

        //行情序列，data_name为high/low/open/close/vol/amount
        float[] GetQuoteData(StockInfo s, string data_name, StockBonusType bonusType, DATA_TYPE type, long preDate, long postDate);
        /// <summary>
        /// Adds a real-time flag to the overload above; data_name takes the same values.
        /// </summary>
        float[] GetQuoteData(StockInfo s, string data_name, StockBonusType bonusType, DATA_TYPE type, long preDate, long postDate, bool isRealTime);
        int GetDataCount(StockInfo s, DATA_TYPE type, long preDate, long postDate);
        HistoryKData GetDataByStockCode(StockInfo s);

        //财务数据
        TransferDataItem GetQuoteFinanceData(StockInfo s, int data_type, REPORT_TYPE type, int offset);
        /// <summary>
        /// Takes one data id rather than a report type and offset, so it has no way to ask for
        /// earlier reports.
        /// </summary>
        TransferDataItem GetLatestQuoteFinanceData(StockInfo s, int data_id);
        string GetStockNameByStockCode(StockInfo s);
    }
}

namespace BRITEZA.IDataProvision.DataInterface
{
    //空命名空间在引用方不可见，需含一个类型（HorizontalCalcFunctions.cs 引用此命名空间）
    internal static class DataInterface
    {
    }
}
