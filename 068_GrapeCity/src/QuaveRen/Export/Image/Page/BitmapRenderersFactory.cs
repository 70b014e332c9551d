using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Image.Page
{
    /// <summary>
    /// Synchronous renderers factory for the image export.
    /// Supports <see cref="IImageRenderer"/> and <see cref="IGraphicsRenderer"/>.
    /// </summary>
    /// <seealso cref="GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory" />
    public sealed class BitmapRenderersFactory : IRenderersFactory
    {
        private readonly IRenderersFactory _graphicsFactory;
        private readonly IImageRenderer _imageRenderer;

        /// <summary>
        /// Initializes a new instance of the <see cref="BitmapRenderersFactory"/> class.
        /// </summary>
        /// <param name="fonts">The fonts factory.</param>
        /// <param name="graphicsFactory">The graphics renderers factory.</param>
        /// <param name="converterService">The image converter service.</param>
        public BitmapRenderersFactory(IFontsFactory fonts = null, IRenderersFactory graphicsFactory = null, IImageConverterService converterService = null)
        {
            // The graphics factory is kept because it both decides which items can be drawn as
            // images and is passed on to the page image renderer for the actual drawing.
            _graphicsFactory = graphicsFactory ?? RenderersFactory.Instance;
            _imageRenderer = new Core.Export.Image.Page.Internal.PageImageRenderer(fonts ?? FontsFactory.Instance, _graphicsFactory, converterService);
        }

        /// <summary>
        /// Gets the renderer.
        /// </summary>
        /// <typeparam name="TRenderer">The type of the renderer.</typeparam>
        /// <param name="reportItem">The report item.</param>
        /// <returns></returns>
        public TRenderer GetRenderer<TRenderer>(IReportItem reportItem) where TRenderer : class, IRenderer
        {
            // Only image renderers are redirected, and only for items the graphics factory can
            // draw; any other renderer type, or an item with no graphics renderer, falls through
            // to the graphics factory unchanged.
            if (typeof(TRenderer) == typeof(IImageRenderer) && _graphicsFactory.GetRenderer<IGraphicsRenderer>(reportItem) != null)
            {
               // The same page image renderer instance is shared by every report item this factory
               // serves.
               return (TRenderer)_imageRenderer;
            }

            return _graphicsFactory.GetRenderer<TRenderer>(reportItem);
        }
    }
}
