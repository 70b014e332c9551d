using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Contains features used to render report item to image.
    /// </summary>
    public interface IImageRenderer
    {
        /// <summary>
        /// Rendered image of a report item.
        /// </summary>
        /// <param name="reportItem">Object to render.</param>
        /// <returns></returns>
        ImageInfo Render(IReportItem reportItem);
        /// <summary>
        /// Rendered image of a report item.
        /// </summary>
        /// <param name="reportItem">Object to render.</param>
        /// <param name="layoutArea">Object to utilize layout information from.</param>
        /// <returns></returns>
        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea);

        /// <summary>
        /// Rendered image of a report item.
        /// </summary>
        /// <param name="reportItem">Object to render.</param>
        /// <param name="mimeType">A MIME content type of the image to render.</param>
        /// <returns></returns>
        ImageInfo Render(IReportItem reportItem, string mimeType);

        /// <summary>
        /// Rendered image of a report item.
        /// </summary>
        /// <param name="reportItem">Object to render.</param>
        /// <param name="layoutArea">Object to utilize layout information from.</param>
        /// <param name="mimeType">A MIME content type of the image to render.</param>
        /// <returns></returns>
        ImageInfo Render(IReportItem reportItem, ILayoutArea layoutArea, string mimeType);

        /// <summary>
        /// Renders image of the layout area and report item that match it
        /// on specific device DPI.
        /// </summary>
        /// <param name="reportItem"></param>
        /// <param name="layoutArea"></param>
        /// <param name="mimeType"></param>
        /// <param name="dpi"></param>
        /// <returns></returns>
        ImageInfo Render(IReportItem reportItem,
            ILayoutArea layoutArea, string mimeType, SizeF dpi);
    }
}
