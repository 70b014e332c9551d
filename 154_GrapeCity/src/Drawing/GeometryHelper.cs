using System;
using System.Collections.Generic;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Plane geometry of the drawing layer (y grows downwards, so a positive angle turns clockwise on screen).
    /// Angles are in radians unless a name says degrees.
    /// </summary>
    internal static class GeometryHelper
    {
        internal static double ToRadians(double degrees) => degrees * (Math.PI / 180.0);

        /// <summary>
        /// The bounds of the cubic Bezier segment p0 -> p3 with the control points c1, c2: its ends and,
        /// on each axis, the points where the curve turns (the roots of the derivative within 0..1).
        /// </summary>
        internal static Rectangle GetBezierBounds(Point p0, Point c1, Point c2, Point p3)
        {
            double minX = Math.Min(p0.X, p3.X), maxX = Math.Max(p0.X, p3.X);
            double minY = Math.Min(p0.Y, p3.Y), maxY = Math.Max(p0.Y, p3.Y);
            BezierExtremes(p0.X, c1.X, c2.X, p3.X, ref minX, ref maxX);
            BezierExtremes(p0.Y, c1.Y, c2.Y, p3.Y, ref minY, ref maxY);
            return new Rectangle(minX, minY, maxX, maxY);
        }

        /// <summary>
        /// The points where the two tangents from (px, py) touch the circle (cx, cy, r): the first
        /// turned clockwise from the centre's direction to the point (on screen: the upper one when the
        /// point lies left of the circle), the second the other way. A point on or inside the circle
        /// gives, twice, the circle's point in its direction.
        /// </summary>
        internal static void GetTangentPoints(double cx, double cy, double r, double px, double py, out double x1, out double y1, out double x2, out double y2)
        {
            double d = Distance(cx, cy, px, py);
            double direction = Math.Atan2(py - cy, px - cx);
            double alpha = d > r ? Math.Acos(r / d) : 0;
            x1 = cx + r * Math.Cos(direction + alpha);
            y1 = cy + r * Math.Sin(direction + alpha);
            x2 = cx + r * Math.Cos(direction - alpha);
            y2 = cy + r * Math.Sin(direction - alpha);
        }

        /// <summary>
        /// The parts of the path that lie within the band <paramref name="top"/>..<paramref name="bottom"/>
        /// (a line chart's path clipped to the plot area): each segment is cut where it crosses an
        /// edge; a curve (smooth, with control points on both ends) is cut on the curve and keeps
        /// the control points of its cut piece. Each part goes with the index of the node whose
        /// segment it starts on.
        /// </summary>
        internal static List<Tuple<int, GrapeCity.Spreadsheet.API.Drawing.FreeFormPath>> ClipPath(GrapeCity.Spreadsheet.API.Drawing.FreeFormPath path, double top, double bottom, bool smooth)
        {
            var result = new List<Tuple<int, GrapeCity.Spreadsheet.API.Drawing.FreeFormPath>>();
            GrapeCity.Spreadsheet.API.Drawing.FreeFormPath piece = default;
            bool open = false;
            int startIndex = 0;
            for (int i = 0, n = path.Length; i + 1 < n; i++)
            {
                var a = path[i];
                var b = path[i + 1];
                bool curve = smooth && a.Control2.HasValue && b.Control1.HasValue;
                Point p0 = a.Location, p3 = b.Location;
                Point c1 = curve ? a.Control2.Value : p0, c2 = curve ? b.Control1.Value : p3;
                var ts = new List<double> { 0, 1 };
                AddCrossings(ts, p0.Y, c1.Y, c2.Y, p3.Y, top, curve);
                AddCrossings(ts, p0.Y, c1.Y, c2.Y, p3.Y, bottom, curve);
                ts.Sort();
                for (int k = 0; k + 1 < ts.Count; k++)
                {
                    double t0 = ts[k], t1 = ts[k + 1];
                    if (t1 - t0 < 1e-12)
                        continue;
                    double y = BezierPoint(p0.Y, c1.Y, c2.Y, p3.Y, (t0 + t1) / 2);
                    if (y < top || y > bottom)
                    {
                        if (open)
                            result.Add(Tuple.Create(startIndex, piece));
                        open = false;
                        continue;
                    }
                    // The piece t0..t1 of the segment (de Casteljau: its control points lie a third of
                    // the way along the tangents at its ends).
                    Point q0 = BezierPoint(p0, c1, c2, p3, t0), q3 = BezierPoint(p0, c1, c2, p3, t1);
                    if (!open)
                    {
                        piece = new GrapeCity.Spreadsheet.API.Drawing.FreeFormPath(path.Stroke, path.FillMode != GrapeCity.Spreadsheet.Drawing.GeometryFillMode.None);
                        var first = new GrapeCity.Spreadsheet.API.Drawing.FreeFormNode(a.EditingType, a.SegmentType, q0);
                        first.CopyGeometrySettingFrom(ref path[0]);
                        first.SetAsBeginNode();
                        piece.AddNode(ref first);
                        startIndex = i;
                        open = true;
                    }
                    var node = new GrapeCity.Spreadsheet.API.Drawing.FreeFormNode(b.EditingType, b.SegmentType, q3);
                    if (curve)
                    {
                        double third = (t1 - t0) / 3;
                        Point d0 = BezierDerivative(p0, c1, c2, p3, t0), d1 = BezierDerivative(p0, c1, c2, p3, t1);
                        piece[piece.Length - 1].Control2 = new Point(q0.X + d0.X * third, q0.Y + d0.Y * third);
                        node.Control1 = new Point(q3.X - d1.X * third, q3.Y - d1.Y * third);
                    }
                    piece.AddNode(ref node);
                }
            }
            if (open)
                result.Add(Tuple.Create(startIndex, piece));
            return result;
        }

        // The parameters in 0..1 where the segment's y is the edge (a line: one; a curve: the sign
        // changes over 64 steps, each found by halving).
        private static void AddCrossings(List<double> ts, double y0, double y1, double y2, double y3, double edge, bool curve)
        {
            if (!curve)
            {
                if (y3 != y0)
                {
                    double t = (edge - y0) / (y3 - y0);
                    if (t > 0 && t < 1)
                        ts.Add(t);
                }
                return;
            }
            const int Steps = 64;
            double prevT = 0, prev = y0 - edge;
            for (int s = 1; s <= Steps; s++)
            {
                double t = (double)s / Steps, value = BezierPoint(y0, y1, y2, y3, t) - edge;
                if (prev * value < 0)
                {
                    double lo = prevT, hi = t;
                    for (int j = 0; j < 40; j++)
                    {
                        double mid = (lo + hi) / 2;
                        if ((BezierPoint(y0, y1, y2, y3, mid) - edge) * prev < 0)
                            hi = mid;
                        else
                            lo = mid;
                    }
                    ts.Add((lo + hi) / 2);
                }
                prevT = t;
                prev = value;
            }
        }

        private static double BezierPoint(double p0, double p1, double p2, double p3, double t)
        {
            double u = 1 - t;
            return u * u * u * p0 + 3 * u * u * t * p1 + 3 * u * t * t * p2 + t * t * t * p3;
        }

        private static Point BezierPoint(Point p0, Point p1, Point p2, Point p3, double t) =>
            new Point(BezierPoint(p0.X, p1.X, p2.X, p3.X, t), BezierPoint(p0.Y, p1.Y, p2.Y, p3.Y, t));

        private static Point BezierDerivative(Point p0, Point p1, Point p2, Point p3, double t)
        {
            double u = 1 - t;
            return new Point(3 * (u * u * (p1.X - p0.X) + 2 * u * t * (p2.X - p1.X) + t * t * (p3.X - p2.X)),
                3 * (u * u * (p1.Y - p0.Y) + 2 * u * t * (p2.Y - p1.Y) + t * t * (p3.Y - p2.Y)));
        }

        private static void BezierExtremes(double p0, double p1, double p2, double p3, ref double min, ref double max)
        {
            // B'(t)/3 = a t^2 + b t + c
            double a = -p0 + 3 * p1 - 3 * p2 + p3, b = 2 * (p0 - 2 * p1 + p2), c = p1 - p0;
            if (Math.Abs(a) < 1e-12)
            {
                if (Math.Abs(b) > 1e-12)
                    BezierExtreme(p0, p1, p2, p3, -c / b, ref min, ref max);
                return;
            }
            double d = b * b - 4 * a * c;
            if (d < 0)
                return;
            double root = Math.Sqrt(d);
            BezierExtreme(p0, p1, p2, p3, (-b + root) / (2 * a), ref min, ref max);
            BezierExtreme(p0, p1, p2, p3, (-b - root) / (2 * a), ref min, ref max);
        }

        private static void BezierExtreme(double p0, double p1, double p2, double p3, double t, ref double min, ref double max)
        {
            if (t <= 0 || t >= 1)
                return;
            double v = BezierPoint(p0, p1, p2, p3, t);
            min = Math.Min(min, v);
            max = Math.Max(max, v);
        }

        /// <summary>The same angle in degrees within [0, 360).</summary>
        internal static double ToPositiveDegree(double degrees)
        {
            degrees %= 360.0;
            return degrees < 0 ? degrees + 360.0 : degrees;
        }

        /// <summary>The direction from <paramref name="from"/> to <paramref name="to"/> in degrees (0 = along +x).</summary>
        internal static double CalculateAngle(Point from, Point to) =>
            Math.Atan2(to.Y - from.Y, to.X - from.X) * (180.0 / Math.PI);

        internal static double Distance(Point a, Point b) => Distance(a.X, a.Y, b.X, b.Y);

        internal static double Distance(double x1, double y1, double x2, double y2)
        {
            double dx = x2 - x1, dy = y2 - y1;
            return Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary><paramref name="point"/> turned about <paramref name="center"/>.</summary>
        internal static Point Rotate(Point center, Point point, double radians)
        {
            double cos = Math.Cos(radians), sin = Math.Sin(radians);
            double dx = point.X - center.X, dy = point.Y - center.Y;
            return new Point(center.X + dx * cos - dy * sin, center.Y + dx * sin + dy * cos);
        }

        /// <summary><paramref name="rect"/> moved so that its centre turns about <paramref name="center"/> (its size stays).</summary>
        internal static Rectangle Rotate(Point center, Rectangle rect, double radians)
        {
            double halfWidth = rect.Width / 2, halfHeight = rect.Height / 2;
            var c = Rotate(center, new Point(rect.Left + halfWidth, rect.Top + halfHeight), radians);
            return new Rectangle(c.X - halfWidth, c.Y - halfHeight, c.X + halfWidth, c.Y + halfHeight);
        }

        /// <summary>The four corners (top-left, top-right, bottom-right, bottom-left) of <paramref name="rect"/> turned about its centre.</summary>
        internal static Point[] Rotate(this Rectangle rect, double radians) => Rotate(rect, radians, rect.Width / 2, rect.Height / 2);

        /// <summary>The four corners of <paramref name="rect"/> turned about the point (<paramref name="pivotX"/>, <paramref name="pivotY"/>) from its top-left corner.</summary>
        internal static Point[] Rotate(Rectangle rect, double radians, double pivotX, double pivotY)
        {
            var pivot = new Point(rect.Left + pivotX, rect.Top + pivotY);
            return new[]
            {
                Rotate(pivot, new Point(rect.Left, rect.Top), radians),
                Rotate(pivot, new Point(rect.Right, rect.Top), radians),
                Rotate(pivot, new Point(rect.Right, rect.Bottom), radians),
                Rotate(pivot, new Point(rect.Left, rect.Bottom), radians),
            };
        }

        /// <summary>Turns <paramref name="rect"/> a quarter turn about its centre (width and height swap).</summary>
        internal static void Rotate90(ref Rectangle rect)
        {
            double cx = (rect.Left + rect.Right) / 2, cy = (rect.Top + rect.Bottom) / 2;
            double halfWidth = rect.Height / 2, halfHeight = rect.Width / 2;
            rect = new Rectangle(cx - halfWidth, cy - halfHeight, cx + halfWidth, cy + halfHeight);
        }

        /// <summary>Mirrors <paramref name="rect"/> about the vertical (<paramref name="flipH"/>) and/or horizontal line through (x, y).</summary>
        internal static Rectangle Flip(Rectangle rect, double x, double y, bool flipH, bool flipV)
        {
            double left = rect.Left, top = rect.Top, right = rect.Right, bottom = rect.Bottom;
            if (flipH)
            {
                left = 2 * x - rect.Right;
                right = 2 * x - rect.Left;
            }
            if (flipV)
            {
                top = 2 * y - rect.Bottom;
                bottom = 2 * y - rect.Top;
            }
            return new Rectangle(left, top, right, bottom);
        }

        internal static void MinMax(this IList<Point> points, out double minX, out double maxX, out double minY, out double maxY)
        {
            minX = minY = double.MaxValue;
            maxX = maxY = double.MinValue;
            for (int i = 0; i < points.Count; i++)
            {
                var p = points[i];
                if (p.X < minX) minX = p.X;
                if (p.X > maxX) maxX = p.X;
                if (p.Y < minY) minY = p.Y;
                if (p.Y > maxY) maxY = p.Y;
            }
        }

        /// <summary>Where segment a1-a2 meets segment b1-b2; (NaN, NaN) when they do not meet.</summary>
        internal static Point IntersectLines(ref Point a1, ref Point a2, ref Point b1, ref Point b2)
        {
            double rx = a2.X - a1.X, ry = a2.Y - a1.Y, sx = b2.X - b1.X, sy = b2.Y - b1.Y;
            double denominator = rx * sy - ry * sx;
            if (denominator == 0)
                return new Point(double.NaN, double.NaN);
            double qx = b1.X - a1.X, qy = b1.Y - a1.Y;
            double t = (qx * sy - qy * sx) / denominator, u = (qx * ry - qy * rx) / denominator;
            if (t < 0 || t > 1 || u < 0 || u > 1)
                return new Point(double.NaN, double.NaN);
            return new Point(a1.X + t * rx, a1.Y + t * ry);
        }

        /// <summary>True when segment p1-p2 has a point inside <paramref name="rect"/> (an end inside, or crossing an edge).</summary>
        internal static bool ContainsLine(Point p1, Point p2, Rectangle rect)
        {
            if (Contains(rect, p1) || Contains(rect, p2))
                return true;
            Point tl = new Point(rect.Left, rect.Top), tr = new Point(rect.Right, rect.Top),
                br = new Point(rect.Right, rect.Bottom), bl = new Point(rect.Left, rect.Bottom);
            return !double.IsNaN(IntersectLines(ref p1, ref p2, ref tl, ref tr).X) || !double.IsNaN(IntersectLines(ref p1, ref p2, ref tr, ref br).X)
                || !double.IsNaN(IntersectLines(ref p1, ref p2, ref br, ref bl).X) || !double.IsNaN(IntersectLines(ref p1, ref p2, ref bl, ref tl).X);
        }

        /// <summary>All of <paramref name="rect"/> lies inside the ellipse.</summary>
        internal static bool IsInsideEllipse(Rectangle rect, Point center, double radiusX, double radiusY) =>
            InEllipse(rect.Left, rect.Top, center, radiusX, radiusY) && InEllipse(rect.Right, rect.Top, center, radiusX, radiusY)
            && InEllipse(rect.Right, rect.Bottom, center, radiusX, radiusY) && InEllipse(rect.Left, rect.Bottom, center, radiusX, radiusY);

        /// <summary><paramref name="rect"/> and the ellipse share some area.</summary>
        internal static bool IsIntersect(Rectangle rect, Point center, double radiusX, double radiusY)
        {
            double x = Math.Max(rect.Left, Math.Min(center.X, rect.Right)), y = Math.Max(rect.Top, Math.Min(center.Y, rect.Bottom));
            return InEllipse(x, y, center, radiusX, radiusY);
        }

        /// <summary>The ellipse's outline crosses <paramref name="rect"/>: it is partly inside and partly outside.</summary>
        internal static bool IntersectsEllipse(Rectangle rect, Point center, double radiusX, double radiusY) =>
            IsIntersect(rect, center, radiusX, radiusY) && !IsInsideEllipse(rect, center, radiusX, radiusY);

        private static bool Contains(Rectangle rect, Point p) => p.X >= rect.Left && p.X <= rect.Right && p.Y >= rect.Top && p.Y <= rect.Bottom;

        private static bool InEllipse(double x, double y, Point center, double radiusX, double radiusY)
        {
            double dx = (x - center.X) / radiusX, dy = (y - center.Y) / radiusY;
            return dx * dx + dy * dy <= 1.0;
        }
    }
}
