/*
 * Builds a render context for drawing report items into bitmaps, pairing a fixed image target
 * device with GDI renderers.
 */
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Drawing.Core;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Rendering;

	internal static class ImageRenderContext
	{
		public static GraphicsRenderContext Create(IDrawingCanvas canvas, ITextMetricsProvider metricsProvider)
		{
			return new GraphicsRenderContext(new ImageTargetDevice(), canvas, metricsProvider, new GdiRenderersFactory(), null);
		}
	}

	internal class ImageTargetDevice : ITargetDevice
	{
		/// <summary>
		/// Every feature query gets the same capabilities value, built from false and null.
		/// </summary>
		public DeviceCapabilities this[Features feature] => new DeviceCapabilities(false, null);
	}
}
