/*
 * Loads a SectionDocument and reports progress to an IDocumentConsumer through a
 * SynchronizationContext. The execute command runs LoadImpl, which takes a document from
 * CreateDocument, wraps it in an RdfDocumentModel and subscribes to its page collection's Changed
 * event. Each change extends a running maximum page size, gives the model to the consumer once a
 * first page exists, hides the wait message and reports page count and size. Changeable documents
 * load on an AsyncLoader with posted updates; others load inline with sent updates. Completion
 * sets LoadState, extracts bookmarks, fixes the final page count and unsubscribes the handler.
 */
using System;
using System.Threading;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using Bookmark = GrapeCity.Viewer.Common.Model.Bookmark;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
    internal abstract class RdfDocumentReportBase : ReportModelBase
    {
        protected readonly SynchronizationContext _context;

        private readonly IDocumentConsumer _consumer;

        private AsyncLoader _reportLoader;

        private bool _disposed;

        protected RdfDocumentReportBase(SynchronizationContext context, IDocumentConsumer consumer)
        {
            if(context == null)
            {
                throw new ArgumentNullException("context");
            }
            if(consumer == null)
            {
                throw new ArgumentNullException("consumer");
            }
            _context = context;
            _consumer = consumer;
        }

        public override void Dispose()
        {
            // Set before anything else so SetPageCountAndSize ignores updates still queued on the
            // context after disposal.
            _disposed = true;
            if(_reportLoader != null)
            {
                _reportLoader.Dispose();
            }
            base.Dispose();
        }

        public SectionDocument Document
        {
            get;
            protected set;
        }

        protected void SetDocument(DocumentModel model)
        {
            _consumer.Document = model;
        }

        protected void HandleError(Exception e)
        {
            HandleError(_consumer, e);
        }

        protected override IDelegateCommand CreateExecuteCommand()
        {
            // The command is disabled while a load is in progress, so LoadImpl is not started
            // again through it.
            return new DelegateCommand(LoadImpl, () => LoadState != LoadState.InProgress);
        }
        
        /// <summary>
        /// Creates a fresh document per load; subclasses may return one they already hold.
        /// </summary>
        protected virtual SectionDocument CreateDocument()
        {
            this.Document = new SectionDocument();
            return this.Document;
        }
        
        protected override void CancelLoad()
        {
            base.CancelLoad();
            if(_reportLoader != null)
            {
                _reportLoader.CancelAsync();
            }
        }

        /// <summary>
        /// Passed to AsyncLoader as the graceful stop action; it does nothing here.
        /// </summary>
        protected virtual void GracefullyStopReportLoading()
        {
        }

        protected virtual bool IsDocumentChangeable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Fills the document; it runs on the AsyncLoader when IsDocumentChangeable is true and on
        /// the calling thread otherwise.
        /// </summary>
        protected abstract void LoadDocument(SectionDocument document);

        private void LoadImpl()
        {
            // Send waits until the consumer has shown the wait message on the context's thread.
            _context.Send(_ => _consumer.ShowWaitMessage = true, null);
            // index, maxPageSize and isModelSet are shared by every invocation of the handler
            // below, so each event measures only pages added since the previous one.
            var index = 0;
            Size maxPageSize = Size.Empty;
            var isModelSet = false;
            var document = CreateDocument();
            var model = new RdfDocumentModel(document)
            {
                TotalPageCount = MaxTotalPageCount
            };
            LoadState = LoadState.NotStarted;
            
            // Post queues an update without waiting; for a non-changeable document Send is used,
            // which waits for each update to run on the context.
            Action<SendOrPostCallback, object> postMethod = _context.Post;
            if (!IsDocumentChangeable)
            {
                postMethod = _context.Send;
            }

            ChangedEventHandler h = (s, e) =>
            {
                // While a cancellation is pending, page events are ignored.
                if (_reportLoader != null && _reportLoader.PendingCancellation)
                {
                    return;
                }

                var count = document.Pages.Count;

                // Example: after an event with 3 pages, index is 3; an event with 5 pages then
                // measures only pages 3 and 4.
                maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref index);

                // The model is given to the consumer once, on the first event that sees at least
                // one page.
                if (!isModelSet && count > 0)
                {
                    postMethod(_ => SetDocument(model), null);
                    isModelSet = true;
                }

                if (_consumer.ShowWaitMessage && count > 0)
                {
                    postMethod(_ => _consumer.ShowWaitMessage = false, null);
                }

                // count is local to this invocation, so each queued update carries the page count
                // seen by its own event.
                postMethod(_ => SetPageCountAndSize(model, count, maxPageSize), null);
            };
            document.Pages.Changed += h;
            LoadState = LoadState.InProgress;
            // Stored so completion can build the bookmark tree once all pages exist.
            ExtractBookmarksAction = () => LoadBookmarks(document, model);
            ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode();
            
            // Synchronous path: the document is loaded inline and no AsyncLoader is used.
            if (!IsDocumentChangeable)
            {
                try
                {
                    LoadDocument(document);
                }
                catch (Exception ex)
                {
                    // On failure the handler is removed, the wait message hidden, the state set to
                    // Error and the error reported; the consumer gets no model.
                    document.Pages.Changed -= h;
                    _consumer.ShowWaitMessage = false;
                    LoadState = LoadState.Error;
                    HandleError(_consumer, ex);
                    return;
                }
                // One manual call processes pages already present without any Changed event, as
                // with a document loaded before LoadDocument ran.
                h(null, EventArgs.Empty);
                // Passes true as isFirstPageReady so completion does not hand over the model; the
                // check below does that when no page has been seen.
                postMethod(_ => OnLoadFinishedWithoutMaxPageSizeCalculation(false, model, document.Pages, h, true), null);
                if (!isModelSet)
                {
                    postMethod(_ => SetDocument(model), null);
                }
                return;
            }

            // The loader is created once and reused by later loads.
            if (_reportLoader == null)
            {
                _reportLoader = new AsyncLoader();
            }

            // Completion is marshalled to the context, but the error callback calls HandleError
            // directly on the loader's side.
            _reportLoader.LoadAsync(() => LoadDocument(document),
                cancelled => postMethod(
                    _ => OnLoadFinished(cancelled, model, document.Pages, h, isModelSet), null),
                exception => HandleError(_consumer, exception),
                 GracefulShutdownTimeoutMs, GracefullyStopReportLoading);
        }

        private void OnLoadFinished(bool cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, bool isFirstPageReady)
        {
            var maxSizeIndex = 0;
            // Measures all pages again from index 0, so pages added while page events were skipped
            // for a pending cancellation are also covered.
            var maxPageSize = CalcMaxPageSize(model.Document, pages.Count, model.MaxPageSize, ref maxSizeIndex);
            model.MaxPageSize = maxPageSize;
            OnLoadFinishedWithoutMaxPageSizeCalculation(cancelled, model, pages, h, isFirstPageReady);
        }

        private void OnLoadFinishedWithoutMaxPageSizeCalculation(bool cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, 
            bool isFirstPageReady)
        {
            _consumer.ShowWaitMessage = false;
            LoadState = cancelled ? LoadState.Cancelled : LoadState.Successful;
            ExtractBookmarksAction();
            model.PageCount = model.TotalPageCount = pages.Count;
            pages.Changed -= h;
            // Hands over the model here only when no page appeared earlier and no cancellation is
            // pending, as with a document of zero pages.
            if(!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation)
            {
                SetDocument(model);
            }
        }

        /// <summary>
        /// Extends maxPageSize with pages index to count minus one and leaves index at count; width
        /// and height maxima are independent, so 8.5 by 11 and 11 by 8.5 give 11 by 11. If index is
        /// already at count, the input size is returned unchanged.
        /// </summary>
        internal static Size CalcMaxPageSize(SectionDocument document, int count, Size maxPageSize, ref int index)
        {
            while(index < count)
            {
                var page = document.Pages[index];
                maxPageSize = new Size(Math.Max(maxPageSize.Width, page.Width), Math.Max(maxPageSize.Height, page.Height));
                index++;
            }
            return maxPageSize;
        }

        protected void SetPageCountAndSize(RdfDocumentModel model, int count, Size maxPageSize)
        {
            // Updates arriving after Dispose are dropped.
            if (_disposed)
            {
                return;
            }

            // Takes the smaller of the reported count and the document's current page count.
            model.PageCount = model.Document != null ? Math.Min(model.Document.Pages.Count, count) : count;
            model.MaxPageSize = maxPageSize;
        }
        
        protected static void LoadBookmarks(SectionDocument document, DocumentModel model)
        {
            // The root node carries the document name and page 0; bookmark page numbers are
            // 1-based, so 1 is subtracted to get a page index.
            var node = new TocTreeNode(new Bookmark(document.Name, 0));
            foreach (QuaveRen.Document.Section.Bookmark bookmark in document.Bookmarks)
            {
                ProcessBookmarks(document, node, bookmark.Label, bookmark.Offset, bookmark.PageNumber - 1);
            }

            model.Bookmarks = node;
        }

        /// <summary>
        /// Splits a label at its first backslash and recurses on the rest, reusing a child with the
        /// same text: "A\B" then "A\C" gives one node A with children B and C. Every level gets the
        /// same page index and a rectangle from the offset to the page bottom, or Rect.Empty when
        /// the index is outside the pages. An empty remainder, as in "A\", ends the recursion.
        /// </summary>
        private static void ProcessBookmarks(SectionDocument document, TocTreeNode rootNode, string label, float offset, int pageIndex)
        {
            if (string.IsNullOrEmpty(label))
            {
                return;
            }

            string text;
            string label2 = null;
            var num = label.IndexOf('\\');
            if (num == -1)
            {
                text = label;
            }
            else
            {
                text = label.Substring(0, num);
                label2 = label.Substring(num + 1);
            }

            Rect rect = Rect.Empty;
            if (pageIndex >= 0 && pageIndex < document.Pages.Count)
            {
                var page = document.Pages[pageIndex];
                rect = new Rect(0.0, offset, page.Width, page.Height - offset);
            }

            var bookmark = new Bookmark(text, pageIndex, rect);
            var treeNode = rootNode.Get(text);
            ProcessBookmarks(document, treeNode ?? rootNode.Add(bookmark), label2, offset, pageIndex);
        }
    }
}
