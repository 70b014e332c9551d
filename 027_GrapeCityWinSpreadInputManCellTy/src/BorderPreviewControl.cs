/*
 * Paints a preview of a four-sided character-box border inside a user control. OnPaint calls
 * DrawBorder, which takes the client area shrunk by one pixel and draws the left, right, top and
 * bottom sides in that order through InnerDrawBorderLine. For each side, the Line's Style picks
 * the pen's dash pattern. Its LineWidth picks one of three forms: one stroke, two adjacent strokes
 * shaded for embossed or engraved looks, or two strokes two pixels apart. The Border getter
 * creates a single-line default on first read, so painting always has a border to draw.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using PaintEventArgs = System.Windows.Forms.PaintEventArgs;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	internal class BorderPreviewControl : UserControl
	{
		/// <summary>
		/// Tells InnerDrawBorderLine which way "inward" is when it shifts a side's second stroke.
		/// </summary>
		private enum BorderPosition
		{
			Left,
			Right,
			Top,
			Bottom
		}

		private CharBoxBorder _border;
		private CharBoxStyle _style;

		public BorderPreviewControl()
			: base()
		{
		}

		public CharBoxBorder Border
		{
			get
			{
				// A null border, either never set or set to null, is replaced on the next read by
				// a single line in the ActiveBorder color.
				if (_border == null)
				{
					_border = new CharBoxBorder(new Line(LineStyle.Single, SystemColors.ActiveBorder));
				}

				return _border;
			}

			set
			{
				_border = value;
			}
		}

		public CharBoxStyle Style
		{
			get
			{
				return _style;
			}

			set
			{
				_style = value;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Rectangle r1 = new Rectangle(Point.Empty, Size);
			Padding padding = new Padding(Border.Left.LineWidth, Border.Top.LineWidth, Border.Right.LineWidth, Border.Bottom.LineWidth);
			Rectangle r2 = Alignmentor.DeflateRectangle(r1, padding);
			DrawBorder(e);

			System.Drawing.Drawing2D.GraphicsState state = e.Graphics.Save();
			e.Graphics.IntersectClip(r1);
			e.ClipRectangle.Intersect(r1);
			e.Graphics.Restore(state);

			base.OnPaint(e);
		}

		internal void DrawBorder(PaintEventArgs e)
		{
			Rectangle bounds = new Rectangle(Point.Empty, Size);
			// Rectangle.Right and Bottom are one past the last pixel, so shrinking by one keeps
			// the right and bottom strokes visible; a 100x50 control gives corners (0,0) and
			// (99,49).
			bounds.Width -= 1;
			bounds.Height -= 1;
			Graphics g = e.Graphics;
			if (GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.ComponentRender.IsValidBounds(bounds))
			{
				CharBoxBorder border = Border;
				// The left and right sides get the top and bottom sides as their neighbours at the
				// start and end points; the top and bottom sides get the left and right sides.
				Point topLeft = new Point(bounds.Left, bounds.Top);
				Point bottomLeft = new Point(bounds.Left, bounds.Bottom);
				Point topRight = new Point(bounds.Right, bounds.Top);
				Point bottomRight = new Point(bounds.Right, bounds.Bottom);
				//left
				InnerDrawBorderLine(g, border.Left, topLeft, bottomLeft, BorderPosition.Left, border.Top, border.Bottom);
				//right
				InnerDrawBorderLine(g, border.Right, topRight, bottomRight, BorderPosition.Right, border.Top, border.Bottom);
				//top
				InnerDrawBorderLine(g, border.Top, topLeft, topRight, BorderPosition.Top, border.Left, border.Right);
				//bottom
				InnerDrawBorderLine(g, border.Bottom, bottomLeft, bottomRight, BorderPosition.Bottom, border.Left, border.Right);
			}
		}

		/// <summary>
		/// Draws one side; aheadLine is the neighbouring side at startPoint and behindLine the one
		/// at endPoint, and they are used only when LineWidth is neither 1 nor 2.
		/// </summary>
		private void InnerDrawBorderLine(Graphics graphics, Line line, Point startPoint, Point endPoint, BorderPosition position, Line aheadLine, Line behindLine)
		{
			if (line.Style == LineStyle.None)
			{
				return;
			}

			int offsetX = 0, offsetY = 0;
			// The pen stays one pixel wide; wider lines are built from extra one-pixel strokes.
			Pen pen = new Pen(line.Color, 1f);
			switch (line.Style)
			{
				case LineStyle.Dash:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
					break;
				case LineStyle.Dotted:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
					break;
				case LineStyle.DashDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
					break;
				case LineStyle.DashDotDot:
					pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
					break;
				case LineStyle.CustomDash:
					// The pattern is in pen-width units, giving a 2-pixel dash and a 2-pixel gap.
					pen.DashPattern = new float[] { 2, 2 };
					break;
			}

			if (line.LineWidth == 1)
			{
				graphics.DrawLine(pen, startPoint, endPoint);
			}
			else if (line.LineWidth == 2)
			{
				// Embossed draws white on the outer stroke of the left and top sides and on the
				// inner stroke of the bottom and right sides; Engraved does the reverse. For
				// example, an embossed left side is white at x=0 and line.Color at x=1.
				if ((line.Style == LineStyle.Embossed && (position == BorderPosition.Left || position == BorderPosition.Top))
					|| (line.Style == LineStyle.Engraved && (position == BorderPosition.Bottom || position == BorderPosition.Right)))
				{
					pen.Color = Color.White;
				}

				graphics.DrawLine(pen, startPoint, endPoint);

				// Shifts one pixel inward, so the second stroke lies directly beside the first.
				switch (position)
				{
					case BorderPosition.Left:
						startPoint.Offset(1, 0);
						endPoint.Offset(1, 0);
						break;
					case BorderPosition.Right:
						startPoint.Offset(-1, 0);
						endPoint.Offset(-1, 0);
						break;
					case BorderPosition.Top:
						startPoint.Offset(0, 1);
						endPoint.Offset(0, 1);
						break;
					case BorderPosition.Bottom:
						startPoint.Offset(0, -1);
						endPoint.Offset(0, -1);
						break;
				}

				// Resets the color, because the outer stroke may have switched it to white.
				pen.Color = line.Color;
				if ((line.Style == LineStyle.Embossed && (position == BorderPosition.Bottom || position == BorderPosition.Right))
					|| (line.Style == LineStyle.Engraved && (position == BorderPosition.Left || position == BorderPosition.Top)))
				{
					pen.Color = Color.White;
				}

				graphics.DrawLine(pen, startPoint, endPoint);
			}
			else
			{
				// Any other width draws the outer stroke, then a second stroke two pixels inward,
				// leaving a one-pixel gap.
				graphics.DrawLine(pen, startPoint, endPoint);
				Point point1 = startPoint;
				Point point2 = endPoint;
				switch (position)
				{
					case BorderPosition.Left:
					case BorderPosition.Right:
						if (position == BorderPosition.Left)
						{
							offsetX = 2;
						}
						else
						{
							offsetX = -2;
						}

						offsetY = 0;
						// When the neighbouring top or bottom side is DoubleLine, that end of the
						// inner stroke is pulled in by 2 pixels.
						if (aheadLine.Style == LineStyle.DoubleLine)
						{
							offsetY = 2;
						}

						point1.Offset(offsetX, offsetY);
						offsetY = 0;
						if (behindLine.Style == LineStyle.DoubleLine)
						{
							offsetY = 2;
						}

						point2.Offset(offsetX, -offsetY);
						break;
					case BorderPosition.Top:
					case BorderPosition.Bottom:
						offsetX = 0;
						if (position == BorderPosition.Top)
						{
							offsetY = 2;
						}
						else
						{
							offsetY = -2;
						}

						// Each end of the inner stroke is pulled in by the neighbour's width,
						// capped at 2 for width 3; a left width of 1 starts it at x=1, and 2 or 3
						// starts it at x=2.
						int aheadLineWidth = aheadLine.LineWidth;
						if (aheadLineWidth == 3)
						{
							offsetX = 2;
						}
						else
						{
							offsetX = aheadLineWidth;
						}

						point1.Offset(offsetX, offsetY);
						offsetX = 0;
						int behindLineWidth = behindLine.LineWidth;
						if (behindLineWidth == 3)
						{
							offsetX = 2;
						}
						else
						{
							offsetX = behindLineWidth;
						}

						point2.Offset(-offsetX, offsetY);
						break;
				}

				graphics.DrawLine(pen, point1, point2);
			}

			// The early return for LineStyle.None happens before the pen exists, so only this path
			// needs to dispose it.
			pen.Dispose();
		}
	}
}
