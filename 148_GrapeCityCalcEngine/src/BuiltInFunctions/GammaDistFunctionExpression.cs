/*
 * Computes a gamma distribution value at x for shape alpha and scale beta, either as a density or
 * as a cumulative probability. EvaluateAsMultiCellsCore validates the four arguments and calls
 * GammaDist, which GammaInvFunctionExpression also calls. The density uses the private Gamma
 * helper and its coefficient table g. The cumulative path uses Distribution.GammaLn and chooses a
 * normal approximation, a series or a continued fraction.
 */
namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GammaDistFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// Coefficients for the Horner loop in Gamma, read from g[24] down to g[0].
        /// </summary>
        private static readonly double[] g = {1, .5772156649015329, -.6558780715202538, -.420026350340952e-1, .1665386113822915, -.421977345555443e-1, -.9621971527877e-2, .7218943246663e-2, -.11651675918591e-2, -.2152416741149e-3, .1280502823882e-3, -.201348547807e-4, -.12504934821e-5, .1133027232e-5, -.2056338417e-6, .61160950e-8, .50020075e-8, -.11812746e-8, .1043427e-9, .77823e-11, -.36968e-11, .51e-12, -.206e-13, -.54e-14, .14e-14};

        public GammaDistFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var x = context.GetValue(startIndex).GetNumber(context, true);
            var alpha = context.GetValue(startIndex + 1).GetNumber(context, true);
            var beta = context.GetValue(startIndex + 2).GetNumber(context, true);
            var cum = context.GetValue(startIndex + 3).GetLogical(context, true);

            if (context.Error != CalcError.None)
                return;

            // x = 0 is allowed, but alpha and beta must be strictly positive.
            if (x < 0.0 || beta <= 0 || alpha <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            result.SetValue(context, GammaDist(context, x, alpha, beta, cum));
        }

        /// <summary>
        /// Integers above zero use a factorial loop, so x = 5 gives 2·3·4 = 24. Zero, negative
        /// integers and any x over 171 return 1e308. Other values are reduced to their fractional
        /// part first: x = 3.5 gives r = 2.5·1.5·0.5 = 1.875 and z = 0.5, and then gamma = r /
        /// (b·z).
        /// </summary>
        private static double Gamma(EvaluationContext context, double x)
        {
            const int maxGamma = 171;
            double gamma;

            if (x > maxGamma)
            {
                return 1e308;
            }
            else
            {
                if (x == (int)x)
                {
                    if (x > 0)
                    {
                        gamma = 1.0;    /* use factorial */
                        for (int i = 2; i < x; i++)
                        {
                            gamma *= i;
                        }
                    }
                    else
                        gamma = 1e308;
                }
                else
                {
                    double z;
                    double r = 1.0;

                    if (System.Math.Abs(x) > 1)
                    {
                        z = System.Math.Abs(x);
                        int m = (int)z;
                        for (int i = 1; i <= m; i++)
                            r *= (z - i);
                        z -= m;
                    }
                    else
                        z = x;

                    double b = g[24];
                    for (int i = 24; i-- > 0;)
                        b = b * z + g[i];
                    gamma = 1 / (b * z);

                    if (System.Math.Abs(x) > 1)
                    {
                        gamma = gamma * r;
                        // Negative x was reduced through |x|, so the reflection −π /
                        // (x·gamma·sin(πx)) maps the value back.
                        if (x < 0)
                            gamma = -System.Math.PI / (x * gamma * context.Sin(System.Math.PI * x));
                    }
                }

                return gamma;
            }
        }

        /// <summary>
        /// Density is x^(alpha−1)·e^(−x/beta) / (beta^alpha·Gamma(alpha)), with #DIV/0! when
        /// beta^alpha is NaN or infinite. For the cumulative value, x is first divided by beta.
        /// Error paths set context.Error and return 0.
        /// </summary>
        internal static double GammaDist(EvaluationContext context, double x, double alpha, double beta, bool cum)
        {
            double result = 0d;

            if (cum == false)
            {
                double num1 = context.Power(beta, alpha);

                if (double.IsNaN(num1) || double.IsInfinity(num1))
                {
                    context.Error = CalcError.DivideByZero;
                    return result;
                }

                double num2 = 1 / (num1 * Gamma(context, alpha));
                double num3 = context.Power(x, alpha - 1);
                double num4 = context.Exp(-(x / beta));
                double num5 = num3 * num4;

                result = num2 * num5;
            }
            else
            {
                double lim, x0, p0, q0, p1, q1, a, g, t, tol;

                x = x / beta;

                if (x < 0)
                {
                    context.Error = CalcError.Number;
                    return result;
                }

                tol = 2.220446049250313e-16;
                a = 3.3333333333333333333E-1;
                double big = 1.0e37;
                double amax = 1000;
                double e = -88;

                // Above alpha 1000, a cube-root transform gives a standard normal deviate. At this
                // point a still holds 1/3, which is used as the exponent.
                if (alpha > amax)
                {
                    var xnorm = 3 * System.Math.Sqrt(alpha) * (context.Power(x / alpha, a) + 1 / (alpha * 9) - 1);
                    return Distribution.StandardNormalCumulativeDistribution(xnorm);
                }

                // In the series, a = 1 + x/(alpha+1) + x²/((alpha+1)(alpha+2)) + … until a term
                // reaches tol. x0 = alpha·ln x − x − ln Gamma(alpha+1), so the result is exp(x0 +
                // ln a); an x0 below e (−88) leaves 0.
                if (x <= 1 || x < alpha)
                {
                    x0 = alpha * System.Math.Log(x) - x - Distribution.GammaLn(alpha + 1);
                    t = 1.0;
                    a = 1.0;
                    g = alpha;
                    do
                    {
                        g += 1.0;
                        t = t * x / g;
                        a += t;
                    } while (t > tol);

                    x0 += context.Log(a);
                    a = 0.0;
                    if (x0 >= e)
                    {
                        a = context.Exp(x0);
                    }
                }
                else
                {
                    // Continued fraction for the upper tail: p0/q0 and p1/q1 are the last two
                    // convergents, and a is the latest ratio. This local g hides the coefficient
                    // table.
                    x0 = alpha * context.Log(x) - x - Distribution.GammaLn(alpha);
                    g = 1.0 - alpha;

                    lim = g + x + 1;
                    t = 0.0;
                    p0 = 1.0;
                    q0 = x;

                    p1 = x + 1.0;
                    q1 = x * lim;
                    a = p1 / q1;

                    do
                    {
                        g += 1.0;
                        lim += 2.0;
                        t += 1.0;
                        var benl = g * t;
                        var gin = lim * p1 - benl * p0;
                        var cit = lim * q1 - benl * q0;
                        // A zero denominator skips the ratio update but still shifts the
                        // convergents.
                        if (System.Math.Abs(cit) > 0.0)
                        {
                            var r = gin / cit;
                            // Stops when successive ratios differ by at most tol, or by tol·r if
                            // that is smaller.
                            if (System.Math.Abs(a - r) <= System.Math.Min(tol, tol * r))
                            {
                                break;
                            }
                            a = r;
                        }
                        p0 = p1; q0 = q1;
                        p1 = gin; q1 = cit;
                        // All four terms are divided by 1e37 together, so the ratios are unchanged
                        // while the magnitudes stay finite.
                        if (System.Math.Abs(gin) >= big)
                        {
                            p0 = p0 / big; q0 = q0 / big;
                            p1 = p1 / big; q1 = q1 / big;
                        }
                    } while (true);

                    // The result is 1 − exp(x0 + ln a); with x0 below −88 it stays 1.
                    x0 = x0 + context.Log(a);
                    a = 1.0;

                    if (x0 >= e)
                    {
                        a = 1.0 - context.Exp(x0);
                    }
                }

                result = a;
            }

            return result;
        }
    }
}
