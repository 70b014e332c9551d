/*
 * Turns a date display format string into an ordered array of display field objects. A null or
 * empty format yields null. A one-character format found among the system keywords becomes a
 * single system-format field. Any other format is split into matches by the date format lexicon:
 * runs of literal matches are merged into one literal field, and each keyword match becomes the
 * field type and options tied to its ID. An unknown keyword ID or an empty result raises
 * FormatException, and every exception raised inside is rethrown as ArgumentException that keeps
 * the message and the inner exception.
 */
namespace GrapeCity.Win.Views
{
	using CellType = GrapeCity.Win.Spread.InputMan.CellType;

	/// <summary>
	/// Holds only the static BuildFields method; the class declares no instance members.
	/// </summary>
	internal abstract class DateDisplayFieldsImpBuilder
	{
		/// <summary>
		/// Returns null rather than an empty array for a null or empty format, so callers that pass
		/// the result on must already hold a non-empty format.
		/// </summary>
		public static DateDisplayField[] BuildFields(string format)
		{
			if (string.IsNullOrEmpty(format))
				return null;
			// Wraps all parsing so any failure, whether from the lexicon or from the
			// FormatException thrown below, reaches the caller as an ArgumentException.
			try
			{
				System.Collections.Generic.List<DateDisplayField> fields = new System.Collections.Generic.List<DateDisplayField>();
				// The single-character test is on the whole string: a one-character format listed
				// in SystemKeywords becomes one DateSystemFormatDisplayField, while a longer
				// format that contains the same character goes through the lexicon instead.
				if (format.Length == 1 && CellType.Fields.DateDisplayFormatLexicons.SystemKeywords.IndexOf(format[0]) != -1)
				{
					fields.Add(new DateSystemFormatDisplayField(format));
					return fields.ToArray();
				}
				// Collects adjacent literal text, so matches [keyword, literal "a", literal "b",
				// keyword] give three fields: keyword, one literal "ab", keyword.
				System.Text.StringBuilder tempLiteral = new System.Text.StringBuilder();
				C1.Framework.Text.Lexicons.Lexicon.MatchCollection matches = CellType.Fields.DateDisplayFormatLexicons.Lexicon.BuildMatches(format);
				for (int i = 0; i < matches.Count; i++)
				{
					if (matches[i].ID == C1.Framework.Text.Lexicons.Lexicon.LiteralsID)
						tempLiteral.Append(matches[i].Text);
					else
					{
						// Pending literal text is flushed before the keyword's field is added,
						// which keeps the fields in the same order as the format; clearing the
						// builder stops the text from being emitted twice.
						if (tempLiteral.Length != 0)
						{
							fields.Add(new DateLiteralDisplayField(tempLiteral.ToString()));
							tempLiteral.Remove(0, tempLiteral.Length);
						}
						// Each keyword ID maps to exactly one field. The first Boolean is true for
						// the Fixed* keyword and false for its Unfixed* partner; plain hours
						// always get false as the second argument, short hours always use
						// Hour0As12, and the era-year second Boolean is true only for the
						// FirstAsStart keywords. Any ID not listed throws FormatException naming
						// the whole format.
						if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedTwoDigitYear)
							fields.Add(new DateYearDisplayField(false, CellType.YearDigitType.TwoDigitYear));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedTwoDigitYear)
							fields.Add(new DateYearDisplayField(true, CellType.YearDigitType.TwoDigitYear));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedFourDigitYear)
							fields.Add(new DateYearDisplayField(false, CellType.YearDigitType.FourDigitYear));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedFourDigitYear)
							fields.Add(new DateYearDisplayField(true, CellType.YearDigitType.FourDigitYear));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedDigitMonth)
							fields.Add(new DateMonthDisplayField(false, CellType.MonthPattern.Number));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedDigitMonth)
							fields.Add(new DateMonthDisplayField(true, CellType.MonthPattern.Number));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralMonth)
							fields.Add(new DateMonthDisplayField(false, CellType.MonthPattern.AbbreviatedMonthName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.LiteralMonth)
							fields.Add(new DateMonthDisplayField(false, CellType.MonthPattern.MonthName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.AbbreviativeWeekDay)
							fields.Add(new DateWeekdayDisplayField(CellType.WeekdayPattern.AbbreviatedWeekdayName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.WeekDay)
							fields.Add(new DateWeekdayDisplayField(CellType.WeekdayPattern.WeekdayName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedDay)
							fields.Add(new DateDayDisplayField(false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedDay)
							fields.Add(new DateDayDisplayField(true));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedHour)
							fields.Add(new DateHourDisplayField(false, false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedHour)
							fields.Add(new DateHourDisplayField(true, false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedShortHour)
							fields.Add(new DateShortHourDisplayField(false, CellType.Hour12Mode.Hour0As12));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedShortHour)
							fields.Add(new DateShortHourDisplayField(true, CellType.Hour12Mode.Hour0As12));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedMinute)
							fields.Add(new DateMinuteDisplayField(false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedMinute)
							fields.Add(new DateMinuteDisplayField(true));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedSecond)
							fields.Add(new DateSecondDisplayField(false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedSecond)
							fields.Add(new DateSecondDisplayField(true));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.AbbreviativeAmPm)
							fields.Add(new DateAmPmDisplayField(CellType.AmPmPattern.AbbreviatedAmPmDesignator));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.AmPm)
							fields.Add(new DateAmPmDisplayField(CellType.AmPmPattern.AmPmDesignator));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.SymbolEra)
							fields.Add(new DateEraDisplayField(CellType.EraPattern.Symbol));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.AbbreviativeLiteralEra)
							fields.Add(new DateEraDisplayField(CellType.EraPattern.AbbreviatedEraName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.LiteralEra)
							fields.Add(new DateEraDisplayField(CellType.EraPattern.EraName));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnfixedEraYear)
							fields.Add(new DateEraYearDisplayField(false, false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedEraYear)
							fields.Add(new DateEraYearDisplayField(true, false));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.UnFixedEraYearFirstAsStart)
							fields.Add(new DateEraYearDisplayField(false, true));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.FixedEraYearFirstAsStart)
							fields.Add(new DateEraYearDisplayField(true, true));
						else if (matches[i].ID == CellType.Fields.DateDisplayFormatLexicons.Keywords.BCAD)
							fields.Add(new DateADDisplayField());
						else throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
					}
				}

				// Flushes literal text that ends the format, since no later keyword triggers the
				// flush inside the loop.
				if (tempLiteral.Length != 0)
				{
					fields.Add(new DateLiteralDisplayField(tempLiteral.ToString()));
					tempLiteral.Remove(0, tempLiteral.Length);
				}
				// When the lexicon yields no matches, no field has been built, and this is
				// rejected as an invalid format instead of returning an empty array.
				if (fields.Count == 0)
					throw new System.FormatException(SR.GetString("FormatException.ValueIsNotValid", "Format", format));
				return fields.ToArray();
			}
			catch (System.Exception ex)
			{
				// Rewraps every exception as ArgumentException with the same message and the
				// original as InnerException.
				throw new System.ArgumentException(ex.Message, ex);
			}
		}
	}
}
