/*
 * Builds a graphics render context that draws report content onto the given canvas. It pairs an
 * ImageTargetDevice with a GDI renderers factory and passes no bookmark service or evaluation
 * messages.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal static class ImageRenderContext
	{
		public static GraphicsRenderContext Create(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider)
		{
			return new GraphicsRenderContext( (GrapeCity.QuaveRen.Extensibility.Layout.ITargetDevice) new ImageTargetDevice(),  canvas, metricsProvider, (IRenderersFactory) new GrapeCity.QuaveRen.Rendering.GdiRenderersFactory((IRenderersFactory) null), (IBookmarkService) null, (EvalMessageInfo) null, true, true, true);
		}
	}
}
