using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Splits a polygon into triangles by ear clipping: repeatedly cuts off a convex corner whose
    /// triangle holds no other vertex. For a simple polygon both fill modes cover the same area;
    /// the mode is kept for the caller's sake.
    /// </summary>
    internal class PolygonTriangulator
    {
        private readonly List<PointF> points;

        public PolygonTriangulator(PointF[] points, FillMode fillMode)
        {
            this.points = new List<PointF>(points);
            FillMode = fillMode;
            // A closing point that repeats the first one and repeats in a row are dropped.
            PixelOps.CloseFigure(this.points, true);
        }

        public FillMode FillMode { get; }

        /// <summary>The triangles (three points each); none for fewer than three points.</summary>
        public List<PointF[]> Triangulate()
        {
            var result = new List<PointF[]>();
            var v = new List<PointF>(points);
            if (v.Count < 3)
                return result;
            // Counter-clockwise order (positive area) makes a convex corner turn left.
            if (SignedArea(v) < 0)
                v.Reverse();
            int guard = v.Count * v.Count;
            int i = 0;
            while (v.Count > 3 && guard-- > 0)
            {
                int n = v.Count;
                PointF a = v[(i + n - 1) % n], b = v[i % n], c = v[(i + 1) % n];
                if (PixelOps.CrossProduct(a.X, a.Y, b.X, b.Y, c.X, c.Y) > 0 && !HoldsVertex(v, a, b, c))
                {
                    result.Add(new[] { a, b, c });
                    v.RemoveAt(i % n);
                }
                else
                {
                    i++;
                }
            }
            // What is left (a triangle, or a remainder that has no ear because the outline
            // crosses itself) is split as a fan.
            for (int k = 1; k + 1 < v.Count; k++)
                result.Add(new[] { v[0], v[k], v[k + 1] });
            return result;
        }

        /// <summary>The triangle as a quadrilateral whose last corner repeats the third.</summary>
        public static Quadrilateral TriangleToQuadrilateral(PointF[] triangle)
            => new Quadrilateral(triangle[0], triangle[1], triangle[2], triangle[2]);

        private static float SignedArea(List<PointF> v)
        {
            float area = 0;
            for (int i = 0; i < v.Count; i++)
            {
                PointF p = v[i], q = v[(i + 1) % v.Count];
                area += p.X * q.Y - q.X * p.Y;
            }
            return area / 2;
        }

        private static bool HoldsVertex(List<PointF> v, PointF a, PointF b, PointF c)
        {
            foreach (var p in v)
            {
                if (p == a || p == b || p == c)
                    continue;
                if (PixelOps.CrossProduct(a.X, a.Y, b.X, b.Y, p.X, p.Y) >= 0 &&
                    PixelOps.CrossProduct(b.X, b.Y, c.X, c.Y, p.X, p.Y) >= 0 &&
                    PixelOps.CrossProduct(c.X, c.Y, a.X, a.Y, p.X, p.Y) >= 0)
                    return true;
            }
            return false;
        }
    }
}
