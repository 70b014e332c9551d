using GrapeCity.CalcEngine;
using System;
using System.Text;

namespace GrapeCity.Spreadsheet
{
    internal partial class Formatter : IFormatter, IEquatable<Formatter>, IEquatable<IFormatter>
    {
        private partial struct SectionFormatter
        {
            /// <summary>
            /// Sends one double through the section in three steps: percent scaling, a switch on
            /// the section type, and then the section color. The color is set only on branches that
            /// break out of the switch instead of returning. With FormatOptions.Editing, every
            /// branch returns early with an editing form of the value. For display, the date branch
            /// sets _success false when the serial cannot be shown.
            /// </summary>
            public void Format(double number, bool excelDateTimeCompatible, bool signSymbolHidable, ref FormatResult result, string format, FormatOptions options, System.Globalization.CultureInfo cultureInfo)
            {
                // A culture fixed on the section wins over the one passed in, so the negative
                // sign, date patterns and native digits used below all come from it.
                if (_cultureInfo != null)
                    cultureInfo = _cultureInfo;

                // Percent sections show the value times 100, so 0.256 becomes 25.6 before any
                // digits are laid out. In Editing mode the raw, unscaled value goes to
                // FormatEditing with its percent flag set instead.
                if ((Type & SectionType.HasPercent) != 0)
                {
                    if ((options & FormatOptions.Editing) != 0)
                    {
                        result._unformattedText = FormatEditing(number, true, cultureInfo);
                        return;
                    }
                    number *= 100;
                }

                // The PositiveNegativeSection bit is masked off so that a section marking its sign
                // role still matches its kind. Any other combination that equals none of the
                // listed kinds goes to the default number path.
                switch (Type & ~SectionType.PositiveNegativeSection)
                {
                    case SectionType.Fraction:
                        if ((options & FormatOptions.Editing) != 0)
                        {
                            result._unformattedText = FormatEditing(number, false, cultureInfo);
                            return;
                        }
                        // With signSymbolHidable, a negative value is made positive so the
                        // formatted digits carry no minus.
                        if (signSymbolHidable && number < 0.0)
                            number = -number;
                        // FormatFraction prepends the culture's negative sign itself when number
                        // is still below zero, so the flip above decides whether a minus appears.
                        FormatFraction(ref number, ref result, format, options, cultureInfo, _dbNum);
                        break;

                    case SectionType.DateTime:
                        if ((options & FormatOptions.Editing) != 0)
                        {
                            // The date system comes from the Date1904 option, and validity also
                            // depends on the excelDateTimeCompatible flag. A serial that is not a
                            // valid date skips to the General formatter below.
                            bool date1904 = (options & FormatOptions.Date1904) != 0;
                            if (CalcHelper.IsDateValid(number, date1904, excelDateTimeCompatible))
                            {
                                if (_formatter.ContainsDateFormat())
                                {
                                    DateTime dateTime;
                                    // Serials that are whole or negative, the non-compatible mode
                                    // and the 1904 system all convert straight to a DateTime for
                                    // the formatter's DateTime overload. Only a fraction in [0, 1)
                                    // in the compatible 1900 system takes the hand-built pattern
                                    // below.
                                    if (number >= 1.0 || number < 0.0 || !excelDateTimeCompatible || date1904)
                                    {
                                        dateTime = CalcHelper.ToDate(number, date1904, excelDateTimeCompatible);
                                        result = _formatter.Format(dateTime, options);
                                        return;
                                    }

                                    // With no culture passed in and none set on the section, the
                                    // current culture supplies both the patterns and the ToString
                                    // formatting.
                                    if (cultureInfo == null)
                                        cultureInfo = System.Globalization.CultureInfo.CurrentCulture;

                                    // Exactly 0 uses the short date pattern alone. Any other
                                    // fraction adds a space and the long time pattern, so only
                                    // midnight shows no time.
                                    string text = cultureInfo.DateTimeFormat.ShortDatePattern;
                                    if (number != 0.0)
                                    {
                                        text += ' ';
                                        text += cultureInfo.DateTimeFormat.LongTimePattern;
                                    }

                                    // The first run of 'd' characters, of any length, is replaced
                                    // by "\\0", an escaped literal zero, so the day always prints
                                    // as 0. For example, "MM/dd/yyyy HH:mm:ss" becomes "MM/\0/yyyy
                                    // HH:mm:ss". A pattern without 'd' is left unchanged.
                                    int num = text.IndexOf('d');
                                    if (num >= 0)
                                    {
                                        int length = text.Length;
                                        int num2 = num + 1;
                                        while (num2 < length && text[num2] == 'd')
                                            num2++;
                                        if (num2 < length)
                                            text = text.Substring(0, num) + "\\0" + text.Substring(num2);
                                        else
                                            text = text.Substring(0, num) + "\\0";
                                    }

                                    // The date comes from number + 1.0 in the 1900 system and
                                    // compatible mode. For 0.5, the other fields show that shifted
                                    // date and its time, while the day field prints 0.
                                    result = new FormatResult
                                    {
                                        _success = true,
                                        _unformattedText = CalcHelper.ToDate(number + 1.0, false, true).ToString(text, cultureInfo),
                                        _repeatIndex = -1,
                                        _displayStyle = DisplayValueStyle.Number
                                    };
                                    return;
                                }
                                // Without a date format in the formatter, a serial of 1 or more
                                // uses the "G" DateTime pattern with the _cultureInfo field rather
                                // than the local cultureInfo. Smaller values become a TimeSpan
                                // that the formatter formats.
                                if (number >= 1.0)
                                {
                                    DateTime dateTime = CalcHelper.ToDate(number, (options & FormatOptions.Date1904) != 0, excelDateTimeCompatible);
                                    result = new FormatResult
                                    {
                                        _success = true,
                                        _unformattedText = dateTime.ToString("G", _cultureInfo),
                                        _repeatIndex = -1,
                                        _displayStyle = DisplayValueStyle.Number
                                    };
                                    return;
                                }
                                TimeSpan timeSpan = CalcHelper.ToTimeSpan(number);
                                result = _formatter.Format(timeSpan, options);
                                return;
                            }
                            // A serial that is not a valid date is edited through the General
                            // formatter for cultureInfo and the formatter's language package.
                            result = GetGeneral(cultureInfo, _formatter._languagePackage).Format(number, 0);
                            return;
                        }
                        // For display, a serial outside the valid range is still formatted when
                        // the section holds only elapsed-time parts. FormatDate's compatibility
                        // mode comes from the ExcelCompatible option, not from the
                        // excelDateTimeCompatible parameter.
                        if (CalcHelper.IsDateValid(number, (options & FormatOptions.Date1904) != 0, excelDateTimeCompatible) || _containsElapsedTimeOnly)
                            FormatDate(ref number, (options & FormatOptions.ExcelCompatible) != 0, ref result, format, options, cultureInfo);
                        else
                        {
                            // Returning here skips the color assignment at the end, so the failed
                            // result keeps whatever color it already had.
                            result._success = false;
                            return;
                        }
                        break;

                    case SectionType.Literals:
                        if ((options & FormatOptions.Editing) != 0)
                        {
                            // In Editing mode a literals-only section hands back the number's own
                            // text instead of its literals.
                            result._unformattedText = number.ToString("");
                            return;
                        }
                        if (signSymbolHidable && number < 0.0)
                            number = -number;
                        FormatLiteralString(ref result, format, options, cultureInfo);
                        // When the sign cannot be hidden, a negative value gets the culture's
                        // negative sign in front of the literal text, which itself never shows the
                        // number.
                        if (!signSymbolHidable && number < 0.0)
                            result._unformattedText = cultureInfo.NumberFormat.NegativeSign + result._unformattedText;
                        break;

                    case SectionType.Text:
                        if ((options & FormatOptions.Editing) != 0)
                        {
                            result._unformattedText = number.ToString("");
                            return;
                        }
                        if (signSymbolHidable && number < 0.0)
                            number = -number;
                        // Text sections show the number through the General formatter, with no
                        // options, and mark the result as text style.
                        result = GetGeneral(cultureInfo, _formatter._languagePackage).Format(number, (FormatOptions)0);
                        result._displayStyle = DisplayValueStyle.Text;
                        // Returning here means the section color is not copied onto text-section
                        // results.
                        return;

                    default:
                        if ((options & FormatOptions.Editing) != 0)
                        {
                            // Plain and scientific number sections are edited through
                            // FormatEditing with the percent flag cleared.
                            result._unformattedText = FormatEditing(number, false, cultureInfo);
                            return;
                        }
                        if (signSymbolHidable && number < 0.0)
                            number = -number;
                        // Percent sections that were scaled above also arrive here when their type
                        // is a plain number.
                        FormatNumber(ref number, ref result, format, options, cultureInfo, _dbNum);
                        break;
                }

                // Only the fraction, displayed date, literals and number branches reach this
                // point. A date section that failed inside FormatDate still gets the color.
                result._color = _color;
            }

            /// <summary>
            /// Formats a date serial with the section's date segments. JoinDateSegments turns the
            /// segments into a DateTime format string in a pooled builder and reports the repeat
            /// character index (or -1), whether dynamic spaces are needed, and whether any output
            /// text exists. The serial is then converted with CalcHelper.ToDate and formatted. An
            /// invalid serial in a section that is not elapsed-time-only, or a section with no
            /// output text, sets _success false.
            /// </summary>
            internal void FormatDate(ref double number, bool excelDateTimeCompatible, ref FormatResult result, string format, FormatOptions options, System.Globalization.CultureInfo cultureInfo)
            {
                if (_cultureInfo != null)
                    cultureInfo = _cultureInfo;
                bool date1904 = (options & FormatOptions.Date1904) != 0;
                // The validity rule matches Format: elapsed-time-only sections get past the range
                // check.
                if (CalcHelper.IsDateValid(number, date1904, excelDateTimeCompatible) || _containsElapsedTimeOnly)
                {
                    bool dynamicSpaceNeeded = false;
                    StringBuilder sb = StringBuilderCache.Acquire();
                    // number is passed by ref, so JoinDateSegments may change the serial that
                    // ToDate converts below. The whole segment range is joined.
                    int repeatChar = JoinDateSegments(ref number, 0, _segments.Length - 1, format, options, ref cultureInfo, ' ', sb, ref dynamicSpaceNeeded, _dbNum, excelDateTimeCompatible, date1904, out bool hasOutputText);
                    if (hasOutputText)
                    {
                        // The built string replaces the format parameter, and the builder goes
                        // back to the cache in the same call.
                        format = StringBuilderCache.GetStringAndRelease(sb);
                        result._unformattedText = CalcHelper.ToDate(number, date1904, excelDateTimeCompatible).ToString(format, cultureInfo);
                        // A negative repeat index means the section has no repeat character.
                        if (repeatChar >= 0)
                        {
                            result._repeatChar = (char)repeatChar;
                            ProcessRepeatCharacter(ref result);
                        }

                        if (dynamicSpaceNeeded)
                            ProcessDynamicSpace(ref result);
                    }
                    else
                    {
                        // The builder still has to go back to the cache on this path, because
                        // GetStringAndRelease was not called.
                        StringBuilderCache.Release(sb);
                        result._success = false;
                    }
                }
                else
                    result._success = false;
            }

            /// <summary>
            /// Formats a plain or scientific number. It finds the first decimal point or scientific
            /// segment, then either joins the whole section into one scientific format or builds
            /// separate integer and fraction formats from the segments. The combined .NET custom
            /// format is applied to the full value. Native digits, the repeat character and dynamic
            /// spaces are then applied to the text, in that order.
            /// </summary>
            private void FormatNumber(ref double number, ref FormatResult result, string format, FormatOptions options, System.Globalization.CultureInfo cultureInfo, int dbNum)
            {
                // A null nativeDigits skips the digit replacement at the end.
                char[] nativeDigits = GetDBNumDigits(cultureInfo, dbNum, out bool isHalfWidth);
                Segment[] segments = _segments;
                int index = 0;
                int endIndex = segments.Length - 1;

                // Finds the first decimal point or scientific (E+ / E-) segment. If none is found,
                // index ends past endIndex.
                while (index <= endIndex && segments[index].Type != SegmentType.DecimalPoint && segments[index].Type - SegmentType.ScientificPositive > 1)
                    index++;

                // Returns true only when a NumberStringFormat segment follows the decimal point
                // and the first such segment contains a '0' placeholder in format, which forces
                // digits even for a zero fraction.
                bool ContainsSpecifiedNumberStringFormatSegmentAfter()
                {
                    int num = index + 1;
                    while (num <= endIndex && segments[num].Type != SegmentType.NumberStringFormat)
                        num++;
                    return num <= endIndex && format.IndexOf('0', segments[num].Index, segments[num].Length) >= 0;
                }

                // Returns true when any NumberStringFormat or Align segment follows the decimal
                // point, meaning the fraction has somewhere to print.
                bool ContainsNumberStringFormatAfter()
                {
                    for (int i = index + 1; i <= endIndex; i++)
                    {
                        var segmentType = segments[i].Type;
                        if (segmentType == SegmentType.NumberStringFormat || segmentType == SegmentType.Align)
                            return true;
                    }
                    return false;
                }

                StringBuilder num2 = StringBuilderCache.Acquire();
                bool outputTextCheck = false;
                int repeatChar;
                // A scientific section (types 1 and 2, E+ and E-) is joined into one format string
                // and formatted at once.
                if (index <= endIndex && (uint)(int)(segments[index].Type - 1) <= 1u)
                {
                    int num4 = -1;
                    // num4 is a throwaway position. JoinSegments fills num2 with the .NET format
                    // for segments 0 to endIndex and returns the repeat character index.
                    repeatChar = JoinSegments(0, endIndex, ref number, format, ' ', isClearGroupSymbol: false, options, num2, cultureInfo, dbNum, ref outputTextCheck, out _, hasDecimalSeparator: true, ref num4, segments);
                    // Values in the open range (-0.5, 0) are formatted as their absolute value
                    // with the culture's negative sign prepended. For example, -0.3 becomes
                    // NegativeSign plus the text of 0.3. All other values go to ToString directly.
                    if (number <= -0.5 || number >= 0.0)
                        result._unformattedText = number.ToString(StringBuilderCache.GetStringAndRelease(num2), cultureInfo);
                    else
                        result._unformattedText = cultureInfo.NumberFormat.NegativeSign + (0.0 - number).ToString(StringBuilderCache.GetStringAndRelease(num2), cultureInfo);
                }
                else
                {
                    bool multiPercent = false;
                    // When a decimal point exists, the segments after it are scanned from the end,
                    // skipping those whose type value lies from 5 to 12. If the first remaining
                    // segment is a GroupSeparator, the fraction digits are later counted on the
                    // value times 0.001.
                    if (index <= endIndex)
                    {
                        int num5;
                        bool groupSeparatorFound = false;
                        for (num5 = endIndex; num5 > index; num5--)
                        {
                            SegmentType segmentType = segments[num5].Type;
                            // The unsigned subtraction folds the range test 5 <= type <= 12 into
                            // one comparison, because smaller types wrap around to large values.
                            if ((uint)(segmentType - 5) <= 7u)
                                continue;
                            groupSeparatorFound = segmentType == SegmentType.GroupSeparator;
                            break;
                        }
                        if (groupSeparatorFound)
                        {
                            multiPercent = true;
                            num5--;
                            // When a NumberStringFormat segment sits just before that trailing
                            // separator, and after the point, the value itself is divided by 1000,
                            // so 1234 becomes 1.234.
                            if (num5 > index && segments[num5].Type == SegmentType.NumberStringFormat)
                                MathOptimizer.MultiplyBy10Exp(ref number, -3);
                        }
                    }
                    bool num7;
                    bool num6;
                    // With no decimal point (index past the end), or a point as the last segment,
                    // the whole section is laid out as one integer format with '0' padding.
                    if (index >= endIndex)
                    {
                        repeatChar = GetIntegerNumberFormat(number, 0, endIndex, alignAtEnd: false, '0', format, options, cultureInfo, dbNum, num2, ref outputTextCheck, out _, true);
                        string stringAndRelease = StringBuilderCache.GetStringAndRelease(num2);
                        result._unformattedText = number.ToString(stringAndRelease, cultureInfo);
                        // A negative value above -1 whose digits are all zeros loses its minus: a
                        // formatted "-0" or "-000" becomes "0" or "000". ContainsAllZeros checks
                        // everything after the first character.
                        if (number < 0.0 && number > -1.0 && result._unformattedText.StartsWith("-") && ContainsAllZeros(result._unformattedText, 1))
                            result._unformattedText = result._unformattedText.Substring(1);
                    }
                    else
                    {
                        // num3 first holds the integer part, such as 3 for 3.25 or -3 for -3.25.
                        // It is reused below for the fraction digits.
                        var num3 = Math.Truncate(number);

                        if (index != 0)
                        {
                            // Integer segments before the point use '#' padding, and num6 is
                            // GetIntegerNumberFormat's out flag. If the flag is set and the
                            // integer part is nonzero, a '0' is appended to the format and the
                            // flag is cleared.
                            repeatChar = GetIntegerNumberFormat(num3, 0, index - 1, alignAtEnd: false, '#', format, options, cultureInfo, dbNum, num2, ref outputTextCheck, out num6, true);
                            if (num6 && num3 != 0.0)
                            {
                                num2.Append('0');
                                num6 = false;
                            }
                        }
                        else
                        {
                            // When the point is the first segment there is no integer format. A
                            // zero integer part sets num6, which later decides whether the point
                            // gets escaped; a nonzero part gets a single '0' placeholder.
                            if (num3 == 0.0)
                                num6 = true;
                            else
                            {
                                num2.Append('0');
                                num6 = false;
                            }
                            // -1 lets the fraction call below supply the repeat character.
                            repeatChar = -1;
                        }

                        // num8 counts the fraction digits: it is the smallest power of ten that
                        // makes the value whole. For 3.25, 10^2 gives 325, so num8 is 2.
                        double scaled = multiPercent ? number * 0.001 : number;
                        num3 = scaled;
                        int num8 = 0;
                        while (Math.Truncate(num3) != num3)
                        {
                            num8++;
                            num3 = scaled * MathOptimizer.TenPositiveExponents[num8];
                        }
                        bool outputText;
                        if (num8 != 0)
                        {
                            // The fraction digits as an integer are what remains after removing
                            // the integer part at that scale: 325 - 3 × 100 = 25. Trailing zeros
                            // are then stripped by dividing by 10 while the result stays whole. A
                            // whole value gives a fraction of 0.
                            num3 -= Math.Truncate(scaled) * MathOptimizer.TenPositiveExponents[num8];
                            for (double num9 = num3 * 0.1; Math.Truncate(num9) == num9; num9 = num3 * 0.1)
                                num3 = num9;
                        }
                        else
                            num3 = 0.0;

                        // num10 starts as the integer-side flag and is cleared when the point is
                        // escaped, so the fix-up after the fraction call only runs for an
                        // unescaped point.
                        bool num10 = num6;
                        int startIndex = num2.Length;
                        // The point becomes an escaped literal ("\." in the .NET format) in two
                        // cases: the fraction is zero and no following NumberStringFormat requires
                        // a '0' digit, or nothing after the point can print. outputText is then
                        // false and is passed to the fraction call.
                        if (num3 == 0.0 && !ContainsSpecifiedNumberStringFormatSegmentAfter() || !ContainsNumberStringFormatAfter())
                        {
                            num2.Append('\\');
                            outputText = (num10 = false);
                        }
                        else
                            outputText = true;
                        num2.Append('.');
                        if (repeatChar == -1)
                        {
                            // Fraction segments are aligned at the end. They are padded with ' '
                            // for a zero fraction and '0' otherwise, and num8 gives the digit
                            // count. Only the first repeat character found, integer side first, is
                            // kept.
                            repeatChar = GetIntegerNumberFormat(num3, index + 1, endIndex, alignAtEnd: true, (num3 == 0.0) ? ' ' : '0', format, options, cultureInfo, dbNum, num2, ref outputTextCheck, out num7, outputText, num8);
                        }
                        else
                            GetIntegerNumberFormat(num3, index + 1, endIndex, alignAtEnd: true, (num3 == 0.0) ? ' ' : '0', format, options, cultureInfo, dbNum, num2, ref outputTextCheck, out num7, outputText, num8);
                        // When both flags are set for an unescaped point there are two cases. For
                        // a zero fraction, DotSymbol goes in right after the point and the next
                        // position is overwritten with the first character of the culture's
                        // decimal separator. For a nonzero fraction, a backslash is inserted
                        // before the point to escape it.
                        if (num10 && num7)
                        {
                            if (num3 == 0.0)
                            {
                                startIndex++;
                                num2.Insert(startIndex, DotSymbol);
                                num2[startIndex + 1] = cultureInfo.NumberFormat.NumberDecimalSeparator[0];
                            }
                            else if (num6)
                                num2.Insert(startIndex, '\\');
                        }

                        // The whole value, not its separate parts, is formatted with the assembled
                        // string, so .NET rounds the complete number.
                        result._unformattedText = number.ToString(StringBuilderCache.GetStringAndRelease(num2), cultureInfo);
                    }
                }

                // Native digits are swapped in after formatting, so the .NET format string only
                // ever deals with ASCII digits.
                if (nativeDigits != null)
                    result._unformattedText = ReplaceNativeDigits(result._unformattedText, nativeDigits);

                // A repeat index of 0 or more is stored as the character and handed to
                // ProcessRepeatCharacter.
                if (repeatChar >= 0)
                {
                    result._repeatChar = (char)repeatChar;
                    ProcessRepeatCharacter(ref result);
                }

                if (outputTextCheck)
                    ProcessDynamicSpace(ref result);
            }

            /// <summary>
            /// Returns true when every character from startIndex to the end is '0', and also when
            /// nothing remains.
            /// </summary>
            private bool ContainsAllZeros(string text, int startIndex)
            {
                for (int i = startIndex, length = text.Length; i < length; i++)
                {
                    if (text[i] != '0')
                        return false;
                }

                return true;
            }

            [System.Security.SecuritySafeCritical]
            private unsafe string ReplaceNativeDigits(string text, char[] nativeDigits)
            {
                fixed (char* start = text)
                {
                    int length = text.Length;
                    char* source = start;
                    for (int index = 0; index != length; index++, source++)
                    {
                        char c = *source;
                        // The unsigned subtraction wraps any character below '0' to a large value,
                        // so one comparison tests for '0' to '9'.
                        uint digit = (uint)(c - '0');
                        if (digit <= 9)
                        {
                            *source = nativeDigits[digit];
                            continue;
                        }
                        if (c != '\u0001')
                            continue;

                        int end = CoreRT.IndexOf(start, '\u0001', index + 1, length - index - 1);
                        if (end == -1)
                            continue;

                        char[] buffer = new char[length - 2];
                        fixed (char* bufferStart = buffer)
                        {
                            // MemoryCopy counts bytes and each char is two bytes, so the counts
                            // are doubled by the shift. The prefix being copied has already been
                            // converted in place.
                            CoreRT.MemoryCopy((byte*)start, (byte*)bufferStart, (uint)(index << 1));
                            CoreRT.MemoryCopy((byte*)(start + index + 1), (byte*)(bufferStart + index), (uint)(end - index - 1 << 1));
                            // The index prefix characters plus the end - index - 1 fenced
                            // characters put the write position at end - 1.
                            char* dest = bufferStart + (end - 1);
                            index = end + 1;
                            // When the closing marker was the last character, the result is
                            // exactly length - 2 characters long.
                            if (index == length)
                                return new string(bufferStart, 0, length - 2);

                            source = start + index;
                            while (index != length)
                            {
                                char ch = *source;
                                uint value = (uint)(ch - '0');
                                if (value <= 9)
                                {
                                    *dest = nativeDigits[value];
                                    dest++;
                                }
                                else if (ch == '\u0001')
                                {
                                    // Later fenced runs are copied as they stand and skipped past.
                                    // An unmatched marker is written out like any other character.
                                    int literalEnd = CoreRT.IndexOf(start, '\u0001', index + 1, length - index - 1);
                                    if (literalEnd != -1)
                                    {
                                        int count = literalEnd - index - 1;
                                        CoreRT.MemoryCopy((byte*)(source + 1), (byte*)dest, (uint)(count << 1));
                                        dest += count;
                                        index = literalEnd + 1;
                                        source = start + index;
                                        continue;
                                    }

                                    *dest = ch;
                                    dest++;
                                }
                                else
                                {
                                    *dest = ch;
                                    dest++;
                                }

                                index++;
                                source++;
                            }

                            // The write pointer's distance from the start gives the output length,
                            // which is shorter than the buffer when more than one pair was
                            // removed.
                            return new string(bufferStart, 0, (int)(dest - bufferStart));
                        }
                    }

                    // Without any fenced run, the original string, with its digits converted in
                    // place, is returned.
                    return text;
                }
            }

            /// <summary>
            /// Advances index to the next Space segment, or to _segments.Length when none is left.
            /// Starting from -1, it finds the first one.
            /// </summary>
            private void MoveNextDynamicSpaceSegment(ref int index)
            {
                do
                {
                    index++;
                }
                while (index < _segments.Length && _segments[index].Type != SegmentType.Space);
            }

            [System.Security.SecuritySafeCritical]
            private unsafe void ProcessDynamicSpace(ref FormatResult result)
            {
                var segmentIndex = -1;
                var positions = new DynamicArray<int>(1);

                int position = -1;
                string text = result._unformattedText;
                int textLength = text.Length;
                fixed (char* startPoint = text)
                {
                    while (true)
                    {
                        // position is advanced before each search so the search resumes just past
                        // the last marker. The first search starts at offset 0.
                        position++;
                        position = CoreRT.IndexOf(startPoint, '\u0006', position, textLength - position);
                        if (position == -1)
                            break;

                        MoveNextDynamicSpaceSegment(ref segmentIndex);
                        *(startPoint + position) = (char)_segments[segmentIndex].Index;
                        positions.Add(position);
                    }

                    result._dynamicSpacePositions = positions.ToArray();
                }
            }

            /// <summary>
            /// Formats text with the text section (the last one): its literals as
            /// FormatLiteralString joins them, the text itself at each text placeholder (@). The
            /// section's culture, else the formatter's, else the current one gives the currency symbol.
            /// </summary>
            public void Format(string text, ref FormatResult result, string format, FormatOptions options)
            {
                var cultureInfo = _cultureInfo ?? _formatter._cultureInfo ?? System.Globalization.CultureInfo.CurrentCulture;
                FormatLiteralString(ref result, format, options, cultureInfo, text ?? string.Empty);
            }

            /// <summary>
            /// Joins only the literal segments of a section that prints no number digits; with
            /// text (a text section) each text placeholder shows it.
            /// </summary>
            private void FormatLiteralString(ref FormatResult result, string format, FormatOptions options, System.Globalization.CultureInfo cultureInfo, string text = null)
            {
                bool containsRepeatCharacter = false;

                StringBuilder num = StringBuilderCache.Acquire();
                DynamicArray<int> positions = new DynamicArray<int>(0);

                Segment[] segments = _segments;
                for (int segmentsIndex = 0, segmentCount = segments.Length; segmentsIndex < segmentCount; ++segmentsIndex)
                {
                    switch (segments[segmentsIndex].Type)
                    {
                        case SegmentType.CurrencySymbol:
                            // The currency symbol comes from the culture, not from format.
                            num.Append(cultureInfo.NumberFormat.CurrencySymbol);
                            continue;
                        case SegmentType.ConstantString:
                        case SegmentType.CurrencyString:
                            // Index and Length of these segments are an offset and a length into
                            // format, so their text is copied from there.
                            num.Append(format, segments[segmentsIndex].Index, segments[segmentsIndex].Length);
                            continue;
                        case SegmentType.ConstantChar:
                        case SegmentType.ConstantChar2:
                            // ConstantChar segments keep their character in Index instead of an
                            // offset.
                            num.Append((char)segments[segmentsIndex].Index);
                            continue;
                        case SegmentType.ConstantSlash:
                            // A constant slash appears in the output as a single backslash.
                            num.Append('\\');
                            continue;
                        case SegmentType.SingleQuotedLiteralString:
                        case SegmentType.LiteralString:
                        case SegmentType.Whitespace:
                            num.Append(format, segments[segmentsIndex].Index, segments[segmentsIndex].Length);
                            continue;
                        case SegmentType.Repeat:
                            if ((options & FormatOptions.RepeatChar) != 0)
                            {
                                num.Append('\u0007');
                                result._repeatChar = (char)segments[segmentsIndex].Index;
                                containsRepeatCharacter = true;
                            }
                            continue;
                        case SegmentType.Text:
                            // A null text, as passed from Format(double), appends nothing.
                            num.Append(text);
                            continue;
                        case SegmentType.Space:
                            // Space breaks out of the switch into the code below; every other type
                            // continues the loop.
                            break;
                        default:
                            // Digit, decimal and other number segments add nothing in a
                            // literals-only section.
                            continue;
                    }

                    // With the Space option, the stored character is written and its offset
                    // recorded. Otherwise a plain space takes its place.
                    if ((options & FormatOptions.Space) != 0)
                    {
                        positions.Add(num.Length);
                        num.Append((char)segments[segmentsIndex].Index);
                    }
                    else
                        num.Append(' ');
                }

                result._unformattedText = StringBuilderCache.GetStringAndRelease(num);

                if (containsRepeatCharacter)
                    ProcessRepeatCharacter(ref result);
                // positions is copied only when at least one Space offset was recorded; otherwise
                // _dynamicSpacePositions is left as it was.
                if (positions._size != 0)
                    result._dynamicSpacePositions = positions.ToArray();
            }

            /// <summary>
            /// Formats a fraction section. It finds the Fraction segment with the numerator
            /// segments before it and the denominator segments after it. It computes the whole
            /// part, numerator and denominator, either from a fixed denominator or through
            /// MathOptimizer.DoubleToFraction, and builds a separate .NET format for each part.
            /// Zero parts are blanked or collapsed through RejoinEmptyFractionSegments, and
            /// trailing segments are appended. The sign, native digits, repeat character and
            /// dynamic spaces come last.
            /// </summary>
            private void FormatFraction(ref double number, ref FormatResult result, string format, FormatOptions options, System.Globalization.CultureInfo cultureInfo, int dbNum)
            {
                // A zero value skips the native digit lookup, and dbNum 0 then stops the
                // replacement at the end.
                char[] nativeDigits = number != 0.0 ? GetDBNumDigits(cultureInfo, dbNum, out var isHalfWidth) : null;
                if (nativeDigits == null)
                    dbNum = 0;

                // The section must contain a Fraction segment, because this scan stops only there.
                int fractionIndex = 0;
                while (_segments[fractionIndex].Type != SegmentType.Fraction)
                    fractionIndex++;

                // numEnd first moves left from the Fraction to the nearest segment that can be a
                // numerator or denominator, then left again across that contiguous run. numEnd
                // ends as the run's first segment and numStart as its last.
                int numEnd = fractionIndex - 1;
                while (!_segments[numEnd].CanBeNumeratorOrDenominator(format))
                    numEnd--;

                int numStart = numEnd;
                while (numEnd > 0 && _segments[numEnd - 1].CanBeNumeratorOrDenominator(format))
                    numEnd--;

                // num7 is the first segment after the Fraction. num8 moves left from the end to
                // the last segment that can belong to the denominator, stopping at num7.
                int num7 = fractionIndex + 1;
                int num8 = _segments.Length - 1;
                while (num8 > num7 && !_segments[num8].CanBeNumeratorOrDenominator(format))
                    num8--;

                // An Integer segment inside the denominator range means a fixed denominator, as in
                // "?/8".
                int num9 = num7;
                while (num9 <= num8)
                {
                    if (_segments[num9].Type == SegmentType.Integer)
                        break;

                    num9++;
                }

                long numerator;
                long number2;
                long number3;
                bool multiDecimal = false;
                if (num9 <= num8)
                {
                    // The fixed denominator is read from the first denominator segment's Index.
                    // The whole part comes from truncation, and the numerator from the absolute
                    // remainder times the denominator, rounded away from zero.
                    number3 = _segments[num7].Index;
                    number2 = (long)number;
                    numerator = (long)Math.Round(Math.Abs(number - number2) * number3, MidpointRounding.AwayFromZero);
                    // A numerator that rounds up to a full unit carries into the whole part, away
                    // from zero. For 2.97 over 8, 0.97 × 8 = 7.76 rounds to 8, giving a whole part
                    // of 3 and a numerator of 0.
                    if (number3 == numerator)
                    {
                        if (number2 < 0)
                            number2--;
                        else
                            number2++;
                        numerator = 0L;
                    }

                }
                else
                {
                    // Otherwise the fraction is found with the divisor that GetDenominatorDivisor
                    // derives for the Fraction segment.
                    MathOptimizer.DoubleToFraction(number, GetDenominatorDivisor(fractionIndex), out number2, out numerator, out number3);
                }

                // A separate whole-number part exists only when some segment before the numerator
                // run holds a number format. Otherwise the whole part is folded into an improper
                // fraction.
                bool multiFraction = numEnd != 0;
                if (multiFraction)
                {
                    multiFraction = false;
                    for (int i = numEnd - 1; i >= 0; i--)
                    {
                        if (_segments[i].ContainNumberFormat())
                        {
                            multiFraction = true;
                            break;
                        }
                    }
                }

                // A zero numerator marks the fraction as empty, which the branches below either
                // blank or drop.
                if (numerator == 0L)
                    multiDecimal = true;

                // The whole part is made non-negative, and the sign is added once at the end based
                // on number.
                if (number2 < 0)
                    number2 = -number2;

                bool outputTextCheck = false;
                bool addDecimalPoint;
                StringBuilder sb = StringBuilderCache.Acquire();
                int repeatChar;
                if (!multiFraction)
                {
                    // Improper form: 3 1/4 becomes 13 over 4.
                    double d = (double)number2 * number3 + numerator;
                    repeatChar = GetIntegerNumberFormat(d, numEnd, numStart, alignAtEnd: false, '0', format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);

                    if (!result._success)
                        return;

                    // When the numerator format sets its flag, RejoinEmptyFractionSegments
                    // rebuilds the format for segments 0 to numStart in sb. If that range has no
                    // NumberStringFormat, sb stays unchanged.
                    if (addDecimalPoint)
                    {
                        int position = RejoinEmptyFractionSegments(numStart, number == 0.0, true, number, format, cultureInfo, sb, options);
                        if (repeatChar == -1)
                            repeatChar = position;
                    }
                    // sb.ToString keeps the builder for the denominator and later parts; it is
                    // released once near the end.
                    string str3 = d.ToString(sb.ToString(), cultureInfo);
                    sb.Clear();
                    if (repeatChar == -1)
                        repeatChar = GetIntegerNumberFormat(number3, fractionIndex + 1, num8, alignAtEnd: true, '0', format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    else
                        GetIntegerNumberFormat(number3, fractionIndex + 1, num8, alignAtEnd: true, '0', format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    if (!result._success)
                        return;

                    // The parts are joined with a plain '/', not a culture-specific symbol.
                    result._unformattedText = str3 + "/" + number3.ToString(sb.ToString(), cultureInfo);
                }
                else
                {
                    // Mixed form: the numerator, denominator and whole part each get their own
                    // format string, in that order. A zero numerator or denominator is padded with
                    // ' '.
                    double d2 = numerator;
                    int startIndex = numEnd;
                    int endIndex = numStart;
                    bool integralPart = false;
                    char paddingChar = (numerator == 0L) ? ' ' : '0';
                    repeatChar = GetIntegerNumberFormat(d2, startIndex, endIndex, integralPart, paddingChar, format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);

                    string str5 = sb.ToString();
                    bool decimalPoint = addDecimalPoint;
                    sb.Clear();

                    long number1 = number3;
                    // A denominator of 1 marks the fraction as empty. The denominator format is
                    // built from 0 instead.
                    if (number3 == 1L)
                    {
                        number1 = 0L;
                        multiDecimal = true;
                    }

                    // Only the first repeat character found, in numerator, denominator, then
                    // whole-part order, is kept.
                    if (repeatChar == -1)
                    {
                        double d4 = number1;
                        int num13 = fractionIndex + 1;
                        int num14 = num8;
                        bool flag = true;
                        char c2 = (number1 == 0L) ? ' ' : '0';
                        repeatChar = GetIntegerNumberFormat(d4, num13, num14, flag, c2, format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    }
                    else
                    {
                        double d3 = number1;
                        int startIndex3 = fractionIndex + 1;
                        int endIndex3 = num8;
                        bool integralPart3 = true;
                        char paddingChar3 = (number1 == 0L) ? ' ' : '0';
                        GetIntegerNumberFormat(d3, startIndex3, endIndex3, integralPart3, paddingChar3, format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    }

                    string str6 = sb.ToString();
                    bool endDecimalPoint = addDecimalPoint;
                    sb.Clear();

                    if (repeatChar == -1)
                        repeatChar = GetIntegerNumberFormat(number2, 0, numEnd - 1, alignAtEnd: false, '0', format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    else
                        GetIntegerNumberFormat(number2, 0, numEnd - 1, alignAtEnd: false, '0', format, options, cultureInfo, dbNum, sb, ref outputTextCheck, out addDecimalPoint, true);
                    // The collapsing forms below apply only when the whole-part flag is set
                    // together with at least one fraction-side flag. All other cases fall to the
                    // later branches.
                    if (addDecimalPoint && (endDecimalPoint || decimalPoint))
                    {
                        // With an empty fraction and a zero whole part, the result is "0", a
                        // blanked area, or the bare fraction.
                        if (multiDecimal)
                        {
                            if (number2 == 0L)
                            {
                                if (decimalPoint)
                                {
                                    var endWithDecimalPoint = endDecimalPoint && decimalPoint;
                                    // When both fraction sides set their flags and both ranges are
                                    // collapsible, the whole text is just "0".
                                    if (endWithDecimalPoint && _formatter.IsCollapsableFraction(ref this, numEnd, numStart) && _formatter.IsCollapsableFraction(ref this, fractionIndex + 1, num8))
                                    {
                                        result._unformattedText = "0";
                                    }
                                    else
                                    {
                                        int position = RejoinEmptyFractionSegments(numEnd - 1, true, endWithDecimalPoint, number, format, cultureInfo, sb, options);
                                        if (repeatChar == -1)
                                            repeatChar = position;
                                        string str7 = numerator.ToString(str5, cultureInfo);
                                        string str8 = number3.ToString(str6, cultureInfo);
                                        // The fraction area is blanked by appending as many spaces
                                        // as "numerator/denominator" would take, so "0" and "8"
                                        // give 3 spaces after the zero format.
                                        int count = str7.Length + 1 + str8.Length;
                                        sb.Append(' ', count);
                                        result._unformattedText = 0.ToString(sb.ToString(), cultureInfo);
                                    }
                                }
                                else
                                {
                                    // Only the denominator side set its flag, so the fraction is
                                    // shown without any whole part.
                                    string str7 = numerator.ToString(str5, cultureInfo);
                                    string str8 = number3.ToString(str6, cultureInfo);
                                    result._unformattedText = str7 + "/" + str8;
                                }
                            }
                            else
                            {
                                // A nonzero whole part with an empty fraction: the format ends in
                                // '#' after the leading literals, and only the whole number is
                                // shown.
                                int position = RejoinEmptyFractionSegments(numEnd - 1, false, true, number, format, cultureInfo, sb, options);
                                if (repeatChar == -1)
                                    repeatChar = position;
                                result._unformattedText = number2.ToString(sb.ToString(), cultureInfo);
                            }
                        }
                        else
                        {
                            str5 = numerator.ToString(str5, cultureInfo);
                            str6 = number3.ToString(str6, cultureInfo);
                            // With a zero whole part, the whole format ends in '#', which .NET
                            // prints as nothing for 0. So 0.5 shows the literals before the first
                            // placeholder and then the fraction on its own.
                            if (number2 == 0L)
                            {
                                int position = RejoinEmptyFractionSegments(numEnd - 1, false, true, number, format, cultureInfo, sb, options);
                                if (repeatChar == -1)
                                    repeatChar = position;
                                result._unformattedText = 0.ToString(sb.ToString(), cultureInfo) + str5 + "/" + str6;
                            }
                            else
                                result._unformattedText = number2.ToString(sb.ToString(), cultureInfo) + str5 + "/" + str6;
                        }
                    }
                    else if (multiDecimal)
                    {
                        // An empty fraction without the whole-part flag: if a fraction side set
                        // its flag, only the whole part is printed.
                        if (endDecimalPoint || decimalPoint)
                            result._unformattedText = number2.ToString(sb.ToString(), cultureInfo);
                        else if (number2 == 0L)
                        {
                            // For a zero whole part the format ends in an escaped literal 0. A
                            // space, a zero numerator, a separator and the denominator follow. The
                            // separator is a space in sections with HasAlign and '/' otherwise.
                            int position = RejoinEmptyFractionSegments(numEnd - 1, true, true, number, format, cultureInfo, sb, options);
                            if (repeatChar == -1)
                                repeatChar = position;
                            result._unformattedText = number2.ToString(sb.ToString(), cultureInfo) + " " + 0.ToString(str5, cultureInfo) + ((Type & SectionType.HasAlign) != 0 ? " " : "/") + number3.ToString(str6, cultureInfo);
                        }
                        else
                            result._unformattedText = number2.ToString(sb.ToString(), cultureInfo) + 0.ToString(str5, cultureInfo) + ((Type & SectionType.HasAlign) != 0 ? " " : "/") + number3.ToString(str6, cultureInfo);
                    }
                    else
                    {
                        // Regular mixed fraction: whole part, numerator, '/', and denominator,
                        // each with its own format. No space is added between the whole part and
                        // the numerator here.
                        result._unformattedText = number2.ToString(sb.ToString(), cultureInfo) + numerator.ToString(str5, cultureInfo) + "/" + number3.ToString(str6, cultureInfo);
                    }
                }

                // num8 is advanced to the first segment after the denominator. Any trailing
                // segments are joined with group symbols cleared, applied to the value 0, and
                // appended.
                if ((num8 = num8 + 1) < _segments.Length)
                {
                    sb.Clear();
                    int position = -1;
                    // fractionIndex is reused here to hold the repeat index that JoinSegments
                    // returns.
                    fractionIndex = JoinSegments(num8, _segments.Length - 1, ref number, format, ' ', isClearGroupSymbol: true, options, sb, cultureInfo, dbNum, ref outputTextCheck, out var a, true, ref position, _segments);
                    if (repeatChar == -1)
                        repeatChar = fractionIndex;
                    result._unformattedText += 0.ToString(sb.ToString(), cultureInfo);
                }

                StringBuilderCache.Release(sb);
                // The sign is prepended once for the whole text, because the whole part was made
                // positive above.
                if (number < 0.0)
                    result._unformattedText = cultureInfo.NumberFormat.NegativeSign + result._unformattedText;

                // Native digits are applied only for nonzero values with a positive dbNum,
                // matching the lookup at the start.
                if (number != 0.0 && dbNum > 0)
                    result._unformattedText = ReplaceNativeDigits(result._unformattedText, nativeDigits);

                // The first repeat index found in any part becomes the repeat character.
                if (repeatChar >= 0)
                {
                    result._repeatChar = (char)repeatChar;
                    ProcessRepeatCharacter(ref result);
                }

                if (outputTextCheck)
                    ProcessDynamicSpace(ref result);
            }

            /// <summary>
            /// Rebuilds in sb a .NET format for segments 0 to endIndex, used to show a zero or
            /// empty part. It returns -1 with sb untouched when no NumberStringFormat lies in that
            /// range. At the first NumberStringFormat, a zero value writes an escaped literal 0,
            /// and a nonzero value writes '#' only when clearAfterIntegralPart is set. With that
            /// flag the format ends there. For example, a literal "Qty " and a placeholder with a
            /// zero value yield "\"Qty \"\\0", printing "Qty 0". Returns the repeat index, or -1.
            /// </summary>
            private int RejoinEmptyFractionSegments(int endIndex, bool isValueZero, bool clearAfterIntegralPart, double number, string format, System.Globalization.CultureInfo cultureInfo, StringBuilder sb, FormatOptions options)
            {
                Segment[] segments = _segments;
                int segmentsIndex = 0;
                while (segmentsIndex <= endIndex)
                {
                    if (segments[segmentsIndex].Type == SegmentType.NumberStringFormat)
                        break;

                    segmentsIndex++;
                }
                if (segmentsIndex > endIndex)
                    return -1;

                int repeatChar = -1;
                bool turnOffPercent = false;
                sb.Clear();

                for (int i = 0; i <= endIndex; i++)
                {
                    switch (segments[i].Type)
                    {
                        case SegmentType.CurrencySymbol:
                            if (turnOffPercent)
                                sb.Append(' ', cultureInfo.NumberFormat.CurrencySymbol.Length);
                            else
                                sb.Append(cultureInfo.NumberFormat.CurrencySymbol);
                            break;

                        case SegmentType.Whitespace:
                            if (turnOffPercent)
                                sb.Append(' ', segments[i].Length);
                            else
                                sb.Append(format, segments[i].Index, segments[i].Length);
                            break;

                        case SegmentType.ConstantString:
                        case SegmentType.CurrencyString:
                        case SegmentType.SingleQuotedLiteralString:
                        case SegmentType.LiteralString:
                            if (turnOffPercent)
                                sb.Append(' ', segments[i].Length);
                            else
                            {
                                // Literals are wrapped in double quotes so .NET prints them
                                // verbatim instead of reading placeholder characters inside them.
                                sb.Append('"');
                                sb.Append(format, segments[i].Index, segments[i].Length);
                                sb.Append('"');
                            }
                            break;

                        case SegmentType.ConstantChar:
                        case SegmentType.ConstantChar2:
                            if (turnOffPercent)
                                sb.Append(' ');
                            else
                            {
                                // Constant characters are escaped with a backslash for the same
                                // reason, and a constant slash becomes an escaped backslash.
                                sb.Append('\\');
                                sb.Append((char)segments[i].Index);
                            }
                            break;

                        case SegmentType.ConstantSlash:
                            if (turnOffPercent)
                                sb.Append(' ');
                            else
                            {
                                sb.Append('\\');
                                sb.Append('\\');
                            }
                            break;

                        case SegmentType.NumberStringFormat:
                            if (i == segmentsIndex)
                            {
                                if (isValueZero)
                                {
                                    sb.Append('\\');
                                    sb.Append('0');
                                    if (clearAfterIntegralPart)
                                        return repeatChar;
                                }
                                else
                                {
                                    if (clearAfterIntegralPart)
                                    {
                                        sb.Append('#');
                                        return repeatChar;
                                    }
                                }

                                // Past the first placeholder, currency symbols, whitespace,
                                // literals and constants are replaced by spaces of the same width.
                                turnOffPercent = true;
                            }
                            else
                            {
                                // Later number placeholders become a single space each.
                                sb.Append(' ');
                            }
                            break;

                        case SegmentType.DecimalPoint:
                        case SegmentType.GroupSeparator:
                        // Decimal points, group separators and Space segments each become one
                        // space.
                        case SegmentType.Space:
                            sb.Append(' ');
                            break;

                        case SegmentType.Repeat:
                            if ((options & FormatOptions.RepeatChar) != 0)
                            {
                                sb.Append('\u0007');
                                repeatChar = segments[i].Index;
                            }
                            break;

                        case SegmentType.Align:
                            // Align segments become spaces, one for each unit of the segment's
                            // Length.
                            for (int j = 0; j < segments[i].Length; j++)
                                sb.Append(' ');
                            break;

                        case SegmentType.General:
                        case SegmentType.GeneralLocalized:
                            // General segments embed the default text of the absolute value as a
                            // quoted literal.
                            sb.Append('"');
                            sb.Append(Math.Abs(number).ToString(cultureInfo));
                            sb.Append('"');
                            break;

                        // Any other segment type is copied raw from format.
                        default:
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            break;
                    }
                }

                return repeatChar;
            }
        }
    }
}
