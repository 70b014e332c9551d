/*
 * Computes BESSELK for x > 0 and an order truncated to a non-negative int. KN uses series sums for
 * x up to 9.55 and an asymptotic expansion above that. Intermediate overflow returns MAXNUM.
 */
using System;

namespace GrapeCity.CalcEngine.BuiltInFunctions
{
    internal class BESSELKFunctionExpression : TwoArgumentsFunctionExpression
    {
        public BESSELKFunctionExpression(Function function, Expression[] args) : base(function, args)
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
                result.SetValue(context, KN(val2, val1));
            }
        }

        /// <summary>
        /// MAXNUM equals double.MaxValue and is returned by KN as its overflow result.
        /// </summary>
        internal static double MAXNUM = 1.7976931348623157E+308;
        internal static double EUL = 0.5772156649015329;
        internal static double MACHEP = 1.1102230246251565E-16;

        private static double KN(int nn, double x)
        {
            double q;
            double k;
            double kf;
            double t;
            double p;
            double z;
            double zk;
            double f;
            double pk;
            double pl;
            double pm;
            double pn;
            double fnp;
            double ans;
            double fn;
            double tlg;
            double tox;
            int nk;
            int i;
            int nb;
            int n;
            // A negative order is replaced by its absolute value, and orders above 31 return
            // MAXNUM.
            if (nn < 0)
            {
                n = -nn;
            }
            else
            {
                n = nn;
            }
            if (n > 31)
            {
                return MAXNUM;
            }
            if (x <= 0.0)
            {
                return MAXNUM;
            }
            // The negated comparison also sends NaN into this series branch.
            if (!(x > 9.55))
            {
                ans = 0.0;
                z = 0.25 * x * x;
                fn = 1.0;
                pl = 0.0;
                pn = 1.0;
                fnp = 2.0 / x;
                // For n > 0, this first builds a finite sum. The loop leaves fn equal to n! and pl
                // equal to -EUL plus the harmonic sum up to n-1, and pn becomes (2/x)^n through
                // repeated multiplication. For n = 1 the sum is simply 1/x.
                if (n != 0)
                {
                    pl = -EUL;
                    k = 1.0;
                    for (i = 1; i < n; i++)
                    {
                        pl += 1.0 / k;
                        k += 1.0;
                        fn *= k;
                    }
                    pn = fnp;
                    if (n == 1)
                    {
                        ans = 1.0 / x;
                    }
                    else
                    {
                        kf = fn / n;
                        nk = n - 1;
                        f = 1.0;
                        t = kf;
                        k = 1.0;
                        p = -z;
                        zk = 1.0;
                        q = kf;
                        for (i = 1; i <= nk; i++)
                        {
                            q /= (n - i);
                            f *= k;
                            zk *= p;
                            pm = q * zk / f;
                            t += pm;
                            // Each overflow guard tests a division bound before adding or
                            // multiplying, and returns MAXNUM instead of producing infinity.
                            if ((MAXNUM - Math.Abs(pm)) < Math.Abs(t))
                            {
                                return MAXNUM;
                            }
                            if (fnp > 1.0 && (MAXNUM / fnp) < pn)
                            {
                                return MAXNUM;
                            }
                            pn *= fnp;
                            k += 1.0;
                        }

                        t *= 0.5;
                        pm = Math.Abs(t);
                        if (pn > 1.0 && (MAXNUM / pn) < pm)
                        {
                            return MAXNUM;
                        }
                        if (pm > 1.0 && (MAXNUM / pm) < pn)
                        {
                            return MAXNUM;
                        }

                        ans = t * pn;
                    }
                }

                // Second sum: it accumulates logarithmic terms until a term is smaller than MACHEP
                // relative to the total. The total is then halved, divided by pn, and negated for
                // odd orders.
                tox = 2.0 * Math.Log(0.5 * x);
                pk = -EUL;
                if (n == 0)
                {
                    pl = pk;
                    pm = 1.0;
                }
                else
                {
                    pl += (1.0 / n);
                    pm = 1.0 / fn;
                }
                t = (pk + pl - tox) * pm;
                nb = 1;
                do
                {
                    pm *= (z / (nb * (nb + n)));
                    pk += 1.0 / nb;
                    pl += 1.0 / (nb + n);
                    t += ((pk + pl - tox) * pm);
                    nb += 1;
                } while (Math.Abs(pm / t) > MACHEP);

                t = 0.5 * t / pn;
                if ((n & 1) != 0)
                {
                    t = -t;
                }

                ans += t;
                return ans;
            }

            //asymptotic formula
            if (x > Math.Log(MAXNUM))
            {
                return 0;
            }
            k = n;
            p = 4.0 * k * k;
            z = 1.0;
            pk = 8.0 * x;
            kf = 1.0;
            nb = 0;
            pn = 1.0;
            t = pn;
            tlg = MAXNUM;
            // Asymptotic series whose term ratio is (4n² - z²)/(kf·8x), with z stepping through
            // odd numbers. It stops once terms start growing again after at least n terms, or once
            // a term is below MACHEP relative to the sum.
            do
            {
                tox = p - z * z;
                pn = pn * tox / (kf * pk);
                pm = Math.Abs(pn);
                if (nb >= n && pm > tlg)
                {
                    break;
                }
                tlg = pm;
                t += pn;
                kf += 1.0;
                z += 2.0;
                nb += 1;
            } while (Math.Abs(pn / t) > MACHEP);

            ans = Math.Exp(-x) * Math.Sqrt(Math.PI / (2.0 * x)) * t;
            return ans;
        }
    }
}
