/*
 * Splits series locations into two-point pieces for a straight-edged area shape. Points with a
 * null or NaN coordinate are dropped, and the optional crossing points are added at the ends
 * unless they repeat the first or last kept point. Each pair of neighbouring points then becomes
 * one segment, with x pairs and y pairs held in separate parallel lists.
 */
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaShapeSegmentedLineBuilder : IAreaShapeSegmentedLineBuilder
    {
        public ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation
        {
            // Empty input gives a line with no segments, and the crossing points are ignored.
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
            // The count is taken again because the crossing points may have added one or two
            // points, and these must be included in the segments.
            pointsCount = System.Math.Min(segmentedLine_x.Count, segmentedLine_y.Count);

            var areaPoints = new List<List<double>>();
            var segmentedLines = new List<List<double>>();
            // Here n points give n - 1 overlapping segments, so x [0, 1, 2] and y [5, 6, 7] become
            // areaPoints [[0, 1], [1, 2]] and segmentedLines [[5, 6], [6, 7]].
            for (var i = 0; i < (pointsCount - 1); i += 1)
            {
                areaPoints.push(new List<double>() {
                    segmentedLine_x.get(i),
                    segmentedLine_x.get(i+1),
                });
                segmentedLines.push(new List<double>() {
                    segmentedLine_y.get(i),
                    segmentedLine_y.get(i+1),
                });
            }

            // A lone point forms no pair, so its one-element x and y lists are added themselves as
            // a single segment to keep it from vanishing. No points at all still returns empty
            // lists.
            if (areaPoints.Count == 0 && segmentedLines.Count == 0 && segmentedLine_x.Count == 1 && segmentedLine_y.Count == 1)
            {
                areaPoints.push(segmentedLine_x);
                segmentedLines.push(segmentedLine_y);
            }

            return new _SegmentedLine(areaPoints, segmentedLines);
        }
    }
}
