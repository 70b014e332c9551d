using System.Drawing;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Rendering extension that draws pages on a graphics surface.
    /// </summary>
    public interface IImageRenderingExtension : IRenderingExtension
    {
        /// <summary>
        /// Renders a page.
        /// </summary>
        void RenderPage(Graphics graphics, int pageIndex, TargetDeviceKind device);
    }
}
