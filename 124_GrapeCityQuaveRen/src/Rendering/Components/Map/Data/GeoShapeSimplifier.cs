/*
 * Reduces the points of map shapes by splitting each run of points at its farthest point,
 * Douglas–Peucker style. Each shape type is rebuilt from its simplified curves, and parts that
 * become empty are dropped. Process dispatches by shape type down to line strings and rings, whose
 * points go through Simplify as PointF values. Runs whose points all lie within the tolerance of
 * their chord are collapsed by ReducePointsInLine. Both collections persist across calls on one
 * instance. Chord ends stay unchanged, while a point dropped once is, when met again, replaced by
 * its projection onto the chord it was first dropped from.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.Data
{
    internal sealed class GeoShapeSimplifier
    {
        /// <summary>
        /// Chord ends chosen by collapses; SimplifyPoint emits such a point unchanged.
        /// </summary>
        private readonly HashSet<PointF> _keptPoints = new HashSet<PointF>();
        /// <summary>
        /// Points dropped from a chord, keyed by the original point, so a later encounter yields
        /// the cached projection instead of being dropped again.
        /// </summary>
        private readonly Dictionary<PointF, SimplifiedPoint> _simplifiedPoints = new Dictionary<PointF, SimplifiedPoint>();
        private readonly double _minDistanceSq;

        public GeoShapeSimplifier(double ratio)
        {
            // Example: ratio 3 gives a tolerance of 9 / 1.5 = 6 units, stored squared as 36; ratio
            // 0 gives 0, and Process then returns shapes unchanged.
            var minDistance = ratio * ratio / 1.5;
            this._minDistanceSq = minDistance * minDistance;
        }

        public GeoShape? Process(GeoShape? shape)
        {
            if (_minDistanceSq <= 0.0)
                return shape;

            try
            {
                switch (shape)
                {
                    case GeoCurve curve:
                        return Process(curve as GeoCurve);
                    case GeoSurface surface:
                        return Process(surface as GeoSurface);
                    case GeoGeometryCollection collection:
                        return Process(collection as GeoGeometryCollection);
                    default:
                        return shape;
                }
            }
            catch
            {
                return shape;
            }
        }

        private GeoCurve? Process(GeoCurve shape)
        {
            // Coordinates are narrowed to float for Simplify and widened back afterwards into a
            // new list.
            var process = new Func<IEnumerable<GeoPoint>, IEnumerable<GeoPoint>>(points => Convert(Simplify(Convert(points))));
            switch (shape)
            {
                case GeoLinearRing linearRing:
                    return new GeoLinearRing(process(linearRing.Points));
                case GeoLineString lineString:
                    return new GeoLineString(process(lineString.Points));
                default:
                    return shape;
            }
        }

        private GeoGeometryCollection Process(GeoGeometryCollection shape)
        {
            switch (shape)
            {
                case GeoMultiLineString multiLineString:
                    // Lines that simplify to nothing are removed.
                    return new GeoMultiLineString(multiLineString.Lines.Select(l => Process((GeoCurve)l)).OfType<GeoLineString>().Where(x => !x.IsEmpty));
                case GeoMultiPolygon multiPolygon:
                    return new GeoMultiPolygon(multiPolygon.Polygons.Select(p => Process(p)).Where(x => !x.IsEmpty));
                case GeoMultiPoint multiPoint:
                    return multiPoint;
                default:
                    return new GeoGeometryCollection(shape.Shapes.Select(x => Process(x)).Where(x => !x.IsEmpty));
            }
        }

        private GeoSurface Process(GeoSurface shape)
        {
            switch (shape)
            {
                case GeoPolygon polygon:
                    return Process(polygon);
                case GeoPolyhedralSurface polyhedralSurface:
                    return Process(polyhedralSurface);
                default:
                    return shape;
            }
        }

        private GeoPolygon Process(GeoPolygon shape)
        {
            var process = new Func<IEnumerable<GeoLinearRing>, IEnumerable<GeoLinearRing>>(
                    rings => rings.Select(x => Process(x) as GeoCurve)
                    .Where((x, i) => i == 0 || !x.IsEmpty)
                    .OfType<GeoLinearRing>());
            switch (shape)
            {
                case GeoTriangle triangle:
                    return new GeoTriangle(process(triangle.Rings));
                case null:
                    return null;
                default:
                    return new GeoPolygon(process(shape.Rings));

            }
        }

        private GeoPolyhedralSurface Process(GeoPolyhedralSurface shape)
        {
            switch (shape)
            {
                case GeoTin tin:
                    return new GeoTin(tin.Triangles.Select(x => Process(x) as GeoPolygon).Where(x => !x.IsEmpty).OfType<GeoTriangle>());
                case null:
                    return null;
                default:
                    return new GeoPolyhedralSurface(shape.Polygons.Select(x => Process(x)).Where(x => !x.IsEmpty));
            }
        }

        private static IEnumerable<PointF> Convert(IEnumerable<GeoPoint> points) => points.Select(p => new PointF((float)p.X, (float)p.Y));

        private static IEnumerable<GeoPoint> Convert(IEnumerable<PointF> points) => new List<GeoPoint>(points.Select(p => new GeoPoint(p.X, p.Y)));

        public IEnumerable<PointF> Simplify(IEnumerable<PointF> source)
        {
            var points = source.ToItemCollection();
            if (points.Count < 2)
                return points;
            var firstPoint = points[0];
            var lastPoint = points[points.Count - 1];
            // A ring is detected by equal first and last points. Its closing copies are left out
            // of the split, and one copy of the first point is appended to the result.
            var isClosed = firstPoint.Equals(lastPoint);
            // Example: A, B, C, A, A gives end index 2, so only A, B, C are simplified; if every
            // point equals the first, the index is -1 and the result is empty.
            var actualSequenceEndIndex = isClosed ? LastIndexOfDistinct(points, firstPoint) : points.Count - 1;
            if (actualSequenceEndIndex == -1)
            {
                return Enumerable.Empty<PointF>();
            }

            // With false, the whole run collapses to its two ends only when no interior point is
            // off the chord, so a curve with any deviation keeps at least its farthest point.
            var result = Simplify(points, 0, actualSequenceEndIndex, false).ToLazyItemCollection();
            // An open line needs two points and a ring three, otherwise the shape part becomes
            // empty.
            if (result.Count < 2 || isClosed && result.Count < 3)
            {
                return Enumerable.Empty<PointF>();
            }

            return !isClosed
                ? result
                : result.Concat(new[] { result[0] });
        }

        private IEnumerable<PointF> Simplify(IItemCollection<PointF> points, int startIndex, int endIndex, bool degradable)
        {
            var start = points[startIndex];
            var end = points[endIndex];
            var maxDeviationIndex = startIndex;
            var maxPointLineDistance = 0.0;

            for (var i = startIndex + 1; i < endIndex; ++i)
            {
                var point = points[i];
                // The absolute cross product equals the distance from the chord times the chord
                // length. Example: chord (0,0) to (10,0) and point (5,4) give 40, that is 4 × 10.
                var pointLineDistance = Math.Abs(
                        point.X * (start.Y - end.Y) +
                        point.Y * (end.X - start.X) +
                        (start.X * end.Y - end.X * start.Y));

                if (pointLineDistance > maxPointLineDistance)
                {
                    maxPointLineDistance = pointLineDistance;
                    maxDeviationIndex = i;
                }
            }

            var lineLengthSq = (end.X - start.X) * (end.X - start.X) + (end.Y - start.Y) * (end.Y - start.Y);
            // Both sides carry the squared length, so this tests distance ≤ tolerance without a
            // square root. With tolerance 6 the point above passes, 1600 ≤ 36 × 100. A zero-length
            // chord always passes.
            if (maxPointLineDistance * maxPointLineDistance <= _minDistanceSq * lineLengthSq)
            {
                if (degradable || startIndex == maxDeviationIndex || endIndex == maxDeviationIndex)
                {
                    // ReducePointsInLine is an iterator, so its body runs only when the result is
                    // enumerated, while this recursion runs at call time. Every chord end of the
                    // curve is therefore in _keptPoints before SimplifyPoint checks any interior
                    // point.
                    var result = ReducePointsInLine(points, startIndex, endIndex);
                    _keptPoints.Add(start);
                    _keptPoints.Add(end);
                    return result;
                }
            }

            return Simplify(points, startIndex, maxDeviationIndex, true)
                .Concat(Simplify(points, maxDeviationIndex, endIndex, true).Skip(1));
        }

        private IEnumerable<PointF> ReducePointsInLine(IItemCollection<PointF> points, int startIndex, int endIndex)
        {
            var startPoint = points[startIndex];
            var endPoint = points[endIndex];

            // A chord end dropped earlier is replaced by its projection, so each later use of that
            // point gives the same position.
            startPoint = AdjustKeptPoint(startPoint);
            endPoint = AdjustKeptPoint(endPoint);

            yield return startPoint;

            for (var index = startIndex + 1; index < endIndex; ++index)
            {
                // The chord is passed end first; the projection onto the line does not depend on
                // its direction.
                var result = SimplifyPoint(points[index], endPoint, startPoint);
                if (result != null)
                    yield return result.Value;
            }

            yield return endPoint;
        }

        private PointF AdjustKeptPoint(PointF point)
        {
            if (_simplifiedPoints.TryGetValue(point, out var adjustedPoint))
                return adjustedPoint.Projection;
            return point;
        }

        private PointF? SimplifyPoint(PointF point, PointF lineStart, PointF lineEnd)
        {
            if (point.Equals(lineStart) || point.Equals(lineEnd))
                return null;
            if (_keptPoints.Contains(point))
                return point;
            if (_simplifiedPoints.TryGetValue(point, out var newPoint))
                return newPoint.Projection;
            else
            {
                // First encounter: the point is dropped and its chord recorded; the projection is
                // computed only when first read.
                _simplifiedPoints.Add(point, new SimplifiedPoint(point, lineStart, lineEnd));
                return null;
            }
        }

        private static int LastIndexOfDistinct(IItemCollection<PointF> points, PointF point)
        {
            for (var i = points.Count - 1; i >= 0; i--)
            {
                if (!points[i].Equals(point))
                    return i;
            }

            return -1;
        }

        private class SimplifiedPoint
        {
            private readonly PointF _start;
            private readonly PointF _end;
            private readonly PointF _original;
            private PointF? _projection;

            public SimplifiedPoint(PointF original, PointF start, PointF end)
            {
                this._original = original;
                this._start = start;
                this._end = end;
            }

            public PointF Projection
            {
                get
                {
                    if (!_projection.HasValue)
                    {
                        var lineDeltaX = _end.X - _start.X;
                        var lineDeltaY = _end.Y - _start.Y;
                        var sqDistance = lineDeltaX * lineDeltaX + lineDeltaY * lineDeltaY;
                        // t is the position along the chord as a fraction of its length; the
                        // result lies on the infinite line, so t can fall outside 0 to 1. Example:
                        // chord (0,0) to (10,0) and original (5,4) give t = 50 / 100 = 0.5 and
                        // projection (5,0).
                        var t = (_original.X - _start.X) * lineDeltaX + (_original.Y - _start.Y) * lineDeltaY;
                        t /= sqDistance;
                        var resultX = _start.X + lineDeltaX * t;
                        var resultY = _start.Y + lineDeltaY * t;
                        _projection = new PointF(resultX, resultY);
                    }
                    return _projection.Value;
                }
            }
        }
    }
}
