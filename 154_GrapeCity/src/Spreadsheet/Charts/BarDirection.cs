namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the bar direction.
    /// </summary>
    public enum BarDirection
    {
        /// <summary>
        /// Specifies the column.
        /// </summary>
        Column,
        /// <summary>
        /// Specifies the bar.
        /// </summary>
        Bar,
    }
}
