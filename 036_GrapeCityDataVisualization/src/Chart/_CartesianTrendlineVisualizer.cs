/*
 * Converts trendline data into a polyline shape in pixel coordinates. It swaps the x and y lists
 * when the plot's axes are swapped, then maps each pair through the axis scale models. In circle
 * and extend axis modes the pair is read as angle and radius around the group centre. Pairs that a
 * scale cannot map are dropped, and the result is drawn as a spline or as straight segments
 * depending on useSpline and the point count.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianTrendlineVisualizer
    {
        public static IPolylineShape _visualize(ICartesianGroupView groupView, List<double> xs, List<double> ys, bool? useSpline = null)
        {
            // Lists of different lengths give no shape at all.
            if (xs == null || ys == null || xs.Count != ys.Count)
            {
                return null;
            }
            var caxsX = new List<double>();
            List<double> caxsY;
            IAxisView horizontalAxis, verticalAxis;
            // Both branches take the same axes; the only difference is that the data lists are
            // exchanged.
            if (!groupView._getCartesianPlotView()._isSwapedAxes())
            {
                caxsY = new List<double>();
                verticalAxis = groupView._verticalAxisView();
                horizontalAxis = groupView._horizontalAxisView();
            }
            else
            {
                // After the exchange, the data's x values are measured on the vertical axis and
                // its y values on the horizontal axis.
                var tmp = xs;
                xs = ys;
                ys = tmp;
                caxsY = new List<double>();
                verticalAxis = groupView._verticalAxisView();
                horizontalAxis = groupView._horizontalAxisView();
            }
            if (groupView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode() == Options.AxisMode.circle ||
                groupView._getCartesianPlotView()._getCartesianPlotDefinition()._getAxisMode() == Options.AxisMode.extend)
            {
                for (var i = 0; i < xs.Count; i++)
                {
                    // In polar modes the vertical scale gives an angle and the horizontal scale a
                    // radius, and each point is offset from the centre at (_cx, _cy).
                    var angle = verticalAxis._scaleModel._value(ys.get(i));
                    var radius = horizontalAxis._scaleModel._value(xs.get(i));
                    if (angle != null && radius != null)
                    {
                        caxsX.push((double)radius * Math.cos(angle) + groupView._cx());
                        caxsY.push((double)radius * Math.sin(angle) + groupView._cy());
                    }
                }
            }
            else
            {
                for (var i = 0; i < xs.Count; i++)
                {
                    var x = horizontalAxis._scaleModel._value(xs.get(i));
                    var y = verticalAxis._scaleModel._value(ys.get(i));

                    // A pair is skipped when either scale returns null, so the output can hold
                    // fewer points than the input.
                    if (x != null && y != null)
                    {
                        caxsX.push((double)x);
                        caxsY.push((double)y);
                    }
                }
            }
            // When useSpline is null, no spline is drawn. When it is true, a spline is always
            // drawn. When it is false, a spline is still drawn for fewer than 38 points, so 10
            // points curve but 40 points stay straight.
            if (useSpline != null && (
                useSpline.Value ||
                caxsX.Count < 38
                ))
            {
                return new _PolylineShape(_createSpline(caxsX, caxsY));
            }
            var points = new List<IPoint>();
            for (var i = 0; i < caxsX.Count; i++)
            {
                points.push(new _Point(caxsX.get(i), caxsY.get(i)));
            }
            return new _PolylineShape(points);
        }

        static List<IPoint> _createSpline(List<double> xs, List<double> ys)
        {
            // Only the first min(xs, ys) points of the spline curve's coordinate lists are copied
            // into the result.
            var max = System.Math.Min(xs.Count, ys.Count);
            var cubicCurve = new _SplineCurve(xs, ys);
            var dx = cubicCurve._xs;
            var dy = cubicCurve._ys;
            var points = new List<IPoint>();
            for (var j = 0; j < max; j++)
            {
                points.push(new _Point(dx.get(j), dy.get(j)));
            }
            return points;
        }
    }
}
