/*
 * Breaks numbers into decimal digit lists for formatting. The SplitDigits overloads return digits
 * least significant first and hand the value down from double to long to int whenever it fits the
 * narrower type. The DigitSlice converters copy a padded slice either in order or reversed. Two
 * helpers count integer digits and cut a double to 15 significant digits.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class DigitSplitter
    {
        public static int[] ToDigitArray(DecimalNumber.DigitSlice slice)
        {
            var numArray = new int[slice.PaddedLength];
            for (int index = 0; index < numArray.Length; ++index)
                numArray[index] = (int) slice[index];
            return numArray;
        }

        public static int[] ToReversedDigitArray(DecimalNumber.DigitSlice slice)
        {
            var numArray = new int[slice.PaddedLength];
            for (int index = 0; index < numArray.Length; ++index)
                numArray[numArray.Length - index - 1] = (int) slice[index];
            return numArray;
        }

        private static readonly int[] EmptyDigits = Array.Empty<int>();

        /// <summary>
        /// Peels digits off by repeated division, so 305 yields 5, 0, 3; a value below 10 yields
        /// one element holding it.
        /// </summary>
        internal static IReadOnlyList<int> SplitDigits(int value)
        {
            var intList = new List<int>(10);
            while (value >= 10)
            {
                int num1 = value / 10;
                int num2 = value - num1 * 10;
                intList.Add(num2);
                value = num1;
            }

            intList.Add(value);
            return (IReadOnlyList<int>) intList;
        }

        internal static IReadOnlyList<int> SplitDigits(long value)
        {
            // Values that fit an int take the cheaper int path; the 19 slots hold the longest
            // long.
            if (value < 2147483646L)
                return DigitSplitter.SplitDigits((int) value);
            var intList = new List<int>(19);
            while (value >= 10L)
            {
                long num1 = value / 10L;
                long num2 = value - num1 * 10L;
                intList.Add((int) num2);
                value = num1;
            }

            intList.Add((int) value);
            return (IReadOnlyList<int>) intList;
        }

        internal static IReadOnlyList<int> SplitDigits(double value)
        {
            // Anything below 0.1, zero included, gives the shared empty list. Below the long limit
            // the fraction is truncated, so 12.7 gives 2, 1. Larger values are formatted with "#"
            // and reversed to the same order.
            if (value < 0.1)
                return DigitSplitter.EmptyDigits;
            if (value < 9.2233720368547758E+18)
                return DigitSplitter.SplitDigits((long) value);
            var intList = new List<int>(19);
            string str = value.ToString("#");
            for (int index = 0; index < str.Length; ++index)
                intList.Add((int) str[index] - 48);
            intList.Reverse();
            return (IReadOnlyList<int>) intList;
        }

        /// <summary>
        /// Divides value in place until it is below 10, so 345 returns 3 and leaves value at 3.45.
        /// </summary>
        public static int CountIntegerDigits(ref double value)
        {
            int num = 1;
            while (value >= 10.0)
            {
                ++num;
                value /= 10.0;
            }

            return num;
        }

        public static double ToG15Precision(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value) || value == 0.0)
                return value;
            return double.Parse(value.ToString("G15", (IFormatProvider) null));
        }
    }
}
