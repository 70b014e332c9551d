/*
 * Adapts one section page to the viewer's page interface by exposing its canvas items as text or
 * image page items. Each item is first tried against the text drawing types, each paired with its
 * own adapter and wrapped as searchable, and then as an image resource. Items matching neither are
 * dropped by GetItems and returned as null by GetItem. Every item keeps its position in the page's
 * canvas list as its index.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.QuaveRen.Document.Section;
using Document = GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Viewer.Common.Rdf
{
  sealed class RdfPage : IPage
  {
    public static RdfPage Create(Page page)
    {
      return new RdfPage(page);
    }

    public IPageItem GetItem(int itemIndex)
    {
      var drawingItem = _page.CanvasItems[itemIndex];

      // Text is tried before image; the result is null when the item is neither.
      return GetAsText(itemIndex, drawingItem) ?? GetAsImage(itemIndex, drawingItem);
    }

    public IList<IPageItem> GetItems()
    {
      var result = new List<IPageItem>();

      int idx = 0;
      foreach (var drawingItem in _page.CanvasItems)
      {
        var pageItem = GetAsText(idx, drawingItem) ?? GetAsImage(idx, drawingItem);

        if (pageItem != null)
        {
          result.Add(pageItem);
        }

        // The index advances for every canvas item, skipped ones included, so indices here match
        // those GetItem uses.
        idx++;
      }

      return result;
    }

    public PaperInfo PaperInfo
    {
      get { return new PaperInfo(new Size(_page.Width, _page.Height), _page.Orientation == PageOrientation.Landscape); }
    }

    private static IPageItem GetAsImage(Int32 itemIndex, CanvasItem item)
    {
      var rsItem = item as ResourcedCanvasItem;

      // Only resourced items that the image adapter accepts become image items.
      if ((rsItem != null) && (ImageItemAdapter.Acceptable(rsItem)))
      {
        return new ImageItemAdapter(rsItem, itemIndex);
      }

      return null;
    }

    private static IPageItem GetAsText(int itemIndex, CanvasItem item)
    {
      // The probes run in this order and the first matching type decides the adapter.
      var adapter =
        (Probe<DrawText, DrawTextTextItemAdapter>(item) ??
        Probe<DrawText2, DrawText2TextItemAdapter>(item)) ??
        (Probe<DrawTextLink, DrawTextLinkTextItemAdapter>(item) ??
        Probe<TextOut, TextOutTextItemAdapter>(item));

      return adapter == null ? null : new SearchableItem(itemIndex, adapter);
    }

    /// <summary>
    /// Returns a new adapter attached to the item when the item is of type T, otherwise null so the
    /// next probe can be tried.
    /// </summary>
    private static ITextItemAdapter Probe<T, TAdapter>(CanvasItem item)
      where T : CanvasItem
      where TAdapter : TextItemAdapter<T>, new()
    {
      if (item is T)
      {
        var adapter = new TAdapter();
        adapter.Attach((T)item);
        return adapter;
      }
      return null;
    }

    private RdfPage(Page page)
    {
      if (page == null)
      {
        throw new ArgumentNullException("page");
      }
      _page = page;
    }

    private readonly Page _page;
  }
}
