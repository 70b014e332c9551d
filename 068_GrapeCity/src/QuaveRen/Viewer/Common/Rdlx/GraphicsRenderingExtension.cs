/*
 * Lays out a report and renders its pages for a Graphics-based viewer. Render copies the settings,
 * builds the layout tree through the report's layout engine, and creates the bookmark service and
 * drawing document. It then starts one background task per layout page and raises PageReady after
 * each task is queued. Each task records its page onto a meta canvas and yields a Page whose
 * delegate replays that recording onto a Graphics. GetPage and GetPageSize block on a page's task;
 * sizes are kept in twips and converted to pixels at 96 DPI.
 */
using GrapeCity.QuaveRen.Common.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Paging;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
	internal class GraphicsRenderingExtension : IImageRenderingExtension, IRenderingExtension
	{
		/// <summary>
		/// Holds one task per queued layout page, in layout order. The list index is the zero-based
		/// page index used by GetPage, GetPageSize and PageReady, and the list grows while
		/// DrawPages runs.
		/// </summary>
		private readonly List<Task<Page>> _pages = new List<Task<Page>>();

		private NameValueCollection _config;

		/// <summary>
		/// Page size and margins in twips, read by GetPageSizeTwips and by the margin hatching; set
		/// once in Render.
		/// </summary>
		private SupportedPageInfo _pageInfo;

		private bool _paginatedMode;

		private bool _autoHeight;

		private IReport _report;

		private BookmarkService _bookmarkService;

		private EvalMessageInfo _evalMessageInfo;

		private DrawingDocument _document;

		/// <summary>
		/// Gets or sets <see cref="T:GrapeCity.QuaveRen.Extensibility.Layout.IReportLayout" /> object that represents the report layout and allows to get the <see cref="T:GrapeCity.QuaveRen.Extensibility.Layout.ILayoutPage" /> object.
		/// </summary>
		public IReportLayout LayoutTree { get; set; }

		/// <summary>
		/// Occurs when a page is rendered.
		/// </summary>
		public event EventHandler<RenderingPageEventArgs> PageReady;

		/// <summary>
		/// Gets a rendered <see cref="T:GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReport" />.
		/// </summary>
		public IReport Report => _report;

		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			_report = report ?? throw new ArgumentNullException("report");
			// Copies the caller's collection so that later edits to it do not change rendering. A
			// null collection becomes empty, which parses to Pagination off and Target Screen.
			_config = ((settings != null) ? new NameValueCollection(settings) : new NameValueCollection());
			// A non-null layout tree means Render already ran on this instance.
			if (LayoutTree != null)
			{
				throw new InvalidOperationException("Do not call Render method multiple times. Create new GraphicsRenderingExtension instance.");
			}
			Render(report);
		}

		public void Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection());
		}

		private void Render(IReport report)
		{
			Settings config = new Settings(_config);
			_paginatedMode = config.Pagination;
			// AutoHeight reports keep the paginated width but take each page's height from its
			// layout page (see GetPageSizeTwips).
			_autoHeight = (report.Pagination == Pagination.AutoHeight);
			TargetDevice targetDevice = CreateTargetDevice(report, config, _paginatedMode);
			// For size-to-fit in paginated mode with a single-column body, layout uses the body
			// width with zero side margins. _pageInfo, however, keeps the full page size and
			// margins, and these drive the page size and the hatching.
			if (config.SizeToFit && _paginatedMode && report.Body.Columns == 1)
			{
				Settings settings = new Settings(_config)
				{
					SizeToFit = false
				};
				_pageInfo = CreatePageInfo(_report, settings, _paginatedMode);
			}
			else
			{
				_pageInfo = targetDevice.PageInfo;
			}
			// Uses the report's own fonts factory service when it has one, else the shared
			// instance. The same factory reaches every page task and the replay.
			IFontsFactory fontsFactory = (report.GetService(typeof(IFontsFactory)) as IFontsFactory) ?? FontsFactory.Instance;
			LayoutTree = GetLayoutTree(report, targetDevice, new TextMetricsProvider(fontsFactory, usePrinterMetrics: true));
			if (LayoutTree == null)
			{
				throw new Exception("Failed to generate layout tree for report. Rendering is canceled");
			}
			// These three fields must exist before DrawPages, because the page tasks read them.
			_evalMessageInfo = new EvalMessageInfo(LayoutTree.EvaluationMessage, enableAcceleratorConverting: true, _report.EvaluationPosition);
			_bookmarkService = new BookmarkService(LayoutTree.MetadataDictionary, _report.StartPageNumber);
			_document = new DrawingDocument(_bookmarkService);
			DrawPages(fontsFactory);
		}

		private Task<Page> GetLayoutPageAsync(ILayoutPage layoutPage, IFontsFactory fonts)
		{
			// Runs on the thread pool, so several pages may be recorded at once while sharing
			// _document and _bookmarkService.
			return Task.Run(() => RenderLayoutPage(layoutPage, fonts));
		}

		/// <summary>
		/// Records one page and wraps it in a Page. An exception during recording or data
		/// collection is not thrown here. Instead, the returned Page throws a "Rendering error"
		/// that wraps it when drawn, and has no data items, so GetPage still gets a page of the
		/// right size.
		/// </summary>
		private Page RenderLayoutPage(ILayoutPage layoutPage, IFontsFactory fonts)
		{
			IDrawingPage page = _document.AddPage();
			SizeF pageSizeTwips = GetPageSizeTwips(layoutPage);
			try
			{
				using (IMetaDrawingCanvas canvas = page.CreateCanvas())
				{
					// Recorded for all device kinds; the actual kind is passed in later, when the
					// Page is drawn.
					RenderPage(TargetDeviceKind.All, canvas, new TextMetricsProvider(fonts, usePrinterMetrics: true), layoutPage, _evalMessageInfo);
				}
				return new Page(delegate (Graphics g, TargetDeviceKind deviceKind)
				{
					RenderPageToGraphics(g, page, deviceKind, fonts);
				}, pageSizeTwips, page.Interactivity, GetPageData(layoutPage).ToList().AsReadOnly());
			}
			catch (Exception ex)
			{
				return new Page(delegate
				{
					throw new Exception("Rendering error", ex);
				}, pageSizeTwips, page.Interactivity, new IPageDataItem[0]);
			}
		}

		private void RenderPageToGraphics(Graphics g, IDrawingPage page, TargetDeviceKind deviceKind, IFontsFactory fonts)
		{
			g.TwipsUnit();
			IDrawingCanvas canvas = GraphicsCanvasFactory.Create(g, null, null, fonts);
			// Disposes the canvas only if it implements IDisposable.
			using (canvas as IDisposable)
			{
				page.Render(canvas, deviceKind);
			}
		}

		/// <summary>
		/// Queues pages one at a time in layout order. After each is queued, PageReady receives its
		/// zero-based index (the third page gets 2), even though that page may still be rendering.
		/// If a handler sets Cancel, no further layout pages are taken.
		/// </summary>
		private void DrawPages(IFontsFactory fonts)
		{
			foreach (ILayoutPage page in LayoutTree.Pages)
			{
				Task<Page> layoutPageAsync = GetLayoutPageAsync(page, fonts);
				_pages.Add(layoutPageAsync);
				RenderingPageEventArgs renderingPageEventArgs = new RenderingPageEventArgs(_pages.Count - 1);
				this.PageReady?.Invoke(this, renderingPageEventArgs);
				if (renderingPageEventArgs.Cancel)
				{
					break;
				}
			}
		}
		/// <summary>
		/// Keeps only areas that have content and either have no report item or have one that is
		/// not hidden and is visible on screen. An area whose owner has a text renderer becomes a
		/// text item with its rendered string. Otherwise, an acceptable image owner becomes an
		/// image item with the detached area, and anything else is dropped.
		/// </summary>
		private static IEnumerable<IPageDataItem> GetPageData(ILayoutPage layoutPage)
		{
			return from area in layoutPage.GetAllAreas()
						 where area.ContentRange != null && (area.ReportItem == null || (!area.ReportItem.Hidden && area.ReportItem.TargetDevice.IsVisible(TargetDeviceKind.Screen)))
						 let owner = area.ContentRange.Owner
						 let textRenderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(owner)
						 select textRenderer != null
							 ? PageDataItem.CreateText(area.GetRectangleF(), textRenderer.RenderToString(area.ContentRange.Owner))
							 : (LayoutAreaImageItem.Acceptable(owner) ? PageDataItem.CreateImage(area.GetRectangleF(), area.Detach()) : null) into item
						 where item != null
						 select item;
		}

		/// <summary>
		/// Gets a number of the rendered pages. (Number increases while async rendering.)
		/// </summary>
		/// <example>
		///  <code>
		///  //This example shows the range of the page numbers for displaying
		///  int firstPageNumber = 0;
		///  
		///  if (endlessReport.RenderedPagesCount > 1)
		///  {
		///      firstPageNumber = endlessReport.RenderedPagesCount - 1;
		///  }
		///  int endPageNumber = endlessReport.RenderedPagesCount;
		///  </code>
		/// </example>
		public int RenderedPagesCount => _pages.Count;

		/// <summary>
		/// Returns the page object by its number.
		/// </summary>
		/// <param name="pageIndex">Number of the page.</param>
		/// <returns>Returns the <see cref="T:GrapeCity.QuaveRen.Extensibility.Rendering.IGraphicsPage" /> object.</returns>
		/// <exception cref="T:System.InvalidOperationException"><b>InvalidOperationException</b> is thrown if <see cref="T:GrapeCity.QuaveRen.Extensibility.Layout.IReportLayout" /> object is null, i.e. Render() method was not called.</exception>
		/// <exception cref="T:System.ArgumentOutOfRangeException"><b>ArgumentOutOfRangeException</b> is thrown if the pageIndex is less than 0 or more than the quantity of the rendered pages.</exception>
		public IGraphicsPage GetPage(int pageIndex)
		{
			if (LayoutTree == null)
			{
				throw new InvalidOperationException("Call Render method before.");
			}
			if (pageIndex < 0 || pageIndex >= _pages.Count)
			{
				throw new ArgumentOutOfRangeException("pageIndex");
			}
			// Result blocks until that page's task has finished.
			return _pages[pageIndex].Result;
		}

		/// <summary>
		/// Builds a per-page target device for the requested kind with native images enabled, then
		/// renders the layout page. If FillMargins is set, it hatches the margins afterwards, so
		/// the hatch covers anything drawn there.
		/// </summary>
		private void RenderPage(TargetDeviceKind device, IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, ILayoutPage page, EvalMessageInfo evalMessageInfo)
		{
			Settings config = new Settings(_config)
			{
				Target = device
			};
			TargetDevice target = CreateTargetDevice(_report, config, _paginatedMode);
			target.AddFeature(Features.NativeImages, new DeviceCapabilities(supported: true));
			Renderer.RenderPage(new GraphicsRenderContext(target, canvas, metricsProvider, RenderersFactory.Instance, _bookmarkService, evalMessageInfo, true, true, true), page);
			SupportedPageInfo supportedPageInfo = _pageInfo;
			if (config.FillMargins & (supportedPageInfo != null))
			{
				Color color = Color.FromKnownColor(System.Drawing.KnownColor.ControlDarkDark);
				Color color2 = Color.White;
				BrushEx brush = canvas.CreateHatchBrush(HatchStyleEx.BackwardDiagonal, Color.FromArgb(color.A, color.R, color.G, color.B), Color.FromArgb(color2.A, color2.R, color2.G, color2.B));
				// With a 12240 by 15840 twip page and 1440 twip margins, the strips are: top (0,
				// 0, 12240, 1440), left (0, 1440, 1440, 14400), bottom (1440, 14400, 10800, 1440)
				// and right (10800, 1440, 1440, 12960). They do not overlap.
				canvas.FillRectangle(brush, new RectangleF(0f, 0f, supportedPageInfo.Width, supportedPageInfo.TopMargin));
				canvas.FillRectangle(brush, new RectangleF(0f, supportedPageInfo.TopMargin, supportedPageInfo.LeftMargin, supportedPageInfo.Height - supportedPageInfo.TopMargin));
				canvas.FillRectangle(brush, new RectangleF(supportedPageInfo.LeftMargin, supportedPageInfo.Height - supportedPageInfo.BottomMargin, supportedPageInfo.Width - supportedPageInfo.LeftMargin, supportedPageInfo.BottomMargin));
				canvas.FillRectangle(brush, new RectangleF(supportedPageInfo.Width - supportedPageInfo.RightMargin, supportedPageInfo.TopMargin, supportedPageInfo.RightMargin, supportedPageInfo.Height - supportedPageInfo.TopMargin - supportedPageInfo.BottomMargin));
			}
		}

		/// <summary>
		/// Gets the page size by its number.
		/// </summary>
		/// <param name="pageIndex">Number of the page.</param>
		/// <returns><see cref="T:System.Drawing.Size" /> object which represents a page size in pixels.</returns>
		public SizeF GetPageSize(int pageIndex)
		{
			// Unlike GetPage, this returns an empty size instead of throwing when Render has not
			// run or the index is out of range.
			if (LayoutTree == null || pageIndex < 0 || pageIndex >= _pages.Count)
			{
				return default(SizeF);
			}
			Task<Page> task = _pages[pageIndex];
			if (_paginatedMode && task == null)
			{
				return default(SizeF);
			}
			// Blocks on the page's task. A 12240-twip width becomes 816 pixels at 96 DPI.
			System.Drawing.SizeF size = task.Result.Size;
			return new SizeF((float)TwipsToPixels(size.Width, 96f), (float)TwipsToPixels(size.Height, 96f));
		}

		/// <summary>
		/// In paginated mode, the width comes from _pageInfo, and so does the height unless the
		/// report is AutoHeight. In every other case the layout page's own size is used.
		/// </summary>
		private SizeF GetPageSizeTwips(ILayoutPage page)
		{
			if (_paginatedMode && page == null)
			{
				return default(SizeF);
			}
			float width = _paginatedMode ? _pageInfo.Width : page.Width;
			float height = (_paginatedMode && !_autoHeight) ? _pageInfo.Height : page.Height;
			return new SizeF(width, height);
		}

		private static int TwipsToPixels(float twips, float dpi)
		{
			// There are 1440 twips per inch. Convert.ToInt32 rounds to the nearest integer, and
			// halves go to the even one.
			return Convert.ToInt32(twips * dpi / 1440f);
		}

		private static TargetDevice CreateTargetDevice(IReport report, Settings config, bool isPaginated)
		{
			if (report == null)
			{
				throw new ArgumentNullException("report");
			}
			// The Interactivity setting chooses Basic or None. When Header or Footer is set, that
			// feature is registered on the device as unsupported.
			TargetDevice module = new TargetDevice(config.Target, config.Interactivity ? InteractivityType.Basic : InteractivityType.None, CreatePageInfo(report, config, isPaginated), isPaginated, config.ProfessionalEdition);
			if (config.Header)
			{
				module.AddFeature(Features.FeatureHeader, new DeviceCapabilities(supported: false));
			}
			if (config.Footer)
			{
				module.AddFeature(Features.FeatureFooter, new DeviceCapabilities(supported: false));
			}
			return module;
		}

		/// <summary>
		/// Starts from the report's page size. A custom width or height string replaces it only if
		/// it parses to a valid length; an invalid one is traced and the report value is kept.
		/// </summary>
		private static SupportedPageInfo CreatePageInfo(IReport report, Settings config, bool isPaginated)
		{
			string text = config.PageWidth;
			string text2 = config.PageHeight;
			Length pageWidth = report.PageWidth;
			Length pageHeight = report.PageHeight;
			float num = pageWidth.ToTwips();
			float num2 = pageHeight.ToTwips();
			if (!string.IsNullOrEmpty(text))
			{
				Length length = (Length)text;
				if (length.IsValid)
				{
					num = length.ToTwips();
				}
				else
				{
					Trace.TraceError("Failed to apply custom page width, will use width from report");
				}
			}
			if (!string.IsNullOrEmpty(text2))
			{
				Length length2 = (Length)text2;
				if (length2.IsValid)
				{
					num2 = length2.ToTwips();
				}
				else
				{
					Trace.TraceError("Failed to apply custom page height, will use width from report");
				}
			}
			// Swaps width and height without a temporary, after any custom sizes are applied. With
			// 12240 and 15840, num becomes 28080, num2 becomes 12240, and then num becomes 15840.
			if (config.Landscape)
			{
				num += num2;
				num2 = num - num2;
				num -= num2;
			}
			// Each margin is the valid custom value or else the report margin, truncated to whole
			// twips.
			int margin = GetMargin(config.MarginLeft, report.LeftMargin.ToTwips(), "Left");
			int margin2 = GetMargin(config.MarginRight, report.RightMargin.ToTwips(), "Right");
			int margin3 = GetMargin(config.MarginTop, report.TopMargin.ToTwips(), "Top");
			int margin4 = GetMargin(config.MarginBottom, report.BottomMargin.ToTwips(), "Bottom");
			float num3 = report.Width.ToTwips();
			// Width and height are rounded up to whole twips.
			var supportedPageInfo = new SupportedPageInfo((int)Math.Ceiling(num), (int)Math.Ceiling(num2), margin, margin3, margin2, margin4);
			// Size-to-fit uses the report body width with zero side margins. The height stays the
			// page height computed above, with the custom height and the landscape swap.
			if (config.SizeToFit && report.Body.Columns == 1)
			{
				supportedPageInfo = new SupportedPageInfo((int)Math.Ceiling(num3), (int)Math.Ceiling(num2), 0, margin3, 0, margin4);
			}
			return supportedPageInfo;
		}

		private static IReportLayout GetLayoutTree(IReport report, ITargetDevice targetDevice, ITextMetricsProvider metricsProvider)
		{
			LayoutInfo info = new LayoutInfo(report, targetDevice, metricsProvider);
			return ((ILayoutEngineFactory)report.GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine().BuildReportLayout(info);
		}

		private static int GetMargin(string margin, float reportMargin, string marginPos)
		{
			Length length = (Length)margin;
			if (length.IsValid)
			{
				return (int)length.ToTwips();
			}
			return (int)reportMargin;
		}

		/// <summary>
		/// A typed view of the settings collection. DeserializeSettings overwrites the constructor
		/// defaults, so a missing key gives false for flags (Pagination included), null for strings
		/// and Screen for Target.
		/// </summary>
		private class Settings
		{
			public TargetDeviceKind Target;

			public bool Header;

			public bool Footer;

			public bool Pagination;

			public string MarginLeft;

			public string MarginTop;

			public string MarginRight;

			public string MarginBottom;

			public string PageHeight;

			public string PageWidth;

			public bool SizeToFit;

			public bool Landscape;

			public bool ProfessionalEdition;

			public bool Interactivity;

			public bool FillMargins;

			public Settings()
			{
				MarginLeft = "";
				MarginTop = "";
				MarginRight = "";
				MarginBottom = "";
				SizeToFit = false;
				Pagination = true;
			}

			public Settings(NameValueCollection settings)
				: this()
			{
				DeserializeSettings(settings);
			}

			private void DeserializeSettings(NameValueCollection settings)
			{
				Pagination = ReadBool(settings[InternalConstants.Pagination]);
				MarginLeft = settings[InternalConstants.MarginLeft];
				MarginTop = settings[InternalConstants.MarginTop];
				MarginRight = settings[InternalConstants.MarginRight];
				MarginBottom = settings[InternalConstants.MarginBottom];
				PageWidth = settings[InternalConstants.PageWidth];
				PageHeight = settings[InternalConstants.PageHeight];
				SizeToFit = ReadBool(settings[InternalConstants.SizeToFit]);
				string text = settings[InternalConstants.Target];
				// A non-empty Target must name a TargetDeviceKind member, or Enum.Parse throws.
				Target = ((!string.IsNullOrEmpty(text)) ? ((TargetDeviceKind)Enum.Parse(typeof(TargetDeviceKind), text)) : TargetDeviceKind.Screen);
				Interactivity = ReadBool(settings[InternalConstants.Interactivity]);
				ProfessionalEdition = ReadBool(settings["ProfessionalEdition"]);
				Header = ReadBool(settings[InternalConstants.Header]);
				Footer = ReadBool(settings[InternalConstants.Footer]);
				// Landscape changes only when Orientation is present, and only the exact text
				// "Landscape" turns it on.
				if (!string.IsNullOrEmpty(settings[InternalConstants.Orientation]))
				{
					Landscape = (settings[InternalConstants.Orientation] == "Landscape");
				}
				FillMargins = ReadBool(settings[InternalConstants.FillMargins]);
			}

			private static bool ReadBool(string txt)
			{
				// The match ignores case: "TRUE" and "On" read as true, while null, "yes" or "1"
				// read as false.
				return StringComparer.InvariantCultureIgnoreCase.Equals(txt, bool.TrueString) || StringComparer.InvariantCultureIgnoreCase.Equals(txt, "on");
			}
		}

		private static class InternalConstants
		{
			public const string ProfessionalEdition = "ProfessionalEdition";

			public static readonly string Target = "Target";

			public static readonly string Pagination = "Pagination";

			public static readonly string Header = "Header";

			public static readonly string Footer = "Footer";

			public static readonly string Interactivity = "Interactivity";

			public static readonly string Orientation = "Orientation";

			public static readonly string PageWidth = "PageWidth";

			public static readonly string PageHeight = "PageHeight";

			public static readonly string MarginTop = "MarginTop";

			public static readonly string MarginBottom = "MarginBottom";

			public static readonly string MarginLeft = "MarginLeft";

			public static readonly string MarginRight = "MarginRight";

			public static readonly string SizeToFit = "SizeToFit";

			public static readonly string FillMargins = "FillMargins";
		}
	}
}
