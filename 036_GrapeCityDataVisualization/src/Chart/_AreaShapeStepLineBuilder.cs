/*
 * Builds the outline of one area-shape piece as a step line. Points with a null or NaN coordinate
 * are dropped, and optional crossing points are added at the start and end unless they repeat the
 * kept end points. The result is passed on together with a step mode and an axis-swap flag, both
 * fixed at construction. An empty point list gives an empty segmented line.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AreaShapeStepLineBuilder : IAreaShapeSegmentedLineBuilder
    {
        /// <summary>
        /// Both fields are set once in the constructor and shared by every build call on this
        /// instance.
        /// </summary>
        private readonly LineAspect _lineAspect;
        private readonly bool _swapAxes;

        public _AreaShapeStepLineBuilder(LineAspect lineAspect, bool swapAxes)
        {
            _lineAspect = lineAspect;
            _swapAxes = swapAxes;
        }

        public ISegmentedLine _buildAreaShapeSegmentedLine<TLocation>(ISeriesAreaPiece seriesAreaPiece, List<TLocation> points, IPoint crossPoint1, IPoint crossPoint2) where TLocation : IXyLocation
        {
            if (points.Count <= 0)
            {
                return new _SegmentedLine(new List<List<double>>(), new List<List<double>>());
            }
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

            // This count is taken before the crossing points are added. Prepending crossPoint1
            // leaves the last item unchanged, so both checks compare against kept data points
            // only.
            var length = System.Math.Min(xList.Count, yList.Count);
            if (crossPoint1 != null)
            {
                if (length <= 0 || (length > 0 && (crossPoint1.x != xList.get(0) || crossPoint1.y != yList.get(0))))
                {
                    xList.unshift(crossPoint1.x);
                    yList.unshift(crossPoint1.y);
                }
            }

            if (crossPoint2 != null)
            {
                if (length <= 0)
                {
                    xList.push(crossPoint2.x);
                    yList.push(crossPoint2.y);
                }
                else if (length > 0)
                {
                    // When data points were kept, the end crossing is appended only if it differs
                    // from the last kept point in x or y.
                    if (crossPoint2.x != xList.get(xList.Count - 1) || crossPoint2.y != yList.get(yList.Count - 1))
                    {
                        xList.push(crossPoint2.x);
                        yList.push(crossPoint2.y);
                    }
                }
            }

            return new _StepLine(xList, yList, LineImpl(_lineAspect), _swapAxes);
        }

        /// <summary>
        /// Maps the aspect to a step mode string: Horizontal gives "after", Vertical gives
        /// "before", and any other value gives "middle".
        /// </summary>
        private string LineImpl(LineAspect lineAspect)
        {
            if (lineAspect == LineAspect.Horizontal)
            {
                return "after";
            }
            else if (lineAspect == LineAspect.Vertical)
            {
                return "before";
            }
            return "middle";
        }
    }
}
