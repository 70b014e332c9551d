using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.Rendering
{
  /// <summary>
  /// Factory for native GDI renderers.
  /// </summary>
  public sealed class GdiRenderersFactory : IRenderersFactory
  {
    /// <summary>
    /// Every renderer request goes here first; this factory only adds an image fallback.
    /// </summary>
    private readonly IRenderersFactory _graphicsFactory;
    private readonly IImageRenderer _imageRenderer;

    /// <summary>
    /// Initializes an instance of <see cref="GdiRenderersFactory"/>.
    /// </summary>
    /// <param name="graphicsFactory">Factory to provide graphics renderers.</param>
    public GdiRenderersFactory(IRenderersFactory graphicsFactory = null)
    {
      _graphicsFactory = graphicsFactory ?? RenderersFactory.Instance;
      _imageRenderer = new ImageRenderer(_graphicsFactory);
    }

    /// <summary>
    /// Returns an instance of a renderer.
    /// </summary>
    /// <typeparam name="TRenderer">The type of renderer that is requested.</typeparam>
    /// <param name="reportItem">The reportItem requesting a renderer.</param>
    /// <returns>Renderer implementing the TRenderer interface.</returns>
    public TRenderer GetRenderer<TRenderer>(IReportItem reportItem) where TRenderer : class, IRenderer
    {
      // An image renderer is supplied only when the inner factory has none for this item but can
      // draw it as graphics.
      var renderer = _graphicsFactory.GetRenderer<TRenderer>(reportItem);
      if (renderer == null && typeof(TRenderer) == typeof(IImageRenderer) && _graphicsFactory.GetRenderer<IGraphicsRenderer>(reportItem) != null)
      {
        // One shared ImageRenderer instance is returned for every item.
        return (TRenderer)_imageRenderer;
      }

      return renderer;
    }
  }
}
