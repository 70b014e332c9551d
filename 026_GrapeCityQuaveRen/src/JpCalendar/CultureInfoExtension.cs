using System;
using System.Globalization;
using GrapeCity.QuaveRen.JpCalendar;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Configuration;

namespace GrapeCity.QuaveRen.JpCalendar
{
    /// <summary>
    /// Extension methods for formatting dates with the Japanese calendar.
    /// </summary>
    public static class CultureInfoExtension
    {
        /// <summary>
        /// Runs once, on first use of the type, which is what InitJpCalendar relies on.
        /// </summary>
        static CultureInfoExtension()
        {
            var settings = new JapaneseErasConfiguration();

            EraConfigurationException configEx;
            if (!settings.TryReadingCommonEraSettings(out configEx) || !settings.IsValid)
            {
                if (configEx != null)
                {
                    DateTimeFormat.CustomJpCalendar = new JapaneseCalendarEx(configEx);
                }
            }
            // Without a load error, an invalid configuration leaves CustomJpCalendar null.
            if (configEx == null)
                DateTimeFormat.CustomJpCalendar = settings.IsValid ? settings.ConfigureJpCalendar() : null;
        }

        /// <summary>
        /// This is needed to initialize Japanese culture info on first use.
        /// </summary>
        public static void InitJpCalendar()
        {
        }

        /// <summary>
        /// Extends functionality of CultureInfo to format dates with custom Japanese culture format
        /// </summary>
        public static string FormatJpDate(this CultureInfo culture, DateTime date, string format)
        {
            // Argument order differs from this method's own: format, date, culture.
            return DateTimeFormat.Format(format, date, culture);
        }
    }
}
