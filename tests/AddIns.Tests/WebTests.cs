/*
 * Tests the web add-in views inside real, shown forms: the page addresses WebStockView requests
 * for each stock, how it handles new-window requests under different signed-in accounts, where and
 * how EWebBrowserView opens, the hover and checked looks of JBtn and JButton, and the
 * QuoteCategoryConst lookup table. Host.Navigations records every address a named browser field is
 * sent to, so each test compares a whole ordered list. New-window requests are driven by invoking
 * the browser's private NewWindow delegate through reflection. Small marker programs written to
 * disk show whether a request actually started a process.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIn;
using BRITEZA.RENRILIN.AddIns;
using BRITEZA.RENRILIN.Client.Common;
using BRITEZA.RENRILIN.Controls;
using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.Remoting;
using Xunit;

namespace AddIns.Tests
{
    public class WebTests
    {
        [Fact]
        public void WebStockViewNavigatesToTheStockPageAndOpensNewWindows()
        {
            // The four codes are registered in StockDA with four different instrument types before
            // the view is created.
            StockCode future = new StockCode(ExchangeType.SH_STOCK, "IF1006"), equity = new StockCode(ExchangeType.SZ_STOCK, "000001");
            StockCode warrant = new StockCode(ExchangeType.SH_STOCK, "580001"), bond = new StockCode(ExchangeType.SH_STOCK, "010107");
            StockDA.Add(future, new StockData(new StockInfo { InstrumentType = InstrumentType.IF }));
            StockDA.Add(equity, new StockData(new StockInfo { InstrumentType = InstrumentType.SE }));
            StockDA.Add(warrant, new StockData(new StockInfo { InstrumentType = InstrumentType.AWarrant }));
            StockDA.Add(bond, new StockData(new StockInfo { InstrumentType = InstrumentType.GBond }));
            using (Form form = new Form())
            {
                WebStockView view = new WebStockView();
                view.AddInContainer = new AddInContainer();
                view.Remoting = new RemotingSession();
                // Collects, in order, every address the view's private webBrowser field navigates
                // to.
                var urls = Host.Navigations(view, "webBrowser");
                int changed = 0;
                // Counts StockChanged and requires the event's data to be the very instance that
                // the StockCode property holds at that moment.
                view.StockChanged += (s, e) => { changed++; Assert.Same(view.StockCode, e.Data); };
                form.Controls.Add(view);
                form.Show();

                view.SetStock(this, new DataEventArgs<StockCode>(future));
                // A second request for an equal code, made with a new object, repeats the code
                // that was just set.
                view.SetStock(this, new DataEventArgs<StockCode>(new StockCode(ExchangeType.SH_STOCK, "IF1006")));
                view.StockCode = equity;
                view.StockCode = new StockCode(ExchangeType.SZ_STOCK, "000001");
                view.StockCode = warrant;
                view.StockCode = bond;
                string page = "http://djcservice.example/SecuritiesInformation/stock.aspx?forumid={0}&start=1";
                // Six settings give five addresses: the first carries a fixed forum id rather than
                // a stock code, and the two repeated codes add none.
                Assert.Equal(new[] { "dpzw", "IF1006", "000001", "580001", "010107" }.Select(c => string.Format(page, c)), urls);
                // Only three of the six settings raise StockChanged.
                Assert.Equal(3, changed);

                // a new window: only a web address is opened, by the trial account itself (Mono has no browser to
                // hand it to, so that is not run here), by another account through the SSO address; a local file is not started
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Each program writes its own .ran marker when it runs, so Host.Runs tells whether
                // it started and how often.
                System.IO.File.WriteAllBytes(dir + "page.exe", Host.MarkerProgram(dir + "page.ran"));
                System.IO.File.WriteAllBytes(dir + "sso_u1.exe", Host.MarkerProgram(dir + "sso.ran"));
                // The SSO setting is a path pattern whose {1} is filled with the account id; for
                // u1 this names sso_u1.exe.
                Host.SetAppSetting("SSO", dir + "sso_{1}.exe");
                JWebBrowser browser = (JWebBrowser)typeof(WebStockView).GetField("webBrowser", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(view);
                // NewWindow is a private delegate field, so it is fetched by reflection and called
                // directly, as the browser would raise it.
                var newWindow = (EventHandler<DataEventArgs<string>>)typeof(JWebBrowser).GetField("NewWindow", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(browser);
                // Under the trial account a local file is not started.
                newWindow(browser, new DataEventArgs<string>(dir + "page.exe"));
                try
                {
                    RemotingSession.SignedIn = new RemotingIdentity("u1", "张三");
                    newWindow(browser, new DataEventArgs<string>(dir + "page.exe"));
                    newWindow(browser, new DataEventArgs<string>("http://127.0.0.1:1/page"));
                }
                finally
                {
                    // Restored in finally so that later code sees the trial account even when a
                    // request throws.
                    RemotingSession.SignedIn = new RemotingIdentity("试用账号", "试用账号");
                }
                // Waits until the SSO program has left its marker, then gives any page.exe that
                // was started by mistake one second to leave its own before the counts are
                // checked.
                Host.Pump(() => Host.Runs(dir + "sso.ran") == 1);
                System.Threading.Thread.Sleep(1000);
                Assert.Equal(0, Host.Runs(dir + "page.ran"));
                Assert.Equal(1, Host.Runs(dir + "sso.ran"));
            }
        }

        class HoverBtn : JBtn
        {
            /// <summary>
            /// Exposes the protected mouse handlers so the test can hover without a real mouse.
            /// </summary>
            public void Hover(bool on) { if (on) OnMouseEnter(EventArgs.Empty); else OnMouseLeave(EventArgs.Empty); }
        }

        class HoverButton : JButton
        {
            /// <summary>
            /// Same helper for JButton, whose hover changes the cursor instead of the text colour.
            /// </summary>
            public void Hover(bool on) { if (on) OnMouseEnter(EventArgs.Empty); else OnMouseLeave(EventArgs.Empty); }
        }

        [Fact]
        public void EWebBrowserViewOpensWhereAskedAndButtonsChangeColours()
        {
            using (Form owner = new Form())
            {
                owner.Show();
                EWebBrowserView view = new EWebBrowserView("http://127.0.0.1:1/news.html", new Size(320, 240), "资讯");
                var urls = Host.Navigations(view, "ebc");
                // Show places the view at the given point, keeps the size passed to the
                // constructor and sends its ebc browser to the address once.
                view.Show(new Point(40, 50), owner);
                Assert.Equal(new Point(40, 50), view.Location);
                Assert.Equal(new Size(320, 240), view.Size);
                Assert.Equal("资讯", view.Text);
                Assert.Equal(new[] { "http://127.0.0.1:1/news.html" }, urls);
                view.Close();

                HoverBtn btn = new HoverBtn();
                HoverButton button = new HoverButton();
                owner.Controls.Add(btn);
                owner.Controls.Add(button);
                btn.Hover(true);
                Assert.Equal(SystemColors.ActiveCaption, btn.ForeColor);
                btn.Hover(false);
                Assert.Equal(SystemColors.ControlText, btn.ForeColor);
                button.Hover(true);
                Assert.Equal(Cursors.Hand, button.Cursor);
                button.Hover(false);
                Assert.Equal(Cursors.Default, button.Cursor);
                button.Checked = true;
                // Color.Equals also compares whether a colour is named, so the named Black and
                // WhiteSmoke are compared as ARGB integers, while FromArgb colours can be compared
                // directly.
                Assert.Equal(Color.Black.ToArgb(), button.BackColor.ToArgb());
                Assert.Equal(Color.WhiteSmoke.ToArgb(), button.ForeColor.ToArgb());
                Assert.True(button.Font.Bold);
                button.Checked = false;
                Assert.Equal(Color.FromArgb(86, 136, 190), button.BackColor);
                Assert.Equal(unchecked((int)0xfffbb102), button.ForeColor.ToArgb());
                Assert.False(button.Font.Bold);
            }
        }

        [Fact]
        public void QuoteCategoryConstMapsCategoriesToPageCommands()
        {
            // Read twice; both reads must see 33 entries.
            Assert.Equal(33, QuoteCategoryConst.Category.Count);
            Assert.Equal(33, QuoteCategoryConst.Category.Count);
            // Each entry maps a display name to the page command text the quote page runs for it.
            Assert.Equal("报价 0.Category=Instrument-CNIndex-1;0.ItemFunctionId=分时", QuoteCategoryConst.Category["上证指数"]);
            Assert.Equal("报价 0.Category=Instrument-GEM-2;0.ItemFunctionId=分时", QuoteCategoryConst.Category["创业板"]);
            Assert.Equal("报价 0.Category=Define-0-0;0.ItemFunctionId=分时", QuoteCategoryConst.Category["自选股"]);
            Assert.Equal("热点板块 0.CategoryId=0;0.ItemFunctionId=热点板块", QuoteCategoryConst.Category["热点板块"]);
            Assert.Equal("报价 0.Category=Instrument-IF-3;0.ItemFunctionId=分时", QuoteCategoryConst.Category["股指期货"]);
        }
    }
}
