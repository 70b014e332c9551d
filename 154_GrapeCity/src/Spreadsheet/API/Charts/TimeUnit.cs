namespace GrapeCity.Spreadsheet.API.Charts
{
    /// <summary>
    /// The unit of a date axis (ST_TimeUnit: days, months, years); Auto lets the axis choose and is
    /// written as no unit.
    /// </summary>
    public enum TimeUnit
    {
        Auto = -1,
        Days = 0,
        Months = 1,
        Years = 2
    }
}
