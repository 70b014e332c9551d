using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Comparisons of coordinates with a small tolerance, and overlap, containment and
    /// intersection tests of quadrilaterals (taken as convex polygons) and rectangles. Several
    /// members are other names of one test, as their callers know them.
    /// </summary>
    internal static class FloatCompare
    {
        internal const float Epsilon = 1e-4f;

        #region numbers

        internal static bool AreEqual(float a, float b) => Math.Abs(a - b) <= Epsilon;
        internal static bool AreEqual(double a, double b) => Math.Abs(a - b) <= Epsilon;
        internal static bool AreClose(float a, float b) => AreEqual(a, b);
        internal static bool EQ(float a, float b) => AreEqual(a, b);
        internal static bool EQ(double a, double b) => AreEqual(a, b);
        internal static bool NE(float a, float b) => !AreEqual(a, b);

        internal static bool EQ(PointF a, PointF b) => AreEqual(a.X, b.X) && AreEqual(a.Y, b.Y);

        /// <summary>Both null, or the same number of quadrilaterals with corners equal in turn.</summary>
        internal static bool AreEqual(Quadrilateral[] a, Quadrilateral[] b)
        {
            if (a == null || b == null)
                return a == b;
            if (a.Length != b.Length)
                return false;
            for (int i = 0; i < a.Length; i++)
                if (!EQ(a[i].A, b[i].A) || !EQ(a[i].B, b[i].B) || !EQ(a[i].C, b[i].C) || !EQ(a[i].D, b[i].D))
                    return false;
            return true;
        }
        internal static bool NE(double a, double b) => !AreEqual(a, b);
        internal static bool IsEqual(float a, float b) => AreEqual(a, b);
        internal static bool IsEqual(double a, double b) => AreEqual(a, b);
        internal static bool NearlyEqual(float a, float b) => AreEqual(a, b);
        internal static bool NearlyEqual(double a, double b) => AreEqual(a, b);
        internal static bool LE(float a, float b) => a <= b + Epsilon;
        internal static bool LE(double a, double b) => a <= b + Epsilon;
        internal static bool LessOrEqual(float a, float b) => LE(a, b);

        /// <summary>Equal within the tolerance.</summary>
        internal static bool f(float a, float b) => AreEqual(a, b);
        internal static bool f(double a, double b) => AreEqual(a, b);
        internal static bool g(float a, float b) => AreEqual(a, b);
        internal static bool g(double a, double b) => AreEqual(a, b);

        /// <summary>Less than or equal within the tolerance.</summary>
        internal static bool h(float a, float b) => a <= b + Epsilon;
        internal static bool h(double a, double b) => a <= b + Epsilon;
        internal static bool i(float a, float b) => a <= b + Epsilon;
        internal static bool i(double a, double b) => a <= b + Epsilon;
        internal static bool l(float a, float b) => a <= b + Epsilon;
        internal static bool l(double a, double b) => a <= b + Epsilon;

        /// <summary>Greater than or equal within the tolerance.</summary>
        internal static bool j(float a, float b) => a >= b - Epsilon;
        internal static bool j(double a, double b) => a >= b - Epsilon;
        internal static bool k(float a, float b) => a >= b - Epsilon;
        internal static bool k(double a, double b) => a >= b - Epsilon;
        internal static bool n(float a, float b) => a >= b - Epsilon;
        internal static bool n(double a, double b) => a >= b - Epsilon;
        internal static bool o(float a, float b) => a >= b - Epsilon;
        internal static bool o(double a, double b) => a >= b - Epsilon;

        /// <summary>Less than by more than the tolerance.</summary>
        internal static bool m(float a, float b) => a < b - Epsilon;
        internal static bool m(double a, double b) => a < b - Epsilon;

        #endregion

        #region rectangles and quadrilaterals

        internal static bool AreClose(RectangleF a, RectangleF b) =>
            AreEqual(a.X, b.X) && AreEqual(a.Y, b.Y) && AreEqual(a.Width, b.Width) && AreEqual(a.Height, b.Height);

        internal static bool AreClose(Quadrilateral a, Quadrilateral b) =>
            Close(a.A, b.A) && Close(a.B, b.B) && Close(a.C, b.C) && Close(a.D, b.D);

        internal static bool AreClose(RectangleF a, Quadrilateral b) => AreClose((Quadrilateral)a, b);

        private static bool Close(PointF p, PointF q) => Math.Abs(p.X - q.X) <= 0.01f && Math.Abs(p.Y - q.Y) <= 0.01f;

        private static PointF[] Points(Quadrilateral q) => new[] { q.A, q.B, q.C, q.D };

        /// <summary>True when the quadrilateral is an axis-aligned rectangle.</summary>
        internal static bool b(Quadrilateral q)
        {
            var r = q.ToRect();
            foreach (var p in Points(q))
            {
                bool onX = AreEqual(p.X, r.Left) || AreEqual(p.X, r.Right);
                bool onY = AreEqual(p.Y, r.Top) || AreEqual(p.Y, r.Bottom);
                if (!onX || !onY)
                    return false;
            }
            return true;
        }

        private static float Cross(PointF o, PointF a, PointF b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        /// <summary>The polygon's points in counter-clockwise order (by the sign of its area).</summary>
        private static PointF[] Ccw(PointF[] poly)
        {
            double area = 0;
            for (int i = 0; i < poly.Length; i++)
            {
                var p = poly[i];
                var q = poly[(i + 1) % poly.Length];
                area += (double)p.X * q.Y - (double)q.X * p.Y;
            }
            if (area >= 0)
                return poly;
            var r = (PointF[])poly.Clone();
            Array.Reverse(r);
            return r;
        }

        private static bool Contains(PointF[] ccwPoly, PointF p)
        {
            for (int i = 0; i < ccwPoly.Length; i++)
                if (Cross(ccwPoly[i], ccwPoly[(i + 1) % ccwPoly.Length], p) < -Epsilon)
                    return false;
            return true;
        }

        /// <summary>Clips the subject polygon by a convex clip polygon (Sutherland-Hodgman).</summary>
        private static List<PointF> Clip(PointF[] subject, PointF[] clip)
        {
            var output = new List<PointF>(subject);
            var c = Ccw(clip);
            for (int i = 0; i < c.Length && output.Count > 0; i++)
            {
                PointF a = c[i], b = c[(i + 1) % c.Length];
                var input = output;
                output = new List<PointF>();
                for (int k = 0; k < input.Count; k++)
                {
                    PointF p = input[k], q = input[(k + 1) % input.Count];
                    bool pin = Cross(a, b, p) >= 0, qin = Cross(a, b, q) >= 0;
                    if (pin)
                        output.Add(p);
                    if (pin != qin)
                    {
                        float d1 = Cross(a, b, p), d2 = Cross(a, b, q);
                        float t = d1 / (d1 - d2);
                        output.Add(new PointF(p.X + t * (q.X - p.X), p.Y + t * (q.Y - p.Y)));
                    }
                }
            }
            return output;
        }

        private static float Area(IList<PointF> poly)
        {
            double sum = 0;
            for (int i = 0; i < poly.Count; i++)
            {
                var p = poly[i];
                var q = poly[(i + 1) % poly.Count];
                sum += (double)p.X * q.Y - (double)q.X * p.Y;
            }
            return (float)Math.Abs(sum / 2);
        }

        /// <summary>The common part of two quadrilaterals as a polygon, or null when they do not overlap.</summary>
        internal static PointF[] ai(Quadrilateral a, Quadrilateral b)
        {
            var r = Clip(Points(b), Points(a));
            if (r.Count < 3 || Area(r) <= 0f)
                return null;
            return r.ToArray();
        }

        internal static PointF[] ah(Quadrilateral a, Quadrilateral b) => ai(a, b);

        /// <summary>True when container holds every corner of inner.</summary>
        internal static bool x(Quadrilateral container, Quadrilateral inner)
        {
            var c = Ccw(Points(container));
            foreach (var p in Points(inner))
                if (!Contains(c, p))
                    return false;
            return true;
        }

        internal static bool r(Quadrilateral container, RectangleF rect) => x(container, rect);

        internal static bool q(Quadrilateral container, RectangleF rect) => x(container, rect);

        internal static bool z(RectangleF container, Quadrilateral inner) => x(container, inner);

        internal static bool w(RectangleF container, Quadrilateral inner) => x(container, inner);

        internal static bool w(RectangleF container, RectangleF inner) => x(container, inner);

        /// <summary>True when the two shapes share some area.</summary>
        internal static bool v(Quadrilateral a, Quadrilateral b) => ai(a, b) != null;

        internal static bool t(Quadrilateral a, RectangleF rect) => v(a, rect);

        internal static bool s(Quadrilateral a, RectangleF rect) => v(a, rect);

        internal static bool u(Quadrilateral a, Quadrilateral b) => v(a, b);

        internal static bool Overlaps(Quadrilateral a, Quadrilateral b) => v(a, b);

        internal static bool Intersect(Quadrilateral a, Quadrilateral b) => v(a, b);

        internal static bool Intersect(Quadrilateral a, RectangleF b) => v(a, b);

        internal static bool Intersects(RectangleF a, Quadrilateral b) => v(a, b);

        /// <summary>The share (0 to 1) of the area of part that lies inside bounds.</summary>
        internal static float IsRectIntersect(Quadrilateral bounds, Quadrilateral part)
        {
            float total = part.GetArea();
            if (total <= 0f)
                return 0f;
            var common = ai(bounds, part);
            return common == null ? 0f : Math.Min(1f, Area(common) / total);
        }

        internal static float IsRectIntersect(RectangleF bounds, Quadrilateral part) => IsRectIntersect((Quadrilateral)bounds, part);

        #endregion
    }

    /// <summary>
    /// The comparisons of <see cref="FloatCompare"/> under the names the public copy's callers use.
    /// </summary>
    internal static class FloatComparer
    {
        internal static bool AreClose(float a, float b) => FloatCompare.AreEqual(a, b);
        internal static bool AreEqual(float a, float b) => FloatCompare.AreEqual(a, b);
        internal static bool AreEqual(RectangleF a, RectangleF b) => FloatCompare.AreClose(a, b);
        internal static bool Eq(float a, float b) => FloatCompare.AreEqual(a, b);
        internal static bool e(float a, float b) => FloatCompare.AreEqual(a, b);
        internal static bool Gt(float a, float b) => a > b + FloatCompare.Epsilon;
        internal static bool Le(float a, float b) => FloatCompare.LE(a, b);
        internal static PointF[] ah(Quadrilateral a, Quadrilateral b) => FloatCompare.ai(a, b);
        internal static bool q(Quadrilateral container, RectangleF rect) => FloatCompare.x(container, rect);
        internal static bool s(Quadrilateral a, RectangleF rect) => FloatCompare.v(a, rect);
        internal static bool u(Quadrilateral a, Quadrilateral b) => FloatCompare.v(a, b);
        internal static bool w(RectangleF container, Quadrilateral inner) => FloatCompare.x(container, inner);
    }

    /// <summary>Tolerant comparison of matrix elements.</summary>
    internal static class FloatMath
    {
        internal static bool AreEqual(float a, float b) => FloatCompare.AreEqual(a, b);
    }
}
