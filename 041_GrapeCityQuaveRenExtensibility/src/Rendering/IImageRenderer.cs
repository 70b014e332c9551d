using System.Drawing;

using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Renders report items to images.
    /// </summary>
    public interface IImageRenderer
    {
        /// <summary>
        /// Renders a report item.
        /// </summary>
        ImageInfo Render(IReportItem reportItem);
        /// <summary>
        /// Renders a report item with its layout area.
        /// </summary>
        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea);
        /// <summary>
        /// Renders a report item to the specified mime type.
        /// </summary>
        ImageInfo Render(IReportItem reportItem, string mimeType);
        /// <summary>
        /// Renders a report item with its layout area to the specified mime type.
        /// </summary>
        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType);
        /// <summary>
        /// Renders a report item with its layout area to the specified mime type and resolution.
        /// </summary>
        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType, SizeF dpi);
    }
}
