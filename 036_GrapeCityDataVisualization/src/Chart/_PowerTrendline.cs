/*
 * Fits a power trendline by ordinary least squares. If any point has a missing or non-positive x
 * or y, the method returns before fitting and leaves `_function` and `_rSquare` unchanged.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _PowerTrendline : _FunctionalTrendline
    {
        private _Power _power;

        public _PowerTrendline()
        {
            _power = new _Power();
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            // power 只接受 x 和 y 都为正数的点，不包括等于 0 的点
            if (xs.some((x, i) =>
            {
                // Reads y at the same index as x, so `ys` must be at least as long as `xs`.
                var y = ys.get(i);
                return x == null || x <= 0 || y == null || y <= 0;
            }))
            {
                return;
            }

            var regression = new _OLSMultipleLinearRegression<_Power>(_power, xs, ys);
            _function = regression.equation();
            _rSquare = regression.rSquare();
        }
    }
}
