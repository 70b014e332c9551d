/*
 * Lays out a report into pages and then draws single pages onto a GDI+ Graphics surface. Render
 * copies the caller's settings, builds a target device and page geometry from them, and runs the
 * report's layout engine; each time the engine invokes the callback, the PageReady event is raised
 * so a handler can stop layout. RenderPage needs the layout tree that Render produced; it rebuilds
 * a target device for the requested device kind, draws the page in twips and can hatch the
 * margins. GetPageSize turns a page's twip size into screen pixels, and all of these share
 * _config, _report, _pageInfo, _paginatedMode and LayoutTree.
 */
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Viewer.Win.Tools;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	internal class GraphicsRenderingExtension : IImageRenderingExtension
	{
		/// <summary>
		/// Copy of the caller's settings taken in Render; every Settings object is parsed again
		/// from it, so RenderPage sees the same options that layout used.
		/// </summary>
		NameValueCollection _config;
		/// <summary>
		/// Page size and margins in twips, read by GetPageSize and by the margin hatching; it can
		/// differ from the geometry used for layout when SizeToFit applies.
		/// </summary>
		SupportedPageInfo _pageInfo;
		bool _paginatedMode;
		private IReport _report;
		private readonly FontsFactory _fontsFactory;
		private readonly ITextMetricsProvider _metricsProvider;

		/// <summary>
		/// Key names looked up in the settings collection by Settings.
		/// </summary>
		private static class InternalConstants
		{
			public static readonly string Target;
			public static readonly string Pagination;
			public static readonly string Header;
			public static readonly string Footer;
			public static readonly string Interactivity;
			public static readonly string Orientation;
			public static readonly string PageWidth;
			public static readonly string PageHeight;
			public static readonly string MarginTop;
			public static readonly string MarginBottom;
			public static readonly string MarginLeft;
			public static readonly string MarginRight;
			public static readonly string SizeToFit;
			public static readonly string FillMargins;
			public const string ProfessionalEdition = "ProfessionalEdition";

			static InternalConstants()
			{
				Target = "Target";
				Pagination = "Pagination";
				Header = "Header";
				Footer = "Footer";
				Interactivity = "Interactivity";
				Orientation = "Orientation";
				PageWidth = "PageWidth";
				PageHeight = "PageHeight";
				MarginTop = "MarginTop";
				MarginBottom = "MarginBottom";
				MarginLeft = "MarginLeft";
				MarginRight = "MarginRight";
				SizeToFit = "SizeToFit";
				FillMargins = "FillMargins";
			}
		}

		#region Settings

		private class Settings
		{
			public Settings()
			{
				// Only the parameterless constructor keeps these defaults. The collection
				// constructor overwrites every field, so a missing Pagination key ends as false
				// and a missing margin key ends as null.
				MarginLeft = MarginTop = MarginRight = MarginBottom = string.Empty;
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
				// A missing key yields null, which ReadBool reads as false.
				Pagination = ReadBool(settings[InternalConstants.Pagination]);
				MarginLeft = settings[InternalConstants.MarginLeft];
				MarginTop = settings[InternalConstants.MarginTop];
				MarginRight = settings[InternalConstants.MarginRight];
				MarginBottom = settings[InternalConstants.MarginBottom];
				PageWidth = settings[InternalConstants.PageWidth];
				PageHeight = settings[InternalConstants.PageHeight];
				SizeToFit = ReadBool(settings[InternalConstants.SizeToFit]);

				// Enum.Parse matches the exact member name and throws ArgumentException on an
				// unknown name; an empty or missing value falls back to Screen.
				string val = settings[InternalConstants.Target];
				Target = !string.IsNullOrEmpty(val)
							 ? (TargetDeviceKind)Enum.Parse(typeof(TargetDeviceKind), val)
							 : TargetDeviceKind.Screen;

				Interactivity = ReadBool(settings[InternalConstants.Interactivity]);
				ProfessionalEdition = ReadBool(settings["ProfessionalEdition"]);
				Header = ReadBool(settings[InternalConstants.Header]);
				Footer = ReadBool(settings[InternalConstants.Footer]);
				// Landscape changes only when an Orientation value is given; any value other than
				// exactly "Landscape" sets portrait.
				if (!string.IsNullOrEmpty(settings[InternalConstants.Orientation]))
				{
					Landscape = settings[InternalConstants.Orientation] == "Landscape";
				}
				FillMargins = ReadBool(settings[InternalConstants.FillMargins]);
			}

			/// <summary>
			/// True only for "true" or "on" in any letter case; null, "1", "yes" and everything
			/// else read as false.
			/// </summary>
			private static bool ReadBool(string txt)
			{
				return StringComparer.InvariantCultureIgnoreCase.Equals(txt, bool.TrueString)
					   || StringComparer.InvariantCultureIgnoreCase.Equals(txt, "on");
			}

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
		}

		#endregion

		public GraphicsRenderingExtension()
		{
			_fontsFactory = FontsFactory.Instance;
			_metricsProvider = new TextMetricsProvider(_fontsFactory, true);
		}

		public ILayoutTree LayoutTree { get; private set; }

		public event RenderingPageEventHandler PageReady;

		/// <summary>
		/// The layout engine receives this as its callback. Returning false asks it to stop, and
		/// with no PageReady subscriber layout always continues. LayoutTree is captured on the
		/// first notification, so a handler can reach the partial tree before BuildLayout returns.
		/// </summary>
		bool PageNotificationCallback(LayoutState state)
		{
			if (PageReady != null)
			{
				if (LayoutTree == null)
					LayoutTree = state.LayoutTree;

				RenderingPageEventArgs eventArgs = new RenderingPageEventArgs(state.LastPage);
				PageReady(this, eventArgs);

				return !eventArgs.Cancel;
			}

			return true;
		}

		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			_report = report ?? throw new ArgumentNullException(nameof(report));
			// The collection is copied so that later changes by the caller don't alter the options
			// used by RenderPage.
			_config = settings != null ? new NameValueCollection(settings) : new NameValueCollection();
			Render(report);
		}

		public void Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection());
		}

		void Render(IReport report)
		{
			Settings settings = new Settings(_config);
			_paginatedMode = settings.Pagination;
			TargetDevice targetDevice = CreateTargetDevice(report, settings, _paginatedMode);
			
			// With size-to-fit, pagination and a single body column, layout uses the report width
			// with no side margins, but _pageInfo is rebuilt without SizeToFit. For example, a 6
			// in report on an 8.5 in page lays out at 8640 twips wide, while GetPageSize and the
			// hatching use 12240.
			if (settings.SizeToFit && _paginatedMode && report.Body.Columns == 1)
			{
				Settings disabledSizeToFitSettings = new Settings(_config) { SizeToFit = false };
				_pageInfo = CreatePageInfo(_report, disabledSizeToFitSettings, _paginatedMode);
			}
			else
				_pageInfo = targetDevice.PageInfo;

			// The return value replaces any tree captured earlier by the callback.
			LayoutTree = GetLayoutTree(report, targetDevice, _metricsProvider, PageNotificationCallback);
			if (LayoutTree == null)
				throw new Exception("Failed to generate layout tree for report. Rendering is canceled");
		}

		public void RenderPage(Graphics graphics, int pageIndex, TargetDeviceKind device)
		{
			if (graphics == null)
				throw new ArgumentException(nameof(graphics));

			// Pages exist only after Render has built the layout tree.
			if (LayoutTree == null)
				throw new InvalidOperationException("Call Render method before.");

			if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
				throw new ArgumentOutOfRangeException(nameof(pageIndex));

			EvalMessageInfo evalMessageInfo = new EvalMessageInfo(LayoutTree.EvaluationMessage, true, _report.EvaluationPosition);
			ILayoutPage page = LayoutTree[pageIndex];

			// Page coordinates are in twips (see the 1440 divisor in TwipsToPixels); the graphics
			// unit is switched before the canvas wraps it so drawing lines up.
			graphics.TwipsUnit();
			var canvas = GraphicsCanvasFactory.Create(graphics, fontsFactory: _fontsFactory);

			// The canvas is disposed only if it implements IDisposable; the caller's Graphics
			// stays with the caller.
			using (canvas as IDisposable)
			{
				RenderPage(device, canvas, _metricsProvider, page, evalMessageInfo);
			}
		}

		/// <summary>
		/// Settings are parsed again and the target kind is replaced by the requested device, so
		/// one layout can be drawn for screen or print. NativeImages is enabled only for drawing,
		/// not for layout. Bookmarks are resolved only when the layout produced a metadata
		/// dictionary.
		/// </summary>
		void RenderPage(TargetDeviceKind device, IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, ILayoutPage page, EvalMessageInfo evalMessageInfo)
		{
			Settings settings = new Settings(_config);
			settings.Target = device;

			var targetDevice = CreateTargetDevice(_report, settings, _paginatedMode);
			targetDevice.AddFeature(Features.NativeImages, new DeviceCapabilities(true));

			GraphicsRenderContext renderContext = new GraphicsRenderContext(
				targetDevice,
				canvas,
				metricsProvider,
				RenderersFactory.Instance,
				LayoutTree.MetadataDictionary != null
					? new BookmarkService(LayoutTree.MetadataDictionary, _report.StartPageNumber)
					: null, evalMessageInfo);

			Renderer.RenderPage(renderContext, page);

			var pageInfo = _pageInfo;
			// Draws four non-overlapping strips. With Width 12240, Height 15840 and 1440 margins:
			// top (0,0,12240,1440), left (0,1440,1440,14400), bottom (1440,14400,10800,1440),
			// right (10800,1440,1440,12960).
			if (settings.FillMargins && pageInfo != null)
			{
				var brushLayoutColor = Color.FromKnownColor(KnownColor.ControlDarkDark);
				var brushDocumentColor = Color.White;
				var hatchBrush = canvas.CreateHatchBrush(
					HatchStyleEx.BackwardDiagonal,
					Color.FromArgb(brushLayoutColor.A, brushLayoutColor.R, brushLayoutColor.G, brushLayoutColor.B),
					Color.FromArgb(brushDocumentColor.A, brushDocumentColor.R, brushDocumentColor.G, brushDocumentColor.B));
				// Draws the outside margins
				canvas.FillRectangle(hatchBrush, new RectangleF(0, 0, pageInfo.Width, pageInfo.TopMargin));
				canvas.FillRectangle(hatchBrush, new RectangleF(0, pageInfo.TopMargin, pageInfo.LeftMargin, pageInfo.Height - pageInfo.TopMargin));
				canvas.FillRectangle(hatchBrush, new RectangleF(pageInfo.LeftMargin, pageInfo.Height - pageInfo.BottomMargin, pageInfo.Width - pageInfo.LeftMargin, pageInfo.BottomMargin));
				canvas.FillRectangle(hatchBrush, new RectangleF(pageInfo.Width - pageInfo.RightMargin, pageInfo.TopMargin, pageInfo.RightMargin, pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin));
			}
		}

		/// <summary>
		/// Returns an empty size instead of throwing when there is no layout or the index is out of
		/// range. In paginated mode every page reports the stored page size; otherwise each page
		/// reports its own layout size.
		/// </summary>
		public SizeF GetPageSize(int pageIndex)
		{
			if (LayoutTree == null)
				return new SizeF();
			if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
				return new SizeF();

			var page = LayoutTree[pageIndex];

			if (_paginatedMode && page == null)
				return new SizeF();

			float w, h;
			if (_paginatedMode)
			{
				w = (float)_pageInfo.Width;
			}
			else
			{
				w = (float)page.Width;
			}
			h = _paginatedMode ? (float)_pageInfo.Height : (float)page.Height;

			return new SizeF(TwipsToPixels(w, Drawing.Gdi.SafeGraphics.HorizontalResolution), TwipsToPixels(h, Drawing.Gdi.SafeGraphics.VerticalResolution));
		}

		/// <summary>
		/// There are 1440 twips per inch, and Convert.ToInt32 rounds to the nearest integer, with
		/// ties to even. For example, 12240 twips at 96 dpi gives 816 pixels.
		/// </summary>
		static int TwipsToPixels(float twips, float dpi)
		{
			return Convert.ToInt32(twips * dpi / 1440);
		}

		/// <summary>
		/// Interactivity selects Additive rather than Base. The Header and Footer settings each add
		/// a feature with a false capability flag.
		/// </summary>
		static TargetDevice CreateTargetDevice(IReport report, Settings config, bool isPaginated)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));

			var targetDevice = new TargetDevice(
				config.Target,
				config.Interactivity ? InteractivityType.Additive : InteractivityType.Base,
				CreatePageInfo(report, config, isPaginated),
				isPaginated, config.ProfessionalEdition);
			
			if (config.Header)
				targetDevice.AddFeature(Features.FeatureHeader, new DeviceCapabilities(false));
			if (config.Footer)
				targetDevice.AddFeature(Features.FeatureFooter, new DeviceCapabilities(false));
			return targetDevice;
		}

		/// <summary>
		/// A custom width or height string overrides the report's value when it parses as a valid
		/// Length; otherwise the error is traced and the report value is kept.
		/// </summary>
		static SupportedPageInfo CreatePageInfo(IReport report, Settings config, bool isPaginated)
		{
			var w = config.PageWidth;
			var h = config.PageHeight;

			var pgWidth = report.PageWidth.ToTwips();
			var pgHeight = report.PageHeight.ToTwips();

			if (!string.IsNullOrEmpty(w))
			{
				// The string is converted implicitly to Length; IsValid tells whether it parsed.
				Length lw = w;
				if (lw.IsValid)
					pgWidth = lw.ToTwips();
				else
					Trace.TraceError("Failed to apply custom page width, will use width from report");
			}

			if (!string.IsNullOrEmpty(h))
			{
				Length lh = h;
				if (lh.IsValid)
					pgHeight = lh.ToTwips();
				else
					Trace.TraceError("Failed to apply custom page height, will use width from report");
			}


			// Swaps width and height without a temporary. With w=12240 and h=15840: w becomes
			// 28080, h becomes 12240, then w becomes 15840.
			if (config.Landscape)
			{
				pgWidth = pgWidth + pgHeight;
				pgHeight = pgWidth - pgHeight;
				pgWidth = pgWidth - pgHeight;
			}

			// Each margin uses its setting when that parses, otherwise the report margin. Margins
			// are truncated to whole twips, while page sizes below are rounded up.
			int marginLeft = GetMargin(config.MarginLeft, (float)report.LeftMargin.ToTwips(), "Left");
			int marginRight = GetMargin(config.MarginRight, (float)report.RightMargin.ToTwips(), "Right");
			int marginTop = GetMargin(config.MarginTop, (float)report.TopMargin.ToTwips(), "Top");
			int marginBottom = GetMargin(config.MarginBottom, (float)report.BottomMargin.ToTwips(), "Bottom");

			// Ceiling rounds fractional twips up, so 12240.4 becomes 12241.
			var pageInfo = new SupportedPageInfo(
				(int)Math.Ceiling(pgWidth),
				(int)Math.Ceiling(pgHeight),
				marginLeft,
				marginTop,
				marginRight,
				marginBottom);

			// SizeToFit only applies to single-column bodies. It replaces the page width with the
			// report width and drops the left and right margins. The height stays the page
			// height computed above, including any custom height and Landscape.
			if (config.SizeToFit && report.Body.Columns == 1)
			{
				var width = report.Width.ToTwips();
				pageInfo = new SupportedPageInfo(
					(int)Math.Ceiling(width),
					(int)Math.Ceiling(pgHeight),
					0,
					marginTop,
					0,
					marginBottom);
			}

			return pageInfo;
		}

		static ILayoutTree GetLayoutTree(IReport report, ITargetDevice targetDevice, ITextMetricsProvider metricsProvider,
			LayoutNotificationCallback callback)
		{
			LayoutInfo layoutInfo = new LayoutInfo(report, targetDevice, metricsProvider, callback);

			// The layout engine comes from a factory that the report supplies as a service; the
			// callback passed in LayoutInfo is how page notifications reach
			// PageNotificationCallback.
			var layoutEngine = ((ILayoutEngineFactory)report.GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine();
			return layoutEngine.BuildLayout(layoutInfo);
		}

		/// <summary>
		/// Falls back to the report margin, with a trace warning naming the side, when the text is
		/// not a valid Length. Both paths truncate to whole twips; for example, "0.5in" gives 720.
		/// </summary>
		static int GetMargin(string margin, float reportMargin, string marginPos)
		{
			Length m = margin;
			if (m.IsValid)
				return (int)m.ToTwips();
			Trace.TraceWarning("Unable to use custom {0} margin. Will use value from report.", marginPos);
			return (int)reportMargin;
		}
	}
}
