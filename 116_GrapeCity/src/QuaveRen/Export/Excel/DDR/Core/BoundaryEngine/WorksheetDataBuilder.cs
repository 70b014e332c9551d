/*
 * Turns a laid-out report page into rectangles for a worksheet and collects their edges as
 * candidate column and row boundaries in a context shared across pages. PageProcessing walks the
 * optional top banner, header, body, footer and optional bottom banner, recursing through child
 * areas, and records each rectangle's edges in the context's sorted sets. GetBoundaries then drops
 * edges that lie within MinDistance of the previous kept edge and numbers the remaining edges from
 * 1.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.BoundaryEngine
{
  internal static class WorksheetDataBuilder
  {
    internal static readonly float TwipsPerPixelX = Utils.TwipsPerInch / 96;
    internal static readonly float TwipsPerPixelY = Utils.TwipsPerInch / 96;
    /// <summary>
    /// Edges within this distance of the previous kept edge are treated as the same grid line.
    /// </summary>
    private static readonly float MinDistance = TwipsPerPixelY + 3;

    public static PageArea PageProcessing(this WorksheetDataContext context, ILayoutPage layoutPage)
    {
      var excelAreas = GetExcelAreas(context, layoutPage);
      AddBoundaries(context, excelAreas);
      return new PageArea(layoutPage, excelAreas);
    }

    public static List<ExcelArea> GetExcelAreas(WorksheetDataContext context, ILayoutPage layoutPage)
    {
      var items = new List<ExcelArea>();

      // A top banner is placed at the current offset, and the offset is moved to its bottom so the
      // header and body sit below it.
      if (context.EvalBannerNeeded && context.EvalBannerPosition == EvalPosition.Top)
      {
        var evalBounds = layoutPage.CalculateEvaluationBounds(false, context.EvalBannerPosition);
        var excelArea = GetEvalBannerArea(new RectangleF(0, 0, layoutPage.Width, evalBounds.Height), context.VerticalOffset);
        items.Add(excelArea);
        context.VerticalOffset = excelArea.Bottom;
      }

      AreaProcessing(context, layoutPage.Header, items);
      AreaProcessing(context, layoutPage.BodyArea, items);
      AreaProcessing(context, layoutPage.Footer, items);

      if (context.EvalBannerNeeded && context.EvalBannerPosition == EvalPosition.Bottom)
      {
        var evalBounds = layoutPage.CalculateEvaluationBounds(false, context.EvalBannerPosition);
        // The bottom banner starts at the page height plus the offset; only the banner's height is
        // then added to VerticalOffset, not the page height.
        var excelArea = GetEvalBannerArea(new RectangleF(0, layoutPage.Height, layoutPage.Width, evalBounds.Height),
          context.VerticalOffset);
        items.Add(excelArea);
        context.VerticalOffset += evalBounds.Height;
      }


      return items;
    }

    private static void AddBoundaries(WorksheetDataContext context, IEnumerable<ExcelArea> areas)
    {
      // Top and bottom edges go into context.VerticalBoundaries, and left and right edges go into
      // context.HorizontalBoundaries; the local names are the other way round.
      var horizontalBoundaries = context.VerticalBoundaries;
      var verticalBoundaries = context.HorizontalBoundaries;
      foreach (var area in areas)
      {
        if (!horizontalBoundaries.Contains(area.Top))
        {
          horizontalBoundaries.Add(area.Top);
        }

        if (!horizontalBoundaries.Contains(area.Bottom))
        {
          horizontalBoundaries.Add(area.Bottom);
        }

        if (!verticalBoundaries.Contains(area.Left))
        {
          verticalBoundaries.Add(area.Left);
        }

        if (!verticalBoundaries.Contains(area.Right))
        {
          verticalBoundaries.Add(area.Right);
        }
      }
    }

    private static ExcelArea GetEvalBannerArea(RectangleF evalBounds, Single verticalOffset)
    {
      return new ExcelArea
      {
        Top = evalBounds.Top.RoundPointsToMultiple(TwipsPerPixelY) + verticalOffset,
        Bottom = (evalBounds.Top + evalBounds.Height).RoundPointsToMultiple(TwipsPerPixelY) + verticalOffset,
        Right = evalBounds.Width.RoundPointsToMultiple(TwipsPerPixelX),
        Left = 0
      };
    }

    private static void AreaProcessing(WorksheetDataContext context, ILayoutArea area, List<ExcelArea> items, bool inGridCell = false)
    {
      if (area == null)
      {
        return;
      }

      // Hidden items, page regions of zero width or height, and items whose TargetDevice lacks the
      // Export flag are skipped along with all their children.
      if ((area.ReportItem != null && area.ReportItem.Hidden) ||
          (area.ReportItem is IPageRegion && (area.Width == 0 || area.Height == 0)))
      {
        return;
      }

      if (area.ReportItem != null && (area.ReportItem.TargetDevice & PageReportModel.TargetDeviceKind.Export) != PageReportModel.TargetDeviceKind.Export)
      {
        return;
      }

      var excelArea = new ExcelArea
      {
        Top = GetTop(area) + context.VerticalOffset,
        Bottom = GetBottom(area) + context.VerticalOffset
      };
      
      // In right-to-left mode every area except sections is mirrored across the page width: on a
      // page 600 wide, an area at left 100 that is 50 wide gets left 450 and right 500 before
      // rounding.
      if (context.RightToLeft && !(area is ILayoutSection))
      {
        excelArea.Right = GetMirrorRight(area);
        excelArea.Left = GetMirrorLeft(area);
      }
      else
      {
        excelArea.Right = GetRight(area);
        excelArea.Left = GetLeft(area);
      }
      excelArea.Area = area;

      // A text item directly inside a grid cell is moved below the largest recorded bottom of any
      // earlier grid text that overlaps it horizontally, and it is dropped if that leaves it no
      // height; its own bottom is then recorded under its left and right edges.
      if (inGridCell && area.ReportItem is ITextItem)
      {
        var left = excelArea.Left;
        var right = excelArea.Right;
        var maxInTheRow = context.GridBottomBound.Where(pair => right > pair.Key.Key && left < pair.Key.Value)
          .Select(x => x.Value).OrderByDescending(x => x).FirstOrDefault();
        if (maxInTheRow > excelArea.Top)
        {
          excelArea.Top = maxInTheRow;
          if (excelArea.Bottom <= excelArea.Top)
          {
            return;
          }
        }

        context.GridBottomBound[new KeyValuePair<float, float>(excelArea.Left, excelArea.Right)] = excelArea.Bottom;
      }

      items.Add(excelArea);

      // The first report item with a non-empty PageName property sets the sheet name, which the
      // validator then checks; later names are not read.
      if (area.ReportItem != null && string.IsNullOrEmpty(context.PageName))
      {
        context.PageName = TryGetPageName(area);
        if (!string.IsNullOrEmpty(context.PageName))
        {
          context.SheetNameValidator.ValidateAndTrow(context.PageName);
        }
      }

      if (area.Children != null)
      {
        // Grid-cell status applies only to an area's direct children; each child's own type
        // decides it for the next level down.
        var isGridCell = area is IGridCell;
        foreach (var childArea in area.Children)
        {
          AreaProcessing(context, childArea, items, isGridCell);
        }
      }
    }

    private static string TryGetPageName(ILayoutArea area)
    {
      // PageName is read by reflection, so any report item type with such a property takes part;
      // other types yield an empty string.
      var pageNameProperty = area.ReportItem.GetType().GetProperty("PageName");
      return pageNameProperty != null ? pageNameProperty.GetValue(area.ReportItem).ToString() : String.Empty;
    }


    public static Boundaries GetBoundaries(this WorksheetDataContext context)
    {
      // Ignored edges are removed from the context sets themselves, so after this call the sets
      // hold only the kept edges; an empty set makes GetIgnoredBoundaries throw.
      var boundaryInfo = new Boundaries();

      boundaryInfo.IgnoredHorizontal = context.HorizontalBoundaries.GetIgnoredBoundaries();
      boundaryInfo.IgnoredVertical = context.VerticalBoundaries.GetIgnoredBoundaries();
      context.HorizontalBoundaries.RemoveWhere(f => boundaryInfo.IgnoredHorizontal.ContainsKey(f));
      context.VerticalBoundaries.RemoveWhere(f => boundaryInfo.IgnoredVertical.ContainsKey(f));

      var columnIndex = 1;

      // Horizontal positions become 1-based column numbers and vertical positions become 1-based
      // row numbers, both in ascending order.
      boundaryInfo.Horizontal =
        context.HorizontalBoundaries.ToDictionary(key => key, val => columnIndex++);

      var rowIndex = 1;

      boundaryInfo.Vertical =
        context.VerticalBoundaries.ToDictionary(key => key, val => rowIndex++);

      return boundaryInfo;
    }

    public static Dictionary<float, float> GetIgnoredBoundaries(this SortedSet<float> boundaries)
    {
      var ignored = new Dictionary<float, float>();
      using (var boundariesIterator = boundaries.GetEnumerator())
      {
        if (!boundariesIterator.MoveNext())
        {
          throw new InvalidOperationException("Sequence contains no elements");
        }

        var last = boundariesIterator.Current;
        while (boundariesIterator.MoveNext())
        {
          var boundary = boundariesIterator.Current;
          // Each edge is compared with the last kept edge, not the last one seen, so a run of
          // close edges collapses onto its first: with MinDistance m, edges 0, m/2, m and 2m map
          // m/2 and m to 0 and keep 2m.
          if (boundary - last <= MinDistance)
          {
            ignored.Add(boundary, last);
          }
          else
          {
            last = boundary;
          }
        }
      }

      return ignored;
    }

    private static float GetLeft(ILayoutArea layoutArea)
    {
      return layoutArea.Left.RoundPointsToMultiple(TwipsPerPixelX);
    }

    private static float GetMirrorLeft(ILayoutArea layoutArea)
    {
      return (layoutArea.Page.Width - layoutArea.Left - layoutArea.Width).RoundPointsToMultiple(TwipsPerPixelX);
    }

    private static float GetRight(ILayoutArea layoutArea)
    {
      return (layoutArea.Left + layoutArea.Width).RoundPointsToMultiple(TwipsPerPixelX);
    }

    private static float GetMirrorRight(ILayoutArea layoutArea)
    {
      return (layoutArea.Page.Width - layoutArea.Left).RoundPointsToMultiple(TwipsPerPixelX);
    }

    private static float GetTop(ILayoutArea layoutArea)
    {
      return layoutArea.Top.RoundPointsToMultiple(TwipsPerPixelY);
    }

    private static float GetBottom(ILayoutArea layoutArea)
    {
      var bottom = layoutArea.Top + layoutArea.Height;
      // A bottom below one pixel step becomes exactly one step instead of being rounded.
      return bottom < TwipsPerPixelY ? TwipsPerPixelY : bottom.RoundPointsToMultiple(TwipsPerPixelY);
    }
  }

  /// <summary>
  /// Result of GetBoundaries: kept edges mapped to 1-based indexes, and dropped edges mapped to the
  /// kept edge they merge into.
  /// </summary>
  internal class Boundaries
  {
    public Dictionary<float, int> Vertical;
    public Dictionary<float, int> Horizontal;
    public Dictionary<float, float> IgnoredVertical;
    public Dictionary<float, float> IgnoredHorizontal;
  }

  internal struct ExcelArea
  {
    public float Top { get; set; }
    public float Bottom { get; set; }
    public float Left { get; set; }
    public float Right { get; set; }

    public ILayoutArea Area { get; set; }
  }

  /// <summary>
  /// State carried across pages: the edge sets grow with each page, VerticalOffset is added to
  /// every top and bottom, GridBottomBound holds grid text bottoms keyed by left and right edge,
  /// and PageName keeps the first name found.
  /// </summary>
  internal class WorksheetDataContext
  {
    public readonly bool EvalBannerNeeded;
    public readonly EvalPosition EvalBannerPosition;
    public readonly SheetNameValidator SheetNameValidator = new SheetNameValidator("PageName");
    public readonly SortedSet<float> VerticalBoundaries = new SortedSet<float>();
    public readonly SortedSet<float> HorizontalBoundaries = new SortedSet<float>();
    public readonly Dictionary<KeyValuePair<float, float>, float> GridBottomBound  = new Dictionary<KeyValuePair<float, float>, float>();
    public string PageName = "";
    public readonly bool RightToLeft;

    public WorksheetDataContext(bool evalBannerNeeded, EvalPosition evalBannerPosition, bool rightToLeft)
    {
      EvalBannerNeeded = evalBannerNeeded;
      EvalBannerPosition = evalBannerPosition;
      RightToLeft = rightToLeft;
    }

    public float VerticalOffset = 0;
  }

  internal class EvalSettings
  {
    public string EvaluationMessage;
    public EvalPosition EvaluationPosition;
  }
}
