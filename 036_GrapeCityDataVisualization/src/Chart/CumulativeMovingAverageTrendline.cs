/*
 * Builds a cumulative moving average polyline: it seeds with the mean of the first period values,
 * then updates a running mean for each later point.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class CumulativeMovingAverageTrendline : MovingAverageTrendline
    {
        public CumulativeMovingAverageTrendline(double? period) : base(period)
        {
        }
        public override IPolyline _calc(List<double> xs, List<double> ys)
        {
            if (xs == null || ys == null || xs.Count != ys.Count || xs.Count == 0)
            {
                return new _Polyline(new List<double>(), new List<double>());
            }

            double period = (double)this.period;
            // The period is capped at Count - 1, so 3 points with period 5 use period 2; a single
            // point gives period 0 and an empty line.
            if (period > xs.Count - 1)
            {
                period = xs.Count - 1;
            }

            if (period <= 0)
            {
                return new _Polyline(new List<double>(), new List<double>());
            }

            var dx = new List<double> { xs.get(period - 1) };
            var dy = new List<double> { _average(ys, period) };
            var y = dy.get(0);

            for (var i = period; i < xs.Count; i += 1)
            {
                dx.push(xs.get(i));
                // This incremental form keeps the mean of all values so far: for ys {2, 4, 6} with
                // period 2, the seed is 3, then 3 + (6 - 3) / 3 = 4.
                y += (ys.get(i) - y) / (i + 1);
                dy.push(y);
            }

            return new _Polyline(dx, dy);
        }
        double _average(List<double> values, double count)
        {
            double sum = 0;
            for (var i = 0; i < count; i++)
            {
                sum += values.get(i);
            }
            return sum / count;
        }
    }
}
