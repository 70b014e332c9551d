/*
 * Base for least-squares trend fits: the constructor runs the subclass's _regress once, hands the
 * coefficients to the equation and, if they are accepted, scores the equation's estimates at each
 * x against the observed ys. The outcome is fixed at construction; equation and rSquare only
 * expose it and return nothing for a rejected fit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public abstract class _AbstractLinearRegression<T> : ILinearRegression<T> where T : IEquation
    {
        protected T _equation;
        private double? _rSquare;
        private bool _calculated=false;
        /// <summary>
        /// Fits the equation to the points: the coefficients found are handed to the equation, and
        /// when it accepts them the fit and its r-square count as calculated.
        /// </summary>
        protected _AbstractLinearRegression(T equation, List<double?> xs, List<double?> ys)
        {
            this._equation = equation;
            var coefficients = this._regress(xs, ys);
            if (coefficients != null && equation.setCoefficients(coefficients))
            {
                // Must come after setCoefficients, because the estimates are read from the
                // equation's y using the coefficients just stored.
                this._rSquare = this._adjustY(xs, ys);
                this._calculated = true;
            }
        }
        protected abstract List<double> _regress(List<double?> xs, List<double?> ys);
        public T equation()
        {
            if (this._calculated) return this._equation;
            return default(T);
        }
        public _RSquare rSquare()
        {
            if (this._calculated) return new _RSquare(this._rSquare);
            return null;
        }
        private double? _adjustY(List<double?> xs, List<double?> ys)
        {
            if(this._equation != null)
            {
                var estimatedYs = xs.map((Func<double?, double?>)this._getY);
                if (estimatedYs != null) return this._defaultRSquare(ys, estimatedYs);
            }
            return null;
        }
        /// <summary>
        /// Squared correlation between the observed values, passed as xs, and the estimates, passed
        /// as ys; null when their lengths differ.
        /// </summary>
        private double? _defaultRSquare(List<double?> xs, List<double?> ys)
        {
            if (xs.Count != ys.Count) return null;
            // Nulls count as zero, which includes estimates the equation left null for x outside
            // its domain.
            var numXs = xs.map(x => { return x == null ? 0 : (double)x; });
            var numYs = ys.map(y => { return y == null ? 0 : (double)y; });
            var mx = numXs.reduce((p, q) => { return p + q; }, 0) / numXs.Count;
            var my = numYs.reduce((p, q) => { return p + q; }, 0) / numYs.Count;
            double num = 0, denx = 0, deny = 0;
            for (var i = 0; i < numXs.Count; i++)
            {
                num += (numXs.get(i) - mx) * (numYs.get(i) - my);
                denx += (numXs.get(i) - mx) * (numXs.get(i) - mx);
                deny += (numYs.get(i) - my) * (numYs.get(i) - my);
            }
            // Example: observed [1, 2, 3] against estimates [2, 4, 6] gives means 2 and 4, num 4,
            // denx 2 and deny 8, so 16 / 16 = 1.
            return num * num / (denx * deny);
        }
        private double? _getY(double? x)
        {
            return this._equation.y(x);
        }
    }
}
