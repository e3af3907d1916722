// Stand-in for the data-download server: answers from plain-text files in the ServerData folder
// beside this assembly, one pair per stock keyed as DataLoad sends the code
// (1000000 + code for Shanghai, 2000000 + code otherwise):
//   <key>.day.txt  one bar a line: yyyyMMdd open high low close vol amount
//   <key>.fin.txt  finance values separated by blanks
// Lines starting with '#' are comments.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using IDataDownload;

namespace DataDownloadServer
{
    public class DataDownloadService : MarshalByRefObject, IToolCenterDataDownload
    {
        private static readonly string DataPath = Path.Combine(Path.GetDirectoryName(typeof(DataDownloadService).Assembly.Location), "ServerData");

        //lastday 之后的日线，每条 32 字节：long date, int open, high, low, close, float vol, float value
        public byte[] GetLastestMktData(int stockcode, long lastday)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            foreach (string[] f in ReadLines(stockcode + ".day.txt"))
            {
                long date = long.Parse(f[0]) * 10000;
                if (date <= lastday)
                    continue;
                bw.Write(date);
                for (int i = 1; i <= 4; i++)
                    bw.Write((int)Math.Round(decimal.Parse(f[i]) * 100));
                bw.Write(float.Parse(f[5]));
                bw.Write(float.Parse(f[6]));
            }
            return ms.Length == 0 ? null : Compress(ms.ToArray());
        }

        //BinaryFormatter 序列化的 float[]
        public byte[] GetLastestFinanceData(int stockcode)
        {
            List<float> values = new List<float>();
            foreach (string[] f in ReadLines(stockcode + ".fin.txt"))
                foreach (string v in f)
                    values.Add(float.Parse(v));
            if (values.Count == 0)
                return null;
            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, values.ToArray());
            return Compress(ms.ToArray());
        }

        private static IEnumerable<string[]> ReadLines(string name)
        {
            string file = Path.Combine(DataPath, name);
            if (!File.Exists(file))
                yield break;
            foreach (string line in File.ReadAllLines(file))
                if (line.Trim().Length > 0 && !line.StartsWith("#"))
                    yield return line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private static byte[] Compress(byte[] data)
        {
            MemoryStream ms = new MemoryStream();
            using (GZipStream gz = new GZipStream(ms, CompressionMode.Compress))
                gz.Write(data, 0, data.Length);
            return ms.ToArray();
        }
    }
}
