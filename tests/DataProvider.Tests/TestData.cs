/*
 * Writes the fixture files that the provider tests read, and builds bars in memory. Ensure writes
 * two daily bar files in a 32-byte record layout and one serialized finance array under the
 * application base folder, once per process. Days600000, Min5 and Session generate the dates and
 * prices from which the tests also derive their expected values. Stock builds a StockInfo holding
 * only market and code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using BRITEZA.IndexCenterCore.Common;

namespace ZenvaDex.Tests
{
    // Data files the tests write under the test folder: Data\<sh|sz>\<code>\... as DataLoad leaves them.
    static class TestData
    {
        /// <summary>
        /// Set after the first complete write so that later Ensure calls return at once; the tests
        /// run serially and no locking is done.
        /// </summary>
        static bool written;

        public static StockInfo Stock(MarketType market, string code)
        {
            StockInfo s = new StockInfo();
            s.MarketType = market;
            s.StockCode = code;
            return s;
        }

        // 600000: every weekday 2023-12-18 .. 2024-01-31 except 2024-01-01; bar k opens at 10+k,
        // closes at 10.5+k, volume 1, amount 10.
        public static List<long> Days600000()
        {
            List<long> days = new List<long>();
            for (DateTime d = new DateTime(2023, 12, 18); d <= new DateTime(2024, 1, 31); d = d.AddDays(1))
                if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && d != new DateTime(2024, 1, 1))
                    days.Add((d.Year * 10000L + d.Month * 100 + d.Day) * 10000);
            return days;
        }

        public static void Ensure()
        {
            if (written) return;
            List<long> days = Days600000();
            List<float> opens = new List<float>();
            for (int k = 0; k < days.Count; k++) opens.Add(10 + k);
            // A closeOffset of 0.5 makes bar k close at 10.5+k.
            WriteDat("sh", "600000", days.ToArray(), opens.ToArray(), 0.5f);
            // 600036 has two ex-rights events (StockData\StockBonus.txt): 20220712 and 20230711.
            WriteDat("sh", "600036", new long[] { 202207110000, 202207120000, 202307100000, 202307110000 }, new float[] { 40, 38.5f, 35, 33.3f }, 0);
            using (FileStream fs = File.Create(Path.Combine(Dir("sh", "600000"), "Finance.dat")))
                new BinaryFormatter().Serialize(fs, new float[] { 1.5f, 2.5f, 3.5f });
            written = true;
        }

        static string Dir(string market, string code)
        {
            // The folder is created on every call, which does nothing if it already exists.
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", market, code);
            Directory.CreateDirectory(dir);
            return dir;
        }

        // 32-byte records: long date, int open, high, low, close (hundredths), float vol, float amount
        static void WriteDat(string market, string code, long[] dates, float[] opens, float closeOffset)
        {
            // Each record is 8 + 4*4 + 4 + 4 = 32 bytes, and File.Create truncates an existing
            // file, so a rerun rewrites it.
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(Dir(market, code), market + code + ".dat"))))
                for (int i = 0; i < dates.Length; i++)
                {
                    w.Write(dates[i]);
                    // Prices are stored as rounded hundredths: 38.5 becomes 3850, and 33.3 becomes
                    // 3330 even if the float product falls just below it.
                    w.Write((int)Math.Round(opens[i] * 100));
                    w.Write((int)Math.Round((opens[i] + 1) * 100));
                    w.Write((int)Math.Round((opens[i] - 1) * 100));
                    w.Write((int)Math.Round((opens[i] + closeOffset) * 100));
                    w.Write(1f);
                    w.Write(10f);
                }
        }

        // 5-minute bars at the given times (yyyyMMddHHmm); bar k opens at k, closes at k + 0.5, volume 1.
        public static HistoryKData Min5(StockInfo s, List<long> dates)
        {
            int n = dates.Count;
            float[] h = new float[n], o = new float[n], l = new float[n], c = new float[n], v = new float[n], a = new float[n];
            for (int k = 0; k < n; k++)
            {
                // Bar k: open k, high k+1, low k-1, close k+0.5, volume 1, amount 10.
                o[k] = k; h[k] = k + 1; l[k] = k - 1; c[k] = k + 0.5f; v[k] = 1; a[k] = 10;
            }
            return new HistoryKData(s, StockBonusType.FORWARD_ADJUST, DATA_TYPE.MIN_5, h, o, l, c, v, a, dates.ToArray());
        }

        // One trading day of 5-minute bar times: 09:35 .. 11:30 and 13:05 .. 15:00.
        public static List<long> Session(long day, int count)
        {
            List<long> times = new List<long>();
            // m counts minutes from midnight; the loop stops after count bars or past 15:00, which
            // gives 48 at most.
            for (int m = 9 * 60 + 35; times.Count < count && m <= 15 * 60; m += 5)
                if (m <= 11 * 60 + 30 || m >= 13 * 60 + 5)
                    times.Add(day * 10000 + (m / 60) * 100 + m % 60);
            return times;
        }
    }
}
