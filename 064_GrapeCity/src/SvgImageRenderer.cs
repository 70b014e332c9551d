using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.IO;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;

/// <summary>
/// Produces SVG images of report items for use by other renderers. For non-SVG MIME types it hands
/// the work to the factory's own image renderer when there is one.
/// </summary>
internal class SvgImageRenderer : IImageRenderer, IRenderer
{
	private readonly IRenderersFactory _renderersFactory;
	private readonly Func<int> _nextId;

	/// <summary>
	/// Initializes a new instance of the <see cref="SvgImageRenderer"/> class.
	/// </summary>
	/// <param name="renderersFactory">The factory, which creates renderers and knows required mapping of report items to renderers.</param>
	/// <param name="nextId">The function, that creates image-related identifiers.</param>
	/// <remarks>
	/// The <paramref name="renderersFactory"/> is essentially used because in this case SvgImageRenderer serves to create images for
	/// other report items.
	/// </remarks>
	public SvgImageRenderer(IRenderersFactory renderersFactory, Func<int> nextId)
	{
		_renderersFactory = renderersFactory;
		_nextId = nextId;
	}

	/// <summary>
	/// Creates image for the report item represented with <paramref name="layoutArea"/> <see cref="IReportItem"/>.
	/// </summary>
	/// <param name="layoutArea">The layout area.</param>
	/// <param name="mimeType">Type of the MIME.</param>
	/// <param name="dpi">The resolution.</param>
	/// <returns>The image.</returns>
	public ImageInfo Render(ILayoutArea layoutArea, string mimeType, SizeF dpi)
	{
		// Only an exact match on "image/svg+xml" skips delegation. If no renderer is found for
		// another type, SVG is still produced.
		if (mimeType != "image/svg+xml")
		{
			var renderer = _renderersFactory.GetRenderer<IImageRenderer>(layoutArea.ReportItem);
			if (renderer != null)
				return renderer.Render(layoutArea, mimeType, dpi);
		}
		return RenderImpl(layoutArea, true);
	}

	/// <summary>
	/// Creates image for the report item background. That background may be defined by different report item properties.
	/// For example, <see cref="BackgroundImageTrait"/> property may define background image for <see cref="ReportItem"/>.
	/// </summary>
	/// <param name="layoutArea">The layout area, defining report item.</param>
	/// <param name="mimeType">Type of the MIME.</param>
	/// <param name="dpi">The resolution.</param>
	/// <returns>The image.</returns>
	public ImageInfo RenderBackground(ILayoutArea layoutArea, string mimeType, SizeF dpi)
	{
		if (mimeType != "image/svg+xml")
		{
			var renderer = _renderersFactory.GetRenderer<IImageRenderer>(layoutArea.ReportItem);
			if (renderer != null)
				return renderer.RenderBackground(layoutArea, mimeType, dpi);
		}
		return RenderImpl(layoutArea, false);
	}

	/// <summary>
	/// Renders into memory with interactivity off and images embedded. Ids are supplied only when
	/// content is drawn, not for backgrounds.
	/// </summary>
	ImageInfo RenderImpl(ILayoutArea layoutArea, bool doContent)
	{
		var streamProvider = new MemoryStreamProvider();
		var tooltip = layoutArea.ReportItem?.ToolTip;
		// The title comes from the tooltip, or from the item name when the tooltip is empty.
		// Charts use high-quality smoothing.
		using (var generator = new SvgGenerator(streamProvider, _renderersFactory, InteractivityType.None,
				string.IsNullOrEmpty(tooltip) ? layoutArea.ReportItem?.Name : tooltip, true, false, doContent?_nextId:null, IsChart(layoutArea)? System.Drawing.Drawing2D.SmoothingMode.HighQuality: System.Drawing.Drawing2D.SmoothingMode.Default))
			new ItemRenderer(layoutArea, generator).Render(TargetDeviceKind.Image, doContent, true, false);
		// Reading the stream after the using block relies on the generator having flushed its
		// output when it was disposed.
		return new ImageInfo(((StreamProvider) streamProvider).GetPrimaryStream().OpenStream(), "image/svg+xml");
	}

	/// <summary>
	/// Both chart interfaces count as charts. A null area gives false.
	/// </summary>
	static bool IsChart(ILayoutArea layoutArea)
	{
		if (layoutArea == null)
			return false;
		return layoutArea.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart.IChart
			|| layoutArea.ReportItem is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
	}
}
