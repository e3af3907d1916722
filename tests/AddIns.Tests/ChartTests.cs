using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIns;
using BRITEZA.RENRILIN.Client.Common;
using BRITEZA.RENRILIN.Controls;
using BRITEZA.RENRILIN.Entity;
using Xunit;

namespace AddIns.Tests
{
    public class ChartTests
    {
        /// <summary>The stand-in chart with a day of minute data (09:30-11:30, 13:01-15:00) on 2 pixels a minute; portion 0 shows 9..11.</summary>
        static RTMinDiagram Diagram()
        {
            RTMinDiagram diagram = new RTMinDiagram { Bounds = new RectangleF(10, 0, 482, 200), CurrentDate = 20260105 };
            diagram.Data = new MinuteDataItem[241];
            for (int m = 0; m < 241; m++)
            {
                // For m up to 120 the minute of day runs 570..690 (09:30..11:30), and from m = 121
                // it runs 781..900 (13:01..15:00), so the 11:31..13:00 gap has no items; m = 5
                // gives 575, stored as TimeStamp 935.
                int minutes = m <= 120 ? 570 + m : 660 + m;
                diagram.Data[m] = new MinuteDataItem { TimeStamp = minutes / 60 * 100 + minutes % 60 };
            }
            // 241 cells across the 482-pixel width give 2 pixels per item, starting at x = 10 with
            // XYStatus.Offset left at 0.
            diagram.XYStatus.N = 241;
            // Range 2 above Offset 9 over 100 pixels puts 9 at y = 100 and 11 at y = 0, 50 pixels
            // per unit.
            diagram.Portions.Add(new PortionInfo { Bounds = new RectangleF(10, 0, 482, 100), Range = 2, Offset = 9 });
            return diagram;
        }

        /// <summary>Yellow pixels per row of what the alarm diagram draws into the portion (10, 20, 100, 100) showing 8..12.</summary>
        static int[] Drawn(StockCode stock)
        {
            RTMinDiagram diagram = new RTMinDiagram();
            // Range 4 over 100 pixels is 25 pixels per unit; XYUtility.GetY puts 11 at 120 - 3 ×
            // 25 = 45 and 9 at 95.
            diagram.Portions.Add(new PortionInfo { Bounds = new RectangleF(10, 20, 100, 100), Range = 4, Offset = 8 });
            int[] rows = new int[140];
            using (Bitmap bitmap = new Bitmap(120, 140))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    new AlarmDiagram(new JChart(), diagram).Draw(stock, new Style { TagColor = Color.Yellow }, g);
                for (int y = 0; y < 140; y++)
                    for (int x = 0; x < 120; x++)
                        if (bitmap.GetPixel(x, y).ToArgb() == Color.Yellow.ToArgb()) rows[y]++;
            }
            return rows;
        }

        [Fact]
        public void AlarmDiagramDrawsTheAlertLevelsInsideThePricePortion()
        {
            StockCode stock = new StockCode(ExchangeType.SH_STOCK, "600000");
            AlarmStockManage.Alarms[stock] = new AlarmStock { HigherThan = 11, LowerThan = 9 };
            AlarmStockManage.Usable = AlarmStockManage.AlarmShow = true;
            int[] rows = Drawn(stock);
            // The line spans the portion's 100-pixel width, so a dashed line lights at least half
            // of that row but not all of it; the sum check then shows nothing else was painted
            // yellow.
            Assert.InRange(rows[45], 50, 99);   // 11 -> y 45, dash-dot: drawn with gaps
            Assert.InRange(rows[95], 50, 99);   // 9 -> y 95
            Assert.Equal(rows[45] + rows[95], rows.Sum());

            AlarmStockManage.Alarms[stock] = new AlarmStock { HigherThan = 13, LowerThan = 7 };
            // 13 and 7 lie outside the 8..12 the portion shows (they would map to y = -5 and 145).
            Assert.Equal(0, Drawn(stock).Sum());
            AlarmStockManage.Alarms[stock] = new AlarmStock { HigherThan = 11, LowerThan = 9 };
            // This stock has no entry in Alarms, so GetAlarmStock gives null for it.
            Assert.Equal(0, Drawn(new StockCode(ExchangeType.SZ_STOCK, "000001")).Sum());
            AlarmStockManage.AlarmShow = false;
            Assert.Equal(0, Drawn(stock).Sum());
            AlarmStockManage.AlarmShow = true;
            AlarmStockManage.Usable = false;
            Assert.Equal(0, Drawn(stock).Sum());
        }

        class View : RTMinView
        {
            public void Down(int x, int y) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Up(int x, int y) { OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0)); }
            public void Move(int x, int y) { OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, x, y, 0)); }
            public void DoubleClick(int x, int y) { OnMouseDoubleClick(new MouseEventArgs(MouseButtons.Left, 2, x, y, 0)); }
            public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }
        }

        [Fact]
        public void DrawAnalysisLineRoutesDrawingAndConvertsAgainstTheMinuteData()
        {
            TDrawCenter center = TDrawCenter.Instance;
            // The singleton keeps its mode, hit result and recorded input between tests, so they
            // are reset here.
            center.DrawingMode = AnalysisLineMode.NOT_DRAW;
            center.HitResult = DrawResizeMode.NONE;
            center.Received.Clear();
            // IBeam differs from the default cursor, so the later check can tell the view's own
            // cursor was put back.
            View view = new View { Cursor = Cursors.IBeam };
            RTMinDiagram diagram = Diagram();
            DrawAnalysisLine line = new DrawAnalysisLine(view, diagram);

            line.DrawLineMode = AnalysisLineMode.PEN_TOOLS;
            Assert.True(view.Tier && line.Visible);
            Assert.Equal(ActionStatus.DRAW, view.ActionStatus);
            // In pen mode the down and move reach the center but the up does not, which is why the
            // expected list has no MouseUp for this stroke.
            view.Down(21, 25);
            view.Move(31, 30);
            view.Up(31, 30);
            Assert.Equal(AnalysisLineMode.PEN_TOOLS, line.DrawLineMode);   // pen tools stay in drawing mode
            line.DrawLineMode = AnalysisLineMode.LINE;
            view.Down(21, 25);
            view.Up(41, 35);
            // The one-stroke LINE tool forwards both down and up, then leaves drawing mode: status
            // NORMAL, tier and line hidden, the view's cursor restored.
            Assert.Equal(AnalysisLineMode.NOT_DRAW, line.DrawLineMode);
            Assert.Equal(ActionStatus.NORMAL, view.ActionStatus);
            Assert.Equal(Cursors.IBeam, view.Cursor);
            Assert.False(view.Tier || line.Visible);
            view.DoubleClick(21, 25);
            view.Key(Keys.Delete);
            Assert.Equal(new[] { "MouseDown", "MouseMove", "MouseDown", "MouseUp", "MouseDBClick", "Delete" }, center.Received);

            // hovering over a node selects it; grabbing it turns the vernier off until mouse up
            center.HitResult = DrawResizeMode.NODE;
            // The stub's HasSelectedObject just returns HitResult, so setting it stands for the
            // mouse being over a node, the body or nothing.
            view.Move(21, 25);
            Assert.Equal(Cursors.SizeAll, view.Cursor);
            center.HitResult = DrawResizeMode.BODY;
            diagram.Vernier = true;
            view.Down(21, 25);
            Assert.False(diagram.Vernier);
            view.Up(21, 25);
            Assert.True(diagram.Vernier);
            center.HitResult = DrawResizeMode.NONE;
            view.Move(21, 25);
            Assert.Equal(Cursors.Default, view.Cursor);

            TDrawInfoObj info = center.DrawInfoObj;
            int date, time;
            float x, y, price;
            // x = 21 gives index floor((21 - 10) × 241 / 482) = 5, the 09:35 item; x = 5 gives -3
            // and x = 493 gives 241, both off the data, so they fail.
            Assert.True(info.ConvertXtoN(21, out date, out time));
            Assert.Equal(new[] { 20260105, 935 }, new[] { date, time });
            Assert.False(info.ConvertXtoN(5, out date, out time));
            Assert.False(info.ConvertXtoN(493, out date, out time));
            // Through XYUtilityEx.GetData on portion 0 this is 9 + (100 - 25) × 2 / 100 = 10.5,
            // and GetY maps 10.5 back to 25.
            Assert.True(info.ConvertYtoP(25, out price));
            Assert.Equal(10.5f, price);
            // 13:01 is item 121, and its cell centre is 10 + (121 + 0.5) × 482 / 241 = 253.
            Assert.True(info.ConvertNtoX(20260105, 1301, out x));
            Assert.Equal(253f, x);
            Assert.True(info.ConvertPtoY(10.5f, out y));
            Assert.Equal(25f, y);
            Assert.True(info.ContainsData(20260105, 1301));
            // 13:00 falls in the midday gap, and another date is not on the chart.
            Assert.False(info.ContainsData(20260105, 1300));
            Assert.False(info.ContainsData(20260106, 1301));
            // BOF and EOF hold only at the first (09:30) and last (15:00) items of the chart's
            // date.
            Assert.True(info.BOF(20260105, 930) && info.EOF(20260105, 1500));
            Assert.False(info.BOF(20260105, 931) || info.EOF(20260105, 1459) || info.EOF(20260106, 1500));

            // another chart takes the shared objects over; ResetDrawObjsEvents binds them back
            View other = new View();
            // A new DrawAnalysisLine points the shared center and info object at its own view and
            // methods.
            new DrawAnalysisLine(other, Diagram());
            Assert.Same(other, center.DrawingFrom);
            line.ResetDrawObjsEvents();
            Assert.Same(view, center.DrawingFrom);
            Assert.Same(line, info.ConvertXtoN.Target);
            Assert.Same(line, info.BOF.Target);
            Assert.Same(line, center.Update.Target);

            // no minute data loaded yet: x converts to nothing
            diagram.Data = null;
            // With Data null the conversion reports failure instead of throwing.
            Assert.False(info.ConvertXtoN(21, out date, out time));
        }
    }
}
