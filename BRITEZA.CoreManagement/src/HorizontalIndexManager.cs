/*
 * Keeps a name-keyed table of horizontal indexes and computes them incrementally; each index is
 * one value per date taken across a range of stocks. CalcHorizontalIndex picks the stocks from the
 * index's industry list and keeps, per date, those passing an optional script condition. It then
 * evaluates the index's named output for each kept stock and reduces the values per date with the
 * chosen counting method. Only dates after the index's MaxTime are computed, and the new values
 * are appended to the stored history. Add, load and delete keep this table, the shared
 * RegisterTable and OtherIndexDataSource in step, and the table is persisted to a file in the
 * application base directory.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using BRITEZA.IndexCenterCore;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IDataProvision;
using System.IO;

namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// 横向指标管理器
    /// </summary>
    internal sealed class HorizontalIndexManager : IHorizontalIndexManager
    {
        /// <summary>
        /// 横向指标名称和横向指标对象的映射表
        /// </summary>
        private Dictionary<string, HorizontalIndex> index_table;

        /// <summary>
        /// 横向指标管理器构造
        /// </summary>
        public HorizontalIndexManager()
        {
            // The table starts empty and LoadHorizontalIndex replaces it with the file contents.
            // sysdir is the base directory of the running application domain and locates that
            // file.
            index_table = new Dictionary<string, HorizontalIndex>();
            sysdir = AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// 计算横向指标值
        /// </summary>
        /// <param name="indexname">横向指标名称</param>
        /// <param name="type">日期类型</param>
        /// <param name="beginDate">横向指标起始日期</param>
        /// <param name="endDate">横向指标结束日期</param>
        /// <param name="rate">计算进度</param>
        /// <returns>横向指标计算结果</returns>
        public HorizontalIndexResult CalcHorizontalIndex(string indexname,DATA_TYPE type,long beginDate,long endDate,ref float rate,ref bool runing)
        {
            // Returns null for an unknown name, a null table entry, a missing stock range or a
            // condition with parse errors. rate reports progress from 0 to 1, and runing is polled
            // after each stock or date; once it is false the method stops and returns the
            // previously stored result without updating the index.
            if (!index_table.ContainsKey(indexname))
            {
                return null;
            }
            HorizontalIndex horizontalIndex = index_table[indexname];
            if (horizontalIndex == null)
            {
                return null;
            }
            IDataProvider dataProvider = CommonDataSource.DataSource;
            StockInfo[] stockRanges = null;
            // An index with no industries covers the data provider's default stock range;
            // otherwise it covers the stocks of the listed industries, requested together with
            // PlateSet.
            if (horizontalIndex.PlateList == null || horizontalIndex.PlateList.Count == 0)
            {
                stockRanges = dataProvider.GetDefaultStockRange();
            }
            else
            {
                stockRanges = dataProvider.GetStockInfoByIndustryType(horizontalIndex.PlateList.ToArray(), horizontalIndex.PlateSet);
            }
            if (stockRanges == null)
            {
                return null;
            }
            List<SelectedStockItem> selectedItem = null;
            // This is the stored history, or null if nothing has been computed yet, and it is what
            // every early stop returns.
            HorizontalIndexResult result = GetHisHorizontalIndexResult(horizontalIndex);
            // Dates at or before maxTime are already in the history and are skipped below, so each
            // run computes only new dates.
            long maxTime = horizontalIndex.MaxTime;
            IAccessCore accessCore = IAccessCoreFactory.GetInstance();
            // Both maps are keyed by date. satisfiedStock collects the stocks that pass the
            // condition on a date, and unsatisfiedStock those that fail it.
            Dictionary<long, List<StockInfo>> satisfiedStock = new Dictionary<long, List<StockInfo>>();
            Dictionary<long, List<StockInfo>> unsatisfiedStock = new Dictionary<long, List<StockInfo>>();

            ///如果选股条件为空，使用全部股票范围。
            if(horizontalIndex.ConditionText==null || horizontalIndex.ConditionText.Text=="")
            {
                for (int i = 0; i < stockRanges.Length; i++)
                {
                    // The first phase moves rate from 0 toward 0.5: with 200 stocks, i = 50 gives
                    // 50 / 400 = 0.125.
                    rate = (float)i / (stockRanges.Length * 2);
                    StockInfo stockInfo = stockRanges[i];
                    long[] dateArray = dataProvider.GetDateArray(stockInfo, type, beginDate, endDate);
                    if (dateArray == null)
                    {
                        continue;
                    }
                    int length = dateArray.Length;
                    // A stock is listed only on dates that its own date array contains, so a stock
                    // missing a date is absent from that date's list.
                    for (int j = 0; j < length; j++)
                    {
                        if (dateArray[j] <= maxTime)
                        {
                            continue;
                        }
                        long t = dateArray[j];
                        if (!satisfiedStock.ContainsKey(t))
                        {
                            satisfiedStock.Add(t, new List<StockInfo>());
                        }
                        satisfiedStock[t].Add(stockInfo);
                    }
                    // Stopping here leaves MaxTime and the history unchanged.
                    if (!runing)
                    {
                        return result;
                    }
                }
            }
            else
            {
                StringReader reader = new StringReader(horizontalIndex.ConditionText.Text);
                // The condition is parsed once and the compiled unit is reused for every stock;
                // any parse error aborts with null.
                IParser parser = ParserFactory.CreateParser(SupportedLanguage.BRITEZAScript, reader);
                parser.Parse();
                IComplieUnit unit = parser.ComplieUnit;
                if (parser.Errors.count != 0)
                {
                    return null;
                }
                for (int i = 0; i < stockRanges.Length; i++)
                {
                    rate = (float)i / (stockRanges.Length * 2);
                    StockInfo stockInfo = stockRanges[i];
                    long[] dateArray = dataProvider.GetDateArray(stockInfo, type, beginDate, endDate);
                    if (dateArray == null)
                    {
                        continue;
                    }
                    IndexResultSet resultSet = accessCore.GetIdxResult(stockInfo, unit, null, StockBonusType.FORWARD, type, beginDate, endDate,false,false);
                    if (resultSet == null || resultSet.Lines == null || resultSet.Lines.Count == 0)
                    {
                        continue;
                    }
                    // Only the first output line of the condition decides; CheckCondition is what
                    // requires exactly one output.
                    OutputLines outPutResult = resultSet.Lines[0];
                    if (outPutResult.ValueType == Value_Type.ARRAY)
                    {
                        float[] results = outPutResult.CurrentValues;
                        // results and dateArray share the index j, which relies on the condition
                        // output having one value per date of the stock.
                        int length = outPutResult.Length;
                        for (int j = 0; j < length; j++)
                        {
                            long t = dateArray[j];
                            if (t <= maxTime)
                            {
                                continue;
                            }
                            // NaN or 0 means the condition failed on that date; any other value,
                            // negative values included, means it passed.
                            if (float.IsNaN(results[j]) || results[j] == 0)
                            {
                                if (!unsatisfiedStock.ContainsKey(t))
                                {
                                    unsatisfiedStock.Add(t, new List<StockInfo>());
                                }
                                unsatisfiedStock[t].Add(stockInfo);
                            }
                            else
                            {
                                if (!satisfiedStock.ContainsKey(t))
                                {
                                    satisfiedStock.Add(t, new List<StockInfo>());
                                }
                                satisfiedStock[t].Add(stockInfo);
                            }
                        }
                    }
                    else if (outPutResult.ValueType == Value_Type.VALUE)
                    {
                        // A single value applies to every date of the stock, so the stock lands
                        // wholly in one map for all its new dates.
                        int length = dateArray.Length;
                        float results = outPutResult.CurrentValue;
                        for (int j = 0; j < length; j++)
                        {
                            long t = dateArray[j];
                            if (t <= maxTime)
                            {
                                continue;
                            }
                            if (float.IsNaN(results) || results == 0)
                            {
                                if (!unsatisfiedStock.ContainsKey(t))
                                {
                                    unsatisfiedStock.Add(t, new List<StockInfo>());
                                }
                                unsatisfiedStock[t].Add(stockInfo);
                            }
                            else
                            {
                                if (!satisfiedStock.ContainsKey(t))
                                {
                                    satisfiedStock.Add(t, new List<StockInfo>());
                                }
                                satisfiedStock[t].Add(stockInfo);
                            }
                        }
                    }
                    if (!runing)
                    {
                        return result;
                    }
                }
            }
            // Under cut or clear handling, a date's list becomes the whole stock range minus the
            // stocks that failed on that date. Stocks with no output for that date therefore stay
            // in and get their value from GetValueByDate. Example: in range {A,B,C}, A passes and
            // B fails on a date while C has no data there, so the list becomes {A,C}. Dates on
            // which no stock passed are not keys of satisfiedStock and stay out.
            if (horizontalIndex.EmptyType == EmptyValue.CUT_PROCESSING || horizontalIndex.EmptyType == EmptyValue.CLEAR_PROCESSING)
            {
                foreach (KeyValuePair<long, List<StockInfo>> p in satisfiedStock)
                {
                    long t = p.Key;
                    List<StockInfo> stocks = p.Value;
                    stocks.Clear();
                    stocks.AddRange(stockRanges);
                    if (!unsatisfiedStock.ContainsKey(t))
                    {
                        continue;
                    }
                    foreach (StockInfo stock in unsatisfiedStock[t])
                    {
                        stocks.Remove(stock);
                    }
                }
            }
            // With nothing new to compute, the history is returned, CalcTime is stamped and
            // MaxTime stays as it was.
            if (satisfiedStock.Count == 0)
            {
                rate = 1;
                horizontalIndex.CalcTime = DateTime.Now;
                horizontalIndex.MaxTime = maxTime;
                return result;
            }
            // Turns the map into items sorted by ascending date, so results are appended in time
            // order and the last item holds the newest date.
            selectedItem = SelectSatisfiedStockInfo(satisfiedStock);
            List<TransferDataItem> resultList = new List<TransferDataItem>();
            // IndexName is either an index name or "name.output". The first part selects the index
            // to evaluate, and an optional second part selects its output line by Name, falling
            // back to the first line when none matches.
            string[] varArray = horizontalIndex.IndexName.Split('.');
            // These are per-stock caches: each stock's values and dates are fetched once for the
            // whole range and then looked up by date. A null cached value marks a stock with no
            // usable output.
            Dictionary<StockInfo, float[]> cacheTable = new Dictionary<StockInfo, float[]>();
            Dictionary<StockInfo, long[]> cacheTableData = new Dictionary<StockInfo, long[]>();
            rate = 0.5f;
            int count = selectedItem.Count;
            for(int i=0;i<count;i++)
            {
                // The second phase moves rate from 0.5 toward 1: with 10 dates, i = 4 gives 0.5 +
                // 4/20 = 0.7.
                rate = 0.50f + (float)i / (count * 2);
                StockInfo[] sList = selectedItem[i].StockList;
                long date = selectedItem[i].Date;
                float[] results = new float[sList.Length];
                for (int j = 0; j < sList.Length; j++)
                {
                    StockInfo stockInfo = sList[j];
                    IndexResultSet resultSet=null;
                    if (cacheTable.ContainsKey(stockInfo))
                    {
                        float[] cachevalues= cacheTable[stockInfo];
                        if (cachevalues == null)
                        {
                            results[j] = float.NaN;
                            continue;
                        }
                        else
                        {
                            results[j] = GetValueByDate(cachevalues, cacheTableData[stockInfo], date, horizontalIndex.EmptyType);
                        }
                    }
                    else
                    {
                        long[] dateArray = dataProvider.GetDateArray(stockInfo, type, beginDate, endDate);
                        // A stock without dates is not cached, so it is queried again for every
                        // later date. It has no value (NaN), or 0 under clear handling, as a missing date.
                        if (dateArray == null||dateArray.Length==0)
                        {
                            results[j] = horizontalIndex.EmptyType == EmptyValue.CLEAR_PROCESSING ? 0 : float.NaN;
                            continue;
                        }
                        // The index is evaluated over the full beginDate to endDate range, not
                        // just the new dates, so GetValueByDate can pick any date from the cached
                        // values.
                        resultSet = accessCore.GetIdxResult(stockInfo, varArray[0], null, StockBonusType.FORWARD,type, beginDate, endDate,false);
                        if (resultSet != null && resultSet.Lines != null && resultSet.Lines.Count != 0)
                        {
                            OutputLines outPutResult = resultSet.Lines[0];
                            if (varArray.Length == 2)
                            {
                                foreach (OutputLines l in resultSet.Lines)
                                {
                                    if (varArray[1] == l.Name)
                                    {
                                        outPutResult = l;
                                        break;
                                    }
                                }
                            }
                            if (outPutResult.ValueType == Value_Type.ARRAY)
                            {
                                // An empty array output is cached as null, so the stock yields NaN
                                // on every later date without another query.
                                if (outPutResult.CurrentValues == null || outPutResult.Length == 0)
                                {
                                    results[j] = float.NaN;
                                    cacheTable.Add(stockInfo, null);
                                    continue;
                                }
                                float[] singleResult = outPutResult.CurrentValues;
                                cacheTable.Add(stockInfo, singleResult);
                                cacheTableData.Add(stockInfo, dateArray);
                                results[j] = GetValueByDate(singleResult, dateArray, date, horizontalIndex.EmptyType);
                            }
                            else if (outPutResult.ValueType == Value_Type.VALUE)
                            {
                                // A single-value output is expanded to one copy per date so that
                                // it can be looked up like an array output.
                                float[] singleResult = new float[dateArray.Length];
                                float v = outPutResult.CurrentValue;
                                for (int n = 0; n < dateArray.Length; n++)
                                {
                                    singleResult[n] = v;
                                }
                                cacheTable.Add(stockInfo, singleResult);
                                cacheTableData.Add(stockInfo, dateArray);
                                results[j] = GetValueByDate(singleResult, dateArray, date, horizontalIndex.EmptyType);
                            }
                            else
                            {
                                results[j] = float.NaN;
                                cacheTable.Add(stockInfo, null);
                            }
                        }
                        else
                        {
                            results[j] = float.NaN;
                            cacheTable.Add(stockInfo, null);
                        }
                    }
                }
                // One number per date comes from reducing this date's stock values with the
                // index's counting method.
                float dateTotal = CalcHorizontalIndexByFunc(sList, stockRanges.Length, results, horizontalIndex.EmptyType, horizontalIndex.CountingMedthod);
                TransferDataItem item = new TransferDataItem();
                item.value = dateTotal;
                item.date = date;
                resultList.Add(item);
                if (!runing)
                {
                    return result;
                }
            }
            if (resultList.Count == 0)
            {
                rate = 1;
                horizontalIndex.CalcTime = DateTime.Now;
                horizontalIndex.MaxTime = maxTime;
                return result;
            }
            cacheTable.Clear();
            List<TransferDataItem> indexResult = new List<TransferDataItem>();
            // New values go after the old ones. Since only dates after the old MaxTime were
            // computed, the combined list stays in date order.
            if (result != null)
            {
                for(int i=0;i<result.IndexValues.Length;i++)
                {
                    indexResult.Add(result.IndexValues[i]);
                }
            }
            else
            {
                result = new HorizontalIndexResult();
            }
            for(int i=0;i<resultList.Count;i++)
            {
                indexResult.Add(resultList[i]);
            }
            rate = 1;
            horizontalIndex.CalcTime = DateTime.Now;
            // MaxTime moves to the newest computed date, which is the last item of the date-sorted
            // list, so the next run resumes after it.
            horizontalIndex.MaxTime = selectedItem[selectedItem.Count-1].Date;
            horizontalIndex.IndxResult=indexResult.ToArray();
            // The data source entry is replaced wholesale with the full combined history.
            OtherIndexDataSource.DeleteIndex(horizontalIndex.Name);
            OtherIndexDataSource.AddIndexData(horizontalIndex.Name, horizontalIndex.IndxResult);
            // The returned object is new and carries the index's display settings and the complete
            // history, not only the new dates.
            HorizontalIndexResult r = new HorizontalIndexResult();
            r.IndexColor = horizontalIndex.IndexColor;
            r.LineWidth = horizontalIndex.LineWidth;
            r.Style = horizontalIndex.Style;
            r.IndexValues = horizontalIndex.IndxResult;
            return r;
        }

        private string sysdir;

        /// <summary>
        /// 保存横向指标文件
        /// </summary>
        public bool SaveHorizontalIndex()
        {
            // Writes the whole table, each index with its computed history, to statisticfml.dat in
            // the base directory. The return value is whatever Utility.SerializeObject reports.
            string file = sysdir +"\\statisticfml.dat";
            if (Utility.SerializeObject(file, index_table))
                return true;
            return false;
        }

        /// <summary>
        /// 加载横向指标文件
        /// </summary>
        public void LoadHorizontalIndex()
        {
            string file = sysdir + "\\statisticfml.dat";
            // The table is replaced, not merged, and an empty table is used when the deserializer
            // returns null.
            index_table.Clear();
            index_table = Utility.DeserializeObject<Dictionary<string, HorizontalIndex>>(file);
            if (index_table == null)
            {
                index_table = new Dictionary<string, HorizontalIndex>();
            }
            foreach (HorizontalIndex index in index_table.Values)
            {
                // Names already in the shared RegisterTable stay in this table but are not
                // registered or given data again.
                if (!RegisterTable.RegisterIndexTable.ContainsKey(index.Name))
                {
                    RegisterTable.RegisterIndexTable.Add(index.Name, index);
                    OtherIndexDataSource.AddIndexData(index.Name, index.IndxResult);
                }
            }
        }

        /// <summary>
        /// 添加横向指标
        /// </summary>
        /// <param name="index">横向指标对象</param>
        /// <param name="errmsg">错误消息</param>
        public bool AddHorizontalIndex(HorizontalIndex index,out string errmsg)
        {
            // Uniqueness is checked against the shared RegisterTable rather than this class's own
            // table. The new index is not written to disk here; SaveHorizontalIndex does that.
            if (RegisterTable.RegisterIndexTable.ContainsKey(index.Name))
            {
                errmsg = "同名指标已存在";
                return false;
            }
            index_table.Add(index.Name, index);
            RegisterTable.RegisterIndexTable.Add(index.Name, index);
            OtherIndexDataSource.AddIndexData(index.Name, index.IndxResult);
            errmsg = "";
            return true;
        }

        /// <summary>
        /// 重置横向指标
        /// </summary>
        /// <param name="name">横向指标名称</param>
        public void ResetHorizontalIndex(string name)
        {
            if (!index_table.ContainsKey(name))
            {
                return;
            }
            HorizontalIndex index = index_table[name];
            // Zeroing MaxTime and dropping the history makes the next CalcHorizontalIndex
            // recompute every date in its range from scratch. The change stays in memory only
            // until SaveHorizontalIndex runs.
            index.MaxTime = 0;
            index.IndxResult = null;
        }

        /// <summary>
        /// 根据名称获取横向指标
        /// </summary>
        /// <param name="name">横向指标名称</param>
        public HorizontalIndex GetIndexByName(string name)
        {
            if (index_table.ContainsKey(name))
            {
                return index_table[name];
            }
            return null;
        }

        /// <summary>
        /// 删除横向指标
        /// </summary>
        public void DeleteHorizontalIndex(string name)
        {
            // Removal from the shared registry and the data source happens even when the name is
            // not in this table, and the file is rewritten at once.
            if(index_table.ContainsKey(name))
            {
                index_table.Remove(name);
            }
            RegisterTable.RegisterIndexTable.Remove(name);
            OtherIndexDataSource.DeleteIndex(name);
            SaveHorizontalIndex();
        }

        /// <summary>
        /// 横向指标列表
        /// </summary>
        public IList<string> IndexList
        {
                get
                {
                    // Builds a fresh list on each call, so callers can change it without touching
                    // the table.
                    IList<string> list = new List<string>();
                    foreach (var node in index_table)
                    {
                        list.Add(node.Key);
                    }
                    return list;
                }
        }

        public IList<HorizontalIndex> Indexes
        {
            get
            {
                // This is also a fresh list, but the HorizontalIndex objects in it are the live
                // ones held in the table.
                IList<HorizontalIndex> list = new List<HorizontalIndex>();
                foreach (var node in index_table)
                {
                    list.Add(node.Value);
                }
                return list;
            }
        }

        /// <summary>
        /// 检查横向指标名称是否可用
        /// </summary>
        /// <param name="name">横向指标名称</param>
        public bool ContainIndexName(string name)
        {
            // Returns true when the name is already registered, that is, when it is taken.
            return RegisterTable.RegisterIndexTable.ContainsKey(name);
        }

        public string GetMethodName(CountingMethods method)
        {
            // Unknown methods get an empty string.
            string methodname = "";
            switch (method)
            {
                case CountingMethods.AVERAGE:
                    methodname = "平均值"; break;
                case CountingMethods.MAX:
                    methodname = "最大值"; break;
                case CountingMethods.MIN:
                    methodname = "最小值"; break;
                case CountingMethods.NUM_PERCENT:
                    methodname = "股票比例"; break;
                case CountingMethods.NUM_TOTAL:
                    methodname = "股票数量"; break;
                case CountingMethods.TOTAL:
                    methodname = "总和"; break;
                default:
                    break;
            }
            return methodname;
        }

        /// <summary>
        /// 判断是否系统指标
        /// </summary>
        /// <param name="name">指标名称</param>
        public bool IsSystemIndex(string name)
        {
            // Null or unknown names count as non-system.
            if (name == null)
                return false;
            if (!index_table.ContainsKey(name))
                return false;
            return index_table[name].SystemIndex;
        }

        /// <summary>
        /// 排序满足选股条件的股票列表
        /// </summary>
        /// <param name="conditionResult">选股条件的计算结果，如果选股条件为空，使用全部股票范围。</param>
        private List<SelectedStockItem> SelectSatisfiedStockInfo(Dictionary<long, List<StockInfo>> conditionResult)
        {
            // Makes one item per date key, holding that date's stocks as an array. Sort uses
            // SelectedStockItem.CompareTo, which orders by date.
            List<SelectedStockItem> result = new List<SelectedStockItem>();
            foreach (KeyValuePair<long, List<StockInfo>> pair in conditionResult)
            {
                SelectedStockItem item = new SelectedStockItem(pair.Key);
                item.StockList = pair.Value.ToArray();
                result.Add(item);
            }
            result.Sort();
            return result;
        }

        /// <summary>
        /// 根据横向计算函数，计算得到当日横向指标的值
        /// </summary>
        private float CalcHorizontalIndexByFunc(StockInfo[] stocks, int stockTotalNum, float[] results, EmptyValue type, CountingMethods method)
        {
            // Each counting method maps to one function of HorizontalCalcFunctions over the
            // per-stock values, and an unlisted method gives NaN.
            switch (method)
            {
                case CountingMethods.MAX:
                    return HorizontalCalcFunctions.Max(results);
                case CountingMethods.MIN:
                    return HorizontalCalcFunctions.Min(results);
                case CountingMethods.TOTAL:
                    return HorizontalCalcFunctions.Sum(results);
                case CountingMethods.NUM_TOTAL:
                    return HorizontalCalcFunctions.CalcStockNum(results);
                case CountingMethods.AVERAGE:
                    return HorizontalCalcFunctions.Average(results);
                case CountingMethods.NUM_PERCENT:
                    return HorizontalCalcFunctions.StockNumPercent(results);
            }
            return float.NaN;
        }

        /// <summary>
        /// 获取最后一次计算过的指标值
        /// </summary>
        private HorizontalIndexResult GetHisHorizontalIndexResult(HorizontalIndex index)
        {
            // An index that was never computed, or was reset, has no history and yields null.
            if (index.IndxResult == null)
            {
                return null;
            }
            HorizontalIndexResult result = new HorizontalIndexResult();
            result.IndexValues = index.IndxResult;
            result.LineWidth = index.LineWidth;
            result.Style = index.Style;
            result.IndexColor = index.IndexColor;
            return result;
        }
        /// <summary>
        /// 校验选股横向指标条件
        /// </summary>
        public bool CheckCondition(string conditionText,out string err)
        {
            // An empty condition is valid and means every stock in range qualifies.
            if (conditionText == null || conditionText=="")
            {
                err = "";
                return true;
            }
            StringReader reader = new StringReader(conditionText);
            IParser parser = ParserFactory.CreateParser(SupportedLanguage.BRITEZAScript, reader);
            parser.Parse();
            // A condition passes only if it parses without errors and has exactly one output.
            if (parser.Errors.count == 0 && checkOutLineNum(parser.ComplieUnit))
            {
                err = "";
                return true;
            }
            if (parser.Errors.count == 0)
            {
                err = "选股条件必须只有一个输出";
                return false;
            }
            // Only the first parse error is reported, as 行, its line number, a colon and the
            // message.
            StringBuilder sb = new StringBuilder();
            sb.Append("行");
            sb.Append(parser.Errors.ErrorList[0].Line.ToString() + ": ");
            sb.Append(parser.Errors.ErrorList[0].ErrorMessage);
            err = sb.ToString();
            return false;
        }

        private bool checkOutLineNum(IComplieUnit unit)
        {
            // A null unit, or an output list that is null or not exactly one entry long, fails.
            if (unit == null)
                return false;
            if (unit.OutputList != null && unit.OutputList.Count==1)
            {
                return true;
            }
            return false;
        }

        private float GetValueByDate(float[] array, long[] date, long key, EmptyValue type)
        {
            bool found = false;
            // found tells whether key occurs in date, and idx is used whether or not it does.
            int idx = Utility.BinarySearch(date, key, ref found);
            if (!found)
            {
                switch (type)
                {
                    // With cut handling, a missing date takes the value at the returned index,
                    // except that index 0 gives NaN.
                    case EmptyValue.CUT_PROCESSING:
                        {
                            if (idx == 0)
                            {
                                return float.NaN;
                            }
                            return array[idx];
                        }
                    // Retain handling leaves a missing date as NaN and clear handling turns it
                    // into 0; any other empty type falls through to the value at idx.
                    case EmptyValue.RETAIN_PROCESSING:
                        return float.NaN;
                    case EmptyValue.CLEAR_PROCESSING:
                        return 0;
                }
            }
            return array[idx];
        }

        private int GetInnerCode(StockInfo s)
        {
            // Builds a number from market and code: SZ adds 1000000 and SH adds 2000000, and a
            // numeric code is added on top, so SH code 600000 gives 2600000. A non-numeric code
            // leaves only the market part.
            int number = 0;
            switch (s.MarketType)
            {
                case MarketType.SZ:
                    number += 1000000;
                    break;
                case MarketType.SH:
                    number += 2000000;
                    break;
                default:
                    break;
            }
            int code = 0;
            if (int.TryParse(s.StockCode, out code))
                number += code;
            return number;
        }
    }
}
