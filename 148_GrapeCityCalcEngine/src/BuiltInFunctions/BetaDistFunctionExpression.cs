/*
 * Reads x, alpha, beta and optional lower and upper bounds, which default to 0 and 1, and rejects
 * invalid combinations with a Number error. BetaDist rescales x to [0, 1] and builds a prefactor
 * from Distribution.Lanczos values and logarithms of x and 1-x. It multiplies that prefactor by
 * the continued fraction from betacf, evaluated on whichever side of the distribution the
 * threshold test selects.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    //https://support.office.com/en-us/article/beta-dist-function-11188b73-54c9-4cd3-b154-a67bd8e5c1a7
    //Returns the beta probability density function.
    internal sealed class BetaDistFunctionExpression : MultiArgumentsFunctionExpression
    {
        public BetaDistFunctionExpression(Function function, Expression[] args = null) : base(function, args)
        {
        }
        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            double x = context.GetValue(startIndex).GetNumber(context);
            double alpha = context.GetValue(startIndex + 1).GetNumber(context);
            double beta = context.GetValue(startIndex + 2).GetNumber(context);
            double lowerBound, upperBound;
            // With four arguments only the lower bound is given, and the upper bound stays 1.
            if (_arguments.Length >= 4)
            {
                lowerBound = context.GetValue(startIndex + 3).GetNumber(context);
                if (_arguments.Length == 5)
                {
                    upperBound = context.GetValue(startIndex + 4).GetNumber(context);
                }
                else
                {
                    upperBound = 1.0;
                }
            }
            else
            {
                lowerBound = 0.0;
                upperBound = 1.0;
            }
            // An error set while reading the arguments leaves result untouched.
            if (context.Error == CalcError.None)
            {
                // Parameters must be positive and x must lie within the bounds. Equal bounds are
                // rejected because they would make the rescaling below divide by zero.
                if (alpha <= 0.0d || beta <= 0.0d || x < lowerBound || upperBound < x || lowerBound == upperBound)
                {
                    context.Error = CalcError.Number;
                }
                else
                {
                    result.SetValue(context, BetaDist(x, alpha, beta, lowerBound, upperBound));
                }
            }
        }

        internal static double BetaDist(double prob, double alpha, double beta, double a, double b)
        {
            double psq;
            double r;
            // Maps x into [0, 1]; for example, x = 3 with bounds 2 and 4 gives 0.5. At x equal to
            // the lower bound, Log(0) makes psq 0 and the result 0. At x equal to the upper bound,
            // the else branch returns 1.
            double x = (prob - a) / (b - a);
            double bb = Distribution.Lanczos(alpha + beta);

            double ans1 = Distribution.Lanczos(alpha);
            double ans2 = Distribution.Lanczos(beta);

            psq = Math.Exp(bb - ans1 - ans2 + alpha * Math.Log(x) + beta * Math.Log(1.0 - x));

            // Below (alpha+1)/(alpha+beta+2) the fraction is evaluated directly. Otherwise the
            // parameters are swapped and 1-x is used, with the result taken as 1 minus that value.
            // For alpha = 2 and beta = 3 the threshold is 3/7.
            if (x < (alpha + 1) / (alpha + beta + 2.0))
            {
                r = psq * betacf(alpha, beta, x) / alpha;
            }
            else
            {
                r = 1 - psq * betacf(beta, alpha, 1.0 - x) / beta;
            }

            return (r);
        }

        /// <summary>
        /// Evaluates the continued fraction with a running product h. Each iteration applies one
        /// even-index step and one odd-index step. Values of d and c smaller than EPS are clamped
        /// to EPS to avoid division by zero. The loop stops when a step factor is within FPMIN of
        /// 1, or after 300 iterations.
        /// </summary>
        private static double betacf(double a, double b, double x)
        {
            int m;
            int m2;
            double aa;
            double d;
            double del;
            double h;
            double c;
            double qab;
            double qam;
            double qap;
            int MAXIT = 300;

            double EPS = 1e-50;
            double FPMIN = 1e-20;

            qab = a + b;
            qap = a + 1.0;
            qam = a - 1.0;
            c = 1.0;
            d = 1.0 - qab * x / qap;
            if (Math.Abs(d) < EPS)
            {
                d = EPS;
            }

            d = 1.0 / d;
            h = d;
            for (m = 1; m <= MAXIT; m++)
            {
                m2 = m + m;
                aa = m * (b - m) * x / ((qam + m2) * (a + m2));
                d = 1.0 + aa * d;
                if (Math.Abs(d) < EPS)
                {
                    d = EPS;
                }

                c = 1.0 + aa / c;
                if (Math.Abs(c) < EPS)
                {
                    c = EPS;
                }

                d = 1.0 / d;
                h *= d * c;
                aa = -(a + m) * (qab + m) * x / ((a + m2) * (qap + m2));
                d = 1.0 + aa * d;
                if (Math.Abs(d) < EPS)
                {
                    d = EPS;
                }

                c = 1.0 + aa / c;
                if (Math.Abs(c) < EPS)
                {
                    c = EPS;
                }

                d = 1.0 / d;
                del = d * c;
                h = h * del;
                if (Math.Abs(del - 1.0) < FPMIN)
                {
                    break;
                }
            }

            return (h);
        }
    }
}
