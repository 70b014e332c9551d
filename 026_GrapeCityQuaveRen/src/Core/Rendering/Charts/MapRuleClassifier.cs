using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class MapRuleClassifier
    {
        /// <summary>
        /// Generate ranges with the 'Group' function, to replace all the distinct values with one of 
        /// a smaller set.
        /// </summary>
        /// <param name="values">The values to be grouped.</param>
        /// <param name="count">A number of breaks to be defined for the ranges:
        /// [start, break1)..[break[n-3], break[n-2]][break[n-2], break[n-1])..[break[n-1], end]</param>
        /// <param name="start">This value is prepended to the ranges and becomes their starting point.</param>
        /// <param name="end">This value is appended to the ranges and becomes an ending point of the data source.</param>
        /// <param name="groupType">Defines the type of breaks built for groups.</param>
        /// <returns>Values that determine the limits of the distributed ranges in the ascending order.</returns>
        /// <exception cref="NotSupportedException">The specified group type is not supported.</exception>
        /// <exception cref="ArgumentNullException">Values is NULL</exception>
        /// <exception cref="ArgumentException">Count is 0 or less than 0</exception>
        public static IEnumerable<double> Group(IEnumerable<double> values, int count, double start, double end, MapRuleDistributionType groupType)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));
            if (count <= 0)
                throw new ArgumentException("The group quantity should be positive number.", nameof(count));

            // Callers may pass the limits in either order; swapping keeps the filters and breaks
            // below working on start <= end.
            if (start > end)
            {
                var t = start;
                start = end;
                end = t;
            }

            IEnumerable<double> breaks = null;
            switch (groupType)
            {
                case MapRuleDistributionType.Optimal:
                    breaks = OptimalBreaks(values, count, start, end);
                    break;
                case MapRuleDistributionType.EqualInterval:
                    breaks = EqualIntervalBreaks(values, count, start, end);
                    break;
                case MapRuleDistributionType.EqualDistribution:
                    breaks = EqualDistributionBreaks(values, count, start, end);
                    break;
                default:
                    throw new NotSupportedException("The specified group type is not supported.");
            }
            // always will have ascending order in the end
            return breaks.OrderBy(x => x);
        }

        /// <summary>
        /// Splits [start, end] into quantity equal steps; a NaN limit is taken from the data
        /// minimum or maximum. Example: start 0, end 100, quantity 4 gives 0, 25, 50, 75, 100.
        /// </summary>
        private static IEnumerable<double> EqualIntervalBreaks(IEnumerable<double> values, int quantity, double start, double end)
        {
            if (double.IsNaN(start) || double.IsNaN(end))
            {
                double min = double.PositiveInfinity;
                double max = double.NegativeInfinity;
                foreach (var v in values)
                {
                    min = Math.Min(v, min);
                    max = Math.Max(v, max);
                }
                // Infinite min or max means no values were seen, so there is nothing to split and
                // no breaks are returned.
                if (double.IsInfinity(min) || double.IsInfinity(max))
                    yield break;
                if (double.IsNaN(start))
                    start = min;
                if (double.IsNaN(end))
                    end = max;
            }

            double destStart = start;
            double destEnd = end;

            yield return destStart;

            double step = (destEnd - destStart) / quantity;
            // A zero-width range (start equals end) yields only the start point, which avoids
            // repeating the same break quantity times.
            if (step < double.Epsilon)
                yield break;

            for (int i = 1; i < quantity; ++i)
                yield return destStart += step;

            yield return destEnd;
        }

        /// <summary>
        /// Puts about the same number of data values into each range. Example: 10 sorted values and
        /// quantity 4 give q 2.5, with inner breaks between elements 1/2, 4/5 and 6/7, rounded
        /// down.
        /// </summary>
        private static IEnumerable<double> EqualDistributionBreaks(IEnumerable<double> values, int quantity, double start, double end)
        {
            var elements = Split(values, start, end);
            // There can't be more ranges than values; if no value lies inside the limits, no
            // breaks are returned.
            if (elements.Length < quantity)
            {
                quantity = elements.Length;
            }
            if (quantity == 0)
                yield break;

            double q = (double)elements.Length / quantity;

            yield return FallbackIfNaN(start, elements[0]);
            // add each point, but not more than it will be on the target set
            double i = q;
            for (int n = 1; n < quantity; n++, i += q)
            {
                yield return Group(
                    elements[(int)Math.Round(i - 1)],
                    elements[(int)Math.Round(i)], 
                    floor: true);
            }

            yield return FallbackIfNaN(end, elements[elements.Length - 1]);
        }

        /// <summary>
        /// Dynamic programming over the sorted values that picks the breaks with the lowest total
        /// within-class squared deviation.
        /// </summary>
        private static IEnumerable<double> OptimalBreaks(IEnumerable<double> values, int classesQuantity, double start, double end)
        {
            var sorted = Split(values, start, end);

            #region R's implementation of optimal grouping
            var length = sorted.Length;
            classesQuantity = Math.Min(classesQuantity, length);

            int[,] jm = new int[length + 1, classesQuantity + 1];
            double[,] matDis = new double[length + 1, classesQuantity + 1];

            // Checked after the arrays are allocated, so an empty input still allocates 1-by-1
            // arrays before returning nothing.
            if (classesQuantity == 0)
                return Enumerable.Empty<double>();

            // initialize
            for (int k = 1; k <= classesQuantity; k++)
            {
                jm[1, k] = 1;
                matDis[1, k] = 0;
                for (int i = 2; i <= length; i++)
                {
                    matDis[i, k] = double.PositiveInfinity;
                }
            }

            // the condition (E3') 
            for (int l = 2; l <= length; l++)
            {
                double d = 0;
                double dms = 0;
                double v = 0;

                for (int m = 1; m <= l; m++)
                {
                    int cdmi = l - m;
                    double cv = sorted[cdmi];
                    dms += cv;
                    v += cv * cv;
                    // d is the sum of squared deviations of the values from index cdmi through
                    // l-1, built up from running sums as m grows.
                    d = v - dms * dms / m;

                    if (cdmi != 0)
                    {
                        for (int j = 2; j <= classesQuantity; j++)
                        {
                            // Keeps the cheapest split that puts the last class at cdmi+1..l; >=
                            // lets a later, equal-cost candidate replace an earlier one.
                            if (matDis[l, j] >= d + matDis[cdmi, j - 1])
                            {
                                jm[l, j] = cdmi + 1;
                                matDis[l, j] = d + matDis[cdmi, j - 1];
                            }

                        }
                    }
                }

                jm[l, 1] = 1;
                matDis[l, 1] = d;

            }

            // R, 'Make breaks~'
            double[] breaks = new double[classesQuantity + 1];
            // The last break is rounded up so that it doesn't fall below the largest value.
            breaks[classesQuantity] = Round(FallbackIfNaN(end, sorted[length - 1]), ceiling: true);

            int length2 = length;
            int k2 = classesQuantity;
            while (k2 >= 2)
            {
                // Fewer values remain than classes, so the lower slots can't be filled; the
                // unfilled leading breaks are dropped, and a top break that repeats the rounded
                // minimum is dropped too.
                if (length2 <= 1)
                {
                    // shift if empty first bucket
                    int shifted = DoubleComparisonExtensions.Equal(breaks[k2], Round(sorted[0])) ? k2 : k2 - 1;
                    breaks = Sub(breaks, shifted, breaks.Length - shifted);
                    break;
                }

                // jm holds 1-based positions, so subtracting 2 gives the 0-based index of the last
                // value of the previous class.
                var index = jm[length2, k2] - 2;
                breaks[k2 - 1] = Group(sorted[index], sorted[index + 1], floor: true);
                length2 = jm[length2, k2] - 1;
                k2--;
            }
            #endregion

            // (b): min.x is substituted with b[1] to allow b[1] != min.x
            breaks[0] = Round(FallbackIfNaN(start, sorted[0]));

            return breaks;
        }

        /// <summary>
        /// Copies a part (Skip, Take) of the array to a separate array.
        /// </summary>
        /// <param name="breaks">An array to copy. Must not be NULL.</param>
        /// <param name="start">An integer value that is used for splitting the array (Skip). Must be equals or greater than 0 and lesser than breaks length.</param>
        /// <param name="length">An integer value that defines a size of a new array (Take). Must be equals or greater than 0 and lesser than breaks length - start.</param>
        /// <returns>A new array that contains a specified part of the breaks array.</returns>
        private static double[] Sub(double[] breaks, int start, int length)
        {
            var data = new double[length];
            Array.Copy(breaks, start, data, 0, length);
            return data;
        }

        /// <summary>
        /// NaN limits are left open; the sorted result is what the break builders index into.
        /// </summary>
        private static double[] Split(IEnumerable<double> values, double start, double end)
        {
            if (!double.IsNaN(start))
                values = values.Where(v => v >= start);
            if (!double.IsNaN(end))
                values = values.Where(v => v <= end);
            return values
                .OrderBy(x => x)
                .ToArray();
        }

        private static double FallbackIfNaN(double value, double fallback)
        {
            return double.IsNaN(value) ? fallback : value;
        }

        /// <summary>
        /// Rounds to two significant digits, down or, when ceiling is set, up. Example: 1234 gives
        /// nd 2 and 1200, or 1300 when rounding up; 0 is returned unchanged because Log10(0) is
        /// undefined.
        /// </summary>
        private static double Round(double x, bool ceiling = false)
        {
            if (x == 0)
                return x;
            int nd = (int)Math.Floor(Math.Log10(Math.Abs(x)) - 1);
            double t = x / Math.Pow(10, nd);
            return (ceiling ? Math.Ceiling(t) : Math.Floor(t)) * Math.Pow(10, nd);
        }

        /// <summary>
        /// The method calculates an average of two double values and rounds the result (floor or ceiling) by the 10 power based on the precision of the avarage value.
        /// </summary>
        /// <param name="v1">Left limit of the group</param>
        /// <param name="v2">Right limit of the group</param>
        /// <param name="floor">Indicates whether to round the value with Floor (true) or Ceiling (false)</param>
        /// <returns>The rounded average of two doubles.</returns>
        private static double Group(double v1, double v2, bool floor)
        {
            var avarage = v1 + (v2 - v1) / 2;

            double value = Math.Abs(avarage);
            // An average of zero would make Log10 undefined, so it is returned as is.
            if (value < double.Epsilon)
                return avarage;
            // The truncating int cast makes the precision differ from Round for values below 1.
            // Example: 0.456 gives div 0.1 and rounds down to 0.4.
            var div = Math.Pow(10, (int)Math.Log10(value) - 1);
            return (floor ? Math.Floor(avarage / div) : Math.Ceiling(avarage / div)) * div;
        }
    }
}
