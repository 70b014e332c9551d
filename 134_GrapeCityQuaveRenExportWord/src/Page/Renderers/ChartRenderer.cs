using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	///  Renders chart layout items as images.
	/// </summary>
	internal sealed class ChartRenderer : ReportItemRenderer
	{
		/// <summary>
		/// Chart output is delegated to this renderer so charts are placed the same way as ordinary
		/// images.
		/// </summary>
		private readonly ImageRenderer _intrinsicImageRenderer;

		/// <summary>
		/// Initialize a new instance of the ChartRenderer class with the specified image renderer.
		/// </summary>
		/// <param name="intrinsicImageRenderer">Renderer used to write the chart's image.</param>
		public ChartRenderer(ImageRenderer intrinsicImageRenderer)
		{
			_intrinsicImageRenderer = intrinsicImageRenderer;
		}

		/// <summary>
		/// Renders the contents of the chart layout item.
		/// </summary>
		/// <param name="item">Chart layout item.</param>
		/// <param name="context">Context to render.</param>
		public override void Render(ILayoutArea item, WordRendererContext context)
		{
			// Items that are not charts are skipped without output.
			if (!(GetReportItem(item) is IChart chart))
				return;

			// Charts are always rasterized to PNG; an empty size lets the chart use its own layout
			// size. Any result that is not an ImageInfo leaves nothing in the document.
			if (!(context.RenderersFactory.GetRenderer<IImageRenderer>(chart).Render(item, "image/png", SizeF.Empty) is ImageInfo imageInfo))
				return;

			// A chart that produced no image stream places nothing, so the image renderer is only
			// called with data to write.
			if (imageInfo.Stream == null)
				return;

			_intrinsicImageRenderer.RenderImage(item, imageInfo, context, true);
		}
	}
}
