/*
 * Turns a time-span display format into an ordered array of display field descriptors, either from
 * one list-separated string or from its seven parts. The string form is split into those parts and
 * handed to the detailed overload. That overload checks the decimal settings and tokenizes the
 * pattern with the display lexicon. It then emits an optional leading sign field, merged literal
 * runs and day/hour/minute/second fields. The decimal fraction goes after the smallest unit in the
 * pattern, and an optional trailing sign field comes last.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using C1.Framework.Text.Lexicons;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;
    using GrapeCity.Win.Views;
    using System;
    using System.Collections.Generic;
    using System.Text;

    internal abstract class TimeSpanDisplayFieldInfosBuilder
    {
        /// <summary>
        /// An empty or null format gives an empty array; otherwise the string must hold exactly
        /// seven parts in the order pattern, decimal places, decimal point, positive prefix,
        /// positive suffix, negative prefix, negative suffix.
        /// </summary>
        public static TimeSpanDisplayFieldInfo[] BuildFields(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return new TimeSpanDisplayFieldInfo[0];
            }
            try
            {
                // Only the first character of the current culture's list separator is used. A
                // pattern or affix that itself contains that character changes the part count and
                // ends in the FormatException below.
                char listSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0];
                string[] strArray = format.Split(new char[] { listSeparator });
                if (strArray.Length == 7)
                {
                    // With separator ',' the string "hh:mm:ss,3,.,+,,-," splits into "hh:mm:ss",
                    // "3", ".", "+", "", "-", "" and calls the overload with three decimal places
                    // and '.' as the point. An empty third part becomes '\0', which the overload
                    // rejects.
                    return BuildFields(strArray[0], int.Parse(strArray[1], System.Globalization.CultureInfo.CurrentCulture), (strArray[2].Length > 0) ? strArray[2][0] : '\0', strArray[3], strArray[4], strArray[5], strArray[6]);
                }
                throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "Format", format }));
            }
            catch (Exception exception)
            {
                // Every failure, including int.Parse errors and the overload's own range and
                // format exceptions, reaches the caller of this overload as an ArgumentException
                // carrying the original message and the inner exception.
                throw new ArgumentException(exception.Message, exception);
            }
        }

        public static TimeSpanDisplayFieldInfo[] BuildFields(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
        {
            if (string.IsNullOrEmpty(pattern))
            {
                return new TimeSpanDisplayFieldInfo[0];
            }
            // Decimal places must lie in 0..7. These argument checks sit outside the try block, so
            // direct callers of this overload get ArgumentOutOfRangeException, FormatException or
            // ArgumentException as thrown rather than wrapped.
            if (decimalPlaces < 0)
            {
                throw new ArgumentOutOfRangeException("DecimalPlaces", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", new object[] { "DecimalPlaces", decimalPlaces, 0 }));
            }
            if (decimalPlaces > 7)
            {
                throw new ArgumentOutOfRangeException("DecimalPlaces", SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", new object[] { "DecimalPlaces", decimalPlaces, 7 }));
            }
            if (decimalPoint == '\0')
            {
                throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "DecimalPoint", decimalPoint.ToString() }));
            }
            // The decimal point may not be a digit or a sign character.
            string str = "1234567890+-";
            if (str.IndexOf(decimalPoint) != -1)
            {
                throw new ArgumentException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "DecimalPoint", decimalPoint.ToString() }));
            }
            try
            {
                List<TimeSpanDisplayFieldInfo> list = new List<TimeSpanDisplayFieldInfo>();
                StringBuilder builder = new StringBuilder();
                var matches = TimeSpanDisplayFormatLexicons.Lexicon.BuildMatches(pattern);
                // A pattern that yields no tokens at all is rejected.
                if (matches.Count <= 0)
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "Pattern", pattern }));
                }
                // Slots 0 to 3 hold second, minute, hour and day, ordered from smallest unit to
                // largest, and are filled only for units the pattern contains.
                object[] info = new object[4];
                for (int j = 0; j < matches.Count; j++)
                {
                    if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Second)
                    {
                        info[0] = TimeSpanFormatLexicons.Keywords.Second;
                    }
                    if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Minute)
                    {
                        info[1] = TimeSpanFormatLexicons.Keywords.Minute;
                    }
                    if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Hour)
                    {
                        info[2] = TimeSpanFormatLexicons.Keywords.Hour;
                    }
                    if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Day)
                    {
                        info[3] = TimeSpanFormatLexicons.Keywords.Day;
                    }
                }
                object defaultKeyword = null;
                // The first filled slot is the smallest unit present. For a pattern with day, hour
                // and minute tokens but no seconds, the minute keyword is chosen. A pattern of
                // literals only leaves it null, so no decimal field is emitted.
                for (int j = 0; j < 4; j++)
                {
                    if (info[j] != null)
                    {
                        defaultKeyword = info[j];
                        break;
                    }
                }
                // A sign field goes first when either prefix is non-empty; the same field carries
                // both the positive and the negative text.
                if (!string.IsNullOrEmpty(positivePrefix) || !string.IsNullOrEmpty(negativePrefix))
                {
                    list.Add(new TimeSpanSignDisplayFieldInfo(positivePrefix, negativePrefix));
                }
                int maximumDigits = GrapeCity.Win.Views.TimeSpanInputField.MaximumDigits;
                for (int j = 0; j < matches.Count; j++)
                {
                    // Adjacent literal tokens are gathered into one buffer, so they become a
                    // single literal field.
                    if (matches[j].ID == Lexicon.LiteralsID)
                    {
                        builder.Append(matches[j].Text);
                    }
                    else
                    {
                        // Pending literal text is flushed before each unit field so the output
                        // order matches the pattern order.
                        if (builder.Length != 0)
                        {
                            list.Add(new TimeSpanLiteralDisplayFieldInfo(builder.ToString()));
                            builder.Remove(0, builder.Length);
                        }
                        if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Day)
                        {
                            // The field width is the token's length capped at MaximumDigits; a
                            // three-character day token gives width 3 unless the cap is lower.
                            list.Add(new TimeSpanDayDisplayFieldInfo(Math.Min(matches[j].Text.Length, maximumDigits)));
                            // The decimal point literal and fraction field follow only the
                            // smallest unit, and only when decimal places are above zero.
                            if (defaultKeyword == matches[j].ID && decimalPlaces > 0)
                            {
                                list.Add(new TimeSpanLiteralDisplayFieldInfo(decimalPoint.ToString()));
                                list.Add(new TimeSpanDecimalDisplayFieldInfo(decimalPlaces));
                            }
                        }
                        else if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Hour)
                        {
                            list.Add(new TimeSpanHourDisplayFieldInfo(Math.Min(matches[j].Text.Length, maximumDigits)));
                            if (defaultKeyword == matches[j].ID && decimalPlaces > 0)
                            {
                                list.Add(new TimeSpanLiteralDisplayFieldInfo(decimalPoint.ToString()));
                                list.Add(new TimeSpanDecimalDisplayFieldInfo(decimalPlaces));
                            }
                        }
                        else if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Minute)
                        {
                            list.Add(new TimeSpanMinuteDisplayFieldInfo(Math.Min(matches[j].Text.Length, maximumDigits)));
                            if (defaultKeyword == matches[j].ID && decimalPlaces > 0)
                            {
                                list.Add(new TimeSpanLiteralDisplayFieldInfo(decimalPoint.ToString()));
                                list.Add(new TimeSpanDecimalDisplayFieldInfo(decimalPlaces));
                            }
                        }
                        else if (matches[j].ID == TimeSpanFormatLexicons.Keywords.Second)
                        {
                            list.Add(new TimeSpanSecondDisplayFieldInfo(Math.Min(matches[j].Text.Length, maximumDigits)));
                            if (defaultKeyword == matches[j].ID && decimalPlaces > 0)
                            {
                                list.Add(new TimeSpanLiteralDisplayFieldInfo(decimalPoint.ToString()));
                                list.Add(new TimeSpanDecimalDisplayFieldInfo(decimalPlaces));
                            }
                        }
                        else
                        {
                            // Any token that is neither a literal nor one of the four units makes
                            // the pattern invalid.
                            throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "Pattern", pattern }));
                        }
                    }
                }
                // Literal text at the end of the pattern has no following keyword to flush it, so
                // it is emitted here.
                if (builder.Length != 0)
                {
                    list.Add(new TimeSpanLiteralDisplayFieldInfo(builder.ToString()));
                    builder.Remove(0, builder.Length);
                }
                // A trailing sign field is added when either suffix is non-empty, after every
                // other field.
                if (!string.IsNullOrEmpty(positiveSuffix) || !string.IsNullOrEmpty(negativeSuffix))
                {
                    list.Add(new TimeSpanSignDisplayFieldInfo(positiveSuffix, negativeSuffix));
                }
                return list.ToArray();
            }
            catch (Exception exception)
            {
                // Errors raised while building, including the invalid-pattern FormatExceptions,
                // are rethrown as ArgumentException with the original as inner exception.
                throw new ArgumentException(exception.Message, exception);
            }
        }
    }
}
