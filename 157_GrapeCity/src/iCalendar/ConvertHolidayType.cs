/*
 * Internal list of holiday kinds: plain, forced holiday or workday, and their day-of-week forms.
 */
using System;

namespace GrapeCity.iCalendar
{
#pragma warning disable CS1591
	/// <summary>
	/// Enum of format
	/// </summary>
	internal enum ConvertHolidayType
	{
		/// <summary>
		/// Members take implicit values 0 through 5 in listed order, so reordering changes stored
		/// numbers.
		/// </summary>
		Holiday,
		ForceHoliday,
		ForceWorkday,
		DayOfWeekHoliday,
		ForceDayOfWeekHoliday,
		ForceDayOfWeekWorkday,
	}
#pragma warning restore
}
