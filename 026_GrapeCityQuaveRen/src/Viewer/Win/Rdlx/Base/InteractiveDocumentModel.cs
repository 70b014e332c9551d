/*
 * Adds hit testing and click handling to a rendered layout document for the viewer. HitTest scales
 * a viewer point by 1440 and asks the layout page which item lies under it. The result is wrapped
 * in a HitTestInfo that keeps both the engine result and the scaled point. ProcessOnClick passes
 * that point to the item's click handler and translates the engine's change result and action into
 * the viewer's types. Bookmark targets are looked up in the layout metadata and scaled back by
 * 1/1440. Drillthrough gives no action here unless a subclass supplies one.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Interactivity;
using ChangeResult = GrapeCity.Viewer.Common.Model.Interactivity.ChangeResult;
using ChangeType = GrapeCity.Viewer.Common.Model.Interactivity.ChangeType;
using DrillthroughAction = GrapeCity.Viewer.Common.Model.Interactivity.DrillthroughAction;
using IAction = GrapeCity.Viewer.Common.Model.Interactivity.IAction;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base
{
  // The engine's own GrapeCity.QuaveRen.Resources would be found first.
  using Resources = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources;
  internal abstract class InteractiveDocumentModel : BaseDocumentModelImpl, IInteractiveDocument
  {
    private const string BookmarksMap = ".Bookmarks";

    /// <summary>
    /// Can be null, for example before layout exists; HitTest and bookmark lookup then return empty
    /// results instead of failing.
    /// </summary>
    public abstract ILayoutTree LayoutTree { get; }

    #region Implementation of IInteractiveDocument

    public HitTestInfoBase HitTest(int pageIndex, float x, float y)
    {
      if (LayoutTree == null)
      {
        return HitTestInfoBase.Empty;
      }
      if (pageIndex < 0 || pageIndex >= LayoutTree.PageCount)
      {
        throw new ArgumentException();
      }

      // Scales by 1440 into the layout's units, so x = 0.5 becomes 720; CreateBookmarkAction
      // applies the inverse 1/1440.
      var ddrPoint = new PointF(x * 1440f, y * 1440f);
      GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo hti = LayoutTree[pageIndex].HitTest(ddrPoint);
      return new HitTestInfo(hti, ddrPoint);
    }

    public ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler)
    {
      if (errorHandler == null)
      {
        throw new ArgumentNullException("errorHandler");
      }

      // Only hit results produced by this class's HitTest carry the engine data needed for a
      // click; any other kind gives an empty result.
      if (hitTest is HitTestInfo)
      {
        var hti = hitTest as HitTestInfo;
        var currItem = hti.DdrHitTestInfo.ReportItem;
        // The scaled point is truncated to whole units and the click is always reported as a
        // left-button press.
        var result = currItem.OnClick(
          currItem,
          (int) hti.Point.X,
          (int) hti.Point.Y,
          hti.DdrHitTestInfo.InteractiveAreaId,
          MouseButton.Left);

        return ConvertChangeResult(result, errorHandler);
      }
      return ChangeResult.Empty;
    }

    public string GetTooltipText(HitTestInfoBase hitTest)
    {
      if (hitTest is HitTestInfo)
      {
        return (hitTest as HitTestInfo).DdrHitTestInfo.Data;
      }
      return null;
    }

    #endregion

    private ChangeResult ConvertChangeResult(GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeResult changeResult, IErrorHandler errorHandler)
    {
      ChangeType changeType = ChangeType.None;

      switch (changeResult.ChangeType)
      {
        case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Relayout:
          changeType = ChangeType.Relayout;
          break;
        case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Repaint:
          changeType = ChangeType.Repaint;
          break;
        case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.Action:
          changeType = ChangeType.Action;
          break;
        case GrapeCity.QuaveRen.Extensibility.Rendering.Components.ChangeType.None:
          break;
      }

      // Only an Action change needs an action object; if none can be built (missing bookmark, no
      // drillthrough, ActionType.None), the whole result becomes Empty rather than an Action with
      // no target.
      if (changeType == ChangeType.Action)
      {
        IAction viewerAction = null;
        switch (changeResult.Action.ActionType)
        {
          case ActionType.BookmarkLink:
            viewerAction = CreateBookmarkAction(changeResult.Action.BookmarkLink, errorHandler);
            break;
          case ActionType.HyperLink:
            viewerAction = new HyperlinkAction(changeResult.Action.HyperLink);
            break;
          case ActionType.DrillThrough:
            viewerAction = CreateDrillthroughAction(changeResult.Action.Drillthrough, errorHandler);
            break;
          case ActionType.None:
            break;
        }

        if (viewerAction == null)
        {
          return ChangeResult.Empty;
        }
        return new ChangeResult(changeType, viewerAction);
      }
      return new ChangeResult(changeType, null);
    }

    private BookmarkAction CreateBookmarkAction(string bookmarkLink, IErrorHandler errorHandler)
    {
      if (LayoutTree == null)
      {
        return null;
      }
      if (LayoutTree.MetadataDictionary == null)
      {
        return null;
      }

      var bookmarks = LayoutTree.MetadataDictionary[BookmarksMap] as IMetadataDictionary;
      if (bookmarks != null)
      {
        // Looks up the link text in the ".Bookmarks" metadata map; an entry without a layout area
        // is treated as not found.
        IMetadataDictionaryEntry entry = bookmarks[bookmarkLink];
        if (entry != null && entry.LayoutArea != null)
        {
          // Page numbers are 1-based while the viewer uses indexes, so page 3 becomes index 2.
          var pageIndex = entry.LayoutArea.Page.PageNumber - 1;
          Rect bounds = new Rect(entry.LayoutArea.Left, entry.LayoutArea.Top, entry.LayoutArea.Width, entry.LayoutArea.Height);
          return new BookmarkAction(pageIndex, bounds.Scale(1.0 / 1440));
        }
      }

      // An unresolved bookmark is reported as a warning through the handler and yields null, which
      // ConvertChangeResult turns into an empty result.
      string msg = string.Format(Resources.Error_BookmarkNotFound, bookmarkLink);
      errorHandler.HandleError(new ErrorInfo(ErrorInfo.Level.Warning, msg));

      return null;
    }

    /// <summary>
    /// Subclasses that support drillthrough override this; returning null makes drillthrough clicks
    /// produce ChangeResult.Empty.
    /// </summary>
    protected virtual DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
    {
      return null;
    }

    internal class HitTestInfo : HitTestInfoBase
    {
      public HitTestInfo(GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo hitTestInfo, PointF point)
      {
        DdrHitTestInfo = hitTestInfo;
        AcceptsEvents = hitTestInfo.AcceptsEvents;
        Point = point;
        // A tooltip is shown for both plain tooltip areas and interactive tooltip areas;
        // GetTooltipText then returns the engine's Data for the hit.
        ShowTooltip = hitTestInfo.HitTestResult == HitTestResult.TooltipArea ||
                      hitTestInfo.HitTestResult == HitTestResult.TooltipInteractiveArea;
      }

      public GrapeCity.QuaveRen.Extensibility.Layout.HitTestInfo DdrHitTestInfo { get; private set; }

      public PointF Point { get; private set; }
    }
  }
}
