using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Represents a group.
    /// </summary>
    public interface IGroup : IDocumentMapItem
    {
        /// <summary>
        /// Gets the group name.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Gets the data collection name.
        /// </summary>
        string DataCollectionName { get; }
        /// <summary>
        /// Gets the data element name.
        /// </summary>
        string DataElementName { get; }
        /// <summary>
        /// Gets the data element output.
        /// </summary>
        DataElementOutput DataElementOutput { get; }
        /// <summary>
        /// Gets a value indicating whether a page break should occur at the end of the group.
        /// </summary>
        bool PageBreakAtEnd { get; }
        /// <summary>
        /// Gets a value indicating whether a page break should occur at the start of the group.
        /// </summary>
        bool PageBreakAtStart { get; }
        /// <summary>
        /// Gets a value indicating whether the group is hidden.
        /// </summary>
        bool Hidden { get; }
        /// <summary>
        /// Gets the label value.
        /// </summary>
        object LabelValue { get; }
        /// <summary>
        /// Gets the custom information.
        /// </summary>
        string Custom { get; }
        /// <summary>
        /// Gets the custom properties.
        /// </summary>
        CustomPropertyCollection CustomProperties { get; }
    }
}
