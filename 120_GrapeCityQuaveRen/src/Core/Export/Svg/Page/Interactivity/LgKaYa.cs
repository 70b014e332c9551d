/*
 * Collects report pages as SVG drawings plus extra interactivity elements, and saves every page to
 * its own stream when the exporter is disposed. The generator entry points (new page, bookmarks,
 * links, drillthrough, toggles, sorting, actions) look up the page through GetPage. They then
 * either pass the work to one shared InteractivityRenderer or, in WIZ mode, append SVG elements to
 * that page's InteractivityElements. SeparatePagesExporter keeps one SvgPageContent per report
 * page. ContinuousPageExporter stacks every page vertically on one content object and one canvas.
 * A page number must be opened through NewPage before any other call names it.
 */
namespace GrapeCity.QuaveRen.Core.Export.Svg.Page.Interactivity
{
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Drawing.Core;
	using GrapeCity.QuaveRen.Export.Svg.Page;
	using GrapeCity.QuaveRen.Rendering.Export;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using System.Linq;
	using System.Numerics;
	using System.Runtime.Serialization;
	using System.Xml;
	
#region Types
	/// <summary>
	/// One SVG output: a graphics surface, the size applied when saving, an optional comment and
	/// elements appended after the drawing; Save reads Graphics, so it must run before Dispose.
	/// </summary>
	internal class SvgPageContent : IDisposable
	{
		private const string LicenseKey = "<license-key>";

		public readonly GrapeCity.Documents.Svg.GcSvgGraphics Graphics;
		public SizeF Size;
		private string _comment;

		public SvgPageContent(bool drawTextAsPath, SizeF size, GrapeCity.Documents.Text.FontCollection fonts)
		{
			// The surface starts at 1 by 1; Save later sets the real width and height from Size,
			// so Size can still change while drawing is in progress, as the continuous exporter
			// does.
			var gr = new GrapeCity.Documents.Svg.GcSvgGraphics(1, 1);
			gr.DrawTextAsPath = drawTextAsPath;

			Graphics = gr;

			// A null or empty collection leaves the surface's default font collection unchanged.
			if ((fonts != null) && (fonts.Count > 0))
				Graphics.FontCollection = fonts;

			Graphics.ApplyLicenseKey(LicenseKey);
			Size = size;
		}

		public void Dispose()
		{
			Graphics.Dispose();
		}

		public void Save(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			Graphics.Width = Size.Width;
			Graphics.Height = Size.Height;

			// A new GUID suffix on every save gives each saved output element IDs that differ from
			// those of any other save.
			Graphics.IDSuffix = $"_{Guid.NewGuid().ToString()}";

			var doc = Graphics.ToSvgDocument();
			// The interactivity elements and the comment are added after the drawn content, so
			// they come last in document order.
			doc.RootSvg.Children.AddRange(InteractivityElements);
			if (Comment != null)
				doc.RootSvg.Children.Add(
					new GrapeCity.Documents.Svg.SvgCommentElement()
					{
						Comment = Comment,
					});
			
			doc.Save(stream, SettingsWriter());
		}

		private static XmlWriterSettings SettingsWriter()
		{
			var ident = false;
			// The output is UTF-8 with no indentation.
			var settings = new XmlWriterSettings()
			{
				Encoding = System.Text.Encoding.UTF8,
				Indent = ident,
			};
			return settings;
		}

		public string Comment
		{
			get { return _comment; }
			set { _comment = value; }
		}

		public readonly List<GrapeCity.Documents.Svg.SvgElement> InteractivityElements = new List<GrapeCity.Documents.Svg.SvgElement>();
	}

	internal abstract class SvgPageExporterBase : IGenerator, IInteractiveSupported, IActionRenderingSupported, IBookmarkRenderer, IDisposable
	{
		protected const int PixelsPerInch = 96;

		/// <summary>
		/// A text metrics provider is required; a null link provider is replaced by a
		/// NullLinkProvider only for the interactivity renderer.
		/// </summary>
		protected SvgPageExporterBase(System.Func<GrapeCity.QuaveRen.Export.Svg.Page.StreamInfo, Stream> getStream, GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory renderersFactory, PageExportOptions settings, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts, GrapeCity.QuaveRen.Rendering.Image.IImageConverterService converterService, GrapeCity.QuaveRen.Export.Svg.Page.ILinkProvider linkProvider, GrapeCity.QuaveRen.Drawing.ITextMetricsProvider textMetricsProvider)
		{
			this.settings = settings;
			_getStream = getStream;
			_renderersFactory = renderersFactory;
			_fonts = fonts;
			_linkProvider = linkProvider;

			_imageManager = new GrapeCity.QuaveRen.Drawing.Core.ImageManager(converterService);

			_metricsProvider = textMetricsProvider ?? throw new ArgumentNullException(nameof(textMetricsProvider));
			_interactivityRenderer = new InteractivityRenderer(linkProvider ?? new NullLinkProvider());
		}

		protected abstract IDrawingCanvas CreatePageCanvas(int pageNumber, SizeF size);

		/// <summary>
		/// The canvas draws into whatever content GetPage returns, so a subclass override decides
		/// the target; the image manager is shared by all pages.
		/// </summary>
		protected IDrawingCanvas BuildPageCanvas(int pageNumber)
		{
			var page = GetPage(pageNumber);
			var settings = new GrapeCity.QuaveRen.Drawing.Core.GraphicsCanvas.CanvasSettings()
			{
				LineBreaking = this.settings.LineBreaking,
				ImageManager = _imageManager,
			};

			return SvgGraphicsCanvas.Create(page, _fonts, settings, new SvgInteractivity(page, _interactivityRenderer));
		}

		protected SvgPageContent StartPage(SizeF sizeF, int pageNumber)
		{
			// Fonts are passed only when the fonts factory is also an IGlobalFontsProvider.
			var page = new SvgPageContent(settings.DrawTextAsPath, sizeF, (_fonts as IGlobalFontsProvider)?.GetFonts());
			// Example: page 3 at 816.7 x 1056 px gives "@ar.page.metadata { pageindex: 2,
			// width:"816px", height:"1056px" }"; the index is zero-based and the sizes are
			// truncated to integers.
			if (settings.WritePageInfo)
				page.Comment = "@ar.page.metadata { " + $"pageindex: {pageNumber - 1}, " + $"width:\"{(int)sizeF.Width}px\", " + $"height:\"{(int)sizeF.Height}px\" " + "}";
			
			_pages.Add(page);
			return page;
		}
		
		/// <summary>
		/// Writes each started page in list order, saving it before disposing it, then raises
		/// OnPageReady once for that page; the image manager is disposed only after every page is
		/// saved.
		/// </summary>
		void IDisposable.Dispose()
		{
			_fonts = null;
			_metricsProvider = null;

			_interactivityRenderer?.Dispose();

			for (var i = 0; i < _pages.Count; i++)
			{
				var page = _pages[i];

				// The stream name uses the list position plus one, so the continuous exporter,
				// with a single entry, produces only _page1.svg.
				using (var stream = _getStream(new GrapeCity.QuaveRen.Export.Svg.Page.StreamInfo(string.Format("_page{0}.svg", i + 1), GrapeCity.QuaveRen.Export.Svg.Page.ResourceType.Page)))
				{
					page.Save(stream);
				}

				page.Dispose();

				OnPageReady?.Invoke();
			}

			_imageManager?.Dispose();

			_pages.Clear();
		}

		bool IGenerator.IsDelayedContentSupported => false;

		bool IGenerator.ProfessionalEdition => true;

		InteractivityType IGenerator.InteractivitySupport => settings.InteractivityType;

		GrapeCity.QuaveRen.Drawing.ITextMetricsProvider IGenerator.MetricsProvider => _metricsProvider;

		GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory IGenerator.RenderersFactory => _renderersFactory;

		void IGenerator.Init(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport document)
		{ }

		IDrawingCanvas IGenerator.NewPage(int pageNumber, SizeF size)
			=> CreatePageCanvas(pageNumber, size);

		void IGenerator.StartOutline(string text, string key, int pageNumber, RectangleF location, string collapsed)
		{ }

		void IGenerator.EndOutline(string key)
		{ }

		/// <summary>
		/// Zero by default, because each separate page has its own coordinate origin.
		/// </summary>
		protected virtual float GetPageOffset(int pageNumber) => default;

		/// <summary>
		/// In WIZ mode this adds one target element per link-provider ID on the target page; IDs
		/// are compared case-insensitively, so a repeated key adds nothing. Other modes register a
		/// go-to link on the source page and a target on the target page.
		/// </summary>
		void IGenerator.AddBookmark(string key, int pageNumber, RectangleF bookmarkArea, int target, RectangleF targetArea)
		{
			var page = GetPage(pageNumber);
			var targetPage = GetPage(target);

			if (settings.InteractivityType == InteractivityType.WIZMode)
			{
				var targetId = _linkProvider.BookmarkLinkTarget(key);

				if (targetPage.InteractivityElements.Any(p => string.Equals(p.ID, targetId, StringComparison.InvariantCultureIgnoreCase)))
					return;

				// Moves the target down by the page's vertical offset, so in continuous output it
				// lands inside that page's slice.
				targetArea.Y = targetArea.Y + GetPageOffset(target);

				var element = SvgElementFactory.CreateElement(targetId, GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToRect(targetArea, PixelsPerInch));

				targetPage.InteractivityElements.Add(element);
				return;
			}

			_interactivityRenderer.AddGoToBookmark(page, key, bookmarkArea, target);
			_interactivityRenderer.AddBookmarkTarget(targetPage, key, targetArea);
		}

		void IGenerator.BookmarkGoTo(string key, int pageNumber, RectangleF area)
		{
			var page = GetPage(pageNumber);
			// Only WIZ mode does anything here: a rectangle converted at 96 ppi is wrapped in a
			// link to the provider's bookmark address.
			if (settings.InteractivityType == InteractivityType.WIZMode)
			{
				var targetId = _linkProvider.BookmarkLink(key, pageNumber);
				var targetRect = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToRect(area, PixelsPerInch);
				var rect = SvgElementFactory.CreateRectangle(null, targetRect.X, targetRect.Y, targetRect.Width, targetRect.Height);

				var el = SvgElementFactory.CreateLink(null, targetId, null);
				el.Children.Add(rect);
				page.InteractivityElements.Add(el);
			}
		}

		void IGenerator.UrlGoTo(string url, int pageNumber, RectangleF area)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.UrlGoTo(page, url, area, settings.InteractivityType);
		}

		[DataContract]
		private sealed class DrillthroughParameter
		{
			[DataMember]
			public string Name
			{
				get;
				set;
			}

			[DataMember]
			public object Value
			{
				get;
				set;
			}
		}

		[DataContract]
		private sealed class Drillthrough
		{
			[DataMember]
			public DrillthroughParameter[] Parameters
			{
				get;
				set;
			}

			[DataMember]
			public int NumberOfParameters
			{
				get;
				set;
			}

			[DataMember]
			public string ReportName
			{
				get;
				set;
			}
		}

		void IGenerator.DrillthroughGoTo(string reportArgs, IDictionary<string, object> parameterValues, int pageNumber, RectangleF area)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.DrillthroughGoTo(page, reportArgs, parameterValues, area);
		}

		void IGenerator.FinishLinks()
		{
			// Hands any pending link work to the shared renderer in one flush.
			_interactivityRenderer.Flush();
		}

		void IGenerator.AddToggle(string key, int pageNumber, RectangleF area)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.AddToggle(page, key, area);
		}

		void IGenerator.AddSorting(string key, int pageNumber, RectangleF area)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.AddSorting(page, key, area);
		}

		void IInteractiveSupported.AddInteractiveGoTo(int pageNumber, RectangleF area, string[] paths)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.AddInteractiveGoTo(page, area, paths);
		}

		public bool AddAction(int pageNumber, RectangleF area, Extensibility.Rendering.Components.ActionBase actionBase)
		{
			var page = GetPage(pageNumber);

			return _interactivityRenderer.AddAction(page, actionBase, area);
		}

		/// <summary>
		/// Page numbers are 1-based, so page 1 reads index 0; a number not yet opened throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		protected virtual SvgPageContent GetPage(int pageNumber) => _pages[pageNumber - 1];

		private readonly List<SvgPageContent> _pages = new List<SvgPageContent>();

		public void AddBookmark(string key, int pageNumber, RectangleF targetArea)
		{
			var page = GetPage(pageNumber);
			_interactivityRenderer.AddBookmarkTarget(page, key, targetArea);
		}

		private readonly Func<GrapeCity.QuaveRen.Export.Svg.Page.StreamInfo, Stream> _getStream;
		private readonly GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory _renderersFactory;
		private GrapeCity.QuaveRen.Drawing.Core.IFontsFactory _fonts;
		private readonly GrapeCity.QuaveRen.Export.Svg.Page.ILinkProvider _linkProvider;
		private readonly GrapeCity.QuaveRen.Drawing.Core.ImageManager _imageManager;
		protected readonly PageExportOptions settings;
		private GrapeCity.QuaveRen.Drawing.ITextMetricsProvider _metricsProvider;
		private readonly InteractivityRenderer _interactivityRenderer;
		/// <summary>
		/// Invoked from Dispose after each page has been saved and disposed.
		/// </summary>
		public Action OnPageReady;
	}

	/// <summary>
	/// Options read by the exporter: InteractivityType picks the WIZ path or the renderer path,
	/// WritePageInfo adds the metadata comment, and DrawTextAsPath and LineBreaking configure each
	/// page and canvas.
	/// </summary>
	internal class PageExportOptions
	{
		public InteractivityType InteractivityType;
		public bool DrawTextAsPath;
		public bool WritePageInfo;
		public LineBreakingAlgorithm LineBreaking;
	}

	internal class SeparatePagesExporter : SvgPageExporterBase
	{
		public SeparatePagesExporter(System.Func<GrapeCity.QuaveRen.Export.Svg.Page.StreamInfo, Stream> getStream, GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory renderersFactory, PageExportOptions settings, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts, GrapeCity.QuaveRen.Rendering.Image.IImageConverterService converterService, GrapeCity.QuaveRen.Export.Svg.Page.ILinkProvider linkProvider, GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider)
			: base(getStream, renderersFactory, settings, fonts, converterService, linkProvider, metricsProvider)
		{ }

		/// <summary>
		/// Converts the size to pixels at 96 ppi and starts new content. It then adds a full-page
		/// element with ID "page"+number, resets the transform and builds a fresh canvas for this
		/// page.
		/// </summary>
		protected override IDrawingCanvas CreatePageCanvas(int pageNumber, SizeF size)
		{
			var sizeF = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToSize(size, PixelsPerInch);
			var page = StartPage(sizeF, pageNumber);

			var elm = SvgElementFactory.CreateElement("page" + pageNumber.ToString(), new RectangleF(0f, 0f, sizeF.Width, sizeF.Height));
			page.InteractivityElements.Add(elm);

			var gr = page.Graphics;

			gr.Transform = Matrix3x2.CreateTranslation(0f, 0f);

			return BuildPageCanvas(pageNumber);
		}
	}

	/// <summary>
	/// Draws all report pages into one SVG, each placed directly below the previous one.
	/// </summary>
	internal sealed class ContinuousPageExporter : SvgPageExporterBase
	{
		public ContinuousPageExporter(System.Func<GrapeCity.QuaveRen.Export.Svg.Page.StreamInfo, Stream> getStream, GrapeCity.QuaveRen.Extensibility.Rendering.IRenderersFactory renderersFactory, PageExportOptions settings, GrapeCity.QuaveRen.Drawing.Core.IFontsFactory fonts, GrapeCity.QuaveRen.Rendering.Image.IImageConverterService converterService, GrapeCity.QuaveRen.Export.Svg.Page.ILinkProvider linkProvider, GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider)
			: base(getStream, renderersFactory, settings, fonts, converterService, linkProvider, metricsProvider)
		{ }

		/// <summary>
		/// Every page number maps to the single content, which is null until the first NewPage.
		/// </summary>
		protected override SvgPageContent GetPage(int pageNumber) => _page;

		protected override IDrawingCanvas CreatePageCanvas(int pageNumber, SizeF size)
		{
			// The single content is created on the first call with an empty size and page number
			// 1. Any metadata comment therefore reports pageindex 0 and 0px sizes, while Size is
			// then grown below.
			var page = _page ?? (_page = StartPage(SizeF.Empty, 1));
			var sizeS = GrapeCity.QuaveRen.Drawing.Core.Canvas.Converter.ToSize(size, PixelsPerInch);
			var gr = page.Graphics;

			// Example: three pages of 816 x 1056 px are placed at y 0, 1056 and 2112, giving a
			// final size of 816 x 3168.
			var elm = SvgElementFactory.CreateElement("page" + pageNumber.ToString(), new RectangleF(0f, _paginationPageHeight, sizeS.Width, sizeS.Height));
			page.InteractivityElements.Add(elm);

			gr.Transform = Matrix3x2.CreateTranslation(0f, _paginationPageHeight);

			// Stores each page's top for GetPageOffset; a page number never opened here makes that
			// lookup throw KeyNotFoundException.
			_outlinesPageHeight[pageNumber] = _paginationPageHeight;
			_paginationPageHeight = _paginationPageHeight + sizeS.Height;
			// The width is the widest page so far, e.g. 816 then 1056 gives 1056.
			_pageWidth = Math.Max(_pageWidth, sizeS.Width);
			page.Size = new SizeF(_pageWidth, _paginationPageHeight);
			
			// The canvas is built once and reused; later pages draw through it using the
			// translation set above.
			return _canvas ?? (_canvas = BuildPageCanvas(pageNumber));
		}

		protected override float GetPageOffset(int pageNumber) => _outlinesPageHeight[pageNumber];

		private SvgPageContent _page;
		private float _pageWidth;

		private IDrawingCanvas _canvas;

		private float _paginationPageHeight;

		private readonly IDictionary<int, float> _outlinesPageHeight = new Dictionary<int, float>();
	}
#endregion
}
