/*
 * Helpers for the layout's generic Rect, Point, Size and Line types. They convert rectangles to
 * System.Drawing rectangles, and move, resize or scale values by returning new ones instead of
 * changing the input. They also test whether two integer segments cross. A shared
 * EmptyRoundingRadius object supplies Length.Empty for every corner.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using DrawRect = System.Drawing.Rectangle;
using DrawRectF = System.Drawing.RectangleF;
using System;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class RectExtensions
    {
        public static DrawRect ToRect(this Rect<int> rect) => new DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);
        public static DrawRectF ToRectF(this Rect<float> rect) => new DrawRectF(rect.Left, rect.Top, rect.Width, rect.Height);
        /// <summary>
        /// Double coordinates are narrowed to float, so any precision beyond float is lost.
        /// </summary>
        public static DrawRectF ToRectF(this Rect<double> rect) => new DrawRectF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);

        /// <summary>
        /// Keeps the location and replaces only the size.
        /// </summary>
        public static Rect<int> Resize(this Rect<int> rect, Size<int> size) => new Rect<int>(rect.Location, size);
        public static Rect<int> Resize(this Rect<int> rect, int width, int height) => new Rect<int>(rect.Location, new Size<int>(width, height));

        /// <summary>
        /// Shifts the location by the size's width and height and keeps the size; e.g. (10,20,5,5)
        /// offset by (3,-2) gives (13,18,5,5).
        /// </summary>
        public static Rect<int> Offset(this Rect<int> r, Size<int> d) => new Rect<int>(r.Location.Offset(d), r.Size);
        public static Point<int> Offset(this Point<int> p, Size<int> d) => p.Offset(d.Width, d.Height);
        public static Point<int> Offset(this Point<int> p, int dx, int dy) => new Point<int>(p.X + dx, p.Y + dy);

        public static Size<T> ToSize<T>(this Point<T> p) where T : struct => new Size<T>(p.X, p.Y);

        /// <summary>
        /// Each dimension is multiplied and then cast to int, which truncates toward zero: width 5
        /// at factor 1.5 gives 7.
        /// </summary>
        public static Size<int> Scale(this Size<int> s, float factor) => new Size<int>((int)(s.Width * factor), (int)(s.Height * factor));

        /// <summary>
        /// Writes each segment as a line a*x + b*y = c and solves the pair by Cramer's rule. The
        /// point counts only if it lies inside both segments' bounding boxes, inclusive, so
        /// touching endpoints count. Example: (0,0)-(4,4) and (0,4)-(4,0) give det -32 and point
        /// (2,2).
        /// </summary>
        public static bool Intersects(this Line<int> line1, Line<int> line2, out Point<int> intersectionPoint)
        {
            // Assigned first so the out value is Origin on every false return.
            intersectionPoint = Point<int>.Origin;

            // Line1: a1*x + b1*y = c1
            long a1 = line1.P2.Y - line1.P1.Y;
            long b1 = line1.P1.X - line1.P2.X;
            long c1 = a1 * line1.P1.X + b1 * line1.P1.Y;

            // Line2: a2*x + b2*y = c2
            long a2 = line2.P2.Y - line2.P1.Y;
            long b2 = line2.P1.X - line2.P2.X;
            long c2 = a2 * line2.P1.X + b2 * line2.P1.Y;

            long det = a1 * b2 - a2 * b1;

            // A zero determinant means there is no single solution, so even overlapping collinear
            // segments return false.
            if (det == 0)
                return false; // Lines are parallel or coincident

            // Calculate intersection point
            long x = (b2 * c1 - b1 * c2) / det;
            long y = (a1 * c2 - a2 * c1) / det;

            // Check if intersection point is within the bounds of both line segments
            int x1Min = Math.Min(line1.P1.X, line1.P2.X);
            int x1Max = Math.Max(line1.P1.X, line1.P2.X);
            int y1Min = Math.Min(line1.P1.Y, line1.P2.Y);
            int y1Max = Math.Max(line1.P1.Y, line1.P2.Y);

            int x2Min = Math.Min(line2.P1.X, line2.P2.X);
            int x2Max = Math.Max(line2.P1.X, line2.P2.X);
            int y2Min = Math.Min(line2.P1.Y, line2.P2.Y);
            int y2Max = Math.Max(line2.P1.Y, line2.P2.Y);

            if (x >= x1Min && y >= y1Min && x <= x1Max && y <= y1Max && x >= x2Min && y >= y2Min && x <= x2Max && y <= y2Max)
            {
                intersectionPoint = new Point<int>((int)x, (int)y);
                return true;
            }

            return false; // Intersection point outside line segments
        }
    }

    /// <summary>
    /// Corner radii that are all Length.Empty; Instance gives one shared object.
    /// </summary>
    internal sealed class EmptyRoundingRadius : IRoundingRadius
    {
        public static readonly IRoundingRadius Instance = new EmptyRoundingRadius();
        public Length Default => Length.Empty;
        public Length TopLeft => Length.Empty;
        public Length TopRight => Length.Empty;
        public Length BottomLeft => Length.Empty;
        public Length BottomRight => Length.Empty;
    }
}
