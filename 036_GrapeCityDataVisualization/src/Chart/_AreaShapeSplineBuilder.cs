/*
 * Builds the outline of one area-shape piece as a spline. Points with a null or NaN coordinate are
 * dropped. The optional crossing points are added at the start and end unless they repeat the
 * first or last kept point. The points just outside the piece are then looked up in the owning
 * series area and handed to the curve as its neighbours. An empty point list gives an empty
 * segmented line instead of a spline.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaShapeSplineBuilder : IAreaShapeSegmentedLineBuilder
    {
        public ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation
        {
            if (points.Count <= 0)
            {
                return new _SegmentedLine(new List<List<double>>(), new List<List<double>>());
            }
            // X and y go into parallel lists, so index i in both lists describes one point.
            var xList = new List<double>();
            var yList = new List<double>();
            points.forEach(p =>
            {
                var x = p._getX();
                var y = p._getY();
                if (x != null && y != null && !Functions.isNaN(x) && !Functions.isNaN(y))
                {
                    xList.push(x.Value);
                    yList.push(y.Value);
                }
            });

            // This count is taken before any crossing point is added. Because crossPoint1 is
            // inserted at the front, the end check for crossPoint2 still compares against the last
            // kept data point.
            var length = System.Math.Min(xList.Count, yList.Count);
            if (crossPoint1 != null)
            {
                // The start crossing is prepended unless it equals the first kept point. For
                // example, a kept (1,5) with crossPoint1 (1,5) adds nothing, while crossPoint1
                // (0.5,3) becomes the new first point.
                if (length <= 0 || (length > 0 && (crossPoint1.x != xList.get(0) || crossPoint1.y != yList.get(0))))
                {
                    xList.unshift(crossPoint1.x);
                    yList.unshift(crossPoint1.y);
                }
            }

            if (crossPoint2 != null)
            {
                // With no kept data points, the end crossing is always appended, so the two
                // crossing points alone still form a line.
                if (length <= 0)
                {
                    xList.push(crossPoint2.x);
                    yList.push(crossPoint2.y);
                }
                else if (length > 0)
                {
                    if (crossPoint2.x != xList.get(xList.Count - 1) || crossPoint2.y != yList.get(yList.Count - 1))
                    {
                        xList.push(crossPoint2.x);
                        yList.push(crossPoint2.y);
                    }
                }
            }

            IPoint prePoint = null, nextPoint = null;
            if (points.Count > 0)
            {
                // Neighbours are asked for with cyclic false. The first or last point of a
                // boundary list therefore yields null, and so does a neighbour with a null or NaN
                // coordinate.
                prePoint = _pointToPointImpl(seriesAreaPiece._getSeriesArea()._getPrePoint(points.get(0), false));
                nextPoint = _pointToPointImpl(seriesAreaPiece._getSeriesArea()._getNextPoint(points.get(points.Count - 1), false));
            }
            return new _SplineCurve(xList, yList, prePoint, nextPoint);
        }

        /// <summary>
        /// Converts a location to a point only when both coordinates are present and not NaN;
        /// otherwise it returns null.
        /// </summary>
        private IPoint _pointToPointImpl(IXyLocation point)
        {
            if (point != null)
            {
                var x = point._getX();
                if (x != null)
                {
                    var y = point._getY();
                    if (y != null && !Functions.isNaN(x) && !Functions.isNaN(y))
                    {
                        return new _Point(x.Value, y.Value);
                    }
                }
            }

            return null;
        }
    }
}
