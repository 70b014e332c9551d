using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Number helpers of the functions: powers of ten, rounding that forgives the last bits of a
    /// double, factorials and hash mixing.
    /// </summary>
    internal static class MathOptimizer
    {
        internal static readonly double[] TenPositiveExponents = CreateTenExponents();

        /// <summary>
        /// n! for n from 0 to 170 (171! overflows a double).
        /// </summary>
        internal static readonly double[] FactorialPrecalculatedValues = CreateFactorials();

        private static double[] CreateTenExponents()
        {
            var result = new double[309];
            for (int i = 0; i < result.Length; i++)
                result[i] = double.Parse("1E" + i, System.Globalization.CultureInfo.InvariantCulture);
            return result;
        }

        private static double[] CreateFactorials()
        {
            var result = new double[171];
            result[0] = 1;
            for (int i = 1; i < result.Length; i++)
                result[i] = result[i - 1] * i;
            return result;
        }

        internal static double TenExponent(int exponent)
        {
            if (exponent >= 0)
                return exponent < TenPositiveExponents.Length ? TenPositiveExponents[exponent] : double.PositiveInfinity;
            return -exponent < TenPositiveExponents.Length ? 1 / TenPositiveExponents[-exponent] : 0;
        }

        internal static void MultiplyBy10Exp(ref double value, int exponent)
        {
            if (exponent >= 0)
            {
                while (exponent >= TenPositiveExponents.Length)
                {
                    value *= TenPositiveExponents[TenPositiveExponents.Length - 1];
                    exponent -= TenPositiveExponents.Length - 1;
                }
                value *= TenPositiveExponents[exponent];
            }
            else
            {
                exponent = -exponent;
                while (exponent >= TenPositiveExponents.Length)
                {
                    value /= TenPositiveExponents[TenPositiveExponents.Length - 1];
                    exponent -= TenPositiveExponents.Length - 1;
                }
                value /= TenPositiveExponents[exponent];
            }
        }

        /// <summary>
        /// The decimal exponent of a positive value: 3 for 1234.5, -2 for 0.05. hi is the upper word
        /// of the value's bits without the sign.
        /// </summary>
        internal static int GetExponent(uint hi, ref double value)
        {
            return ExtractExponent(ref value);
        }

        internal static int ExtractExponent(ref double value)
        {
            double abs = Math.Abs(value);
            if (abs == 0 || double.IsNaN(abs) || double.IsInfinity(abs))
                return 0;
            int exponent = (int)Math.Floor(Math.Log10(abs));
            // Log10 can be one off near powers of ten.
            if (TenExponent(exponent) > abs)
                exponent--;
            else if (TenExponent(exponent + 1) <= abs)
                exponent++;
            return exponent;
        }

        /// <summary>
        /// True when the two values differ only in their last bits (15 significant digits agree).
        /// </summary>
        internal static bool ApproxEqual(double a, double b)
        {
            if (a == b)
                return true;
            double diff = Math.Abs(a - b);
            double scale = Math.Max(Math.Abs(a), Math.Abs(b));
            return diff <= scale * 1E-15;
        }

        internal static double ApproxFloor(double value)
        {
            double rounded = Math.Round(value);
            return ApproxEqual(rounded, value) ? rounded : Math.Floor(value);
        }

        internal static double ApproxCeiling(double value)
        {
            double rounded = Math.Round(value);
            return ApproxEqual(rounded, value) ? rounded : Math.Ceiling(value);
        }

        internal static double Floor(double value) => ApproxFloor(value);

        /// <summary>
        /// Rounds value down (towards minus infinity) at digits decimals.
        /// </summary>
        internal static void Floor(ref double value, int digits)
        {
            double scaled = value;
            MultiplyBy10Exp(ref scaled, digits);
            scaled = ApproxFloor(scaled);
            MultiplyBy10Exp(ref scaled, -digits);
            value = scaled;
        }

        internal static double Ceiling(double value) => ApproxCeiling(value);

        /// <summary>
        /// Cuts value after digits decimals, towards zero (digits may be negative).
        /// </summary>
        internal static void Truncate(ref double value, int digits)
        {
            double scaled = value;
            MultiplyBy10Exp(ref scaled, digits);
            scaled = scaled < 0 ? -ApproxFloor(-scaled) : ApproxFloor(scaled);
            MultiplyBy10Exp(ref scaled, -digits);
            value = scaled;
        }

        /// <summary>
        /// Rounds away from zero (ROUNDUP) or towards zero (ROUNDDOWN) at count decimals.
        /// </summary>
        internal static double RoundUpOrDown(double value, int count, bool isRoundUp)
        {
            double scaled = Math.Abs(value);
            MultiplyBy10Exp(ref scaled, count);
            scaled = isRoundUp ? ApproxCeiling(scaled) : ApproxFloor(scaled);
            MultiplyBy10Exp(ref scaled, -count);
            return value < 0 ? -scaled : scaled;
        }

        internal static double Pow(double x, double y) => Math.Pow(x, y);

        /// <summary>
        /// x^y as a sheet computes it: +infinity stands for #NUM! (0^0, a negative base with a
        /// fractional power, overflow), -infinity for #DIV/0! (0 to a negative power).
        /// </summary>
        internal static double Power(double x, double y)
        {
            if (y == 0)
                return x == 0 ? double.PositiveInfinity : 1;
            if (x == 0 && y < 0)
                return double.NegativeInfinity;
            double result = Math.Pow(x, y);
            if (double.IsNaN(result) || double.IsInfinity(result))
                return double.PositiveInfinity;
            return result;
        }

        internal static double Factorial(int n)
        {
            if (n < 0)
                return double.NaN;
            return n < FactorialPrecalculatedValues.Length ? FactorialPrecalculatedValues[n] : double.PositiveInfinity;
        }

        internal static int DivRem(int a, int b, out int remainder)
        {
            remainder = a % b;
            return a / b;
        }

        /// <summary>
        /// The count of decimal digits of the integer part of value (at least 1).
        /// </summary>
        internal static int GetDecimalDigits(double value)
        {
            value = Math.Floor(Math.Abs(value));
            int digits = 1;
            while (value >= 10.0)
            {
                value /= 10.0;
                digits++;
            }
            return digits;
        }

        /// <summary>
        /// Splits number into its whole part and the nearest fraction whose denominator has at most
        /// digits digits (through FractionMath.ToFraction); a fraction that rounds up to one is
        /// carried into the whole part.
        /// </summary>
        internal static void DoubleToFraction(double number, int digits, out long whole, out long numerator, out long denominator)
        {
            whole = (long)number;
            GrapeCity.Documents.Excel.FractionMath.ToFraction(Math.Abs(number - whole), digits, out uint n, out uint d);
            numerator = n;
            denominator = d;
            if (numerator == denominator)
            {
                whole += number < 0 ? -1 : 1;
                numerator = 0;
            }
        }

        internal static ulong DivRem(ulong a, ulong b, out ulong remainder)
        {
            remainder = a % b;
            return a / b;
        }

        /// <summary>One hash of two (FNV-1a offset and prime over both).</summary>
        internal static int Combine(int h1, int h2) => unchecked(((-2128831035 ^ h1) * 16777619 ^ h2) * 16777619);

        internal static int ComputeHash(int h)
        {
            unchecked
            {
                return (int)((uint)h * 2654435761u);
            }
        }

        internal static int ComputeHash(int h1, int h2)
        {
            unchecked
            {
                return ((h1 << 5) + h1) ^ h2;
            }
        }

        internal static int ComputeHash(int h1, int h2, int h3) => ComputeHash(ComputeHash(h1, h2), h3);

        internal static int ComputeHash(int h, ref double value) => ComputeHash(h, value.GetHashCode());

        /// <summary>
        /// FNV-1a over the hash codes of the items.
        /// </summary>
        internal static int CalculateFnvHashCode<T>(T[] items)
        {
            unchecked
            {
                uint hash = 2166136261;
                if (items != null)
                {
                    foreach (var item in items)
                    {
                        hash ^= (uint)(item?.GetHashCode() ?? 0);
                        hash *= 16777619;
                    }
                }
                return (int)hash;
            }
        }
    }
}
