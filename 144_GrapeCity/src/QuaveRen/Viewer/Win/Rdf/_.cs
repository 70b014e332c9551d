/*
 * Loads a SectionDocument and publishes it to a viewer consumer as an RdfDocumentModel, and adapts
 * its pages for display and search. RdfDocumentReportBase drives a load. It subscribes to the
 * document's Pages.Changed event, fills the document, and marshals page count, largest page size
 * and the model itself to the consumer through a SynchronizationContext. A file source is filled
 * on an AsyncLoader. A stream or instance source is already filled and is handled synchronously
 * with Send. RdfPage wraps canvas items in text or image adapters, RdfPageView draws a page to
 * Graphics, and WeakCacheFactory caches built items per key through weak references.
 */
using System;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using CoreSystem = System;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.Viewer.Common;
    using global::GrapeCity.Viewer.Common.Model;
    using global::GrapeCity.QuaveRen.Document;
    using global::GrapeCity.QuaveRen.Document.Section;
    /// <summary>
    /// Drives one load at a time through the execute command. The local variables of LoadImpl
    /// (startPageIndex, maxPageSize, isModelSet) live in closures shared by the Changed handler and
    /// the completion callbacks, so they carry state across events for the life of one load.
    /// </summary>
    internal abstract class RdfDocumentReportBase : ReportModelBase {
        /// <summary>
        /// Every update of the consumer or the model is marshalled through this context, with Post
        /// or Send as chosen in LoadImpl.
        /// </summary>
        protected readonly CoreSystem.Threading.SynchronizationContext _context;
        private readonly global::GrapeCity.Viewer.Common.Model.IDocumentConsumer _consumer;
        /// <summary>
        /// Created lazily on the first changeable load and reused by later loads; CallCancelAsync
        /// sets it to null so the next load builds a new one.
        /// </summary>
        private AsyncLoader _reportLoader;
        /// <summary>
        /// Set by Dispose so that SetPageCountAndSize callbacks already queued on the context
        /// return without touching the model.
        /// </summary>
        private CoreSystem.Boolean _disposed;
        protected RdfDocumentReportBase(CoreSystem.Threading.SynchronizationContext context, global::GrapeCity.Viewer.Common.Model.IDocumentConsumer consumer) {
            if (context == null) {
                throw new CoreSystem.ArgumentNullException("context");
            }
            if (consumer == null) {
                throw new CoreSystem.ArgumentNullException("consumer");
            }
            _context = context;
            _consumer = consumer;
        }
        /// <summary>
        /// Fills the document. For a changeable document it runs on the AsyncLoader; otherwise it
        /// runs synchronously inside LoadImpl before the pages are processed.
        /// </summary>
        protected abstract void LoadDocument(SectionDocument document);
        public override void Dispose() {
            // Set before the loader is disposed so that any posted page updates arriving later are
            // ignored.
            _disposed = true;
            if (_reportLoader != null) {
                _reportLoader.Dispose();
            }
            base.Dispose();
        }
        public SectionDocument Document {
            get;
            protected set;
        }
        protected void SetDocument(DocumentModel model) {
            _consumer.Document = model;
        }
        protected void HandleError(CoreSystem.Exception e) {
            HandleError(_consumer, e);
        }
        protected override IDelegateCommand CreateExecuteCommand() {
            // The command is disabled while a load is InProgress, so LoadImpl cannot start a
            // second load that would share the loader.
            return new DelegateCommand(LoadImpl, () => (LoadState != LoadState.InProgress));
        }
        /// <summary>
        /// Replaces Document on every load; a derived class may instead return a document it has
        /// already prepared.
        /// </summary>
        protected virtual SectionDocument CreateDocument() {
            Document = new SectionDocument();
            return Document;
        }
        protected override void CancelLoad() {
            base.CancelLoad();
            if (_reportLoader != null) {
                _reportLoader.CancelAsync();
            }
        }
        /// <summary>
        /// Passed to AsyncLoader.LoadAsync as its graceful stop callback; the base does nothing.
        /// </summary>
        protected virtual void GracefullyStopReportLoading() {
        }
        /// <summary>
        /// True selects the background load with Post; false selects the synchronous path with
        /// Send.
        /// </summary>
        protected virtual CoreSystem.Boolean IsDocumentChangeable {
            get {
                return true;
            }
        }
        private void LoadImpl() {
            // Send waits until the wait message is shown before loading begins.
            _context.Send(_ => _consumer.ShowWaitMessage = true, null);
            // Advanced by CalcMaxPageSize, so each Changed event scans only pages added since the
            // previous event. After an event with 3 pages the index is 3, and an event with 5
            // pages then scans only pages 3 and 4.
            var startPageIndex = 0;
            var maxPageSize = Size.Empty;
            var isModelSet = false;
            var document = CreateDocument();
            var model = new RdfDocumentModel(document) { TotalPageCount = MaxTotalPageCount };
            LoadState = LoadState.NotStarted;
            // Post queues updates without waiting; a non-changeable document uses Send so each
            // update has completed when Send returns.
            var postMethod = (CoreSystem.Action<CoreSystem.Threading.SendOrPostCallback, CoreSystem.Object>)_context.Post;
            if (!IsDocumentChangeable) postMethod = _context.Send;
            ChangedEventHandler pagesCollectionChanged = (s, e) => {
                // Page updates are dropped while a cancellation is pending.
                if (_reportLoader != null && _reportLoader.PendingCancellation) {
                    return;
                }
                var count = document.Pages.Count;
                maxPageSize = CalcMaxPageSize(document, count, maxPageSize, ref startPageIndex);
                // The model is handed to the consumer once, at the first event that has at least
                // one page, so viewing can start before loading ends.
                if (!isModelSet && count > 0) {
                    postMethod(_ => SetDocument(model), null);
                    isModelSet = true;
                }
                if (_consumer.ShowWaitMessage && count > 0) {
                    postMethod(_ => _consumer.ShowWaitMessage = false, null);
                }
                // The count is taken when the event runs; SetPageCountAndSize later clamps it to
                // the pages that actually exist.
                postMethod(_ => 
                 SetPageCountAndSize(model, count, maxPageSize), null);
            };
            // Subscribed before LoadDocument so that every page added during loading reaches the
            // handler; OnLoadFinishedWithoutMaxPageSizeCalculation unsubscribes it.
            document.Pages.Changed += pagesCollectionChanged;
            LoadState = LoadState.InProgress;
            // Both actions capture this load's model and document;
            // OnLoadFinishedWithoutMaxPageSizeCalculation calls ExtractBookmarksAction, so
            // LoadImpl must have run first.
            ExtractBookmarksAction = () => model.Bookmarks = document.ExtractBookmarks();
            ClearBookmarksAction = () => model.Bookmarks = new TocTreeNode();

            // The pages already exist here and no Changed events will come, so the handler is
            // invoked once by hand to process them all.
            if (!IsDocumentChangeable) {
                LoadDocument(document);
                pagesCollectionChanged(null, CoreSystem.EventArgs.Empty);
                // The handler call just above has already computed the maximum page size, so the
                // recalculation step is skipped.
                postMethod(_ => OnLoadFinishedWithoutMaxPageSizeCalculation(false, model, document.Pages, pagesCollectionChanged, true), null);
                // isModelSet stays false when the document has no pages, so the model is still
                // given to the consumer.
                if (!isModelSet) {
                    postMethod(_ => SetDocument(model), null);
                }
                return;
            }

            if (_reportLoader == null) {
                _reportLoader = new AsyncLoader();
            }

            // Arguments in order: the work, the completion callback marshalled to the context, the
            // error handler, the timeout, and the graceful stop callback. isModelSet is read when
            // the posted callback runs, so it reflects whether any page arrived during the load.
            _reportLoader.LoadAsync(
                () => LoadDocument(document),
                cancelled => postMethod(_ => OnLoadFinished(cancelled, model, document.Pages, pagesCollectionChanged, isModelSet), null),
                exception => HandleError(_consumer, exception),
                GracefulShutdownTimeoutMs,
                GracefullyStopReportLoading);
        }
        /// <summary>
        /// Rescans every page from index 0 and combines the result with the model's current size,
        /// because updates skipped during a pending cancellation may have left the size behind.
        /// </summary>
        private void OnLoadFinished(CoreSystem.Boolean cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, CoreSystem.Boolean isFirstPageReady) {
            var startPageIndex = 0;
            var size = CalcMaxPageSize(model.Document, pages.Count, model.MaxPageSize, ref startPageIndex);
            model.MaxPageSize = size;
            OnLoadFinishedWithoutMaxPageSizeCalculation(cancelled, model, pages, h, isFirstPageReady);
        }
        /// <summary>
        /// The PendingCancellation check prevents a second cancel. Clearing the field makes the
        /// next LoadImpl create a fresh loader.
        /// </summary>
        protected void CallCancelAsync() {
            if (_reportLoader != null && !_reportLoader.PendingCancellation) {
                _reportLoader.CancelAsync();
                _reportLoader = null;
            }
        }
        private void OnLoadFinishedWithoutMaxPageSizeCalculation(CoreSystem.Boolean cancelled, RdfDocumentModel model, PagesCollection pages, ChangedEventHandler h, CoreSystem.Boolean isFirstPageReady) {
            _consumer.ShowWaitMessage = false;
            LoadState = cancelled ? LoadState.Cancelled : LoadState.Completed;
            // Bookmarks are extracted only once loading has ended, cancelled or not.
            ExtractBookmarksAction();
            model.PageCount = model.TotalPageCount = pages.Count;
            // Detaches this load's handler so later page changes no longer update this model.
            pages.Changed -= h;
            // Covers a load that produced no pages, where the handler never set the model; nothing
            // is set if the loader has been cleared or is cancelling.
            if (!isFirstPageReady && _reportLoader != null && !_reportLoader.PendingCancellation) {
                SetDocument(model);
            }
        }
        /// <summary>
        /// Takes the per-axis maximum over pages from index up to count and leaves index equal to
        /// count. Starting from an empty size, pages of 8.5x11 and 11x8.5 give 11x11. When index is
        /// already at or past count, maxPageSize is returned unchanged.
        /// </summary>
        internal static Size CalcMaxPageSize(SectionDocument document, CoreSystem.Int32 count, Size maxPageSize, ref CoreSystem.Int32 index) {
            while (index < count) {
                var page = document.Pages[index];
                maxPageSize = new Size(CoreSystem.Math.Max(maxPageSize.Width, page.Width), CoreSystem.Math.Max(maxPageSize.Height, page.Height));
                index++;
            }
            return maxPageSize;
        }

        protected void SetPageCountAndSize(RdfDocumentModel model, CoreSystem.Int32 count, Size maxPageSize) {
            if (_disposed) {
                return;
            }
            // The count captured earlier may exceed the current pages; a captured 10 against 4
            // pages in the document yields 4.
            model.PageCount = model.Document != null
                ? CoreSystem.Math.Min(model.Document.Pages.Count, count)
                : count;
            model.MaxPageSize = maxPageSize;
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.Viewer.Common;
    using global::GrapeCity.QuaveRen.Document;
    /// <summary>
    /// Takes a document from one of three sources. A file is filled later by LoadDocument on the
    /// loader, a stream is filled immediately in LoadFromStream, and an instance is supplied
    /// already built by the caller.
    /// </summary>
    internal class RdfDocumentReport : RdfDocumentReportBase, ILoadableFromFileAndStream {
        /// <summary>
        /// True when the caller supplied the document; that document is then never disposed here.
        /// </summary>
        private CoreSystem.Boolean _fromInstance;
        private CoreSystem.Boolean _fromStream;
        private CoreSystem.IO.FileInfo _fileInfo;
        public RdfDocumentReport(CoreSystem.Threading.SynchronizationContext context, global::GrapeCity.Viewer.Common.Model.IDocumentConsumer consumer) : base(context, consumer) {
            DisableRefreshCancel = true;
        }
        public override void Dispose() {
            if (!_fromInstance && Document != null) {
                Document.Dispose();
            }
            base.Dispose();
        }
        public override void Load(IDocumentLoader loader) {
            loader.Load(this);
        }
        protected override void LoadDocument(SectionDocument document) {
            // Stream and instance documents are already filled, so there is nothing to load.
            if (_fromInstance || _fromStream) {
                return;
            }
            // Precondition: LoadFromFile must have been called so that a file is known.
            if (_fileInfo == null) {
                throw new CoreSystem.InvalidOperationException("Invoke Load before execute LoadDocument");
            }
            document.Load(_fileInfo.FullName);
        }
        /// <summary>
        /// Returns the document prepared by a LoadFrom method instead of creating one, so LoadImpl
        /// works on it; it is null if none was called.
        /// </summary>
        protected override SectionDocument CreateDocument() {
            return Document;
        }
        protected override CoreSystem.Boolean IsDocumentChangeable {
            get {
                return !_fromInstance && !_fromStream;
            }
        }
        void ILoadableFromFileAndStream.LoadFromFile(CoreSystem.IO.FileInfo f) {
            if (f == null) {
                throw new CoreSystem.ArgumentNullException("f");
            }
            // The previous document is disposed only when this object created it.
            if (!_fromInstance && Document != null) {
                Document.Dispose();
            }
            _fromInstance = false;
            _fromStream = false;
            _fileInfo = f;
            OnParametersUpdate();
            // An empty document that LoadDocument fills from the file on the next load.
            Document = new SectionDocument();
        }
        void ILoadableFromFileAndStream.LoadFromStream(CoreSystem.IO.Stream s) {
            ((ILoadableFromFileAndStream)this).LoadFromStream(s, null);
        }
        void ILoadableFromFileAndStream.LoadFromStream(CoreSystem.IO.Stream s, CoreSystem.Uri baseUri) {
            if (s == null) {
                throw new CoreSystem.ArgumentNullException("s");
            }
            if (!_fromInstance && Document != null) {
                Document.Dispose();
            }
            _fromInstance = false;
            _fromStream = true;
            _fileInfo = null;
            OnParametersUpdate();
            var document = new SectionDocument();
            // The stream is read synchronously on the calling thread, before Document is replaced.
            document.Load(s);
            Document = document;
        }
        public void LoadFromInstance(SectionDocument document) {
            if (document == null) {
                throw new CoreSystem.ArgumentNullException("document");
            }
            if (!_fromInstance && Document != null) {
                Document.Dispose();
            }
            _fromInstance = true;
            _fromStream = false;
            _fileInfo = null;
            OnParametersUpdate();
            // The caller keeps ownership: Dispose and later LoadFrom calls skip disposing it.
            Document = document;
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.Viewer.Common;
    using global::GrapeCity.QuaveRen.Document.Section;
    using CoreModels = global::GrapeCity.Viewer.Common.Model.DocumentModel;
    /// <summary>
    /// Exposes a section page's canvas items to the viewer as searchable text items or image items.
    /// </summary>
    internal sealed class RdfPage : CoreModels.IPage {
        private readonly Page _page;
        private RdfPage(Page page) {
            if (page == null) {
                throw new CoreSystem.ArgumentNullException("page");
            }
            _page = page;
        }
        public CoreModels.IPageItem GetItem(CoreSystem.Int32 itemIndex) {
            var item = (CanvasItem)_page.CanvasItems[itemIndex];
            // Text is tried before image; the result is null when the item is neither.
            return GetAsText(itemIndex, item) ?? GetAsImage(itemIndex, item);
        }

        public global::System.Collections.Generic.IList<CoreModels.IPageItem> GetItems() {
            var results = new global::System.Collections.Generic.List<CoreModels.IPageItem>();
            var iItemIndex = 0;
            // The index counts every canvas item, skipped ones included, so indexes match
            // positions in CanvasItems and agree with GetItem.
            foreach (CanvasItem item in _page.CanvasItems) {
                CoreModels.IPageItem page = GetAsText(iItemIndex, item) ?? GetAsImage(iItemIndex, item);
                if (page != null) {
                    results.Add(page);
                }

                iItemIndex++;
            }
            return results;
        }
        public CoreModels.PaperInfo PaperInfo {
            // Only Landscape sets the landscape flag; Default and any other orientation give
            // false.
            get { return new CoreModels.PaperInfo(new Size(_page.Width, _page.Height), _page.Orientation == PageOrientation.Landscape); }
        }
        private static CoreModels.IPageItem GetAsImage(CoreSystem.Int32 itemIndex, CanvasItem item) {
            var resourcedCanvasItem = item as ResourcedCanvasItem;
            if (resourcedCanvasItem != null && ImageItemAdapter.Acceptable(resourcedCanvasItem))
                return new ImageItemAdapter(resourcedCanvasItem, itemIndex);
            return null;
        }

        private static CoreModels.IPageItem GetAsText(CoreSystem.Int32 itemIndex, CanvasItem item) {
            // The first matching canvas item type wins, so the order of the probes decides which
            // adapter is used.
            var textItemAdapter = Probe<DrawText, DrawTextTextItemAdapter>(item) ??
                                  Probe<DrawText2, DrawText2TextItemAdapter>(item) ??
                                  Probe<DrawTextLink, DrawTextLinkTextItemAdapter>(item) ??
                                  Probe<TextOut, TextOutTextItemAdapter>(item);
            return textItemAdapter != null ? new SearchableItem(itemIndex, textItemAdapter) : null;
        }

        /// <summary>
        /// Returns a new adapter attached to the item when the item is a T, otherwise null.
        /// </summary>
        private static ITextItemAdapter Probe<T, TAdapter>(CanvasItem item) where T : CanvasItem where TAdapter : TextItemAdapter<T>, new() {
            if (item is T) {
                TAdapter adapter = new TAdapter();
                adapter.Attach((T)item);
                return adapter;
            }
            return null;
        }

        public static RdfPage Create(Page page) {
            return new RdfPage(page);
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using System.Linq;
    using GrapeCity.Viewer.Common;
    using CoreModels = global::GrapeCity.Viewer.Common.Model;
    using global::GrapeCity.QuaveRen.Document.Section;
    /// <summary>
    /// Create and CreateAnno differ only in the draw options passed to Page.Draw: full page or
    /// annotations.
    /// </summary>
    internal sealed class RdfPageView : GraphicsPageView, IOrientedPageView {
        private readonly Page _page;
        private readonly Page.DrawOptions _options;
        public static GraphicsPageView Create(Page page) {
            return new RdfPageView(page, Page.DrawOptions.RenderPage);
        }
        public static GraphicsPageView CreateAnno(Page page) {
            return new RdfPageView(page, Page.DrawOptions.RenderAnnotation);
        }
        private RdfPageView(Page page, Page.DrawOptions options) :
            base(DeviceKind.Screen) {
            if (page == null) {
                throw new ArgumentNullException("page");
            }
            _page = page;
            _options = options;
        }
        public override Size Size {
            get { return new Size(_page.Size.Width, _page.Size.Height); }
        }
        public override void Render(System.Drawing.Graphics graphics) {
            // Draws into a rectangle at the origin sized to the page.
            _page.Draw(graphics,
                                    new System.Drawing.RectangleF(System.Drawing.PointF.Empty, _page.Size),
                                    System.Drawing.Text.TextRenderingHint.SystemDefault, 1F, 1F, _options);
        }
        public CoreModels.PageSetup.Orientation? Orientation {
            get {
                // Default maps to null, meaning no explicit orientation; any orientation other
                // than Default and Landscape maps to Portrait.
                return _page.Orientation != PageOrientation.Default
                           ? (_page.Orientation == PageOrientation.Landscape
                                  ? CoreModels.PageSetup.Orientation.Landscape
                                  : CoreModels.PageSetup.Orientation.Portrait)
                           : (CoreModels.PageSetup.Orientation? )null;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using System.Collections.Generic;
    using CoreModels = global::GrapeCity.Viewer.Common.Model.DocumentModel;
    /// <summary>
    /// Copies the adapter's text and bounds once at construction; later changes to the canvas item
    /// are not seen.
    /// </summary>
    internal sealed class SearchableItem : CoreModels.TextItem {
        private readonly CoreSystem.String _text;
        public SearchableItem(CoreSystem.Int32 itemIndex, ITextItemAdapter textItemAdapter)
            : base(itemIndex, GetBounds(textItemAdapter)) {
            _text = textItemAdapter.Text;
        }
        /// <summary>
        /// The null check has to live here because this runs as a base constructor argument, before
        /// the constructor body.
        /// </summary>
        private static global::GrapeCity.Viewer.Common.Rect GetBounds(ITextItemAdapter textItemAdapter) {
            if (textItemAdapter == null) {
                throw new CoreSystem.ArgumentNullException("textItemAdapter");
            }
            return textItemAdapter.Bounds;
        }
        public override CoreSystem.String Text {
            get {
                return _text;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using global::GrapeCity.QuaveRen.Document.Section;
    using GrapeCity.Viewer.Common;
    /// <summary>
    /// Attach must be called before Text or BoundsF, which read _canvasItem; Probe does this right
    /// after construction.
    /// </summary>
    internal abstract class TextItemAdapter<T> : ITextItemAdapter where T : CanvasItem {
        protected T _canvasItem;
        public abstract CoreSystem.String Text {
            get;
        }

        public abstract System.Drawing.RectangleF BoundsF {
            get;
        }

        public virtual CoreSystem.Boolean IsHyperLink {
            get {
                return false;
            }
        }
        public virtual CoreSystem.String Link {
            get {
                return null;
            }
        }

        public global::GrapeCity.Viewer.Common.Rect Bounds {
            get {
                return BoundsF.ToRect();
            }
        }
        public void Attach(T canvasItem) {
            if (canvasItem == null) {
                throw new CoreSystem.ArgumentNullException("canvasItem");
            }
            _canvasItem = canvasItem;
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.QuaveRen.Document.Section;
    internal sealed class DrawTextTextItemAdapter : TextItemAdapter<DrawText> {
        public override System.Drawing.RectangleF BoundsF {
            get {
                return _canvasItem.Bounds;
            }
        }
        public override CoreSystem.String Text {
            get {
                return _canvasItem.Text;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.QuaveRen.Document.Section;
    internal sealed class DrawText2TextItemAdapter : TextItemAdapter<DrawText2> {
        public override System.Drawing.RectangleF BoundsF {
            get {
                return _canvasItem.Bounds;
            }
        }
        public override CoreSystem.String Text {
            get {
                return _canvasItem.Text;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.QuaveRen.Document.Section;
    internal sealed class DrawTextLinkTextItemAdapter : TextItemAdapter<DrawTextLink> {
        public override System.Drawing.RectangleF BoundsF {
            get {
                return _canvasItem.Bounds;
            }
        }
        public override CoreSystem.String Text {
            get {
                return _canvasItem.Text;
            }
        }
        public override CoreSystem.Boolean IsHyperLink {
            get {
                return true;
            }
        }
        public override CoreSystem.String Link {
            get {
                return _canvasItem.Link;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using GrapeCity.QuaveRen.Document.Section;
    internal sealed class TextOutTextItemAdapter : TextItemAdapter<TextOut> {
        public override System.Drawing.RectangleF BoundsF {
            get {
                // A TextOut provides only a location, so width and height are NaN.
                return new System.Drawing.RectangleF(_canvasItem.Location, new System.Drawing.SizeF(CoreSystem.Single.NaN, CoreSystem.Single.NaN));
            }
        }
        public override CoreSystem.String Text {
            get {
                return _canvasItem.Text;
            }
        }
    }
}
namespace GrapeCity.QuaveRen.Viewer.Win.Rdf {
    using System.Collections.Generic;
    /// <summary>
    /// Builds items on demand through _getItem and keeps only weak references, so a cached item can
    /// be collected and is rebuilt on the next lookup.
    /// </summary>
    internal class WeakCacheFactory<TKey, TItem> : CoreSystem.IDisposable {
        private readonly CoreSystem.Func<TKey, TItem> _getItem;
        private readonly Dictionary<TKey, CoreSystem.WeakReference> _cache = new Dictionary<TKey, CoreSystem.WeakReference>();
        public WeakCacheFactory(CoreSystem.Func<TKey, TItem> getItem) {
            _getItem = getItem;
        }
        public TItem this[TKey key] {
            get {
                CoreSystem.WeakReference wrItem;
                // A dead or missing entry is replaced by a newly built item; a null item is never
                // alive, so it is rebuilt on every lookup.
                if (_cache.TryGetValue(key, out wrItem) && wrItem.IsAlive) {
                    return (TItem)wrItem.Target;
                }
                var item = _getItem(key);
                _cache[key] = new CoreSystem.WeakReference(item);
                return item;
            }
        }
        /// <summary>
        /// Disposes only items that are still alive and implement IDisposable, then forgets every
        /// key.
        /// </summary>
        public void Dispose() {
            foreach (var wrItem in _cache.Values) {
                if (wrItem.IsAlive) {
                    var disposable = wrItem.Target as CoreSystem.IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            }
            _cache.Clear();
        }
    }
}
