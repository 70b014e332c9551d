/*
 * Models an exponential trend y = a·e^(b·x) and fits it as a linear problem in log space. matrixX
 * supplies the x values, preceded by a row of ones only when no intercept is fixed. matrixY
 * supplies ln y, shifted by ln of the intercept when one is set. setCoefficients turns the linear
 * solution back into [a, b], which y and expression read, so it must succeed before either is
 * used.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Exponential : IEquation, IFunction
    {
        /// <summary>
        /// Holds [a, b] once setCoefficients accepts them; null until then.
        /// </summary>
        private List<double> _coef = null;

        private double? _intercept = null;
        public double? intercept
        {
            get
            { return this._intercept; }
            set
            {
                // Only values whose TypeOf reports a number are stored; anything else leaves the
                // previous intercept unchanged.
                if (Functions.TypeOf(value) == "number")
                {
                    this._intercept = value;
                }
            }
        }

        public _Exponential(double? intercept = null)
        {

            this.intercept = intercept;
        }//cstr

        public string type()
        {
            return "exponential";
        }

        public double? y(double? x)
        {
            if (Functions.TypeOf(x) == "number" && !Functions.isNaN(x))
            {
                // Fewer than two coefficients means no usable fit, so no y value is produced.
                if (this._coef.Count < 2)
                {
                    return null;
                }

                double a = this._coef.get(0),
                    b = this._coef.get(1);

                return a * Math.exp(b * x);

            }
            else
            {
                return null;
            }

        }

        public bool setCoefficients(List<double> coef)
        {
            if (coef != null)
            {
                // With a fixed intercept the solved vector holds only the slope b, so a comes from
                // the intercept instead of the fit.
                if (this.intercept != null)
                {
                    coef = new List<double>() { (double)this.intercept, coef.get(0) };
                }
                else
                {
                    // Otherwise coef[0] is ln a from the log-space fit; e.g. [0.693, 0.5] becomes
                    // about [2, 0.5], and y(2) = 2·e^1 ≈ 5.44.
                    coef = new List<double>() { Math.exp(coef.get(0)), coef.get(1) };
                }

                // A NaN in either entry rejects the whole set and keeps the earlier coefficients.
                if (!Functions.isNaN(coef.get(0)) && !Functions.isNaN(coef.get(1)))
                {
                    this._coef = coef.slice();
                    return true;
                }

            }
            return false;
        }

        public List<List<double>> matrixX(List<double?> xs)
        {
            List<List<double>> result = new List<List<double>>();

            // The row of ones, which yields ln a, is needed only when a is free to be fitted.
            if (this.intercept == null)
            {
                result.push(
                    new List<double>[1] { xs.map(_ => 1.0) });

            }

            result.push(
                new List<double>[1] { xs.map(a => a == null ? 0 : (double)a) });

            return result;
        }

        public List<List<double>> matrixY(List<double?> ys)
        {
            List<List<double>> result = new List<List<double>>();

            List<double> _ys = ys.map(a => Math.log(a));

            if (this.intercept != null)
            {
                // Subtracting ln a moves the known intercept to the left side, so the fit solves
                // only for b.
                double log_opt_a = Math.log(this.intercept);

                result.push(
                    new List<double>[1] { _ys.map(a => a - log_opt_a) });


            }
            else
            {
                result.push(
                    new List<double>[1] { _ys });

            }

            return result;
        }

        public Expression expression()
        {

            Expression exp = new Expression("")
                .append(Expression._eq())
                .append(Expression._multiplyNum(this._coef.get(0)))
                .join(Expression._var("e"))
                .raise(
                    new Expression("")
                    .append(Expression._multiplyNum(this._coef.get(1)))
                    .join(Expression._var("x"))
                );

            return exp;
        }//expression
    }
}
