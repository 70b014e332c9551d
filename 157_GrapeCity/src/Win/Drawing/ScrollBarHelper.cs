/*
 * Draws scroll-bar parts. Two wrappers forward to a themed thumb-button painter, differing only in
 * the first flag they pass. DrawDoubleArrow draws a two-chevron arrow centred in a rectangle. The
 * glyph starts as two 13-point staircase tables for an upward arrow, is flipped or transposed into
 * the requested direction, scaled through DpiHelper, and drawn with a Graphics created on the
 * wrapper's device context.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Drawing;
using GrapeCity.Win.Windows;
using ColorData = GrapeCity.Win.Views.CalendarHelper.ColorData;
using XPThemes = GrapeCity.Win.Views.XPThemes;

namespace GrapeCity.Win.Drawing {
	internal sealed partial class ScrollBarHelper {
		public static void DrawHorizontalThumbButtonXPTheme(XPThemes XPTheme, Graphics32 g, FlatStyle flatStyle, Rectangle rect, ButtonState state, ColorData colorData) {
			DrawThumbButtonXPTheme(XPTheme, g, flatStyle, rect, state, colorData, false, true, true);
		}

		public static void DrawVerticalThumbButtonXPTheme(XPThemes XPTheme, Graphics32 g,  FlatStyle flatStyle, Rectangle rect, ButtonState state, ColorData colorData) {
			DrawThumbButtonXPTheme(XPTheme, g, flatStyle, rect, state, colorData, true, true, true);
		}

		public static void DrawDoubleArrow(Graphics32 g, FlatStyle flatStyle, Rectangle rect, 
			ButtonState buttonState, ButtonSymbols type, Color color) {
			if (rect.Width <= 0 || rect.Height <= 0)
				return;
			bool isFlat = ((buttonState & ButtonState.Inactive) == ButtonState.Inactive);
			bool isPushed = (buttonState & ButtonState.Pushed) == ButtonState.Pushed;

			Rectangle loc = rect;
			// A pushed button is drawn one pixel down and right, except in flat style or when the
			// Inactive flag is set.
			if (flatStyle != FlatStyle.Flat && !isFlat && isPushed) {
				loc.Offset(1,1);
			}
			DrawStaticDoubleArrow(g, flatStyle, loc, buttonState, type, color);
		}

		private static void DrawStaticDoubleArrow(Graphics32 g, FlatStyle flatStyle, Rectangle rect, 
			ButtonState buttonState, ButtonSymbols type, Color color) {
			#region initialize points
			int i;

			bool horz;
			bool vert;

			// A null wrapper raises ArgumentException rather than being skipped.
			if (g == null)
				throw new ArgumentException();

			float penWidth = 1.0f;

			// Only the bits of ButtonSymbols.Down are compared. Up keeps the tables as built and
			// Down flips them vertically. Right flips and then swaps X and Y, so the apex points
			// right; any other value only swaps, so the apex points left.
			if ((type & ButtonSymbols.Down) == ButtonSymbols.Right) {
				horz = false;
				vert = false;
			} else if ((type & ButtonSymbols.Down) == ButtonSymbols.Up) {
				horz = true;
				vert = true;
			} else if ((type & ButtonSymbols.Down) == ButtonSymbols.Down) {
				horz = true;
				vert = false;
			} else {
				horz = false;
				vert = true;
			}

			// Each table is a staircase chevron with its apex at index 6. pt1 spans rows 0 to 3
			// and pt2 rows 4 to 7, so the upright glyph is 7 wide and 8 tall.
			Point[] pt1= new Point[13], pt2 = new Point[13];
			pt1[0].X = 0;
			pt1[0].Y = 3;
			
			pt1[1].X = 1;
			pt1[1].Y = 3;
			
			pt1[2].X = 1;
			pt1[2].Y = 2;
			
			pt1[3].X = 2;
			pt1[3].Y = 2;
			
			pt1[4].X = 2;
			pt1[4].Y = 1;

			pt1[5].X = 3;
			pt1[5].Y = 1;
			
			pt1[6].X = 3;
			pt1[6].Y = 0;

			pt1[7].X = 3;
			pt1[7].Y = 1;
			
			pt1[8].X = 4;
			pt1[8].Y = 1;
			
			pt1[9].X = 4;
			pt1[9].Y = 2;
			
			pt1[10].X = 5;
			pt1[10].Y = 2;
			
			pt1[11].X = 5;
			pt1[11].Y = 3;

			pt1[12].X = 6;
			pt1[12].Y = 3;

			pt2[0].X = 0;
			pt2[0].Y = 7;
			
			pt2[1].X = 1;
			pt2[1].Y = 7;
			
			pt2[2].X = 1;
			pt2[2].Y = 6;
			
			pt2[3].X = 2;
			pt2[3].Y = 6;
			
			pt2[4].X = 2;
			pt2[4].Y = 5;

			pt2[5].X = 3;
			pt2[5].Y = 5;
			
			pt2[6].X = 3;
			pt2[6].Y = 4;

			pt2[7].X = 3;
			pt2[7].Y = 5;
			
			pt2[8].X = 4;
			pt2[8].Y = 5;
			
			pt2[9].X = 4;
			pt2[9].Y = 6;
			
			pt2[10].X = 5;
			pt2[10].Y = 6;
			
			pt2[11].X = 5;
			pt2[11].Y = 7;

			pt2[12].X = 6;
			pt2[12].Y = 7;

			if (!vert) {
				for (i = 0; i<13; i++) {      
					pt1[i].Y = 7 - pt1[i].Y;
					pt2[i].Y = 7 - pt2[i].Y;
				}
			}
			
			if (!horz) {
				for (i = 0; i<13; i++) {      
					int temp = pt1[i].X;
					pt1[i].X = pt1[i].Y;
					pt1[i].Y = temp;

					temp = pt2[i].X;
					pt2[i].X = pt2[i].Y;
					pt2[i].Y = temp;
				}
			}

			// Centres the glyph box, which is 7x8 upright or 8x7 once transposed. Example: a 15x15
			// rect at (0,0) with no scaling and an upward arrow gives x = 4, y = 3.
			int x = rect.Left + (rect.Width - DpiHelper.ScaleX((horz) ? (7) : (8))) / 2;
			int y = rect.Top + (rect.Height - DpiHelper.ScaleY((horz) ? (8) : (7))) / 2;

			for (i = 0; i<13; i++) {
				pt1[i].X = x + DpiHelper.ScaleX(pt1[i].X);
				pt1[i].Y = y + DpiHelper.ScaleY(pt1[i].Y);
				pt2[i].X = x + DpiHelper.ScaleX(pt2[i].X);
				pt2[i].Y = y + DpiHelper.ScaleY(pt2[i].Y);
			}
			
			#endregion

			System.Drawing.Graphics thiscount = System.Drawing.Graphics.FromHdc(g.Hdc);

			System.Drawing.Pen pen = new System.Drawing.Pen(color, penWidth);
	
			// With DPI scaling, each chevron is drawn as two straight strokes through its ends and
			// apex with a scaled pen. Otherwise the 12 one-pixel steps are drawn one by one.
			if (DpiHelper.IsScalingRequired) {
				pen.Width = (float)DpiHelper.ScaleX(pen.Width);
				thiscount.DrawLines(pen, new Point[]{new Point(pt1[0].X, pt1[0].Y), new Point(pt1[6].X, pt1[6].Y), new Point(pt1[12].X, pt1[12].Y)});                
				thiscount.DrawLines(pen, new Point[]{new Point(pt2[0].X, pt2[0].Y), new Point(pt2[6].X, pt2[6].Y), new Point(pt2[12].X, pt2[12].Y)});
			} else {
				for (i = 1; i < 13; i++) 
				{
					thiscount.DrawLine(pen, new Point(pt1[i - 1].X, pt1[i - 1].Y), 
						new Point(pt1[i].X, pt1[i].Y));
					thiscount.DrawLine(pen, new Point(pt2[i - 1].X, pt2[i - 1].Y), 
						new Point(pt2[i].X, pt2[i].Y));
				}
			}

			thiscount.Dispose();
			pen.Dispose();


		}

	}
}
