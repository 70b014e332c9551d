/*
 * Classifies report items for rendering. The methods decide whether an item is interactive, what
 * size it should get, whether its children must be walked, whether it needs its own arranging
 * pass, whether it has visible borders, and where it breaks pages. Each method works only from the
 * item's runtime interfaces, style and size, so one item can match several checks.
 * RequireArranging uses HasBorders, and GetPageBreak reduces two flags to one BreakLocation.
 */
#nullable disable
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Image;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;
using ImageSizing = GrapeCity.QuaveRen.Extensibility.Definition.Components.ImageSizing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ReportItemExtensions3
  {
    public static bool IsInteractive(this IReportItem item)
    {
      // A null item is treated as not interactive.
      if (item == null)
        return false;
      // An action counts only when its type differs from the enum's default value.
      if (item.Action != null && item.Action.ActionType != default (ActionType))
        return true;
      if (item is IToggleController && ((IToggleController) item).IsToggle || item is ISortingController && ((ISortingController) item).CanSort)
        return true;
      // Toggling and sorting are tested first, so a barcode is still interactive when it toggles
      // or sorts; otherwise it is excluded even if it also implements one of the types below.
      if (item is GrapeCity.QuaveRen.Rendering.Components.Barcode.IBarcodeReportItem)
        return false;
      return item is ICustomReportItem || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.IMap || item is IChart || item is GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart;
    }

    public static Size<int> MeasureItem(
      this IReportItem item,
      int? width = null,
      int? height = null,
      bool forceSize = false)
    {
      IImage image = item as IImage;
      if (image != null)
      {
        // Only images with the default sizing mode are measured from their data; every other item
        // and sizing mode falls through to the size rules below.
        if (image.Sizing == default (ImageSizing))
        {
          using (Stream stream = image.GetImageData(false)?.Stream)
          {
            if (stream != null)
            {
              System.Drawing.SizeF dimensions = ImageHelper.GetDimensions(stream);
              System.Drawing.Size size1 = dimensions.ToSize();
              // When the decoded dimensions are empty, the item's declared width and height,
              // converted to twips, are used instead.
              if (size1.IsEmpty)
              {
                Length length1 = item.Width;
                float num = length1.ToTwips();
                length1 = item.Height;
                float twips = length1.ToTwips();
                dimensions = new System.Drawing.SizeF(num, twips);
                size1 = dimensions.ToSize();
              }
              IStyle style = item.Style;
              // Horizontal and vertical padding are added to the image size; a missing style adds
              // zero.
              int num1 = style == null ? 0 : style.PaddingLeft.ToLayoutUnits() + style.PaddingRight.ToLayoutUnits();
              int num2 = style == null ? 0 : style.PaddingTop.ToLayoutUnits() + style.PaddingBottom.ToLayoutUnits();
              return new Size<int>(size1.Width + num1, size1.Height + num2);
            }
          }
        }
      }
      // With forceSize, each given argument overrides the matching dimension. Example: width 100,
      // height null and an item size of 50x30 give 100x30.
      if (forceSize)
      {
        if (width.HasValue && height.HasValue)
          return new Size<int>(width.Value, height.Value);
        Size<int> componentDimensions = item.Size();
        int? nullable = width;
        int width1 = nullable ?? componentDimensions.Width;
        nullable = height;
        int height1 = nullable ?? componentDimensions.Height;
        return new Size<int>(width1, height1);
      }
      Size<int> size2 = item.Size();
      int num3;
      // Without forceSize, an argument is used only where the item's own dimension is 0. Example:
      // an item size of 0x30 with width 80 and height 90 gives 80x30.
      if (size2.Width == 0)
      {
        int? nullable = width;
        num3 = !nullable.HasValue ? size2.Width : nullable.GetValueOrDefault();
      }
      else
        num3 = size2.Width;
      int width2 = num3;
      int height2;
      if (size2.Height == 0)
      {
        int? nullable = height;
        height2 = !nullable.HasValue ? size2.Height : nullable.GetValueOrDefault();
      }
      else
        height2 = size2.Height;
      int height3 = height2;
      return new Size<int>(width2, height3);
    }

    public static bool RequireChildrenEnumeration(this IReportItem reportItem)
    {
      // A null item matches no case and falls to the default, so it returns true.
      switch (reportItem)
      {
        case ITextItem _:
        case IImage _:
        case ILine _:
          return false;
        default:
          return true;
      }
    }

    public static bool RequireArranging(this IReportItem reportItem, RenderContext3 context)
    {
      // Only data regions, banded lists, subreports, shapes and containers outside FPL qualify;
      // any other item returns false before its style is read.
      if (!(reportItem is IDataRegion) && (!(reportItem is IReportItemContainer) || context.IsFpl) && !(reportItem is IBandedList) && !(reportItem is ISubreport) && !(reportItem is IShape))
        return false;
      if (reportItem.HasBorders())
        return true;
      IShape shape = reportItem as IShape;
      if (shape != null)
      {
        IRoundingRadius roundingRadius = shape.RoundingRadius;
        // A shape needs arranging when any corner radius is defined, valid and non-zero.
        if (roundingRadius != null)
          return ((IEnumerable<Length>) new Length[5]
          {
            roundingRadius.Default,
            roundingRadius.TopLeft,
            roundingRadius.TopRight,
            roundingRadius.BottomLeft,
            roundingRadius.BottomRight
          }).Any<Length>((Func<Length, bool>) (x =>
          {
            if (x.IsUndefined)
              return false;
            return x.IsValid && !x.IsZero;
          }));
      }
      return false;
    }

    public static bool HasBorders(this IReportItem reportItem)
    {
      IStyle style = reportItem.Style;
      // Without a style, the item has no borders.
      if (style == null)
        return false;
      // A side counts as bordered unless its style is null, empty or "none" in any letter case.
      return ((IEnumerable<string>) new string[4]
      {
        style.LeftBorderStyle,
        style.TopBorderStyle,
        style.RightBorderStyle,
        style.BottomBorderStyle
      }).Any<string>((Func<string, bool>) (border => !string.IsNullOrEmpty(border) && !border.Equals("none", StringComparison.InvariantCultureIgnoreCase)));
    }

    public static BreakLocation GetPageBreak(this IReportItem reportItem)
    {
      switch (reportItem)
      {
        // IPageRegion is tested before IGroup, so an item that implements both uses its
        // page-region flags.
        case IPageRegion pageRegion:
          return ReportItemExtensions3.GetBreakLocation(pageRegion.PageBreakAtStart, pageRegion.PageBreakAtEnd);
        case IGroup group:
          return ReportItemExtensions3.GetBreakLocation(group.PageBreakAtStart, group.PageBreakAtEnd);
        default:
          return BreakLocation.None;
      }
    }

    /// <summary>
    /// Maps the two flags to one value: both give StartAndEnd, start alone gives Start, end alone
    /// gives End, and neither gives None.
    /// </summary>
    private static BreakLocation GetBreakLocation(bool start, bool end)
    {
      if (start)
        return end ? BreakLocation.StartAndEnd : BreakLocation.Start;
      return !end ? BreakLocation.None : BreakLocation.End;
    }
  }
}
