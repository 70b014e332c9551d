/*
 * Mirrors the JavaScript Math object on top of System.Math, so translated code can call the same
 * lower-case names. Most methods take nullable doubles and replace a missing value with 0 before
 * calling the matching System.Math routine, so null behaves like 0 rather than producing NaN. The
 * public max and min overloads scan their inputs themselves. They return NaN as soon as any input
 * is NaN, and because they start from negative or positive infinity, an empty input yields that
 * infinity. The constant fields are filled once by the static constructor, and random draws from
 * one shared Random instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.DataVisualization.TypeScript
{
    public static class Math
    {
        /// <summary>
        /// Created once and reused, so successive calls continue a single pseudo-random sequence
        /// instead of reseeding on each call.
        /// </summary>
        private static readonly Random _random = new Random();

        /// <summary>
        /// These are readonly rather than const and are assigned in the static constructor at the
        /// end of the class.
        /// </summary>
        public static readonly double E;
        public static readonly double PI;
        public static readonly double LN2;
        public static readonly double LN10;
        public static readonly double LOG2E;
        public static readonly double LOG10E;
        public static readonly double SQRT1_2;
        public static readonly double SQRT2;

        #region abs
        public static double abs(int v)
        {
            return System.Math.Abs(v);
        }

        /// <summary>
        /// The null-to-0 substitution recurs in every nullable overload below, so abs(null) is 0.
        /// </summary>
        public static double abs(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Abs(v.Value);
        }
        #endregion

        #region acos

        public static double acos(int v)
        {
            return System.Math.Acos(v);
        }

        /// <summary>
        /// acos(null) becomes acos(0), which is PI/2; inputs outside [-1, 1] give NaN from
        /// System.Math.Acos.
        /// </summary>
        public static double acos(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Acos(v.Value);
        }
        #endregion

        #region acosh

        public static double acosh(int v)
        {
            return System.Math.Cosh(v);
        }

        public static double acosh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Cosh(v.Value);
        }

        #endregion

        #region asin

        public static double asin(int v)
        {
            return System.Math.Asin(v);
        }

        /// <summary>
        /// asin(null) gives 0; inputs outside [-1, 1] give NaN.
        /// </summary>
        public static double asin(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Asin(v.Value);
        }
        #endregion

        #region asinh

        public static double asinh(int v)
        {
            return System.Math.Sinh(v);
        }

        public static double asinh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Sinh(v.Value);
        }
        #endregion

        #region atan

        public static double atan(int v)
        {
            return System.Math.Atan(v);
        }

        /// <summary>
        /// The result lies in [-PI/2, PI/2].
        /// </summary>
        public static double atan(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Atan(v.Value);
        }
        #endregion

        #region atanh

        public static double atanh(int v)
        {
            return System.Math.Tanh(v);
        }

        public static double atanh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Tanh(v.Value);
        }
        #endregion

        /// <summary>
        /// Takes y before x, like System.Math.Atan2, and returns an angle in [-PI, PI]; atan2(null,
        /// null) becomes Atan2(0, 0), which is 0.
        /// </summary>
        public static double atan2(double? y, double? x)
        {
            if (!y.HasValue)
            {
                y = 0;
            }

            if (!x.HasValue)
            {
                x = 0;
            }

            return System.Math.Atan2(y.Value, x.Value);

        }

        #region ceil

        /// <summary>
        /// Rounds toward positive infinity, e.g. ceil(-1.5) is -1 and ceil(1.2) is 2.
        /// </summary>
        public static double ceil(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Ceiling(v.Value);
        }

        /// <summary>
        /// An int is already whole, so it is returned unchanged and keeps the int return type.
        /// </summary>
        public static int ceil(int v)
        {
            return v;
        }
        #endregion

        #region cos
        /// <param name="v">以弧度为单位的一个数字。</param>
        public static double cos(int v)
        {
            return System.Math.Cos(v);
        }

        /// <summary>
        /// Overload resolution prefers this exact match for plain double arguments; a double?
        /// argument binds to the overload below.
        /// </summary>
        public static double cos(double v)
        {
            return System.Math.Cos(v);
        }

        public static double cos(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Cos(v.Value);
        }
        #endregion

        public static double cosh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Cosh(v.Value);
        }

        /// <summary>
        /// exp(null) becomes exp(0), which is 1.
        /// </summary>
        public static double exp(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Exp(v.Value);
        }

        #region floor

        /// <summary>
        /// Rounds toward negative infinity, e.g. floor(-1.5) is -2.
        /// </summary>
        public static double floor(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Floor(v.Value);
        }

        public static int floor(int v)
        {
            return v;
        }
        #endregion

        /// <summary>
        /// log(null) becomes log(0), which System.Math.Log returns as negative infinity; negative
        /// inputs give NaN.
        /// </summary>
        public static double log(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Log(v.Value);
        }

        /// <summary>
        /// Base-10 logarithm with the same edge cases as log, e.g. log10(1000) is 3.
        /// </summary>
        public static double log10(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Log10(v.Value);
        }

        #region max
        /// <summary>
        /// Starting from negative infinity means max() with no arguments returns negative infinity.
        /// Null entries count as 0, and the first NaN ends the scan with NaN. For example, max(3,
        /// null, -2) is 3 and max(-5, null) is 0.
        /// </summary>
        public static double max(params double?[] values)
        {
            double res = double.NegativeInfinity;
            for (int i = 0; i < values.Length; i++)
            {
                var v = values[i];
                var d = !v.HasValue ? 0 : v.Value;
                if (double.IsNaN(d))
                {
                    return Functions.NaN;
                }

                // The strict comparison keeps the earlier value on ties, so between 0 and -0 the
                // one seen first wins.
                res = d > res ? d : res;
            }

            return res;
        }

        /// <summary>
        /// The same scan without null handling; as a params array, it also accepts an existing
        /// double[] directly.
        /// </summary>
        public static double max(params double[] values)
        {
            double res = double.NegativeInfinity;
            for (int i = 0; i < values.Length; i++)
            {
                var v = values[i];
                if (double.IsNaN(v))
                {
                    return Functions.NaN;
                }

                res = v > res ? v : res;
            }

            return res;
        }

        /// <summary>
        /// List form of the same scan; an empty list gives negative infinity.
        /// </summary>
        public static double max(List<double> values)
        {
            double res = double.NegativeInfinity;
            foreach (var v in values)
            {
                if (double.IsNaN(v))
                {
                    return Functions.NaN;
                }

                res = v > res ? v : res;
            }

            return res;
        }
        /// <summary>
        /// NaN handling is left to System.Math.Max, which returns NaN if either argument is NaN.
        /// </summary>
        internal static double max(double a, double b)
        {
            return System.Math.Max(a, b);
        }

        /// <summary>
        /// Takes the larger of the two pair maxima, e.g. (1, 7, 4, 2) gives Max(7, 4) = 7.
        /// </summary>
        internal static double max(double a, double b, double c, double d)
        {
            var x = System.Math.Max(a, b);
            var y = System.Math.Max(c, d);
            
            return System.Math.Max(x, y);
        }
        #endregion

        #region min
        /// <summary>
        /// Mirror of max: starting from positive infinity, no arguments gives positive infinity.
        /// Null counts as 0 and NaN short-circuits, e.g. min(3, null, 5) is 0.
        /// </summary>
        public static double min(params double?[] values)
        {
            double res = double.PositiveInfinity;
            for (var i = 0; i < values.Length; i++)
            {
                var v = values[i];
                var d = !v.HasValue ? 0 : v.Value;
                if (double.IsNaN(d))
                {
                    return Functions.NaN;
                }

                res = d < res ? d : res;
            }

            return res;
        }

        /// <summary>
        /// Same scan over plain doubles, returning NaN on the first NaN entry.
        /// </summary>
        public static double min(params double[] values)
        {
            double res = double.PositiveInfinity;
            for (var i = 0; i < values.Length; i++)
            {
                var v = values[i];
                if (double.IsNaN(v))
                {
                    return Functions.NaN;
                }

                res = v < res ? v : res;
            }

            return res;
        }

        /// <summary>
        /// List form; an empty list gives positive infinity.
        /// </summary>
        public static double min(List<double> values)
        {
            double res = double.PositiveInfinity;
            foreach (var v in values)
            {
                if (double.IsNaN(v))
                {
                    return Functions.NaN;
                }

                res = v < res ? v : res;
            }

            return res;
        }
        /// <summary>
        /// Compares ints but returns the smaller one widened to double.
        /// </summary>
        internal static double min(int a, int b)
        {
            return System.Math.Min(a, b);
        }
        internal static double min(double a, double b)
        {
            return System.Math.Min(a, b);
        }
        /// <summary>
        /// Takes the smaller of the two pair minima, e.g. (5, 2, 8, 3) gives Min(2, 3) = 2.
        /// </summary>
        internal static double min(double a, double b, double c, double d)
        {
            var x = System.Math.Min(a, b);
            var y = System.Math.Min(c, d);

            return System.Math.Min(x, y);
        }
        #endregion

        /// <summary>
        /// A null exponent becomes 0, so pow(x, null) is 1 for ordinary x. A null base becomes 0,
        /// so pow(null, -1) is positive infinity.
        /// </summary>
        public static double pow(double? x, double? y)
        {
            if (!x.HasValue)
            {
                x = 0;
            }

            if (!y.HasValue)
            {
                y = 0;
            }

            return System.Math.Pow(x.Value, y.Value);

        }

        /// <summary>
        /// 生成一个 [0-1) 之间的随机数。
        /// </summary>
        public static double random()
        {
           return _random.NextDouble();
        }

        /// <summary>
        /// Uses AwayFromZero instead of .NET's default round-half-to-even, so round(2.5) is 3
        /// rather than 2 and round(-2.5) is -3.
        /// </summary>
        public static double round(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Round(v.Value, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Returns -1, 0 or 1 as a double; System.Math.Sign throws ArithmeticException for a NaN
        /// input.
        /// </summary>
        public static double sign(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Sign(v.Value);
        }

        #region sin

        /// <param name="v">以弧度为单位的一个数值。</param>
        public static double sin(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Sin(v.Value);

        }
        #endregion

        public static double sinh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Sinh(v.Value);
        }

        #region sqrt
        public static double sqrt(int v)
        {
            return System.Math.Sqrt(v);
        }

        /// <summary>
        /// The square root of a negative number is NaN; null gives 0.
        /// </summary>
        public static double sqrt(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Sqrt(v.Value);
        }
        #endregion

        public static double tan(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Tan(v.Value);
        }

        public static double tanh(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Tanh(v.Value);
        }

        /// <summary>
        /// Drops the fractional part toward zero, e.g. trunc(-2.7) is -2 where floor gives -3.
        /// </summary>
        public static double trunc(double? v)
        {
            if (!v.HasValue)
            {
                v = 0;
            }

            return System.Math.Truncate(v.Value);
        }
        /// <summary>
        /// Runs once before the class is first used. E and PI are copied from System.Math, and the
        /// other six constants are double literals.
        /// </summary>
        static Math()
        {
            E = System.Math.E;
            PI = System.Math.PI;
            LN2 = 0.6931471805599453;
            LN10 = 2.302585092994046;
            LOG2E = 1.4426950408889634;
            LOG10E = 0.4342944819032518;
            SQRT1_2 = 0.7071067811865476;
            SQRT2 = 1.4142135623730951;
        }
    }
}
