namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A calendar: the calendar of a number format's locale code ([$-xxxxxxxx], bits 16-23) and of a
    /// date filter (calendarType). The numbers are the calendar ids of those codes; Default is a code
    /// without a calendar.
    /// </summary>
    internal enum CalendarType : byte
    {
        Default = 0,
        Gregorian = 1,
        GregorianUs = 2,
        Japan = 3,
        Taiwan = 4,
        Korea = 5,
        Hijri = 6,
        Thai = 7,
        Hebrew = 8,
        GregorianMiddleEastFrench = 9,
        GregorianArabic = 10,
        GregorianTransliteratedEnglish = 11,
        GregorianTransliteratedFrench = 12,
    }
}
