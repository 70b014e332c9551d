/*
 * Computes the numeric pieces of a value-axis scale: filling in or widening minimum and maximum
 * bounds, snapping them outward to multiples of the major unit or to powers of the log base,
 * choosing major and minor units, and applying small conditional offsets and lower limits.
 * Double.MaxValue passed as a minimum and Double.MinValue passed as a maximum act as markers for a
 * bound that has no value yet. Every method except GenerateUniqueId is a pure function of its
 * arguments; that one reads a per-thread flag and a random source.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AxisScaling
    {
        /// <summary>
        /// ThreadStatic gives each thread its own copy, starting false, so setting SequentialSearch
        /// on one thread does not change id generation on others.
        /// </summary>
        [ThreadStatic]
        private static bool sequentialSearch;

        /// <summary>
        /// Returns the minimum bound to use. On a logarithmic axis a missing or non-positive
        /// minimum is derived from the maximum: maximum missing or ≤ 0 gives 1, below 1 gives
        /// maximum / logBase (0.5 with base 10 → 0.05), exactly 1 gives 1 / logBase, above 1 gives
        /// 1. On a linear axis a missing minimum becomes 0 when the maximum is missing or positive,
        /// −1 when it is 0 and twice the maximum when it is negative (−3 → −6).
        /// </summary>
        public static double AdjustMaximum(double minimum, double maximum, bool isLogarithmic, double logBase, bool hasData, bool isFixed)
        {
            if(isLogarithmic == true)
            {
                if(minimum == Double.MaxValue || minimum <= (double)0)
                {
                    if(maximum == Double.MinValue || maximum <= (double)0)
                    {
                        minimum = (double)1;
                        return minimum;
                    }
                    else if(maximum < (double)1)
                    {
                        minimum = maximum / logBase;
                        return minimum;
                    }
                    else if(maximum == (double)1)
                    {
                        minimum = (double)1 / logBase;
                        return minimum;
                    }
                    else if((double)1 < maximum)
                    {
                        minimum = (double)1;
                        return minimum;
                    }
                }
                else if (maximum <= minimum && maximum != Double.MinValue && !(maximum <= (double)0))
                {
                    if(maximum < (double)1 && hasData != false && !isFixed)
                    {
                        minimum = maximum / logBase;
                        return minimum;
                    }
                    else if(maximum == (double)1 && hasData != false && !isFixed)
                    {
                        minimum = (double)1 / logBase;
                        return minimum;
                    }
                    else if((double)1 < maximum && (hasData || !isFixed))
                    {
                        minimum = 1;
                        return minimum;
                    }
                }
            }
            else if(minimum == Double.MaxValue)
            {
                if(maximum == Double.MinValue)
                {
                    minimum = (double)0;
                    return minimum;
                }
                else if(maximum < (double)0)
                {
                    minimum = 2 * maximum;
                    return minimum;
                }
                else if(maximum == (double)0)
                {
                    minimum = -1;
                    return minimum;
                }
                else if((double)0 < maximum)
                {
                    minimum = (double)0;
                    return minimum;
                }
            }
            else if(maximum <= minimum && maximum != Double.MinValue)
            {
                if(maximum < (double)0 && hasData != false && !isFixed)
                {
                    minimum = 2 * maximum;
                    return minimum;
                }
                else if(maximum == (double)0 && hasData != false && !isFixed)
                {
                    minimum = -1;
                    return minimum;
                }
                else if((double)0 < maximum)
                {
                    if(hasData || !isFixed)
                    {
                        minimum = (double)0;
                        return minimum;
                    }
                }
            }
            return minimum;
        }

        /// <summary>
        /// Returns the maximum bound, rebuilt only when maximum ≤ minimum. Log: minimum &lt; 1
        /// gives 1, = 1 gives logBase, &gt; 1 gives minimum × logBase (20 with base 10 → 200).
        /// Linear: minimum &lt; 0 gives 0, = 0 gives 1, &gt; 0 gives 2 × minimum (4 → 8). A valid
        /// pair keeps its maximum.
        /// </summary>
        public static double AdjustMinimum(double minimum, double maximum, bool isLogarithmic, double logBase)
        {
            if(isLogarithmic == true)
            {
                if(maximum <= minimum)
                {
                    if(minimum < (double)1)
                    {
                        maximum = (double)1;
                        return maximum;
                    }
                    else if(minimum == (double)1)
                    {
                        maximum = logBase;
                        return maximum;
                    }
                    else if((double)1 < minimum)
                    {
                        maximum = minimum * logBase;
                        return maximum;
                    }
                }
            }
            else if(maximum <= minimum)
            {
                if(minimum < (double)0)
                {
                    maximum = (double)0;
                    return maximum;
                }
                else if(minimum == (double)0)
                {
                    maximum = (double)1;
                    return maximum;
                }
                else if((double)0 < minimum)
                {
                    maximum = 2 * minimum;
                    return maximum;
                }
            }
            return maximum;
        }

        /// <summary>
        /// Returns a minimum; only a missing one is replaced, by 0 when the maximum is missing too,
        /// otherwise by the maximum less 0.5 on a linear axis (3 → 2.5) or by the maximum itself on
        /// a log axis.
        /// </summary>
        public static double ResolveMaximum(double minimum, double maximum, bool isLogarithmic)
        {
            if(minimum == Double.MaxValue)
            {
                if(maximum == Double.MinValue)
                {
                    minimum = (double)0;
                    return minimum;
                }
                else
                {
                    minimum = maximum - (isLogarithmic == true ? (double)0 : 0.5);
                    return minimum;
                }
            }
            return minimum;
        }

        /// <summary>
        /// Returns a maximum; when maximum ≤ minimum it becomes minimum + 0.5 on a linear axis (2 →
        /// 2.5) or the minimum on a log axis.
        /// </summary>
        public static double ResolveMinimum(double minimum, double maximum, bool isLogarithmic)
        {
            if(maximum <= minimum)
            {
                maximum = minimum + (isLogarithmic == true ? (double)0 : 0.5);
            }
            return maximum;
        }

        /// <summary>
        /// Returns a minimum pulled toward the baseline when both bounds lie above it. Linear, both
        /// positive: a narrow pair (maximum ≤ 1.2 × minimum) moves the minimum down by half the
        /// spread, e.g. 100..110 gives 95; a wider pair drops it to 0, e.g. 10..50 gives 0. Log,
        /// both above 1: the minimum becomes 1.
        /// </summary>
        public static double ClampMaximum(double minimum, double maximum, bool isLogarithmic, double logBase)
        {
            if(isLogarithmic == true)
            {
                if((double)1 < minimum && (double)1 < maximum)
                {
                    minimum = (double)1;
                    return minimum;
                }
            }
            else if((double)0 < minimum && (double)0 < maximum)
            {
                if(maximum <= 1.2 * minimum)
                {
                    minimum -= 0.5 * (maximum - minimum);
                    return minimum;
                }
                else
                {
                    minimum = (double)0;
                    return minimum;
                }
            }
            return minimum;
        }

        /// <summary>
        /// Mirror of ClampMaximum below the baseline, returning a maximum. Linear, both negative:
        /// when 1.2 × maximum ≤ minimum the maximum rises by half the spread, e.g. −110..−100 gives
        /// −95; otherwise it becomes 0, e.g. −50..−10 gives 0. Log, both below 1: the maximum
        /// becomes 1.
        /// </summary>
        public static double ClampMinimum(double minimum, double maximum, bool isLogarithmic, double logBase)
        {
            if(isLogarithmic == true)
            {
                if(minimum < (double)1 && maximum < (double)1)
                {
                    maximum = (double)1;
                    return maximum;
                }
            }
            else if(minimum < (double)0 && maximum < (double)0)
            {
                if(1.2 * maximum <= minimum)
                {
                    maximum += 0.5 * (maximum - minimum);
                    return maximum;
                }
                else
                {
                    maximum = (double)0;
                    return maximum;
                }
            }
            return maximum;
        }

        /// <summary>
        /// Rounds the minimum down. Log: to the largest power of logBase not above it (250 with
        /// base 10 → 100); a non-positive minimum makes Math.Log return −∞ or NaN, giving 0 or NaN.
        /// Linear: to a multiple of majorUnit (7 with unit 2 → 6).
        /// </summary>
        public static double FloorToStep(double minimum, double maximum, double majorUnit, bool isLogarithmic, double logBase, bool isFixed)
        {
            double original = minimum;
            if(isLogarithmic == true)
            {
                minimum = Math.Pow(logBase, Math.Floor(Math.Log(minimum, logBase)));
                return minimum;
            }
            else
            {
                minimum = Math.Floor(minimum / majorUnit) * majorUnit;
                // A minimum already on a multiple gets one extra step down (6 with unit 2 → 4),
                // except when it is zero or the axis is fixed.
                if(original == minimum && original != (double)0 && !isFixed)
                {
                    minimum -= majorUnit;
                    return minimum;
                }
            }
            return minimum;
        }

        /// <summary>
        /// Same as CeilToStepWithOffset with addOne false.
        /// </summary>
        public static double CeilToStep(double minimum, double maximum, double majorUnit, bool isLogarithmic, double logBase, bool isFixed)
        {
            return AxisScaling.CeilToStepWithOffset(minimum, maximum, majorUnit, isLogarithmic, logBase, false, isFixed);
        }

        /// <summary>
        /// Rounds the maximum up. Log: to the smallest power of logBase not below it (250 with base
        /// 10 → 1000). Linear: ceil(maximum / majorUnit) steps of majorUnit, or of majorUnit + 1
        /// when addOne is set: 7 with unit 2 gives 4 × 2 = 8, or 4 × 3 = 12 with addOne.
        /// </summary>
        public static double CeilToStepWithOffset(double minimum, double maximum, double majorUnit, bool isLogarithmic, double logBase, bool addOne, bool isFixed)
        {
            double original = maximum;
            if(isLogarithmic == true)
            {
                maximum = Math.Pow(logBase, Math.Ceiling(Math.Log(maximum, logBase)));
                return maximum;
            }
            else
            {
                maximum = Math.Ceiling(maximum / majorUnit) * (addOne == true ? majorUnit + (double)1 : majorUnit);
                // When rounding left the value unchanged (8 with unit 2) and the axis is not
                // fixed, one more majorUnit is added, giving 10; unlike FloorToStep, zero is not
                // excluded, so 0 becomes majorUnit.
                if(original == maximum && !isFixed)
                {
                    maximum += majorUnit;
                    return maximum;
                }
            }
            return maximum;
        }

        /// <summary>
        /// Shifts the value down by half a unit only when apply is true; AddHalf below is the
        /// upward counterpart.
        /// </summary>
        public static double SubtractHalf(double value, bool apply)
        {
            if(apply == true)
            {
                value -= 0.5;
                return value;
            }
            return value;
        }

        public static double AddHalf(double value, bool apply)
        {
            if(apply == true)
            {
                value += 0.5;
                return value;
            }
            return value;
        }

        /// <summary>
        /// When apply is true the value is raised to at least limit (3 with limit 5 → 5); the two
        /// methods after this one perform the same Math.Max step.
        /// </summary>
        public static double ApplyMinimumFloor(double value, bool apply, double limit)
        {
            if(apply == true)
            {
                value = Math.Max(value, limit);
                return value;
            }
            return value;
        }

        public static double ApplyMinimumCeiling(double value, bool apply, double limit)
        {
            if(apply == true)
            {
                value = Math.Max(value, limit);
                return value;
            }
            return value;
        }

        public static double ApplyMinimumBound(double value, bool apply, double limit)
        {
            if(apply == true)
            {
                value = Math.Max(value, limit);
                return value;
            }
            return value;
        }

        /// <summary>
        /// A fixed axis returns fixedUnit as is. Otherwise the power of ten at or below the range
        /// is scaled by where r = range / power falls in [1, 10): r ≤ 1.6 divides by 5, r ≤ 4
        /// halves, r &gt; 8 doubles, values between keep it. Examples: range 12 → 2, 35 → 5, 60 →
        /// 10, 90 → 20.
        /// </summary>
        public static double ComputeMajorUnit(double minimum, double maximum, bool isLogarithmic, double minimumUnit, bool isFixed, double fixedUnit)
        {
            double range = Math.Abs(maximum - minimum);
            double unit;
            if(isFixed == true)
            {
                unit = fixedUnit;
            }
            else
            {
                unit = Math.Pow(10, Math.Floor(Math.Log(range, 10)));
                if(range / unit <= 1.6)
                {
                    unit /= 5;
                }
                else if(range / unit <= 4)
                {
                    unit /= 2;
                }
                else if(range / unit > 8)
                {
                    unit *= 2;
                }
                // Only linear axes are held to minimumUnit. A zero range makes the power 0 and
                // every ratio test false on NaN, so a linear axis then gets the larger of 0 and
                // minimumUnit and a log axis gets 0.
                if(!isLogarithmic)
                {
                    unit = Math.Max(unit, minimumUnit);
                }
            }
            return unit;
        }

        /// <summary>
        /// The minor unit equals the major unit on a log axis and is a fifth of it on a linear one
        /// (5 → 1).
        /// </summary>
        public static double ComputeMinorUnit(double minimum, double maximum, double majorUnit, bool isLogarithmic)
        {
            double minorUnit;
            if(isLogarithmic == true)
            {
                minorUnit = majorUnit;
            }
            else
            {
                minorUnit = majorUnit / 5;
            }
            return minorUnit;
        }

        /// <summary>
        /// Returns unit unchanged; minimum and maximum are ignored.
        /// </summary>
        public static double IdentityScale(double minimum, double maximum, double unit)
        {
            return unit;
        }

        public static bool SequentialSearch { get => sequentialSearch; set => sequentialSearch = value; }

        /// <summary>
        /// Returns an eight-digit id not in usedIds, which is only read, so the caller must record
        /// the id itself. Sequential mode tries 10000000 upward for at most 10000 candidates and
        /// stops at the first free one; otherwise ids are drawn between lower and upper until a
        /// free one appears.
        /// </summary>
        public static int GenerateUniqueId(HashSet<int> usedIds)
        {
            var lower = 10000000;
            var upper = 99999999;
            var id = 0;

            if (AxisScaling.SequentialSearch)
            {
                for (int i = 0; i < 10000; i++)
                {
                    id = lower + i;
                    if (!usedIds.Contains(id)) break;
                }
            }
            else
            {
                var random = RandomProvider.GetRandom();
                do
                {
                    id = random.Next(lower, upper);
                } while (usedIds.Contains(id));
            }

            return id;
        }
    }
}
