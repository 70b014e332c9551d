using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	/// <summary>
	/// Factory class for creating a GraphicsRenderContext to generate images.
	/// </summary>
	internal static class ImageRenderContext
	{
		public static GraphicsRenderContext Create(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider)
		{
			// TargetDevice isn't used when rendering a page, it's intended to permit item positioning
			return new GraphicsRenderContext(new ImageTargetDevice(), canvas, metricsProvider,
				new GdiRenderersFactory()
			);
		}
	}
}
