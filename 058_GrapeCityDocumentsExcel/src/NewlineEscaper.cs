/*
 * Swaps LF and CR for the XML character references &#xA; and &#xD;, and the reverse; null input
 * throws.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class NewlineEscaper
    {

        public static string EscapeNewlines(string input)
        {
            return input.Replace("\n", "&#xA;").Replace("\r", "&#xD;");
        }

        public static string UnescapeNewlines(string input)
        {
            return input.Replace("&#xA;", "\n").Replace("&#xD;", "\r");
        }
    }
}
