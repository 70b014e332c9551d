using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
    /// <summary>
    /// Rendering extension that exposes its layout tree.
    /// </summary>
    public interface IRenderingExtensionInternal : IRenderingExtension
    {
        /// <summary>
        /// Gets the layout tree.
        /// </summary>
        ILayoutTree LayoutTree { get; }
        /// <summary>
        /// Occurs when a page is ready.
        /// </summary>
        event RenderingPageEventHandler PageReady;
    }
}
