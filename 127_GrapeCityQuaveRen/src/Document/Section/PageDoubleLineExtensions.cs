using GrapeCity.QuaveRen.IO;
using System;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Document.Section
{
    /// <summary>
    /// Extensions for <see cref="Page"/>
    /// </summary>
    public static class PageDoubleLineExtensions
    {
        /// <summary>
        /// Draw double line from (x1, y1) to (x2, y2)
        /// </summary>
        /// <param name="x1">The x-coordinate of the starting point.</param>
        /// <param name="y1">The y-coordinate of the starting point.</param>
        /// <param name="x2">The x-coordinate of the ending point.</param>
        /// <param name="y2">The y-coordinate of the ending point.</param>
        public static void DrawDoubleLine(this Page page, float x1, float y1, float x2, float y2)
        {
            var origLineWidth = page.PenWidth;
            // Each of the two strokes gets a third of the width. Integer division truncates, so
            // for example width 10 gives 3.
            page.PenWidth = (short) (page.PenWidth / 3);
            page.PenStyle = PenStyles.DoubleLine;
            const float convertFactor = 144;

            // Be careful, the y axis is flipped
            var offsetX = 0f;
            var offsetY = 0f;
            // Unlike the pen width above, this is float division. For example, 12 / 144 / 3 ≈
            // 0.0278.
            var lineWidthInInches = origLineWidth / convertFactor / 3;
            float dx = x2 - x1;
            float dy = y2 - y1;
            // Offsets the two strokes to either side of the line along its perpendicular. A
            // horizontal or zero-length line shifts vertically and a vertical line shifts
            // horizontally, which avoids dividing by zero.
            if (dy == 0)
            {
                offsetY = lineWidthInInches;
            } 
            else if (dx == 0)
            {
                offsetX = lineWidthInInches;
            }
            else 
            {
                var c = (float)Math.Sqrt(dx*dx + dy*dy);
                // For example, dx 3, dy 4 gives c 5; with a width of 0.05, offsetX is 0.04 and
                // offsetY is 0.03.
                offsetX = lineWidthInInches * dy / c;
                offsetY = lineWidthInInches * dx / c;
            }

            page.Canvas.DrawLine(x1 + offsetX, y1 - offsetY, x2 + offsetX, y2 - offsetY);
            page.Canvas.DrawLine(x1 - offsetX, y1 + offsetY, x2 - offsetX, y2 + offsetY);
            // Only the width is restored; PenStyle stays DoubleLine after the call.
            page.PenWidth = origLineWidth;
        }

        /// <summary>
        /// Draw double ellipse
        /// </summary>
        /// <param name="left">The x-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="top">The y-coordinate of the upper-left corner of the bounding rectangle that defines the ellipse.</param>
        /// <param name="width">The width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the bounding rectangle that defines the ellipse.</param>
        public static void DrawEllipseDoubleLine(this Page page, float left, float top, float width, float height)
        {
            var origPenWidth = page.PenWidth;
            page.PenWidth = (short)(page.PenWidth / 3);
            page.PenStyle = PenStyles.DoubleLine;
            const float convertFactor = 144;
            var lineWidthInInches = origPenWidth / convertFactor / 3;
            var rect = new RectangleF(left, top, width, height);
            page.Canvas.DrawEllipse(rect.Left, rect.Top, rect.Width, rect.Height);
            // Insets each side by twice the width, so the inner ellipse is 4 * width smaller in
            // each dimension. For example, a width of 1 with 0.0278 gives about 0.889.
            rect.Inflate(-lineWidthInInches * 2, -lineWidthInInches*2);
            page.Canvas.DrawEllipse(rect.Left, rect.Top, rect.Width, rect.Height);
            page.PenWidth = origPenWidth;
        }

        /// <summary>
        /// Draw double Rounded Rectangle 
        /// </summary>
        /// <param name="left">The x-coordinate of the upper-left corner of the bounding rectangle that defines the rectangle.</param>
        /// <param name="top">The y-coordinate of the upper-left corner of the bounding rectangle that defines the rectangle.</param>
        /// <param name="width">The width of the bounding rectangle that defines the ellipse.</param>
        /// <param name="height">The height of the bounding rectangle that defines the ellipse.</param>
        /// <param name="topLeftEdge">The edge size of top-left corner.</param>
        /// <param name="topRightEdge">The edge size of top-right corner.</param>
        /// <param name="bottomLeftEdge">The edge size of bottom-left corner.</param>
        /// <param name="bottomRightEdge">The edge size of bottom-right corner.</param>
        /// <param name="precision">The precision of the line's intermediate points.</param>
        public static void DrawRoundRectDoubleLine(this Page page, float left, float top, float width, float height,
            float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge, float precision)
        {
            var origPenWidth = page.PenWidth;
            page.PenWidth = (short) (page.PenWidth/3);
            page.PenStyle = PenStyles.DoubleLine;
            const float convertFactor = 144;
            var lineWidthInInches = origPenWidth/convertFactor/3;
            var rect = new RectangleF(left, top, width, height);
            page.Canvas.DrawRoundRect(rect.Left, rect.Top, rect.Width, rect.Height, topLeftEdge,
                topRightEdge, bottomLeftEdge, bottomRightEdge, precision);
            rect.Inflate(-lineWidthInInches*2, -lineWidthInInches*2);
            page.Canvas.DrawRoundRect(rect.Left, rect.Top, rect.Width, rect.Height, 
                ToInternalEdge(topLeftEdge, lineWidthInInches), 
                ToInternalEdge(topRightEdge, lineWidthInInches), 
                ToInternalEdge(bottomLeftEdge, lineWidthInInches), 
                ToInternalEdge(bottomRightEdge, lineWidthInInches), 
                precision);
            page.PenWidth = origPenWidth;
        }

        private static float ToInternalEdge(float outEdge, float lineThink)
        {
            // The inner corner is the outer corner less 4 * thickness, with a floor of half the
            // thickness. For example, 0.25 with 0.02 gives 0.17, and 0.05 gives 0.01.
            return Math.Max(outEdge - lineThink*4, lineThink/2);
        }
    }
}
