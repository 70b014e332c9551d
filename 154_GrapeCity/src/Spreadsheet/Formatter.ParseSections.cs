/*
 * Parses the bracketed parts of a number-format section (locale and currency tags, elapsed-time
 * codes, conditions and colors) into segments and settings, and formats dates and arbitrary
 * objects against the already parsed sections. The parsing helpers work on a raw char pointer with
 * an index and a remaining length passed by ref. They advance both as they consume text and return
 * false, Failed or an Invalid operator when the text does not fit. Locale tags can produce a
 * CultureInfo whose calendar ReplaceDefaultCalendar swaps for one of the culture's optional
 * calendars. The Format overloads route a value by its runtime type down to typed overloads, and a
 * date is turned into a number that is tested against the sections' conditions in order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet
{
    internal partial class Formatter : IFormatter, IEquatable<Formatter>, IEquatable<IFormatter>
    {
        /// <summary>
        /// Parses a locale tag body starting at index: optional currency text up to '-' or ']',
        /// then after '-' either an x-sysdate/x-systime keyword or a language code, then optionally
        /// ',' and a second hex value. On success index is left on the closing ']' and length is
        /// the count of characters after it. Returns false when the closing bracket is missing or
        /// ParseLanguageInfo rejects a value.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe bool ParseRegionalSetting(
          char* format,
          int formatLength,
          ref int index,
          ref int length,
          ref CultureInfo parsedCultureInfo,
          List<Formatter.Segment> segments)
        {
            int num;
            // The currency text ends at the first '-' or ']', whichever comes first.
            for (num = index; num < formatLength && format[num] != '-' && format[num] != ']'; ++num)
            {
            }

            // No terminator before the end means the tag is never closed.
            if (num >= formatLength)
                return false;
            // Characters before the terminator become a CurrencyString segment with an inclusive
            // EndIndex; e.g. for "$-409]" with index 0 the scan stops on '-' at 1, so the segment
            // spans 0..0.
            if (index != num)
                segments.Add(new Formatter.Segment()
                {
                    Type = Formatter.SegmentType.CurrencyString,
                    Index = index,
                    EndIndex = num - 1
                });
            if (format[num] == '-')
            {
                // Steps past the '-'; a '-' as the last character leaves nothing to read.
                index = num + 1;
                if (index >= formatLength)
                    return false;
                // The prefix check needs a lowercase "x-", while the whole keyword below is then
                // compared ignoring case.
                if (index + 1 < formatLength && format[index] == 'x' && format[index + 1] == '-')
                {
                    num = index + 2;
                    for (; num < formatLength && format[num] != ']'; ++num)
                    {
                    }

                    if (num >= formatLength)
                        return false;
                    // The keyword runs from index up to the ']' just found; an unrecognised
                    // keyword adds no segment but parsing still succeeds.
                    char* charPtr = format + index;
                    if (CoreRT.EqualsOrdinalIgnoreCase(charPtr, num - index, "X-SYSDATE"))
                    {
                        segments.Add(new Formatter.Segment()
                        {
                            Type = Formatter.SegmentType.SystemLongDateFormat
                        });
                    }
                    else if (CoreRT.EqualsOrdinalIgnoreCase(charPtr, num - index, "X-SYSTIME"))
                    {
                        segments.Add(new Formatter.Segment()
                        {
                            Type = Formatter.SegmentType.SystemTimeFormat
                        });
                    }
                }
                else
                {
                    // Otherwise the language code runs up to ',' or ']'.
                    num = index;
                    while (num < formatLength && format[num] != ',' && format[num] != ']')
                        ++num;
                    if (num >= formatLength)
                        return false;

                    int endIndex;
                    // Trailing whitespace is trimmed by moving endIndex back; a code made only of
                    // spaces leaves endIndex equal to index and nothing is read.
                    for (endIndex = num; endIndex != index && CoreRT.IsWhiteSpace(format[endIndex - 1]); --endIndex)
                    {
                    }

                    if (endIndex != index)
                    {
                        // A code ending in a digit is read as a hex number; any other code is
                        // treated as a culture name. E.g. "409" parses to 1033 and goes to
                        // ParseLanguageInfo, while "ja-JP" takes the name path. A digit-ending
                        // code that fails the hex parse is ignored.
                        if (char.IsDigit(format[endIndex - 1]))
                        {
                            uint languageInfo;
                            if (Converter.TryParseHexaToUInt32(format + index, endIndex - index, out languageInfo))
                            {
                                // Two fixed values discard every segment collected so far and
                                // leave one system time or system long date segment; any other
                                // value is unpacked by ParseLanguageInfo.
                                switch (languageInfo)
                                {
                                    case 62464:
                                        segments.Clear();
                                        segments.Add(new Formatter.Segment()
                                        {
                                            Type = Formatter.SegmentType.SystemTimeFormat
                                        });
                                        break;
                                    case 63488:
                                        segments.Clear();
                                        segments.Add(new Formatter.Segment()
                                        {
                                            Type = Formatter.SegmentType.SystemLongDateFormat
                                        });
                                        break;
                                    default:
                                        CalendarType calendarType;
                                        Formatter.NumberFormatType numberFormatType;
                                        // ParseLanguageInfo fails when a culture is already set
                                        // and this value carries a non-zero culture part, which
                                        // aborts the whole tag.
                                        if (!this.ParseLanguageInfo(languageInfo, out calendarType, out numberFormatType,
                                                ref parsedCultureInfo)) return false;
                                        break;
                                }
                            }
                        }
                        else
                        {
                            // A culture name is refused once a culture has already been parsed.
                            if (parsedCultureInfo != null)
                                return false;
                            // Lookup failures are swallowed, so an unknown name leaves
                            // parsedCultureInfo unchanged and parsing carries on.
                            try
                            {
                                string str = new string(format, index, endIndex - index);
                                int result;
                                // A name that parses entirely as hex is looked up as a numeric
                                // culture id, otherwise by name; e.g. "40c" ends in a letter and
                                // so arrives here, but parses as hex and is looked up as id 1036.
                                CultureInfo cultureInfo = !int.TryParse(str, NumberStyles.HexNumber, null, out result)
                                    ? CultureInfo.GetCultureInfo(str)
                                    : CultureInfo.GetCultureInfo(result);
                                // Japanese cultures have their calendar switched to
                                // JapaneseCalendar when the culture offers one.
                                if (SpreadsheetHelper.IsJapanese(cultureInfo))
                                    this.ReplaceDefaultCalendar<JapaneseCalendar>(ref cultureInfo);
                                parsedCultureInfo = cultureInfo;
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // A ',' introduces a second hex value that is shifted 16 bits up before unpacking,
                // so it supplies only calendar and number-format bytes and the culture part is
                // zero. E.g. 0x0102 becomes 0x01020000, giving calendar byte 2 and number-format
                // byte 1, and ParseLanguageInfo takes its calendar-only path.
                if (format[num] == ',')
                {
                    ++num;
                    index = num;
                    while (num < formatLength && format[num] != ']')
                        ++num;
                    // An empty value after ',' or no closing bracket fails.
                    if (num >= formatLength || num == index)
                        return false;
                    uint languageInfo;
                    // A value that is not valid hex is ignored and the tag still succeeds.
                    if (Converter.TryParseHexaToUInt32(format + index, num - index, out languageInfo))
                    {
                        switch (languageInfo)
                        {
                            case 62464:
                                segments.Clear();
                                segments.Add(new Formatter.Segment()
                                {
                                    Type = Formatter.SegmentType.SystemTimeFormat
                                });
                                break;
                            case 63488:
                                segments.Clear();
                                segments.Add(new Formatter.Segment()
                                {
                                    Type = Formatter.SegmentType.SystemLongDateFormat
                                });
                                break;
                            default:
                                CalendarType calendarType;
                                Formatter.NumberFormatType numberFormatType;
                                if (!this.ParseLanguageInfo(languageInfo << 16, out calendarType, out numberFormatType,
                                        ref parsedCultureInfo)) return false;
                                break;
                        }
                    }
                }
            }

            // E.g. with formatLength 10 and ']' at position 5, index becomes 5 and length 4.
            index = num;
            length = formatLength - index - 1;
            return true;
        }

        /// <summary>
        /// Swaps the culture's calendar for an optional calendar of type T, but only while the
        /// current calendar has exactly one era and only if an optional calendar of that type
        /// exists. A read-only culture is cloned first, so the caller's reference can end up
        /// pointing to a new writable instance; otherwise it is changed in place.
        /// </summary>
        private void ReplaceDefaultCalendar<T>(ref CultureInfo cultureInfo) where T : System.Globalization.Calendar
        {
            if (cultureInfo.DateTimeFormat.Calendar.Eras.Length == 1)
            {
                Calendar[] optionalCalendars = cultureInfo.OptionalCalendars;
                for (int index = 0; index < optionalCalendars.Length; ++index)
                {
                    if (optionalCalendars[index] is T)
                    {
                        if (cultureInfo.IsReadOnly)
                            cultureInfo = (CultureInfo) cultureInfo.Clone();
                        cultureInfo.DateTimeFormat.Calendar = optionalCalendars[index];
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Unpacks a 32-bit language value into culture id (bits 0-15), calendar type (bits 16-23)
        /// and number-format type (bits 24-31). With a zero culture part only the calendar is
        /// applied, creating a default culture when none exists; with a non-zero part the culture
        /// is loaded only if none was set yet, and the call returns false if one was.
        /// </summary>
        private bool ParseLanguageInfo(
          uint languageInfo,
          out CalendarType calendarType,
          out Formatter.NumberFormatType numberFormatType,
          ref CultureInfo cultureInfo)
        {
            // E.g. 0x01020411 gives calendar byte 0x02, number-format byte 0x01 and culture id
            // 0x0411.
            calendarType = (CalendarType) (byte) (languageInfo >> 16 & (uint) byte.MaxValue);
            numberFormatType = (Formatter.NumberFormatType) (byte) (languageInfo >> 24 & (uint) byte.MaxValue);
            uint cultureIdentifier = languageInfo & (uint) ushort.MaxValue;
            int cultureId = (int) cultureIdentifier;
            if (cultureIdentifier == 0U)
            {
                // Each known calendar type makes sure a culture exists, using a fixed culture id
                // for that calendar when none was given, and then tries to switch it to the
                // matching calendar class.
                switch (calendarType)
                {
                    case CalendarType.Japan:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1041);
                        // Nothing is switched when the culture's calendar already is the requested
                        // type; the same pattern repeats for each calendar below.
                        if (!(cultureInfo.Calendar is JapaneseCalendar))
                        {
                            this.ReplaceDefaultCalendar<JapaneseCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    case CalendarType.Taiwan:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1028);
                        if (!(cultureInfo.Calendar is TaiwanCalendar))
                        {
                            this.ReplaceDefaultCalendar<TaiwanCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    case CalendarType.Korea:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1042);
                        if (!(cultureInfo.Calendar is KoreanCalendar))
                        {
                            this.ReplaceDefaultCalendar<KoreanCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    case CalendarType.Hijri:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1);
                        if (!(cultureInfo.Calendar is HijriCalendar))
                        {
                            this.ReplaceDefaultCalendar<HijriCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    case CalendarType.Thai:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1054);
                        if (!(cultureInfo.Calendar is ThaiBuddhistCalendar))
                        {
                            this.ReplaceDefaultCalendar<ThaiBuddhistCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    case CalendarType.Hebrew:
                        if (cultureInfo == null)
                            cultureInfo = CultureInfo.GetCultureInfo(1037);
                        if (!(cultureInfo.Calendar is HebrewCalendar))
                        {
                            this.ReplaceDefaultCalendar<HebrewCalendar>(ref cultureInfo);
                            break;
                        }

                        break;
                    // Any other calendar type, including Default, clears the culture even if one
                    // was passed in.
                    default:
                        cultureInfo = null;
                        break;
                }

                // A zero culture part always reports success.
                return true;
            }

            if (cultureInfo == null)
            {
                // An id the platform does not know leaves the culture null, yet the call still
                // reports success.
                try
                {
                    cultureInfo = CultureInfo.GetCultureInfo(cultureId);
                    // For culture id 1041 with the Default calendar byte, the Japanese calendar is
                    // put in place when it is available.
                    if (cultureId == 1041 && calendarType == CalendarType.Default)
                        this.ReplaceDefaultCalendar<JapaneseCalendar>(ref cultureInfo);
                }
                catch
                {
                    cultureInfo = null;
                }

                return true;
            }

            // A culture given earlier wins, so a second non-zero culture part is refused.
            return false;
        }

        /// <summary>
        /// Moves each group separator that sits at the end of the part after the decimal point, or
        /// directly before another moved one, in front of the decimal point, keeping separators
        /// that have a non-separator segment to their right. E.g. [digit, point, digit, digit,
        /// separator] becomes [digit, separator, point, digit, digit]. Returns true if anything
        /// moved, false when nothing moved or there is no decimal point.
        /// </summary>
        private bool RearrangeThousandSeparators(Formatter.Segment[] segmentArray)
        {
            int index1 = 0;
            int length = segmentArray.Length;
            // Finds the first DecimalPoint segment; everything after it is scanned from the end.
            for (; index1 < length && segmentArray[index1].Type != Formatter.SegmentType.DecimalPoint; ++index1)
            {
            }

            if (index1 < length)
            {
                bool flag = false;
                bool hashFlag = false;
                for (int index2 = length - 1; index2 > index1; --index2)
                {
                    // hashFlag is true when the segment just to the right of the current one is
                    // not a separator, which is what lets a separator stay.
                    if (segmentArray[index2].Type != Formatter.SegmentType.GroupSeparator)
                    {
                        hashFlag = true;
                    }
                    else if (hashFlag)
                    {
                        hashFlag = false;
                    }
                    else
                    {
                        flag = true;
                        Formatter.Segment segment = segmentArray[index2];
                        // Shifts the run from the decimal point up to the separator one slot right
                        // and puts the separator where the decimal point was. index2 is bumped so
                        // the loop's decrement revisits the same slot, which now holds the segment
                        // from its left, and index1 follows the decimal point to its new slot.
                        Array.Copy(segmentArray, index1, segmentArray, index1 + 1, index2 - index1);
                        segmentArray[index1] = segment;
                        ++index2;
                        ++index1;
                    }
                }

                return flag;
            }

            return false;
        }

        /// <summary>
        /// Reads a run of h, m or s in either case at index as an elapsed-hours, minutes or seconds
        /// code, counting the letters into repeatCount and moving index and length past them; any
        /// other first letter returns false. E.g. "hh]" with length 3 gives ElapsedHours,
        /// repeatCount 2 and leaves index on ']'.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe bool ParseElapsedTime(
          char* format,
          ref int index,
          ref int length,
          ref Formatter.SegmentType segmentType,
          ref int repeatCount)
        {
            switch (format[index])
            {
                case 'H':
                case 'h':
                    repeatCount = 1;
                    ++index;
                    --length;
                    while (length > 0 && (format[index] == 'h' || format[index] == 'H'))
                    {
                        ++repeatCount;
                        ++index;
                        --length;
                    }

                    // If the run uses up all remaining length and the character now under index is
                    // not ']', repeatCount is set to 0.
                    if (length == 0 && format[index] != ']')
                        repeatCount = 0;
                    segmentType = Formatter.SegmentType.ElapsedHours;
                    return true;
                case 'M':
                case 'm':
                    repeatCount = 1;
                    ++index;
                    --length;
                    while (length > 0 && (format[index] == 'm' || format[index] == 'M'))
                    {
                        ++repeatCount;
                        ++index;
                        --length;
                    }

                    if (length == 0 && format[index] != ']')
                        repeatCount = 0;
                    segmentType = Formatter.SegmentType.ElapsedMinutes;
                    return true;
                case 'S':
                case 's':
                    repeatCount = 1;
                    ++index;
                    --length;
                    while (length > 0 && (format[index] == 's' || format[index] == 'S'))
                    {
                        ++repeatCount;
                        ++index;
                        --length;
                    }

                    if (length == 0 && format[index] != ']')
                        repeatCount = 0;
                    segmentType = Formatter.SegmentType.ElapsedSeconds;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Changes every Hour24 segment to Hour12, leaving the other segments and their order
        /// untouched; each is read into a local, changed and stored back.
        /// </summary>
        private void ReplaceHour24(List<Formatter.Segment> segments)
        {
            int count = segments.Count;
            for (int index = 0; index < count; ++index)
            {
                if (segments[index].Type == Formatter.SegmentType.Hour24)
                {
                    Formatter.Segment segment = segments[index];
                    segment.Type = Formatter.SegmentType.Hour12;
                    segments[index] = segment;
                }
            }
        }

        /// <summary>
        /// Changes the last Month segment to Minute by scanning back from the end; the scan relies
        /// on the list holding a Month segment.
        /// </summary>
        private void ReplaceLastMonthByMinute(List<Formatter.Segment> segments)
        {
            int index1 = segments.Count - 1;
            while (segments[index1].Type != Formatter.SegmentType.Month)
                --index1;
            Formatter.Segment segment = segments[index1];
            segment.Type = Formatter.SegmentType.Minute;
            segments[index1] = segment;
        }

        /// <summary>
        /// Parses a condition such as "&lt;=100" at index: an operator from &lt;, &lt;=, &lt;&gt;,
        /// =, &gt;, &gt;=, optional spaces, then a number ending at ']'. Returns false only when
        /// the first character is not '&lt;', '=' or '&gt;'; other problems return true with
        /// compareOperator set to Invalid. On a valid result index rests on ']' and compareNumber
        /// holds the value.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe bool ParsedCondition(
          char* format,
          ref int index,
          ref int length,
          ref Formatter.GroupCompareOperator compareOperator,
          ref double compareNumber)
        {
            switch (format[index])
            {
                case '<':
                    ++index;
                    --length;
                    // At most one character left after '<' cannot hold a number, so the operator
                    // is Invalid.
                    if (length > 1)
                    {
                        switch (format[index])
                        {
                            case '=':
                                ++index;
                                --length;
                                compareOperator = Formatter.GroupCompareOperator.LessThanOrEquals;
                                break;
                            case '>':
                                ++index;
                                --length;
                                compareOperator = Formatter.GroupCompareOperator.Difference;
                                break;
                            default:
                                compareOperator = Formatter.GroupCompareOperator.LessThan;
                                break;
                        }
                    }
                    else
                    {
                        compareOperator = Formatter.GroupCompareOperator.Invalid;
                        return true;
                    }

                    break;
                case '=':
                    ++index;
                    --length;
                    compareOperator = Formatter.GroupCompareOperator.Equals;
                    break;
                case '>':
                    ++index;
                    --length;
                    // The same rule holds after '>': at least two characters must remain.
                    if (length > 1)
                    {
                        if (format[index] == '=')
                        {
                            ++index;
                            --length;
                            compareOperator = Formatter.GroupCompareOperator.GreaterThanOrEquals;
                            break;
                        }

                        compareOperator = Formatter.GroupCompareOperator.GreaterThan;
                        break;
                    }

                    compareOperator = Formatter.GroupCompareOperator.Invalid;
                    return true;
                default:
                    return false;
            }

            while (length >= 0 && format[index] == ' ')
            {
                ++index;
                --length;
            }

            // The number must start with a digit or '-'; e.g. ">=-5]" gives GreaterThanOrEquals
            // with -5, while ">x]" is Invalid and compareNumber stays untouched.
            if (!char.IsDigit(format[index]) && format[index] != '-')
            {
                compareOperator = Formatter.GroupCompareOperator.Invalid;
            }
            else
            {
                int startIndex = index;
                // All text up to ']' is handed to the number parser.
                while (length > 0 && format[index] != ']')
                {
                    ++index;
                    --length;
                }

                // Running out of text before ']' makes the condition Invalid.
                if (length == 0)
                {
                    compareOperator = Formatter.GroupCompareOperator.Invalid;
                }
                else
                {
                    compareNumber = Converter.ParseDoubleFast(format + startIndex, index - startIndex);
                    // Infinite or NaN results are stored as 0.
                    if (CoreRT.IsInfinityOrNaN(compareNumber))
                        compareNumber = 0.0;
                }
            }

            return true;
        }

        /// <summary>
        /// Recognises a color at index: English names matched case-insensitively, or single
        /// localized characters, moving index and length past the name and returning Success,
        /// SuccessLocalized or Failed. A "Color" prefix or the localized prefix character is
        /// followed by optional whitespace and a number 1 to 56, mapped to enum value 8 + n; if
        /// that number is missing, out of range or not closed by ']', the result is Success with
        /// color None.
        /// </summary>
        [SecuritySafeCritical]
        private unsafe Formatter.ParsedColorResult ParsedColor(
          char* format,
          ref int index,
          ref int length,
          ref FormatColorEnum color)
        {
            Formatter.ParsedColorResult parsedColorResult = Formatter.ParsedColorResult.Success;
            switch (format[index])
            {
                case 'B':
                case 'b':
                    // Blue needs four characters and Black five; a 'b' that fits neither fails.
                    if (length >= 4)
                    {
                        if ((format[index + 1] == 'l' || format[index + 1] == 'L') &&
                            (format[index + 2] == 'u' || format[index + 2] == 'U') &&
                            (format[index + 3] == 'e' || format[index + 3] == 'E'))
                        {
                            color = FormatColorEnum.Blue;
                            index = index + 4;
                            length = length - 4;
                            return Formatter.ParsedColorResult.Success;
                        }

                        if (length >= 5 && (format[index + 1] == 'l' || format[index + 1] == 'L') &&
                            (format[index + 2] == 'a' || format[index + 2] == 'A') &&
                            (format[index + 3] == 'c' || format[index + 3] == 'C') &&
                            (format[index + 4] == 'k' || format[index + 4] == 'K'))
                        {
                            color = FormatColorEnum.Black;
                            index = index + 5;
                            length = length - 5;
                            return Formatter.ParsedColorResult.Success;
                        }

                        return Formatter.ParsedColorResult.Failed;
                    }

                    return Formatter.ParsedColorResult.Failed;
                case 'C':
                case 'c':
                    if (length < 4)
                        return Formatter.ParsedColorResult.Failed;
                    if ((format[index] == 'C' || format[index] == 'c') &&
                        (format[index + 1] == 'y' || format[index + 1] == 'Y') &&
                        (format[index + 2] == 'a' || format[index + 2] == 'A') &&
                        (format[index + 3] == 'n' || format[index + 3] == 'N'))
                    {
                        color = FormatColorEnum.Cyan;
                        index = index + 4;
                        length = length - 4;
                        return Formatter.ParsedColorResult.Success;
                    }

                    // "Color" needs at least one character after its five letters; index then
                    // moves past it and the color comes from the number that follows.
                    if (length < 6 || ((format[index + 1] != 'o' && format[index + 1] != 'O' ||
                                        format[index + 2] != 'l' && format[index + 2] != 'L' ||
                                        format[index + 3] != 'o' && format[index + 3] != 'O' ||
                                        format[index + 4] != 'r' && format[index + 4] != 'R')))
                        return Formatter.ParsedColorResult.Failed;
                    index = index + 5;
                    length = length - 5;
                    break;
                case 'G':
                case 'g':
                    if (length < 5 || format[index + 1] != 'r' && format[index + 1] != 'R' ||
                        format[index + 2] != 'e' && format[index + 2] != 'E' ||
                        format[index + 3] != 'e' && format[index + 3] != 'E' ||
                        format[index + 4] != 'n' && format[index + 4] != 'N')
                        return Formatter.ParsedColorResult.Failed;
                    color = FormatColorEnum.Green;
                    index = index + 5;
                    length = length - 5;
                    return Formatter.ParsedColorResult.Success;
                case 'M':
                case 'm':
                    if (length < 7 || format[index + 1] != 'a' && format[index + 1] != 'A' ||
                        format[index + 2] != 'g' && format[index + 2] != 'G' ||
                        format[index + 3] != 'e' && format[index + 3] != 'E' ||
                        format[index + 4] != 'n' && format[index + 4] != 'N' ||
                        format[index + 5] != 't' && format[index + 5] != 'T' ||
                        format[index + 6] != 'a' && format[index + 6] != 'A')
                        return Formatter.ParsedColorResult.Failed;
                    color = FormatColorEnum.Magenta;
                    index = index + 7;
                    length = length - 7;
                    return Formatter.ParsedColorResult.Success;
                case 'R':
                case 'r':
                    if (length < 3 || format[index + 1] != 'e' && format[index + 1] != 'E' ||
                        format[index + 2] != 'd' && format[index + 2] != 'D')
                        return Formatter.ParsedColorResult.Failed;
                    color = FormatColorEnum.Red;
                    index = index + 3;
                    length = length - 3;
                    return Formatter.ParsedColorResult.Success;
                case 'W':
                case 'w':
                    if (length < 5 || format[index + 1] != 'h' && format[index + 1] != 'H' ||
                        format[index + 2] != 'i' && format[index + 2] != 'I' ||
                        format[index + 3] != 't' && format[index + 3] != 'T' ||
                        format[index + 4] != 'e' && format[index + 4] != 'E')
                        return Formatter.ParsedColorResult.Failed;
                    color = FormatColorEnum.White;
                    index = index + 5;
                    length = length - 5;
                    return Formatter.ParsedColorResult.Success;
                case 'Y':
                case 'y':
                    if (length < 6 || format[index + 1] != 'e' && format[index + 1] != 'E' ||
                        format[index + 2] != 'l' && format[index + 2] != 'L' ||
                        format[index + 3] != 'l' && format[index + 3] != 'L' ||
                        format[index + 4] != 'o' && format[index + 4] != 'O' ||
                        format[index + 5] != 'w' && format[index + 5] != 'W')
                        return Formatter.ParsedColorResult.Failed;
                    color = FormatColorEnum.Yellow;
                    index = index + 6;
                    length = length - 6;
                    return Formatter.ParsedColorResult.Success;
                // The localized prefix works like "Color" but yields SuccessLocalized when a valid
                // number follows.
                case '色':
                    ++index;
                    --length;
                    parsedColorResult = Formatter.ParsedColorResult.SuccessLocalized;
                    break;
                default:
                    // A single localized character names a color directly and consumes just that
                    // character.
                    switch (format[index])
                    {
                        case '黒':
                            color = FormatColorEnum.Black;
                            break;
                        case '緑':
                            color = FormatColorEnum.Green;
                            break;
                        case '白':
                            color = FormatColorEnum.White;
                            break;
                        case '赤':
                            color = FormatColorEnum.Red;
                            break;
                        case '青':
                            color = FormatColorEnum.Blue;
                            break;
                        case '黄':
                            color = FormatColorEnum.Yellow;
                            break;
                        case '水':
                            color = FormatColorEnum.Cyan;
                            break;
                        case '紫':
                            color = FormatColorEnum.Magenta;
                            break;
                        default:
                            return Formatter.ParsedColorResult.Failed;
                    }

                    ++index;
                    --length;
                    return Formatter.ParsedColorResult.SuccessLocalized;
            }

            // Whitespace after the prefix is skipped; if nothing is left, the color is None.
            if (CoreRT.IsWhiteSpace(format[index]))
            {
                do
                {
                    ++index;
                    --length;
                } while (length > 0 && char.IsWhiteSpace(format[index]));

                if (length == 0)
                {
                    color = FormatColorEnum.None;
                    return Formatter.ParsedColorResult.Success;
                }
            }

            if (char.IsDigit(format[index]))
            {
                int startIndex = index;
                do
                {
                    ++index;
                    --length;
                } while (length > 0 && char.IsDigit(format[index]));

                int result;
                // The digits must be followed by more text, parse, and lie in 1..56; e.g.
                // "Color10]" gives enum value 18. Anything between the digits and ']' is skipped.
                if (length > 0 && Converter.TryParseInt32Fast(format + startIndex, index - startIndex, out result) &&
                    result > 0 && result <= 56)
                {
                    while (length > 0 && format[index] != ']')
                    {
                        ++index;
                        --length;
                    }

                    // index is left on ']' only when the bracket is found.
                    if (length > 0)
                    {
                        color = (FormatColorEnum) (8 + result);
                        return parsedColorResult;
                    }
                }
            }

            color = FormatColorEnum.None;
            return Formatter.ParsedColorResult.Success;
        }

        /// <summary>
        /// Formats a DateTime. With Editing set it returns platform date text meant for editing; a
        /// general formatter with a zero _dbNum uses the culture's "g" or "d" pattern. Otherwise
        /// the date is converted to a number and tested against the sections in order, with
        /// fallbacks when none matches.
        /// </summary>
        public virtual FormatResult Format(DateTime date, FormatOptions options = FormatOptions.None)
        {
            if ((options & FormatOptions.Editing) != FormatOptions.None)
            {
                CultureInfo cultureInfo = this._cultureInfo ?? CultureInfo.CurrentCulture;
                // A value with no time of day shows only the short date, unless the format itself
                // contains a time part.
                if (date.TimeOfDay == TimeSpan.Zero && !this.ContainsTimeFormat())
                    return new FormatResult()
                    {
                        _success = true,
                        _unformattedText = date.ToString("d", cultureInfo),
                        _repeatIndex = -1,
                        _displayStyle = DisplayValueStyle.Number
                    };
                // Milliseconds of 500 or more round up to the next whole second, e.g. 10:00:00.600
                // becomes 10:00:01, since the "G" pattern shows no fractions; smaller values are
                // simply dropped by the pattern.
                int num = date.TimeOfDay.Milliseconds;
                if (num >= 500)
                    date = date.AddMilliseconds(1000 - num);
                return new FormatResult()
                {
                    _success = true,
                    _unformattedText = date.ToString("G", cultureInfo),
                    _repeatIndex = -1,
                    _displayStyle = DisplayValueStyle.Number
                };
            }

            if (this._isGeneralFormatter && this._sections[0]._dbNum == 0)
                return new FormatResult()
                {
                    _success = true,
                    _unformattedText = !(date.TimeOfDay == TimeSpan.Zero)
                        ? date.ToString("g", this._cultureInfo)
                        : date.ToString("d", this._cultureInfo),
                    _repeatIndex = -1,
                    _displayStyle = DisplayValueStyle.Number
                };
            // With no sections the default number result is returned.
            int sectionLength = this._sectionLength;
            if (sectionLength != 0)
            {
                FormatResult defaultNumber = FormatResult.DefaultNumber;
                Formatter.SectionFormatter[] sections = this._sections;
                // count is the index of the last section taking numbers: a fourth section, or a
                // trailing Text section after the first, is left out. E.g. four sections give
                // count 2; two sections whose second is Text give count 0.
                int count = sectionLength - 1;
                if (count == 3 || count != 0 && sections[count].Type == Formatter.SectionType.Text)
                    --count;
                // Editing is cleared before the section formatters run.
                options &= ~FormatOptions.Editing;
                // The Date1904 and ExcelCompatible flags steer the date-to-number conversion.
                double number = GrapeCity.CalcEngine.CalcHelper.ToNumber(date, (options & FormatOptions.Date1904) !=
                                                                               FormatOptions.None,
                    (options & FormatOptions.ExcelCompatible) != FormatOptions.None);
                // The first section whose IsMatch accepts the number formats it, through
                // FormatDate for DateTime or general sections (with that section's color copied
                // onto the result) or through Format otherwise.
                if (sections[0].IsMatch(number))
                {
                    if (sections[0].Type == Formatter.SectionType.DateTime || sections[0].IsGeneral())
                    {
                        sections[0].FormatDate(ref number,
                            (options & FormatOptions.ExcelCompatible) != FormatOptions.None, ref defaultNumber,
                            this._stringFormat, options, this._cultureInfo);
                        defaultNumber._color = sections[0]._color;
                    }
                    else
                        sections[0].Format(number, (options & FormatOptions.ExcelCompatible) != FormatOptions.None,
                            sections[0].IsCoverOnlyNegativeValues(), ref defaultNumber, this._stringFormat, options,
                            this._cultureInfo);

                    return defaultNumber;
                }

                // flag tracks whether the last section tested had a custom condition; if nothing
                // matches and it did, the result is a failure instead of a fallback.
                bool flag = sections[0].HasCustomCondition();
                if (count > 0)
                {
                    if (sections[1].IsMatch(number))
                    {
                        if (sections[1].Type == Formatter.SectionType.DateTime || sections[1].IsGeneral())
                        {
                            sections[1].FormatDate(ref number,
                                (options & FormatOptions.ExcelCompatible) != FormatOptions.None, ref defaultNumber,
                                this._stringFormat, options, this._cultureInfo);
                            defaultNumber._color = sections[1]._color;
                        }
                        else
                        {
                            bool flag2;
                            // For the second section the flag passed to Format depends on its
                            // operator: with DefaultNegative only the first section covering all
                            // positive values counts, otherwise either test is enough.
                            if (sections[1]._operator == Formatter.GroupCompareOperator.DefaultNegative)
                                flag2 = sections[0].IsCoverAllPositiveValues();
                            else
                                flag2 = sections[1].IsCoverOnlyNegativeValues() || sections[0].IsCoverAllPositiveValues();
                            sections[1].Format(number, (options & FormatOptions.ExcelCompatible) != FormatOptions.None, flag2,
                                ref defaultNumber, this._stringFormat, options, this._cultureInfo);
                        }

                        return defaultNumber;
                    }

                    flag = sections[1].HasCustomCondition();
                    // The third section is tried only when count allows it.
                    if (count > 1 && sections[2].IsMatch(number))
                    {
                        if (sections[2].Type == Formatter.SectionType.DateTime || sections[2].IsGeneral())
                        {
                            sections[2].FormatDate(ref number,
                                (options & FormatOptions.ExcelCompatible) != FormatOptions.None, ref defaultNumber,
                                this._stringFormat, options, this._cultureInfo);
                            defaultNumber._color = sections[2]._color;
                        }
                        else
                            sections[2].Format(number, (options & FormatOptions.ExcelCompatible) != FormatOptions.None, false,
                                ref defaultNumber, this._stringFormat, options, this._cultureInfo);

                        return defaultNumber;
                    }
                }

                if (flag)
                {
                    defaultNumber._success = false;
                    return defaultNumber;
                }

                // With no match and no custom condition, a first section with operator Default
                // still formats the value, else a second section with DefaultNegative, else the
                // plain number text in the formatter's culture is used.
                if (count >= 0)
                {
                    if (sections[0]._operator == Formatter.GroupCompareOperator.Default)
                    {
                        if (sections[0].Type == Formatter.SectionType.DateTime || sections[0].IsGeneral())
                        {
                            sections[0].FormatDate(ref number,
                                (options & FormatOptions.ExcelCompatible) != FormatOptions.None, ref defaultNumber,
                                this._stringFormat, options, this._cultureInfo);
                            defaultNumber._color = sections[0]._color;
                        }
                        else
                            sections[0].Format(number, (options & FormatOptions.ExcelCompatible) != FormatOptions.None, false,
                                ref defaultNumber, this._stringFormat, options, this._cultureInfo);
                    }
                    else if (count > 0 && sections[1]._operator == Formatter.GroupCompareOperator.DefaultNegative)
                    {
                        if (sections[1].Type == Formatter.SectionType.DateTime || sections[1].IsGeneral())
                        {
                            sections[1].FormatDate(ref number,
                                (options & FormatOptions.ExcelCompatible) != FormatOptions.None, ref defaultNumber,
                                this._stringFormat, options, this._cultureInfo);
                            defaultNumber._color = sections[1]._color;
                        }
                        else
                            sections[1].Format(number, (options & FormatOptions.ExcelCompatible) != FormatOptions.None,
                                false, ref defaultNumber, this._stringFormat, options, this._cultureInfo);
                    }
                    else
                        defaultNumber._unformattedText = number.ToString(this._cultureInfo);
                }
                else
                    defaultNumber._unformattedText = number.ToString(this._cultureInfo);

                return defaultNumber;
            }

            return FormatResult.DefaultNumber;
        }

        /// <summary>
        /// An image holding an error is formatted as error text; otherwise its own text is shown,
        /// falling back to the language package's display text for its object type when that text
        /// is null or empty.
        /// </summary>
        private FormatResult FormatCellImage(CellImage cellImage)
        {
            if (cellImage.PrimitiveType == PrimitiveValueType.Error)
                return this.Format(cellImage.GetError());
            string text = ((IReadonlyPrimitiveValue) cellImage).GetText((IEvaluationContext) null, false);
            return FormatResult.Create(string.IsNullOrEmpty(text)
                ? this._languagePackage.GetDisplayText(cellImage.LocalizedObjectType)
                : text, DisplayValueStyle.Text, FormatColorEnum.None);
        }

        /// <summary>
        /// Routes a value by runtime type: null and media give the default result, primitive-value
        /// wrappers go to image, formatted-value or primitive handling, rich text has its own
        /// overload, and any other object is wrapped in a PrimitiveValue.
        /// </summary>
        public virtual FormatResult Format(object obj, FormatOptions options = FormatOptions.None)
        {
            if (obj == null)
                return FormatResult.Default;
            switch (obj)
            {
                case IReadonlyPrimitiveValue readonlyPrimitiveValue:
                    switch (obj)
                    {
                        // These specific types are checked before the general primitive-value
                        // case, which catches the rest.
                        case CellImage cellImage:
                            return this.FormatCellImage(cellImage);
                        // A FormattedCellValue formats its basic value with its own formatter.
                        case FormattedCellValue formattedCellValue:
                            return formattedCellValue.Formatter.Format((object) formattedCellValue.BasicValue, options);
                        // Any other formatted value has its Format string compiled into a new
                        // formatter sharing this formatter's culture and language package.
                        case IFormattedCellValue formattedValue:
                            return new NumberFormat(formattedValue.Format).FormatterInternal(
                                this._cultureInfo, this._languagePackage, NumberFormatConvertMode.None, null).Format(
                                (object) formattedValue.BasicValue, options);
                        default:
                            return this.Format(readonlyPrimitiveValue, options);
                    }
                case VisualizationData visualizationData:
                    IFunctionVisualizer functionVisualizer = visualizationData.DataVisualizer;
                    // The main value is shown unless a visualizer hides the cell; then only a
                    // WebImage object is shown as an image, and anything else gives the default
                    // result.
                    if (functionVisualizer == null || functionVisualizer.IsShowCell(visualizationData))
                        return this.Format((PrimitiveValue) visualizationData.MainValue, options);
                    if (((PrimitiveValue) visualizationData.MainValue)._valueType == GrapeCity.CalcEngine.ValueType.Object)
                    {
                        obj = ((PrimitiveValue) visualizationData.MainValue)._obj;
                        if (obj is WebImage webImage)
                            return this.FormatCellImage(webImage);
                    }

                    return FormatResult.Default;
                case RichText richText:
                    return this.Format(richText, options);
                case IMedia _:
                    return FormatResult.Default;
                default:
                    // SetValue stores the object by its type so the PrimitiveValue overload can
                    // pick the matching typed Format.
                    PrimitiveValue value = new PrimitiveValue();
                    value.SetValue(obj, false);
                    return this.Format(value, options);
            }
        }

        /// <summary>
        /// Error text comes from the language package when there is one, else from the engine's
        /// error text table indexed by the error's integer value; success is reported only for a
        /// non-zero error value.
        /// </summary>
        private FormatResult Format(CalcError error)
        {
            int num = (int) error;
            return this._languagePackage != null
                ? new FormatResult()
                {
                    _success = num != 0,
                    _unformattedText = this._languagePackage.GetErrorText(error),
                    _displayStyle = DisplayValueStyle.Constant,
                    _repeatIndex = -1
                }
                : new FormatResult()
                {
                    _success = num != 0,
                    _unformattedText = GrapeCity.CalcEngine.FormulaEngine.ERROR_2_STRING_MAP[num],
                    _displayStyle = DisplayValueStyle.Constant,
                    _repeatIndex = -1
                };
        }

        /// <summary>
        /// Sends a PrimitiveValue to the overload for its stored type. Empty and fall-to-value give
        /// FormatResult.Default, object values are routed again by runtime type with ToString as
        /// the last resort, and an unknown type yields a default-constructed FormatResult.
        /// </summary>
        private FormatResult Format(PrimitiveValue value, FormatOptions options = FormatOptions.None)
        {
            switch (value._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Empty:
                case GrapeCity.CalcEngine.ValueType.FallToValue:
                    return FormatResult.Default;
                case GrapeCity.CalcEngine.ValueType.Error:
                    return this.Format(value._error);
                case GrapeCity.CalcEngine.ValueType.Boolean:
                    return this.Format(value._boolean, options);
                case GrapeCity.CalcEngine.ValueType.Text:
                    return this.Format(value._text, options);
                case GrapeCity.CalcEngine.ValueType.Number:
                    return this.Format(value._number, options);
                case GrapeCity.CalcEngine.ValueType.DateTime:
                    return this.Format(value._date, options);
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    return this.Format(value._timeSpan, options);
                case GrapeCity.CalcEngine.ValueType.Object:
                    object obj = value._obj;
                    switch (obj)
                    {
                        case RichText richText:
                            return this.Format(richText, options);
                        case IMedia _:
                            return FormatResult.Default;
                        case IReadonlyPrimitiveValue readonlyPrimitiveValue:
                            return this.Format(readonlyPrimitiveValue, options);
                        default:
                            return this.Format(value._obj.ToString(), options);
                    }
                default:
                    return default(FormatResult);
            }
        }
    }
}
