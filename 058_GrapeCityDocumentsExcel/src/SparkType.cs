namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The chart form that a sparkline takes. Line is 0 and so is the default.
    /// </summary>
    public enum SparkType
    {
        /// <summary>
        /// The Line sparkline is displayed.
        /// </summary>
        Line,
        /// <summary>
        /// The Column sparkline is displayed.
        /// </summary>
        Column,
        /// <summary>
        /// The WinLoss sparkline is displayed.
        /// </summary>
        ColumnStacked100
    }
}
