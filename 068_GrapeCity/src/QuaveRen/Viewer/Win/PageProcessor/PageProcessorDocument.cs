/*
 * Re-pages a source document model through a layout strategy that places source pages, each with
 * its own transform, onto target pages. The constructor subscribes to the source's page counts and
 * bookmarks. These subscriptions keep the target page count, maximum page size and bookmark tree
 * in step as the source loads, and they stay active until Dispose. Search, item lookup, selection,
 * hit testing and clicks convert between target and source page/item indices with MapFromSource
 * and FromTarget, and convert geometry with the layout's per-page transforms. Rendering goes
 * through the nested factory, which draws each laid-out source page plus annotations, borders and
 * a watermark onto one target page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Printing;
using GrapeCity.QuaveRen.Viewer.Win.Rendering;
using GrapeCity.QuaveRen.Viewer.Win.Printing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.Viewer.Common.Model.PageSetup;
using Size = GrapeCity.Viewer.Common.Size;
using Point = GrapeCity.Viewer.Common.Point;


namespace GrapeCity.QuaveRen.Viewer.Win.PageProcessor
{
  /// <summary>
  /// Registers the nested factory that builds this model's renderer.
  /// </summary>
  [DocumentRenderer(typeof(PageProcessorDocument.RendererFactory))]
  internal sealed class PageProcessorDocument : DocumentModel, IPageDocument, IInteractiveDocument, IDisposable
  {
    private readonly DocumentModel _sourceDocument;
    private readonly IPageLayoutStrategy _layout;
    private readonly bool _printBorders;
    /// <summary>
    /// Starts as an empty options object; the constructors that take a settings model or explicit
    /// options replace it after the main constructor has run.
    /// </summary>
    private readonly WatermarkOptions _watermarkOptions = new WatermarkOptions();
    /// <summary>
    /// Holds the observation subscriptions made in the main constructor so Dispose can end them
    /// all.
    /// </summary>
    private readonly DisposablesCollection _disposables = new DisposablesCollection();

    internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders, WatermarkSettingsModel model)
      : this(sourceDocument, layoutStrategy, printBorders)
    {
      // Chaining runs the main constructor first, so the subscriptions exist before the watermark
      // options are replaced here.
      _watermarkOptions = PrintOptionsExtension.LoadFrom(new WatermarkOptions(), model);
    }

    internal PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy)
      : this(sourceDocument, layoutStrategy, false)
    {
    }

    public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders, WatermarkOptions watermarkOptions)
      : this(sourceDocument, layoutStrategy, printBorders)
    {
      _watermarkOptions = watermarkOptions;
    }

    /// <summary>
    /// Inverted source-page transforms used by HitTest, keyed by source page index; entries are
    /// added on first use and never removed.
    /// </summary>
    private readonly Dictionary<int, ITransform> _cachedTransforms = new Dictionary<int,ITransform>();

    public PageProcessorDocument(DocumentModel sourceDocument, IPageLayoutStrategy layoutStrategy, bool printBorders)
    {
      if (sourceDocument == null)
        throw new ArgumentNullException("sourceDocument");

      _sourceDocument = sourceDocument;
      _layout = layoutStrategy;
      _printBorders = printBorders;

      // Captured by the PageCount observer below; counts how many target pages have already been
      // folded into MaxPageSize, so each page size is combined only once as the count grows.
      var lastMaxPageIndex = 0;

      // Both source page counts feed RecalculatePageCount, whose changes to this.PageCount in turn
      // drive the max-size observer.
      _disposables.Add(

        this._sourceDocument.Observe(d => d.TotalPageCount, null, _ => this.RecalculatePageCount()),

        this._sourceDocument.Observe(d => d.PageCount, null, _ => this.RecalculatePageCount()),

        this.Observe(d => d.PageCount, null, count =>
        {
          // Example: if PageCount goes from 0 to 3, pages 0, 1 and 2 are combined; a later jump to
          // 5 adds only pages 3 and 4. A shrinking count changes nothing.
          while (lastMaxPageIndex < count)
          {
            var sizeToCombine = this._layout.GetPageSize(lastMaxPageIndex);
            // Combine keeps the larger width and the larger height, so 8.5x11 and 11x8.5 give
            // 11x11.
            this.SetBaseMaxPageSize(Combine(this.MaxPageSize, sizeToCombine));
            lastMaxPageIndex++;
          }
        }),

        this._sourceDocument.Observe(d => d.Bookmarks, null, bb =>
        {
          // Rebuilds the whole translated tree from the source root on every bookmark change.
          this.Bookmarks = TranslateBookmarkNode(this._sourceDocument.Bookmarks);
        }));
    }

    public bool PrintBorders { get { return _printBorders; } }

    public DocumentModel SourceDocument
    {
      get { return _sourceDocument; }
    }

    public override Size MaxPageSize
    {
      get { return base.MaxPageSize; }
      // External writes are rejected; only SetBaseMaxPageSize, called from the PageCount observer,
      // may change the value.
      set { throw new InvalidOperationException(); }
    }

    private void SetBaseMaxPageSize(Size size)
    {
      base.MaxPageSize = size;
    }


    /// <summary>
    /// Takes the maximum in each dimension separately, so the result need not equal either input.
    /// </summary>
    private static Size Combine(Size sz1, Size sz2)
    {
      return new Size(Math.Max(sz1.Width, sz2.Width), Math.Max(sz1.Height, sz2.Height));
    }

    public WatermarkOptions Watermark { get { return _watermarkOptions; } }

    public override IEnumerable<SearchResult> Find(FindOptions options, SearchResult startFrom)
    {
      // The starting point is converted to source indices, and each source hit is mapped back to
      // target indices; BeforeBegin and PastEnd pass through both conversions unchanged.
      var translatedStartFrom = ToSourceDocument(startFrom);
      return _sourceDocument.Find(options, translatedStartFrom).Select(result => FromSource(result));
    }

    public override string GetItemText(SearchResult result)
    {
      return _sourceDocument.GetItemText(ToSourceDocument(result));
    }

    public override void SelectItems(int pageIndex, Rect frame, bool append)
    {
      // Item bounds are already in target page coordinates (see MappedPage.GetItems), so the frame
      // is tested directly against them.
      var items = GetPage(pageIndex).GetItems().Where(i => i.Bounds.IntersectsWith(frame));
      // Extends the existing selection only when appending on the page that selection already
      // belongs to; any other case starts a new selection on this page.
      var newSelection = (!CurrentSelection.IsEmpty && CurrentSelection.PageIndex == pageIndex && append)
                       ? CurrentSelection.Append(items)
                       : new DocumentSelection(pageIndex, items);
      CurrentSelection = newSelection;
    }

    /// <summary>
    /// Derives target counts from source counts; a null source PageCount means nothing is known
    /// yet, so the current values are kept.
    /// </summary>
    private void RecalculatePageCount()
    {
      var sourcePageCount = this._sourceDocument.PageCount;
      if (sourcePageCount == null) return;

      var newSourcePageCount = sourcePageCount.Value;

      // When TotalPageCount is null, this comparison is false and the else branch runs.
      if (newSourcePageCount >= _sourceDocument.TotalPageCount)
      {
        // The source is fully counted, so every required target page, including a partly filled
        // last one, is available.
        this.TotalPageCount = this.PageCount = this._layout.GetRequiredPageCount(newSourcePageCount);
      }
      else
      {
        // The source is still growing, so the total is estimated from the source total, or from
        // 1000000 when that is unknown. Only fully filled target pages are counted as available.
        this.TotalPageCount = this._layout.GetRequiredPageCount(this._sourceDocument.TotalPageCount ?? 1000000);
        this.PageCount = this._layout.GetFullPageCount(newSourcePageCount);
      }
    }

    /// <summary>
    /// Returns a new lightweight wrapper on each call; nothing is cached per page.
    /// </summary>
    public IPage GetPage(int pageIndex)
    {
      return new MappedPage(this, pageIndex);
    }

    /// <summary>
    /// Presents one target page by pulling items from the source pages laid out on it and remapping
    /// their indices and bounds.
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

      public PaperInfo PaperInfo
      {
        get
        {
          // The landscape flag is true only for Orientation.Landscape from the layout.
          return new PaperInfo(this._document._layout.GetPageSize(this._pageIndex),
                               this._document._layout.GetPageOrientation(this._pageIndex) == GrapeCity.Viewer.Common.Model.PageSetup.Orientation.Landscape);
        }
      }

      /// <summary>
      /// Returns an empty read-only list when the source has no page access.
      /// </summary>
      public IList<IPageItem> GetItems()
      {
        var sourceDoc = this._document.SourceDocument as IPageDocument;
        if (sourceDoc == null) return new List<IPageItem>().AsReadOnly();

        // Layout slots whose source page index is negative or not below the source PageCount are
        // skipped; a null PageCount makes the comparison false, so every slot is skipped. For each
        // remaining slot, each source item gets its target item index from MapFromSource and its
        // bounds from the slot page's transform. Items of kinds WrapPageItem does not handle are
        // dropped.
        return this._document._layout.GetPageLayout(this._pageIndex)
          .Select(layoutItem => new { layoutItem, pageIndex = layoutItem.PageIndex })
          .Where(a => a.pageIndex >= 0 && a.pageIndex < this._document._sourceDocument.PageCount)
          .Select(a => new { a, page = sourceDoc.GetPage(a.pageIndex) })
          .Select(a => new { a, transform = _document._layout.GetTransform(a.a.pageIndex) })
          .SelectMany(a => a.a.page.GetItems(), (a, pi) => new { a, pi })
          .Select(a => new { a, targetItemIndex = _document.MapFromSource(a.a.a.a.pageIndex, a.pi.ItemIndex).Item2 })
          .Select(a => new { a, bounds = TransformBounds(a.a.pi.Bounds, a.a.a.transform) })
          .Select(a => WrapPageItem(a.a.a.pi, a.a.targetItemIndex, a.bounds))
          .Where(item => item != null)
          .ToList();
      }

      /// <summary>
      /// Maps only the top-left and bottom-right corners and unions two empty rectangles, so the
      /// result is the box spanning both mapped points even when the transform flips an axis.
      /// </summary>
      private static Rect TransformBounds(Rect itemBounds, ITransform matrix)
      {
        var lt = matrix.Translate(itemBounds.Location);
        var rb = matrix.Translate(itemBounds.Location + itemBounds.Size);
        return Rect.Union(new Rect(lt, Size.Empty), new Rect(rb, Size.Empty));
      }

      /// <summary>
      /// TextItem is tested before IImageItem; the text is copied into the wrapper, images are
      /// wrapped so they can be fetched later, and any other item kind yields null.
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
      /// Inverse of GetItems for a single item: FromTarget gives the source page and item, and the
      /// direct cast requires the source to implement IPageDocument.
      /// </summary>
      public IPageItem GetItem(int itemIndex)
      {
        var sourcePage = (IPageDocument)this._document.SourceDocument;

        var translated = this._document.FromTarget(this._pageIndex, itemIndex);

        var sourcePageIndex = translated.Item1;

        var sourcePageItem = sourcePage.GetPage(sourcePageIndex).GetItem(translated.Item2);

        var matrix = this._document._layout.GetTransform(sourcePageIndex);

        var transformedBounds = TransformBounds(sourcePageItem.Bounds, matrix);

        return WrapPageItem(sourcePageItem, itemIndex, transformedBounds);
      }

      /// <summary>
      /// Text item carrying target index and bounds with text copied from the source item.
      /// </summary>
      private class MappedTextItem : TextItem
      {
        private readonly string _text;

        public MappedTextItem(int itemIndex, Rect bounds, string text)
          : base(itemIndex, bounds)
        {
          _text = text;
        }

        public override string Text { get { return _text; } }
      }

      /// <summary>
      /// Image item that keeps target index and bounds but fetches its image from the source item
      /// on demand.
      /// </summary>
      private class MappedImageItem : IImageItem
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

        public int ItemIndex { get { return _itemIndex; } }

        public Rect Bounds { get { return _bounds; } }

        /// <summary>
        /// The returned disposable comes straight from the source item; the caller disposes it.
        /// </summary>
        public IDisposable GetImage(float dpiX, float dpiY)
        {
          return _source.GetImage(dpiX, dpiY);
        }
      }
    }

    /// <summary>
    /// Within this class these private types take the place of System.Tuple; New lets the type
    /// arguments be inferred.
    /// </summary>
    private static class Tuple
    {
      public static Tuple<T1, T2> New<T1, T2>(T1 t1, T2 t2) { return new Tuple<T1, T2>(t1, t2); }
    }

    private class Tuple<T1, T2>
    {
      public readonly T1 Item1;
      public readonly T2 Item2;

      public Tuple(T1 t1, T2 t2)
      {
        this.Item1 = t1;
        this.Item2 = t2;
      }
    }

    /// <summary>
    /// Interleaves items of all slots on a target page: target index = slotCount * sourceItemIndex
    /// + slotPosition. Example: 4 slots, source page in slot 2, item 5 gives 4*5+2 = 22. If the
    /// page fills several slots, the last slot wins; if none, slot position 0 is used.
    /// </summary>
    private Tuple<int, int> MapFromSource(int pageIndex, int itemIndex)
    {
      var targetPageIndex = this._layout.GetTargetPageIndex(pageIndex);
      var itemCount = 0;
      var index = 0;
      foreach (var layout in _layout.GetPageLayout(targetPageIndex))
      {
        if (layout.PageIndex == pageIndex)
        {
          index = itemCount;
        }
        itemCount++;
      }
      return Tuple.New(targetPageIndex, itemCount * itemIndex + index);
    }

    /// <summary>
    /// Reverses MapFromSource: with 4 slots, item 22 gives slot 22 % 4 = 2 (its source PageIndex)
    /// and source item 22 / 4 = 5. The page's layout must have at least one slot, or the modulo
    /// divides by zero.
    /// </summary>
    private Tuple<int, int> FromTarget(int pageIndex, int itemIndex)
    {
      var numPages = this._layout.GetPageLayout(pageIndex).Count();
      var itemPos = itemIndex % numPages;
      return Tuple.New(this._layout.GetPageLayout(pageIndex).ElementAt(itemPos).PageIndex,
                               itemIndex / numPages);
    }

    /// <summary>
    /// Sentinel results have no page or item, so they are returned as they are.
    /// </summary>
    private SearchResult FromSource(SearchResult r)
    {
      if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
        return r;

      var t = this.MapFromSource(r.PageIndex, r.ItemIndex);
      return SearchResult.Create(t.Item1, t.Item2, r.Range);
    }

    private SearchResult ToSourceDocument(SearchResult r)
    {
      if (r == SearchResult.BeforeBegin || r == SearchResult.PastEnd)
        return r;

      var t = this.FromTarget(r.PageIndex, r.ItemIndex);
      return SearchResult.Create(t.Item1, t.Item2, r.Range);
    }


    /// <summary>
    /// Copies the tree recursively, translating each bookmark; a null root gives null.
    /// </summary>
    private TocTreeNode TranslateBookmarkNode(TocTreeNode root)
    {
      if (root == null) return null;
      return new TocTreeNode(TranslateBookmark(root.Bookmark), root.Nodes.Select(node => 
                             TranslateBookmarkNode(node)));
    }

    /// <summary>
    /// The target page is found through MapFromSource with item 0; the area's two corners go
    /// through the source page's transform, as with item bounds.
    /// </summary>
    private Bookmark TranslateBookmark(Bookmark bookmark)
    {
      var pageIndex = bookmark.PageIndex;
      var mapped = MapFromSource(pageIndex, 0);
      var layout = _layout.GetTransform(pageIndex);
      var lt = layout.Translate(new Point(bookmark.Area.Left, bookmark.Area.Top));
      var rb = layout.Translate(new Point(bookmark.Area.Right, bookmark.Area.Bottom));
      var newBounds = Rect.Union(new Rect(lt, Size.Empty), new Rect(rb, Size.Empty));
      // Intersecting with a rectangle anchored at the origin cuts away any part of the area lying
      // left of or above the page.
      return new Bookmark(bookmark.Name, mapped.Item1, newBounds.Intersect(new Rect(0, 0, double.MaxValue, double.MaxValue)));
    }

    #region IDisposable
    /// <summary>
    /// Ends the source and self observations, so later source changes no longer update this model.
    /// </summary>
    public void Dispose()
    {
      _disposables.Dispose();
    }
    #endregion IDisposable

    #region IRenderer

    /// <summary>
    /// Renders each target page by composing source-page renders through the layout.
    /// </summary>
    private sealed class MultipageRenderer : IDocumentRenderer
    {
      private readonly Func<int, PageView> _renderPage;

      /// <summary>
      /// Uses the annotations document when it is an Rdf model; for an Rdlx annotations document,
      /// that document's own annotations document is cast to Rdf instead. Otherwise the result is
      /// null and no annotations are drawn.
      /// </summary>
      private static IDocumentRenderer CreateAnnoRenderer(DocumentModel documentModel)
      {
        var ad = documentModel.AnnotationsDocument as GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentModel;
        if (ad == null && documentModel.AnnotationsDocument is GrapeCity.QuaveRen.Viewer.Win.Rdlx.RdlxDocumentModel)
          ad = (GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentModel)documentModel.AnnotationsDocument.AnnotationsDocument;
        return ad != null
                 ? GrapeCity.QuaveRen.Viewer.Win.Rdf.RdfDocumentRenderer.CreateAnnoRenderer(ad)
                 : null;
      }

      public MultipageRenderer(IApplicationContext context, PageProcessorDocument doc, DeviceKind device)
      {
        // One source renderer is created per multipage renderer and shared by all page views it
        // makes.
        var baseRenderer = context.CreateRenderer(doc.SourceDocument, device);

        var annoRenderer = CreateAnnoRenderer(doc.SourceDocument);
        
        var layoutStrategy = doc._layout;

        // Each call builds a fresh page view. Source pages are rendered only through these
        // delegates, which return null for indices not below the source's current PageCount, so
        // slots for pages not yet loaded draw nothing.
        _renderPage = index =>
        {
          var pageView = new PageViewImpl(layoutStrategy, index, i =>
            {
              return i < doc.SourceDocument.PageCount ? baseRenderer.RenderPage(i) : null;
            }, i =>
            {
              return i < doc.SourceDocument.PageCount && annoRenderer != null ? annoRenderer.RenderPage(i) : null;
            }, doc.PrintBorders, doc._watermarkOptions);
          return pageView;
        };
      }

      public PageView RenderPage(int pageIndex)
      {
        return _renderPage(pageIndex);
      }
    }

    /// <summary>
    /// Screen is the default device when none is given.
    /// </summary>
    private class RendererFactory : IDocumentRendererFactory
    {
      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document)
      {
        return Create(context, document, DeviceKind.Screen);
      }

      public IDocumentRenderer Create(IApplicationContext context, DocumentModel document, DeviceKind device)
      {
        var doc = (PageProcessorDocument)document;
        if (doc == null)
          throw new ArgumentException("Expected instance of PageProcessorDocument", "document");

        return new MultipageRenderer(context, doc, device);
      }
    }

    /// <summary>
    /// Draws one target page onto a GDI+ Graphics by replaying each source page view under its slot
    /// transform.
    /// </summary>
    internal class PageViewImpl : GraphicsPageView
    {
      private readonly IPageLayoutStrategy _ls;
      private readonly bool _printBorders;
      private readonly int _pageIndex;
      private readonly Func<int, PageView> _renderPage;
      private readonly Func<int, PageView> _renderAnnotationPage;
      private readonly WatermarkOptions _watermarkOptions;

      public PageViewImpl(IPageLayoutStrategy ls, int pageIndex, Func<int, PageView> renderPage, Func<int, PageView> renderAnnotationPage, bool printBorders, WatermarkOptions watermarkOptions)
        : base(DeviceKind.Paper)
      {
        this._ls = ls;
        this._printBorders = printBorders;
        this._pageIndex = pageIndex;
        _watermarkOptions = watermarkOptions;
        _renderPage = renderPage;
        _renderAnnotationPage = renderAnnotationPage;
      }

      public Orientation GetPageOrientation(int pageIndex)
      {
        return this._ls.GetPageOrientation(pageIndex);
      }

      public override Size Size
      {
        get { return this._ls.GetPageSize(this._pageIndex); }
      }

      public override void Render(Graphics graphics)
      {
        // Layout sizes and translations are multiplied by this factor to get device units: 100 per
        // layout unit for printers, the display DPI otherwise.
        var scaleOffset = graphics.IsPrinter()
                            ? new Size(100, 100)
                            : new Size(graphics.DpiX, graphics.DpiY);
        // Kept so each slot's transform can be composed with, and then restored to, the caller's
        // transform.
        var baseMatrix = graphics.Transform;

        // With DrawOver false, the watermark is drawn first so page content covers it.
        if (_watermarkOptions != null && !string.IsNullOrEmpty(_watermarkOptions.Title) && !_watermarkOptions.DrawOver)
        {
          DrawWatermark(_watermarkOptions, graphics, this._ls.GetPageSize(_pageIndex).Scale(scaleOffset.Width, scaleOffset.Height));
        }

        foreach (var layout in this._ls.GetPageLayout(this._pageIndex))
        {
          // Slots whose source page renders to null or to a non-graphics view are skipped without
          // touching the transform.
          if (!(this._renderPage(layout.PageIndex) is IGraphicsRenderer pageRenderer))
            continue;
          
          // Appending the caller's matrix applies the slot placement first and the existing device
          // transform after it.
          var transformMatrix = MatrixFrom(this._ls.GetTransform(layout.PageIndex), scaleOffset);
          transformMatrix.Multiply(baseMatrix, System.Drawing.Drawing2D.MatrixOrder.Append);
          graphics.Transform = transformMatrix;

          pageRenderer.Render(graphics);

          // Annotations are drawn after the page content under the same slot transform, so they
          // sit on top of it.
          if (this._renderAnnotationPage(layout.PageIndex) is IGraphicsRenderer renderer)
          {
            renderer.Render(graphics);
          }
          
          if (this._printBorders)
          {
            // The border uses the slot's page size in slot coordinates, so it is scaled and placed
            // along with the page.
            var rct = Rectangle.Ceiling(new Rect(Point.Empty, layout.PageSize).Scale(scaleOffset.Width, scaleOffset.Height).ToSystem());
            graphics.DrawRectangle(Pens.Black, rct);
          }
          // Restored before the next slot so transforms never accumulate across slots.
          graphics.Transform = baseMatrix;
        }

        // With DrawOver true, the watermark is drawn last, over all slots.
        if (_watermarkOptions != null && !string.IsNullOrEmpty(_watermarkOptions.Title) && _watermarkOptions.DrawOver)
        {
          DrawWatermark(_watermarkOptions, graphics, 
                        _ls.GetPageSize(_pageIndex).Scale(scaleOffset.Width, scaleOffset.Height));
        }
      }

      /// <summary>
      /// Draws the title centred on the page, rotated about the page centre and clipped to the page
      /// rectangle; the caller's transform and clip are restored afterwards.
      /// </summary>
      private static void DrawWatermark(WatermarkOptions watermarkOptions, Graphics graphics, Size pageSize)
      {
        var format = new StringFormat {Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center};
        var baseMatrix = graphics.Transform;
        var matrix = baseMatrix.Clone();
        // GDI+ turns positive angles clockwise, so 360 - Angle turns the text Angle degrees the
        // other way; prepending applies the turn in page coordinates before the existing
        // transform.
        matrix.RotateAt(360 - watermarkOptions.Angle, (pageSize*0.5).ToSystem().ToPointF(), System.Drawing.Drawing2D.MatrixOrder.Prepend);
        // The clip is set here and the previous clip is restored afterwards.
        var baseClip = graphics.Clip;
        graphics.SetClip(new RectangleF(PointF.Empty, pageSize.ToSystem()));
        graphics.Transform = matrix;
        using (var brush = new SolidBrush(watermarkOptions.Color))
        {
          graphics.DrawString(watermarkOptions.Title, watermarkOptions.Font, brush, new RectangleF(PointF.Empty, pageSize.ToSystem()), format);
        }
        graphics.Transform = baseMatrix;
        graphics.Clip = baseClip;
        // The Clip getter hands back a Region object, which is disposed once it has been assigned
        // back.
        baseClip.Dispose();
      }

      /// <summary>
      /// Builds the GDI+ matrix from the images of the origin and the unit X and Y points, which
      /// assumes an affine transform. Only the offset is scaled to device units; for example, a
      /// translation of (1, 2) at 96 DPI becomes (96, 192), while rotation and scale parts stay as
      /// they are.
      /// </summary>
      private static System.Drawing.Drawing2D.Matrix MatrixFrom(ITransform transform, Size scaleOffset)
      {
        var pt00 = transform.Translate(new Point(0, 0));
        var pt01 = transform.Translate(new Point(1, 0));
        var pt10 = transform.Translate(new Point(0, 1));
        var xx = pt00.X;
        var yx = pt00.Y;
        var m11 = pt01.X - xx;
        var m21 = pt01.Y - yx;
        var m12 = pt10.X - xx;
        var m22 = pt10.Y - yx;
        return new System.Drawing.Drawing2D.Matrix((float)m11, (float)m21, (float)m12, (float)m22, (float)(xx * scaleOffset.Width), (float)(yx * scaleOffset.Height));
      }
    }
    #endregion IRenderer


    #region IInteractiveReport

    /// <summary>
    /// Hit testing uses the first layout slot whose rectangle contains the point. When the source
    /// is interactive and that slot's page is loaded, the point is mapped back through the inverse
    /// of the slot transform and the source's result is returned; every other case returns Empty.
    /// </summary>
    public HitTestInfoBase HitTest(int pageIndex, float x, float y)
    {
      var sourceDoc = this._sourceDocument as IInteractiveDocument;
      var items = _layout.GetPageLayout(pageIndex).Where(item => item.Rect.Contains(x, y));

      if (sourceDoc != null && items.Any())
      {
        var sourcePageIndex = items.First().PageIndex;
        if (sourcePageIndex >= 0 && sourcePageIndex < this._sourceDocument.PageCount)
        {
          ITransform inverted;
          if (!this._cachedTransforms.TryGetValue(sourcePageIndex, out inverted))
          {
            this._cachedTransforms.Add(sourcePageIndex, inverted = MultipageLayoutStrategy.Invert(this._layout.GetTransform(sourcePageIndex)));
          }

          var pt = inverted.Translate(new Point(x, y));
          return sourceDoc.HitTest(sourcePageIndex, (float)pt.X, (float)pt.Y);
        }
      }
      return HitTestInfoBase.Empty;
    }

    /// <summary>
    /// Clicks are handled entirely by the source; only a bookmark action's target is re-mapped,
    /// through TranslateBookmark, to the target page and area. The placeholder bookmark name is
    /// discarded.
    /// </summary>
    public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
    {
      var doc = this._sourceDocument as IInteractiveDocument;
      var result = doc == null ? ChangeResult.Empty : doc.ProcessOnClick(hitTest, errorHandler);
      var ba = result.Action as BookmarkAction;
      if (result.ChangeType == ChangeType.Action && ba != null)
      {
        var bookmark = TranslateBookmark(new Bookmark("dummy", ba.TargetPage, ba.TargetArea));
        var newar = new BookmarkAction(bookmark.PageIndex, bookmark.Area);
        result = new ChangeResult(result.ChangeType, newar);
      }
      return result;
    }

    /// <summary>
    /// No tooltip text is offered for any hit.
    /// </summary>
    public string GetTooltipText(HitTestInfoBase hitTest)
    {
      return String.Empty;
    }
    
    #endregion
  }
}
