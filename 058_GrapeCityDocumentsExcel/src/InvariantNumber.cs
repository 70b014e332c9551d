/*
 * Parses and formats doubles with the invariant culture unless a culture is passed, so "1.5" reads
 * as one and a half on any machine. double.Parse throws on text it cannot read.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    internal static class InvariantNumber
    {
        public static double ParseInvariant(string s, CultureInfo culture = null)
        {
            if (culture == null)
            {
                culture = CultureInfo.InvariantCulture;
            }
            return double.Parse(s, culture);
        }

        public static string FormatInvariant(double d, CultureInfo culture = null)
        {
            if (culture == null)
            {
                culture = CultureInfo.InvariantCulture;
            }
            return Convert.ToString(d, culture);
        }
    }
}
