namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents chart objects.
    /// </summary>
    public interface IChartObjects
    {
        /// <summary>
        /// Gets the number of ChartObject objects in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the ChartObject by an index.
        /// </summary>
        IChartObject this[int index] { get; }

        /// <summary>
        /// Gets the ChartObject by a name.
        /// </summary>
        IChartObject this[string name] { get; }
    }
}
