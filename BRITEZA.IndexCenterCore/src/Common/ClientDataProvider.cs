/*
 * Reads the local securities files in the StockData folder under the application base directory.
 * These are the security list, the ex-rights records for each market, and a last-update stamp that
 * decides whether quote data must be refreshed. Every reader goes through ReadLines, which rereads
 * the whole file on each call, drops blank and '#' lines, and splits on commas with no quoting, so
 * fields cannot contain commas. FileFuncs builds the finance file path for each security under
 * Data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using BRITEZA.RENRILIN.Entity;

namespace BRITEZA.IndexCenterCore.Common
{
    /// <summary>
    /// 本地证券资料：StockData\StockList.txt（市场,代码,品种,名称）、StockData\StockBonus.txt
    /// （市场,代码,除权日,派息,转增,送股,配股价,配股比例）、StockData\LastUpdate.txt（最后更新日期）
    /// </summary>
    public static class ClientDataProvider
    {
        /// <summary>
        /// Resolves against the application base directory, so the result does not depend on the
        /// current working directory.
        /// </summary>
        private static string GetPath(string fileName)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StockData\\" + fileName);
        }

        private static List<string[]> ReadLines(string fileName)
        {
            List<string[]> rows = new List<string[]>();
            foreach (string line in File.ReadAllLines(GetPath(fileName), Encoding.UTF8))
            {
                // The test uses the untrimmed line, so a line with spaces before '#' is kept and
                // split like data.
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                    rows.Add(line.Split(','));
            }
            return rows;
        }

        //全部证券
        public static List<StockInfo> GetStockInfo()
        {
            List<StockInfo> list = new List<StockInfo>();
            foreach (string[] row in ReadLines("StockList.txt"))
            {
                StockInfo s = new StockInfo();
                // Enum.Parse accepts a member name or a numeric string. An unknown value, or a row
                // with fewer than three fields, throws and aborts the whole list. The name column
                // is not read here; GetNameByStockInfo looks it up.
                s.MarketType = (MarketType)Enum.Parse(typeof(MarketType), row[0]);
                s.StockCode = row[1];
                s.InstrumentType = (InstrumentType)Enum.Parse(typeof(InstrumentType), row[2]);
                list.Add(s);
            }
            return list;
        }

        public static string GetNameByStockInfo(StockInfo s)
        {
            // Linear scan that rereads the file on every call. The first row with a matching
            // market and code wins, and an unmatched security yields an empty string.
            foreach (string[] row in ReadLines("StockList.txt"))
            {
                if ((MarketType)Enum.Parse(typeof(MarketType), row[0]) == s.MarketType && row[1] == s.StockCode)
                    return row[3];
            }
            return "";
        }

        //一个市场的除权除息记录，每只股票按除权日升序
        public static List<StockBonus> GetStockBouns(MarketType market)
        {
            List<StockBonus> list = new List<StockBonus>();
            foreach (string[] row in ReadLines("StockBonus.txt"))
            {
                // Rows of other markets are skipped before any numeric field is parsed, so bad
                // numbers in them do not affect this call.
                if ((MarketType)Enum.Parse(typeof(MarketType), row[0]) != market)
                    continue;
                // Grouping by code uses a linear Find, so the cost grows with rows times distinct
                // codes.
                StockBonus bonus = list.Find(delegate(StockBonus b) { return b.StockId == row[1]; });
                if (bonus == null)
                {
                    bonus = new StockBonus();
                    bonus.StockId = row[1];
                    list.Add(bonus);
                }
                StockBonusItem item = new StockBonusItem();
                // float.Parse without a culture uses the current culture's decimal separator.
                item.ExDate = int.Parse(row[2]);
                item.Bonus = float.Parse(row[3]);
                item.ConvertRatio = float.Parse(row[4]);
                item.HandselRatio = float.Parse(row[5]);
                item.MixPrice = float.Parse(row[6]);
                item.MixRatio = float.Parse(row[7]);
                bonus.Items.Add(item);
            }
            foreach (StockBonus bonus in list)
                bonus.Items.Sort(delegate(StockBonusItem a, StockBonusItem b) { return a.ExDate.CompareTo(b.ExDate); });
            return list;
        }

        //记录最后更新的行情日期（yyyyMMddHHmm）
        public static void SetLastUpdate(long date)
        {
            // Overwrites the file. NeedUpdateData divides the stored value by 10000 to drop HHmm,
            // turning yyyyMMddHHmm into yyyyMMdd.
            File.WriteAllText(GetPath("LastUpdate.txt"), date.ToString());
        }

        //最后更新早于最近一个交易日（周一至周五）时需要更新
        public static bool NeedUpdateData()
        {
            DateTime day = DateTime.Today;
            // Saturday and Sunday step back to the preceding Friday; holidays are not considered.
            while (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday)
                day = day.AddDays(-1);
            // latest is the trading day as a yyyyMMdd number, so it can be compared with the
            // stored stamp once HHmm is divided away.
            long latest = day.Year * 10000L + day.Month * 100 + day.Day;
            string path = GetPath("LastUpdate.txt");
            // With no stamp file the data was never marked as updated, so an update is needed.
            if (!File.Exists(path))
                return true;
            // A stamp on the latest weekday counts as current at any time of day. A non-numeric
            // file makes long.Parse throw.
            return long.Parse(File.ReadAllText(path).Trim()) / 10000 < latest;
        }
    }

    public static class FileFuncs
    {
        //财务数据文件 Data\<sh|sz>\<code>\Finance.dat
        public static string GetFinaceFileName(StockInfo s)
        {
            // Every market other than SH maps to the sz folder.
            string market = s.MarketType == MarketType.SH ? "sh" : "sz";
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data\\" + market + "\\" + s.StockCode + "\\Finance.dat");
        }
    }
}
