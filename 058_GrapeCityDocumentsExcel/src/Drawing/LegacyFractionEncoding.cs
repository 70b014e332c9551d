/*
 * Converts a fraction in 0..1 to and from an older string form. Encode rounds to whole percent and
 * looks the result up in a 101-slot table, while Decode reads values up to 65535 linearly as
 * half-steps of 1/65535 and larger values through a sorted table of known points, taking the
 * nearest. Strings without "f" are decimal ratios, with 0.5 standing for 0.25, the empty string
 * for 0.5 and 2 for 0.75.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Drawing
{
    static class LegacyFractionEncoding
    {
        // default value when convert to percentage.
        const int _defaultValue = -1;

        /// <summary>
        /// Indexed by whole percent 0..100; slots 25, 50 and 75 hold the marker, and slot 100 holds
        /// int.MaxValue, which Decode reads as 1.0.
        /// </summary>
        static readonly int[] gapDepthValues =
        {
            0, 1310, 2622, 3932, 5242, 6554, 7864, 9176, 10486, 11796, 13108, 14418, 15728, 17040,
            18350, 19660, 20972, 22282, 23592, 24904, 26214, 27526, 28836, 30146, 31458, _defaultValue, 34078,
            35390, 36700, 38010, 39322, 40632, 41944, 43254, 44564, 45876, 47186, 48496, 49808, 51118, 52428,
            53740, 55050, 56360, 57672, 58982, 60294, 61604, 62914, 64226, _defaultValue, 66873,
            68267, 69719, 71234, 72818, 74472, 76206, 78019, 79921, 81921, 84021, 86230, 88563, 91022,
            93621, 96378, 99296, 102398, 105704, 109226, 112996, 117029, 121361, 126033, _defaultValue,
            136530, 142472, 148945, 156033, 163843, 172461, 182052, 192755, 204795, 218462, 234058, 252052, 273078,
            297889, 327660, 364104, 409591, 468065, 546156, 655320, 819338, 1092311, 1638050, 3278601, int.MaxValue,
        };

        /// <summary>
        /// Covers 51..99 percent except 75, with the same keys as the matching table slots, for
        /// encoded values above 65535.
        /// </summary>
        static readonly SortedList<int, double> knownPoints = new SortedList<int, double>()
        {
            {66873, 0.51},
            {68267, 0.52},
            {69719, 0.53},
            {71234, 0.54},
            {72818, 0.55},
            {74472, 0.56},
            {76206, 0.57},
            {78019, 0.58},
            {79921, 0.59},
            {81921, 0.6},
            {84021, 0.61},
            {86230, 0.62},
            {88563, 0.63},
            {91022, 0.64},
            {93621, 0.65},
            {96378, 0.66},
            {99296, 0.67},
            {102398, 0.68},
            {105704, 0.69},
            {109226, 0.7},
            {112996, 0.71},
            {117029, 0.72},
            {121361, 0.73},
            {126033, 0.74},
            {136530, 0.76},
            {142472, 0.77},
            {148945, 0.78},
            {156033, 0.79},
            {163843, 0.8},
            {172461, 0.81},
            {182052, 0.82},
            {192755, 0.83},
            {204795, 0.84},
            {218462, 0.85},
            {234058, 0.86},
            {252052, 0.87},
            {273078, 0.88},
            {297889, 0.89},
            {327660, 0.9},
            {364104, 0.91},
            {409591, 0.92},
            {468065, 0.93},
            {546156, 0.94},
            {655320, 0.95},
            {819338, 0.96},
            {1092311, 0.97},
            {1638050, 0.98},
            {3278601, 0.99},
        };

        public static string Encode(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw new ArgumentException();

            if (value < 0.0 || value > 1.0)
                throw new ArgumentOutOfRangeException();

            if (FloatComparer.AlmostEqual(value, 0.25))
                return "0.5";
            if (FloatComparer.AlmostEqual(value, 0.5))
                return string.Empty;
            if (FloatComparer.AlmostEqual(value, 0.75))
                return "2";

            // Math.Round rounds midpoints to even, so 0.125 lands on slot 12; e.g. 0.33 picks
            // 43254, and Decode gives 43254 / 2 / 65535, about 0.33.
            var idx = Math.Max(0, Math.Min(100, (int)Math.Round(value * 100.0)));
            var intValue = gapDepthValues[idx];
            // Slots with the marker are written in the slot's default form, e.g. 0.25 written as "0.5".
            if (intValue == _defaultValue) return idx == 25 ? "0.5" : idx == 50 ? string.Empty : "2";

            return intValue.ToString(CultureInfo.InvariantCulture) + "f";
        }

        public static double Decode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0.5;

            if (!str.EndsWith("f", StringComparison.Ordinal))
            {
                var value = double.Parse(str, CultureInfo.InvariantCulture);
                // E.g. "0.5" gives 0.25 and "2" gives (2 - 0.5) / 2 = 0.75.
                if (value <= 0.5) return value / 2.0;
                return (value - 0.5) / value;
            }

            var intValue = int.Parse(str.Substring(0, str.Length - 1), CultureInfo.InvariantCulture);
            if (intValue <= 65535)
                return intValue / 2.0 / 65535.0;
            if (intValue > 1073741823)
                return 1.0;
            // Values between 65536 and 1073741823 snap to the closest known point, e.g. 130000
            // falls between 126033 (0.74) and 136530 (0.76) and returns 0.74.
            return FindNearest(knownPoints, intValue);
        }

        static double FindNearest(SortedList<int, double> array, int value)
        {
            // Binary search over the sorted keys; on a miss, lower ends at the first key above the
            // value, values outside the key range take the first or last entry, and a tie in
            // distance goes to the smaller key.
            var index = 0;
            var size = array.Count;
            var keys = array.Keys;
            var values = array.Values;
            var comparer = array.Comparer;

            var lower = index;
            var upper = index + size - 1;
            int lowerDistance;
            while (lower <= upper)
            {
                var middle = lower + ((upper - lower) >> 1);
                var comparison = comparer.Compare(keys[middle], value);
                if (comparison == 0)
                    return values[middle];
                else if (comparison < 0)
                    lower = middle + 1;
                else
                    upper = middle - 1;
            }

            if (lower < 1) return values[0];
            if (lower >= values.Count) return values[values.Count - 1];
            var upperDistance = Math.Abs(keys[lower] - value);
            lowerDistance = Math.Abs(keys[lower - 1] - value);

            if (upperDistance < lowerDistance) return values[lower];
            return values[lower - 1];
        }

    }
}
