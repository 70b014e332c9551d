/*
 * Numeric helpers: a test for values that are, or parse as, numbers, dates or times, an angle from
 * coordinates, and snapping to whole numbers. It also has a tolerant comparison of doubles.
 * CompareDoubles decides equality for AreEqual, and it relies on RoundTo15Digits to judge values
 * that are very close.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class NumericHelper
    {
        /// <summary>
        /// DateTime and TimeSpan count as numeric. A string counts when it parses under the current
        /// culture as a double, a DateTime or a TimeSpan. Null, bool and every other type return
        /// false.
        /// </summary>
        public static bool IsNumeric(object obj)
        {
            if (obj is double || obj is float || obj is decimal || obj is long || obj is int || obj is short ||
                obj is sbyte || obj is ulong || obj is uint || obj is ushort || obj is byte || obj is DateTime ||
                obj is TimeSpan)
            {
                return true;
            }
            if (obj is string)
            {
                double num;
                if (double.TryParse(obj.ToString(), out num))
                {
                    return true;
                }
                DateTime dateTime;
                if (DateTime.TryParse(obj.ToString(), out dateTime))
                {
                    return true;
                }
                TimeSpan timeSpan;
                if (TimeSpan.TryParse(obj.ToString(), out timeSpan))
                {
                    return true;
                }
            }
            return false;
        }

        public static double SquareRoot(double value)
        {
            return Math.Sqrt(value);
        }

        /// <summary>
        /// The law of cosines gives the angle at the origin, which is then mapped into the point's
        /// quadrant (0 to 360 degrees). When x is 0 but y is not, the divisor is 0 and the result is
        /// not finite.
        /// </summary>
        public static double GetAngle(double x, double y, double radius)
        {
            if (x == 0.0 && y == 0.0)
            {
                return 0.0;
            }
            // When radius is sqrt(x^2+y^2), this reduces to |x|/radius, the cosine of the angle to
            // the x axis. For x=3, y=4 and r=5 it gives (9+25-16)/30 = 0.6, about 53.13 degrees.
            double num = ((x*x) + (radius*radius) - (y*y))/Math.Abs(2.0*x*radius);
            double num2 = 0.0;
            double num3 = Math.Acos(num)*180.0/3.1415926535897931;
            // Quadrant mapping with the same magnitudes: (-3,4) gives 126.87, (-3,-4) gives
            // 233.13, and (3,-4) gives 306.87.
            if (x < 0.0 && y >= 0.0)
            {
                num3 = 180.0 - num3;
            }
            else if (x < 0.0 && y < 0.0)
            {
                num2 = 180.0;
            }
            else if (x > 0.0 && y < 0.0)
            {
                num3 = 360.0 - num3;
            }
            return num3 + num2;
        }

        /// <summary>
        /// The ceiling is checked before the floor. With num2 = 1e-6, 2.9999999 gives 3 and 2.5 is
        /// returned unchanged.
        /// </summary>
        public static double RoundToNearby(double i, double num2)
        {
            if (Math.Abs(Math.Ceiling(i) - i) < num2)
            {
                return Math.Ceiling(i);
            }
            if (Math.Abs(Math.Floor(i) - i) < num2)
            {
                return Math.Floor(i);
            }
            return i;
        }

        public static bool AreEqual(double double1, double double2)
        {
            return CompareDoubles(double1, double2) == 0;
        }

        /// <summary>
        /// Returns -1, 0 or 1. When neither operand is zero and they differ by less than
        /// (|a|+|b|)/1e8, the operands count as equal if they match to 15 significant digits. For
        /// 0.1+0.2 against 0.3, the gap is about 5.5e-17 against a threshold of 4e-9, and both
        /// sides round to 0.3, so the result is 0. A zero operand is compared exactly, and NaN
        /// falls through to -1.
        /// </summary>
        internal static int CompareDoubles(double double1, double double2)
        {
            double value = double1 - double2;
            if (value == 0.0)
            {
                return 0;
            }
            if (double1 != 0.0 && double2 != 0.0)
            {
                double num = (Math.Abs(double1) + Math.Abs(double2))/1E+08;
                // A threshold of zero means it underflowed for tiny magnitudes, so the rounding
                // test still runs.
                if (num == 0.0 || Math.Abs(value) < num)
                {
                    if (RoundTo15Digits(double1) == RoundTo15Digits(double2))
                    {
                        return 0;
                    }
                }
            }
            if (value > 0.0)
            {
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Formats with G15 and parses back under the current culture, so 0.30000000000000004
        /// becomes 0.3. NaN, infinities and zero are returned unchanged.
        /// </summary>
        public static double RoundTo15Digits(double num)
        {
            if (double.IsNaN(num) || double.IsInfinity(num) || num == 0.0)
            {
                return num;
            }
            return double.Parse(num.ToString("G15"));
        }
    }
}
