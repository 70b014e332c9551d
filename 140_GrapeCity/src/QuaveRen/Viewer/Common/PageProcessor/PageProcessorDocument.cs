/*
 * Presents a source DocumentModel re-laid onto new target pages by an IPageLayoutMapper, which
 * places one or more source pages on each target page with its own transform. The constructor
 * subscribes to the source's page counts and bookmarks, and recomputes the target page counts, the
 * running maximum page size and the translated bookmark tree. Search, selection, hit testing and
 * clicks convert page and item indices between the two documents through MapFromSource and
 * FromTarget, and convert positions through the layout transforms. Rendering goes from
 * RendererFactory to MultipageRenderer to PageViewImpl, which draws every placed source page with
 * its transform, plus optional borders and a watermark. Dispose ends the subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Viewer.Common.Internal;
using GrapeCity.QuaveRen.Viewer.Common.Rdf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Orientation = GrapeCity.Viewer.Common.Model.PageSetup.Orientation;
using Point = GrapeCity.Viewer.Common.Point;
using Size = GrapeCity.Viewer.Common.Size;
namespace GrapeCity.QuaveRen.Viewer.Common.PageProcessor
{
    /// <summary>
    /// The attribute ties this model to RendererFactory, so the viewer builds its renderer through
    /// MultipageRenderer rather than rendering the model directly.
    /// </summary>
    [DocumentRenderer(typeof(RendererFactory))]
    internal sealed class PageProcessorDocument : DocumentModel, IPageDocument, IInteractiveDocument, IDisposable
    {
        /// <summary>
        /// Holds the four observation subscriptions made in the constructor; Dispose releases them
        /// together.
        /// </summary>
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        private readonly DocumentModel _sourceDocument;
        private readonly IPageLayoutMapper _layout;
        private readonly bool _printBorders;
        /// <summary>
        /// Defaults to an empty options object, so a document built without watermark settings has
        /// no title and Render draws no watermark.
        /// </summary>
        private readonly WatermarkOptions _watermarkOptions = new WatermarkOptions();
        /// <summary>
        /// Inverse layout transforms keyed by source page index, filled lazily by HitTest and kept
        /// for the life of this document.
        /// </summary>
        private readonly Dictionary<int, IPointTranslator> _cachedTransforms = new Dictionary<int, IPointTranslator>();

        /// <summary>
        /// Converts the settings model into a fresh WatermarkOptions via PrintSettingsMapper after
        /// the main constructor has run.
        /// </summary>
        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutMapper layoutStrategy, bool printBorders, WatermarkSettingsModel model) : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = PrintSettingsMapper.LoadFrom(new WatermarkOptions(), model);
        }

        /// <summary>
        /// Shorthand with borders off and the default, empty watermark options.
        /// </summary>
        internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutMapper layoutStrategy) : this(sourceDocument, layoutStrategy, false)
        {
        }

        /// <summary>
        /// Stores the given options as they are; Render checks them with null-conditional access,
        /// so null simply means no watermark.
        /// </summary>
        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutMapper layoutStrategy, bool printBorders, WatermarkOptions watermarkOptions) : this(sourceDocument, layoutStrategy, printBorders)
        {
            _watermarkOptions = watermarkOptions;
        }

        public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutMapper layoutStrategy, bool printBorders)
        {
            if (sourceDocument == null)
                throw new ArgumentNullException("sourceDocument");
            _sourceDocument = sourceDocument;
            _layout = layoutStrategy;
            _printBorders = printBorders;
            // Captured by the PageCount observer below, so the maximum page size is folded in only
            // for pages not seen before.
            var lastMaxPageIndex = 0;
            _disposables.Add(
                _sourceDocument.Observe(d => d.TotalPageCount, null, _ => RecalculatePageCount()),
                _sourceDocument.Observe(d => d.PageCount, null, _ => RecalculatePageCount()),
                this.Observe(d => d.PageCount, null, count =>
                {
                    // Grows MaxPageSize one new target page at a time; for example, sizes 8x11
                    // then 11x8 give 11x11. The maximum never shrinks when the count drops.
                    while (lastMaxPageIndex < count)
                    {
                        var pageSize = _layout.GetPageSize(lastMaxPageIndex);
                        var maxPageSize = Combine(MaxPageSize, pageSize);
                        SetBaseMaxPageSize(maxPageSize);
                        lastMaxPageIndex++;
                    }
                }),
                _sourceDocument.Observe(d => d.Bookmarks, null, _ =>
                {
                    // Rebuilds the whole translated bookmark tree whenever the source tree
                    // changes.
                    Bookmarks = TranslateBookmarkNode(_sourceDocument.Bookmarks);
                }));
        }

        public bool PrintBorders => _printBorders;
        public DocumentModel SourceDocument => _sourceDocument;

        /// <summary>
        /// Outside code may not set the maximum size because it is derived from the layout; the
        /// constructor's observer writes it through SetBaseMaxPageSize instead.
        /// </summary>
        public override Size MaxPageSize
        {
            get
            {
                return base.MaxPageSize;
            }
            set
            {
                throw new InvalidOperationException();
            }
        }

        public override Size PaperSize => throw new NotSupportedException();
        public WatermarkOptions Watermark => _watermarkOptions;
        public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
        {
            // The start position is given in target indices and must be converted to source
            // indices first. Results come back lazily and are mapped back to target indices as
            // they are enumerated.
            var convStartFrom = ToSourceDocument(startFrom);
            return _sourceDocument.Find(options, convStartFrom).Select(result => FromSource(result));
        }

        public override string GetItemText(SearchResult result)
        {
            return _sourceDocument.GetItemText(ToSourceDocument(result));
        }

        public override void SelectItems(int pageIndex, Rect frame, bool append)
        {
            // Selects the target page's mapped items whose transformed bounds intersect the frame.
            var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
            // Extends the current selection only when appending to a non-empty selection on the
            // same page; otherwise a new selection replaces it.
            var newSel = !CurrentSelection.IsEmpty && CurrentSelection.PageIndex == pageIndex && append ?
                CurrentSelection.Append(items) : new DocumentSelection(pageIndex, items);
            CurrentSelection = newSel;
        }

        public IPage GetPage(int pageIndex)
        {
            // Creates a new lightweight wrapper on each call; items are computed from the layout
            // when they are requested.
            return new MappedPage(this, pageIndex);
        }

        private void SetBaseMaxPageSize(Size size)
        {
            base.MaxPageSize = size;
        }

        private static Size Combine(Size sz1, Size sz2)
        {
            return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
        }

        /// <summary>
        /// Keeps target counts in step with the source while it is still producing pages.
        /// </summary>
        private void RecalculatePageCount()
        {
            var count = _sourceDocument.PageCount;
            // Nothing can be derived until the source reports how many pages it has ready.
            if (!count.HasValue)
                return;
            // This branch covers a source that has finished, or whose ready count has reached its
            // known total. A null total makes this comparison false and falls through to the
            // estimate below.
            if (count >= _sourceDocument.TotalPageCount)
            {
                TotalPageCount = PageCount = _layout.GetRequiredPageCount(count.Value);
                return;
            }

            // While the source is still growing, the total comes from the source total or, if that
            // is unknown, from a placeholder of 1000000 source pages. PageCount counts only the
            // target pages the layout reports as full for the ready source pages.
            TotalPageCount = _layout.GetRequiredPageCount(_sourceDocument.TotalPageCount ?? 1000000);
            PageCount = _layout.GetFullPageCount(count.Value);
        }

        private TocTreeNode TranslateBookmarkNode(TocTreeNode root)
        {
            if (root == null)
                return null;
            // TranslateBookmark returns a node without children, so the children are translated
            // recursively and attached here.
            var translatedRoot = TranslateBookmark(root);
            return new TocTreeNode(translatedRoot.Name, translatedRoot.Page, translatedRoot.Area, root.Kids.Select(node => TranslateBookmarkNode(node)));
        }

        private TocTreeNode TranslateBookmark(TocTreeNode bookmark)
        {
            // Bookmark page numbers are 1-based; a page of 0 or less is clamped to source index 0.
            var sourcePageIndex = Math.Max(bookmark.Page - 1, 0);
            var mapped = MapFromSource(sourcePageIndex, 0);
            var transform = _layout.GetTransform(sourcePageIndex);
            var start = transform.Translate(new Point(bookmark.Area.Left, bookmark.Area.Top));
            var end = transform.Translate(new Point(bookmark.Area.Right, bookmark.Area.Bottom));
            // The two corners are moved separately, and joining them as zero-size rectangles gives
            // a normalized rectangle even if the transform flips or rotates the axes.
            var area = RectangleF.Union(new RectangleF((float)start.X, (float)start.Y, 0, 0), new RectangleF((float)end.X, (float)end.Y, 0, 0));
            // Clips the area to non-negative coordinates so it cannot extend above or left of the
            // target page origin.
            area.Intersect(new RectangleF(0, 0, float.MaxValue, float.MaxValue));
            // Converts back to a 1-based page number, now on the target page.
            return new TocTreeNode(bookmark.Name, mapped.Item1 + 1, area);
        }

        public void Dispose()
        {
            _disposables.Dispose();
        }

        /// <summary>
        /// Target item index = number of layout slots on the target page × source item index + the
        /// slot of this source page. For example, with 4 slots, source page in slot 2 and item 5,
        /// the result is 4*5+2 = 22. If the source page fills several slots, the last one is used.
        /// </summary>
        private Tuple<int, int> MapFromSource(int pageIndex, int itemIndex)
        {
            var targetPageIndex = _layout.GetTargetPageIndex(pageIndex);
            return MappedTuple(targetPageIndex);
            Tuple<int, int> MappedTuple(int pgIndex)
            {
                var numOnPage = 0;
                var mappedItemIndex = 0;
                foreach (var item in _layout.GetPageLayout(pgIndex))
                {
                    if (item.PageIndex == pageIndex)
                        mappedItemIndex = numOnPage;
                    numOnPage++;
                }
                return Tuple.New(targetPageIndex, numOnPage * itemIndex + mappedItemIndex);
            }
        }

        /// <summary>
        /// Reverses MapFromSource: with 4 slots, item 22 gives slot 22%4 = 2, whose source page is
        /// used, and source item 22/4 = 5. The target page's layout must have at least one entry,
        /// or the modulo throws.
        /// </summary>
        private Tuple<int, int> FromTarget(int pageIndex, int itemIndex)
        {
            var numOnPage = _layout.GetPageLayout(pageIndex).Count();
            var itemIndexCorrected = itemIndex % numOnPage;
            return Tuple.New(
                _layout.GetPageLayout(pageIndex).ElementAt(itemIndexCorrected).PageIndex,
                itemIndex / numOnPage);
        }

        private SearchResult FromSource(SearchResult r)
        {
            // The BeforeBegin and PastEnd markers carry no page position, so they pass through
            // unchanged in both directions.
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var mapped = MapFromSource(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(mapped.Item1, mapped.Item2, r.Range);
        }

        private SearchResult ToSourceDocument(SearchResult r)
        {
            if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
                return r;
            var source = FromTarget(r.PageIndex, r.ItemIndex);
            return SearchResult.Create(source.Item1, source.Item2, r.Range);
        }

        public HitTestInfoBase HitTest(int pageIndex, float x, float y)
        {
            if (_sourceDocument is IInteractiveDocument document)
            {
                // Finds the layout slots whose rectangle contains the point. Only the first match
                // is used, and it must name an existing source page.
                var mappedPageItem = _layout.GetPageLayout(pageIndex).Where(item => item.Rect.Contains(x, y));

                if (mappedPageItem.Any() && mappedPageItem.First().PageIndex >= 0 && mappedPageItem.First().PageIndex < _sourceDocument.PageCount)
                {
                    var srcPageIndex = mappedPageItem.First().PageIndex;

                    if (!_cachedTransforms.TryGetValue(srcPageIndex, out var invTransform))
                    {
                        var transform = _layout.GetTransform(srcPageIndex);
                        // The layout transform maps source points to target points, so its inverse
                        // is needed to turn the target click point into source coordinates.
                        _cachedTransforms.Add(srcPageIndex, invTransform = MultiPageLayout.Invert(transform));
                    }

                    var srcTransformPoint = invTransform.Translate(new Point(x, y)).ToSystem();

                    return document.HitTest(srcPageIndex, srcTransformPoint.X, srcTransformPoint.Y);
                }
            }

            // Returned when the source is not interactive or the point lies outside every valid
            // slot.
            return  HitTestInfoBase.Empty;
        }
        public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
        {
            // The click is handled entirely by the source document; a source that is not
            // interactive yields ChangeResult.Empty.
            var changeResult = (this.SourceDocument as IInteractiveDocument)?.ProcessOnClick(hitTest, errorHandler) ?? ChangeResult.Empty;
            if (changeResult.ChangeType == ChangeType.Action && changeResult.Action is BookmarkAction bookmarkAction)
            {
                // A bookmark action from the source points at a 0-based source page and a source
                // area. It is wrapped in a temporary 1-based node so TranslateBookmark can move it
                // to the target page, and the result is turned back to 0-based.
                var bn = this.TranslateBookmark(new TocTreeNode("dummy", bookmarkAction.TargetPage + 1, bookmarkAction.TargetArea.ToSystem()));
                var newBookmarkAction = new BookmarkAction(bn.Page - 1, (Rect)bn.Area);
                changeResult = new ChangeResult(changeResult.ChangeType, newBookmarkAction);
            }
            return changeResult;
        }

        public string GetTooltipText(HitTestInfoBase hitTest)
        {
            return string.Empty;
        }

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
            /// Paper size and landscape flag come from the layout for this target page, not from
            /// the source pages.
            /// </summary>
            public PaperInfo PaperInfo => new PaperInfo(_document._layout.GetPageSize(_pageIndex),
                _document._layout.GetPageOrientation(_pageIndex) == Orientation.Landscape
            );

            public IList<IPageItem> GetItems()
            {
                IPageDocument sourceDoc;
                // With a source that exposes no pages, the target page has no items.
                if ((sourceDoc = _document.SourceDocument as IPageDocument) == null)
                    return new List<IPageItem>().AsReadOnly();

                // For each layout slot with a valid source page, every item on that page is
                // re-indexed through MapFromSource and has its bounds moved by that page's layout
                // transform. Items that are neither text nor image are then dropped.
                return _document._layout.GetPageLayout(_pageIndex)
                    .Select(layoutItem => new {layoutItem, pageIndex = layoutItem.PageIndex})
                    .Where(a => a.pageIndex >= 0 && a.pageIndex < _document._sourceDocument.PageCount)
                    .Select(a => new {a, page = sourceDoc.GetPage(a.pageIndex)})
                    .Select(a => new {a, transform = _document._layout.GetTransform(a.a.pageIndex)})
                    .SelectMany(a => a.a.page.GetItems().Select(pi => new {a, pi}))
                    .Select(a => new
                    {
                        a,
                        targetItemIndex = _document.MapFromSource(a.a.a.a.pageIndex, a.pi.ItemIndex).Item2
                    })
                    .Select(a => new
                    {
                        a,
                        bounds = TransformBounds(a.a.pi.Bounds, a.a.a.transform),
                    })
                    .Select(a => WrapPageItem(a.a.a.pi, a.a.targetItemIndex, a.bounds))
                    .Where(item => item != null)
                    .ToList();
            }

            /// <summary>
            /// Only the top-left and bottom-right corners are transformed. Their union gives a
            /// normalized axis-aligned box, which matches exactly only for transforms without
            /// rotation by other than right angles.
            /// </summary>
            private static Rect TransformBounds(Rect itemBounds, IPointTranslator matrix)
            {
                var t1 = matrix.Translate(itemBounds.Location);
                var t2 = matrix.Translate(itemBounds.Location + itemBounds.Size);
                return Rect.Union(new Rect(t1, Size.Empty), new Rect(t2, Size.Empty));
            }

            /// <summary>
            /// Returns null for unsupported item kinds, so callers must filter or expect null.
            /// </summary>
            private static IPageItem WrapPageItem(IPageItem item, int itemIndex, Rect transformedBounds)
            {
                switch (item)
                {
                    case TextItem textItem:
                        return new MappedTextItem(itemIndex, transformedBounds, textItem.Text);
                    case IImageItem imageItem:
                        return new MappedImageItem(itemIndex, transformedBounds, imageItem);
                }

                return null;
            }

            /// <summary>
            /// Resolves a single target item straight through FromTarget, without building the
            /// whole item list as GetItems does.
            /// </summary>
            public IPageItem GetItem(int itemIndex)
            {
                var sourceDoc = (IPageDocument) _document.SourceDocument;

                var sourcePage = _document.FromTarget(_pageIndex, itemIndex);
                var pageIndex = sourcePage.Item1;
                var item = sourceDoc.GetPage(pageIndex).GetItem(sourcePage.Item2);
                var transform = _document._layout.GetTransform(pageIndex);
                var transformedBounds = TransformBounds(item.Bounds, transform);

                return WrapPageItem(item, itemIndex, transformedBounds);
            }

            /// <summary>
            /// Re-exposes source text under the target item index and transformed bounds.
            /// </summary>
            private class MappedTextItem : TextItem
            {
                private readonly string _text;

                public MappedTextItem(int itemIndex, Rect bounds, string text) : base(itemIndex, bounds)
                {
                    this._text = text;
                }

                public override string Text => _text;
            }

            /// <summary>
            /// Keeps the target index and bounds but forwards image requests to the source item.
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

                public int ItemIndex => _itemIndex;

                public Rect Bounds => _bounds;

                public IDisposable GetImage(float dpiX, float dpiY) => _source.GetImage(dpiX, dpiY);
            }
        }

        /// <summary>
        /// Renders target pages by combining source page views, and annotation views when present,
        /// through PageViewImpl.
        /// </summary>
        private sealed class MultipageRenderer : IDocumentRenderer
        {
            private readonly Func<int, PageView> _renderPage;

            public MultipageRenderer(IApplicationContext context, PageProcessorDocument doc, DeviceKind device)
            {
                var baseRenderer = context.CreateRenderer(doc.SourceDocument, device);
                var annoRenderer = CreateAnnoRenderer(doc.SourceDocument);
                var layoutStrategy = doc._layout;
                // Each target page gets a new PageViewImpl. The source renderers are asked only
                // for indices below the source page count; beyond it they return null, which makes
                // PageViewImpl skip that empty slot.
                _renderPage = pageIndex =>
                    new PageViewImpl(
                        layoutStrategy,
                        pageIndex,
                        i => i < doc.SourceDocument.PageCount ? baseRenderer.RenderPage(i) : null,
                        i => i < doc.SourceDocument.PageCount ? annoRenderer?.RenderPage(i) : null,
                        doc.PrintBorders,
                        doc._watermarkOptions
                    );
            }

            private static IDocumentRenderer CreateAnnoRenderer(DocumentModel documentModel)
            {
                // Uses the annotations document when it is an RdfDocumentModel directly. When it
                // is an InteractiveReportDocument, its own annotations document is cast to
                // RdfDocumentModel instead. Any other kind gives no annotation renderer.
                RdfDocumentModel actDoc = documentModel.AnnotationsDocument as RdfDocumentModel ??
                                          (documentModel.AnnotationsDocument is InteractiveReportDocument
                                              ? (RdfDocumentModel)documentModel.AnnotationsDocument.AnnotationsDocument
                                              : null);
                return actDoc == null ? null : RdfDocumentRenderer.CreateAnnoRenderer(actDoc);
            }

            /// <summary>
            /// The page count is left unknown here; the document model supplies the counts.
            /// </summary>
            public int? PageCount => null;

            public PageView RenderPage(int pageIndex)
            {
                return _renderPage(pageIndex);
            }
        }

        private class RendererFactory : IDocumentRendererFactory
        {
            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
            {
                // Renders for the screen when the caller gives no device.
                return Create(context, document, DeviceKind.Screen);
            }

            public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
            {
                // The factory serves only this document type; any other model is rejected.
                if (!(document is PageProcessorDocument doc))
                    throw new ArgumentException("Expected instance of PageProcessorDocument", nameof(document));

                return new MultipageRenderer(context, doc, device);
            }
        }

        internal class PageViewImpl : GraphicsPageView, IOrientedPageView
        {
            private readonly IPageLayoutMapper _ls;
            private readonly bool _printBorders;
            private readonly int _pageIndex;
            private readonly Func<int, PageView> _renderPage;
            private readonly Func<int, PageView> _renderAnnotationPage;
            private readonly WatermarkOptions _watermarkOptions;
            /// <summary>
            /// The base view is created for the Paper device kind whatever device the outer
            /// renderer was built for.
            /// </summary>
            public PageViewImpl(IPageLayoutMapper ls, int pageIndex, Func<int, PageView> renderPage, Func<int, PageView> renderAnnotationPage, bool printBorders, WatermarkOptions watermarkOptions) : base(DeviceKind.Paper)
            {
                _ls = ls;
                _printBorders = printBorders;
                _pageIndex = pageIndex;
                _watermarkOptions = watermarkOptions;
                _renderPage = renderPage;
                _renderAnnotationPage = renderAnnotationPage;
            }

            public Orientation GetPageOrientation(int pageIndex) => _ls.GetPageOrientation(pageIndex);
            public override Size Size => _ls.GetPageSize(_pageIndex);

            public override void Render(Graphics graphics)
            {
                // Layout units are multiplied by this scale: a fixed 100 per unit on printers, and
                // the Graphics DPI elsewhere.
                var isPrinter = DeviceHelper.IsPrinter(graphics);
                var deviceRes = isPrinter ? new Size(100, 100) : new Size(graphics.DpiX, graphics.DpiY);
                // The caller's transform is kept so each placed page can be composed onto it and
                // restored afterwards.
                var deviceTransform = graphics.Transform;
                // When DrawOver is false, the watermark is drawn first so the pages cover it; it
                // is drawn only when a title is set.
                if (_watermarkOptions?.DrawOver == false && string.IsNullOrEmpty(_watermarkOptions?.Title) == false)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(deviceRes.Width, deviceRes.Height));
                }
                foreach (var item in _ls.GetPageLayout(_pageIndex))
                {
                    // Slots whose source page has no graphics renderer, including slots past the
                    // last source page, are skipped.
                    if (!(_renderPage(item.PageIndex) is IGraphicsRenderer gri))
                        continue;

                    var mtx = MatrixFrom(_ls.GetTransform(item.PageIndex), deviceRes);
                    // The page's layout matrix is applied first and the caller's device transform
                    // after it, so source drawing lands in the slot on the device.
                    mtx.Multiply(deviceTransform, MatrixOrder.Append);
                    graphics.Transform = mtx;

                    gri.Render(graphics);

                    if (_renderAnnotationPage(item.PageIndex) is IGraphicsRenderer annoRenderer)
                        annoRenderer.Render(graphics);

                    if (_printBorders)
                    {
                        // The border is drawn in the source page's own coordinates, so the current
                        // transform places it around the slot.
                        var borderRect = Rectangle.Ceiling(new Rect(Point.Empty, item.PageSize).Scale(deviceRes.Width, deviceRes.Height).ToSystem());
                        graphics.DrawRectangle(Pens.Black, borderRect);
                    }
                    // The caller's transform is restored before the next slot, so placements do
                    // not build up on each other.
                    graphics.Transform = deviceTransform;
                }
                // When DrawOver is true, the watermark is drawn last, over all pages.
                if (_watermarkOptions?.DrawOver == true && string.IsNullOrEmpty(_watermarkOptions?.Title) == false)
                {
                    DrawWatermark(_watermarkOptions, graphics, _ls.GetPageSize(_pageIndex).Scale(deviceRes.Width, deviceRes.Height));
                }
            }

            private static void DrawWatermark(WatermarkOptions watermarkOptions, Graphics graphics, Size pageSize)
            {
                // Draws the title centered in the page, rotated about the page center and clipped
                // to the page rectangle, then restores the caller's transform and clip.
                var drawFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                var deviceTransform = graphics.Transform;
                var transformMatrix = (deviceTransform.Clone());
                // Prepend applies the rotation in page coordinates before the device transform;
                // 360 minus Angle turns by Angle in the opposite direction.
                transformMatrix.RotateAt(360 - watermarkOptions.Angle, (pageSize * 0.5).ToSystem().ToPointF(), MatrixOrder.Prepend);
                var oldClip = graphics.Clip;
                graphics.SetClip(new RectangleF(PointF.Empty, pageSize.ToSystem()));
                graphics.Transform = (transformMatrix);

                using (var brush = new SolidBrush(watermarkOptions.Color))
                {
                    graphics.DrawString(watermarkOptions.Title, watermarkOptions.Font.ToGdi(), brush,
                    new RectangleF(PointF.Empty, pageSize.ToSystem()),
                    drawFormat);
                }

                graphics.Transform = deviceTransform;
                graphics.Clip = oldClip;
                // The saved clip region is disposed only after it has been assigned back to the
                // Graphics.
                oldClip.Dispose();

            }
            /// <summary>
            /// Builds an affine matrix from where the translator sends the origin and the two unit
            /// vectors. The linear part stays unscaled, and only the offset is multiplied by the
            /// device scale. For example, a scale of 0.5 with offset (1,2) at 96 DPI gives
            /// (0.5,0,0,0.5,96,192).
            /// </summary>
            private static Matrix MatrixFrom(IPointTranslator transform, Size scaleOffset)
            {
                var o = transform.Translate(new Point(0.0, 0.0));
                var x = transform.Translate(new Point(1.0, 0.0));
                var y = transform.Translate(new Point(0.0, 1.0));

                var dx = x.X - o.X;
                var dy = x.Y - o.Y;
                var bx = y.X - o.X;
                var by = y.Y - o.Y;
                return new Matrix(
                    (float) dx, (float) dy,
                    (float) bx, (float) by,
                    (float) (o.X * scaleOffset.Width),
                    (float) (o.Y * scaleOffset.Height)
                );
            }

            /// <summary>
            /// Orientation of this view's target page, from the layout mapper.
            /// </summary>
            public Orientation? Orientation => _ls.GetPageOrientation(_pageIndex);
        }
    }
}
