using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Metadata about one page item: its bounds, an optional shape, its identity and its content.
    /// VisualShape may be null when the shape cannot be obtained at that time, but VisualRectangle
    /// is always present, so a hit test can fall back to the rectangle. ContentType tells how
    /// Contents should be read.
    /// </summary>
    public interface IMetadataEntry
    {
        /// <summary>
        /// Overall rectangle of the object.
        /// </summary>
        RectangleFEx VisualRectangle { get; }
        /// <summary>
        /// Visual shape of the object.
        /// </summary>
        /// <remarks>
        /// May be null if it's impossible to get at the time
        /// but VisualRectangle is present for sure.
        /// </remarks>
        IVisualShape VisualShape { get; }
        /// <summary>
        /// Identifier of page item.
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Name of page item.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Contents of the page item.
        /// </summary>
        object Contents { get; }
        /// <summary>
        /// Type of contents the entry contains.
        /// </summary>
        MetadataType ContentType { get; }
    }
}
