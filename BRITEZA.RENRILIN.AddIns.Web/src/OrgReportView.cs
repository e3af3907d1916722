using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BRITEZA.RENRILIN.MVC.EventBroker;
using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.AddIn;
using System.Net;
using System.IO;
using BRITEZA.RENRILIN.Client.Common;
using System.Threading;
using System.Diagnostics;
using BRITEZA.RENRILIN.IoC;
using BRITEZA.RENRILIN.Remoting;

namespace BRITEZA.RENRILIN.AddIns
{
    [AddInPart("机构内参", "资讯", "JRJC", "1.0", "机构内参")]
    public partial class OrgReportView : UserControl
    {
        public OrgReportView()
        {
            InitializeComponent();
            // Keys pressed in the page are forwarded to the host only while the browser has focus.
            this.webBrowser.PreviewKeyDown += delegate(object sender, PreviewKeyDownEventArgs e)
            {
                if (webBrowser.Focused)
                {
                    HtmlElement inputing = webBrowser.Document == null ? null : webBrowser.Document.GetElementById("hid_inputing");
                    // While the page holds "inputing" in hid_inputing, the user is typing in the
                    // page, so the key stays with the page.
                    if (inputing != null && inputing.GetAttribute("value") == "inputing") { return; }

                    this.addInContainer.AnswerKey(e.KeyValue);
                }
            };
        }


        private IAddInContainer addInContainer;
        [Dependency]
        public IAddInContainer AddInContainer
        {
            set { this.addInContainer = value; }
        }

        private IRemoting remoting;

        [Dependency]
        public IRemoting Remoting
        {
            set { this.remoting = value; }
        }

        [EventSubscription("topic://BRITEZA.RENRILIN.Interface/StockQuote/Authenicated")]
        public void OnAuthenicated(object sender, EventArgs e)
        {
            this.Init();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Init();
        }

        private void Init()
        {
            string targetUrl = "http://investinfosys.example/broker/denglu.html";
            // Init runs on load and on every authentication, so this handler can be subscribed
            // more than once. The handler tolerates that.
            this.webBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser_DocumentCompleted);
            this.webBrowser.Navigate(targetUrl);
        }

        void webBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // Only a page containing all five elements dhq0..dhq4 is hooked. ClearCache and
            // Dhq_Click read those elements without null checks.
            if (webBrowser.Document != null && Enumerable.Range(0, 5).All(i => webBrowser.Document.GetElementById("dhq" + i) != null))
            {
                // Removing before adding leaves exactly one Click handler per element, however
                // many times DocumentCompleted fires or is subscribed.
                this.webBrowser.Document.GetElementById("dhq0").Click -= new HtmlElementEventHandler(Dhq_Click);
                this.webBrowser.Document.GetElementById("dhq0").Click += new HtmlElementEventHandler(Dhq_Click);

                this.webBrowser.Document.GetElementById("dhq1").Click -= new HtmlElementEventHandler(Dhq_Click);
                this.webBrowser.Document.GetElementById("dhq1").Click += new HtmlElementEventHandler(Dhq_Click);

                this.webBrowser.Document.GetElementById("dhq2").Click -= new HtmlElementEventHandler(Dhq_Click);
                this.webBrowser.Document.GetElementById("dhq2").Click += new HtmlElementEventHandler(Dhq_Click);

                this.webBrowser.Document.GetElementById("dhq3").Click -= new HtmlElementEventHandler(Dhq_Click);
                this.webBrowser.Document.GetElementById("dhq3").Click += new HtmlElementEventHandler(Dhq_Click);

                this.webBrowser.Document.GetElementById("dhq4").Click -= new HtmlElementEventHandler(Dhq_Click);
                this.webBrowser.Document.GetElementById("dhq4").Click += new HtmlElementEventHandler(Dhq_Click);
            }
        }

        private void Register_Click(object sender, HtmlElementEventArgs e)
        {
        }

        private exeFileDownloadHelper hp;
        private string currentFileName;

        /// <summary>
        /// The cached file name comes from the link text with 机构内参 replaced by 大行情, plus ".exe".
        /// For example, "X机构内参" becomes "X大行情.exe".
        /// </summary>
        private void Dhq_Click(object sender, HtmlElementEventArgs e)
        {
            // Cached files not named by the five current links are removed before opening.
            this.ClearCache();
            HtmlElement el = (HtmlElement)sender;
            currentFileName = webBrowser.Document.GetElementById(el.Id).InnerText.Replace("机构内参", "大行情") + ".exe";
            this.TryOpen(currentFileName);
        }

        private void TryOpen(string fileName)
        {
            // The name comes from page text, so it must be a bare file name. Otherwise the
            // combined path could leave Data\Magazine.
            if (!IsPlainFileName(fileName))
            {
                MessageBox.Show("文件打开失败");
                return;
            }

            // A miss (file absent or size different from the server's) starts a download. The file
            // is then run from hp_DownLoadCompleted, not here.
            if (!this.CheckCache(fileName))
            {
                string url = OrgReportConfig.DHQUrl + fileName;
                // The helper is created once, so its completion handler is subscribed only once.
                if (this.hp == null)
                {
                    this.hp = new exeFileDownloadHelper();
                    this.hp.DownLoadCompleted += new EventHandler<DataEventArgs<string>>(hp_DownLoadCompleted);
                }

                // Only one download runs at a time. A click while busy is refused, not queued.
                if (!this.hp.IsBusy)
                {
                    try
                    {
                        this.hp.Download(url, fileName);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message, ex.InnerException);
                    }
                }
                else
                {
                    MessageBox.Show("系统繁忙，请稍候");
                }
            }
            else
            {
                if (!this.ExeFile(fileName))
                {
                    MessageBox.Show("文件打开失败");
                }
            }
        }

        /// <summary>
        /// e.Data is either a status word or the downloaded file name. Names here always end in
        /// ".exe", so they cannot equal a status word.
        /// </summary>
        void hp_DownLoadCompleted(object sender, DataEventArgs<string> e)
        {
            switch (e.Data)
            {
                case "cancel": return;
                case "error":
                    {
                        MessageBox.Show("连接服务器失败，请稍后重试");
                        return;
                    }
                case "failed":
                    {
                        MessageBox.Show("文件下载失败，请稍后重试");
                        return;
                    }
            }

            // The file is checked against the server again before it is run.
            if (this.CheckCache(e.Data))
            {
                if (!this.ExeFile(e.Data))
                {
                    MessageBox.Show("文件打开失败");
                }
            }
        }

        /// <summary>
        /// Every file in the folder not named by the five current links is deleted. Each file that
        /// cannot be deleted shows its own message.
        /// </summary>
        private void ClearCache()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory + "Data\\Magazine\\";
            // If the folder is missing, nothing has been cached yet.
            if (!Directory.Exists(path))
            {
                return;
            }
            else
            {
                List<string> currentFiles = new List<string>();

                for (int i = 0; i < 5; i++)
                {
                    string dhq = webBrowser.Document.GetElementById("dhq" + i).InnerText.Replace("机构内参", "大行情") + ".exe";
                    currentFiles.Add(path + dhq);
                }
                string[] files = Directory.GetFiles(path);
                foreach (string file in files)
                {
                    // GetFiles returns entries prefixed with the same path string, so an exact
                    // string comparison matches the built names.
                    if (!currentFiles.Contains(file))
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch
                        {
                            MessageBox.Show("大行情A版缓存清理失败");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// This is true only when the local file exists and its length equals the server's
        /// Content-Length. Any request error counts as a miss.
        /// </summary>
        private bool CheckCache(string fileName)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "Data\\Magazine\\" + fileName;
            if (File.Exists(filePath))
            {
                try
                {
                    FileInfo file = new FileInfo(filePath);
                    HttpWebRequest req = (HttpWebRequest)WebRequest.Create(OrgReportConfig.DHQUrl + fileName);
                    HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                    long length = res.ContentLength;
                    res.Close();
                    // If the server sends no Content-Length, ContentLength is -1, so this never
                    // matches and the file is downloaded each time.
                    return file.Length == length;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The rules are: non-empty, no invalid file-name characters, no directory part, and not
        /// made only of dots, which rejects "." and "..".
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return !string.IsNullOrEmpty(fileName)
                && fileName.IndexOfAny(Path.GetInvalidFileNameChars()) < 0
                && Path.GetFileName(fileName) == fileName
                && fileName.Trim('.').Length > 0;
        }

        private bool ExeFile(string fileName)
        {
            // The name is rechecked here because this method is also reached from the download
            // callback.
            if (!IsPlainFileName(fileName))
            {
                return false;
            }

            try
            {
                fileName = AppDomain.CurrentDomain.BaseDirectory + "Data\\Magazine\\" + fileName;

                // There are up to three start attempts, each after a 500 ms pause. An exception
                // ends all attempts and returns false.
                int counter = 3;
                while (counter > 0)
                {
                    System.Threading.Thread.Sleep(500);
                    using (Process p = new Process())
                    {
                        p.StartInfo = new ProcessStartInfo(fileName);
                        // Start returns false when no new process was started. Only that case is
                        // retried.
                        if (p.Start()) return true;
                        counter--;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// A dialog showing the 主力资金流向 page for the logged-in user.
    /// </summary>
    public class SMSFrm : BRITEZA.RENRILIN.Controls.FrmDialogBase
    {
        private System.ComponentModel.IContainer components = null;
        private WebBrowser webBrowser;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser
            // 
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.IsWebBrowserContextMenuEnabled = false;
            this.webBrowser.Location = new System.Drawing.Point(0, 24);
            this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser.Name = "webBrowser";
            this.webBrowser.ScrollBarsEnabled = false;
            this.webBrowser.Size = new System.Drawing.Size(605, 301);
            this.webBrowser.TabIndex = 10;
            // 
            // SMSFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(605, 325);
            this.Controls.Add(this.webBrowser);
            this.Name = "SMSFrm";
            this.FormClosing += new FormClosingEventHandler(this.SMSFrm_FormClosing);
            this.Controls.SetChildIndex(this.webBrowser, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IAddInContainer addInContainer;
        [Dependency]
        public IAddInContainer AddInContainer
        {
            set { this.addInContainer = value; }
        }

        private IRemoting remoting;

        [Dependency]
        public IRemoting Remoting
        {
            set { this.remoting = value; }
        }

        public SMSFrm()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Text = "主力资金流向";
            this.DisplayLogo = false;
            this.webBrowser.ScriptErrorsSuppressed = true;
            this.Init();
        }

        private void Init()
        {
            string url = string.Format("http://203.0.113.25:8080/freeversion/quickwin_login.shtml?userId={0}&&sysId={1}", remoting.Identity.UserID, UserAgentManager.LoadAgentID());
            // The freetest account is sent with a fixed user id instead of its own.
            if (remoting.Identity.UserName == "freetest")
                url = string.Format("http://203.0.113.25:8080/freeversion/quickwinsz_login.shtml?userId={0}&&sysId={1}", "TRIAL_USER_ID", UserAgentManager.LoadAgentID());
            else
                url = string.Format("http://203.0.113.25:8080/freeversion/quickwinsz_login.shtml?userId={0}&&sysId={1}", remoting.Identity.UserID, UserAgentManager.LoadAgentID());
            // The SMSServer app setting, when present, replaces the scheme, host and port, and the
            // path is kept.
            url = url.Replace("http://203.0.113.25:8080", System.Configuration.ConfigurationManager.AppSettings["SMSServer"] ?? "http://203.0.113.25:8080");
            webBrowser.Navigate(url);
        }

        private void SMSFrm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Init();
        }

    }
}
