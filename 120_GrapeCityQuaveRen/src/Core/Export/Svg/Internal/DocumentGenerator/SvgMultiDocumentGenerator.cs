/*
 * Gives each report page its own SVG page, so Dispose writes one stream per page. OnNewPage
 * converts the page size to pixels and marks the page with a view element named "page" plus the
 * page number. It then returns a new canvas bound to that page.
 */
using System.Drawing;
using System.IO;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.Documents.Drawing;

namespace GrapeCity.QuaveRen.Core.Export.Svg.Internal.DocumentGenerator
{
	internal class SvgMultiDocumentGenerator : SvgGenerator
	{
		public SvgMultiDocumentGenerator(System.Func<string, Stream> getStream, IRenderersFactory renderersFactory, SvgGeneratorSettings settings
			, IFontsFactory fonts, IImageConverterService converterService, ILinkProvider linkProvider, ITextMetricsProvider metricsProvider) : base(getStream, renderersFactory, settings, fonts, converterService, linkProvider, metricsProvider)
		{
		}

		protected override IDrawingCanvas OnNewPage(int pageNumber, SizeF sizeTwips)
		{
			var size = Converter.ToSize(sizeTwips, PixelsPerInch);
			var page = CreatePage(size, pageNumber);
			var viewElement = SvgInteractivityFactory.CreateInteractiveViewElement("page" + pageNumber.ToString(), new RectangleF(0f, 0f , size.Width , size.Height));
			page.InteractivityElements.Add(viewElement);

			var graphics = (GcGraphics)page.Graphics;
			// Each page has its own origin, so drawing starts with no translation.
			graphics.Transform = Matrix3x2.CreateTranslation(0, 0);
			return CreateCanvas(pageNumber);
		}
	}
}
