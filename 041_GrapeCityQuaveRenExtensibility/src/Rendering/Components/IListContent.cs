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

        /// <summary>
        /// Gets a value indicating whether the list content is consuming the white space of the report
        /// (as 068's version; the layout reads it).
        /// </summary>
        bool ConsumeWhiteSpace { get; }
    }
}
