/*
 * Turns one number-format section's parsed segments into a .NET custom numeric format string, and
 * spells values with East Asian native digits and units for DBNum general formats.
 * GetIntegerNumberFormat is the entry point. Without align placeholders it makes one JoinSegments
 * call. With them, it finds where the value's digits end among the segments, splits the range
 * there and calls JoinSegments once per side; when a single align segment must be cut, it works on
 * a cloned array. JoinSegments appends escaped literals, placeholders and marker characters to the
 * caller's StringBuilder, consuming a ref digit counter shared across calls. FormatEastAsiaNumber
 * and DivRem10K4EastAsiaNumber build native numeral text in groups of four digits.
 */
using System;
using System.Globalization;
using System.Numerics;
using System.Security;
using System.Text;
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a formatter that can be reused.
    /// </summary>
    internal partial class Formatter : IFormatter, IEquatable<Formatter>, IEquatable<IFormatter>
    {
        private partial struct SectionFormatter
        {
            /// <summary>
            /// Counts the digit positions in the first run of number placeholders at or after
            /// fractionIndex. It skips segments until one reports ContainNumberFormat, then sums
            /// Length over the consecutive NumberStringFormat and Align segments that follow. For
            /// example, an Align segment of length 2 followed by a NumberStringFormat segment of
            /// length 1 gives 3. Such a segment must exist at or after fractionIndex, because the
            /// skip loop stops only there.
            /// </summary>
            private int GetDenominatorDivisor(int fractionIndex)
            {
                while (!this._segments[fractionIndex].ContainNumberFormat())
                {
                    fractionIndex++;
                }
                int num = 0;
                do
                {
                    // The run ends at the first segment that is neither a digit placeholder nor an
                    // align placeholder, or at the end of the array.
                    SegmentType type = this._segments[fractionIndex].Type;
                    if (type != SegmentType.NumberStringFormat && type != SegmentType.Align)
                    {
                        break;
                    }
                    num += this._segments[fractionIndex].Length;
                }
                while (++fractionIndex < this._segments.Length);
                return num;
            }
            
            /// <summary>
            /// Writes the format for segments startIndex..endIndex into sb and returns the Index of
            /// a Repeat segment written, or -1. With align placeholders, the value's digit count
            /// decides where its digits end. The side holding the digits can be padded with
            /// alignChar, while the other side gets spaces and blanked group separators. alignAtEnd
            /// chooses whether digits fill from the first segment forward or from the last
            /// backward. isEmptyIntegerPart reports whether only empty placeholders were written.
            /// </summary>
            private int GetIntegerNumberFormat(double number, int startIndex, int endIndex, bool alignAtEnd, char alignChar, string format, FormatOptions options, CultureInfo cultureInfo, int dbNum, StringBuilder sb, ref bool hasDynamicSpace, out bool isEmptyIntegerPart, bool hasDecimalSeparator, int minDecimalDigits = -1)
            {
                
                // Without align placeholders there is no split: the whole range is joined once,
                // with a space as the align character.
                if ((Type & SectionType.HasAlign) == 0)
                {
                    
                    // A supplied minimum digit count is raised to the count
                    // MathOptimizer.GetDecimalDigits gives for the value, and a zero value counts
                    // as 0. For example, a minimum of 2 with a count of 4 becomes 4.
                    if (minDecimalDigits != -1)
                    {

                        int decimalDigits = (number == 0.0) ? 0 : MathOptimizer.GetDecimalDigits(number);

                        if (minDecimalDigits < decimalDigits)
                        {
                            minDecimalDigits = decimalDigits;
                        }
                    }

                    // A minDecimalDigits of -1 passes through unchanged. JoinSegments treats a
                    // negative count as already exhausted, without the literal-zero handling it
                    // reserves for exactly 0.
                    return JoinSegments(startIndex, endIndex, ref number, format, ' ', false, options, sb, cultureInfo, dbNum, ref hasDynamicSpace, out isEmptyIntegerPart, hasDecimalSeparator, ref minDecimalDigits, _segments);
                }
                // The walks below subtract each placeholder segment's length from this count until
                // one segment can hold what remains.
                int decimalDigits2 = MathOptimizer.GetDecimalDigits(number);
                int i;
                int alignLength = 0;
                // Forward walk, in which digits fill placeholders from startIndex on. On a stop, i
                // points just past the last segment that takes digits. If an Align segment is
                // longer than the digits left, i stays on it and alignLength is set to the number
                // of its positions that take digits. If the loop runs out, i ends at endIndex + 1
                // and the unsplit path at the bottom is used.
                if (alignAtEnd)
                {
                    for (i = startIndex; i <= endIndex; i++)
                    {
                        SegmentType type = _segments[i].Type;
                        if (type == SegmentType.NumberStringFormat)
                        {
                            // This segment takes all remaining digits, so the split falls right
                            // after it; a NumberStringFormat segment is never cut.
                            if (_segments[i].Length >= decimalDigits2)
                            {
                                i++;
                                break;
                            }
                            decimalDigits2 -= _segments[i].Length;
                        }
                        else if (type == SegmentType.Align)
                        {
                            if (_segments[i].Length == decimalDigits2)
                            {
                                i++;
                                break;
                            }
                            // Example: with 2 digits left and an Align segment of length 3,
                            // alignLength becomes 2, so the first 2 of its 3 positions go with the
                            // digits.
                            if (_segments[i].Length > decimalDigits2)
                            {
                                alignLength = decimalDigits2;
                                break;
                            }
                            decimalDigits2 -= _segments[i].Length;
                        }
                    }
                }
                else
                {
                    // Backward walk, in which digits fill placeholders from endIndex down and
                    // other segment types are skipped. On a stop, i is the leftmost segment that
                    // takes digits. For an Align segment longer than the digits left, alignLength
                    // is the number of its leading positions that take none. If the loop runs out,
                    // i ends at startIndex - 1 and the unsplit path is used.
                    i = endIndex;
                    while (i >= startIndex)
                    {
                        switch (_segments[i].Type)
                        {
                            case SegmentType.NumberStringFormat:
                                if (_segments[i].Length >= decimalDigits2)
                                {
                                    break;
                                }
                                decimalDigits2 -= _segments[i].Length;
                                i--;
                                continue;
                            case SegmentType.Align:
                                if (_segments[i].Length == decimalDigits2)
                                {
                                    break;
                                }
                                if (_segments[i].Length > decimalDigits2)
                                {
                                    // Example: with 2 digits left in an Align segment of length 3,
                                    // alignLength is 1, which is the single leading position left
                                    // without a digit.
                                    alignLength = _segments[i].Length - decimalDigits2;
                                    break;
                                }
                                decimalDigits2 -= _segments[i].Length;
                                i--;
                                continue;
                            default:
                                i--;
                                continue;
                        }
                        break;
                    }
                }
                // A split point lies inside the range, so the segments are joined in two calls:
                // one before the split and one from the split on.
                if (i >= startIndex && i <= endIndex)
                {
                    Segment[] segments = _segments;
                    int endIndex2;
                    int index;
                    bool flag;
                    // flag records that segment i itself is cut in two. The array is cloned first
                    // so the shared _segments is never changed. The clone's segment i is narrowed
                    // to its first alignLength positions, and endIndex2 keeps the real EndIndex
                    // for the restore below.
                    if (flag = (alignLength > 0))
                    {
                        
                        endIndex2 = segments[i].EndIndex;

                        segments = ArrayHelper.Clone(segments);

                        segments[i].EndIndex = segments[i].Index + alignLength - 1;

                        index = i;
                    }
                    else
                    {
                        endIndex2 = -1;
                        // With no cut, the first part ends just before segment i.
                        index = i - 1;
                    }
                    int num;
                    if (index >= startIndex)
                    {
                        // The first part uses alignChar when digits fill forward, since it then
                        // holds them. Otherwise it uses spaces and also turns group separators
                        // into spaces. decimalDigits2 is consumed by this call and carries over
                        // into the second one.
                        num = JoinSegments(startIndex, index, ref number, format, (!alignAtEnd) ? ' ' : alignChar, !alignAtEnd, options, sb, cultureInfo, dbNum, ref hasDynamicSpace, out isEmptyIntegerPart, hasDecimalSeparator, ref decimalDigits2, segments);
                        // In a fraction section, align placeholders in this part count as content,
                        // so the part is not reported as empty.
                        if ((Type & SectionType.Fraction) != 0 && ContainsAlign(segments, startIndex, index))
                        {
                            isEmptyIntegerPart = false;
                        }
                    }
                    else
                    {
                        // There is no first part, so -1 lets the second call's Repeat index become
                        // the result. The integer part starts as empty outside fraction sections
                        // and as non-empty inside them.
                        num = -1;
                        isEmptyIntegerPart = ((Type & SectionType.Fraction) == 0);
                    }
                    // Segment i of the clone becomes its second piece: EndIndex is restored, the
                    // old Index is saved in endIndex2, and Index moves past the alignLength
                    // positions already written. With Index 5, EndIndex 7 and alignLength 1, the
                    // first piece was 5..5 and the second is 6..7.
                    if (flag)
                    {
                        segments[i].EndIndex = endIndex2;
                        endIndex2 = segments[i].Index;
                        segments[i].Index += alignLength;
                    }
                    bool isEmptyPart;
                    if (num == -1)
                    {
                        // If the cut left segment i with no length, the second part starts at the
                        // next segment.
                        int startIndex2 = (i == index && segments[i].Length == 0) ? (i + 1) : i;
                        // This branch also runs when the first part was joined but wrote no Repeat
                        // segment, and this call's result is then returned. It pads with alignChar
                        // only when digits fill backward and the value is non-zero. Otherwise it
                        // pads with spaces and, when filling forward, blanks group separators.
                        num = JoinSegments(startIndex2, endIndex, ref number, format, (!alignAtEnd && number != 0.0) ? alignChar : ' ', alignAtEnd, options, sb, cultureInfo, dbNum, ref hasDynamicSpace, out isEmptyPart, hasDecimalSeparator, ref decimalDigits2, segments);
                    }
                    else
                    {
                        int startIndex3 = (i == index && segments[i].Length == 0) ? (i + 1) : i;
                        // A Repeat index from the first part takes precedence, so this call's
                        // result is dropped and the call pads with spaces.
                        JoinSegments(startIndex3, endIndex, ref number, format, ' ', alignAtEnd, options, sb, cultureInfo, dbNum, ref hasDynamicSpace, out isEmptyPart, hasDecimalSeparator, ref decimalDigits2, segments);
                    }
                    if (flag)
                    {
                        // Puts back the Index saved in endIndex2.
                        segments[i].Index = endIndex2;
                    }
                    // The integer part is non-empty if either part wrote content.
                    if (!isEmptyPart)
                    {
                        isEmptyIntegerPart = false;
                    }
                    return num;
                }
                // With no split point, the whole range is joined with alignChar and group
                // separators are kept.
                int result = JoinSegments(startIndex, endIndex, ref number, format, alignChar, false, options, sb, cultureInfo, dbNum, ref hasDynamicSpace, out isEmptyIntegerPart, hasDecimalSeparator, ref decimalDigits2, _segments);
                if ((Type & SectionType.Fraction) != 0 && ContainsAlign(_segments, startIndex, endIndex))
                {
                    isEmptyIntegerPart = false;
                }
                return result;
            }
            /// <summary>
            /// Returns whether any segment from index through index2 is an align placeholder; an
            /// empty range, where index &gt; index2, gives false.
            /// </summary>
            private bool ContainsAlign(Segment[] segments, int index, int index2)
            {
                while (index <= index2)
                {
                    if (segments[index].Type == SegmentType.Align)
                    {
                        return true;
                    }
                    index++;
                }
                return false;
            }
            
            private int JoinSegments(int startIndex, int endIndex, ref double number, string format, char alignCharacter, bool isClearGroupSymbol, FormatOptions options, StringBuilder sb, CultureInfo cultureInfo, int dbNum, ref bool hasDynamicSpace, out bool isEmptyPart, bool hasDecimalSeparator, ref int digitsCount, Segment[] segments)
            {
                isEmptyPart = true;
                int result = -1;
                int num = -1;
                // A null result from GetDBNumDigits means no native digit set applies, and dbNum
                // is then reset to 0.
                char[] dBNumDigits = GetDBNumDigits(cultureInfo, dbNum, out bool longIs10K);
                bool isDbNum = dBNumDigits != null;
                if (!isDbNum)
                {
                    dbNum = 0;
                }
                // flag means a LiteralString was written without DBNum. flag2 means no digit run
                // follows the decimal point, flag3 that no '0' appeared before it, flag4 that some
                // digit placeholder was handled, and flag5 that the decimal point was passed. num2
                // is the position of the '.'.
                bool flag = false;
                bool flag2 = true;
                bool flag3 = true;
                bool flag4 = false;
                bool flag5 = false;
                int num2 = -1;
                for (int i = startIndex; i <= endIndex; i++)
                {
                    switch (segments[i].Type)
                    {
                        case SegmentType.ConstantChar:
                        case SegmentType.ConstantChar2:
                            {
                                char c = (char)segments[i].Index;
                                if (isDbNum && (uint)(c - 48) <= 9u)
                                {
                                    sb.Append('\u0001');
                                    sb.Append('\\');
                                    sb.Append((char)segments[i].Index);
                                    sb.Append('\u0001');
                                }
                                else
                                {
                                    sb.Append('\\');
                                    sb.Append(c);
                                }
                                break;
                            }
                        // Quoted text is copied from the format string, and under DBNum the
                        // markers sit inside the quotes.
                        case SegmentType.ConstantString:
                        case SegmentType.CurrencyString:
                            sb.Append('"');
                            if (isDbNum)
                            {
                                sb.Append('\u0001');
                                sb.Append(format, segments[i].Index, segments[i].Length);
                                sb.Append('\u0001');
                            }
                            else
                            {
                                sb.Append(format, segments[i].Index, segments[i].Length);
                            }
                            sb.Append('"');
                            break;
                        // Two backslashes make a literal backslash in a .NET custom format.
                        case SegmentType.ConstantSlash:
                            sb.Append('\\');
                            sb.Append('\\');
                            break;
                        // Localized color codes write nothing into the number format.
                        case SegmentType.ColorLocalized:
                            break;
                        case SegmentType.CurrencySymbol:
                            sb.Append('$');
                            break;
                        case SegmentType.Whitespace:
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            break;
                        // Under DBNum the text is wrapped in markers. Otherwise a single character
                        // is escaped with a backslash, longer text is copied as is, and flag is
                        // set for the one-character check after the loop.
                        case SegmentType.LiteralString:
                            if (isDbNum)
                            {
                                sb.Append('\u0001');
                                sb.Append(format, segments[i].Index, segments[i].Length);
                                sb.Append('\u0001');
                            }
                            else
                            {
                                int length = segments[i].Length;
                                if (length == 1)
                                {
                                    sb.Append('\\');
                                    sb.Append(format[segments[i].Index]);
                                }
                                else
                                {
                                    sb.Append(format, segments[i].Index, length);
                                }
                                flag = true;
                            }
                            break;
                        // AppendSingleQuotedString writes the single-quoted text; DBNum adds the
                        // same markers around it.
                        case SegmentType.SingleQuotedLiteralString:
                            if (isDbNum)
                            {
                                sb.Append('\u0001');
                                AppendSingleQuotedString(sb, format, segments[i].Index, segments[i].Length);
                                sb.Append('\u0001');
                            }
                            else
                            {
                                AppendSingleQuotedString(sb, format, segments[i].Index, segments[i].Length);
                            }
                            break;
                        case SegmentType.NumberStringFormat:
                            {
                                // A digit run after the decimal point clears flag2, which turns
                                // off the trailing-point handling after the loop.
                                if (flag5)
                                {
                                    flag2 = false;
                                }
                                // flag6 marks a fraction section, which changes how positions are
                                // written once digits run out.
                                bool flag6 = (Type & SectionType.Fraction) != 0;
                                for (int j = segments[i].Index; j <= segments[i].EndIndex; j++)
                                {
                                    // '0' is a mandatory digit, and while digitsCount > 0 it takes
                                    // one of the value's digits. At exactly 0, a pending decimal
                                    // separator lets one position stay '0' and clears the flag.
                                    // Otherwise, in fraction sections or sections without percent,
                                    // scientific or group-after-decimal parts, the position
                                    // becomes the literal \0. A negative count writes a plain '0'.
                                    // Example: digitsCount 1 and "00" give '0' then \0.
                                    if (format[j] == '0')
                                    {
                                        flag4 = true;
                                        if (!flag5)
                                        {
                                            flag3 = false;
                                        }
                                        isEmptyPart = false;
                                        if (digitsCount > 0)
                                        {
                                            digitsCount--;
                                        }
                                        else if (digitsCount == 0)
                                        {
                                            if (hasDecimalSeparator)
                                            {
                                                hasDecimalSeparator = false;
                                            }
                                            else if (flag6 || (Type & (SectionType.HasPercent | SectionType.HasScientific | SectionType.HasGroupAfterDecimalPoint)) == 0)
                                            {
                                                sb.Append('\\');
                                                sb.Append('0');
                                                continue;
                                            }
                                        }
                                        sb.Append('0');
                                    }
                                    else if (digitsCount <= 0)
                                    {
                                        // For a non-'0' placeholder with no digits left, num
                                        // records its position. In fraction sections, a count of
                                        // exactly 0 writes a literal zero, and a negative count
                                        // writes '#' only for the first placeholder of a non-zero
                                        // value. Elsewhere, '#' is written only while
                                        // hasDecimalSeparator is still set.
                                        num = sb.Length;
                                        if (flag6)
                                        {
                                            if (digitsCount == 0)
                                            {
                                                sb.Append('\\');
                                                sb.Append('0');
                                            }
                                            else if (!flag4 && number != 0.0 && digitsCount < 0)
                                            {
                                                sb.Append('#');
                                            }
                                        }
                                        else if (hasDecimalSeparator)
                                        {
                                            sb.Append('#');
                                        }
                                        flag4 = true;
                                    }
                                    else
                                    {
                                        // Digits remain, so this position takes one as '#'. When
                                        // that empties the count with a separator pending, the
                                        // pending flag is cleared, and a non-zero value makes the
                                        // part non-empty.
                                        digitsCount--;
                                        num = sb.Length;
                                        sb.Append('#');
                                        if (hasDecimalSeparator && digitsCount == 0)
                                        {
                                            hasDecimalSeparator = false;
                                        }
                                        if (number != 0.0)
                                        {
                                            isEmptyPart = false;
                                        }
                                        flag4 = true;
                                    }
                                }
                                break;
                            }
                        case SegmentType.DecimalPoint:
                            // Remembers where '.' was written, so it can be escaped after the
                            // loop.
                            num2 = sb.Length;
                            flag5 = true;
                            sb.Append('.');
                            break;
                        case SegmentType.GroupSeparator:
                            // With isClearGroupSymbol the separator becomes a space, so padding
                            // sides carry no grouping; a real ',' makes the part non-empty.
                            if (isClearGroupSymbol)
                            {
                                sb.Append(' ');
                            }
                            else
                            {
                                isEmptyPart = false;
                                sb.Append(',');
                            }
                            break;
                        case SegmentType.Repeat:
                            // The '\a' marker is written only with FormatOptions.RepeatChar, and
                            // the segment's Index then becomes the return value. Without that
                            // option nothing is written.
                            if ((options & FormatOptions.RepeatChar) != 0)
                            {
                                sb.Append('\a');
                                result = segments[i].Index;
                            }
                            break;
                        case SegmentType.Space:
                            if ((options & FormatOptions.Space) != 0)
                            {
                                sb.Append('\u0006');
                                hasDynamicSpace = true;
                            }
                            else
                            {
                                sb.Append(' ');
                            }
                            break;
                        case SegmentType.Align:
                            {
                                // Each position writes alignCharacter and absorbs one remaining
                                // digit, never going below 0. For example, digitsCount 5 with
                                // length 3 leaves 2, and 2 with length 3 leaves 0. A negative
                                // count is left as is.
                                int length2 = segments[i].Length;
                                sb.Append(alignCharacter, length2);
                                if (digitsCount > 0)
                                {
                                    digitsCount = ((digitsCount > length2) ? (digitsCount - length2) : 0);
                                }
                                if (number != 0.0)
                                {
                                    isEmptyPart = false;
                                }
                                break;
                            }
                        case SegmentType.General:
                        case SegmentType.GeneralLocalized:
                            // With DBNum and units from GetDBNumUnits, the value is spelled by
                            // FormatEastAsiaNumber inside quotes, and the case ends there.
                            if (isDbNum)
                            {
                                char[] units = GetDBNumUnits(cultureInfo, dbNum, out bool requireFullUnits, out bool fill0ForMissing, number, false);
                                if (units != null)
                                {
                                    sb.Append('"');
                                    this.FormatEastAsiaNumber(number, cultureInfo, dBNumDigits, units, requireFullUnits, fill0ForMissing, sb);
                                    sb.Append('"');
                                    break;
                                }
                            }
                            // Otherwise the absolute value is quoted, so no sign is written here.
                            // Values of at least 1E+11 use exponent form when longIs10K is set,
                            // and one optional decimal otherwise. Under DBNum, ReplaceNativeDigits
                            // maps the digits through dBNumDigits.
                            sb.Append('"');
                            string text;
                            if (number >= 1E+11)
                            {
                                text = longIs10K ? Math.Abs(number).ToString("0.#####E+00", cultureInfo) : Math.Abs(number).ToString("0.#", cultureInfo);
                            }
                            else
                            {
                                text = Math.Abs(number).ToString(cultureInfo);
                            }
                            if (isDbNum)
                            {
                                text = ReplaceNativeDigits(text, dBNumDigits);
                            }
                            sb.Append(text);
                            sb.Append('"');
                            break;
                        case SegmentType.Integer:
                            {
                                // Integer segments carry their value in Index. Without DBNum the
                                // value is quoted as a literal; with DBNum its native digits are
                                // written unquoted.
                                string text2 = segments[i].Index.ToString(cultureInfo);
                                if (isDbNum)
                                {
                                    text2 = ReplaceNativeDigits(text2, dBNumDigits);
                                    sb.Append(text2);
                                }
                                else
                                {
                                    sb.Append('"');
                                    sb.Append(text2);
                                    sb.Append('"');
                                }
                                break;
                            }
                        case SegmentType.Percent:
                            // Escaping the percent sign makes .NET write it literally instead of
                            // multiplying the value by 100.
                            sb.Append('\\');
                            sb.Append('%');
                            break;
                        case SegmentType.ScientificPositive:
                        case SegmentType.ScientificNegative:
                            // If this part has placed no digit yet, the mantissa gets one before
                            // 'E'. The character at num is overwritten with '0', or '0' is
                            // appended when num is at the end. 'E' and the exponent's sign follow.
                            if (isEmptyPart && num >= 0)
                            {
                                if (num < sb.Length)
                                {
                                    sb[num] = '0';
                                }
                                else
                                {
                                    sb.Append('0');
                                }
                            }
                            sb.Append('E');
                            sb.Append((segments[i].Type == SegmentType.ScientificNegative) ? '-' : '+');
                            break;
                        // Any other segment type copies its format text unchanged.
                        default:
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            break;
                    }
                }
                // For scientific sections, the same one-digit guarantee is applied once more if
                // the part is still empty after the loop.
                if (isEmptyPart && num >= 0 && (Type & SectionType.HasScientific) != 0)
                {
                    if (num < sb.Length)
                    {
                        sb[num] = '0';
                    }
                    else
                    {
                        sb.Append('0');
                    }
                }
                // If the builder holds just one character after a literal string was written, that
                // character is escaped with a leading backslash.
                if (flag && sb.Length == 1)
                {
                    sb.Insert(0, '\\');
                }
                // A decimal point with no digit run after it, in a section without align
                // placeholders, is made literal. The value is rounded half away from zero and '\'
                // goes before the '.'. If no '0' preceded the point and the rounded value is
                // non-zero, "0\" is inserted instead, adding a mandatory digit. Example: 2.5
                // becomes 3 and -2.5 becomes -3.
                if (num2 >= 0 && (Type & SectionType.HasAlign) == 0)
                {
                    if (flag2)
                    {
                        number = Math.Round(number, MidpointRounding.AwayFromZero);
                        if (flag3 && number != 0.0)
                        {
                            sb.Insert(num2, "0\\");
                        }
                        else
                        {
                            sb.Insert(num2, '\\');
                        }
                    }
                }
                return result;
            }
            /// <summary>
            /// Writes the absolute value with native digits and unit characters. The integer part
            /// is split into groups of four digits from the right. Within a group, arrayUnits[0..2]
            /// mark the places above the ones, and arrayUnits[3..] mark group levels. Characters
            /// are written right to left into a buffer of three per digit, then appended.
            /// requireFullUnits keeps a 1 before a unit, and fill0ForMissing writes zeros for
            /// skipped places. Fraction digits follow the culture's decimal separator.
            /// </summary>
            [SecuritySafeCritical]
            private unsafe void FormatEastAsiaNumber(double dblValue, CultureInfo cultureInfo, char[] arrayNativeDigits, char[] arrayUnits, bool requireFullUnits, bool fill0ForMissing, StringBuilder sb)
            {
                if (dblValue < 0.0)
                {
                    dblValue = 0.0 - dblValue;
                }
                // num is the integer part. i counts the entries of
                // MathOptimizer.TenPositiveExponents tried until the scaled fraction num2 is
                // whole. For an integer value this stops at i = 0 with num2 = 0, and the fraction
                // output is then skipped.
                double num = Math.Truncate(dblValue);
                int i = 0;
                double value;
                double num2;
                while (true)
                {
                    value = MathOptimizer.TenPositiveExponents[i];
                    num2 = dblValue * value - num * value;
                    if (Math.Truncate(num2) == num2)
                    {
                        break;
                    }
                    i++;
                }
                dblValue = num2;
                char[] array;
                // Below 10 the integer part is one native digit, and array stays null so the
                // fraction step allocates its own buffer.
                if (num < 10.0)
                {
                    sb.Append(arrayNativeDigits[(int)num]);
                    array = null;
                }
                else
                {
                    fixed (char* ptr = arrayUnits)
                    {
                        fixed (char* ptr2 = arrayNativeDigits)
                        {
                            // num3 is the number of group-level units. num4 is the write position
                            // moving left from the buffer's end, and num5 counts the four-digit
                            // groups already taken.
                            int num3 = arrayUnits.Length - 3;
                            int decimalDigits = MathOptimizer.GetDecimalDigits(num);
                            array = new char[decimalDigits * 3];
                            int num4 = array.Length - 1;
                            int num5 = 0;
                            fixed (char* ptr3 = array)
                            {
                                while (true)
                                {
                                    // num6 tracks a zero gap in the group. -2 means none is
                                    // pending; otherwise it holds the place of the lowest skipped
                                    // zero. With fill0ForMissing, 105 gets a zero between hundreds
                                    // and five, while the zero in 20, at place -1, gets none.
                                    int num6 = -2;
                                    int num7;
                                    // Takes the lowest four-digit group and leaves the higher
                                    // digits in num. The DivRem that follows moves the group into
                                    // num9, leaving in num7 any amount of 10000 or more.
                                    num = DivRem10K4EastAsiaNumber(num, out num7);
                                    int num9;
                                    num7 = MathOptimizer.DivRem(num7, 10000, out num9);
                                    if (num9 != 0)
                                    {
                                        while (true)
                                        {
                                            // num10 is the place inside the group: -1 for the ones
                                            // and 0 to 2 for the higher places, matching
                                            // arrayUnits indices.
                                            int num10 = -1;
                                            do
                                            {
                                                int num11;
                                                num9 = MathOptimizer.DivRem(num9, 10, out num11);
                                                if (num11 != 0)
                                                {
                                                    // Because the buffer fills right to left, a non-zero
                                                    // digit above the ones writes its unit first. A
                                                    // filler zero goes before that unit when a gap is
                                                    // pending and fill0ForMissing is set.
                                                    if (num10 >= 0)
                                                    {
                                                        if (fill0ForMissing && num6 >= 0)
                                                        {
                                                            ptr3[num4--] = *ptr2;
                                                        }
                                                        ptr3[num4--] = ptr[num10];
                                                        num6 = -2;
                                                    }
                                                    // The digit itself is left out when it is 1 above
                                                    // the ones place, unless requireFullUnits is set; so
                                                    // 10 becomes the tens unit alone.
                                                    if ((num11 != 1) || requireFullUnits || num10 == -1)
                                                    {
                                                        ptr3[num4--] = ptr2[num11];
                                                    }
                                                }
                                                else if (num5 > num3)
                                                {
                                                    // Zeros past the last group unit are written as
                                                    // digits, because no unit can mark them.
                                                    ptr3[num4--] = *ptr2;
                                                }
                                                else if (num6 == -2)
                                                {
                                                    // Records the place of the first zero skipped since
                                                    // the last non-zero digit.
                                                    num6 = num10;
                                                }
                                                num10++;
                                            }
                                            while (num9 != 0);
                                            // num10 now ends one past the group's top digit, so 3
                                            // means all four places were used. num6 keeps this to
                                            // decide the zero filler below.
                                            num6 = num10;
                                            if (num7 == 0)
                                            {
                                                break;
                                            }
                                            // While an amount of 10000 or more remains in num7, a
                                            // group with fewer than four places gets a zero, and
                                            // that amount is split again.
                                            if (num10 != 3)
                                            {
                                                ptr3[num4--] = *ptr2;
                                            }
                                            num7 = MathOptimizer.DivRem(num7, 10000, out num9);
                                        }
                                    }
                                    else if (num5 == num3)
                                    {
                                        // An all-zero group at the last group level is written as
                                        // four native zeros.
                                        char value2 = *ptr2;
                                        ptr3[num4] = value2;
                                        ptr3[num4 - 1] = value2;
                                        ptr3[num4 - 2] = value2;
                                        ptr3[num4 - 3] = value2;
                                        num4 -= 4;
                                    }
                                    // Stops once no higher digits remain.
                                    if (!(num > 0.0))
                                    {
                                        break;
                                    }
                                    // With fill0ForMissing, a group shorter than four places that
                                    // sits below a non-zero higher part gets a zero, marking its
                                    // empty leading places.
                                    if (fill0ForMissing && num6 >= 0 && num6 < 3)
                                    {
                                        ptr3[num4--] = *ptr2;
                                    }
                                    // The unit of the next group level goes to the left of this
                                    // group. It is written only when that group is non-zero, or
                                    // when it is the last group unit, so empty levels carry no
                                    // unit.
                                    if (num5 + 1 == num3 || (num5 < num3 && num % 10000.0 != 0.0))
                                    {
                                        ptr3[num4--] = ptr[num5 + 3];
                                    }
                                    num5++;
                                    // Past the last group unit, all remaining digits are written
                                    // one by one without units, and the build ends.
                                    if (num5 > num3)
                                    {
                                        do
                                        {
                                            double num12 = Math.Truncate(num / 10.0);
                                            num7 = (int)(num - num12 * 10.0);
                                            num = num12;
                                            ptr3[num4--] = ptr2[num7];
                                        }
                                        while (num != 0.0);
                                        break;
                                    }
                                }
                            }
                            // num4 was left one before the last character written. The slice from
                            // the next position to the buffer's end is the text.
                            num4++;
                            sb.Append(array, num4, decimalDigits * 3 - num4);
                        }
                    }
                }
                if (i == 0)
                {
                    return;
                }
                // The fraction digits as an integer. Trailing zero digits are stripped, which
                // reduces i to the count that remains significant.
                ulong num13 = (ulong)dblValue;
                while (true)
                {
                    ulong num14;
                    ulong num16;
                    num14 = MathOptimizer.DivRem(num13, 10uL, out num16);
                    if (num16 != 0uL)
                    {
                        break;
                    }
                    num13 = num14;
                    i--;
                }
                // The buffer is reused when it is large enough.
                if (array == null || array.Length < i)
                {
                    array = new char[i];
                }
                // Exactly i digits are written right to left, so the fraction's leading zeros are
                // kept: a scaled value of 5 with i = 2 gives digits 0 and 5.
                int num17 = i - 1;
                do
                {
                    ulong num19;
                    num13 = MathOptimizer.DivRem(num13, 10uL, out num19);
                    array[num17] = arrayNativeDigits[(int)num19];
                }
                while (--num17 >= 0);
                // The separator comes from the culture, not from the format string.
                sb.Append(cultureInfo.NumberFormat.NumberDecimalSeparator);
                sb.Append(array, 0, i);
            }
            /// <summary>
            /// Divides by 10000 in double arithmetic, returning the truncated quotient and the
            /// remainder as an int. Above 2^53 = 9007199254740992, doubles no longer hold every
            /// integer, so the low digits are unreliable. In that case the remainder is passed to
            /// MathHelper.RoundToNearest with 10, 100, 1000 or 10000, chosen by its size.
            /// </summary>
            private double DivRem10K4EastAsiaNumber(double number, out int remainder)
            {
                double num = Math.Truncate(number / 10000.0);
                remainder = (int)(number - num * 10000.0);
                if (number > 9007199254740992.0)
                {
                    if (remainder < 10)
                    {
                        remainder = MathHelper.RoundToNearest(remainder, 10);
                    }
                    else if (remainder < 100)
                    {
                        remainder = MathHelper.RoundToNearest(remainder, 100);
                    }
                    else if (remainder < 1000)
                    {
                        remainder = MathHelper.RoundToNearest(remainder, 1000);
                    }
                    else
                    {
                        remainder = MathHelper.RoundToNearest(remainder, 10000);
                    }
                }
                return num;
            }

        }
    }
}
