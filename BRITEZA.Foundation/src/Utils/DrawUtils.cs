/*
 * Static GDI+ drawing helpers for solid, dashed and dotted lines, filled rectangles, aligned text,
 * split-size price numbers, crosses and circles. Helpers that build their own Pen, Brush or Font
 * dispose of it before returning, while those handed a Pen leave it with the caller, and DotLine
 * also changes that pen's dash settings. The text methods measure the string first and fall back
 * to drawing it inside the rectangle when it is too wide.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using BRITEZA.Foundation.Common;
namespace BRITEZA.Foundation.Utils {
	public static class DrawUtils {

		public static void Line(Graphics g , int x1 , int y1 , int x2 , int y2 , Color c , DashStyle ds , int LineWidth) {
			Pen p = new Pen(c);
			p.DashStyle = ds;
			p.Width = LineWidth;

			g.DrawLine(p , x1 , y1 , x2 , y2);
			p.Dispose();
		}

		public static void HorzLine(Graphics g , float x1 , float y , float x2 , Color c , DashStyle ds , int LineWidth) {
			Pen p = new Pen(c);
			p.DashStyle = ds;
			p.Width = LineWidth;
			g.DrawLine(p , x1 , y , x2 , y);
			p.Dispose();
		}

		public static void VertLine(Graphics g , float x , float y1 , float y2 , Color c , DashStyle ds , int LineWidth) {
			Pen p = new Pen(c);
			p.DashStyle = ds;
			p.Width = LineWidth;
			g.DrawLine(p , x , y1 , x , y2);
			p.Dispose();
		}

		public static void FillRect(Graphics g , RectangleF Rect , Color BackgdColor) {
			Pen p = new Pen(BackgdColor);
			g.FillRectangle(p.Brush , Rect);
			p.Dispose();
		}

		public static void DotHorzLine(Graphics g , float x1 , float y , float x2 , Color c , int Step) {
			float x;

			Brush b = new SolidBrush(c);
			Pen p = new Pen(b);
			p.Width = 1;
			p.Color = c;

			float start = Math.Min(x1 , x2);
			float end = Math.Max(x1 , x2);
			// Draws a short segment from x to x + 1 every Step pixels and stops before end; x1 10,
			// x2 20 and Step 3 put dots at 10, 13, 16 and 19. Step must be above zero or x never
			// reaches end.
			for (x = start; x < end; x += Step) {
				g.DrawLine(p , x , y , x + 1 , y);
			}
			p.Dispose();
			b.Dispose();
		}

		public static void DotVertLine(Graphics g , int x , int y1 , int y2 , Color c , int Step) {
			int y;

			Brush b = new SolidBrush(c);
			Pen p = new Pen(b);
			p.Width = 1;
			p.Color = c;

			// Unlike DotHorzLine, the far end is included, so y1 0, y2 6 and Step 3 give dots at
			// 0, 3 and 6.
			for (y = Math.Min(y1 , y2); y <= Math.Max(y1 , y2); y += Step) {
				g.DrawLine(p , x , y , x , y + 1);
			}
			p.Dispose();
			b.Dispose();
		}

		public static void DrawString(Graphics g , RectangleF Rect , string str , Font f , Brush brush , Align align) {

			SizeF sf = g.MeasureString(str , f);
			// Too-wide text goes to the rectangle overload of Graphics.DrawString, which lays it
			// out inside Rect.
			if (sf.Width > Rect.Width) {
				g.DrawString(str , f , brush , Rect);
				return;
			}

			float x;

			// Only Left, Mid and Right are handled; Align.unKnow matches no case and draws
			// nothing.
			switch (align) {
				case Align.Left: {
					g.DrawString(str , f , brush , Rect);
					return;
				}
				case Align.Mid: {
					// Offset is measured from Rect.Left, e.g. left 100, width 100 and text 40
					// give x = 130.
					x = Rect.Left + (Rect.Width - sf.Width) / 2;
					g.DrawString(str , f , brush , x , Rect.Top);

					return;
				}
				case Align.Right: {
					x = Rect.Right - sf.Width;
					g.DrawString(str , f , brush , x , Rect.Top);

					return;
				}
			}
		}

		private static void DrawStringLayer(Graphics g , Layer layer , string Msg , Font f , Brush brush , float x , RectangleF rect , SizeF size) {
			float y;
			// y is the text top: for top 0, height 20 and text height 12, Mid gives 4 and Bottom
			// gives 8; Layer.unKnow draws nothing.
			switch (layer) {
				case Layer.Top: {
					g.DrawString(Msg , f , brush , x , rect.Top);
					return;
				}
				case Layer.Mid: {
					y = rect.Top + (rect.Height - size.Height) / 2;
					g.DrawString(Msg , f , brush , x , y);
					return;
				}
				case Layer.Bottom: {
					y = rect.Bottom - size.Height;
					g.DrawString(Msg , f , brush , x , y);
					return;
				}
			}
		}


		/// <summary>
		/// Same measuring and fallback as the Align-only overload, but each alignment picks x and
		/// then leaves y to DrawStringLayer.
		/// </summary>
		public static void DrawString(Graphics g , RectangleF Rect , string Msg , Font f , Brush brush , Align align , Layer layer) {
			float x;

			SizeF size = g.MeasureString(Msg , f);
			if (size.Width > Rect.Width) {
				g.DrawString(Msg , f , brush , Rect);
				return;
			}

			switch (align) {
				case Align.Left: {
					x = Rect.Left;
					DrawStringLayer(g , layer , Msg , f , brush , x , Rect , size);
					return;
				}
				case Align.Mid: {
					// Left 100, width 100 and text 40 give x = 130 for Mid and x = 160 for Right.
					x = Rect.Left + (Rect.Width - size.Width) / 2;
					DrawStringLayer(g , layer , Msg , f , brush , x , Rect , size);
					return;
				}
				case Align.Right: {
					x = Rect.Right - size.Width;
					DrawStringLayer(g , layer , Msg , f , brush , x , Rect , size);
					return;
				}
			}
		}

		public static void DrawRect(Graphics g , Rectangle Rect , Color BoardColor , Color BackgdColor) {

		}

		public static void DrawArrow(Graphics g , Rectangle Rect , int X , int Y , bool IsPointRight , Color c) {

		}

		/// <summary>
		/// 绘制价格：前面的整数部分是大字体， 后面的小数部分是小字体.
		/// Value :灃点数.
		/// IsBStock是否按1000为单位
		/// </summary>

		public static void DrawTwoPartsFloat0_Left(Graphics g , float Value , float x , float y , Color c , bool IsBStock , bool WithPercentMark) {
			int scaled = 0;
			int intPart = 0;
			int fracPart = 0;
			string sIntPart = string.Empty;
			string sFracPart = string.Empty;

			// The cast to int truncates instead of rounding, so digits past the kept ones are
			// dropped.
			if (!IsBStock || WithPercentMark) {//不按1000处理.
				// Value 12.345 gives scaled 1234, so "12" is drawn large and "34" small; D2 keeps
				// zeros, so 12.05 draws "05".
				scaled = (int)Math.Abs(Value * 100);
				intPart = scaled / 100;
				fracPart = scaled % 100;
				sIntPart = intPart.ToString();
				sFracPart = string.Format("{0:D2}" , fracPart);
			}
			else {
				// IsBStock without a percent mark keeps three digits: 1.5 gives scaled 1500, drawn
				// as "1" and "500".
				scaled = (int)Math.Abs(Value * 1000);
				intPart = scaled / 1000;
				fracPart = scaled % 1000;
				sIntPart = string.Format("{0:D}" , intPart);
				sFracPart = string.Format("{0:D3}" , fracPart);
			}

			// Abs removed the sign, so it is restored from Value; -0.004 still draws "-0" followed
			// by "00".
			if (Value < 0) {
				sIntPart = '-' + sIntPart;
			}
			if (WithPercentMark) {
				sFracPart += "%";
			}

			Font f1 = new Font("Verdana" , 9);
			Brush b1 = new SolidBrush(c);
			Font f2 = new Font("Verdana" , 8 , FontStyle.Underline);
			g.DrawString(sIntPart , f1 , b1 , x , y);

			// The fraction starts where the measured integer part ends, so the two fonts sit side
			// by side at the same y.
			float x2 = x + g.MeasureString(sIntPart , f1).Width;
			g.DrawString(sFracPart , f2 , b1 , x2 , y);
			f1.Dispose();
			f2.Dispose();
			b1.Dispose();
		}

		/// <summary>
		/// Each arm spans halfLength on both sides, so the cross is 2 * halfLength wide and tall.
		/// </summary>
		public static void DrawCross(Graphics g , Pen pen , float x , float y , float halfLength) {
			g.DrawLine(pen , x - halfLength , y , x + halfLength , y);
			g.DrawLine(pen , x , y - halfLength , x , y + halfLength);
		}

		public static void DrawRound(Graphics g , Pen pen , float x , float y , float radii , bool IsFill) {
			// (x, y) is the top-left of the bounding box, not the center: x 10, y 10 and radii 5
			// give a circle centered at 15, 15.
			RectangleF r = new RectangleF(x , y , radii * 2 , radii * 2);
			if (!IsFill) {
				g.DrawEllipse(pen , r);
			}
			else {
				g.FillEllipse(pen.Brush , r);
			}
		}

		//-------------------------------------------------
		//绘制虚线
		//-------------------------------------------------
		public static void DotLine(Graphics g , Pen pen , float x , float y , float x0 , float y0 , int dashLength , int gapLength) {
			// The caller's pen keeps the Custom style and this pattern after the call.
			pen.DashStyle = DashStyle.Custom;
			// Dash and gap lengths are scaled by the pen width.
			pen.DashPattern = new float[2] { dashLength , gapLength };
			g.DrawLine(pen , x , y , x0 , y0);
		}
	}
}
