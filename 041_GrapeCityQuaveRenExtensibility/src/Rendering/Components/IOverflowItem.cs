namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Encapsulates the behaviour of an overflow item.
    /// </summary>
    public interface IOverflowItem : IReportItem
    {
        /// <summary>
        /// Gets a string containing the report name of the DataRegion that is to display overflow.
        /// </summary>
        string OverflowName { get; }
    }
}
