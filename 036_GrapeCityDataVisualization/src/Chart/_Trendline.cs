/*
 * Computes chart trendline points in two families. The moving-window classes slide a window of
 * period points along the x and y lists. They emit one point per window position, placed at the
 * window's last x and holding the window's total, plain mean or linearly weighted mean. Each value
 * is updated from the previous one rather than summed again. The functional classes wrap a
 * regression: _fit checks the input, the subclass's _internalFit fits its function type, and the
 * equation and R-square are stored for _getFunction and _getRSquare, which return null before any
 * fit stores them.
 */
using GrapeCity;
using GrapeCity.DataVisualization;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>A moving annual total (MAT) trendline option.</summary>
    public class MovingAnnualTotalTrendline : MovingAverageTrendline
    {
        public MovingAnnualTotalTrendline(double? period) : base(period) { }
        public override IPolyline _calc(List<double> xs, List<double> ys)
        {
            // Null, mismatched or empty lists give an empty polyline instead of an exception.
            if (xs == null || ys == null || xs.Count != ys.Count || !(xs.Count != 0)) return new _Polyline(new List<double>(), new List<double>());
            double n;
            // The window is clamped to Count - 1; for example, 4 points with period 5 use a window
            // of 3 and give 2 output points.
            if (period != null)
            {
                n = period.Value;
                if (n > xs.Count - 1) n = xs.Count - 1;
            }
            else
                n = xs.Count - 1;
            // A single input point clamps the window to 0, which yields no line.
            if (n <= 0) return new _Polyline(new List<double>(), new List<double>());
            // The first output point sits at the last x of the first window, xs[n - 1].
            var outputXs = new List<double>() { xs[(int)n - 1] }; // first x value is not available in output.
            var mavs = new List<double>() { _calcSum(ys, n) };
            var mav = mavs[0];
            // Each step slides the window one place by adding the entering y and dropping the y n
            // places back. For ys 1,2,3,4 and n 3, the totals are 6, then 6 + 4 - 1 = 9.
            for (var i = n; i < xs.Count; i += 1)
            {
                outputXs.push(xs[(int)i]);
                mav += ys[(int)i] - ys[(int)(i - n)];
                mavs.push(mav);
            }

            return new _Polyline(outputXs, mavs);
        }

        /// <summary>
        /// Sums the first count values, which form the opening window.
        /// </summary>
        private double _calcSum(List<double> values, double count)
        {
            var sum = 0d;
            for (var i = 0; i < count; i += 1) sum += values[(int)i];
            return sum;
        }
    }

    /// <summary>A moving average trendline option.</summary>
    public abstract class MovingAverageTrendline : DiscretePointTrendline
    {
        /// <summary>
        /// Holds a period only after it passes _setPeriod's checks; while it is null, the getter
        /// falls back to 3.
        /// </summary>
        private double? _period;

        /// <summary>The number of periods. The range is from 2 through the number of points in the trendline.</summary>
        public double? period
        {
            get { return _period ?? 3; }
            set { _setPeriod(value); }
        }

        public MovingAverageTrendline(double? period)
        {
            _setPeriod(period);
        }

        /// <summary>
        /// NaN, null and values not above 1 are ignored, so the previous period (or the default of
        /// 3) stays in force.
        /// </summary>
        private void _setPeriod(double? value)
        {
            if (Functions.isNaN(value)) return;
            if (value == null) return;
            if (value.Value <= 1) return;
            _period = value;
        }
    }

    /// <summary>A simple moving average trendline option.</summary>
    public class SimpleMovingAverageTrendline : MovingAverageTrendline
    {
        public SimpleMovingAverageTrendline(double? period) : base(period) { }
        public override IPolyline _calc(List<double> xs, List<double> ys)
        {
            if (xs == null || ys == null || xs.Count != ys.Count || !(xs.Count != 0)) return new _Polyline(new List<double>(), new List<double>());
            double n;
            if (period != null)
            {
                n = period.Value;
                if (n > xs.Count - 1) n = xs.Count - 1;
            }
            else
                n = xs.Count - 1;
            if (n <= 0) return new _Polyline(new List<double>(), new List<double>());
            var outputXs = new List<double>() { xs[(int)n - 1] }; // first x value is not available in output.
            var mavs = new List<double>() { _calcSum(ys, n) };
            var mav = mavs[0];
            for (var i = n; i < xs.Count; i += 1)
            {
                outputXs.push(xs[(int)i]);
                // Dividing the entering-minus-leaving difference by n shifts the mean directly.
                // For ys 1,2,3,4 and n 3, the mean goes from 2 to 2 + (4 - 1) / 3 = 3.
                mav += (ys[(int)i] - ys[(int)(i - n)]) / n;
                mavs.push(mav);
            }

            return new _Polyline(outputXs, mavs);

        }

        /// <summary>
        /// Returns the mean of the first window, which seeds the running value in _calc.
        /// </summary>
        private double _calcSum(List<double> values, double count)
        {
            var sum = 0d;
            for (var i = 0; i < count; i += 1) sum += values[(int)i];
            return sum / count;
        }
    }

    /// <summary>A weighted moving average trendline option.</summary>
    public class WeightedMovingAverageTrendline : MovingAverageTrendline
    {
        public WeightedMovingAverageTrendline(double? period) : base(period) { }
        public override IPolyline _calc(List<double> xs, List<double> ys)
        {
            if (xs == null || ys == null || xs.Count != ys.Count || !(xs.Count != 0)) return new _Polyline(new List<double>(), new List<double>());
            // The period is cast directly because the getter always supplies a value; it is then
            // clamped like the other moving averages.
            var n = (double)period;
            if (n > xs.Count - 1) n = xs.Count - 1;
            if (n <= 0) return new _Polyline(new List<double>(), new List<double>());

            // Calculate first weighted moving average value and sum of ys.
            double xWeightedYSum = 0, ySum = 0;
            // Weights run from 1 to n, so the newest point in the window counts most. ySum keeps
            // the plain window sum needed for the sliding update.
            for (int i = 0; i < n; i++)
            {
                var weight = i + 1;
                xWeightedYSum += weight * ys[i];
                ySum += ys[i];
            }
            // This is the sum of 1 through n, the divisor that turns the weighted sum into a mean;
            // for n 3 it is 6.
            var weightSum = n * (n + 1) / 2;

            var outputXs = new List<double>() { xs[(int)n - 1] }; // first x value is not available in output.
            var mavs = new List<double>() { xWeightedYSum / weightSum };
            for (var i = n; i < xs.Count; i += 1)
            {
                // Sliding the window lowers every old weight by one, which subtracts the old
                // window's plain sum, and the entering y gets weight n. This step must run before
                // ySum moves. For ys 1,2,3,4 and n 3, the sum goes from 14 to 14 + 12 - 6 = 20,
                // which matches 2 + 6 + 12.
                xWeightedYSum = xWeightedYSum + n * ys[(int)i] - ySum;
                ySum += ys[(int)i] - ys[(int)(i - n)];
                outputXs.push(xs[(int)i]);
                mavs.push(xWeightedYSum / (n * (n + 1) / 2));
            }

            return new _Polyline(outputXs, mavs);
        }
    }
}

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>An exponential trendline option.</summary>
    public class _ExponentialTrendline : _FunctionalTrendline
    {
        private _Exponential _exponentialFn;

        public _ExponentialTrendline(double? intercept = null)
        {
            _exponentialFn = new _Exponential(intercept);
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            // Any missing or non-positive y skips the fit and leaves the function and R-square as
            // they were.
            if (ys.some(o => o == null || o <= 0)) return;
            var tmp = new _OLSMultipleLinearRegression<_Exponential>(_exponentialFn, xs, ys);
            _function = tmp.equation();
            _rSquare = tmp.rSquare();
        }
    }

    /// <summary>A fourier trendline option.</summary>
    public class _FourierTrendline : _FunctionalTrendline
    {
        private _Fourier _fourierFn;

        public _FourierTrendline(double? order = null, double? period = null)
        {
            _fourierFn = new _Fourier(order, period);
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            // Unlike the exponential and logarithmic fits, no value filtering happens here before
            // the regression.
            var tmp = new _OLSMultipleLinearRegression<_Fourier>(_fourierFn, xs, ys);
            _function = tmp.equation();
            _rSquare = tmp.rSquare();
        }
    }

    /// <summary>A base of functional trendline option.</summary>
    public abstract class _FunctionalTrendline
    {
        /// <summary>
        /// Both are set only by _internalFit, and stay null until it stores a result.
        /// </summary>
        protected IFunction _function;
        protected _RSquare _rSquare;
        protected abstract void _internalFit(List<double?> xs, List<double?> ys);
        public _FunctionalTrendline()
        {
            _function = null;
            _rSquare = null;
        }
        public void _fit(List<double?> xs, List<double?> ys)
        {
            // Invalid input returns without clearing results from an earlier fit.
            if (xs == null || ys == null || xs.Count != ys.Count || xs.Count <= 0) return;
            _internalFit(xs, ys);
        }

        public IFunction _getFunction()
        {
            return _function;
        }

        public _RSquare _getRSquare()
        {
            return _rSquare;
        }
    }

    /// <summary>A linear trendline option.</summary>
    public class _LinearTrendline : _FunctionalTrendline
    {
        private _Linear _linearFn;
        public _LinearTrendline(double? intercept = null)
        {
            _linearFn = new _Linear(intercept);
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            // Linear fits use the simple regression over the _Linear built with the constructor's
            // intercept.
            var tmp = new _SimpleLinearRegression<_Linear>(_linearFn, xs, ys);
            _function = tmp.equation();
            _rSquare = tmp.rSquare();
        }
    }

    /// <summary>A logarithmic trendline option.</summary>
    public class _LogarithmicTrendline : _FunctionalTrendline
    {
        private _Logarithmic _logarithmicFn;

        public _LogarithmicTrendline()
        {
            _logarithmicFn = new _Logarithmic();
        }

        protected override void _internalFit(List<double?> xs, List<double?> ys)
        {
            // Any missing or non-positive x skips the fit and leaves earlier results unchanged.
            if (xs.some(o => o == null || o <= 0)) return;
            var tmp = new _OLSMultipleLinearRegression<_Logarithmic>(_logarithmicFn, xs, ys);
            _function = tmp.equation();
            _rSquare = tmp.rSquare();
        }

    }
}
