using System;
using System.Collections.Generic;
using System.Text;

namespace GrapeCity
{
    /// <summary>The string and memory helpers the spreadsheet engine calls beside the calculation engine's.</summary>
    internal static partial class CoreRT
    {
        internal static bool EqualsOrdinal(string a, string b) => string.Equals(a, b, StringComparison.Ordinal);

        /// <summary>Compares <paramref name="length"/> characters at <paramref name="text"/> with <paramref name="value"/>, ignoring case.</summary>
        internal static unsafe bool EqualsOrdinalIgnoreCase(char* text, int length, string value) =>
            length == value.Length && string.Compare(new string(text, 0, length), value, StringComparison.OrdinalIgnoreCase) == 0;

        /// <summary>As string.LastIndexOf(char, startIndex, count): searches backwards from <paramref name="startIndex"/>.</summary>
        internal static int LastIndexOf(string text, char c, int startIndex, int count) => text.LastIndexOf(c, startIndex, count);

        internal static unsafe int IndexOf(char* text, char c, int start, int count)
        {
            for (int i = start, end = start + count; i < end; i++)
                if (text[i] == c)
                    return i;
            return -1;
        }

        internal static unsafe int IndexOfWhiteSpace(char* text, int count) { for (int i = 0; i < count; i++) if (IsWhiteSpace(text[i])) return i; return -1; }

        /// <summary>Trims the spaces a line may break at (space, tab, line ends), keeping no-break spaces.</summary>
        internal static string TrimBreakableSpace(string text) => text?.Trim(' ', '\t', '\r', '\n');

        internal static unsafe void MemoryCopy(byte* source, byte* destination, uint byteCount) =>
            Buffer.MemoryCopy(source, destination, byteCount, byteCount);

        /// <summary>True when every character is an ASCII letter.</summary>
        internal static bool IsAsciiLetter(string text)
        {
            foreach (char c in text)
                if (!(c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z'))
                    return false;
            return true;
        }

        /// <summary>A CJK ideograph, kana, Hangul or full-width form.</summary>
        internal static bool IsCJK(char c) =>
            c >= '\u1100' && c <= '\u11FF' || c >= '\u2E80' && c <= '\u9FFF' || c >= '\uAC00' && c <= '\uD7AF' ||
            c >= '\uF900' && c <= '\uFAFF' || c >= '\uFE30' && c <= '\uFE4F' || c >= '\uFF00' && c <= '\uFFEF';

        internal static bool IsCJKText(string text, int index) => IsCJK(text[index]);

        /// <summary>The code point at text (a surrogate pair read as one) and how many chars it takes.</summary>
        internal static unsafe int ReadCodePoint(char* text, int length, out int codeUnitsUsed)
        {
            if (length > 1 && char.IsHighSurrogate(text[0]) && char.IsLowSurrogate(text[1]))
            {
                codeUnitsUsed = 2;
                return char.ConvertToUtf32(text[0], text[1]);
            }
            codeUnitsUsed = 1;
            return text[0];
        }

        /// <summary>
        /// A code point justified text may widen on both sides (a gap of its own, as a space): a CJK
        /// character (IsCJK) or a supplementary ideograph (planes 2 and 3).
        /// </summary>
        internal static bool IsJustificationGap(int codePoint) =>
            codePoint <= 0xFFFF ? IsCJK((char)codePoint) : codePoint >= 0x20000 && codePoint <= 0x3FFFF;

        /// <summary>Vertical text whose columns run right to left: text holding CJK characters.</summary>
        internal static bool IsRightToLeft(string text)
        {
            if (text != null)
                foreach (char c in text)
                    if (IsCJK(c))
                        return true;
            return false;
        }

        /// <summary>Full-width ASCII forms (U+FF01..U+FF5E) and the ideographic space become their ASCII characters.</summary>
        internal static string GetAnsiCompatibleFromJapanese(string text)
        {
            StringBuilder sb = null;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                char mapped = c >= '\uFF01' && c <= '\uFF5E' ? (char)(c - 0xFEE0) : c == '\u3000' ? ' ' : c;
                if (mapped != c && sb == null)
                    sb = new StringBuilder(text, 0, i, text.Length);
                sb?.Append(mapped);
            }
            return sb?.ToString() ?? text;
        }

        /// <summary>
        /// Splits <paramref name="text"/> at any of <paramref name="delimiters"/> outside <paramref name="qualifier"/>
        /// quotes ('\0' = none); a field's quotes are removed and a doubled qualifier inside them is one character.
        /// </summary>
        internal static string[] SplitWithQualifier(string text, char[] delimiters, StringSplitOptions options, char qualifier)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (qualifier != '\0' && c == qualifier)
                {
                    if (quoted && i + 1 < text.Length && text[i + 1] == qualifier)
                    {
                        field.Append(c);
                        i++;
                    }
                    else
                        quoted = !quoted;
                }
                else if (!quoted && Array.IndexOf(delimiters, c) >= 0)
                {
                    AddField(fields, field, options);
                }
                else
                    field.Append(c);
            }
            AddField(fields, field, options);
            return fields.ToArray();
        }

        private static void AddField(List<string> fields, StringBuilder field, StringSplitOptions options)
        {
            if (field.Length > 0 || (options & StringSplitOptions.RemoveEmptyEntries) == 0)
                fields.Add(field.ToString());
            field.Clear();
        }

        internal static int CountFieldsWithQualifier(string text, char[] delimiters, StringSplitOptions options, char qualifier) =>
            SplitWithQualifier(text, delimiters, options, qualifier).Length;
    }
}
