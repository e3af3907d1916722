/*
 * Calls each Foundation helper once and prints the results. It writes a log line, shows today's
 * date, time and weekend flag, and asks the Hong Kong calendar about two dates and one time. It
 * then lists every zoom step's candle and space widths and draws a price into a 120x40 bitmap
 * saved as price.png beside the program.
 */
using System;
using System.Drawing;
using BRITEZA.Foundation.GDI;
using BRITEZA.Foundation.Utils;

namespace FoundationExample
{
    // Uses the Foundation helpers once each: the log, the date helpers, the Hong Kong trading calendar, the zoom table and a drawing.
    class Program
    {
        static void Main(string[] args)
        {
            AppLog.Instance.Write("FoundationExample started");
            long today = TimeUtils.GetSystemDate();
            Console.WriteLine("today {0}, time {1}, weekend {2}", today, TimeUtils.GetSystemTime(), TimeUtils.IsWeekend(DateTime.Now));
            Console.WriteLine("20091001 trade day: {0}; 20091002 trade day: {1}", HKTradeDatetime.IsTradeDay(20091001), HKTradeDatetime.IsTradeDay(20091002));
            Console.WriteLine("12:00:00 open: {0}", HKTradeDatetime.IsOpenTime(120000));
            ZoomFactorValue zoom = new ZoomFactorValue();
            for (int i = 0; i < zoom.Count; i++)
                Console.Write("{0}/{1} ", zoom[i].CandleWidth, zoom[i].SpaceWidth);
            Console.WriteLine();
            // The nested using blocks dispose the Graphics before the Bitmap, after Save has
            // already written the file.
            using (Bitmap b = new Bitmap(120, 40))
            using (Graphics g = Graphics.FromImage(b))
            {
                g.Clear(Color.Black);
                DrawUtils.DrawTwoPartsFloat0_Left(g, 12.34f, 2, 2, Color.Red, false, false);
                b.Save(AppDomain.CurrentDomain.BaseDirectory + "price.png");
            }
            Console.WriteLine("drew price.png; log written to BRITEZA.Log");
        }
    }
}
