/*
 * Checks the foundation helpers through their observable effects: the application log file and its
 * size-based backup, long-integer date and time conversions, HKTradeDatetime session and
 * trading-day checks, zoom widths, GDI+ drawing helpers and an object pool. Draw renders each
 * drawing onto a fresh white 200 by 100 bitmap, and Painted counts the non-white pixels inside a
 * chosen rectangle. Assertions use ranges wherever anti-aliasing or font rendering can vary that
 * count. BufferPool subclasses ObjectPool with counters and a validity switch, so the test can see
 * when the pool creates, reuses or expires an object.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using BRITEZA.Foundation.Common;
using BRITEZA.Foundation.GDI;
using BRITEZA.Foundation.Memory;
using BRITEZA.Foundation.Utils;
using Xunit;

namespace BRITEZA.Foundation.Tests
{
    public class FoundationTests
    {
        [Fact]
        public void AppLogWritesTimeStampedLinesAndBacksUpOnlyLargeLogs()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string log = Path.Combine(dir, "BRITEZA.Log");
            // Deleting the log first makes the line count start from zero.
            File.Delete(log);
            AppLog.Instance.Write("first");
            AppLog.Instance.Write("second");
            // Each Write appends one line made of a timestamp, " : ", then the message. Two writes
            // therefore give two lines, and the text before " : " parses as a DateTime.
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith(" : second", lines[1]);
            Assert.True(DateTime.TryParse(lines[0].Substring(0, lines[0].IndexOf(" : ")), out _));

            // A small log is left in place by BackupLog.
            AppLog.Instance.BackupLog();
            Assert.True(File.Exists(log));

            // One byte over 1 MiB (1048577 bytes) is enough for BackupLog to move the log away.
            // This leaves no live log and one more .log file, whose name starts with the current
            // longword date.
            File.WriteAllText(log, new string('x', 1024 * 1024 + 1));
            int before = Directory.GetFiles(dir, "*.log").Length;
            AppLog.Instance.BackupLog();
            Assert.False(File.Exists(log));
            string[] backups = Directory.GetFiles(dir, TimeUtils.GetSystemDate() + "*.log");
            Assert.Equal(before + 1, Directory.GetFiles(dir, "*.log").Length);
            Assert.Contains(backups, b => new FileInfo(b).Length == 1024 * 1024 + 1);
            // Backups are removed so that they do not pile up in the base directory across runs.
            foreach (string b in backups) File.Delete(b);
        }

        [Fact]
        public void TimeUtilsConvertsLongwordDates()
        {
            DateTime d = new DateTime(2009, 3, 1, 14, 30, 5);
            // LongwordDate packs the date as yyyyMMdd. LongwordDatetime gives yyyyMMddHHmm, but
            // the expected hour and minute are zero despite the afternoon input, so the time part
            // is dropped.
            Assert.Equal(20090301L, TimeUtils.LongwordDate(d));
            Assert.Equal(200903010000L, TimeUtils.LongwordDatetime(d));
            Assert.Equal(new DateTime(2009, 3, 1), TimeUtils.LongwordDateToDate(20090301));
            // A value before the lower bound and one at the upper bound both convert to the same
            // fallback DateTime instead of throwing.
            Assert.Equal(new DateTime(1900, 1, 1), TimeUtils.LongwordDateToDate(18991231));
            Assert.Equal(new DateTime(1900, 1, 1), TimeUtils.LongwordDateToDate(21000101));
            // Three calendar days back from the first of a month crosses into a 28-day February.
            // Two days forward from the last day of a year lands on the second day of the next
            // year.
            Assert.Equal(20090226L, TimeUtils.PrevLongwordDate(20090301, 3));
            Assert.Equal(20090102L, TimeUtils.NextLongwordDate(20081231, 2));
            Assert.True(TimeUtils.IsWeekend(new DateTime(2009, 3, 1)));
            Assert.False(TimeUtils.IsWeekend(new DateTime(2009, 3, 2)));
            // The expected results show that IsMonthEnd is not a plain last-calendar-day test: the
            // 28th and 30th count, but the 29th does not.
            Assert.True(TimeUtils.IsMonthEnd(20090430));
            Assert.True(TimeUtils.IsMonthEnd(20090428));
            Assert.False(TimeUtils.IsMonthEnd(20090429));
            Assert.Equal(TimeUtils.LongwordDate(DateTime.Now), TimeUtils.GetSystemDate());
            // GetSystemTime packs HHmmss into an int. For example, 143005 splits into hour t/10000
            // = 14, minute t/100%100 = 30 and second t%100 = 5.
            int t = TimeUtils.GetSystemTime();
            Assert.InRange(t / 10000, 0, 23);
            Assert.InRange(t / 100 % 100, 0, 59);
            Assert.InRange(t % 100, 0, 59);
        }

        [Fact]
        public void HKTradeDatetimeKnowsSessionsAndRestDays()
        {
            // Times are HHmmss ints. 95959 is one second before 100000, which is the earliest
            // value shown here as open.
            Assert.True(HKTradeDatetime.IsOpenTime(100000));
            Assert.True(HKTradeDatetime.IsOpenTime(223000));
            Assert.True(HKTradeDatetime.IsOpenTime(143000));
            Assert.False(HKTradeDatetime.IsOpenTime(95959));
            // A weekday counts as a trade day and a Sunday does not. A weekday listed as a rest
            // day does not count either.
            Assert.True(HKTradeDatetime.IsTradeDay(20090302));
            Assert.False(HKTradeDatetime.IsTradeDay(20090301));
            Assert.False(HKTradeDatetime.IsTradeDay(20091001));
        }

        [Fact]
        public void ZoomFactorValueHasTwentySevenSteps()
        {
            ZoomFactorValue z = new ZoomFactorValue();
            // The table has 27 entries with strictly increasing SpaceWidth. CandleWidth is 1 at
            // index 0, 2 at index 9 and 40 at the last index.
            Assert.Equal(27, z.Count);
            Assert.Equal(1, z[0].CandleWidth);
            Assert.Equal(1, z[0].SpaceWidth);
            Assert.Equal(9, z[8].SpaceWidth);
            Assert.Equal(2, z[9].CandleWidth);
            Assert.Equal(10, z[9].SpaceWidth);
            Assert.Equal(40, z[26].CandleWidth);
            Assert.Equal(440, z[26].SpaceWidth);
            for (int i = 1; i < z.Count; i++)
                Assert.True(z[i].SpaceWidth > z[i - 1].SpaceWidth);
            // Out-of-range indices on either side return an all-zero entry rather than throwing.
            Assert.Equal(0, z[27].CandleWidth + z[27].SpaceWidth + z[-1].SpaceWidth);
        }

        /// <summary>
        /// Counts the pixels inside r that are not pure white. Right and Bottom are exclusive.
        /// </summary>
        static int Painted(Bitmap b, Rectangle r)
        {
            int n = 0;
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (b.GetPixel(x, y).ToArgb() != Color.White.ToArgb()) n++;
            return n;
        }

        static int Draw(Action<Graphics> draw, Rectangle where)
        {
            // Each drawing starts on a fresh white bitmap, and the Graphics is disposed before
            // counting, so each measurement sees only that one call.
            using (Bitmap b = new Bitmap(200, 100))
            {
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.Clear(Color.White);
                    draw(g);
                }
                return Painted(b, where);
            }
        }

        [Fact]
        public void DrawUtilsDrawOntoBitmaps()
        {
            Rectangle all = new Rectangle(0, 0, 200, 100);
            Assert.InRange(Draw(g => DrawUtils.Line(g, 0, 10, 99, 10, Color.Red, DashStyle.Solid, 1), all), 95, 105);
            Assert.InRange(Draw(g => DrawUtils.HorzLine(g, 0, 10, 100, Color.Red, DashStyle.Solid, 1), new Rectangle(0, 9, 101, 3)), 95, 105);
            Assert.InRange(Draw(g => DrawUtils.VertLine(g, 10, 0, 50, Color.Red, DashStyle.Solid, 1), new Rectangle(9, 0, 3, 51)), 45, 55);
            // Filling a 20 by 10 rectangle is exact: 200 pixels.
            Assert.Equal(200, Draw(g => DrawUtils.FillRect(g, new RectangleF(0, 0, 20, 10), Color.Blue), all));
            int dots = Draw(g => DrawUtils.DotHorzLine(g, 100, 10, 0, Color.Red, 10), all);
            Assert.InRange(dots, 10, 25);
            Assert.InRange(Draw(g => DrawUtils.DotVertLine(g, 10, 20, 20, Color.Red, 5), all), 1, 3);
            Pen pen = new Pen(Color.Black);
            Assert.InRange(Draw(g => DrawUtils.DrawCross(g, pen, 50, 50, 10), all), 38, 46);
            Assert.True(Draw(g => DrawUtils.DrawRound(g, pen, 10, 10, 10, true), new Rectangle(10, 10, 21, 21)) > 250);
            // DotLine with 4 on and 4 off across 200 pixels paints roughly half of them. It also
            // leaves the passed pen set to DashStyle.Custom, a change that later uses of the same
            // pen will see.
            int dash = Draw(g => DrawUtils.DotLine(g, pen, 0, 50, 199, 50, 4, 4), all);
            Assert.InRange(dash, 80, 130);
            Assert.Equal(DashStyle.Custom, pen.DashStyle);

            Font f = new Font(FontFamily.GenericSansSerif, 8);
            RectangleF r = new RectangleF(100, 0, 100, 100);
            // Left, Right and Mid put the text in the left, right and central 40-pixel bands of a
            // rectangle spanning x 100 to 200. Align.unKnow draws nothing at all.
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Left), new Rectangle(100, 0, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Right), new Rectangle(160, 0, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Mid), new Rectangle(130, 0, 40, 20)) > 0);
            Assert.Equal(0, Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.unKnow), all));
            // Layer sets the vertical placement: Top near the rectangle's top, Mid around its
            // middle and Bottom within its last 20 pixels.
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Left, Layer.Top), new Rectangle(100, 0, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, new RectangleF(0, 0, 100, 80), "AB", f, Brushes.Black, Align.Mid, Layer.Mid), new Rectangle(30, 25, 40, 30)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Left, Layer.Bottom), new Rectangle(100, 80, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Right, Layer.Top), new Rectangle(160, 0, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, r, "AB", f, Brushes.Black, Align.Mid, Layer.Top), new Rectangle(130, 0, 40, 20)) > 0);
            Assert.True(Draw(g => DrawUtils.DrawString(g, new RectangleF(0, 40, 100, 60), "AB", f, Brushes.Black, Align.Left, Layer.Mid), new Rectangle(0, 60, 40, 25)) > 0);
            Rectangle price = new Rectangle(10, 10, 100, 20);
            Assert.True(Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, -12.34f, 10, 10, Color.Red, false, false), price) > 0);
            // White text on the white background counts zero, so these counts measure only ink
            // drawn in the given colour.
            Assert.Equal(0, Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, 12.34f, 10, 10, Color.White, false, false), price));
            int plain = Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, 12.34f, 10, 10, Color.Red, false, false), price);
            // Setting the last flag to true adds more than 10 extra pixels for the same value.
            Assert.True(Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, 12.34f, 10, 10, Color.Red, false, true), price) > plain + 10);
            int fifty = Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, 12.50f, 10, 10, Color.Red, false, false), price);
            // 12.50 and 12.05 use the same digits. Ink counts within 5% of each other therefore
            // indicate that the trailing zero of 12.50 is drawn.
            Assert.InRange(Draw(g => DrawUtils.DrawTwoPartsFloat0_Left(g, 12.05f, 10, 10, Color.Red, false, false), price), fifty * 0.95, fifty * 1.05);
        }

        /// <summary>
        /// Counts the objects created and expired, and lets the test switch validation off.
        /// </summary>
        class BufferPool : ObjectPool
        {
            public int Created, Expired;
            public bool Valid = true;
            protected override object CreateOneObject() { Created++; return new byte[16]; }
            protected override bool IsValidate(object obj) { return Valid; }
            protected override void Expire(object obj) { Expired++; }
        }

        [Fact]
        public void ObjectPoolChecksOutReturnsAndReuses()
        {
            BufferPool pool = new BufferPool();
            object a = pool.GetObjectFromPool();
            object b = pool.GetObjectFromPool();
            Assert.NotSame(a, b);
            Assert.Equal(2, pool.Created);
            pool.ReturnObjectToPool(a);
            // Returning null is ignored: the next get still yields a, and nothing new is created.
            pool.ReturnObjectToPool(null);
            Assert.Same(a, pool.GetObjectFromPool());
            Assert.Equal(2, pool.Created);
            pool.ReturnObjectToPool(b);
            // With validation off, the idle b is expired instead of handed out, and a fresh object
            // is created in its place.
            pool.Valid = false;
            object c = pool.GetObjectFromPool();
            Assert.NotSame(b, c);
            Assert.Equal(1, pool.Expired);
            Assert.Equal(3, pool.Created);

            // Each pool keeps its own idle objects. o, returned to other, is not handed out by
            // pool but is handed out again by other.
            BufferPool other = new BufferPool();
            object o = other.GetObjectFromPool();
            other.ReturnObjectToPool(o);
            pool.Valid = true;
            Assert.NotSame(o, pool.GetObjectFromPool());
            Assert.Same(o, other.GetObjectFromPool());
        }
    }
}
