/*
 * Connects a line-drawing center to a one-day minute chart view. The constructor gives the center
 * delegates that map x to a minute's date and time, y to a price, and back again, all measured
 * against the diagram's data and its first portion. It also forwards the view's mouse and
 * Delete-key events to the center. The DrawLineMode setter moves the view in and out of drawing
 * status, saving its action status and cursor on the way in and restoring them on the way out. A
 * mouse-up with any tool other than pen tools ends drawing mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BRITEZA.RENRILIN.Entity;
using BRITEZA.RENRILIN.Controls;

namespace BRITEZA.RENRILIN.AddIns
{
    internal class DrawAnalysisLine : BoundsDiagram
    {
        private TDrawCenter drawCenter;
        private AnalysisLineMode analyLineMode = AnalysisLineMode.NOT_DRAW;
        private float maxPrice = 0;
        private float minPrice = 0;
        private TDrawInfoObj drawInfoObj;
        /// <summary>
        /// Set on every left-button press and cleared on every mouse-up; while it is set, MouseMove
        /// forwards each move to the center and skips cursor updates.
        /// </summary>
        private bool isDragging = false;
        /// <summary>
        /// Holds the diagram's Vernier setting while a selected object is dragged, so that mouse-up
        /// can restore it.
        /// </summary>
        private bool isVernier = false;
        private RTMinView minView = null;
        private RTMinDiagram minDiagram = null;
        /// <summary>
        /// Action status the view had before entering drawing mode; it is put back when
        /// DrawLineMode returns to NOT_DRAW.
        /// </summary>
        private ActionStatus lastActionStatus = ActionStatus.NORMAL;
        /// <summary>
        /// Cursor captured when DrawLineMode leaves NOT_DRAW, and put back when it returns.
        /// </summary>
        private Cursor operCursor;
        /// <summary>
        /// 0 means nothing is selected or hovered, 1 is set when the mouse hovers a node while the
        /// value is 0, and 2 is set when a press hits an object. Any non-zero value makes the next
        /// left press go to the center even outside DRAW status.
        /// </summary>
        private byte SelectedAnalysisObj = 0;

        public TDrawCenter DrawCenter
        {
            get { return drawCenter; }
            set { drawCenter = value; }
        }

        public AnalysisLineMode AnalyLineMode
        {
            get { return analyLineMode; }
            set { analyLineMode = value; }
        }

        public float MaxPrice
        {
            get { return maxPrice; }
            set { maxPrice = value; }
        }

        public float MinPrice
        {
            get { return minPrice; }
            set { minPrice = value; }
        }

        public TDrawInfoObj DrawInfoObj
        {
            get { return drawInfoObj; }
            set { drawInfoObj = value; }
        }

        public DrawAnalysisLine(RTMinView view,RTMinDiagram diagram) : base()
        {
            minView = view;
            minDiagram = diagram;

            // Both objects come from static Instance properties rather than being created here, so
            // the colour, period and delegates set below go onto whatever those return.
            // ResetDrawObjsEvents repeats the delegate wiring.
            drawInfoObj = TDrawInfoObj.Instance;
            drawInfoObj.DataPeriods = DataPeriods.M1;

            drawCenter = TDrawCenter.Instance;
            drawCenter.Color = Color.Yellow;
            drawCenter.Update = new NotifyEvent(Update);
            drawCenter.SetDrawingFrom(minView);

            drawInfoObj.OnCodeNumChange = new NotifyEvent(drawCenter.CodeNumChanged);

            // Ignores the bounds passed in and copies the first portion's bounds, so the center
            // always measures against the price portion's rectangle.
            this.BoundsChanged += (RectangleF bounds) =>
            {
                drawInfoObj.Bounds = new RectangleF(minDiagram.Portions[0].Bounds.X, minDiagram.Portions[0].Bounds.Y, minDiagram.Portions[0].Bounds.Width, minDiagram.Portions[0].Bounds.Height);
            };

            drawCenter.DrawInfoObj.ConvertXtoN = new ConvertXtoN(this.ConvertXtoN);
            drawCenter.DrawInfoObj.ConvertYtoP = new ConvertYtoP(this.ConvertYtoP);
            drawCenter.DrawInfoObj.ConvertNtoX = new ConvertNtoX(this.ConvertNtoX);
            drawCenter.DrawInfoObj.ConvertPtoY = new ConvertPtoY(this.ConvertPtoY);
            drawCenter.DrawInfoObj.ContainsData = new ContainsData(this.ContainsData);
            drawCenter.DrawInfoObj.EOF = new EOF(this.EOF);
            drawCenter.DrawInfoObj.BOF = new BOF(this.BOF);
            // When the first portion's bounds change, this diagram takes the same bounds and the
            // drawing tier is redrawn.
            minDiagram.portions0BoundChanged += new BoundsChanged((bounds) => 
            {
                this.SetBounds(bounds);

                SetData();
                minView.DrawTier();
            });

            minView.StockChanged += (sender, target) =>
            {
                drawInfoObj.SecurityData = target.Data;
            };

            minView.MouseDown += (sender, e) =>
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A press is forwarded only while drawing or after a hover or selection has
                    // flagged an object. The flag is cleared first and set to 2 only if the hit
                    // test finds an object, and Vernier is then switched off for the drag.
                    if (minView.ActionStatus == ActionStatus.DRAW || SelectedAnalysisObj > 0)
                    {
                        SelectedAnalysisObj = 0;
                        drawCenter.MouseDown(sender, e);
                        DrawResizeMode resizeMode = drawCenter.HasSelectedObject(e.X, e.Y);
                        if (resizeMode != DrawResizeMode.NONE)
                        {
                            SelectedAnalysisObj = 2;
                            isVernier = minDiagram.Vernier;
                            minDiagram.Vernier = false;
                        }
                    }
                    else
                    {
                        if (SelectedAnalysisObj != 0)
                        {
                            SelectedAnalysisObj = 0;
                            drawCenter.CleanObjsSelected();
                            minView.DrawTier();
                        }
                    }
                    // Set for any left press, even one not forwarded, so later moves go to the
                    // center until mouse-up.
                    isDragging = true;
                }
            };

            minView.MouseUp += (sender, e) =>
            {
                // With any tool other than pen tools, one release finishes the object and leaves
                // drawing mode through DrawLineMode. With pen tools the mode stays on and the
                // release is not forwarded here.
                if (drawCenter.DrawingMode != AnalysisLineMode.PEN_TOOLS)
                {
                    drawCenter.MouseUp(sender, e);
                    DrawLineMode = AnalysisLineMode.NOT_DRAW;
                }
                isDragging = false;
                // The flag stays 2 after release, so the next press is still forwarded to the
                // center.
                if (SelectedAnalysisObj == 2)
                {
                    minDiagram.Vernier = isVernier;
                }
            };

            minView.MouseDoubleClick += (sender, e) =>
            {
                drawCenter.MouseDBClick(sender, e);
            };

            minView.MouseMove += (sender, e) =>
            {
                if (isDragging)
                {
                    drawCenter.MouseMove(sender, e);
                    return;
                }
                // Cursor feedback applies only inside the first portion. Corner or body hits show
                // a cross once an object is selected and a move cursor otherwise; node hits show a
                // move cursor and set the flag to 1.
                if (minDiagram.Portions[0].Bounds.Contains(e.X, e.Y))
                {
                    DrawResizeMode resizeMode = drawCenter.HasSelectedObject(e.X, e.Y);
                    if ((resizeMode == DrawResizeMode.LEFT_TOP || resizeMode == DrawResizeMode.RIGHT_BOTTOM || resizeMode == DrawResizeMode.BODY))
                    {
                        if (SelectedAnalysisObj == 2)
                            minView.Cursor = Cursors.Cross;
                        else
                            minView.Cursor = Cursors.SizeAll;
                    }
                    else if (resizeMode == DrawResizeMode.NODE)
                    {
                        minView.Cursor = Cursors.SizeAll;
                        if (SelectedAnalysisObj == 0) SelectedAnalysisObj = 1;
                    }
                    else if (minView.ActionStatus == ActionStatus.DRAW)
                        minView.Cursor = Cursors.Cross;
                    else
                        minView.Cursor = Cursors.Default;
                }
            };

            minView.KeyDown += (sender, e) =>
            {
                if (e.KeyCode == Keys.Delete)
                {
                    DrawCenter.Delete();
                    minView.DrawTier();
                }
            };
        }

        /// <summary>
        /// Redraw callback handed to the draw center; it repaints only the drawing tier, not the
        /// whole view.
        /// </summary>
        private void Update(object sender)
        {
            minView.DrawTier();
        }

        private void SetData()
        {
        }

        /// <summary>
        /// Returns false when no minute data is loaded or x falls outside it. The date is always the
        /// chart's current day, because the view shows a single day.
        /// </summary>
        private bool ConvertXtoN(float x, out int date, out int time)
        {
            // The index comes from the whole diagram's bounds, not the first portion's. With 240
            // loaded minutes, an n of 240 or -1 gives false and zeroed outputs.
            int n = XYUtilityEx.GetIndex(x, minDiagram.XYStatus.N, minDiagram.XYStatus.Offset, minDiagram.Bounds);

            if (minDiagram.Data == null || n < 0 || n >= minDiagram.Data.Length)
            {
                date = 0;
                time = 0;
                return false;
            }

            date = minDiagram.GetCurrentDateEx();
            time = minDiagram.Data[n].TimeStamp;

            return true;
        }

        /// <summary>
        /// Always returns true, even for a y outside the portion.
        /// </summary>
        private bool ConvertYtoP(float y, out float price)
        {
            price = XYUtilityEx.GetData(y, minDiagram.Portions[0].Range, minDiagram.Portions[0].Offset, minDiagram.Portions[0].Bounds);
            return true;
        }

        /// <summary>
        /// Returns false when (date, time) is not among the loaded minute data.
        /// </summary>
        private bool ConvertNtoX(int date, int time, out float x)
        {
            x = 0;

            if (minDiagram.Data == null) return false;


            // 这里要找到这个数据是在哪个位置
            int index = Array.FindIndex<MinuteDataItem>(minDiagram.Data, (data) =>
            {
                // The date test does not depend on the element. Any date other than the current
                // day therefore gives -1, and the first minute with a matching timestamp is used.
                return date == minDiagram.GetCurrentDateEx() && data.TimeStamp == time;
            });
            if (index < 0) return false;

            // x is placed from the array position found above, using the same N, Offset and bounds
            // as ConvertXtoN, so the two conversions agree.
            x = XYUtilityEx.GetX(index, minDiagram.XYStatus.N, minDiagram.XYStatus.Offset, minDiagram.Bounds);

            return true;
        }

        private bool ConvertPtoY(float price, out float y)
        {
            y = XYUtilityEx.GetY(price, minDiagram.Portions[0].Range, minDiagram.Portions[0].Offset, minDiagram.Portions[0].Bounds);
            return true;
        }

        /// 判断是否包含了这条数据
        private bool ContainsData(int date, int time)
        {
            if (minDiagram.Data == null) return false;

            // 这里要找到这个数据是在哪个位置
            int index = Array.FindIndex<MinuteDataItem>(minDiagram.Data, (data) =>
            {
                return date == minDiagram.GetCurrentDateEx() && data.TimeStamp == time;
            });

            return index >= 0;
        }

        /// <summary>
        /// True only for the current day's first loaded timestamp; empty or missing data returns
        /// false.
        /// </summary>
        private bool BOF(int date, int time)
        {
            if (minDiagram.Data == null || minDiagram.Data.Length == 0) return false;

            return date == minDiagram.GetCurrentDateEx() && time == minDiagram.Data[0].TimeStamp;
        }

        /// <summary>
        /// True only for the current day's last loaded timestamp; with a single minute loaded, BOF
        /// and EOF are both true for it.
        /// </summary>
        private bool EOF(int date, int time)
        {
            if (minDiagram.Data == null || minDiagram.Data.Length == 0) return false;

            return date == minDiagram.GetCurrentDateEx() && time == minDiagram.Data[minDiagram.Data.Length - 1].TimeStamp;
        }

        /// <summary>
        /// Sets the same delegates and update callback as the constructor, so the center again
        /// converts coordinates through this view. Mouse and key handlers are not subscribed again;
        /// the ones added at construction stay attached.
        /// </summary>
        public void ResetDrawObjsEvents()
        {
            drawCenter.Update = new NotifyEvent(Update);
            drawCenter.SetDrawingFrom(minView);

            drawInfoObj.OnCodeNumChange = new NotifyEvent(drawCenter.CodeNumChanged);

            drawCenter.DrawInfoObj.ConvertXtoN = new ConvertXtoN(this.ConvertXtoN);
            drawCenter.DrawInfoObj.ConvertYtoP = new ConvertYtoP(this.ConvertYtoP);
            drawCenter.DrawInfoObj.ConvertNtoX = new ConvertNtoX(this.ConvertNtoX);
            drawCenter.DrawInfoObj.ConvertPtoY = new ConvertPtoY(this.ConvertPtoY);
            drawCenter.DrawInfoObj.ContainsData = new ContainsData(this.ContainsData);
            drawCenter.DrawInfoObj.EOF = new EOF(this.EOF);
            drawCenter.DrawInfoObj.BOF = new BOF(this.BOF);
        }

        public void EndDrawLine()
        {
            if (DrawLineMode == AnalysisLineMode.NOT_DRAW)
            {
                return;
            }

            // Goes through the DrawLineMode setter rather than the center so that cursor, action
            // status and tier are restored.
            DrawLineMode = AnalysisLineMode.NOT_DRAW;
        }

        public AnalysisLineMode DrawLineMode
        {
            get
            {
                return DrawCenter.DrawingMode;
            }
            set
            {
                if (DrawCenter.DrawingMode != value)
                {
                    // The cursor is saved only when leaving NOT_DRAW, so switching from one tool
                    // straight to another keeps the cursor from before drawing began.
                    if (DrawCenter.DrawingMode == AnalysisLineMode.NOT_DRAW) operCursor = minView.Cursor;
                    DrawCenter.DrawingMode = value;
                    if (DrawCenter.DrawingMode == AnalysisLineMode.NOT_DRAW)
                    {
                        // Leaving drawing mode hides this diagram, turns the tier off and redraws
                        // the whole view plus its active objects.
                        Visible = false;
                        minView.ActionStatus = lastActionStatus;
                        minView.Cursor = operCursor;
                        minView.Tier = false;
                        minView.Draw();
                        minView.DrawActiveObjects();
                    }
                    else
                    {
                        Visible = true;
                        minView.Tier = true;

                        // Skipped when the view is already in DRAW. For example, switching tools A
                        // to B keeps the status saved before A instead of saving DRAW.
                        if (minView.ActionStatus != ActionStatus.DRAW)
                            lastActionStatus = minView.ActionStatus;
                        minView.ActionStatus = ActionStatus.DRAW;
                        minView.DrawTier();
                    }
                }
            }
        }

        public bool IsShowSystemLine
        {
            get
            {
                return drawCenter.IsShowSystemLine;
            }
            set
            {
                drawCenter.IsShowSystemLine = value;
                // Changing whether system lines show triggers a full view redraw, not just the
                // tier.
                minView.Draw();
            }
        }

        public void Draw(Graphics g)
        {
        }

        private float GetCursorPrice(int x, int y)
        {
            // Returns 0 for any y within one pixel of this diagram's top or bottom edge. With Top
            // at 10, y = 10 gives 0 while y = 11 is converted through the first portion.
            if (y < Top + 1 || y > Bottom - 1) return 0;

            return XYUtilityEx.GetData(y, minDiagram.Portions[0].Range, minDiagram.Portions[0].Offset, minDiagram.Portions[0].Bounds);
        }

        public void AppendContextMenuStrip(ContextMenuStrip menu)
        {
        }

    }
}
