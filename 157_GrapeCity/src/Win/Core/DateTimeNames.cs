using DN = GrapeCity.Win.Core.DateTimeNames;

namespace GrapeCity.Win.Core
{
#pragma warning disable CS1591
	/// <summary>
	/// Defines date-and-time name.
	/// </summary>
	internal enum DateTimeNames
	{
		/// <summary>
		/// Not initialized. It is lowest priority for the value to override.
		/// </summary>
		UnknownName = -2,
		/// <summary>
		/// all values
		/// </summary>
		AllNames = -1,
		/// <summary>
		/// No value is specified.
		/// </summary>
		None = 0,
		/// <summary>
		/// Aliases for range checks: main names are 1 to 7 and extended names 10 to 14, so 8 and 9
		/// fall in neither range.
		/// </summary>
		MinimumMainName = YearName,
		/// <summary>
		/// Specifies that the element is year.
		/// </summary>
		YearName = 1,
		/// <summary>
		/// Specifies that the element is a month.
		/// </summary>
		MonthName = 2,
		/// <summary>
		/// Specifies that the element is a day.
		/// </summary>
		DayName = 3,
		/// <summary>
		/// Specifies that the element is hour.
		/// </summary>
		HourName = 4,
		/// <summary>
		/// Specifies that the element is minute.
		/// </summary>
		MinuteName = 5,
		/// <summary>
		/// Specifies that the element is second.
		/// </summary>
		SecondName = 6,
		/// <summary>
		/// Specifies that the element is millisecond.
		/// </summary>
		MillisecondName = 7,
		/// <summary>
		/// Adding a main name after MillisecondName requires moving this bound along with it.
		/// </summary>
		MaximumMainName = MillisecondName,
		MinimumExtendedName = EraName,
		/// <summary>
		/// Specifies that the element is era.
		/// </summary>
		EraName = 10,
		/// <summary>
		/// Specifies that the element is the number of year within era.
		/// </summary>
		EraYearName = 11,
		/// <summary>
		/// Specifies that the element is AM/PM indicator.
		/// </summary>
		AMPMName = 12,
		/// <summary>
		/// Specifies that the element is hour within a field of hours.
		/// </summary>
		ShortHourName = 13,
		/// <summary>
		/// Specifies that the element is the last two digits of year.
		/// This value is used as only the input value.
		/// When you output a value, always use YearName.
		/// </summary>
		TwoDigitYear = 14,
		MaximumExtendedName = TwoDigitYear,
	}
#pragma warning restore
}
