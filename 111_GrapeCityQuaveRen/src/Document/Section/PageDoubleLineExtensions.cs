/*
 * Draws doubled outlines on a DrawCanvas. Each helper saves the pen width, draws two strokes with
 * a pen a third as wide, then restores the width. Lines are drawn twice, shifted to either side of
 * the requested path. Ellipses and rounded rectangles are drawn at the given bounds and again
 * inset, with inner corner radii reduced by ToInternalEdge. PenStyle is left as Solid afterwards.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Document.Section
{
    internal static class PageDoubleLineExtensions
    {
        public static void DrawDoubleLine(this DrawCanvas canvas, float x1, float y1, float x2, float y2)
        {
            short oldPenWidth = canvas.PenWidth;
            // Integer division truncates, so any pen width below 3 becomes 0 while drawing.
            canvas.PenWidth = (short)(canvas.PenWidth / 3);
            canvas.PenStyle = PenStyles.Solid;
            float x = 0, y = 0, length;
            // The offset is the pen width divided by 144 and then by 3; with PenWidth 9 it is
            // 9/144/3 ≈ 0.0208.
            float distance = oldPenWidth / 144f / 3;
            float dx = x2 - x1;
            float dy = y2 - y1;
            // Horizontal lines shift only in y and vertical lines only in x. Other lines shift
            // along the normal (dy, -dx)/length, so both copies lie exactly distance away from the
            // requested line.
            if (dy == 0)
            {
                y = distance;
            }
            else if (dx == 0)
            {
                x = distance;
            }
            else
            {
                length = (float)Math.Sqrt(dx * dx + dy * dy);
                x = distance * dy / length;
                y = distance * dx / length;
            }

            canvas.DrawLine(x1 + x, y1 - y, x2 + x, y2 - y);
            canvas.DrawLine(x1 - x, y1 + y, x2 - x, y2 + y);
            //restore the previous pen width
            canvas.PenWidth = oldPenWidth;
        }

        public static void DrawEllipseDoubleLine(this DrawCanvas canvas, float left, float top, float width,
            float height)
        {
            var shortPenWidth = canvas.PenWidth;
            canvas.PenWidth = (short)(canvas.PenWidth / 3);
            canvas.PenStyle = PenStyles.Solid;

            var penWidth = shortPenWidth / 144F / 3;

            var ellipse = new RectangleF(left, top, width, height);
            canvas.DrawEllipse(ellipse.Left, ellipse.Top, ellipse.Width, ellipse.Height);
            // A negative inflate shrinks each side by 2*penWidth, so the inner shape is 4*penWidth
            // smaller in both width and height.
            ellipse.Inflate(-penWidth * 2, -penWidth * 2);
            canvas.DrawEllipse(ellipse.Left, ellipse.Top, ellipse.Width, ellipse.Height);
            canvas.PenWidth = shortPenWidth;
        }

        public static void DrawRoundRectDoubleLine(this DrawCanvas canvas, float left, float top, float width,
            float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge,
            float precision)
        {
            var shortPenWidth = canvas.PenWidth;
            canvas.PenWidth = (short)(canvas.PenWidth / 3);
            canvas.PenStyle = PenStyles.Solid;

            var penWidth = shortPenWidth / 144F / 3;

            var rectf = new RectangleF(left, top, width, height);
            canvas.DrawRoundRect(rectf.Left, rectf.Top, rectf.Width, rectf.Height, topLeftEdge, topRightEdge,
                bottomLeftEdge, bottomRightEdge, precision);
            rectf.Inflate(-penWidth * 2, -penWidth * 2);
            canvas.DrawRoundRect(rectf.Left, rectf.Top, rectf.Width, rectf.Height, ToInternalEdge(topLeftEdge, penWidth),
                ToInternalEdge(topRightEdge, penWidth), ToInternalEdge(bottomLeftEdge, penWidth),
                ToInternalEdge(bottomRightEdge, penWidth), precision);
            canvas.PenWidth = shortPenWidth;
        }

        /// <summary>
        /// The inner radius is the outer one minus four line widths, but never below half a line
        /// width: for outEdge 0.1 and lineThink 0.02 the result is max(0.02, 0.01) = 0.02.
        /// </summary>
        private static float ToInternalEdge(float outEdge, float lineThink)
        {
            return Math.Max(outEdge - lineThink * 4f, lineThink / 2f);
        }
    }
}
