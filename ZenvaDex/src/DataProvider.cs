/*
 * Reads per-stock daily bars from fixed-size binary records in .dat files under the application's
 * Data folder. It turns them into price-adjusted series or week, month and year series, and serves
 * value or date slices of those series by date range. GetHistoryKData chooses between the current
 * quote of the IRealTimeDataMgr passed to GetInstance and the local files. GetLocalHistoryKData
 * passes file data through GetKLineData and GetOtherKlineData, caching both the file series and
 * the last derived series in 30-slot arrays keyed by an inner code, while GetOtherMinKlineData
 * merges 5-minute bars into 10- to 60-minute bars. The class also decodes gzip-compressed group
 * and mapping tables to list industry plates and select stocks by union, intersection or
 * difference, and reads single finance values from a serialized float array; one shared instance
 * holds all caches and the lazily loaded per-market bonus lists.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BRITEZA.IDataProvision;
using BRITEZA.RENRILIN.Entity;
using System.Runtime.InteropServices;
using BRITEZA.IndexCenterCore.Common;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.IO.Compression;
using System.IO;

using BRITEZA.CoreManagement;
using BRITEZA.IRealTimeDataMgr;

namespace ZenvaDex
{
    public class DataProvider:IDataProvider
    {
        /// <summary>
        /// Created on the first GetInstance call and then returned to every later caller, so all
        /// callers share the buffers below.
        /// </summary>
        private static IDataProvider iProvider;
        /// <summary>
        /// Overwritten on every GetInstance call, so the shared instance always uses the manager
        /// passed by the most recent caller.
        /// </summary>
        private static IRealTimeDataMgr realTimeDataMgr;
        /// <summary>
        /// Slot count of each cache array below; the two history buffers pick a slot as innerCode %
        /// MaxBuffer.
        /// </summary>
        private const int MaxBuffer = 30;
        /// <summary>
        /// Direct-mapped cache of the series as read from the file. Two stocks whose inner codes
        /// share a remainder evict each other: SH 600000 gives 1600000 % 30 = 10, and SH 600030
        /// gives 1600030 % 30 = 10 as well.
        /// </summary>
        private HistoryKData[] DayKDataBuffer = new HistoryKData[MaxBuffer];
        /// <summary>
        /// Same slot as DayKDataBuffer, holding the last adjusted or aggregated series built for
        /// that slot; it is reused only when stock, bonusType and type all match.
        /// </summary>
        private HistoryKData[] CalcKDataBuffer = new HistoryKData[MaxBuffer];
        /// <summary>
        /// Not keyed by code: entries are found by a linear scan on the stock, and when the array
        /// is full the entry with the lowest VisitCount is replaced.
        /// </summary>
        private RealTimeBaseData[] RealTimeDataBuffer = new RealTimeBaseData[MaxBuffer];
        /// <summary>
        /// Loaded on the first SH request and kept for the life of the instance; stays null, and is
        /// fetched again, while the loader returns null.
        /// </summary>
        private List<BRITEZA.RENRILIN.Entity.StockBonus> shStockBonusList = null;
        /// <summary>
        /// Same lazy loading as shShockBonusList, for SZ requests.
        /// </summary>
        private List<BRITEZA.RENRILIN.Entity.StockBonus> szStockBonusList = null;

        /// <summary>
        /// Root folder for the per-market .dat files; built from BaseDirectory by plain
        /// concatenation, so it relies on BaseDirectory ending with a separator.
        /// </summary>
        private string dbPath = AppDomain.CurrentDomain.BaseDirectory + "Data";

        /// <summary>
        /// Private so that instances come only from GetInstance.
        /// </summary>
        private DataProvider()
        {

        }
        /// <summary>
        /// Returns the shared provider and, as a side effect, replaces the real-time manager it
        /// uses; passing null turns off the real-time branch of GetHistoryKData for every caller.
        /// </summary>
        public static IDataProvider GetInstance(IRealTimeDataMgr mgr)
        {
            if (iProvider == null)
            {
                iProvider = new DataProvider();
            }
            realTimeDataMgr = mgr;
            return iProvider;
        }
        /// <summary>
        /// Reinterprets sizeof(MktData) bytes starting at begin as one MktData record by a raw
        /// memory copy; it needs the assembly compiled with unsafe code enabled.
        /// </summary>
        private MktData StkMktBytesToStruct(byte[] arr, int begin)
        {
            unsafe
            {
                // Throws ArgumentException unless a whole record fits between begin and the end of
                // arr, so a trailing partial record can never be read.
                if (begin < 0 || begin > arr.Length || arr.Length - begin < sizeof(MktData)) throw new ArgumentException();

                MktData record;
                // fixed pins the array so the garbage collector cannot move it while the pointer
                // is in use; the struct is copied out before the pin is released.
                fixed (byte* pBytes = arr)
                {
                    record = *(MktData*)(pBytes + begin);
                }

                return record;
            }
        }
        /// <summary>
        /// Picks the data source for one request. With isRealTime set and a manager present, the
        /// current quote is used only when it belongs to the same stock; a matching type returns it
        /// unchanged. A different type is built from the manager's base quote through the real-time
        /// cache. Any other case falls back to the file path in GetLocalHistoryKData, and on that
        /// path bonusType is used only there.
        /// </summary>
        private HistoryKData GetHistoryKData(StockInfo s, StockBonusType bonusType, DATA_TYPE type, bool isRealTime)
        {
            HistoryKData data = null;
            if (isRealTime && realTimeDataMgr != null)
            {
                data = realTimeDataMgr.GetCurrentQuoteData();
                // A missing quote or a quote for another stock is not an error; the local files
                // answer instead.
                if (data == null || !StockInfo.Equal(s, data.Stock))
                {
                    data = GetLocalHistoryKData(s, bonusType, type);
                }
                else
                {
                    // When the quote already has the requested type it is returned as is, with no
                    // caching and no aggregation.
                    if (type != data.type)
                    {
                        HistoryKData newData = realTimeDataMgr.CurrentBaseQuoteData;
                        // A null base quote returns null here, without the local-file fallback
                        // used above.
                        if (newData == null) return null;
                        // This lookup also raises the entry's VisitCount, which is what
                        // SetCacheRealTimeData uses to pick eviction victims.
                        int index = FindCacheRealTimeData(s, type);
                        // Cross-family case: a 5-minute base cannot yield day-family types and a
                        // day base cannot yield minute types, so the other series kept in the
                        // cache entry must be used.
                        if (!IsBaseType(newData.type, type))
                        {
                            if (index == -1)
                            {
                                // First sight of this stock: the entry is cached, but the caller
                                // gets null on this call.
                                RealTimeBaseData realTimeData = new RealTimeBaseData();
                                realTimeData.stockInfo = newData.Stock;
                                realTimeData.SetData(newData);
                                SetCacheRealTimeData(realTimeData);
                                data = null;
                            }
                            else
                            {
                                // The entry is refreshed with the newest base before its other
                                // series is read. When the quote is DAY the 5-minute series is
                                // taken, otherwise the day series.
                                RealTimeDataBuffer[index].SetData(newData);
                                if (newData.type == DATA_TYPE.DAY)
                                    newData = RealTimeDataBuffer[index].base5MinKData;
                                else
                                    newData = RealTimeDataBuffer[index].baseDayKData;
                                data = GetOtherKlineData(newData, type);
                            }

                        }
                        else
                        {
                            // Same-family case: the cache is still refreshed so a later
                            // cross-family request finds this stock, but the aggregation uses
                            // newData directly.
                            if (index == -1)
                            {
                                RealTimeBaseData realTimeData = new RealTimeBaseData();
                                realTimeData.stockInfo = newData.Stock;
                                realTimeData.SetData(newData);
                                SetCacheRealTimeData(realTimeData);
                            }
                            else
                            {
                                RealTimeDataBuffer[index].SetData(newData);
                            }
                            data = GetOtherKlineData(newData, type);
                        }
                    }
                }
            }
            else
            {
                data = GetLocalHistoryKData(s, bonusType, type);
            }
            return data;
        }
        /// <summary>
        /// Two-level cache over the file data. The slot is innerCode % MaxBuffer. The raw file
        /// series is reused when its inner code matches. The derived series is reused when stock,
        /// bonusType and type all match. Otherwise the stock's bonus items are applied and the
        /// result is aggregated to the requested type. Example: SH 600000 has inner code 1600000
        /// and uses slot 10; a WEEK request reads the file once, adjusts, aggregates, and stores
        /// the weekly series in CalcKDataBuffer[10].
        /// </summary>
        private HistoryKData GetLocalHistoryKData(StockInfo s, StockBonusType bonusType, DATA_TYPE type)
        {
            int innerCode = GetInnerCode(s);
            var index = innerCode % MaxBuffer;
            HistoryKData data = DayKDataBuffer[index];
            // The inner code is compared because unrelated stocks share slots.
            if (data == null || innerCode != GetInnerCode(data.Stock))
            {
                data = GetDBData(s);
                // A null result from a missing file is stored too, so the next request for this
                // slot reads the disk again.
                DayKDataBuffer[index] = data;
            }
            if (data == null) return null;
            // The file series itself is tagged FORWARD_ADJUST DAY, so this pair needs no work.
            if (bonusType == StockBonusType.FORWARD_ADJUST && type == DATA_TYPE.DAY)
                return data;
            HistoryKData calcData = CalcKDataBuffer[index];
            // The stored series carries whatever bonusType GetKLineData produced (BACKWARD_ADJUST
            // when bonus items were applied, otherwise the file's FORWARD_ADJUST), so a hit needs
            // the requested bonusType to equal that tag.
            if (calcData != null && (bonusType == calcData.bonusType && type == calcData.type) && StockInfo.Equal(s, calcData.Stock))
                return calcData;
            // Every request other than FORWARD_ADJUST DAY goes through the bonus adjustment,
            // whatever bonusType was asked for; a stock with no bonus record passes through
            // unchanged.
            data = GetKLineData(data, GetStockBonusByStockInfo(s));

            calcData = GetOtherKlineData(data, type);
            CalcKDataBuffer[index] = calcData;
            return calcData;
        }
        /// <summary>
        /// Loads all whole records of one stock's file into a DAY series. The path is market
        /// folder, code folder, then market prefix plus code, e.g. SH "600000" reads
        /// Data\sh\600000\sh600000.dat. Prices are stored in hundredths and scaled by 0.01, so a
        /// stored close of 1234 becomes 12.34; volume and value are copied unscaled. Returns null
        /// when the file is absent.
        /// </summary>
        private HistoryKData GetDBData(StockInfo s)
        {
            string strDataPath = "";

            List<long> lngDate = new List<long>();
            List<float> fHighs = new List<float>();
            List<float> fLows = new List<float>();
            List<float> fOpens = new List<float>();
            List<float> fCloses = new List<float>();
            List<float> fVols = new List<float>();
            List<float> fAmounts = new List<float>();

            // An unknown market leaves the relative path empty, so the combined path is the Data
            // folder itself; File.Exists is false for a directory and null is returned.
            if (s.MarketType == MarketType.SZ)
            {
                strDataPath = "sz\\" + s.StockCode + "\\sz" + s.StockCode + ".dat";
            }
            else if (s.MarketType == MarketType.SH)
            {
                strDataPath = "sh\\" + s.StockCode + "\\sh" + s.StockCode + ".dat";
            }
            int StkMktSize = Marshal.SizeOf(typeof(MktData));
            if (!File.Exists(Path.Combine(dbPath, strDataPath))) return null;

            byte[] bytes = File.ReadAllBytes(Path.Combine(dbPath, strDataPath));

            // The condition stops before a trailing partial record, so a truncated file yields
            // only its complete records.
            for (int i = 0; i + StkMktSize <= bytes.Length;i += StkMktSize )
            {
                MktData record = StkMktBytesToStruct(bytes, i);
                lngDate.Add(record.date);
                fHighs.Add((float)(record.high * 0.01));
                fLows.Add((float)(record.low * 0.01));
                fOpens.Add((float)(record.open * 0.01));
                fCloses.Add((float)(record.close * 0.01));
                fVols.Add(record.vol);
                fAmounts.Add(record.value);
            }
            // The constructor takes highs before opens, then lows, closes, vols, amounts and
            // dates; the file series is tagged FORWARD_ADJUST DAY, which GetLocalHistoryKData
            // relies on.
            return new HistoryKData(s, StockBonusType.FORWARD_ADJUST, DATA_TYPE.DAY, fHighs.ToArray(), fOpens.ToArray(), fLows.ToArray(), fCloses.ToArray(), fVols.ToArray(), fAmounts.ToArray(), lngDate.ToArray());
        }

        /// <summary>
        /// Dates only from the local files, after the same adjustment and aggregation path as value
        /// requests.
        /// </summary>
        public long[] GetDateArray(StockInfo s, DATA_TYPE type, long preDate, long postDate)
        {
            HistoryKData data = GetLocalHistoryKData(s, StockBonusType.FORWARD_ADJUST, type);
            return GetDate(data, preDate, postDate);
        }

        /// <summary>
        /// As above, but may answer from the real-time quote when useRealTime is set; may return
        /// null when the real-time cache was only just seeded.
        /// </summary>
        public long[] GetDateArray(StockInfo s, DATA_TYPE type, long preDate, long postDate, bool useRealTime)
        {
            HistoryKData data = GetHistoryKData(s, StockBonusType.FORWARD_ADJUST, type, useRealTime);
            return GetDate(data, preDate, postDate);
        }

        public long[] GetMaxDateArray(DATA_TYPE type, long preDate, long postDate)
        {
            return null;
        }

        /// <summary>
        /// Returns the bar dates within [preDate, postDate], where 0 on either side means no bound
        /// on that side; null data gives null. Example: dates 100, 200, 300 with preDate 0 and
        /// postDate 200 give 100, 200; preDate 150 and postDate 0 give 200, 300.
        /// </summary>
        private long[] GetDate(HistoryKData data, long preDate, long postDate)
        {
            if(data == null) return null;
            long[] dateArray = null;
            // Both bounds open: an element-by-element copy, so the caller cannot change the
            // series' own dates array through the result.
            if (preDate == 0 && postDate == 0)
            {
                dateArray = new long[data.dates.Length];
                int count = data.dates.Length;
                
                for (int i = 0; i < count;i++ )
                {
                    dateArray[i] = data.dates[i];
                }
            }
            else if (preDate == 0 && postDate != 0)
            {
                List<long> lngList = new List<long>();
                foreach(long lng in data.dates)
                {
                    if (lng <= postDate)
                    {
                        lngList.Add(lng);
                    }
                }
                dateArray = lngList.ToArray();
            }
            else if (preDate != 0 && postDate == 0)
            {
                List<long> lngList = new List<long>();
                foreach(long lng in data.dates)
                {
                    if (lng >= preDate)
                    {
                        lngList.Add(lng);
                    }
                }
                dateArray = lngList.ToArray();
            }
            else if (preDate != 0 && postDate != 0)
            {
                List<long> lngList = new List<long>();
                foreach (long lng in data.dates)
                {
                    // Both bounds are inclusive, matching GetDayDataBoth for value requests.
                    if (lng >= preDate && lng <= postDate)
                    {
                        lngList.Add(lng);
                    }
                }
                dateArray = lngList.ToArray();
            }
            return dateArray;
        }

        /// <summary>
        /// data_name picks the field, as in GetVal; values come from the real-time source when
        /// isRealTime allows it.
        /// </summary>
        public float[] GetQuoteData(StockInfo s, string data_name, StockBonusType bonusType, DATA_TYPE type, long preDate, long postDate, bool isRealTime)
        {
            HistoryKData data = GetHistoryKData(s, bonusType, type, isRealTime);
            return GetDayData(data, preDate, postDate, data_name);
        }

        /// <summary>
        /// Same slicing as the overload above, but always from the local files.
        /// </summary>
        public float[] GetQuoteData(StockInfo s, string data_name, StockBonusType bonusType, DATA_TYPE type, long preDate, long postDate)
        {
            HistoryKData data = GetLocalHistoryKData(s, bonusType, type);
            return GetDayData(data, preDate, postDate, data_name);
        }

        /// <summary>
        /// One value per bar, in bar order.
        /// </summary>
        private float[] GetDayDataNoDate(HistoryKData data, string dataName)
        {
            int length = data.dates.Length;
            float[] fValue = new float[length];
            for (int i = 0; i < length; i++)
            {
                fValue[i] = GetVal(data, dataName, i);
            }
            return fValue;
        }
        /// <summary>
        /// Walks from the newest bar backwards. j counts the trailing bars after postdate, and the
        /// array is sized count - j at the first bar kept. With ascending dates each kept bar's
        /// index equals its position. Example: dates 100, 200, 300, 400 and postdate 250 skip
        /// indices 3 and 2 (j = 2), allocate 2 slots and fill them from indices 1 and 0. Returns
        /// null when no bar is kept.
        /// </summary>
        private float[] GetDayDataPost(HistoryKData data, long postdate, string dataName)
        {
            float[] dataArray = null;
            int count = data.dates.Length;
            int j = 0;
            for (int i = count - 1; i >= 0; i--)
            {
                if (data.dates[i] > postdate)
                {
                    j++;
                    continue;
                }
                if (dataArray == null) dataArray = new float[count - j];
                dataArray[i] = GetVal(data, dataName, i);
            }
            return dataArray;
        }
        /// <summary>
        /// Mirror of GetDayDataPost from the oldest bar. j counts the leading bars before predate
        /// and each kept value goes to i - j. Example: dates 100, 200, 300 and predate 150 skip
        /// index 0, allocate 2 slots and fill them from indices 1 and 2. Returns null when every
        /// bar is earlier.
        /// </summary>
        private float[] GetDayDataPre(HistoryKData data, long predate, string dataName)
        {
            float[] dataArray = null;
            int count = data.dates.Length;
            int j = 0;
            for (int i = 0; i <= count - 1; i++)
            {
                if (data.dates[i] < predate)
                {
                    j++;
                    continue;
                }

                if (dataArray == null) dataArray = new float[count - j];
                dataArray[i - j] = GetVal(data, dataName, i);
            }
            return dataArray;
        }
        /// <summary>
        /// Inclusive on both ends and built as a list, so any order of dates works; no match gives
        /// an empty list rather than null.
        /// </summary>
        private List<float> GetDayDataBoth(HistoryKData data, long predate, long postdate, string dataName)
        {
            List<float> dataList = new List<float>();
            for (int i = 0; i < data.dates.Length; i++)
            {
                long lngTime = data.dates[i];
                if (lngTime < predate || lngTime > postdate) continue;
                dataList.Add(GetVal(data, dataName, i));
            }
            return dataList;
        }

        /// <summary>
        /// Returns null only for null data. The one-sided helpers can also return null when nothing
        /// is in range, while the two-sided case returns an empty array.
        /// </summary>
        private float[] GetDayData(HistoryKData data, long predate, long postdate, string dataName)
        {
            if (data == null)
            {
                return null;
            }
            float[] dataArray = null;
            //加载全部数据
            if (predate == 0 && postdate == 0)
            {
                dataArray = GetDayDataNoDate(data, dataName);
            }
            //加载至最新日期相关的数据
            else if (predate == 0 && postdate != 0)
            {
                dataArray = GetDayDataPost(data, postdate, dataName);
            }
            //加载最初日期相关的数据
            else if (predate != 0 && postdate == 0)
            {
                dataArray = GetDayDataPre(data, predate, dataName);
            }
            //加载开始日期到最新日期相关的数据
            else if (predate != 0 && postdate != 0)
            {
                dataArray = GetDayDataBoth(data, predate, postdate, dataName).ToArray();
            }
            return dataArray;
        }

        /// <summary>
        /// Exact, case-sensitive field names; any other name yields 0 for every bar instead of an
        /// error.
        /// </summary>
        private float GetVal(HistoryKData data, string dataName, int pos)
        {
            float dataVal = 0.0f;
            switch (dataName)
            {
                case "high":
                    dataVal = data.highs[pos];
                    break;
                case "low":
                    dataVal = data.lows[pos];
                    break;
                case "open":
                    dataVal = data.opens[pos];
                    break;
                case "close":
                    dataVal = data.closes[pos];
                    break;
                case "vol":
                    dataVal = data.vols[pos];
                    break;
                case "amount":
                    dataVal = data.amounts[pos];
                    break;
            }
            return dataVal;
        }

        /// <summary>
        /// Adjusts prices for each bonus item by rewriting every bar before the item's ex-date. Per
        /// 10 shares, a cash Bonus is subtracted, then a rights issue at MixPrice for MixRatio
        /// gives (p + MixPrice*MixRatio/10) / (1 + MixRatio/10), then bonus and converted shares
        /// divide by 1 + (ConvertRatio + HandselRatio)/10. Volume grows by the same ratios. Items
        /// act on already rewritten values, so events compound. Example: Bonus 0.5 and HandselRatio
        /// 10 turn close 20.5 into 20.0 and then 10.0, and volume 1000 into 2000. Without usable
        /// bonus data kd itself is returned.
        /// </summary>
        public static HistoryKData GetKLineData(HistoryKData kd, BRITEZA.RENRILIN.Entity.StockBonus stockBonus)
        {
            int date_len = int.MaxValue;
            float[] lowslist = new float[kd.dates.Length],
                highslist = new float[kd.dates.Length],
                openslist = new float[kd.dates.Length],
                closeslist = new float[kd.dates.Length],
                volslist = new float[kd.dates.Length];
            for (int j = 0; j < kd.dates.Length; j++)
            {
                highslist[j] = kd.highs[j];
                lowslist[j] = kd.lows[j];
                openslist[j] = kd.opens[j];
                closeslist[j] = kd.closes[j];
                volslist[j] = kd.vols[j];
            }
            if (kd != null && kd.dates.Length > 0 && stockBonus!=null && stockBonus.Items.Count > 0)
            {
                int adjust_index = -1;
                // date_len is int.MaxValue, so no array can pass this length test and the stop
                // index is always the last bonus item; every item is applied.
                int adjust_stop_index = ((kd.dates.Length > (date_len - 1) ? stockBonus.FindIndex((int)(kd.dates[date_len - 1] / 10000)) : stockBonus.Items.Count - 1));

                for (int i = 0; i <= adjust_stop_index; i++)
                {
                    float ratio = stockBonus.Items[i].ConvertRatio / 10.0f + stockBonus.Items[i].HandselRatio / (10.0f),
                         con_price = stockBonus.Items[i].MixPrice * stockBonus.Items[i].MixRatio / (10.0f),
                         con_ratio = 1.0f + stockBonus.Items[i].MixRatio / (10.0f),
                         divisor = 1.0f + ratio,
                        bonus = stockBonus.Items[i].Bonus;
                    // The search resumes after the previous item's bar, so items must be in
                    // ascending ExDate order to be found. dates / 10000 drops the hour and minute
                    // digits so the day compares with ExDate.
                    for (int j = adjust_index + 1; j < kd.dates.Length; j++)
                    {
                        if (j > 0)
                        {
                            // The first match is the bar on the ex-date itself or, over a gap with
                            // no bar on that day, the first bar after it.
                            if (kd.dates[j] / 10000 == stockBonus.Items[i].ExDate)
                            {
                                adjust_index = j;
                                break;
                            }
                            else if ((stockBonus.Items[i].ExDate < kd.dates[j] / 10000) && (stockBonus.Items[i].ExDate > kd.dates[j - 1] / 10000))
                            {
                                adjust_index = j;
                                break;
                            }
                        }
                        else
                        {
                            if (kd.dates[j] / 10000 == stockBonus.Items[i].ExDate)
                            {
                                adjust_index = j;
                                break;
                            }
                            else if (stockBonus.Items[i].ExDate < kd.dates[j] / 10000)
                            {
                                adjust_index = j;
                                break;
                            }
                        }
                    }
                    // An index of 0 means the ex-date is at or before the first bar, so there is
                    // nothing earlier to adjust.
                    if (adjust_index != 0)
                        for (int j = adjust_index - 1; j >= 0; j--)
                        {
                            float open = openslist[j], high = highslist[j], low = lowslist[j], close = closeslist[j];
                            float vol = volslist[j];
                            // The order matters: cash is removed before the rights formula and the
                            // share ratio. Example: close 20 with MixPrice 8 and MixRatio 3 gives
                            // con_price 2.4 and con_ratio 1.3, so (20 + 2.4) / 1.3 ≈ 17.23.
                            if (stockBonus.Items[i].Bonus != 0)
                            {
                                open -= bonus;
                                high -= bonus;
                                low -= bonus;
                                close -= bonus;
                            }
                            if (stockBonus.Items[i].MixRatio != 0 && stockBonus.Items[i].MixPrice != 0)
                            {
                                open = (open + con_price) / con_ratio;
                                high = (high + con_price) / con_ratio;
                                low = (low + con_price) / con_ratio;
                                close = (close + con_price) / con_ratio;
                                vol *= con_ratio;
                            }
                            if (ratio != 0)
                            {
                                open = open / divisor;
                                high = high / divisor;
                                close = close / divisor;
                                low = low / divisor;
                                vol *= divisor;
                            }
                            openslist[j] = open;
                            highslist[j] = high;
                            lowslist[j] = low;
                            closeslist[j] = close;
                            volslist[j] = vol;
                        }
                }
                // The result is tagged BACKWARD_ADJUST. In GetLocalHistoryKData that tag becomes
                // part of the derived-cache key.
                return new HistoryKData(kd.Stock, StockBonusType.BACKWARD_ADJUST, kd.type, highslist,
                        openslist,
                        lowslist,
                        closeslist, volslist,
                        kd.amounts, kd.dates);
            }
            else
                return kd;
        }
        /// <summary>
        /// Variant that rewrites bars from each item's ex-date to the end instead of the bars
        /// before it. ExDate is compared with the full date value, without the division by 10000
        /// used in GetKLineData. Each rewrite starts from the values in kd, not from earlier items'
        /// results. Stored values are cut to whole numbers by the (int) casts; for example 10.37 ×
        /// 2 = 20.74 is stored as 20.
        /// </summary>
        public static HistoryKData GetKLineDataB(HistoryKData kd, BRITEZA.RENRILIN.Entity.StockBonus stockBonus)
        {
            int date_len = int.MaxValue;
            float[] lowslist = new float[kd.dates.Length],
                highslist = new float[kd.dates.Length],
                openslist = new float[kd.dates.Length],
                closeslist = new float[kd.dates.Length],
                volslist = new float[kd.dates.Length];
            for (int j = 0; j < kd.dates.Length; j++)
            {
                highslist[j] = kd.highs[j];
                lowslist[j] = kd.lows[j];
                openslist[j] = kd.opens[j];
                closeslist[j] = kd.closes[j];
                volslist[j] = kd.vols[j];
            }
            if (kd != null && kd.highs.Length > 0 && stockBonus!=null && stockBonus.Items.Count > 0)
            {
                int adjust_index = -1;
                // date_len is int.MaxValue, so this comparison is never true for a real array and
                // the adjustment starts at the first bonus item.
                int adjust_start_index = kd.dates.Length > (date_len - 1) ? stockBonus.FindIndex((int)(kd.dates[date_len - 1] / 10000)) : 0;
                // A negative start from FindIndex is clamped to the first item.
                if (adjust_start_index < 0)
                    adjust_start_index = 0;
                for (int i = adjust_start_index; i < stockBonus.Items.Count; i++)
                {
                    float ratio = stockBonus.Items[i].ConvertRatio / 10.0f + stockBonus.Items[i].HandselRatio / (10.0f),
                        con_price = stockBonus.Items[i].MixPrice * stockBonus.Items[i].MixRatio / (10.0f),
                        con_ratio = 1.0f + stockBonus.Items[i].MixRatio / (10.0f),
                        divisor = 1.0f + ratio;
                    for (int j = adjust_index + 1; j < kd.dates.Length; j++)
                    {
                        if (j > 0)
                        {
                            if (kd.dates[j] == stockBonus.Items[i].ExDate)
                            {
                                adjust_index = j;
                                break;
                            }
                            else if ((stockBonus.Items[i].ExDate < kd.dates[j]) && (stockBonus.Items[i].ExDate > kd.dates[j - 1]))
                            {
                                adjust_index = j;
                                break;
                            }
                        }
                        else
                        {
                            if (kd.dates[j] == stockBonus.Items[i].ExDate)
                            {
                                adjust_index = j;
                                break;
                            }
                            else if (stockBonus.Items[i].ExDate < kd.dates[j])
                            {
                                adjust_index = j;
                                break;
                            }
                        }
                    }
                    if (adjust_index != 0)
                        for (int j = adjust_index; j < kd.highs.Length; j++)
                        {
                            // Each branch below computes from kd, so when several of ratio, rights
                            // and bonus are non-zero, the last branch that applies decides the
                            // stored price.
                            if (ratio != 0)
                            {
                                openslist[j] = (int)(kd.opens[j] * divisor);
                                highslist[j] = (int)(kd.highs[j] * divisor);
                                closeslist[j] = (int)(kd.closes[j] * divisor);
                                lowslist[j] = (int)(kd.lows[j] * divisor);
                                volslist[j] = kd.vols[j] / divisor;
                            }
                            if (stockBonus.Items[i].MixRatio != 0 && stockBonus.Items[i].MixPrice != 0)
                            {
                                openslist[j] = (int)(kd.opens[j] * (con_ratio) - (con_price));
                                highslist[j] = (int)(kd.highs[j] * (con_ratio) - (con_price));
                                closeslist[j] = (int)(kd.closes[j] * (con_ratio) - (con_price));
                                lowslist[j] = (int)(kd.lows[j] * (con_ratio) - (con_price));
                                volslist[j] = kd.vols[j] / (con_ratio);
                            }
                            if (stockBonus.Items[i].Bonus != 0)
                            {
                                openslist[j] = (int)(kd.opens[j] / 100.0f + stockBonus.Items[i].Bonus);
                                highslist[j] = (int)(kd.highs[j] / 100.0f + stockBonus.Items[i].Bonus);
                                closeslist[j] = (int)(kd.closes[j] / 100.0f + stockBonus.Items[i].Bonus);
                                lowslist[j] = (int)(kd.lows[j] / 100.0f + stockBonus.Items[i].Bonus);
                            }
                        }
                }
                return new HistoryKData(kd.Stock, StockBonusType.BACKWARD_ADJUST, kd.type, highslist,
                        openslist,
                        lowslist,
                        closeslist, volslist,
                        kd.amounts, kd.dates);
            }
            else
                return kd;
        }

        /// <summary>
        /// Finds the positions of the highest high and lowest low in [iBegin, iEnd]. The loop stops
        /// at the array end and never runs when iBegin is negative. Strict comparisons keep the
        /// earliest position on ties. Both outputs stay -1 for an empty range, and iHigh also stays
        /// -1 when every high is 0 or below, which is why callers test for -1 before indexing.
        /// </summary>
        public static void GetHLPriceIndex(HistoryKData dayK, int iBegin, int iEnd, out int iHigh, out int iLow)
        {
            iHigh = -1;
            iLow = -1;
            float low = float.MaxValue;
            float high = 0;
            for (int i = iBegin; i <= iEnd && i >= 0 && i < dayK.dates.Length; i++)
            {
                if (high < dayK.highs[i])
                {
                    high = dayK.highs[i];
                    iHigh = i;
                }
                if (low > dayK.lows[i])
                {
                    low = dayK.lows[i];
                    iLow = i;
                }
            }
        }

        //判断是否前一天
        private static bool IsPreviousDay(DateTime date1, DateTime date2)
        {
            // Uses weekdays only, never the distance between the dates. It is false when date2 is
            // a Monday or a weekend day, or when date1 falls on a weekday later than date2's in
            // Monday-to-Friday order, and true otherwise (a Saturday date1 against a Friday date2
            // also gives true). GetOtherDayKlineData combines it with a span under 7 days to tell
            // whether two bars share a week.
            switch (date2.DayOfWeek)
            {
                case DayOfWeek.Friday:
                    return true;
                case DayOfWeek.Thursday:
                    if (date1.DayOfWeek == DayOfWeek.Friday)
                    {
                        return false;
                    }
                    return true;
                case DayOfWeek.Wednesday:
                    if (date1.DayOfWeek == DayOfWeek.Thursday || date1.DayOfWeek == DayOfWeek.Friday)
                    {
                        return false;
                    }
                    return true;
                case DayOfWeek.Tuesday:
                    if (date1.DayOfWeek == DayOfWeek.Wednesday || date1.DayOfWeek == DayOfWeek.Thursday || date1.DayOfWeek == DayOfWeek.Friday)
                    {
                        return false;
                    }
                    return true;
                case DayOfWeek.Monday:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Minute series go to GetOtherMinKlineData and day series to GetOtherDayKlineData; any
        /// other source type comes back unchanged, whatever ktype was asked for.
        /// </summary>
        public static HistoryKData GetOtherKlineData(HistoryKData kData, DATA_TYPE ktype)
        {
            if (kData.type == DATA_TYPE.MIN_5)
            {
                return GetOtherMinKlineData(kData, ktype);
            }
            if (kData.type == DATA_TYPE.DAY)
            {
                return GetOtherDayKlineData(kData, ktype);
            }
            return kData;
        }

        /// <summary>
        /// Builds WEEK, MONTH or YEAR bars by walking the days from newest to oldest. Each finished
        /// period is inserted at the front, so the output stays in ascending order. A bar takes the
        /// latest day's date and close, the earliest day's open, the extreme high and low of its
        /// days, and the sums of volume and amount. DAY requests and single-bar input return dayK
        /// itself, still typed DAY, and an empty series is also returned as is.
        /// </summary>
        public static HistoryKData GetOtherDayKlineData(HistoryKData dayK, DATA_TYPE ktype)
        {
            if (ktype == DATA_TYPE.DAY)
            {
                return dayK;
            }
            if (dayK.highs.Length == 1) return dayK;

            List<float> highslist2 = new List<float>();
            List<float> lowslist2 = new List<float>();
            List<float> openslist2 = new List<float>();
            List<float> closeslist2 = new List<float>();
            List<float> amountlist2 = new List<float>();
            List<float> vollist2 = new List<float>();
            List<long> datelist2 = new List<long>();
            float tempVol = 0;
            float tempAmount = 0;
            if (dayK.highs.Length > 0)
            {
                // tempLng, preClose and endNum always describe the newest day of the period still
                // being gathered; they are reset each time a bar is emitted.
                long tempLng = dayK.dates[dayK.dates.Length - 1];
                DateTime preDate = Utility.Long2DateTime(tempLng);
                // 最后不足一周或一月的数据
                int endNum = dayK.highs.Length - 1;
                // Volume and amount start with the newest day; the loop adds each older day as it
                // is visited.
                float preClose = dayK.closes[endNum];
                tempVol = dayK.vols[endNum];
                tempAmount = dayK.amounts[endNum];
                //倒序计算周月数据
                //index从最后一天减去1开始遍历
                for (int index = dayK.highs.Length - 2; index >= 0; index--)
                {
                    // Volume and amount are added before the boundary check, so a bar that closes
                    // at index + 1 leaves this day's share to the next bar.
                    tempVol += dayK.vols[index];
                    tempAmount += dayK.amounts[index];
                    // 遍历每一天
                    DateTime newdate = Utility.Long2DateTime(dayK.dates[index]);
                    // WEEK example: Monday to Friday at indices 0 to 4 and the next Monday at 5.
                    // At index 4 (Friday) the bar [5..5] is emitted with volume vols[5]. At index
                    // 0 (Monday) the bar [0..4] is emitted with the five days' volume, dated
                    // dates[4]. The final block then sees that date already at the front and adds
                    // nothing, so the result holds two bars.
                    switch (ktype)
                    {
                        case DATA_TYPE.WEEK:
                            // Monday closes a week that includes this day, so the running sums are
                            // emitted whole and restart at 0; the next iteration adds the older
                            // day.
                            if (newdate.DayOfWeek == DayOfWeek.Monday)
                            {
                                // 周一 一周结束
                                int thisHigh = 0;
                                int thisLow = 0;
                                GetHLPriceIndex(dayK, index, endNum, out thisHigh, out thisLow);
                                if (thisHigh >= 0 && thisLow >= 0)
                                {
                                    highslist2.Insert(0, dayK.highs[thisHigh]);
                                    lowslist2.Insert(0, dayK.lows[thisLow]);
                                }
                                openslist2.Insert(0, dayK.opens[index]);
                                closeslist2.Insert(0, preClose);
                                vollist2.Insert(0, tempVol);
                                amountlist2.Insert(0, tempAmount);
                                datelist2.Insert(0, tempLng);
                                tempVol = 0;
                                tempAmount = 0;
                                // At index 0 there is no older day. tempLng keeps the date just
                                // emitted, which makes the final check skip a second copy.
                                if (index - 1 >= 0)
                                {
                                    // 从前一天当作起点
                                    endNum = index - 1;
                                    preClose = dayK.closes[index - 1];
                                    tempLng = dayK.dates[index - 1];
                                    preDate = Utility.Long2DateTime(tempLng);
                                }
                            }
                            else if (newdate.DayOfWeek == DayOfWeek.Friday && index != endNum)
                            {
                                // 周五 上一周结束
                                int maxHigh = 0;
                                // Friday, when it is not the newest day of the current bar, means
                                // the days after it belong to the following week; those days
                                // [index + 1..endNum] are emitted and Friday starts the next bar.
                                int minLow = 0;
                                GetHLPriceIndex(dayK, index + 1, endNum, out maxHigh, out minLow);
                                if (maxHigh >= 0 && minLow >= 0)
                                {
                                    highslist2.Insert(0, dayK.highs[maxHigh]);
                                    lowslist2.Insert(0, dayK.lows[minLow]);
                                }
                                openslist2.Insert(0, dayK.opens[index + 1]);
                                closeslist2.Insert(0, preClose);
                                // tempVol already includes this Friday, so it is subtracted from
                                // the emitted bar and carried into the new one.
                                vollist2.Insert(0, tempVol - dayK.vols[index]);
                                amountlist2.Insert(0, tempAmount - dayK.amounts[index]);
                                datelist2.Insert(0, tempLng);

                                endNum = index;
                                tempVol = dayK.vols[index];
                                tempAmount = dayK.amounts[index];
                                preClose = dayK.closes[index];
                                tempLng = dayK.dates[index];
                                preDate = Utility.Long2DateTime(tempLng);
                            }
                            else if (newdate.DayOfWeek != DayOfWeek.Sunday && newdate.DayOfWeek != DayOfWeek.Saturday)
                            {
                                // Weeks without a Monday or Friday bar, e.g. across holidays, are
                                // split by calendar distance or by weekday order.
                                TimeSpan span = Utility.Long2DateTime(dayK.dates[endNum]) - newdate;
                                if (span.Days >= 7 || !IsPreviousDay(newdate, Utility.Long2DateTime(dayK.dates[endNum])))
                                {
                                    // 上一个循环刚刚过了一周
                                    int maxHigh = 0;
                                    int minLow = 0;
                                    GetHLPriceIndex(dayK, index + 1, endNum, out maxHigh, out minLow);
                                    if (maxHigh >= 0 && minLow >= 0)
                                    {
                                        highslist2.Insert(0, dayK.highs[maxHigh]);
                                        lowslist2.Insert(0, dayK.lows[minLow]);
                                    }
                                    openslist2.Insert(0, dayK.opens[index + 1]);
                                    closeslist2.Insert(0, preClose);
                                    vollist2.Insert(0, tempVol - dayK.vols[index]);
                                    amountlist2.Insert(0, tempAmount - dayK.amounts[index]);
                                    datelist2.Insert(0, tempLng);

                                    endNum = index;
                                    tempVol = dayK.vols[index];
                                    tempAmount = dayK.amounts[index];
                                    preClose = dayK.closes[index];
                                    // 从下一天当作起点
                                    tempLng = dayK.dates[index];
                                    preDate = Utility.Long2DateTime(tempLng);
                                }
                            }
                            break;
                        case DATA_TYPE.MONTH:
                            // preDate is the newest day of the current bar, so a change of year or
                            // month here means index belongs to an earlier period.
                            if (newdate.Year != preDate.Year || newdate.Month != preDate.Month)
                            {
                                // 上一个循环刚刚过了一月
                                int maxHigh = 0;
                                int minLow = 0;
                                GetHLPriceIndex(dayK, index + 1, endNum, out maxHigh, out minLow);
                                if (maxHigh >= 0 && minLow >= 0)
                                {
                                    highslist2.Insert(0, dayK.highs[maxHigh]);
                                    lowslist2.Insert(0, dayK.lows[minLow]);
                                }
                                openslist2.Insert(0, dayK.opens[index + 1]);
                                closeslist2.Insert(0, preClose);
                                vollist2.Insert(0, tempVol - dayK.vols[index]);
                                amountlist2.Insert(0, tempAmount - dayK.amounts[index]);
                                datelist2.Insert(0, tempLng);// 日期

                                endNum = index;
                                tempVol = dayK.vols[index];
                                tempAmount = dayK.amounts[index];
                                preClose = dayK.closes[index];
                                // 从下一天当作起点
                                tempLng = dayK.dates[index];
                                preDate = Utility.Long2DateTime(tempLng);
                            }
                            else if (index == 0 && endNum > index)
                            {
                                // 最后一天 添加 不足一月数据 
                                int thisHigh = 0;
                                int thisLow = 0;
                                GetHLPriceIndex(dayK, index, endNum, out thisHigh, out thisLow);
                                if (thisHigh >=0 && thisLow >= 0)
                                {
                                    highslist2.Insert(0, dayK.highs[thisHigh]);
                                    lowslist2.Insert(0, dayK.lows[thisLow]);
                                }
                                
                                openslist2.Insert(0, dayK.opens[index]);
                                closeslist2.Insert(0, preClose);
                                vollist2.Insert(0, tempVol);
                                amountlist2.Insert(0, tempAmount);
                                datelist2.Insert(0, tempLng);
                            }
                            break;
                        case DATA_TYPE.YEAR:
                            // Same scheme as MONTH, compared on the year only.
                            if (newdate.Year != preDate.Year)
                            {
                                // 上一个循环刚刚过了一年
                                int maxHigh = 0;
                                int minLow = 0;
                                GetHLPriceIndex(dayK, index + 1, endNum, out maxHigh, out minLow);
                                if (maxHigh >= 0 && minLow >= 0)
                                {
                                    highslist2.Insert(0, dayK.highs[maxHigh]);
                                    lowslist2.Insert(0, dayK.lows[minLow]);
                                }
                                openslist2.Insert(0, dayK.opens[index + 1]);
                                closeslist2.Insert(0, preClose);
                                vollist2.Insert(0, tempVol - dayK.vols[index]);
                                amountlist2.Insert(0, tempAmount - dayK.amounts[index]);
                                datelist2.Insert(0, tempLng);

                                endNum = index;
                                tempVol = dayK.vols[index];
                                tempAmount = dayK.amounts[index];
                                preClose = dayK.closes[index];
                                // 从下一天当作起点
                                tempLng = dayK.dates[index];
                                preDate = Utility.Long2DateTime(tempLng);
                            }
                            else
                            {
                                if (index == 0 && endNum > index)
                                {
                                    // 最后一天 添加 不足一年数据
                                    int thisHigh = 0;
                                    int thisLow = 0;
                                    GetHLPriceIndex(dayK, index, endNum, out thisHigh, out thisLow);
                                    if (thisHigh >= 0 && thisLow >= 0)
                                    {
                                        highslist2.Insert(0, dayK.highs[thisHigh]);
                                        lowslist2.Insert(0, dayK.lows[thisLow]);
                                    }
                                    openslist2.Insert(0, dayK.opens[index]);
                                    closeslist2.Insert(0, preClose);
                                    vollist2.Insert(0, tempVol);
                                    amountlist2.Insert(0, tempAmount);
                                    datelist2.Insert(0, tempLng);
                                }
                            }
                            break;
                    }
                }
                // 最早不足一周、一月或一年的数据：0到endNum尚未输出时补上
                if (datelist2.Count == 0 || datelist2[0] != tempLng)
                {
                    // Runs when the oldest period was not emitted inside the loop, e.g. when index
                    // 0 began a new bar after a boundary, or when only two days exist.
                    int thisHigh = 0;
                    int thisLow = 0;
                    GetHLPriceIndex(dayK, 0, endNum, out thisHigh, out thisLow);
                    if (thisHigh >= 0 && thisLow >= 0)
                    {
                        highslist2.Insert(0, dayK.highs[thisHigh]);
                        lowslist2.Insert(0, dayK.lows[thisLow]);
                    }
                    openslist2.Insert(0, dayK.opens[0]);
                    closeslist2.Insert(0, preClose);
                    vollist2.Insert(0, tempVol);
                    amountlist2.Insert(0, tempAmount);
                    datelist2.Insert(0, tempLng);
                }
                // bonusType is carried over from the day series, so adjusted input gives adjusted
                // output.
                return new HistoryKData(dayK.Stock, dayK.bonusType, ktype,
                    highslist2.ToArray(),
                    openslist2.ToArray(),
                    lowslist2.ToArray(),
                    closeslist2.ToArray(),
                    vollist2.ToArray(),
                    amountlist2.ToArray(),
                    datelist2.ToArray());
            }
            // 没有数据返回原数据
            return dayK;
        }
        /// <summary>
        /// Merges 5-minute bars into groups of n: 2, 3, 6 or 12 bars for MIN_10, MIN_15, MIN_30 and
        /// MIN_60. Any other kType returns the input as is. Each group is dated by its last bar and
        /// takes its open from the first bar and its close from the last. Example for MIN_30: the
        /// bars 9:35 to 10:00 become one bar dated 10:00 whose volume is the six bars' sum.
        /// </summary>
        public static HistoryKData GetOtherMinKlineData(HistoryKData min5K, DATA_TYPE kType)
        {
            int n = 0;
            switch (kType)
            {
                case DATA_TYPE.MIN_10:
                    n = 2;
                    break;
                case DATA_TYPE.MIN_15:
                    n = 3;
                    break;
                case DATA_TYPE.MIN_30:
                    n = 6;
                    break;
                case DATA_TYPE.MIN_60:
                    n = 12;
                    break;
                default:
                    n = 0;
                    break;
            }
            if (n == 0)
            {
                return min5K;
            }

            // Null or empty input is returned as is; the n == 0 test comes first, so a null series
            // with an unsupported type also comes back null.
            if (min5K == null || min5K.highs.Length == 0)
            {
                // 没有数据
                return min5K;
            }
            List<float> hList = new List<float>();            
            List<float> lList = new List<float>();
            List<float> oList = new List<float>();
            List<float> cList = new List<float>();
            List<float> vList = new List<float>();
            List<float> aList = new List<float>();
            List<long> dList = new List<long>();

            float high = min5K.highs[0];
            float low = min5K.lows[0];
            float open = min5K.opens[0];
            float close = min5K.closes[0];
            float vol = 0;
            float amount = 0;
            long date = min5K.dates[0];

            int count = 0;//几根线一个计数器
            for (int i = 0; i < min5K.highs.Length; i++)
            {
                // Every digit above the last one is a multiple of 10, so date % 5 equals the
                // minute % 5. Bars whose minute is not a multiple of 5 are skipped and not
                // counted.
                if (min5K.dates[i] % 5 != 0)
                {
                    continue;
                }
                count++;
                amount += min5K.amounts[i];
                vol += min5K.vols[i];
                // The newest bar always closes the group it is in, even a partial one, so the last
                // output bar may cover fewer than n bars.
                if (i == min5K.highs.Length - 1 && count > 0)
                {
                    int thisHigh = 0;
                    int thisLow = 0;
                    GetHLPriceIndex(min5K, i - count + 1, i, out thisHigh, out thisLow);
                    if (thisHigh > 0)
                    {
                        high = min5K.highs[thisHigh];
                    }
                    if (thisLow > 0)
                    {
                        low= min5K.lows[thisLow];
                    }
                    close = min5K.closes[i];
                    date = min5K.dates[i];
                    // 添加最后剩余的K线数据
                    hList.Add(high);
                    lList.Add(low);
                    oList.Add(open);
                    cList.Add(close);
                    vList.Add(vol);
                    aList.Add(amount);
                    dList.Add(date);
                }
                // A 9:35 bar always starts a new group from its own values, so groups never span
                // two sessions. When 9:35 is already the first bar of a fresh group, count is 1
                // and nothing is reset.
                if (min5K.dates[i] % 10000 == 935 && count != 1)
                {
                    // 9点35分开盘新的n根线
                    high = min5K.highs[i];
                    low = min5K.lows[i];
                    open = min5K.opens[i];
                    close = min5K.closes[i];
                    vol = min5K.vols[i];
                    amount = min5K.amounts[i];
                    date = min5K.dates[i];
                    count = 1;
                }
                // A full group is emitted here only when another bar follows; the newest bar is
                // handled by the branch above, so nothing is emitted twice.
                if (count == n && i + 1 < min5K.highs.Length)
                {
                    int thisHigh = 0;
                    int thisLow = 0;
                    GetHLPriceIndex(min5K, i - n + 1, i, out thisHigh, out thisLow);
                    if (thisHigh > 0)
                    {
                        high = min5K.highs[thisHigh];
                    }
                    if (thisLow > 0)
                    {
                        low = min5K.lows[thisLow];
                    }
                    close = min5K.closes[i];
                    date = min5K.dates[i];
                    // 添加一个正好n根线构成的K线数据
                    hList.Add(high);
                    lList.Add(low);
                    oList.Add(open);
                    cList.Add(close);
                    vList.Add(vol);
                    aList.Add(amount);
                    dList.Add(date);
                    // 一根新的5分钟线数据
                    high = min5K.highs[i + 1];
                    low = min5K.lows[i + 1];
                    open = min5K.opens[i + 1];
                    close = min5K.closes[i + 1];
                    vol = 0;
                    amount = 0;
                    date = min5K.dates[i + 1];
                    // count returns to 0 because the next iteration counts bar i + 1 again; the
                    // values taken from it above already seed the next group's open.
                    count = 0;
                }
            }
            return new HistoryKData(min5K.Stock, min5K.bonusType, kType,
                hList.ToArray(),
                oList.ToArray(),
                lList.ToArray(),
                cList.ToArray(),
                vList.ToArray(),
                aList.ToArray(),
                dList.ToArray());
        }

        /// <summary>
        /// Counts the whole records in the stock's file by reading the entire file; type, preDate
        /// and postDate do not affect the result.
        /// </summary>
        public int GetDataCount(StockInfo s, DATA_TYPE type, long preDate, long postDate)
        {
            string strDataPath = "";

            if (s.MarketType == MarketType.SZ)
            {
                strDataPath = "sz\\" + s.StockCode + "\\sz" + s.StockCode + ".dat";
            }
            else if (s.MarketType == MarketType.SH)
            {
                strDataPath = "sh\\" + s.StockCode + "\\sh" + s.StockCode + ".dat";
            }
            int StkMktSize = Marshal.SizeOf(typeof(MktData));
            // A missing file or an unknown market (empty path) counts as no data.
            if (!File.Exists(Path.Combine(dbPath, strDataPath))) return 0;
            byte[] bytes = File.ReadAllBytes(Path.Combine(dbPath, strDataPath));
            // Integer division drops a trailing partial record, matching the GetDBData loop.
            return bytes.Length / StkMktSize;
        }

        /// <summary>
        /// Lists the child groups under the top-level categories named in categoryNames. The file
        /// is gzip data whose last four bytes hold the uncompressed size modulo 2^32, as the gzip
        /// trailer specifies, and that size sizes the buffer. A missing file makes the FileStream
        /// constructor throw FileNotFoundException instead of returning null.
        /// </summary>
        public IndustryInfo[] GetAllIndustryType()
        {
            string strDataPath = string.Format("{0}\\{1}", "StockData", "StockGroup.db");


            //指数类板块名称数组
            string[] categoryNames = new string[] { "市场类板块", "证监会行业板块", "地域类", "概念板块", "指数成分板块", "自定义板块", "自选股板块" };

            int begin = 0;
            List<IndustryInfo> listDataInfo = new List<IndustryInfo>();

            byte[] data;
            using (FileStream fileStream = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDataPath), FileMode.Open))
            {
                // leaveOpen is true, so disposing the gzip stream leaves fileStream to the outer
                // using.
                using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress,true))
                {
                    var buffer = new byte[4];
                    // The size is read first and the position reset to 0 before decompression
                    // starts, since the gzip stream reads from fileStream's current position.
                    var position = fileStream.Length - 4;
                    fileStream.Position = position;
                    fileStream.Read(buffer, 0, 4);
                    fileStream.Position = 0;
                    var dataLength = BitConverter.ToInt32(buffer, 0);
                    data = new byte[dataLength];

                    for (int offset = 0; ; )
                    {
                        // Read may return fewer bytes than asked, so the loop runs until it
                        // returns 0.
                        int readCount = gzipStream.Read(data, offset, data.Length - offset);
                        if (readCount == 0)
                        {
                            break;
                        }
                        offset += readCount;
                    }
                }
            }
            Dictionary<int, List<StockGroupItem>> parentInfo = new Dictionary<int, List<StockGroupItem>>();

            // Entries stay int.MinValue when a category name is absent from the file, and the
            // ContainsKey test below then skips them unless a row has that parent ID.
            int[] categoryIds = new int[categoryNames.Length];

            for (int i = 0; i < categoryIds.Length; i++)
            {
                categoryIds[i] = int.MinValue;
            }

            // Rows are 64 bytes: ID 4, name length 1, name 50, parent ID 4, type 1, then 4 more
            // bytes. Any trailing remainder is ignored.
            int rowCount = data.Length / 64;

            for (int i = 0; i < rowCount; i++)
            {
                //ID
                int groupID = BitConverter.ToInt32(data, begin);

                // Field offsets are advanced by fixed widths rather than by the name length, so
                // each row starts exactly 64 bytes after the previous one.
                begin += 4;

                //Name
                var nameLength = data[begin];
                begin += 1;
                // nameLength is a byte count of UTF-16 text, so a 4-character name has length 8.
                string groupName = Encoding.Unicode.GetString(data, begin, nameLength);

                begin += 50;//group name (25 * 2 = 50)

                //上级ID
                int supID = BitConverter.ToInt32(data, begin);

                begin += 4;

                //类型
                var type = data[begin];
                begin += 1;

                //叶子标志
                var leafFlag = data[begin];

                // Skips the leaf flag plus three padding bytes to reach 64.
                begin += 4;//1 id + 3 其他

                // Only the children of the top-level category groups named in categoryNames are
                // returned, grouped by parent ID.
                for (var j = 0; j < categoryNames.Length; j++)
                {
                    if (groupName == categoryNames[j])
                    {
                        categoryIds[j] = groupID;
                        break;
                    }
                }
                if (!parentInfo.ContainsKey(supID))
                    parentInfo.Add(supID, new List<StockGroupItem>());
                parentInfo[supID].Add(new StockGroupItem(groupID, groupName));
            }
            // Output follows categoryNames order and, within a category, file order.
            foreach (var i in categoryIds)
            {
                if (!parentInfo.ContainsKey(i))
                    continue;
                List<StockGroupItem> list = parentInfo[i];
                foreach (StockGroupItem item in list)
                {
                    // Child groups whose names are in IsForbiddenPlate's list are left out.
                    if (IsForbiddenPlate(item.Name))
                        continue;
                    listDataInfo.Add(new IndustryInfo(item.Name, item.ID));
                }
            }
            return listDataInfo.ToArray();
        }

        private bool IsForbiddenPlate(string name)
        {
            // Exact string matches only; a name differing in spacing or form is not excluded.
            string[] arr = new string[] {
                "全部上市公司",
                "上证上市公司",
                "深证上市公司",
                "正在发行的股票",
                "已发行待上市的股票",
                "暂停上市股票",
                "已摘牌股票"};
            for (int i = 0; i < arr.Length; i++)
            {
                if (name == arr[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// SH_STOCK maps to MarketType.SH and every other exchange value to MarketType.SZ.
        /// </summary>
        public StockInfo[] GetStockInfoFromPlate(List<StockGroupMappingItem> stockGroupMappingItemList)
        {
            List<StockInfo> stockInfoList = new List<StockInfo>();
            for (int i = 0; i < stockGroupMappingItemList.Count; i++)
            {
                StockInfo si = new StockInfo();
                si.StockCode = stockGroupMappingItemList[i].StockCode.StockId;
                si.MarketType = (stockGroupMappingItemList[i].StockCode.Exchange == ExchangeType.SH_STOCK) ? MarketType.SH : MarketType.SZ;
                stockInfoList.Add(si);
            }
            return stockInfoList.ToArray();
        }

        

        /// <summary>
        /// Reads every stock's group memberships from the mapping file and keeps stocks matching
        /// IndustryTypes by setType. UNION keeps stocks in any listed group, INTERSECTION stocks in
        /// all of them, and DIFFERENCE stocks in none. An empty IndustryTypes gives nothing for
        /// UNION and every stock for the other two. An unrecognised setType gives an empty array,
        /// and a missing file gives null.
        /// </summary>
        public StockInfo[] GetStockInfoByIndustryType(IndustryInfo[] IndustryTypes, PlateSets setType)
        {
            string strDataPath = string.Format("{0}\\{1}", "StockData", "StockGroupMapping.db");
            strDataPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDataPath);
            if (false == File.Exists(strDataPath))
                return null;
            byte[] data = null;
            int position = 0;
            List<StockGroupMappingItem> listAll = new List<StockGroupMappingItem>();
            List<StockGroupMappingItem> listData = new List<StockGroupMappingItem>();
            using (FileStream fileStream = new FileStream(strDataPath, FileMode.Open))
            {
                using (GZipStream gzipStream = new GZipStream(fileStream, CompressionMode.Decompress,true))
                {
                    var buffer = new byte[4];
                    var sizePosition = fileStream.Length - 4;
                    fileStream.Position = sizePosition;
                    fileStream.Read(buffer, 0, 4);
                    fileStream.Position = 0;
                    var dataLength = BitConverter.ToInt32(buffer, 0);
                    // Sized from the gzip trailer, as in GetAllIndustryType.
                    data = new byte[dataLength];

                    for (int offset = 0; ; )
                    {
                        int readCount = gzipStream.Read(data, offset, data.Length - offset);
                        if (readCount == 0)
                        {
                            break;
                        }
                        offset += readCount;
                    }
                }
            }

            // Records are variable length: 1 market byte, 12 bytes of UTF-16 code (6 characters),
            // a 4-byte group count, then 4 bytes per group ID. Example: a stock in 3 groups takes
            // 1 + 12 + 4 + 12 = 29 bytes.
            while (position < data.Length)
            {
                StockGroupMappingItem mi = new StockGroupMappingItem();
                // Here a market byte of 1 means SZ and any other value SH.
                var market = data[position] == 1 ? ExchangeType.SZ_STOCK : ExchangeType.SH_STOCK;
                position++;

                //Code
                String code = Encoding.Unicode.GetString(data, position, 12);
                mi.StockCode = new StockCode(market, code);
                position += 12;

                //板块数
                int nGrpCount = BitConverter.ToInt32(data, position);
                position += 4;

                for (int i = 0; i < nGrpCount; i++)
                {
                    int nGrpID = BitConverter.ToInt32(data, position);
                    position += 4;
                    mi.GroupIDs.Add(nGrpID);
                }
                listAll.Add(mi);
            }

            if (setType == PlateSets.UNION)
            {
                List<StockGroupMappingItem> unionList = new List<StockGroupMappingItem>();
                int len = listAll.Count;
                for (int i = 0; i < len; i++)
                {
                    for (int j = 0; j < IndustryTypes.Length; j++)
                    {
                        // IndexOf is a linear scan of the stock's group list, so the cost grows
                        // with stocks × requested groups × memberships.
                        if (listAll[i].GroupIDs.IndexOf(IndustryTypes[j].IndustryId) >= 0)
                        {
                            unionList.Add(listAll[i]);
                            break;
                        }
                    }
                }
                listData = unionList;
            }
            else if (setType == PlateSets.INTERSECTION)
            {
                List<StockGroupMappingItem> intersectionList = new List<StockGroupMappingItem>();
                int len = listAll.Count;
                for (int i = 0; i < len; i++)
                {
                    bool bMissing = false;
                    for (int j = 0; j < IndustryTypes.Length; j++)
                    {

                        if (listAll[i].GroupIDs.IndexOf(IndustryTypes[j].IndustryId) < 0)
                        {
                            bMissing = true;
                            break;
                        }
                    }
                    if (bMissing)
                    {
                        continue;
                    }
                    intersectionList.Add(listAll[i]);
                }
                listData = intersectionList;
            }
            else if (setType == PlateSets.DIFFERENCE)
            {
                List<StockGroupMappingItem> differenceList = new List<StockGroupMappingItem>();
                int len = listAll.Count;
                for (int i = 0; i < len; i++)
                {
                    bool bFind = false;
                    for (int j = 0; j < IndustryTypes.Length; j++)
                    {
                        if (listAll[i].GroupIDs.IndexOf(IndustryTypes[j].IndustryId) >= 0)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if (bFind)
                    {
                        continue;
                    }
                    differenceList.Add(listAll[i]);
                }
                listData = differenceList;
            }

            return GetStockInfoFromPlate(listData);
        }

        /// <summary>
        /// Keeps only the INDEX and INDEXFUTURES entries of the stock list, in the list's order.
        /// </summary>
        public StockInfo[] GetDefaultStockRange()
        {
            List<StockInfo> list = ClientDataProvider.GetStockInfo();
            List<StockInfo> listResult = new List<StockInfo>();
            foreach (StockInfo info in list)
            {
                if (info.InstrumentType == InstrumentType.INDEX || info.InstrumentType == InstrumentType.INDEXFUTURES)
                {
                    listResult.Add(info);
                }
            }
            return listResult.ToArray();
        }

        /// <summary>
        /// 报告期类型转换
        /// </summary>
        /// <param name="type">REPORT_TYPE类型</param>
        /// <returns>返回对应的int</returns>
        private int ParseReportTypeInt(REPORT_TYPE type)
        {
            // REPORT_TYPE values without a case give 0.
            int key = 0;
            switch (type)
            {
                case REPORT_TYPE.FIRST_QUARTER_REPORT: key = 1; break;
                case REPORT_TYPE.SECOND_QUARTER_REPORT: key = 2; break;
                case REPORT_TYPE.THIRD_QUARTER_REPORT: key = 3; break;
                case REPORT_TYPE.FOURTH_QUARTER_REPORT: key = 4; break;
                case REPORT_TYPE.HALF_YEAR_REPORT: key = 5; break;
                case REPORT_TYPE.FIRST_THREE_REPORT: key = 6; break;
                case REPORT_TYPE.YERA_REPORT: key = 7; break;
            }
            return key;
        }


        /// <summary>
        /// 报告期类型转换
        /// </summary>
        /// <param name="type">REPORT_TYPE类型</param>
        /// <returns>返回对应的string</returns>
        private string ParseReportTypeFullName(REPORT_TYPE type)
        {
            // REPORT_TYPE values without a case give an empty string.
            string key = "";
            switch (type)
            {
                case REPORT_TYPE.FIRST_QUARTER_REPORT: key = "第一季度报"; break;
                case REPORT_TYPE.SECOND_QUARTER_REPORT: key = "第二季度报"; break;
                case REPORT_TYPE.THIRD_QUARTER_REPORT: key = "第三季度报"; break;
                case REPORT_TYPE.FOURTH_QUARTER_REPORT: key = "第四季度报"; break;
                case REPORT_TYPE.HALF_YEAR_REPORT: key = "中报"; break;
                case REPORT_TYPE.FIRST_THREE_REPORT: key = "第一至三季度报"; break;
                case REPORT_TYPE.YERA_REPORT: key = "年报"; break;
            }
            return key;
        }
        /// <summary>
        /// 报告期类型转换
        /// </summary>
        /// <param name="type">REPORT_TYPE类型</param>
        /// <returns>返回对应的string</returns>
        private string ParseReportTypeShortName(REPORT_TYPE type)
        {
            // Same cases as ParseReportTypeFullName with the shorter labels; unmatched values give
            // an empty string.
            string key = "";
            switch (type)
            {
                case REPORT_TYPE.FIRST_QUARTER_REPORT: key = "一季度报"; break;
                case REPORT_TYPE.SECOND_QUARTER_REPORT: key = "二季度报"; break;
                case REPORT_TYPE.THIRD_QUARTER_REPORT: key = "三季度报"; break;
                case REPORT_TYPE.FOURTH_QUARTER_REPORT: key = "四季度报"; break;
                case REPORT_TYPE.HALF_YEAR_REPORT: key = "中报"; break;
                case REPORT_TYPE.FIRST_THREE_REPORT: key = "一至三季度报"; break;
                case REPORT_TYPE.YERA_REPORT: key = "年报"; break;
            }
            return key;
        }
        public TransferDataItem GetQuoteFinanceData(StockInfo s, int data_type, REPORT_TYPE type, int offset)
        {
            return null;
        }
        /// <summary>
        /// Returns one float from the stock's finance file, located by data_id. A missing file
        /// gives null. An out-of-range data_id gives an item whose value was never set.
        /// </summary>
        public TransferDataItem GetLatestQuoteFinanceData(StockInfo s, int data_id)
        {
            TransferDataItem tdItem = new TransferDataItem();
            string fileName = FileFuncs.GetFinaceFileName(s);
            if (!File.Exists(fileName))
            {
                return null;
            }
            // Closed by the using on the next lines, also when Deserialize throws.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            object datas = null;
            IFormatter bf = new BinaryFormatter();
            // The binder makes the formatter refuse any type name other than float[], which ends
            // deserialization with SerializationException.
            bf.Binder = new FloatArrayBinder();
            using (fs)
                datas = bf.Deserialize(fs);
            float[] result = datas as float[];
            if (result.Length > data_id)
            {
                tdItem.value = result[data_id];
            }
            return tdItem;
        }

        /// <summary>
        /// Maps the full name of float[] to float[] and throws SerializationException carrying the
        /// name for any other type asked of it.
        /// </summary>
        private sealed class FloatArrayBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(float[]).FullName)
                    return typeof(float[]);
                throw new SerializationException(typeName);
            }
        }
        
        public string GetStockNameByStockCode(StockInfo s)
        {
            return BRITEZA.IndexCenterCore.Common.ClientDataProvider.GetNameByStockInfo(s);
        }

        /// <summary>
        /// Packs a parsed date and time into the digits YYYYMMDDhhmm, e.g. 14:35 contributes 1435
        /// to the last four digits. Seconds are dropped. DateTime.Parse follows the current culture
        /// and throws FormatException on text it cannot read.
        /// </summary>
        private long ParseString(string s)
        {
            DateTime dt = DateTime.Parse(s);
            return dt.Year * 100000000L + dt.Month * 1000000L + dt.Day * 10000L + dt.Hour * 100L + dt.Minute;
        }
        private long ParseDateTime(DateTime dt)
        {
            // Same packing as ParseString, from a DateTime.
            return dt.Year * 100000000L + dt.Month * 1000000L + dt.Day * 10000L + dt.Hour * 100L + dt.Minute;
        }
        private DateTime GetDateTime(long l)
        {
            // Unpacks a YYYYMMDDhhmm value by peeling one unit per line. Out-of-range parts make
            // the DateTime constructor throw ArgumentOutOfRangeException.
            long year = l / 100000000;
            long month = l / 1000000 - year * 100;
            long day = l / 10000 - year * 10000 - month * 100;
            long hour = l / 100 - year * 1000000 - month * 10000 - day * 100;
            long min = l - year * 100000000 - month * 1000000 - day * 10000 - hour * 100;
            DateTime dt = new DateTime((int)year, (int)month, (int)day, (int)hour, (int)min, 0);
            // Weekend values are moved to the preceding Friday at the same time, Saturday by one
            // day and Sunday by two.
            if (dt.DayOfWeek == DayOfWeek.Saturday)
                dt = dt.AddDays(-1);
            else if (dt.DayOfWeek == DayOfWeek.Sunday)
                dt = dt.AddDays(-2);
            return dt;
        }

        /// <summary>
        /// Gives SH codes 1,000,000 plus the numeric code and SZ codes 2,000,000 plus the code;
        /// e.g. SH "600000" becomes 1600000. Codes that do not parse add 0, and other markets add
        /// no base, so such stocks can share an inner code and cache slot.
        /// </summary>
        private int GetInnerCode(StockInfo s)
        {
            int innerCode = 0;
            switch (s.MarketType)
            {
                case MarketType.SH:
                    innerCode += 1000000;
                    break;
                case MarketType.SZ:
                    innerCode += 2000000;
                    break;
            }
            int codeNumber = 0;
            if (int.TryParse(s.StockCode, out codeNumber))
                innerCode += codeNumber;
            return innerCode;
        }

        /// <summary>
        /// Returns the bonus record whose StockId equals the code exactly, or null for other
        /// markets, no match or a failed load.
        /// </summary>
        private BRITEZA.RENRILIN.Entity.StockBonus GetStockBonusByStockInfo(StockInfo info)
        {
            List<BRITEZA.RENRILIN.Entity.StockBonus> list = null;
            if (info.MarketType == MarketType.SH)
            {
                if (shStockBonusList == null)
                    shStockBonusList = ClientDataProvider.GetStockBouns(info.MarketType);
                list = shStockBonusList;
            }
            else if (info.MarketType == MarketType.SZ)
            {
                if (szStockBonusList == null)
                    szStockBonusList = ClientDataProvider.GetStockBouns(info.MarketType);
                list = szStockBonusList;
            }
            if (list == null)
            {
                return null;
            }
            foreach (BRITEZA.RENRILIN.Entity.StockBonus s in list)
            {
                if (s.StockId == info.StockCode)
                    return s;
            }
            return null;
        }

        /// <summary>
        /// One entry per stock: the requested type is not compared. Each hit raises the entry's
        /// VisitCount.
        /// </summary>
        private int FindCacheRealTimeData(StockInfo info, DATA_TYPE type)
        {
            for (int i = 0; i < MaxBuffer; i++)
            {
                RealTimeBaseData bd = RealTimeDataBuffer[i];
                if (bd == null)
                {
                    continue;
                }
                if (StockInfo.Equal(info, bd.stockInfo))
                {
                    bd.VisitCount += 1;
                    return i;
                }
            }
            return -1;
        }


        /// <summary>
        /// Fills the first empty slot. When all slots are used it replaces the entry with the
        /// lowest VisitCount, and the earliest such slot on ties.
        /// </summary>
        private void SetCacheRealTimeData(RealTimeBaseData data)
        {
            int currSaveIndex = 0;
            int minVisitCount = int.MaxValue;
            for (int i = 0; i < MaxBuffer; i++)
            {
                RealTimeBaseData bd = RealTimeDataBuffer[i];
                if (bd == null)
                {
                    RealTimeDataBuffer[i] = data;
                    return;
                }
                if (bd.VisitCount < minVisitCount)
                {
                    minVisitCount = bd.VisitCount;
                    currSaveIndex = i;
                }
            }
            RealTimeDataBuffer[currSaveIndex] = data;
        }

        /// <summary>
        /// A MIN_5 base can produce the minute types and any other base the day, week, month and
        /// year types, matching what GetOtherKlineData can aggregate.
        /// </summary>
        private bool IsBaseType(DATA_TYPE baseType, DATA_TYPE type)
        {
            if (baseType == DATA_TYPE.MIN_5)
            {
                switch (type)
                {
                    case DATA_TYPE.MIN_5:
                    case DATA_TYPE.MIN_10:
                    case DATA_TYPE.MIN_15:
                    case DATA_TYPE.MIN_30:
                    case DATA_TYPE.MIN_60:
                        return true;
                    default:
                        return false;
                }
            }
            else
            {
                switch (type)
                {
                    case DATA_TYPE.DAY:
                    case DATA_TYPE.WEEK:
                    case DATA_TYPE.MONTH:
                    case DATA_TYPE.YEAR:
                        return true;
                    default:
                        return false;
                }
            }
        }


        /// <summary>
        /// Goes straight to the file on every call, with no caching and no price adjustment.
        /// </summary>
        public HistoryKData GetDataByStockCode(StockInfo s)
        {
            return GetDBData(s);
        }

    }
}
