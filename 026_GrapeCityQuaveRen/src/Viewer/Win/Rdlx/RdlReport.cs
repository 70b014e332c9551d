/*
 * Wraps a page-report document for the Windows viewer. It loads the report from a file, a stream,
 * a snapshot or an existing PageDocument, exposes the parameters that prompt the user, and renders
 * on a background task. A graphics rendering extension calls back after each page; the callback
 * grows an RdlxDocumentModel's layout tree and posts page counts and the first sized page to the
 * consumer through the SynchronizationContext. A context and consumer must be set, and SetupReport
 * must have run, before the Run command executes. Event subscriptions, listeners and loaded
 * PageReport objects go into one disposables collection, which Dispose releases after cancelling
 * and awaiting any render.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Margin = GrapeCity.Viewer.Common.Margin;
using PaperSize = GrapeCity.Viewer.Common.Model.PageSetup.PaperSize;
using Size = GrapeCity.Viewer.Common.Size;
using RundownOptions = GrapeCity.Viewer.Common.Model.RunOptions;
using PaperOrientation = GrapeCity.QuaveRen.PageReportModel.PaperOrientation;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
    internal sealed class RdlReport : ReportModelBase, IParameterizedReport, ILoadableFromFileAndStream, IDataSourceEvents
    {
        /// <summary>
        /// Every update to the consumer and model is marshalled through this context, because
        /// rendering runs on a thread-pool task.
        /// </summary>
        private SynchronizationContext _context;
        private IDocumentConsumer _consumer;
        private CancellationTokenSource _cancelTokenSource;
        private PageDocument _document;
        /// <summary>
        /// When true, this instance owns _document and disposes it in Dispose; it is reset
        /// afterwards so a second Dispose leaves the document alone.
        /// </summary>
        private bool _doDocumentDisposing;
        private IList<IReportParameter> _parametersReadonly;
        /// <summary>
        /// Holds one entry per item of _parametersReadonly, in the same order, so Refresh can
        /// restore values by index.
        /// </summary>
        private IList<object> _parametersDefaultValues;
        private Task _renderingTask;
        private readonly DisposablesCollection _disposablesCollection;
        private PageSettingsImpl _settings;

        public RdlReport(SynchronizationContext context, IDocumentConsumer consumer) : this(context, consumer, null)
        {
        }

        private readonly NameValueCollection _renderingSettings = new NameValueCollection();
        /// <summary>
        /// Upper page limit for a run; int.MaxValue means rendering is in practice never stopped by
        /// page count.
        /// </summary>
        private int _pagesToLoad = int.MaxValue;

        /// <summary>
        /// The caller's settings are copied into this instance's own collection, so later changes
        /// to the passed collection do not reach rendering.
        /// </summary>
        public RdlReport(SynchronizationContext context, IDocumentConsumer consumer, NameValueCollection renderingSettings)
        {
            SetupExecutionContext(context, consumer);
            if (renderingSettings != null && renderingSettings.Count != 0)
            {
                _renderingSettings.Add(renderingSettings);
            }
            _disposablesCollection = new DisposablesCollection();
        }

        /// <summary>
        /// This constructor sets no execution context, so SetupExecutionContext must be called
        /// before a run, or LoadImpl throws InvalidOperationException.
        /// </summary>
        public RdlReport(PageDocument pageDocument, bool doDocumentDisposing)
        {
            if (pageDocument == null) throw new ArgumentNullException(nameof(pageDocument));

            _disposablesCollection = new DisposablesCollection();
            SetupReport(pageDocument, doDocumentDisposing);
        }

        public override void Load(IDocumentLoader loader)
        {
            loader.Load(this);
        }

        public override void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
        {
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (consumer == null) throw new ArgumentNullException(nameof(consumer));

            _context = context;
            _consumer = consumer;
        }

        protected override IDelegateCommand CreateExecuteCommand()
        {
            // The command can run only while refresh is not disabled, every parameter is valid and
            // no load is in progress; LoadImpl receives the command argument as RunOptions.
            return new DelegateCommand<RundownOptions>(LoadImpl,
                                                       options => !DisableRefreshCancel && AllParametersValid && LoadState != LoadState.InProgress);
        }

        public IList<IReportParameter> Parameters => _parametersReadonly;

        /// <summary>
        /// Restores each prompted parameter to the value it had when SetupReport captured the
        /// defaults, matching entries by position.
        /// </summary>
        public void Refresh()
        {
            int index = 0;
            _parametersReadonly.ForEach(p => p.Value = _parametersDefaultValues[index++]);
        }

        protected override void CancelLoad()
        {
            base.CancelLoad();
            _cancelTokenSource.Cancel();
        }

        /// <summary>
        /// Page sizes are divided by 1440 (twips per inch), and the margins' Horizontal and
        /// Vertical totals are added; e.g. a 12240 × 15840 page gives 8.5 × 11 inches plus margins.
        /// An out-of-range index or an empty tree yields Size.Empty.
        /// </summary>
        private Size GetReportPageSize(ILayoutTree layoutTree, int pageIndex)
        {
            var pageCount = GetPageCount(layoutTree);
            if (layoutTree == null || pageCount < 1 || pageIndex < 0 || pageIndex >= pageCount)
            {
                return Size.Empty;
            }

            var page = layoutTree[pageIndex];
            var size = new Size(page.Width, page.Height) * (1d / 1440);
            var margins = GetMargins();
            return size + new Size(margins.Horizontal, margins.Vertical);
        }

        private void LoadImpl(RundownOptions options)
        {
            if (_context == null)
                throw new InvalidOperationException("SynchronizationContext is not initialized!");
            if (_consumer == null)
                throw new InvalidOperationException("DocumentConsumer is not initialized!");

            // A still-running earlier render is awaited before a new one starts, so two renders
            // never share _document; if it ends with an exception, that task is disposed and the
            // new run goes ahead.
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
                }
            }

            _context.Send(_ => _consumer.ShowWaitMessage = true, null);

            // Pagination is recomputed on every run because GalleyMode may have changed since the
            // last one.
            SetPaginationSettings(_renderingSettings, GalleyMode);

            options = options ?? RundownOptions.CreateDefault();

            var renderer = CreateRenderingExtension(options);

            // The model starts with the maximum page count and grows its page count as pages
            // arrive.
            var model = new RdlxDocumentModel(_document, renderer)
            {
                TotalPageCount = MaxTotalPageCount,
                Margins = GetMargins()
            };

            // Shared by the page callback and the finish handler so the consumer is handed the
            // model once only.
            var documentReadyCalled = false;

            _cancelTokenSource = new CancellationTokenSource();

            // Runs on the rendering thread after each page. It refreshes the model's layout tree,
            // and with _pagesToLoad of 3 it cancels when the tree holds 3 pages (currentPage 2 ==
            // 2), so the run ends after the third page.
            CancelEventHandler pageReadyCallback = (s, e) =>
            {
                var ilt = GetLayoutTree(renderer);
                if (ilt != null)
                {
                    model.SetLayoutTree(ilt);
                }
                var currentPage = GetPageCount(model.LayoutTree) - 1;

                e.Cancel = currentPage == _pagesToLoad - 1;
                if (e.Cancel)
                    _cancelTokenSource.Cancel();

                if (currentPage < 0) return;

                if (_cancelTokenSource.Token.IsCancellationRequested)
                {
                    _context.Post(_ => _consumer.ShowWaitMessage = false, null);
                    // Throwing ends Render, so the task faults with an OperationCanceledException,
                    // and the fault continuation ends the run as cancelled. The wait message was
                    // already hidden just above.
                    throw new OperationCanceledException(_cancelTokenSource.Token);
                }
                _context.Post(st => model.PageCount = currentPage + 1, null);

                // The first page with a non-zero size makes the model the consumer's document and
                // hides the wait message; later pages only update the page count.
                if (documentReadyCalled) return;

                var maxSize = GetReportPageSize(model.LayoutTree, currentPage);

                if (maxSize.Width == 0 || maxSize.Height == 0)
                    return;

                documentReadyCalled = true;

                _context.Post(_ =>
                {
                    _consumer.Document = model;
                    _consumer.ShowWaitMessage = false;
                    model.MaxPageSize = maxSize;
                }, null);
            };

            options.PageReady += pageReadyCallback;

            LoadState = LoadState.InProgress;

            ExtractBookmarksAction = () => model.Bookmarks = model.LayoutTree == null ? new TocTreeNode() : model.LayoutTree.ExtractBookmarks();

            ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode();

            // Posted to the UI context: it sets final page counts from the layout tree, builds
            // bookmarks, hands over the model if no page ever became ready, detaches the page
            // callback and sets LoadState to Cancelled or Completed.
            Action<bool> finished = cancelled =>
            {
                _context.Post(_ =>
                {
                    model.PageCount = model.TotalPageCount = GetPageCount(model.LayoutTree);

                    ExtractBookmarksAction?.Invoke();

                    if (!documentReadyCalled)
                    {
                        _consumer.Document = model;
                        _consumer.ShowWaitMessage = false;
                    }

                    options.PageReady -= pageReadyCallback;
                    options.LoadCompleteCallback?.Invoke();

                    if (cancelled)
                    {
                        _consumer.ShowWaitMessage = false;
                    }

                    LoadState = cancelled ? LoadState.Cancelled : LoadState.Completed;
                }, null);
            };

            // If the token is cancelled before the delegate starts, the task goes straight to
            // Canceled, and Render is skipped.
            _renderingTask = Task.Run(() =>
            {
                options.LoadStartedCallback?.Invoke(model, _renderingSettings);

                if (renderer != null)
                {
                    _document.Render(renderer,options.StreamProvider as StreamProvider,
                        _renderingSettings, options.ForceDataRefresh, false, _cancelTokenSource.Token);                    
                }

            }, _cancelTokenSource.Token);

            // Exactly one of the three continuations runs, matching the task's final state:
            // completed, cancelled or faulted.
            _renderingTask.ContinueWith(t => finished(false), TaskContinuationOptions.OnlyOnRanToCompletion);
            // The task also ends Canceled when the delegate throws an OperationCanceledException
            // that carries this same, already cancelled token.
            _renderingTask.ContinueWith(t => finished(true), TaskContinuationOptions.OnlyOnCanceled);

            _renderingTask.ContinueWith(t =>
            {
                // Cancellations thrown from the page callback or by Render end up as faults with
                // OperationCanceledException, and they are deliberately not reported as errors;
                // they finish as a cancelled run.
                if (!(t.Exception.InnerException is OperationCanceledException))
                {
                    // Other errors detach the page callback and go to HandleError; this branch
                    // does not call finished, so LoadState is not set here.
                    _context.Post(_ =>
                    {
                        options.PageReady -= pageReadyCallback;
                        HandleError(_consumer, t.Exception.InnerException);
                    }, null);
                }
                else
                    finished(true);
            }, TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// A null tree counts as zero pages, which lets callers pass a model whose layout tree is
        /// not built yet.
        /// </summary>
        private static int GetPageCount(ILayoutTree layoutTree)
        {
            if (layoutTree == null)
                return 0;
            return layoutTree.PageCount;            
        }

        /// <summary>
        /// Galley mode is offered only when a report is loaded and it is not a single FixedPage
        /// report.
        /// </summary>
        public override bool AllowGalleyMode => _document != null && _document.PageReport != null && !IsFplReport(_document.PageReport.Report);
        public override bool AllowBackToParent => true;

        internal bool IsFplReport()
        {
            return _document != null && _document.PageReport != null && IsFplReport(_document.PageReport.Report);
        }

        /// <summary>
        /// Matches only a body with exactly one report item, and that item a FixedPage; a missing
        /// body or item list gives false.
        /// </summary>
        private static bool IsFplReport(Report report)
        {
            if (report == null || report.Body == null)
                return false;
            var body = report.Body.ReportItems;
            return body != null && body.Count == 1 && body[0] is FixedPage;
        }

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

            // Releasing the collection unsubscribes the data-source events and listeners and
            // disposes the PageReport objects that loading added.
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
        /// Steps run in order: settings, data-source events, model listeners, parameter wrappers
        /// and their defaults, culture, and finally OnParametersUpdate, which then sees the new
        /// parameter list.
        /// </summary>
        private void SetupReport(PageDocument rr, bool doDocumentDisposing)
        {
            _document = rr;
            _doDocumentDisposing = doDocumentDisposing;

            // Set replaces the values of keys that already exist, so each key keeps one value.
            UpdateRenderingSettings(GetSettings());
            SetPaginationSettings(_renderingSettings, GalleyMode);

            _disposablesCollection.Add(WireDatasourceEvents(_document));

            // Validity changes refresh the Run command's CanExecute; a galley-mode switch reruns
            // the report when AutoRun is on and the command may run.
            _disposablesCollection.Add(
                this.Listen(m => m.AllParametersValid, () => Run.RaiseCanExecuteChanged()),
                this.Listen(m => m.GalleyMode, () =>
                {
                    if (AutoRun && Run.CanExecute(null))
                        Run.Execute(null);
                }));

            // Only parameters that prompt the user and are not hidden are exposed; the rest keep
            // their report-defined values.
            var parameters = _document.Parameters.Cast<Parameter>().Where(p => p.PromptUser && !p.Hidden).ToList();

            _parametersReadonly = parameters.Select(p => (IReportParameter)new RdlxReportParameter(p)).ToList().AsReadOnly();

            _parametersDefaultValues = new List<object>();
            _parametersReadonly.ForEach(p => _parametersDefaultValues.Add(p.Value));

            // Changes to any parameter's Value, Values or SelectAll let that parameter refresh its
            // dependent properties across the full list; each listener is disposed with the
            // collection.
            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select( p =>
                p.Listen(pv => pv.Value, () => p.UpdateDependentProperties(_parametersReadonly)))
                .ToArray());

            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select(p =>
                p.Listen(pv => pv.Values, () => p.UpdateDependentProperties(_parametersReadonly)))
                .ToArray());

            _disposablesCollection.Add(_parametersReadonly.Cast<RdlxReportParameter>().Select(p =>
                p.Listen(pv => pv.SelectAll, () => p.UpdateDependentProperties(_parametersReadonly)))
                .ToArray());

            ReportCulture = ExctractReportCulture(_document.PageReport.Report.Language);

            OnParametersUpdate();
        }

        /// <summary>
        /// The returned disposable undoes both subscriptions, so adding it to the collection
        /// detaches this instance from the document on Dispose.
        /// </summary>
        private IDisposable WireDatasourceEvents(PageDocument rr)
        {
            rr.LocateDataSource += OnLocateDataSource;

            rr.LocateCredentials += OnLocateCredentials;

            return DisposablesCollection.From(() =>
            {
                rr.LocateDataSource -= OnLocateDataSource;
                rr.LocateCredentials -= OnLocateCredentials;
            });
        }

        /// <summary>
        /// Forwards with the original sender and arguments; with no subscriber the request is left
        /// unanswered.
        /// </summary>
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

        private static System.Globalization.CultureInfo ExctractReportCulture(ExpressionInfo languageExpression)
        {
            //Get string value of language expression; if no language is set - use default value
            //which is null.
            if (languageExpression == null)
                return null;

            string cultureName = EvaluateExpressionAsString(languageExpression);


            System.Globalization.CultureInfo culture = null;

            //Unfortunately the CultureInfo.GetCultureInfo() checks cached list of predefined cultures only so if a culture name string
            //not found it throws an exception. This is why we should use CultureInfo constructor here.

            if (!string.IsNullOrEmpty(cultureName))
            {
                try
                {
                    culture = new System.Globalization.CultureInfo(cultureName);
                }
                catch (ArgumentException)
                {
                    //cultureName is invalid
                }
            }

            if (culture != null && culture.IsNeutralCulture)
            {
                // A neutral culture such as "fr" is turned into a specific one, such as "fr-FR",
                // so region-dependent formatting has data.
                culture = System.Globalization.CultureInfo.CreateSpecificCulture(culture.Name);
            }

            return culture;
        }

        /// <summary>
        /// A constant expression yields its raw text; any other expression yields its ToString form
        /// without being evaluated.
        /// </summary>
        private static string EvaluateExpressionAsString(ExpressionInfo expression)
        {
            if (IsEmptyExpression(expression))
                return string.Empty;
            if (expression.IsConstant)
                return expression.Expression;
            return expression.ToString();
        }

        /// <summary>
        /// An expression counts as empty when it is null, an empty string, or the literal of two
        /// double quotes.
        /// </summary>
        private static bool IsEmptyExpression(ExpressionInfo expression)
        {
            return expression == null || expression == ExpressionInfo.FromString(string.Empty) ||
                   expression == ExpressionInfo.FromString(@"""""");
        }

        #region ILoadableFromFileAndStream

        void ILoadableFromFileAndStream.LoadFromFile(FileInfo f)
        {
            PageReport pr;
            PageDocument pageDocument;
            // The extension is compared in lowercase, so ".JSON" also loads as a snapshot; any
            // other extension is parsed as a report definition.
            switch (f.Extension.ToLowerInvariant())
            {
                case ".json":
                case ".bson":
                    pageDocument = PageDocument.LoadSnapshot(f);
                    pr = pageDocument.PageReport;
                    break;
                default:
                    pr = new PageReport();
                    pr.Load(f);
                    pageDocument = new PageDocument(pr);
                    break;
            }
            // In both branches the PageReport is disposed with this instance, and ownership of the
            // PageDocument passes here too.
            _disposablesCollection.Add(pr);
            SetupReport(pageDocument, true);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s)
        {
            // Reads the definition through a StreamReader over the caller's stream; the report and
            // its new document are owned by this instance.
            var pr = new PageReport(new StreamReader(s));
            _disposablesCollection.Add(pr);
            SetupReport(new PageDocument(pr), true);
        }

        void ILoadableFromFileAndStream.LoadFromStream(Stream s, Uri baseUri)
        {
            // The base URI is assigned to the resource locator before Load, so it is already in
            // place while the definition is read.
            var pr = new PageReport {ResourceLocator = {BaseUri = baseUri}};
            var sr = new StreamReader(s);
            pr.Load(sr);
            _disposablesCollection.Add(pr);
            SetupReport(new PageDocument(pr), true);
        }
        #endregion

        /// <summary>
        /// The document stays owned by the caller, and the run stops once pagesToLoad pages exist;
        /// zero or negative counts throw.
        /// </summary>
        public void LoadFromReportRuntime(PageDocument pageDocument, int pagesToLoad)
        {
            if (pagesToLoad <= 0)
                throw new ArgumentOutOfRangeException(nameof(pagesToLoad));

            _pagesToLoad = pagesToLoad;
            SetupReport(pageDocument, false);
        }

        /// <summary>
        /// Each incoming key replaces any existing value; keys absent from the incoming collection
        /// keep their current values.
        /// </summary>
        public void UpdateRenderingSettings(NameValueCollection settings)
        {
            foreach(var key in settings.AllKeys)
            {
                _renderingSettings.Set(key, settings[key]);
            }            
        }

        /// <summary>
        /// Galley mode renders without page margins, so none are reported.
        /// </summary>
        private Margin GetMargins()
        {
            if (GalleyMode) return Margin.Empty;
            return PageSettings.Margins;
        }

        /// <summary>
        /// Created on first access from _document's PageReport, so it needs a loaded report.
        /// </summary>
        internal PageSettingsImpl PageSettings => _settings ?? (_settings = new PageSettingsImpl(_document.PageReport));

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
                // Any orientation other than Landscape reads and writes as Portrait.
                get => _report.Report.PaperOrientation == PaperOrientation.Landscape ? Orientation.Landscape : Orientation.Portrait;
                set => _report.Report.PaperOrientation = value == Orientation.Landscape ? PaperOrientation.Landscape : PaperOrientation.Portrait;
            }

            public PaperSize PaperSize
            {
                get
                {
                    // A report that names no page size is laid out at the renderer's default page.
                    var width = _report.Report.PageWidth;
                    if (width.IsUndefined)
                        width = Core.Rendering.Charts.ReportRenderer.PAGE_WIDTH_DEFAULT_VALUE;
                    var height = _report.Report.PageHeight;
                    if (height.IsUndefined)
                        height = Core.Rendering.Charts.ReportRenderer.PAGE_HEIGHT_DEFAULT_VALUE;
                    return new PaperSize("Custom", PaperSizeUnit.US, new Size(width.ToInches(), height.ToInches()));
                }
            }

            /// <summary>
            /// Left and right are zeroed together when they meet or exceed the page width. Top and
            /// bottom are zeroed when the height is not positive or the space between them cannot
            /// hold header and footer: on an 11-inch page with 1-inch margins, a 5-inch header and
            /// a 4.5-inch footer (9.5 &gt; 9), both become 0.
            /// </summary>
            public Margin Margins
            {
                get
                {
                    var report = _report.Report;
                    var width = report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : report.PageWidth;
                    var height = report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : report.PageHeight;
                    var outOfXBounds = report.LeftMargin + report.RightMargin >= width;
                    var contentHeight = height - report.TopMargin - report.BottomMargin;
                    var outOfYBounds = height <= Length.Zero;
                    if (!outOfYBounds)
                    {
                        var headerFooterHeight = Length.Zero;
                        if (_report.Report.PageHeader != null)
                        {
                            headerFooterHeight += _report.Report.PageHeader.Height;
                        }
                        if (_report.Report.PageFooter != null)
                        {
                            headerFooterHeight += _report.Report.PageFooter.Height;
                        }
                        outOfYBounds = contentHeight <= headerFooterHeight;
                    }
                    return new Margin(
                        outOfXBounds ? 0 : report.LeftMargin.ToInches(), 
                        outOfXBounds ? 0 : report.RightMargin.ToInches(),
                        outOfYBounds ? 0 : report.TopMargin.ToInches(), 
                        outOfYBounds ? 0 : report.BottomMargin.ToInches());
                }
                // Inches are converted to twips (×1440), and each pair is dropped when it fills
                // the page: on an 8.5-inch width, left 4.5 plus right 4 equals 8.5, so both are
                // set to zero.
                set
                {
                    var report = _report.Report;
                    Func<float, Length> f = v => Length.FromTwips((float)(v * 1440d), Length.Unit.Inches);
                    var left = f(value.Left);
                    var right = f(value.Right);
                    var top = f(value.Top);
                    var bottom = f(value.Bottom);
                    var width = report.PageWidth.IsUndefined ? PrintUtils.PageDefaultWidth : report.PageWidth;
                    var height = report.PageHeight.IsUndefined ? PrintUtils.PageDefaultHeight : report.PageHeight;
                    var outOfXBounds = left + right >= width;
                    var outOfYBounds = top + bottom >= height;
                    report.LeftMargin = outOfXBounds ? Length.Zero : left;
                    report.RightMargin = outOfXBounds ? Length.Zero : right;
                    report.TopMargin = outOfYBounds ? Length.Zero : top;
                    report.BottomMargin = outOfYBounds ? Length.Zero : bottom;
                }
            }
        }

        /// <summary>
        /// A fresh CancelEventArgs is passed to the options' handler and its Cancel is copied back,
        /// which lets the page callback stop the renderer.
        /// </summary>
        private static IRenderingExtension CreateRenderingExtension(RundownOptions options)
        {
            var res = new GraphicsRenderingExtension();
            res.PageReady += (s, a) =>
            {
                var cea = new CancelEventArgs();
                options.OnPageReady(s, cea);
                a.Cancel = cea.Cancel;
            };
            return res;
        }

        /// <summary>
        /// The cast holds because CreateRenderingExtension always produces a
        /// GraphicsRenderingExtension.
        /// </summary>
        private static ILayoutTree GetLayoutTree(IRenderingExtension extension)
        {
            return ((GraphicsRenderingExtension) extension).LayoutTree;
        }

        /// <summary>
        /// Galley mode maps to Pagination "false" and page mode to "true"; any earlier value of the
        /// key is overwritten.
        /// </summary>
        internal static void SetPaginationSettings(NameValueCollection settings, bool isGalleyMode)
        {
            var val = isGalleyMode ? "false" : "true";
            settings["Pagination"] = val;
        }

        /// <summary>
        /// Base settings every report starts from: screen target with interactivity on.
        /// </summary>
        private static NameValueCollection GetSettings()
        {
            return new NameValueCollection
            {
                ["Target"] = "Screen",
                ["Interactivity"] = "true",
            };
        }
    }
}
