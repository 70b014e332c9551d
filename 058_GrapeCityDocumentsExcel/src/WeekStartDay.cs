namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The first day of the week of a date-time picker cell type (startDay), stored as its number.
    /// </summary>
    internal enum WeekStartDay
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
}
