/*
 * Renders a report into drawable pages for a viewer. Render turns the settings collection into a
 * target device and builds the layout tree through the report's layout engine service. It then
 * draws each layout page once into a recorded drawing page, wrapped in a Page that can later
 * replay it onto a System.Drawing Graphics for a chosen device kind. Pages go into a locked list
 * and are announced through PageReady, whose handler may cancel the run; GetPage reads them back
 * by index. An instance supports a single Render call.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Common.Tools;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Drawing.Gdi.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Extensibility.Rendering.SpecialOutput;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdlx
{
    internal class GraphicsRenderingExtension : IImageRenderingExtension
    {
        /// <summary>
        /// Private copy of the caller's settings, taken in Render; it is parsed again for each page
        /// in RenderPage.
        /// </summary>
        private NameValueCollection _config;

        private SupportedPageInfo _pageInfo;

        /// <summary>
        /// Pagination flag read once in the private Render and reused for the per-page devices
        /// built in RenderPage.
        /// </summary>
        private bool _paginatedMode;

        private IReport _report;
        /// <summary>
        /// Optional callback for page drawing failures on the multi-core path; when it is null,
        /// such failures are only reflected by stopping the run.
        /// </summary>
        private readonly Action<Exception> _errorHandler;
        /// <summary>
        /// Guarded by lock(_pages) because worker tasks append to it while GetPage may read it from
        /// another thread.
        /// </summary>
        private readonly IList<Page> _pages = new List<Page>();
        private BookmarkService _bookmarkService;
        private EvalMessageInfo _evalMessageInfo;
        private ITextMetricsProvider _metricsProvider;
        private DrawingDocument _document;

        public GraphicsRenderingExtension(Action<Exception> errorHandler = null)
        {
            _errorHandler = errorHandler;
        }

        /// <summary>
        /// Non-null once a layout tree has been built, which is also what the public Render uses to
        /// refuse a second call.
        /// </summary>
        public IReportLayout LayoutTree { get; private set; }
        /// <summary>
        /// On the multi-core path this is raised from a worker task, not from the thread that
        /// called Render. Setting Cancel in the handler stops further pages.
        /// </summary>
        public event EventHandler<RenderingPageEventArgs> PageReady;

        public IReport Report => _report;

        #region Rendering

        public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
        {
            Render(report, streams, settings, CancellationToken.None);
        }

        public void Render(IReport report, StreamProvider streams, NameValueCollection settings, CancellationToken cancel)
        {
            _report = report ?? throw new ArgumentNullException(nameof(report));
            // Copies the settings so later changes by the caller do not affect this run; null
            // becomes an empty collection, so every setting then falls back to its Settings
            // default.
            _config = settings != null ? new NameValueCollection(settings) : new NameValueCollection();

            if (LayoutTree != null)
                throw new InvalidOperationException("Do not call Render method multiple times. Create new GraphicsRenderingExtension instance.");

            Render(report, cancel);
        }

        public void Render(IReport report,  StreamProvider streams)
        {
            Render(report, streams, new NameValueCollection(), CancellationToken.None);
        }

        private void Render(IReport report, CancellationToken cancel)
        {
            // Two devices exist: this one drives layout, while RenderPage builds another per page
            // with Target forced to All.
            var cfg = new Settings(_config);
            _paginatedMode = cfg.Pagination;
            var device = CreateTargetDevice(report, cfg, _paginatedMode);
            _pageInfo = device.PageInfo;

            // The report's own font factory wins; GlobalFonts.Fonts is the fallback. The same
            // choice is repeated in RenderPage.
            var fonts = report.GetService(typeof(IFontsFactory)) as IFontsFactory ?? GlobalFonts.Fonts;
            _metricsProvider = new TextMetricsProvider(fonts,
                new TextMetricsProvider.TextSettings
                {
                    LineBreaking = report.GetLineBreaking()
                });

            LayoutTree = GetLayoutTree(report, device, _metricsProvider, cancel);
            if (LayoutTree == null)
                throw new Exception("Failed to generate layout tree for report. Rendering is canceled");
            // Shared by every page drawn in RenderLayoutPage; built only after layout, since it
            // needs the layout's evaluation message.
            _evalMessageInfo = new EvalMessageInfo(LayoutTree.EvaluationMessage, true, _report.EvaluationPosition);
            _bookmarkService = new BookmarkService(LayoutTree.MetadataDictionary, _report.StartPageNumber);
            _document = new DrawingDocument(_bookmarkService, fonts, _metricsProvider);
            // Reports with delayed styles make DrawPages wait for the complete layout before
            // drawing any page (see GetLayoutPages).
            var primaryMode = report.HasDelayedStyle();
            DrawPages(fonts, cancel, primaryMode);
        }

        /// <summary>
        /// Draws a layout page once into a new page of _document and returns a Page whose delegate
        /// replays that recording later. Its size is the layout page's width and height. If drawing
        /// fails, the returned Page still takes a slot and an index, but throws "Rendering error"
        /// (wrapping the cause) when it is drawn, and carries no data items.
        /// </summary>
        private Page RenderLayoutPage(ILayoutPage layoutPage, IFontsFactory fonts)
        {
            var size = new SizeF(layoutPage.Width, layoutPage.Height);

            // The page is added before the try, so even a failed page has a drawing page whose
            // Interactivity can be passed on.
            var drawingPage = _document.AddPage();
            try
            {
                var canvas = drawingPage.CreateCanvas();
                using (canvas as IDisposable)
                {
                    RenderPage(TargetDeviceKind.All, canvas, _metricsProvider, layoutPage, _evalMessageInfo);
                }

                // Materialised now into a read-only list so the Page does not keep enumerating the
                // layout areas lazily.
                var items = GetPageData(layoutPage).ToList().AsReadOnly();

                return new Page((g, deviceKind) =>
                {
                    RenderPageToGraphics(g, drawingPage, deviceKind, fonts);
                }, size, drawingPage.Interactivity, items);
            }
            catch (Exception ex)
            {
                return new Page((g, deviceKind) =>
                {
                    throw new Exception("Rendering error", ex);
                }, size, drawingPage.Interactivity, new IPageDataItem[]{});
            }
        }


        private void RenderPageToGraphics(Graphics g, IDrawingPage drawingPage, TargetDeviceKind deviceKind, IFontsFactory fonts)
        {
            // Applied to the Graphics before the canvas is created over it, so the canvas is built
            // on the already-adjusted Graphics.
            g.TwipsUnit();

            var canvas = GraphicsCanvasFactory.Create(g, fonts, new GraphicsCanvasFactory.CanvasSettings
            {
                ImageConverterService = ImageConverterService.InstanceSkipMetafile,
                LineBreaking =  _report.GetLineBreaking()
            });

            using (canvas as IDisposable)
            {
                drawingPage.Render(canvas, deviceKind);
            }
        }

        /// <summary>
        /// Draws all layout pages into _pages. A single-processor machine uses the plain loop in
        /// DrawPagesSimple. Otherwise the calling thread enumerates layout pages and wraps each in
        /// a task. The first task is started directly and the rest go into a queue bounded at 5, so
        /// Add blocks the enumeration while five are waiting. Each task, after its own page, takes
        /// the next one and starts it. Pages are therefore drawn one at a time, in order, alongside
        /// layout.
        /// </summary>
        private void DrawPages(IFontsFactory fonts, CancellationToken cancellationToken, bool awaitFullLayout = false)
        {
            if (Environment.ProcessorCount == 1)
            {
                DrawPagesSimple(fonts, cancellationToken);
                return;
            }
            var taskQueue = new BlockingCollection<Task>(new ConcurrentQueue<Task>(), 5);
            // Signalled by whichever task ends the chain (cancel, error, empty completed queue).
            // The calling thread waits on it at the end.
            var completedRendering = new EventWaitHandle(false, EventResetMode.ManualReset);
            var cancel = false;
            // Cancelled by tasks to unblock a producer stuck in taskQueue.Add; it also follows the
            // caller's token.
            var addingStop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            int tasksCreated = 0;
            foreach (var pageToRender in GetLayoutPages(cancellationToken, awaitFullLayout))
            {
                var renderPageTask = new Task(layoutPage =>
                {
                    try
                    {
                        var page = RenderLayoutPage((ILayoutPage)layoutPage, fonts);
                        int pageId;
                        lock (_pages)
                        {
                            // The id is the list position taken under the lock, so ids run 0, 1,
                            // 2… in insertion order. RenderedPagesCount is updated in the same
                            // lock, so GetPage never sees a count ahead of the list.
                            pageId = _pages.Count;
                            _pages.Add(page);
                            RenderedPagesCount = pageId + 1;
                        }

                        var e = new RenderingPageEventArgs(pageId);
                        PageReady?.Invoke(this, e);
                        if (e.Cancel)
                        {
                            cancel = true;
                            addingStop.Cancel();
                            completedRendering.Set();
                            return;
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        cancel = true;
                        addingStop.Cancel();
                        completedRendering.Set();
                        return;
                    }
                    catch (Exception e)
                    {
                        cancel = true;
                        addingStop.Cancel();
                        completedRendering.Set();
                        // The inner exception reaches the handler when there is one; otherwise the
                        // exception itself is passed.
                        if (_errorHandler != null && !(e is OperationCanceledException) &&
                            !(e.InnerException is OperationCanceledException))
                            _errorHandler(e.InnerException ?? e);
                        return;
                    }

                    if (cancellationToken.IsCancellationRequested)
                    {
                        completedRendering.Set();
                        return;
                    }

                    // IsCompleted is true only after CompleteAdding has been called and the queue
                    // is empty, so this is the last page. If the queue is empty but adding is not
                    // finished, Take blocks until the producer adds the next page or calls
                    // CompleteAdding.
                    if (!taskQueue.IsCompleted)
                        try
                        {
                            Task.Run(taskQueue.Take(cancellationToken).RunSynchronously);
                        }
                        catch (InvalidOperationException)
                        {
                            completedRendering.Set();
                        }
                    else
                        completedRendering.Set();
                }, pageToRender, TaskCreationOptions.None);

                if (cancellationToken.IsCancellationRequested || cancel)
                    break;

                try
                {
                    // Only the first task is started here. Every later one is started by its
                    // predecessor after being queued.
                    if (tasksCreated++ == 0)
                        Task.Run(renderPageTask.RunSynchronously);
                    else 
                        taskQueue.Add(renderPageTask, addingStop.Token);
                }
                catch (OperationCanceledException)
                {
                    cancel = true;
                    completedRendering.Set();
                }
            }

            // Lets the last task in the chain see IsCompleted, or makes its blocked Take throw, so
            // completedRendering gets set.
            taskQueue.CompleteAdding();
            if (tasksCreated > 0 && !cancellationToken.IsCancellationRequested && !cancel)
                completedRendering.WaitOne(60000);
        }

        /// <summary>
        /// Without awaitFullLayout, pages stream lazily as layout produces them. With it, ToList
        /// forces the whole layout, honouring the token, before the first page is drawn.
        /// </summary>
        private IEnumerable<ILayoutPage> GetLayoutPages(CancellationToken cancel, bool awaitFullLayout)
        {
            if (!awaitFullLayout)
                return LayoutTree.Pages;

            var layoutPages = LayoutTree.Pages.WithCancellation(cancel).ToList();
            return layoutPages;
        }

        /// <summary>
        /// Sequential counterpart of DrawPages with the same id and event rules. It always
        /// enumerates LayoutTree.Pages directly, whatever the delayed-style flag.
        /// </summary>
        private void DrawPagesSimple(IFontsFactory fonts, CancellationToken cancellationToken)
        {
            foreach (var layoutPage in LayoutTree.Pages)
            {
                var page = RenderLayoutPage(layoutPage, fonts);
                int pageId;
                lock (_pages)
                {
                    pageId = _pages.Count;
                    _pages.Add(page);
                    RenderedPagesCount = pageId + 1;
                }

                var e = new RenderingPageEventArgs(pageId);
                PageReady?.Invoke(this, e);
                if (e.Cancel)
                    break;
                if (cancellationToken.IsCancellationRequested)
                    return;
            }
        }

        /// <summary>
        /// Builds the text and image items a viewer can query for a page. Only areas with a content
        /// range are kept, and only if they have no report item or one that is not hidden and is
        /// visible on Screen. Text owners become text items and acceptable image owners become
        /// image items; anything else is dropped. With withOriginalAreas false (the only way it is
        /// called here), images get a detached area and text gets no area.
        /// </summary>
        private static IEnumerable<IPageDataItem> GetPageData(ILayoutPage layoutPage, bool withOriginalAreas = false)
        {
            return layoutPage.GetAllAreas().Where(area =>
                    area.ContentRange != null &&
                    (area.ReportItem == null ||
                    (!area.ReportItem.Hidden && area.ReportItem.TargetDevice.IsVisible(TargetDeviceKind.Screen))))
                .Select(area =>
                {
                    var item = area.ContentRange.Owner;
                    var textRenderer =
                        RenderersFactory.Instance.GetRenderer<ITextRenderer>(item);
                    if (textRenderer != null)
                    {
                        // Delayed text boxes get a deferred delegate, so their text is produced
                        // when read rather than at page-drawing time.
                        if (area.ContentRange.Owner is ITextBox textBox && textBox.Characteristics.HasFlag(Characteristics.Delayed))
                            return PageDataItem.CreateText(area.GetRectangleF(),
                                () => textRenderer.RenderToString(textBox));
                        else
                            return PageDataItem.CreateText(area.GetRectangleF(),
                                textRenderer.RenderToString(area.ContentRange.Owner), withOriginalAreas ? area : null);
                    }

                    if (LayoutAreaImageItem.Acceptable(item))
                        return PageDataItem.CreateImage(area.GetRectangleF(),
                            withOriginalAreas ? area : area.Detach());

                    return null;
                }).Where(area => area != null);
        }

        #endregion

        #region results

        /// <summary>
        /// rendered pages count
        /// </summary>
        public int RenderedPagesCount { get; private set; }

        /// <summary>
        /// Returns page content object at specified page index
        /// </summary>
        /// <param name="pageIndex">Zero based page index</param>
        /// <returns>Gets page content object at specified page index</returns>
        public IGraphicsPage GetPage(int pageIndex)
        {
            if (LayoutTree == null)
                throw new InvalidOperationException("Call Render method before.");

            if (pageIndex < 0 || pageIndex >= RenderedPagesCount)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            lock (_pages)
            {
                return _pages[pageIndex];
            }
        }

        #endregion

        #region page rendering

        /// <summary>
        /// Draws one layout page onto the given canvas. It re-parses the settings with the target
        /// overridden and builds a fresh device that also supports images. It then hands a render
        /// context with the shared bookmark service and evaluation message to Renderer.RenderPage.
        /// </summary>
        private void RenderPage(TargetDeviceKind device,
            IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, ILayoutPage page,
            EvalMessageInfo evalMessageInfo)
        {
            var cfg = new Settings(_config)
            {
                Target = device
            };
            var layoutDevice = CreateTargetDevice(_report, cfg, _paginatedMode);
            layoutDevice.AddFeature(Extensibility.Layout.Features.SupportImages,
                new DeviceCapabilities(true));
            var context = new GraphicsRenderContext(layoutDevice, canvas, metricsProvider,
                new RenriNoRenderersFactory(null,
                    _report.GetService(typeof(IFontsFactory)) as IFontsFactory ??
                             GlobalFonts.Fonts),
                _bookmarkService,
                evalMessageInfo, true, true, true);
            Renderer.RenderPage(context, page);
        }

        #endregion

        #region LayoutModel

        /// <summary>
        /// Builds the device description from parsed settings. Interactivity true keeps the
        /// interactivity by setting; false forces it off. Header and Footer each add their inline
        /// feature when set.
        /// </summary>
        private static TargetDevice CreateTargetDevice(IReport report,
            Settings config, bool isPaginated)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            var device = new TargetDevice(config.Target, 
                config.Interactivity? 
                    GrapeCity.QuaveRen.Rendering.Export.InteractivityType.bySetting 
                    : GrapeCity.QuaveRen.Rendering.Export.InteractivityType.forceOff,
                CreatePageInfo(report, config), isPaginated, config.ProfessionalEdition);
            if (config.Header)
                device.AddFeature(Features.InlineHeaders,
                    new DeviceCapabilities(false));
            if (config.Footer)
                device.AddFeature(Features.InlineFooters,
                    new DeviceCapabilities(false));
            return device;
        }

        /// <summary>
        /// Converts the width and height settings to twips, leaving 0 for missing or invalid
        /// values, and rounds them up. For example, 7200.4 twips becomes 7201. Fixed-page reports
        /// get -1 for all four margins regardless of the settings.
        /// </summary>
        private static SupportedPageInfo CreatePageInfo(IReport report, Settings config)
        {
            float width = 0, height = 0;

            if (!string.IsNullOrEmpty(config.PageWidth))
            {
                var pageWidth = (Length) config.PageWidth;
                if (pageWidth.IsValid)
                    width = pageWidth.ToTwips();
            }

            if (!string.IsNullOrEmpty(config.PageHeight))
            {
                var pageHeight = (Length) config.PageHeight;
                if (pageHeight.IsValid)
                    height = pageHeight.ToTwips();
            }

            // Swaps width and height without a temporary. For example, with 12240 and 15840, width
            // becomes 28080, height 28080-15840=12240, and width 28080-12240=15840.
            if (config.Landscape)
            {
                width += height;
                height = width - height;
                width -= height;
            }

            int marginLeft = GetMargin(config.MarginLeft, -1),
                marginRight = GetMargin(config.MarginRight, -1),
                marginTop = GetMargin(config.MarginTop, -1),
                marginBottom = GetMargin(config.MarginBottom, -1);

            return !report.IsFixedPage()
                ? new SupportedPageInfo((int) Math.Ceiling(width), (int) Math.Ceiling(height), marginLeft,
                    marginTop, marginRight, marginBottom)
                : new SupportedPageInfo((int) Math.Ceiling(width), (int) Math.Ceiling(height), -1, -1, -1, -1);
        }

        /// <summary>
        /// Returns the margin in twips, truncated, when the string parses to a valid Length;
        /// otherwise the fallback, which every caller here passes as -1.
        /// </summary>
        private static int GetMargin(string margin, float reportMargin)
        {
            var marginTop = (Length) margin;
            if (marginTop.IsValid)
                return (int) marginTop.ToTwips();
            return (int) reportMargin;
        }

        private static IReportLayout GetLayoutTree(IReport report, ITargetDevice targetDevice,
            ITextMetricsProvider metricsProvider,
            CancellationToken cancel)
        {
            var info = new LayoutInfo(report, targetDevice, metricsProvider,
                state =>
                {
                    return !cancel.IsCancellationRequested;
                });
            // The layout engine comes from the report's services; the continuation callback above
            // makes layout stop once the token is cancelled.
            var factory = (ILayoutEngineFactory) report.GetService(typeof(ILayoutEngineFactory));
            var builder = factory.GetLayoutEngine();
            var layoutTree = builder.BuildReportLayout(info);
            return layoutTree;
        }

        #endregion

        /// <summary>
        /// Keys looked up in the settings collection by Settings.
        /// </summary>
        private static class InternalConstants
        {
            #region DeviceInfo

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

            #endregion
        }

        /// <summary>
        /// Typed view of the settings collection. The parameterless constructor sets defaults, and
        /// the collection constructor then overwrites every field except Landscape, which changes
        /// only when Orientation is present.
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
            public bool Landscape;
            public bool ProfessionalEdition;
            public bool Interactivity;


            public Settings()
            {
                MarginLeft = MarginTop = MarginRight = MarginBottom = "";
                Pagination = true;
            }

            public Settings(NameValueCollection settings) : this()
            {
                DeserializeSettings(settings);
            }

            private void DeserializeSettings(NameValueCollection settings)
            {
                // Absent keys read as false through ReadBool, so pagination is on only when the
                // setting reads True or on.
                Pagination = ReadBool(settings[InternalConstants.Pagination]);
                MarginLeft = settings[InternalConstants.MarginLeft];
                MarginTop = settings[InternalConstants.MarginTop];
                MarginRight = settings[InternalConstants.MarginRight];
                MarginBottom = settings[InternalConstants.MarginBottom];
                PageWidth = settings[InternalConstants.PageWidth];
                PageHeight = settings[InternalConstants.PageHeight];
                var target = settings[InternalConstants.Target];
                // An empty or missing Target means Export. Any other value must be an exact
                // TargetDeviceKind name, since Enum.Parse is called without ignoring case and
                // throws on unknown names.
                Target = !string.IsNullOrEmpty(target) ? (TargetDeviceKind) Enum.Parse(typeof(TargetDeviceKind), target) : TargetDeviceKind.Export;
                Interactivity = ReadBool(settings[InternalConstants.Interactivity]);
                ProfessionalEdition = ReadBool(settings[InternalConstants.ProfessionalEdition]);
                Header = ReadBool(settings[InternalConstants.Header]);
                Footer = ReadBool(settings[InternalConstants.Footer]);
                if (!string.IsNullOrEmpty(settings[InternalConstants.Orientation]))
                    Landscape = settings[InternalConstants.Orientation] == "Landscape";
            }

            /// <summary>
            /// True only for True or on in any letter case. For example, TRUE and On give true,
            /// while yes, 1 and null give false.
            /// </summary>
            private static bool ReadBool(string txt)
            {
                return StringComparer.InvariantCultureIgnoreCase.Equals(txt, bool.TrueString) ||
                       StringComparer.InvariantCultureIgnoreCase.Equals(txt, "on");
            }
        }
    }

    internal static class TextRendererExtensions
    {
        /// <summary>
        /// Captures the renderer's text output for one item by rendering into a StringWriter with
        /// null as the third argument and returning the written text.
        /// </summary>
        public static string RenderToString(this ITextRenderer renderer, IReportItem item)
        {
            var output = new StringWriter();
            renderer.Render(output, item, null);
            return output.ToString();
        }
    }
}
