/*
 * Turns the parsed segments of a date or time section of a spreadsheet number format into a .NET
 * custom date and time pattern, which it appends to a StringBuilder. Segments that .NET can render
 * become pattern letters such as yyyy, MM, HH or tt. Values it cannot render, such as elapsed
 * hours, Japanese era names and years, native digits, weekday names of small serial numbers and
 * the zero day, are computed from the serial number at once and written as quoted or escaped
 * literals. JoinDateSegments may swap the culture for a clone with another calendar and may shift
 * or round the number; both changes reach the caller through ref parameters. Small helpers also
 * report the group separator and decimal places of the same segments and look up calendars and
 * eras.
 */
using System;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal partial class Formatter : IFormatter, System.IEquatable<Formatter>, System.IEquatable<IFormatter>
    {
        private partial struct SectionFormatter
        {
            /// <summary>
            /// Appends a literal run that holds single quotes to a .NET pattern; each single quote
            /// (a quote delimiter in .NET patterns, plain text in the format) is escaped.
            /// </summary>
            private static void AppendSingleQuotedString(System.Text.StringBuilder sb, string format, int index, int length)
            {
                // Walks only the half-open range [index, index + length) of the format string, so
                // the surrounding quote characters of the run are not copied.
                for (int i = index, end = index + length; i < end; i++)
                {
                    // Only single quotes get a backslash; for example the text it's becomes it\'s,
                    // and every other character is copied unchanged.
                    if (format[i] == '\'')
                        sb.Append('\\');
                    sb.Append(format[i]);
                }
            }

            /// <summary>
            /// True when a group separator stands between digit placeholders of the integer part
            /// (a trailing one only scales the number by a thousand).
            /// </summary>
            internal bool HasGroupSepartor()
            {
                // Becomes true once a group separator is seen, and stays true until a later digit
                // placeholder proves it is a real grouping separator.
                bool separator = false;
                // A null segment array yields false without entering the loop.
                for (int i = 0; _segments != null && i < _segments.Length; i++)
                {
                    var type = _segments[i].Type;
                    // Separators after the decimal point are never counted, so the scan stops at
                    // the first decimal point.
                    if (type == SegmentType.DecimalPoint)
                        break;
                    // For #,##0 the separator is followed by a digit segment and the method
                    // returns true; for 0, nothing follows it and the loop ends with false.
                    if (type == SegmentType.GroupSeparator)
                        separator = true;
                    else if (separator && type == SegmentType.NumberStringFormat)
                        return true;
                }
                // Reached when no digit segment follows a separator before the decimal point or
                // the end of the segments.
                return false;
            }

            /// <summary>
            /// The count of digit placeholders after the decimal point (up to an exponent).
            /// </summary>
            internal int GetDecimalPartLength()
            {
                // Sums the Length of every digit segment, because one fraction may be split into
                // several digit segments.
                int length = 0;
                // Set by the decimal point; digit segments before it are the integer part and are
                // ignored.
                bool decimalPart = false;
                for (int i = 0; _segments != null && i < _segments.Length; i++)
                {
                    var type = _segments[i].Type;
                    // For 0.00E+00 the two digits after the point give 2, and the exponent digits
                    // are not added because the scan stops at the scientific segment.
                    if (type == SegmentType.DecimalPoint)
                        decimalPart = true;
                    else if (type == SegmentType.ScientificPositive || type == SegmentType.ScientificNegative)
                        break;
                    else if (decimalPart && type == SegmentType.NumberStringFormat)
                        length += _segments[i].Length;
                }
                // Gives 0 when the segments are null or contain no decimal point.
                return length;
            }

            /// <summary>
            /// The culture's calendar of type T (its calendar or one of its optional calendars), else
            /// a new T.
            /// </summary>
            private static System.Globalization.Calendar GetCalendar<T>(System.Globalization.CultureInfo cultureInfo) where T : System.Globalization.Calendar, new()
            {
                // The culture's active calendar is preferred, so a culture already set to T
                // returns that exact instance with its settings.
                if (cultureInfo.Calendar is T calendar)
                    return calendar;
                // The optional calendars are searched in the culture's order, and the first one of
                // type T wins.
                foreach (var optionalCalendar in cultureInfo.OptionalCalendars)
                    if (optionalCalendar is T optional)
                        return optional;
                // Fallback: a default T that is not tied to the culture.
                return new T();
            }

            /// <summary>
            /// The zero-based era of dt in the calendar of type T (the index into the era name
            /// tables); a date outside the calendar gives int.MaxValue, which no table holds.
            /// </summary>
            private static int GetEra<T>(System.Globalization.CultureInfo cultureInfo, DateTime dt) where T : System.Globalization.Calendar, new()
            {
                // Uses the same lookup order as GetCalendar, so the era agrees with the calendar
                // the Japanese year code below uses.
                var calendar = GetCalendar<T>(cultureInfo);
                // Calendar.GetEra throws for dates outside the supported range, so those dates are
                // mapped to int.MaxValue; callers compare against ERAS_LENGTH and fail instead.
                if (dt < calendar.MinSupportedDateTime || dt > calendar.MaxSupportedDateTime)
                    return int.MaxValue;
                // Calendar era numbers start at 1, and subtracting 1 turns them into zero-based
                // indexes into the era name arrays.
                return calendar.GetEra(dt) - 1;
            }

            /// <summary>
            /// Emits the pattern for segments startIndex through endIndex inclusive. It returns the
            /// Index of the repeat segment when RepeatChar is on, or -1 otherwise. A system long
            /// date or time segment returns -1 at once and drops the rest of the segments, and an
            /// era that no table holds sets success to false and returns -1. number and cultureInfo
            /// are ref because some segments shift the number or switch the calendar.
            /// </summary>
            private int JoinDateSegments( ref double number, int startIndex, int endIndex, string format, FormatOptions options, ref System.Globalization.CultureInfo cultureInfo, char alignCharacter,
                System.Text.StringBuilder sb, ref bool hasDynamicSpace, int dbNum, bool lotusCompatible, bool date1904, out bool success)
            {
                // Stays true unless an era lookup falls outside the Japanese era tables.
                success = true;
                // A null culture is replaced through the ref parameter, so the caller also gets
                // CurrentCulture back.
                if (cultureInfo == null)
                {
                    cultureInfo = System.Globalization.CultureInfo.CurrentCulture;
                }
                bool native;
                // native is not used below; nativeDigits holds the culture's digit characters for
                // this dbNum, or null.
                char[] nativeDigits = GetDBNumDigits(cultureInfo, dbNum, out native);
                // Dropping dbNum to 0 when no digits exist lets every later dbNum > 0 branch index
                // nativeDigits without a null check.
                if (dbNum > 0 && nativeDigits == null)
                {
                    dbNum = 0;
                }

                int repeatCharIndex = -1;
                string text;
                double dNumber;
                int num;
                int end;
                // An Excel-compatible value in [0, 1) has no date part, so day segments print as
                // zero and dates are taken from number + 1. For example, 0.25 reads its hour from
                // serial 1.25, and at the end number itself is raised by 1.
                bool treatAsNegative = number < 1 && number >= 0 && (options & FormatOptions.ExcelCompatible) != 0;
                // -1 means no seconds or milliseconds seen yet, 1 means a seconds pattern letter
                // was emitted, and 0 means a millisecond segment was emitted; only 1 rounds the
                // number to a whole second at the end.
                int fractionalCharCount = -1;
                // Left null until the first elapsed segment scans ahead for a millisecond segment,
                // so the scan runs at most once per call.
                bool? containsMilisecond = null;
                DateTime dt;
                var segments = _segments;
                for (int i = startIndex; i <= endIndex; i++)
                {
                    // Reset on each segment. Only the era and era-year cases leave the switch with
                    // break, and they reach the year code after it; every other case ends with
                    // continue or return.
                    bool padEraYear = false;
                    switch (segments[i].Type)
                    {
                        // Colour segments produce no pattern text.
                        case SegmentType.ColorLocalized:
                            continue;
                        // Rewrites the long date pattern by replacing every run of d with a
                        // literal. The rest of the pattern, such as MMMM or yyyy, is left for .NET
                        // to render.
                        case SegmentType.SystemLongDateFormat:
                            if (treatAsNegative)
                            {
                                // In this branch the pattern comes from CurrentCulture while the
                                // day names below come from cultureInfo.
                                format = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongDatePattern;
                                end = format.Length;
                                startIndex = 0;
                                // Finds each run of 'd' and copies the text before it unchanged;
                                // the inner for loop only measures the length of the run.
                                while ((num = CoreRT.IndexOf(format, 'd', startIndex, end - startIndex)) >= 0)
                                {
                                    if (num > startIndex)
                                        sb.Append(format, startIndex, num - startIndex);
                                    int next = num + 1;
                                    for (; next < end && format[next] == 'd'; next++)
                                    {
                                    }
                                    int count = next - num;
                                    switch (count)
                                    {
                                        // d and dd print the zero day as escaped zeros, \0 or
                                        // \0\0.
                                        case 1:
                                            sb.Append('\\');
                                            sb.Append('0');
                                            break;
                                        case 2:
                                            sb.Append('\\');
                                            sb.Append('0');
                                            sb.Append('\\');
                                            sb.Append('0');
                                            break;
                                        // ddd and dddd use index 6 of the day name arrays, the
                                        // Saturday slot in DayOfWeek order, as the weekday of the
                                        // zero day.
                                        case 3:
                                            sb.Append('\"');
                                            sb.Append(cultureInfo.DateTimeFormat.AbbreviatedDayNames[6]);
                                            sb.Append('\"');
                                            break;
                                        default:
                                            sb.Append('\"');
                                            sb.Append(cultureInfo.DateTimeFormat.DayNames[6]);
                                            sb.Append('\"');
                                            break;
                                    }
                                    startIndex = next;
                                }
                                if (startIndex < end)
                                    sb.Append(format, startIndex, end - startIndex);
                                // The shift is applied here because this branch returns before the
                                // shift at the end of the method.
                                number += 1;
                            }
                            else if (number < 61)
                            {
                                // Only ddd and dddd need this date; d and dd stay pattern letters
                                // and are rendered from the caller's value.
                                dt = (number - 1).ToDate(date1904, lotusCompatible);
                                format = cultureInfo.DateTimeFormat.LongDatePattern;
                                end = format.Length;
                                startIndex = 0;
                                while ((num = CoreRT.IndexOf(format, 'd', startIndex, end - startIndex)) >= 0)
                                {
                                    if (num > startIndex)
                                        sb.Append(format, startIndex, num - startIndex);
                                    int next = num + 1;
                                    for (; next < end && format[next] == 'd'; next++)
                                    {
                                    }
                                    int count = next - num;
                                    switch (count)
                                    {
                                        case 1:
                                            sb.Append('d');
                                            break;
                                        case 2:
                                            sb.Append('d');
                                            sb.Append('d');
                                            break;
                                        case 3:
                                            sb.Append('\"');
                                            sb.Append(cultureInfo.DateTimeFormat.AbbreviatedDayNames[(int) dt.DayOfWeek]);
                                            sb.Append('\"');
                                            break;
                                        default:
                                            sb.Append('\"');
                                            sb.Append(cultureInfo.DateTimeFormat.DayNames[(int) dt.DayOfWeek]);
                                            sb.Append('\"');
                                            break;
                                    }
                                    startIndex = next;
                                }
                                if (startIndex < end)
                                    sb.Append(format, startIndex, end - startIndex);
                            }
                            else
                            {
                                // From 61 on, the culture's long date pattern is used as it is.
                                sb.Append(cultureInfo.DateTimeFormat.LongDatePattern);
                            }
                            // A system format is the whole section, so any later segments are
                            // ignored.
                            return -1;
                        case SegmentType.SystemTimeFormat:
                            // Uses the time pattern of CurrentCulture, not of cultureInfo, and
                            // also ends the loop.
                            sb.Append(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern);
                            return -1;
                        case SegmentType.CurrencySymbol:
                            // The symbol is appended without quotes, so its characters go into the
                            // pattern as they are.
                            sb.Append(cultureInfo.NumberFormat.CurrencySymbol);
                            continue;
                        case SegmentType.ConstantString:
                        case SegmentType.CurrencyString:
                            // Quoting makes .NET copy the text literally even if it contains
                            // pattern letters.
                            sb.Append('\"');
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            sb.Append('\"');
                            continue;
                        case SegmentType.ConstantChar:
                        case SegmentType.ConstantChar2:
                            // For these segments Index holds the character code itself, not a
                            // position in format; the backslash escapes it.
                            sb.Append('\\');
                            sb.Append((char) segments[i].Index);
                            continue;
                        case SegmentType.ConstantSlash:
                            // Two backslashes, which a .NET pattern reads as one literal
                            // backslash.
                            sb.Append('\\');
                            sb.Append('\\');
                            continue;
                        case SegmentType.Whitespace:
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            continue;
                        case SegmentType.LiteralString:
                        case SegmentType.NumberStringFormat:
                            // A single character is escaped with a backslash and a longer run is
                            // quoted; either way .NET prints it literally.
                            end = segments[i].Length;
                            if (end == 1)
                            {
                                sb.Append('\\');
                                sb.Append(format, segments[i].Index, 1);
                            }
                            else
                            {
                                sb.Append('\"');
                                sb.Append(format, segments[i].Index, end);
                                sb.Append('\"');
                            }
                            continue;
                        case SegmentType.SingleQuotedLiteralString:
                            AppendSingleQuotedString(sb, format, segments[i].Index, segments[i].Length);
                            continue;
                        case SegmentType.ElapsedHours:
                            // The first elapsed segment looks ahead for a millisecond segment and
                            // stores the answer for the later elapsed segments.
                            if (!containsMilisecond.HasValue)
                            {
                                containsMilisecond = false;
                                for (int k = i + 1; k <= endIndex; k++)
                                {
                                    if (segments[k].Type == SegmentType.Milisecond)
                                    {
                                        containsMilisecond = true;
                                        break;
                                    }
                                }
                            }

                            // Without milliseconds in the section, the value is rounded to whole
                            // seconds first, so 0.99999999 of a day counts as 24 hours rather than
                            // 23. Only the span is truncated after that.
                            System.TimeSpan ts = containsMilisecond.Value ? number.ToTimeSpan() : System.TimeSpan.FromTicks(CalcHelper.RoundSecond(number));
                            // 1.5 days gives TotalHours 36, and truncation gives 36 for [h].
                            long d = (long)Math.Truncate(ts.TotalHours);
                            // Index holds the number of digits in the brackets: 1 gives no
                            // padding, 2 gives "00", and 3 pads 36 to 036.
                            switch (segments[i].Index)
                            {
                                case 1:
                                    text = d.ToString(cultureInfo);
                                    break;
                                case 2:
                                    text = d.ToString("00", cultureInfo);
                                    break;
                                default:
                                    text = d.ToString(new string('0', segments[i].Index), cultureInfo);
                                    break;
                            }

                            // Native digits are appended unquoted. ASCII digits are quoted so .NET
                            // does not read them as pattern characters.
                            if (dbNum > 0)
                            {
                                text = ReplaceNativeDigits(text, nativeDigits);
                                sb.Append(text);
                            }
                            else
                            {
                                sb.Append('\"');
                                sb.Append(text);
                                sb.Append('\"');
                            }

                            continue;
                        case SegmentType.ElapsedMinutes:
                            // Same look-ahead as for elapsed hours; it is skipped if an earlier
                            // elapsed segment already decided.
                            if (!containsMilisecond.HasValue)
                            {
                                containsMilisecond = false;
                                for (int l = i + 1; l <= endIndex; l++)
                                {
                                    if (segments[l].Type == SegmentType.Milisecond)
                                    {
                                        containsMilisecond = true;
                                        break;
                                    }
                                }
                            }

                            // Total minutes; 1.5 days gives 2160 for [m].
                            ts = containsMilisecond.Value ? number.ToTimeSpan() : System.TimeSpan.FromTicks(CalcHelper.RoundSecond(number));
                            d = (long)Math.Truncate(ts.TotalMinutes);
                            switch (segments[i].Index)
                            {
                                case 1:
                                    text = d.ToString(cultureInfo);
                                    break;
                                case 2:
                                    text = d.ToString("00", cultureInfo);
                                    break;
                                default:
                                    text = d.ToString(new string('0', segments[i].Index), cultureInfo);
                                    break;
                            }

                            if (dbNum > 0)
                            {
                                text = ReplaceNativeDigits(text, nativeDigits);
                                sb.Append(text);
                            }
                            else
                            {
                                sb.Append('\"');
                                sb.Append(text);
                                sb.Append('\"');
                            }

                            continue;
                        case SegmentType.ElapsedSeconds:
                            // Same look-ahead as for elapsed hours; it is skipped if an earlier
                            // elapsed segment already decided.
                            if (!containsMilisecond.HasValue)
                            {
                                containsMilisecond = false;
                                for (int j = i + 1; j <= endIndex; j++)
                                {
                                    if (segments[j].Type == SegmentType.Milisecond)
                                    {
                                        containsMilisecond = true;
                                        break;
                                    }
                                }
                            }

                            // Total seconds; 1.5 days gives 129600 for [s].
                            ts = containsMilisecond.Value ? number.ToTimeSpan() : System.TimeSpan.FromTicks(CalcHelper.RoundSecond(number));
                            d = (long)Math.Truncate(ts.TotalSeconds);
                            switch (segments[i].Index)
                            {
                                case 1:
                                    text = d.ToString(cultureInfo);
                                    break;
                                case 2:
                                    text = d.ToString("00", cultureInfo);
                                    break;
                                default:
                                    text = d.ToString(new string('0', segments[i].Index), cultureInfo);
                                    break;
                            }

                            if (dbNum > 0)
                            {
                                text = ReplaceNativeDigits(text, nativeDigits);
                                sb.Append(text);
                            }
                            else
                            {
                                sb.Append('\"');
                                sb.Append(text);
                                sb.Append('\"');
                            }

                            continue;
                        case SegmentType.Hour24:
                            // With native digits the hour is computed here from the possibly
                            // shifted date instead of being left to .NET.
                            if (dbNum > 0)
                            {
                                DateTime date = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = date.Hour;
                                // When GetDBNumUnits returns units, the hour is written in the
                                // culture's digits-and-units form, and a two-letter placeholder
                                // gets a leading native zero for values below 10.
                                char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                if (unit != null)
                                {
                                    if (num < 10 && segments[i].Length == 2)
                                        sb.Append(nativeDigits[0]);
                                    FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                }
                                else
                                {
                                    // Without units, the hour is formatted with ASCII digits and
                                    // then passed through ReplaceNativeDigits.
                                    text = num.ToString(segments[i].Length == 2 ? "00" : "0", cultureInfo);
                                    // The digits of text are replaced in place, so the return
                                    // value is not needed.
                                    ReplaceNativeDigits(text, nativeDigits);
                                    sb.Append(text);
                                }
                            }
                            else if (segments[i].Length == 2)
                            {
                                sb.Append('H', 2);
                            }
                            else
                            {
                                // A one-letter custom pattern alone would be read by .NET as a
                                // standard format string, so % is added when the range holds this
                                // single segment.
                                if (startIndex == endIndex)
                                    sb.Append('%');
                                sb.Append('H');
                            }

                            continue;
                        case SegmentType.Hour12:
                            if (dbNum > 0)
                            {
                                DateTime date = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                // Maps hour 0 to 12 and 13 to 1, the 12-hour clock.
                                num = date.Hour % 12;
                                if (num == 0)
                                    num = 12;
                                char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                if (unit != null)
                                {
                                    if (num < 10 && segments[i].Length == 2)
                                        sb.Append(nativeDigits[0]);
                                    FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                }
                                else
                                {
                                    text = num.ToString(segments[i].Length == 2 ? "00" : "0", cultureInfo);
                                    ReplaceNativeDigits(text, nativeDigits);
                                    sb.Append(text);
                                }
                            }
                            else if (segments[i].Length == 2)
                            {
                                sb.Append('h', 2);
                            }
                            else
                            {
                                if (startIndex == endIndex)
                                    sb.Append('%');
                                sb.Append('h');
                            }

                            continue;
                        case SegmentType.Minute:
                            if (dbNum > 0)
                            {
                                // Minute from the shifted date, formatted in native digits like
                                // the hour.
                                DateTime date = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = date.Minute;
                                char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                if (unit != null)
                                {
                                    if (num < 10 && segments[i].Length == 2)
                                        sb.Append(nativeDigits[0]);
                                    FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                }
                                else
                                {
                                    text = num.ToString(segments[i].Length == 2 ? "00" : "0", cultureInfo);
                                    ReplaceNativeDigits(text, nativeDigits);
                                    sb.Append(text);
                                }
                            }
                            else if (segments[i].Length == 2)
                            {
                                sb.Append('m', 2);
                            }
                            else
                            {
                                if (startIndex == endIndex)
                                    sb.Append('%');
                                sb.Append('m');
                            }

                            continue;
                        case SegmentType.Second:
                            if (dbNum > 0)
                            {
                                // Native-digit seconds are written as fixed text, so the continue
                                // below skips the rounding flag.
                                DateTime date = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = date.Second;
                                char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                if (unit != null)
                                {
                                    if (num < 10 && segments[i].Length == 2)
                                        sb.Append(nativeDigits[0]);
                                    FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                }
                                else
                                {
                                    text = num.ToString(segments[i].Length == 2 ? "00" : "0", cultureInfo);
                                    ReplaceNativeDigits(text, nativeDigits);
                                    sb.Append(text);
                                }
                                continue;
                            }
                            else if (segments[i].Length == 2)
                            {
                                sb.Append('s', 2);
                            }
                            else
                            {
                                if (startIndex == endIndex)
                                    sb.Append('%');
                                sb.Append('s');
                            }

                            // Marks that seconds are shown without a fraction, unless an earlier
                            // millisecond segment set the flag to 0.
                            if (fractionalCharCount != 0)
                                fractionalCharCount = 1;
                            continue;
                        case SegmentType.Milisecond:
                            // Records milliseconds here as well, so a later elapsed segment does
                            // not round away the fraction.
                            containsMilisecond = true;
                            dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                            double v = dt.Millisecond;
                            // With native digits the fraction is written as quoted text using 0,
                            // 00 or 000 as the width.
                            if (dbNum > 0)
                            {
                                switch (segments[i].Length)
                                {
                                    case 2:
                                        v = v.TruncateToDigits(2);
                                        text = "00";
                                        break;
                                    case 3:
                                        text = "000";
                                        break;
                                    default:
                                        v = v.TruncateToDigits(1);
                                        text = "0";
                                        break;
                                }

                                sb.Append('\"');
                                sb.Append(ReplaceNativeDigits(v.ToString(text, cultureInfo), nativeDigits));
                                sb.Append('\"');
                            }
                            else
                            {
                                // With ASCII digits, three placeholders become fff for .NET, and
                                // one or two give a value computed by TruncateToDigits.
                                switch (segments[i].Length)
                                {
                                    case 2:
                                        dNumber = v.TruncateToDigits(2);
                                        // When the remainder test passes, literal zeros are
                                        // written and the continue skips the fractionalCharCount
                                        // update below.
                                        if (v - dNumber * 10 >= 5)
                                        {
                                            sb.Append("\"00\"");
                                            continue;
                                        }

                                        sb.Append(dNumber);
                                        break;
                                    case 3:
                                        // Leaves the three-digit fraction to .NET's fff.
                                        sb.Append('f', 3);
                                        break;
                                    default:
                                        dNumber = v.TruncateToDigits(1);
                                        if (v - dNumber * 100 >= 50)
                                        {
                                            sb.Append("\\0");
                                            continue;
                                        }

                                        sb.Append(dNumber);
                                        break;
                                }

                                // A value of 0 stops the final rounding to whole seconds, which
                                // would otherwise lose the fraction shown here.
                                fractionalCharCount = 0;
                            }

                            continue;
                        case SegmentType.BuddhistYear:
                            sb.Append('\"');
                            // Adds 543 to the Gregorian year; fewer than three letters keep the
                            // last two digits through % 100.
                            if (segments[i].Length < 3)
                                sb.Append(((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Year + 543) % 100);
                            else
                                sb.Append((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Year + 543);
                            sb.Append('\"');
                            continue;
                        case SegmentType.Year:
                            // Writes the Gregorian year digit by digit from nativeDigits; four
                            // digits when the segment has more than two letters, otherwise the
                            // last two. DateTime years stay below 10000, so num / 1000 is a single
                            // digit.
                            if (dbNum > 0 && nativeDigits != null)
                            {
                                sb.Append('\"');
                                dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = dt.Year;
                                if (segments[i].Length > 2)
                                {
                                    sb.Append(nativeDigits[num / 1000]);
                                    sb.Append(nativeDigits[num / 100 % 10]);
                                }

                                sb.Append(nativeDigits[num / 10 % 10]);
                                sb.Append(nativeDigits[num % 10]);
                                sb.Append('\"');
                            }
                            else if (SpreadsheetHelper.IsJapanese(cultureInfo))
                            {
                                sb.Append('\"');
                                dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = dt.Year;
                                if (segments[i].Length > 2)
                                {
                                    sb.Append((char) (num / 1000 + 48));
                                    sb.Append((char) (num / 100 % 10 + 48));
                                }

                                sb.Append((char) (num / 10 % 10 + 48));
                                sb.Append((char) (num % 10 + 48));
                                sb.Append('\"');
                            }
                            else
                            {
                                sb.Append('y', segments[i].Length);
                            }

                            continue;
                        case SegmentType.E_Symbols:
                            // Index 1 gives an unpadded era year; any other Index pads the era
                            // year to two digits below.
                            padEraYear = segments[i].Index != 1;
                            break;
                        case SegmentType.R_Symbols:
                            // The Taiwan culture falls through to the code after the switch with
                            // no padding.
                            if (cultureInfo.LCID == TAIWAN_LCID)
                                break;
                            if (cultureInfo.LCID == JAPANESE_LCID)
                            {
                                // A single R prints only the era year; longer forms first add the
                                // era name.
                                if (segments[i].Length != 1)
                                {
                                    dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                    num = GetEra<System.Globalization.JapaneseCalendar>(cultureInfo, dt);
                                    // The era is outside the name table, or the date is outside
                                    // the Japanese calendar, so formatting fails.
                                    if (num >= ERAS_LENGTH)
                                    {
                                        success = false;
                                        return -1;
                                    }

                                    sb.Append(JapaneseKanjiEmperorNames[num]);
                                }

                                padEraYear = true;
                                break;
                            }

                            // Other cultures copy the R letters into the pattern as they are.
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            continue;
                        case SegmentType.G_Symbols:
                        {
                            int lcid = cultureInfo.LCID;
                            // This culture gets era names computed from the date in one of three
                            // forms, chosen by the letter count.
                            if (lcid == 1041)
                            {
                                dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                int index = GetEra<System.Globalization.JapaneseCalendar>(cultureInfo, dt);
                                switch (segments[i].Length)
                                {
                                    // One and two letters write an escaped name from the short
                                    // tables; three letters write the full name unescaped. A date
                                    // whose era no table holds sets success to false.
                                    case 1:
                                    {
                                        if (index < ERAS_LENGTH)
                                        {
                                            sb.Append('\\');
                                            sb.Append(JapaneseSingleRomanEmperorNames[index]);
                                            continue;
                                        }

                                        success = false;
                                        return -1;
                                    }
                                    case 2:
                                    {
                                        if (index < ERAS_LENGTH)
                                        {
                                            sb.Append('\\');
                                            sb.Append(JapaneseKanjiEmperorShortNames[index]);
                                            continue;
                                        }

                                        success = false;
                                        return -1;
                                    }
                                    case 3:
                                    {
                                        if (index < ERAS_LENGTH)
                                        {
                                            sb.Append(JapaneseKanjiEmperorNames[index]);
                                            continue;
                                        }

                                        success = false;
                                        return -1;
                                    }
                                }

                                // Other letter counts for this culture write nothing.
                                continue;
                            }

                            // Other cultures get g letters (Index of them) only when their
                            // calendar has more than one era; otherwise nothing is written.
                            if (cultureInfo.DateTimeFormat.Calendar.Eras.Length > 1)
                                sb.Append('g', segments[i].Index);
                        }
                            continue;
                        case SegmentType.Month:
                            int length;
                            switch (length = segments[i].Length)
                            {
                                case 1:
                                    // With native digits the month number is formatted here like
                                    // the hour.
                                    if (dbNum > 0)
                                    {
                                        DateTime date = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                        num = date.Month;
                                        char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                        if (unit != null)
                                        {
                                            if (num < 10 && segments[i].Length == 2)
                                                sb.Append(nativeDigits[0]);
                                            FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                        }
                                        else
                                        {
                                            text = num.ToString(segments[i].Length == 2 ? "00" : "0", cultureInfo);
                                            ReplaceNativeDigits(text, nativeDigits);
                                            sb.Append(text);
                                        }
                                    }
                                    else
                                    {
                                        // A single M alone needs % so .NET does not read it as a
                                        // standard format.
                                        if (startIndex == endIndex)
                                            sb.Append('%');
                                        sb.Append('M');
                                    }

                                    continue;
                                case 2:
                                    if (dbNum > 0)
                                    {
                                        sb.Append('\"');
                                        // Two letters with native digits give a quoted two-digit
                                        // month.
                                        sb.Append(ReplaceNativeDigits((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Month.ToString("00", cultureInfo), nativeDigits));
                                        sb.Append('\"');
                                    }
                                    else
                                    {
                                        sb.Append('M', 2);
                                    }

                                    continue;
                                case 3:
                                    sb.Append("\"");
                                    // Month names use the _cultureInfo field, not the local
                                    // cultureInfo; without that field, English names are used, and
                                    // Month - 1 turns the 1-based month into an array index.
                                    sb.Append(
                                        _cultureInfo != null
                                            ? _cultureInfo.DateTimeFormat.GetAbbreviatedMonthName((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Month)
                                            : EnglishMonthNames[(treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Month - 1]);
                                    sb.Append("\"");
                                    continue;
                                case 5:
                                    // Five letters write only the first letter of the abbreviated
                                    // name, escaped.
                                    sb.Append('\\');
                                    sb.Append(
                                        (_cultureInfo != null
                                            ? _cultureInfo.DateTimeFormat.GetAbbreviatedMonthName((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Month)
                                            : EnglishMonthNames[(treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Month - 1])[0]);
                                    continue;
                                default:
                                    // Four letters, and any other count not handled above, become
                                    // MMMM.
                                    sb.Append('M', 4);
                                    continue;
                            }
                        case SegmentType.Day:
                            // A value with no date part prints day zero: "0" or "00" in ASCII or
                            // native digits, and the names from index 6 as in the long date case.
                            if (treatAsNegative)
                            {
                                switch (segments[i].Length)
                                {
                                    case 1:
                                        if (dbNum > 0)
                                        {
                                            sb.Append('\"');
                                            sb.Append(nativeDigits[0]);
                                            sb.Append('\"');
                                        }
                                        else
                                        {
                                            // %0 keeps a lone 0 from being read by .NET as a
                                            // standard format.
                                            if (startIndex == endIndex)
                                                sb.Append('%');
                                            sb.Append('0');
                                        }

                                        continue;
                                    case 2:
                                        if (dbNum > 0)
                                        {
                                            sb.Append('\"');
                                            sb.Append(nativeDigits[0], 2);
                                            sb.Append('\"');
                                        }
                                        else
                                        {
                                            sb.Append('0', 2);
                                        }

                                        continue;
                                    case 3:
                                        sb.Append('\"');
                                        sb.Append(cultureInfo.DateTimeFormat.AbbreviatedDayNames[6]);
                                        sb.Append('\"');
                                        continue;
                                    default:
                                        sb.Append('\"');
                                        sb.Append(cultureInfo.DateTimeFormat.DayNames[6]);
                                        sb.Append('\"');
                                        continue;
                                }
                            }

                            length = segments[i].Length;
                            // Weekday names of serials below 61 are taken from number - 1 and
                            // quoted. From 61 on, ddd and dddd stay pattern letters for .NET.
                            if (number < 61 && length > 2)
                            {
                                DateTime date = (number - 1).ToDate(date1904, lotusCompatible);
                                sb.Append('\"');
                                if (length == 3)
                                {
                                    sb.Append(cultureInfo.DateTimeFormat.AbbreviatedDayNames[(int) date.DayOfWeek]);
                                }
                                else
                                {
                                    sb.Append(cultureInfo.DateTimeFormat.DayNames[(int) date.DayOfWeek]);
                                }

                                sb.Append('\"');
                            }
                            else if (dbNum > 0 && length < 3)
                            {
                                dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                                num = dt.Day;
                                char[] unit = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, num, true);
                                if (unit != null)
                                {
                                    if (num < 10 && length == 2)
                                        sb.Append(nativeDigits[0]);
                                    FormatEastAsiaNumber(num, cultureInfo, nativeDigits, unit, zero, isTen, sb);
                                }
                                else
                                {
                                    text = num.ToString(length == 2 ? "00" : "0", cultureInfo);
                                    ReplaceNativeDigits(text, nativeDigits);
                                    sb.Append(text);
                                }
                            }
                            else if (length == 1) sb.Append("%d");
                            else
                                sb.Append('d', length);

                            continue;
                        case SegmentType.AmPm:
                            // With the _cultureInfo field set, .NET supplies the designator
                            // through tt. Otherwise the time of day picks AM or PM: 0.75 has
                            // fraction 0.75 and gives "PM".
                            if (_cultureInfo != null)
                                sb.Append('t', 2);
                            else if (number - Math.Truncate(number) >= 0.5)
                                sb.Append("\"PM\"");
                            else
                                sb.Append("\"AM\"");
                            continue;
                        case SegmentType.AP:
                            // % keeps a lone t from being a standard format.
                            if (startIndex == endIndex)
                                sb.Append('%');
                            sb.Append('t');
                            continue;
                        case SegmentType.AmPmJapanese:
                        {
                            // The fraction of the day times 24 gives the hour: 0.6 gives 14.4, so
                            // the afternoon marker is appended.
                            double hours = (number - Math.Floor(number)) * 24;
                            if (hours >= 12)
                            {
                                sb.Append('下');
                                sb.Append('午');
                            }
                            else
                            {
                                sb.Append('上');
                                sb.Append('午');
                            }

                            continue;
                        }
                        case SegmentType.Repeat:
                            // A bell character marks where the repeat character goes, and the
                            // returned repeatCharIndex holds its Index.
                            if ((options & FormatOptions.RepeatChar) != 0)
                            {
                                sb.Append('\a');
                                repeatCharIndex = segments[i].Index;
                            }

                            continue;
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

                            continue;
                        case SegmentType.ArabicHijriCalendar:
                            // Switches to the Hijri calendar unless the culture already uses it.
                            if (!(cultureInfo.DateTimeFormat.Calendar is System.Globalization.HijriCalendar))
                            {
                                System.Globalization.DateTimeFormatInfo dtfi;
                                // Cultures other than LCID 1025 are replaced by a clone of the
                                // LCID 1025 culture. For that culture itself, a read-only instance
                                // is cloned and its format info is cloned, since setting
                                // DateTimeFormat or Calendar on read-only objects throws.
                                if (cultureInfo.LCID != 1025)
                                {
                                    cultureInfo = (System.Globalization.CultureInfo) System.Globalization.CultureInfo.GetCultureInfo(1025).Clone();
                                    dtfi = cultureInfo.DateTimeFormat;
                                }
                                else
                                {
                                    if (cultureInfo.IsReadOnly)
                                        cultureInfo = (System.Globalization.CultureInfo) cultureInfo.Clone();
                                    dtfi = (System.Globalization.DateTimeFormatInfo) cultureInfo.DateTimeFormat.Clone();
                                }

                                System.Globalization.Calendar[] calendars = cultureInfo.OptionalCalendars;
                                System.Globalization.Calendar hijriCalendar = null;
                                for (int j = 0; j < calendars.Length; j++)
                                {
                                    if (calendars[j] is System.Globalization.HijriCalendar)
                                    {
                                        hijriCalendar = calendars[j];
                                        break;
                                    }
                                }

                                // Prefers the culture's own Hijri calendar instance and falls back
                                // to a default HijriCalendar.
                                dtfi.Calendar = hijriCalendar ?? new System.Globalization.HijriCalendar();
                                // Assigned to the ref parameter's culture, so later segments and
                                // the caller see the Hijri calendar.
                                cultureInfo.DateTimeFormat = dtfi;
                            }

                            // The day shift is applied once here and the flag is cleared, so the
                            // final shift does not run again and later segments use number
                            // directly.
                            if (treatAsNegative)
                            {
                                treatAsNegative = false;
                                number += 1;
                            }

                            continue;
                        case SegmentType.GregorianCalendar:
                        {
                            // A culture already on Gregorian is left alone.
                            if (cultureInfo.DateTimeFormat.Calendar is System.Globalization.GregorianCalendar)
                                continue;
                            // A writable culture is changed in place, and a read-only one is
                            // cloned first, since setting its calendar would throw.
                            if (cultureInfo.IsReadOnly)
                                cultureInfo = (System.Globalization.CultureInfo) cultureInfo.Clone();
                            System.Globalization.DateTimeFormatInfo dtfi = cultureInfo.DateTimeFormat;
                            System.Globalization.Calendar[] calendars = cultureInfo.OptionalCalendars;
                            System.Globalization.Calendar calendar = null;
                            for (int j = 0; j < calendars.Length; j++)
                            {
                                if (calendars[j] is System.Globalization.GregorianCalendar)
                                {
                                    calendar = calendars[j];
                                    break;
                                }
                            }

                            // Prefers a Gregorian instance from the optional calendars, otherwise
                            // a default one.
                            dtfi.Calendar = calendar ?? new System.Globalization.GregorianCalendar();
                            cultureInfo.DateTimeFormat = dtfi;
                            continue;
                        }
                        case SegmentType.General:
                        case SegmentType.GeneralLocalized:
                            sb.Append('\"');
                            // Uses number without the zero-day shift. Whole numbers use built-in
                            // format 14 and others 22, both taken for cultureInfo.
                            dt = number.ToDate(date1904, lotusCompatible);
                            FormatResult localResult = (number == Math.Truncate(number))
                                ? BuiltInNumberFormats.GetBuiltInFormatter(null, 14, cultureInfo).Format(dt, options)
                                : BuiltInNumberFormats.GetBuiltInFormatter(null, 22, cultureInfo).Format(dt, options);
                            // If the built-in formatter fails, the DateTime's default string for
                            // the culture is used; either result is quoted as a literal.
                            if (localResult._success)
                                sb.Append(localResult.Text);
                            else
                                sb.Append(dt.ToString(cultureInfo));
                            sb.Append('\"');
                            continue;
                        default:
                            // Unlisted segment types copy their format text into the pattern
                            // unchanged.
                            sb.Append(format, segments[i].Index, segments[i].Length);
                            continue;
                    }

                    // Reached by break from E_Symbols with Index 1 or from R_Symbols, and only for
                    // the Japanese LCID. It writes the unpadded Japanese era year.
                    if (!padEraYear && cultureInfo.LCID == JAPANESE_LCID)
                    {
                        dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                        System.Globalization.Calendar eraCalendar = GetCalendar<System.Globalization.JapaneseCalendar>(cultureInfo);
                        // Dates outside the Japanese calendar's range use the Gregorian year,
                        // which avoids the exception GetYear would throw.
                        int eraYear = eraCalendar.MinSupportedDateTime <= dt && dt <= eraCalendar.MaxSupportedDateTime ? eraCalendar.GetYear(dt) : dt.Year;
                        if (dbNum > 0)
                        {
                            char[] units = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, eraYear, true);
                            if (units != null)
                            {
                                FormatEastAsiaNumber(eraYear, cultureInfo, nativeDigits, units, zero, isTen, sb);
                            }
                            else
                            {
                                text = (eraYear.ToString(cultureInfo));
                                ReplaceNativeDigits(text, nativeDigits);
                                sb.Append(text);
                            }
                        }
                        else
                        {
                            sb.Append('\"');
                            sb.Append(eraYear.ToString(cultureInfo));
                            sb.Append('\"');
                        }
                        continue;
                    }

                    // Padded era year: the fifth year of an era prints as 05, in ASCII digits or
                    // with a leading native zero.
                    if (padEraYear && cultureInfo.LCID == JAPANESE_LCID)
                    {
                        dt = (treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible);
                        System.Globalization.Calendar eraCalendar = GetCalendar<System.Globalization.JapaneseCalendar>(cultureInfo);
                        int year = eraCalendar.MinSupportedDateTime <= dt && dt <= eraCalendar.MaxSupportedDateTime? eraCalendar.GetYear(dt): dt.Year;
                        if (dbNum > 0)
                        {
                            char[] units = GetDBNumUnits(cultureInfo, dbNum, out bool zero, out bool isTen, year, true);
                            if (units != null)
                            {
                                if (year < 10)
                                    sb.Append(nativeDigits[0]);
                                FormatEastAsiaNumber(year, cultureInfo, nativeDigits, units, zero, isTen, sb);
                            }
                            else
                            {
                                text = year.ToString("00", cultureInfo);
                                ReplaceNativeDigits(text, nativeDigits);
                                sb.Append(text);
                            }
                        }
                        else
                        {
                            sb.Append('\"');
                            sb.Append(year.ToString("00", cultureInfo));
                            sb.Append('\"');
                        }
                        continue;
                    }

                    // Cultures other than the Japanese one that reach this point, such as Taiwan
                    // for R, print the Gregorian year in native digits when dbNum is set, else
                    // yyyy.
                    if (dbNum > 0)
                    {
                        sb.Append('\"');
                        sb.Append(ReplaceNativeDigits((treatAsNegative ? number + 1 : number).ToDate(date1904, lotusCompatible).Year.ToString(cultureInfo), nativeDigits));
                        sb.Append('\"');
                        continue;
                    }

                    sb.Append('y', 4);
                }

                // Applies the zero-day shift to the caller's number, so .NET renders the pattern
                // letters from the same date as the literals above.
                if (treatAsNegative)
                    number += 1;
                // Only when seconds are shown without a fraction: number is replaced by the ticks
                // from CalcHelper.RoundSecond divided by TicksPerDay, a day count again, so .NET
                // does not print the seconds of an unrounded value.
                if (fractionalCharCount == 1)
                    number = (double)CalcHelper.RoundSecond(number) / System.TimeSpan.TicksPerDay;
                // -1 unless a repeat segment was emitted with RepeatChar on.
                return repeatCharIndex;
            }
        }
    }
}
