/*
 * Turns a layout area into an in-memory SVG image, or passes the request to another image renderer
 * when a different MIME type is asked for. The SVG path runs the item through a multi-document
 * generator whose stream factory always returns one MemoryStream. Leaving the using block disposes
 * the generator, which saves the page into that stream.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Svg.Page.Internal
{
	internal class SvgRenderer : IImageRenderer
	{
		private readonly IFontsFactory _fonts;
		private readonly IRenderersFactory _renderersFactory;
		private readonly IImageConverterService _converterService;
		private readonly LineBreakingAlgorithm _lineBreaking;
		private readonly ITextMetricsProvider _textMetricsProvider;
		private readonly Settings _settings; 

		public SvgRenderer(IFontsFactory fonts, IRenderersFactory renderersFactory, Settings settings, IImageConverterService converterService
			, LineBreakingAlgorithm lineBreaking, ITextMetricsProvider textMetricsProvider)
		{
			_fonts = fonts;
			_renderersFactory = renderersFactory;
			_converterService = converterService;
			_lineBreaking = lineBreaking;
			_textMetricsProvider = textMetricsProvider;
			_settings = settings;
		}

		public ImageInfo Render(ILayoutArea area, string mimeType, SizeF dpi)
		{
			if (mimeType != "image/svg+xml") //SVG is default mimetype for IImageRenderer and we can get custom one from user settings, so check this first
			{
				var imgRenderer = _renderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
				// If no renderer is found for the item, the request falls through to SVG output
				// even though another type was asked for.
				if (imgRenderer != null) return imgRenderer.Render(area, mimeType, dpi);
			}
			return RenderImpl(area);
		}

		public ImageInfo RenderBackground(ILayoutArea area, string mimeType, SizeF dpi)
		{
			if (mimeType != "image/svg+xml")
			{
				var imgRenderer = _renderersFactory.GetRenderer<IImageRenderer>(area.ReportItem);
				if (imgRenderer != null) return imgRenderer.RenderBackground(area, mimeType, dpi);
			}
			// Same flow as Render, but passes false for doContent to the item renderer.
			return RenderImpl(area, false);
		}

		private ImageInfo RenderImpl(ILayoutArea area, bool doContent = true)
		{
			var resultStream = new System.IO.MemoryStream();
			_ = area.ReportItem?.ToolTip;
			// WritePageInfo is left false, so no metadata comment is written into the SVG.
			var settings = new SvgGeneratorSettings()
			{
				InteractivityType = _settings.InteractivitySupport,
				DrawTextAsPath = (_settings?.DrawTextAsPath) ?? false,
				LineBreaking = _lineBreaking
			};
			using (var svgGenerator = new SvgMultiDocumentGenerator(name => resultStream
				, _renderersFactory, settings, _fonts, _converterService, null, _textMetricsProvider))
			{
				new ItemRenderer(area, svgGenerator).Render(TargetDeviceKind.Screen, doContent, true, false);
			}

			// The generator's Dispose closes resultStream after saving; MemoryStream.ToArray still
			// works on a closed stream, so the bytes are copied into a new readable stream at
			// position 0.
			return new ImageInfo(new System.IO.MemoryStream(resultStream.ToArray()), "image/svg+xml");
		}
	}
}
