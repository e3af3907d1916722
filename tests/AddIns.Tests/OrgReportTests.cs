/*
 * Runs OrgReportView and SMSFrm in a real form, with the Host helpers standing in for a browser
 * engine, a user answering message boxes and the program's settings. The first test serves a small
 * marker program from a local HttpListener. It checks that TryOpen starts a cached copy, downloads
 * a missing one, and reports bad names and an unreachable server in message boxes, counting runs
 * through the marker file. The other tests check that a page with no report links passes keys to
 * the add-in container, and that SMSFrm builds its address from settings and the signed-in user.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIns;
using BRITEZA.RENRILIN.Remoting;
using Xunit;

namespace AddIns.Tests
{
    public class OrgReportTests
    {
        /// <summary>
        /// Binding port 0 lets the system pick a free port, which is released before returning;
        /// nothing listens there afterwards, and the server-down step relies on that.
        /// </summary>
        static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void InitNavigatesLoginAndTryOpenDownloadsOrStartsTheFile()
        {
            string magazine = AppDomain.CurrentDomain.BaseDirectory + "Data/Magazine/";
            // The cache folder is removed so each run starts with no downloaded file.
            if (Directory.Exists(magazine)) Directory.Delete(magazine, true);
            string marker = AppDomain.CurrentDomain.BaseDirectory + "dhq.ran";
            byte[] program = Host.MarkerProgram(marker);

            int port = FreePort();
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            // Serves the marker program only at /dhq/dhq_a.exe and answers 404 otherwise; the
            // catch absorbs the exception GetContext throws once the listener is stopped, and the
            // thread is background so it cannot keep the process alive.
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext c = server.GetContext();
                        if (c.Request.Url.AbsolutePath == "/dhq/dhq_a.exe")
                        {
                            c.Response.ContentLength64 = program.Length;
                            c.Response.OutputStream.Write(program, 0, program.Length);
                        }
                        else
                            c.Response.StatusCode = 404;
                        c.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();

            Host.SetAppSetting("DHQUrl", "http://127.0.0.1:" + port + "/dhq/");
            try
            {
                using (MessageBoxes boxes = new MessageBoxes())
                using (Form form = new Form())
                {
                    OrgReportView view = new OrgReportView();
                    view.Remoting = new RemotingSession();
                    // The spy goes in before Show, so the navigation made when the view loads is
                    // recorded.
                    var urls = Host.Navigations(view, "webBrowser");
                    form.Controls.Add(view);
                    form.Show();
                    Assert.Equal(new[] { "http://investinfosys.example/broker/denglu.html" }, urls);

                    // a cached file of the server's length is started without a download
                    Directory.CreateDirectory(magazine);
                    // A cached file the same length as the server's copy is started without a new
                    // download, and the private field hp stays null.
                    File.WriteAllBytes(magazine + "dhq_a.exe", program);
                    Host.Call(view, "TryOpen", "dhq_a.exe");
                    // The program starts outside this test, so Pump processes messages for up to
                    // 15 seconds until the marker records the run.
                    Host.Pump(() => Host.Runs(marker) == 1);
                    Assert.Equal(1, Host.Runs(marker));
                    Assert.Null(view.GetType().GetField("hp", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view));

                    // no file yet: it is downloaded from the server, then started
                    File.Delete(magazine + "dhq_a.exe");
                    Host.Call(view, "TryOpen", "dhq_a.exe");
                    Host.Pump(() => Host.Runs(marker) == 2);
                    Assert.Equal(2, Host.Runs(marker));
                    Assert.Equal(program, File.ReadAllBytes(magazine + "dhq_a.exe"));

                    // Together with the server-down call below, these give the three message texts
                    // asserted afterwards; Pump waits for the first two.
                    Host.Call(view, "TryOpen", "../dhq_a.exe");
                    Host.Call(view, "TryOpen", "missing.exe");
                    Host.Pump(() => boxes.Texts.Count == 2);
                    // A port just freed has no listener, so the server cannot be reached.
                    Host.SetAppSetting("DHQUrl", "http://127.0.0.1:" + FreePort() + "/dhq/");
                    // server down: the cache can't be confirmed, and the failed download leaves it as it was
                    Host.Call(view, "TryOpen", "dhq_a.exe");
                    Host.Pump(() => boxes.Texts.Count == 3);
                    Assert.Equal(new[] { "文件打开失败", "文件下载失败，请稍后重试", "连接服务器失败，请稍后重试" }, boxes.Texts);
                    Assert.Equal(2, Host.Runs(marker));
                    Assert.Equal(program, File.ReadAllBytes(magazine + "dhq_a.exe"));
                    // No other file, such as a partial download, is left in the cache.
                    Assert.Equal(new[] { magazine + "dhq_a.exe" }, Directory.GetFiles(magazine));
                }
            }
            finally
            {
                // Stopping the listener also ends the serving thread's loop.
                server.Stop();
            }
        }

        /// <summary>
        /// Stands in for the host's container and records each key value the view passes on.
        /// </summary>
        class KeyRecorder : BRITEZA.RENRILIN.AddIn.IAddInContainer
        {
            public readonly System.Collections.Generic.List<int> Answered = new System.Collections.Generic.List<int>();
            public void AnswerKey(int keyValue) { Answered.Add(keyValue); }
        }

        [Fact]
        public void APageWithoutTheReportLinksOrTheInputFlagIsLeftAloneAndKeysGoToTheContainer()
        {
            using (Form form = new Form())
            {
                OrgReportView view = new OrgReportView();
                KeyRecorder container = new KeyRecorder();
                view.AddInContainer = container;
                Host.Navigations(view, "webBrowser");
                form.Controls.Add(view);
                form.Show();
                WebBrowser browser = (WebBrowser)view.GetType().GetField("webBrowser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
                // Marking the browser ready makes Document return the spy's document, which has no
                // elements, so the completed handler finds neither the report links nor the input
                // flag.
                typeof(WebBrowserBase).GetField("documentReady", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(browser, true);
                Assert.NotNull(browser.Document);
                Host.Call(view, "webBrowser_DocumentCompleted", browser, null);
                // With has_focus set, the browser handles the preview key as if focused, and the
                // view passes F5 on to the container as its int value.
                typeof(Control).GetField("has_focus", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(browser, true);
                Host.Call(browser, "OnPreviewKeyDown", new PreviewKeyDownEventArgs(Keys.F5));
                Assert.Equal(new[] { (int)Keys.F5 }, container.Answered);
            }
        }

        [Fact]
        public void SMSFrmNavigatesThePageOfTheSignedInUserOrOfTheTrialUser()
        {
            // Nothing needs to listen on port 1, because only the address recorded by the spy is
            // checked.
            Host.SetAppSetting("SMSServer", "http://127.0.0.1:1");
            Host.SetAppSetting("AgentID", "A9");
            try
            {
                // SignedIn is internal to the stub but visible to this assembly, so the test picks
                // the user the session reports.
                RemotingSession.SignedIn = new RemotingIdentity("u1", "张三");
                using (SMSFrm frm = new SMSFrm())
                {
                    frm.Remoting = new RemotingSession();
                    var urls = Host.Navigations(frm, "webBrowser");
                    frm.Show();
                    Assert.Equal("主力资金流向", frm.Text);
                    // The userId comes from the session identity, and sysId comes from the AgentID
                    // setting, which the stub's UserAgentManager reads from appSettings.
                    Assert.Equal(new[] { "http://127.0.0.1:1/freeversion/quickwinsz_login.shtml?userId=u1&&sysId=A9" }, urls);
                }
                RemotingSession.SignedIn = new RemotingIdentity("f1", "freetest");
                using (SMSFrm frm = new SMSFrm())
                {
                    frm.Remoting = new RemotingSession();
                    var urls = Host.Navigations(frm, "webBrowser");
                    frm.Show();
                    // For the freetest account the address carries TRIAL_USER_ID instead of its
                    // user id.
                    Assert.Equal(new[] { "http://127.0.0.1:1/freeversion/quickwinsz_login.shtml?userId=TRIAL_USER_ID&&sysId=A9" }, urls);
                }
            }
            finally
            {
                // Puts back the stub's default trial identity, since SignedIn is static and later
                // tests read it.
                RemotingSession.SignedIn = new RemotingIdentity("试用账号", "试用账号");
            }
        }
    }
}
