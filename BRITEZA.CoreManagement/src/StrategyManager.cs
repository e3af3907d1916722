/*
 * Keeps a name-keyed table of trading strategies, runs their buy and sell conditions over stocks,
 * and manages evaluation results and stock groups saved on disk. Each strategy's buy and sell
 * condition texts are parsed into compile units. The index core runs them per stock, and the
 * results become signal dates. When a strategy has a winner/loser exit rule, each buy date is
 * walked forward over high and low quotes to find its exit. Single-stock queries, market screening
 * and evaluation share this path; evaluation also fills a ProfitStatistic, then derives features,
 * trade rows and per-date signal counts from the collected results. InitStrategys must run before
 * lookups find anything, and table changes reach disk only through SaveStrategys.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IndexCenterCore;
using System.IO;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using BRITEZA.IDataProvision;



namespace BRITEZA.CoreManagement
{
    /// <summary>
    /// Strategy names are mirrored into RegisterTable.RegisterStyTable by InitStrategys,
    /// AddStrategy and DeleteStrategy, so those three keep the table and the register in step.
    /// </summary>
    internal sealed class StrategyManager:IStrategyManager
    {


        #region public functions

        /// <summary>
        /// Returns null only for an unknown name; otherwise it always returns a StrategyResult,
        /// whose SelectedDates and display settings stay unset when neither condition yields dates.
        /// It runs over the full date range (begin and end both 0) with real-time data. It passes a
        /// null ProfitStatistic, so no statistics are gathered, and it records every exit hit for
        /// each buy date.
        /// </summary>
        public StrategyResult GetStrategyResultByStockInfo(StockInfo info, string strategyName, DATA_TYPE type)
        {
         
            if (!strategyTable.ContainsKey(strategyName))
                return null;

            IDataProvider dp = CommonDataSource.DataSource;

            Strategy sty = strategyTable[strategyName];
            string buyerIndexText = sty.GetBuyerIndexText();
            string sellerIndexText = sty.GetSellerIndexText();

            StrategyPrimitiveResult res = null;

            StrategyResult resAfter = new StrategyResult();
            ProfitStatistic pst = null;

            long[] buyerDates = null;
            long[] sellerDates = null;

            BuyerResult[] buyerResults = null;


            // Each side is compiled again on every call; a text that fails to parse leaves its
            // dates null rather than throwing.
            if (buyerIndexText != "")
            {
                BRITEZA.IndexCenterCore.IComplieUnit cu = ComplieText(buyerIndexText);
                if (cu != null)
                    buyerDates = CalcConditionResult(info, cu, StockBonusType.Price, type, 0, 0, true);
            }
            if (sellerIndexText != "")
            {
                BRITEZA.IndexCenterCore.IComplieUnit cu = ComplieText(sellerIndexText);
                if (cu != null)
                    sellerDates = CalcConditionResult(info, cu, StockBonusType.Price, type, 0,0, true);
            }

            // Exit points are searched only when the strategy has a winner/loser rule and at least
            // one buy date exists; pst is still null here, so CalcDependenceSellerPoint skips its
            // statistics.
            if (sty.WinnerLoserSellerpoint != null)
            {
                if (buyerDates!= null && buyerDates.Length != 0)
                    buyerResults = CalcDependenceSellerPoint(info, sty, buyerDates, StockBonusType.Price, type, ref pst, ExecuteSingleAddSellPoint, true);


            }
            // Without an exit rule each buy date becomes a bare BuyerResult with no prices, so
            // callers get the same array type either way.
            if (buyerResults == null && buyerDates != null && buyerDates.Length!=0)
            {
                buyerResults = new BuyerResult[buyerDates.Length];
                for (int i = 0; i < buyerDates.Length ; i++)
                {
                    buyerResults[i] = new BuyerResult();
                    buyerResults[i].BuyerDate = buyerDates[i];
                }
            }
            // Display settings are copied only when there is something to show; an empty seller
            // array still counts, since only null is tested.
            if (buyerResults != null|| sellerDates !=null)
            {
                
                res = new StrategyPrimitiveResult(info, buyerResults, sellerDates);
                resAfter.SelectedDates = res;
                resAfter.Comment = sty.Comment;
                resAfter.CommentColor = sty.CommentColor;
                resAfter.ShowComment = sty.ShowComment;
                resAfter.IconId = sty.IconId;
                resAfter.IconColor = sty.IconColor;
                resAfter.ShowIcon = sty.ShowIcon;
                resAfter.ShowStyle = sty.ShowStyle;
                resAfter.Type = sty.ShowType;
            }

            return resAfter;
        }
        /// <summary>
        /// Replaces the table with whatever strategy.dat under the application directory holds. On
        /// a missing or unreadable file the table becomes empty and false is returned, with the
        /// register left untouched. Names already in the register keep their existing flag.
        /// </summary>
        public bool InitStrategys()
        {
            string path = sysdir + @"\strategy.dat";
            strategyTable.Clear();
            strategyTable = Utility.DeserializeObject<Dictionary<string , Strategy>>(path);

            if (strategyTable == null)
            {
                strategyTable = new Dictionary<string, Strategy>();
                return false;
            }

            foreach (Strategy str in strategyTable.Values)
            {
                if(!RegisterTable.RegisterStyTable.ContainsKey(str.StrategyName))
                    RegisterTable.RegisterStyTable.Add(str.StrategyName, str.SystemStrategy);
            }

            return true;
        }
        /// <summary>
        /// Always returns true, even for an unknown name. The removal lives in memory only until
        /// SaveStrategys writes the table.
        /// </summary>
        public bool DeleteStrategy(string name)
        {
            if (strategyTable.ContainsKey(name))
            {
                strategyTable.Remove(name);
                RegisterTable.RegisterStyTable.Remove(name);
            }
            return true;
        }
        /// <summary>
        /// Writes the whole table to the same strategy.dat that InitStrategys reads, and returns
        /// the serializer's success flag unchanged.
        /// </summary>
        public bool SaveStrategys()
        {
            string path = sysdir + @"\strategy.dat";
            if (Utility.SerializeObject(path, strategyTable))
                return true;

            return false;
        }
        /// <summary>
        /// Null and unknown names both give null, so callers cannot tell them apart.
        /// </summary>
        public Strategy GetStrategyByName(string name)
        {
            if (name == null)
                return null;
            if (strategyTable.ContainsKey(name))
                return strategyTable[name];
            
            return null;
        }
        public bool ContainStrategy(string name)
        {
            if (name == null)
                return false;

            return strategyTable.ContainsKey(name);
        }
        /// <summary>
        /// A duplicate name leaves both tables unchanged and returns false; the first strategy
        /// stored under a name stays.
        /// </summary>
        public bool AddStrategy(Strategy sty)
        {
           if (!strategyTable.ContainsKey(sty.StrategyName))
            {
                strategyTable.Add(sty.StrategyName, sty);
                RegisterTable.RegisterStyTable.Add(sty.StrategyName, sty.SystemStrategy);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Screens a stock range and returns each stock with at least one buy or seller date in
        /// [beginDate, endDate]. An empty or null plateList means the provider's default range;
        /// otherwise the method uses stocks of the listed SW industries. Both conditions are
        /// compiled once before the loop. rate and running are shared with the caller. rate is set
        /// to i/len before stock i is scanned, so with 200 stocks it ends at 199/200 = 0.995.
        /// Clearing running stops the scan after the current stock.
        /// </summary>
        public IList<StockInfo> ExcuteSingleStrategy(string strategyname, StockBonusType bonusType, DATA_TYPE type, List<IndustryInfo> plateList, long beginDate, long endDate, ref float rate, ref bool running)
        {
            if (!strategyTable.ContainsKey(strategyname))
                return null;

            IDataProvider dp = CommonDataSource.DataSource;

            Strategy sty = strategyTable[strategyname];
            IList<StockInfo> resultList = new List<StockInfo>();

            StockInfo[] stockarray = null;
            if (plateList == null || plateList.Count == 0)
            {
                stockarray = dp.GetDefaultStockRange();
            }
            else
            {
                stockarray = dp.GetStockInfoByIndustryType(plateList.ToArray(), PlateSets.SW);
            }

            // A null range gives an empty list, not null; null is kept for an unknown strategy
            // name.
            if (stockarray == null)
                return resultList;

            string buyerIndexText = sty.GetBuyerIndexText();
            string sellerIndexText = sty.GetSellerIndexText();

            IComplieUnit comBuyer = null;
            IComplieUnit comSeller = null;

            if (buyerIndexText != null && buyerIndexText != "")
            {
                comBuyer = ComplieText(buyerIndexText);
            }
            if (sellerIndexText != null && sellerIndexText != "")
            {
                comSeller = ComplieText(sellerIndexText);
            }
            int len = stockarray.Length;
            for (int i = 0; i < len; i++)
            {
                rate = (float)i / len;
                long[] buyerDates = null;
                long[] sellerDates = null;
                StockInfo s = stockarray[i];

                int valuableNum = 0;
                // A buy condition that throws for one stock counts as no buy dates, so one bad
                // stock does not end the scan.
                if (comBuyer != null)
                {
                    try
                    {
                        buyerDates = CalcConditionResult(s, comBuyer, bonusType, type, beginDate, endDate, false);
                    }
                    catch
                    {
                        buyerDates = null;
                    }
                }
                valuableNum = (buyerDates == null) ? 0 : buyerDates.Length;

                if (comSeller != null)
                    sellerDates = CalcConditionResult(s, comSeller, bonusType, type, beginDate, endDate, false);

                // valuableNum ends as the larger of the two counts, and only whether it is above
                // zero matters: 0 buy dates and 3 seller dates give 3, so the stock is kept.
                valuableNum = ((sellerDates != null) && (sellerDates.Length > valuableNum)) ? sellerDates.Length : valuableNum;

                if (valuableNum > 0)
                {
                    resultList.Add(s);

                }
                // running is read after the stock is handled, so the stock scanned when it goes
                // false is still in the list.
                if (!running)
                    break;

            }
            return resultList;




        }
        /// <summary>
        /// Returns null for an unknown strategy, for one without a winner/loser exit rule, or when
        /// no stock range is available. The steps run in order: CalcStrategyPrimResult fills
        /// primResult and pst first, and the three later calls only read primResult.
        /// </summary>
        public EvaluationResult Evaluate(Evaluation ev)
        {
            StockInfo[] stockarray = null;

            if (!strategyTable.ContainsKey(ev.StrategyName))
                return null;

            // get required data
            Strategy sty = strategyTable[ev.StrategyName];
            if (sty.WinnerLoserSellerpoint == null)
                return null;

            IDataProvider dp = CommonDataSource.DataSource;

            // get required stock information 
            List<IndustryInfo> plateList = ev.IndustryList;
            if (plateList == null || plateList.Count == 0)
            {
                stockarray = dp.GetDefaultStockRange();
            }
            else
            {
                stockarray = dp.GetStockInfoByIndustryType(plateList.ToArray(), PlateSets.SW);
            }
            if (stockarray == null)
                return null;



            // get strategy primitive results
            List<StrategyPrimitiveResult> primResult = new List<StrategyPrimitiveResult>();
            // Its per-day arrays use EvaluateDays (60), the same length CalcDependenceSellerPoint
            // indexes up to.
            ProfitStatistic pst = new ProfitStatistic(EvaluateDays);

            CalcStrategyPrimResult(sty, stockarray, ev, ref pst, ref primResult);

            // get evaluation result statistics
            EvaluationFeatures efs = CalcEvaluationFeatures(ev, stockarray.Length, primResult);

            // get signal statistics

            List<EvaluationStockInfo> sigStats = CalcEvaluationStatistics(ev, primResult);

            //get signal graghStatistics
            List<SignalGraghElement> graStats = CountGraghSignal(ev, primResult);

            return new EvaluationResult(ev, pst, graStats, efs, sigStats);

        }
        /// <summary>
        /// Refuses to overwrite an existing file. Returns true only when the file was written; the
        /// name is then added to evaluationResultList.
        /// </summary>
        public bool SaveEvaluationResult(string filename, EvaluationResult result)
        {
            // Files live in a strategy folder under the application base directory, named filename
            // plus ".est"; the load, list and delete methods build the same path.
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"/strategy/";
            string fileName = filename + @".est";

            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);

            string path = dir + fileName;

            if (File.Exists(path))
                return false;

            bool saved = Utility.SerializeObject(path, result);
            if (saved)
                evaluationResultList.Add(filename);
            
            
            return saved;
        }
        /// <summary>
        /// Returns whatever the deserializer gives for the file; nothing is added to or checked
        /// against evaluationResultList.
        /// </summary>
        public EvaluationResult LoadEvaluationResultByFileName(string filename)
        {
            filename += @".est";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            dir += @"/strategy/";
            string path = dir + filename;
            
            return Utility.DeserializeObject<EvaluationResult>(path);

            
        }
        /// <summary>
        /// Rebuilds evaluationResultList from the .est files on disk; with no strategy folder the
        /// list stays empty.
        /// </summary>
        public void LoadSavedEvaluationResults()
        {
            evaluationResultList.Clear();
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"/strategy/";
           

            if (!Directory.Exists(dir))
                return;

            string []files = Directory.GetFiles(dir, "*.est");


            for (int i = 0; i < files.Length; i++)
            {
                // Keeps the bare name, without the folder and ".est", as the load and delete
                // methods expect.
                evaluationResultList.Add(Path.GetFileNameWithoutExtension(files[i]));
            }
        }
        /// <summary>
        /// The name is removed from the list only after File.Delete returns. File.Delete does not
        /// throw for a missing file, so an unknown name still returns true. Any exception, such as
        /// a file in use, returns false and leaves the list unchanged.
        /// </summary>
        public bool DeleteSavedEvaluationResult(string filename)
        {

            string path =AppDomain.CurrentDomain.BaseDirectory+@"/strategy/"+ filename + @".est";

            try
            {
                File.Delete(path);
                evaluationResultList.Remove(filename);
            }
            catch 
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds sectorList from the .sec files in the strategy folder, the same files
        /// GetCustomSector and DeleteSector use.
        /// </summary>
        public void LoadSectors()
        {
            sectorList.Clear();
            string dir = AppDomain.CurrentDomain.BaseDirectory + @"/strategy/";

            if (!Directory.Exists(dir))
                return;

            string[] files = Directory.GetFiles(dir, "*.sec");


            for (int i = 0; i < files.Length; i++)
            {
                // Keeps the bare name, without the folder and ".sec".
                sectorList.Add(Path.GetFileNameWithoutExtension(files[i]));
            }
        }
        /// <summary>
        /// Adds a named group of stocks to Temp\UserStockGroup.xml under the application directory,
        /// first creating the file with its two default groups if it is absent. Returns false when
        /// the name is already a group or the file cannot be read.
        /// </summary>
        public bool SaveSector(string name, IList<StockInfo> stockList)
        {
            string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"Temp\UserStockGroup.xml");
            this.CheckXML(fileName);
            int id = 0;
            List<string> groupNameList = new List<string>();
            XmlDocument doc = LoadXML(fileName, groupNameList, ref id);
            if (doc == null || groupNameList.Contains(name))
                return false;

            XmlElement root = doc.DocumentElement;
            XmlElement group = doc.CreateElement("UserStockGroupItem");
            group.SetAttribute("name", name);
            // id arrives holding the number of existing groups, so the new id is one more than
            // that count: with only the two default groups (ids 0 and 1), id is 2 and the new
            // group gets 3.
            group.SetAttribute("id", (++id).ToString());

            foreach (StockInfo stk in stockList)
            {
                XmlElement element = doc.CreateElement("Stock");
                // Any market other than SHSE is written as SZSE.
                element.SetAttribute("Exchange", stk.MarketType == MarketType.SHSE ? "SHSE" : "SZSE");
                element.SetAttribute("StockId", stk.StockCode);
                group.AppendChild(element);
            }

            root.AppendChild(group);

            doc.Save(fileName);
            return true;
        }
        /// <summary>
        /// Same result rules as DeleteSavedEvaluationResult, applied to the .sec file and
        /// sectorList.
        /// </summary>
        public bool DeleteSector(string name)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + @"/strategy/" + name + @".sec";

            try
            {
                File.Delete(path);
                sectorList.Remove(name);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the .sec file of that name from the strategy folder and returns what the
        /// deserializer gives.
        /// </summary>
        public IList<StockInfo> GetCustomSector(string name)
        {
            name += @".sec";
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            dir += @"/strategy/";
            string path = dir + name;

            return Utility.DeserializeObject<IList<StockInfo>>(path);

        }
        #endregion

        #region public attributes

        /// <summary>
        /// Returns the live list, not a copy, so later LoadSectors or DeleteSector calls show
        /// through it.
        /// </summary>
        public IList<string> CustomSectorList
        {
            get
            {
                return sectorList;
            }
        }
        /// <summary>
        /// Builds a new list on each read, a snapshot of the names at that moment; editing it does
        /// not touch the table.
        /// </summary>
        public IList<string> StrategyList
        {
            get
            {
                IList<string> list = new List<string>();
                foreach (KeyValuePair<string, Strategy> pair in strategyTable)
                    list.Add(pair.Key);

                return list;
            }
        }
        /// <summary>
        /// The live list kept by the save, load and delete methods for .est files.
        /// </summary>
        public IList<string> EvaluationResultList
        {
            get
            {
                return evaluationResultList;
            }
        }
        /// <summary>
        /// False for a null or unknown name; otherwise the strategy's own SystemStrategy flag.
        /// </summary>
        public bool IsSystemStrategy(string name)
        { 
           
            if (name == null)
                return false;

            if(!strategyTable.ContainsKey(name))
                return false;
            
            return strategyTable[name].SystemStrategy;
       
        }

        #endregion

        #region vaiables

        /// <summary>
        /// Length of the statistics window in bars after each buy, and the size of the per-day
        /// arrays indexed in CalcDependenceSellerPoint.
        /// </summary>
        const int EvaluateDays = 60;
        /// <summary>
        /// Name-keyed strategies, filled by InitStrategys or AddStrategy.
        /// </summary>
        Dictionary<string, Strategy> strategyTable;
        /// <summary>
        /// Index-computation core that CalcConditionResult uses to run compiled conditions.
        /// </summary>
        IAccessCore ia;
        List<string> evaluationResultList;
        List<string> sectorList;
        /// <summary>
        /// Exit recorders handed to CalcDependenceSellerPoint: evaluation keeps only the first exit
        /// per buy, while single-stock queries keep every exit.
        /// </summary>
        AddSellPoint EvaluateAddSellPoint;
        AddSellPoint ExecuteSingleAddSellPoint;

        /// <summary>
        /// Application base directory, set once in the constructor and used for the strategy.dat
        /// path.
        /// </summary>
        string sysdir;


        #endregion

        #region private function
        /// <summary>
        /// Starts with an empty table; InitStrategys must be called to load saved strategies.
        /// </summary>
        public StrategyManager()
        {
            strategyTable = new Dictionary<string, Strategy>();
            ia = IAccessCoreFactory.GetInstance();

            evaluationResultList = new List<string>();
            sectorList = new List<string>();

            EvaluateAddSellPoint = evaluationAddSellPoint;
            ExecuteSingleAddSellPoint = executeSingleAddSellPoint;

            sysdir = AppDomain.CurrentDomain.BaseDirectory;
        }
        /// <summary>
        /// Packs market and code into one int: SHSE adds 1000000, SZSE adds 2000000 and other
        /// markets add nothing. For example SHSE "600000" gives 1600000 and SZSE "000001" gives
        /// 2000001. int.Parse throws for a code that is not all digits.
        /// </summary>
        private int GetInnerCode(StockInfo s)
        {
            int res = 0;
            switch (s.MarketType)
            {
                case BRITEZA.IndexCenterCore.Common.MarketType.SHSE:
                    res = 1000000;
                    break;
                case BRITEZA.IndexCenterCore.Common.MarketType.SZSE:
                    res = 2000000;
                    break;
                default:
                    break;
            }
            int code = int.Parse(s.StockCode);
            res += code;
            return res;
        }
        /// <summary>
        /// Keeps to_date[i] wherever f[i] is above zero, so to_date must be at least as long as f.
        /// For f = {0, 1.5, -1} and dates {d0, d1, d2}, the result is {d1}.
        /// </summary>
        private long[] ParseResult(float[] f, long[] to_date)
        {
            List<long> selected_dates = new List<long>();

            for(int i = 0; i < f.Length; i++)
            {
                if (f[i] > 0)
                    selected_dates.Add(to_date[i]);
            }
            return selected_dates.ToArray();

        }
        /// <summary>
        /// Runs both conditions over every stock for the evaluation window with stored rather than
        /// real-time data. It collects one StrategyPrimitiveResult per stock that has buy results
        /// or at least one seller date. The exit search covers each stock's full quote history, so
        /// an exit can fall after the window end; CalcEvaluationFeatures treats those signals as
        /// unfinished.
        /// </summary>
        private void CalcStrategyPrimResult(Strategy sty, StockInfo[] stockarray, Evaluation ev, ref ProfitStatistic pst, ref List<StrategyPrimitiveResult> strategyResultSet)
        {
            string buyerIndexText = sty.GetBuyerIndexText();
            string sellerIndexText = sty.GetSellerIndexText();
            IComplieUnit comBuyer = null;
            IComplieUnit comSeller = null;

            if (buyerIndexText != null && buyerIndexText != "")
            {
                comBuyer = ComplieText(buyerIndexText);
            }
            if (sellerIndexText != null && sellerIndexText != "")
            {
                comSeller = ComplieText(sellerIndexText);
            }

            for (int i = 0; i < stockarray.Length; i++)
            {
                long[] buyerDates = null;
                long[] sellerDates = null;
                BuyerResult[] buyerResults = null;
                StockInfo s = stockarray[i];


                // Buy dates are already limited to the evaluation window here, so only signals
                // inside it get exits and statistics.
                if (comBuyer != null)
                    buyerDates = CalcConditionResult(s, comBuyer, StockBonusType.Price, ev.DataType, ev.EvaluateStartTime, ev.EvaluateEndTime, false);

                if (comSeller != null)
                    sellerDates = CalcConditionResult(s, comSeller, StockBonusType.Price, ev.DataType, ev.EvaluateStartTime, ev.EvaluateEndTime, false);

                // Without an exit rule buyerResults stays null, and the stock is kept only for its
                // seller dates.
                if (sty.WinnerLoserSellerpoint != null)
                {
                    if (buyerDates != null && buyerDates.Length != 0)
                        buyerResults = CalcDependenceSellerPoint(s, sty, buyerDates, StockBonusType.Price, ev.DataType, ref pst, EvaluateAddSellPoint, false);
                }
                if (strategyResultSet != null)
                {
                    if (buyerResults != null || (sellerDates != null && sellerDates.Length != 0))
                    {

                        strategyResultSet.Add(new StrategyPrimitiveResult(s, buyerResults, sellerDates));
                    }
                }
            }

            // CalcAll runs once, after every stock has added to pst, so it works on the sums for
            // the whole range.
            if (pst != null)
                pst.CalcAll();
        }


        /// <summary>
        /// Runs a compiled condition for one stock and returns the dates where it holds, filtered
        /// by AddSeletedDate. Returns null when the stock has no dates or the core gives no output
        /// lines, and an empty array when the condition holds nowhere in range. Only the first
        /// output line is read. The date array covers the full history, so output values must line
        /// up with it index for index.
        /// </summary>
        private long[] CalcConditionResult(StockInfo s, IComplieUnit unit, StockBonusType bonusType, DATA_TYPE type, long beginDate,long endDate, bool useRealTimeData)
        {
            
           
            IndexResultSet ir = ia.GetIdxResult(s, unit, null, bonusType, type, false, useRealTimeData);

            IDataProvider dp = CommonDataSource.DataSource;
            long[] date = dp.GetDateArray(s, type, 0, 0, useRealTimeData);
            int innerCode = GetInnerCode(s);

            if (date == null || date.Length == 0)
                return null;

            if (ir != null && ir.Lines != null && ir.Lines.Count != 0)
            {

                OutputLines output = ir.Lines[0];

                List<long> selected_dates = new List<long>();

                if (output.ValueType == Value_Type.Array)
                {

                    for (int k = 0; k < output.Length; k++)
                    {
                        float indexValue = output.CurrentValues[k];



                        // A NaN or zero value means the condition is false on that bar; any other
                        // value, negative included, selects the date.
                        if (float.IsNaN(indexValue) || indexValue == 0)
                            continue;
                        else
                            AddSeletedDate(selected_dates, date[k], beginDate, endDate);
                    }


                }
                else if (output.ValueType == Value_Type.Single)
                {
                    // A single value applies to the whole series: if it is nonzero, every date in
                    // range is selected; otherwise none is.
                    float indexValue = output.CurrentValue;

                    if (float.IsNaN(indexValue) || indexValue == 0)
                    {
                        ////no change
                    }
                    else
                    {
                        for (int k = 0; k < date.Length; k++)
                        {

                            AddSeletedDate(selected_dates, date[k],beginDate, endDate);
                        }
                    }
                }


                return selected_dates.ToArray();
            }
            else
                return null;
        }
        /// <summary>
        /// Both bounds 0 means no filter, and a zero endDate leaves the upper end open. With
        /// beginDate 100 and endDate 0, dates 100 and 250 are kept and 99 is dropped.
        /// </summary>
        private void AddSeletedDate(List<long> selected_dates, long date, long beginDate, long endDate)
        {
            if (beginDate == 0 && endDate == 0)
            {
                selected_dates.Add(date);
                return;
            }
            
            if (date >= beginDate && (endDate == 0 ||date<=endDate))
            {
                selected_dates.Add(date);

            }
        }
        

        /// <summary>
        /// Parses the text as the C#-style condition language and returns its compile unit, or null
        /// if the parser reports any error, so callers treat bad text as no condition.
        /// </summary>
        private IComplieUnit ComplieText(string text)
        {
            StringReader readText = new StringReader(text);
            BRITEZA.IndexCenterCore.IParser parser = BRITEZA.IndexCenterCore.ParserFactory.CreateParser(BRITEZA.IndexCenterCore.SupportedLanguage.CSharp, readText);
            parser.Parse();
            BRITEZA.IndexCenterCore.IComplieUnit cu = parser.ComplieUnit;

            if (parser.Errors.count != 0)
                return null;
            else
                return cu;
        }
        /// <summary>
        /// Finds the exit for each buy date by walking the full quote history and the ascending
        /// buyerDates together, like a merge. At a matching bar the buy price is close times (1 +
        /// BuyerPricePercent/100). Each of the next n bars (n = WinnerLoserSellerpoint.Days)
        /// updates the running high, low and last close. Any bar whose high reaches upLimit or
        /// whose low reaches downLimit goes to add as a win or a loss. When pst is given, the next
        /// statisticDays bars also add to its per-day profit and loss sums.
        /// </summary>
        private BuyerResult[] CalcDependenceSellerPoint(StockInfo s, Strategy sty, long[] buyerDates, StockBonusType bonusType, DATA_TYPE type, ref ProfitStatistic pst, AddSellPoint add, bool useRealTimeData)
        {
            IDataProvider dp = CommonDataSource.DataSource;

            // get related data
            float[] close = dp.GetQuoteData(s, "close", bonusType, type,  0, 0, useRealTimeData);
            float[] high = dp.GetQuoteData(s, "high", bonusType, type, 0, 0, useRealTimeData);
            float[] low = dp.GetQuoteData(s, "low", bonusType, type, 0, 0, useRealTimeData);
            long[] to_date = dp.GetDateArray(s, type, 0, 0, useRealTimeData);

            int statisticDays = EvaluateDays;                               // the days used for statistics
            int n = sty.WinnerLoserSellerpoint.Days;                        // length of dependence numbers
            bool hasStatisticResult = true;                                 // whether do the statistics analysis
            int[] bestResults = null;
            int[] worstResult = null;
            int bestID = -1;
            int bestValue = 0;
            int worstID = -1;
            int worstValue = 0;
            

            // A null pst means no statistics are wanted. statisticDays then falls back to the exit
            // window length, and the best and worst arrays are never allocated.
            if (pst == null)                                                // there is no need to do statistic operations
            {
                hasStatisticResult = false;
                statisticDays = sty.WinnerLoserSellerpoint.Days;
            }
            else
            {
                bestResults = new int[statisticDays];
                worstResult = new int[statisticDays];
            }
            int i = 0;
            int count = buyerDates.Length;
            int buyer_date_index = 0;
            float coefficient = 0;
            float maxPrice = sty.WinnerLoserSellerpoint.WinnerValue;
            float minPrice = sty.WinnerLoserSellerpoint.LoserValue;
            bool isPrice = sty.WinnerLoserSellerpoint.UsePrice;
            

            coefficient =1 +  sty.BuyerPricePercent / 100;
            // One result per buy date, in the same order. Max and min start at the extreme float
            // values so the first bar replaces them; a buy date with no matching bar keeps these
            // values and stays Unfinished.
            BuyerResult[] res = new BuyerResult[count];
            for(int j=0;j<count;j++)
            {
                res[j] = new BuyerResult(buyerDates[j]);
                res[j].MaxSellerPrice = float.MinValue;
                res[j].MinSellerPrice = float.MaxValue;
                res[j].Unfinished = true;
            }

            // loop for each quote data and find buyer signal
            while (i < high.Length)
            {
                // There are three cases. Equal dates handle the buy and move both cursors. A quote
                // date past the buy date means that buy date has no bar, so only the buy cursor
                // moves. An earlier quote date moves only the quote cursor. The loop ends when
                // either sequence runs out.
                long currentQuoteDate = to_date[i];
                long buyerPointDate = buyerDates[buyer_date_index];
                // if the current quoate date is same as buyer signal date
                if (currentQuoteDate == buyerPointDate)
                {
                    float buyerPrice = close[i]*coefficient;

                    // A zero price would make the percentage limits and profits divide by zero, so
                    // that buy is skipped and left Unfinished.
                    if (buyerPrice == 0)
                    {
                        i++;
                        buyer_date_index++;
                        if (buyer_date_index >= buyerDates.Length)
                            break;
                        continue;
                    }

                    float currentMax = 0;
                    float currentMin = 0;
                    float upLimit = 0;
                    float downLimit = 0;
                    int bestDayIndex = -1;
                    float bestProfit = float.MinValue;
                    int worstDayIndex = -1;
                    float worstProfit = float.MaxValue;
                    
                    

                    // With UsePrice, the winner and loser values are absolute prices; otherwise
                    // they are percentages of the buy price. For a buy price of 10 with winner 5
                    // and loser 3, upLimit is 10.5 and downLimit is 9.7.
                    if (isPrice == true)
                    {
                        upLimit = maxPrice;
                        downLimit = minPrice;
                    }
                    else
                    {
                        upLimit = buyerPrice * (1 + maxPrice / 100);
                        downLimit = buyerPrice * (1 - minPrice / 100);
                    }
                    

                    // Scans bars i+1 through i+n. Every bar that crosses a limit calls add, not
                    // just the first, and the add delegate decides whether later hits are kept. A
                    // bar crossing both limits counts only as a win.
                    for (int j = i + 1; j < close.Length; j++)
                    {
                        if (j > (n + i))
                            break;

                        currentMax = high[j];
                        currentMin = low[j];

                        if(currentMax> res[buyer_date_index].MaxSellerPrice)
                            res[buyer_date_index].MaxSellerPrice = currentMax;
                        if (currentMin < res[buyer_date_index].MinSellerPrice)
                            res[buyer_date_index].MinSellerPrice = currentMin;
                        res[buyer_date_index].LastSellerPrice = close[j];
                        res[buyer_date_index].BuyerPrice = buyerPrice;

                        if (currentMax >= upLimit)
                        {
                            add(res[buyer_date_index], to_date[j], true, currentMax);
                            res[buyer_date_index].Unfinished = false;
                        }
                        else if (currentMin <= downLimit)
                        {
                            add(res[buyer_date_index], to_date[j], false, currentMin);
                            res[buyer_date_index].Unfinished = false;
                        }
                    }

                    // The statistics window runs up to statisticDays bars past the buy,
                    // independent of the exit window n, and stops early at the end of the data.
                    if (hasStatisticResult)
                    {
                        for (int j = i + 1; j <= i + statisticDays; j++)
                        {
                            if (j >= close.Length)
                                break;

                            currentMax = high[j];
                            currentMin = low[j];


                            // Profit uses the bar's high and loss uses its low, both as
                            // percentages of the buy price: a high of 11 against a buy of 10 gives
                            // 10.
                            float tempProfit = (currentMax - buyerPrice) / buyerPrice * 100;
                            float tempLoss = (currentMin - buyerPrice) / buyerPrice * 100;
                            // dayIndex runs from 0 to statisticDays-1, where 0 is the first bar
                            // after the buy. This matches the arrays sized with EvaluateDays in
                            // ProfitStatistic and here.
                            int dayIndex = j - i - 1;

                            if (tempProfit > bestProfit)
                            {
                                bestProfit = tempProfit;
                                bestDayIndex = dayIndex;
                            }
                            if (tempLoss < worstProfit)
                            {
                                worstProfit = tempLoss;
                                worstDayIndex = dayIndex;
                            }
                            pst.AverageProfit[dayIndex] += tempProfit;
                            pst.AverageLoss[dayIndex] += tempLoss;
                            pst.Count[dayIndex]++;
                        }
                        // Only buys that reached an exit vote for their best and worst day.
                        // bestValue and bestID track the day with the most votes so far; on a tie,
                        // the day that reached the count first stays.
                        if (!res[buyer_date_index].Unfinished)
                        {
                            int bestCount = ++bestResults[bestDayIndex];
                            
                            if (bestCount > bestValue)
                            {
                                bestValue = bestCount;
                                bestID = bestDayIndex;
                            }

                            int worstCount = ++worstResult[worstDayIndex];
                            if (worstCount > worstValue)
                            {
                                worstValue = worstCount;
                                worstID = worstDayIndex;
                            }
                        }

                    }
                    i++;
                    buyer_date_index++;
                    if (buyer_date_index >= buyerDates.Length)
                        break;
                }
                else if(currentQuoteDate > buyerPointDate)
                {
                    buyer_date_index++;
                    if (buyer_date_index >= buyerDates.Length)
                        break;
                }
                else
                    i++;
            }
            // Each stock adds one vote to its overall best and worst day and counts once in
            // StockNum, and only when at least one of its buys reached an exit.
            if (hasStatisticResult && bestID >= 0 && worstID >= 0)
            {
                pst.ProportionOfBest[bestID]++;
                pst.ProportionOfWorst[worstID]++;
                pst.StockNum += 1;
            }
            return res;
        }
        /// <summary>
        /// Reverses GetInnerCode: the millions digit picks the market and the first digit is
        /// dropped from the text, so 2000001 gives SZSE with "000001". Any other leading digit
        /// leaves MarketType at its default.
        /// </summary>
        private StockInfo GetStockInfoByInnerCode(int code)
        {
            StockInfo s = new StockInfo();
            switch (code / 1000000)
            {
                case 1:
                    s.MarketType = MarketType.SHSE;
                    break;
                case 2:
                    s.MarketType = MarketType.SZSE;
                    break;
            }
            StringBuilder sb = new StringBuilder(code.ToString());
            sb.Remove(0, 1);
            s.StockCode = sb.ToString();
            return s;
        }

        /// <summary>
        /// Summarises the signals in res for the evaluation window. Returns null for an unknown
        /// strategy, or for one lacking a buy condition or an exit rule. StockNumInTest starts at
        /// res.Count and loses each stock with no dates in the window. Each in-range buy goes into
        /// exactly one of three yield lists: unfinished, success or fail.
        /// </summary>
        private EvaluationFeatures CalcEvaluationFeatures(Evaluation ev, int length, List<StrategyPrimitiveResult> res)
        {
            if (!strategyTable.ContainsKey(ev.StrategyName))
                return null;

            // get required data
            Strategy sty = strategyTable[ev.StrategyName];
            IDataProvider dp = CommonDataSource.DataSource;


            // prepare
            EvaluationFeatures efs = new EvaluationFeatures();
            efs.MaxYield = float.MinValue;
            efs.MinYield = float.MaxValue;
            // length is the number of stocks scanned, while res holds only the stocks that
            // produced results.
            efs.SelectedStockNum = length;
            efs.StockNumInTest = res.Count;
            efs.StockNumWithSignal = res.Count;

            long beginDate = ev.EvaluateStartTime;
            long endDate = ev.EvaluateEndTime;

            // if there is no buyer condition or winner loser condition , there no signal on evalutiong period
            bool hasBuyCdt = (sty.BuyerNode != null);
            bool hasSelCdt = (sty.SellerNode != null);
            bool hasWinLosCdt = (sty.WinnerLoserSellerpoint != null);

            if (hasBuyCdt == false || hasWinLosCdt == false)
                return null;

            // count for success signal
            List<float> successList = new List<float>();
            List<float> failList = new List<float>();
            List<float> unfinishedList = new List<float>();


            foreach (StrategyPrimitiveResult sprimres in res)
            {
                // get required data 
                StockInfo s = sprimres.Stock;
                float[] close = dp.GetQuoteData(s, "close", StockBonusType.Price, ev.DataType, ev.EvaluateStartTime, ev.EvaluateEndTime);
                long[] date = dp.GetDateArray(s, ev.DataType, ev.EvaluateStartTime, ev.EvaluateEndTime);
                if (date == null || date.Length == 0)
                {
                    efs.StockNumInTest -= 1;
                    continue;
                }

                // lastClose is the last close the provider returns for the evaluation window, used
                // to value signals whose exit falls after it.
                float lastClose = (close == null || close.Length == 0) ? 0 : close[close.Length - 1];
                int lastIndex = date.Length - sty.WinnerLoserSellerpoint.Days;
                long lastDate = date[(lastIndex >= 0) ? lastIndex : 0];

                // cont each signal for statistic
                if (sprimres.BuyerDates != null && sprimres.BuyerDates.Length != 0)
                {
                    for (int i = 0; i < sprimres.BuyerDates.Length; i++)
                    {
                        BuyerResult br = sprimres.BuyerDates[i];
                        long sigDate = br.BuyerDate;

                        // not in evaluation range
                        if (sigDate < beginDate || sigDate > endDate)
                            continue;
                        efs.TotalSignalNum++;

                        // count for the max min yield
                        float maxYieldTemp = (br.BuyerPrice == 0) ? 0 : (br.MaxSellerPrice - br.BuyerPrice) / br.BuyerPrice * 100;
                        float minYieldTemp = (br.BuyerPrice == 0) ? 0 : (br.MinSellerPrice - br.BuyerPrice) / br.BuyerPrice * 100;
                        if (maxYieldTemp > efs.MaxYield)
                            efs.MaxYield = maxYieldTemp;
                        if (minYieldTemp < efs.MinYield)
                            efs.MinYield = minYieldTemp;

                        // count for finished,unfinished,sucess,fail 
                        if (br.FitPointNum == 0 && br.Unfinished == true)
                        {

                            float yield = (br.BuyerPrice == 0) ? 0 : (br.LastSellerPrice - br.BuyerPrice) / br.BuyerPrice * 100;
                            unfinishedList.Add(yield);
                            efs.UnfinishedSignalNum++;
                            continue;
                        }

                        // Only the first recorded exit counts; evaluation's add delegate keeps
                        // just that one. An exit after endDate is valued at lastClose and counted
                        // as unfinished.
                        long signalEndDate = (br.FitPointNum == 0) ? long.MaxValue : br.DependentSellerDates[0].date;

                        if (signalEndDate > endDate)
                        {

                            float yield = (br.BuyerPrice == 0) ? 0 : (lastClose - br.BuyerPrice) / br.BuyerPrice * 100;
                            unfinishedList.Add(yield);
                            efs.UnfinishedSignalNum++;
                            continue;
                        }


                        // Yield is exit price against buy price, in percent: buying at 10 and
                        // exiting at 9.7 gives -3.
                        float sucYield = (br.BuyerPrice == 0) ? 0 : (br.DependentSellerDates[0].SellerPrice - br.BuyerPrice) / br.BuyerPrice * 100;
                        if (br.DependentSellerDates[0].success == true)
                        {
                            successList.Add(sucYield);
                            efs.SuccessSignalNum++;
                        }
                        else
                        {
                            failList.Add(sucYield);
                            efs.FailSignalNum++;
                        }
                    }

                }
            }

            float sucSum = Utility.Sum(successList);
            float failSum = Utility.Sum(failList);
            float unfinishedSum = Utility.Sum(unfinishedList);
            // Every counted signal adds exactly one yield to one of the three lists, so this is
            // the mean yield over TotalSignalNum signals.
            efs.AverageYield = (sucSum + failSum + unfinishedSum) / efs.TotalSignalNum;
            return efs;
        
            
        }
        /// <summary>
        /// Lists one trade row for each buy signal inside the window whose first exit also falls on
        /// or before the window end. Signals with no exit, or with a later exit, are left out.
        /// </summary>
        private List<EvaluationStockInfo> CalcEvaluationStatistics(Evaluation ev, List<StrategyPrimitiveResult> res)
        {
            long evaluationStart = ev.EvaluateStartTime;
            long evaluationEnd = ev.EvaluateEndTime;
            List<EvaluationStockInfo> esis = new List<EvaluationStockInfo>();
            

            // exam each stock
            foreach (StrategyPrimitiveResult sp in res)
            {
                StockInfo s = sp.Stock;

                if (sp.BuyerDates != null && sp.BuyerDates.Length != 0)
                {
                    for (int i = 0; i < sp.BuyerDates.Length; i++)
                    {
                        long buyerDate = sp.BuyerDates[i].BuyerDate;
                        if(buyerDate < evaluationStart || buyerDate > evaluationEnd )
                            continue;

                        if (sp.BuyerDates[i].FitPointNum == 0)
                            continue;

                        long dependentSellerPoint = sp.BuyerDates[i].DependentSellerDates[0].date;
                        if (dependentSellerPoint <= evaluationEnd)
                        {
                            EvaluationStockInfo efi = new EvaluationStockInfo();
                            efi.BuyDate = sp.BuyerDates[i].BuyerDate;
                            efi.BuyPrice = sp.BuyerDates[i].BuyerPrice;
                            efi.SellDate = sp.BuyerDates[i].DependentSellerDates[0].date;
                            efi.SellPrice = sp.BuyerDates[i].DependentSellerDates[0].SellerPrice;
                            efi.Stock = s;
                            esis.Add(efi);
                        }
                    }
                   
                }


            }

            return esis;
        
        }
        /// <summary>
        /// Counts buy signals per date over all stocks, for dates inside the window; two stocks
        /// both signalling on the same date give one element with count 2. The final order comes
        /// from SignalGraghElement's own comparison.
        /// </summary>
        private List<SignalGraghElement> CountGraghSignal(Evaluation ev, List<StrategyPrimitiveResult> res)
        {
            Dictionary<long, int> dic = new Dictionary<long, int>();
            List<SignalGraghElement> result = new List<SignalGraghElement>();
            long evaluationStart = ev.EvaluateStartTime;
            long evaluationEnd = ev.EvaluateEndTime;
            foreach (StrategyPrimitiveResult sp in res)
            {
                if (sp.BuyerDates == null)
                    continue;
                
                for (int i = 0; i < sp.BuyerDates.Length; i++)
                {
                    BuyerResult br = sp.BuyerDates[i];
                    long buyerDate = br.BuyerDate;
                    if (buyerDate < evaluationStart || buyerDate > evaluationEnd)
                        continue;
                    if (dic.ContainsKey(br.BuyerDate))
                        dic[br.BuyerDate] = dic[br.BuyerDate] + 1;
                    else
                        dic.Add(br.BuyerDate, 1);
                }
            }
            foreach(KeyValuePair<long, int> pair in dic)
                result.Add(new SignalGraghElement(pair.Key,pair.Value));

            result.Sort();
            return result;
        }
        #endregion

        #region AddSellPoint Method

        /// <summary>
        /// Keeps only the first exit per buy but still counts every hit in FitPointNum, so
        /// FitPointNum can exceed DependentSellerDates.Count.
        /// </summary>
        private void evaluationAddSellPoint(BuyerResult buy, long date, bool success, float price)
        {
            if (buy.DependentSellerDates.Count == 0)
            {
                SellerResult res = new SellerResult(date, success, price);
                buy.DependentSellerDates.Add(res);
            }
            buy.FitPointNum++;
        }
        /// <summary>
        /// Keeps every hit as its own SellerResult, so the list and FitPointNum grow together.
        /// </summary>
        private void executeSingleAddSellPoint(BuyerResult buy, long date, bool success, float price)
        {
            SellerResult res = new SellerResult(date, success, price);
            buy.DependentSellerDates.Add(res);
            buy.FitPointNum++;
        }

        #endregion

        #region XmlFile Process
        /// <summary>
        /// Collects group names and counts them into id. Any read error is logged and null is
        /// returned, as is a child without a "name" attribute.
        /// </summary>
        private XmlDocument LoadXML(string fileName, List<string> groupList, ref int id)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the load from fetching external resources named in the file.
            doc.XmlResolver = null;
            try
            {
                doc.Load(fileName);
                XmlElement cur = doc.DocumentElement;
                XmlNodeList xmlNodeList = cur.ChildNodes;
                if (xmlNodeList.Count != 0)
                {
                    foreach (XmlNode node in xmlNodeList)
                    {
                        string txt = node.Attributes["name"].Value;
                        groupList.Add(txt);
                        // Adds to the caller's value rather than overwriting it; SaveSector passes
                        // 0, so id ends as the group count.
                        id = id + 1;
                    }
                }
            }
            catch
            {
                Debug.WriteLine("Error in reading XML");
                return null;
            }

            return doc;
        }

        /// <summary>
        /// Creates the group file only when it is missing, with a UserStockGroup root holding two
        /// default groups with ids 0 and 1. An existing file is left as it is, even if empty or
        /// malformed, in which case LoadXML returns null.
        /// </summary>
        private void CheckXML(string fileName)
        {
            if (!File.Exists(fileName))
            {
                // The empty file made here is overwritten by the Save below.
                using (FileStream fs = File.Create(fileName)) { fs.Close(); }
                XmlDocument doc = new XmlDocument();
                if (doc.SelectSingleNode("UserStockGroup") == null)
                {
                    doc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><UserStockGroup></UserStockGroup>");
                    XmlElement g1 = doc.CreateElement("UserStockGroupItem");
                    g1.SetAttribute("name", "自选股");
                    g1.SetAttribute("id", "0");
                    doc.DocumentElement.AppendChild(g1);
                    XmlElement g2 = doc.CreateElement("UserStockGroupItem");
                    g2.SetAttribute("name", "条件股");
                    g2.SetAttribute("id", "1");
                    doc.DocumentElement.AppendChild(g2);
                    doc.Save(fileName);
                }
            }
        }
        #endregion
    }
}
