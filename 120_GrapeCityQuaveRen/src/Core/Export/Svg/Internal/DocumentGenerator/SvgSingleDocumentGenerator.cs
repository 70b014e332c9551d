/*
 * Stacks every report page vertically into one SVG page, so the whole report is written as a
 * single stream. Each new page is placed below the previous one by a translation on the shared
 * graphics. The document grows to the width of the widest page and the sum of all page heights.
 * Every page lookup returns that one page, and each page's top offset is kept so bookmark targets
 * can be moved down onto their page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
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
	internal sealed class SvgSingleDocumentGenerator : SvgGenerator
	{
		private SvgPage _singleSvgPage;

		private float _maxWidth;

		private IDrawingCanvas _singleDocumentCanvas;

		private float _verticalOffset;

		private readonly IDictionary<int, float> _verticalOffsets = new Dictionary<int, float>();

		public SvgSingleDocumentGenerator(Func<string, System.IO.Stream> getStream, IRenderersFactory renderersFactory, SvgGeneratorSettings settings, IFontsFactory fonts, IImageConverterService converterService
			, ILinkProvider linkProvider, ITextMetricsProvider metricsProvider) : base(getStream, renderersFactory, settings, fonts, converterService, linkProvider, metricsProvider)
		{
		}

		protected override SvgPage GetPageDocumentInfo(int pageNumber)
		{
			return _singleSvgPage;
		}

		protected override IDrawingCanvas OnNewPage(int pageNumber, SizeF sizeTwips)
		{
			//in single document each layoutarea is rendering with same generator, that's why we need to create page info only once
			if (_singleSvgPage == null)
			{
				// Created once, with an empty size and number 1, so its metadata comment uses
				// pageindex 0 and Dispose writes it as _page1.
				_singleSvgPage = CreatePage(SizeF.Empty, 1);
			}

			var size = Converter.ToSize(sizeTwips, PixelsPerInch);
			var pageInfo = _singleSvgPage;
			var graphics = pageInfo.Graphics;

			// Two pages of 816 x 1056 px give view rectangles at y 0 and y 1056 and a document
			// size of 816 x 2112.
			var viewElement = SvgInteractivityFactory.CreateInteractiveViewElement("page" + pageNumber.ToString(), new RectangleF(0, _verticalOffset, size.Width, size.Height));
			_singleSvgPage.InteractivityElements.Add(viewElement);
			((GcGraphics)graphics).Transform = System.Numerics.Matrix3x2.CreateTranslation(0, _verticalOffset);

			// Stored before the offset advances, so GetVOffset returns the top edge of this page.
			_verticalOffsets[pageNumber] = _verticalOffset;
			_verticalOffset += size.Height;

			_maxWidth = Math.Max(_maxWidth, size.Width);

			_singleSvgPage.Size = new SizeF(_maxWidth, _verticalOffset);
			// One canvas serves all pages; later pages draw through it at the shifted transform
			// set above.
			return _singleDocumentCanvas ?? (_singleDocumentCanvas = CreateCanvas(pageNumber));
		}

		protected override float GetVOffset(int pageNumber)
		{
			// Throws KeyNotFoundException for a page that OnNewPage has not started yet.
			return _verticalOffsets[pageNumber];
		}
	}
}
