namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    /// <summary>
    /// Provides a renderer to match the renderer used by the server.
    /// </summary>
    internal interface IRendererProvider
    {
        /// <summary>
        /// Gets the renderer.
        /// </summary>
        Extensibility.Rendering.IImageRenderingExtension Renderer { get; }
    }
}
