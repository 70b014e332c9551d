using System.ComponentModel;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Provides a simple factory for getting renderer associated with specified report item type
	/// with drawing backend using <see cref="GrapeCity.Documents.Drawing"/> library
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class RenriNoRenderersFactory : IRenderersFactory
	{
		/// <summary>
		/// Wraps another factory and supplies an image renderer that draws through its graphics
		/// renderer.
		/// </summary>
		private readonly IRenderersFactory _graphicsFactory;
		private readonly IImageRenderer _imageRenderer;

		public RenriNoRenderersFactory(
			IRenderersFactory graphicsFactory = null,
            IFontsFactory fonts = null)
		{
			_graphicsFactory = graphicsFactory ?? RenderersFactory.Instance;
			_imageRenderer = new ImageRenderer(_graphicsFactory, fonts);
		}

		/// <summary>
		/// Returns litsteral renderer specified type designed for rendering or null
		/// </summary>
		/// <remarks>
		/// Special behavior is required for <see cref="IImageRenderer"/>. If there is no renderer registered with
		/// specified report item then will be returned CANVAS renderer
		/// </remarks>
		public TRenderer GetRenderer<TRenderer>(IReportItem reportItem)
			where TRenderer : class, IRenderer
		{
			// A null item asking for an image renderer always gets the shared image renderer.
			if (reportItem == null && typeof(TRenderer) == typeof(IImageRenderer))
				return _imageRenderer as TRenderer;

			var renderer = _graphicsFactory.GetRenderer<TRenderer>(reportItem);
			// The image renderer is the fallback only when the wrapped factory has a graphics
			// renderer for the item.
			if (renderer == null && typeof(TRenderer) == typeof(IImageRenderer) && _graphicsFactory.GetRenderer<IGraphicsRenderer>(reportItem) != null)
				return _imageRenderer as TRenderer;

			return renderer;
		}
	}
}
