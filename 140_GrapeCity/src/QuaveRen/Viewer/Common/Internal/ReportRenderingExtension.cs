/*
 * Lays a report out into pages and turns each page into a rendered page that can later be drawn
 * onto a GDI Graphics. Render copies the settings, builds a target device and page size from them,
 * gets a layout tree from the report's layout engine service, and then walks the layout pages.
 * Each layout page is drawn once onto a new page of a ReportDocument and wrapped in a RenderedPage
 * whose callback replays that drawing. On a machine with more than one processor, pages are drawn
 * by a chain of tasks fed from a bounded queue; on a single processor they are drawn in a plain
 * loop. Either way, pages are stored in order, RenderedPagesCount grows, and PageReady fires for
 * each page. GetPage reads pages back by index and works only after Render; an instance renders
 * only once.
 */
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using System.Threading.Tasks;


using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Threading;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.ImageRenderers;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	/// <summary>
	/// Provides graphical rendering of the report
	/// </summary>
	internal class ReportRenderingExtension : IRenderedReport, IRenderingExtension
	{
		/// <summary>
		/// Rendered pages in the order they were stored. Rendering tasks and GetPage share this
		/// list, so every access to it is under lock(_pages).
		/// </summary>
		private readonly IList<RenderedPage> _pages = new List<RenderedPage>();
		/// <summary>
		/// Copy of the settings given to Render. RenderPage reads it again for every page.
		/// </summary>
		private NameValueCollection _config;
		/// <summary>
		/// Page size and margins of the target device built in Render.
		/// </summary>
		private GrapeCity.QuaveRen.Extensibility.Layout.SupportedPageInfo _pageInfo;
		/// <summary>
		/// Pagination flag read in Render. It is reused so that each per-page target device matches
		/// the one used for layout.
		/// </summary>
		private bool _paginatedMode;
		IReport _report;
		/// <summary>
		/// Optional handler that receives errors thrown inside the parallel rendering tasks, except
		/// cancellations.
		/// </summary>
		private readonly Action<Exception> _errorHandler;
		/// <summary>
		/// Built from the layout tree's evaluation message once layout succeeds, and passed to
		/// every page render.
		/// </summary>
		EvalMessageInfo _evalMessageInfo;
		ITextMetricsProvider _metricsProvider;
		/// <summary>
		/// Created in Render from the same fonts as _metricsProvider and shared by all page
		/// renders.
		/// </summary>
		DocRenderersFactory _factory;
		/// <summary>
		/// Document that holds one drawing page for each rendered layout page.
		/// </summary>
		private ReportDocument _document;

		/// <summary>
		/// Determines that upon rendering only number of pages restricted by this value will be rendered
		/// </summary>
		/// <remarks>
		/// Zero value is used to render all pages (default behaviour)
		/// </remarks>
		public int PreviewPagesLimit { get; }

		/// <summary>
		/// Initializes new instance
		/// </summary>
		/// <param name="previewPages">Number of pages to build, used to not render all pages for preview</param>
		public ReportRenderingExtension(Action<Exception> errorHandler = null, int previewPages = 0)
		{
			_errorHandler = errorHandler;
			// A positive value is passed to LayoutTree.PagesLimited in GetLayoutPages. Zero or a
			// negative value renders every page.
			PreviewPagesLimit = previewPages;
		}

		/// <summary>
		/// Gets the Renderer.LayoutTree
		/// </summary>
		public IReportLayout LayoutTree { get; private set; }

		/// <summary>
		/// Gets the bookmark service.
		/// </summary>
		/// <value>The bookmark service.</value>
		public BookmarkService BookmarkService { get; private set; }

        /// <summary>
        /// Raised after a page is stored, with that page's index. Setting Cancel on the arguments
        /// stops further pages. In multi-processor mode it is raised on a thread-pool thread.
        /// </summary>
        public event EventHandler<RenderingPageEventArgs> PageReady;

		/// <summary>
		/// Gets the report being rendered
		/// </summary>
		public IReport Report
		{
			get { return _report; }
		}
		
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			// Same as the overload with a token, but with no way to cancel.
			Render(report, streams, settings, CancellationToken.None);
		}


		/// <param name="streams">Current implementation does not use streams in any way</param>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings, CancellationToken cancel)
		{
			_report = report ?? throw new ArgumentNullException(nameof(report));
			// Settings are copied, and null becomes an empty collection. RenderSettings reads an
			// empty collection as an HTML5 target with every flag off, including Pagination.
			_config = settings != null ? new NameValueCollection(settings) : new NameValueCollection();


			// Only Render sets LayoutTree, so a non-null value means this instance has already
			// rendered.
			if (LayoutTree != null)
			{
				throw new InvalidOperationException("Do not call Render method multiple times. Create new GraphicsRenderingExtension instance.");
			}

			Render(report, cancel);
		}

		/// <summary>
		/// Creates pages from report layout.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="streams">The streams.</param>
		public void Render(IReport report, StreamProvider streams)
        {
            // Runs with an empty settings collection and no cancellation.
            Render(report, streams, new NameValueCollection(), CancellationToken.None);
        }

	    private void Render(IReport report, CancellationToken cancel)
		{
            var settingsWrapper = new RenderSettings(_config);

			// Kept so that RenderPage builds its per-page devices with the same pagination that
			// layout used.
			_paginatedMode = settingsWrapper.Pagination;

			// Target kind, interactivity, page size and margins, and header and footer features
			// all come from the settings here.
			var reportTargetDevice = CreateTargetDevice(report, settingsWrapper, _paginatedMode);
            _pageInfo = reportTargetDevice.PageInfo;

            // report fonts have higher priority over Configuration.GlobalFonts
            var fonts = ((IServiceProvider)report).GetService(typeof(IFontsFactory)) as IFontsFactory ?? GlobalFonts.Fonts;
            
            _factory = new DocRenderersFactory(fonts);
            // Measures text with the same fonts as the renderer factory and with the report's own
            // line-breaking setting.
            _metricsProvider = new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider(fonts, new GrapeCity.QuaveRen.Drawing.Core.TextMetricsProvider.TextSettings()
            {
                LineBreaking = report.GetLineBreaking()
            });
			// The layout engine receives a predicate that turns false once cancel is requested.
			LayoutTree = GetLayoutTree(report, reportTargetDevice, _metricsProvider, cancel);
            if (LayoutTree == null)
                throw new Exception("Failed to generate layout tree for report. Rendering is canceled");
            _evalMessageInfo = new EvalMessageInfo(LayoutTree.EvaluationMessage, true, _report.EvaluationPosition);
             // Bookmarks are built from the layout metadata and numbered starting at the report's
             // start page number.
             BookmarkService = new GrapeCity.QuaveRen.Rendering.Components.ToC.BookmarkService(LayoutTree.MetadataDictionary, _report.StartPageNumber);
             _document = new ReportDocument(BookmarkService, fonts, _metricsProvider);
            // When the report has a delayed style, GetLayoutPages first collects every layout page
            // into a list, so no page is drawn before the whole layout exists.
            DrawPages(fonts, cancel, report.HasDelayedStyle());
        }

        /// <summary>
        /// Orientation comes from the print page when there is one. Otherwise a page is landscape
        /// only when it is wider than it is tall and has a positive height. For example, 15840 by
        /// 12240 gives Landscape, while 100 by 0 gives Portrait.
        /// </summary>
        private RenderedPage RenderLayoutPage(ILayoutPage layoutPage, IFontsFactory fonts)
        {
            var size = new SizeF(layoutPage.Width, layoutPage.Height);
            PaperOrientation orientation;
            if (layoutPage is ILayoutPrintPage printPage)
                orientation = printPage.PaperOrientation;
            else
                orientation = layoutPage.Width > layoutPage.Height && layoutPage.Height > 0f ? PaperOrientation.Landscape : PaperOrientation.Portrait;

            // The document page is added before drawing, so a page that fails still takes its slot
            // in the document and keeps its interactivity.
            var drawingPage = _document.AddPage();
            try
            {
                var canvas = drawingPage.CreateCanvas();

                using (canvas as IDisposable)
                {
                    // Drawing into the document always uses the PDF device kind. The device kind
                    // requested later is applied only when the page is replayed.
                    RenderPage(TargetDeviceKind.PDF, canvas, _metricsProvider, layoutPage, _evalMessageInfo);
                }

                // The page's text and image items are collected now into a read-only list, not on
                // each later request.
                var areas = GetPageData(layoutPage).ToList().AsReadOnly();
                // Background color of the body area's style, or null when the area has no style.
                string backgroundColor = layoutPage.BodyArea.GetStyle()?.BackgroundColor;
                return new RenderedPage(
                    (g, deviceKind) => RenderPageToGraphics(g, drawingPage, deviceKind, fonts),
                    size,
                    orientation,
                    drawingPage.Interactivity,
                    areas,
                    backgroundColor);
            }
            catch (Exception ex)
            {
                // A failed page is still returned, so page indices stay in step with layout. Each
                // attempt to draw it throws a new exception that wraps the original error. It has
                // no areas and no background.
                return new RenderedPage((g, deviceKind) =>
                {
                    throw new Exception("Rendering error", ex);
                }, size, orientation, drawingPage.Interactivity, new IPageDataItem[0], null);
            }
        }
        private void RenderPageToGraphics(Graphics g, IPageRenderer drawingPage, TargetDeviceKind deviceKind, IFontsFactory fonts)
        {
            // Sets the Graphics to twips units, wraps it in a canvas with the same fonts and line
            // breaking as the report, and replays the stored drawing page for the requested device
            // kind.
            GraphicsScaling.TwipsUnit(g);
            using (
                IDrawingCanvas canvas = GraphicsCanvasFactory.Create(g, fonts, new GraphicsCanvasFactory.CanvasSettings()
                {
                    ImageConverterService = ImageConverterService.InstanceSkipMetafile,
                    LineBreaking = _report.GetLineBreaking()
                })
            )
                drawingPage.Render(canvas, deviceKind);
        }

        private void DrawPages(IFontsFactory fonts, CancellationToken cancellationToken, bool awaitFullLayout)
        {
            // With one processor there is no background chain; pages are drawn on the calling
            // thread.
            if (Environment.ProcessorCount == 1)
            {
                DrawPagesSimple(fonts, cancellationToken, awaitFullLayout);
                return;
            }

            // At most 5 pages can wait in this queue. Add blocks the enumerating thread once 5 are
            // waiting, which limits how far layout runs ahead of drawing.
            var taskQueue = new BlockingCollection<Task>(new ConcurrentQueue<Task>(), 5);
            // Set by whichever task ends or stops the chain; the caller waits on it at the end.
            var completedRendering = new EventWaitHandle(false, EventResetMode.ManualReset);
            var cancel = false;
            // Linked to the caller's token. Tasks also cancel it so that a blocked Add returns.
            var addingStop = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            var pageIndex = 0;
            foreach (var layoutPage in GetLayoutPages(cancellationToken, awaitFullLayout))
            {
                // Each task draws one page, stores it, and raises PageReady. It then takes the
                // next queued task and starts it on the thread pool, so only one page is drawn at
                // a time, in queue order, while this thread keeps enumerating layout pages.
                var task = new Task(obj =>
                {
                    try
                    {
                        var page = RenderLayoutPage((ILayoutPage)obj, fonts);
                        int index;
                        lock (_pages) // must be added in order of rendering
                        {
                            index = _pages.Count;
                            _pages.Add(page);
                            // Updated inside the lock, so GetPage never sees a count larger than
                            // the list.
                            RenderedPagesCount = index + 1;
                        }

                        var arg = new RenderingPageEventArgs(index);
                        PageReady?.Invoke(this, arg);

                        // A listener asked to stop: the flag ends the loop, the token releases a
                        // blocked Add, and the signal releases the wait.
                        if (arg.Cancel)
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
                        // Errors are reported unwrapped when they have an inner exception.
                        // Cancellations, direct or wrapped, are not reported.
                        if (_errorHandler != null && !(e is OperationCanceledException) && !(e.InnerException is OperationCanceledException))
                        {
                            _errorHandler(e.InnerException ?? e);
                        }
                        return;
                    }

                    // If the caller cancels, the chain stops here and the next queued task is
                    // never started.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        completedRendering.Set();
                        return;
                    }

                    // IsCompleted is true once adding is complete and the queue is empty, which
                    // means this task was the last in the chain.
                    if (!taskQueue.IsCompleted)
                    {
                        try
                        {
                            // Take blocks until the loop adds the next task. If CompleteAdding has
                            // been called and the queue is empty, Take throws
                            // InvalidOperationException, which ends the chain.
                            Task.Run(taskQueue.Take(cancellationToken).RunSynchronously);
                        }
                        catch (InvalidOperationException)
                        {
                            // AddingCompleted was called
                            completedRendering.Set();
                        }
                    }
                    else
                    {
                        completedRendering.Set();
                    }
                }, layoutPage, TaskCreationOptions.None);

                // Stops enumerating when the caller cancelled or a task stopped the chain. The
                // task just created for this page is then never started.
                if (cancellationToken.IsCancellationRequested
                    || cancel)
                {
                    break;
                }

                try
                {
                    // The first page starts at once. Later pages wait in the queue until the task
                    // ahead of them takes them.
                    if (pageIndex++ == 0)
                    {
                        // fast start for first page
                        Task.Run(task.RunSynchronously);
                    }
                    else
                    {
                        // Blocks while 5 tasks are waiting. Cancelling addingStop, by the caller
                        // or by a stopping task, throws here and ends the loop.
                        taskQueue.Add(task, addingStop.Token);
                    }
                }
                catch (OperationCanceledException)
                {
                    cancel = true;
                    completedRendering.Set();
                }
            }

            // Lets the last task's Take throw instead of blocking forever.
            taskQueue.CompleteAdding();
            // Waits only if at least one page was started and nothing stopped. The wait lasts at
            // most 60 seconds, after which Render returns and RenderedPagesCount may keep growing
            // as the chain continues.
            if (pageIndex > 0 &&
                !cancellationToken.IsCancellationRequested &&
                !cancel)
            {
                completedRendering.WaitOne(60000);
            }
        }

        private IEnumerable<ILayoutPage> GetLayoutPages(CancellationToken cancel, bool awaitFullLayout)
        {
            IEnumerable<ILayoutPage> pages = LayoutTree.Pages;

            if (PreviewPagesLimit > 0)
            {
                pages = LayoutTree.PagesLimited(PreviewPagesLimit);
            }

            if (!awaitFullLayout)
            {
                return pages;
            }

            // Materializing the list pulls every layout page before the first is drawn. Otherwise,
            // pages are taken one at a time as the drawing loop advances.
            return pages.ToList();
        }

        /// <summary>
        /// Same storing and event as the task version, but on the calling thread. Exceptions from a
        /// PageReady handler go to Render's caller, not to _errorHandler.
        /// </summary>
        private void DrawPagesSimple(IFontsFactory fonts, CancellationToken cancellationToken, bool awaitFullLayout)
        {
            foreach (var layoutPage in GetLayoutPages(cancellationToken, awaitFullLayout))
            {
                var page = RenderLayoutPage(layoutPage, fonts);
                int index;
                lock (_pages) // must be added in order of rendering
                {
                    index = _pages.Count;
                    _pages.Add(page);
                    RenderedPagesCount = index + 1;
                }

                var arg = new RenderingPageEventArgs(index);
                PageReady?.Invoke(this, arg);

                if (arg.Cancel)
                    break;

                if (cancellationToken.IsCancellationRequested)
                    return;
            }
        }

        /// <summary>
        /// Areas without a content range are dropped. Areas without a report item are kept. Hidden
        /// items are dropped, and the remaining items are kept only if visible on the SVG target.
        /// The only caller passes withOriginalAreas as false, so image items get a detached area
        /// and text items get no area.
        /// </summary>
        private static IEnumerable<IPageDataItem> GetPageData(ILayoutPage layoutPage, bool withOriginalAreas = false)
        {
            return layoutPage.GetAllAreas()
                .Where(area =>
                {
                    var range = area.ContentRange;
                    if (range == null)
                        return false;
                    if (area.ReportItem == null)
                        return true;
                    if (area.ReportItem.Hidden)
                        return false;
                    return area.ReportItem.TargetDevice.IsVisible(TargetDeviceKind.SVG);
                })
                .Select<ILayoutArea, IPageDataItem>(area =>
                {
                    // A text renderer for the owner makes a text item. With no text renderer, an
                    // owner that LayoutAreaItem accepts makes an image item. Any other owner
                    // yields null, which the last Where removes.
                    var textRenderer = RenderersFactory.Instance.GetRenderer<ITextRenderer>(area.ContentRange.Owner);
                    switch (textRenderer)
                    {
                        case null when LayoutAreaItem.Acceptable(area.ContentRange.Owner):
                            // image renderer
                            return ContentFactory.CreateImage(area.GetRectangleF(), withOriginalAreas ? area : area.Detach());
                        case null:
                            return null;
                        default:
                        {
                            var textBox = area.ContentRange.Owner as ITextBox;
                            if (textBox != null && textBox.Characteristics.HasFlag(TextBoxCharacteristics.HTML))
                            {
                                // HTML text boxes are rendered to a string only when the delegate
                                // is called; other text is rendered now.
                                return ContentFactory.CreateText(area.GetRectangleF(), () => textRenderer.RenderToString(textBox));
                            }

                            return ContentFactory.CreateText(area.GetRectangleF(), textRenderer.RenderToString(area.ContentRange.Owner), withOriginalAreas ? area : null);
                        }
                    }
                })
                .Where(area => area != null);
        }


		/// <summary>
        /// Count of pages rendered. All pages are availabled for Get manner by number.
        /// </summary>
        /// <remarks>
        /// Increases incrementally if layout is rendered as Task.
        /// </remarks>
        public int RenderedPagesCount { get; private set; }

        /// <summary>
        /// Gets the rendered report page on the specified position in the report document.
        /// </summary>
        /// <param name="pageIndex">A number of report document page.</param>
        /// <returns>Rendered report page.</returns>
        public IRenderedPage GetPage(int pageIndex)
        {
            if (LayoutTree == null)
                throw new InvalidOperationException("Call Render method before.");

            // Valid indices run from 0 to RenderedPagesCount - 1. With 3 pages stored, index 3
            // throws even if more pages are still being drawn.
            if (pageIndex >= RenderedPagesCount || pageIndex < 0)
                throw new ArgumentOutOfRangeException(nameof(pageIndex));

            lock (_pages)
            {
                return _pages[pageIndex];
            }
        }

        private void RenderPage(TargetDeviceKind device, IDrawingCanvas canvas, ITextMetricsProvider metricsProvider, ILayoutPage page, EvalMessageInfo evalMessageInfo)
        {
            // Builds a new target device for the given device kind from the saved settings. Only
            // the target differs from the device used for layout.
            var settingsWrapper = new RenderSettings(_config) { Target = device };

            var reportTargetDevice = CreateTargetDevice(_report, settingsWrapper, _paginatedMode);
            // Turns on drawing of dynamically hidden content, together with
            // RenderDynamicallyHidden on the context.
            reportTargetDevice.AddFeature(Features.DrawDynamicallyHidden, new DeviceCapabilities(true));

            
            var context = new GraphicsRenderContext(reportTargetDevice, canvas, metricsProvider, _factory, BookmarkService, evalMessageInfo, true, true, true)
            {
				RenderDynamicallyHidden = true
            };
            ImageRenderers.Renderer.RenderPage(context, page);
        }

        private static TargetDevice CreateTargetDevice(IReport report, RenderSettings config, bool isPaginated)
        {
            if (report == null)
            {
                throw new ArgumentNullException(nameof(report));
            }

            // Interactivity on maps to FullyInteractive and off to NonInteractive. Page size and
            // margins come from CreatePageInfo.
            var reportTargetDevice =
                new TargetDevice(config.Target, config.Interactivity ? InteractivityType.FullyInteractive : InteractivityType.NonInteractive, CreatePageInfo(report, config), isPaginated, config.ProfessionalEdition);

            if (config.Header)
            {
                // The Header and Footer settings each add their drawing feature with a capability
                // value of false.
                reportTargetDevice.AddFeature(Features.DrawPageHeader, new DeviceCapabilities(false));
            }

            if (config.Footer)
            {
                reportTargetDevice.AddFeature(Features.DrawPageFooter, new DeviceCapabilities(false));
            }

            return reportTargetDevice;
        }

        private static GrapeCity.QuaveRen.Extensibility.Layout.SupportedPageInfo CreatePageInfo(IReport report, RenderSettings config)
        {
            // A size that is missing or not a valid Length stays 0. A valid Length is converted to
            // twips.
            var pageWidth = 0f;
            var pageHeight = 0f;

            if (!string.IsNullOrEmpty(config.PageWidth))
            {
                var len = new Length(config.PageWidth);
                if (len.IsValid)
                    pageWidth = len.ToTwips();
            }

            if (!string.IsNullOrEmpty(config.PageHeight))
            {
                var len = new Length(config.PageHeight);
                if (len.IsValid)
                    pageHeight = len.ToTwips();
            }
            
            // swap width and height for landscape orientation
            if (config.Landscape)
            {
                // Swaps the two values by arithmetic. For example, 12240 and 15840 give a sum of
                // 28080, then a height of 28080 - 15840 = 12240, then a width of 28080 - 12240 =
                // 15840.
                pageWidth = pageWidth + pageHeight;
                pageHeight = pageWidth - pageHeight;
                pageWidth = pageWidth - pageHeight;
            }
            
            // A margin that is missing or invalid becomes -1.
            int pageLeftMargin = GetMargin(config.MarginLeft, -1);
            int pageRightMargin = GetMargin(config.MarginRight, -1);
            int pageTopMargin = GetMargin(config.MarginTop, -1);
            int pageBottomMargin = GetMargin(config.MarginBottom, -1);
          
            // Sizes are rounded up to whole twips. Fixed-page reports ignore the margin settings
            // and always get -1 for every margin.
            var pageInfo = !report.IsFixedPage() ? 
                new GrapeCity.QuaveRen.Extensibility.Layout.SupportedPageInfo((int)Math.Ceiling(pageWidth), (int)Math.Ceiling(pageHeight), pageLeftMargin, pageTopMargin, pageRightMargin,
                    pageBottomMargin) : new GrapeCity.QuaveRen.Extensibility.Layout.SupportedPageInfo((int)Math.Ceiling(pageWidth), (int)Math.Ceiling(pageHeight), -1, -1, -1, -1);
            return pageInfo;
        }

        private static int GetMargin(string margin, float reportMargin)
        {
            // A valid Length is converted to twips and truncated, so 1440.7 becomes 1440.
            // Otherwise reportMargin is returned as an int.
            var mary = new Length(margin);
            if (mary.IsValid)
                return (int)mary.ToTwips();
            return (int)reportMargin;
        }

        private static IReportLayout GetLayoutTree(IReport report, ITargetDevice targetDevice, ITextMetricsProvider metricsProvider, CancellationToken cancel)
        {
  
			var info = new LayoutInfo(report, targetDevice, metricsProvider, state => !cancel.IsCancellationRequested);
            // The layout engine comes from the report's own service provider.
            var engine = ((ILayoutEngineFactory)((IServiceProvider)report).GetService(typeof(ILayoutEngineFactory))).GetLayoutEngine();
            return engine.BuildReportLayout(info);
		}


        /// <summary>
        /// Typed view of the settings collection; keys are listed in SettingKeys.
        /// </summary>
        private class RenderSettings
        {
            public RenderSettings()
            {
                MarginLeft = MarginTop = MarginRight = MarginBottom = string.Empty;
                // These defaults last only for the parameterless constructor. DeserializeSettings
                // overwrites Pagination and the margins, so with the collection constructor
                // Pagination is true only when the setting reads as true, and an absent margin key
                // gives null.
                Pagination = true;    
            }
            public RenderSettings(NameValueCollection settings) : this()
            {
                DeserializeSettings(settings);
            }

            private void DeserializeSettings(NameValueCollection settings)
            {
				Pagination = ReadBool(settings[SettingKeys.Pagination]);
                MarginLeft = settings[SettingKeys.MarginLeft];
                MarginTop = settings[SettingKeys.MarginTop];
                MarginRight = settings[SettingKeys.MarginRight];
                MarginBottom = settings[SettingKeys.MarginBottom];
                PageWidth = settings[SettingKeys.PageWidth];
                PageHeight = settings[SettingKeys.PageHeight];

                // Orientation is considered only when present. Only an exact, case-sensitive
                // "Landscape" sets landscape; any other value leaves it false.
                if (!string.IsNullOrEmpty(settings[SettingKeys.Orientation]))
                {
                    Landscape = settings[SettingKeys.Orientation] == "Landscape";
                }
                
                var target = settings[SettingKeys.Target];
                // A missing target means HTML5. Enum.Parse is case-sensitive here and throws
                // ArgumentException for a name that is not in TargetDeviceKind.
                Target = !string.IsNullOrEmpty(target) ? (TargetDeviceKind)Enum.Parse(typeof(TargetDeviceKind), target) : TargetDeviceKind.HTML5;
                Interactivity = ReadBool(settings[SettingKeys.Interactivity]);
                ProfessionalEdition = ReadBool(settings[SettingKeys.ProfessionalEdition]);
                Header = ReadBool(settings[SettingKeys.Header]);
                Footer = ReadBool(settings[SettingKeys.Footer]);
            }

            private static bool ReadBool(string txt)
            {
                // True only for "true" or "on", ignoring case. Null, an empty string, or any other
                // text gives false.
                return StringComparer.InvariantCultureIgnoreCase.Equals(txt, bool.TrueString) ||
                    StringComparer.InvariantCultureIgnoreCase.Equals(txt, "on");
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
            public bool Landscape;
            public bool ProfessionalEdition;
            public bool Interactivity;
        }

        /// <summary>
        /// Each key is the same text as its member name, for example "MarginTop".
        /// </summary>
        private static class SettingKeys
        {
            public static readonly string Target = nameof(Target);
            public static readonly string Pagination = nameof(Pagination);
            public static readonly string Header = nameof(Header);
            public static readonly string Footer = nameof(Footer);
            public static readonly string Interactivity = nameof(Interactivity);
            public static readonly string Orientation = nameof(Orientation);
            public static readonly string PageWidth = nameof(PageWidth);
            public static readonly string PageHeight = nameof(PageHeight);
            public static readonly string MarginTop = nameof(MarginTop);
            public static readonly string MarginBottom = nameof(MarginBottom);
            public static readonly string MarginLeft = nameof(MarginLeft);
            public static readonly string MarginRight = nameof(MarginRight);
            public const string ProfessionalEdition = "ProfessionalEdition";
        }
    }
}
