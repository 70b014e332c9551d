/*
 * Turns a date display format string into an ordered array of display field objects. A null or
 * empty format gives an empty array. A one-character format listed in
 * DateDisplayFormatLexicons.SystemKeywords becomes a single system-format field. Any other format
 * is split into matches by the shared date lexicon, and each keyword match becomes one field, in
 * format order, with adjacent literal matches merged into one literal field. Any failure,
 * including an unknown keyword or a format that yields no fields, reaches the caller as an
 * ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class DateDisplayFieldsBuilder
	{
		public static DateDisplayField[] BuildFields(string format)
		{
			// Empty input is not an error here: it returns a zero-length array, whereas a
			// non-empty format that produces no fields throws below.
			if (string.IsNullOrEmpty(format))
				return new DateDisplayField[0];

			try
			{
				List<DateDisplayField> item = new List<DateDisplayField>();
				// This check runs before lexing, so a lone "y", "d", "M", "g", "m", "s" or "t"
				// becomes a system field rather than a year, day, month, era, minute, second or
				// AM/PM field. A lone "h", "H", "e", "E" or "A" is not in that list and goes
				// through the lexicon.
				if (format.Length == 1 && DateDisplayFormatLexicons.SystemKeywords.IndexOf(format[0]) != -1)
				{
					item.Add(new DateSystemFormatDisplayField(format));
					return item.ToArray();
				}

				// buf gathers the text of consecutive literal matches so that a run of them
				// becomes one DateLiteralDisplayField.
				StringBuilder buf = new StringBuilder();
				Lexicon.MatchCollection match = DateDisplayFormatLexicons.Lexicon.BuildMatches(format);
				for (int i = 0; i < match.Count; i++)
				{
					if (match[i].ID == Lexicon.LiteralsID)
						buf.Append(match[i].Text);
					else
					{
						// Pending literal text is flushed and buf cleared before any keyword field
						// is added, which keeps each literal between the same keyword fields as in
						// the format. Example: the matches FixedFourDigitYear, literal "/",
						// literal "-", FixedDigitMonth yield year(fixed, four digits), literal
						// "/-", month(fixed, number).
						if (buf.Length != 0)
						{
							item.Add(new DateLiteralDisplayField(buf.ToString()));
							buf.Remove(0, buf.Length);
						}
						// IDs are compared with == on object, which is reference equality, so a
						// match only hits a branch when its ID is the very Keywords instance
						// registered in the lexicon.
						if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedTwoDigitYear)
							item.Add(new DateYearDisplayField(false, YearDigitType.TwoDigitYear));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedTwoDigitYear)
							item.Add(new DateYearDisplayField(true, YearDigitType.TwoDigitYear));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedFourDigitYear)
							item.Add(new DateYearDisplayField(false, YearDigitType.FourDigitYear));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedFourDigitYear)
							item.Add(new DateYearDisplayField(true, YearDigitType.FourDigitYear));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedDigitMonth)
							item.Add(new DateMonthDisplayField(false, MonthPattern.Number));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedDigitMonth)
							item.Add(new DateMonthDisplayField(true, MonthPattern.Number));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralMonth)
							item.Add(new DateMonthDisplayField(false, MonthPattern.AbbreviatedMonthName));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.LiteralMonth)
							item.Add(new DateMonthDisplayField(false, MonthPattern.MonthName));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeWeekDay)
							item.Add(new DateWeekdayDisplayField(WeekdayPattern.AbbreviatedWeekdayName));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.WeekDay)
							item.Add(new DateWeekdayDisplayField(WeekdayPattern.WeekdayName));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedDay)
							item.Add(new DateDayDisplayField(false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedDay)
							item.Add(new DateDayDisplayField(true));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedHour)
							item.Add(new DateHourDisplayField(false, false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedHour)
							item.Add(new DateHourDisplayField(true, false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedShortHour)
							item.Add(new DateShortHourDisplayField(false, Hour12Mode.Hour0As12));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedShortHour)
							item.Add(new DateShortHourDisplayField(true, Hour12Mode.Hour0As12));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedMinute)
							item.Add(new DateMinuteDisplayField(false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedMinute)
							item.Add(new DateMinuteDisplayField(true));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedSecond)
							item.Add(new DateSecondDisplayField(false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedSecond)
							item.Add(new DateSecondDisplayField(true));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeAmPm)
							item.Add(new DateAmPmDisplayField(AmPmPattern.AbbreviatedAmPmDesignator));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.AmPm)
							item.Add(new DateAmPmDisplayField(AmPmPattern.AmPmDesignator));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.SymbolEra)
							item.Add(new DateEraDisplayField(EraPattern.Symbol));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralEra)
							item.Add(new DateEraDisplayField(EraPattern.AbbreviatedEraName));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.LiteralEra) {
							item.Add(new DateEraDisplayField(EraPattern.EraName));
						}
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnfixedEraYear)
							item.Add(new DateEraYearDisplayField(false, false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedEraYear)
							item.Add(new DateEraYearDisplayField(true, false));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.UnFixedEraYearFirstAsStart)
							item.Add(new DateEraYearDisplayField(false, true));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.FixedEraYearFirstAsStart)
							item.Add(new DateEraYearDisplayField(true, true));
						else if (match[i].ID == DateDisplayFormatLexicons.Keywords.BCAD) {
							item.Add(new DateADDisplayField());
						}
						else
							throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
					}
				}
				// Literal text after the last keyword is flushed here; without this a format
				// ending in literal text would lose it.
				if (buf.Length != 0)
				{
					item.Add(new DateLiteralDisplayField(buf.ToString()));
					buf.Remove(0, buf.Length);
				}
				// Guards against a non-empty format that still produced no fields.
				if (item.Count == 0)
					throw new FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));

				return item.ToArray();
			}
			catch (Exception ex)
			{
				// Every exception, including the FormatExceptions above, is rethrown as
				// ArgumentException with the same message and the original as InnerException.
				throw new ArgumentException(ex.Message, ex);
			}
		}
	}
}
