/*
 * Fits a straight line to paired values from running sums. Null entries count as 0. When the
 * equation fixes the intercept, only the slope is returned; otherwise intercept and slope are
 * returned in that order. The result is null when a division yields NaN.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.Chart
{
    /*
     * SimpleLinearRegression estimates linear relation from data pairs. Initial data is in the form of {xi; yi} pairs. 
     * Estimating value of a and b for following linear function: 
     *     f(xi) = a + b * xi
     * that minimizes the value
     *     sum{|yi - f(xi)|^2} 
     */
    public class _SimpleLinearRegression<T> : _AbstractLinearRegression<T> where T : _Linear
    {
        public _SimpleLinearRegression(T equation, List<double?> xs, List<double?> ys)
            : base(equation, xs, ys)
        {
        }

        protected override List<double> _regress(List<double?> xss, List<double?> yss)
        {
            double sumX, sumXY, sumXX, sumY;
            int n;
            // A null x or y becomes 0 rather than being dropped, so it still adds to n.
            List<double> xs = ArrayExtension.map<double, double?>(xss, a => a == null ? 0 : a.Value);
            List<double> ys = ArrayExtension.map<double, double?>(yss, a => a == null ? 0 : a.Value);
            n = xs.Count;
            sumX = sumXY = sumXX = sumY = 0;
            for (int i = 0; i < n; i++)
            {
                sumX = sumX + xs[i];
                sumY = sumY + ys[i];
                sumXY = sumXY + xs[i] * ys[i];
                sumXX = sumXX + xs[i] * xs[i];
            }
            if (this._equation.intercept.HasValue)
            {
                // With intercept c fixed, minimising Σ(y − c − a·x)² gives a = (Σxy − c·Σx)/Σxx;
                // empty input makes this 0/0, which is NaN, so null is returned.
                double a = (sumXY - this._equation.intercept.Value * sumX) / sumXX;
                if (double.IsNaN(a))
                {
                    return null;
                }
                List<double> ret = new List<double>();
                ret.Add(a);
                return ret;
            }
            // Closed-form least squares; for (0,1),(1,3): n=2, Σx=1, Σy=4, Σxy=3, Σxx=1, the
            // denominator is 1, so intercept = 1 and slope = 2.
            double intercept = (sumXX * sumY - sumX * sumXY) / (n * sumXX - sumX * sumX);
            double slope = (n * sumXY - sumX * sumY) / (n * sumXX - sumX * sumX);
            // NaN arises when the shared denominator and a numerator are both zero, for example
            // when there are no points.
            if (!double.IsNaN(intercept) && !double.IsNaN(slope))
            {
                return new List<double> { intercept, slope };
            }
            return null;
        }
    }
}
