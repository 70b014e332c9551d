/*
 * Returns a culture whose date format uses a calendar picked by English name from that culture's
 * optional calendars. SetCalendar2 clones the culture and makes a neutral one specific. It then
 * asks GetOptionalCalendar2 for the named calendar and whether it is already current, and assigns
 * it only when it differs and the format is writable. A null or empty name returns the caller's
 * own instance; every other path returns a new culture object.
 */
namespace GrapeCity.QuaveRen.General
{
	using System.Globalization;

	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	public static class CultureInfoExt
	{
		public static CultureInfo SetCalendar2( this CultureInfo culture, string calendarName )
		{
			if ( string.IsNullOrEmpty( calendarName ) )
				return culture;

			// Working on a clone keeps the calendar change off the caller's culture.
			culture = ( culture.Clone() as CultureInfo );
			// A neutral culture such as "en" is replaced by a specific one such as "en-US" before
			// its DateTimeFormat is used.
			if ( culture.IsNeutralCulture )
				culture = CultureInfo.CreateSpecificCulture( culture.Name );

			bool isCurrentCalendar;
			var optional = GetOptionalCalendar2( culture, calendarName, out isCurrentCalendar );
			if ( optional == null )
				return culture;

			if ( isCurrentCalendar )
				return culture;

			// Assigning a calendar to a read-only format would throw, so the culture is returned
			// without the change.
			if ( culture.DateTimeFormat.IsReadOnly )
				return culture;

			culture.DateTimeFormat.Calendar = optional;
			return culture;
		}

		/// <summary>
		/// Returns the first optional calendar matching the name, or null when none does;
		/// isCurrentCalendar is set when the culture's current calendar is of the same kind.
		/// </summary>
		private static Calendar GetOptionalCalendar2( CultureInfo culture, string calendarName, out bool isCurrentCalendar )
		{
			isCurrentCalendar = false;
			if ( string.IsNullOrEmpty( calendarName ) )
				return null;

			foreach ( var cal in culture.OptionalCalendars )
			{
				// Gregorian calendars are told apart by CalendarType: plain "Gregorian" matches
				// only Localized, "Gregorian Arabic" only Arabic, and so on; "GregorianX" matches
				// none and the loop continues.
				if ( calendarName.StartsWith( "Gregorian", System.StringComparison.OrdinalIgnoreCase ) && cal is GregorianCalendar )
				{
					var gregorianCalendar = cal as GregorianCalendar;
					if ( ( calendarName.Length == "Gregorian".Length && gregorianCalendar.CalendarType == GregorianCalendarTypes.Localized )
						|| string.Equals( calendarName, "Gregorian Arabic", System.StringComparison.OrdinalIgnoreCase ) && gregorianCalendar.CalendarType == GregorianCalendarTypes.Arabic
						|| string.Equals( calendarName, "Gregorian Middle East French", System.StringComparison.OrdinalIgnoreCase ) && gregorianCalendar.CalendarType == GregorianCalendarTypes.MiddleEastFrench
						|| string.Equals( calendarName, "Gregorian Transliterated English", System.StringComparison.OrdinalIgnoreCase ) && gregorianCalendar.CalendarType == GregorianCalendarTypes.TransliteratedEnglish
						|| string.Equals( calendarName, "Gregorian Transliterated French", System.StringComparison.OrdinalIgnoreCase ) && gregorianCalendar.CalendarType == GregorianCalendarTypes.TransliteratedFrench
						|| string.Equals( calendarName, "Gregorian US English", System.StringComparison.OrdinalIgnoreCase ) && gregorianCalendar.CalendarType == GregorianCalendarTypes.USEnglish )
					{
						// Current only when the subtype also matches, so a USEnglish current
						// calendar does not count for "Gregorian".
						if ( culture.Calendar is GregorianCalendar && ( culture.Calendar as GregorianCalendar ).CalendarType == gregorianCalendar.CalendarType )
							isCurrentCalendar = true;
						return gregorianCalendar;
					}
				}

				// The remaining names must match whole but ignore case, so "hijri" finds a
				// HijriCalendar.
				if ( string.Equals( calendarName, "Hebrew", System.StringComparison.OrdinalIgnoreCase ) && cal is HebrewCalendar )
				{
					if ( culture.Calendar is HebrewCalendar )
						isCurrentCalendar = true;
					return cal;
				}
				if ( string.Equals( calendarName, "Hijri", System.StringComparison.OrdinalIgnoreCase ) && cal is HijriCalendar )
				{
					if ( culture.Calendar is HijriCalendar )
						isCurrentCalendar = true;
					return cal;
				}
				if ( string.Equals( calendarName, "Japanese", System.StringComparison.OrdinalIgnoreCase ) && cal is JapaneseCalendar )
				{
					if ( culture.Calendar is JapaneseCalendar )
						isCurrentCalendar = true;
					return cal;
				}
				if ( string.Equals( calendarName, "Korea", System.StringComparison.OrdinalIgnoreCase ) && cal is KoreanCalendar )
				{
					if ( culture.Calendar is KoreanCalendar )
						isCurrentCalendar = true;
					return cal;
				}
				if ( string.Equals( calendarName, "Taiwan", System.StringComparison.OrdinalIgnoreCase ) && cal is TaiwanCalendar )
				{
					if ( culture.Calendar is TaiwanCalendar )
						isCurrentCalendar = true;
					return cal;
				}
				if ( string.Equals( calendarName, "Thai Buddhist", System.StringComparison.OrdinalIgnoreCase ) && cal is ThaiBuddhistCalendar )
				{
					if ( culture.Calendar is ThaiBuddhistCalendar )
						isCurrentCalendar = true;
					return cal;
				}
			}
			return null;
		}
	}
}
