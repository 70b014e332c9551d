namespace GrapeCity.Documents.Excel
{
    internal interface ICalendarProvider
    {
        /// <summary>
        /// Returns the System.Globalization.Calendar used for the given calendar type.
        /// </summary>
        System.Globalization.Calendar GetCalendar(CalendarType type);
    }

    internal enum CalendarType
    {
        Gregorian,
        Japanese
    }
}
