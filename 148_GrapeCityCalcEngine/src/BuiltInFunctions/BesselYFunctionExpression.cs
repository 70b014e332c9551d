/*
 * Computes BESSELY for x > 0 and an order truncated to a non-negative int. YN gets orders 0 and 1
 * from y0 and y1 and higher orders by upward recurrence. y0 and y1 each use two regimes split at x
 * = 5. Below 5 they use a rational function of x² plus a logarithm term that needs j0 or j1; above
 * 5 they combine p·sin and w·q·cos of a shifted argument, scaled by SQ2OPI/√x. polevl and p1evl
 * evaluate the polynomials by Horner's rule.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class BESSELYFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BESSELYFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        protected override void EvaluateAsMultiCellsCore(EvaluationContext context, Value operand1, Value operand2, ref CellValue result)
        {
            var val1 = operand1.GetOneCellAvailableNumberExceptLogical(context);
            var val2 = context.CastToInt(operand2.GetOneCellAvailableNumberExceptLogical(context));
            if (context.Error != CalcError.None) { return; }
            //If x <= 0, this function fails and returns #NUM.
            if (val1 <= 0d || val2 < 0)
            {
                context.Error = CalcError.Number;
            }
            else
            {
                result.SetValue(context, YN(val2, val1));
            }
        }

        /// <summary>
        /// Constants shared by y0, y1 and j1. j0 declares its own local PIO4 and SQ2OPI, which hide
        /// the static fields inside j0.
        /// </summary>
        internal static double MAXNUM = 1.7976931348623157E+308;
        internal static double TWOOPI = 0.6366197723675814;
        internal static double PIO4 = 0.7853981633974483;
        internal static double SQ2OPI = 0.7978845608028654;
        internal static double THPIO4 = 2.356194490192345;

        private static double YN(int n, double x)
        {
            double a;
            double b;
            double xi;
            double temp;
            int k;
            int sign;
            // For a negative order, the result sign is flipped when the order is odd.
            if (n < 0)
            {
                n = -n;
                if ((n & 1) == 0)
                {
                    sign = 1;
                }
                else
                {
                    sign = -1;
                }
            }
            else
            {
                sign = 1;
            }

            if (n == 0)
            {
                return sign * y0(x);
            }

            if (n == 1)
            {
                return sign * y1(x);
            }

            // A non-positive x returns -MAXNUM.
            if (x <= 0)
            {
                return -MAXNUM;
            }

            a = y0(x);
            b = y1(x);
            k = 1;
            // Applies Y(k+1) = (2k/x)·Y(k) - Y(k-1), where xi holds 2k starting at 2. For n = 3,
            // the first pass gives Y2 and the second gives Y3, and the loop stops at k = 3 with
            // temp equal to Y3.
            xi = 2 * k;
            do
            {
                temp = (xi * b) / x - a;
                a = b;
                b = temp;
                xi += 2.0;
                k++;
            } while (k < n);

            return sign * temp;
        }

        private static double y1(double x)
        {
            double z, w, p, q, xn;
            double[] RP = { 0.05108625947501766, 4.982138729512334, 75.82382841325453, 366.7796093601508, 710.8563049989261, 597.4896124006136,
                211.68875710057213, 25.207020585802372};

            double[] RQ = { 74.23732770356752, 1056.4488603826283, 4986.410583376536, 9562.318924047562, 7997.041604473507,
                2826.1927851763908, 336.0936078106983};

            double[] PP = { 0.0007621256162081731, 0.07313970569409176, 1.1271960812968493, 5.112079511468076, 8.424045901417724, 5.214515986823615, 1.0 };

            double[] PQ = { 0.0005713231280725487, 0.06884559087544954, 1.105142326340617, 5.073863861286015,
                8.399855543276042, 5.209828486823619, 1.0};

            double[] QP = { 1.2632047479017804E+09, -6.473558763791603E+11, 1.1450951154182373E+14,
               -8.127702555013251E+15, 2.024394757135949E+17, -7.788771962659501E+17};

            double[] QQ = { 594.3015923461282, 235564.09294306856, 7.348119444597217E+07,
                1.8760131610870617E+10, 3.8823127749623857E+12, 6.205577271469538E+14,
                6.871410873553005E+16, 3.9727060811656064E+18};
            if (x <= 5.0)
            {
                if (x <= 0.0)
                {
                    return -MAXNUM;
                }

                z = x * x;
                // QP has six coefficients, which is degree 5 in polevl. QQ has eight, and p1evl
                // adds the implied leading 1.
                w = x * (polevl(z, QP, 5) / p1evl(z, QQ, 8));

                w += TWOOPI * (j1(x) * Math.Log(x) - 1.0 / x);
                return w;
            }

            // For x > 5, w = 5/x and z = w² drive two rational fits, and the trigonometric phase
            // is shifted by THPIO4.
            w = 5.0 / x;
            z = w * w;
            p = polevl(z, PP, 6) / polevl(z, PQ, 6);
            q = polevl(z, RP, 7) / p1evl(z, RQ, 7);
            xn = x - THPIO4;
            p = p * Math.Sin(xn) + w * q * Math.Cos(xn);
            return (p * SQ2OPI) / Math.Sqrt(x);
        }

        private static double y0(double x)
        {
            double z, w, p, q, xn;
            double[] RP = { 0.0007969367292973471, 0.08283523921074408, 1.239533716464143, 5.447250030587687,
                8.74716500199817E+000, 5.303240382353949E+000, 1.0E+000};
            double[] RQ = { 0.0009244088105588637, 0.08562884743544745, 1.2535274390105895, 5.470977403304171,
                8.761908832370695E+000, 5.306052882353947E+000, 1.0E+000};
            double[] PP = { -0.011366383889846916, -1.2825271867050931, -19.553954425773597,
                -93.20601521237683, -177.68116798048806, -147.07750515495118,
                -51.41053267665993, -6.050143506007285 };
            double[] PQ = { 64.31782561181780, 856.4300259769806, 3.8824018360540163E+003, 7240.467741956525,
                5930.727011873169, 2062.0933166032783, 242.0057402402914 };

            double[] QP = { 15592.436785523574, -1.466392959039716E+007, 5.435264770518765E+009,
                -9.821360657179115E+011, 8.759063943953670E+013, -3.466283033847297E+015,
                4.4273326857256984E+016, -1.8495080043698668E+016 };

            double[] QQ = { 1.041283536642598400E003, 6.261073301371350E005, 2.6891963339381415E008, 8.640024871039350E010,
                2.0297961275010555E013, 3.1715775284297505E015, 2.5059625617265306E017};

            if (x <= 5.0)
            {
                if (x <= 0.0)
                {
                    return -MAXNUM;
                }
                z = x * x;
                // For x ≤ 5, the rational fit in x² is corrected by TWOOPI·ln(x)·j0(x).
                w = polevl(z, QP, 7) / p1evl(z, QQ, 7);
                w += TWOOPI * Math.Log(x) * j0(x);
                return w;
            }

            w = 5.0 / x;
            z = 25.0 / (x * x);
            p = polevl(z, RP, 6) / polevl(z, RQ, 6);
            q = polevl(z, PP, 7) / p1evl(z, PQ, 7);
            xn = x - PIO4;
            p = p * Math.Sin(xn) + w * q * Math.Cos(xn);
            return (p * SQ2OPI) / Math.Sqrt(x);
        }

        /// <summary>
        /// Horner evaluation over coef[0..N], with the highest degree first. For N = 2 and coef {a,
        /// b, c} it computes (a·x + b)·x + c. N must be at least 1, because the do-while loop
        /// always runs at least once.
        /// </summary>
        private static double polevl(double x, double[] coef, int N)
        {
            double ans;
            int i;
            int j = 0;

            ans = coef[j++];
            i = N;
            do
            {
                ans = ans * x + coef[j];
                --i;
                ++j;
            } while (i != 0);
            return ans;
        }

        /// <summary>
        /// Horner evaluation with an implied leading coefficient of 1 and N stored coefficients.
        /// For N = 2 and coef {a, b} it computes (x + a)·x + b.
        /// </summary>
        private static double p1evl(double x, double[] coef, int N)
        {
            double ans;
            int i;
            int j = 0;
            ans = x + coef[j++];
            i = N - 1;
            do
            {
                ans = ans * x + coef[j];
                --i;
                ++j;
            } while (i != 0);

            return ans;
        }

        /// <summary>
        /// Works on |x|. Below 1e-5 it uses 1 - x²/4. Up to 5 it multiplies (z - RP1)(z - RQ1) by a
        /// rational fit. Above 5 it uses the p·cos - w·q·sin form, with sin and cos swapped
        /// compared with y0.
        /// </summary>
        private static double j0(double x)
        {
            double[] pp = { 0.0007969367292973471, 0.08283523921074408, 1.239533716464143, 5.447250030587687,
                8.74716500199817E+000, 5.303240382353949E+000, 1.0E+000};
            double[] qp = { 0.0009244088105588637, 0.08562884743544745, 1.2535274390105895, 5.470977403304171,
                8.761908832370695E+000, 5.306052882353947E+000, 1.0E+000};
            double[] PP = { -0.011366383889846916, -1.2825271867050931, -19.553954425773597,
                -93.20601521237683, -177.68116798048806, -147.07750515495118,
                -51.41053267665993, -6.050143506007285 };
            double[] PQ = { 64.31782561181780, 856.4300259769806, 3.8824018360540163E+003, 7240.467741956525,
                5930.727011873169, 2062.0933166032783, 242.0057402402914};

            double RP1 = 5.78318596294678452118E0;
            double RQ1 = 30.4712623436620863991E0;
            double w, z, p;
            double[] DR1 = {-4.79443220978201773821E9,  1.95617491946556577543E12,
                -2.49248344360967716204E14,  9.70862251047306323952E15};
            double[] DS1 = { 4.99563147152651017219E2,  1.73785401676374683123E5,
                             4.84409658339962045305E7,  1.11855537045356834862E10,
                             2.11277520115489217587E12,  3.10518229857422583814E14,
                             3.18121955943204943306E16,  1.71086294081043136091E18};
            double PIO4 = 0.78539816339744830962;

            double SQ2OPI = 0.7978845608028653558;
            if (x < 0)
            {
                x = -x;
            }

            if (x <= 5.0)
            {
                z = x * x;


                if (x < 1.0e-5)
                {
                    return (1.0 - z / 4);
                }

                p = (z - RP1) * (z - RQ1);
                p = p * polevl(z, DR1, 3) / p1evl(z, DS1, 8);


                return p;
            }

            w = 5.0 / x;
            double qq = 25.0 / (x * x);
            p = polevl(qq, pp, 6) / polevl(qq, qp, 6);
            qq = polevl(qq, PP, 7) / p1evl(qq, PQ, 7);
            double xn = x - PIO4;
            p = p * Math.Cos(xn) - w * qq * Math.Sin(xn);


            return p * SQ2OPI / Math.Sqrt(x);
        }

        /// <summary>
        /// The branch is chosen by |x|, but the small-x formula multiplies by the signed x, so the
        /// result keeps the sign of x there. The factors (z - Z1)(z - Z2) are applied after the
        /// rational fit.
        /// </summary>
        private static double j1(double x)
        {
            double z, w, p, q, xn;
            double[] DR1 = { -8.99971225705559398224E8,  4.52228297998194034323E11,
						-7.27494245221818276015E13,  3.68295732863852883286E15 };

            double[] DS1 = { 6.20836478118054335476E2,  2.56987256757748830383E5,
             8.35146791431949253037E7,  2.21511595479792499675E10,
             4.74914122079991414898E12,  7.84369607876235854894E14,
             8.95222336184627338078E16,  5.32278620332680085395E18 };

            double[] pp = { 0.05108625947501766, 4.982138729512334, 75.82382841325453, 366.7796093601508, 710.8563049989261, 597.4896124006136,
                211.68875710057213, 25.207020585802372};

            double[] qp = { 74.23732770356752, 1056.4488603826283, 4986.410583376536, 9562.318924047562, 7997.041604473507,
                2826.1927851763908, 336.0936078106983};

            double[] PP = { 0.0007621256162081731, 0.07313970569409176, 1.1271960812968493, 5.112079511468076, 8.424045901417724, 5.214515986823615, 1d };

            double[] PQ = { 0.0005713231280725487, 0.06884559087544954, 1.105142326340617, 5.073863861286015, 8.399855543276042, 5.209828486823619, 1d };

            double Z1 = 14.6819706421238932;
            double Z2 = 49.2184563216946036;
            double absX = x;
            if (x < 0d)
            {
                absX = -x;
            }

            if (absX <= 5.0)
            {
                z = x * x;
                w = polevl(z, DR1, 3) / p1evl(z, DS1, 8);
                w = w * x * (z - Z1) * (z - Z2);

                return w;
            }
            else
            {

                w = 5.0 / x;
                z = w * w;


                p = polevl(z, PP, 6) / polevl(z, PQ, 6);
                q = polevl(z, pp, 7) / p1evl(z, qp, 7);
                xn = x - THPIO4;


                p = p * Math.Cos(xn) - w * q * Math.Sin(xn);
                return (p * SQ2OPI) / Math.Sqrt(x);
            }
        }
    }
}
