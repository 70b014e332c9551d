/*
 * Defines the shared lexicon that DateDisplayFieldsBuilder uses to split a date display format
 * into tokens. Keywords holds one object per token kind; each object serves as the ID of a lexicon
 * item, and the builder checks match IDs against it. The lexicon is built once by the static
 * constructor and exposed through the Lexicon property. SystemKeywords lists the single characters
 * the builder treats as a whole system format before lexing.
 */
using C1.Framework.Text.Lexicons;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal abstract class DateDisplayFormatLexicons
	{
		/// <summary>
		/// The string values only give each ID a readable name. A new token kind needs a field
		/// here, an item in CreateLexicons and a branch in BuildFields, or the builder throws for
		/// it.
		/// </summary>
		internal sealed class Keywords
		{
			public static readonly object UnfixedTwoDigitYear = "UnfixedTwoDigitYear";
			public static readonly object FixedTwoDigitYear = "FixedTwoDigitYear";
			public static readonly object UnfixedFourDigitYear = "UnfixedFourDigitYear";
			public static readonly object FixedFourDigitYear = "FixedFourDigitYear";
			public static readonly object UnfixedDigitMonth = "UnfixedDigitMonth";
			public static readonly object FixedDigitMonth = "FixedDigitMonth";
			public static readonly object AbbreviativeLiteralMonth = "AbbreviativeLiteralMonth";
			public static readonly object LiteralMonth = "LiteralMonth";
			public static readonly object UnfixedDay = "UnfixedDay";
			public static readonly object FixedDay = "FixedDay";
			public static readonly object AbbreviativeWeekDay = "AbbreviativeWeekDay";
			public static readonly object WeekDay = "WeekDay";
			public static readonly object UnfixedShortHour = "UnfixedShortHour";
			public static readonly object FixedShortHour = "FixedShortHour";
			public static readonly object UnfixedHour = "UnfixedHour";
			public static readonly object FixedHour = "FixedHour";
			public static readonly object UnfixedMinute = "UnfixedMinute";
			public static readonly object FixedMinute = "FixedMinute";
			public static readonly object UnfixedSecond = "UnfixedSecond";
			public static readonly object FixedSecond = "FixedSecond";
			public static readonly object AbbreviativeAmPm = "AbbreviativeAmPm";
			public static readonly object AmPm = "AmPm";
			public static readonly object SymbolEra = "SymbolEra";
			public static readonly object AbbreviativeLiteralEra = "AbbreviativeLiteralEra";
			public static readonly object LiteralEra = "LiteralEra";
			public static readonly object UnfixedEraYear = "UnfixedEraYear";
			public static readonly object FixedEraYear = "FixedEraYear";
			public static readonly object UnFixedEraYearFirstAsStart = "UnFixedEraYearFirstAsStart";
			public static readonly object FixedEraYearFirstAsStart = "FixedEraYearFirstAsStart";
			public static readonly object BCAD = "BCAD";
		}
		
		/// <summary>
		/// Consulted only when the whole format is one character; the same letters inside a longer
		/// format go through the lexicon instead.
		/// </summary>
		public static readonly string SystemKeywords = "dDtTfFgGmMoOrRsuUyY";

		/// <summary>
		/// Runs once before the class is first used, so the Lexicon property is populated whenever
		/// it is read.
		/// </summary>
		static DateDisplayFormatLexicons()
		{
			CreateLexicons();
		}

		/// <summary>
		/// One instance shared by every caller of the builder.
		/// </summary>
		private static Lexicon _lexicon;

		public static Lexicon Lexicon
		{
			get { return _lexicon; }
		}

		private static void CreateLexicons()
		{
			_lexicon = new Lexicon();
			// Literal item built from a backslash and two single-quote characters. Its matches
			// carry Lexicon.LiteralsID, which the builder appends to literal text rather than
			// mapping to a field.
			_lexicon.Add(new LexiconItem(Lexicon.LiteralsID, new CharacterQuotationPattern('\\', '\'', '\'', false)));

			// For each letter the longest run is registered first. Counts of y: 4 or more gives
			// fixed four-digit, 3 unfixed four-digit, 2 fixed two-digit, 1 unfixed two-digit.
			_lexicon.Add(new LexiconItem(Keywords.FixedFourDigitYear, new StringQuantityPattern("y", 4, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedFourDigitYear, new StringPattern("yyy")));
			_lexicon.Add(new LexiconItem(Keywords.FixedTwoDigitYear, new StringPattern("yy")));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedTwoDigitYear, new StringPattern("y")));

			// Counts of M: 4 or more gives the full month name, 3 the abbreviated name, 2 a fixed
			// number, 1 an unfixed number. Uppercase M is month; lowercase m is minute below.
			_lexicon.Add(new LexiconItem(Keywords.LiteralMonth, new StringQuantityPattern("M", 4, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.AbbreviativeLiteralMonth, new StringPattern("MMM")));
			_lexicon.Add(new LexiconItem(Keywords.FixedDigitMonth, new StringPattern("MM")));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedDigitMonth, new StringPattern("M")));

			// Counts of d: 4 or more gives the weekday name, 3 the abbreviated weekday, 2 a fixed
			// day, 1 an unfixed day.
			_lexicon.Add(new LexiconItem(Keywords.WeekDay, new StringQuantityPattern("d", 4, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.AbbreviativeWeekDay, new StringPattern("ddd")));
			_lexicon.Add(new LexiconItem(Keywords.FixedDay, new StringPattern("dd")));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedDay, new StringPattern("d")));

			// H is the hour field, and h is the short hour field, which the builder creates with
			// Hour12Mode.Hour0As12. For H, h, m and s, two or more letters give the fixed form and
			// one the unfixed form.
			_lexicon.Add(new LexiconItem(Keywords.FixedHour, new StringQuantityPattern("H", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedHour, new StringPattern("H")));
			_lexicon.Add(new LexiconItem(Keywords.FixedShortHour, new StringQuantityPattern("h", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedShortHour, new StringPattern("h")));
			_lexicon.Add(new LexiconItem(Keywords.FixedMinute, new StringQuantityPattern("m", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedMinute, new StringPattern("m")));
			_lexicon.Add(new LexiconItem(Keywords.FixedSecond, new StringQuantityPattern("s", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedSecond, new StringPattern("s")));
			// For t the count chooses the designator: two or more gives the full AM/PM designator,
			// one the abbreviated one.
			_lexicon.Add(new LexiconItem(Keywords.AmPm, new StringQuantityPattern("t", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.AbbreviativeAmPm, new StringPattern("t")));

			// Counts of g: 3 or more gives the era name, 2 the abbreviated era name, 1 the era
			// symbol.
			_lexicon.Add(new LexiconItem(Keywords.LiteralEra, new StringQuantityPattern("g", 3, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.AbbreviativeLiteralEra, new StringPattern("gg")));
			_lexicon.Add(new LexiconItem(Keywords.SymbolEra, new StringPattern("g")));
			// Both e and E produce era-year fields, with two or more letters fixed and one
			// unfixed. E selects the FirstAsStart variants, for which the builder passes true as
			// the second constructor argument.
			_lexicon.Add(new LexiconItem(Keywords.FixedEraYear, new StringQuantityPattern("e", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnfixedEraYear, new StringPattern("e")));
			_lexicon.Add(new LexiconItem(Keywords.FixedEraYearFirstAsStart, new StringQuantityPattern("E", 2, int.MaxValue)));
			_lexicon.Add(new LexiconItem(Keywords.UnFixedEraYearFirstAsStart, new StringPattern("E")));
			// Any count of A from one up matches the BCAD item, which the builder turns into a
			// DateADDisplayField.
			_lexicon.Add(new LexiconItem(Keywords.BCAD, new StringQuantityPattern("A", 1, int.MaxValue)));
		}
	}
}
