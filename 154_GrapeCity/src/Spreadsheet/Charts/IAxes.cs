namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents the axes of a chart.
    /// </summary>
    public interface IAxes
    {
        /// <summary>
        /// Gets the axis count.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets an axis.
        /// </summary>
        /// <param name="type">Specifies the axis type.</param>
        /// <param name="group">Specifies the axis group.</param>
        IAxis this[AxisType type, AxisGroup group = AxisGroup.Primary] { get; }
    }
}
