namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Relative periods for time-period rules, measured from the current date.
    /// </summary>
    internal enum DateRangeType
    {
        Today,
        Yesterday,
        Last7Days,
        ThisWeek,
        LastWeek,
        LastMonth,
        Tomorrow,
        NextWeek,
        NextMonth,
        ThisMonth,
        NextQuarter,
        ThisQuarter,
        LastQuarter,
        NextYear,
        ThisYear,
        LastYear,
    }
}
