/*
 * Downloads per-security daily bars and finance data from a remoting service picked through the
 * server tree, saves the gunzipped payloads under a Data folder beside the executable, and can
 * wipe that folder. On load the security list comes from ClientDataProvider. The Download button
 * checks the selections, binds the service for the chosen area and starts a worker thread. That
 * thread filters the list, fetches finance and daily-bar data for each security and reports back
 * through two updaters that marshal onto the UI thread. Daily bars are appended to a per-security
 * .dat file of 32-byte records, and the date of the last stored record tells the server where to
 * resume. Clearing runs on the UI thread and pumps messages so Stop can end it; CurrentTask tells
 * Stop which of the two jobs to cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.IO.Compression;
using BRITEZA.IndexCenterCore.Common;
using IDataDownload;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;


namespace DataLoad
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Matches UpdateProgressInfoA so that method can queue itself onto the thread that owns
        /// the progress bar.
        /// </summary>
        public delegate void UpdateProgressInfo(int position, int maxcount);
        /// <summary>
        /// Matches UpdateDownloadHintA so that method can queue itself onto the thread that owns
        /// the status label.
        /// </summary>
        public delegate void UpdateDownloadHint(string stockcode, string hint);

        /// <summary>
        /// Byte length of one daily-bar record, both in the downloaded payload and in the local
        /// .dat file; any file whose length is not a multiple of it counts as having no usable
        /// history.
        /// </summary>
        private const int CNT_MKTDATA_SIZE = 32;

        /// <summary>
        /// Service URLs by area; the index order (0, 1, 2) must match the cases in
        /// btnDownLoad_Click.
        /// </summary>
        private List<string> serverList = new List<string>();
        private List<StockInfo> StockList;
        private IToolCenterDataDownload downloadservice;
        private Thread downloadThread;
        /// <summary>
        /// Largest bar date seen during one download run, across the local files and the server
        /// replies; it is reset to 0 after the run completes.
        /// </summary>
        private long latestDataDate = 0L;
        private int iTodayDate = 0;
        /// <summary>
        /// 0 while a download is the current job and 1 while a clear is; btnStop_Click branches on
        /// it.
        /// </summary>
        private int CurrentTask = 0;
        /// <summary>
        /// Polled by the clear loop after each pumped message batch; set by Stop or by a failed
        /// clear to suppress the completion message.
        /// </summary>
        private bool StopClearLocalData = false;
        /// <summary>
        /// Set by either fetch routine when the remote call throws; it blocks SetLastUpdate and
        /// changes the final message to a warning.
        /// </summary>
        private bool downloadFailed = false;

        public Form1()
        {
            // Each area key falls back to a built-in URL when the app config has no entry for it.
            serverList.Add(System.Configuration.ConfigurationManager.AppSettings["北京"] ?? "tcp://203.0.113.10:80/DataDownload");//北京服务器
            serverList.Add(System.Configuration.ConfigurationManager.AppSettings["上海"] ?? "tcp://203.0.113.11:80/DataDownload");//上海服务器
            serverList.Add(System.Configuration.ConfigurationManager.AppSettings["广东"] ?? "tcp://203.0.113.12:80/DataDownload");//广东服务器
            InitializeComponent();

            this.ImeMode = ImeMode.KatakanaHalf;

            // Binds the first area's service up front; btnDownLoad_Click rebinds it before every
            // run.
            downloadservice = (IToolCenterDataDownload)Activator.GetObject(typeof(IToolCenterDataDownload), serverList[0]);

        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Expanding first makes the preselected leaf visible.
            tvServerList.ExpandAll();
            // Packs today's date into a yyyymmdd integer (year*10000 + month*100 + day).
            iTodayDate = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;

            // Selects the first server of the first area, so the Download handler finds a parent
            // node and resolves an area without the user picking one.
            tvServerList.SelectedNode = tvServerList.Nodes[0].Nodes[0].Nodes[0];

            // This list is the input for both downloading and clearing; an empty list blocks
            // downloads.
            StockList = ClientDataProvider.GetStockInfo();

            string localpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");

            if (!Directory.Exists(localpath))
                Directory.CreateDirectory(localpath);
        }
        //解压缩
        static void Decompress(Stream source, Stream destination)
        {//原文件，目标文件
            // Disposing the GZipStream also closes the source stream, while destination stays open
            // for the caller to rewind and read.
            using (GZipStream input = new GZipStream(source, CompressionMode.Decompress))
            {
                Pump(input, destination);
            }
        }

        static void Pump(Stream input, Stream output)
        {
            // Copies in 4 KB chunks until Read returns 0 at end of stream.
            byte[] bytes = new byte[4096];
            int n;
            while ((n = input.Read(bytes, 0, bytes.Length)) != 0)
            {
                output.Write(bytes, 0, n);
            }
        }

        //修改ProgressBar
        public void UpdateProgressInfoA(int position, int maxcount)
        {
            // Called from the worker thread; BeginInvoke queues this same method on the UI thread
            // and EndInvoke waits for it, so the worker pauses until the bar is updated.
            // Exceptions from that wait are swallowed.
            if (progressBar1.InvokeRequired)
            {
                UpdateProgressInfo up = new UpdateProgressInfo(UpdateProgressInfoA);
                IAsyncResult ia = progressBar1.BeginInvoke(up, new object[] { position, maxcount });
                try
                {
                    progressBar1.EndInvoke(ia);
                }
                catch { }
                return;
            }
            else
            {
                progressBar1.Maximum = maxcount;
                progressBar1.Value = position;
                // The final report (position == maxcount) finishes the run; DownLoadData sends (0,
                // 0) when nothing matched so this branch still runs.
                if (position == maxcount)
                {
                    EnableControls();


                    // The last-update date is stored only when daily bars were requested for
                    // stocks (all, or the stock category), some date was seen and no fetch failed.
                    if (chk1DayData.Checked && (chkAllStock.Checked || chkStock.Checked) && latestDataDate > 0 && !downloadFailed)
                    {
                        ClientDataProvider.SetLastUpdate(latestDataDate);
                    }
                    latestDataDate = 0L;
                    lblDownloadInfo.Text = downloadFailed ? "下载完毕，部分数据下载失败。" : "下载完毕。";
                    MessageBox.Show(lblDownloadInfo.Text, "提示信息", MessageBoxButtons.OK, downloadFailed ? MessageBoxIcon.Warning : MessageBoxIcon.Information);

                }
            }
        }

        public void UpdateDownloadHintA(string stockcode, string hint)
        {
            // Same marshal-and-wait pattern as UpdateProgressInfoA.
            if (lblDownloadInfo.InvokeRequired)
            {
                UpdateDownloadHint up = new UpdateDownloadHint(UpdateDownloadHintA);
                IAsyncResult ia = lblDownloadInfo.BeginInvoke(up, new object[] { stockcode, hint });
                try
                {
                    lblDownloadInfo.EndInvoke(ia);
                }
                catch { }
                return;
            }
            else
            {
                // Produces text such as "[600000] 日K线数据".
                lblDownloadInfo.Text = "[" + stockcode + "] " + hint;
            }
        }
        //启用控件 
        public void EnableControls()
        {
            btnDownLoad.Enabled = true;
            btnStop.Enabled = false;
            btnClearLocalData.Enabled = true;

            groupBox1.Enabled = true;
            groupBox2.Enabled = true;

            // Resets the bar after completion or cancel so the next run starts from zero.
            progressBar1.Value = 0;

        }
        //禁用控件
        public void DisableControls()
        {
            // Locks the selection groups so the worker thread reads stable checkbox states during
            // the run.
            btnDownLoad.Enabled = false;
            btnStop.Enabled = true;
            btnClearLocalData.Enabled = false;


            groupBox1.Enabled = false;
            groupBox2.Enabled = false;

        }

        private void btnDownLoad_Click(object sender, EventArgs e)
        {
            iTodayDate = DateTime.Today.Year * 10000 + DateTime.Today.Month * 100 + DateTime.Today.Day;
            string area = "";
            // Only a server leaf has a parent; if an area or the root is selected, its parent text
            // (or an empty area) falls to the default case.
            if (tvServerList.SelectedNode != null && tvServerList.SelectedNode.Parent != null)
                area = tvServerList.SelectedNode.Parent.Text;
            // Each area name is the text of a tree node under the root, and each case maps it to
            // its index in serverList; unknown areas use index 0.
            switch (area)
            {
                case "北京":
                    downloadservice = (IToolCenterDataDownload)Activator.GetObject(typeof(IToolCenterDataDownload), serverList[0]);
                    break;
                case "上海":
                    downloadservice = (IToolCenterDataDownload)Activator.GetObject(typeof(IToolCenterDataDownload), serverList[1]);
                    break;
                case "广东":
                    downloadservice = (IToolCenterDataDownload)Activator.GetObject(typeof(IToolCenterDataDownload), serverList[2]);
                    break;
                default:
                    downloadservice = (IToolCenterDataDownload)Activator.GetObject(typeof(IToolCenterDataDownload), serverList[0]);
                    break;
            }

            // Requires at least one category box and at least one data box before starting.
            if (!chkAllStock.Checked && !chkBond.Checked && !chkFund.Checked && !chkStock.Checked)
            {
                MessageBox.Show("请选择品种。", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (!chk1DayData.Checked && !chk1MinData.Checked && !chk5MinData.Checked && !chkBounsData.Checked && !chkDealData.Checked && !chkFinanceData.Checked)
            {
                MessageBox.Show("请选择数据。", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (StockList.Count > 0)
            {
                DisableControls();
                // Marks download as the current job so Stop aborts the thread instead of setting
                // the clear flag.
                CurrentTask = 0;
                downloadFailed = false;
                downloadThread = new Thread(new ThreadStart(DownLoadData));
                downloadThread.Start();
            }
            else
            {
                MessageBox.Show("未获取到股票代码。");
            }

        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // With no job running Stop is disabled, so this only runs while a download or clear is
            // active.
            switch (CurrentTask)
            {
                case 0://下载数据
                    // Aborting interrupts the worker wherever it is, so the completion code in
                    // UpdateProgressInfoA does not run; the controls are re-enabled here instead.
                    if (downloadThread != null)
                        downloadThread.Abort();
                    EnableControls();//不取消也行
                    lblDownloadInfo.Text = "用户取消下载。";
                    break;
                case 1://清除数据
                    // Only sets the flag; the clear loop sees it after its next DoEvents call and
                    // stops.
                    StopClearLocalData = true;
                    lblDownloadInfo.Text = "用户取消清除数据。";
                    break;
            }
        }

        private void DownLoadData()
        {
            List<StockInfo> SL = new List<StockInfo>();
            // With "all" checked every entry is kept; otherwise an entry is kept if any checked
            // category matches its InstrumentType, and the categories combine as a union.
            foreach (StockInfo s in StockList)
            {
                if (!chkAllStock.Checked)
                {
                    bool selected = false;
                    // The fund box selects entries of type MarketDataType_INDX.
                    if (chkFund.Checked && s.InstrumentType == InstrumentType.MarketDataType_INDX)
                        selected = true;
                    if (chkBond.Checked)//全部债券
                    {
                        if (s.InstrumentType == InstrumentType.MarketDataType_Bond || s.InstrumentType == InstrumentType.MarketDataType_Bond_NXBDCg || s.InstrumentType == InstrumentType.MarketDataType_Bond_NXBDCq || s.InstrumentType == InstrumentType.MarketDataType_Bond_NXBDCs || s.InstrumentType == InstrumentType.MarketDataType_Bond_NXBDCz)
                            selected = true;
                    }
                    if (chkStock.Checked)
                    {
                        if (s.InstrumentType == InstrumentType.MarketDataType_Stock || s.InstrumentType == InstrumentType.MarketDataType_STOCK_North || s.InstrumentType == InstrumentType.MarketDataType_Snapshot || s.InstrumentType == InstrumentType.MarketDataType_Quote)
                            selected = true;
                    }
                    if (!selected)
                        continue;
                }
                SL.Add(s);
            }
            if (SL.Count == 0)
                UpdateProgressInfoA(0, 0);//没有所选品种，直接结束

            // Finance data is fetched before daily bars for each security, then progress advances
            // by one; a failed fetch still advances it.
            for (int i = 0; i < SL.Count; i++)
            {
                //下载财务数据
                if (chkFinanceData.Checked)
                {
                    DownLoadFinanceData(SL[i]);
                }
                //下载1日数据
                if (chk1DayData.Checked)
                {
                    DownLoadMktData(SL[i]);
                }
                UpdateProgressInfoA(i + 1, SL.Count);//修改Progressbar的显示
            }
        }

        //解析MktData结构
        public unsafe MktData StkMktBytesToStruct(byte[] arr, int begin)
        {
            // Only the whole array length is compared with sizeof(MktData); the bytes at begin are
            // then reinterpreted in place as a MktData, with the array pinned by fixed.
            if (arr.Length < sizeof(MktData))
                throw new ArgumentException();

            MktData MktDataStruct;

            fixed (byte* byteStart = arr)
            {
                MktDataStruct = *(MktData*)(byteStart + begin);
            }
            return MktDataStruct;
        }
        private void DownLoadMktData(StockInfo stockinfo)
        {
            byte[] buffermkt = null;
            string fullpath = "";
            List<MktData> mktdatalist = new List<MktData>();
            int stockcode = 0;
            long lastday = 0L;
            UpdateDownloadHintA(stockinfo.StockCode, "日K线数据");

            // Request codes prefix the six-digit code with the market: Shanghai "600000" becomes
            // 1600000 and any other market "000001" becomes 2000001. int.Parse throws on a
            // non-numeric code.
            switch (stockinfo.MarketType)
            {//需要从服务器请求的股票  格式如0299352   0282085 ：市场类型+股票类型+代码
                case MarketType.MarketDataType_Shanghai:
                    {
                        fullpath = "sh";
                        stockcode = 1000000 + int.Parse(stockinfo.StockCode);
                    }
                    break;
                default:
                    {
                        fullpath = "sz";
                        stockcode = 2000000 + int.Parse(stockinfo.StockCode);
                    }
                    break;
            }

            // Local layout is Data\sh|sz\<code>\, and the bar file inside it is named market plus
            // code plus .dat.
            string localpath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                    "Data\\" + fullpath + "\\" + stockinfo.StockCode + "\\");

            if (!Directory.Exists(localpath))
                Directory.CreateDirectory(localpath);


            string savepathname = localpath + fullpath + stockinfo.StockCode + ".dat";
            if (File.Exists(savepathname))
            {
                //读取最接近日期
                FileStream fss = new FileStream(savepathname, FileMode.Open);
                // A file of 96 bytes holds three records, and the last one starts at byte 64; an
                // empty file or one of odd length sets lastday to 0 so the server sends full
                // history and the file is rewritten.
                if (fss.Length == 0 || fss.Length % CNT_MKTDATA_SIZE != 0)//数据包大小不对
                {
                    lastday = 0L;
                    fss.Dispose();
                }
                else
                {
                    BinaryReader brread = new BinaryReader(fss);
                    brread.BaseStream.Position = brread.BaseStream.Length - CNT_MKTDATA_SIZE;
                    byte[] lastRecord = brread.ReadBytes(CNT_MKTDATA_SIZE);
                    fss.Dispose();
                    MktData lastMktData = StkMktBytesToStruct(lastRecord, 0);
                    lastday = lastMktData.date;
                }

            }
            else
                lastday = 0L;


            // The existing local date counts toward the run maximum even if the server returns
            // nothing new.
            if (lastday > latestDataDate)
                latestDataDate = lastday;

            MemoryStream ms = new MemoryStream();
            MemoryStream msuzip = new MemoryStream();
            try
            {
                // lastday is the resume point, 0 meaning no local data. On an exception the
                // failure is recorded and the null buffer below ends this security.
                buffermkt = downloadservice.GetLastestMktData(stockcode, lastday);
            }
            catch (Exception)
            {
                downloadFailed = true;
            }
            if (buffermkt == null)
            {
                return;
            }
            ms.Write(buffermkt, 0, buffermkt.Length);
            ms.Position = 0;
            Decompress(ms, msuzip);
            ms.Dispose();

            msuzip.Position = 0;
            BinaryReader br = new BinaryReader(msuzip);
            // Splits the decompressed payload into 32-byte records only to track the newest date;
            // the list itself is not written out.
            while (br.BaseStream.Position < br.BaseStream.Length)
            {
                byte[] record = br.ReadBytes(CNT_MKTDATA_SIZE);

                MktData mkttmp = StkMktBytesToStruct(record, 0);
                mktdatalist.Add(mkttmp);


                if (mkttmp.date > latestDataDate)
                    latestDataDate = mkttmp.date;



            }


            // Create truncates when there is no usable history; otherwise the payload is appended
            // after the existing records.
            using (FileStream fs = new FileStream(savepathname, lastday == 0L ? FileMode.Create : FileMode.OpenOrCreate))//创建并打开文件，没有可用的旧数据时重写
            {
                // The raw decompressed bytes are written as they are, so the file stays a flat
                // sequence of 32-byte records.
                byte[] bb = new byte[msuzip.Length];
                msuzip.Position = 0;
                msuzip.Read(bb, 0, (int)msuzip.Length);

                fs.Position = fs.Length;//文件流的指针移到末尾

                fs.Write(bb, 0, (int)msuzip.Length);
                fs.Flush();
            }
        }

        private void DownLoadFinanceData(StockInfo stockinfo)
        {
            byte[] buffer = null;
            string fullpath = "";
            int stockcode = 0;
            UpdateDownloadHintA(stockinfo.StockCode, "财务数据");

            // Uses the same market-prefixed code and folder layout as DownLoadMktData.
            switch (stockinfo.MarketType)
            {//需要从服务器请求的股票  格式如0299352   0282085 ：市场类型+股票类型+代码
                case MarketType.MarketDataType_Shanghai:
                    {
                        fullpath = "sh";
                        stockcode = 1000000 + int.Parse(stockinfo.StockCode);
                    }
                    break;
                default:
                    {
                        fullpath = "sz";
                        stockcode = 2000000 + int.Parse(stockinfo.StockCode);
                    }
                    break;
            }

            string localpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
                                    "Data\\" + fullpath + "\\" + stockinfo.StockCode + "\\");

            if (!Directory.Exists(localpath))
                Directory.CreateDirectory(localpath);

            MemoryStream ms = new MemoryStream();
            MemoryStream msuzip = new MemoryStream();
            try
            {
                // Finance data has no resume point; the whole record is fetched and replaces any
                // earlier file.
                buffer = downloadservice.GetLastestFinanceData(stockcode);
            }
            catch (Exception)
            {
                downloadFailed = true;
            }
            if (buffer == null)
                return;
            ms.Write(buffer, 0, buffer.Length);
            ms.Position = 0;
            Decompress(ms, msuzip);
            ms.Dispose();
            BinaryReader br = new BinaryReader(msuzip);
            br.BaseStream.Position = 0;
            // Reads 60 single-precision values (240 bytes) and discards them; BinaryReader throws
            // if the payload is shorter.
            for (int i = 0; i < 60; i++)
            {
                br.ReadSingle();
            }
            using (FileStream fs = new FileStream((localpath + "Finance.dat"), FileMode.Create))
            {
                // ToArray returns the whole decompressed buffer whatever the reader position, so
                // the full payload is saved.
                Byte[] b = msuzip.ToArray();
                msuzip.Position = 0;
                fs.Write(b, 0, (int)msuzip.Length);
                fs.Flush();
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Stops a running download so the worker does not outlive the window.
            if (downloadThread != null)
                downloadThread.Abort();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnClearLocalData_Click(object sender, EventArgs e)
        {
            // Runs on the UI thread after the user confirms; without a Data folder there is
            // nothing to clear.
            if (MessageBox.Show("确定要清除本地数据吗？", "询问", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;
            try
            {
                if (!Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")))
                    return;

                string markettype = "";
                string localpath;
                // The bar counts one step per security, whether or not its folder exists.
                progressBar1.Maximum = StockList.Count;
                lblDownloadInfo.Text = "正在清除本地数据...";
                CurrentTask = 1;
                StopClearLocalData = false;
                btnStop.Enabled = true;
                btnClearLocalData.Enabled = false;
                btnDownLoad.Enabled = false;

                foreach (var item in StockList)
                {
                    // Processes pending messages so the Stop click can be handled and set
                    // StopClearLocalData while this loop runs.
                    Application.DoEvents();
                    if (StopClearLocalData)
                        break;
                    progressBar1.Value = progressBar1.Value + 1;

                    switch (item.MarketType)
                    {//需要从服务器请求的股票  格式如0299352   0282085 ：市场类型+股票类型+代码
                        case MarketType.MarketDataType_Shanghai:
                            {
                                markettype = "sh";
                            }
                            break;
                        default:
                            {
                                markettype = "sz";
                            }
                            break;
                    }

                    localpath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data\\" + markettype + "\\" + item.StockCode + "\\");

                    if (!Directory.Exists(localpath))
                        continue;

                    string filename = localpath + markettype + item.StockCode + ".dat";
                    string financefilename = localpath + "Finance.dat";
                    // Per-security delete errors are ignored; the recursive delete below removes
                    // whatever remains.
                    try
                    {
                        File.Delete(filename);
                        File.Delete(financefilename);
                        Directory.Delete(localpath);
                    }
                    catch
                    {
                    }
                }

                // Only a clear that ran to the end removes the whole Data tree and recreates it
                // empty.
                if (!StopClearLocalData)
                {
                    Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"), true);
                    Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data"));
                }
            }
            catch (Exception ex)
            {
                // A failure sets the stop flag so the finally block shows no success message.
                StopClearLocalData = true;//清除失败，不提示完成
                lblDownloadInfo.Text = "清除本地数据失败：" + ex.Message;
                MessageBox.Show(lblDownloadInfo.Text, "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                btnStop.Enabled = false;
                btnClearLocalData.Enabled = true;
                btnDownLoad.Enabled = true;
                progressBar1.Value = 0;
                if (!StopClearLocalData)
                {
                    lblDownloadInfo.Text = "清除本地数据完成。";
                    MessageBox.Show("清除完成。", "提示信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }

        }

        private void chkAllStock_CheckedChanged(object sender, EventArgs e)
        {
            // "All" overrides the categories: checking it unchecks and locks them, and unchecking
            // it only unlocks them.
            if (chkAllStock.Checked)
            {
                chkFund.Enabled = false;
                chkStock.Enabled = false;
                chkBond.Enabled = false;
                chkFund.Checked = false;
                chkStock.Checked = false;
                chkBond.Checked = false;
            }
            else
            {
                chkFund.Enabled = true;
                chkStock.Enabled = true;
                chkBond.Enabled = true;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ClientDataProvider.NeedUpdateData();
        }

        private void button1_Click_1(object sender, EventArgs e)
        {
            if (ClientDataProvider.NeedUpdateData())
            {
                MessageBox.Show("aa");
            }
        }


    }
}
