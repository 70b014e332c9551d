using System;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.Viewer.Common
{
    /// <summary> Represents a closed polygon defined by its vertices. </summary>
    internal sealed class Polygon
    {
        /// <summary> Gets a polygon without vertices. </summary>
        public static readonly Polygon Empty = new Polygon();

        private readonly IList<PointF> _points;

        private Polygon()
        {
            _points = new List<PointF>();
        }

        /// <summary> Initializes the vertices from a flat list of x and y coordinates. </summary>
        /// <param name="coordinates"> Coordinates in the order x1, y1, x2, y2, ... </param>
        public Polygon(IList<float> coordinates)
        {
            // An odd count drops the trailing x: five values give two vertices.
            int count = coordinates.Count / 2;
            _points = new List<PointF>(count);
            for (int index = 0; index < count; index++)
            {
                _points.Add(new PointF(coordinates[2 * index], coordinates[2 * index + 1]));
            }
        }

        /// <summary> Determines whether the specified point lies inside this polygon. </summary>
        public bool Contains(float x, float y)
        {
            // Fewer than three vertices enclose no area, so every point is outside.
            if (_points.Count < 3) return false;

            PointF left, right;
            var target = new PointF(x, y);
            bool inside = false;
            // Starting from the last vertex makes the first edge join the last vertex back to the
            // first, which closes the polygon.
            PointF previous = _points[_points.Count - 1];

            foreach (PointF current in _points)
            {
                // left and right are ordered by X so the cross-product test below has the same
                // sign whatever the edge direction.
                if (current.X > previous.X)
                {
                    left = previous;
                    right = current;
                }
                else
                {
                    left = current;
                    right = previous;
                }

                // Ray casting: the half-open X test counts an edge only when the point's X falls
                // within its span, so a vertex shared by two edges is counted once. The second
                // term tests whether the point is below the edge line; each crossing flips inside.
                if ((current.X < target.X) == (target.X <= previous.X)
                    && (target.Y - left.Y) * (right.X - left.X) < (right.Y - left.Y) * (target.X - left.X))
                {
                    inside = !inside;
                }

                previous = current;
            }

            return inside;
        }

        /// <summary> Gets the smallest <see cref="Rect"/> that contains all vertices. </summary>
        public Rect GetBoundingRect()
        {
            // No vertices gives a zero rectangle at the origin, not Rect.Empty.
            if (_points.Count == 0) return new Rect(0, 0, 0, 0);

            // Starting from the extreme values lets the first vertex set every bound.
            float minX = float.MaxValue;
            float minY = float.MaxValue;
            float maxX = float.MinValue;
            float maxY = float.MinValue;

            foreach (PointF point in _points)
            {
                minX = Math.Min(minX, point.X);
                minY = Math.Min(minY, point.Y);
                maxX = Math.Max(maxX, point.X);
                maxY = Math.Max(maxY, point.Y);
            }

            // Vertices (1,2), (4,0) and (3,5) give X 1, Y 0, Width 3, Height 5.
            return new Rect(minX, minY, maxX - minX, maxY - minY);
        }
    }
}
