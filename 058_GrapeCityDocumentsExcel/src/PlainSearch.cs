using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Whole-text comparison and Excel wildcard matching (* any run, ? one character, ~ escapes the
    /// next), written from its callers (TextSearch, CriteriaEvaluator, TextCriterion, CellRange).
    /// Without matchByte, full-width and half-width forms count as the same character.
    /// </summary>
    internal static class PlainSearch
    {
        /// <summary>Compares two texts as a whole; 0 when they are the same.</summary>
        public static int a(string text, string find, bool matchCase, bool matchByte, InvariantFormats formats)
        {
            text = Prepare(text, matchByte, formats);
            find = Prepare(find, matchByte, formats);
            return string.Compare(text, find, !matchCase, CultureInfo.InvariantCulture);
        }

        /// <summary>Whether the text matches the wildcard pattern, as a whole or (isPart) anywhere in it.</summary>
        public static bool b(string text, string pattern, bool matchCase, bool matchByte, bool isPart, InvariantFormats formats)
        {
            text = Prepare(text, matchByte, formats);
            pattern = Prepare(pattern, matchByte, formats);
            var sb = new StringBuilder(isPart ? "" : "^");
            for (int i = 0; i < pattern.Length; i++)
            {
                char c = pattern[i];
                if (c == '~' && i + 1 < pattern.Length && (pattern[i + 1] == '*' || pattern[i + 1] == '?' || pattern[i + 1] == '~'))
                    sb.Append(Regex.Escape(pattern[++i].ToString()));
                else if (c == '*')
                    sb.Append(".*");
                else if (c == '?')
                    sb.Append('.');
                else
                    sb.Append(Regex.Escape(c.ToString()));
            }
            if (!isPart)
                sb.Append('$');
            var options = RegexOptions.Singleline | RegexOptions.CultureInvariant;
            if (!matchCase)
                options |= RegexOptions.IgnoreCase;
            return Regex.IsMatch(text, sb.ToString(), options);
        }

        private static string Prepare(string s, bool matchByte, InvariantFormats formats)
        {
            s = s ?? string.Empty;
            return matchByte ? s : TextSearch.ConvertWidth(s, MatchWidth.Narrow, formats);
        }
    }
}
