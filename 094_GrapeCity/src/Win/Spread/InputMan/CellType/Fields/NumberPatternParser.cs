using System;
using System.Collections.Generic;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
    /// <summary>
    /// Reads the digit pattern of a number format ("#,##0.00"): '0' is a digit that is always shown, '#' a digit shown
    /// when there is one, ',' in the integer part a group separator and '.' the decimal separator.
    /// </summary>
    internal static class NumberPatternParser
    {
        /// <summary>
        /// Gives the least and most integer digits, the group sizes (from the decimal separator leftwards, empty when the
        /// pattern groups nothing), whether there is a decimal part, and the least and most decimal digits (0 when there is
        /// none). A character other than '0', '#', ',' and one '.' makes the pattern invalid.
        /// </summary>
        public static void ParsePattern(string pattern, out int minInteger, out int maxInteger, out int[] groupSizes, out bool hasDecimalPart, out int minDecimal, out int maxDecimal)
        {
            if (pattern == null)
                throw new ArgumentNullException("pattern");

            int point = pattern.IndexOf('.');
            hasDecimalPart = point >= 0;
            string integerPattern = hasDecimalPart ? pattern.Substring(0, point) : pattern;
            string decimalPattern = hasDecimalPart ? pattern.Substring(point + 1) : string.Empty;

            minInteger = 0;
            maxInteger = 0;
            List<int> groups = new List<int>();
            int groupLength = 0;
            // Read from the right so that each separator closes the group of digits on its right.
            for (int i = integerPattern.Length - 1; i >= 0; i--)
            {
                char c = integerPattern[i];
                if (c == '0')
                {
                    minInteger++;
                    maxInteger++;
                    groupLength++;
                }
                else if (c == '#')
                {
                    maxInteger++;
                    groupLength++;
                }
                else if (c == ',')
                {
                    if (groupLength > 0)
                        groups.Add(groupLength);
                    groupLength = 0;
                }
                else
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "NumberFields", pattern));
                }
            }
            groupSizes = groups.ToArray();

            minDecimal = 0;
            maxDecimal = 0;
            foreach (char c in decimalPattern)
            {
                if (c == '0')
                {
                    minDecimal++;
                    maxDecimal++;
                }
                else if (c == '#')
                {
                    maxDecimal++;
                }
                else
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "NumberFields", pattern));
                }
            }
        }
    }
}
