/*
 * Builds a radial step line for an area shape from series locations. Points with a null or NaN
 * coordinate are dropped. The optional crossing points are added at the ends unless they exactly
 * equal the first or last kept point. The line is then created with the step kind and radial
 * centre fixed when the builder was constructed.
 */
using System.Text.Json;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaShapeRadialStepLineBuilder : IAreaShapeSegmentedLineBuilder
    {
        /// <summary>
        /// These values are set once by the constructor and passed unchanged to every
        /// _RadialStepLine this builder creates, and lineAspect_ is read only through
        /// _convertStepKind.
        /// </summary>
        Options.LineAspect lineAspect_;
        bool swapAxes_;
        double radialCenterX_;
        double radialCenterY_;
        public _AreaShapeRadialStepLineBuilder(Options.LineAspect lineAspect, bool swapAxes, double radialCenterX, double radialCenterY)
        {
            this.lineAspect_ = lineAspect;
            this.swapAxes_ = swapAxes;
            this.radialCenterX_ = radialCenterX;
            this.radialCenterY_ = radialCenterY;
        }

        public ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation
        {
            // Empty input returns an empty _SegmentedLine and ignores both crossing points.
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

            // This count is taken before insertion, so when it is zero, each non-null crossing
            // point is added without being compared to anything.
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
                // Prepending crossPoint1 does not change the last element, so this check still
                // compares against the last kept location.
                if (pointsCount <= 0 || (pointsCount > 0 && (crossPoint2.x != segmentedLine_x.get(segmentedLine_x.Count - 1) || crossPoint2.y != segmentedLine_y.get(segmentedLine_y.Count - 1))))
                {
                    segmentedLine_x.push(crossPoint2.x);
                    segmentedLine_y.push(crossPoint2.y);
                }
            }

            return new _RadialStepLine(segmentedLine_x, segmentedLine_y, _convertStepKind(this.lineAspect_), this.swapAxes_, this.radialCenterX_, this.radialCenterY_);
        }

        /// <summary>
        /// Maps the aspect to a step kind string that carries its own double quotes: StepBegin
        /// gives "begin", StepEnd gives "end", and every other aspect falls back to "center".
        /// </summary>
        string _convertStepKind(Options.LineAspect a)
        {
            if (a == Options.LineAspect.StepBegin)
            {
                return "\"begin\"";
            }
            else if (a == Options.LineAspect.StepEnd)
            {
                return "\"end\"";
            }

            return "\"center\"";
        }
    }
}
