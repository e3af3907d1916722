/*
 * Drives the formula engine end to end against a fixed seven-bar series: Bars supplies dates and
 * quotes, Parse compiles FML text into a compile unit, Run evaluates it through the shared access
 * core, and S flattens each output line into a string that is compared with hand-computed values.
 * The constructor installs Bars as Signal's static data source for every test instance. The core,
 * that source and Signal.CheckInvokeString are all static state, which is why test parallelization
 * is turned off for the assembly. Indicators registered by name with AddIndex are removed with
 * DeleteIndex at the end of the tests that add them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using BRITEZA.IDataProvision;
using BRITEZA.IndexCenterCore;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.RENRILIN.Entity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Engine.Tests
{
    // The caller's data source: seven daily bars, high = close + 1, low = close - 1.
    class Bars : IDataProvider
    {
        static readonly long[] dates = { 202001020000, 202001030000, 202001060000, 202001070000, 202001080000, 202001090000, 202001100000 };
        /// <summary>
        /// Worked value used below: MA(CLOSE,3) at the fourth bar is (11+13+10)/3 = 11.33.
        /// </summary>
        static readonly float[] closes = { 12, 11, 13, 10, 12, 14, 13 };

        /// <summary>
        /// Selects the indices whose date lies inside [pre, post], with both ends inclusive. A
        /// bound of 0 leaves that side open, so Run's 0, 0 yields all seven bars. Bounds must use
        /// the same yyyyMMddHHmm long format as the dates, because the comparison is numeric.
        /// </summary>
        static IEnumerable<int> In(long pre, long post)
        {
            return Enumerable.Range(0, dates.Length).Where(i => (pre == 0 || dates[i] >= pre) && (post == 0 || dates[i] <= post));
        }
        public long[] GetDateArray(StockInfo s, DATA_TYPE type, long pre, long post) { return In(pre, post).Select(i => dates[i]).ToArray(); }
        public long[] GetDateArray(StockInfo s, DATA_TYPE type, long pre, long post, bool rt) { return GetDateArray(s, type, pre, post); }
        public float[] GetQuoteData(StockInfo s, string name, StockBonusType b, DATA_TYPE type, long pre, long post)
        {
            // Only the exact names "high" and "low" shift the close. Any other field name returns
            // the closes unchanged.
            float d = name == "high" ? 1 : name == "low" ? -1 : 0;
            return In(pre, post).Select(i => closes[i] + d).ToArray();
        }
        public float[] GetQuoteData(StockInfo s, string name, StockBonusType b, DATA_TYPE type, long pre, long post, bool rt) { return GetQuoteData(s, name, b, type, pre, post); }
        /// <summary>
        /// An engine call into any of these members fails the test with NotImplementedException
        /// instead of getting empty data.
        /// </summary>
        public StockInfo[] GetDefaultStockRange() { throw new NotImplementedException(); }
        public StockInfo[] GetStockInfoByIndustryType(IndustryInfo[] industryTypes, PlateSets setType) { throw new NotImplementedException(); }
        public IndustryInfo[] GetAllIndustryType() { throw new NotImplementedException(); }
        public StockInfo[] GetStockInfoFromPlate(List<StockGroupMappingItem> items) { throw new NotImplementedException(); }
        public long[] GetMaxDateArray(DATA_TYPE type, long pre, long post) { throw new NotImplementedException(); }
        public int GetDataCount(StockInfo s, DATA_TYPE type, long pre, long post) { throw new NotImplementedException(); }
        public HistoryKData GetDataByStockCode(StockInfo s) { throw new NotImplementedException(); }
        public TransferDataItem GetQuoteFinanceData(StockInfo s, int dataType, REPORT_TYPE type, int offset) { throw new NotImplementedException(); }
        public TransferDataItem GetLatestQuoteFinanceData(StockInfo s, int dataId) { throw new NotImplementedException(); }
        public string GetStockNameByStockCode(StockInfo s) { throw new NotImplementedException(); }
    }

    public class EngineTests
    {
        static readonly StockInfo stock = new StockInfo { StockCode = "600000", MarketType = MarketType.SH };
        /// <summary>
        /// Static readonly, so every test in the class uses this one core, and indices added to it
        /// stay there until DeleteIndex.
        /// </summary>
        static readonly IAccessCore core = IAccessCoreFactory.GetInstance();

        public EngineTests()
        {
            // xUnit builds a new instance per test, so this reinstalls the static source before
            // each one.
            Signal.StaticDataSource = new Bars();
        }

        /// <summary>
        /// Parameters are named P1, P2, ... in argument order. They are registered before Parse so
        /// the formula text can reference them.
        /// </summary>
        static IParser Parse(string text, params float[] paraDefaults)
        {
            IParser p = ParserFactory.CreateParser(SupportedLanguage.FML, new StringReader(text));
            for (int i = 0; i < paraDefaults.Length; i++) p.AddParameter("P" + (i + 1), paraDefaults[i], 0, 100);
            p.Parse();
            return p;
        }

        static IndexResultSet Run(IComplieUnit unit, List<float> paras)
        {
            // Passing 0 for both pre and post requests the full date range. A null paras list
            // keeps the registered defaults, while a shorter list overrides only the leading ones.
            return core.GetIdxResult(stock, unit, paras, StockBonusType.None, DATA_TYPE.DAY, 0, 0, false, false);
        }

        static string S(OutputLines line)
        {
            // Invariant culture with "0.##" gives stable text: NaN prints as NaN, 11.333 as 11.33
            // and 1.0 as 1.
            return string.Join(" ", line.CurrentValues.Select(v => v.ToString("0.##", CultureInfo.InvariantCulture)));
        }

        [Fact]
        public void FormulaWithOutputsAndVariableGivesHandComputedLines()
        {
            // Mixed case (c, hhv, H) and both long and short quote names are accepted. M uses :=
            // so it is a variable and does not appear among the outputs.
            IParser p = Parse("M:=MA(CLOSE,3);\nA:M;\nB:REF(c,1); HH:hhv(H,2); LL:LLV(LOW,0); X:CROSS(C,M);\n" +
                "BT:BETWEEN(C,11,13); AL:ALL(C>REF(C,1),2); CN:COUNT(C>M,0)");
            Assert.Equal(0, p.Errors.count);
            Assert.Equal(new[] { "A", "B", "HH", "LL", "X", "BT", "AL", "CN" }, p.ComplieUnit.OutputList.Select(l => l.Name));
            Dictionary<string, string> got = Run(p.ComplieUnit, null).Lines.ToDictionary(l => l.Name, S);
            Assert.Equal("NaN NaN 12 11.33 11.67 12 13", got["A"]);
            Assert.Equal("NaN 12 11 13 10 12 14", got["B"]);
            // Highs are 13 12 14 11 13 15 14, so a two-bar maximum gives NaN for the first bar,
            // then 13, 14, 14, 13, 15, 15.
            Assert.Equal("NaN 13 14 14 13 15 15", got["HH"]);
            // A period of 0 makes LLV a running minimum from the first bar. The lows 11 10 12 9 11
            // 13 12 therefore stay at 9 once the fourth bar is reached.
            Assert.Equal("11 10 10 9 9 9 9", got["LL"]);
            // CROSS fires only at the fifth bar, where C goes from 10 (below M = 11.33) to 12
            // (above M = 11.67). At the third bar the previous M is NaN, so no cross is reported.
            Assert.Equal("0 0 0 0 1 0 0", got["X"]);
            // BETWEEN includes both bounds: closes of 11 and 13 give 1, while 10 and 14 give 0.
            Assert.Equal("1 1 1 0 1 0 1", got["BT"]);
            Assert.Equal("NaN 0 0 0 0 1 0", got["AL"]);
            // COUNT with period 0 accumulates from the start. C>M holds only at bars three, five
            // and six (13>12, 12>11.67, 14>12), and comparisons against NaN count as false.
            Assert.Equal("0 0 1 1 2 3 3", got["CN"]);
        }

        [Fact]
        public void ErrorsCarryTheirLineNumbers()
        {
            string text = "A:MA(C,5);\nB:FOO(C,2);\nD:(C+1;\nE:\"NO_SUCH_NAME\";";
            IParser p = Parse(text);
            Assert.Equal(new[] { 2, 3, 4 }, p.Errors.ErrorList.Select(e => e.Line));
            Assert.Contains("FOO", p.Errors.ErrorList[0].ErrorMessage);
            Assert.Contains("括号", p.Errors.ErrorList[1].ErrorMessage);
            Assert.Contains("NO_SUCH_NAME", p.Errors.ErrorList[2].ErrorMessage);
            // CheckInvokeString is static, so it is switched off only around this one parse. It is
            // restored in finally so that later tests still check quoted names.
            Signal.CheckInvokeString = false;
            try
            {
                Assert.Equal(0, Parse("E:\"NO_SUCH_NAME\";").Errors.count);
            }
            finally
            {
                Signal.CheckInvokeString = true;
            }
        }

        [Fact]
        public void ParasOverrideTheDefaultsInOrder()
        {
            // With the defaults P1=3 and P2=100, A is a three-bar average plus 100.
            IParser p = Parse("A:MA(C,P1)+P2;", 3, 100);
            Assert.Equal(new[] { "P1:3", "P2:100" }, p.ComplieUnit.ParasList.Select(x => x.Name + ":" + x.DefaultValue));
            Assert.Equal("NaN NaN 112 111.33 111.67 112 113", S(Run(p.ComplieUnit, null).Lines[0]));
            // A one-item list replaces only P1, setting it to 2, while P2 keeps its default of
            // 100. The second bar is then (12+11)/2 + 100 = 111.5.
            Assert.Equal("NaN 111.5 112 111.5 111 113 113.5", S(Run(p.ComplieUnit, new List<float> { 2 }).Lines[0]));
        }

        [Fact]
        public void QuotedNamesReachIndicatorLinesAndOtherSeries()
        {
            string err;
            // T_IND is registered under a name so that quoted references can resolve against it.
            // It stays in the shared core until DeleteIndex below.
            core.AddIndex("T_IND", Parse("DIF:C-10; DEA:C*2;").ComplieUnit, out err);
            OtherIndexDataSource.AddIndexData("T_EXT", new[] { new TransferDataItem { date = 202001030000, value = 5 } });
            // T_EXT holds a single point at the second bar's date. The -1 info makes every other
            // bar read -1.
            OtherIndexDataSource.AddAdditionalInfo("T_EXT", new CustomIndexValueInfo(-1, CustomIndexValueType.AllIndexValue));
            // A quoted "name.line" selects that output line: DEA = C*2, so a close of 12 gives 24.
            // A bare name gives the first line: DIF = C-10, so 12 gives 2.
            IParser p = Parse("A:\"T_IND.DEA\"; B:\"T_IND\"; E:\"T_EXT\";");
            Assert.Equal(0, p.Errors.count);
            List<OutputLines> lines = Run(p.ComplieUnit, null).Lines;
            Assert.Equal("24 22 26 20 24 28 26", S(lines[0]));
            Assert.Equal("2 1 3 0 2 4 3", S(lines[1]));
            Assert.Equal("-1 5 -1 -1 -1 -1 -1", S(lines[2]));
            // After deletion the name no longer resolves. The lookups return null, and parsing a
            // reference to it reports exactly one error.
            core.DeleteIndex("T_IND");
            Assert.Null(core.GetOutputLines("T_IND"));
            Assert.Null(core.GetIdxResult(stock, "T_IND", null, StockBonusType.None, DATA_TYPE.DAY, 0, 0, false));
            Assert.Equal(1, Parse("A:\"T_IND.DEA\";").Errors.count);
        }

        [Fact]
        public void RangeFollowsGetDateArrayAndConstantsAreValues()
        {
            string err;
            core.AddIndex("T_RANGE", Parse("A:C; K:1+2*3;").ComplieUnit, out err);
            // The bounds are the second and fifth bar dates. GetDateArray keeps both ends, so four
            // bars (11 13 10 12) are evaluated.
            IndexResultSet r = core.GetIdxResult(stock, "T_RANGE", null, StockBonusType.None, DATA_TYPE.DAY, 202001030000, 202001080000, false);
            Assert.Equal(4, new Bars().GetDateArray(stock, DATA_TYPE.DAY, 202001030000, 202001080000).Length);
            Assert.Equal(Value_Type.ARRAY, r.Lines[0].ValueType);
            Assert.Equal("11 13 10 12", S(r.Lines[0]));
            // K contains no series, so it evaluates to a single VALUE of 1+2*3 = 7 rather than an
            // array.
            Assert.Equal(Value_Type.VALUE, r.Lines[1].ValueType);
            Assert.Equal(7, r.Lines[1].CurrentValue);
            // The last painting element is a K-line over the same four bars, tagged int.MaxValue.
            KLINEElement k = r.PaintingElements.Last() as KLINEElement;
            Assert.Equal(int.MaxValue, k.Tag);
            Assert.Equal(new float[] { 11, 13, 10, 12 }, k.Closes);
            core.DeleteIndex("T_RANGE");
        }
    }
}
