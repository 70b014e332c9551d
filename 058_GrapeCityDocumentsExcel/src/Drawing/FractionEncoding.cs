/*
 * Converts a fraction in 0..1 to a string stored as an offset from 0.5, and back; 0.5 becomes an
 * empty string, quarter points become short decimals, and other values become a floored count of
 * 1/65535 steps followed by "f".
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel.Drawing
{
    static class FractionEncoding
    {
        public static string Encode(double value)
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                throw new ArgumentException();

            if (value < 0.0 || value > 1.0)
                throw new ArgumentOutOfRangeException();

            if (FloatComparer.AlmostEqual(value, 0.0))
                return "-0.5";
            if (FloatComparer.AlmostEqual(value, 0.25))
                return "-0.25";
            if (FloatComparer.AlmostEqual(value, 0.5))
                return string.Empty;
            if (FloatComparer.AlmostEqual(value, 0.75))
                return "0.25";
            if (FloatComparer.AlmostEqual(value, 1.0))
                return "0.5";

            // E.g. 0.1 gives floor(-0.4 * 65535) = -26214, written "-26214f", which Decode turns
            // back into about 0.1.
            var intValue = (int)Math.Floor((value - 0.5) * 0xFFFF);

            return intValue.ToString(CultureInfo.InvariantCulture) + "f";
        }

        public static double Decode(string str)
        {
            if (string.IsNullOrEmpty(str))
                return 0.5;

            if (!str.EndsWith("f", StringComparison.Ordinal))
                return double.Parse(str, CultureInfo.InvariantCulture) + 0.5;

            return int.Parse(str.Substring(0, str.Length - 1)) / (double)0xFFFF + 0.5;
        }
    }
}
