/*
 * Converts between A1-style cell references and zero-based row and column indexes. Rows come from
 * the digits and columns from the leading letters. The letters are read as a bijective base-26
 * number, where A is 1 and Z is 26 and there is no zero digit. ToColumnName does the reverse
 * conversion through StringHelper.ToColumnLetters.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal static class CellAddressing
    {
        static CellAddressing()
        {
            // Maps each index from 0 to 25 to its capital letter.
            CellAddressing.columnLetters = new Dictionary<int, string>();
            string[] array = new string[]
            {
                "A",
                "B",
                "C",
                "D",
                "E",
                "F",
                "G",
                "H",
                "I",
                "J",
                "K",
                "L",
                "M",
                "N",
                "O",
                "P",
                "Q",
                "R",
                "S",
                "T",
                "U",
                "V",
                "W",
                "X",
                "Y",
                "Z"
            };
            for (int i = 0; i < 26; i++)
                CellAddressing.columnLetters[i] = array[i];
        }

        /// <summary>
        /// Parses everything from the first digit to the end, so "B12" gives 11. Text with no digit
        /// gives 0 - 1 = -1, the same as null or empty text. A non-digit after the first digit, as
        /// in "A1B", makes int.Parse throw.
        /// </summary>
        internal static int GetRowIndex(string text)
        {
            if (string.IsNullOrEmpty(text))
                return -1;
            int result = 0;
            int i;
            for (i = 0; i < text.Length; i++)
            {
                if (char.IsDigit(text, i))
                    break;
            }
            if (i < text.Length)
            {
                result = int.Parse(text.Substring(i));
            }
            return result - 1;
        }

        /// <summary>
        /// 2^20 rows and 2^14 columns; the last zero-based column, 16383, is named XFD by
        /// ToColumnName.
        /// </summary>
        public const int MaxRows = 1048576;
        public const int MaxColumns = 16384;
        private static readonly Dictionary<int, string> columnLetters;

        /// <summary>
        /// Covers the half-open range [start, last) and skips every non-digit, so "A$12" over its
        /// full length gives 12.
        /// </summary>
        internal static int ParseDigits(char[] chars, int start, int last)
        {
            int num = 0;
            for (int i = start; i < last; i++)
            {
                char c = chars[i];
                if (c >= '0' && c <= '9')
                {
                    num = num * 10 + (int)(c - '0');
                }
            }
            return num;
        }


        /// <summary>
        /// Skips one leading '$' and then folds letters of either case until the first non-letter.
        /// For "AB3": A gives 1, B gives 26*1+2 = 28, '3' stops the loop, and the result is 27.
        /// Empty text or text with no leading letter returns -1.
        /// </summary>
        internal static int GetColumnIndex(string text)
        {
            int i = 0;
            int length = text.Length;
            int num = 0;
            if (i < length)
            {
                char c = text[i];
                if (c == '$')
                {
                    i++;
                    c = text[i];
                }
                while (true)
                {
                    int num2 = (int)(c - 'a');
                    if (num2 > 25)
                    {
                        break;
                    }
                    if (num2 < 0)
                    {
                        num2 = (int)(c - 'A');
                    }
                    if (num2 < 0)
                    {
                        break;
                    }
                    num = 26 * num + num2 + 1;
                    i++;
                    if (i >= length)
                    {
                        break;
                    }
                    c = text[i];
                }
            }
            num--;
            return num;
        }


        /// <summary>
        /// Works like GetColumnIndex over [start, last) but does not skip '$'. A range starting at
        /// '$' stops at once and returns -1, so callers must start after any '$'.
        /// </summary>
        internal static int GetColumnIndexFromChars(char[] chars, int start, int last)
        {
            int num = 0;
            for (int i = start; i < last; i++)
            {
                char c = chars[i];
                int num2 = (int)(c - 'A');
                if (num2 < 0)
                {
                    break;
                }
                if (num2 > 25)
                {
                    num2 = (int)(c - 'a');
                    if (num2 < 0 || num2 > 25)
                    {
                        break;
                    }
                }
                num = num * 26 + num2 + 1;
            }
            num--;
            return num;
        }


        /// <summary>
        /// Inverse of GetColumnIndex for a zero-based column, e.g. 27 gives "AB".
        /// </summary>
        internal static string ToColumnName(int column)
        {
            return StringHelper.ToColumnLetters(column);
        }
    }
}
