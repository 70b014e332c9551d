/*
 * Adapts a section document to the viewer's document model: it reports page count and paper size,
 * hands out pages and annotation renderers, turns clicks on linked canvas items into bookmark or
 * hyperlink actions, and exports the document. Hit testing walks a page's canvas items once,
 * tracking clip regions and descending into table cells. The resulting link rectangles are cached
 * per page index. A click is handled in two steps: HitTest finds the link under a point, then
 * ProcessOnClick maps the returned info to an action. Export chooses an HTML output target or the
 * plain stream depending on the options type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Export.Html;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Interactivity;
using System.Drawing.Printing;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdf
{
  [DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
  internal partial class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IExportableDocument, IDisposable
  {
    private readonly SectionDocument _document;
    private readonly AnnotationBook _annotations;
    /// <summary>
    /// Кэш типа: (индекс страницы) => (HitRecords). Данные обновляются в GetCachedHitRecords.
    /// </summary>
    private IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;
    
    /// <summary>
    /// Filled on the first read of PaperSize and reused afterwards, so later changes to the
    /// printer's paper size are not seen.
    /// </summary>
    private PaperSize _cachedPaperSize;

    public RdfDocumentModel(SectionDocument document)
    {
      if (document == null)
        throw new ArgumentNullException("document");
      _document = document;
      _annotations = CreateAnnotationBook();
      // Both counts are fixed at construction from the page collection.
      TotalPageCount = PageCount = document.Pages.Count;
    }

    internal SectionDocument Document
    {
      get { return _document; }
    }
    /// <summary>
    /// Размер страницы в английских дюймах.
    /// </summary>
    public override GrapeCity.Viewer.Common.Size PaperSize
    {
      get
      {
        var size = _cachedPaperSize ?? Document.Printer.PaperSize;
        _cachedPaperSize = size;
        // Printer paper sizes are in hundredths of an inch, so a width of 850 becomes 8.5 inches.
        return new GrapeCity.Viewer.Common.Size(size.Width / 100.0, size.Height / 100.0);
      }
    }

    public override AnnotationBook Annotations
    {
      get { return _annotations; }
    }

    public override IDocumentRenderer CreateAnnotationsRenderer()
    {
      return RdfDocumentRenderer.CreateAnnoRenderer(this);
    }

    public HitTestInfoBase HitTest(int pageIndex, float x, float y)
    {
      // Out-of-range indexes are rejected before the cache is touched.
      if (pageIndex < 0 || pageIndex >= _document.Pages.Count)
        throw new ArgumentException();
      // Records are kept in canvas order, so when rectangles overlap the earliest item on the page
      // wins.
      var rec = GetCachedHitRecords(pageIndex)
        .FirstOrDefault(r => r.Bounds.Contains(x, y));
      // HitRecord is a struct, so when no record contains the point FirstOrDefault yields a
      // default record whose Item is null, which maps to the empty result.
      var item = rec.Item;
      if (item == null)
        return HitTestInfoBase.Empty;
      return new HitTestInfo(item);
    }

    private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
    {
      // Created lazily; each page's entry is added on its first hit test and kept for the lifetime
      // of the model.
      if (_hitRecordsCache == null)
        _hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();
      IEnumerable<HitRecord> val;
      if (_hitRecordsCache.TryGetValue(pageIndex, out val))
        return val;
      // ToArray runs the iterator once, so the cached value does not re-walk the canvas on every
      // hit test.
      val = GetHitRecords(_document.Pages[pageIndex])
        .ToArray(); // выполить запрос
      _hitRecordsCache.Add(pageIndex, val);
      return val;
    }

    /// <summary>
    /// Собирает для страницы перечень пар { <see cref="ILinkItem"/> : <see cref="RectangleF"/> }.
    /// </summary>
    private static IEnumerable<HitRecord> GetHitRecords(Page page)
    {
      // Pages with no canvas items, or a null item list, produce no records.
      if (page.CanvasItems?.Count > 0)
      {
        // Правая нижняя точка страницы
        var pageRect = new RectangleF(0, 0, page.Size.Width, page.Size.Height);
        // Стек перестраховочных клиппингов.
        var clipStack = new Stack<RectangleF>();
        var enumerator = page.CanvasItems.OfType<CanvasItem>().Where(item => item != null).GetEnumerator();
        while(enumerator.MoveNext())
        {
          var item = enumerator.Current;
          switch (item.Type)
          {
            case CanvasType.StartClip:
              // Saves the current clip so the matching EndClip can restore it; clips nest like
              // brackets.
              clipStack.Push(pageRect);
              continue;
            case CanvasType.EndClip:
              // An EndClip without a matching StartClip leaves the clip unchanged.
              if (clipStack.Count > 0)
                pageRect = clipStack.Pop();
              continue;
            case CanvasType.IntersectClip:
              var itemClip = item as IntersectClip;
              if (itemClip == null) continue;
              // Narrows the active clip; for example, a 600x800 page clipped by (100,100,200,50)
              // leaves (100,100,200,50) until the enclosing EndClip.
              pageRect.Intersect(itemClip.Rectangle);
              continue;
            case CanvasType.Line:
            case CanvasType.Picture:
            case CanvasType.Text:
            case CanvasType.Tooltip:
              // Only items that also implement ILinkItem become hit targets; other items of these
              // types are skipped.
              var linkItem = item as ILinkItem; // (Image)
              if (linkItem == null) continue;
              // The item's bounds are trimmed to the active clip, and items entirely outside it
              // are dropped.
              var searchRect1 = RectangleF.Intersect(linkItem.Bounds, pageRect);
              if (searchRect1.IsEmpty) continue;
              yield return new HitRecord(linkItem, searchRect1);
              break;
            case CanvasType.Table:
              var table = item as Table;
              if (table == null) continue;
              // Each cell holds its own page; its records are found recursively in cell
              // coordinates and then shifted by the table's left and top, so a cell record at
              // (5,5) in a table at (100,200) lands at (105,205). These shifted rectangles are not
              // intersected with the active clip.
              foreach(Row row in table.Rows)
                foreach (PageCell cell in row.Cells)
                  foreach (var rec in GetHitRecords(cell.Page))
                  {
                    var searchRect2 = new RectangleF(rec.Bounds.Left + table.Bounds.Left, 
                      rec.Bounds.Top + table.Bounds.Top, rec.Bounds.Width, rec.Bounds.Height);
                    yield return new HitRecord(rec.Item, searchRect2);
                  }
              break;
          }
        }
      }
    }

    /// <summary>
    /// Pairs a link item with the rectangle, in page coordinates, where a click on it is
    /// recognised.
    /// </summary>
    private struct HitRecord
    {
      public readonly ILinkItem Item;
      public readonly RectangleF Bounds;
      public HitRecord(ILinkItem item, RectangleF bounds)
      {
        this.Item = item;
        this.Bounds = bounds;
      }
    }

    /// <summary>
    /// Hit-test result that carries the link item found under the point and marks itself as
    /// accepting events.
    /// </summary>
    internal class HitTestInfo : HitTestInfoBase
    {
      public HitTestInfo(ILinkItem canvasItem)
      {
        CanvasItem = canvasItem;
        AcceptsEvents = true;
      }
      public ILinkItem CanvasItem { get; private set; }
    }


    public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
    {
      if (errorHandler == null)
        throw new ArgumentNullException("errorHandler");
      var info = hitTest as HitTestInfo;
      // Anything other than this model's own HitTestInfo, including the empty result, produces no
      // action.
      if (info == null || !info.AcceptsEvents)
        return ChangeResult.Empty;
      var canvasItem = info.CanvasItem;
      var isTocLink = canvasItem.Link.StartsWith("TOC://", StringComparison.InvariantCultureIgnoreCase)
                      || canvasItem.Link.StartsWith("TOC:\\\\", StringComparison.InvariantCultureIgnoreCase);
      if(isTocLink)
      {
        string strBookmark = canvasItem.Link.Remove(0, 6);
        var bookmarkItem =
          _document.Bookmarks.Cast<Bookmark>().FirstOrDefault(bm => bm != null && bm.Label == strBookmark);

        if (bookmarkItem == null)
        {
          errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' was not found!"));
          return ChangeResult.Empty;
        }
        // Bookmark page numbers are 1-based, so valid values run from 1 to the page count.
        if (bookmarkItem.PageNumber < 1 || bookmarkItem.PageNumber > _document.Pages.Count)
        {
          errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' has incorrect page number!"));
          return ChangeResult.Empty;
        }

        var page = _document.Pages[bookmarkItem.PageNumber - 1];
        // The target rectangle runs from the bookmark's vertical offset down to the bottom of the
        // page.
        Rect bookmarkRect = new Rect(0, bookmarkItem.Offset, page.Width, page.Height - bookmarkItem.Offset);
        IAction changeAction = new BookmarkAction(bookmarkItem.PageNumber - 1, bookmarkRect);
        return new ChangeResult(ChangeType.Action, changeAction);
      }
      // Any link without a TOC prefix is passed on unchanged as a hyperlink.
      return new ChangeResult(ChangeType.Action, new HyperlinkAction(canvasItem.Link));
    }

    public string GetTooltipText(HitTestInfoBase hitTest)
    {
      return string.Empty;
    }

    public bool Export(ExportOptions options, Stream stream)
    {
      var export = CreateExport(options);
      // A false return means no exporter was produced for these options.
      if (export == null)
        return false;
      // HTML output is used only when the options are RdfExportOptions with an OutputHtml target;
      // the stream argument is then not written to, and the optional "PageRange" setting is passed
      // along.
      if (options is RdfExportOptions && ((RdfExportOptions)options).OutputHtml != null)
      {
        var pageRange = options.Settings.ContainsKey("PageRange") ? options.Settings["PageRange"] : null;
        export.Export(Document, ((RdfExportOptions)options).OutputHtml, pageRange);
      }
      else
        export.Export(Document, stream);

      // Reached only after the export call returns.
      DisposeExport(export, options);
      return true;
    }

    /// <summary>
    /// Releases the annotation book; the section document itself is not disposed here.
    /// </summary>
    public void Dispose()
    {
      ((IDisposable)_annotations)?.Dispose();
    }

    private AnnotationBook CreateAnnotationBook()
    {
      return new AnnotationBookImpl(this);
    }

    public override IPage GetPage(int pageIndex)
    {
      // Only the upper bound is checked here, and each call wraps the page in a new RdfPage.
      if (pageIndex >= _document.Pages.Count)
        throw new ArgumentException($"pageIndex has value {pageIndex}, but document contains only {_document.Pages.Count} pages", nameof(pageIndex));
      var page = _document.Pages[pageIndex];
      return RdfPage.Create(page);
    }

    /// <summary>
    /// Returns the raw section page without wrapping; the annotation renderer reads pages through
    /// this.
    /// </summary>
    public virtual Page GetSectionPage(int index)
    {
      return _document.Pages[index];
    }

    /// <summary>
    /// Export options that can also carry an HTML output target, which Export uses instead of the
    /// stream when it is set.
    /// </summary>
    public sealed class RdfExportOptions : ExportOptions
    {
      private readonly IOutputHtml _outputHtml;
      /// <summary>
      /// Конструирует объект параметров рендерера с указанным типом.
      /// </summary>
      public RdfExportOptions(ExportType type, IOutputHtml outputHtml)
        : base(type)
      {
        this._outputHtml = outputHtml;
      }

      public RdfExportOptions(ExportType type, IDictionary<string, string> settings, IOutputHtml outputHtml)
        : base(type, settings)
      {
        this._outputHtml = outputHtml;
      }

      public IOutputHtml OutputHtml
      {
        get { return _outputHtml; }
      }
    }
  }
}
