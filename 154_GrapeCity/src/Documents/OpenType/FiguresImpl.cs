/*
 * PathFigure turns a start point plus a list of IPathSegment objects into a cached polyline, under
 * either its own Transform or a caller's matrix, and QuadraticBezierSegment is one such segment. A
 * flatten call runs the segments in order, each appending points to a shared list that begins with
 * the start point. It then reverses the points if asked and stores them in a reused array. The
 * same pass records the extents and extreme-edge spans exposed through IFigure, plus an even
 * intersection bound taken from how often the turning direction changes. Until a Flatten overload
 * has run, the point array is null and the bounds are zero.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.Documents.Imaging;

#pragma warning disable CA2211

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Holds the geometry a PathBuilder fills in via Segments, together with the results of the
    /// last flatten. Those results stay valid until the matrix or the reversal flag changes.
    /// </summary>
    internal class PathFigure : IFigure
    {
        PointF _startPoint;
        /// <summary>
        /// Stays null until a segment is added. PathBuilder.EndFigure keeps a figure only when this
        /// is non-null.
        /// </summary>
        List<IPathSegment> _segments;

        /// <summary>
        /// Last flattened points, handed out as TransformedPoints. When a later flatten yields the
        /// same count, this same array is overwritten in place, so a caller holding it sees the new
        /// values.
        /// </summary>
        PointF[] _points;
        /// <summary>
        /// For each extreme coordinate, the paired fields hold the min and max of the other
        /// coordinate over points lying within 0.02 of that extreme. For example, _minXminy and
        /// _minXmaxy give the y-span along the left edge.
        /// </summary>
        float _minx;
        float _minXminy;
        float _minXmaxy;
        float _maxx;
        float _maxXminy;
        float _maxXmaxy;
        float _miny;
        float _minYminx;
        float _minYmaxx;
        float _maxy;
        float _maxYminx;
        float _maxYmaxx;
        /// <summary>
        /// Always even and zero for fewer than three points. Computed as winNum rounded up to even,
        /// where winNum counts runs of same-sign turning along the polyline.
        /// </summary>
        int _maxIntersections;
        bool _reversed;
        bool _flattened;
        /// <summary>
        /// Matrix used by the last flatten. Together with _flattened, it decides whether cached
        /// results can be reused.
        /// </summary>
        Matrix3x2 _flattenMatrix = Matrix3x2.Identity;

        internal PathFigure(PointF startPoint)
        {
            _startPoint = startPoint;
        }


        internal PointF StartPoint => _startPoint;

        internal List<IPathSegment> Segments
        {
            get => _segments;
            set => _segments = value;
        }

        public bool Closed { get; set; }

        public Matrix3x2 Transform { get; set; } = Matrix3x2.Identity;

        int IFigure.MaxIntersections => _maxIntersections;

        PointF[] IFigure.TransformedPoints => _points;

        float IFigure.TransformedMinX => _minx;

        float IFigure.MinXMinY => _minXminy;

        float IFigure.MinXMaxY => _minXmaxy;

        float IFigure.TransformedMaxX => _maxx;

        float IFigure.MaxXMinY => _maxXminy;

        float IFigure.MaxXMaxY => _maxXmaxy;

        float IFigure.TransformedMinY => _miny;

        float IFigure.MinYMinX => _minYminx;

        float IFigure.MinYMaxX => _minYmaxx;

        float IFigure.TransformedMaxY => _maxy;

        float IFigure.MaxYMinX => _maxYminx;

        float IFigure.MaxYMaxX => _maxYmaxx;

        /// <summary>
        /// The clone shares the same segment List instance, so adding segments to one shows in the
        /// other. Transform, Closed and the reversal flag are copied, but no flattened cache is, so
        /// the clone flattens afresh on first use.
        /// </summary>
        public IFigure Clone()
        {
            return new PathFigure(_startPoint)
            {
                _segments = _segments,
                Transform = Transform,

                Closed = Closed,
                _reversed = _reversed,
            };
        }


        public void Reverse()
        {
            // Clearing _flattened forces the next Flatten call to rebuild the points in the new
            // order, even under an unchanged matrix.
            _reversed = !_reversed;
            _flattened = false;
        }

        bool IFigure.Flatten(Matrix3x2 matrix)
        {
            // The figure's own Transform is applied first and the caller's matrix second. Only a
            // change in this product, or a Reverse call, triggers a rebuild.
            var m = Transform * matrix;
            if (!_flattened || _flattenMatrix != m)
            {
                _flattenMatrix = m;
                Flatten(m);
                _flattened = true;
            }

            // True only when the flattened figure has more than two points. Two-point and
            // one-point results report zero intersections.
            return _maxIntersections > 0;
        }

        bool IFigure.Flatten()
        {
            // The figure's own Transform is applied; with the identity the untransformed path is
            // used.
            if (!_flattened || _flattenMatrix != Transform)
            {
                _flattenMatrix = Transform;
                // Both paths must compute identical bounds and intersection counts. A change to
                // one flatten routine has to be mirrored in the other.
                if (Transform.IsIdentity) FlattenWithoutTransform(); else Flatten(Transform);
                _flattened = true;
            }

            return _maxIntersections > 0;
        }


        void Flatten(Matrix3x2 matrix)
        {
            const float bufferEps = 0.02f;
            // The start point is transformed here. Each segment reads the last list entry as its
            // own start point, already in output space.
            var points = new List<PointF>(10) { PixelOps.CalcPoint(_startPoint, matrix) };

            if (_segments != null)
            {
                for (int i = 0; i < _segments.Count; i++)
                {
                    _segments[i].AddFlattenedPoints(points, matrix);
                }
            }

            // PixelOps.CloseFigure is given the Closed flag before the point count is taken, so n
            // reflects whatever it does to the list.
            PixelOps.CloseFigure(points, Closed);

            var n = points.Count;
            var isFigure = n > 2;

            if (_reversed)
            {
                // A closed figure keeps its first point at index 0 and reverses only the rest, so
                // [A,B,C,D] becomes [A,D,C,B]. An open one is fully reversed, giving [D,C,B,A].
                if (Closed && isFigure)
                {
                    points.Reverse(1, n - 1);
                }
                else
                {
                    points.Reverse(0, n);
                }
            }


            PointF[] pts;
            // The array is reused to avoid a new allocation on every rebuild. A length change
            // replaces it.
            if (_points != null && _points.Length == n)
            {
                points.CopyTo(_points, 0);
                pts = _points;
            }
            else
            {
                pts = points.ToArray();
                _points = pts;
            }

            // Every extreme and every edge span starts out as the first point. Later points only
            // widen them.
            var p = pts[0];
            var minx = p.X;
            var maxx = minx;

            var maxy = p.Y;
            var maxyMinx = minx;
            var maxyMaxx = minx;

            var miny = maxy;
            var minYMinx = minx;
            var minYMaxx = minx;

            var minXminy = maxy;
            var minXmaxy = minXminy;

            var maxXminy = minXminy;
            var maxXmaxy = minXminy;

            if (isFigure)
            {
                // The second point is handled apart from the loop because it supplies the first
                // edge direction, angle1, against which the first turn is measured.
                var prev = pts[1];
                float angle1 = (float)Math.Atan2(prev.Y - p.Y, prev.X - p.X);

                {
                    float x = prev.X;
                    float y = prev.Y;
                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }
                }

                // winNum starts at 1 and gains one for every new turning run, so a polyline with
                // no turns ends at 1 and rounds up to 2.
                int winNum = 1;
                float totAngle = 0;
                int lastDir = 0;

                // For a closed figure, the turn at the start vertex, from the closing edge into
                // the first edge, opens the first run.
                if (Closed)
                {
                    var last = pts[n - 1];
                    // Turning angles are wrapped into the range -π to π. Turns smaller than 0.0001
                    // rad are treated as straight.
                    float angle = angle1 - (float)Math.Atan2(p.Y - last.Y, p.X - last.X);
                    if (angle > (float)Math.PI)
                        angle -= (float)(Math.PI * 2);
                    else if (angle < -(float)Math.PI)
                        angle += (float)(Math.PI * 2);

                    if (Math.Abs(angle) >= 0.0001f)
                    {
                        lastDir = angle > 0 ? 1 : -1;
                        totAngle = angle;
                        winNum++;
                    }
                }

                // Each step updates the extents and measures the turn between the previous edge
                // and this one.
                for (int i = 2; i < pts.Length; i++)
                {
                    p = pts[i];
                    float x = p.X;
                    float y = p.Y;
                    var angle2 = (float)Math.Atan2(y - prev.Y, x - prev.X);
                    prev = p;


                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }

                    float angle = angle2 - angle1;
                    if (angle > (float)Math.PI)
                        angle -= (float)(Math.PI * 2);
                    else if (angle < -(float)Math.PI)
                        angle += (float)(Math.PI * 2);
                    else if (Math.Abs(angle) < 0.0001f)
                        continue;

                    var dir = angle > 0 ? 1 : -1;
                    // A change of turning sign starts a new run. For example, an open zigzag
                    // turning left, right, left gives winNum 1+3 = 4, and the bound is (4+1)&~1 =
                    // 4.
                    if (dir != lastDir)
                    {
                        lastDir = dir;
                        totAngle = angle;
                        winNum++;
                    }
                    else
                    {
                        totAngle += angle;
                        // A run that keeps turning one way for more than about half a revolution
                        // is cut. Setting lastDir to 0 makes the next nonzero turn open a new run
                        // as well, so it adds two to winNum.
                        if (Math.Abs(totAngle) > 3.1415427f)
                        {
                            lastDir = 0;
                            totAngle = 0;
                            winNum++;
                        }
                    }

                    angle1 = angle2;
                }

                // Rounds winNum up to the next even number: 3 becomes 4, and 4 stays 4.
                _maxIntersections = ((winNum + 1) & ~1);
            }
            else
            {
                // With fewer than three points, no intersections are reported. A second point
                // still widens the bounds so the segment's extent is recorded.
                _maxIntersections = 0;
                if (n == 2)
                {
                    p = pts[1];
                    float x = p.X;
                    float y = p.Y;
                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }
                }
            }


            // The extremes are pulled inward by 0.02 so the next pass can pick out points lying
            // within that band of each extreme. They are pushed back out afterward.
            minx += bufferEps;
            maxx -= bufferEps;

            miny += bufferEps;
            maxy -= bufferEps;

            // This pass widens each edge span to cover every point in the 0.02 band. For example,
            // with min x 10, points at x 10.01 with y 3 and y 8 give a left span of 3 to 8.
            for (int i = 0; i < pts.Length; i++)
            {
                p = pts[i];
                var x = p.X;
                var y = p.Y;
                if (x < minx)
                {
                    if (y < minXminy)
                    {
                        minXminy = y;
                    }
                    else if (minXmaxy < y)
                    {
                        minXmaxy = y;
                    }
                }

                if (maxx < x)
                {
                    if (y < maxXminy)
                    {
                        maxXminy = y;
                    }
                    else if (maxXmaxy < y)
                    {
                        maxXmaxy = y;
                    }
                }

                if (y < miny)
                {
                    if (x < minYMinx)
                    {
                        minYMinx = x;
                    }
                    else if (minYMaxx < x)
                    {
                        minYMaxx = x;
                    }
                }

                if (maxy < y)
                {
                    if (x < maxyMinx)
                    {
                        maxyMinx = x;
                    }
                    else if (maxyMaxx < x)
                    {
                        maxyMaxx = x;
                    }
                }
            }

            // Subtracting the band again restores the true minimum, apart from float rounding. The
            // same holds for the other three extremes.
            _minx = minx - bufferEps;
            _minXminy = minXminy;
            _minXmaxy = minXmaxy;

            _maxx = maxx + bufferEps;
            _maxXminy = maxXminy;
            _maxXmaxy = maxXmaxy;

            _miny = miny - bufferEps;
            _minYminx = minYMinx;
            _minYmaxx = minYMaxx;

            _maxy = maxy + bufferEps;
            _maxYminx = maxyMinx;
            _maxYmaxx = maxyMaxx;
        }


        /// <summary>
        /// Same algorithm as Flatten(Matrix3x2) with the per-point matrix step left out.
        /// IFigure.Flatten() uses it when Transform is the identity.
        /// </summary>
        void FlattenWithoutTransform()
        {
            const float bufferEps = 0.02f;
            // The start point is stored untransformed, so every segment must use its matrix-free
            // AddFlattenedPoints overload.
            var points = new List<PointF>(10) { _startPoint };

            if (_segments != null)
            {
                for (int i = 0; i < _segments.Count; i++)
                {
                    _segments[i].AddFlattenedPoints(points);
                }
            }

            PixelOps.CloseFigure(points, Closed);

            var n = points.Count;
            var isFigure = n > 2;

            // Same reversal rule as in Flatten: a closed figure keeps index 0 in place.
            if (_reversed)
            {
                if (Closed && isFigure)
                {
                    points.Reverse(1, n - 1);
                }
                else
                {
                    points.Reverse(0, n);
                }
            }


            PointF[] pts;
            if (_points != null && _points.Length == n)
            {
                points.CopyTo(_points, 0);
                pts = _points;
            }
            else
            {
                pts = points.ToArray();
                _points = pts;
            }

            var p = pts[0];
            var minx = p.X;
            var maxx = minx;

            var maxy = p.Y;
            var maxyMinx = minx;
            var maxyMaxx = minx;

            var miny = maxy;
            var minYMinx = minx;
            var minYMaxx = minx;

            var minXminy = maxy;
            var minXmaxy = minXminy;

            var maxXminy = minXminy;
            var maxXmaxy = minXminy;

            if (isFigure)
            {
                PointF prev = pts[1];
                float angle1 = (float)Math.Atan2(prev.Y - p.Y, prev.X - p.X);

                {
                    float x = prev.X;
                    float y = prev.Y;
                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }
                }

                // Turning-run counting matches Flatten exactly, so the same intersection bound
                // results for the same points.
                int winNum = 1;
                float totAngle = 0;
                int lastDir = 0;

                if (Closed)
                {
                    var last = pts[n - 1];
                    float angle = angle1 - (float)Math.Atan2(p.Y - last.Y, p.X - last.X);
                    if (angle > (float)Math.PI)
                        angle -= (float)(Math.PI * 2);
                    else if (angle < -(float)Math.PI)
                        angle += (float)(Math.PI * 2);

                    if (Math.Abs(angle) >= 0.0001f)
                    {
                        lastDir = angle > 0 ? 1 : -1;
                        totAngle = angle;
                        winNum++;
                    }
                }

                for (int i = 2; i < pts.Length; i++)
                {
                    p = pts[i];
                    float x = p.X;
                    float y = p.Y;
                    var angle2 = (float)Math.Atan2(y - prev.Y, x - prev.X);
                    prev = p;


                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }

                    float angle = angle2 - angle1;
                    if (angle > (float)Math.PI)
                        angle -= (float)(Math.PI * 2);
                    else if (angle < -(float)Math.PI)
                        angle += (float)(Math.PI * 2);
                    else if (Math.Abs(angle) < 0.0001f)
                        continue;

                    var dir = angle > 0 ? 1 : -1;
                    if (dir != lastDir)
                    {
                        lastDir = dir;
                        totAngle = angle;
                        winNum++;
                    }
                    else
                    {
                        totAngle += angle;
                        if (Math.Abs(totAngle) > 3.1415427f)
                        {
                            lastDir = 0;
                            totAngle = 0;
                            winNum++;
                        }
                    }

                    angle1 = angle2;
                }

                _maxIntersections = ((winNum + 1) & ~1);
            }
            else
            {
                _maxIntersections = 0;
                if (n == 2)
                {
                    p = pts[1];
                    float x = p.X;
                    float y = p.Y;
                    if (x < minx)
                    {
                        minx = x;
                        minXminy = y;
                        minXmaxy = y;
                    }
                    else if (maxx < x)
                    {
                        maxx = x;
                        maxXminy = y;
                        maxXmaxy = y;
                    }

                    if (y < miny)
                    {
                        miny = y;
                        minYMinx = x;
                        minYMaxx = x;
                    }
                    else if (maxy < y)
                    {
                        maxy = y;
                        maxyMinx = x;
                        maxyMaxx = x;
                    }
                }
            }


            // Same 0.02 band narrowing and restoring as in Flatten, giving identical edge spans.
            minx += bufferEps;
            maxx -= bufferEps;

            miny += bufferEps;
            maxy -= bufferEps;

            for (int i = 0; i < pts.Length; i++)
            {
                p = pts[i];
                var x = p.X;
                var y = p.Y;
                if (x < minx)
                {
                    if (y < minXminy)
                    {
                        minXminy = y;
                    }
                    else if (minXmaxy < y)
                    {
                        minXmaxy = y;
                    }
                }

                if (maxx < x)
                {
                    if (y < maxXminy)
                    {
                        maxXminy = y;
                    }
                    else if (maxXmaxy < y)
                    {
                        maxXmaxy = y;
                    }
                }

                if (y < miny)
                {
                    if (x < minYMinx)
                    {
                        minYMinx = x;
                    }
                    else if (minYMaxx < x)
                    {
                        minYMaxx = x;
                    }
                }

                if (maxy < y)
                {
                    if (x < maxyMinx)
                    {
                        maxyMinx = x;
                    }
                    else if (maxyMaxx < x)
                    {
                        maxyMaxx = x;
                    }
                }
            }

            _minx = minx - bufferEps;
            _minXminy = minXminy;
            _minXmaxy = minXmaxy;

            _maxx = maxx + bufferEps;
            _maxXminy = maxXminy;
            _maxXmaxy = maxXmaxy;

            _miny = miny - bufferEps;
            _minYminx = minYMinx;
            _minYmaxx = minYMaxx;

            _maxy = maxy + bufferEps;
            _maxYminx = maxyMinx;
            _maxYmaxx = maxyMaxx;
        }
    }

    /// <summary>
    /// A quadratic curve whose start is taken from the point list rather than stored. It always
    /// needs at least one point already in the list, which PathFigure provides by seeding the list
    /// with the start point.
    /// </summary>
    internal class QuadraticBezierSegment : IPathSegment
    {
        /// <summary>
        /// _p1 is the control point and _p2 is the end point, as passed by
        /// PathBuilder.AddQuadraticBezier.
        /// </summary>
        PointF _p1, _p2;

        public QuadraticBezierSegment(PointF p1, PointF p2)
        {
            _p1 = p1;
            _p2 = p2;
        }

        PointF IPathSegment.EndPoint => _p2;

        void IPathSegment.AddFlattenedPoints(List<PointF> points, Matrix3x2 matrix)
        {
            // The list's last point is already in output space, so only the control and end points
            // are transformed here.
            var pt1 = points[points.Count - 1];
            var tp = PixelOps.CalcPoint(_p1, matrix);
            var tp2 = PixelOps.CalcPoint(_p2, matrix);
            // PixelOps.AddQuadraticBezier is given the start, control and end coordinates. The end
            // point is then appended explicitly, so the next segment starts from it.
            PixelOps.AddQuadraticBezier(points, 0, pt1.X, pt1.Y, tp.X, tp.Y, tp2.X, tp2.Y);
            points.Add(tp2);
        }

        void IPathSegment.AddFlattenedPoints(List<PointF> points)
        {
            // Matrix-free counterpart used by FlattenWithoutTransform. The stored points are used
            // as they are.
            var pt1 = points[points.Count - 1];
            var tp = _p1;
            var tp2 = _p2;
            PixelOps.AddQuadraticBezier(points, 0, pt1.X, pt1.Y, tp.X, tp.Y, tp2.X, tp2.Y);
            points.Add(tp2);
        }
    }

}
