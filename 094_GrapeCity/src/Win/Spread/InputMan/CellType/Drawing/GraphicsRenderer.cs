/*
 * Drawing helpers for subclasses that trim fills and lines to the Graphics clip region before
 * passing them to Graphics. They also draw small triangular arrows, optionally with a bar at the
 * tip, centred in a rectangle. Each arrow is built from single-pixel-wide DrawLine calls, one row
 * or column per step, so every stroke goes through the same clamping. Pens and brushes created
 * here are disposed at the end of each call, while the Graphics stays owned by the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Drawing
{
	/// <summary>
	/// Class provides basic drawing methods.
	/// </summary>
	internal class GraphicsRenderer
	{
		#region Methods 

		/// <summary>
		/// Convenience overload; the rectangle built from the four values is clipped in the
		/// Rectangle overload.
		/// </summary>
		protected void FillRectangle(Graphics graphics, Brush brush, int left, int top, int width, int height) 
		{
			FillRectangle(graphics, brush, new Rectangle(left, top, width, height));
		}

	    protected void FillRectangle(Graphics graphics, Brush brush, Rectangle rectangle)
	    {
	        // Rectangle.Ceiling rounds the float clip bounds up to whole pixels. When the two
	        // rectangles do not overlap, Intersect leaves an empty rectangle and nothing is
	        // painted. Example: clip 0,0,100,50 and rectangle -10,40,30,30 becomes 0,40,20,10.
	        rectangle.Intersect(Rectangle.Ceiling(graphics.ClipBounds));
	        graphics.FillRectangle(brush, rectangle);
	    }

		protected void FillRectangle(Graphics graphics, Color color, int left, int top, int width, int height) 
		{
			FillRectangle(graphics, color, new Rectangle(left, top, width, height));
		}

		/// <summary>
		/// Color overload builds its own brush for the single fill.
		/// </summary>
		protected void FillRectangle(Graphics graphics, Color color, Rectangle rectangle) 
		{
			// The temporary brush is disposed right after the fill, so repeated calls do not keep
			// brushes alive.
			Brush brush = new SolidBrush(color);
			FillRectangle(graphics, brush, rectangle);
			brush.Dispose();
		}

		protected void DrawLine(Graphics graphics, Pen pen, int x1, int y1, int x2, int y2)
		{
			// Only vertical and horizontal lines are clamped to the clip rectangle; diagonal lines
			// keep their endpoints and reach the span check below unchanged.
			Rectangle bounds = Rectangle.Ceiling(graphics.ClipBounds);
			if (x1 == x2)
			{
				// A vertical line whose x lies outside the clip's left and right edges is skipped
				// entirely; otherwise each y end is clamped into Top..Bottom. Example: clip
				// 0,0,100,50 turns (10,-20)-(10,80) into (10,0)-(10,50).
				if (x1 < bounds.Left || x1 > bounds.Right)
				{
					return;
				}
				if (y1 < bounds.Top)
				{
					y1 = bounds.Top;
				}
				else if (y1 > bounds.Bottom)
				{
					y1 = bounds.Bottom;
				}
				if (y2 < bounds.Top)
				{
					y2 = bounds.Top;
				}
				else if (y2 > bounds.Bottom)
				{
					y2 = bounds.Bottom;
				}
			}
			else if (y1 == y2)
			{
				// Horizontal lines follow the same rule with the axes swapped.
				if (y1 < bounds.Top || y1 > bounds.Bottom)
				{
					return;
				}
				if (x1 < bounds.Left)
				{
					x1 = bounds.Left;
				}
				else if (x1 > bounds.Right)
				{
					x1 = bounds.Right;
				}
				if (x2 < bounds.Left)
				{
					x2 = bounds.Left;
				}
				else if (x2 > bounds.Right)
				{
					x2 = bounds.Right;
				}
			}
			// The differences are taken in long so that subtracting far-apart ints cannot
			// overflow. The branch runs only when both the x and the y span exceed int.MaxValue /
			// 2, which a vertical or horizontal line never does because one of its spans is zero.
			if ((System.Math.Abs((long)x1 - x2) > 1073741823) && (System.Math.Abs((long)y1 - y2) > 1073741823))
			{
				// Halving each coordinate before adding keeps the midpoint inside int range, where
				// (x1 + x2) / 2 could overflow.
				Point point = new Point((x1 / 2) + (x2 / 2), (y1 / 2) + (y2 / 2));
				// If the midpoint and the first end lie beyond the same clip edge, the half from
				// the first end to the midpoint is outside the clip, so the first end moves to the
				// midpoint.
				if (((point.X < bounds.Left) && (x1 < bounds.Left)) ||
					((point.X > bounds.Right) && (x1 > bounds.Right)) ||
					((point.Y < bounds.Top) && (y1 < bounds.Top)) ||
					((point.Y > bounds.Bottom) && (y1 > bounds.Bottom)))
				{
					x1 = point.X;
					y1 = point.Y;
				}
				else if (((point.X < bounds.Left) && (x2 < bounds.Left)) ||
					((point.X > bounds.Right) && (x2 > bounds.Right)) ||
					((point.Y < bounds.Top) && (y2 < bounds.Top)) ||
					((point.Y > bounds.Bottom) && (y2 > bounds.Bottom)))
				{
					// The same test on the second end moves that end to the midpoint instead.
					x2 = point.X;
					y2 = point.Y;
				}
				else
				{
					// Otherwise both ends move about a quarter of the way toward each other. The
					// second end uses the already moved first end, and this shortening happens
					// only once per call.
					x1 += (x2 / 4) - (x1 / 4);
					y1 += (y2 / 4) - (y1 / 4);
					x2 += (x1 / 4) - (x2 / 4);
					y2 += (y1 / 4) - (y2 / 4);
				}
			}
			graphics.DrawLine(pen, x1, y1, x2, y2);
		}

		/// <summary>
		/// Point overload that forwards to the clipping version.
		/// </summary>
		protected void DrawLine(Graphics graphics, Pen pen, Point point1, Point point2)
		{
			DrawLine(graphics, pen, point1.X, point1.Y, point2.X, point2.Y);
		}

	    protected void DrawLeftArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        // edge is a quarter of the shorter side and the triangle covers 2*edge-1 rows.
	        // Example: a 16x16 rectangle at 0,0 gives edge 4, x 5 and y 7. The bar is drawn at x 4
	        // over y 4..10, the tip then moves to x 6, and the base column lands at x 9, leaving a
	        // one-pixel gap at x 5. A rectangle under 4 pixels gives edge 0, so no rows are drawn.
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1 - edge)/2;
	        var y = rectangle.Top + (rectangle.Height - 1)/2;
	        // GetNearestColor picks the closest colour the device can show; the pen is disposed
	        // after all strokes.
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            x--;
	            DrawLine(graphics, pen, x, y - edge + 1, x, y + edge - 1);
	            x += 2;
	            var top = 0;
	            var bottom = edge;
	            // The lower half draws rows y..y+edge-1. top and bottom are narrowed to the rows
	            // inside VisibleClipBounds, and bottom becomes 0 when the whole half lies above or
	            // below it, so the loop draws nothing.
	            if ((y + bottom < graphics.VisibleClipBounds.Top) || (y + top > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y + bottom > graphics.VisibleClipBounds.Bottom)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Bottom - y;
	            }
	            if (y + top < graphics.VisibleClipBounds.Top)
	            {
	                top = (int) graphics.VisibleClipBounds.Top - y;
	            }
	            // Each row runs from the slanted edge at x+index to the fixed base column
	            // x+edge-1, so rows shorten away from y; with edge 4 they are 4, 3, 2 and 1 pixels
	            // long.
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y + index, x + edge - 1, y + index);
	            }
	            top = 0;
	            bottom = edge;
	            // The upper half mirrors this for rows y-index. When y is below the clip bottom,
	            // top skips the rows still below it, and bottom stops the loop at the clip top.
	            if ((y - top < graphics.VisibleClipBounds.Top) || (y - bottom > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y - top > graphics.VisibleClipBounds.Bottom)
	            {
	                top = y - (int) graphics.VisibleClipBounds.Bottom;
	            }
	            if (y - bottom < graphics.VisibleClipBounds.Top)
	            {
	                bottom = y - (int) graphics.VisibleClipBounds.Top;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y - index, x + edge - 1, y - index);
	            }
	            // The base column closes the triangle over the full height y-edge+1..y+edge-1 and
	            // relies on DrawLine's own clamping rather than on top and bottom.
	            DrawLine(graphics, pen, x + edge - 1, y - edge + 1, x + edge - 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Mirror of the left arrow: x sits right of centre, the bar goes one pixel right of it,
	    /// and the tip moves two pixels left, so rows run leftward from x-index to the base at
	    /// x-edge+1. For a 16x16 rectangle at 0,0 the bar is at x 10, the tip at x 8 and the base
	    /// at x 5.
	    /// </summary>
	    protected void DrawRightArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1 + edge)/2;
	        var y = rectangle.Top + (rectangle.Height - 1)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            x++;
	            DrawLine(graphics, pen, x, y - edge + 1, x, y + edge - 1);
	            x -= 2;
	            var top = 0;
	            var bottom = edge;
	            if ((y + bottom < graphics.VisibleClipBounds.Top) || (y + top > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y + bottom > graphics.VisibleClipBounds.Bottom)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Bottom - y;
	            }
	            if (y + top < graphics.VisibleClipBounds.Top)
	            {
	                top = (int) graphics.VisibleClipBounds.Top - y;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y + index, x - edge + 1, y + index);
	            }
	            top = 0;
	            bottom = edge;
	            if ((y - top < graphics.VisibleClipBounds.Top) || (y - bottom > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y - top > graphics.VisibleClipBounds.Bottom)
	            {
	                top = y - (int) graphics.VisibleClipBounds.Bottom;
	            }
	            if (y - bottom < graphics.VisibleClipBounds.Top)
	            {
	                bottom = y - (int) graphics.VisibleClipBounds.Top;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y - index, x - edge + 1, y - index);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y - edge + 1, x - edge + 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// The vertical arrows swap x and y: rows become columns, clipping uses the Left and Right
	    /// of VisibleClipBounds, and the bar is horizontal. Here the bar sits one pixel above the
	    /// shifted y and the tip two pixels below the bar, with columns running down to the base
	    /// row y+edge-1; for a 16x16 rectangle the bar is row 4, the tip row 6 and the base row 9.
	    /// </summary>
	    protected void DrawUpArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1)/2;
	        var y = rectangle.Top + (rectangle.Height - 1 - edge)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            y--;
	            DrawLine(graphics, pen, x - edge + 1, y, x + edge - 1, y);
	            y += 2;
	            var top = 0;
	            var bottom = edge;
	            if ((x + bottom < graphics.VisibleClipBounds.Left) || (x + top > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x + bottom > graphics.VisibleClipBounds.Right)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Right - x;
	            }
	            if (x + top < graphics.VisibleClipBounds.Left)
	            {
	                top = (int) graphics.VisibleClipBounds.Left - x;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y + index, x + index, y + edge - 1);
	            }
	            top = 0;
	            bottom = edge;
	            if ((x - top < graphics.VisibleClipBounds.Left) || (x - bottom > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x - top > graphics.VisibleClipBounds.Right)
	            {
	                top = x - (int) graphics.VisibleClipBounds.Right;
	            }
	            if (x - bottom < graphics.VisibleClipBounds.Left)
	            {
	                bottom = x - (int) graphics.VisibleClipBounds.Left;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y + index, x - index, y + edge - 1);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y + edge - 1, x + edge - 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Mirror of the up arrow: the bar is one pixel below the shifted y, the tip two pixels
	    /// above the bar, and columns run up from y-index to the base row y-edge+1.
	    /// </summary>
	    protected void DrawDownArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1)/2;
	        var y = rectangle.Top + (rectangle.Height - 1 + edge)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            y++;
	            DrawLine(graphics, pen, x - edge + 1, y, x + edge - 1, y);
	            y -= 2;
	            var top = 0;
	            var bottom = edge;
	            if ((x + bottom < graphics.VisibleClipBounds.Left) || (x + top > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x + bottom > graphics.VisibleClipBounds.Right)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Right - x;
	            }
	            if (x + top < graphics.VisibleClipBounds.Left)
	            {
	                top = (int) graphics.VisibleClipBounds.Left - x;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y - index, x + index, y - edge + 1);
	            }
	            top = 0;
	            bottom = edge;
	            if ((x - top < graphics.VisibleClipBounds.Left) || (x - bottom > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x - top > graphics.VisibleClipBounds.Right)
	            {
	                top = x - (int) graphics.VisibleClipBounds.Right;
	            }
	            if (x - bottom < graphics.VisibleClipBounds.Left)
	            {
	                bottom = x - (int) graphics.VisibleClipBounds.Left;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y - index, x - index, y - edge + 1);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y - edge + 1, x + edge - 1, y - edge + 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Same triangle as DrawLeftArrowWithEndLine but without the bar, so the tip stays at x
	    /// itself; for a 16x16 rectangle at 0,0 the rows span x 5..8 and y 4..10.
	    /// </summary>
	    protected void DrawLeftArrow(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1 - edge)/2;
	        var y = rectangle.Top + (rectangle.Height - 1)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            var top = 0;
	            var bottom = edge;
	            if ((y + bottom < graphics.VisibleClipBounds.Top) || (y + top > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y + bottom > graphics.VisibleClipBounds.Bottom)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Bottom - y;
	            }
	            if (y + top < graphics.VisibleClipBounds.Top)
	            {
	                top = (int) graphics.VisibleClipBounds.Top - y;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y + index, x + edge - 1, y + index);
	            }
	            top = 0;
	            bottom = edge;
	            if ((y - top < graphics.VisibleClipBounds.Top) || (y - bottom > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y - top > graphics.VisibleClipBounds.Bottom)
	            {
	                top = y - (int) graphics.VisibleClipBounds.Bottom;
	            }
	            if (y - bottom < graphics.VisibleClipBounds.Top)
	            {
	                bottom = y - (int) graphics.VisibleClipBounds.Top;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y - index, x + edge - 1, y - index);
	            }
	            DrawLine(graphics, pen, x + edge - 1, y - edge + 1, x + edge - 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Bar-less right arrow with the tip at x and the base column at x-edge+1; for a 16x16
	    /// rectangle at 0,0 that is tip x 9 and base x 6.
	    /// </summary>
	    protected void DrawRightArrow(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1 + edge)/2;
	        var y = rectangle.Top + (rectangle.Height - 1)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            var top = 0;
	            var bottom = edge;
	            if ((y + bottom < graphics.VisibleClipBounds.Top) || (y + top > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y + bottom > graphics.VisibleClipBounds.Bottom)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Bottom - y;
	            }
	            if (y + top < graphics.VisibleClipBounds.Top)
	            {
	                top = (int) graphics.VisibleClipBounds.Top - y;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y + index, x - edge + 1, y + index);
	            }
	            top = 0;
	            bottom = edge;
	            if ((y - top < graphics.VisibleClipBounds.Top) || (y - bottom > graphics.VisibleClipBounds.Bottom))
	            {
	                bottom = 0;
	            }
	            else if (y - top > graphics.VisibleClipBounds.Bottom)
	            {
	                top = y - (int) graphics.VisibleClipBounds.Bottom;
	            }
	            if (y - bottom < graphics.VisibleClipBounds.Top)
	            {
	                bottom = y - (int) graphics.VisibleClipBounds.Top;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y - index, x - edge + 1, y - index);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y - edge + 1, x - edge + 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Bar-less up arrow with the tip row at y and the base row at y+edge-1.
	    /// </summary>
	    protected void DrawUpArrow(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1)/2;
	        var y = rectangle.Top + (rectangle.Height - 1 - edge)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            var top = 0;
	            var bottom = edge;
	            if ((x + bottom < graphics.VisibleClipBounds.Left) || (x + top > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x + bottom > graphics.VisibleClipBounds.Right)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Right - x;
	            }
	            if (x + top < graphics.VisibleClipBounds.Left)
	            {
	                top = (int) graphics.VisibleClipBounds.Left - x;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y + index, x + index, y + edge - 1);
	            }
	            top = 0;
	            bottom = edge;
	            if ((x - top < graphics.VisibleClipBounds.Left) || (x - bottom > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x - top > graphics.VisibleClipBounds.Right)
	            {
	                top = x - (int) graphics.VisibleClipBounds.Right;
	            }
	            if (x - bottom < graphics.VisibleClipBounds.Left)
	            {
	                bottom = x - (int) graphics.VisibleClipBounds.Left;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y + index, x - index, y + edge - 1);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y + edge - 1, x + edge - 1, y + edge - 1);
	        }
	        pen.Dispose();
	    }

	    /// <summary>
	    /// Bar-less down arrow with the tip row at y and the base row at y-edge+1.
	    /// </summary>
	    protected void DrawDownArrow(Graphics graphics, Rectangle rectangle, Color color)
	    {
	        var edge = Math.Min(rectangle.Width, rectangle.Height)/4;
	        var x = rectangle.Left + (rectangle.Width - 1)/2;
	        var y = rectangle.Top + (rectangle.Height - 1 + edge)/2;
	        var pen = new Pen(graphics.GetNearestColor(color));
	        {
	            var top = 0;
	            var bottom = edge;
	            if ((x + bottom < graphics.VisibleClipBounds.Left) || (x + top > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x + bottom > graphics.VisibleClipBounds.Right)
	            {
	                bottom = (int) graphics.VisibleClipBounds.Right - x;
	            }
	            if (x + top < graphics.VisibleClipBounds.Left)
	            {
	                top = (int) graphics.VisibleClipBounds.Left - x;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x + index, y - index, x + index, y - edge + 1);
	            }
	            top = 0;
	            bottom = edge;
	            if ((x - top < graphics.VisibleClipBounds.Left) || (x - bottom > graphics.VisibleClipBounds.Right))
	            {
	                bottom = 0;
	            }
	            else if (x - top > graphics.VisibleClipBounds.Right)
	            {
	                top = x - (int) graphics.VisibleClipBounds.Right;
	            }
	            if (x - bottom < graphics.VisibleClipBounds.Left)
	            {
	                bottom = x - (int) graphics.VisibleClipBounds.Left;
	            }
	            for (var index = top; index < bottom; index++)
	            {
	                DrawLine(graphics, pen, x - index, y - index, x - index, y - edge + 1);
	            }
	            DrawLine(graphics, pen, x - edge + 1, y - edge + 1, x + edge - 1, y - edge + 1);
	        }
	        pen.Dispose();
	    }

		#endregion Methods 
	}
}
