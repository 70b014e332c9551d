/*
 * Models y = c0 + c1·log(x) for chart trend equations. matrixX and matrixY turn sample data into
 * row lists whose order matches the coefficients, and setCoefficients stores a pair of
 * coefficients. y and expression then evaluate and render the curve.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _Logarithmic : IEquation, IFunction
    {
        private List<double> coefficients;
        public string type()
        {
            return "logarithmic";
        }

        public double? y(double? x)
        {

            // Non-positive, NaN or non-number inputs return null, since log is only taken for x >
            // 0.
            return (Functions.TypeOf(x) == "number" && !Functions.isNaN(x) && x > 0) ?
                   this.coefficients[0] + this.coefficients[1] * TypeScript.Math.log(x) :
                   null;
        }
        public bool setCoefficients(List<double> coef)
        {
            if (coef == null)
                return false;

            if (Functions.isNaN(coef[0]) || Functions.isNaN(coef[1]))
            {
                return false;
            }
            this.coefficients = coef.slice<double>();
            return true;
        }
        public List<List<double>> matrixX(List<double?> xs)
        {
            // The first row holds a 1 for each sample, pairing with coefficients[0], and the
            // second holds log(x), pairing with coefficients[1].
            return new List<List<double>> {
                xs.map<double, double?>((a) => {return 1; }),
                xs.map<double, double?>((a)=> {return TypeScript.Math.log(a); })
            };

        }

        public List<List<double>> matrixY(List<double?> ys)
        {
            // Missing y values are counted as 0.
            return new List<List<double>> {
                ys.map<double, double?>((a) => {return a ?? 0; })
            };

        }

        public Expression expression()
        {
            var expression = Expression._fx();
            // Unlike the linear form, the constant term is appended even when it is zero.
            expression.append(Expression._eq())
                .append(Expression._multiplyNum(this.coefficients[1]))
                .join(Expression._var("log(x)"))
                .append(Expression._addNum(this.coefficients[0]));
            return expression;
        }
    }
}
