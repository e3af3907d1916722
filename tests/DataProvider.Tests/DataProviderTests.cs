/*
 * Checks DataProvider against small fixtures written by TestData. The tests cover raw and ranged
 * daily bars, ex-rights adjustment, and conversion of day and 5-minute bars to longer periods.
 * They also cover real-time bars supplied through an IRealTimeDataMgr, plate lookups with set
 * operations, and names and finance values. Each test first makes sure the fixture files exist,
 * then takes the provider from DataProvider.GetInstance with the manager it needs. Most expected
 * numbers follow from TestData's formulas, so changing those formulas changes these values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRITEZA.IDataProvision;
using BRITEZA.IndexCenterCore.Common;
using BRITEZA.IRealTimeDataMgr;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenvaDex.Tests
{
    public class DataProviderTests
    {
        /// <summary>
        /// Built from market and code only, so the provider must match stocks by these two fields.
        /// </summary>
        static readonly StockInfo SPDB = TestData.Stock(MarketType.SH, "600000");
        static readonly StockInfo CMB = TestData.Stock(MarketType.SH, "600036");

        /// <summary>
        /// Writes the fixture files once, then asks for the provider with the given manager; null
        /// means no real-time source.
        /// </summary>
        static IDataProvider Provider(IRealTimeDataMgr mgr)
        {
            TestData.Ensure();
            return DataProvider.GetInstance(mgr);
        }

        static string Key(StockInfo s)
        {
            // A compact key for comparing lists of stocks, e.g. SH600000.
            return (s.MarketType == MarketType.SH ? "SH" : "SZ") + s.StockCode;
        }

        static void Near(float[] expected, float[] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            // xUnit's precision overload rounds both values to three decimals before comparing,
            // which absorbs float error from adjustment and aggregation.
            for (int i = 0; i < expected.Length; i++) Assert.Equal(expected[i], actual[i], 3);
        }

        [Fact]
        public void Job1_DailyBarsAndDateRanges()
        {
            IDataProvider p = Provider(null);
            List<long> days = TestData.Days600000();
            HistoryKData k = p.GetDataByStockCode(SPDB);
            // 32 dates: the weekdays of the fixture range without 20240101.
            Assert.Equal(days, k.dates);
            // Bar 0 as WriteDat lays it out: open 10, high open+1, low open-1, close open+0.5,
            // volume 1, amount 10.
            Assert.Equal(new float[] { 10, 11, 9, 10.5f, 1, 10 }, new[] { k.opens[0], k.highs[0], k.lows[0], k.closes[0], k.vols[0], k.amounts[0] });
            Assert.Equal(days.Count, p.GetDataCount(SPDB, DATA_TYPE.DAY, 0, 0));
            // 000002 has no fixture file, so the count is zero rather than an error.
            Assert.Equal(0, p.GetDataCount(TestData.Stock(MarketType.SZ, "000002"), DATA_TYPE.DAY, 0, 0));

            Assert.Equal(days, p.GetDateArray(SPDB, DATA_TYPE.DAY, 0, 0));
            Assert.Equal(days.Count, p.GetQuoteData(SPDB, "close", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 0, 0).Length);
            // only before (up to 2023-12-29), only after (from 2024-01-29), both (2024-01-02 .. 01-05)
            Assert.Equal(days.Take(10), p.GetDateArray(SPDB, DATA_TYPE.DAY, 0, 202312290000));
            // Bounds are inclusive and 0 leaves a side open. An end of 202312290000 keeps the
            // first ten bars, which close at 10.5 through 19.5.
            Near(new float[] { 10.5f, 11.5f, 12.5f, 13.5f, 14.5f, 15.5f, 16.5f, 17.5f, 18.5f, 19.5f }, p.GetQuoteData(SPDB, "close", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 0, 202312290000));
            // Dates from 202401290000 on are indexes 29 to 31, so the opens are 10+29 through
            // 10+31.
            Assert.Equal(days.Skip(29), p.GetDateArray(SPDB, DATA_TYPE.DAY, 202401290000, 0));
            Near(new float[] { 39, 40, 41 }, p.GetQuoteData(SPDB, "open", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 202401290000, 0));
            Assert.Equal(days.Skip(10).Take(4), p.GetDateArray(SPDB, DATA_TYPE.DAY, 202401020000, 202401050000));
            // Indexes 10 to 13 open at 20 to 23, so their highs are 21 to 24.
            Near(new float[] { 21, 22, 23, 24 }, p.GetQuoteData(SPDB, "high", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 202401020000, 202401050000));
        }

        [Fact]
        public void Job2_ExRightsAdjustmentAppliesEveryEvent()
        {
            IDataProvider p = Provider(null);
            // cash dividends 1.522 (20220712) and 1.738 (20230711): bars before both lose both
            Near(new float[] { 40 - 1.522f - 1.738f, 38.5f - 1.738f, 35 - 1.738f, 33.3f }, p.GetQuoteData(CMB, "close", StockBonusType.FORWARD, DATA_TYPE.DAY, 0, 0));
            // FORWARD_ADJUST returns the stored closes unchanged, which is why the tests below use
            // it as raw.
            Near(new float[] { 40, 38.5f, 35, 33.3f }, p.GetQuoteData(CMB, "close", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 0, 0));
            // 600000 has no records: unchanged
            Assert.Equal(p.GetQuoteData(SPDB, "close", StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, 0, 0), p.GetQuoteData(SPDB, "close", StockBonusType.FORWARD, DATA_TYPE.DAY, 0, 0));
            // backward adjustment takes the same bonus records
            HistoryKData cmb = p.GetDataByStockCode(CMB);
            // Only the dates are compared: backward adjustment keeps one bar per input date.
            Assert.Equal(cmb.dates, DataProvider.GetKLineDataB(cmb, ClientDataProvider.GetStockBouns(MarketType.SH).First(b => b.StockId == "600036")).dates);
        }

        [Fact]
        public void Job3_PeriodConversion()
        {
            IDataProvider p = Provider(null);
            StockBonusType raw = StockBonusType.FORWARD_ADJUST;
            // weeks; 2024-01-01 (Monday) is missing, so the week of 01-02 is closed by the Friday before it
            Assert.Equal(new long[] { 202312220000, 202312290000, 202401050000, 202401120000, 202401190000, 202401260000, 202401310000 }, p.GetDateArray(SPDB, DATA_TYPE.WEEK, 0, 0));
            // Each week opens at its first bar: indexes 0, 5, 10, 14, 19, 24 and 29 give 10, 15,
            // 20, 24, 29, 34 and 39.
            Near(new float[] { 10, 15, 20, 24, 29, 34, 39 }, p.GetQuoteData(SPDB, "open", raw, DATA_TYPE.WEEK, 0, 0));
            // Volume is 1 per bar, so it counts bars; the week of 20240102 has four bars, and the
            // last week, cut at 20240131, has three.
            Near(new float[] { 5, 5, 4, 5, 5, 5, 3 }, p.GetQuoteData(SPDB, "vol", raw, DATA_TYPE.WEEK, 0, 0));
            // Closes come from each week's last bar, e.g. index 13 closes at 23.5.
            Near(new float[] { 14.5f, 19.5f, 23.5f, 28.5f, 33.5f, 38.5f, 41.5f }, p.GetQuoteData(SPDB, "close", raw, DATA_TYPE.WEEK, 0, 0));
            // December and January also fall in different years, so month and year give identical
            // results.
            foreach (DATA_TYPE t in new[] { DATA_TYPE.MONTH, DATA_TYPE.YEAR })
            {
                // Each period is dated by its last bar.
                Assert.Equal(new long[] { 202312290000, 202401310000 }, p.GetDateArray(SPDB, t, 0, 0));
                Near(new float[] { 10, 20 }, p.GetQuoteData(SPDB, "open", raw, t, 0, 0));
                Near(new float[] { 10, 22 }, p.GetQuoteData(SPDB, "vol", raw, t, 0, 0));
                Near(new float[] { 100, 220 }, p.GetQuoteData(SPDB, "amount", raw, t, 0, 0));
                // High is the period maximum, here the last bar's because prices rise: 19+1 and
                // 41+1.
                Near(new float[] { 20, 42 }, p.GetQuoteData(SPDB, "high", raw, t, 0, 0));
            }
            // the oldest period is kept: a first week from a Wednesday, a first month and year of one bar
            Func<DATA_TYPE, long[], HistoryKData> convert = (t, dates) =>
            {
                // Min5's values are reused as daily bars (bar k opens at k, closes at k+0.5, high
                // k+1, low k-1), with dates turned into yyyyMMdd*10000.
                HistoryKData m = TestData.Min5(SPDB, dates.Select(d => d * 10000).ToList());
                return DataProvider.GetOtherKlineData(new HistoryKData(SPDB, raw, DATA_TYPE.DAY, m.highs, m.opens, m.lows, m.closes, m.vols, m.amounts, m.dates), t);
            };
            HistoryKData w = convert(DATA_TYPE.WEEK, new long[] { 20231227, 20231228, 20231229, 20240102, 20240103 });
            Assert.Equal(new long[] { 202312290000, 202401030000 }, w.dates);
            // The first week is built from the bars of 20231227 to 20231229: open of bar 0, close
            // of bar 2, highest high 3, lowest low -1, volume 3, amount 30.
            Assert.Equal(new float[] { 0, 2.5f, 3, -1, 3, 30 }, new[] { w.opens[0], w.closes[0], w.highs[0], w.lows[0], w.vols[0], w.amounts[0] });
            foreach (DATA_TYPE t in new[] { DATA_TYPE.WEEK, DATA_TYPE.MONTH, DATA_TYPE.YEAR })
            {
                // 20231229 is alone in its week, month and year, while 20240102 and 20240103 share
                // all three.
                HistoryKData k = convert(t, new long[] { 20231229, 20240102, 20240103 });
                Assert.Equal(new long[] { 202312290000, 202401030000 }, k.dates);
                Assert.Equal(new float[] { 0, 1 }, k.opens);
                Assert.Equal(new float[] { 0.5f, 2.5f }, k.closes);
                Assert.Equal(new float[] { 1, 2 }, k.vols);
            }

            // 5-minute bars: one left over from 15:00 the day before, then a whole day;
            // the 09:35 bar starts the day afresh
            List<long> times = new List<long> { 202401021500 };
            times.AddRange(TestData.Session(20240103, 48));
            // 49 bars: index 0 is the leftover bar and 1 to 48 are the day.
            HistoryKData min5 = TestData.Min5(SPDB, times);
            // Number of 5-minute bars in each target period, paired with types by position.
            int[] ns = { 2, 3, 6, 12 };
            DATA_TYPE[] types = { DATA_TYPE.MIN_10, DATA_TYPE.MIN_15, DATA_TYPE.MIN_30, DATA_TYPE.MIN_60 };
            for (int i = 0; i < ns.Length; i++)
            {
                HistoryKData k = DataProvider.GetOtherKlineData(min5, types[i]);
                Assert.Equal(types[i], k.type);
                // 48/n periods; the leftover bar joins none, since every volume is exactly n.
                Assert.Equal(48 / ns[i], k.dates.Length);
                // times[n] is the n-th bar of the day; for MIN_15, times[3] is 09:45, which ends
                // the first group 09:35 to 09:45.
                Assert.Equal(times[ns[i]], k.dates[0]);
                Assert.Equal(202401031500, k.dates[k.dates.Length - 1]);
                // Open 1 belongs to bar index 1, the 09:35 bar, so no group starts with the
                // leftover.
                Assert.Equal(1f, k.opens[0]);
                // Close of bar index n, the last bar of the group: 3.5 for n = 3.
                Assert.Equal(ns[i] + 0.5f, k.closes[0]);
                Assert.All(k.vols, v => Assert.Equal((float)ns[i], v));
                Assert.All(k.amounts, a => Assert.Equal(10f * ns[i], a));
            }
        }

        /// <summary>
        /// Returns the same Live bars from every query whatever the stock; the latest-quote data is
        /// null.
        /// </summary>
        class LiveQuotes : IRealTimeDataMgr
        {
            public HistoryKData Live;
            public HistoryKData GetCurrentQuoteData() { return Live; }
            public HistoryKData CurrentBaseQuoteData { get { return Live; } }
            public RealTimeData GetCurrentQuoteLatestData() { return null; }
            public HistoryKData GetSpecifiedQuoteData(StockInfo info) { return Live; }
        }

        [Fact]
        public void Job4_RealTimeBarsFromTheCaller()
        {
            LiveQuotes live = new LiveQuotes();
            // Six 5-minute bars from 09:35 to 10:00.
            live.Live = TestData.Min5(TestData.Stock(MarketType.SH, "600000"), TestData.Session(20240201, 6));
            IDataProvider p = Provider(live);
            try
            {
                StockBonusType raw = StockBonusType.FORWARD_ADJUST;
                Near(new float[] { 0.5f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f }, p.GetQuoteData(SPDB, "close", raw, DATA_TYPE.MIN_5, 0, 0, true));
                // Grouped in threes, 09:35 to 09:45 and 09:50 to 10:00, each dated by its last
                // bar.
                Assert.Equal(new long[] { 202402010945, 202402011000 }, p.GetDateArray(SPDB, DATA_TYPE.MIN_15, 0, 0, true));
                Near(new float[] { 3, 3 }, p.GetQuoteData(SPDB, "vol", raw, DATA_TYPE.MIN_15, 0, 0, true));
                // Closes of bar indexes 2 and 5.
                Near(new float[] { 2.5f, 5.5f }, p.GetQuoteData(SPDB, "close", raw, DATA_TYPE.MIN_15, 0, 0, true));
                // another stock: the files
                Near(new float[] { 40, 38.5f, 35, 33.3f }, p.GetQuoteData(CMB, "close", raw, DATA_TYPE.DAY, 0, 0, true));
                // With the real-time flag false, even 600000 is read from its file.
                Assert.Equal(TestData.Days600000(), p.GetDateArray(SPDB, DATA_TYPE.DAY, 0, 0, false));
            }
            finally
            {
                // Asks for an instance without a manager again, even when an assertion failed.
                DataProvider.GetInstance(null);
            }
        }

        [Fact]
        public void Job5_PlatesAndPlateSets()
        {
            IDataProvider p = Provider(null);
            // StockData\StockGroup.db: 证监会行业板块 银行 101, 房地产业 102; 地域类 上海 201, 深圳 202;
            // 市场类板块 全部上市公司 11 is forbidden
            IndustryInfo[] all = p.GetAllIndustryType();
            // The ids come in this order, and the forbidden plate 11 is absent.
            Assert.Equal(new[] { 101, 102, 201, 202 }, all.Select(i => i.IndustryId));
            // Maps each id to its IndustryInfo from all; First throws if an id is missing.
            Func<int[], PlateSets, string[]> pick = (ids, set) => p.GetStockInfoByIndustryType(ids.Select(id => all.First(i => i.IndustryId == id)).ToArray(), set)
                .Select(Key).ToArray();
            // Results are compared in order, so the provider's ordering is checked as well.
            Assert.Equal(new[] { "SH600000", "SH600036", "SZ000001", "SZ000002" }, pick(new[] { 101, 102 }, PlateSets.UNION));
            Assert.Equal(new[] { "SH600036", "SZ000001" }, pick(new[] { 101, 202 }, PlateSets.INTERSECTION));
            Assert.Equal(new[] { "SZ000002" }, pick(new[] { 101 }, PlateSets.DIFFERENCE));
            Assert.Equal(new[] { "SH600000" }, pick(new[] { 201 }, PlateSets.自选股));
        }

        [Fact]
        public void Job6_DefaultRangeNamesAndFinance()
        {
            IDataProvider p = Provider(null);
            // The default range is the two index stocks.
            Assert.Equal(new[] { "SH000001", "SZ399001" }, p.GetDefaultStockRange().Select(Key));
            Assert.Equal("上证指数", p.GetStockNameByStockCode(TestData.Stock(MarketType.SH, "000001")));
            // The same code 000001 gives different names in the two markets, so the lookup uses
            // the market too.
            Assert.Equal("平安银行", p.GetStockNameByStockCode(TestData.Stock(MarketType.SZ, "000001")));
            // Index 1 of the float array that Ensure serialized into 600000's Finance.dat.
            Assert.Equal(2.5f, p.GetLatestQuoteFinanceData(SPDB, 1).value);
            // 600036 has no Finance.dat, so the result is null.
            Assert.Null(p.GetLatestQuoteFinanceData(CMB, 1));
        }
    }
}
