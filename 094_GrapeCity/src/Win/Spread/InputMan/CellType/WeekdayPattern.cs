namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Specifies the weekday name pattern.
    /// </summary>
    public enum WeekdayPattern
    {
        /// <summary>
        /// Uses WeekdayName.
        /// </summary>
        WeekdayName,
        /// <summary>
        /// Uses AbbreviatedWeekdayName.
        /// </summary>
        AbbreviatedWeekdayName,
    }
}
