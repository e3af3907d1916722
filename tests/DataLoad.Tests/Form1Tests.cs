/*
 * Exercises the download form end to end through H. Each test opens Form1 against loopback
 * remoting endpoints written by H, picks a region in the server tree, ticks checkboxes and clicks
 * buttons. It then checks the files left under Data, the form's private fields and the message-box
 * texts H collected. 北京 is configured with a port that has nothing listening, while 上海 and 广东 both
 * reach the registered DataDownloadService. Two tests read the downloaded files back through
 * DataProvider, tying the download format to the reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BRITEZA.IndexCenterCore.Common;
using Xunit;
using ZenvaDex;

namespace DataLoad.Tests
{
    public class Form1Tests
    {
        /// <summary>
        /// Loaded once in H's static constructor, so every test compares against the same list in
        /// the same order.
        /// </summary>
        static List<StockInfo> Stocks { get { return H.Stocks; } }
        /// <summary>
        /// The one message-box text expected when a download ends with failures; tests compare the
        /// whole list of texts, so any extra box also fails them.
        /// </summary>
        const string Failed = "下载完毕，部分数据下载失败。";

        [Fact]
        public void Start_SelectsServerLoadsStockListAndCreatesDataFolder()
        {
            using (Form1 f = H.Open())
            {
                TreeView tv = H.Get<TreeView>(f, "tvServerList");
                // The first server under the first region is expected to be preselected once the
                // form is shown, which is why the other tests start on 北京.
                Assert.Same(tv.Nodes[0].Nodes[0].Nodes[0], tv.SelectedNode);
                Assert.Equal(Stocks, H.Get<List<StockInfo>>(f, "StockList"));
                // Open deletes Data beforehand, so this passes only if the form creates the folder
                // itself.
                Assert.True(Directory.Exists(H.Dir + "Data"));
            }
        }

        [Fact]
        public void DayData_FromChosenRegion_AppendsOnlyNewerBars_ByKind()
        {
            using (Form1 f = H.Open())
            {
                // 北京 points at no server: the download ends with nothing stored and says it failed
                Assert.Equal(new[] { Failed }, H.Download(f));
                // The failed run must leave no day file for any stock.
                Assert.False(Stocks.Any(s => File.Exists(H.DayFile(s))));

                H.Select(f, "上海");
                Label hint = H.Get<Label>(f, "lblDownloadInfo");
                List<string> hints = new List<string>();
                // Every intermediate label text is recorded, because the final text overwrites the
                // per-stock progress hints.
                hint.TextChanged += delegate { hints.Add(hint.Text); };
                H.Download(f);
                foreach (StockInfo s in Stocks)
                    Assert.Equal(5 * 32, new FileInfo(H.DayFile(s)).Length);
                Assert.Contains("[600000] 日K线数据", hints);
                Assert.Equal("下载完毕。", hint.Text);
                Assert.Equal(Stocks.Count, H.Get<ProgressBar>(f, "progressBar1").Maximum);
                // The date of the last bar, 20241206, in the yyyyMMdd*10000 form that the
                // end-to-end test also checks.
                Assert.Equal("202412060000", File.ReadAllText(H.Dir + "StockData/LastUpdate.txt"));

                // the second download asks for the bars after the last one on disk
                string file = H.DayFile(Stocks[0]);
                byte[] full = File.ReadAllBytes(file);
                // Cutting the file back to two records and downloading again must restore the
                // exact original bytes, so only the three missing bars are appended.
                File.WriteAllBytes(file, full.Take(2 * 32).ToArray());
                H.Download(f);
                Assert.Equal(full, File.ReadAllBytes(file));
                // An untouched file stays at five records, so bars already on disk are not written
                // twice.
                Assert.Equal(5 * 32, new FileInfo(H.DayFile(Stocks[1])).Length);

                // a download that fails keeps the last-update date from being saved
                File.Delete(H.Dir + "StockData/LastUpdate.txt");
                H.Select(f, "北京");
                Assert.Equal(new[] { Failed }, H.Download(f));
                Assert.False(File.Exists(H.Dir + "StockData/LastUpdate.txt"));
                // Back to the working server for the per-kind loop below.
                H.Select(f, "上海");

                // 沪深股票, 沪深债券, 仅沪深基金
                foreach (string[] kind in new[] { new[] { "chkStock", "600000 600036 000001 000002" }, new[] { "chkBond", "010107" }, new[] { "chkFund", "510050" } })
                {
                    // Each kind starts from an empty folder, so files left by the previous kind
                    // are not counted.
                    Directory.Delete(H.Dir + "Data", true);
                    // Check clears every other box, so exactly one kind plus daily data is
                    // selected.
                    H.Check(f, kind[0], "chk1DayData");
                    H.Download(f);
                    // Codes that got a file, in Stocks order, must match the kind; for example
                    // chkBond yields only 010107.
                    Assert.Equal(kind[1], string.Join(" ", Stocks.Where(s => File.Exists(H.DayFile(s))).Select(s => s.StockCode)));
                }
            }
        }

        [Fact]
        public void FinanceData_IsReadBackByDataProvider()
        {
            using (Form1 f = H.Open())
            {
                // 北京 points at no server: the failure is reported, not thrown on the worker
                H.Check(f, "chkAllStock", "chkFinanceData");
                Assert.Equal(new[] { Failed }, H.Download(f));
                // The button is enabled again after the failure, so the form accepts another run.
                Assert.True(H.Get<Button>(f, "btnDownLoad").Enabled);
                H.Select(f, "广东");
                // 广东 shares 上海's port, so this run reaches the same service.
                H.Download(f);
            }
            DataProvider dp = (DataProvider)DataProvider.GetInstance(null);
            StockInfo stock = Stocks.First(s => s.StockCode == "000002");
            // The server's finance lines for 000002 are flattened into one list; item 59 is the
            // 60th number across all lines and must match the provider's field 59.
            string[] values = H.ServerLines(stock, ".fin.txt").SelectMany(l => l).ToArray();
            Assert.Equal(float.Parse(values[59]), dp.GetLatestQuoteFinanceData(stock, 59).value);
            // An index stock has no finance data, and the provider must answer null.
            Assert.Null(dp.GetLatestQuoteFinanceData(Stocks.First(s => s.InstrumentType == InstrumentType.INDEX), 0));
        }

        [Fact]
        public void Cancel_StopsDownload_ClearAsksDeletesAndCancels()
        {
            using (Form1 f = H.Open())
            {
                H.Select(f, "上海");
                // the worker waits on this thread for its first hint, so it is still running when 取消 comes
                H.Click(f, "btnDownLoad");
                // Click without a predicate returns right after the button handler, so 取消 arrives
                // while the worker is still running.
                H.Click(f, "btnStop");
                Assert.Equal("用户取消下载。", H.Get<Label>(f, "lblDownloadInfo").Text);
                // The worker thread must end within ten seconds of the cancel.
                Assert.True(H.Get<Thread>(f, "downloadThread").Join(10000));
                Assert.True(H.Get<Button>(f, "btnDownLoad").Enabled);
                // No file exists anywhere under Data after the cancel.
                Assert.Empty(Directory.GetFiles(H.Dir + "Data", "*", SearchOption.AllDirectories));

                H.Download(f);
                // Answering No ends after the confirmation, and the day file stays. No predicate
                // is needed because the handler's modal boxes run the message loop that fires H's
                // timer.
                Assert.Equal(new[] { "确定要清除本地数据吗？" }, H.Click(f, "btnClearLocalData", null, DialogResult.No));
                Assert.True(File.Exists(H.DayFile(Stocks[0])));
                // Yes is Click's default answer; the clear runs and ends with its completion box.
                Assert.Equal(new[] { "确定要清除本地数据吗？", "清除完成。" }, H.Click(f, "btnClearLocalData"));
                Assert.Empty(Directory.GetFileSystemEntries(H.Dir + "Data"));

                // 取消 while clearing: the click is posted when the clear starts and runs in its loop,
                // before any stock is reached, so every file stays
                H.Download(f);
                Label hint = H.Get<Label>(f, "lblDownloadInfo");
                // BeginInvoke queues the stop click rather than running it inside the label's
                // TextChanged handler.
                hint.TextChanged += delegate { if (hint.Text == "正在清除本地数据...") f.BeginInvoke((MethodInvoker)H.Get<Button>(f, "btnStop").PerformClick); };
                // Only the prompt is seen: the cancelled clear shows no completion box.
                Assert.Equal(new[] { "确定要清除本地数据吗？" }, H.Click(f, "btnClearLocalData"));
                Assert.Equal("用户取消清除数据。", hint.Text);
                Assert.All(Stocks, s => Assert.True(File.Exists(H.DayFile(s))));
            }
        }

        [Fact]
        public void Messages_AndClose()
        {
            // Not in a using block, because btnClose is expected to dispose the form.
            Form1 f = H.Open();
            H.Check(f, "chk1DayData");
            // Daily data checked without any kind.
            Assert.Equal(new[] { "请选择品种。" }, H.Click(f, "btnDownLoad"));
            H.Check(f, "chkStock");
            // A kind checked without any data type.
            Assert.Equal(new[] { "请选择数据。" }, H.Click(f, "btnDownLoad"));
            H.Check(f, "chkStock", "chk1DayData");
            // An empty StockList field triggers the third message even though the boxes are valid.
            H.Set(f, "StockList", new List<StockInfo>());
            Assert.Equal(new[] { "未获取到股票代码。" }, H.Click(f, "btnDownLoad"));
            H.Click(f, "btnClose");
            Assert.True(f.IsDisposed);
        }

        [Fact]
        public void EndToEnd_DataProviderReadsTheBarsTheServerHeld()
        {
            using (Form1 f = H.Open())
            {
                H.Select(f, "上海");
                H.Download(f);
            }
            DataProvider dp = (DataProvider)DataProvider.GetInstance(null);
            foreach (StockInfo s in Stocks)
            {
                List<string[]> bars = H.ServerLines(s, ".day.txt");
                HistoryKData k = dp.GetDataByStockCode(s);
                // Server dates are yyyyMMdd and the provider returns them times 10000, e.g.
                // 20241206 becomes 202412060000.
                Assert.Equal(bars.Select(b => long.Parse(b[0]) * 10000), k.dates);
                // Column 1 of a server line is the open and column 4 the close.
                Assert.Equal(bars.Select(b => float.Parse(b[1])), k.opens);
                Assert.Equal(bars.Select(b => float.Parse(b[4])), k.closes);
            }
        }
    }
}
