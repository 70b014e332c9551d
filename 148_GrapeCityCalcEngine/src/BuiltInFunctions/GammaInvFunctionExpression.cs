/*
 * Finds the x whose cumulative gamma probability equals a given probability, for shape alpha and
 * scale beta. The search works on g, a value scaled with v = 2·alpha, and picks a starting g by
 * one of three cases. It then refines g with up to MAXIT correction steps, each calling
 * GammaDistFunctionExpression.GammaDist at g/2 with beta 1. The answer returned is 0.5·beta·g.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal sealed class GammaInvFunctionExpression : MultiArgumentsFunctionExpression
    {
        /// <summary>
        /// C7 to C38 are the fixed coefficients of the Case 3 start iteration and of the polynomial
        /// correction in the refinement loop.
        /// </summary>
        private const double C7 = 4.67;
        private const double C8 = 6.66;
        private const double C9 = 6.73;
        private const double C10 = 13.32;
        private const double C11 = 60;
        private const double C12 = 70;
        private const double C13 = 84;
        private const double C14 = 105;
        private const double C15 = 120;
        private const double C16 = 127;
        private const double C17 = 140;
        private const double C18 = 1175;
        private const double C19 = 210;
        private const double C20 = 252;
        private const double C21 = 2264;
        private const double C22 = 294;
        private const double C23 = 346;
        private const double C24 = 420;
        private const double C25 = 462;
        private const double C26 = 606;
        private const double C27 = 672;
        private const double C28 = 707;
        private const double C29 = 735;
        private const double C30 = 889;
        private const double C31 = 932;
        private const double C32 = 966;
        private const double C33 = 1141;
        private const double C34 = 1182;
        private const double C35 = 1278;
        private const double C36 = 1740;
        private const double C37 = 2520;
        private const double C38 = 5040;
        /// <summary>
        /// EPS0 is both the smallest accepted Case 1 start value and the relative change that ends
        /// refinement. EPS1 is the relative change that ends Case 3. pMIN and pMAX bound the
        /// probabilities the iteration handles.
        /// </summary>
        private const double EPS0 = 0.0000005;
        private const double EPS1 = 0.01;
        private const double EPS2 = 0.0000005;
        private const double MAXIT = 20;
        private const double pMIN = 0.000002;
        private const double pMAX = 0.999998;

        public GammaInvFunctionExpression(Function function, Expression[] args) 
            : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, int startIndex, ref CellValue result, bool rebuild)
        {
            var probability = context.GetValue(startIndex).GetNumber(context, true);
            var alpha = context.GetValue(startIndex + 1).GetNumber(context, true);
            var beta = context.GetValue(startIndex + 2).GetNumber(context, true);

            if (context.Error != CalcError.None)
                return;

            // The probability must lie in [0, 1), and alpha and beta must be positive.
            if (probability < 0 || 1 <= probability || alpha <= 0 || beta <= 0)
            {
                context.Error = CalcError.Number;
                return;
            }

            // The situation p < pMIN and p > pMax are not considered in the algorithm. Therefore we have to catch them here separately.
            if (probability < pMIN)
            {
                result.SetValue(0.0);
                return;
            }

            if (probability > pMAX)
            {
                result.SetValue(double.MaxValue);
                return;
            }

            double g;
            double pp, t, h, u;
            double z, n, p, q, r;
            double s;
            double w;
            double x;
            double xp;
            double pn;

            double v = 2 * alpha;

            h = alpha - 1;
            w = Distribution.GammaLn(alpha);

            // Case 1 applies when v < −1.24·ln p. For alpha = 0.5 (v = 1), that means p below
            // about 0.446. A start value under EPS0 is reported as #NUM!.
            if (v < -1.24 * Math.Log(probability))                   // Case 1  (Ratio of Cube Root Distribution)
            {
                g = context.Power(probability * alpha * context.Exp(w + alpha * 0.6931471805599453), 1 / alpha);
                if (g < EPS0)
                {
                    context.Error = CalcError.Number;
                    return;
                }
            }
            else if (v > 0.32)  // Case 4  (Wilson-Hilferty, Abram & Stegun 1968)
            {
                // Turns p into a standard normal deviate and cubes it into a start value. A start
                // above 2.2·v + 6 is replaced by a log-based estimate.
                pp = NormInvFunctionExpression.NormInv(context, probability, 0, 1);
                s = 0.222222 / v;
                g = v * context.Power(pp * Math.Sqrt(s) + 1 - s, 3);
                if (g > 2.2 * v + 6)
                {
                    g = -2.0 * (context.Log(1 - probability) - h * context.Log(0.5 * g) + w);
                }
            }
            else                  // Case 3  (initial value of Abram & Stegun 1968)
            {
                // Covers v ≤ 0.32 when Case 1 did not apply. It starts at 0.4 and repeats the
                // update until g changes by at most EPS1 relative.
                g = 0.4;
                t = context.Log(1 - probability) + w + h * 0.6931471805599453;
                do
                {
                    p = g;
                    s = 1 + g * (C7 + g);
                    u = g * (C9 + g * (C8 + g));
                    x = -0.5 + (C7 + 2 * g) / s - (C9 + g * (C10 + 3 * g)) / u;
                    g -= (1 - context.Exp(t + 0.5 * g) * u / s) / x;
                } while (Math.Abs(p / g - 1) > EPS1);
            }

            // Each pass compares p with the cumulative probability at g/2 and turns the gap into a
            // step x. It then applies the series correction built from z, q and h. The loop ends
            // early once g changes by at most EPS0 relative.
            for (int i = 1; i <= MAXIT; i++)
            {
                xp = g;
                s = 0.5 * g;

                u = probability - GammaDistFunctionExpression.GammaDist(context, s, alpha, 1, true);

                x = u * context.Exp(alpha * 0.6931471805599453 + w + s - h * context.Log(g));    // Formula after A&S 26.4.19 on p. 941

                q = x / g;
                z = 0.5 * x - q * h;

                u = (C19 + z * (C17 + z * (C14 + z * (C13 + z * (C12 + C11 * z))))) / C24;

                n = (C24 + z * (C29 + z * (C32 + z * (C33 + C35 * z)))) / C37;

                p = (C19 + z * (C25 + z * (C28 + C31 * z))) / C37;

                r = (C20 + z * (C27 + C34 * z) + h * (C22 + z * (C30 + C36 * z))) / C38;

                s = (C13 + C21 * z + h * (C18 + C26 * z)) / C37;

                pn = (C15 + h * (C23 + C16 * h)) / C38;

                g = g + x * (1 + 0.5 * x * u - q * h * (u - q * (n - q * (p - q * (r - q * (s - q * pn))))));
                if (Math.Abs(xp / g - 1) <= EPS0)
                {
                    result.SetValue(context, 0.5 * beta * g);
                    return;
                }
            }

            // After MAXIT passes without meeting EPS0, the last g is still returned, scaled the
            // same way; for example, g = 4 and beta = 2 give 4.
            result.SetValue(context, 0.5 * beta * g);
        }
    }
}
