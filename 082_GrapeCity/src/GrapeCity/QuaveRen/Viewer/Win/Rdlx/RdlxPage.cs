/*
 * Wraps a layout page as a viewer page. It flattens the header, body and footer layout trees into
 * leaf areas, turns those with content into text or image items numbered consecutively across all
 * three regions, and caches that list on first request. PaperInfo converts the layout page size
 * from twips to inches, adds the margins, and takes landscape orientation from the report that
 * owns the body section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Environment;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using Margin = GrapeCity.Viewer.Common.Margin;
using Size = GrapeCity.Viewer.Common.Size;
namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
  internal sealed class RdlxPage : IPage
  {
    /// <summary>
    /// Divisor for turning the layout page's width and height into inches in PaperInfo.
    /// </summary>
    public const double TwipsPerInch = 1440d;
    private readonly ILayoutPage _page;
    private IList<IPageItem> _pageItems;
    public RdlxPage(ILayoutPage page)
    {
      if (page == null)
        throw new ArgumentNullException(nameof(page));
      _page = page;
    }
    public Margin Margins
    {
      get;
      set;
    }
    /// <summary>
    /// Depth-first walk that yields only leaf areas, meaning those whose Children is null or empty;
    /// when reversed, siblings at every level are visited last to first, so the whole leaf order
    /// comes out reversed.
    /// </summary>
    private static IEnumerable<ILayoutArea> Recursive(IEnumerable<ILayoutArea> children, bool reversed)
    {
      foreach (var rec in reversed ? children.Reverse() : children)
      {
        if (rec.Children != null && rec.Children.Any())
        {
          foreach (var findout in Recursive(rec.Children, reversed))
          {
            yield return findout;
          }
        }
        else
        {
          yield return rec;
        }
      }
    }
    /// <summary>
    /// Built once and reused, so later calls return the same list. Header items come first, then
    /// body, then footer. result.Count is passed as the starting index so numbering continues
    /// across regions, e.g. 3 header items make the first body item index 3.
    /// </summary>
    public IList<IPageItem> GetItems()
    {
      if (_pageItems == null)
      {
        var result = new List<IPageItem>();
        if (_page.Header?.Children != null)
        {
          var headerChildren = _page.Header.Children;
          result.AddRange(GetPageItems(result.Count, headerChildren));
        }
        if (_page.BodyArea?.Children != null)
        {
          var bodyChildren = _page.BodyArea.Children;
          result.AddRange(GetPageItems(result.Count, bodyChildren));
        }
        if (_page.Footer?.Children != null)
        {
          var footerChildren = _page.Footer.Children;
          result.AddRange(GetPageItems(result.Count, footerChildren));
        }
        _pageItems = result;
      }
      return _pageItems;
    }
    /// <summary>
    /// Skips areas without a content range and areas whose report item is hidden or not visible on
    /// the viewer device. An owner offering an ITextRenderer becomes a text item, otherwise an
    /// image item if LayoutAreaImageItem accepts it; anything else is dropped.
    /// </summary>
    public IEnumerable<IPageItem> GetPageItems(int itemIndex, IEnumerable<ILayoutArea> children)
    {
      foreach (var layoutArea in Recursive(children, false))
      {
        if (layoutArea.ContentRange == null)
          continue;
        if (layoutArea.ReportItem != null && (layoutArea.ReportItem.Hidden || !GrapeCity.QuaveRen.Layout.LayersUtils.IsVisible(layoutArea.ReportItem.TargetDevice, TargetDeviceKind.Viewer)))
          continue;
        var reportItem = layoutArea.ContentRange.Owner;
        IPageItem pageItem = null;
        if (reportItem.GetRenderer(typeof(ITextRenderer)) is ITextRenderer textRenderer)
        {
          pageItem = new LayoutAreaTextItem(itemIndex, layoutArea, textRenderer);
        }
        else if (LayoutAreaImageItem.Acceptable(reportItem))
        {
          pageItem = new LayoutAreaImageItem(itemIndex, layoutArea, reportItem);
        }
        if (pageItem != null)
        {
          yield return pageItem;
          // The index advances only for emitted items, so dropped areas leave no gaps.
          ++itemIndex;
        }
      }
    }
    public IPageItem GetItem(int itemIndex)
    {
      // Triggers the cached build if needed; an out-of-range index throws from the list indexer.
      return GetItems()[itemIndex];
    }
    public GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo PaperInfo
    {
      get
      {
        Size size1 = new Size(_page.Width, _page.Height) * (1.0 / TwipsPerInch);
        ILayoutSection bodyArea = _page.BodyArea as ILayoutSection;
        IReport owner = (bodyArea != null ? bodyArea.Report : null);
        // Landscape only when the body area is an ILayoutSection whose report says so; otherwise
        // false.
        bool flag = owner != null && owner.PaperOrientation == PaperOrientation.Landscape;
        var margin = Margins;
        // E.g. 12240 x 15840 twips becomes 8.5 x 11, then Margin.Horizontal is added to the width
        // and Margin.Vertical to the height.
        return new GrapeCity.Viewer.Common.Model.DocumentModel.PaperInfo(size1 + new Size(margin.Horizontal, margin.Vertical), flag);
      }
    }
  }
}
