/*
 * Draws a minute chart's alarm thresholds as horizontal dash-dot lines in the style's tag colour.
 * Nothing is drawn unless the alarm manager is usable and alarm display is on and the stock has an
 * alarm entry. Both prices are placed with the first portion's range, offset and bounds.
 */
using System;
using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.Controls;
using System.Drawing;
using System.Drawing.Drawing2D;
using BRITEZA.RENRILIN.Client.Common;

namespace BRITEZA.RENRILIN.AddIns
{
    internal class AlarmDiagram : IRTMinDiagram
    {
        private JChart chart;
        private RTMinDiagram diagram;

        public AlarmDiagram(JChart chart, RTMinDiagram diagram)
        {
            this.chart = chart;
            this.diagram = diagram;
        }

        public void Draw(StockCode stock, Style style, Graphics g)
        {
            if (AlarmStockManage.Usable && AlarmStockManage.AlarmShow)
            {
                AlarmStock alarm = AlarmStockManage.GetAlarmStock(stock);
                if (alarm != null)
                {
                    PortionInfo portion = diagram.Portions[0];
                    float higherY = XYUtility.GetY(alarm.HigherThan, portion.Range, portion.Offset, portion.Bounds);
                    // The upper line is skipped when its y is at or above the portion's top edge.
                    if (higherY > portion.Bounds.Top)
                        style.DrawHLine(
                        higherY,
                        portion.Bounds,
                        style.TagColor,
                        DashStyle.DashDot,
                        g);

                    float lowerY = XYUtility.GetY(alarm.LowerThan, portion.Range, portion.Offset, portion.Bounds);
                    // The lower line is skipped when its y is at or below the bottom edge.
                    if (lowerY < portion.Bounds.Bottom)
                        style.DrawHLine(
                        lowerY,
                        portion.Bounds,
                        style.TagColor,
                        DashStyle.DashDot,
                        g);
                }
            }
        }
    }
}
