/*
 * Mirrors JavaScript's Number object with numeric limit constants, NaN and finiteness checks, and
 * string-to-number parsing. parseFloat defers to Functions.TryParse and maps failure to NaN.
 * parseInt sends base-16 input through a regular-expression match and other bases through
 * Convert.ToInt32, and turns any exception into NaN.
 */
using GrapeCity.DataVisualization.Chart;
using System;
using System.Runtime.CompilerServices;

namespace GrapeCity.DataVisualization.TypeScript
{
    public sealed class Number
    {
        /// <summary>
        /// The smallest positive subnormal double, the same value as double.Epsilon in .NET.
        /// </summary>
        public const double MIN_VALUE = 5e-324;
        public const double MAX_VALUE = 1.7976931348623157E+308;
        public const double NaN = double.NaN;
        public const double NEGATIVE_INFINITY = double.NegativeInfinity;
        public const double POSITIVE_INFINITY = double.PositiveInfinity;

        public static bool isNaN(double num)
        {
            return double.IsNaN(num);
        }

        /// <summary>
        /// 是否是有效的数字
        /// </summary>
        /// <param name="num">数字</param>
        public static bool isFinite(double num)
        {
            return (num != double.PositiveInfinity) && (num != double.NegativeInfinity);
        }

        /// <summary>
        /// Bases other than 16 reach Convert.ToInt32, which rejects any base except 2, 8, 10 and 16
        /// and any text it can't read, such as "12px". The catch turns those failures into NaN.
        /// </summary>
        public static double parseInt(string value, int fromBase = 10)
        {
            try
            {
                RegExpArray arr;

                if (fromBase == 16)
                {
                    arr = value.match("-?[0-9a-f]+");
                    if (arr == null)
                    {
                        return Functions.NaN;
                    }

                    return Int32.Parse(arr[1]);
                }

                return Convert.ToInt32(value, fromBase);
            }
            catch
            {
                return Functions.NaN;
            }
        }

        /// <summary>
        /// Unlike Functions.parseFloat(string), this does not trim trailing non-digit text, so
        /// "12px" yields NaN here.
        /// </summary>
        public static double parseFloat(string value)
        {
            double num;
            if (Functions.TryParse(value, out num))
            {
                return num;
            }

            return Functions.NaN;
        }
    }
}
