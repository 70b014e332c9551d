/*
 * Presents a loaded section document to the viewer as a document model, taking page count, paper
 * size and pages from the wrapped document and adding an annotation book. For interaction, HitTest
 * finds the first link item under a point using hit records built lazily from each page's canvas
 * items and cached per page. ProcessOnClick then turns such a hit into either a jump to a bookmark
 * for TOC links or a hyperlink action for anything else. Dispose releases the annotation book when
 * it is disposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.FontResolver;
using Printing = GrapeCity.QuaveRen.Printing;
using Doc = GrapeCity.QuaveRen.Core.Document;
using RectangleF = System.Drawing.RectangleF;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  [DocumentRenderer(typeof(RdfDocumentRenderer.Factory))]
  internal class RdfDocumentModel : BaseDocumentModelImpl, IInteractiveDocument, IDisposable
  {
    private readonly SectionDocument _document;
    private readonly AnnotationBook _annotations;

    /// <summary>
    /// Hit records keyed by zero-based page index, created on first use and filled the first time
    /// each page is hit-tested; nothing in this class removes entries.
    /// </summary>
    private IDictionary<int, IEnumerable<HitRecord>> _hitRecordsCache;
    /// <summary>
    /// Created on first access to FontsFactory and reused afterwards.
    /// </summary>
    private IDocumentFontsFactory _fontsFactory;
    /// <summary>
    /// Read from the printer on the first PaperSize access and reused on later calls.
    /// </summary>
    private Printing.PaperSize _cachedPaperSize;

    public RdfDocumentModel(SectionDocument document)
    {
      if (document == null)
      {
        throw new ArgumentNullException("document");
      }
      _document = document;
      _annotations = CreateAnnotationBook();

      // Both counts are set once here from the document's page list.
      PageCount = TotalPageCount = document.Pages.Count;
    }

    internal SectionDocument Document
    {
      get { return _document; }
    }

    internal IDocumentFontsFactory FontsFactory
    {
      get
      {
        if (_fontsFactory == null)
        {
          // Uses the document's own font resolver when it has one, otherwise the global font
          // collection.
          _fontsFactory = _document.FontResolver != null
                            ? new CustomDocumentFontsFactory(_document.FontResolver)
                            : new CustomDocumentFontsFactory(GlobalFonts.Fonts);
        }
        return _fontsFactory;
      }
    }

    public override Size PaperSize
    {
      get
      {
        var ps = _cachedPaperSize ?? Document.Printer.PaperSize;
        _cachedPaperSize = ps;
        // Both dimensions are divided by 100, so a printer paper size of 850 × 1100 becomes 8.5 ×
        // 11.
        return new Size(ps.Width / 100.0, ps.Height / 100.0);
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
    { // реализация контракта IInteractiveDocument.HitTest
      // структура тест-инфо может быть едиснтвенной для рендерера

      if ((pageIndex < 0) || (pageIndex >= _document.Pages.Count))
      {
        throw new ArgumentException();
      }

      // Records are in drawing order and the first one containing the point wins; when none
      // matches, FirstOrDefault yields a default record whose Item is null, which becomes
      // HitTestInfoBase.Empty.
      var item = GetCachedHitRecords(pageIndex).FirstOrDefault(r => r.Bounds.Contains(x, y)).Item;

      return item == null ? HitTestInfoBase.Empty : new HitTestInfo(item);
    }

    private IEnumerable<HitRecord> GetCachedHitRecords(int pageIndex)
    {
      if (_hitRecordsCache == null)
      {
        _hitRecordsCache = new Dictionary<int, IEnumerable<HitRecord>>();
      }

      IEnumerable<HitRecord> hitRecords;
      if (!_hitRecordsCache.TryGetValue(pageIndex, out hitRecords))
      {
        // ToArray runs the lazy iterator once so that the canvas walk is not repeated on later hit
        // tests of the same page.
        hitRecords = GetHitRecords(_document.Pages[pageIndex]).ToArray();
        _hitRecordsCache.Add(pageIndex, hitRecords);
      }

      return hitRecords;
    }

    /// <summary>
    /// Pairs a link item with the part of its bounds left visible after clipping.
    /// </summary>
    private struct HitRecord
    {
      public readonly ILinkItem Item;
      public readonly RectangleF Bounds;

      public HitRecord(ILinkItem item, RectangleF bounds)
      {
        Item = item;
        Bounds = bounds;
      }
    }

    internal class HitTestInfo : HitTestInfoBase
    {
      public HitTestInfo(ILinkItem canvasItem)
      {
        CanvasItem = canvasItem;
        AcceptsEvents = true;
      }

      public ILinkItem CanvasItem { get; private set; }
    }

    /// <summary>
    /// Walks the canvas items in order and tracks the current clip, which SaveClip pushes,
    /// RestoreClip pops and IntersectClip narrows. Each line, rectangle, shape or SVG image that is
    /// a link yields its bounds cut to the clip, so bounds (0,0,100,20) under clip (0,0,50,50) give
    /// (0,0,50,20), and fully clipped items yield nothing. Tables recurse into each cell's page.
    /// </summary>
    private static IEnumerable<HitRecord> GetHitRecords(Doc.Page page)
    {
      if (page.CanvasItems == null)
      {
        yield break;
      }
      if (page.CanvasItems.Count == 0)
      {
        yield break;
      }

      // The clip starts as the whole page.
      var clipRect = new RectangleF(0, 0, page.Size.Width, page.Size.Height);
      var clipStack = new Stack<RectangleF>();

      foreach (var item in page.CanvasItems.OfType<CanvasItem>().Where(item => item != null))
      {
        switch (item.Type)
        {
          case CanvasType.SaveClip:
            clipStack.Push(clipRect);
            break;
          case CanvasType.RestoreClip:
            // A restore with nothing saved keeps the current clip instead of throwing.
            if (clipStack.Count > 0)
            {
              clipRect = clipStack.Pop();
            }
            break;
          case CanvasType.IntersectClip:
            var intersect = item as IntersectClip;
            if (intersect != null)
            {
              // RectangleF is a value type, so Intersect narrows the local clipRect in place and
              // saved copies on the stack stay unchanged.
              clipRect.Intersect(intersect.Rectangle);
            }
            break;
          case CanvasType.Line:
          case CanvasType.Rectangle:
          case CanvasType.Shape:
          case CanvasType.SvgImage:
            var linkItem = item as ILinkItem;
            if (linkItem != null)
            {
              var intersection = RectangleF.Intersect(linkItem.Bounds, clipRect);
              if (!intersection.IsEmpty)
              {
                yield return new HitRecord(linkItem, intersection);
              }
            }
            break;
          case CanvasType.Table:
            var ti = item as GrapeCity.QuaveRen.Document.Section.Table;
            if (ti != null)
            {
              foreach (Doc.JaldaFen.Table.Row r in ti.Rows)
              {
                foreach (PageCell cell in r.Cells)
                {
                  foreach (var rec in GetHitRecords(cell.Page))
                  {
                    // Cell records are relative to the table, so they are shifted by the table's
                    // origin; a cell record at (5,5) in a table at (100,200) becomes (105,205).
                    var bounds = new RectangleF(rec.Bounds.Left + ti.Bounds.Left, rec.Bounds.Top + ti.Bounds.Top,
                      rec.Bounds.Width, rec.Bounds.Height);

                    yield return new HitRecord(rec.Item, bounds);
                  }
                }
              }
            }
            break;
        }
      }
    }

    public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
    {
      if (errorHandler == null)
      {
        throw new ArgumentNullException("errorHandler");
      }

      if (hitTest is HitTestInfo && hitTest.AcceptsEvents)
      {
        var linkItem = ((HitTestInfo)hitTest).CanvasItem;

        if (linkItem.Link.StartsWith("TOC://", StringComparison.InvariantCultureIgnoreCase) //это сделано для совместимости
            || linkItem.Link.StartsWith(@"TOC:\\", StringComparison.InvariantCultureIgnoreCase))
        {
          var strBookmark = linkItem.Link.Remove(0, 6);

          // В РДФ-е нет указания на номер страницы - 
          // будем искать закладку по всему документу...

          var bookmark = _document.Bookmarks.Cast<Bookmark>()
            .FirstOrDefault(bm => bm != null && bm.Label == strBookmark);

          // Labels must match exactly and the first matching bookmark is used; a missing one is
          // reported as a warning and the click does nothing.
          if (bookmark == null)
          {
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' was not found!"));
            return ChangeResult.Empty;
          }

          var pageNo = bookmark.PageNumber;
          // Bookmark page numbers are one-based, hence the 1..Count range and the minus one below.
          if ((pageNo < 1) || (pageNo > _document.Pages.Count))
          {
            errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, "The bookmark: '" + strBookmark + "' has incorrect page number!"));
            return ChangeResult.Empty;
          }

          var page = _document.Pages[bookmark.PageNumber - 1];
          // The target area runs from the bookmark's vertical offset to the bottom of the page.
          var visRect = new Rect(0, bookmark.Offset, page.Width, page.Height - bookmark.Offset);

          IAction action = new BookmarkAction(bookmark.PageNumber - 1, visRect);
          return new ChangeResult(ChangeType.Action, action);
        }

        // Any link without a TOC prefix is handed on unchanged as a hyperlink.
        IAction hyperAction = new HyperlinkAction(linkItem.Link);
        return new ChangeResult(ChangeType.Action, hyperAction);
      }

      return ChangeResult.Empty;
    }

    public string GetTooltipText(HitTestInfoBase hitTest)
    {
      return String.Empty;
    }

    public void Dispose()
    {
      var d = _annotations as IDisposable;
      if (d != null)
      {
        d.Dispose();
      }
    }

    private AnnotationBook CreateAnnotationBook()
    {
      return new AnnotationBookImpl(this);
    }

    public override IPage GetPage(Int32 pageIndex)
    {
      if (pageIndex >= _document.Pages.Count)
      {
        throw new ArgumentException(string.Format("pageIndex has value {0}, but document contains only {1} pages", pageIndex, _document.Pages.Count), "pageIndex");
      }

      // A new page wrapper is created on every call.
      return RdfPage.Create(_document.Pages[pageIndex]);
    }

    public virtual Page GetSectionPage(int index)
    {
      return _document.Pages[index];
    }
  }
}
