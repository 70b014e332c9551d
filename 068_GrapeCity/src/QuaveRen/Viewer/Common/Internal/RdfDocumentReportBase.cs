/*
 * Builds a report by filling an Rdf SectionDocument through the abstract LoadDocument and feeds
 * the result to an IDocumentConsumer. When IsDocumentChangeable is false, loading runs
 * synchronously on the calling thread. Otherwise it runs on a reused AsyncLoader in the
 * background. A Pages.Changed handler measures new pages incrementally and marshals updates
 * through the synchronization context: it hands the model over once the first page exists, hides
 * the wait message and updates page count and size. OnLoadFinished then sets the final state,
 * extracts bookmarks and detaches the handler, while Dispose makes later queued size updates do
 * nothing.
 */
namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Windows.Forms;
    using Core.Document;
    using Document.Section;
    using Document;
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;
    using Viewer.Common.Rdf;

    /// <summary>
    /// <c>ReportModel</c> that uses Rdf <c>SectionDocument</c> as a source of document.
    /// </summary>
    public abstract class RdfDocumentReportBase : ReportModelBase
    {
        /// <summary>
        /// Execution context.
        /// </summary>
        protected readonly SynchronizationContext _context;
        /// <summary>
        /// Created lazily on the first background load and reused afterwards; CallCancelAsync nulls
        /// it, so the next load creates a fresh one.
        /// </summary>
        private AsyncLoader _reportLoader;
        private readonly IDocumentConsumer _consumer;
        /// <summary>
        /// Checked by SetPageCountAndSize so that updates posted before disposal leave the model
        /// alone.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Loads Rdf document.
        /// </summary>
        /// <param name="document">Document to load.</param>
        protected abstract void LoadDocument(SectionDocument document);

        /// <summary>
        /// Initializes a new instance of the <see cref="RdfDocumentReportBase" /> class.
        /// </summary>
        /// <param name="context">Synchronization context.</param>
        /// <param name="consumer">Document consumer.</param>
        protected RdfDocumentReportBase(
            SynchronizationContext context,
            IDocumentConsumer consumer)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            if (consumer == null)
                throw new ArgumentNullException("consumer");

            _context = context;
            _consumer = consumer;
        }

        /// <summary>
        /// Disposes resources.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public override void Dispose()
        {
            // Set before the loader is disposed so that callbacks still queued see the disposed
            // state.
            _disposed = true;
            if (_reportLoader != null)
                _reportLoader.Dispose();

            base.Dispose();
        }

        /// <summary>
        /// Gets Rdf <c>SectionDocument</c>.
        /// </summary>
        public SectionDocument Document { get; protected set; }

        /// <summary>
        /// Sets document model to View.
        /// </summary>
        protected void SetDocument(DocumentModel model)
        {
            _consumer.Document = model;
        }

        /// <summary>
        /// Sets generation fault information.
        /// </summary>
        /// <param name="e">Error occured during report generation.</param>
        protected void HandleError(Exception e)
        {
            HandleError(_consumer, e);
        }

        /// <summary>
        /// Creates command that execute report generation.
        /// </summary>
        protected override IDelegateCommand CreateExecuteCommand()
        {
            // The command is disabled while a load is in progress, which keeps LoadImpl from being
            // re-entered through it.
            return new DelegateCommand(LoadImpl, () => LoadState != LoadState.InProgress);
        }

        /// <summary>
        /// Creates Rdf document
        /// </summary>
        protected virtual SectionDocument CreateDocument()
        {
            // Also stores the document in the Document property; an override that skips this base
            // call leaves that property unset.
            Document = new SectionDocument();
            return Document;
        }

        /// <summary>
        /// Cancels report generation.
        /// </summary>
        protected override void CancelLoad()
        {
            base.CancelLoad();

            // The base state is cancelled first, then the background work is asked to stop if a
            // loader exists.
            if (_reportLoader != null)
                _reportLoader.CancelAsync();
        }

        /// <summary>
        /// Gracefully stops report generation.
        /// </summary>
        protected virtual void GracefullyStopReportLoading()
        { }

        /// <summary>
        /// If <c>true</c> <c>SectionDocument</c> can be modified in the background thread.
        /// Otherwise, it should be modified in the UI thread.
        /// </summary>
        protected virtual bool IsDocumentChangeable { get { return true; } }

        private void LoadImpl()
        {
            // Send blocks until the wait message is shown, before any loading starts.
            _context.Send(_ => _consumer.ShowWaitMessage = true, null);

            // Index of the next page still to be measured; the Changed handler keeps it across
            // events so each page is measured once.
            var index = 0;
            Size maxPageSize = Size.Empty;
            var isModelSet = false;
            var document = CreateDocument();
            var model = new RdfDocumentModel(document) { TotalPageCount = MaxTotalPageCount };
            LoadState = LoadState.NotStarted;

            // Post queues updates asynchronously. When the document must be changed on the UI
            // thread, Send is used instead, so each update completes in step with the load.
            var postMethod = new Action<SendOrPostCallback, object>(_context.Post);
            if (!IsDocumentChangeable)
                postMethod = _context.Send;

            ChangedEventHandler h = (s, e) =>
            {
                // Updates are skipped while a cancellation is pending.
                if (_reportLoader != null && _reportLoader.PendingCancellation)
                    return;

                var count = document.Pages.Count;
                // With pages 0 to 2 already measured (index 3) and a count of 5, only pages 3 and
                // 4 are measured, leaving index at 5.
                maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref index);

                // The model reaches the consumer once, on the first event that sees a page; the
                // flag is set right after posting, not when the post runs.
                if (!isModelSet && count > 0)
                {
                    postMethod(_ => SetDocument(model), null);
                    isModelSet = true;
                }

                if (_consumer.ShowWaitMessage && count > 0)
                {
                    postMethod(_ =>
                    {
                        _consumer.ShowWaitMessage = false;
                    }, null);
                }

                // The count captured here is applied later, so a queued update reflects the page
                // count as of this event.
                postMethod(_ =>
                {
                    SetPageCountAndSize(model, count, maxPageSize);
                }, null);
            };
            document.Pages.Changed += h;

            LoadState = LoadState.InProgress;

            // OnLoadFinished runs this to fill the model's bookmarks once loading ends.
            ExtractBookmarksAction = () => { model.Bookmarks = document.ExtractBookmarks(); };
            ClearBookmarksAction = () => { model.Bookmarks = new TocTreeNode(); };

            if (!IsDocumentChangeable)
            {
                // Loading runs on the UI thread in this branch, so pending window messages are
                // processed on every page change to keep the UI responsive.
                ChangedEventHandler pagesChanged = (sender, args) => Application.DoEvents();
                document.Pages.Changed += pagesChanged;
                try
                {
                    LoadDocument(document);
                }
                catch (Exception ex)
                {
                    // On failure both handlers are detached, the wait message is hidden and the
                    // state becomes Finished, not Cancelled, before the error is reported.
                    document.Pages.Changed -= pagesChanged;
                    document.Pages.Changed -= h;
                    _consumer.ShowWaitMessage = false;
                    LoadState = LoadState.Finished;
                    HandleError(_consumer, ex);
                    return;
                }
                document.Pages.Changed -= pagesChanged;
                // A final manual call flushes the page count and size, even when the last page
                // change raised no event.
                h(null, EventArgs.Empty);
                // isFirstPageReady is true, so OnLoadFinished does not set the document; the check
                // below does it when no page ever appeared.
                postMethod(_ => OnLoadFinished(cancelled: false, model: model, pages: document.Pages, h: h, isFirstPageReady: true), null);

                if (!isModelSet)
                {
                    postMethod(_ => SetDocument(model), null);
                }
                return;
            }

            if (_reportLoader == null)
            {
                _reportLoader = new AsyncLoader();
            }

            _reportLoader.LoadAsync(() =>
            {
                LoadDocument(document);

                // Every page is measured again from index 0, starting from the model's current
                // size, so the final size covers pages whose events were skipped.
                index = 0;
                maxPageSize = CalcMaxPageSize(model.Document, document.Pages.Count, model.MaxPageSize, ref index);

                var count = document.Pages.Count;
                postMethod(_ => SetPageCountAndSize(model, count, maxPageSize), null);
            }, (cancelled) =>
            {
                // If no page set the model during loading, OnLoadFinished sets it, but only when
                // no cancellation is pending.
                postMethod(_ => OnLoadFinished(cancelled, model, document.Pages, h, isModelSet), null);
            }, exception =>
            {
                // Errors are reported directly from the loader's callback, not through postMethod.
                HandleError(_consumer, exception);
            }, GracefulShutdownTimeoutMs, GracefullyStopReportLoading);
        }

        /// <summary>
        /// Calls <see cref="AsyncLoader.CancelAsync"/> on an internal AsyncLoader instance if it is not null.
        /// </summary>
        protected void CallCancelAsync()
        {
            // Cancels at most once per loader, then drops it so the next load starts with a new
            // one.
            if (_reportLoader != null && !_reportLoader.PendingCancellation)
            {
                _reportLoader.CancelAsync();
                _reportLoader = null;
            }
        }

        private void OnLoadFinished(
            bool cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, bool isFirstPageReady)
        {
            _consumer.ShowWaitMessage = false;
            LoadState = cancelled ? LoadState.Cancelled : LoadState.Finished;
            ExtractBookmarksAction();
            // The real page count replaces the MaxTotalPageCount placeholder set at the start of
            // loading.
            model.PageCount = model.TotalPageCount = pages.Count;
            pages.Changed -= h;

            if (!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation)
                SetDocument(model);
        }

        /// <summary>
        /// Widens maxPageSize to cover pages from index up to count, advancing index; starting from
        /// 100x200, a page of 150x120 gives 150x200.
        /// </summary>
        internal static Size CalcMaxPageSize(SectionDocument document, int count, Size maxPageSize, ref int index)
        {
            while (index < count)
            {
                Page page = document.Pages[index];
                maxPageSize = new Size(Math.Max(maxPageSize.Width, page.Width), Math.Max(maxPageSize.Height, page.Height));
                index++;
            }

            return maxPageSize;
        }

        private void SetPageCountAndSize(RdfDocumentModel model, int count, Size maxPageSize)
        {
            if (_disposed)
                return;

            // The count is clamped to the document's current page count, so a stale larger count
            // is never shown.
            model.PageCount = model.Document != null ? Math.Min(model.Document.Pages.Count, count) : count;
            model.MaxPageSize = maxPageSize;
        }
    }
}
