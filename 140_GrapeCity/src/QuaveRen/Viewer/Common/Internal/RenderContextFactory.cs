/*
 * Builds a GraphicsRenderContext over the given canvas with a DefaultTargetDevice, text metrics
 * using the given fonts and line breaking, and renderers using the same fonts.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	internal static class RenderContextFactory
	{
		public static GraphicsRenderContext Create(IDrawingCanvas canvas, IFontsFactory fonts, LineBreakingAlgorithm lineBreaking)
		{
			return new GraphicsRenderContext(new DefaultTargetDevice(), canvas, new TextMetricsProvider(fonts, new TextMetricsProvider.TextSettings
			{
				LineBreaking = lineBreaking
			}), new DocRenderersFactory(fonts), null, null, true, true, true);
		}
	}
}
