namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the area of a chart including the plot area.
    /// </summary>
    public interface IChartArea
    {
        /// <summary>
        /// Clears any formatting that has been applied to all the elements in the ChartArea.
        /// </summary>
        void ClearContents();

        /// <summary>
        /// Clears any formatting that has been specifically applied to the ChartArea.
        /// </summary>
        void ClearFormats();

        /// <summary>
        /// Gets the formatting object that contains shape formatting properties for the chart area.
        /// </summary>
        IChartFormat Format { get; }
    }
}
