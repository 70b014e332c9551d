using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
    /// <summary>The step from one point to another; the series axis divides its axis vector by the label count and moves labels along it.</summary>
    internal struct Vector2D
    {
        internal double X;
        internal double Y;

        internal Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        internal Vector2D(Point start, Point end)
            : this(end.X - start.X, end.Y - start.Y)
        {
        }

        public static Vector2D operator /(Vector2D vector, double divisor) => new Vector2D(vector.X / divisor, vector.Y / divisor);

        public static Vector2D operator *(double factor, Vector2D vector) => new Vector2D(factor * vector.X, factor * vector.Y);

        public static Point operator +(Point point, Vector2D vector) => new Point(point.X + vector.X, point.Y + vector.Y);
    }
}
