/*
 * Sets up the one core that every core test shares. It deletes saved formula, strategy, sector and
 * group files, writes 30 daily bars for four stocks under Data/, points the management factory at
 * a DataProvider and keeps the single IManagement it returns. Every test reads this static Core
 * and the same files on disk, which is why test parallelization is disabled for the whole
 * assembly. D and Day convert between a day index and the core's long date, and WriteBars also
 * lets a test add stocks of its own.
 */
using System;
using System.IO;
using BRITEZA.CoreManagement;
using BRITEZA.IndexCenterCore.Common;
using Xunit;
using ZenvaDex;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BRITEZA.CoreManagement.Tests
{
    // The core as the program joins it: DataProvider over Data\ files written here, beside the tests.
    static class CoreEnv
    {
        /// <summary>
        /// Every path the tests read or write is relative to this folder.
        /// </summary>
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly StockInfo A = Stock(MarketType.SH, "000001"), B = Stock(MarketType.SZ, "399001");
        public static readonly IManagement Core;

        // Closes of A over 30 days: CROSS(CLOSE, 15) fires on days 5, 9 and 13.
        static readonly float[] CloseA = { 14, 14, 14, 14, 14, 16, 18, 14, 14, 16, 14.5f, 14, 14, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16, 16 };

        static CoreEnv()
        {
            // Removing the saved files and the strategy folder means a run never starts with
            // formulas, strategies, sectors or groups left over from an earlier run.
            foreach (string f in new[] { "fml.dat", "customfml.dat", "statisticfml.dat", "strategy.dat", "index.grp", "strategy.grp", "Temp/UserStockGroup.xml" })
                File.Delete(Dir + f);
            if (Directory.Exists(Dir + "strategy")) Directory.Delete(Dir + "strategy", true);
            WriteBars("sh", "000001", i => CloseA[i], -1);
            WriteBars("sz", "399001", i => 10, 10);   // B lacks day 10
            WriteBars("sh", "600000", i => 20, -1);   // plate 上海 (201)
            WriteBars("sz", "000002", i => 20, -1);   // plate 房地产业 (102)
            // The data provider is assigned before GetInstance is called.
            IManagementFactory.DataSource = DataProvider.GetInstance(null);
            Core = IManagementFactory.GetInstance();
        }

        public static StockInfo Stock(MarketType m, string code)
        {
            StockInfo s = new StockInfo();
            s.MarketType = m;
            s.StockCode = code;
            return s;
        }

        /// <summary>
        /// Turns a day index into the core's long date; Day below is its inverse, so Day(D(5)) is
        /// 5.
        /// </summary>
        public static long D(int i)
        {
            return Utility.DateTime2Long(new DateTime(2024, 1, 1).AddDays(i));
        }

        public static int Day(long d)
        {
            return (int)(Utility.Long2DateTime(d) - new DateTime(2024, 1, 1)).TotalDays;
        }

        // 32-byte MktData records on D(i), or on the given dates; high and low lie 0.5 around the close.
        public static void WriteBars(string market, string code, Func<int, float> close, int skip, Func<int, long> date = null)
        {
            // Without a date function, bar i falls on consecutive calendar days through D.
            date = date ?? D;
            string dir = Dir + "Data/" + market + "/" + code + "/";
            Directory.CreateDirectory(dir);
            using (BinaryWriter w = new BinaryWriter(File.Create(dir + market + code + ".dat")))
            {
                // Always days 0 to 29 minus the skip index; -1 skips nothing.
                for (int i = 0; i < 30; i++)
                {
                    if (i == skip) continue;
                    // Prices are stored in hundredths: a close of 14.5 becomes 1450, with a high
                    // of 1500 and a low of 1400.
                    int c = (int)Math.Round(close(i) * 100);
                    // Each record is an 8-byte date, four ints and two floats, 32 bytes in all;
                    // volume is always 1000, and the last float is ten times the close in
                    // hundredths.
                    w.Write(date(i)); w.Write(c); w.Write(c + 50); w.Write(c - 50); w.Write(c); w.Write(1000f); w.Write(c * 10f);
                }
            }
        }

        public static void CopyFile(string from, string to)
        {
            // Overwrites the target, so the same copy can be made again and again.
            File.Copy(Dir + from, Dir + to, true);
        }
    }
}
