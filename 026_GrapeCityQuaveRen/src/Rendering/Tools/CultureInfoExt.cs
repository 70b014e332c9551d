using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	/// <summary>
	/// Provides utility members for <see cref="System.Globalization.CultureInfo"/>.
	/// </summary>
	public static class CultureInfoExt
	{
		/// <summary>
		/// Formats the date and time using Japanese calendar and specified format. 
		/// </summary>
		/// <param name="culture">An instance of <see cref="System.Globalization.CultureInfo"/>.</param>
		/// <param name="date">Date and time information.</param>
		/// <param name="format">Format string.</param>
		/// <returns>Returns Japanese Date and Time format.</returns>
		/// <remarks>
		/// The return value of this method is the same result with the one of <see cref="DateTime.ToString()"/>.
		/// </remarks>
		[Obsolete("Use GrapeCity.QuaveRen.JpCalendar.DateTimeFormat instead.")]
		public static string FormatJapaneseDate(this CultureInfo culture, DateTime date, string format)
		{
			return JpCalendar.DateTimeFormat.Format(format, date, culture);
		}

		/// <summary>
		/// Returns a culture that uses the calendar with the specified name, based on a <see cref="System.Globalization.CultureInfo"/> instance.
		/// </summary>
		/// <param name="culture">An instance of <see cref="System.Globalization.CultureInfo"/>.</param>
		/// <param name="calendarName">The name of a calendar.</param>
		public static CultureInfo SetCalendar(this CultureInfo culture, string calendarName)
		{
			// A null or empty name returns the culture unchanged, so callers can pass an unset
			// calendar name straight through.
			if (!string.IsNullOrEmpty(calendarName))
			{
				bool isCurrentCalendar;
				var optionalCalendar = GetOptionalCalendar(culture, calendarName, out isCurrentCalendar);
				// The culture is left as it is when the name matches none of its optional
				// calendars or when that calendar is already in use.
				if (optionalCalendar != null && isCurrentCalendar == false)
				{
					// Setting the calendar on a clone, which is writable even when the culture is
					// read-only, keeps the caller's culture object unchanged; callers must use the
					// returned instance.
					culture = (CultureInfo) culture.Clone();
					culture.DateTimeFormat.Calendar = optionalCalendar;
				}
			}
			return culture;
		}

		/// <summary>
		/// Returns a new <c>Calendar</c> object using the parameter's information.
		/// </summary>
		/// <param name="culture">The <c>CultureInfo</c> object.</param>
		/// <param name="calendarName">The name of a calendar.</param>
		/// <param name="isCurrentCalendar">Indicates whether <see cref="CultureInfo"/>'s current calendar and the returning
		/// calendar are the same.</param>
		/// <returns>A new <c>Calendar</c> object.</returns>
		private static Calendar GetOptionalCalendar(CultureInfo culture, string calendarName, out bool isCurrentCalendar)
		{
			isCurrentCalendar = false;
			if (string.IsNullOrEmpty(calendarName))
			{
				return null;
			}

			// Only calendars the culture lists as optional can be returned, so a valid name that
			// this culture does not support yields null.
			var calendars = culture.OptionalCalendars;
			Calendar calendar = null;
			for (int index = 0; index < calendars.Length; index++)
			{
				calendar = calendars[index];
				// Any name starting with "Gregorian" enters this branch, but it returns only on an
				// exact match with the calendar's type; otherwise the loop moves on to the next
				// optional calendar.
				if (calendarName.StartsWith("Gregorian", StringComparison.InvariantCultureIgnoreCase) && calendar is GregorianCalendar)
				{
					var cal = calendar as GregorianCalendar;
					// Plain "Gregorian" (same length as the prefix) means the Localized type; each
					// suffixed name maps to one GregorianCalendarTypes value, compared
					// case-insensitively.
					if (
						(calendarName.Length == "Gregorian".Length && cal.CalendarType == GregorianCalendarTypes.Localized)
						||
						(string.Equals(calendarName, "Gregorian Arabic", StringComparison.InvariantCultureIgnoreCase) && cal.CalendarType == GregorianCalendarTypes.Arabic)
						||
						(string.Equals(calendarName, "Gregorian Middle East French", StringComparison.InvariantCultureIgnoreCase) && cal.CalendarType == GregorianCalendarTypes.MiddleEastFrench)
						||
						(string.Equals(calendarName, "Gregorian Transliterated English", StringComparison.InvariantCultureIgnoreCase) && cal.CalendarType == GregorianCalendarTypes.TransliteratedEnglish)
						||
						(string.Equals(calendarName, "Gregorian Transliterated French", StringComparison.InvariantCultureIgnoreCase) && cal.CalendarType == GregorianCalendarTypes.TransliteratedFrench)
						||
						(string.Equals(calendarName, "Gregorian US English", StringComparison.InvariantCultureIgnoreCase) && cal.CalendarType == GregorianCalendarTypes.USEnglish)
						)
					{
						// For Gregorian, a match also needs the same CalendarType, since one
						// culture can offer several Gregorian variants.
						if (culture.Calendar is GregorianCalendar && (culture.Calendar as GregorianCalendar).CalendarType == cal.CalendarType)
						{
							isCurrentCalendar = true;
						}
						return cal;
					}
				}

				else if (string.Equals(calendarName, "Hebrew", StringComparison.InvariantCultureIgnoreCase) && calendar is HebrewCalendar)
				{
					if (culture.Calendar is HebrewCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}

				else if (string.Equals(calendarName, "Hijri", StringComparison.InvariantCultureIgnoreCase) && calendar is HijriCalendar)
				{
					if (culture.Calendar is HijriCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}

				else if (string.Equals(calendarName, "Japanese", StringComparison.InvariantCultureIgnoreCase) && calendar is JapaneseCalendar)
				{
					if (culture.Calendar is JapaneseCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}

				else if (string.Equals(calendarName, "Korea", StringComparison.InvariantCultureIgnoreCase) && calendar is KoreanCalendar)
				{
					if (culture.Calendar is KoreanCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}

				else if (string.Equals(calendarName, "Taiwan", StringComparison.InvariantCultureIgnoreCase) && calendar is TaiwanCalendar)
				{
					if (culture.Calendar is TaiwanCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}

				else if (string.Equals(calendarName, "Thai Buddhist", StringComparison.InvariantCultureIgnoreCase) && calendar is ThaiBuddhistCalendar)
				{
					if (culture.Calendar is ThaiBuddhistCalendar)
					{
						isCurrentCalendar = true;
					}
					return calendar;
				}
			}
			// No optional calendar matched the name, so the caller keeps the culture's current
			// calendar.
			return null;
		}
	}
}
