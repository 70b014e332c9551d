using System;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
    /// <summary>
    /// Represents a graphics renderer.
    /// </summary>
    public interface IGraphicsRenderer
    {
        /// <summary>
        /// Renders a report item.
        /// </summary>
        /// <param name="context">The render context.</param>
        /// <param name="reportItem">The report item.</param>
        [Obsolete("This method is not used")]
        void Render(IGraphicsRenderContext context, IReportItem reportItem);

        /// <summary>
        /// Renders a layout area.
        /// </summary>
        /// <param name="context">The render context.</param>
        /// <param name="area">The layout area.</param>
        void Render(IGraphicsRenderContext context, ILayoutArea area);
    }
}
