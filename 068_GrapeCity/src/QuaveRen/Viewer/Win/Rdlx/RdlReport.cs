/*
 * Wraps a paginated page report so the Windows viewer can load it, edit its prompted parameters
 * and render it page by page. A report arrives through a file, a stream or an existing page
 * document, and the shared setup step wires data source events, parameter listeners, the report
 * culture and the rendering settings. Running the execute command renders on a background task
 * with a graphics renderer. Each page-ready callback updates a shared document model and posts
 * changes to the consumer through the synchronization context, and continuations report
 * completion, cancellation or errors. The nested page-settings class reads and writes orientation,
 * paper size and margins on the report definition, falling back to zero margins when they would
 * not fit.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using Size = GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class RdlReport : ReportModelBase, IParameterizedReport, ILoadableFromFileAndStream, IDataSourceEvents
    {
        /// <summary>
        /// Rendering settings shared by every render call and handed to the load-started callback;
        /// keys are overwritten in place with Set, so repeated setups do not pile up values.
        /// </summary>
        private readonly NameValueCollection _renderingSettings = new NameValueCollection();
        /// <summary>
        /// Every change to the consumer or the model is marshalled through this context, because
        /// the render runs on a thread-pool task.
        /// </summary>
        private SynchronizationContext _context;
        private IDocumentConsumer _consumer;
        private CancellationTokenSource _cancelTokenSource;
        private PageDocument _document;
        private bool _doDocumentDisposing;
        private IList<IReportParameter> _parametersReadonly;
        /// <summary>
        /// Holds one entry per item of _parametersReadonly, in the same order, so Refresh can
        /// restore each value by position.
        /// </summary>
        private IList<object> _parametersDefaultValues;
        private Task _renderingTask;
        private readonly DisposablesCollection _disposablesCollection;
        /// <summary>
        /// The page-ready callback stops rendering once the page at index _pagesToLoad - 1 is
        /// ready; int.MaxValue means no page limit in practice.
        /// </summary>
        private int _pagesToLoad = int.MaxValue;

        public RdlReport(SynchronizationContext context, IDocumentConsumer consumer) : this(context, consumer, null)
        {
        }

        /// <summary>
        /// The execution context is set first so that a null context or consumer throws before any
        /// other state is built; the caller's settings are appended only when the collection is
        /// non-empty.
        /// </summary>
        public RdlReport(SynchronizationContext context, IDocumentConsumer consumer, NameValueCollection renderingSettings)
        {
            SetupExecutionContext(context, consumer);
            if (renderingSettings != null && renderingSettings.Count != 0)
                _renderingSettings.Add(renderingSettings);
            _disposablesCollection = new DisposablesCollection();
        }

        /// <summary>
        /// The disposables collection must exist before SetupReport, which adds the event and
        /// parameter subscriptions to it.
        /// </summary>
        public RdlReport(PageDocument pageDocument, bool doDocumentDisposing)
        {
            if (pageDocument == null)
                throw new ArgumentNullException(nameof(pageDocument));
            _disposablesCollection = new DisposablesCollection();
            SetupReport(pageDocument, doDocumentDisposing);
        }

        public override void Load(IDocumentLoader loader)
        {
            loader.Load(this);
        }

        public override void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (consumer == null)
                throw new ArgumentNullException(nameof(consumer));
            _context = context;
            _consumer = consumer;
        }

        /// <summary>
        /// The command is enabled only while refresh/cancel is not disabled, every parameter is
        /// valid and no load is in progress.
        /// </summary>
        protected override IDelegateCommand CreateExecuteCommand() => new DelegateCommand<RunOptions>(LoadImpl, options => !DisableRefreshCancel && AllParametersValid && LoadState != LoadState.InProgress);

        public IList<IReportParameter> Parameters => _parametersReadonly;

        /// <summary>
        /// Puts each prompted parameter back to the value it had when the report was set up,
        /// pairing the two lists by index.
        /// </summary>
        public void Refresh()
        {
            var index = 0;
            _parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
        }

        protected override void CancelLoad()
        {
            base.CancelLoad();
            _cancelTokenSource.Cancel();
        }

        /// <summary>
        /// Layout page sizes are in twips, so dividing by 1440 gives inches; margins are then
        /// added. Example: a 12240 x 15840 twip page gives 8.5 x 11 in, and 1 in margins on every
        /// side make it 10.5 x 13. An out-of-range index or a missing tree gives an empty size.
        /// </summary>
        private Size GetReportPageSize(ILayoutTree layoutTree, int pageIndex)
        {
            var pageCount = GetPageCount(layoutTree);
            if (layoutTree == null || pageIndex < 0 || pageIndex >= pageCount)
                return Size.Empty;
            var page = layoutTree[pageIndex];
            var reportSize = new Size(page.Width, page.Height) * (1d / 1440);
            var margin = GetMargins();
            return reportSize + new Size(margin.Horizontal, margin.Vertical);
        }

        private void LoadImpl(RunOptions options)
        {
            if (_context == null)
                throw new InvalidOperationException($"{nameof(SynchronizationContext)} is not initialized!");
            if (_consumer == null)
                throw new InvalidOperationException("DocumentConsumer is not initialized!");
            // An earlier render that has not finished is waited on first; if it fails, its
            // exception is swallowed and the new run goes ahead.
            if (_renderingTask != null &&
                _renderingTask.Status != TaskStatus.RanToCompletion &&
                _renderingTask.Status != TaskStatus.Canceled)
            {
                try
                {
                    _renderingTask.Wait();
                }
                catch (Exception)
                {
                    _renderingTask.Dispose();
                    // Continue generation with new options.
                }
            }
            // Send blocks until the consumer shows the wait message, so it is visible before
            // rendering starts.
            _context.Send(_ => _consumer.ShowWaitMessage = true, null);
            // Pagination is refreshed on every run because galley mode can change between runs.
            SetPaginationSettings(_renderingSettings, GalleyMode);
            options = options ?? RunOptions.CreateDefault();
            var renderer = CreateRenderingExtension(options);
            // Accessing LayoutTree property on renderer after render finished causes NRE, so can't use it as Document.
            var model = new RdlxDocumentModel(_document, renderer)
            {
                TotalPageCount = MaxTotalPageCount,
                Margins = GetMargins()
            };
            // Set the first time a page with a non-zero size is ready, so the model goes to the
            // consumer only once.
            var documentReadyCalled = false;
            _cancelTokenSource = new CancellationTokenSource();
            // Runs on the rendering thread each time a page is laid out, through the bridge built
            // in CreateRenderingExtension.
            CancelEventHandler pageReadyCallback = (s, e) =>
            {
                var layoutTree = GetLayoutTree(renderer);
                // layoutTree can be reset to null in rendering complete callback with galleryMode turned on
                // so keep cached layout tree tree to get some info then.
                if (layoutTree != null)
                    model.SetLayoutTree(layoutTree);
                // Counts give the zero-based index of the newest page. Example: with _pagesToLoad
                // = 3, the third page gives index 2, which equals 3 - 1, so rendering is stopped
                // there.
                var currentPage = GetPageCount(model.LayoutTree) - 1;
                e.Cancel = currentPage == _pagesToLoad - 1;

                if (e.Cancel)
                    _cancelTokenSource.Cancel();
                // No page is laid out yet, so nothing can be shown or measured.
                if (currentPage < 0)
                    return;
                if (_cancelTokenSource.Token.IsCancellationRequested)
                {
                    _context.Post((_) => _consumer.ShowWaitMessage = false, null);
                    // Throwing out of the renderer's page callback stops rendering; the faulted
                    // continuation ends OperationCanceledException as a cancel, so no error is shown.
                    throw new OperationCanceledException(_cancelTokenSource.Token);
                }
                // PageCount is set through Post so the consumer sees the growing count on the
                // context's thread.
                _context.Post(st => model.PageCount = currentPage + 1, null);
                if (documentReadyCalled)
                    return;
                var maxSize = GetReportPageSize(model.LayoutTree, currentPage);
                // A zero width or height means no usable page size is known yet, so handing over
                // the document waits for a later page.
                if (maxSize.Width == 0 || maxSize.Height == 0)
                    return;
                documentReadyCalled = true;
                _context.Post(a =>
                {
                    _consumer.Document = model;
                    _consumer.ShowWaitMessage = false;
                    model.MaxPageSize = maxSize;
                }, null);
            };
            options.PageReady += pageReadyCallback;
            LoadState = LoadState.InProgress;
            // Bookmarks come from the cached layout tree; with no tree an empty root node is used.
            // Both actions are stored on the base class so they can be run again or cleared later.
            Action extractBookmarksAction = () => model.Bookmarks = model.LayoutTree == null
                            ? new TocTreeNode()
                            : InteractivityExtensions.ExtractBookmarks(model.LayoutTree);
            ExtractBookmarksAction = extractBookmarksAction;
            Action clearBookmarksAction = () => model.Bookmarks = new TocTreeNode();
            ClearBookmarksAction = clearBookmarksAction;

            // Shared by the completed and cancelled paths. It fixes the final page counts,
            // extracts bookmarks, hands the model over if no page did, unhooks the page callback
            // and sets the load state.
            Action<bool> finished = cancelled =>
            {
                _context.Post(_ =>
                {
                    model.PageCount = model.TotalPageCount = GetPageCount(model.LayoutTree);
                    ExtractBookmarksAction?.Invoke();
                    if(!documentReadyCalled)
                    {
                        _consumer.Document = model;
                        _consumer.ShowWaitMessage = false;
                    }
                    options.PageReady -= pageReadyCallback;
                    options.LoadCompleteCallback?.Invoke();
                    if (cancelled)
                        _consumer.ShowWaitMessage = false;
                    LoadState = cancelled ? LoadState.Cancelled : LoadState.Loaded;
                }, null);
            };
            // Passing the token lets a cancel that arrives before the task starts move it straight
            // to Canceled, which the second continuation handles.
            _renderingTask = Task.Run(() =>
                {
                    options.LoadStartedCallback?.Invoke(model, _renderingSettings);
                    if (renderer != null)
                        _document.Render(renderer, options.StreamProvider as StreamProvider, _renderingSettings, options.ForceDataRefresh, false, _cancelTokenSource.Token);
                }, _cancelTokenSource.Token);
            // Exactly one of the three continuations runs, chosen by how the task ended.
            _renderingTask.ContinueWith(t => finished(false), TaskContinuationOptions.OnlyOnRanToCompletion);
            _renderingTask.ContinueWith(t => finished(true), TaskContinuationOptions.OnlyOnCanceled);
            _renderingTask.ContinueWith(t =>
            {
                // A cancel raised from the page callback or the render call faults the task rather
                // than cancelling it, so it is routed back to the cancelled path.
                if (t.Exception.InnerException is OperationCanceledException)
                {
                    finished(true);
                    return;
                }
                // Other faults unhook the page callback and go to the error handler on the
                // context's thread; the load state is not changed here.
                _context.Post(a =>
                {
                    options.PageReady -= pageReadyCallback;
                    HandleError(_consumer, t.Exception.InnerException);
                }, null);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        private static int GetPageCount(ILayoutTree layoutTree)
        {
            return layoutTree == null ? 0 : layoutTree.PageCount;
        }

        /// <summary>
        /// Galley mode is offered only for a loaded report that is not a fixed-page layout.
        /// </summary>
        public override bool AllowGalleyMode => _document != null && _document.PageReport != null && !IsFplReport(_document.PageReport.Report);
        public override bool AllowBackToParent => true;

        internal bool IsFplReport()
        {
            return _document != null && _document.PageReport != null && IsFplReport(_document.PageReport.Report);
        }

        /// <summary>
        /// A report counts as fixed-page only when its body holds exactly one report item and that
        /// item is a FixedPage; a null report, body or item list gives false.
        /// </summary>
        private static bool IsFplReport(Report report)
        {
            var body = report?.Body;
            var reportItems = body?.ReportItems;
            return reportItems != null && reportItems.Count == 1 && reportItems[0] is FixedPage;
        }

        /// <summary>
        /// The flag is reset after disposing the document so a second Dispose does not dispose it
        /// again.
        /// </summary>
        public override void Dispose()
        {
            // Rendering is cancelled and awaited first so the document is not disposed while it is
            // still in use.
            _cancelTokenSource?.Cancel();
            try
            {
                _renderingTask?.Wait();
            }
            catch (AggregateException)
            {
                // A cancelled or faulted render has already ended; disposal goes on.
            }
            // Disposing this collection unsubscribes the data source events and parameter
            // listeners and disposes any report definitions loaded by this class.
            _disposablesCollection.Dispose();
            if (_doDocumentDisposing)
            {
                _document.Dispose();
                _doDocumentDisposing = false;
            }
            ClearBookmarksAction = null;
            ExtractBookmarksAction = null;
            _parametersReadonly = null;
            base.Dispose();
        }

        internal PageDocument Document => _document;

        /// <summary>
        /// Shared by every load path. It sets the screen and interactivity settings and pagination,
        /// wires events, builds the prompted parameter list, captures its defaults and sets the
        /// report culture.
        /// </summary>
        private void SetupReport(PageDocument rr, bool doDocumentDisposing)
        {
            _document = rr;
            _doDocumentDisposing = doDocumentDisposing;
            UpdateRenderingSettings(GetSettings());
            SetPaginationSettings(_renderingSettings, GalleyMode);
            _disposablesCollection.Add(WireDatasourceEvents(_document));
            // A validity change re-evaluates whether the command can run, and a galley-mode change
            // re-renders at once when auto-run is on and the command can run.
            _disposablesCollection.Add(
                this.Listen(m => m.AllParametersValid, () => Run.RaiseCanExecuteChanged()),
                this.Listen(m => m.GalleyMode, () =>
                    {
                        if (AutoRun && Run.CanExecute(null))
                            Run.Execute(null);
                    })
                );
            // Only parameters that prompt the user and are not hidden are exposed to the viewer.
            var parameters = _document.Parameters.Cast<GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter>().Where(p => p.PromptUser && !p.Hidden).ToList();
            _parametersReadonly = parameters.Select(p => (IReportParameter) new RdlxReportParameter(p)).ToList().AsReadOnly();
            _parametersDefaultValues = new List<object>();
            // ReSharper disable once ImplicitlyCapturedClosure
            _parametersReadonly.ForEach(p => _parametersDefaultValues.Add(p.Value));
            // Any change to a parameter's value, values or select-all state makes it refresh the
            // parameters that depend on it.
            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select(p => p.Listen(pv => pv.Value, () => p.UpdateDependentProperties(_parametersReadonly))).ToArray());
            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select(p => p.Listen(pv => pv.Values, () => p.UpdateDependentProperties(_parametersReadonly))).ToArray());
            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select(p => p.Listen(pv => pv.SelectAll, () => p.UpdateDependentProperties(_parametersReadonly))).ToArray());
            ReportCulture = ExctractReportCulture(_document.PageReport.Report.Language);
            OnParametersUpdate();
        }

        /// <summary>
        /// Forwards the document's data source and credential requests to this object's own events;
        /// the returned disposable removes both handlers.
        /// </summary>
        private IDisposable WireDatasourceEvents(PageDocument rr)
        {
            // ReSharper disable once UseObjectOrCollectionInitializer
            rr.LocateDataSource += OnLocateDataSource;
            rr.LocateCredentials += OnLocateCredentials;
            return DisposablesCollection.From(() =>
            {
                rr.LocateDataSource -= OnLocateDataSource;
                rr.LocateCredentials -= OnLocateCredentials;
            });
        }

        private void OnLocateCredentials(object sender, LocateCredentialsEventArgs args)
        {
            LocateCredentials?.Invoke(sender, args);
        }

        private void OnLocateDataSource(object sender, LocateDataSourceEventArgs args)
        {
            LocateDataSource?.Invoke(sender, args);
        }

        public event LocateDataSourceEventHandler LocateDataSource;
        public event LocateCredentialsEventHandler LocateCredentials;

        /// <summary>
        /// Gives null for a missing expression, empty text or a name CultureInfo rejects. A neutral
        /// culture is widened to a specific one, so "en" becomes the culture .NET picks for it,
        /// such as en-US.
        /// </summary>
        private static CultureInfo ExctractReportCulture(ExpressionInfo languageExpression)
        {
            if (languageExpression == null)
                return null;
            var lang = EvaluateExpressionAsString(languageExpression);
            CultureInfo culture = null;
            if (!string.IsNullOrEmpty(lang))
            {
                try
                {
                    culture = new CultureInfo(lang);
                }
                catch (ArgumentException) {}
            }
            if (culture != null && culture.IsNeutralCulture)
                culture = CultureInfo.CreateSpecificCulture(culture.Name);
            return culture;
        }

        /// <summary>
        /// Constant expressions yield their literal text; others yield ToString text without
        /// evaluation, which CultureInfo may then reject.
        /// </summary>
        private static string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            return IsEmptyExpression(expression)
                ? string.Empty
                : expression.IsConstant
                    ? expression.Expression
                    // ReSharper disable once MergeConditionalExpression
                    : expression.ToString();
        }

        /// <summary>
        /// Treats as empty a null expression, one built from an empty string, or one whose text is
        /// a pair of double quotes, that is an empty string literal.
        /// </summary>
        private static bool IsEmptyExpression(ExpressionInfo expression)
        {
            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (expression == null || expression == ExpressionInfo.FromString(string.Empty) || expression == ExpressionInfo.FromString(@""""""))
                return true;
            return false;
        }

        /// <summary>
        /// The extension is compared in lower case, so ".JSON" and ".json" both load a saved
        /// snapshot; any other extension is read as a report definition.
        /// </summary>
        void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
        {
            var ext = f.Extension.ToLowerInvariant();
            PageReport report;
            PageDocument doc;
            switch (ext)
            {
                case ".json":
                case ".bson":
                    doc = PageDocument.LoadSnapshot(f);
                    report = doc.PageReport;
                    break;
                default:
                    report = new PageReport();
                    report.Load(f);
                    doc = new PageDocument(report);
                    break;
            }
            // The definition is owned by this object, and the document is disposed with it because
            // the flag passed below is true.
            _disposablesCollection.Add(report);
            SetupReport(doc, doDocumentDisposing: true);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s)
        {
            // The stream is read as a report definition with no base address for relative
            // resources.
            var doc = new PageReport(new StreamReader(s));
            _disposablesCollection.Add(doc);
            SetupReport(new PageDocument(doc), doDocumentDisposing: true);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
        {
            var doc = new PageReport();
            // The base address lets relative resources in the definition be resolved.
            doc.ResourceLocator.BaseUri = baseUri;
            var sr = new StreamReader(s);
            doc.Load(sr);
            _disposablesCollection.Add(doc);
            SetupReport(new PageDocument(doc), doDocumentDisposing: true);
        }

        /// <summary>
        /// The caller keeps ownership of the document. pagesToLoad must be at least 1 and caps how
        /// many pages LoadImpl renders.
        /// </summary>
        public void LoadFromReportRuntime(PageDocument pageDocument, int pagesToLoad)
        {
            if (pagesToLoad <= 0)
                throw new ArgumentOutOfRangeException(nameof(pagesToLoad));
            _pagesToLoad = pagesToLoad;
            SetupReport(pageDocument, doDocumentDisposing:false);
        }

        /// <summary>
        /// Set replaces any value already stored under a key instead of appending to it.
        /// </summary>
        public void UpdateRenderingSettings(NameValueCollection settings)
        {
            foreach (var key in settings.AllKeys)
            {
                _renderingSettings.Set(key, settings[key]);
            }
        }

        /// <summary>
        /// Galley mode renders without page margins.
        /// </summary>
        private Margin GetMargins()
            => GalleyMode ? Margin.Empty : PageSettings.Margins;

        private PageSettingsImpl _settings;

        /// <summary>
        /// Created on first use from the current document, so a document must be set up before it
        /// is read.
        /// </summary>
        internal PageSettingsImpl PageSettings => _settings ?? (_settings = new PageSettingsImpl(_document.PageReport));

        /// <summary>
        /// Bridges the renderer's page event to the run options: a fresh cancel argument is passed
        /// to the options, and whatever cancel value they set is copied back to stop the renderer.
        /// </summary>
        private static IRenderingExtension CreateRenderingExtension(RunOptions options)
        {
            var renderer = new GraphicsRenderingExtension();
            // ReSharper disable once UseObjectOrCollectionInitializer
            renderer.PageReady += (s, a) =>
            {
                var e = new CancelEventArgs();
                options.OnPageReady(s, e);
                a.Cancel = e.Cancel;
            };
            return renderer;
        }

        /// <summary>
        /// The cast assumes the renderer came from CreateRenderingExtension.
        /// </summary>
        private static ILayoutTree GetLayoutTree(IRenderingExtension extension)
            => ((GraphicsRenderingExtension)extension).LayoutTree;

        internal static void SetPaginationSettings(NameValueCollection settings, bool isGalleyMode)
        {
            // The value is the string "false" in galley mode and "true" otherwise.
            settings["Pagination"] = isGalleyMode ? "false" : "true";
        }

        private static NameValueCollection GetSettings()
        {
            return new NameValueCollection()
            {
                ["Target"] = @"Screen",
                ["Interactivity"] = "true",
            };
        }

        /// <summary>
        /// Edits page setup directly on the report definition, converting between report lengths
        /// and inches.
        /// </summary>
        internal sealed class PageSettingsImpl
        {
            private readonly PageReport _report;

            public PageSettingsImpl(PageReport report)
            {
                if (report == null)
                    throw new ArgumentNullException(nameof(report));
                _report = report;
            }

            public Orientation Orientation
            {
                // Any paper orientation other than Landscape reads as Portrait, and any value
                // other than Landscape is written as Portrait.
                get { return _report.Report.PaperOrientation == PaperOrientation.Landscape ? Orientation.Landscape : Orientation.Portrait; }
                set { _report.Report.PaperOrientation = value == Orientation.Landscape ? PaperOrientation.Landscape : PaperOrientation.Portrait; }
            }

            public PaperSize PaperSize
            {
                get
                {
                    // An undefined page width or height falls back to the print defaults; the size
                    // is returned in inches.
                    var width = _report.Report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : _report.Report.PageWidth;
                    var height = _report.Report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : _report.Report.PageHeight;
                    return new PaperSize("Custom", PaperSizeUnit.US, new Size(width.ToInches(), height.ToInches()));
                }
            }

            public Margin Margins
            {
                get
                {
                    var report = _report.Report;
                    var pageWidth = report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : report.PageWidth;
                    var pageHeight = report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : report.PageHeight;
                    // Margins that would leave no width are reported as zero. Vertical margins are
                    // zeroed when the page height is not positive, or when the height left after
                    // them cannot exceed the header plus footer. Example: an 11 in page with 5 in
                    // top and bottom margins leaves 1 in, less than a 0.5 in header plus 0.6 in
                    // footer, so both read 0.
                    var shouldReplaceHorizontalMargins = report.LeftMargin + report.RightMargin >= pageWidth;
                    var shouldReplaceVerticalMargins = pageHeight <= Length.Zero ||
                        pageHeight - report.TopMargin - report.BottomMargin <= (report.PageHeader == null ? Length.Zero : report.PageHeader.Height) + (report.PageFooter == null ? Length.Zero : report.PageFooter.Height);
                    var left = shouldReplaceHorizontalMargins ? 0 : report.LeftMargin.ToInches();
                    var right = shouldReplaceHorizontalMargins ? 0 : report.RightMargin.ToInches();
                    var top = shouldReplaceVerticalMargins ? 0 : report.TopMargin.ToInches();
                    var bottom = shouldReplaceVerticalMargins ? 0 : report.BottomMargin.ToInches();
                    return new Margin(left, right, top, bottom);
                }
                set
                {
                    var report = _report.Report;
                    // Inches are multiplied by 1440 to get twips. Example: 1.5 in becomes 2160
                    // twips.
                    Func<float, Length> GetFromFloat = f => Length.FromTwips((float)(f * 1440d), Length.Unit.Inches);
                    var left = GetFromFloat(value.Left);
                    var right = GetFromFloat(value.Right);
                    var top = GetFromFloat(value.Top);
                    var bottom = GetFromFloat(value.Bottom);
                    var pageWidth = report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : report.PageWidth;
                    var pageHeight = report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : report.PageHeight;
                    // A pair of margins that would fill or exceed the page dimension is stored as
                    // zero. Example: 4.5 in left and right on an 8.5 in page sum to 9 in, so both
                    // become zero. The vertical check here does not take header or footer heights
                    // into account.
                    var shouldReplaceHorizontalMargins = left + right >= pageWidth;
                    var shouldReplaceVerticalMargins = top + bottom >= pageHeight;
                    report.LeftMargin = shouldReplaceHorizontalMargins ? Length.Zero : left;
                    report.RightMargin = shouldReplaceHorizontalMargins ? Length.Zero : right;
                    report.TopMargin = shouldReplaceVerticalMargins ? Length.Zero : top;
                    report.BottomMargin = shouldReplaceVerticalMargins ? Length.Zero : bottom;
                }
            }
        }
    }
}
