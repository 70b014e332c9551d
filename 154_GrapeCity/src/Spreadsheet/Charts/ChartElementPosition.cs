namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Specifies the chart element position.
    /// </summary>
    public enum ChartElementPosition
    {
        /// <summary>
        /// Specifies that the chart element is automatically positioned.
        /// </summary>
        Automatic,
        /// <summary>
        /// Specifies that the chart element is manually positioned.
        /// </summary>
        Custom,
    }
}
