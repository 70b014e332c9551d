/*
 * Evaluates the gamma distribution with shape alpha and scale beta, either as a density or as a
 * cumulative probability. EvaluateNumber reads three numbers and a flag, then passes the shared
 * error by ref through ComputeGammaDist. The gamma inverse function also calls ComputeGammaDist
 * directly. The density is computed in closed form with StatisticalFunctions.GammaFunction. The
 * cumulative branch divides x by beta and then uses one of three methods: a normal approximation
 * for large alpha, a series for small x, or a continued fraction otherwise. The last two work in
 * logarithms through GammaLnFunction.ComputeGammaLn.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// The gamma distribution is frequently used to analyze skewed data sets.
    /// Variants of the gamma distribution are used in calculating insurance rates,
    /// estimating pollution levels, and weather forecasting.
    /// </summary>
    internal class GammaDistFunction : NumberFunction
    {
        public GammaDistFunction()
            : base(new string[] { "GAMMADIST", "GAMMA.DIST" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Logical) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double d = b.GetNumberAt(a, 0);
            double e = b.GetNumberAt(a, 1);
            double f = b.GetNumberAt(a, 2);
            bool g = b.GetLogicalAt(a, 3);
            CalcError ie = a.Error;
            double result = ComputeGammaDist(ref ie, d, e, f, g);
            a.Error = ie;
            return result;
        }

        /// <summary>
        /// Returns the gamma distribution.
        /// </summary>
        public static double ComputeGammaDist(ref CalcError a, double x, double alpha, double beta, bool cumulative)
        {
            // x must be non-negative and both parameters positive. As in the other range checks
            // here, an error already present in a is kept rather than overwritten.
            if (x < 0 || alpha <= 0 || beta <= 0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0;
            }

            if (!cumulative)
            {
                // If beta^alpha overflows, for example beta = 10 with alpha = 400, the result is
                // Div0 instead of a zero density.
                var temp1 = Math.Pow(beta, alpha);
                if (double.IsNaN(temp1) || double.IsInfinity(temp1))
                {
                    if (a == CalcError.None)
                    {
                        a = CalcError.Div0;
                    }

                    return 0;
                }

                // This is f(x) = x^(alpha-1) e^(-x/beta) / (beta^alpha Gamma(alpha)). For x = 2,
                // alpha = 1, beta = 2 it gives 1/2 * 1 * e^-1, about 0.184.
                double temp2 = 1 / (temp1 * StatisticalFunctions.GammaFunction(alpha));
                var temp3 = Math.Pow(x, alpha - 1);
                var temp4 = Math.Exp(-(x / beta));
                var temp5 = temp3 * temp4;
                var result = temp2 * temp5;
                return result;
            }
            else
            {
                double num1, num2, num3, num4;
                double n, p, q, r;
                const double ep = 0.3333333333333333;
                const double pbig = 100000000.0;
                const double pinf = 1E+37;
                const double qlarge = 1000.0;
                const double qline = -88.0;
                const double epsilon = 2.220446049250313E-16;
                CalcError ae = CalcError.None;
                // From here on x is on the unit scale, so the rest of the branch computes the
                // standard gamma CDF.
                x /= beta;
                if (x < 0.0)
                {
                    if (a == CalcError.None)
                    {
                        a = CalcError.Num;
                    }

                    return 0.00;
                }
                // For alpha above 1000 the cube-root normal approximation is used: n = 3
                // sqrt(alpha) ((x/alpha)^(1/3) + 1/(9 alpha) - 1) is passed to the standard normal
                // CDF. An error from that call replaces a.
                if (alpha > qlarge)
                {
                    n = Math.Sqrt(alpha) * 3.0 * (Math.Pow(x / alpha, ep) + 1.0 / (alpha * 9.0) - 1.0);
                    double result = NormDistFunction.NormalDistribution(ref ae, n, 0, 1, true);
                    if (ae != CalcError.None)
                    {
                        a = ae;
                        return 0;
                    }
                    return result;
                }
                else if (x > pbig)
                {
                    // A unit-scale x beyond pbig is treated as probability 1.
                    return 1.00;
                }
                else
                {
                    // Series branch, used when x <= 1 or x < alpha. It sums 1 + x/(alpha+1) +
                    // x^2/((alpha+1)(alpha+2)) + ... until a term is no larger than epsilon. It
                    // then multiplies by x^alpha e^-x / Gamma(alpha+1), keeping every factor as a
                    // logarithm in r.
                    if (x <= 1.0 || x < alpha)
                    {
                        var temp = GammaLnFunction.ComputeGammaLn(ref ae, alpha + 1);
                        if (ae != CalcError.None)
                        {
                            a = ae;
                            return 0;
                        }

                        r = alpha * Math.Log(x) - x - temp;
                        n = 1.0;
                        p = 1.0;
                        q = alpha;
                        do
                        {
                            q++;
                            n = n * x / q;
                            p += n;
                        } while (n > epsilon);
                        r += Math.Log(p);
                        p = 0.0;
                        // A log result below qline leaves p at 0 rather than exponentiating a very
                        // negative number.
                        if (r >= qline)
                        {
                            p = Math.Exp(r);
                        }
                    }
                    else
                    {
                        // Continued-fraction branch for larger x. It computes the upper tail as
                        // the limit of the ratios num5 / num6, built from two running numerator
                        // and denominator recurrences, and finally returns 1 minus that tail.
                        var temp = GammaLnFunction.ComputeGammaLn(ref ae, alpha);
                        if (ae != CalcError.None)
                        {
                            a = ae;
                            return 0;
                        }
                        r = alpha * Math.Log(x) - x - temp;
                        q = 1.0 - alpha;
                        double t = q + x + 1.0;
                        n = 0.0;
                        num1 = 1.0;
                        num2 = x;
                        num3 = x + 1.0;
                        num4 = x * t;
                        p = num3 / num4;
                        for (; ; )
                        {
                            q++;
                            t += 2.0;
                            n++;
                            double num = q * n;
                            double num5 = t * num3 - num * num1;
                            double num6 = t * num4 - num * num2;
                            // A zero denominator skips the convergence test for this step. The
                            // loop ends when two successive ratios differ by no more than the
                            // smaller of epsilon and epsilon times the new ratio.
                            if (Math.Abs(num6) > 0)
                            {
                                double num7 = num5 / num6;
                                if (Math.Abs(p - num7) <= Math.Min(epsilon, epsilon * num7))
                                {
                                    break;
                                }
                                p = num7;
                            }
                            num1 = num3;
                            num2 = num4;
                            num3 = num5;
                            num4 = num6;
                            // Once the recurrence values reach pinf, all four are divided by pinf.
                            // This leaves their ratios unchanged and keeps later steps from
                            // overflowing.
                            if (Math.Abs(num5) >= pinf)
                            {
                                num1 = num1 / pinf;
                                num2 = num2 / pinf;
                                num3 = num3 / pinf;
                                num4 = num4 / pinf;
                            }
                        }
                        r = r + Math.Log(p);
                        p = 1.0;
                        // When r is below qline the upper tail is taken as 0, so the probability
                        // is 1.
                        if (r >= qline)
                        {
                            p = 1.0 - Math.Exp(r);
                        }
                    }
                    return p;
                }
            }
        }
    }
}
