/*
 * Turns series locations into a Bezier curve outline for an area shape. Locations with a null or
 * NaN coordinate are dropped. The optional crossing points are added at the start and end unless
 * they exactly equal the first or last kept point. The points the series area reports just outside
 * the list become the curve's end tangents.
 */
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaShapeBezierCurveBuilder : IAreaShapeSegmentedLineBuilder
    {
        public ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation
        {
            // With no input locations, both crossing points are ignored and an empty
            // _SegmentedLine, not a _BezierCurve, is returned.
            if (points.Count <= 0)
            {
                var ys = new List<List<double>>();
                var xs = new List<List<double>>();
                return new _SegmentedLine(ys, xs);
            }

            var segmentedLine_x = new List<double>();
            var segmentedLine_y = new List<double>();
            points.forEach(point =>
            {
                (var x, var y) = (point._getX(), point._getY());

                if (!(x == null || y == null || (Functions.isNaN(x) || Functions.isNaN(y))))
                {
                    segmentedLine_x.push(x.Value);
                    segmentedLine_y.push(y.Value);
                }
            });

            // This count is taken before any insertion, so zero means every location was dropped,
            // and each non-null crossing point is then added without comparison. The matching uses
            // exact double equality, so (2, 3) is still prepended before a first point of (2,
            // 3.0000001).
            var pointsCount = System.Math.Min(segmentedLine_x.Count, segmentedLine_y.Count);

            if (crossPoint1 != null)
            {
                if (pointsCount <= 0 || (pointsCount > 0 && (crossPoint1.x != segmentedLine_x.get(0) || crossPoint1.y != segmentedLine_y.get(0))))
                {
                    segmentedLine_x.unshift(crossPoint1.x);
                    segmentedLine_y.unshift(crossPoint1.y);
                }
            }

            if (crossPoint2 != null)
            {
                if (pointsCount <= 0 || (pointsCount > 0 && (crossPoint2.x != segmentedLine_x.get(segmentedLine_x.Count - 1) || crossPoint2.y != segmentedLine_y.get(segmentedLine_y.Count - 1))))
                {
                    segmentedLine_x.push(crossPoint2.x);
                    segmentedLine_y.push(crossPoint2.y);
                }
            }
            (IPoint, IPoint) bezierTangents = (null, null);

            if (points.Count > 0)
            {
                // The tangents come from the original first and last locations, even if those were
                // dropped as invalid.
                bezierTangents = (_convertSeriesPointToPoint(seriesAreaPiece._getSeriesArea()._getPrePoint(points.get(0), true)), _convertSeriesPointToPoint(seriesAreaPiece._getSeriesArea()._getNextPoint(points.get(points.Count - 1), true)));
            }

            return new _BezierCurve(segmentedLine_x, segmentedLine_y, bezierTangents.Item1, bezierTangents.Item2);
        }

        /// <summary>
        /// A missing neighbour, or one with a null or NaN coordinate, yields null instead of a
        /// point.
        /// </summary>
        IPoint _convertSeriesPointToPoint(IXyLocation a)
        {
            if (a != null)
            {
                var x = a._getX();
                var y = a._getY();

                if (!(x == null || y == null || (Functions.isNaN(x) || Functions.isNaN(y))))
                {
                    return new _Point((double)x.Value, (double)y.Value);
                }
            }

            return null;
        }
    }
}
