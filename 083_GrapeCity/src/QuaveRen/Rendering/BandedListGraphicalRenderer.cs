using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.Rendering.IntrinsicRenderers;

namespace GrapeCity.QuaveRen.Rendering
{
    /// <summary>
    /// Encapsulates the functionality to render a banded lsit report item using the graphical renderer.
    /// </summary>
    internal sealed class BandedListGraphicalRenderer : IGraphicsRenderer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BandedListGraphicalRenderer"/> class.
        /// </summary>
        public BandedListGraphicalRenderer() { }

        /// <summary>
        /// Only layout areas are drawn, and they are drawn as plain rectangles. Passing a report
        /// item throws.
        /// </summary>
        public void Render(IGraphicsRenderContext context, IReportItem reportItem)
        {
            throw new NotImplementedException("Render for ReportItem is not implemented yet.");
        }

        public void Render(IGraphicsRenderContext context, ILayoutArea area)
        {
            GraphicalRenderer.RenderRectangle(context, area);
        }
    }
}
