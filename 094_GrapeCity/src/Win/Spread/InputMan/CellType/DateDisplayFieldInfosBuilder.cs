/*
 * Turns a date format string into an ordered array of display-field descriptors. It first handles
 * a lone system keyword character as a single system-format field. Otherwise it tokenizes the
 * string with the date display lexicon and walks the matches in order. Literal text is merged into
 * one field per run; each keyword ID maps to exactly one field type and configuration. Every
 * failure surfaces to the caller as an ArgumentException.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Text;
    using System.Runtime.CompilerServices;
    using C1.Framework.Text.Lexicons;
    using System.Collections.Generic;
    using GrapeCity.Win.Spread.InputMan.CellType.Fields;

    public abstract class DateDisplayFieldInfosBuilder
    {
        protected DateDisplayFieldInfosBuilder()
        {
        }

        /// <summary>
        /// A null or empty format gives an empty array rather than an error.
        /// </summary>
        public static DateDisplayFieldInfo[] BuildFields(string format)
        {
            if (string.IsNullOrEmpty(format))
            {
                return new DateDisplayFieldInfo[0];
            }
            try
            {
                List<DateDisplayFieldInfo> list = new List<DateDisplayFieldInfo>();
                // This shortcut applies only to a one-character format found in SystemKeywords. A
                // longer string that contains such a character goes through the lexicon like any
                // other format.
                if ((format.Length == 1) && (DateDisplayFormatLexicons.SystemKeywords.IndexOf(format[0]) != -1))
                {
                    list.Add(new DateSystemFormatDisplayFieldInfo(format));
                    return list.ToArray();
                }
                StringBuilder builder = new StringBuilder();
                // The matches arrive in source order, and the list is built in that same order, so
                // the field order follows the format string.
                Lexicon.MatchCollection matchs = DateDisplayFormatLexicons.Lexicon.BuildMatches(format);
                for (int i = 0; i < matchs.Count; i++)
                {
                    // Consecutive literal matches are appended to one buffer. For example, the
                    // matches [keyword, "/", "-", keyword] produce [field, literal "/-", field]
                    // instead of two separate literals.
                    if (matchs[i].ID == Lexicon.LiteralsID)
                    {
                        builder.Append(matchs[i].Text);
                        continue;
                    }
                    // Any pending literal run is flushed before a keyword's field is added, so the
                    // literal keeps its place ahead of the keyword. The buffer is then emptied for
                    // the next run.
                    if (builder.Length != 0)
                    {
                        list.Add(new DateLiteralDisplayFieldInfo(builder.ToString()));
                        builder.Remove(0, builder.Length);
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedTwoDigitYear)
                    {
                        // In every Fixed/Unfixed keyword pair, the Fixed keyword passes true as
                        // the first constructor argument and the Unfixed keyword passes false.
                        list.Add(new DateYearDisplayFieldInfo(false, YearDigitType.TwoDigitYear));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedTwoDigitYear)
                    {
                        list.Add(new DateYearDisplayFieldInfo(true, YearDigitType.TwoDigitYear));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedFourDigitYear)
                    {
                        list.Add(new DateYearDisplayFieldInfo(false, YearDigitType.FourDigitYear));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedFourDigitYear)
                    {
                        list.Add(new DateYearDisplayFieldInfo(true, YearDigitType.FourDigitYear));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedDigitMonth)
                    {
                        list.Add(new DateMonthDisplayFieldInfo(false, MonthPattern.Number));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedDigitMonth)
                    {
                        list.Add(new DateMonthDisplayFieldInfo(true, MonthPattern.Number));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralMonth)
                    {
                        // Both month-name forms pass false, since no fixed variant exists for a
                        // name pattern.
                        list.Add(new DateMonthDisplayFieldInfo(false, MonthPattern.AbbreviatedMonthName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.LiteralMonth)
                    {
                        list.Add(new DateMonthDisplayFieldInfo(false, MonthPattern.MonthName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeWeekDay)
                    {
                        list.Add(new DateWeekdayDisplayFieldInfo(WeekdayPattern.AbbreviatedWeekdayName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.WeekDay)
                    {
                        list.Add(new DateWeekdayDisplayFieldInfo(WeekdayPattern.WeekdayName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedDay)
                    {
                        list.Add(new DateDayDisplayFieldInfo(false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedDay)
                    {
                        list.Add(new DateDayDisplayFieldInfo(true));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedHour)
                    {
                        // The 24-hour field always gets false as its second argument. Both
                        // short-hour keywords use Hour0As12.
                        list.Add(new DateHourDisplayFieldInfo(false, false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedHour)
                    {
                        list.Add(new DateHourDisplayFieldInfo(true, false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedShortHour)
                    {
                        list.Add(new DateShortHourDisplayFieldInfo(false, Hour12Mode.Hour0As12));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedShortHour)
                    {
                        list.Add(new DateShortHourDisplayFieldInfo(true, Hour12Mode.Hour0As12));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedMinute)
                    {
                        list.Add(new DateMinuteDisplayFieldInfo(false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedMinute)
                    {
                        list.Add(new DateMinuteDisplayFieldInfo(true));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedSecond)
                    {
                        list.Add(new DateSecondDisplayFieldInfo(false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedSecond)
                    {
                        list.Add(new DateSecondDisplayFieldInfo(true));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeAmPm)
                    {
                        list.Add(new DateAmPmDisplayFieldInfo(AmPmPattern.AbbreviatedAmPmDesignator));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.AmPm)
                    {
                        list.Add(new DateAmPmDisplayFieldInfo(AmPmPattern.AmPmDesignator));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.SymbolEra)
                    {
                        list.Add(new DateEraDisplayFieldInfo(EraPattern.Symbol));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralEra)
                    {
                        list.Add(new DateEraDisplayFieldInfo(EraPattern.AbbreviatedEraName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.LiteralEra)
                    {
                        list.Add(new DateEraDisplayFieldInfo(EraPattern.EraName));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedEraYear)
                    {
                        list.Add(new DateEraYearDisplayFieldInfo(false, false));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedEraYear)
                    {
                        list.Add(new DateEraYearDisplayFieldInfo(true, false));
                        continue;
                    }
                    // The FirstAsStart keywords pass true as the second argument; the plain
                    // era-year keywords pass false.
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.UnFixedEraYearFirstAsStart)
                    {
                        list.Add(new DateEraYearDisplayFieldInfo(false, true));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.FixedEraYearFirstAsStart)
                    {
                        list.Add(new DateEraYearDisplayFieldInfo(true, true));
                        continue;
                    }
                    if (matchs[i].ID == DateDisplayFormatLexicons.Keywords.BCAD)
                    {
                        list.Add(new DateADDisplayFieldInfo());
                        continue;
                    }
                    // A non-literal ID with no mapping stops parsing at once. The message includes
                    // the whole format string, not only the unknown token.
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "Format", format }));
                }
                // Trailing literal text after the last keyword is added here; otherwise it would
                // be lost.
                if (builder.Length != 0)
                {
                    list.Add(new DateLiteralDisplayFieldInfo(builder.ToString()));
                    builder.Remove(0, builder.Length);
                }
                // Every match either adds a field, feeds the literal buffer that is flushed later,
                // or throws. So the list can only be empty when the lexicon returned no matches at
                // all.
                if (list.Count == 0)
                {
                    throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", new object[] { "Format", format }));
                }
                return list.ToArray();
            }
            catch (Exception ex)
            {
                // All exceptions are caught here, including the FormatExceptions above and any
                // lexicon errors. Each is rethrown as an ArgumentException that keeps the original
                // message and carries the original as its inner exception.
                throw new ArgumentException(ex.Message, ex);
            }
        }
    }
}
