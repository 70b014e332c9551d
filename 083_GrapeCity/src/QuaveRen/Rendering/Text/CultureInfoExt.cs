/*
 * Lets a caller name a calendar as text and get back a culture whose date formatting uses that
 * calendar. SetCalendar asks GetOptionalCalendar to find a matching calendar among the culture's
 * optional calendars and to flag whether the culture already uses it. Only when a different
 * calendar is found does SetCalendar clone the culture and set the calendar on the clone's
 * DateTimeFormat, so the passed-in object is left unmodified. Unknown names and read-only formats
 * are reported through DiagContext.
 */
using GrapeCity.QuaveRen.Diagnostics;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Rendering.Text
{
	internal static class CultureInfoExt
	{
		/// <summary>
		/// Returns clone of source culture with culture info calendar changed to the calendar specified
		/// </summary>
		/// <param name="calendarName">calendar name</param>
		public static CultureInfo SetCalendar(this CultureInfo culture, string calendarName)
		{
			// A null or empty name means no calendar was requested, so the same instance comes
			// back with no clone and no failure report.
			if (string.IsNullOrEmpty(calendarName))
				return culture;

			bool isCurrentCalendar;
			// isCurrentCalendar lets the clone be skipped when the culture already uses the
			// requested calendar, for example "Gregorian" on a culture whose calendar is the
			// localized Gregorian one.
			Calendar newCalendar = GetOptionalCalendar(culture, calendarName, out isCurrentCalendar);
			// Don't clone invariant culture
			if (newCalendar != null && !isCurrentCalendar)
			{
				// A read-only format cannot take a new calendar, so if even the clone is read-only
				// the failure is reported and the original culture is returned.
				CultureInfo clone = (CultureInfo)culture.Clone();
				if (clone.DateTimeFormat.IsReadOnly)
				{
					DiagContext.Layout.Fail("Can't use calendar with the specified language");
				}
				else
				{
					culture = clone;
					culture.DateTimeFormat.Calendar = newCalendar;
				}
			}

			return culture;
		}

		private static Calendar GetOptionalCalendar(CultureInfo culture, string calendarName, out bool isCurrentCalendar)
		{
			isCurrentCalendar = false;
			if (string.IsNullOrEmpty(calendarName))
				return null;

			// Only calendars the culture lists as optional can be chosen, and the first one in
			// that list that matches the name wins; a calendar that does not match just moves the
			// loop on.
			foreach (Calendar calendar in culture.OptionalCalendars)
			{
				if (calendarName.StartsWith("Gregorian", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is GregorianCalendar)
				{
					GregorianCalendar gc = calendar as GregorianCalendar;
					// An exact "Gregorian" (length 9) selects the Localized type, while each
					// suffixed name, compared case-insensitively, selects its own
					// GregorianCalendarTypes value, so "gregorian arabic" matches only an
					// Arabic-type calendar.
					if ((calendarName.Length == "Gregorian".Length && gc.CalendarType == GregorianCalendarTypes.Localized)
						|| (string.Equals(calendarName, "Gregorian Arabic", StringComparison.InvariantCultureIgnoreCase) && gc.CalendarType == GregorianCalendarTypes.Arabic)
						|| (string.Equals(calendarName, "Gregorian Middle East French", StringComparison.InvariantCultureIgnoreCase) && gc.CalendarType == GregorianCalendarTypes.MiddleEastFrench)
						|| (string.Equals(calendarName, "Gregorian Transliterated English", StringComparison.InvariantCultureIgnoreCase) && gc.CalendarType == GregorianCalendarTypes.TransliteratedEnglish)
						|| (string.Equals(calendarName, "Gregorian Transliterated French", StringComparison.InvariantCultureIgnoreCase) && gc.CalendarType == GregorianCalendarTypes.TransliteratedFrench)
						|| (string.Equals(calendarName, "Gregorian US English", StringComparison.InvariantCultureIgnoreCase) && gc.CalendarType == GregorianCalendarTypes.USEnglish))
					{
						// For Gregorian, the culture counts as already using the calendar only if
						// its CalendarType matches too, not merely the class.
						if (culture.Calendar is GregorianCalendar && (culture.Calendar as GregorianCalendar).CalendarType == gc.CalendarType)
							isCurrentCalendar = true;

						return gc;
					}
				}
				if (string.Equals(calendarName, "Hebrew", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is HebrewCalendar)
				{
					if (culture.Calendar is HebrewCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
				if (string.Equals(calendarName, "Hijri", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is HijriCalendar)
				{
					if (culture.Calendar is HijriCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
				if (string.Equals(calendarName, "Japanese", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is JapaneseCalendar)
				{
					if (culture.Calendar is JapaneseCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
				if (string.Equals(calendarName, "Korea", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is KoreanCalendar)
				{
					if (culture.Calendar is KoreanCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
				if (string.Equals(calendarName, "Taiwan", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is TaiwanCalendar)
				{
					if (culture.Calendar is TaiwanCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
				if (string.Equals(calendarName, "Thai Buddhist", StringComparison.InvariantCultureIgnoreCase)
					&& calendar is ThaiBuddhistCalendar)
				{
					if (culture.Calendar is ThaiBuddhistCalendar)
						isCurrentCalendar = true;

					return calendar;
				}
			}

			// This is reached when no optional calendar matches the name, and the null result
			// makes SetCalendar keep the culture unchanged.
			DiagContext.Data.Fail(string.Format(CultureInfo.InvariantCulture, "Invalide calendar '{0}'", calendarName));
			return null;
		}
	}
}
