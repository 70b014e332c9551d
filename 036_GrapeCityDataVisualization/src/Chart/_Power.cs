/*
 * Power-law trend y = a·x^b fitted as a straight line in log space: matrixX gives a row of ones
 * and a row of ln x, and matrixY a row of ln y, so the regression returns ln a and b.
 * setCoefficients turns that pair into a and b before storing it, and y and expression read the
 * stored pair, so both need a successful setCoefficients first.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Power : IEquation, IFunction
    {
        private List<double> _coefficient;
        public string type()
        {
            return "power";
        }
        public bool setCoefficients(List<double> coef)
        {
            if (coef == null)
                return false;
            // Only a two-entry list can be stored; three or more entries are rejected on every
            // path below.
            switch (coef.Count)
            {
                case 2:
                    // Example: a log-space fit of [0.693, 2] is stored as about [2, 2], that is y
                    // = 2·x^2.
                    coef = new List<double>() { Math.exp(coef.get(0)), coef.get(1) };
                    break;
                case 0:
                    break;
                default:
                    if (double.IsNaN(coef.get(0)))
                        break;
                    if (coef.Count < 3)
                        break;
                    if (double.IsNaN(coef.get(1)))
                        break;
                    return false;
            }
            if (coef.get(0) == 0)
                return false;
            if (double.IsNaN(coef.get(0)))
                return false;
            if (double.IsNaN(coef.get(1)))
                return false;
            this._coefficient = coef.slice();
            return true;
        }
        public List<List<double>> matrixX(List<double?> xs)
        {
            return new List<List<double>>() { xs.map(a => 1.0), xs.map(a => Math.log(a)) };
        }
        public List<List<double>> matrixY(List<double?> ys)
        {
            var ylns = ys.map(a => Math.log(a));
            return new List<List<double>> { ylns };
        }
        public double? y(double? x)
        {
            if (x.HasValue && (!double.IsNaN(x.Value)))
            {
                // Non-positive x has no logarithm, so it lies outside what the log-space fit
                // describes.
                if (x <= 0)
                    return null;
                switch (this._coefficient.Count)
                {
                    case 2:
                        break;
                    default:
                        return null;
                }
                // With [2, 2] stored, x = 3 gives 2 · 3^2 = 18.
                return this._coefficient.get(0) * Math.pow(x.Value, this._coefficient.get(1));
            }
            return null;
        }
        public Expression expression()
        {
            Expression result = Expression._fx();
            Expression withEquals = result.append(Expression._eq());
            Expression withCoefficient = withEquals.append(Expression._multiplyNum(this._coefficient.get(0)));
            Expression withPower = withCoefficient.join(Expression._var("x").raise(Expression._multiplyNum(this._coefficient.get(1))));
            return result;
        }
    }
}
