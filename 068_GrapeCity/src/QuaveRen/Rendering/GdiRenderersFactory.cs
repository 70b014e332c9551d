/*
 * Wraps another renderers factory and passes every request to it, with one added case. When an
 * image renderer is asked for and the wrapped factory has none, but can give a graphics renderer
 * for the same item, a shared ImageRenderer built over that factory is returned.
 */
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering;

namespace GrapeCity.QuaveRen.Rendering
{
	/// <summary>
	/// Special render factory for rendering on GDI.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public sealed class GdiRenderersFactory : Extensibility.Rendering.IRenderersFactory
	{
		private readonly Extensibility.Rendering.IRenderersFactory _graphicsFactory;
		private readonly Extensibility.Rendering.IImageRenderer _imageRenderer;

		public GdiRenderersFactory(Extensibility.Rendering.IRenderersFactory graphicsFactory = null, IFontsFactory fonts = null)
		{
			_graphicsFactory = graphicsFactory ?? Tools.RenderersFactory.Instance;
			_imageRenderer = new ImageRenderer(_graphicsFactory, fonts);
		}

		#region IRenderersFactory implementation

		public TRenderer GetRenderer<TRenderer>(IReportItem reportItem) where TRenderer : class, Extensibility.Rendering.IRenderer
		{
			TRenderer renderer = _graphicsFactory.GetRenderer<TRenderer>(reportItem);
			// The type check makes the cast below valid; any other renderer type that comes back
			// null stays null.
			if (renderer == null && typeof(TRenderer) == typeof(Extensibility.Rendering.IImageRenderer))
			{
				if (_graphicsFactory.GetRenderer<Drawing.IGraphicsRenderer>(reportItem) != null)
					return (TRenderer)_imageRenderer;
			}
			return renderer;
		}
		#endregion
	}
}
