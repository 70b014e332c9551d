/*
 * Presents a source document as a new set of sheets laid out by an IPageLayoutStrategy, with one
 * or more source pages placed on each sheet. The layout strategy maps each source page to a target
 * sheet, a slot on that sheet and an affine transform, and every feature here goes through it.
 * Page counts and the maximum page size follow the source through observers. Bookmarks and search
 * results have their page and item indexes remapped in both directions, and hit tests invert the
 * transform before asking the source. PageViewImpl draws each slot's source page through its
 * transform, adding annotations, borders and a watermark under or over the pages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rdf;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.Model.PageSetup;
using SmartAssembly.Attributes;
using Bookmark=GrapeCity.Viewer.Common.Model.Bookmark;
using DocPoint=GrapeCity.Viewer.Common.Point;
using Point=GrapeCity.Viewer.Common.Point;
using Size=GrapeCity.Viewer.Common.Size;

namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
    /// <summary>
    /// Wraps a source DocumentModel; the DocumentRenderer attribute below names RendererFactory as
    /// the factory that builds its renderers.
    /// </summary>
    [SmartAssembly.Attributes.DoNotObfuscateType]
    [DocumentRenderer(typeof(RendererFactory))]
    internal sealed class PageProcessorDocument : DocumentModel, IPageDocument, IInteractiveDocument, IDisposable
    {
        /// <summary>
        /// The wrapped document; the main constructor rejects null.
        /// </summary>
        private readonly DocumentModel _sourceDocument;
        /// <summary>
        /// Holds the observer subscriptions created in the constructor so that Dispose can release
        /// them together.
        /// </summary>
        private readonly DisposablesCollection _disposables;
        /// <summary>
        /// Can be null when the public constructor taking WatermarkOptions receives null; rendering
        /// checks for that.
        /// </summary>
        private readonly WatermarkOptions _watermarkOptions;
        /// <summary>
        /// Decides sheet sizes, slot placement and per-page transforms; it is not null-checked.
        /// </summary>
        private readonly IPageLayoutStrategy _layout;
        private readonly bool _printBorders;
        /// <summary>
        /// Inverse transforms used by hit testing, keyed by source page index and filled the first
        /// time each page is hit.
        /// </summary>
        private readonly Dictionary<int, ITransform> _cachedTransforms;

        /// <summary>
        /// Builds the options from a settings model, replacing the default options set by the
        /// chained constructor.
        /// </summary>
        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders, WatermarkSettingsModel model)
            : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = new WatermarkOptions().LoadFrom(model);
        }

        /// <summary>
        /// No borders, and the default watermark options.
        /// </summary>
        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy)
            : this(sourceDocument, layoutStrategy, false)
        {
        }

        /// <summary>
        /// Replaces the default watermark options with the ones passed in, which may be null.
        /// </summary>
        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders, WatermarkOptions watermarkOptions )
            : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = watermarkOptions;
        }

        /// <summary>
        /// Main constructor; the other constructors chain here and may then replace the watermark
        /// options.
        /// </summary>
        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException("sourceDocument");

            _sourceDocument = sourceDocument;
            _layout = layoutStrategy;
            _printBorders = printBorders;
            _disposables = new DisposablesCollection();
            _watermarkOptions = new WatermarkOptions();

            // Captured by the PageCount observer below; it records how many target pages have
            // already been folded into MaxPageSize, so each page's size is read only once.
            int lastMaxPageIndex = 0;
            // A change in the source's total or loaded page count recomputes this document's
            // counts. A change in this document's count grows MaxPageSize. A change in the source
            // bookmarks rebuilds the translated bookmark tree.
            _disposables.Add(
                _sourceDocument.Observe(d => d.TotalPageCount, null, _ => RecalculatePageCount()),
                _sourceDocument.Observe(d => d.PageCount, null, _ => RecalculatePageCount()),
                this.Observe(d => d.PageCount, null,
                count =>
                    {
                        // Only pages added since the last call are measured. For example, when the
                        // count goes from 2 to 5, the sizes of pages 2, 3 and 4 are combined into
                        // the maximum. A smaller count leaves MaxPageSize unchanged.
                        while (lastMaxPageIndex < count)
                        {
                            Size size = _layout.GetPageSize(lastMaxPageIndex);
                            // The public setter throws, so the base setter is reached through
                            // SetBaseMaxPageSize.
                            SetBaseMaxPageSize(Combine(MaxPageSize, size));
                            lastMaxPageIndex++;
                        }
                    }),
                _sourceDocument.Observe(d => d.Bookmarks, null,
                    bb => Bookmarks = TranslateBookmarkNode(_sourceDocument.Bookmarks)));
            _cachedTransforms = new Dictionary<int, ITransform>();
        }

        public bool PrintBorders
        {
            get { return _printBorders; }
        }

        public DocumentModel SourceDocument
        {
            get { return _sourceDocument; }
        }

        /// <summary>
        /// Read-only to callers: the value comes from the layout's page sizes, and assigning it
        /// throws.
        /// </summary>
        public override Size MaxPageSize
        {
            get { return base.MaxPageSize; }
            set { throw new InvalidOperationException(); }
        }

        /// <summary>
        /// The laid-out sheets have no single paper size, so reading this throws.
        /// </summary>
        public override Size PaperSize
        {
            get { throw new NotSupportedException(); }
        }

        public WatermarkOptions Watermark
        {
            get { return _watermarkOptions; }
        }

        /// <summary>
        /// Converts the starting point into source indexes, runs the source's search, and maps each
        /// hit back to sheet page and item indexes. The mapping is lazy and happens as results are
        /// enumerated.
        /// </summary>
        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            var start = ToSourceDocument(startFrom);
            return from result in _sourceDocument.Find(options, start)
                   select FromSource(result);
        }

        /// <summary>
        /// The text lives in the source, so the result is converted back to source indexes before
        /// asking.
        /// </summary>
        public override string GetItemText(SearchResult result)
        {
            return _sourceDocument.GetItemText(ToSourceDocument(result));
        }

        /// <summary>
        /// Selects the mapped items whose transformed bounds intersect the frame. They are added to
        /// the current selection when it is non-empty and on the same page; otherwise a new
        /// selection replaces it.
        /// </summary>
        public override void SelectItems(int pageIndex, Rect frame)
        {
            IPage page = GetPage(pageIndex);
            var items = page.GetItems().Where(i => i.Bounds.IntersectsWith(frame));
            CurrentSelection = (!CurrentSelection.IsEmpty && CurrentSelection.PageIndex == pageIndex)
                                ? CurrentSelection.Append(items)
                                : new DocumentSelection(pageIndex, items);
        }

        /// <summary>
        /// Returns a new lightweight view on every call; nothing is cached.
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
        /// Width and height are maximised separately, so 8.5×11 combined with 11×8.5 gives 11×11.
        /// </summary>
        private static Size Combine(Size sz1, Size sz2)
        {
            return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
        }

        /// <summary>
        /// Nothing changes until the source reports a loaded page count. When all source pages are
        /// loaded, both counts come from GetRequiredPageCount of that count. Otherwise the total
        /// comes from the source total, or a fixed constant when that total is null, and PageCount
        /// comes from GetFullPageCount of the loaded pages.
        /// </summary>
        private void RecalculatePageCount()
        {
            if (!_sourceDocument.PageCount.HasValue)
                return;
            int pageCount = _sourceDocument.PageCount.Value;
            // A null TotalPageCount makes this comparison false, which sends that case to the else
            // branch.
            if (pageCount >= _sourceDocument.TotalPageCount)
            {
                TotalPageCount = PageCount = _layout.GetRequiredPageCount(pageCount);
            }
            else
            {
                TotalPageCount = _layout.GetRequiredPageCount(_sourceDocument.TotalPageCount ?? 1000000);
                PageCount = _layout.GetFullPageCount(pageCount);
            }
        }

        /// <summary>
        /// Rebuilds the tree recursively, translating the bookmark at each node; a null root gives
        /// null.
        /// </summary>
        private TocTreeNode TranslateBookmarkNode(TocTreeNode root)
        {
            return root == null
                    ? null
                    : new TocTreeNode(TranslateBookmark(root.Bookmark),
                                      from node in root.Nodes
                                      select TranslateBookmarkNode(node));
        }

        /// <summary>
        /// Maps a bookmark from a source page into sheet coordinates. The page comes from
        /// MapFromSource, and the area comes from transforming its two corners with the source
        /// page's transform.
        /// </summary>
        private Bookmark TranslateBookmark(Bookmark bookmark)
        {
            int sourceIndex = bookmark.PageIndex;
            var mapped = MapFromSource(sourceIndex, 0);
            int pageIndex = mapped.Item1;
            ITransform transform = _layout.GetTransform(sourceIndex);
            DocPoint pt1 = transform.Translate(new DocPoint(bookmark.Area.Left, bookmark.Area.Top));
            DocPoint pt2 = transform.Translate(new DocPoint(bookmark.Area.Right, bookmark.Area.Bottom));
            // The union of two zero-size rectangles is the box spanning both corners. This keeps
            // the result well-formed when the transform rotates or mirrors and swaps which corner
            // is top-left.
            var rc = Rect.Union(new Rect(pt1, Size.Empty), new Rect(pt2, Size.Empty));
            // Intersecting with a rectangle anchored at the origin cuts off any part at negative
            // coordinates.
            return new Bookmark(bookmark.Name, pageIndex, rc.Intersect(new Rect(0, 0, double.MaxValue, double.MaxValue)));
        }

        /// <summary>
        /// Releases the observer subscriptions; the cached transforms are left in place.
        /// </summary>
        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// Returns the sheet that holds the source page and a combined item index that interleaves
        /// the items of all slots on that sheet. The slot position comes from scanning the sheet's
        /// layout: if the page appears more than once the last position wins, and if it is absent
        /// position 0 is used. Example: with four slots, item 5 of the page in slot 2 gives 4*5+2 =
        /// 22.
        /// </summary>
        private Tuple<int, int> MapFromSource(int pageIndex, int itemIndex)
        {
            int targetPageIndex = _layout.GetTargetPageIndex(pageIndex);
            int count = 0;
            int index = 0;
            foreach (PageLayoutItem item in _layout.GetPageLayout(targetPageIndex))
            {
                if (item.PageIndex == pageIndex)
                    index = count;
                count++;
            }
            return Tuple.New(targetPageIndex, count * itemIndex + index);
        }

        /// <summary>
        /// Reverses MapFromSource: the remainder picks the slot and the quotient is the item index
        /// on that slot's source page. Example: with four slots, 22 gives slot 2 and item 5. The
        /// sheet's layout is enumerated twice.
        /// </summary>
        private Tuple<int, int> FromTarget(int pageIndex, int itemIndex)
        {
            int count = _layout.GetPageLayout(pageIndex).Count();
            int exactItem = itemIndex%count;
            int page = _layout.GetPageLayout(pageIndex).ElementAt(exactItem).PageIndex;
            int offset = (itemIndex/count);
            return Tuple.New(page, offset);
        }

        private SearchResult FromSource(SearchResult r)
        {
            // The boundary markers carry no page, so they pass through unchanged.
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var x = MapFromSource(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(x.Item1, x.Item2, r.Range);
        }

        /// <summary>
        /// Converts sheet indexes back to source indexes with FromTarget; boundary markers pass
        /// through unchanged.
        /// </summary>
        private SearchResult ToSourceDocument(SearchResult r)
        {
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var x = FromTarget(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(x.Item1, x.Item2, r.Range);
        }

        /// <summary>
        /// Only the first slot containing the point is used. The point goes back through the
        /// inverse of that source page's transform, and the source document does the hit test.
        /// Empty is returned when the source is not interactive, no slot contains the point, or the
        /// slot's page index is outside the source page count, including when that count is null.
        /// </summary>
        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            var interactiveDoc = _sourceDocument as IInteractiveDocument;
            var hitItems = _layout.GetPageLayout(pageIndex).Where(item => item.Rect.Contains(x, y));
            if (interactiveDoc != null && hitItems.Any())
            {
                int sourcePageIndex = hitItems.First().PageIndex;
                if (sourcePageIndex >= 0 && sourcePageIndex < _sourceDocument.PageCount)
                {
                    ITransform inverse;
                    // The inverse is computed once per source page and reused on later hit tests.
                    if (!_cachedTransforms.TryGetValue(sourcePageIndex, out inverse))
                    {
                        ITransform transform = _layout.GetTransform(sourcePageIndex);
                        _cachedTransforms.Add(sourcePageIndex, inverse = MultipageLayoutStrategy.Invert(transform));
                    }
                    PointF sourcePoint = inverse.Translate(new DocPoint(x, y)).ToSystem();
                    return interactiveDoc.HitTest(sourcePageIndex, sourcePoint.X, sourcePoint.Y);
                }
            }
            return HitTestInfoBase.Empty;
        }

        /// <summary>
        /// The source document handles the click. A bookmark action it returns points at a source
        /// page and area, so TranslateBookmark turns these into a sheet page and area and the
        /// placeholder name is thrown away. Any other result passes through unchanged.
        /// </summary>
        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            var interactiveDoc = _sourceDocument as IInteractiveDocument;
            ChangeResult result = interactiveDoc != null ? interactiveDoc.ProcessOnClick(hitTest, errorHandler) : ChangeResult.Empty;
            var bookmarkAction = result.Action as BookmarkAction;
            if (result.ChangeType == ChangeType.Action && bookmarkAction != null)
            {
                Bookmark target = TranslateBookmark(new Bookmark("dummy", bookmarkAction.TargetPage, bookmarkAction.TargetArea));
                var action = new BookmarkAction(target.PageIndex, target.Area);
                result = new ChangeResult(result.ChangeType, action);
            }
            return result;
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            return string.Empty;
        }

        /// <summary>
        /// Creates tuples with type inference; inside this class, these nested Tuple types hide
        /// System.Tuple.
        /// </summary>
        private static class Tuple
        {
            public static Tuple<T1, T2> New<T1, T2>(T1 t1, T2 t2)
            {
                return new Tuple<T1, T2>(t1, t2);
            }
        }

        /// <summary>
        /// Immutable pair returned by the index mapping methods.
        /// </summary>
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
        /// A sheet view built on demand. It holds only the document and the sheet index, and reads
        /// everything through the layout and the source document on each call.
        /// </summary>
        private class MappedPage : IPage
        {
            private readonly PageProcessorDocument _document;
            private readonly int _pageIndex;

            public MappedPage(PageProcessorDocument document, int pageIndex)
            {
                _document = document;
                _pageIndex = pageIndex;
            }

            /// <summary>
            /// Size and orientation come from the layout for this sheet; the only orientation
            /// passed on is whether it is landscape.
            /// </summary>
            public DocumentModel.PaperInfo PaperInfo
            {
                get { return new DocumentModel.PaperInfo(_document._layout.GetPageSize(_pageIndex), _document._layout.GetPageOrientation(_pageIndex) == Orientation.Landscape); }
            }

            /// <summary>
            /// Collects the items of every source page placed on this sheet. Each item's bounds are
            /// moved to sheet coordinates, and its index is combined by MapFromSource so that
            /// GetItem can reverse it. Slots whose page index is outside the source page count are
            /// skipped, and items that are neither text nor image wrap to null and are dropped. A
            /// source that is not an IPageDocument gives an empty read-only list.
            /// </summary>
            public IList<IPageItem> GetItems()
            {
                var sourceDoc = _document.SourceDocument as IPageDocument;
                if (sourceDoc == null)
                    return new List<IPageItem>().AsReadOnly();

                IEnumerable<PageLayoutItem> layoutItems = _document._layout.GetPageLayout(_pageIndex);

                IEnumerable<IPageItem> items =
                    from layoutItem in layoutItems
                    let pageIndex = layoutItem.PageIndex
                    where pageIndex >= 0 && pageIndex < _document._sourceDocument.PageCount
                    let page = sourceDoc.GetPage(pageIndex)
                    let transform = _document._layout.GetTransform(pageIndex)
                    from pi in page.GetItems()
                    let targetItemIndex = _document.MapFromSource(pageIndex, pi.ItemIndex).Item2
                    let bounds = TransformBounds(pi.Bounds, transform)
                    select WrapPageItem(pi, targetItemIndex, bounds);

                return items.Where(item => item != null).ToList();
            }

            /// <summary>
            /// Transforms the top-left and bottom-right corners and takes the box around them, as
            /// TranslateBookmark does.
            /// </summary>
            private static Rect TransformBounds(Rect itemBounds, ITransform matrix)
            {
                DocPoint pt1 = matrix.Translate(itemBounds.Location);
                DocPoint pt2 = matrix.Translate(itemBounds.Location + itemBounds.Size);
                var rc = Rect.Union(new Rect(pt1, Size.Empty), new Rect(pt2, Size.Empty));
                return rc;
            }

            /// <summary>
            /// Text items are checked first and copied with their current text; image items keep a
            /// reference to the source item for drawing. Any other kind gives null.
            /// </summary>
            private static IPageItem WrapPageItem(IPageItem item, int itemIndex, Rect transformedBounds)
            {
                var textItem = item as TextItem;
                if (textItem != null)
                    return new MappedTextItem(itemIndex, transformedBounds, textItem.Text);

                var imageItem = item as IImageItem;
                if (imageItem != null)
                    return new MappedImageItem(itemIndex, transformedBounds, imageItem);

                return null;
            }

            /// <summary>
            /// Reverses the combined index with FromTarget to find the source page and item, then
            /// transforms that item's bounds. The returned item keeps the sheet index passed in.
            /// Unlike GetItems, this casts the source directly and does not range-check the page
            /// index.
            /// </summary>
            public IPageItem GetItem(int itemIndex)
            {
                var doc = (IPageDocument) _document.SourceDocument;
                Tuple<int, int> locator = _document.FromTarget(_pageIndex, itemIndex);
                int pageIndex = locator.Item1;
                IPage page = doc.GetPage(pageIndex);
                IPageItem item = page.GetItem(locator.Item2);
                ITransform itemTransform = _document._layout.GetTransform(pageIndex);
                Rect transformed = TransformBounds(item.Bounds, itemTransform);

                return WrapPageItem(item, itemIndex, transformed);
            }

            /// <summary>
            /// Holds text that is fixed at the time the item is wrapped.
            /// </summary>
            private class MappedTextItem : TextItem
            {
                private readonly string _text;

                public MappedTextItem(int itemIndex, Rect bounds, string text)
                    : base(itemIndex, bounds)
                {
                    _text = text;
                }

                public override string Text
                {
                    get { return _text; }
                }
            }

            /// <summary>
            /// Keeps the new index and bounds but draws through the source item.
            /// </summary>
            private class MappedImageItem : IImageItem, IPageItem
            {
                private readonly int _itemIndex;
                private readonly Rect _bounds;
                private readonly IImageItem _source;

                public MappedImageItem(int itemIndex, Rect bounds, IImageItem source)
                {
                    _itemIndex = itemIndex;
                    _bounds = bounds;
                    _source = source;
                }

                public int ItemIndex
                {
                    get { return _itemIndex; }
                }

                public Rect Bounds
                {
                    get { return _bounds; }
                }

                public IDisposable GetImage(float dpiX, float dpiY)
                {
                    return _source.GetImage(dpiX, dpiY);
                }
            }
        }

        /// <summary>
        /// Renders each sheet by combining the source document's renderer with an optional
        /// annotations renderer; only the source renderer receives the device kind.
        /// </summary>
        private sealed class MultipageRenderer : IDocumentRenderer
        {
            private readonly Func<int, PageView> _renderPage;

            public MultipageRenderer(IApplicationContext context, PageProcessorDocument doc, DeviceKind device)
            {
                IDocumentRenderer baseRenderer = context.CreateRenderer(doc.SourceDocument, device);
                IDocumentRenderer annoRenderer = CreateAnnoRenderer(doc.SourceDocument);
                IPageLayoutStrategy layoutStrategy = doc._layout;
                // Both render functions return null for indexes at or past the source page count,
                // such as the unused slots on a last sheet, and PageViewImpl skips those slots. A
                // null source page count also gives null.
                _renderPage = (pageIndex =>
                                new PageViewImpl(layoutStrategy, pageIndex,
                                                 i => (i < doc.SourceDocument.PageCount) ? baseRenderer.RenderPage(i) : null,
                                                 i => (i < doc.SourceDocument.PageCount && annoRenderer != null) ? annoRenderer.RenderPage(i) : null,
                                                 doc.PrintBorders, doc._watermarkOptions));
            }

            /// <summary>
            /// Uses the annotations document when it is an RdfDocumentModel. When it is an
            /// RdlxDocumentModel, that document's own annotations document is used instead. Returns
            /// null when neither applies.
            /// </summary>
            private static IDocumentRenderer CreateAnnoRenderer(DocumentModel documentModel)
            {
                RdfDocumentModel anno = null;
                if (documentModel.AnnotationsDocument is RdfDocumentModel)
                    anno = (RdfDocumentModel) documentModel.AnnotationsDocument;
                else if (documentModel.AnnotationsDocument is RdlxDocumentModel)
                    anno = (RdfDocumentModel) documentModel.AnnotationsDocument.AnnotationsDocument;

                if (anno == null)
                    return null;

                return RdfDocumentRenderer.CreateAnnoRenderer(anno);
            }

            public PageView RenderPage(int pageIndex)
            {
                return _renderPage(pageIndex);
            }
        }

        private class RendererFactory : IDocumentRendererFactory
        {
            /// <summary>
            /// Without a device kind, the renderer targets the screen.
            /// </summary>
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                return Create(context, document, DeviceKind.Screen);
            }

            /// <summary>
            /// The document must be a PageProcessorDocument, which is reached through an explicit
            /// cast.
            /// </summary>
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                var sd = (PageProcessorDocument) document;
                if (sd == null) throw new ArgumentException("Expected instance of PageProcessorDocument", "document");
                return new MultipageRenderer(context, sd, device);
            }
        }

        /// <summary>
        /// Draws one sheet in this order: an underlay watermark, then each slot's source page and
        /// annotations through the slot transform with an optional border, then an overlay
        /// watermark.
        /// </summary>
        internal class PageViewImpl : GraphicsPageView
        {
            private readonly IPageLayoutStrategy _ls;
            private readonly bool _printBorders;
            private readonly int _pageIndex;
            private readonly Func<int, PageView> _renderPage;
            private readonly Func<int, PageView> _renderAnnotationPage;
            private readonly WatermarkOptions _watermarkOptions;


            /// <summary>
            /// The base device kind is always Paper, whatever device was passed to the renderer.
            /// </summary>
            public PageViewImpl(IPageLayoutStrategy ls, int pageIndex, Func<int, PageView> renderPage, Func<int, PageView> renderAnnotationPage, bool printBorders, WatermarkOptions watermarkOptions)
                : base(DeviceKind.Paper)
            {
                _ls = ls;
                _printBorders = printBorders;
                _pageIndex = pageIndex;
                _watermarkOptions = watermarkOptions;
                _renderPage = renderPage;
                _renderAnnotationPage = renderAnnotationPage;
            }

            public Orientation GetPageOrientation(int pageIndex)
            {
                return _ls.GetPageOrientation(pageIndex);
            }

            public override Size Size
            {
                get { return _ls.GetPageSize(_pageIndex); }
            }

            /// <summary>
            /// Layout sizes are multiplied by res, which is 100 per unit on printer graphics and
            /// the device DPI otherwise. The incoming transform is saved and restored after each
            /// slot so that slot transforms don't compound.
            /// </summary>
            public override void Render(Graphics graphics)
            {
                bool isPrint = graphics.IsPrinter();
                var res = isPrint ? new Size(100, 100) : new Size(graphics.DpiX, graphics.DpiY);
                Matrix oldMatrix = graphics.Transform;

                // A watermark is drawn only when its title is non-empty. When DrawOver is false it
                // is drawn first, so the pages paint over it.
                if (_watermarkOptions != null && !string.IsNullOrEmpty(_watermarkOptions.Title) && !_watermarkOptions.DrawOver)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(res.Width, res.Height));
                }

                foreach (PageLayoutItem layoutItem in _ls.GetPageLayout(_pageIndex))
                {
                    PageView page = _renderPage(layoutItem.PageIndex);
                    var graphicsPage = page as IGraphicsRenderer;
                    // A slot whose page view is null or cannot draw to Graphics is skipped
                    // entirely, including its annotations and border.
                    if (graphicsPage != null)
                    {
                        // Appending the saved matrix applies the slot transform first and the
                        // existing device transform after it.
                        Matrix matrix = MatrixFrom(_ls.GetTransform(layoutItem.PageIndex), res);
                        matrix.Multiply(oldMatrix, MatrixOrder.Append);
                        graphics.Transform = matrix;
                        graphicsPage.Render(graphics);

                        // Annotations are drawn with the same transform so that they line up with
                        // the page.
                        var graphicsAnnotation = _renderAnnotationPage(layoutItem.PageIndex) as IGraphicsRenderer;
                        if (graphicsAnnotation != null)
                        {
                            graphicsAnnotation.Render(graphics);
                        }

                        if (_printBorders)
                        {
                            // The border is drawn in the slot page's own coordinates under the
                            // slot transform, so it follows the page's placement; Ceiling rounds
                            // it outward.
                            var pageRect = new Rect(Point.Empty, layoutItem.PageSize).Scale(res.Width, res.Height);
                            var deviceRc = Rectangle.Ceiling(pageRect.ToSystem());
                            graphics.DrawRectangle(Pens.Black, deviceRc);
                        }

                        graphics.Transform = oldMatrix;
                    }
                }
                if (_watermarkOptions != null && !string.IsNullOrEmpty(_watermarkOptions.Title) && _watermarkOptions.DrawOver)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(res.Width, res.Height));
                }
            }

            /// <summary>
            /// Draws the title centred on the sheet and rotated about the sheet centre.
            /// </summary>
            private static void DrawWatermark(WatermarkOptions watermarkOptions, Graphics graphics, Size pageSize)
            {
                var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                Matrix oldMatrix = graphics.Transform;
                var newMatrix = oldMatrix.Clone();
                var center = (pageSize*0.5).ToSystem().ToPointF();
                // Rotating by 360 minus Angle is the same as rotating by minus Angle, so Angle 45
                // gives 315. Prepending applies the rotation in sheet coordinates before the
                // existing transform.
                newMatrix.RotateAt(360 - watermarkOptions.Angle, center, MatrixOrder.Prepend);
                
                // The clip is set before rotating, so it keeps the text inside the unrotated sheet
                // rectangle. The previous clip is restored afterwards.
                Region oldClip = graphics.Clip;
                graphics.SetClip(new RectangleF(PointF.Empty, pageSize.ToSystem()));
                graphics.Transform = newMatrix;
                using (var brush = new SolidBrush(watermarkOptions.Color))
                {
                    graphics.DrawString(watermarkOptions.Title, watermarkOptions.Font, brush, new RectangleF(PointF.Empty, pageSize.ToSystem()), sf);
                }

                graphics.Transform = oldMatrix;
                graphics.Clip = oldClip;
                // The Region read earlier is released once the clip has been set back.
                oldClip.Dispose();

            }

            /// <summary>
            /// Recovers the transform's affine matrix from three sample points. The image of the
            /// origin gives the offset, and the images of the two unit points minus it give the
            /// axis vectors. Only the offset is scaled by scaleOffset. Example: a transform that
            /// halves and shifts by (4, 0) becomes (0.5, 0, 0, 0.5, 4*Width, 0). Only affine
            /// transforms are captured exactly.
            /// </summary>
            private static Matrix MatrixFrom(ITransform transform, Size scaleOffset)
            {
                DocPoint pt00 = transform.Translate(new DocPoint(0, 0));
                DocPoint pt10 = transform.Translate(new DocPoint(1, 0));
                DocPoint pt01 = transform.Translate(new DocPoint(0, 1));
                double x = pt00.X;
                double y = pt00.Y;
                double dx1 = pt10.X - x;
                double dy1 = pt10.Y - y;
                double dx2 = pt01.X - x;
                double dy2 = pt01.Y - y;

                return new Matrix((float) dx1, (float) dy1,
                                  (float) dx2, (float) dy2,
                                  (float) (x*scaleOffset.Width), (float) (y*scaleOffset.Height));
            }
        }
    }
}
