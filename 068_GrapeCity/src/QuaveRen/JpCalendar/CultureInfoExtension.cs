using GrapeCity.QuaveRen.ReportsCore.Configuration;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.JpCalendar
{
    public static class CultureInfoExtension
    {
		/// <summary>
		/// Loads Japanese era settings once; a load error yields an error-carrying calendar, otherwise
		/// the calendar is null when the configuration is invalid.
		/// </summary>
		static CultureInfoExtension()
		{
			JapaneseErasConfiguration eraConfiguration = new JapaneseErasConfiguration();
			if (!eraConfiguration.TryReadingCommonEraSettings(out var exception) || !eraConfiguration.IsValid)
				if (exception != null)
					DateTimeFormat.CustomJpCalendar = new JapaneseCalendarEx(exception);
			if (exception == null)
				DateTimeFormat.CustomJpCalendar = eraConfiguration.IsValid ? eraConfiguration.ConfigureJpCalendar() : null;
		}

		/// <summary>
		/// Forces this class's static Constructor to run
		/// </summary>
		public static void InitJpCalendar()
		{
		}

        /// <summary>
        /// Formats a date with the given format
        /// </summary>
        /// <param name="culture">Culture</param>
        /// <param name="date">DateTime</param>
        /// <param name="format">Format</param>
        public static string FormatJpDate(this CultureInfo culture, DateTime date, string format)
		{
			return DateTimeFormat.Format(format, date, culture);
		}
	}
}
