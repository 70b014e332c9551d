/*
 * Builds an exponential moving average polyline that has one output point for each input point,
 * starting from the first y.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class ExponentialMovingAverageTrendline : MovingAverageTrendline
    {
        public ExponentialMovingAverageTrendline() : base(null)
        {
        }
        public override IPolyline _calc(List<double> xs, List<double> ys)
        {
            if (xs == null || ys == null || xs.Count != ys.Count || xs.Count == 0)
            {
                return new _Polyline(new List<double>(), new List<double>());
            }
            // The smoothing factor comes from the point count, not from a period: 3 points give
            // alpha 0.5.
            var alpha = 2.0 / (xs.Count + 1.0);
            var dx = new List<double> { xs.get(0) };
            var dy = new List<double> { ys.get(0) };
            var y = ys.get(0);

            for (var i = 1; i < xs.Count; ++i)
            {
                // For ys {2, 4, 6} with alpha 0.5 this yields 2, then 3, then 4.5.
                y = alpha * ys.get(i) + (1.0 - alpha) * y;
                dx.push(xs.get(i));
                dy.push(y);
            }

            return new _Polyline(dx, dy);
        }
    }
}
