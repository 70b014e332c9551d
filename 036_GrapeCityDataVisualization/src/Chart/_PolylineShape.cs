/*
 * Represents an open polyline, a chain of points joined by segments, with an optional stroke width
 * used for hit testing. Stroke hits measure the distance to each segment against a padding taken
 * from the stroke width. _contains uses a slope test inside each segment's bounding box, and
 * intersection checks every segment pair of two polylines for a crossing. _getPoints exposes the
 * internal list, while the points property returns cloned points.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using System;
    using System.Collections.Generic;
    using static GrapeCity.DataVisualization.TypeScript.ArrayExtension;

    public class _PolylineShape : _BaseShape, IPolylineShape, IShapePointsAccesser
    {
        private readonly List<IPoint> _points;

        public _PolylineShape(List<IPoint> points, double? strokeWidth = default)
        {
            this._points = points.slice();
            this._set_strokeWidth(strokeWidth);
        }

        public List<IPoint> points
        {
            // Every read builds a new list of point clones, so callers cannot alter the shape's
            // vertices through this property.
            get { return this._points.map(a => a.clone()); }
        }

        [Obsolete("The \"IPolylineShape.width\" has been deprecated; please use \"strokeWidth\" instead.")]
        public double? width
        {
            get { return this.strokeWidth; }
        }

        private double? _strokeWidth;

        public double? strokeWidth { get { return this._strokeWidth; } }

        private void _set_strokeWidth(double? a)
        {
            if (a != null)
            {
                double minimumStrokeWidth = 0;
                // The comparison is written as "== false" so that NaN, which fails every
                // comparison, is rejected along with negative widths. Zero and null are accepted.
                if ((a >= minimumStrokeWidth) == false)
                {
                    throw new RuntimeError(ErrorCode.Chart_StrokePaddingInvalid, a);
                }
            }
            this._strokeWidth = a;
        }

        /// <summary>
        /// Unlike the points property, this returns the internal list itself.
        /// </summary>
        public List<IPoint> _getPoints()
        {
            return this._points;
        }

        public override bool _containsInStroke(IPoint point)
        {
            // Segments join consecutive points, so a polyline with fewer than two points never
            // hits.
            for (var i = 0; i < this._points.Count - 1; i++)
            {
                double dist = _AlgorithmUtils._getDistanceToSegment(this._points[i].x, this._points[i].y,
                                       this._points[i + 1].x, this._points[i + 1].y,
                                       point.x, point.y);
                if (dist < _ShapeUtil._getAppropriateHitestPaddingBy(this.strokeWidth))
                {
                    return true;
                }
            }
            return false;
        }


        public override bool _contains(IPoint point)
        {
            for (var i = 0; i < this._points.Count - 1; i++)
            {
                var p1 = this._points[i];
                var p2 = this._points[i + 1];
                // These four checks skip the segment unless the point lies strictly inside its
                // bounding box. For a horizontal or vertical segment that open box is empty, so
                // such segments never match here.
                if (point.x <= Math.Min(p1.x, p2.x))
                {
                    continue;
                }
                if (point.y >= Math.Max(p1.y, p2.y))
                {
                    continue;
                }
                if (point.y <= Math.Min(p1.y, p2.y))
                {
                    continue;
                }
                if (point.x >= Math.Max(p1.x, p2.x))
                {
                    continue;
                }

                // k1 and k2 are the slopes from the point to each endpoint, and they are close
                // when the point sits near the line. For the segment (0,0)->(4,4) and the point
                // (2,2.1), k1 = 1.05 and k2 = 0.95, so kDiff = 0.1 and the point matches. For the
                // point (2,3), kDiff = 1.0, so the segment is skipped.
                var k1 = (p1.y - point.y) / (p1.x - point.x);
                var k2 = (p2.y - point.y) / (p2.x - point.x);
                var kDiff = k1 - k2;

                // 0.7 is the tolerance on the slope difference in both directions.
                if (kDiff > 0.7)
                {
                    continue;
                }
                if (kDiff < -0.7)
                {
                    continue;
                }

                return true;
            }

            return false;
        }

        public override bool _intersectsWith(IShape other)
        {
            if (other is _PolylineShape)
            {
                for (var i = 0; i < this._points.Count - 1; i++)
                {
                    var startPoint1 = this._points[i];
                    var endPoint1 = this._points[i + 1];

                    // Every segment of this polyline is paired with every segment of the other
                    // one. The first crossing found ends the search.
                    for (var j = 0; j < (other as _PolylineShape)._points.Count - 1; j++)
                    {
                        var startPoint2 = (other as _PolylineShape)._points[j];
                        var endPoint2 = (other as _PolylineShape)._points[j + 1];

                        if (_AlgorithmUtils._isCross(startPoint1, endPoint1, startPoint2, endPoint2))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                // Intersection is only computed between two polylines. Any other shape type
                // reports false.
                return false;
            }
        }

        public override string type
        {
            get { return "polyline"; }
        }

        public override IQueryInterface queryInterface(string name)
        {
            if (name == "IPolylineShape" || name == "IShapePathAccesser")
            {
                return this;
            }
            else
            {
                return base.queryInterface(name);
            }
        }

        public override bool equalsWith(IShape other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            if (other is _PolylineShape)
            {
                var o = other as _PolylineShape;
                // Stroke width is part of equality. Two null widths compare equal, but null and a
                // number do not.
                if (o.strokeWidth != this.strokeWidth)
                {
                    return false;
                }
                return _PointEqualityComparer._pointArrayEqualityComparer._equalsWith(o._points, this._points);
            }

            return false;
        }

        public override IShape clone()
        {
            // The constructor runs again here, so the stroke width is revalidated on the copy.
            return new _PolylineShape(this._points.map(a => a.clone()), this.strokeWidth);
        }
    }
}
