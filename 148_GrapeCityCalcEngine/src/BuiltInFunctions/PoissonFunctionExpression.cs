/*
 * Computes a Poisson probability from an event count truncated to int, a mean, and a flag that
 * selects the cumulative form. The cumulative form is the regularized gamma of the mean at count
 * plus one. The point form uses the direct formula while the count can index the precalculated
 * factorial table. Beyond that, it uses a Stirling-based approximation built from a correction
 * term and a deviance term.
 */
using System;


namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class PoissonFunctionExpression : ThreeArgumentsFunctionExpression
    {
        public PoissonFunctionExpression(Function function, Expression[] args)
          : base(function, args) { }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result)
        {
            int x = context.CastToInt(context.GetValue(startIndex).GetNumber(context));
            double num2 = context.GetValue(startIndex + 1).GetNumber(context);
            bool cumulative = context.GetValue(startIndex + 2).GetLogical(context);
            // Nothing is computed if reading the arguments set an error, and a negative count or
            // mean is a number error.
            if (context.Error == CalcError.None)
            {
                if ((x < 0) || (num2 < 0.0))
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    double num3;
                    double x2 = Math.Exp(-num2);
                    if (cumulative)
                    {
                        num3 = Distribution.RegularizedGamma(num2, x + 1);
                    }
                    else if (x < 0xab)
                    {
                        // Counts below 0xab, that is 171, index FactorialPrecalculatedValues
                        // directly: for mean 2 and count 3 this is e^-2 times 8 over 6, about
                        // 0.180.
                        num3 = (x == 0.0) ? Math.Exp(-num2) : ((x2 * MathOptimizer.Pow(num2, x)) / MathOptimizer.FactorialPrecalculatedValues[x]);
                    }
                    else
                    {
                        double num5;
                        double num6;
                        if (x <= 15.0)
                        {
                            num5 = ((Distribution.Lanczos(x + 1.0) - ((x + 0.5) * Math.Log(x))) + x) - Math.Log(Math.Sqrt(6.2831853071795862));
                        }
                        else
                        {
                            // num5 is the error term of Stirling's approximation to the
                            // log-factorial, a series with coefficients 1/12, 1/360, 1/1260,
                            // 1/1680 and 1/1188 in odd powers of 1/x, using fewer terms as x
                            // grows.
                            double a = x * x;
                            if (x <= 35.0)
                            {
                                num5 = (0.083333333333333329 - (0.0027777777777777779 - (0.00079365079365079365 - (0.00059523809523809529 - 0.00084175084175084171 / a) / a) / a) / a) / x;
                            }
                            else if (x <= 80.0)
                            {
                                num5 = (0.083333333333333329 - (0.0027777777777777779 - (0.00079365079365079365 - 0.00059523809523809529 / a / a) / a) / a) / x;
                            }
                            else if (x <= 500.0)
                            {
                                num5 = (0.083333333333333329 - (0.0027777777777777779 - 0.00079365079365079365 / a) / a) / x;
                            }
                            else
                            {
                                num5 = (((0.083333333333333329 - (0.0027777777777777779 / a))) / x);
                            }
                        }
                        // num6 is x ln(x/mean) + mean - x. When x and the mean lie within 10% of
                        // their sum, that direct form cancels badly. The same quantity is then
                        // summed as a series in r = (x - mean)/(x + mean), adding odd powers of r
                        // until a term no longer changes the total.
                        if (Math.Abs(x - num2) >= (0.1 * (x + num2)))
                        {
                            num6 = (((x * Math.Log(x / num2)) + num2) - x);
                        }
                        else
                        {
                            double num7 = ((x - num2)) / ((x + num2));
                            num6 = ((x - num2)) * num7;
                            double num8 = (2.0 * x) * num7;
                            num7 *= num7;
                            int num9 = 0;
                            do
                            {
                                num8 *= num7;
                                num9 += 2;
                                double num10 = num6 + (num8 / (num9 + 1));
                                if (num10 == num6)
                                {
                                    break;
                                }
                                num6 = num10;
                            }
                            while (Math.Abs(num6) <= double.MaxValue);
                        }
                        // Combines both terms as e^(-num5 - num6) divided by the square root of
                        // 2πx.
                        num3 = Math.Exp((-num5 - num6)) / Math.Sqrt(6.2831853071795862 * x);
                    }
                    result.SetValue(context, num3);
                }
            }
        }

    }
}
