/*
 * Renders a report page by page onto GDI+ surfaces for the Windows viewer and reports page sizes
 * in screen pixels. Render copies the caller's settings into _config, parses them through
 * Settings, builds a TargetDevice and page geometry, and runs the report's layout engine, which
 * calls PageNotificationCallback for each finished page so PageReady subscribers can show pages
 * early or cancel. Render must be called first, because RenderPage and GetPageSize depend on
 * LayoutTree, _report, _pageInfo and _paginatedMode. RenderPage rebuilds the device for the
 * requested target, draws one laid-out page and can hatch the margins.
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
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Viewer.Win.Tools;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    // ReSharper disable once InconsistentNaming
    internal class GraphicsRenderingExtension : IImageRenderingExtension, IRenderingExtensionInternal
    {
        /// <summary>
        /// Converts twips to whole pixels at 1440 twips per inch; for example, 12240 twips at 96
        /// dpi gives 12240 * 96 / 1440 = 816, and Convert.ToInt32 rounds any fraction to the
        /// nearest integer.
        /// </summary>
        private static int TwipsToPixels(float twips, float dpi)
        {
            return Convert.ToInt32(twips * dpi / 1440f);
        }

        /// <summary>
        /// Holds the keys that Settings looks up in the rendering settings collection; lookups on a
        /// NameValueCollection ignore case.
        /// </summary>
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

        /// <summary>
        /// Typed view of the string settings, rebuilt from _config by Render and by each RenderPage
        /// call.
        /// </summary>
        private class Settings
        {
            public Settings()
            {
                MarginLeft = "";
                MarginTop = "";
                MarginRight = "";
                MarginBottom = "";
                SizeToFit = false;
                // Only the parameterless constructor keeps this value, because DeserializeSettings
                // overwrites Pagination with ReadBool, and a missing key reads as false.
                Pagination = true; // default
            }

            public Settings(NameValueCollection settings)
                : this()
            {
                DeserializeSettings(settings);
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

            /// <summary>
            /// Any boolean key that is missing or not "true"/"on" becomes false, and a missing size
            /// or margin key leaves that field null.
            /// </summary>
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
                var tempTarget = settings[InternalConstants.Target];
                // A missing Target defaults to Paper. An unknown name makes Enum.Parse throw,
                // and the match is case-sensitive.
                Target = !string.IsNullOrEmpty(tempTarget) ? (TargetDeviceKind)Enum.Parse(typeof(TargetDeviceKind), tempTarget) : TargetDeviceKind.Paper;
                Interactivity = ReadBool(settings[InternalConstants.Interactivity]);
                ProfessionalEdition = ReadBool(settings[InternalConstants.ProfessionalEdition]);
                Header = ReadBool(settings[InternalConstants.Header]);
                Footer = ReadBool(settings[InternalConstants.Footer]);
                // Landscape changes only when Orientation is present, and it becomes true only for
                // the exact text "Landscape".
                if (!string.IsNullOrEmpty(settings[InternalConstants.Orientation]))
                    Landscape = settings[InternalConstants.Orientation] == "Landscape";

                FillMargins = ReadBool(settings[InternalConstants.FillMargins]);
            }

            /// <summary>
            /// Accepts "true" or "on" in any case; every other value, including null, gives false.
            /// </summary>
            private static bool ReadBool(string txt)
            {
                return StringComparer.InvariantCultureIgnoreCase.Equals(txt, bool.TrueString) ||
                       StringComparer.InvariantCultureIgnoreCase.Equals(txt, "on");
            }
        }

        /// <summary>
        /// A private copy of the settings passed to Render, so later changes to the caller's
        /// collection have no effect on page rendering.
        /// </summary>
        private NameValueCollection _config;
        /// <summary>
        /// Page geometry in twips that GetPageSize and the margin hatching use; with size-to-fit it
        /// keeps the page size without size-to-fit, not the narrowed device page.
        /// </summary>
        private SupportedPageInfo _pageInfo;
        private readonly FontsFactory _fontsFactory;
        private readonly ITextMetricsProvider _metricsProvider;
        private bool _paginatedMode;
        private IReport _report;

        public GraphicsRenderingExtension()
        {
            _fontsFactory = FontsFactory.Instance;
            _metricsProvider = new TextMetricsProvider(_fontsFactory, true);
        }

        public ILayoutTree LayoutTree { get; private set; }

        public event RenderingPageEventHandler PageReady;

        /// <summary>
        /// The layout engine calls this as pages are completed, so LayoutTree is captured from the
        /// first notification and is available to handlers before BuildLayout returns. Returning
        /// false, when a handler sets Cancel, asks layout to stop; with no subscribers, layout
        /// always continues.
        /// </summary>
        private bool PageNotificationCallback(LayoutState state)
        {
            if (PageReady != null)
            {
                if (LayoutTree == null)
                    LayoutTree = state.LayoutTree;
                
                var args = new RenderingPageEventArgs(state.LastPage);
                PageReady(this, args);
                return !args.Cancel;
            }

            return true;
        }

        public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            // A null settings collection is treated as empty, so every setting takes its default.
            _config = settings != null ? new NameValueCollection(settings) : new NameValueCollection();
            Render(report);
        }

        public void Render(IReport report, StreamProvider streams)
        {
            Render(report, streams, new NameValueCollection());
        }

        /// <summary>
        /// The device gets size-to-fit geometry when it is requested, but _pageInfo is rebuilt from
        /// a copy with SizeToFit off in that case. Layout then uses the body-width page, while page
        /// sizes and margin hatching use the full page.
        /// </summary>
        private void Render(IReport report)
        {
            var settings = new Settings(_config);
            _paginatedMode = settings.Pagination;
            var dev = CreateTargetDevice(report, settings, _paginatedMode);
            if (settings.SizeToFit && _paginatedMode && report.Body.Columns == 1)
            {
                var otherSettings = new Settings(_config)
                {
                    SizeToFit = false
                };
                _pageInfo = CreatePageInfo(_report, otherSettings, _paginatedMode);
            }
            else
                _pageInfo = dev.PageInfo;

            LayoutTree = GetLayoutTree(report, dev, _metricsProvider, PageNotificationCallback);

            // A null tree here means layout produced nothing and no page callback supplied one.
            if (LayoutTree == null)
                throw new Exception("Failed to generate layout tree for report. Rendering is canceled");
        }

        public void RenderPage(Graphics graphics, int pageIndex, Extensibility.Rendering.Components.TargetDeviceKind device)
        {
            if (graphics == null)
                throw new ArgumentException(nameof(graphics));
            if (LayoutTree == null)
                throw new InvalidOperationException("Call Render method before.");

            if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            // Evaluation messages from layout are passed to the page renderer together with the
            // report's EvaluationPosition.
            var evalMessageInfo = new EvalMessageInfo(LayoutTree.EvaluationMessage, true, _report.EvaluationPosition);
            var page = LayoutTree[pageIndex];

            // The page coordinates are in twips, like those from GetPageSize, so TwipsUnit is
            // applied before the Graphics is wrapped in a canvas.
            graphics.TwipsUnit();
            var canvas = Drawing.Gdi.GraphicsCanvasFactory.Create(graphics);
            using (canvas as IDisposable)
                RenderPage((TargetDeviceKind)device, canvas, _metricsProvider, page, evalMessageInfo);
        }

        /// <summary>
        /// Each call builds a fresh TargetDevice with the requested Target and keeps all other
        /// settings from _config.
        /// </summary>
        private void RenderPage(TargetDeviceKind device, IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, ILayoutPage page, EvalMessageInfo evalMessageInfo)
        {
            var settings = new Settings(_config)
            {
                Target = device
            };
            TargetDevice dev = CreateTargetDevice(_report, settings, _paginatedMode);
            dev.AddFeature(Features.NativeImages, new DeviceCapabilities(true, null));

            // A BookmarkService is created only when the layout produced a metadata dictionary,
            // and it is offset by the report's StartPageNumber.
            var context = new GraphicsRenderContext(dev, canvas, metricsProvider, RenderersFactory.Instance,
                LayoutTree.MetadataDictionary != null
                    ? new BookmarkService(LayoutTree.MetadataDictionary, _report.StartPageNumber)
                    : null, evalMessageInfo, true, true, true);
            Renderer.RenderPage(context, page);
            var pageInfo = _pageInfo;
            // Margin hatching runs only after the page content has been drawn, so the strips are
            // painted over anything that extends into the margins.
            if (!settings.FillMargins || pageInfo == null)
                return;

            var c1= Color.FromKnownColor(KnownColor.ControlDarkDark);
            var c2 = Color.White;
            var brush =
                canvas.CreateHatchBrush(HatchStyleEx.BackwardDiagonal,
                    Color.FromArgb(c1.A, c1.R, c1.G, c1.B), 
                    Color.FromArgb(c2.A, c2.R, c2.G, c2.B));
            // The four strips do not overlap: top across the full width, left below it, bottom
            // right of the left strip, and right between top and bottom. For a 12240x15840 page
            // with 1440 margins they are (0,0,12240,1440), (0,1440,1440,14400),
            // (1440,14400,10800,1440) and (10800,1440,1440,12960).
            canvas.FillRectangle(brush, new RectangleF(0, 0, pageInfo.Width, pageInfo.TopMargin));
            canvas.FillRectangle(brush, new RectangleF(0, pageInfo.TopMargin, pageInfo.LeftMargin,
                pageInfo.Height - pageInfo.TopMargin));
            canvas.FillRectangle(brush, new RectangleF(pageInfo.LeftMargin, pageInfo.Height - pageInfo.BottomMargin,
                pageInfo.Width - pageInfo.LeftMargin, pageInfo.BottomMargin));
            canvas.FillRectangle(brush,
                new RectangleF(pageInfo.Width - pageInfo.RightMargin, pageInfo.TopMargin, pageInfo.RightMargin,
                    pageInfo.Height - pageInfo.TopMargin - pageInfo.BottomMargin));
        }

        /// <summary>
        /// Returns an empty size before Render, for an index out of range, or for a missing page in
        /// paginated mode. Paginated pages all use the configured page size, while non-paginated
        /// pages use their own laid-out size, which can differ from page to page.
        /// </summary>
        public SizeF GetPageSize(int pageIndex)
        {
            if (LayoutTree == null)
                return new SizeF();

            if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
                return new SizeF();

            ILayoutPage page = LayoutTree[pageIndex];
            if (_paginatedMode && page == null) return new SizeF();

            var pageWidthInTwips = _paginatedMode ? _pageInfo.Width : page.Width;
            var pageHeightInTwips = _paginatedMode ? _pageInfo.Height : page.Height;

            return new SizeF(TwipsToPixels(pageWidthInTwips, Drawing.Gdi.SafeGraphics.HorizontalResolution), TwipsToPixels(pageHeightInTwips, Drawing.Gdi.SafeGraphics.VerticalResolution));
        }

        private static TargetDevice CreateTargetDevice(IReport report, Settings config, bool isPaginated)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // The Interactivity setting turns on interactivity areas; otherwise the device has no
            // interactivity.
            var dev = new TargetDevice(config.Target, config.Interactivity ? InteractivityType.InteractivityAreas : InteractivityType.None, CreatePageInfo(report, config, isPaginated), isPaginated, config.ProfessionalEdition);
            if (config.Header)
                dev.AddFeature(Features.FeatureHeader, new DeviceCapabilities(false, null));
            if (config.Footer)
                dev.AddFeature(Features.FeatureFooter, new DeviceCapabilities(false, null));
            return dev;
        }

        /// <summary>
        /// Settings take priority over the report: a valid custom width or height replaces the
        /// report value, and an invalid one is traced and ignored.
        /// </summary>
        private static SupportedPageInfo CreatePageInfo(IReport report, Settings config, bool isPaginated)
        {
            var pgWdth = config.PageWidth;
            var pgHgth = config.PageHeight;
            var reportPageWidth = report.PageWidth;
            var reportPageHeight = report.PageHeight;
            float defPgWidth = reportPageWidth.ToTwips();
            float defPgHeight = reportPageHeight.ToTwips();

            if (!string.IsNullOrEmpty(pgWdth))
            {
                Length tempLength = pgWdth;
                if (tempLength.IsValid)
                    defPgWidth = tempLength.ToTwips();
                else
                    Trace.TraceError("Failed to apply custom page width, will use width from report");
            }
            if (!string.IsNullOrEmpty(pgHgth))
            {
                Length tempHeightLength = pgHgth;
                if (tempHeightLength.IsValid)
                    defPgHeight = tempHeightLength.ToTwips();
                else
                    Trace.TraceError("Failed to apply custom page height, will use width from report");
            }
            // Swaps width and height without a temporary variable; for example, 12240 and 15840
            // become 28080, then 12240 for the height, then 15840 for the width.
            if (config.Landscape)
            {
                defPgWidth += defPgHeight;
                defPgHeight = defPgWidth - defPgHeight;
                defPgWidth -= defPgHeight;
            }

            var leftMargin = GetMargin(config.MarginLeft, report.LeftMargin.ToTwips(), "Left");
            var rightMargin = GetMargin(config.MarginRight, report.RightMargin.ToTwips(), "Right");
            var topMargin = GetMargin(config.MarginTop, report.TopMargin.ToTwips(), "Top");
            var bottomMargin = GetMargin(config.MarginBottom, report.BottomMargin.ToTwips(), "Bottom");
            var width = report.Width.ToTwips();
            // Page sizes are rounded up to whole twips, while margins are cut to whole twips by
            // GetMargin.
            var pageInfo = new SupportedPageInfo((int)Math.Ceiling(defPgWidth), (int)Math.Ceiling(defPgHeight), leftMargin, topMargin,
                rightMargin, bottomMargin);
            // Size-to-fit on a single-column report uses the report body width and zero side
            // margins. The height stays the page height above, with custom height and landscape.
            if (config.SizeToFit && report.Body.Columns == 1)
                pageInfo = new SupportedPageInfo((int)Math.Ceiling(width), (int)Math.Ceiling(defPgHeight), 0,
                  topMargin, 0, bottomMargin);

            return pageInfo;
        }

        private static ILayoutTree GetLayoutTree(IReport report, ITargetDevice targetDevice, ITextMetricsProvider metricsProvider, LayoutNotificationCallback callback)
        {
            var layoutInfo = new LayoutInfo(report, targetDevice, metricsProvider, callback);
            // The layout engine is obtained from the report's own service provider, so layout
            // behaviour depends on the report's engine factory.
            var layoutEngine = ((ILayoutEngineFactory)report.GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine();

            return layoutEngine.BuildLayout(layoutInfo);
        }

        /// <summary>
        /// Parses the custom margin as a Length. If it is not valid, it logs a warning and uses the
        /// report's margin, cut to an int.
        /// </summary>
        private static int GetMargin(string margin, float reportMargin, string marginPos)
        {
            Length result = margin;
            if (result.IsValid)
                return (int)result.ToTwips();
            Trace.TraceWarning("Unable to use custom {0} margin. Will use value from report.", marginPos);
            return (int)reportMargin;
        }
    }
}
