/*
 * Computes the numeric cores of spreadsheet statistical functions: population variance and percent
 * rank over cell references; normal, Student t, chi-square, F, beta and hypergeometric
 * distributions; and the gamma, beta and combinatorial functions they rest on. Errors travel
 * through a ref CalcError that many methods set only while it is still None, returning 0.0 on
 * failure. StudentTDistribution, ChiSquareCdf and BrentRootSearch instead return a one-entry
 * Dictionary whose key is the error and whose value is the result, and InverseStudentT consumes
 * that form. Methods that read a CalcReferenceBase call Reset first and then loop on
 * IsNumericValue. The distribution functions share IncompleteBeta, IncompleteGamma, the
 * LanczosSeries-based gamma helpers and MachineConstant for precision limits.
 */
using System.Collections.Generic;
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// The class holds no fields, so each call depends only on its arguments and the ref error it
    /// is given.
    /// </summary>
    internal static class StatisticalFunctions
    {
        #region Library
        /// <summary>
        /// Returns ln Γ(a) for positive a from a six-term rational series; IncompleteBetaLentz uses
        /// it for its prefactor. LogGammaLanczos evaluates the same form with the terms written
        /// out.
        /// </summary>
        private static double LogGamma(double a)
        {
            double[] b =
            {
                76.18009172947146,
                -86.50532032941678,
                24.01409824083091,
                -1.231739572450155,
                0.001208650973866179,
                -0.000005395239384953
            };
            double c = a;
            double d = a + 5.5;
            d -= (a + 0.5) * Math.Log(d);
            double e = 1.000000000190015;
            for (int i = 0; i <= 5; i++)
            {
                // The pre-increment makes the divisors a + 1 through a + 6, one for each entry of
                // b.
                e += b[i] / ++c;
            }

            // At this point d holds (a + 5.5) − (a + 0.5)·ln(a + 5.5), so negating it adds (a +
            // 0.5)·ln(a + 5.5) − (a + 5.5); the logarithm then adds the series, scaled by the
            // constant and divided by a.
            return -d + Math.Log(2.5066282746310007 * e / a);
        }
        #endregion
        #region New Funtions
        /// <summary>
        /// Returns the variance of a population based on the entire population, ignoring other values.
        /// </summary>
        internal static double PopulationVariance(ref CalcError a, CalcReferenceBase[] v, bool countLogical, bool countString)
        {
            // Variance is taken in one pass from the count, the sum and the sum of squares,
            // combined at the end as (n·Σx² − (Σx)²)/n². For the values 2 and 4: n = 2, Σx = 6 and
            // Σx² = 20, so the result is (40 − 36)/4 = 1.
            double sum = 0.0;
            double sumSquare = 0.0;
            int count = 0;
            foreach (CalcReferenceBase c in v)
            {
                c.Reset();
                while (c.IsNumericValue())
                {
                    // A single-area reference is read cell by cell: numbers add to the totals, an
                    // error value ends the call with that error, and other kinds are passed over.
                    // Values from a reference whose RefKind is Reference are read only when
                    // countLogical is true.
                    if (c.HasSingleArea)
                    {
                        if (countLogical || c.RefKind != ReferenceKind2.Reference)
                        {
                            CalcValue d = c.GetValue();
                            if (d.RawType == ValueKind2.Number)
                            {
                                sum += d.NumberValue;
                                sumSquare += d.NumberValue * d.NumberValue;
                                count++;
                            }
                            else if (d.RawType == ValueKind2.Error)
                            {
                                // The cell's error replaces any error already in a, unlike the
                                // empty-input check below, which keeps an earlier error.
                                a = d.ErrorValue;
                                return 0.0;
                            }
                        }
                    }
                    else
                    {
                        // A multi-area reference is converted by TryGetDouble; when that fails,
                        // the call returns 0.0 with whatever error the conversion left in a.
                        if (!NumericExtensions.TryGetDouble(ref a, c, out double e))
                        {
                            return 0.0;
                        }

                        sum += e;
                        sumSquare += e * e;
                        count++;
                    }
                }
            }

            // With no numbers counted the result is #DIV/0!, unless a already carries an error,
            // which is then kept.
            if (count == 0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Div0;
                }

                return 0.0;
            }

            // Rounding in n·Σx² − (Σx)² can leave a tiny negative numerator when all values are
            // equal or nearly so; Math.Max clamps the variance to 0 in that case.
            return Math.Max(0.0, (count * sumSquare - sum * sum) / (count * count));
        }

        /// <summary>
        /// Gives the relative position of x among the numbers in array, as a fraction from 0 to 1
        /// truncated to dp digits (3 by default). The values are collected and sorted, the
        /// arguments are checked in a fixed order, and the position itself comes from QUARTILE.
        /// </summary>
        internal static double PercentRank(ref CalcError a, CalcReferenceBase array, double x, double? dp, bool inclusive)
        {
            double singleValue = double.NaN;
            // When the argument evaluates to a single numeric result, it is converted up front; a
            // failed conversion sets #VALUE!, replacing any earlier error.
            if (FunctionHelpers.IsNumericResult(array) && !NumericExtensions.TryGetDouble(ref a, array, out singleValue))
            {
                a = CalcError.Value;
                return 0.0;
            }

            List<double> sortedValues = new List<double>();
            array.Reset();
            // From a single area, numbers are collected and other kinds skipped; the first error
            // cell ends the call, setting that error if none was set yet.
            if (array.HasSingleArea)
            {
                while (array.IsNumericValue())
                {
                    CalcValue codeValue = array.GetValue();
                    if (codeValue.RawType == ValueKind2.Number)
                    {
                        sortedValues.Add(codeValue.NumberValue);
                    }
                    else if (codeValue.RawType == ValueKind2.Error)
                    {
                        if (a == CalcError.None)
                        {
                            a = codeValue.ErrorValue;
                        }

                        return 0.0;
                    }
                }
            }
            else if (FunctionHelpers.IsNumericResult(array))
            {
                // A non-area numeric argument contributes its one converted value.
                sortedValues.Add(singleValue);
            }

            // QUARTILE needs ascending order, because it finds x by scanning from the smallest
            // value and interpolates between neighbours.
            sortedValues.Sort((double v1, double v2) => v1.CompareTo(v2));

            // x is checked after the values are read, so an error cell in the array takes
            // precedence over a non-numeric x.
            if (double.IsNaN(x))
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Value;
                }

                return 0.0;
            }

            int dp2 = 3;
            double res;
            if (dp.HasValue)
            {
                // The cast truncates toward zero, so a significance of 2.9 keeps 2 digits, and 0.5
                // becomes 0, which the check below rejects with #NUM!.
                dp2 = (int)dp.Value;
                if (double.IsNaN(dp2))
                {
                    if (a == CalcError.None)
                    {
                        a = CalcError.Value;
                    }

                    return 0.0;
                }
                if (dp2 < 1)
                {
                    if (a == CalcError.None)
                    {
                        a = CalcError.Num;
                    }

                    return 0.0;
                }

            }

            int elementCount = sortedValues.Count;
            // An array with no numbers gives #N/A.
            if (elementCount == 0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.NA;
                }

                return 0.0;
            }
            // An x outside [smallest, largest] gives #N/A; for {1, 2, 3} and x = 4 no rank exists.
            if (x < sortedValues[0] || x > sortedValues[elementCount - 1])
            {
                if (a == CalcError.None)
                {
                    a = CalcError.NA;
                }

                return 0.0;
            }
            // With one value, the range check has already forced x to equal it, so the rank is 1.
            if (elementCount == 1)
            {
                return 1;
            }

            // The flag goes unchanged into QUARTILE's isExclusive parameter; see QUARTILE for how
            // each value shapes the result.
            res = QUARTILE(sortedValues, x, inclusive);

            // Rounding truncates to dp2 decimals by scaling. For example, 0.66666 with dp2 = 3
            // becomes truncate(666.66) / 1000 = 0.666. Zero is returned unrounded.
            if (res != 0.0)
            {
                res = Math.Truncate(res * Math.Pow(10.0, dp2)) / Math.Pow(10.0, dp2);
            }

            return res;
        }

        /// <summary>
        /// Maps x, which lies from the first sorted value to the last, to a fraction. With the flag
        /// true, the count k of values below x gives k/(n − 1), interpolated between neighbours.
        /// With the flag false, positions are counted from 1 and divided by n + 1. For {1, 2, 3, 4}
        /// and x = 3, true gives 2/3 and false gives 3/5; for x = 2.5, both give 0.5.
        /// </summary>
        private static double QUARTILE(List<double> sortedValues, double x, bool isExclusive)
        {
            int n = sortedValues.Count;

            double s;

            // At the smallest value, the true case gives 0 and the false case 1/(n + 1), e.g. 0.2
            // for four values.
            if (x == sortedValues[0])
            {
                if (isExclusive)
                {
                    s = 0.0;
                }
                else
                {
                    s = 1.0 / (n + 1);
                }
            }
            else
            {
                int k = 0;
                double actualValue = sortedValues[k];
                int kk;
                // The scan stops at kk, the first index whose value is not below x; such an index
                // exists because PercentRank has already rejected any x above the largest value. k
                // tracks the first index of each new distinct value passed.
                for (kk = 1; kk < n && sortedValues[kk] < x; kk++)
                {
                    if (sortedValues[kk] != actualValue)
                    {
                        k = kk;
                        actualValue = sortedValues[kk];
                    }
                }
                // sortedValues[kk] is at least x while actualValue is below x, so k moves to kk
                // and equals the number of values below x.
                if (sortedValues[kk] != actualValue)
                {
                    k = kk;
                }

                // When x is found exactly, the true case uses k/(n − 1), and the false case uses
                // kk + 1, the 1-based position of that value. With duplicates kk is the first of
                // the run: {1, 2, 2, 4} and x = 2 give k = kk = 1, so 1/3 or 2/5.
                if (x == sortedValues[kk])
                {
                    if (isExclusive)
                    {
                        s = (double)k / (n - 1);
                    }
                    else
                    {
                        s = (kk + 1.0) / (n + 1);
                    }
                }
                else
                {
                    if (k == 0)
                    {
                        s = 0;
                    }
                    else
                    {
                        // d is how far x sits between its two neighbours: for neighbours 2 and 3
                        // and x = 2.5, d = 0.5. The true case adds d to k − 1, the index of the
                        // lower neighbour; the false case adds it to k, the lower neighbour's
                        // 1-based position.
                        double d = (x - sortedValues[k - 1]) / (sortedValues[k] - sortedValues[k - 1]);
                        if (isExclusive)
                        {
                            s = ((k - 1) + d) / (n - 1);
                        }
                        else
                        {
                            s = (k + d) / (n + 1);
                        }
                    }
                }
            }

            return s;
        }

        /// <summary>
        /// Checks the scaled argument for NaN (#VALUE!), passes it through NormSDistFunction.Cdf
        /// and returns the complement of that result. Any error from Cdf ends the call with 0.0.
        /// </summary>
        internal static double StandardNormalCdf(ref CalcError a, double p)
        {
            double v = -p * 0.7071067811865475;
            double v2 = v;
            if (double.IsNaN(v2))
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Value;
                }

                return 0.0;
            }

            double u = NormSDistFunction.Cdf(ref a, v2 * Math.Sqrt(2.0));
            if (a != CalcError.None)
            {
                return 0.0;
            }

            // With ut = 2u − 1, the return value 0.5·(1 − ut) simplifies to 1 − u.
            double ut = u * 2.0 - 1.0;
            return 0.5 * (1.0 - ut);
        }

        /// <summary>
        /// Returns the probability of a trial result using a hypergeometric distribution.
        /// </summary>
        internal static double HypergeometricPmf(ref CalcError a, int x, int m, int n, int N)
        {
            // Computes C(n, x)·C(N − n, m − x)/C(N, m). For x = 1, m = 2, n = 3 and N = 5 this is
            // 3·2/10 = 0.6. An invalid pair such as x > n or m < x sets #NUM! inside Combination,
            // and the call returns 0.0 at that step.
            double combin = Combination(ref a, n, x);
            if (a != CalcError.None)
            {
                return 0.0;
            }

            double r = combin;
            combin = Combination(ref a, N - n, m - x);
            if (a != CalcError.None)
            {
                return 0.0;
            }

            double r2 = combin;
            combin = Combination(ref a, N, m);
            if (a != CalcError.None)
            {
                return 0.0;
            }

            double r3 = combin;
            return r * r2 / r3;
        }

        /// <summary>
        /// Rejects negative inputs and y &gt; x with #NUM!. Otherwise y becomes the smaller of y
        /// and x − y, and the product is built one factor at a time, dividing as it goes: for x = 5
        /// and y = 2 this gives 5/1 = 5, then 5·4/2 = 10. Dividing inside the loop keeps the
        /// running value at the size of a binomial coefficient rather than a falling factorial.
        /// </summary>
        private static double Combination(ref CalcError a, double x, double y)
        {
            if (x < 0.0 || y < 0.0 || x < y)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0.0;
            }

            double num = 1.0;
            y = Math.Min(x - y, y);
            for (double num2 = 1.0; num2 <= y; num2 += 1.0)
            {
                num *= x - num2 + 1.0;
                num /= num2;
            }

            return num;
        }

        /// <summary>
        /// Returns the value of the density function f(x) for a normal distribution with a mean of 0 and standard deviation of 1.
        /// </summary>
        internal static double StandardNormalPdf(double x)
        {
            // The density peaks at x = 0, where the result is the constant itself, and falls off
            // equally for +x and −x.
            return 0.3989422804014327 * Math.Exp((0.0 - x * x) / 2.0);
        }

        /// <summary>
        /// CDF of F-distribution.
        /// </summary>
        internal static double FDistributionCdf(ref CalcError a, double v1, double v2, double v3)
        {
            // Evaluates IncompleteBeta at d = v3/(v3 + v2·v1) with shapes v3/2 and v2/2. For v1 =
            // 0, d = 1 and the result is 1; as v1 grows with positive v2 and v3, d falls toward 0
            // and so does the result. With v1 = 1, v2 = 2 and v3 = 2, d = 0.5 and both shapes are
            // 1, giving 0.5 from the a2 = 1 shortcut.
            double d = v3 / (v3 + v2 * v1);
            double v4 = v3 / 2.0;
            double v5 = v2 / 2.0;
            return IncompleteBeta(ref a, d, v4, v5);
        }

        /// <summary>
        /// Finds the u at which StudentTDistribution(u, y, (int)w) equals x, by handing
        /// BrentRootSearch a function whose value is x minus the distribution. The search starts
        /// from the bracket [y/2, y] and widens it as needed. An error from the search is copied
        /// into a only if a is still None.
        /// </summary>
        internal static double InverseStudentT(ref CalcError a, double x, double y, double w)
        {
            Dictionary<CalcError, double> dic = BrentRootSearch((double u) =>
            {
                Dictionary<CalcError, double> values = StudentTDistribution(u, y, (int)w);
                CalcError error = values.Keys.First();
                if (error != CalcError.None)
                {
                    return values;
                }

                // The key is None here, so its entry is overwritten with the difference. The
                // dictionary object itself is returned, and BrentRootSearch compares these objects
                // by reference.
                values[error] = x - values[error];
                return values;
            }, y / 2.0, y);
            CalcError err = dic.Keys.First();
            if (err != CalcError.None)
            {
                if (a == CalcError.None)
                {
                    a = err;
                }

                return 0.0;
            }

            return dic.Values.First();
        }

        /// <summary>
        /// Returns one entry whose key is the error from the beta helpers and whose value depends
        /// on cumulative. Mode 1 gives one tail, 0.5·I(df/(df + z²); df/2, 1/2); mode 2 gives twice
        /// that; mode 3 gives the density; mode 4 gives the left cumulative. Any other mode yields
        /// #VALUE! with 0.0.
        /// </summary>
        internal static Dictionary<CalcError, double> StudentTDistribution(double z, double df, int cumulative)
        {
            Dictionary<CalcError, double> dic = new Dictionary<CalcError, double>();
            CalcError err = CalcError.None;
            switch (cumulative)
            {
                case 1:
                    // At z = 0 the argument df/(df + 0) is 1, so IncompleteBeta returns 1 and this
                    // mode gives 0.5.
                    double value = 0.5 * IncompleteBeta(ref err, df / (df + z * z), df / 2.0, 0.5);
                    dic.Add(err, value);
                    return dic;
                case 2:
                    double value2 = IncompleteBeta(ref err, df / (df + z * z), df / 2.0, 0.5);
                    dic.Add(err, value2);
                    return dic;
                case 3:
                    {
                        // At z = 0 the power term is 1, so the density is 1/(√df·B(1/2, df/2));
                        // Beta reports any error through err.
                        double value3 = Math.Pow(1.0 + z * z / df, -(df + 1.0) / 2.0) / (Math.Sqrt(df) * Beta(ref err, 0.5, df / 2.0));
                        dic.Add(err, value3);
                        return dic;
                    }
                case 4:
                    {
                        double v = df / (z * z + df);
                        double p = 0.5 * IncompleteBeta(ref err, v, 0.5 * df, 0.5);
                        // p is the tail beyond |z|. For negative z it is the left cumulative
                        // itself; for positive z the left cumulative is its complement. At z = 0,
                        // v = 1 and p = 0.5, so the result is 0.5.
                        double d = ((z < 0.0) ? p : (1.0 - p));
                        dic.Add(err, d);
                        return dic;
                    }
                default:
                    dic.Add(CalcError.Value, 0.0);
                    return dic;
            }
        }

        /// <summary>
        /// Finds a root of func in two phases. It first widens [x0, x1] until the two values differ
        /// in sign, for up to 1000 steps. It then narrows the bracket for up to 500 steps with
        /// inverse quadratic interpolation, falling back to bisection. An error from any evaluation
        /// is returned as is, and no sign change gives #N/A; otherwise the key is None and the
        /// value is the root estimate.
        /// </summary>
        internal static Dictionary<CalcError, double> BrentRootSearch(Func<double, Dictionary<CalcError, double>> func, double x0, double x1)
        {
            Dictionary<CalcError, double> res = new Dictionary<CalcError, double>();

            // rtflac is the absolute bound on the function value in the stop test; accrtf, which
            // is 2^−53 from MachineConstant(3), scales the bracket-width test.
            double rtflac = 1.0E-307;

            double accrtf = MachineConstant(3);

            Dictionary<CalcError, double> res0 = func(x0);
            if (res0.Keys.First() != CalcError.None)
            {
                // Error
                return res0;
            }

            Dictionary<CalcError, double> res1 = func(x1);
            if (res1.Keys.First() != CalcError.None)
            {
                // Error
                return res1;
            }

            int k;

            // Each widening step moves one end outward by twice the current width, and only the
            // new end is evaluated. For x0 = 1 and x1 = 2, moving left gives x0 = 1 + 2·(1 − 2) =
            // −1, clamped to 0, with x1 = 1; moving right gives x1 = 4 with x0 = 2.
            for (k = 0; k < 1000; ++k)
            {
                if (haveDifferentSigns(res0.Values.First(), res1.Values.First()))
                {
                    break;
                }

                // No sign change between x0 and x1 yet: widen the interval on the side with the smaller value.
                if (Math.Abs(res0.Values.First()) <= Math.Abs(res1.Values.First()))
                {
                    double oldp = x0;
                    x0 += 2 * (x0 - x1);
                    // The lower end is clamped at 0, so the search does not widen into negative
                    // arguments.
                    if (x0 < 0)
                    {
                        x0 = 0;
                    }
                    x1 = oldp;
                    res1 = res0;
                    res0 = func(x0);
                }
                else
                {
                    double oldp = x1;
                    x1 += 2 * (x1 - x0);
                    x0 = oldp;
                    res0 = res1;
                    res1 = func(x1);
                }
            }

            if (res0.Keys.First() != CalcError.None)
            {
                // Error
                return res0;
            }

            if (res1.Keys.First() != CalcError.None)
            {
                // Error
                return res1;
            }

            // An exact zero at either end is returned at once. haveDifferentSigns treats zero as
            // having no sign, so these cases must be caught here, before the bracket check.
            if (res0.Values.First() == 0)
            {
                res.Add(CalcError.None, x0);
                return res;
            }

            if (res1.Values.First() == 0)
            {
                res.Add(CalcError.None, x1);
                return res;
            }

            // After 1000 widenings without a sign change, the search gives up with #N/A.
            if (!haveDifferentSigns(res0.Values.First(), res1.Values.First()))
            {
                res.Add(CalcError.NA, 0);
                return res;
            }

            // xl, xr and xm hold the three most recent abscissae, from oldest to newest, and fl,
            // fr and fm hold their results. All start from the bracket ends, and x starts at the
            // midpoint.
            double xl = x0;
            Dictionary<CalcError, double> fl = res0;
            double xr = x1;
            Dictionary<CalcError, double> fr = res1;
            double xm = x0;
            Dictionary<CalcError, double> fm = res0;

            double x = 0.5 * (x0 + x1);

            // isMonotone decides whether the next step may try interpolation; it is cleared when
            // interpolation is not possible or when the interpolated point lands outside the
            // bracket.
            bool isMonotone = true;
            double fx = fm.Values.First();
            double frx = fr.Values.First();
            double flx = fl.Values.First();
            for (int cnt = 0; cnt < 500; ++cnt)
            {
                // The loop also ends when the bracket width x1 − x0 drops to accrtf times the
                // larger endpoint magnitude; for ends near 1, that is about 1.1e-16.
                if (!(Math.Abs(fx) > rtflac && x1 - x0 > Math.Max(Math.Abs(x0), Math.Abs(x1)) * accrtf))
                {
                    break;
                }

                if (isMonotone)
                {
                    // These comparisons are between dictionary references, so interpolation is
                    // skipped whenever two history slots hold the same evaluation. This happens on
                    // the first pass, where fl and fm are both res0.
                    if (fl != fr && fr != fm && fm != fl)
                    {
                        /* calculate 'next' x value using inverse quadratic interpolation */

                        x = ((xl * fx * frx) / (fx - flx) / (frx - flx)) + ((xm * frx * flx) / (frx - fx) / (flx - fx)) + ((xr * flx * fx) / (flx - frx) / (fx - frx));

                        // An interpolated point outside the open bracket (x0, x1) is discarded in
                        // favour of bisection below.
                        isMonotone = x0 < x && x < x1;
                    }
                    else
                    {
                        isMonotone = false;
                    }
                }

                // Bisection takes the midpoint and puts the upper end into xr and fr, which the
                // shift below moves into the oldest slot.
                if (!isMonotone)
                {
                    x = 0.5 * (x0 + x1);
                    xr = x1;
                    fr = res1;
                    isMonotone = true;
                }

                // The history shifts by one: the oldest point is dropped, the two others move
                // down, and the new x becomes the newest.
                xl = xr;
                xr = xm;
                xm = x;
                fl = fr;
                fr = fm;

                fm = func(x);

                if (fm.Keys.First() != CalcError.None)
                {
                    // Error
                    return fm;
                }

                // The new point replaces whichever end has the same sign, so res0 and res1 keep
                // opposite signs and the root stays bracketed.
                if (haveDifferentSigns(res0.Values.First(), fm.Values.First()))
                {
                    x1 = xm;
                    res1 = fm;
                }
                else
                {
                    x0 = xm;
                    res0 = fm;
                }

                // Interpolation is allowed next time only if the new value is at most half the
                // size of the previous one, which is now in fr; slower progress forces a bisection
                // step.
                isMonotone = isMonotone && Math.Abs(fm.Values.First()) * 2.0 <= Math.Abs(fr.Values.First());
            }

            // The last evaluated point is returned, not a bracket end.
            res.Add(CalcError.None, xm);
            return res;
        }

        /// <summary>
        /// Zero counts as neither sign, and comparisons with NaN are false, so a pair containing 0
        /// or NaN gives false.
        /// </summary>
        private static bool haveDifferentSigns(double a, double b)
        {
            return (a < 0.0 && b > 0.0) || (a > 0.0 && b < 0.0);
        }

        /// <summary>
        /// Non-positive y gives 0 with no error. Otherwise the result is the incomplete gamma ratio
        /// at shape df/2 and point y/2. For df = 2 and y = 2 that is IncompleteGamma(1, 1), about
        /// 0.632, which equals 1 − e^−1.
        /// </summary>
        internal static Dictionary<CalcError, double> ChiSquareCdf(double y, double df)
        {
            CalcError err = CalcError.None;
            Dictionary<CalcError, double> res = new Dictionary<CalcError, double>();
            if (y <= 0.0)
            {
                res.Add(err, 0.0);
                return res;
            }

            double z = IncompleteGamma(ref err, df / 2.0, y / 2.0);
            res.Add(err, z);
            return res;
        }

        private static double IncompleteGamma(ref CalcError a, double a2, double b)
        {
            // num is b^a2·e^−b/Γ(a2), built in logarithms so that large powers and Γ are not
            // formed on their own; for a2 = 1 and b = 1 it is e^−1.
            double num = Math.Exp(a2 * Math.Log(b) - b - LogGammaApprox(a2));
            // Above a2 + 1 the complement of the continued fraction is used, otherwise the series.
            // For a2 = 1 and b = 1 the series runs, summing 1 + 1/2 + 1/6 + … ≈ 1.718, and
            // e^−1·1.718 ≈ 0.632.
            if (b > a2 + 1.0)
            {
                return 1.0 - num * GammaContinuedFraction(ref a, a2, b);
            }

            return num * GammaSeries(ref a, a2, b);
        }

        /// <summary>
        /// Evaluates the chi-square density with df as the point and z as the degrees of freedom;
        /// the log branch computes df^(z/2 − 1)·e^(−df/2)/(2^(z/2)·Γ(z/2)). Non-positive df gives
        /// 0. Otherwise the value is built either in logarithms or as a product that grows by df/k,
        /// for k = 2, 4, … when z is even or k = 1, 3, … when z is odd.
        /// </summary>
        internal static double ChiSquarePdf(double df, double z)
        {
            if (df <= 0.0)
            {
                return 0.0;
            }

            double num;
            // For large z·df, the closed form in logarithms replaces the stepwise product, whose
            // loop would take about z/2 steps.
            if (z * df > 1391000.0)
            {
                num = Math.Exp((0.5 * z - 1.0) * Math.Log(df * 0.5) - 0.5 * df - Math.Log(2.0) - LogGammaApprox(0.5 * z));
            }
            else
            {
                double num2;
                // z % 2 below 0.5 selects the even-order start. For z = 4 and df = 2: 0.5 times
                // 2/2 times e^−1 gives about 0.184. For z = 1 and df = 1, the odd start 1/√(2π)
                // times e^−0.5 gives about 0.242.
                if (z % 2.0 < 0.5)
                {
                    num = 0.5;
                    num2 = 2.0;
                }
                else
                {
                    num = 1.0 / Math.Sqrt(df * 2.0 * Math.PI);
                    num2 = 1.0;
                }

                while (num2 < z)
                {
                    num *= df / num2;
                    num2 += 2.0;
                }

                // From df = 1425, the factor e^(−df/2) on its own nears the bottom of the double
                // range, so it is combined with num in logarithms instead of being multiplied in.
                if (df >= 1425.0)
                {
                    num = Math.Exp(Math.Log(num) - df / 2.0);
                }
                else
                {
                    num *= Math.Exp((0.0 - df) / 2.0);
                }
            }

            return num;
        }

        /// <summary>
        /// 171.62 is about the point where Γ overflows a double. At or above it, the logarithm
        /// is computed directly, without forming Γ.
        /// </summary>
        private static double LogGammaApprox(double x)
        {
            double num = 171.624376956302;
            if (x >= num)
            {
                return LogGammaStirling(x);
            }

            // From 1 up to the overflow limit, Γ is formed directly and its logarithm taken.
            if (x >= 1.0)
            {
                return Math.Log(GammaOf(x));
            }

            // Between 0.5 and 1, the shift Γ(x) = Γ(x + 1)/x is used; x = 0.5 uses Γ(1.5)/0.5.
            if (x >= 0.5)
            {
                return Math.Log(GammaOf(x + 1.0) / x);
            }

            // For x < 0.5 this uses Γ(x) = Γ(x + 2) / (x(x + 1)), taken in logarithms term by
            // term.
            return Math.Log(GammaOf(x + 2.0)) - Math.Log(x + 1.0) - Math.Log(x);
        }

        /// <summary>
        /// Evaluates the continued fraction that IncompleteGamma subtracts from 1, using a
        /// three-term recurrence on numerators (num8, num9, num10) and denominators (num11, num12,
        /// num13). It stops once the relative change of the ratio is at most 2^−54. After 10000
        /// terms without convergence it sets #VALUE!.
        /// </summary>
        private static double GammaContinuedFraction(ref CalcError a, double a2, double b)
        {
            // num is 2^−53. Half of it, num2, is the convergence tolerance, and num3 = 2^53 is the
            // size at which the stored terms are rescaled.
            double num = MachineConstant(3);
            double num2 = 0.5 * num;
            double num3 = 1.0 / num;
            double num4 = 0.0;
            double num5 = 0.0;
            double num6 = 1.0 - a2;
            double num7 = b + 2.0 - a2;
            double num8 = 0.0;
            double num9 = b + 1.0;
            double num10 = 1.0;
            double num11 = 1.0;
            double num12 = num7 * b;
            double num13 = b;
            double num14 = num9 / num12;
            bool flag = false;
            do
            {
                num5 += 1.0;
                num6 += 1.0;
                num4 = num6 * num5;
                num7 += 2.0;
                // Both sequences follow the same recurrence, new = previous·num7 − older·num4, so
                // only their ratio num14 matters.
                num8 = num9 * num7 - num10 * num4;
                num11 = num12 * num7 - num13 * num4;
                // A zero denominator skips the convergence test and keeps the old ratio for this
                // step.
                if (num11 != 0.0)
                {
                    double num15 = num8 / num11;
                    flag = Math.Abs((num14 - num15) / num15) <= num2;
                    num14 = num15;
                }

                num10 = num9;
                num9 = num8;
                num13 = num12;
                num12 = num11;
                // Multiplying all four stored terms by 2^−53 leaves the ratio unchanged while
                // keeping the numbers from overflowing.
                if (Math.Abs(num8) > num3)
                {
                    num10 *= num;
                    num9 *= num;
                    num13 *= num;
                    num12 *= num;
                }
            }
            while (!flag && num5 < 10000.0);

            if (!flag)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Value;
                }

                return 0.0;
            }

            return num14;
        }

        /// <summary>
        /// Sums the series 1/b + r/(b(b + 1)) + r²/(b(b + 1)(b + 2)) + …, making each term from the
        /// last by multiplying by r/(b + k). It stops when a term falls to 2^−54 of the running
        /// sum; past 10000 terms it sets #VALUE!. For b = 1 and r = 1 the terms are 1, 1/2, 1/6, …
        /// and the sum tends to about 1.718.
        /// </summary>
        private static double GammaSeries(ref CalcError a, double b, double r)
        {
            double eps = 0.5 * MachineConstant(3);
            double num2 = b;
            double num3 = 1.0 / b;
            double num4 = num3;
            int num5 = 1;
            do
            {
                num2 += 1.0;
                num3 = num3 * r / num2;
                num4 += num3;
                num5++;
            }
            while (num3 / num4 > eps && num5 <= 10000);

            if (num5 > 10000)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Value;
                }

                return 0.0;
            }

            return num4;
        }

        /// <summary>
        /// Returns the regularized incomplete beta ratio I_x(a1, a2), clamped to [0, 1]. An x at or
        /// beyond 0 or 1 returns 0 or 1. A shape of 1 on either side has a closed form; x = 0.25,
        /// a1 = 2 and a2 = 1 give 0.0625. Otherwise the result combines BetaContinuedFraction with
        /// the prefactor x^a·(1 − x)^b/(a·B(a, b)).
        /// </summary>
        internal static double IncompleteBeta(ref CalcError a, double x, double a1, double a2)
        {
            if (x <= 0.0)
            {
                return 0.0;
            }

            if (x >= 1.0)
            {
                return 1.0;
            }

            if (a2 == 1.0)
            {
                return Math.Pow(x, a1);
            }

            if (a1 == 1.0)
            {
                return 1.0 - Math.Exp(a2 * Math.Log(1.0 - x));
            }

            // z = 1 − x, and the logarithms of both x and 1 − x are prepared, so the swap below
            // can exchange them without recomputing.
            double z = 0.5 - x + 0.5;
            double a7 = Math.Log(1.0 - x);
            double c = x;
            double a8 = Math.Log(x);
            double at2 = a1;
            double f = a2;
            bool flag = false;
            // Beyond the mean a1/(a1 + a2), the shapes are swapped and 1 − x is used. The result
            // is turned back with 1 − ib at the end, following I_x(a, b) = 1 − I_(1−x)(b, a).
            if (x > a1 / (a1 + a2))
            {
                flag = true;
                at2 = a2;
                f = a1;
                c = z;
                z = x;
                a8 = a7;
                a7 = Math.Log(x);
            }

            double ib = BetaContinuedFraction(c, at2, f);
            ib /= at2;
            double p1 = at2 / (at2 + f);
            double p2 = f / (at2 + f);
            double num7;
            // When both shapes exceed 1 and neither share of their sum reaches 0.97,
            // BetaDensity·c·z is used: x^(a−1)(1 − x)^(b−1)/B(a, b) times x(1 − x) equals the
            // needed prefactor. Otherwise the prefactor comes from the exponential of logarithms
            // with LogBeta.
            if (at2 > 1.0 && f > 1.0 && p1 < 0.97 && p2 < 0.97)
            {
                num7 = BetaDensity(ref a, c, at2, f) * c * z;
            }
            else
            {
                num7 = Math.Exp(at2 * a8 + f * a7 - LogBeta(at2, f));
            }

            ib *= num7;
            if (flag)
            {
                ib = 0.5 - ib + 0.5;
            }

            // Clamping keeps rounding in the fraction or the complement from leaving [0, 1].
            if (ib > 1.0)
            {
                ib = 1.0;
            }

            if (ib < 0.0)
            {
                ib = 0.0;
            }

            return ib;
        }

        /// <summary>
        /// Evaluates the continued fraction used by IncompleteBeta with alternating even (d2) and
        /// odd (d3) coefficients, keeping numerator and denominator scaled by num6, the reciprocal
        /// of the latest denominator. It stops when the relative change falls below about 2.22e-16
        /// or after 50000 terms, and returns the last value either way.
        /// </summary>
        private static double BetaContinuedFraction(double x, double a, double b)
        {
            double eps = 2.22045E-16;
            double num2 = 1.0;
            double num3 = 1.0;
            double num4 = 1.0 - (b + a) / (a + 1.0) * x;
            double num5;
            double num6;
            double num11;
            // A zero first denominator starts the recurrence from 0/1, so no division by zero
            // occurs.
            if (num4 == 0.0)
            {
                num5 = 0.0;
                num6 = 1.0;
                num11 = 1.0;
            }
            else
            {
                num5 = 1.0;
                num6 = 1.0 / num4;
                num11 = num5 * num6;
            }

            double num12 = 1.0;
            double n = 1.0;
            double nmax = 50000.0;
            bool flag = false;
            do
            {
                double d = a + 2.0 * n;
                double d2 = n * (b - n) * x / ((d - 1.0) * d);
                double d3 = (0.0 - (a + n)) * (a + b + n) * x / (d * (d + 1.0));
                num2 = (num5 + d2 * num2) * num6;
                num3 = (num4 + d2 * num3) * num6;
                num5 = num2 + d3 * num5 * num6;
                num4 = num3 + d3 * num4 * num6;
                // A zero denominator leaves the previous estimate in place for this term.
                if (num4 != 0.0)
                {
                    num6 = 1.0 / num4;
                    num12 = num5 * num6;
                    flag = Math.Abs(num11 - num12) < Math.Abs(num11) * eps;
                }

                num11 = num12;
                n += 1.0;
            }
            while (n < nmax && !flag);

            return num11;
        }

        /// <summary>
        /// Returns the beta density x^(p−1)(1 − x)^(q−1)/B(p, q). A shape of 1 uses a closed form;
        /// p = 1, q = 2 and x = 0.25 give 1.5. For other shapes, an x outside [0, 1] gives 0.
        /// </summary>
        internal static double BetaDensity(ref CalcError a, double x, double p, double q)
        {
            if (p == 1.0)
            {
                if (q == 1.0)
                {
                    return 1.0;
                }

                if (q == 2.0)
                {
                    return -2.0 * x + 2.0;
                }

                if (x <= 0.01)
                {
                    return q * Math.Exp((q - 1.0) * Math.Log(1.0 - x));
                }

                return q * Math.Pow(0.5 - x + 0.5, q - 1.0);
            }

            if (q == 1.0)
            {
                if (p == 2.0)
                {
                    return p * x;
                }

                return p * Math.Pow(x, p - 1.0);
            }

            // An x of exactly 0 with p below 1, or exactly 1 with q below 1, is not returned here.
            // It goes on to the logarithm path, where Math.Log(0) is negative infinity and the
            // density comes out infinite.
            if (x <= 0.0)
            {
                if (p >= 1.0)
                {
                    return 0.0;
                }

                if (x != 0.0)
                {
                    return 0.0;
                }
            }

            if (x >= 1.0)
            {
                if (q >= 1.0)
                {
                    return 0.0;
                }

                if (x != 1.0)
                {
                    return 0.0;
                }
            }

            // num and val are the logarithms of the largest double and of the smallest positive
            // normal double.
            double num = Math.Log(MachineConstant(2));
            double val = Math.Log(MachineConstant(1));
            double num2 = Math.Log(1.0 - x);
            double num3 = Math.Log(x);
            double num4 = (p - 1.0) * num3;
            double num5 = (q - 1.0) * num2;
            double num6 = LogBeta(p, q);
            // When each logarithmic piece and their sum stay strictly between those bounds, the
            // powers and Beta can be formed directly without overflow or underflow. Otherwise the
            // density is the exponential of the summed logarithms.
            if (num4 < num && num4 > val && num5 < num && num5 > val && num6 < num && num6 > val && num4 + num5 < num && num4 + num5 > val)
            {
                return Math.Pow(x, p - 1.0) * Math.Pow(0.5 - x + 0.5, q - 1.0) / Beta(ref a, p, q);
            }

            return Math.Exp(num4 + num5 - num6);
        }

        /// <summary>
        /// Returns ln B(a, b) from LanczosSeries ratios and correction terms without forming Γ, so
        /// large shapes do not overflow. num holds the larger shape and val the smaller.
        /// </summary>
        private static double LogBeta(double a, double b)
        {
            double num;
            double val;
            if (a > b)
            {
                num = a;
                val = b;
            }
            else
            {
                num = b;
                val = a;
            }

            // The constant shared with Beta and GammaLanczos, less 0.5, is the shift applied to
            // both shapes and to their sum in the terms below.
            double num2 = 6.02468004077673 - 0.5;
            double a2 = Math.Log(LanczosSeries(num) / LanczosSeries(num + val) * LanczosSeries(val));
            double num3 = num + val + num2;
            a2 += 0.5 * (Math.Log(num3) - Math.Log(num + num2) - Math.Log(val + num2));
            double d = val / (num + num2);
            double d2 = num / (val + num2);
            return (0.0 - num) * Math.Log(1.0 + d) - val * Math.Log(1.0 + d2) - num2 + a2;
        }

        /// <summary>
        /// Returns Beta function.
        /// </summary>
        internal static double Beta(ref CalcError a, double a1, double a2)
        {
            // num takes the larger shape and num2 the smaller.
            double num;
            double num2;
            if (a1 > a2)
            {
                num = a1;
                num2 = a2;
            }
            else
            {
                num = a2;
                num2 = a1;
            }

            double num3 = 171.624376956302;
            // Below the Γ overflow limit, the result is Γ(larger)/Γ(sum)·Γ(smaller), dividing
            // before multiplying; Beta(2, 3) gives 2/24·1 = 1/12.
            if (num + num2 < num3)
            {
                return Gamma(ref a, num) / Gamma(ref a, num + num2) * Gamma(ref a, num2);
            }

            // Above the limit, the LogBeta expression is evaluated with a square root and an
            // exponential instead of logarithms.
            double num4 = 6.02468004077673 - 0.5;
            double num5 = LanczosSeries(num);
            num5 /= LanczosSeries(num + num2);
            num5 *= LanczosSeries(num2);
            double num6 = num + num2 + num4;
            num5 *= Math.Sqrt(num6 / (num + num4) / (num2 + num4));
            double num7 = num2 / (num + num4);
            double num8 = num / (num2 + num4);
            return Math.Exp((0.0 - num) * Math.Log(1.0 + num7) - num2 * Math.Log(1.0 + num8) - num4) * num5;
        }

        private static double Gamma(ref CalcError a, double a2)
        {
            double num = Math.Log(Math.PI);
            double num2 = Math.Log(MachineConstant(2));
            double num3 = 171.624376956302;
            // Returns Γ(a2) by range. Above the overflow limit it sets #NUM!. From 1 up it uses
            // GammaLanczos; from 0.5 up, Γ(a2 + 1)/a2. From −0.5 up it uses Γ(a2 + 2)/((a2 +
            // 1)·a2) after a guard that can set #NUM!, so a2 = 0.25 uses Γ(2.25)/(1.25·0.25).
            // Below −0.5 a branch takes its sign from sin(π·a2).
            if (a2 > num3)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0.0;
            }

            if (a2 >= 1.0)
            {
                return GammaLanczos(a2);
            }

            if (a2 >= 0.5)
            {
                return GammaLanczos(a2 + 1.0) / a2;
            }

            if (a2 >= -0.5)
            {
                if (GammaOf(a2 + 2.0) - Math.Log(a2 + 1.0) - Math.Log(Math.Abs(a2)) >= num2)
                {
                    if (a == CalcError.None)
                    {
                        a = CalcError.Num;
                    }

                    return 0.0;
                }

                return GammaLanczos(a2 + 2.0) / (a2 + 1.0) / a2;
            }

            double num4 = GammaOf(1.0 - a2) + Math.Log(Math.Abs(Math.Sin(Math.PI * a2)));
            if (num4 - num >= num2)
            {
                return 0.0;
            }

            if (num4 < 0.0 && num - num4 > num2)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }

                return 0.0;
            }

            return Math.Exp(num - num4) * ((Math.Sin(Math.PI * a2) < 0.0) ? (-1.0) : 1.0);
        }

        /// <summary>
        /// Evaluates Γ(a) as LanczosSeries(a)·t^(a − 0.5)·e^(−t), with t being a − 0.5 plus the
        /// constant in num2.
        /// </summary>
        private static double GammaLanczos(double a)
        {
            double num = LanczosSeries(a);
            double num2 = 6.02468004077673;
            double num3 = a + num2 - 0.5;
            // The power t^(a − 0.5) is split into two halves with the division by e^t between
            // them, so near a = 171 no intermediate overflows before the result is reached.
            double num4 = Math.Pow(num3, a / 2.0 - 0.25);
            num *= num4;
            num /= Math.Exp(num3);
            num *= num4;
            // Whole numbers up to 20 are rounded to the nearest integer, so Γ(5) returns exactly
            // 24.
            if (a <= 20.0 && a == NumericExtensions.FloorWithTolerance(a))
            {
                num = Math.Round(num);
            }

            return num;
        }

        /// <summary>
        /// Returns Γ(a) itself, not its logarithm.
        /// </summary>
        private static double GammaOf(double a)
        {
            return GammaLanczos(a);
        }

        /// <summary>
        /// Evaluates the rational function P(a)/Q(a); array holds the coefficients of P and array2
        /// those of Q, from the constant term up.
        /// </summary>
        private static double LanczosSeries(double a)
        {
            double[] array =
            {
                23531376880.41076,
                42919803642.6491,
                35711959237.35567,
                17921034426.03721,
                6039542586.352028,
                1439720407.3117216,
                248874557.86205417,
                31426415.585400194,
                2876370.6289353725,
                186056.26539522348,
                8071.672002365816,
                210.82427775157936,
                2.5066282746310002
            };

            double[] array2 =
            {
                0.0,
                39916800.0,
                120543840.0,
                150917976.0,
                105258076.0,
                45995730.0,
                13339535.0,
                2637558.0,
                357423.0,
                32670.0,
                1925.0,
                66.0,
                1.0
            };

            double num;
            double num2;
            // For a up to 1, Horner's rule runs in powers of a from the highest coefficient down.
            if (a <= 1.0)
            {
                num = array[12];
                num2 = array2[12];
                int num3 = 11;
                while (num3 >= 0)
                {
                    num *= a;
                    num += array[num3];
                    num2 *= a;
                    num2 += array2[num3];
                    num3--;
                }
            }
            else
            {
                // For larger a, both polynomials are run in powers of 1/a from the constant term
                // up. This divides P and Q by the same a^12, so the ratio is unchanged while the
                // sums stay bounded.
                double num4 = 1.0 / a;
                num = array[0];
                num2 = array2[0];
                for (int i = 1; i <= 12; i++)
                {
                    num *= num4;
                    num += array[i];
                    num2 *= num4;
                    num2 += array2[i];
                }
            }

            return num / num2;
        }

        /// <summary>
        /// Returns the elementwise differences inputRange − compareRange in an array sized to the
        /// cell count. The two counts must agree, or the call gives #N/A and null. Values are
        /// consumed in step from both ranges.
        /// </summary>
        internal static double[] SubtractArrays(ref CalcError a, CalcReferenceBase inputRange, CalcReferenceBase compareRange)
        {
            int rows = inputRange.CountCells(CriteriaTypeFlags.All);
            if (rows != compareRange.CountCells(CriteriaTypeFlags.All))
            {
                if (a == CalcError.None)
                {
                    a = CalcError.NA;
                }

                return null;
            }

            double[] array = new double[rows];
            inputRange.Reset();
            compareRange.Reset();
            int i = 0;
            // If either range stops yielding values first, the remaining entries stay 0.
            while (inputRange.IsNumericValue() && compareRange.IsNumericValue())
            {
                // On a failed conversion, the partly filled array is returned with the error
                // TryGetDouble left in a, so callers must check a rather than the array.
                if (!NumericExtensions.TryGetDouble(ref a, inputRange, out double num) || !NumericExtensions.TryGetDouble(ref a, compareRange, out double num2))
                {
                    return array;
                }

                array[i++] = num - num2;
            }

            return array;
        }

        /// <summary>
        /// Computes the regularized incomplete beta ratio I_x(alpha, beta) with the modified Lentz
        /// continued fraction, taking two fraction steps per pass. The prefactor x^α(1 − x)^β/B(α,
        /// β) comes from LogGamma and is 0 at x = 0 or 1. After 10000 passes without convergence it
        /// sets #NUM!.
        /// </summary>
        internal static double IncompleteBetaLentz(ref CalcError a, double alpha, double beta, double x)
        {
            double num = ((x != 0.0 && x != 1.0) ? Math.Exp(StatisticalFunctions.LogGamma(alpha + beta) - StatisticalFunctions.LogGamma(alpha) - StatisticalFunctions.LogGamma(beta) + alpha * Math.Log(x) + beta * Math.Log(1.0 - x)) : 0.0);
            // The shapes are swapped and x is reflected when x is above (α + 1)/(α + β + 2). The
            // complement is taken at the end. The prefactor is symmetric under this swap, so it
            // stays valid.
            bool flag = x > (alpha + 1.0) / (alpha + beta + 2.0);
            if (flag)
            {
                double num2 = alpha;
                alpha = beta;
                beta = num2;
                x = 1.0 - x;
            }

            double num3 = alpha + beta;
            double num4 = alpha + 1.0;
            double num5 = alpha - 1.0;
            double num6 = 1.0;
            double num7 = 1.0 - num3 * x / num4;
            // Values near zero are replaced by a tiny floor so that the reciprocal taken next
            // stays finite; the same guard follows each update of num7 and num6.
            if (Math.Abs(num7) < 4.450147717014403E-308)
            {
                num7 = 4.450147717014403E-308;
            }

            num7 = 1.0 / num7;
            double num9 = num7;
            int num11 = 1;
            int num13 = 2;
            while (num11 <= 10000)
            {
                // This is the even step of the fraction, with coefficient m(β − m)x/((α + 2m −
                // 1)(α + 2m)), where m is num11 and num13 = 2m.
                double num8 = (double)num11 * (beta - num11) * x / ((num5 + num13) * (alpha + num13));
                num7 = 1.0 + num8 * num7;
                if (Math.Abs(num7) < 4.450147717014403E-308)
                {
                    num7 = 4.450147717014403E-308;
                }

                num6 = 1.0 + num8 / num6;
                if (Math.Abs(num6) < 4.450147717014403E-308)
                {
                    num6 = 4.450147717014403E-308;
                }

                num7 = 1.0 / num7;
                num9 *= num7 * num6;
                // This is the odd step, with coefficient −(α + m)(α + β + m)x/((α + 2m)(α + 1 +
                // 2m)).
                num8 = 0.0 - (alpha + num11) * (num3 + num11) * x / ((alpha + num13) * (num4 + num13));
                num7 = 1.0 + num8 * num7;
                if (Math.Abs(num7) < 4.450147717014403E-308)
                {
                    num7 = 4.450147717014403E-308;
                }

                num6 = 1.0 + num8 / num6;
                if (Math.Abs(num6) < 4.450147717014403E-308)
                {
                    num6 = 4.450147717014403E-308;
                }

                num7 = 1.0 / num7;
                double num10 = num7 * num6;
                num9 *= num10;
                // double.Epsilon is the smallest positive double, so this test is met only when
                // the pass factor rounds to exactly 1.
                if (Math.Abs(num10 - 1.0) < double.Epsilon)
                {
                    // The converged fraction is multiplied by the prefactor and divided by the
                    // working first shape.
                    double num15 = num * num9 / alpha;
                    if (!flag)
                    {
                        return num15;
                    }

                    return 1.0 - num15;
                }

                num11++;
                num13 += 2;
            }

            if (a == CalcError.None)
            {
                a = CalcError.Num;
            }

            return 0.0;
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Copies values from iR into arr row by row: the i-th value goes to row i / columns and
        /// column i % columns, so with 2 columns the fourth value (i = 3) lands at [1, 1]. arr must
        /// have room for every value walked. An error value stops the copy, setting that error if
        /// none was set.
        /// </summary>
        internal static void FillMatrix(ref CalcError a, CalcReferenceBase iR, ref double[,] arr, bool countLogical = false)
        {
            iR.Reset();
            int i = 0;
            int num = arr.GetLength(1);
            while (iR.IsNumericValue())
            {
                CalcValue jU = iR.GetValue();
                if (jU.RawType == ValueKind2.Error)
                {
                    if (a == CalcError.None)
                    {
                        a = jU.ErrorValue;
                    }

                    return;
                }

                // With countLogical true, anything but a plain number stops the copy with #VALUE!.
                // With false, values go through TryGetDouble, and a failed conversion stops the
                // copy.
                if (countLogical)
                {
                    if (jU.RawType != ValueKind2.Number)
                    {
                        if (a == CalcError.None)
                        {
                            a = CalcError.Value;
                        }

                        return;
                    }

                    arr[i / num, i % num] = jU.NumberValue;
                }
                else if (!NumericExtensions.TryGetDouble(ref a, iR, out double res))
                {
                    return;
                }
                else
                {
                    arr[i / num, i % num] = res;
                }

                i++;
            }
        }

        /// <summary>
        /// Adds 1/x for the current value of iR to p and counts it in p2; for the values 2 and 4 in
        /// turn, p becomes 0.75 and p2 becomes 2. A failed conversion leaves p and p2 unchanged.
        /// </summary>
        internal static void AccumulateReciprocals(ref CalcError a, CalcReferenceBase iR, ref double p, ref int p2)
        {
            double res = 0.0;
            if (NumericExtensions.TryGetDouble(ref a, iR, out res))
            {
                // A value of 0 or less with no earlier error sets #NUM! and returns without
                // touching p or p2, so no division by zero occurs.
                if (res <= 0.0 && a == CalcError.None)
                {
                    a = CalcError.Num;
                    return;
                }

                p = p + 1.0 / res;
                p2 = p2 + 1;
            }
        }

        /// <summary>
        /// Accumulates running statistics over the numeric values of iR in the fields of p. Periods
        /// is the count, Payment the running mean, PresentValue the sum of squared deviations from
        /// the mean, and FutureValue the plain sum. Starting from zero, the values 2 and 4 give
        /// count 2, mean 3, squared deviations 2 and sum 6.
        /// </summary>
        internal static void AccumulateMoments(ref CashFlowArgs p, CalcReferenceBase iR)
        {
            iR.CountCells(CriteriaTypeFlags.All);
            iR.Reset();
            while (iR.IsNumericValue())
            {
                if (iR.ValueCategory == ValueKind2.Number)
                {
                    double i2 = iR.NumberValue;
                    // The mean moves by the deviation divided by the new count, and PresentValue
                    // grows by oldCount·deviation·meanShift. This avoids subtracting two large
                    // sums; for the second value 4, that is 1·2·1 = 2.
                    double d3 = i2 - p.Payment;
                    double d4 = d3 / (p.Periods + 1.0);
                    p.Payment += d4;
                    p.PresentValue += p.Periods * d3 * d4;
                    p.Periods += 1;
                    p.FutureValue += i2;
                }
            }
        }

        #endregion
        #region SciCore

        /// <summary>
        /// Return the inverse of cumulative incomplete Beta function.
        /// </summary>
        /// <param name="alpha">The first parameter of Beta, it must > 0.</param>
        /// <param name="beta"> The second parameter of Beta , it must > 0.</param>
        /// <param name="aOffset">Lower bound of range, default is 0.0</param>
        /// <param name="bOffset">Higher bound of range, default is 1.0</param>
        /// <param name="p">The probability. 0 less or equal than x less or equal than 1.</param>
        /// <returns>The value of the inverse cumulative incomplete Beta function.</returns>
        internal static double InverseBetaCdf(ref CalcError a, double p, double alpha, double beta, double aOffset = 0.0, double bOffset = 1.0)
        {

            // The probability must lie strictly between 0 and 1 and both shapes must be above 0;
            // otherwise the call sets #NUM! and returns 0.0.
            if ((p <= 0.0 || 1.0 <= p) || alpha <= 0.0 || beta <= 0.0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }
                return 0.0;
            }

            // These constants feed the rational expression that turns the tail probability into
            // the starting value num18.
            const double ceb = 2.30753;
            const double ced = 0.27061;
            const double cfb = 0.99229;
            const double cfd = 0.04481;
            double lower = 0.0;
            double minNormal1 = 3E-308;
            double minNormal2 = 1E-300;
            double minNormal3 = minNormal1;
            double squareOfMinNormal = 1.0 - 2.2204460492503131E-16;
            double num17 = 5.0;
            const double c = 6.0;
            const double d = 2.0;

            if (alpha < lower || beta < lower || p < lower || p > 1.0)
            {
                return double.NaN;
            }

            if (p == lower || p == 1.0)
            {
                return p;
            }

            // y holds ln B(alpha, beta) for the Newton steps below.
            double y = LogBetaStable(alpha, beta);
            int num25;
            double num20;
            double p2;
            double num22;
            double num23;
            // The work uses the smaller tail. Above 0.5, the complement 1 − p is used with the
            // shapes swapped, and num25 records this so that the answer is reflected at the end.
            // For p = 0.9, num20 = 0.1.
            if (p <= 0.5)
            {
                num20 = p;
                p2 = alpha;
                num22 = beta;
                num25 = 0;
            }
            else
            {
                num20 = 1.0 - p;
                p2 = beta;
                num22 = alpha;
                num25 = 1;
            }

            // num16 = √(−ln(num20²)); for num20 = 0.1 that is √4.605 ≈ 2.146.
            double num16 = Math.Sqrt(0.0 - Math.Log(num20 * num20));
            double num18 = num16 - (ceb + ced * num16) / (1.0 + (cfb + cfd * num16) * num16);
            double num19;
            double num29;
            double num30;
            double num31;
            // There are two starting formulas: one for when both working shapes exceed 1, the
            // other, with its own sub-cases on num29, otherwise. Either yields the first guess
            // num19, which is clamped next.
            if (p2 > 1.0 && num22 > 1.0)
            {
                num16 = (num18 * num18 - 3.0) / 6.0;
                double num26 = 1.0 / (p2 + p2 - 1.0);
                double num27 = 1.0 / (num22 + num22 - 1.0);
                num23 = 2.0 / (num26 + num27);
                double num28 = num18 * Math.Sqrt(num23 + num16) / num23 - (num27 - num26) * (num16 + num17 / c - d / (3.0 * num23));
                double num13 = p2 / (p2 + num22 * Math.Exp(num28 + num28));
                num19 = num13;
            }
            else
            {
                num16 = num22 + num22;
                num30 = 1.0 / (9.0 * num22);
                num29 = num16 * Math.Pow(1.0 - num30 + num18 * Math.Sqrt(num30), 3.0);
                double num13;
                if (num29 <= lower)
                {
                    num13 = 1.0 - Math.Exp((Math.Log((1.0 - num20) * num22) + y) / num22);
                }
                else
                {
                    num29 = (4.0 * p2 + num16 - d) / num29;
                    if (num29 <= 1.0)
                    {
                        num13 = Math.Exp((Math.Log(num20 * p2) + y) / p2);
                    }
                    else
                    {
                        num13 = 1.0 - d / (num29 + 1.0);
                    }
                }

                num19 = num13;
            }

            num16 = 1.0 - p2;
            num29 = 1.0 - num22;
            double num10 = lower;
            double num14 = 1.0;
            double num12;
            // The guess is kept inside [3e-308, 1 − 2.22e-16] so that the logarithms of x and 1 −
            // x in the Newton step stay finite.
            if (num19 < minNormal3)
            {
                num19 = minNormal3;
            }
            else if (num19 > squareOfMinNormal)
            {
                num19 = squareOfMinNormal;
            }

            // The convergence tolerance is at least 1e-300. For p2 = 1 and num20 = 0.5 the
            // exponent is −13 − 2.5 − 2 = −17.5, giving about 3.2e-18.
            double num32 = Math.Max(minNormal2, Math.Pow(10.0, -13.0 - 2.5 / (p2 * p2) - 0.5 / (num20 * num20)));
            num12 = (num31 = lower);
            bool converged = false;
            int num33;
            for (num33 = 0; num33 < 1000; num33++)
            {
                // num18 becomes the Newton step (F(x) − target)/f(x): the exponential equals
                // B·x^(1−p2)·(1 − x)^(1−num22), the reciprocal of the beta density.
                num18 = BetaCdfSeries(num19, p2, num22);
                num18 = (num18 - num20) * Math.Exp(y + num16 * Math.Log(num19) + num29 * Math.Log(1.0 - num19));
                // When the step changes sign from the last one, or on the first pass where num10
                // is 0, the step bound num31 is reset to the size of the last applied step, at
                // least 3e-308. On the first pass num14 is 1, so the bound starts at 1.
                if (num18 * num10 <= lower)
                {
                    num31 = Math.Max(Math.Abs(num14), minNormal1);
                }

                double num11 = 1.0;
                // The step is cut to a third at a time until it is below the bound and leaves x
                // inside [0, 1]. Convergence is reached when the bound or the raw step is at most
                // the tolerance; otherwise a point strictly inside (0, 1) is accepted.
                for (int num15 = 0; num15 < 1000; num15++)
                {
                    num14 = num11 * num18;
                    if (Math.Abs(num14) < num31)
                    {
                        num12 = num19 - num14;
                        if (num12 >= lower && num12 <= 1.0)
                        {
                            if (num31 <= num32 || Math.Abs(num18) <= num32)
                            {
                                converged = true;
                                break;
                            }

                            if (num12 != lower && num12 != 1.0)
                            {
                                break;
                            }
                        }
                    }

                    num11 /= 3.0;
                }

                // The outer loop also ends when the accepted point equals the current one, so no
                // further progress is possible.
                if (converged || num12 == num19)
                {
                    break;
                }

                num19 = num12;
                num10 = num18;
            }

            // The swapped case is reflected back to the original tail.
            if (num25 != 0)
            {
                num19 = 1.0 - num19;
            }

            // The result is mapped onto [aOffset, bOffset]; 0.25 with offsets 2 and 6 gives 3.
            return (bOffset - aOffset) * num19 + aOffset;
        }

        /// <summary>
        /// Returns a precision constant by code: 1 is the smallest positive normal double, 2 equals
        /// double.MaxValue, 3 is 2^−53, 4 is 2^−52, and 5 is log10(2). Any other code gives 0.
        /// </summary>
        private static double MachineConstant(int p)
        {
            double result = 0.0;
            switch (p)
            {
                default:
                    result = 0.0;
                    break;
                case 1:
                    result = 2.2250738585072014E-308;
                    break;
                case 2:
                    result = 1.7976931348623157E+308;
                    break;
                case 3:
                    result = Math.Pow(2.0, -53.0);
                    break;
                case 4:
                    result = Math.Pow(2.0, -52.0);
                    break;
                case 5:
                    result = Math.Log10(2.0);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Scans the coefficients from the last toward the first, summing absolute values, and
        /// returns the index where that tail sum first exceeds minval. LogGammaCorrection and
        /// LogOnePlusSeries pass the result to ChebyshevValue as the term count. For n below 1 it
        /// returns 0.
        /// </summary>
        private static int ChebyshevTermCount(object[] ak, int n, double minval)
        {
            if (n < 1)
            {
                return 0;
            }
            int i;
            double sum = 0.0;
            int ndx = 0;
            for (i = 1; i <= n; i++)
            {
                ndx = n - i;
                sum += Math.Abs((double)ak[ndx]);
                if (sum > minval)
                {
                    return ndx;
                }
            }
            return ndx;
        }

        /// <summary>
        /// This routine evaluates an n - term Chebyshev series at x.
        /// </summary>
        private static double ChebyshevValue(double x, object[] A, int n)
        {
            // Fewer than 1 or more than 1000 terms, or an x outside [−1.1, 1.1], gives NaN.
            if (n < 1 || n > 1000)
            {
                return double.NaN;
            }

            if (x < -1.1 || x > 1.1)
            {
                return double.NaN;
            }


            double e1 = x * 2.0;
            double b0 = 0.0;
            double b1 = 0.0;
            double b2 = 0.0;
            double result;

            // Clenshaw's recurrence runs from the highest coefficient down, and the final (b2 −
            // b1)/2 halves the first coefficient. With two terms the result is A[0]/2 + x·A[1].
            for (int i = 1; i <= n; i++)
            {
                b1 = b0;
                b0 = b2;
                b2 = e1 * b0 - b1 + (double)A[n - i];
            }

            result = (b2 - b1) * 0.5;
            return result;
        }

        /// <summary>
        /// Returns the beta cumulative probability at p for shapes p1 and p2 on the interval
        /// [pOffset, pRange]. p is first mapped to pw in [0, 1]; 3 on [2, 6] gives 0.25. Invalid
        /// shapes, a p outside the interval or an empty interval give #NUM!.
        /// </summary>
        internal static double BetaDistributionCdf(ref CalcError a, double p, double p1, double p2, double pOffset = 0.0, double pRange = 1.0)
        {
            if (p1 <= 0.0 || p2 <= 0.0 || p < pOffset || pRange < p || pOffset == pRange)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }
                return 0.0;
            }

            double pw = (p - pOffset) / (pRange - pOffset);
            double result = 0.0;
            double num8 = LogGammaLanczos(p1 + p2);
            double num9 = LogGammaLanczos(p1);
            double num10 = LogGammaLanczos(p2);
            double num11 = Math.Log(pw);
            double num12 = Math.Log(1.0 - pw);
            // num13 = x^a(1 − x)^b/B(a, b), built from LogGammaLanczos. At pw = 0 or 1, one
            // logarithm is negative infinity and num13 becomes 0, so the result is 0 or 1.
            double num13 = Math.Exp(num8 - num9 - num10 + p1 * num11 + p2 * num12);
            // Below (p1 + 1)/(p1 + p2 + 2) the fraction is used directly; above it, the complement
            // with swapped shapes and 1 − pw is used.
            if (pw < (p1 + 1.0) / (p1 + p2 + 2.0))
            {
                result = num13 * IncompleteBetaFraction(p1, p2, pw) / p1;
            }
            else
            {
                result = 1.0 - num13 * IncompleteBetaFraction(p2, p1, 1.0 - pw) / p2;
            }

            return result;
        }

        /// <summary>
        /// Returns a correction term for large arguments, which LogBetaStable uses for shapes of 10
        /// or more. Below 10 it gives NaN, and from xbig up it returns a fixed small constant.
        /// Below tol, about 9.5e7, it evaluates the Chebyshev series at 2·(10/x)² − 1 and divides
        /// by x; between tol and xbig it returns 1/(12x).
        /// </summary>
        private static double LogGammaCorrection(double x)
        {
            object[] cs = new object[15]
            {
            0.16663894804518634, -1.384948176067564e-05, 9.81082564692473e-09, -1.809129475572494e-11, 6.221098041892606e-14,
            -3.399615005417722e-16, 2.683181998482699e-18, -2.868042435334643e-20, 3.9628370610464347e-22, -6.831888753985767e-24,
            1.4292273559424982e-25, -3.5475981581010704e-27, 1.025680058010471e-28, -3.401102254316749e-30, 1.276642195630063e-31
            };
            int nt = 0;
            double tol = 0.0;
            double xbig = 0.0;
            if (nt == 0)
            {
                nt = ChebyshevTermCount(cs, 15, MachineConstant(3));
                tol = 1.0 / Math.Sqrt(MachineConstant(3));
                xbig = Math.Exp(Math.Min(Math.Log(MachineConstant(2) / 12.0), -Math.Log(12.0 * MachineConstant(1))));
            }

            if (x < 10.0)
            {
                return double.NaN;
            }

            if (x >= xbig)
            {
                return 4.930380657631324e-32;
            }

            // For x = 20, the series argument is 2·(10/20)² − 1 = −0.5, inside the range
            // ChebyshevValue accepts.
            if (x < tol)
            {
                double res25 = 10.0 / x;
                return ChebyshevValue(res25 * res25 * 2.0 - 1.0, cs, nt) / x;
            }

            return 1.0 / (x * 12.0);
        }

        /// <summary>
        /// For |x| up to 0.375 it returns x·(1 − x·S), where S is the Chebyshev series at x/0.375;
        /// otherwise it returns Math.Log(x + 1). An x at or below −1 gives NaN. LogBetaStable
        /// passes −smaller/sum, which lies in [−0.5, 0) because the smaller shape is the numerator.
        /// </summary>
        private static double LogOnePlusSeries(double x)
        {
            object[] algmcs = new object[43]
            {
            1.037869356274377,
            -0.13364301504908918,
            0.019408249135520562,
            -0.0030107551127535777,
            0.0004869461479715485,
            -8.105488189317536e-05,
            1.3778847799559525e-05,
            -2.380221089435897e-06,
            4.1640416213865184e-07,
            -7.359582837807599e-08,
            1.3117611876241675e-08,
            -2.3546709317742423e-09,
            4.2522773276035e-10,
            -7.71908941348408e-11,
            1.407574648135907e-11,
            -2.5769072058024682e-12,
            4.734240666629442e-13,
            -8.724901267474264e-14,
            1.612461490274055e-14,
            -2.9875652015665774e-15,
            5.548070120908289e-16,
            -1.0324619158271569e-16,
            1.9250239203049852e-17,
            -3.595507346526515e-18,
            6.726454253787686e-19,
            -1.260262416873522e-19,
            2.364488440860621e-20,
            -4.4419377050807936e-21,
            8.354659446403425e-22,
            -1.5731559416479563e-22,
            2.9653128740247425e-23,
            -5.594958348181595e-24,
            1.056635426883568e-24,
            -1.9972483680670205e-25,
            3.778297781883936e-26,
            -7.153158688908174e-27,
            1.3552488463674214e-27,
            -2.5694673048487566e-28,
            4.8747756066216946e-29,
            -9.254211253084972e-30,
            1.757859784176024e-30,
            -3.341002667773101e-31,
            6.353393618023618e-32
            };
            int num = 0;
            if (num == 0)
            {
                num = ChebyshevTermCount(algmcs, 43, 0.1 * MachineConstant(3));
            }

            if (x <= -1.0)
            {
                return double.NaN;
            }

            if (Math.Abs(x) <= 0.375)
            {
                return x * (1.0 - x * ChebyshevValue(x / 0.375, algmcs, num));
            }

            return Math.Log(x + 1.0);
        }

        /// <summary>
        /// Log gamma function.
        /// </summary>
        /// <param name="x">argument, must be positive</param>
        internal static double LogGammaChecked(ref CalcError a, double x)
        {
            // A negative x gives #NUM!; zero is passed on and comes back as 1e308.
            if (x < 0.0)
            {
                if (a == CalcError.None)
                {
                    a = CalcError.Num;
                }
                return 0.0;
            } else
            {
                return LogGammaStirling(x);
            }
        }

        /// <summary>
        /// Returns ln Γ(x) from an asymptotic series in 1/x², after shifting small x upward. An x
        /// of 0 or less returns 1e308, and an x of 1 or 2 returns exactly 0.
        /// </summary>
        internal static double LogGammaStirling(double x)
        {
            double result = 0.0;
            double val = 0.0;
            int num = 0;
            double[] array =
            {
            0.08333333333333333, -0.002777777777777778, 0.0007936507936507937, -0.0005952380952380952, 0.0008417508417508418,
            -0.001917526917526918, 0.00641025641025641, -0.02955065359477124, 0.1796443723688307, -1.3924322169059
            };
            val = x;
            if (x <= 0.0)
            {
                result = 1E+308;
            }
            else if (x == 1.0 || x == 2.0)
            {
                result = 0.0;
            }
            else
            {
                // For x up to 7, the argument is raised by the whole part of 7 − x: x = 2.5
                // becomes 6.5 after 4 steps. The logarithms of the skipped factors are removed
                // afterwards.
                if (x <= 7.0)
                {
                    num = (int)(7.0 - x);
                    val = x + (double)num;
                }

                double num2 = 1.0 / (val * val);
                double num3 = 6.2831853071795862;
                double num4 = array[9];
                // Horner's rule runs in 1/val², from the last coefficient to the first.
                for (int num5 = 8; num5 >= 0; num5--)
                {
                    num4 = num4 * num2 + array[num5];
                }

                result = num4 / val + 0.5 * Math.Log(num3) + (val - 0.5) * Math.Log(val) - val;
                if (x <= 7.0)
                {
                    int num5 = 1;
                    // Each pass subtracts ln(val − 1) and lowers val, undoing Γ(x + n) = Γ(x)·x·(x
                    // + 1)…(x + n − 1). For x = 2.5 it removes ln 5.5, ln 4.5, ln 3.5 and ln 2.5.
                    while (num5 <= num)
                    {
                        result -= Math.Log(val - 1.0);
                        val -= 1.0;
                        num5++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns ln B(a, b), with num as the smaller and val as the larger shape. A negative
        /// shape gives NaN and a zero shape gives double.MaxValue. If both shapes are 10 or more,
        /// LogGammaCorrection and LogOnePlusSeries are used; if only the larger is, LogGammaChecked
        /// is added for the smaller. Otherwise Γ values from GammaFunction are combined: a = 2 and
        /// b = 3 give ln(1·(2/24)) = ln(1/12).
        /// </summary>
        internal static double LogBetaStable(double a, double b)
        {
            double num;
            double val = (num = a);
            if (b < num)
            {
                num = b;
            }

            if (b > val)
            {
                val = b;
            }

            if (num < 0.0)
            {
                return double.NaN;
            }

            if (num == 0.0)
            {
                return double.MaxValue;
            }

            if (num >= 10.0)
            {
                double num2 = LogGammaCorrection(num) + LogGammaCorrection(val) - LogGammaCorrection(num + val);
                return Math.Log(val) * -0.5 + 0.91893853320467278 + num2 + (num - 0.5) * Math.Log(num / (num + val)) + val * LogOnePlusSeries((0.0 - num) / (num + val));
            }

            if (val >= 10.0)
            {
                double num2 = LogGammaCorrection(val) - LogGammaCorrection(num + val);
                CalcError errorack = CalcError.None;
                double num3 = LogGammaChecked(ref errorack, num);
                if (errorack != CalcError.None)
                {
                    // An error from LogGammaChecked turns into NaN here instead of a CalcError.
                    return double.NaN;
                }

                return num3 + num2 + num - num * Math.Log(num + val) + (val - 0.5) * LogOnePlusSeries((0.0 - num) / (num + val));
            }

            double value = GammaFunction(num);
            double value2 = GammaFunction(val);
            double value3 = GammaFunction(num + val);
            return Math.Log(value * (value2 / value3));
        }

        /// <summary>
        /// Compute the gamma function (a generalization of the factorial
        /// function to non-integer values).
        /// </summary>
        /// <param name="x"></param>
        internal static double GammaFunction(double x)
        {
            // Computes Γ(x); above 171 it returns 1e308. Whole numbers give (x − 1)! as the
            // product 2·3·…·(x − 1), so Γ(5) = 24, and zero or negative whole numbers give 1e308.
            // Other values are reduced to their fractional part, evaluated by the power series and
            // scaled back.
            double result = 0.0;
            double num = 1.0;
            double[] array =
            {
            1.0, 0.5772156649015329, -0.6558780715202538, -0.0420026350340952, 0.1665386113822915, -0.0421977345555443, -0.009621971527877, 0.007218943246663, -0.0011651675918591, -0.0002152416741149,
            0.0001280502823882, -2.01348547807e-05, -1.2504934821e-06, 1.133027232e-06, -2.056338417e-07, 6.116095e-09, 5.0020075e-09, -1.1812746e-09, 1.043427e-10, 7.7823e-12,
            -3.6968e-12, 5.1e-13, -2.06e-14, -5.4e-15, 1.4e-15
            };
            if (x > 171.0)
            {
                return 1E+308;
            }

            if (x == Math.Truncate(x))
            {
                if (x > 0.0)
                {
                    result = 1.0;
                    for (int num2 = 2; num2 < x; num2++)
                    {
                        result *= (double)num2;
                    }
                }
                else
                {
                    result = 1E+308;
                }
            }
            else
            {
                double val ;
                double rk;
                // For |x| above 1, num collects (|x| − 1)(|x| − 2)… down to the fractional part,
                // and val becomes that fractional part; for x = 2.5, num = 1.5·0.5 = 0.75 and val
                // = 0.5.
                if (Math.Abs(x) > 1.0)
                {
                    val = Math.Abs(x);
                    rk = (int)val;
                    num = 1.0;
                    for (int num3 = 1; num3 <= rk ; num3++)
                    {
                        num *= val - (double)num3;
                    }

                    val -= rk;
                }
                else
                {
                    val = x;
                }

                double num4 = array[24];
                    for (int num3 = 23; num3 >= 0; num3--)
                    {
                        num4 = num4 * val + array[num3];
                    }

                    // num4·val is the series for 1/Γ(val), so its reciprocal is Γ(val). For x =
                    // 2.5 that is Γ(0.5) ≈ 1.772, and multiplying by 0.75 gives Γ(2.5) ≈ 1.329.
                    result = 1.0 / (num4 * val);
                    if (Math.Abs(x) <= 1.0 )
                    {
                        return result;
                    }

                    result *= num;
                    if (x < 0.0)
                    {
                        // Negative x is handled by the reflection Γ(x)·Γ(−x)·x = −π/sin(πx), with
                        // result holding Γ(|x|) at this point.
                        result = -Math.PI / (x * result * Math.Sin(Math.PI * x));
                    }
            }

            return result;
        }

        /// <summary>
        /// Returns the regularized incomplete beta ratio I_x(a, b) by power series, clamped to [0,
        /// 1]. Past the mean a/(a + b) it swaps the shapes and works with 1 − x, taking the
        /// complement at the end. InverseBetaCdf calls it on each Newton step.
        /// </summary>
        internal static double BetaCdfSeries(double x, double a, double b)
        {
            double result = 0.0;
            double val = 0.0;
            double val2 = 0.0;
            double val3 = 0.0;
            double val4 = 0.0;
            if (val == 0.0)
            {
                val = MachineConstant(3);
                val2 = Math.Log(val);
                val3 = MachineConstant(1);
                val4 = Math.Log(val3);
            }

            double num = x;

            double num2 = b;

            double num3;

            double num4;
            double num13 = a;
            // num is the working point, num13 the working first shape and num2 the second.
            if (num13 / (num13 + num2) < x)
            {
                num = 1.0 - num;
                num13 = b;
                num2 = a;
            }

            // When (a + b)·x/(a + 1) is below 2^−53, only the leading term x^a/(a·B(a, b)) is
            // kept. It is computed in logarithms and left at 0 when x is 0 or when its logarithm
            // does not exceed that of the smallest normal double.
            if ((num13 + num2) * num / (num13 + 1.0) < val)
            {
                result = 0.0;
                double num5 = num13 * Math.Log(Math.Max(num, val3)) - Math.Log(num13) - LogBetaStable(num13, num2);
                if (num5 > val4 && num != 0.0)
                {
                    result = Math.Exp(num5);
                }

                if (num != x || num13 != a)
                {
                    result = 1.0 - result;
                }

                return result;
            }

            // num3 is the fractional part of the second shape, or 1 when that shape is whole. The
            // first series covers this fractional part, and the loop further down covers the whole
            // part.
            num3 = num2 - Math.Floor(num2);
            if (num3 == 0.0)
            {
                num3 = 1.0;
            }

            num4 = num13 * Math.Log(num) - LogBetaStable(num3, num13) - Math.Log(num13);
            result = 0.0;
            if (num4 >= val4)
            {
                result = Math.Exp(num4);
                double num6 = result * num13;
                if (num3 != 1.0)
                {
                    // The term count is ln(2^−53)/ln(num), at least 4; for num = 0.5 that is 53
                    // terms.
                    int num7 = (int)Math.Max(val2 / Math.Log(num), 4.0);
                    for (int i = 1; i <= num7; i++)
                    {
                        double num8 = i;
                        num6 = num6 * (num8 - num3) * num / num8;
                        result += num6 / (num13 + num8);
                    }
                }
            }

            if (num2 > 1.0)
            {
                num4 = num13 * Math.Log(num) + num2 * Math.Log(1.0 - num) - LogBetaStable(num13, num2) - Math.Log(num2);

                // The first term of the second sum is held as num12·(smallest normal)^num9, so it
                // can be followed even while far below the double range; num9 counts the factors
                // still owed.
                int num9 = (int)Math.Max(num4 / val4, 0.0);

                double num12 = Math.Exp(num4 - (double)num9 * val4);

                double num10 = 1.0 / (1.0 - num);

                double num11 = num2 * num10 / (num13 + num2 - 1.0);

                double num14 = 0.0;
                // The finite sum has as many terms as the whole part of the second shape, or one
                // fewer when that shape is whole.
                int num7 = (int)num2;
                if (num2 == (double)num7)
                {
                    num7--;
                }

                for (int i = 1; i <= num7; i++)
                {
                    // When num11 is at most 1, the sum stops as soon as a term falls below 2^−53
                    // of the running total.
                    if (num11 <= 1.0 && num12 / val <= num14)
                    {
                        break;
                    }

                    double num8 = i;
                    num12 = (num2 - num8 + 1.0) * num10 * num12 / (num13 + num2 - num8);
                    // Each time the term climbs above 1, one owed factor is paid back by
                    // multiplying by the smallest normal value; terms are added only once none are
                    // owed.
                    if (num12 > 1.0)
                    {
                        num9--;
                        num12 *= val3;
                    }

                    if (num9 == 0)
                    {
                        num14 += num12;
                    }
                }

                result += num14;
            }

            // A swapped evaluation is turned back into I_x for the original arguments by taking
            // the complement.
            if (num != x || num13 != a)
            {
                result = 1.0 - result;
            }

            result = Math.Max(Math.Min(result, 1.0), 0.0);
            return result;
        }

        /// <summary>
        /// Evaluates the log of the Gamma function.
        /// </summary>
        internal static double LogGammaLanczos(double z)
        {
            // Has the same form as LogGamma: c5500 gets (z + 5.5) − (z + 0.5)·ln(z + 5.5), and G
            // gets the six-term series with divisors z + 1 to z + 6. BetaDistributionCdf uses it
            // for its prefactor.
            double res = z;
            double c5500 = res + 5.5;
            c5500 -= (res + 0.5) * Math.Log(c5500);
            double G;
            G = 1.000000000190015;
            G += 76.18009172947146 / (z + 1.0);
            G -= 86.50532032941678 / (z + 2.0);
            G += 24.01409824083091 / (z + 3.0);
            G -= 1.231739572450155 / (z + 4.0);
            G += 0.001208650973866179 / (z + 5.0);
            G -= 5.395239384953E-06 / (z + 6.0);
            return Math.Log(2.506628274631001 * G / res) - c5500;
        }

        /// <summary>
        /// Evaluation of incomplete Beta function by a continued fraction.
        /// </summary>
        internal static double IncompleteBetaFraction(double a, double b, double c)
        {
            // Uses the modified Lentz method with at most 300 passes of two steps each, a floor of
            // 1e-50 on near-zero values, and a stop when a pass factor is within 1e-20 of 1. After
            // 300 passes the current value is returned without an error. The caller multiplies by
            // the prefactor and divides by a.
            int num = 300;
            double num2 = 1E-50;
            double num3 = 1E-20;
            double c2 = a + b;
            double c3 = a + 1.0;
            double num4 = a - 1.0;
            double num7 = 1.0;
            double num5 = 1.0 - c2 * c / c3;
            double num6;
            double num9;
            if (Math.Abs(num5) < num2)
            {
                num5 = num2;
            }

            num5 = 1.0 / num5;
            num6 = num5;
            for (int num8 = 1; num8 <= num; num8++)
            {
                int num10 = num8 + num8;
                // The even-step coefficient is m(b − m)c/((a + 2m − 1)(a + 2m)), with m = num8.
                num9 = (b - num8) * num8 * c / ((num4 + (double)num10) * ((double)a + (double)num10));
                num5 = 1.0 + num9 * num5;
                if (Math.Abs(num5) < num2)
                {
                    num5 = num2;
                }

                num7 = 1.0 + num9 / num7;
                if (Math.Abs(num7) < num2)
                {
                    num7 = num2;
                }

                num5 = 1.0 / num5;
                num6 *= num5 * num7;
                // The odd-step coefficient is −(a + m)(a + b + m)c/((a + 2m)(a + 1 + 2m)).
                num9 = 0.0 - ((double)a + (double)num8) * (c2 + (double)num8) * c / ((a + (double)num10) * (c3 + (double)num10));
                num5 = 1.0 + num9 * num5;
                if (Math.Abs(num5) < num2)
                {
                    num5 = num2;
                }

                num7 = 1.0 + num9 / num7;
                if (Math.Abs(num7) < num2)
                {
                    num7 = num2;
                }

                num5 = 1.0 / num5;
                double num11 = num5 * num7;
                num6 *= num11;
                if (Math.Abs(num11 - 1.0) < num3)
                {
                    break;
                }
            }

            return num6;
        }

        /// <summary>
        /// Returns the standard normal cumulative distribution.
        /// </summary>
        /// <param name="x">The value to evaluate the distribution at.</param>
        /// <returns>The cumulative probability at the specified value.</returns>
        internal static double ErrorFunction(double x)
        {
            // Works on half of |x| and returns (1 + num2)/2 for positive x and (1 − num2)/2
            // otherwise, so x = 0 gives 0.5. From |x| = 6 up, num2 is 1, giving exactly 1 or 0.
            // Below that, one polynomial serves half-arguments under 1 and a second one, in powers
            // of the half-argument minus 2, serves the rest.
            double num = 6.0;
            double num2;
            if (x == 0.0)
            {
                num2 = 0.0;
            }
            else
            {
                double num3 = 0.5 * Math.Abs(x);
                if (num3 >= num * 0.5)
                {
                    num2 = 1.0;
                }
                else if (num3 < 1.0)
                {
                    double num4 = num3 * num3;
                    num2 = ((((((((0.000124818987 * num4 - 0.001075204047) * num4 + 0.005198775019) * num4 - 0.019198292004) * num4 + 0.059054035642) * num4 - 0.151968751364) * num4 + 0.319152932694) * num4 - 0.5319230073) * num4 + 0.797884560593) * num3 * 2.0;
                }
                else
                {
                    num3 -= 2.0;
                    num2 = (((((((((((((-4.5255659E-05 * num3 + 0.00015252929) * num3 - 1.9538132E-05) * num3 - 0.000676904986) * num3 + 0.001390604284) * num3 - 0.00079462082) * num3 - 0.002034254874) * num3 + 0.006549791214) * num3 - 0.010557625006) * num3 + 0.011630447319) * num3 - 0.009279453341) * num3 + 0.005353579108) * num3 - 0.002141268741) * num3 + 0.000535310849) * num3 + 0.999936657524;
                }
            }

            return ((x > 0.0) ? ((num2 + 1.0) * 0.5) : ((1.0 - num2) * 0.5));
        }

        /// <summary>
        /// return the value of n! (the factorial of n).
        /// </summary>
        /// <param name="a">Error reference</param>
        /// <param name="n">Non-negative integer argument</param>
        /// <returns>The value of n!</returns>
        private static double Factorial(ref CalcError a, int n)
        {
            double[] val =
            {
            1d, 1d, 2d, 6d, 24d, 120d, 720d, 5040d, 40320d, 362880d, 3.6288e+06, 3.99168e+07, 4.790016e+08, 6.2270208e+09, 8.71782912e+10,
            1.307674368e+12, 2.0922789888e+13, 3.55687428096e+14, 6.402373705728e+15, 1.21645100408832e+17, 2.43290200817664e+18, 5.109094217170944e+19, 1.1240007277776077e+21, 2.585201673888498e+22, 6.204484017332394e+23, 1.5511210043330986e+25, 4.0329146112660565e+26,
            1.0888869450418352e+28, 3.0488834461171387e+29, 8.841761993739702e+30, 2.6525285981219107e+32, 8.222838654177922e+33, 2.631308369336935e+35, 8.683317618811886e+36, 2.9523279903960416e+38, 1.0333147966386145e+40, 3.7199332678990125e+41, 1.3763753091226346e+43, 5.230226174666011e+44,
            2.0397882081197444e+46, 8.159152832478977e+47, 3.345252661316381e+49, 1.40500611775288e+51, 6.041526306337383e+52, 2.658271574788449e+54, 1.1962222086548019e+56, 5.502622159812089e+57, 2.5862324151116818e+59, 1.2413915592536073e+61, 6.082818640342675e+62, 3.0414093201713376e+64,
            1.5511187532873822e+66, 8.065817517094388e+67, 4.2748832840600255e+69, 2.308436973392414e+71, 1.2696403353658276e+73, 7.109985878048635e+74, 4.0526919504877214e+76, 2.3505613312828785e+78, 1.3868311854568984e+80, 8.32098711274139e+81, 5.075802138772248e+83, 3.146997326038794e+85,
            1.98260831540444e+87, 1.2688693218588417e+89, 8.247650592082472e+90, 5.443449390774431e+92, 3.647111091818868e+94, 2.4800355424368305e+96, 1.711224524281413e+98, 1.1978571669969892e+100, 8.504785885678623e+101, 6.1234458376886085e+103, 4.4701154615126844e+105, 3.307885441519386e+107,
            2.48091408113954e+109, 1.8854947016660504e+111, 1.4518309202828587e+113, 1.1324281178206297e+115, 8.946182130782976e+116, 7.156945704626381e+118, 5.797126020747368e+120, 4.753643337012842e+122, 3.945523969720659e+124, 3.314240134565353e+126, 2.81710411438055e+128, 2.4227095383672734e+130,
            2.107757298379528e+132, 1.8548264225739844e+134, 1.650795516090846e+136, 1.4857159644817615e+138, 1.352001527678403e+140, 1.2438414054641308e+142, 1.1567725070816416e+144, 1.087366156656743e+146, 1.032997848823906e+148, 9.916779348709496e+149, 9.619275968248212e+151, 9.426890448883248e+153,
            9.332621544394415e+155, 9.332621544394415e+157, 9.42594775983836e+159, 9.614466715035127e+161, 9.90290071648618e+163, 1.0299016745145628e+166, 1.081396758240291e+168, 1.1462805637347084e+170, 1.226520203196138e+172, 1.324641819451829e+174, 1.4438595832024937e+176, 1.588245541522743e+178,
            1.7629525510902446e+180, 1.974506857221074e+182, 2.2311927486598138e+184, 2.5435597334721877e+186, 2.925093693493016e+188, 3.393108684451898e+190, 3.969937160808721e+192, 4.684525849754291e+194, 5.574585761207606e+196, 6.689502913449127e+198, 8.094298525273444e+200, 9.875044200833601e+202,
            1.214630436702533e+205, 1.506141741511141e+207, 1.882677176888926e+209, 2.372173242880047e+211, 3.0126600184576594e+213, 3.856204823625804e+215, 4.974504222477287e+217, 6.466855489220474e+219, 8.47158069087882e+221, 1.1182486511960043e+224, 1.4872707060906857e+226, 1.9929427461615188e+228,
            2.6904727073180504e+230, 3.659042881952549e+232, 5.012888748274992e+234, 6.917786472619489e+236, 9.615723196941089e+238, 1.3462012475717526e+241, 1.898143759076171e+243, 2.695364137888163e+245, 3.854370717180073e+247, 5.5502938327393044e+249, 8.047926057471992e+251, 1.1749972043909107e+254,
            1.727245890454639e+256, 2.5563239178728654e+258, 3.80892263763057e+260, 5.713383956445855e+262, 8.62720977423324e+264, 1.3113358856834524e+267, 2.0063439050956823e+269, 3.0897696138473508e+271, 4.789142901463394e+273, 7.471062926282894e+275, 1.1729568794264145e+278, 1.853271869493735e+280,
            2.9467022724950384e+282, 4.7147236359920616e+284, 7.590705053947219e+286, 1.2296942187394494e+289, 2.0044015765453026e+291, 3.287218585534296e+293, 5.423910666131589e+295, 9.003691705778438e+297, 1.503616514864999e+300, 2.5260757449731984e+302, 4.269068009004705e+304, 7.257415615307999e+306
            };

            // The table covers 0! to 170!. Larger n returns EngineeringFunctions.MaxDoubleValue, and negative n
            // gives #N/A.
            if (n >= val.Length)
            {
                return EngineeringFunctions.MaxDoubleValue;
            }
            else if (n < 0)
            {

                a = CalcError.NA;
                return 0.0;
            }

            // The table is indexed by n directly, so n = 5 returns 120.
            return val[n];
            
        }

        /// <summary>
        /// C(n,k), the number of combinations of n things taken k at a time.
        /// </summary>
        /// <param name="n">Input non-negative integer</param>
        /// <param name="k">Input non-negative integer</param>
        /// <returns>The value of C(n,k)</returns>
        internal static double BinomialCoefficient(ref CalcError a, int n, int k)
        {
            // Uses C(n, k) = C(n, n − k) to make k the smaller side, so n = 10 and k = 7 become k
            // = 3.
            if (n< k * 2) {
                k = n - k;
            }

            // A k of 0 or 1 is answered at once with 1 or n. A negative k, which also arises when
            // k exceeds n, sets #VALUE!; for example, n = 5 and k = 8 turn into k = −3.
            if (k < 2)
            {
                if (k >= 0)
                {
                    if (k == 0)
                    {
                        return 1.0;
                    }

                    return (double) n;
                }
                
                a = CalcError.Value;
                return 0.0;
            }

            // Up to n = 170, the factorial table gives the ratio: C(10, 3) = 3628800/(6·5040) =
            // 120.
            if (n < 171)
            {
                return Factorial(ref a, n) / (Factorial(ref a, k) * Factorial(ref a, n - k));
            }

            // Beyond the table, a k above 514 gives #VALUE!.
            if (k > 514)
            {
                a = CalcError.Value;
                return 0.0;
            }

            double val;
            int num;
            // For n above 8192, the product runs one factor at a time, n·(n − 1)/2·(n − 2)/3…,
            // dividing as it goes.
            if (n > 8192)
            {
                val = (double) n;
                for (int i = 2; i <= k; i++)
                {
                    val *= (double)--n / (double)i;
                }
            
                return val;
            }

            val = (double)n;
            n--;

            // Otherwise, each pass applies four numerator and four denominator factors, and the
            // switch finishes with the remaining one to three factors. For n = 200 and k = 3: val
            // = 200, n = 199, and case 1 returns 199·198/(2·3)·200 = 1313400.
            for (num = 2; ; num += 4)
            {
                switch (k - num)
                {
                    case -1:
                        return val;
                    case 0:
                        return (double)n / (double)num * val;
                    case 1:
                        return (double) n * (double) (n - 1) / ((double) num * (double) (num + 1)) * val;
                    case 2:
                        return (double) n * (double) (n - 1) * (double) (n - 2) /
                               ((double) num * (double) (num + 1) * (double) (num + 2)) * val;
                }

                // For k = 7 and n = 200, one pass covers 199…196 over 2…5, and the next pass ends
                // in case 1 with 195·194/(6·7).
                val = (double) n * (double) (n - 1) * (double) (n - 2) * (double) (n - 3) /
                      ((double) num * (double) (num + 1) * (double) (num + 2) * (double) (num + 3)) * val;
                n -= 4;
            }
        }
        #endregion
    }
}
