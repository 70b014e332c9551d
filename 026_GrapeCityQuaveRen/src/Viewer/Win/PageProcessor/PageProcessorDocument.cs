/*
 * Presents a source document as a reshaped document in which each output page holds one or more
 * source pages, placed by an IPageLayoutStrategy. The constructor observes the source's page
 * counts and bookmarks, so page count, total page count, maximum page size and bookmarks are
 * recomputed when the source changes; the subscriptions last until Dispose. Search, item text, hit
 * testing and clicks are forwarded to the source after indexes or coordinates are translated
 * through MapFromSource, FromTarget and the layout transforms. Output item indexes interleave the
 * slots of a page: item i of the page in slot s becomes i times the slot count plus s.
 */
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    using GrapeCity.QuaveRen.Extensibility.Printing;
    using GrapeCity.QuaveRen.Viewer.Win.Printing;

    [DocumentRenderer(typeof(RendererFactory))]
    [Obfuscation(Exclude = true, Feature = "renaming")]
    internal sealed partial class PageProcessorDocument : DocumentModel, IPageDocument, IInteractiveDocument, IDisposable
    {
        #region public properties
        public bool PrintBorders
        {
            get { return _printBorders; }
        }
        public DocumentModel SourceDocument
        {
            get { return _sourceDocument; }
        }
        public WatermarkOptions Watermark
        {
            get { return _watermarkOptions; }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Can be changed only through SetBaseMaxPageSize; setting it from outside throws.
        /// </summary>
        public override Size MaxPageSize
        {
            get { return base.MaxPageSize; }
            set { throw new InvalidOperationException(); }
        }

        public override Size PaperSize
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// The start position is mapped back to source indexes, the search runs on the source, and
        /// each hit is mapped to output indexes lazily as the results are enumerated.
        /// </summary>
        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            var searchFrom = ToSourceDocument(startFrom);
            return _sourceDocument.Find(options, searchFrom).Select(FromSource);
        }

        public override string GetItemText(SearchResult result)
        {
            return _sourceDocument.GetItemText(ToSourceDocument(result));
        }

        /// <summary>
        /// Picks the items of the output page whose transformed bounds intersect the frame. The new
        /// items are added to the current selection only when that selection is non-empty, on the
        /// same page, and append is true; otherwise they replace it.
        /// </summary>
        public override void SelectItems(int pageIndex, Rect frame, bool append)
        {
            var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
            CurrentSelection = !CurrentSelection.IsEmpty && CurrentSelection.PageIndex == pageIndex && append != false
                                   ? CurrentSelection.Append(items)
                                   : new DocumentSelection(pageIndex, items);
        }
        #endregion

        #region IPageDocument Impl
        /// <summary>
        /// Builds a new view on each call; nothing is cached.
        /// </summary>
        public IPage GetPage(int pageIndex)
        {
            return new MappedPage(this, pageIndex);
        }

        private void SetBaseMaxPageSize(Size size)
        {
            base.MaxPageSize = size;
        }

        /// <summary>
        /// Takes the larger value on each axis, so 8.5x11 and 11x8.5 give 11x11.
        /// </summary>
        private static Size Combine(Size sz1, Size sz2)
        {
            return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
        }

        /// <summary>
        /// Does nothing until the source knows its page count. When all source pages are present,
        /// both counts come from the layout for that number. While the source is still producing
        /// pages, PageCount counts only the output pages filled by the pages available so far.
        /// TotalPageCount is sized from the source total, or from a fixed large count when that
        /// total is unknown.
        /// </summary>
        private void RecalculatePageCount()
        {
            if (!_sourceDocument.PageCount.HasValue)
                return;

            var srcPN = _sourceDocument.PageCount.Value;

            if (srcPN >= _sourceDocument.TotalPageCount)
            {
                this.TotalPageCount = PageCount = _layout.GetRequiredPageCount(srcPN);
            }
            else
            {
                this.TotalPageCount = _layout.GetRequiredPageCount(_sourceDocument.TotalPageCount ?? 1000000);
                PageCount = _layout.GetFullPageCount(srcPN);
            }
        }

        /// <summary>
        /// Rebuilds the bookmark tree recursively, translating each bookmark; a null root yields
        /// null.
        /// </summary>
        private TocTreeNode TranslateBookmarkNode(TocTreeNode root)
        {
            return root == null
                       ? null
                       : new TocTreeNode(TranslateBookmark(root.Bookmark),
                                         root.Nodes.Select(node => TranslateBookmarkNode(node)));
        }

        /// <summary>
        /// Moves the bookmark to the output page that holds its source page and maps the corners of
        /// its area through that page's transform. The final intersection with a box starting at
        /// (0,0) trims away negative coordinates.
        /// </summary>
        private Bookmark TranslateBookmark(Bookmark bookmark)
        {
            var sourcePageIndex = bookmark.PageIndex;
            // With item index 0, only the page part of the result is used.
            var newPageIndex = MapFromSource(sourcePageIndex, 0).Item1;
            var linearTransform = _layout.GetTransform(sourcePageIndex);
            var p1 = linearTransform.Translate(new Point(bookmark.Area.Left, bookmark.Area.Top));
            var p2 = linearTransform.Translate(new Point(bookmark.Area.Right, bookmark.Area.Bottom));
            var transformed = Rect.Union(new Rect(p1, Size.Empty), new Rect(p2, Size.Empty));
            return new Bookmark(bookmark.Name, newPageIndex, transformed.Intersect(new Rect(0, 0, double.MaxValue, double.MaxValue)));
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// A local pair type and factory that shadow System.Tuple inside this class.
        /// </summary>
        private static class Tuple
        {
            public static Tuple<T1, T2> New<T1, T2>(T1 t1, T2 t2)
            {
                return new Tuple<T1, T2>(t1, t2);
            }
        }

        private class Tuple<T1, T2>
        {
            public readonly T1 Item1;
            public readonly T2 Item2;


            public Tuple(T1 t1, T2 t2)
            {
                Item1 = t1;
                Item2 = t2;
            }
        }

        /// <summary>
        /// Finds the output page for a source page and that page's slot position among the layout
        /// items of the output page. For example, with 4 slots, item 3 of a source page in slot 2
        /// becomes item 3*4+2 = 14. If the source page is in no slot, slot 0 is used.
        /// </summary>
        private Tuple<int, int> MapFromSource(int pageIndex, int itemIndex)
        {
            var target = _layout.GetTargetPageIndex(pageIndex);
            var targetPageLayout = _layout.GetPageLayout(target);
            var offset = 0;
            var targetItemOffset = 0;
            foreach (var pl in targetPageLayout)
            {
                if (pl.PageIndex == pageIndex)
                {
                    targetItemOffset = offset;
                }
                ++offset;
            }
            return Tuple.New(target, itemIndex * offset + targetItemOffset);
        }

        /// <summary>
        /// The inverse of MapFromSource: with 4 slots, output item 14 gives slot 14 % 4 = 2 and
        /// source item 14 / 4 = 3, and the source page is read from slot 2.
        /// </summary>
        private Tuple<int, int> FromTarget(int pageIndex, int itemIndex)
        {
            var transform = _layout.GetPageLayout(pageIndex);
            var count = transform.Count();
            var frame = itemIndex % count;
            var newItemId = itemIndex / count;
            var sourcePageIndex = transform.ElementAt(frame).PageIndex;
            return Tuple.New(sourcePageIndex, newItemId);
        }

        /// <summary>
        /// The BeforeBegin and PastEnd markers pass through unchanged; other results keep their
        /// text range and get output indexes.
        /// </summary>
        private SearchResult FromSource(SearchResult r)
        {
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var v = MapFromSource(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(v.Item1, v.Item2, r.Range);
        }

        private SearchResult ToSourceDocument(SearchResult r)
        {
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var v = FromTarget(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(v.Item1, v.Item2, r.Range);
        }

        /// <summary>
        /// Uses the first layout slot that contains the point. The inverted transform of that
        /// source page is cached by source page, so later hits skip the inversion. A point outside
        /// every slot, or in a slot with an out-of-range page, returns HitTestInfoBase.Empty.
        /// </summary>
        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            var sourceInteractive = _sourceDocument as IInteractiveDocument;
            var found = _layout.GetPageLayout(pageIndex).Where(item => item.Rect.Contains(x, y));
            if (sourceInteractive != null && found.Any())
            {
                var srcPage = found.First().PageIndex;
                if (srcPage >= 0 && srcPage < _sourceDocument.PageCount)
                {
                    ITransform transform;
                    if (!_cachedTransforms.TryGetValue(srcPage, out transform))
                    {
                        _cachedTransforms.Add(srcPage, transform = MultipageLayoutStrategy.Invert(_layout.GetTransform(srcPage)));
                    }

                    var point = transform.Translate(new Point(x, y)).ToSystem();
                    return sourceInteractive.HitTest(srcPage, point.X, point.Y);
                }
            }

            return HitTestInfoBase.Empty;
        }

        /// <summary>
        /// The source handles the click. A bookmark jump it returns points at source coordinates,
        /// so it is rewritten to the output page and area through TranslateBookmark.
        /// </summary>
        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            var doc = _sourceDocument as IInteractiveDocument;
            var result = doc != null ? doc.ProcessOnClick(hitTest, errorHandler) : ChangeResult.Empty;

            var bookmarkAction = result.Action as BookmarkAction;
            if (result.ChangeType == ChangeType.Action && bookmarkAction != null)
            {
                // The name is discarded; only the page and area are used.
                var newBookmark = TranslateBookmark(new Bookmark("dummy", bookmarkAction.TargetPage, bookmarkAction.TargetArea));
                var newBookmarkAction = new BookmarkAction(newBookmark.PageIndex, newBookmark.Area);
                result = new ChangeResult(result.ChangeType, newBookmarkAction);
            }

            return result;
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            return string.Empty;
        }
        #endregion

        private readonly DocumentModel _sourceDocument;
        private readonly IPageLayoutStrategy _layout;
        private readonly bool _printBorders;
        /// <summary>
        /// Holds the observer subscriptions made in the constructor, which Dispose releases.
        /// </summary>
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        private readonly WatermarkOptions _watermarkOptions = new WatermarkOptions();

        /// <summary>
        /// Builds the watermark options from a settings model, replacing the default instance.
        /// </summary>
        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders, WatermarkSettingsModel model)
                        : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = PrintOptionsExtension.LoadFrom(new WatermarkOptions(), model);
        }

        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy)
                : this(sourceDocument, layoutStrategy, false){}

        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders ,WatermarkOptions watermarkOptions)
                : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = watermarkOptions;
        }

        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException("sourceDocument");
            _sourceDocument = sourceDocument;
            _layout = layoutStrategy;
            _printBorders = printBorders;

            // Shared by the PageCount observer below, so each output page's size is folded into
            // MaxPageSize only once, even when PageCount changes repeatedly.
            var lastMaxPageIndex = 0;

            // Updates run in a chain: a change to a source count runs RecalculatePageCount, which
            // sets PageCount, which in turn runs the size loop.
            _disposables.Add(
                _sourceDocument.Observe(d => d.TotalPageCount, null, _ => RecalculatePageCount()),
                _sourceDocument.Observe(d => d.PageCount, null, _ => RecalculatePageCount()),
                this.Observe(d => d.PageCount, null, count =>
                {
                    // Only grows: if PageCount shrinks, MaxPageSize keeps the earlier maximum.
                    while (lastMaxPageIndex < count)
                    {
                        var newMax = _layout.GetPageSize(lastMaxPageIndex);
                        SetBaseMaxPageSize(Combine(MaxPageSize, newMax));
                        ++lastMaxPageIndex;
                    }
                }),
                _sourceDocument.Observe(d => d.Bookmarks, null,
                    bb => Bookmarks = TranslateBookmarkNode(_sourceDocument.Bookmarks)));
        }


        /// <summary>
        /// Inverted layout transforms keyed by source page index, filled as needed by HitTest.
        /// </summary>
        private readonly Dictionary<int, ITransform> _cachedTransforms = new Dictionary<int, ITransform>();
    }
}
