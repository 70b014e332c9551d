/*
 * Holds protected drawing helpers for derived renderers. They cut rectangles and lines down to the
 * Graphics clip area before handing them to GDI+, and draw small filled arrow glyphs centered in a
 * given rectangle. The Color fill overloads wrap a SolidBrush around the Brush overload, which
 * intersects with the clip. Each arrow is built from one-pixel-wide horizontal or vertical
 * DrawLine calls; rows or columns outside VisibleClipBounds are skipped, and DrawLine then clamps
 * each call to ClipBounds. The only shared state is the lazily created static DefaultGraphics;
 * pens and solid brushes made here are disposed at the end of the method that made them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;

namespace GrapeCity.Win.Common.Drawing
{
    /// <summary>
    /// For internal use only.
    /// </summary>
    public class GraphicsRenderer
    {
        /// <summary>
        /// Backing field for DefaultGraphics. It is static, so one instance is shared by every
        /// GraphicsRenderer and subclass, and it stays null until the property is first read.
        /// </summary>
        private static Graphics _defaultGraphics;
        /// <summary>For internal use only.</summary>
        protected static Graphics DefaultGraphics
        {
            // The first read creates the Graphics and every later read returns that same object.
            // The 1x1 bitmap gives it a drawing surface that needs no control.
            get
            {
                if (_defaultGraphics == null)
                {
                    //Use the static method to create a Graphics instance
                    _defaultGraphics = Graphics.FromImage(new System.Drawing.Bitmap(1, 1));
                }

                return _defaultGraphics;
            }
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="brush">Brush instance</param>
        /// <param name="left">Rectangle left</param>
        /// <param name="top">Rectangle top</param>
        /// <param name="width">Rectangle width</param>
        /// <param name="height">Rectangle height</param>
        protected void FillRectangle(Graphics graphics, Brush brush, int left, int top, int width, int height)
        {
            // Builds the Rectangle from the four values and defers to the Rectangle overload,
            // where clipping happens; for example (10, 20, 30, 40) covers x 10 to 40 and y 20 to
            // 60 before clipping.
            FillRectangle(graphics, brush, new Rectangle(left, top, width, height));
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="brush">Brush instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        protected void FillRectangle(Graphics graphics, Brush brush, Rectangle rectangle)
        {
            // Cuts the rectangle down to the clip area so GDI+ only receives the part that can be
            // painted. Rectangle.Ceiling rounds each float of ClipBounds up, so a clip of (0.5,
            // 0.5, 10.2, 10.2) becomes (1, 1, 11, 11). If the rectangle lies wholly outside,
            // Intersect leaves it empty and the fill paints nothing. Rectangle is a struct, so the
            // caller's value is not changed.
            rectangle.Intersect(Rectangle.Ceiling(graphics.ClipBounds));
            graphics.FillRectangle(brush, rectangle);
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="color">Color</param>
        /// <param name="left">Rectangle left</param>
        /// <param name="top">Rectangle top</param>
        /// <param name="width">Rectangle width</param>
        /// <param name="height">Rectangle height</param>
        protected void FillRectangle(Graphics graphics, Color color, int left, int top, int width, int height)
        {
            // Same shape as the Brush overload: builds the Rectangle and hands it on.
            FillRectangle(graphics, color, new Rectangle(left, top, width, height));
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="color">Color</param>
        /// <param name="rectangle">Rectangle instance</param>
        protected void FillRectangle(Graphics graphics, Color color, Rectangle rectangle)
        {
            // A new SolidBrush is made for each call and disposed right after the fill, so the
            // brush does not outlive this method.
            var brush = new SolidBrush(color);
            FillRectangle(graphics, brush, rectangle);
            brush.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="pen">Pen</param>
        /// <param name="x1">X1</param>
        /// <param name="y1">Y1</param>
        /// <param name="x2">X2</param>
        /// <param name="y2">Y2</param>
        protected void DrawLine(Graphics graphics, Pen pen, int x1, int y1, int x2, int y2)
        {
            // Integer form of the clip region, used below to reject or clamp axis-aligned lines.
            var viewport = Rectangle.Ceiling(graphics.ClipBounds);
            // This branch handles a vertical line, and also a single point, since a zero-length
            // line matches this test first. The tests are inclusive and Right is X + Width, so a
            // line lying exactly on Right is kept. Example: with viewport (0, 0, 100, 100), a line
            // at x = 50 from y = -500 to 900 is drawn from y = 0 to 100.
            if (x1 == x2)
            {
                if (x1 < viewport.Left || x1 > viewport.Right)
                    // If the line does not intersect vertically, do not draw it.
                    return;
                if (y1 < viewport.Top)
                    // Clip the starting position.
                    y1 = viewport.Top;
                else if (y1 > viewport.Bottom)
                    y1 = viewport.Bottom;

                if (y2 < viewport.Top)
                    // Clip the ending position.   
                    y2 = viewport.Top;
                else if (y2 > viewport.Bottom)
                    y2 = viewport.Bottom;
            }
            else if (y1 == y2)
            {
                // Horizontal counterpart of the vertical case: y is tested against Top and Bottom,
                // then each x end is clamped into [Left, Right]. A diagonal line matches neither
                // branch and keeps its ends unchanged.
                if (y1 < viewport.Top || y1 > viewport.Bottom)
                    // If the line does not intersect horizontally, do not draw it.
                    return;
                if (x1 < viewport.Left)
                    // Clip the starting position.
                    x1 = viewport.Left;
                else if (x1 > viewport.Right)
                    x1 = viewport.Right;

                if (x2 < viewport.Left)
                    // Clip the ending position. 
                    x2 = viewport.Left;
                else if (x2 > viewport.Right)
                    x2 = viewport.Right;
            }

            // This step runs only when the span on both axes exceeds int.MaxValue / 2
            // (1073741823). Only a diagonal line can reach it, because the branches above leave
            // axis-aligned lines with a zero span on one axis. The differences are taken as long
            // because, for example, int.MaxValue minus int.MinValue does not fit in an int. A line
            // that is huge on just one axis passes through unchanged, and the adjustment below
            // runs once, not in a loop.
            if (Math.Abs((long)x1 - x2) > int.MaxValue / 2 && Math.Abs((long)y1 - y2) > int.MaxValue / 2)
            {
                // Each end is halved before adding, so the sum cannot overflow the way (x1 + x2) /
                // 2 could. Each half rounds toward zero, so the midpoint can be off by one.
                var point = new Point(x1 / 2 + x2 / 2, y1 / 2 + y2 / 2);
                // If the midpoint and the first end lie past the same viewport edge, the whole
                // first half of the line lies past that edge too, so the first end moves to the
                // midpoint. Example: with viewport (0, 0, 100, 100), the line from (-2000000000,
                // -2000000000) to (1000000000, 1000000000) has midpoint (-500000000, -500000000).
                // That point is left of Left like x1, so the line now starts there.
                if (point.X < viewport.Left && x1 < viewport.Left || point.X > viewport.Right && x1 > viewport.Right ||
                    point.Y < viewport.Top && y1 < viewport.Top || point.Y > viewport.Bottom && y1 > viewport.Bottom)
                {
                    // x1, y1 is invalid.
                    x1 = point.X;
                    y1 = point.Y;
                }
                else if (point.X < viewport.Left && x2 < viewport.Left || point.X > viewport.Right && x2 > viewport.Right ||
                         point.Y < viewport.Top && y2 < viewport.Top || point.Y > viewport.Bottom && y2 > viewport.Bottom)
                {
                    // x2, y2 is invalid.
                    x2 = point.X;
                    y2 = point.Y;
                }
                else
                {
                    // Neither half can be dropped, so both ends step about a quarter of the span
                    // toward each other. The x2 and y2 lines use the already moved x1 and y1, so
                    // the result is not symmetric. With x1 = -2000000000 and x2 = 2000000000, x1
                    // becomes -1000000000 and then x2 becomes 1250000000.
                    x1 += x2 / 4 - x1 / 4;
                    y1 += y2 / 4 - y1 / 4;
                    x2 += x1 / 4 - x2 / 4;
                    y2 += y1 / 4 - y2 / 4;
                }
            }            
            // By this point axis-aligned lines are clamped to the viewport and very long diagonal
            // ones may be shortened; any part still outside the clip is left to GDI+ to clip.
            graphics.DrawLine(pen, x1, y1, x2, y2);
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="pen">Pen</param>
        /// <param name="point1">Point</param>
        /// <param name="point2">Point</param>
        protected void DrawLine(Graphics graphics, Pen pen, Point point1, Point point2)
        {            
            // Unpacks the points so the clamping in the integer overload applies to them as well.
            DrawLine(graphics, pen, point1.X, point1.Y, point2.X, point2.Y);
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawLeftArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            // halfSize is a quarter of the smaller side, and the horizontal center is pulled left
            // by half of halfSize so the bar, tip and base sit roughly centered. For a 16 by 16
            // rectangle at (0, 0): halfSize = 4, centerX = (15 - 4) / 2 = 5 and centerY = 7. A
            // side under 4 gives halfSize 0, and then the loops below draw nothing.
            int centerX = rectangle.Left + (rectangle.Width - 1 - halfSize) / 2;
            int centerY = rectangle.Top + (rectangle.Height - 1) / 2;
            // GetNearestColor maps the color to the nearest one the device can show. The pen is
            // one pixel wide and is disposed at the end of the method.
            var pen = new Pen(graphics.GetNearestColor(color));

            //Left body.
            centerX--;
            // Draws the end bar one column left of the computed center: in the 16 by 16 example it
            // is x = 4 from y = 4 to 10, which is 2 * halfSize - 1 pixels tall.
            DrawLine(graphics, pen, centerX, centerY - halfSize + 1, centerX, centerY + halfSize - 1);

            // Moves to the arrow tip, leaving a one-pixel gap after the bar; the example tip is at
            // (6, 7).
            centerX += 2;
            
            //Right one third part.
            int x = 0;
            int maxX = halfSize;
            // The rows below the tip are centerY + index for index in [x, maxX). If centerY +
            // halfSize is above Top, all of them lie above the clip; if centerY is past Bottom,
            // all lie below it. In either case none are drawn. Otherwise maxX is cut at Bottom and
            // x is raised to skip rows above Top, so no calls are made for rows that cannot be
            // seen.
            if (centerY + maxX < graphics.VisibleClipBounds.Top || centerY + x > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY + maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = (int)graphics.VisibleClipBounds.Bottom - centerY;
            }
            if (centerY + x < graphics.VisibleClipBounds.Top)
                x = (int)graphics.VisibleClipBounds.Top - centerY;
            // Each row runs from the slanted edge at centerX + index to the base column centerX +
            // halfSize - 1. In the example the rows are (6,7)-(9,7), (7,8)-(9,8), (8,9)-(9,9) and
            // the single pixel (9,10). DrawLine then clamps each row's x ends to the clip.
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY + index, centerX + halfSize - 1, centerY + index);
            }

            //Left one third part.
            x = 0;
            maxX = halfSize;
            // The rows above the tip are centerY - index, so the tests are mirrored. Nothing is
            // drawn when centerY is above Top or centerY - halfSize is below Bottom. x skips rows
            // past Bottom, and maxX stops at Top. Index 0 is the tip row again, so that row is
            // drawn by both loops.
            if (centerY - x < graphics.VisibleClipBounds.Top || centerY - maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY - x > graphics.VisibleClipBounds.Bottom)
            {
                x = centerY - (int)graphics.VisibleClipBounds.Bottom;
            }            
            if (centerY - maxX < graphics.VisibleClipBounds.Top)
                maxX = centerY - (int)graphics.VisibleClipBounds.Top;
            // In the example this adds (7,6)-(9,6), (8,5)-(9,5) and (9,4)-(9,4), which completes a
            // triangle pointing left.
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY - index, centerX + halfSize - 1, centerY - index);
            }

            // Draws the base column at centerX + halfSize - 1 (x = 9 in the example), from centerY
            // - halfSize + 1 to centerY + halfSize - 1, the same height as the end bar.
            DrawLine(graphics, pen, centerX + halfSize - 1, centerY - halfSize + 1, centerX + halfSize - 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawRightArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            // Mirror of the left variant: the center is pushed right by half of halfSize. For 16
            // by 16, halfSize is 4, centerX = (15 + 4) / 2 = 9 and centerY = 7.
            int centerX = rectangle.Left + (rectangle.Width - 1 + halfSize) / 2;
            int centerY = rectangle.Top + (rectangle.Height - 1) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));

            //Right body.
            centerX++;
            // End bar one column right of the computed center, at x = 10 from y = 4 to 10 in the
            // example.
            DrawLine(graphics, pen, centerX, centerY - halfSize + 1, centerX, centerY + halfSize - 1);
            
            // Steps back two columns to the tip at x = 8, leaving a one-pixel gap before the bar.
            centerX -= 2;
            
            //Right one third part.
            int x = 0;
            int maxX = halfSize;
            // Same row clipping as the left arrow; only the horizontal direction of each row is
            // reversed.
            if (centerY + maxX < graphics.VisibleClipBounds.Top || centerY + x > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY + maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = (int)graphics.VisibleClipBounds.Bottom - centerY;
            }
            if (centerY + x < graphics.VisibleClipBounds.Top)
                x = (int)graphics.VisibleClipBounds.Top - centerY;
            for (int index = x; index < maxX; index++)
            {
                // Rows run leftward from the slanted edge at centerX - index to the base at
                // centerX - halfSize + 1. In the example they are (8,7)-(5,7), (7,8)-(5,8),
                // (6,9)-(5,9) and (5,10).
                DrawLine(graphics, pen, centerX - index, centerY + index, centerX - halfSize + 1, centerY + index);
            }

            //Left one third part.
            x = 0;
            maxX = halfSize;
            if (centerY - x < graphics.VisibleClipBounds.Top || centerY - maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY - x > graphics.VisibleClipBounds.Bottom)
            {
                x = centerY - (int)graphics.VisibleClipBounds.Bottom;
            }
            if (centerY - maxX < graphics.VisibleClipBounds.Top)
                maxX = centerY - (int)graphics.VisibleClipBounds.Top;
            for (int index = x; index < maxX; index++)
            {
                // The upper rows mirror those below, giving a triangle that points right with its
                // tip at (8, 7).
                DrawLine(graphics, pen, centerX - index, centerY - index, centerX - halfSize + 1, centerY - index);
            }

            // Base column, x = 5 in the example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY - halfSize + 1, centerX - halfSize + 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawUpArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            // Vertical version of the same layout: centerY is pulled up by half of halfSize. For
            // 16 by 16, centerX = 7 and centerY = (15 - 4) / 2 = 5.
            int centerX = rectangle.Left + (rectangle.Width - 1) / 2;
            int centerY = rectangle.Top + (rectangle.Height - 1 - halfSize) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));
            
            // Up body.
            centerY--;
            // Horizontal end bar one row above the computed center, at y = 4 from x = 4 to 10 in
            // the example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY, centerX + halfSize - 1, centerY);
            // Down two rows to the tip at (7, 6), leaving a one-pixel gap below the bar.
            centerY += 2;
            
            // Right one third part.
            int y = 0;
            int maxY = halfSize;
            // Here the loops step over columns instead of rows, so clipping tests Left and Right.
            // Columns centerX + index left of Left are skipped, the run is cut at Right, and
            // nothing is drawn when every column lies on one side of the clip.
            if (centerX + maxY < graphics.VisibleClipBounds.Left || centerX + y > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX + maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = (int)graphics.VisibleClipBounds.Right - centerX;
            }
            if (centerX + y < graphics.VisibleClipBounds.Left)
                y = (int)graphics.VisibleClipBounds.Left - centerX;
            for (int index = y; index < maxY; index++)
            {
                // Each column runs from the slanted edge at centerY + index down to the base row
                // centerY + halfSize - 1, which is 9 in the example. The columns are (7,6)-(7,9),
                // (8,7)-(8,9), (9,8)-(9,9) and (10,9).
                DrawLine(graphics, pen, centerX + index, centerY + index, centerX + index, centerY + halfSize - 1);
            }

            // Left one third part.
            y = 0;
            maxY = halfSize;
            // Columns left of the tip are centerX - index, with the tests mirrored as in the upper
            // half of the left arrow. Column index 0 is drawn by both loops.
            if (centerX - y < graphics.VisibleClipBounds.Left || centerX - maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX - y > graphics.VisibleClipBounds.Right)
            {
                y = centerX - (int)graphics.VisibleClipBounds.Right;
            }
            if (centerX - maxY < graphics.VisibleClipBounds.Left)
                maxY = centerX - (int)graphics.VisibleClipBounds.Left;
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY + index, centerX - index, centerY + halfSize - 1);
            }
            
            // Base row, y = 9 from x = 4 to 10 in the example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY + halfSize - 1, centerX + halfSize - 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawDownArrowWithEndLine(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            int centerX = rectangle.Left + (rectangle.Width - 1) / 2;
            // centerY is pushed down by half of halfSize: 16 by 16 gives centerX 7 and centerY (15
            // + 4) / 2 = 9.
            int centerY = rectangle.Top + (rectangle.Height - 1 + halfSize) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));
            
            // Down body.
            centerY++;
            // End bar one row below the computed center, at y = 10 in the example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY, centerX + halfSize - 1, centerY);
            // Up two rows to the tip at (7, 8), leaving a one-pixel gap above the bar.
            centerY -= 2;

            // Right one third part.
            int y = 0;
            int maxY = halfSize;
            if (centerX + maxY < graphics.VisibleClipBounds.Left || centerX + y > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX + maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = (int)graphics.VisibleClipBounds.Right - centerX;
            }
            if (centerX + y < graphics.VisibleClipBounds.Left)
                y = (int)graphics.VisibleClipBounds.Left - centerX;
            for (int index = y; index < maxY; index++)
            {
                // Columns run upward from the slanted edge at centerY - index to the base row
                // centerY - halfSize + 1, which is 5 in the example.
                DrawLine(graphics, pen, centerX + index, centerY - index, centerX + index, centerY - halfSize + 1);
            }

            // Left one third part.
            y = 0;
            maxY = halfSize;
            if (centerX - y < graphics.VisibleClipBounds.Left || centerX - maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX - y > graphics.VisibleClipBounds.Right)
            {
                y = centerX - (int)graphics.VisibleClipBounds.Right;
            }
            if (centerX - maxY < graphics.VisibleClipBounds.Left)
                maxY = centerX - (int)graphics.VisibleClipBounds.Left;
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY - index, centerX - index, centerY - halfSize + 1);
            }
            
            // Base row, y = 5 from x = 4 to 10 in the example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY - halfSize + 1, centerX + halfSize - 1, centerY - halfSize + 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawLeftArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            // Same geometry as DrawLeftArrowWithEndLine, but without the bar and without the
            // two-column move, so the tip is the computed center itself. For 16 by 16 the tip is
            // (5, 7) and the base column is x = 8.
            int centerX = rectangle.Left + (rectangle.Width - 1 - halfSize) / 2;
            int centerY = rectangle.Top + (rectangle.Height - 1) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));

            // Right one third part.
            int x = 0;
            int maxX = halfSize;
            if (centerY + maxX < graphics.VisibleClipBounds.Top || centerY + x > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY + maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = (int)graphics.VisibleClipBounds.Bottom - centerY;
            }
            if (centerY + x < graphics.VisibleClipBounds.Top)
                x = (int)graphics.VisibleClipBounds.Top - centerY;
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY + index, centerX + halfSize - 1, centerY + index);
            }

            // Left one third part.
            x = 0;
            maxX = halfSize;
            if (centerY - x < graphics.VisibleClipBounds.Top || centerY - maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY - x > graphics.VisibleClipBounds.Bottom)
            {
                x = centerY - (int)graphics.VisibleClipBounds.Bottom;
            }
            if (centerY - maxX < graphics.VisibleClipBounds.Top)
                maxX = centerY - (int)graphics.VisibleClipBounds.Top;
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY - index, centerX + halfSize - 1, centerY - index);
            }

            // Base column, x = 8 in the 16 by 16 example.
            DrawLine(graphics, pen, centerX + halfSize - 1, centerY - halfSize + 1, centerX + halfSize - 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawRightArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            // Without the bar, the tip stays at the computed center: for 16 by 16 the tip is (9,
            // 7) and the base column is x = 6.
            int centerX = rectangle.Left + (rectangle.Width - 1 + halfSize) / 2;
            int centerY = rectangle.Top + (rectangle.Height - 1) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));

            // Right one third part.
            int x = 0;
            int maxX = halfSize;
            if (centerY + maxX < graphics.VisibleClipBounds.Top || centerY + x > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY + maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = (int)graphics.VisibleClipBounds.Bottom - centerY;
            }
            if (centerY + x < graphics.VisibleClipBounds.Top)
                x = (int)graphics.VisibleClipBounds.Top - centerY;
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY + index, centerX - halfSize + 1, centerY + index);
            }

            // Left one third part.
            x = 0;
            maxX = halfSize;
            if (centerY - x < graphics.VisibleClipBounds.Top || centerY - maxX > graphics.VisibleClipBounds.Bottom)
            {
                maxX = 0;
            }
            else if (centerY - x > graphics.VisibleClipBounds.Bottom)
            {
                x = centerY - (int)graphics.VisibleClipBounds.Bottom;
            }
            if (centerY - maxX < graphics.VisibleClipBounds.Top)
                maxX = centerY - (int)graphics.VisibleClipBounds.Top;
            for (int index = x; index < maxX; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY - index, centerX - halfSize + 1, centerY - index);
            }

            // Base column, x = 6 in the 16 by 16 example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY - halfSize + 1, centerX - halfSize + 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawUpArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            int centerX = rectangle.Left + (rectangle.Width - 1) / 2;
            // Without the bar, the tip stays at the computed center: for 16 by 16 the tip is (7,
            // 5) and the base row is y = 8.
            int centerY = rectangle.Top + (rectangle.Height - 1 - halfSize) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));

            // Right one third part.
            int y = 0;
            int maxY = halfSize;
            if (centerX + maxY < graphics.VisibleClipBounds.Left || centerX + y > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX + maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = (int)graphics.VisibleClipBounds.Right - centerX;
            }
            if (centerX + y < graphics.VisibleClipBounds.Left)
                y = (int)graphics.VisibleClipBounds.Left - centerX;
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY + index, centerX + index, centerY + halfSize - 1);
            }

            // Left one third part.
            y = 0;
            maxY = halfSize;
            if (centerX - y < graphics.VisibleClipBounds.Left || centerX - maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX - y > graphics.VisibleClipBounds.Right)
            {
                y = centerX - (int)graphics.VisibleClipBounds.Right;
            }
            if (centerX - maxY < graphics.VisibleClipBounds.Left)
                maxY = centerX - (int)graphics.VisibleClipBounds.Left;
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY + index, centerX - index, centerY + halfSize - 1);
            }

            // Base row, y = 8 in the 16 by 16 example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY + halfSize - 1, centerX + halfSize - 1, centerY + halfSize - 1);
            pen.Dispose();
        }

        /// <summary>For internal use only.</summary>
        /// <param name="graphics">Graphics instance</param>
        /// <param name="rectangle">Rectangle instance</param>
        /// <param name="color">Color</param>
        protected void DrawDownArrow(Graphics graphics, Rectangle rectangle, Color color)
        {
            // define arrow bausic info.
            int halfSize = Math.Min(rectangle.Width, rectangle.Height) / 4;
            int centerX = rectangle.Left + (rectangle.Width - 1) / 2;
            // Without the bar, the tip stays at the computed center: for 16 by 16 the tip is (7,
            // 9) and the base row is y = 6.
            int centerY = rectangle.Top + (rectangle.Height - 1 + halfSize) / 2;
            var pen = new Pen(graphics.GetNearestColor(color));

            // Right one third part.
            int y = 0;
            int maxY = halfSize;
            if (centerX + maxY < graphics.VisibleClipBounds.Left || centerX + y > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX + maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = (int)graphics.VisibleClipBounds.Right - centerX;
            }
            if (centerX + y < graphics.VisibleClipBounds.Left)
                y = (int)graphics.VisibleClipBounds.Left - centerX;
            
            // Columns run upward from the slanted edge to the base row centerY - halfSize + 1;
            // clipping works as in the up arrow's column loops.
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX + index, centerY - index, centerX + index, centerY - halfSize + 1);
            }

            // Left one third part.
            y = 0;
            maxY = halfSize;
            if (centerX - y < graphics.VisibleClipBounds.Left || centerX - maxY > graphics.VisibleClipBounds.Right)
            {
                maxY = 0;
            }
            else if (centerX - y > graphics.VisibleClipBounds.Right)
            {
                y = centerX - (int)graphics.VisibleClipBounds.Right;
            }
            if (centerX - maxY < graphics.VisibleClipBounds.Left)
                maxY = centerX - (int)graphics.VisibleClipBounds.Left;
            for (int index = y; index < maxY; index++)
            {
                DrawLine(graphics, pen, centerX - index, centerY - index, centerX - index, centerY - halfSize + 1);
            }

            // Base row, y = 6 in the 16 by 16 example.
            DrawLine(graphics, pen, centerX - halfSize + 1, centerY - halfSize + 1, centerX + halfSize - 1, centerY - halfSize + 1);
            pen.Dispose();
        }
    }
}
