/*
 * String-reader helpers that the connection-string parser uses to scan keys, values and XML tags.
 */
using System;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.DataProviders.Compression
{
    internal static class ReaderExtensions
    {
        /// <summary>
        /// Returns the characters before the first c, or the rest of the input if there is no c.
        /// With consume set, c is also read and appended. On "ab;c" this returns "ab" and leaves
        /// ';' unread, or returns "ab;" when consume is set.
        /// </summary>
        public static string ReadUntil(this StringReader sr, char c, bool consume = false)
        {
            var sb = new StringBuilder();
            while (sr.Peek() >= 0 && (char)sr.Peek() != c)
                sb.Append((char)sr.Read());
            if (sr.Peek() >= 0 && consume)
                sb.Append((char)sr.Read());
            return sb.ToString();
        }

        /// <summary>
        /// Consumes leading whitespace and returns one space per character consumed, so "\t\n"
        /// yields two spaces.
        /// </summary>
        public static string CollapseWhitespace(this StringReader sr)
        {
            var sb = new StringBuilder();
            while (sr.Peek() >= 0 && Char.IsWhiteSpace((char)sr.Peek()))
            {
                sr.Read();
                sb.Append('\x20');
            }
            return sb.ToString();
        }
    }
}
