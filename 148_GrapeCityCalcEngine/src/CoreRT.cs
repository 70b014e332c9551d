using System;
using System.Text;

namespace GrapeCity
{
    /// <summary>
    /// Small string and number helpers shared by the parser and the functions.
    /// </summary>
    internal static partial class CoreRT
    {
        internal static bool IsWhiteSpace(char c) => c == ' ' || c == '\t' || c == '\r' || c == '\n' || c == '\u00A0' || c == '\u3000' || char.IsWhiteSpace(c);

        internal static bool IsInfinityOrNaN(double value) => double.IsNaN(value) || double.IsInfinity(value);

        internal static bool EqualsOrdinalIgnoreCase(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// True when text holds prefix at index.
        /// </summary>
        internal static bool StartsWithOrdinal(string text, string prefix, int index)
        {
            return text != null && text.Length - index >= prefix.Length && string.CompareOrdinal(text, index, prefix, 0, prefix.Length) == 0;
        }

        internal static int IndexOf(string text, char c, int start, int count) => text.IndexOf(c, start, count);

        internal static int IndexOfWhiteSpace(string text, int start, int count)
        {
            for (int i = start, end = start + count; i < end; i++)
                if (IsWhiteSpace(text[i]))
                    return i;
            return -1;
        }

        /// <summary>
        /// Reads an unsigned decimal integer that fills the whole span.
        /// </summary>
        internal static unsafe bool TryParse(char* text, int length, out int value)
        {
            value = 0;
            if (length <= 0)
                return false;
            long result = 0;
            for (int i = 0; i < length; i++)
            {
                char c = text[i];
                if (c < '0' || c > '9')
                    return false;
                result = result * 10 + (c - '0');
                if (result > int.MaxValue)
                    return false;
            }
            value = (int)result;
            return true;
        }

        /// <summary>
        /// The number of bytes that count characters of text from start take in the code page.
        /// </summary>
        internal static int GetByteCount(string text, int start, int count, int codePage)
        {
            if (count <= 0)
                return 0;
            return GetEncoding(codePage).GetByteCount(text.ToCharArray(start, count));
        }

        /// <summary>
        /// The number of characters of text from start that fill byteCount bytes in the code page; a
        /// character that would pass the limit is not counted.
        /// </summary>
        internal static int GetCharacterLengthFromBytes(string text, int start, int byteCount, int codePage)
        {
            var encoding = GetEncoding(codePage);
            int bytes = 0, i = start;
            for (; i < text.Length && byteCount > 0; i++)
            {
                int size = char.IsHighSurrogate(text[i]) && i + 1 < text.Length ? encoding.GetByteCount(text.ToCharArray(i, 2)) : encoding.GetByteCount(text.ToCharArray(i, 1));
                if (bytes + size > byteCount)
                    break;
                bytes += size;
                if (char.IsHighSurrogate(text[i]) && i + 1 < text.Length)
                    i++;
            }
            return i - start;
        }

        private static Encoding GetEncoding(int codePage)
        {
            try
            {
                return Encoding.GetEncoding(codePage);
            }
            catch (Exception)
            {
                return Encoding.UTF8;
            }
        }
    }

    /// <summary>
    /// One reusable string builder per thread for short texts.
    /// </summary>
    internal static class StringBuilderCache
    {
        private const int MaxCapacity = 360;

        [ThreadStatic]
        private static StringBuilder _cached;

        internal static StringBuilder Acquire(int capacity = 16)
        {
            var sb = _cached;
            if (sb != null && capacity <= sb.Capacity)
            {
                _cached = null;
                sb.Clear();
                return sb;
            }
            return new StringBuilder(capacity);
        }

        internal static void Release(StringBuilder sb)
        {
            if (sb.Capacity <= MaxCapacity)
                _cached = sb;
        }

        internal static string GetStringAndRelease(StringBuilder sb)
        {
            string result = sb.ToString();
            Release(sb);
            return result;
        }
    }
}
