/*
 * Inverts the cumulative gamma distribution: given p, shape alpha and scale beta, it finds x with
 * ComputeGammaDist(x, alpha, beta, true) = p. Internally it tracks XN, which is twice the
 * unit-scale quantile. Each check therefore calls GammaDistFunction.ComputeGammaDist at 0.5 * XN
 * with scale 1, and the answer is 0.5 * beta * XN. One of three formulas, chosen by T = 2 * alpha
 * and p, gives the starting XN. Up to amax correction passes built from fixed polynomial
 * coefficients then refine it. An error from any helper call replaces a, and the method returns 0.
 */
using System;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// This function returns the inverse of the cumulative gamma distribution.
    /// </summary>
    internal class GammaInvFunction : NumberFunction
    {
        public GammaInvFunction()
            : base(new string[] { "GAMMAINV", "GAMMA.INV" })
        {
            this.FixedArguments = new OperandList(new Operand[] { new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number), new Operand(ArgumentValueFlags.Number) });
        }

        protected override double EvaluateNumber(EvalContext a, ArgumentReader b)
        {
            double d = b.GetNumberAt(a, 0);
            double e = b.GetNumberAt(a, 1);
            double f = b.GetNumberAt(a, 2);

            CalcError ie = a.Error;
            double result = GammaInvFunction.ComputeGammaInv(ref ie, d, e, f);
            a.Error = ie;

            return result;
        }

        /// <summary>
        /// Returns the inverse of the cumulative gamma distribution.
        /// </summary>
        public static double ComputeGammaInv(ref CalcError a, double p, double alpha, double beta)
        {
            const double a0 = 4.67d;
            const double a1 = 6.66d;
            const double a2 = 6.73d;
            const double a3 = 13.32d;
            const double b1 = 60d;
            const double b2 = 70d;
            const double b3 = 84d;
            const double b4 = 105d;
            const double b5 = 120d;
            const double b6 = 127d;
            const double b7 = 140d;
            const double p1 = 1175d;
            const double p10 = 210d;
            const double p11 = 252d;
            const double p12 = 2264d;
            const double p2 = 294d;
            const double p3 = 346d;
            const double p4 = 420d;
            const double p5 = 462d;
            const double p6 = 606d;
            const double p7 = 672d;
            const double p8 = 707d;
            const double p9 = 735d;
            const double q1 = 889d;
            const double q2 = 932d;
            const double q3 = 966d;
            const double q4 = 1141d;
            const double q5 = 1182d;
            const double q6 = 1278d;
            const double q7 = 1740d;
            const double q8 = 2520d;
            const double q9 = 5040d;
            const double plimit = 0.0000005;
            const double elimit = 0.01;
            const double alimit = 0.0000005;
            const double amax = 20d;
            const double neglimit = 0.000002;
            const double poslimit = 0.999998;
            // ae collects helper errors apart from a, so a helper failure can be told from an
            // error that was already present.
            CalcError ae = CalcError.None;

            double L, A, B, XN, C, S, T, P1, P2, P3, P4, P5, P6, P7, P8;
            int IPASS;

            /// <summary>
            /// Check for out of range argument
            /// </summary>
            if (p < 0 || 1 <= p || alpha <= 0 || beta <= 0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0;
            }

            /// <summary>
            /// Check for very small probability - return zero
            /// </summary>
            if (p < neglimit)
            {
                // A probability below neglimit is answered with 0, without any iteration.
                return 0;
            }

            /// <summary>
            /// Check for probability too large - return the largest value
            /// </summary>
            if (p > poslimit)
            {
                // A probability above poslimit is answered with double.MaxValue, without any
                // iteration.
                return double.MaxValue;
            }

            // T = 2 * alpha and S = alpha - 1 appear in every formula below. L keeps ln
            // Gamma(alpha) so the correction passes do not recompute it.
            T = 2.00 * alpha;
            S = alpha - 1.00;
            var temp1 = GammaLnFunction.ComputeGammaLn(ref ae, alpha);
            if (ae != CalcError.None)
            {
                a = ae;
                return 0;
            }
            L = temp1;
            // Small degrees of freedom relative to -log p: start from the small-x series inverse.
            // Results below plimit are returned directly.
            if (T < -1.24 * Math.Log(p))
            {
                // The small-p start inverts only the leading term of the lower-tail series. A
                // guess below plimit is accepted at once, scaled by beta.
                XN = Math.Pow(p * alpha * Math.Exp(L + alpha * 0.69314718055994534), 1.0 / alpha);
                if (XN < plimit)
                {
                    return 0.5 * beta * XN;
                }
            }
            else if (T > 0.32)
            {
                // For T above 0.32 the start cubes a normal-based guess built from the standard
                // normal quantile of p. A guess beyond 2.2 T + 6 is replaced by a logarithmic
                // upper-tail estimate.
                var temp2 = NormInvFunction.InverseNormal(ref ae, p, 0, 1);
                if (ae != CalcError.None)
                {
                    a = ae;
                    return 0;
                }
                A = temp2;
                C = 0.222222 / T;
                XN = T * Math.Pow(A * Math.Sqrt(C) + 1.0 - C, 3.0);
                if (XN > 2.20 * T + 6.00)
                {
                    XN = -2.00 * (Math.Log(1 - p) - S * Math.Log(0.50 * XN) + L);
                }
            }
            else
            {
                // For small T (when the first branch did not apply), a Newton-form loop refines a
                // start of 0.4 until successive values agree to within elimit, i.e. 1%.
                XN = 0.4;
                A = Math.Log(1.0 - p) + L + S * (0.6931471805599453);
                do
                {
                    B = XN;
                    C = 1.00 + XN * (a0 + XN);
                    P6 = XN * (a2 + XN * (a1 + XN));
                    P1 = -0.50 + (a0 + 2.00 * XN) / C - (a2 + XN * (a3 + 3.00 * XN)) / P6;
                    XN = XN - (1.00 - Math.Exp(A + 0.5 * XN) * P6 / C) / P1;
                } while (Math.Abs(B / XN - 1.00) > elimit);
            }

            // Each pass evaluates the CDF at the current guess. It turns the gap p - F into a step
            // P1 by multiplying by the reciprocal of the density at XN on the doubled scale. It
            // then applies a polynomial series correction in A = P1 / XN.
            for (IPASS = 1; IPASS <= amax; IPASS++)
            {
                B = XN;
                C = 0.5 * XN;
                var temp3 = GammaDistFunction.ComputeGammaDist(ref ae, C, alpha, 1.00, true);
                if (ae != CalcError.None)
                {
                    a = ae;
                    return 0;
                }
                P6 = p - temp3;
                P1 = P6 * Math.Exp(alpha * (0.6931471805599453) + L + C - S * Math.Log(XN));
                A = P1 / XN;
                P6 = 0.5 * P1 - A * S;
                P2 = (p10 + P6 * (b7 + P6 * (b4 + P6 * (b3 + P6 * (b2 + b1 * P6))))) / p4;
                P3 = (p4 + P6 * (p9 + P6 * (q3 + P6 * (q4 + q6 * P6)))) / q8;
                P4 = (p10 + P6 * (p5 + P6 * (p8 + q2 * P6))) / q8;
                P5 = (p11 + P6 * (p7 + q5 * P6) + S * (p2 + P6 * (q1 + q7 * P6))) / q9;
                P7 = (b3 + p12 * P6 + S * (p1 + p6 * P6)) / q8;
                P8 = (b5 + S * (p3 + b6 * S)) / q9;
                XN = XN + P1 * (1.0 + 0.5 * P1 * P2 - A * S * (P2 - A * (P3 - A * (P4 - A * (P5 - A * (P7 - A * P8))))));
                // Convergence is relative: the pass returns when B / XN is within alimit of 1. If
                // no pass meets this, the last XN is returned below.
                if (Math.Abs(B / XN - 1.0) <= alimit)
                {
                    return 0.5 * beta * XN;
                }
            }

            /// <summary>
            /// Error - iteration failed
            /// </summary>
            return 0.5 * beta * XN;
        }
    }
}
