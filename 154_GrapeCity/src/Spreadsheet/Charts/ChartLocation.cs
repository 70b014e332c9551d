namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the location of a chart or a chart worksheet.
    /// </summary>
    public enum ChartLocation
    {
        /// <summary>
        /// Chart is located on its own chart worksheet.
        /// </summary>
        NewSheet,
        /// <summary>
        /// Chart is embedded in the worksheet.
        /// </summary>
        Object,
        /// <summary>
        /// The location of the chart is determined automatically.
        /// </summary>
        Automatic,
    }
}
