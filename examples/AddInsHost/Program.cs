/*
 * Builds sample data and places the add-in views in one form. It registers one stock with an alert
 * holding high and low thresholds, fills a minute chart's time axis, and hooks the alert drawing
 * into the chart's Paint. The web and report views share one container and one remoting session.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIn;
using BRITEZA.RENRILIN.AddIns;
using BRITEZA.RENRILIN.Client.Common;
using BRITEZA.RENRILIN.Controls;
using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.Remoting;

namespace AddInsHost
{
    // The host's part for the terminal add-ins, on the stand-in of the terminal's framework (stubs/RENRILIN):
    // a minute chart with the alert lines and the analysis-line drawing, the rank board, the stock page, the
    // report page and a button, in one window. An optional argument closes the window after that many seconds.
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            StockCode stock = new StockCode(ExchangeType.SH_STOCK, "600000");
            StockDA.Add(stock, new StockData(new StockInfo { InstrumentType = InstrumentType.SE }));
            AlarmStockManage.Alarms[stock] = new AlarmStock { HigherThan = 10.5f, LowerThan = 9.4f };
            AlarmStockManage.Usable = AlarmStockManage.AlarmShow = true;

            // 分时图：一天的分钟数据，价格栏显示 9~11 元
            RTMinView chart = new RTMinView { Bounds = new Rectangle(0, 30, 482, 240), BackColor = Color.Black };
            RTMinDiagram diagram = new RTMinDiagram { Bounds = new RectangleF(0, 0, 482, 240), CurrentDate = int.Parse(DateTime.Today.ToString("yyyyMMdd")) };
            diagram.Data = new MinuteDataItem[241];
            for (int m = 0; m < 241; m++)
            {
                // Points 0..120 are morning and 121..240 are afternoon: m=0 gives 570 and 930,
                // m=120 gives 690 and 1130, m=121 gives 781 and 1301, m=240 gives 900 and 1500.
                // minutes/60*100 + minutes%60 turns minutes since midnight into HHmm.
                int minutes = m <= 120 ? 570 + m : 660 + m;
                diagram.Data[m] = new MinuteDataItem { TimeStamp = minutes / 60 * 100 + minutes % 60 };
            }
            // Set to 241, the same as the length of Data.
            diagram.XYStatus.N = 241;
            // This portion covers the top 160 pixels of the 240-pixel diagram, and the
            // analysis-line drawing is given the same bounds below.
            diagram.Portions.Add(new PortionInfo { Bounds = new RectangleF(0, 0, 482, 160), Range = 2, Offset = 9 });
            AlarmDiagram alarm = new AlarmDiagram(new JChart(), diagram);
            DrawAnalysisLine drawLine = new DrawAnalysisLine(chart, diagram);
            drawLine.SetBounds(diagram.Portions[0].Bounds);
            Style style = new Style();
            // The alert is redrawn on every Paint of the chart, using the style created once
            // above.
            chart.Paint += (sender, e) => alarm.Draw(stock, style, e.Graphics);

            IAddInContainer container = new AddInContainer();
            IRemoting remoting = new RemotingSession();
            SimpleRankView rank = new SimpleRankView { Bounds = new Rectangle(490, 30, 480, 240) };
            WebStockView web = new WebStockView { Bounds = new Rectangle(0, 280, 482, 300) };
            web.AddInContainer = container;
            web.Remoting = remoting;
            // The chart is passed as the event sender, and the stock travels in the event args.
            web.SetStock(chart, new DataEventArgs<StockCode>(stock));
            OrgReportView report = new OrgReportView { Bounds = new Rectangle(490, 280, 480, 300) };
            report.AddInContainer = container;
            report.Remoting = remoting;
            JButton button = new JButton { Text = stock.StockId, Bounds = new Rectangle(0, 0, 80, 24) };

            Form form = new Form { Text = "AddInsHost", ClientSize = new Size(970, 580) };
            form.Controls.AddRange(new Control[] { button, chart, rank, web, report });
            if (args.Length > 0)
            {
                // The argument is in seconds and int.Parse throws on non-numeric input; a WinForms
                // Timer ticks on the UI thread, so closing the form from the handler is allowed.
                Timer timer = new Timer { Interval = int.Parse(args[0]) * 1000 };
                timer.Tick += (sender, e) => form.Close();
                timer.Start();
            }
            Application.Run(form);
        }
    }
}
