using System;
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Tells whether a text holds, at a position, one of a set of words (format keywords such as
    /// "general", "am/pm" or "[red]"); letter case is ignored.
    /// </summary>
    internal static class PrefixMatcher
    {
        public static bool StartsWithAt(string prefix, string text, int index)
        {
            return index >= 0 && index + prefix.Length <= text.Length
                && string.Compare(text, index, prefix, 0, prefix.Length, StringComparison.OrdinalIgnoreCase) == 0;
        }

        public static bool StartsWithAny(IEnumerable<string> prefixes, string text, int index)
        {
            return MatchAny(prefixes, text, index) != null;
        }

        /// <summary>The longest of the words found at the position, or null.</summary>
        public static string MatchAny(IEnumerable<string> prefixes, string text, int index)
        {
            string best = null;
            foreach (string prefix in prefixes)
            {
                if (StartsWithAt(prefix, text, index) && (best == null || prefix.Length > best.Length))
                    best = prefix;
            }
            return best;
        }
    }

    /// <summary>
    /// Reads the numbers of a number format: the level of a [DBNum1]..[DBNum4] token (the digit
    /// style of East Asian numerals) and a condition's threshold.
    /// </summary>
    internal static class DbNumberParser
    {
        /// <summary>The digits after "dbnum" in the token's text; 0 when it holds none.</summary>
        public static int GetLevel(string format, FormatNode node)
        {
            string text = node.Span.GetText(format);
            int level = 0;
            int start = text.IndexOf("dbnum", StringComparison.OrdinalIgnoreCase);
            for (int i = start < 0 ? 0 : start + 5; i < text.Length && char.IsDigit(text[i]); i++)
                level = level * 10 + (text[i] - '0');
            return level;
        }

        /// <summary>Whether the characters from start up to end form a decimal number.</summary>
        public static bool IsNumericString(string text, int start, int end)
        {
            return end > start && double.TryParse(text.Substring(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture, out _);
        }

        public static double ToDouble(string text, int start, int end)
        {
            return double.Parse(text.Substring(start, end - start), NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
