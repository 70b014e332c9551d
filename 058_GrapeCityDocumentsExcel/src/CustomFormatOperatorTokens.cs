/*
 * Lists the date and time format token kinds and a set of culture bit flags.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	#region DateTimeSequenceSymbols

	enum DateTimeFormatToken
	{
		Unknown,
		GenerationShort,
		GenerationMedium,
		GenerationLong,
		YearOfEraShort,
		YearOfEraLong,
		YearShort,
		YearLong,
		MonthNumberShort,
		MonthNumberLong,
		MonthWordShort,
		MonthWordLong,
		MonthChar,
		DayNumberShort,
		DayNumberLong,
		DayOfWeekShort,
		DayOfWeekLong,
		/// <summary>
		/// The attribute links each local weekday token, value 17 or 18, to its plain counterpart,
		/// value 15 or 16.
		/// </summary>
		[FormatKind(DateTimeFormatToken.DayOfWeekShort)]
		DayOfWeekShortLocal,
		[FormatKind(DateTimeFormatToken.DayOfWeekLong)]
		DayOfWeekLongLocal,
		HourShort,
		HourLong,
		MinuteShort,
		MinuteLong,
		SecondShort,
		SecondLong,
		TotalHoursShort,
		TotalHoursLong,
		TotalMinutesShort,
		TotalMinutesLong,
		TotalSecondsShort,
		TotalSecondsLong,
		AmPm,
		Milliseconds,
		Constant,
		TransparentConstant
	}

	#endregion DateTimeSequenceSymbols

	/// <summary>
	/// Invariant (0x07) is the union 0x01 | 0x02 | 0x04 of the three culture bits, so a flag test
	/// for any one culture succeeds on it.
	/// </summary>
	[Flags]
	enum CultureFlags
	{
		None = 0x0,
		ChineseSimplified = 0x01,
		EnglishUnitedStates = 0x02,
		Japanese = 0x04,
		Invariant = 0x07
	}
}
