namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Represents List Content.
    /// </summary>
    public interface IListContent : IReportItem, IReportItemContainer, IGroup
    {
        /// <summary>
        /// Gets a value indicating whether content in the list should start on a new section.
        /// </summary>
        bool NewSection { get; }
    }
}
