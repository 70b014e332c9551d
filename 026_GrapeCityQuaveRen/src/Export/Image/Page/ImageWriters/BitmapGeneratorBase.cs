using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Core.Export.Image.Page.ImageWriters
{
	/// <summary>
	/// The page side shared by the image writers of the page image export (ImageRendering and
	/// PageImageRenderer create them): each page is drawn on a GDI+ bitmap of the page size at
	/// DpiX/DpiY, filled with BackgroundColor; a page is finished when the next one starts or the
	/// writer is disposed. Images carry no links, so the outline and link members do nothing.
	/// </summary>
	public abstract class BitmapGeneratorBase : IGenerator, IDisposable
	{
		private const float TwipsPerInch = 1440f;

		private readonly Func<int, Stream> _streamProvider;
		private readonly IRenderersFactory _renderersFactory;
		private ITextMetricsProvider _metricsProvider;
		private Bitmap _page;
		private Graphics _graphics;
		private int _pageNumber;

		protected BitmapGeneratorBase(Func<int, Stream> streamProvider, IRenderersFactory renderersFactory, IFontsFactory fonts, IImageConverterService converterService)
		{
			_streamProvider = streamProvider ?? throw new ArgumentNullException(nameof(streamProvider));
			_renderersFactory = renderersFactory;
		}

		public Color BackgroundColor { get; set; } = Color.Transparent;

		public float DpiX { get; set; } = 96f;

		public float DpiY { get; set; } = 96f;

		bool IGenerator.IsDelayedContentSupported => false;
		bool IGenerator.ProfessionalEdition => false;
		InteractivityType IGenerator.InteractivitySupport => InteractivityType.None;
		ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;
		IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

		void IGenerator.Init(IReport report)
		{
			_metricsProvider = new QuaveRen.Drawing.Gdi.TextMetricsProvider();
		}

		IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF size)
		{
			FinishPage();
			// The page size comes in twips: 12240 x 15840 (8.5 x 11 in) at 96 dpi gives 816 x 1056 pixels.
			var width = Math.Max(1, (int)Math.Ceiling(size.Width / TwipsPerInch * DpiX));
			var height = Math.Max(1, (int)Math.Ceiling(size.Height / TwipsPerInch * DpiY));
			_page = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			_page.SetResolution(DpiX, DpiY);
			_graphics = Graphics.FromImage(_page);
			_graphics.Clear(BackgroundColor);
			_pageNumber = pageNumber;
			return GraphicsCanvasFactory.Create(_graphics, GraphicsUnit.Pixel);
		}

		void IGenerator.StartOutline(string key, string parentKey, int targetPage, RectangleF targetArea, string name) { }
		void IGenerator.EndOutline(string key) { }
		void IGenerator.AddBookmark(string key, int sourcePage, RectangleF sourceArea, int targetPage, RectangleF targetArea) { }
		void IGenerator.BookmarkGoTo(string key, int sourcePage, RectangleF sourceArea) { }
		void IGenerator.UrlGoTo(string link, int sourcePage, RectangleF sourceArea) { }
		void IGenerator.DrillthroughGoTo(string reportName, IDictionary<string, object> parameters, int sourcePage, RectangleF sourceArea) { }
		void IGenerator.FinishLinks() { }
		void IGenerator.AddToggle(string key, int sourcePage, RectangleF sourceArea) { }
		void IGenerator.AddSorting(string key, int sourcePage, RectangleF sourceArea) { }

		/// <summary>
		/// Hands a finished page to the writer; the writer keeps the bitmap only while this call runs.
		/// </summary>
		protected abstract void WritePage(Bitmap page, int pageNumber);

		/// <summary>
		/// Called once after the last page.
		/// </summary>
		protected virtual void Finish()
		{
		}

		protected Stream GetStream(int pageNumber) => _streamProvider(pageNumber);

		private void FinishPage()
		{
			if (_page == null)
				return;
			_graphics.Dispose();
			_graphics = null;
			try
			{
				WritePage(_page, _pageNumber);
			}
			finally
			{
				_page.Dispose();
				_page = null;
			}
		}

		public void Dispose()
		{
			FinishPage();
			Finish();
			(_metricsProvider as IDisposable)?.Dispose();
		}
	}
}
