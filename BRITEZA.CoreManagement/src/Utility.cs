/*
 * Static helpers for totals of float lists, gzip-compressed binary serialization of objects to
 * files, and conversions between DateTime, "yyyy-MM-dd" text and long values in YYYYMMDDHHMM form.
 * It also has a binary search over a sorted long array. The long values built here always have
 * 0000 as their hour and minute digits, and the readers ignore those digits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
namespace BRITEZA.CoreManagement
{
    public class Utility
    {
        /// <summary>
        /// A null or empty list gives 0 instead of dividing by zero; Sum below handles them the
        /// same way.
        /// </summary>
        public static float Average(List<float> list)
        {
            if (list == null || list.Count == 0) return 0.0f;
            float sum = 0.0f;
            foreach (float f in list)
            {
                sum += f;
            }
            return sum / list.Count;
        }
        public static float Sum(List<float> list)
        {
            if (list == null || list.Count == 0) return 0.0f;
            float sum = 0.0f;
            foreach (float f in list)
            {
                sum += f;
            }
            return sum;
        }

        /// <summary>
        /// Serializer the Object to the specified path.
        /// </summary>
        public static bool SerializeObject(string path, object o)
        {
            // Serializes into memory first, then gzips the bytes into the file. An existing file
            // is renamed to path.bak before writing and deleted after success. On any exception
            // the streams are closed, the new file is replaced by the backup when one exists, and
            // false is returned.
            Stream fs = null;
            MemoryStream ms = null;
            GZipStream cs = null;
            try
            {
                if (File.Exists(path)) File.Move(path, path + ".bak");
                fs = File.Open(path, FileMode.Create);

                // Construct a BinaryFormatter and use it to serialize the data to the stream.
                IFormatter formatter = new BinaryFormatter();

                ms = new MemoryStream();
                formatter.Serialize(ms, o);

                byte[] data = ms.ToArray();
                ms.Close();
                ms.Dispose();

                // leaveOpen is true, so closing the gzip stream flushes the compressed data
                // without closing fs, which is closed separately below.
                cs = new GZipStream(fs, CompressionMode.Compress, true);
                cs.Write(data, 0, data.Length);
                cs.Close();
                cs.Dispose();

                fs.Close();
                fs.Dispose();

                File.Delete(path + ".bak");
                return true;
            }
            catch
            {
                #region
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                }
                if (cs != null)
                {
                    cs.Close();
                    cs.Dispose();
                }
                if (File.Exists(path + ".bak")) { File.Delete(path); File.Move(path + ".bak", path); }
                #endregion
            }

            return false;
        }

        /// <summary>
        /// Deserialize the object from the specified path.
        /// </summary>
        public static T DeserializeObject<T>(string path) 
        {
            // Returns default(T) when the file is missing, and also on any failure to open,
            // decompress, deserialize or cast to T. Callers therefore get null for reference types
            // instead of an exception.
            Stream fs = null;
            GZipStream ds = null;
            MemoryStream ms = null;

            const int PageSize = 4096;
            byte[] buffer = new byte[PageSize];
            try
            {
                if (!File.Exists(path)) return default(T);
                // Open the file containing the data that you want to deserialize.
                fs = File.Open(path, FileMode.Open);
                fs.Position = 0;
                ds = new GZipStream(fs, CompressionMode.Decompress, true);
                ms = new MemoryStream();
                int readBytes;
                while ((readBytes = ds.Read(buffer, 0, PageSize)) != 0) ms.Write(buffer, 0, readBytes);
                IFormatter formatter = new BinaryFormatter();
                // Deserialize the hashtable from the file and 
                // assign the reference to the local variable.
                ms.Position = 0;
                object o = formatter.Deserialize(ms);
                fs.Close();
                ms.Close();
                ms.Dispose();
                T ret = (T)o;
                ds.Close();
                ds.Dispose();
                return ret;
            }
            catch
            {
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (ms != null)
                {
                    ms.Close();
                    ms.Dispose();
                }
                if (ds != null)
                {
                    ds.Close();
                    ds.Dispose();
                }
                return default(T);
            }
        }

        /// <summary>
        /// YYYYMMDDHHMM
        /// </summary>
        public static DateTime Long2DateTime(long l)
        {
            // Integer division strips digits. l / 100000000 keeps YYYY; l / 1000000 keeps YYYYMM,
            // and subtracting YYYY*100 leaves MM; l / 10000 keeps YYYYMMDD, and subtracting
            // YYYY*10000 and MM*100 leaves DD. Hours and minutes are dropped, and an impossible
            // month or day makes the DateTime constructor throw.
            long yyyy = l / 100000000;
            long MM = (l / 1000000) - (yyyy * 100);
            long dd = (l / 10000) - (yyyy * 10000) - (MM * 100);
            return new DateTime((int)yyyy, (int)MM, (int)dd);
        }

        /// <summary>
        /// YYYYMMDDHHMM
        /// </summary>
        public static long DateTime2Long(DateTime dt)
        {
            // Hour and minute are always written as zero, because yyyyMMdd is multiplied by 10000
            // to append four zero digits.
            long yyyyMMdd = (dt.Year * 10000 + dt.Month * 100 + dt.Day) ;
            return yyyyMMdd*10000;
        }

        public static long String2Long(string str)
        {
            // Expects the "yyyy-MM-dd" layout: year at positions 0..3, month at 5..6 and day at
            // 8..9, with any character as separator. Shorter text makes Substring throw, and
            // non-digit characters make Convert throw.
            string yearText = str.Substring(0, 4);
            string monthText = str.Substring(5, 2);
            string dayText = str.Substring(8, 2);
            long year = Convert.ToInt32(yearText);
            long month = Convert.ToInt32(monthText);
            long day = Convert.ToInt32(dayText);
            return (year * 10000 + month * 100 + day) * 10000;
        }

        public static string Long2String(long l)
        {
            string ret = "";
            long yyyy = l / 100000000;
            ret += yyyy.ToString() + "-";
            long MM = (l / 1000000) - (yyyy * 100);
            // Month and day are zero-padded to two digits, giving the same yyyy-MM-dd layout that
            // String2Long reads.
            if (MM < 10) ret += "0";
            ret += MM.ToString() + "-";

            long dd = (l / 10000) - (yyyy * 10000) - (MM * 100);
            if (dd < 10) ret += "0";
            ret += dd.ToString();
            return ret;
        }

        public static DateTime String2DateTime(string str)
        {
            // Uses the same fixed positions as String2Long but builds a DateTime directly.
            string yearText = str.Substring(0, 4);
            string monthText = str.Substring(5, 2);
            string dayText = str.Substring(8, 2);
            long year = Convert.ToInt32(yearText);
            long month = Convert.ToInt32(monthText);
            long day = Convert.ToInt32(dayText);
            return new DateTime((int)year, (int)month, (int)day);

        }
        public static string DateTime2String(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd");
        }


        /// <summary>
        /// find is set to true only on a hit and is never reset, so the caller must pass false. On
        /// a miss the return value is the last probed index: key 25 in {10, 20, 30} probes index 1,
        /// then index 2, and returns 2. An empty array returns 0 and leaves find unchanged.
        /// </summary>
        public static int BinarySearch(long[] array, long key, ref bool find)
        {
            int lowIndex = 0, highIndex = array.Length - 1;
            int midIndex=0;
            while (lowIndex <= highIndex)
            {
                midIndex = (lowIndex + highIndex) / 2;
                if (key == array[midIndex])
                {
                    find = true;
                    return midIndex;
                }
                else if (key < array[midIndex])
                    highIndex = midIndex - 1;
                else
                    lowIndex = midIndex + 1;
            }
            return midIndex;
        }
    }
}
