/*
 * Runs the core end to end on one stock. The data provider is installed before the core is
 * obtained, and the run stops early if the stock has no daily bars. The MAC indicator is compiled
 * first, because the strategy and the cross-section index both refer to it as MAC.M. Indicator
 * values are printed by the same index as the dates array, so bar i and value i belong together.
 */
using System;
using System.Collections.Generic;
using BRITEZA.CoreManagement;
using BRITEZA.IndexCenterCore.Common;
using ZenvaDex;

namespace CoreExample
{
    // Hands DataProvider to the core and, on the Data folder DataLoad downloads into (beside this program),
    // compiles an indicator and prints its values for a stock, runs a strategy and an evaluation, and
    // calculates a cross-section indicator over the default range.  Arguments: [code [SH|SZ]], default SH 000001.
    class Program
    {
        static void Main(string[] args)
        {
            // Set first, so the core returned next already has a data source.
            IManagementFactory.DataSource = DataProvider.GetInstance(null);
            IManagement core = IManagementFactory.GetInstance();
            StockInfo stock = new StockInfo();
            stock.StockCode = args.Length > 0 ? args[0] : "000001";
            // Any second argument other than exactly "SZ" selects Shanghai.
            stock.MarketType = args.Length > 1 && args[1] == "SZ" ? MarketType.SZ : MarketType.SH;
            long[] dates = DataProvider.GetInstance(null).GetDateArray(stock, DATA_TYPE.DAY, 0, 0);
            if (dates == null || dates.Length == 0)
            {
                Console.WriteLine("no bars for {0} {1} under Data\\: run DataLoad first", stock.MarketType, stock.StockCode);
                return;
            }

            IndexInfo info = new IndexInfo();
            info.Name = "MAC";
            info.Content = "M:MA(CLOSE,N);D:CLOSE-M;";
            info.ParasList = new List<Paras_Def> { new Paras_Def { ParasName = "N", DefaultValue = 3, MinValue = 1, MaxValue = 100 } };
            // An empty string means the compile succeeded; any other text is the error, which is
            // printed as is.
            string err = core.GetSimpleIndexManager().ComplieIndex(info, true);
            Console.WriteLine("compile MAC (M:MA(CLOSE,N);D:CLOSE-M; N=3): {0}", err == "" ? "ok" : err);
            IndexResultSet r = core.GetSimpleIndexManager().GetResultsByName(stock, "MAC", null, DATA_TYPE.DAY, 0, 0);
            for (int i = 0; i < dates.Length; i++)
                Console.WriteLine("{0} {1}  M={2:F2}  D={3:F2}", stock.StockCode, dates[i] / 10000, r.Lines[0].CurrentValues[i], r.Lines[1].CurrentValues[i]);

            // Buy when CLOSE crosses above MAC.M, sell when it crosses below; exits at +5% / -3% within 3 bars.
            Strategy s = new Strategy();
            s.StrategyName = "均线交叉";
            s.BuyerNode = new LogicNode();
            s.BuyerNode.Children.Add(new Condition2Node(0, 0, "CLOSE", 0, "MAC.M"));
            s.SellerNode = new LogicNode();
            s.SellerNode.Children.Add(new Condition2Node(0, 0, "CLOSE", 1, "MAC.M"));
            s.WinnerLoserSellerpoint = new SellerPoint(5, 3, 3);
            IStrategyManager sm = core.GetStrategyManager();
            sm.AddStrategy(s);
            // The strategy must be added first, because results are looked up by StrategyName.
            StrategyPrimitiveResult sr = sm.GetStrategyResultByStockInfo(stock, s.StrategyName, DATA_TYPE.DAY).SelectedDates;
            if (sr != null)
            {
                // The ?? fallbacks turn null arrays into empty ones, so a missing result prints
                // nothing instead of throwing.
                foreach (BuyerResult b in sr.BuyerDates ?? new BuyerResult[0])
                    Console.WriteLine("buy {0} at {1:F2}, exits {2}", b.BuyerDate / 10000, b.BuyerPrice, b.DependentSellerDates.Count);
                foreach (long d in sr.IndependentSellerDates ?? new long[0])
                    Console.WriteLine("sell {0}", d / 10000);
            }
            // rate and running are passed by ref to both the screening and the cross-section run
            // below; running starts as true.
            float rate = 0;
            bool running = true;
            foreach (StockInfo hit in sm.ExcuteSingleStrategy(s.StrategyName, StockBonusType.Price, DATA_TYPE.DAY, null, 0, 0, ref rate, ref running))
                Console.WriteLine("screened: {0} {1}", hit.MarketType, hit.StockCode);
            // The evaluation spans this stock's first through last bar dates.
            EvaluationFeatures f = sm.Evaluate(new Evaluation(s.StrategyName, dates[0], dates[dates.Length - 1], null, DATA_TYPE.DAY)).EvaluationFeature;
            Console.WriteLine("evaluation: {0} stocks, {1} signals, {2} success, {3} fail, {4} unfinished, average yield {5:F2}%",
                f.SelectedStockNum, f.TotalSignalNum, f.SuccessSignalNum, f.FailSignalNum, f.UnfinishedSignalNum, f.AverageYield);

            HorizontalIndex h = new HorizontalIndex();
            h.Name = "平均MA";
            h.IndexName = "MAC.M";
            core.GetHorizontalIndexManager().AddHorizontalIndex(h, out err);
            // Looked up by Name, so AddHorizontalIndex must run first.
            HorizontalIndexResult hr = core.GetHorizontalIndexManager().CalcHorizontalIndex(h.Name, DATA_TYPE.DAY, 0, 0, ref rate, ref running);
            foreach (TransferDataItem t in hr.IndexValues)
                Console.WriteLine("平均MA {0} {1:F2}", t.date / 10000, t.value);
        }
    }
}
