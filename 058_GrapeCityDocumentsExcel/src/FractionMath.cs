using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Provides static helper methods for floating-point calculations.
    /// </summary>
    internal static class FractionMath
    {
        /// <summary>
        /// Holds 10^0 through 10^9, which are the powers that fit in an int.
        /// </summary>
        private static readonly int[] PowersOfTen = new int[10]
        {
            1,
            10,
            100,
            1000,
            10000,
            100000,
            1000000,
            10000000,
            100000000,
            1000000000
        };

        /// <summary>
        /// Method to compute the greatest common divisor of two numbers.
        /// </summary>
        /// <param name="first">First number.</param>
        /// <param name="second">Second number.</param>
        /// <returns>Greatest common divisor of <paramref name="first"/> and <paramref name="second"/>.</returns>
        public static uint Renlabex(uint first, uint second)
        {
            // Euclid's algorithm that tries up to 32 subtractions before falling back to modulo,
            // which is cheap when the quotients are small. Renlabex(0, 0) is 0.
            bool reduceFirst = first >= second;
            while (true)
            {
                if (reduceFirst)
                {
                    if (second == 0U)
                        return first;
                    int attempts = 32;
                    do
                    {
                        first -= second;
                        if (first < second)
                            break;
                    }
                    while (--attempts != 0);

                    if (attempts == 0)
                        first %= second;
                }

                // After the first pass, both branches take turns reducing the larger value.
                reduceFirst = true;
                if (first == 0U)
                    return second;
                int attempts2 = 32;
                do
                {
                    second -= first;
                    if (second < first)
                        break;
                }
                while (--attempts2 != 0);

                if (attempts2 == 0)
                    second %= first;
            }
        }

        /// <summary>
        /// Returns the power of ten required to make the number greater than 0.
        /// </summary>
        /// <param name="value">The number to make greater than zero.</param>
        /// <returns>The power of ten required to make the number greater than 0.</returns>
        private static int GetScalePower(double value)
        {
            // Picks the largest power of ten, up to 10^9, that keeps value * 10^p within a uint.
            // It expects value in (0, 1). Zero or negative input makes Log10 give a result that is
            // not finite.
            int num1 = (int) Math.Log10(value);
            int num2 = Math.Min(FractionMath.PowersOfTen.Length - 1 - num1, 8);
            int num3 = num2 + 1;
            // Tries one more power when the scaled value still fits below 2^32 - 1.
            int num5 = value * Math.Pow(10.0, (double) num3) <= 4294967294.0 ? num3 : num2;
            if (num5 < 0)
                num5 = 0;
            return num5;
        }

        /// <summary>
        /// Approximates a floating-point number as a fraction by finding the numerator
        /// and denominator a given precision.
        /// </summary>
        /// <param name="value">Number to approximate. Must be between 0 and 1.</param>
        /// <param name="precision">The required precision.</param>
        /// <param name="numerator">The numerator of the resulting fraction.</param>
        /// <param name="denominator">The denominator of the resulting fraction.</param>
        public static void ToFraction(double value, int precision, out uint numerator, out uint denominator)
        {
            int num1 = Math.Min(precision, FractionMath.PowersOfTen.Length - 1);
            int index1 = FractionMath.GetScalePower(value);
            // Truncates the scaled value, so 0.75 becomes 75/100 and then reduces to 3/4.
            uint num2 = (uint) ((double) FractionMath.PowersOfTen[index1] * value);
            uint index2 = (uint) FractionMath.PowersOfTen[num1];
            denominator = (uint) FractionMath.PowersOfTen[index1];
            uint b1 = FractionMath.Renlabex(num2, denominator);
            numerator = num2 / b1;
            denominator = denominator / b1;
            // When the exact denominator reaches 10^precision, a best approximation with a smaller
            // denominator is searched for instead.
            if (denominator >= index2)
            {
                FractionMath.ApproximateFraction(value, num1, out numerator, out denominator);
                uint b2 = FractionMath.Renlabex(numerator, denominator);
                if (b2 > 0U)
                {
                    numerator = numerator / b2;
                    denominator = denominator / b2;
                }
            }
        }

        private static void ApproximateFraction(double value, int precision, out uint numerator, out uint denominator)
        {
            denominator = 0U;
            numerator = 0U;
            uint index = 1;
            uint num1 = (uint) FractionMath.PowersOfTen[precision];
            double num2 = value;
            uint num3 = (uint) Math.Truncate(value);
            double d1 = value - (double) num3;
            bool flag = false;
            // Values above one half are approximated as 1 - d and mirrored back afterward, so the
            // search only covers (0, 0.5].
            if (d1 > 0.5)
            {
                d1 = 1.0 - d1;
                flag = true;
            }

            // For each numerator n, the denominator is taken as round(n / d). The search stops
            // once the denominator would pass the limit.
            for (uint index1 = index; index1 < num1; ++index1)
            {
                double d2 = (double) index1 / d1;
                uint num4 = (uint) Math.Round(d2);
                double num5 = (double) index1 / (double) num4;
                double num6 = Math.Abs(num5 - d1);
                // If even numerator 1 needs too large a denominator, the result is 0/1 or 1/(limit
                // - 1), whichever is closer.
                if (num4 + 1U > num1)
                {
                    if (index1 != index)
                        break;
                    double num7 = Math.Abs(d1);
                    double num8 = Math.Abs(1.0 / (double) (num1 - 1U) - d1);
                    if (num7 <= num8)
                    {
                        numerator = 0U;
                        denominator = 1U;
                    }
                    else
                    {
                        numerator = 1U;
                        denominator = num1 - 1U;
                    }

                    break;
                }

                // Keeps only strictly better errors, so the smallest numerator wins a tie.
                if (num6 < num2)
                {
                    denominator = num4;
                    numerator = (uint) Math.Round(num5 * d2);
                    num2 = num6;
                }
            }

            if (flag)
                numerator = denominator - numerator;
            // Adds back the whole part, so 2.5 gives 5/2.
            numerator = numerator + num3 * denominator;
        }

        /// <summary>
        /// Returns the specified floating-point value rounded to a specified number of decimal places,
        /// around zero.
        /// </summary>
        /// <param name="value">The floating-point number to be rounded.</param>
        /// <param name="decimals">The number of decimal places to round to.</param>
        /// <returns>The number nearest to value that contains a number of fractional digits equal to <paramref name="decimals"/>.
        /// If <paramref name="value"/> is halfway between two numbers, the one farther from zero is returned.</returns>
        internal static double RoundHalfAwayFromZero(double value, int decimals)
        {
            double num = 0.0;
            if (FractionMath.TryRoundViaExponent(value, decimals, ref num))
                return num;
            // Falls back to Math.Round when the shifted exponent would be out of range.
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        private static bool TryRoundViaExponent(double value, int decimals, ref double result)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
            {
                result = value;
                return true;
            }

            bool flag = value < 0.0;
            // The rounding is done on the absolute value so that halves move away from zero for
            // both signs.
            value = flag ? 0.0 - value : value;
            if (decimals == 0)
            {
                value = Math.Round(value, MidpointRounding.AwayFromZero);
                result = flag ? -value : value;
                return true;
            }

            // The decimal shift is applied by editing the exponent text instead of multiplying, so
            // it adds no binary rounding error. For example, 2.675 with decimals 2 becomes
            // 2.675E2, rounds to 268, and gives 2.68.
            string[] strArray = value.ToString((IFormatProvider) CultureInfo.InvariantCulture).Split(new char[1]
            {
                'E'
            });
            int num = strArray.Length >= 2 ? Convert.ToInt32(strArray[1], (IFormatProvider) CultureInfo.InvariantCulture) + decimals : decimals;
            // A limit on the shifted exponent, applied before the string is parsed back as a
            // double.
            if (num > 292 || num < -292)
                return false;
            value = Math.Round(Convert.ToDouble(strArray[0] + "E" + Convert.ToString(num, (IFormatProvider) CultureInfo.InvariantCulture), (IFormatProvider) CultureInfo.InvariantCulture), MidpointRounding.AwayFromZero);
            value = flag ? -value : value;
            strArray = value.ToString((IFormatProvider) CultureInfo.InvariantCulture).Split(new char[1]
            {
                'E'
            });
            // Shifts back by -decimals in the same textual way.
            result = Convert.ToDouble(strArray[0] + "E" + Convert.ToString(strArray.Length >= 2 ? Convert.ToInt32(strArray[1], (IFormatProvider) CultureInfo.InvariantCulture) - decimals : -decimals, (IFormatProvider) CultureInfo.InvariantCulture), (IFormatProvider) CultureInfo.InvariantCulture);
            return true;
        }
    }
}
