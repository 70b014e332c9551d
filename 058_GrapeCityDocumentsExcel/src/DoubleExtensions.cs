/*
 * Compares doubles with an absolute tolerance of 1E-10. Values that are within the tolerance count
 * as equal. The strict tests need both the raw order and a gap larger than the tolerance, so
 * 1.00000000001 against 1 counts as equal and not as greater.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class DoubleExtensions
    {
        public static bool IsGreaterThan(this double value, double v)
        {
            return value > v && Math.Abs(value - v) > 1E-10;
        }

        public static bool IsLessThan(this double value, double v)
        {
            return value < v && Math.Abs(value - v) > 1E-10;
        }

        public static bool IsApproxEqual(this double value, double v)
        {
            // The exact test comes first because infinities of the same sign differ by NaN, which
            // fails the tolerance check.
            return value == v || Math.Abs(value - v) <= 1E-10;
        }

        public static bool IsGreaterOrApproxEqual(this double value, double v)
        {
            return value.IsGreaterThan(v) || value.IsApproxEqual(v);
        }

        public static bool IsLessOrApproxEqual(this double value, double v)
        {
            return value.IsLessThan(v) || value.IsApproxEqual(v);
        }
        private const double Tolerance = 1E-10;

    }
}
