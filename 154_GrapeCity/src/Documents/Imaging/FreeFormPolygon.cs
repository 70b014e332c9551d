/*
 * Holds a closed polygon of at least three points and, on demand, transforms them into a cached
 * array together with bounding-box data and an even upper estimate of how many times a line can
 * cross its outline. Callers change Points, Transform or direction through the public members. The
 * IFigure.Flatten overloads rebuild the cache only when it was invalidated or the effective
 * transform differs from the last one used. The private Flatten makes one pass for bounds and
 * turning direction, then a second pass that widens the coordinate range found at each extreme.
 * The explicit IFigure properties hold defaults until a Flatten call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Imaging.Localization;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Imaging
{
    internal class FreeFormPolygon : IFigure
    {
        /// <summary>
        /// Stores the array reference as given, without copying it; fewer than three points throws
        /// with a localized message.
        /// </summary>
        public FreeFormPolygon(params PointF[] points)
        {
            if(points == null)
            {
                throw new ArgumentNullException(nameof(points));
            }
            if(points.Length < 3)
            {
                throw new Exception(Strings.FreeFormHasNoPoints);
            }
            m_points = points;
        }

        PointF[]? m_points;
        public PointF[] Points
        {
            get => m_points!;
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Points));
                }
                if (value.Length < 3)
                {
                    throw new Exception(Strings.FreeFormHasNoPoints);
                }
                m_points = value;
                // Clearing the flag makes the next IFigure.Flatten rebuild even when the transform
                // is unchanged.
                isFlattened = false;
            }
        }

        Matrix3x2 m_transform = Matrix3x2.Identity;
        /// <summary>
        /// Setting Transform does not clear isFlattened; the comparison against lastTransform in
        /// the Flatten overloads picks up the change instead.
        /// </summary>
        public Matrix3x2 Transform
        {
            get => m_transform;
            set => m_transform = value;
        }

        bool IFigure.Closed => true;

        int m_maxIntersections;
        /// <summary>
        /// Even upper estimate of crossings set by Flatten; zero makes Flatten return false.
        /// </summary>
        int IFigure.MaxIntersections => m_maxIntersections;

        PointF[]? m_transformedPoints;
        PointF[] IFigure.TransformedPoints => m_transformedPoints!;

        float m_minX;
        float IFigure.TransformedMinX => m_minX;

        /// <summary>
        /// Y range of the points lying within 0.02 of the left edge; the paired fields below hold
        /// the same for the right, top and bottom extremes.
        /// </summary>
        float m_minXMinY;
        float IFigure.MinXMinY => m_minXMinY;

        float m_minXMaxY;
        float IFigure.MinXMaxY => m_minXMaxY;

        float m_maxX;
        float IFigure.TransformedMaxX => m_maxX;

        float m_maxXMinY;
        float IFigure.MaxXMinY => m_maxXMinY;

        float m_maxXMaxY;
        float IFigure.MaxXMaxY => m_maxXMaxY;

        float m_minY;
        float IFigure.TransformedMinY => m_minY;

        float m_minYMinX;
        float IFigure.MinYMinX => m_minYMinX;

        float m_minYMaxX;
        float IFigure.MinYMaxX => m_minYMaxX;

        float m_maxY;
        float IFigure.TransformedMaxY => m_maxY;

        float m_maxYMinX;
        float IFigure.MaxYMinX => m_maxYMinX;

        float m_maxYMaxX;
        float IFigure.MaxYMaxX => m_maxYMaxX;

        public void Reverse()
        {
            // Reversal keeps the first point first and walks the rest backward, as done in
            // Flatten.
            m_reversed = !m_reversed;
            isFlattened = false;
        }

        bool m_reversed;

        public IFigure Clone()
        {
            // The clone shares the same points array, so editing an element affects both figures;
            // cached flattening state is not copied, so the clone flattens afresh.
            return new FreeFormPolygon(m_points!) { m_transform = m_transform, m_reversed = m_reversed };
        }

        bool IFigure.Flatten(Matrix3x2 transform)
        {
            // With System.Numerics row vectors, the figure's own transform is applied first, then
            // the caller's.
            transform = m_transform * transform;
            if (!isFlattened || lastTransform != transform)
            {
                lastTransform = transform;
                Flatten(transform);
                isFlattened = true;
            }
            return m_maxIntersections > 0;
        }

        /// <summary>
        /// Transform the cache was last built with; it is compared exactly, so any change, however
        /// small, triggers a rebuild.
        /// </summary>
        Matrix3x2 lastTransform = Matrix3x2.Identity;

        bool IFigure.Flatten()
        {
            // This overload applies the figure's own transform only.
            if (!isFlattened || lastTransform != m_transform)
            {
                lastTransform = m_transform;
                Flatten(m_transform);
                isFlattened = true;
            }
            return m_maxIntersections > 0;
        }

        public void Invalidate()
        {
            isFlattened = false;
        }

        bool isFlattened;

        void Flatten(Matrix3x2 transform)
        {
            var points = m_points;

            // The first point always leads. When reversed, A,B,C,D becomes A,D,C,B.
            var newPoints = new List<PointF>(points!.Length) {PixelOps.TransformPoint(points[0], transform)};
            if (!m_reversed)
            {
                for (int i = 1; i < points.Length; i++)
                {
                    newPoints.Add(PixelOps.TransformPoint(points[i], transform));
                }
            }
            else
            {
                for (int i = points.Length - 1; i > 0; i--)
                {
                    newPoints.Add(PixelOps.TransformPoint(points[i], transform));
                }
            }
            PixelOps.CloseFigure(newPoints, true);

            // n is taken after closing, so it can differ from the input length.
            var n = newPoints.Count;
            var tPoints = m_transformedPoints;
            // Reuses the cached array when the size matches, which avoids allocating on every
            // rebuild.
            if (tPoints != null && tPoints.Length == newPoints.Count)
            {
                newPoints.CopyTo(tPoints, 0);
            }
            else
            {
                tPoints = newPoints.ToArray();
                m_transformedPoints = tPoints;
            }

            // Every extreme starts at the first point; x and y then track the running maximum X
            // and Y.
            var p = tPoints[0];
            float minX = p.X;
            float x = minX;
            float minY = p.Y;
            float y = minY;
            float minXMinY = minY;
            float minXMaxY = minY;
            float minYMinX = minX;
            float minYMaxX = minX;
            float maxXMinY = minY;
            float maxXMaxY = minY;
            float maxYMinX = minX;
            float maxYMaxX = minX;

            // With fewer than three points no turning is measured and the figure reports no
            // intersections; only a second point, if present, updates the extremes.
            if (n < 3)
            {
                m_maxIntersections = 0;
                if (n == 2)
                {
                    p = tPoints[1];
                    var x1 = p.X;
                    var y1 = p.Y;
                    if (x1 < minX)
                    {
                        minX = x1;
                        minXMinY = y1;
                        minXMaxY = y1;
                    }
                    else if (x < x1)
                    {
                        x = x1;
                        maxXMinY = y1;
                        maxXMaxY = y1;
                    }
                    if (y1 < minY)
                    {
                        minY = y1;
                        minYMaxX = x1;
                        minYMinX = x1;
                    }
                    else if (y < y1)
                    {
                        y = y1;
                        maxYMinX = x1;
                        maxYMaxX = x1;
                    }
                }
            }
            else
            {
                var q = tPoints[tPoints.Length - 1];
                // Direction of the closing edge from the last point to the first, so that the turn
                // at the first vertex is measured.
                var lastAngle = (float)Math.Atan2(p.Y - q.Y, p.X - q.X);
                var maxDir = 1;
                float sumAngle = 0;
                int lastDir = 0;
                for (int i = 1; i < tPoints.Length; i++)
                {
                    q = tPoints[i];
                    var y1 = q.Y;
                    var x1 = q.X;
                    var angle = (float)Math.Atan2(y1 - p.Y, x1 - p.X);
                    p = q;
                    // A tie with the current extreme keeps the earlier Y; the second pass below
                    // gathers such ties.
                    if (x1 < minX)
                    {
                        minX = x1;
                        minXMinY = y1;
                        minXMaxY = y1;
                    }
                    else if (x < x1)
                    {
                        x = x1;
                        maxXMinY = y1;
                        maxXMaxY = y1;
                    }
                    if (y1 < minY)
                    {
                        minY = y1;
                        minYMaxX = x1;
                        minYMinX = x1;
                    }
                    else if (y < y1)
                    {
                        y = y1;
                        maxYMinX = x1;
                        maxYMaxX = x1;
                    }

                    // Turn between consecutive edges, wrapped once into roughly (-π, π]. Near-zero
                    // turns are skipped without updating lastAngle, so small bends accumulate
                    // against the older edge.
                    float da = angle - lastAngle;
                    if (da > (float)Math.PI)
                    {
                        da = da - 2 * (float)Math.PI;
                    }
                    else if (da < -(float)Math.PI)
                    {
                        da = da + 2 * (float)Math.PI;
                    }
                    else if (Math.Abs(da) < 1e-4f)
                    {
                        continue;
                    }

                    // Each switch between left and right turning starts a new run. A same-sign run
                    // whose total turn nears π also counts as a new run, and resetting lastDir
                    // makes the following turn start yet another run.
                    var dir = (da > 0) ? 1 : -1;
                    if (dir != lastDir)
                    {
                        lastDir = dir;
                        sumAngle = da;
                        maxDir++;
                    }
                    else
                    {
                        sumAngle += da;
                        if (Math.Abs(sumAngle) > (float)Math.PI - 5e-5f)
                        {
                            lastDir = 0;
                            sumAngle = 0;
                            maxDir++;
                        }
                    }
                    lastAngle = angle;
                }
                // Rounds up to an even number. For the triangle (0,0),(10,0),(0,10), the closing
                // edge angle is -π/2, and the turns +π/2 and +π/4 stay in one run, so maxDir is 2
                // and the result is 2. A maxDir of 3 gives 4.
                m_maxIntersections = (maxDir + 1) & 0x7FFFFFFE;
            }

            // Pulling each extreme inward by 0.02 forms a band. The pass below widens each
            // extreme's cross range with every point inside that band, such as the points of a
            // nearly vertical left edge.
            minX += 0.02f;
            x -= 0.02f;
            minY += 0.02f;
            y -= 0.02f;

            for (int i = 0; i < tPoints.Length; i++)
            {
                p = tPoints[i];
                var x1 = p.X;
                var y1 = p.Y;
                if (x1 < minX)
                {
                    if (y1 < minXMinY) minXMinY = y1;
                    else if (minXMaxY < y1) minXMaxY = y1;
                }
                if (x < x1)
                {
                    if (y1 < maxXMinY) maxXMinY = y1;
                    else if (maxXMaxY < y1) maxXMaxY = y1;
                }
                if (y1 < minY)
                {
                    if (x1 < minYMinX) minYMinX = x1;
                    else if (minYMaxX < x1) minYMaxX = x1;
                }
                if (y < y1)
                {
                    if (x1 < maxYMinX) maxYMinX = x1;
                    else if (maxYMaxX < x1) maxYMaxX = x1;
                }
            }

            // Adding back 0.02 restores the extremes found in the first pass.
            m_minX = minX - 0.02f;
            m_minXMinY = minXMinY;
            m_minXMaxY = minXMaxY;
            m_maxX = x + 0.02f;
            m_maxXMinY = maxXMinY;
            m_maxXMaxY = maxXMaxY;
            m_minY = minY - 0.02f;
            m_minYMinX = minYMinX;
            m_minYMaxX = minYMaxX;
            m_maxY = y + 0.02f;
            m_maxYMinX = maxYMinX;
            m_maxYMaxX = maxYMaxX;

        }

    }
}
