/*
 * String utilities for workbook text: XML entity escaping, column letter names, and culture-aware
 * comparison of substrings. It also joins and splits delimited values with number detection and
 * checks edge whitespace and sheet names. Other members build a companion "_files" folder path and
 * replace regex groups. The members are independent of each other, except that ToColumnLetters
 * reads the shared A-Z array.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.Documents.Excel
{
    internal static class StringHelper
    {
        /// <summary>
        /// &amp;apos; and &amp;quot; become plain characters before &amp; is escaped, so they are
        /// not escaped twice. Quotes and apostrophes then stay unescaped, so "a&amp;quot;b&lt;c"
        /// becomes a""b&amp;lt;c.
        /// </summary>
        public static string EscapeXml(string input)
        {
            return input.Replace("&apos;", "'").Replace("&quot;", "\"\"").Replace("&", "&amp;").Replace(">", "&gt;")
                .Replace("<", "&lt;");
        }

        /// <summary>
        /// &amp;amp; is replaced last, so "&amp;amp;lt;" yields "&amp;lt;" and not "&lt;". Null,
        /// empty text and text without '&amp;' are returned as they are.
        /// </summary>
        public static string UnescapeXml(string input)
        {
            if (string.IsNullOrEmpty(input) || !input.Contains("&"))
            {
                return input;
            }
            return input.Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&gt;", ">").Replace("&lt;", "<")
                .Replace("&amp;", "&");
        }

        /// <summary>
        /// Takes the last letter from col % 26, divides by 26, and subtracts one before each
        /// further letter because the scheme has no zero digit. For 26: 0 gives A, col becomes 1
        /// and then 0, 0 gives A, and the result is "AA". col must not be negative.
        /// </summary>
        public static string ToColumnLetters(int col)
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (;;)
            {
                int num = col % 26;
                stringBuilder.Insert(0, StringHelper.columnLetters[num].ToString());
                col /= 26;
                if (col == 0)
                {
                    break;
                }
                col--;
            }
            return stringBuilder.ToString();
        }

        public static string ToCamelCase(string text)
        {
            // Lowers only the first character; an empty string throws.
            return text[0].ToString().ToLowerInvariant() + text.Substring(1);
        }

        public static int CompareAt(string string1, int offset1, string string2, int offset2, int length, InvariantFormats culture)
        {
            return StringHelper.CompareRange(string1, offset1, string2, offset2, length, CompareOptions.None, culture);
        }

        /// <summary>
        /// Clamps each length to the characters left after its offset, so "abc" at offset 1 with
        /// length 5 compares 2 characters. The clamped lengths may differ before they are handed to
        /// culture.h.Compare.
        /// </summary>
        public static int CompareRange(string string1, int offset1, string string2, int offset2, int length,
            CompareOptions options, InvariantFormats culture)
        {
            int num = length;
            int num2 = length;
            if (string1 != null && string1.Length - offset1 < num)
            {
                num = string1.Length - offset1;
            }
            if (string2 != null && string2.Length - offset2 < num2)
            {
                num2 = string2.Length - offset2;
            }
            return culture.h.Compare(string1, offset1, num, string2, offset2, num2, options);
        }

        /// <summary>
        /// Puts the delimiter only between elements, so an empty list gives "". A null element
        /// throws.
        /// </summary>
        public static string JoinValues(IList<object> elements, string delimiter = ",")
        {
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < elements.Count; i++)
            {
                stringBuilder.Append(elements[i].ToString());
                if (i != elements.Count - 1)
                {
                    stringBuilder.Append(delimiter);
                }
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Null or "" returns null, not an empty list. Parts that parse as double under the current
        /// culture become boxed doubles and the others stay strings, so "1,a,2.5" yields 1.0, "a",
        /// 2.5.
        /// </summary>
        public static IList<object> SplitValues(string string1, char delimiter = ',')
        {
            if (string1 == null || string1 == "")
            {
                return null;
            }
            IList<object> list = new List<object>();
            string[] array = string1.Split(new char[]
            {
                delimiter
            });
            for (int i = 0; i < array.Count<string>(); i++)
            {
                double item;
                if (double.TryParse(array[i], out item))
                {
                    list.Add(item);
                }
                else
                {
                    list.Add(array[i]);
                }
            }
            return list;
        }

        /// <summary>
        /// Only space, LF and tab are checked at each end; CR is not, and empty text returns false.
        /// </summary>
        public static bool HasEdgeWhitespace(string text)
        {
            return text.Length > 0 && (text[0] == ' ' || text[text.Length - 1] == ' ' || text[0] == '\n' ||
                                       text[text.Length - 1] == '\n' || text[0] == '\t' ||
                                       text[text.Length - 1] == '\t');
        }

        /// <summary>
        /// The extension is stripped first, so "Sheet.1" is checked as "Sheet". Returns false only
        /// for a blank name or for one made of exactly one listed character.
        /// </summary>
        internal static bool IsValidSheetName(string fileName)
        {
            char[] c = new char[]
            {
                ' ', '"', '*', '/', ':', '<', '>', '?', '[', '\\',
                ']', '|'
            };
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
            bool result;
            if (string.IsNullOrWhiteSpace(fileNameWithoutExtension))
            {
                result = false;
            }
            else
            {
                for (int i = 0; i < c.Count<char>(); i++)
                {
                    if (fileNameWithoutExtension.Equals(c[i].ToString()))
                    {
                        return false;
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// For book.html the result is its directory joined with "book_files". A name without a dot
        /// makes Substring throw.
        /// </summary>
        internal static string GetFilesFolder(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            string text = fileInfo.Name.Substring(0, fileInfo.Name.LastIndexOf('.'));
            return Path.Combine(fileInfo.Directory.FullName, text + "_files");
        }

        internal static bool ContainsIndexBracket(string s)
        {
            // Matches bracketed decimal digits anywhere, e.g. "Items[3]"; "[]" and "[x]" do not
            // match.
            return Regex.IsMatch(s, "\\[\\d+]", RegexOptions.CultureInvariant);
        }

        /// <summary>
        /// Replacements must be non-empty, sorted by Index, non-overlapping and inside s. The text
        /// between groups is copied over, so for "A1:B2" with groups (0,2) and (3,2) mapped to X
        /// and Y the result is "X:Y".
        /// </summary>
        internal static string ReplaceGroups(string s, List<Tuple<Group, string>> replacements)
        {
            StringBuilder stringBuilder = new StringBuilder();
            Group item = replacements[0].Item1;
            stringBuilder.Append(s.Substring(0, item.Index));
            stringBuilder.Append(replacements[0].Item2);
            int num = item.Index + item.Length;
            for (int i = 1; i < replacements.Count; i++)
            {
                Tuple<Group, string> tuple = replacements[i];
                stringBuilder.Append(s.Substring(num, tuple.Item1.Index - num));
                stringBuilder.Append(tuple.Item2);
                num = tuple.Item1.Index + tuple.Item1.Length;
            }
            stringBuilder.Append(s.Substring(num));
            return stringBuilder.ToString();
        }

        public static string RemoveTabs(string text)
        {
            if (text == null || !text.Contains("\t"))
            {
                return text;
            }
            // Text without a tab is returned as the same instance.
            return text.Replace("\t", string.Empty);
        }

        public static string Capitalize(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            return char.ToUpper(s[0]).ToString() + s.Substring(1);
        }
        /// <summary>
        /// Indexed 0 to 25 by ToColumnLetters.
        /// </summary>
        private static readonly char[] columnLetters ="ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
    }
}
