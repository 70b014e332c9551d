using System;
using System.Collections.Generic;
using System.Windows;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{
    /// <summary>
    /// The <see cref="DocumentModel"/> implementation with bitmap rendering page cache.
    /// </summary>
    [DocumentRenderer(typeof(DesignerViewerDocumentRenderer))]
    public class BitmapCachedDocumentModel : DocumentModel, IPageDocument, IDisposable
    {
        private readonly DocumentModel _sourceDoc;
        private const int DefaultCacheSize = 8;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourceModel">Document model to cache.</param>
        /// <remarks>sourceModel must implement <see cref="IPageDocument"/> interface.</remarks>
        public BitmapCachedDocumentModel(DocumentModel sourceModel)
        {
            // The source must be an IPageDocument because GetPage casts to it with no further
            // check.
            if (sourceModel == null)
            {
                throw new ArgumentNullException("sourceModel");
            }

            var sourcePageDoc = sourceModel as IPageDocument;
            if (sourcePageDoc == null)
            {
                throw new ArgumentException("sourceModel must implement IPageDocument");
            }

            _sourceDoc = sourceModel;
            // Page counts are mirrored from the source, so this model reports the same counts as
            // they change.
            _sourceDoc.Observe(d => d.PageCount, null, c => PageCount = c);
            _sourceDoc.Observe(d => d.TotalPageCount, null, c => TotalPageCount = c);

            Cache = new PageViewCache(DefaultCacheSize);

            // A cache miss renders the page through OriginalDocRenderer and stores a bitmap copy;
            // that renderer must be set before any page is fetched, or the handler throws.
            EventHandler<PageViewCache.FetchItemEventArgs> fetchHandler = (sender, args) => { args.Value = OriginalDocRenderer.RenderPage(args.Key).AsCachable(CacheFormat.Bitmap); };
            // Only CachedPageView values are disposed when evicted; other values are simply
            // dropped.
            EventHandler<PageViewCache.PurgeItemEventArgs> purgeHandler = (sender, args) => { if (args.Node.Value is CachedPageView) ((IDisposable)args.Node.Value).Dispose(); };
            Cache.FetchItem += fetchHandler;
            Cache.PurgeItem += purgeHandler;
        }

        /// <summary>
        /// Searches text surface content for occurrence of certain string and
        /// returns a vector of positions of the found occurrences.
        /// </summary>
        /// <remarks>
        /// The method is used by the viewer for searching in the document.
        /// </remarks>
        /// <param name="options"><see cref="FindOptions"/>Search Options</param>
        /// <param name="startFrom">Start position of the search.</param>
        /// <returns>
        /// The collection of SearchResult matching search request ordered by position,
        /// empty collection if no match is found, or null if string search is not possible.
        /// </returns>
        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            return _sourceDoc.Find(options, startFrom);
        }

        /// <summary>
        /// Gets item content by the item index.
        /// </summary>
        /// <param name="result"><see cref="SearchResult"/></param>
        /// <returns><see cref="SearchResult"/></returns>
        public override string GetItemText(SearchResult result)
        {
            return _sourceDoc.GetItemText(result);
        }

        /// <summary>
        /// Size of a standard paper,in points
        /// </summary>
        public override Size PaperSize
        {
            get
            {
                return _sourceDoc.PaperSize;
            }
        }

        /// <summary>
        /// Marks the items located on the page with the number pageIndex surface and within the
        /// specified rectangle. If pageIndex is less than zero, then all page surfaces on the
        /// document are unmarked.
        /// </summary>
        /// <param name="pageIndex">Index of page on which the area is located that should be marked.</param>
        /// <param name="frame"><see cref="Rect"/> frame to be marked.</param>
        /// <param name="append">Flag meaning that the marking should be appended to the current selection,
        /// following the Ctrl key pressing semantics.</param>
        /// <remarks>The page index is zero-based.</remarks>
        public override void SelectItems(int pageIndex, Rect frame, bool append = true)
        {
            _sourceDoc.SelectItems(pageIndex, frame, append);
        }

        /// <summary>
        /// Annotations go to the source document, not to this wrapper.
        /// </summary>
        public override DocumentModel AnnotationsDocument => _sourceDoc;

        internal DocumentModel SourceDocument => _sourceDoc;

        internal IDocumentRenderer OriginalDocRenderer { get; set; }

        internal PageViewCache Cache { get; private set; }

        /// <summary>
        /// Gets you the page that may serve as viewer panel. Please, note, that this
        /// is not a viewer surface, but the document page in fact.
        /// </summary>
        /// <param name="pageIndex">Zero-based page index of <see cref="DocumentModel.IPage"/> to get.</param>
        /// <remarks> The page index is zero-based. For the page located after the last
        /// rendered page index may be passed in order to obtain the <see cref="DocumentModel.IPage"/>
        /// to put page panel on.
        /// </remarks>
        /// <returns><see cref="DocumentModel.IPage"/> with the specified number</returns>
        public IPage GetPage(int pageIndex)
        {
            return ((IPageDocument)_sourceDoc).GetPage(pageIndex);
        }

        public void Dispose()
        {
            // Dispose can be called more than once; after the first call Cache is null and later
            // calls return at once.
            if (Cache == null) return;
            // Purging first raises PurgeItem for each entry, so cached bitmaps are disposed before
            // the cache is let go.
            Cache.PurgeAll();
            Cache = null;
        }
    }
}
