namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents all the chart groups in the chart.
    /// </summary>
    public interface IChartGroups
    {
        /// <summary>
        /// Gets the number of ChartGroup objects in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the chart group by an index.
        /// </summary>
        /// <param name="index">Specifies the index of the chart group.</param>
        IChartGroup this[int index] { get; }
    }
}
