/*
 * Drives the shared core through each of its managers, using the bars that CoreEnv writes. Each
 * test defines its own items, checks computed values that are traced by hand from those bars, then
 * saves, deletes and reloads them to show they come back from disk. Every test registers items
 * under names that no other test uses, because all of them share one core and one set of files.
 * The helpers build formulas and logic trees, read a formula's first output for stock A, and run
 * cross-section calculations. The strategy tests follow one crossing rule from its signals and
 * exits through to evaluation statistics.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BRITEZA.IndexCenterCore;
using BRITEZA.IndexCenterCore.Common;
using Xunit;
using static BRITEZA.CoreManagement.Tests.CoreEnv;

namespace BRITEZA.CoreManagement.Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Every parameter defaults to 3 within 1 to 10, so a formula that uses N computes with 3
        /// unless a value list is passed.
        /// </summary>
        static IndexInfo Formula(string name, string content, params string[] paras)
        {
            IndexInfo info = new IndexInfo();
            info.Name = name;
            info.Content = content;
            info.ParasList = new List<Paras_Def>();
            foreach (string p in paras)
                info.ParasList.Add(new Paras_Def { ParasName = p, DefaultValue = 3, MinValue = 1, MaxValue = 10 });
            return info;
        }

        /// <summary>
        /// Reads the first output line for stock A over all daily bars (0, 0 as the range); returns
        /// null when the manager returns no result, as it does for a deleted name.
        /// </summary>
        static float[] Values(string name, List<float> paras = null)
        {
            IndexResultSet r = Core.GetSimpleIndexManager().GetResultsByName(A, name, paras, DATA_TYPE.DAY, 0, 0);
            return r == null ? null : r.Lines[0].CurrentValues;
        }

        [Fact]
        public void TechnicalIndicatorsCompileComputeSaveAndReload()
        {
            ISimpleIndexManager m = Core.GetSimpleIndexManager();
            // A compile error comes back as text starting with the line prefix, and an empty
            // string means success; a failed compile registers nothing.
            Assert.StartsWith("行1: ", m.ComplieIndex(Formula("T_BAD", "M:MA(CLOSE,N;", "N"), true));
            Assert.Equal("编辑的指标必须具有输出", m.ComplieIndex(Formula("T_BAD", "X:=CLOSE;"), true));
            Assert.False(m.ContainIndexName("T_BAD"));
            string err;
            Assert.False(new Paras_Def { ParasName = "", DefaultValue = 3, MinValue = 1, MaxValue = 10 }.Validate(out err));
            Assert.Equal("参数名称错误", err);

            IndexInfo sys = Formula("T_SYS", "C1:CLOSE;");
            sys.SystemIndex = true;
            Assert.Equal("", m.ComplieIndex(sys, true));
            Assert.Equal("", m.ComplieIndex(Formula("T_MA", "M:MA(CLOSE,N);V:VOL;", "N"), true));
            Assert.Equal("N", m.GetIndexInfo("T_MA").ParasList[0].ParasName);
            // Day 5 with N = 3 is (14 + 14 + 16) / 3 = 14.6667; with N = 2 it is (14 + 16) / 2 =
            // 15.
            Assert.Equal(14.6667f, Values("T_MA")[5], 3);                        // MA3 by default
            Assert.Equal(15f, Values("T_MA", new List<float> { 2 })[5], 3);
            // Limiting the range to D(3)..D(6) gives four values; the last, day 6, is (14 + 16 +
            // 18) / 3 = 16.
            IndexResultSet r = m.GetResultsByName(A, "T_MA", null, DATA_TYPE.DAY, D(3), D(6));
            Assert.Equal(4, r.Lines[0].Length);                                  // days 3 to 6
            Assert.Equal(16f, r.Lines[0].CurrentValues[3], 3);
            Assert.Equal(0, ((KLINEElement)r.PaintingElements.Last()).Tag);
            Assert.Equal(new[] { "M", "V" }, m.GetIndexOutputLine("T_MA").Select(l => l.Name));
            Assert.Contains("T_MA", m.GetAllIndex());
            Assert.Equal(new List<string> { "T_MA" }, m.GetMatchIndex(i => i.Name == "T_MA"));
            Assert.True(m.IsSystemIndex("T_SYS"));
            Assert.False(m.IsSystemIndex("T_MA"));

            Assert.True(m.SaveIndexes());
            // fml.dat is copied aside before the delete and put back before InitIndexes, so the
            // reload reads the file saved while T_MA still existed.
            CopyFile("fml.dat", "fml.copy");
            m.DeleteIndexInfo("T_MA");
            Assert.False(m.ContainIndexName("T_MA"));
            Assert.Null(m.GetIndexInfo("T_MA"));
            Assert.Null(Values("T_MA"));
            CopyFile("fml.copy", "fml.dat");
            m.InitIndexes();
            Assert.True(m.ContainIndexName("T_MA"));
            Assert.Equal(14.6667f, Values("T_MA")[5], 3);
        }

        [Fact]
        public void CustomIndicatorsFeedFormulasAndRoundTrip()
        {
            ICustomIndexManager m = Core.GetCustomIndexManager();
            CustomIndex c = new CustomIndex();
            c.Name = "C_CUS";
            c.DefaultValue = -1;
            // Only days 1 and 3 carry values.
            c.DataArray = new[] { new TransferDataItem { date = D(1), value = 5 }, new TransferDataItem { date = D(3), value = 7 } };
            string err;
            Assert.True(m.AddCustomIndex(c, out err));
            // Adding the same name again fails and reports why.
            Assert.False(m.AddCustomIndex(c, out err));
            Assert.Equal("同名指标已经存在", err);
            Assert.Equal("", Core.GetSimpleIndexManager().ComplieIndex(Formula("C_USE", "V:\"C_CUS\";"), true));
            // Days without an item take DefaultValue -1 rather than the previous value: day 0
            // gives -1, day 1 gives 5, day 2 gives -1, day 3 gives 7 and day 4 gives -1.
            Assert.Equal(new[] { -1f, 5, -1, 7, -1 }, Values("C_USE").Take(5));

            Assert.True(m.SaveCustomIndexes());
            CopyFile("customfml.dat", "customfml.copy");
            m.DeleteCustomIndex("C_CUS");
            Assert.Null(m.GetCustomIndex("C_CUS"));
            Assert.False(m.ContainIndexName("C_CUS"));
            CopyFile("customfml.copy", "customfml.dat");
            m.InitCustomIndexes();
            Assert.Contains("C_CUS", m.GetAllCustomIndexesName());
            Assert.Equal(7f, m.GetCustomIndex("C_CUS").DataArray[1].value);
            Assert.False(m.IsSystemIndex("C_CUS"));
            // After reload, the formula that names the custom indicator in quotes still reads the
            // same values.
            Assert.Equal(new[] { -1f, 5, -1, 7, -1 }, Values("C_USE").Take(5));
        }

        /// <summary>
        /// Resets the cached results first so each call recomputes after h has changed. Running
        /// must be true, and rate must reach 1 when the pass finishes. Returns the value on the
        /// given date and throws if that date is missing.
        /// </summary>
        static float CalcAt(HorizontalIndex h, long date)
        {
            float rate = 0;
            bool running = true;
            IHorizontalIndexManager m = Core.GetHorizontalIndexManager();
            m.ResetHorizontalIndex(h.Name);
            HorizontalIndexResult r = m.CalcHorizontalIndex(h.Name, DATA_TYPE.DAY, 0, 0, ref rate, ref running);
            Assert.Equal(1f, rate);
            return r.IndexValues.First(v => v.date == date).value;
        }

        [Fact]
        public void CrossSectionIndicatorsAggregateOverRangesAndConditions()
        {
            IHorizontalIndexManager m = Core.GetHorizontalIndexManager();
            string err;
            // An empty condition is accepted; any other condition must parse and have exactly one
            // output.
            Assert.True(m.CheckCondition("", out err));
            Assert.False(m.CheckCondition("A:CLOSE>1;B:CLOSE<1;", out err));
            Assert.Equal("选股条件必须只有一个输出", err);
            Assert.False(m.CheckCondition("CLOSE>>1", out err));
            Assert.StartsWith("行1: ", err);

            Assert.Equal("", Core.GetSimpleIndexManager().ComplieIndex(Formula("H_SRC", "C1:CLOSE;V1:VOL;"), true));
            HorizontalIndex h = new HorizontalIndex { Name = "H_AVG", IndexName = "H_SRC.C1", EmptyType = EmptyValue.RETAIN_PROCESSING };
            Assert.True(m.AddHorizontalIndex(h, out err));
            Assert.False(m.AddHorizontalIndex(h, out err));
            // Default range: A (16 on day 5) and B (10, no bar on day 10).
            float[] expected = { 13, 16, 10, 1, 2, 26 };
            // On day 5, A closes at 16 and B at 10: average 13, max 16, min 10, ratio 1, count 2,
            // sum 26.
            CountingMethods[] methods = { CountingMethods.算术平均, CountingMethods.MAX, CountingMethods.MIN, CountingMethods.NUM_PERCENT, CountingMethods.NUM_TOTAL, CountingMethods.TOTAL };
            for (int i = 0; i < methods.Length; i++)
            {
                h.CountingMedthod = methods[i];
                Assert.Equal(expected[i], CalcAt(h, D(5)));
            }
            // GetMethodName gives one display name per method, in this order.
            Assert.Equal(new[] { "平均值", "最大值", "最小值", "股票比例", "股票数量", "总和" }, methods.Select(m.GetMethodName));
            h.CountingMedthod = CountingMethods.AVERAGE;
            h.EmptyType = EmptyValue.默认值;
            // On day 10, B has no bar and A closes at 14.5; this setting gives 14.5, A alone.
            Assert.Equal(14.5f, CalcAt(h, D(10)));
            h.EmptyType = EmptyValue.CUT_PROCESSING;
            // 12.25 is (14.5 + 10) / 2, with B's earlier close of 10 standing in.
            Assert.Equal(12.25f, CalcAt(h, D(10)));
            h.EmptyType = EmptyValue.CLEAR_PROCESSING;
            // 7.25 is (14.5 + 0) / 2, with B counted as zero.
            Assert.Equal(7.25f, CalcAt(h, D(10)));
            h.ConditionText.Text = "CLOSE>12";                                 // B fails where it has bars
            // On day 5, B's 10 fails CLOSE>12, which leaves A's 16; on day 10 B has no bar to
            // fail, so under CLEAR it still counts as zero and the result is 7.25.
            Assert.Equal(16f, CalcAt(h, D(5)));
            Assert.Equal(7.25f, CalcAt(h, D(10)));
            h.EmptyType = EmptyValue.RETAIN_PROCESSING;
            // Under RETAIN with the condition, day 10 is A alone: 14.5.
            Assert.Equal(14.5f, CalcAt(h, D(10)));
            h.ConditionText.Text = "";
            h.IndexName = "H_SRC.V1";
            // V1 is volume, 1000 on every bar, so the average is 1000.
            Assert.Equal(1000f, CalcAt(h, D(5)));
            h.IndexName = "H_SRC";
            h.PlateList.Add(new IndustryInfo("上海", 201));                     // SH 600000 only
            // 20 is 600000's close, not its volume of 1000, so a bare formula name reads its first
            // output, C1.
            Assert.Equal(20f, CalcAt(h, D(5)));
            h.PlateList.Clear();

            float rate = 0;
            bool running = false;
            m.ResetHorizontalIndex("H_AVG");
            // With running false, the calculation returns null and MaxTime stays 0.
            Assert.Null(m.CalcHorizontalIndex("H_AVG", DATA_TYPE.DAY, 0, 0, ref rate, ref running));
            Assert.Equal(0, h.MaxTime);
            running = true;
            // A pass ending at D(9) moves MaxTime to D(9). The next pass, starting at D(5) with no
            // end, still returns all 30 days from day 0 and moves MaxTime to D(29).
            m.CalcHorizontalIndex("H_AVG", DATA_TYPE.DAY, 0, D(9), ref rate, ref running);
            Assert.Equal(D(9), h.MaxTime);
            TransferDataItem[] all = m.CalcHorizontalIndex("H_AVG", DATA_TYPE.DAY, D(5), 0, ref rate, ref running).IndexValues;
            Assert.Equal(Enumerable.Range(0, 30).Select(D), all.Select(v => v.date));
            Assert.Equal(D(29), h.MaxTime);

            Assert.True(m.SaveHorizontalIndex());
            CopyFile("statisticfml.dat", "statisticfml.copy");
            m.DeleteHorizontalIndex("H_AVG");
            Assert.Null(m.GetIndexByName("H_AVG"));
            Assert.False(m.ContainIndexName("H_AVG"));
            CopyFile("statisticfml.copy", "statisticfml.dat");
            m.LoadHorizontalIndex();
            Assert.Contains("H_AVG", m.IndexList);
            // The reloaded entry holds the 30 values of the last full pass, so results are saved
            // along with the definition.
            Assert.Equal(30, m.Indexes.First(x => x.Name == "H_AVG").IndxResult.Length);
            Assert.False(m.IsSystemIndex("H_AVG"));
        }

        /// <summary>
        /// Puts the given nodes under one AND LogicNode.
        /// </summary>
        static IStrategyNode And(params IStrategyNode[] nodes)
        {
            LogicNode n = new LogicNode(LogicNodeType.AND);
            n.Children.AddRange(nodes);
            return n;
        }

        static Strategy CrossStrategy(string name)
        {
            // Buy when CLOSE crosses 15, sell when CLOSE > 17; exits at +10% / -5% within 3 bars.
            Strategy s = new Strategy();
            s.StrategyName = name;
            // With operand flag 0 this generates CROSS("CLOSE", 15), as GetBuyerIndexText shows at
            // the end of the strategy test; flag 1 swaps the operands to CROSS(15, "CLOSE").
            s.BuyerNode = And(new Condition2Node(0, 0, "CLOSE", 0, "15"));
            s.SellerNode = And(new Condition1Node(0, 0, "CLOSE", 0, "17", ""));
            s.WinnerLoserSellerpoint = new SellerPoint(10, 5, 3);
            return s;
        }

        [Fact]
        public void StrategyNodesCompileAndStrategiesSignalAndScreen()
        {
            // Each node is paired with the exact code text it must generate; the loop below also
            // parses each text as C# and requires zero errors.
            Dictionary<IStrategyNode, string> nodes = new Dictionary<IStrategyNode, string>
            {
                { new Condition1Node(0, 0, "CLOSE", 5, "10", "MA5.M"), "BETWEEN(\"CLOSE\", 10, \"MA5.M\")" },
                { new Condition2Node(0, 0, "CLOSE", 1, "15"), "CROSS(15, \"CLOSE\")" },
                { new Condition3Node(0, 0, 0, "CLOSE", "OPEN", "LOW", ""), "(\"CLOSE\" > \"OPEN\") && (\"OPEN\" > \"LOW\")" },
                { new Condition4Node(0, 0, "CLOSE", "1", "3", 1), "REF(ALL(REF(\"CLOSE\", 1) > \"CLOSE\", 3), 1)" },
                { new Condition5Node(0, 0, "CLOSE", "0", "4", "2"), "COUNT(\"CLOSE\", 5) = 2" },
                { new Condition6Node(0, 0, "CLOSE", 5, "0", "4", 0, "1", "2", 1), "BETWEEN(\"CLOSE\", HHV(\"CLOSE\", 5), REF(LLV(\"CLOSE\", 2), 1))" },
                { new Condition7Node(0, 0, "CLOSE", 2, "0", "4", 0, "10"), "(\"CLOSE\" > MA(\"CLOSE\", 5)) && (\"CLOSE\" - MA(\"CLOSE\", 5))/MA(\"CLOSE\", 5) <= 0.1" },
                { new Condition8Node(0, 0, "CLOSE", 5, "2", "0", "10", "20"), "ALL(BETWEEN(\"CLOSE\", 10, 20), 3)" },
                { new Condition9Node(0, 0, "CLOSE", "OPEN", 3, "1", 1), "(\"CLOSE\" < \"OPEN\") && (\"OPEN\" - \"CLOSE\")/\"OPEN\" >= 0.01" },
                { new Condition9Node(0, 0, "CLOSE", "OPEN", 1, "2", 0), "(\"CLOSE\" > \"OPEN\") && (\"CLOSE\" - \"OPEN\") >= 2" },
                { new Condition10Node(0, 0, "CLOSE", 3, "0", "5", 1, "OPEN", "2"), "REF(COUNT(\"CLOSE\" >= \"OPEN\", 6), 0) <= 2" },
                { new Condition11Node(0, 0, "CLOSE", "1", "2", "20", "80"), "all(between(ref(\"CLOSE\", 1), REF(LLV(\"CLOSE\", 2), 1) + (REF(HHV(\"CLOSE\", 2), 1) - REF(LLV(\"CLOSE\", 2), 1)) * 0.2, REF(LLV(\"CLOSE\", 2), 1) + (REF(HHV(\"CLOSE\", 2), 1) - REF(LLV(\"CLOSE\", 2), 1)) * 0.8), 2)" },
            };
            // MA5.M in the first node names the M output of this formula.
            Assert.Equal("", Core.GetSimpleIndexManager().ComplieIndex(Formula("MA5", "M:MA(CLOSE,5);"), true));
            // Day 9's 16 lies above the middle of its own 3-day range (14 to 16), not of all days (14 to 18).
            string c11 = new Condition11Node(0, 0, "CLOSE", "0", "2", "0", "50").GenerateCode();
            Assert.Equal("", Core.GetSimpleIndexManager().ComplieIndex(Formula("C11", "V:" + c11 + ";"), true));
            Assert.Equal(new[] { 0f, 0, 0, 1 }, Values("C11").Skip(9).Take(4));
            foreach (KeyValuePair<IStrategyNode, string> n in nodes)
            {
                Assert.Equal(n.Value, n.Key.GenerateCode());
                IParser p = ParserFactory.CreateParser(SupportedLanguage.CSharp, new StringReader(n.Key.GenerateCode()));
                p.Parse();
                Assert.Equal(0, p.Errors.count);
            }
            LogicNode or = new LogicNode(LogicNodeType.OR);
            or.Children.AddRange(nodes.Keys.Take(2));
            // The empty LogicNode child adds nothing: only the two conditions are joined with ||,
            // each in parentheses.
            or.Children.Add(new LogicNode());
            Assert.Equal("(BETWEEN(\"CLOSE\", 10, \"MA5.M\")) || (CROSS(15, \"CLOSE\"))", or.GenerateCode());

            IStrategyManager m = Core.GetStrategyManager();
            Strategy s = CrossStrategy("S_CROSS");
            s.SystemStrategy = true;
            Assert.True(m.AddStrategy(s));
            Assert.False(m.AddStrategy(s));
            // A's buys are the three crosses; CLOSE > 17 holds only on day 6 (18), which gives the
            // one independent sell.
            StrategyPrimitiveResult r = m.GetStrategyResultByStockInfo(A, "S_CROSS", DATA_TYPE.DAY).SelectedDates;
            Assert.Equal(new[] { D(5), D(9), D(13) }, r.BuyerDates.Select(b => b.BuyerDate));
            Assert.Equal(new[] { D(6) }, r.IndependentSellerDates);
            // For the day-5 buy at 16, the target is 16 × 1.1 = 17.6 and the stop is 16 × 0.95 =
            // 15.2. Day 6's high of 18.5 reaches the target, and days 7 and 8 have lows of 13.5,
            // under the stop; each of the three bars after the buy is listed.
            SellerResult[] exits = r.BuyerDates[0].DependentSellerDates.ToArray();
            Assert.Equal(new[] { D(6), D(7), D(8) }, exits.Select(e => e.date));
            Assert.Equal(new[] { true, false, false }, exits.Select(e => e.success));
            Assert.Equal(new[] { 18.5f, 13.5f, 13.5f }, exits.Select(e => e.SellerPrice));
            // After the day-13 buy, highs of 16.5 and lows of 15.5 touch neither 17.6 nor 15.2, so
            // it has no exits.
            Assert.Empty(r.BuyerDates[2].DependentSellerDates);

            float rate = 0;
            bool running = true;
            // B stays at 10 and never crosses 15, so only A is selected from the default range.
            Assert.Equal(new[] { A }, m.ExcuteSingleStrategy("S_CROSS", StockBonusType.Price, DATA_TYPE.DAY, null, 0, 0, ref rate, ref running));
            Assert.Equal(0.5f, rate);
            List<IndustryInfo> plates = new List<IndustryInfo> { new IndustryInfo("上海", 201), new IndustryInfo("房地产业", 102) };
            Assert.Equal(new[] { "600000", "000002" }, m.ExcuteSingleStrategy("S_CROSS", StockBonusType.Price, DATA_TYPE.DAY, plates, D(1), D(3), ref rate, ref running).Select(x => x.StockCode));
            // With running false, the plate scan returns only its first stock, 600000, and rate
            // reads 0.
            running = false;
            Assert.Equal(new[] { "600000" }, m.ExcuteSingleStrategy("S_CROSS", StockBonusType.Price, DATA_TYPE.DAY, plates, 0, 0, ref rate, ref running).Select(x => x.StockCode));
            Assert.Equal(0f, rate);

            Assert.True(m.SaveStrategys());
            m.DeleteStrategy("S_CROSS");
            Assert.False(m.ContainStrategy("S_CROSS"));
            // InitStrategys brings S_CROSS back from what SaveStrategys wrote, system flag
            // included.
            Assert.True(m.InitStrategys());
            Assert.Contains("S_CROSS", m.StrategyList);
            Assert.True(m.IsSystemStrategy("S_CROSS"));
            Assert.Equal("(CROSS(\"CLOSE\", 15))", m.GetStrategyByName("S_CROSS").GetBuyerIndexText());
        }

        [Fact]
        public void WeeklyConditionSignalsOnDailyBarsWhereItsWeekCrosses()
        {
            // SH 600016: weekdays from Monday 2024-01-01, six weeks closing at 10, 14, 11, 16, 12, 18;
            // the weekly MA2 is NaN, 12, 12.5, 13.5, 14, 15, so the weekly close crosses it in weeks 4 and 6.
            float[] weekly = { 10, 14, 11, 16, 12, 18 };
            // Bar i falls on weekday i % 5 of week i / 5, with weekends skipped, and closes at
            // weekly[i / 5].
            WriteBars("sh", "600016", i => weekly[i / 5], -1, i => Utility.DateTime2Long(new DateTime(2024, 1, 1).AddDays(i / 5 * 7 + i % 5)));
            Assert.Equal("", Core.GetSimpleIndexManager().ComplieIndex(Formula("W_MA", "M:MA(CLOSE,2);"), true));
            // The second Condition2Node argument, 1, selects weekly data, so both operands get a
            // WEEK suffix; the empty seller node gives no sell rule.
            Strategy s = new Strategy { StrategyName = "S_WEEK", BuyerNode = And(new Condition2Node(0, 1, "CLOSE", 0, "W_MA.M")), SellerNode = new LogicNode() };
            Assert.Equal("(CROSS(\"CLOSEWEEK\", \"W_MA.MWEEK\"))", s.GetBuyerIndexText());
            IStrategyManager m = Core.GetStrategyManager();
            m.AddStrategy(s);
            StrategyResult r = m.GetStrategyResultByStockInfo(Stock(MarketType.SH, "600016"), "S_WEEK", DATA_TYPE.DAY);
            // The expected values are the Mondays of weeks 4 and 6, the first daily bars of the
            // two weeks in which the weekly close crosses its MA2.
            Assert.Equal(new[] { 202401220000, 202402050000 }, r.SelectedDates.BuyerDates.Select(b => b.BuyerDate));
        }

        [Fact]
        public void EvaluationCountsSignalsAndResultsAreSavedByBareName()
        {
            IStrategyManager m = Core.GetStrategyManager();
            m.AddStrategy(CrossStrategy("S_EVAL"));
            // With no plate list, the evaluation covers A and B over days 0 to 29.
            EvaluationResult r = m.Evaluate(new Evaluation("S_EVAL", D(0), D(29), null, DATA_TYPE.DAY));
            EvaluationFeatures f = r.EvaluationFeature;
            // B has neither buy nor sell signals.
            Assert.Equal(new[] { 2, 1, 3, 1, 1, 1 }, new[] { f.SelectedStockNum, f.StockNumWithSignal, f.TotalSignalNum, f.SuccessSignalNum, f.FailSignalNum, f.UnfinishedSignalNum });
            Assert.Equal(15.625f, f.MaxYield, 3);                              // buy 16, first exit high 18.5
            // -15.625 is (13.5 - 16) / 16, the day-7 stop exit of the first buy.
            Assert.Equal(-15.625f, f.MinYield, 3);
            // The day-9 buy fails on day 10 at its low of 14, (14 - 16) / 16 = -12.5%; the day-13
            // buy is unfinished and counts as 0.
            Assert.Equal((15.625f - 12.5f + 0f) / 3, f.AverageYield, 3);        // success, fail at 14, unfinished at 16
            Assert.Equal(3, r.ProfitStatistic.Count[0]);
            Assert.Equal(1, r.ProfitStatistic.StockNum);
            Assert.Equal((15.625f - 6.25f + 3.125f) / 3, r.ProfitStatistic.AverageProfit[0], 3);
            Assert.Equal(new[] { D(5), D(9), D(13) }, r.SignList.Select(g => g.SignalDate));
            Assert.All(r.SignList, g => Assert.Equal(1, g.Num));
            // Only finished trades are listed, each closed at its first exit; the unfinished
            // day-13 buy is absent.
            Assert.Equal(new[] { "5 16 6 18.5", "9 16 10 14" }, r.EvaluationStockList.Select(t => $"{Day(t.BuyDate)} {t.BuyPrice} {Day(t.SellDate)} {t.SellPrice}"));

            Assert.True(m.SaveEvaluationResult("ev1", r));
            // A second save under the same name fails.
            Assert.False(m.SaveEvaluationResult("ev1", r));
            m.LoadSavedEvaluationResults();
            Assert.Equal(new[] { "ev1" }, m.EvaluationResultList);
            Assert.Equal(3, m.LoadEvaluationResultByFileName("ev1").EvaluationFeature.TotalSignalNum);
            Assert.True(m.DeleteSavedEvaluationResult("ev1"));
            // Results are stored as strategy/<name>.est, and the list holds names without folder
            // or extension.
            Assert.False(File.Exists(Dir + "strategy/ev1.est"));
            Assert.Empty(m.EvaluationResultList);
        }

        [Fact]
        public void SectorsAreSavedToTempXmlAndListedByBareName()
        {
            IStrategyManager m = Core.GetStrategyManager();
            Assert.True(m.SaveSector("板块1", new List<StockInfo> { A, B }));
            // Saving under an existing sector name fails.
            Assert.False(m.SaveSector("板块1", new List<StockInfo> { A }));
            XmlDocument doc = new XmlDocument();
            doc.Load(Dir + "Temp/UserStockGroup.xml");
            XmlNodeList groups = doc.DocumentElement.ChildNodes;
            // The file keeps its two leading groups with ids 0 and 1, and the new group gets id 3.
            Assert.Equal(new[] { "自选股:0", "条件股:1", "板块1:3" }, groups.Cast<XmlElement>().Select(g => g.GetAttribute("name") + ":" + g.GetAttribute("id")));
            // Each stock is stored as Exchange and StockId attributes, SH becoming SHSE and SZ
            // becoming SZSE.
            Assert.Equal(new[] { "SHSE000001", "SZSE399001" }, groups[2].ChildNodes.Cast<XmlElement>().Select(s => s.GetAttribute("Exchange") + s.GetAttribute("StockId")));

            // The static setup deletes strategy/, so the folder is made here before sec1.sec is
            // written directly.
            Directory.CreateDirectory(Dir + "strategy");
            Assert.True(Utility.SerializeObject(Dir + "strategy/sec1.sec", (IList<StockInfo>)new List<StockInfo> { B }));
            Assert.False(Utility.SerializeObject(Dir + "strategy/sec1.sec", new XmlDocument()));   // not serializable: old file back
            m.LoadSectors();
            Assert.Equal(new[] { "sec1" }, m.CustomSectorList);
            // LoadSectors lists the .sec files by bare name, and GetCustomSector returns the
            // stored list.
            Assert.Equal(new[] { B }, m.GetCustomSector("sec1"));
            Assert.True(m.DeleteSector("sec1"));
            Assert.False(File.Exists(Dir + "strategy/sec1.sec"));
            Assert.Empty(m.CustomSectorList);
        }

        /// <summary>
        /// Returns the direct child with that name, or null.
        /// </summary>
        static IGroupNode Child(IGroupNode n, string name)
        {
            return n.Children.FirstOrDefault(c => c.Name == name);
        }

        [Fact]
        public void GroupsFileRegisteredIndicatorsAndStrategies()
        {
            // The group files are deleted so that GetGroup rebuilds them from what is registered
            // now.
            File.Delete(Dir + "index.grp");
            File.Delete(Dir + "strategy.grp");
            ISimpleIndexManager s = Core.GetSimpleIndexManager();
            IndexInfo sys = Formula("G_SYS", "C1:CLOSE;");
            sys.SystemIndex = true;
            s.ComplieIndex(sys, true);
            s.ComplieIndex(Formula("G_USER", "C1:CLOSE;"), true);
            string err;
            Core.GetHorizontalIndexManager().AddHorizontalIndex(new HorizontalIndex { Name = "G_HOR", IndexName = "G_SYS" }, out err);

            IGroupManager gm = Core.GetGroupManager();
            IGroup g = gm.GetGroup(GroupType.Index);
            Assert.True(File.Exists(Dir + "index.grp"));
            Assert.Same(g, gm.CurrentGroup);
            // G_USER sits directly under the technical root, while the system G_SYS is placed
            // under that root's first child folder.
            Assert.Equal(new[] { "技术指标", "外部指标", "横向指标" }, g.GetGroupNode().Select(n => n.Name));
            IGroupNode tech = g.Find("技术指标");
            Assert.NotNull(Child(tech, "G_USER"));
            Assert.NotNull(Child(tech.Children[0], "G_SYS"));
            Assert.NotNull(Child(g.FindRoot(IndexType.Horizontal), "G_HOR"));
            // A Dir (ManageLevel1) folder is walked too, and two unregistered leaves in a row both go.
            IGroupNode dir = tech.AddAChild(GroupNodeType.Dir, "我的", IndexType.TIMELINEINDEX, false);
            dir.AddAChild(GroupNodeType.Leaf, "G_GONE1", IndexType.TIMELINEINDEX, false);
            dir.AddAChild(GroupNodeType.Leaf, "G_GONE2", IndexType.TIMELINEINDEX, false);
            g.Save(GroupType.Index);
            s.DeleteIndexInfo("G_USER");
            // After the save and the deletion of G_USER, a fresh GetGroup drops G_USER as well as
            // both leaves that were never registered.
            g = gm.GetGroup(GroupType.Index);
            tech = g.Find("技术指标");
            Assert.Null(Child(tech, "G_USER"));
            Assert.Empty(Child(tech, "我的").Children);
            Assert.NotNull(Child(tech.Children[0], "G_SYS"));

            Strategy sysSty = new Strategy { StrategyName = "G_STY_SYS", SystemStrategy = true };
            Core.GetStrategyManager().AddStrategy(sysSty);
            Core.GetStrategyManager().AddStrategy(new Strategy { StrategyName = "G_STY_USER" });
            g = gm.GetGroup(GroupType.Strategy);
            // System strategies go under the first root and user strategies under the second.
            List<IGroupNode> roots = g.GetGroupNode();
            Assert.True(File.Exists(Dir + "strategy.grp"));
            Assert.NotNull(Child(roots[0], "G_STY_SYS"));
            Assert.NotNull(Child(roots[1], "G_STY_USER"));
            roots[1].AddAChild(GroupNodeType.Leaf, "G_STY_GONE1", IndexType.Strategy, false);
            roots[1].AddAChild(GroupNodeType.Leaf, "G_STY_GONE2", IndexType.Strategy, false);
            g.Save(GroupType.Strategy);
            roots = gm.GetGroup(GroupType.Strategy).GetGroupNode();
            // After reload, the only G_STY leaf left under the user root is the registered
            // strategy.
            Assert.Equal(new[] { "G_STY_USER" }, roots[1].Children.Select(n => n.Name).Where(n => n.StartsWith("G_STY")));

            Assert.Contains(Core.IndexBriefInfoList, i => i.Name == "G_SYS");
            // Core.GetIndex finds a registered technical indicator by name and returns null once
            // that indicator is deleted.
            Assert.Equal(IndexType.TIMELINEINDEX, Core.GetIndex("G_SYS").Type);
            Assert.Null(Core.GetIndex("G_USER"));
        }
    }
}
