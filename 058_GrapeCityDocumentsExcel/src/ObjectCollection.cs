namespace GrapeCity.Documents.Excel
{
    internal interface ICalendarProvider
    {
        /// <summary>
        /// Returns the System.Globalization.Calendar used for the given calendar type.
        /// </summary>
        System.Globalization.Calendar GetCalendar(CalendarType type);
    }

    /// <summary>
    /// The calendarType values of the file format: the filter readers parse them by name, the
    /// writers write the camel-cased name and leave None (0) out. Same list and order as 154's
    /// GrapeCity.Spreadsheet.CalendarType.
    /// </summary>
    internal enum CalendarType
    {
        None,
        Gregorian,
        GregorianUs,
        Japan,
        Taiwan,
        Korea,
        Hijri,
        Thai,
        Hebrew,
        GregorianMeFrench,
        GregorianArabic,
        GregorianXlitEnglish,
        GregorianXlitFrench
    }
}
