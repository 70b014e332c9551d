/*
 * Pulls single values out of JSON-like text with a regular expression rather than a parser.
 */
using System;
using System.Text.RegularExpressions;

namespace GrapeCity.Common.SA3
{
    internal static class SA3Utility
    {
        /// <summary>
        /// Matches "key": followed by a quoted string or digits, strips the quotes, unescapes the
        /// text and converts it to T. Missing data, no match or a failed conversion give
        /// default(T). For "GP": 7, TryGetValue&lt;int&gt; returns 7, while a negative number
        /// doesn't match the pattern.
        /// </summary>
        internal static T? TryGetValue<T>(string? data, string key)
        {
            if (string.IsNullOrEmpty(data))
            {
                return default;
            }

            var pattern = "\"" + key + "\"" + @"\s*:\s*(\""[^\""]*\""|\d+)";
            var regex = Regex.Match(data, pattern);
            var result = string.Empty;
            if (regex.Success)
            {
                result = regex.Groups[1].Value;
                result = result.Trim('\"');
            }
            else
            {
                return default;
            }

            try
            {
                result = Regex.Unescape(result);
                return (T?)Convert.ChangeType(result, typeof(T));
            }
            catch
            {
                return default(T?);
            }
        }
    }
}
