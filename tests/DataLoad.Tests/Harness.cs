/*
 * Sets up one process-wide test environment and drives Form1 through reflection. The static
 * constructor points the AppDomain at the test output folder, writes servers.config with three
 * regions on loopback ports, and forces ConfigurationManager to reload. It then registers
 * DataDownloadService on a TCP remoting channel, all before any test opens a form. The helpers
 * read and set Form1's private fields, tick checkboxes, pick regions, and click buttons while a
 * timer answers and records message boxes. Because this state is static and shared, the assembly
 * disables test parallelization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using System.Windows.Forms;
using BRITEZA.IndexCenterCore.Common;
using DataDownloadServer;
using DataLoad;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataLoad.Tests
{
    // Drives Form1 through its own controls, with the download server stand-in in this process.
    static class H
    {
        /// <summary>
        /// Output folder of the test assembly with a trailing slash; the paths below are built by
        /// plain concatenation.
        /// </summary>
        public static readonly string Dir = Path.GetDirectoryName(typeof(H).Assembly.Location) + "/";
        public static readonly List<StockInfo> Stocks;

        static H()
        {
            // xunit.console -noappdomain leaves BaseDirectory and the .config at the runner's: point both
            // at the test output, where Form1 and ClientDataProvider then read and write.
            AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = Dir;
            setup.ConfigurationFile = Dir + "servers.config";
            // Binding to port 0 lets the OS pick free ports. The server port is later reused for
            // the remoting channel; the nobody port is only written into the config and then
            // released, so 北京 names a port with nothing listening.
            TcpListener server = new TcpListener(IPAddress.Loopback, 0), nobody = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            nobody.Start();
            int port = ((IPEndPoint)server.LocalEndpoint).Port;
            File.WriteAllText(Dir + "servers.config", "<configuration><appSettings>"
                + "<add key=\"北京\" value=\"tcp://127.0.0.1:" + ((IPEndPoint)nobody.LocalEndpoint).Port + "/DataDownload\" />"
                + "<add key=\"上海\" value=\"tcp://127.0.0.1:" + port + "/DataDownload\" />"
                + "<add key=\"广东\" value=\"tcp://127.0.0.1:" + port + "/DataDownload\" /></appSettings></configuration>");
            // The listener must be stopped before the TcpChannel binds the same port.
            server.Stop();
            nobody.Stop();
            // sockets made Mono read the runner's .config already: drop it so that servers.config is read
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(system, null);
            // Throws before any test runs if the reload did not take effect.
            foreach (string region in new[] { "北京", "上海", "广东" })
                if (!ConfigurationManager.AppSettings[region].StartsWith("tcp://127.0.0.1:"))
                    throw new InvalidOperationException("servers.config was not read");
            ChannelServices.RegisterChannel(new TcpChannel(new Hashtable { { "port", port }, { "bindTo", "127.0.0.1" } }, null, null), false);
            // SingleCall creates a new service object for each call; the URI matches the
            // /DataDownload suffix in servers.config.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(DataDownloadService), "DataDownload", WellKnownObjectMode.SingleCall);
            // Read once here and shared by every test through Stocks.
            Stocks = ClientDataProvider.GetStockInfo();
        }

        public static Form1 Open()
        {
            // Each form starts with no downloaded files; the delete is recursive.
            if (Directory.Exists(Dir + "Data"))
                Directory.Delete(Dir + "Data", true);
            Form1 f = new Form1();
            // Showing the form runs its load handling, which the tests expect to select a server
            // and fill StockList.
            f.Show();
            return f;
        }

        public static T Get<T>(Form1 f, string field)
        {
            // GetField returns null for an unknown name, so a misspelt field surfaces here as a
            // NullReferenceException; a wrong T makes the cast throw.
            return (T)typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        public static void Set(Form1 f, string field, object value)
        {
            typeof(Form1).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(f, value);
        }

        public static void Check(Form1 f, params string[] boxes)
        {
            // Every box in this fixed list is set, so boxes not passed become unchecked, and names
            // outside the list are ignored.
            foreach (string name in new[] { "chkAllStock", "chkStock", "chkBond", "chkFund", "chk1DayData", "chkFinanceData" })
                Get<CheckBox>(f, name).Checked = Array.IndexOf(boxes, name) >= 0;
        }

        public static void Select(Form1 f, string region)
        {
            TreeView tv = Get<TreeView>(f, "tvServerList");
            // Only the root's children are regions. A match selects its first child, and an
            // unknown region leaves the selection as it was.
            foreach (TreeNode n in tv.Nodes[0].Nodes)
                if (n.Text == region)
                    tv.SelectedNode = n.Nodes[0];
        }

        // Clicks a button and pumps messages until `until` holds; the message boxes Form1 shows meanwhile
        // are read, answered with `answer` and closed. Returns their texts.
        public static List<string> Click(Form1 f, string button, Func<List<string>, bool> until = null, DialogResult answer = DialogResult.Yes)
        {
            List<string> seen = new List<string>();
            // A Windows Forms timer ticks on the UI thread, either during DoEvents below or inside
            // a modal message box's own loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 10 };
            timer.Tick += delegate
            {
                // Copied first because closing a box changes Application.OpenForms while it is
                // being enumerated. MessageBoxForm and msgbox_text are Mono's private message-box
                // type and field.
                foreach (Form box in new ArrayList(Application.OpenForms))
                    if (box.GetType().Name == "MessageBoxForm")
                    {
                        seen.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.DialogResult = answer;
                        box.Close();
                    }
            };
            timer.Start();
            // A handler that shows modal boxes returns only after the timer has closed them.
            Get<Button>(f, button).PerformClick();
            DateTime end = DateTime.Now.AddSeconds(30);
            // With no predicate the loop is skipped. Otherwise it pumps until the predicate holds
            // or 30 seconds pass, and returns whatever was seen either way.
            while (until != null && !until(seen) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            // Disposed so that later message boxes are left to the next Click.
            timer.Dispose();
            return seen;
        }

        public static List<string> Download(Form1 f)
        {
            // Waits for the first message box, then for the worker thread for up to 30 seconds, so
            // callers see finished files.
            List<string> seen = Click(f, "btnDownLoad", s => s.Count > 0);
            Get<Thread>(f, "downloadThread").Join(30000);
            return seen;
        }

        public static string DayFile(StockInfo s)
        {
            // Any market other than SH maps to the sz folder.
            string m = s.MarketType == MarketType.SH ? "sh" : "sz";
            return Dir + "Data/" + m + "/" + s.StockCode + "/" + m + s.StockCode + ".dat";
        }

        // The stand-in server's own text lines for a stock (keyed as Form1 sends the code)
        public static List<string[]> ServerLines(StockInfo s, string kind)
        {
            // SH codes are offset by 1000000 and all others by 2000000: 600000 becomes 1600000 and
            // 000002 becomes 2000002.
            string file = Dir + "ServerData/" + ((s.MarketType == MarketType.SH ? 1000000 : 2000000) + int.Parse(s.StockCode)) + kind;
            List<string[]> rows = new List<string[]>();
            // A missing file yields an empty list. Lines starting with # are skipped, and the rest
            // are split on single spaces.
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                    if (!line.StartsWith("#"))
                        rows.Add(line.Split(' '));
            return rows;
        }
    }
}
