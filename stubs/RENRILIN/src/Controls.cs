// Stand-in for the RENRILIN terminal's framework, namespace BRITEZA.RENRILIN.Controls: the chart, drawing and
// dialog types that the add-ins call, with only the members they call. XYUtility and XYUtilityEx map prices and
// indexes to pixels and back for real; the chart types only hold what the host sets on them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BRITEZA.RENRILIN.AddIn;
using BRITEZA.RENRILIN.Entity;

namespace BRITEZA.RENRILIN.Controls
{
    public interface IRTMinDiagram
    {
        void Draw(StockCode stock, Style style, Graphics g);
    }

    public class JChart
    {
    }

    public class Style
    {
        private Color tagColor = Color.Yellow;

        public Color TagColor
        {
            get { return tagColor; }
            set { tagColor = value; }
        }

        /// <summary>
        /// 在 bounds 的宽度内画一条水平线
        /// </summary>
        public void DrawHLine(float y, RectangleF bounds, Color color, DashStyle dashStyle, Graphics g)
        {
            using (Pen pen = new Pen(color))
            {
                pen.DashStyle = dashStyle;
                g.DrawLine(pen, bounds.Left, y, bounds.Right, y);
            }
        }
    }

    /// <summary>
    /// 图的一栏：Offset 为栏底的价格，Range 为栏高对应的价格区间
    /// </summary>
    public class PortionInfo
    {
        public float Range { get; set; }
        public float Offset { get; set; }
        public RectangleF Bounds { get; set; }
    }

    /// <summary>
    /// 横轴：N 为宽度等分的格数，Offset 为第一格的数据下标
    /// </summary>
    public class XYStatus
    {
        public int N { get; set; }
        public int Offset { get; set; }
    }

    public delegate void BoundsChanged(RectangleF bounds);

    public delegate void NotifyEvent(object sender);

    public delegate bool ConvertXtoN(float x, out int date, out int time);

    public delegate bool ConvertYtoP(float y, out float price);

    public delegate bool ConvertNtoX(int date, int time, out float x);

    public delegate bool ConvertPtoY(float price, out float y);

    public delegate bool ContainsData(int date, int time);

    public delegate bool EOF(int date, int time);

    public delegate bool BOF(int date, int time);

    /// <summary>
    /// 分时图：一天的分钟数据和它的各栏
    /// </summary>
    public class RTMinDiagram
    {
        private List<PortionInfo> portions = new List<PortionInfo>();
        private XYStatus xyStatus = new XYStatus();

        public event BoundsChanged portions0BoundChanged;

        public List<PortionInfo> Portions
        {
            get { return portions; }
        }

        public XYStatus XYStatus
        {
            get { return xyStatus; }
        }

        public RectangleF Bounds { get; set; }

        public MinuteDataItem[] Data { get; set; }

        public bool Vernier { get; set; }

        /// <summary>
        /// 图上这一天的日期 yyyyMMdd
        /// </summary>
        public int CurrentDate { get; set; }

        public int GetCurrentDateEx()
        {
            return CurrentDate;
        }
    }

    public class RTMinView : Control
    {
        public event EventHandler<DataEventArgs<StockData>> StockChanged;

        public ActionStatus ActionStatus { get; set; }

        public bool Tier { get; set; }

        public void Draw()
        {
            Invalidate();
        }

        public void DrawTier()
        {
            Invalidate();
        }

        public void DrawActiveObjects()
        {
            Invalidate();
        }
    }

    public class BoundsDiagram
    {
        private RectangleF bounds;

        public event BoundsChanged BoundsChanged;

        public bool Visible { get; set; }

        public float Top
        {
            get { return bounds.Top; }
        }

        public float Bottom
        {
            get { return bounds.Bottom; }
        }

        public void SetBounds(RectangleF bounds)
        {
            this.bounds = bounds;
            if (BoundsChanged != null)
                BoundsChanged(bounds);
        }
    }

    public class XYUtility
    {
        /// <summary>
        /// 价格 -> y：Offset 在栏底，Offset + Range 在栏顶
        /// </summary>
        public static float GetY(float value, float range, float offset, RectangleF bounds)
        {
            return bounds.Bottom - (value - offset) * bounds.Height / range;
        }
    }

    public class XYUtilityEx
    {
        /// <summary>
        /// x -> 数据下标：宽度等分为 n 格，第一格是下标 offset；左边以外为负数
        /// </summary>
        public static int GetIndex(float x, int n, int offset, RectangleF bounds)
        {
            return offset + (int)Math.Floor((x - bounds.X) * n / bounds.Width);
        }

        /// <summary>
        /// 数据下标 -> 该格中点的 x
        /// </summary>
        public static float GetX(int index, int n, int offset, RectangleF bounds)
        {
            return bounds.X + (index - offset + 0.5f) * bounds.Width / n;
        }

        /// <summary>
        /// y -> 价格
        /// </summary>
        public static float GetData(float y, float range, float offset, RectangleF bounds)
        {
            return offset + (bounds.Bottom - y) * range / bounds.Height;
        }

        public static float GetY(float value, float range, float offset, RectangleF bounds)
        {
            return XYUtility.GetY(value, range, offset, bounds);
        }
    }

    public enum AnalysisLineMode
    {
        NOT_DRAW,
        PEN_TOOLS,
        LINE        // 一笔画完的工具（直线）
    }

    public enum ActionStatus
    {
        NORMAL,
        DRAW
    }

    public enum DrawResizeMode
    {
        NONE,
        LEFT_TOP,
        RIGHT_BOTTOM,
        BODY,
        NODE
    }

    /// <summary>
    /// 画线共用的坐标换算和证券信息
    /// </summary>
    public class TDrawInfoObj
    {
        private static readonly TDrawInfoObj instance = new TDrawInfoObj();

        public static TDrawInfoObj Instance
        {
            get { return instance; }
        }

        public DataPeriods DataPeriods { get; set; }
        public NotifyEvent OnCodeNumChange { get; set; }
        public RectangleF Bounds { get; set; }
        public StockData SecurityData { get; set; }
        public ConvertXtoN ConvertXtoN { get; set; }
        public ConvertYtoP ConvertYtoP { get; set; }
        public ConvertNtoX ConvertNtoX { get; set; }
        public ConvertPtoY ConvertPtoY { get; set; }
        public ContainsData ContainsData { get; set; }
        public EOF EOF { get; set; }
        public BOF BOF { get; set; }
    }

    /// <summary>
    /// 共用的画线中心。这个替身不画线：它记下送到它这里的输入（Received），
    /// HasSelectedObject 回答 HitResult（没有画好的线，除非测试另设，什么也点不中）。
    /// </summary>
    public class TDrawCenter
    {
        private static readonly TDrawCenter instance = new TDrawCenter();

        public static TDrawCenter Instance
        {
            get { return instance; }
        }

        public readonly List<string> Received = new List<string>();
        public DrawResizeMode HitResult = DrawResizeMode.NONE;

        public Color Color { get; set; }
        public NotifyEvent Update { get; set; }
        public AnalysisLineMode DrawingMode { get; set; }
        public bool IsShowSystemLine { get; set; }
        public RTMinView DrawingFrom { get; private set; }

        public TDrawInfoObj DrawInfoObj
        {
            get { return TDrawInfoObj.Instance; }
        }

        public void SetDrawingFrom(RTMinView view)
        {
            DrawingFrom = view;
        }

        public void CodeNumChanged(object sender)
        {
        }

        public void MouseDown(object sender, MouseEventArgs e)
        {
            Received.Add("MouseDown");
        }

        public void MouseUp(object sender, MouseEventArgs e)
        {
            Received.Add("MouseUp");
        }

        public void MouseMove(object sender, MouseEventArgs e)
        {
            Received.Add("MouseMove");
        }

        public void MouseDBClick(object sender, MouseEventArgs e)
        {
            Received.Add("MouseDBClick");
        }

        public DrawResizeMode HasSelectedObject(int x, int y)
        {
            return HitResult;
        }

        public void CleanObjsSelected()
        {
            Received.Add("CleanObjsSelected");
        }

        public void Delete()
        {
            Received.Add("Delete");
        }
    }

    public class FrmDialogBase : Form
    {
        public bool DisplayLogo { get; set; }
    }

    /// <summary>
    /// 终端的浏览器控件；NewWindow 带着新窗口的地址
    /// </summary>
    public class JWebBrowser : WebBrowser
    {
        public new event EventHandler<DataEventArgs<string>> NewWindow;
    }
}
