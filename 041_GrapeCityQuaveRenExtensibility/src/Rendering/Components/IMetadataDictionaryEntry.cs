using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Single node in metadata dictionary hierarchy.
    /// </summary>
    public interface IMetadataDictionaryEntry
    {
        /// <summary>
        /// Id of a metadata entry.
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Name of report item.
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Rectangle occupied by entry content.
        /// </summary>
        RectangleFEx VisualRectangle { get; }
        /// <summary>
        /// Report item reference.
        /// </summary>
        IReportItem ReportItem { get; }
        /// <summary>
        /// Area object responsible for table rendering.
        /// </summary>
        ILayoutArea LayoutArea { get; set; }
        /// <summary>
        /// Contents of the metadata entry.
        /// </summary>
        object Contents { get; }
    }
}
