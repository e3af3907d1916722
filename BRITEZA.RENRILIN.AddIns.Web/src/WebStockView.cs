using System;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIn;
using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.MVC.EventBroker;
using System.Diagnostics;
using BRITEZA.RENRILIN.Client.Common;
using BRITEZA.RENRILIN.IoC;
using BRITEZA.RENRILIN.Remoting;
using System.ComponentModel;
using BRITEZA.RENRILIN.Controls;
using BRITEZA.RENRILIN.AddIn.WinForms;

namespace BRITEZA.RENRILIN.AddIns
{
    [AddInPart("爱股", "资讯", "JRJC", "1.0", "爱股")]
    public partial class WebStockView : UserControl
    {
        private IAddInContainer addInContainer;

        public WebStockView()
        {
            InitializeComponent();
            // Every key pressed in the page is passed to the host's key handling.
            this.webBrowser.PreviewKeyDown += (sender, e) =>
            {
                addInContainer.AnswerKey(e.KeyValue);
            };

            // Pages that would open a new window are opened outside the control instead.
            this.webBrowser.NewWindow += (sender, e) =>
                {
                    Uri page;
                    // Only absolute http or https targets are opened. Anything else is dropped.
                    if (!Uri.TryCreate(e.Data, UriKind.Absolute, out page) || (page.Scheme != Uri.UriSchemeHttp && page.Scheme != Uri.UriSchemeHttps)) return;
                    // The trial account opens the target as is. Other users go through the SSO
                    // format, where {0} is the target and {1} is the user id.
                    if (remoting.Identity.UserName == "试用账号")
                    {
                        Process.Start(e.Data);
                    }
                    else
                    {
                        string surl = string.Format(VersionUtility.GetObject<string>("SSO"), e.Data, remoting.Identity.UserID);

                        Process.Start(surl);
                    }
                };
        }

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

        /// <summary>
        /// requestedStock starts as null, so the first visible Request always navigates, even for
        /// this default code.
        /// </summary>
        private StockCode stockCode = new StockCode(ExchangeType.SSHA, "600000");
        [LinkageEventPublication("切换证券代码")]
        public event EventHandler<BRITEZA.RENRILIN.AddIn.DataEventArgs<StockCode>> StockChanged;

        [LinkageEventSubscription("设置证券代码")]
        public void SetStock(object sender, BRITEZA.RENRILIN.AddIn.DataEventArgs<StockCode> e)
        {
            // Unlike the StockCode setter, this does not raise StockChanged, so a code received
            // through linkage is not published back.
            if (!this.stockCode.Equals(e.Data))
            {
                this.stockCode = e.Data;
                this.Request();
            }
        }

        [AddInParameter]
        [Browsable(false)]
        public StockCode StockCode
        {
            get { return this.stockCode; }
            set
            {
                // Setting an equal code does nothing, which also avoids raising StockChanged
                // again.
                if (!this.stockCode.Equals(value))
                {
                    this.stockCode = value;
                    this.Request();
                    if (this.StockChanged != null)
                    {
                        this.StockChanged(this, new BRITEZA.RENRILIN.AddIn.DataEventArgs<StockCode>(stockCode));
                    }
                }
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (this.Visible)
            {
                this.Request();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Request();
        }

        private StockCode requestedStock;

        private void Request()
        {
            // Navigation happens only while visible and only for a code not yet shown. Load,
            // visibility changes and code changes therefore collapse into one navigation per code,
            // and a change made while hidden waits until the view is shown.
            if (this.Visible && !this.stockCode.Equals(this.requestedStock))
            {
                // This forum is used when the stock is unknown or of any other instrument type.
                string forumId = "dpzw";
                StockData stockData = StockDA.Get(stockCode);
                if (stockData != null)
                {
                    StockInfo info = stockData.Get<StockInfo>();
                    switch (info.InstrumentType)
                    {
                        case InstrumentType.IF:
                        case InstrumentType.SE:
                        case InstrumentType.AWarrant:
                        case InstrumentType.GBond:
                            forumId = stockCode.StockId;
                            break;
                        default:
                            break;
                    }
                }
                string url = string.Format("http://djcservice.example/SecuritiesInformation/stock.aspx?forumid={0}&start=1", forumId);
                webBrowser.Navigate(url);
                // The code is recorded after navigating, so the same code is not requested again.
                this.requestedStock = this.stockCode;
            }            
        }     
    }
}
