/*
 * Converts between the layout library's integer Rect, Point and Size types and
 * System.Drawing.Rectangle, and tests whether two segments cross. Resize keeps a rectangle's
 * location and replaces its size. The Size overload of Offset forwards to the two-int overload.
 * Intersects solves the two lines' equations in long arithmetic and accepts the result only when
 * it lies inside both segments' x and y ranges.
 */
#nullable disable
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class GeometryExtensions
  {
    public static Rectangle ToRect(this Rect<int> rect) => new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);

    public static Rect<int> Resize(this Rect<int> rect, int width, int height) => new Rect<int>(rect.Location, new Size<int>(width, height));

    public static Point<int> Offset(this Point<int> p, Size<int> d) => p.Offset(d.Width, d.Height);

    public static Point<int> Offset(this Point<int> p, int dx, int dy) => new Point<int>(p.X + dx, p.Y + dy);

    public static Size<T> ToSize<T>(this Point<T> p) where T : struct => new Size<T>(p.X, p.Y);

        public static bool Intersects(this Line<int> line1, Line<int> line2, out Point<int> intersectionPoint)
        {
            // Set first, so the out value is Origin on every false return.
            intersectionPoint = Point<int>.Origin;
                    // Writes line1 as a·x + b·y = c, with a = dy and b = -dx; the long casts keep
                    // products of int coordinates from overflowing.
                    long num1 = (long) (line1.P2.Y - line1.P1.Y);
                    long num2 = (long) (line1.P1.X - line1.P2.X);
                    long num3 = num1 * (long) line1.P1.X + num2 * (long) line1.P1.Y;
                    long num4 = (long) (line2.P2.Y - line2.P1.Y);
                    long num5 = (long) (line2.P1.X - line2.P2.X);
                    long num6 = num4 * (long) line2.P1.X + num5 * (long) line2.P1.Y;
                    // Determinant of the two equations; zero means the lines are parallel or
                    // collinear, and the method returns false.
                    long num7 = num1 * num5 - num4 * num2;
                    // Integer division truncates toward zero, and the truncated point must fall
                    // within both segments' x and y ranges, endpoints included.
                    if (num7 == 0L || (num5 * num3 - num2 * num6) / num7 < (long) Math.Min(line1.P1.X, line1.P2.X) || (num1 * num6 - num4 * num3) / num7 < (long) Math.Min(line1.P1.Y, line1.P2.Y) || (num5 * num3 - num2 * num6) / num7 > (long) Math.Max(line1.P1.X, line1.P2.X) || (num1 * num6 - num4 * num3) / num7 > (long) Math.Max(line1.P1.Y, line1.P2.Y) || (num5 * num3 - num2 * num6) / num7 < (long) Math.Min(line2.P1.X, line2.P2.X) || (num1 * num6 - num4 * num3) / num7 < (long) Math.Min(line2.P1.Y, line2.P2.Y) || (num5 * num3 - num2 * num6) / num7 > (long) Math.Max(line2.P1.X, line2.P2.X) || (num1 * num6 - num4 * num3) / num7 > (long) Math.Max(line2.P1.Y, line2.P2.Y))
                        return false;
                    // Example: (0,0)-(4,4) and (0,4)-(4,0) give a=4, b=-4, c=0, then a=-4, b=-4,
                    // c=-16, and det=-32, so x = -64/-32 = 2 and y = -64/-32 = 2.
                    intersectionPoint = new Point<int>((int) ((num5 * num3 - num2 * num6) / num7), (int) ((num1 * num6 - num4 * num3) / num7));
                    return true;

        }
  }
}
