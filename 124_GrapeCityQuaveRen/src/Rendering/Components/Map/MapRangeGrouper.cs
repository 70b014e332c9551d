/*
 * Computes ascending borders that split numeric values into a requested number of groups, by one
 * of three methods: equal-width intervals, equal numbers of values per group, or Jenks natural
 * breaks. Group checks its input, orders the two limits and dispatches; the two count-based
 * methods first keep only the values inside the limits and sort them. A NaN limit means it is not
 * given and is taken from the data. The count-based methods round computed borders to coarse
 * precision through Round and RoundAvg.
 */
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal static class MapRangeGrouper
    {
        /// <summary>
        /// Splits a sequence into groups at a given quantity.
        /// </summary>
        /// <param name="values">A sequence whose elements to group.</param>
        /// <param name="count">The maximum number of groups</param>
        /// <param name="groupType">The type of rule distribution [Optimal | EqualInterval | EqualDistribution ].</param>
        /// <param name="start">Value of the starting group border.</param>
        /// <param name="end">Value of the ending group border.</param>
        /// <returns>A sequence of grouping borders in ascending order.</returns>
        public static IEnumerable<double> Group(IEnumerable<double> values, int count, double start, double end, MapRuleDistributionType groupType)
        {
            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            if (count <= 0)
            {
                throw new ArgumentException("The group quantity should be positive number.", nameof(count));
            }

            // A NaN limit fails every comparison, so no swap happens when either limit is missing.
            if (start > end)
            {
                var t = start;
                start = end;
                end = t;
            }

            IEnumerable<double> ranges = null;

            switch (groupType)
            {
                case MapRuleDistributionType.Optimal:
                    ranges = GroupByJenksBreaks(values, count, start, end);
                    break;

                case MapRuleDistributionType.EqualInterval:
                    ranges = GroupByEqualIntervals(values, count, start, end);
                    break;

                case MapRuleDistributionType.EqualDistribution:
                    ranges = GroupByEqualDistributions(values, count, start, end);
                    break;

                default:
                    throw new NotSupportedException("The specified group type is not supported.");
            }

            // The equal-interval and equal-distribution methods are iterators, so they read values
            // only when this result is enumerated; the Jenks method runs at once.
            return ranges.OrderBy(x => x);
        }

        /// <summary>
        /// Yields quantity + 1 borders from start to end in equal steps; for example start 0, end
        /// 100 and quantity 4 give 0, 25, 50, 75 and 100.
        /// </summary>
        private static IEnumerable<double> GroupByEqualIntervals(IEnumerable<double> values, int quantity, double start, double end)
        {
            // A missing limit is replaced by the data's minimum or maximum; with no values the
            // minimum stays infinite and nothing is yielded.
            if (double.IsNaN(start) || double.IsNaN(end))
            {
                var min = double.PositiveInfinity;
                var max = double.NegativeInfinity;

                foreach (var val in values)
                {
                    min = Math.Min(val, min);
                    max = Math.Max(val, max);
                }

                Func<double, bool> IsFinite = x => !double.IsInfinity(x);

                if (!IsFinite(min) || !IsFinite(max))
                {
                    yield break;
                }

                if (double.IsNaN(start))
                {
                    start = min;
                }

                if (double.IsNaN(end))
                {
                    end = max;
                }
            }

            yield return start;

            var length = (end - start) / quantity;
            // A zero or negative width, as when every value is equal or a given end lies below the
            // data minimum, yields only the start border.
            if (length < double.Epsilon)
            {
                yield break;
            }

            for (var i = 1; i < quantity; i++)
            {
                yield return start += length;
            }

            // End is yielded as given rather than as the last accumulated step, so drift from the
            // repeated additions cannot move the final border.
            yield return end;
        }

        /// <summary>
        /// Places borders so each group holds about the same number of values. For the values 1 to
        /// 6 and quantity 3 the step is 2, the interior borders average sorted[1] with sorted[2]
        /// and sorted[3] with sorted[4], and the result is 1, 2.5, 4.5 and 6. Quantity is capped at
        /// the number of values, and no values give no borders.
        /// </summary>
        private static IEnumerable<double> GroupByEqualDistributions(IEnumerable<double> values, int quantity, double start, double end)
        {
            double[] sorted = CutAndSort(values, start, end);

            var capacity = sorted.Length;

            quantity = Math.Min(quantity, capacity);
            if (quantity == 0)
            {
                yield break;
            }

            var count = (double)capacity / quantity;

            yield return IfNotNaN(start, sorted[0]);

            var current = count;
            for (var i = 1; i < quantity; i++)
            {
                // Math.Round uses banker's rounding, so a half position rounds to the even index;
                // with 10 values and quantity 4 the first interior border averages sorted[2] with
                // itself.
                yield return RoundAvg(sorted[(int)Math.Round(current - 1)], sorted[(int)Math.Round(current)], floor: true);
                current += count;
            }

            yield return IfNotNaN(end, sorted[capacity - 1]);
        }

        /// <summary>
        /// Jenks natural breaks by dynamic programming: for each prefix of the sorted values and
        /// each class count it finds the split with the least total of squared deviations within
        /// classes, then walks back through the stored splits to read the borders.
        /// </summary>
        private static IEnumerable<double> GroupByJenksBreaks(IEnumerable<double> values, int classesQuantity, double start, double end)
        {
            double[] sorted = CutAndSort(values, start, end);

            var capacity = sorted.Length;

            classesQuantity = Math.Min(classesQuantity, capacity);
            if (classesQuantity == 0)
            {
                return Enumerable.Empty<double>();
            }

            // count[len, j] holds the 1-based position of the first value of the last class in the
            // best split of the first len values into j classes, and dispersions[len, j] holds
            // that split's total; row 0 and column 0 are unused.
            var count = new int[capacity + 1, classesQuantity + 1];
            var dispersions = new double[capacity + 1, classesQuantity + 1];

            for (var j = 1; j <= classesQuantity; ++j)
            {
                count[1, j] = 1;
                dispersions[1, j] = 0;

                for (var i = 2; i <= capacity; ++i)
                {
                    // Infinity lets the first candidate split always replace the entry, while a
                    // single value costs nothing in any number of classes.
                    dispersions[i, j] = Double.PositiveInfinity;
                }
            }

            for (var len = 2; len <= capacity; ++len)
            {
                var s1 = 0d;
                var s2 = 0d;
                double w = 0;

                // m is the size of the last class, covering sorted[len - m] to sorted[len - 1]; s2
                // and s1 accumulate its sum and sum of squares, so w = s1 - s2²/m is its squared
                // deviation. For 2, 4 and 6, w = 56 - 144/3 = 8.
                for (var m = 1; m <= len; ++m)
                {
                    var p = len - m;
                    var val1 = sorted[p];
                    s2 += val1;
                    s1 += val1 * val1;

                    w = s1 - (s2 * s2) / m;

                    // p = 0 means the last class takes every value, which leaves no values for
                    // earlier classes.
                    if (p != 0)
                    {
                        for (var j = 2; j <= classesQuantity; ++j)
                        {
                            if (dispersions[len, j] >= w + dispersions[p, j - 1])
                            {
                                count[len, j] = p + 1;
                                dispersions[len, j] = w + dispersions[p, j - 1];
                            }
                        }
                    }
                }
                // After the loop w covers all len values, which is the cost of a single class.
                count[len, 1] = 1;
                dispersions[len, 1] = w;
            }

            //class ranges
            var breaks = new double[classesQuantity + 1];
            breaks[classesQuantity] = Round(IfNotNaN(end, sorted[capacity - 1]), ceiling: true);

            // Walks back from the full set: each step reads where the last class starts, places a
            // border midway between that class's first value and the value before it, and shrinks
            // k to the values before it.
            var k = capacity;
            for (var j = classesQuantity; j >= 2; --j)
            {
                // When no more than one value remains before all classes are placed, unused
                // leading slots are dropped; if breaks[j] already equals the rounded minimum, that
                // slot itself is kept for breaks[0] to overwrite, which avoids a duplicate lowest
                // border.
                if (k <= 1)
                {
                    var len = RealExtensions.Equal(breaks[j], Round(sorted[0], ceiling: false)) ? j : j - 1;
                    breaks = SubRange(breaks, len, breaks.Length - len);
                    break;
                }

                // id is the 0-based index of the last value in the previous class, because count
                // stores 1-based positions.
                var id = count[k, j] - 2;
                breaks[j - 1] = RoundAvg(sorted[id], sorted[id + 1], floor: true);
                k = count[k, j] - 1;
            }
            breaks[0] = Round(IfNotNaN(start, sorted[0]), ceiling: false);

            return breaks;
        }

        private static double[] SubRange(double[] breaks, int start, int length)
        {
            var result = new double[length];
            Array.Copy(breaks, start, result, 0, length);
            return result;
        }

        /// <summary>
        /// A NaN limit leaves that side open; given limits are inclusive.
        /// </summary>
        private static double[] CutAndSort(IEnumerable<double> values, double start, double end)
        {
            if (!double.IsNaN(start))
            {
                values = values.Where(v => v >= start);
            }
            if (!double.IsNaN(end))
            {
                values = values.Where(v => v <= end);
            }
            var sorted = values.OrderBy(x => x).ToArray();
            return sorted;
        }

        private static double IfNotNaN(double value, double fallback)
        {
            return double.IsNaN(value) ? fallback : value;
        }

        /// <summary>
        /// Rounds to two significant digits, up or down: for 1234 the factor is 10², so ceiling
        /// gives 1300 and floor 1200. Zero is returned as is because its logarithm is negative
        /// infinity.
        /// </summary>
        private static double Round(double x, bool ceiling)
        {
            if (x == 0) return x;
            var factor = (int)Math.Floor(Math.Log10(Math.Abs(x)) - 1);
            var float_part = x / Math.Pow(10, factor);
            return (ceiling ? Math.Ceiling(float_part) : Math.Floor(float_part)) * Math.Pow(10, factor);
        }

        /// <summary>
        /// Find an average number between two values, rounded to a coarse precision
        /// </summary>
        /// <param name="v1">First value</param>
        /// <param name="v2">Second value</param>
        /// <param name="floor">Floor it</param>
        private static double RoundAvg(double v1, double v2, bool floor)
        {
            var avg = v1 + (v2 - v1) / 2;
            var abs = Math.Abs(avg);
            // A zero average would make the logarithm infinite, so it is returned unrounded.
            if (abs < double.Epsilon)
            {
                return avg;
            }
            // Casting to int truncates toward zero, unlike the floor in Round, so averages of
            // magnitude 1 or more keep two significant digits, as 175 floors to 170, while smaller
            // ones keep only one, as 0.45 floors to 0.4.
            var factor = Math.Pow(10, (int)Math.Log10(abs) - 1);
            return (floor ? Math.Floor(avg / factor) : Math.Ceiling(avg / factor)) * factor;
        }
    }
}
