/*
 * Models a straight line y = c0 + c1·x for chart trend equations. An optional fixed intercept, set
 * through the constructor or the property, changes how setCoefficients reads its input. After a
 * successful setCoefficients call, y evaluates the line and expression renders it as f(x) =
 * slope·x plus an optional constant.
 */
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Dynamic;


namespace GrapeCity.DataVisualization.Chart
{
    public class _Linear : IEquation, IFunction
    {
        private List<double> coefficients;
        private double? interceptValue;

        public double? intercept
        {
            get { return this.interceptValue; }
            set
            {
                // Only values that TypeOf reports as "number" are stored; anything else leaves the
                // previous intercept in place.
                if (Functions.TypeOf(value) == "number") this.interceptValue = value;
            }
        }
        public _Linear(double? intercept = default(double?))
        {
            this.intercept = intercept;
        }

        public string type()
        {
            return "linear";
        }

        public double? y(double? x)
        {
            // Example: with coefficients [2, 3] and x = 4 this returns 2 + 3·4 = 14, while a NaN x
            // yields null.
            return (Functions.TypeOf(x) != "number" || Functions.isNaN(x)) ?
                   null :
                   this.coefficients[0] + this.coefficients[1] * x;
        }

        public bool setCoefficients(List<double> coef)
        {
            if (coef == null)
                return false;


            // With a fixed intercept, coef[0] is read as the slope and the intercept becomes
            // coefficients[0]; otherwise coef supplies both values, intercept first.
            coef = (intercept != null)
                   ? new List<double> { (double)intercept.Value, coef[(0)] }
                   : new List<double> { coef[(0)], coef[(1)] };

            if (Functions.isNaN(coef[0]) || Functions.isNaN(coef[1]))
            {
                return false;
            }

            this.coefficients = coef.slice<double>();
            return true;
        }

        public List<List<double>> matrixX(List<double?> xs)
        {
            return null;
        }

        public List<List<double>> matrixY(List<double?> ys)
        {
            return null;
        }

        public Expression expression()
        {
            var expression = Expression._fx();
            expression.append(Expression._eq())
                .append(Expression._multiplyNum(this.coefficients[1]));
            expression.join(Expression._var("x"));
            // A zero intercept is left out of the rendered expression.
            if (this.coefficients[0] != 0)
            {
                expression.append(Expression._addNum(this.coefficients[0]));
            }
            return expression;
        }

    }
}
