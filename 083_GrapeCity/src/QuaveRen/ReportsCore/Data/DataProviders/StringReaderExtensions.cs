/*
 * Reader helpers for splitting text into pieces. Both stop quietly at the end of input.
 */
using System;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;

namespace GrapeCity.QuaveRen.ReportsCore.Data.DataProviders
{
    internal static class StringReaderExtensions
    {
        public static string ReadTo(this StringReader reader, char endSymbol, bool includeEndSymbol = false)
        {
            var result = new StringBuilder();
            // Peek returns -1 at the end of input. For example, reading "ab;c" up to ';' returns
            // "ab" and leaves ';' unread unless includeEndSymbol is set.
            while (reader.Peek() >= 0 && ((char)reader.Peek()) != endSymbol)
                result.Append((char)reader.Read());
            if (reader.Peek() >= 0)
            {
                if (includeEndSymbol)
                    result.Append((char)reader.Read());
            }
            return result.ToString();
        }

        public static string ReadSpaces(this StringReader reader)
        {
            var result = new StringBuilder();
            while (reader.Peek() >= 0 && char.IsWhiteSpace((char)reader.Peek()))
            {
                reader.Read();
                // Every whitespace character, tabs and newlines included, becomes one space, so
                // the result length equals the number of characters consumed.
                result.Append(' ');
            }
            return result.ToString();
        }

    }
}
