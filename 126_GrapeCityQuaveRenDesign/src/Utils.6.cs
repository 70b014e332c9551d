/*
 * Helpers for the report designer. They classify report items (fixed-page reports, dashboards,
 * data-region-like items, overflow items) and locate FixedPageDesigner instances and margin
 * providers. They also compute and draw the hatched fixed-size frame around items, clamp sizes and
 * locations, read and write overflow names, and search item trees. Most classification methods
 * walk Parent chains, and the overloads pass a component down to its PageReport or Report,
 * returning false or null as soon as a link is null. The fixed-size methods work as a group:
 * GetFixedSize and GetFixedSizeBounds produce the sizes and rectangles that RenderFixedSizeFrame
 * paints and InvalidateOldFixedSizeBounds repaints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design
{
  internal static partial class Utils
  {
    /// <summary>
    /// Returns null both when no provider is given and when the provider has no service that casts
    /// to T, so callers must check the result.
    /// </summary>
    internal static T GetService<T>(IServiceProvider serviceProvider, string errorMessage) where T : class
    {
      if (serviceProvider == null)
        return default(T);
      T obj = serviceProvider.GetService(typeof (T)) as T;
      return obj;
    }

    public static void DrawDraggedDataObject(
      IComponent container,
      Rectangle frame,
      Type objectType,
      Color backColor)
    {
      // Lines use the line body glyph's drag image with both flags false; every other object type
      // uses the generic glyph drag image.
      if (objectType == typeof (Line))
        LineDesigner.LineBodyGlyph.DrawDragged(container, frame, false, false, backColor);
      else
        Glyph.DrawDragged(container, frame);
      // The shadow is drawn after the body for every type.
      Glyph.DrawShadow(container, frame);
    }

    /// <summary>
    /// Walks up the Parent chain and returns true once any ancestor container is a FixedPage. A
    /// component with no parent is treated as the report root and tested with IsFplReport instead.
    /// Every container on the chain must also be an IReportComponent for the walk to continue.
    /// </summary>
    public static bool IsInFpl(IComponent item)
    {
      IReportComponent reportComponent = item as IReportComponent;
      if (reportComponent == null)
        return false;
      IReportComponentContainer parent = reportComponent.Parent;
      if (parent == null)
        return IsFplReport((IComponent) reportComponent);
      do
      {
        if (parent is FixedPage)
          return true;
        parent = ((IReportComponent) parent).Parent;
      }
      while (parent != null);
      return false;
    }

    /// <summary>
    /// Resolves the component's report definition and defers to the overload for it. The overload
    /// chain returns false on any null, so only a Report whose ViewerType is Dashboard yields true.
    /// </summary>
    public static bool IsDashboardReport(IComponent item)
    {
      return item != null && IsDashboardReport(GetReportDefinition(item));
    }

    public static bool IsDashboardReport(PageReport pageReport)
    {
      return pageReport != null && IsDashboardReport(pageReport.Report);
    }

    public static bool IsDashboardReport(Report report)
    {
      return report != null && report.ViewerType == ViewerType.Dashboard;
    }

    /// <summary>
    /// The designer must not be null. The result is true only when a configurator exists and its
    /// report types include RdlMultiSection.
    /// </summary>
    public static bool IsMultiSectionReportsAllowed(Designer designer)
    {
      return designer.ReportTypesConfigurator != null && ((IEnumerable<DesignerReportType>) designer.ReportTypesConfigurator.GetReportTypes()).Contains<DesignerReportType>(DesignerReportType.RdlMultiSection);
    }

    /// <summary>
    /// Follows the same null-checking chain as IsDashboardReport, ending in the Report overload
    /// below.
    /// </summary>
    public static bool IsFplReport(IComponent item)
    {
      return item != null && IsFplReport(GetReportDefinition(item));
    }

    public static bool IsFplReport(PageReport pageReport)
    {
      return pageReport != null && IsFplReport(pageReport.Report);
    }

    public static bool IsFplReport(Report report)
    {
      // A null report also gives false, because GetFixedPageDefinition returns null for it.
      return GetFixedPageDefinition(report) != null;
    }

    /// <summary>
    /// Only data-region-like items (per IsDataRegionEx) and tables of contents that have a parent
    /// qualify. They qualify when GetParentDataRegionEx, called on the parent with true, returns a
    /// FixedPage.
    /// </summary>
    internal static bool IsFixedSizeApplicable(ReportItem reportItem)
    {
      if (reportItem != null && reportItem.Parent != null && (IsDataRegionEx(reportItem) || reportItem is TableOfContents))
        return GetParentDataRegionEx(reportItem.Parent, true) is FixedPage;
      return false;
    }

    /// <summary>
    /// List, Table, Matrix and Tablix always count. A CustomReportItem counts only when its Type is
    /// one of the strings in DataRegionCris, matched with default string equality.
    /// </summary>
    public static bool IsDataRegionEx(ReportItem reportItem)
    {
      if (!(reportItem is List) && !(reportItem is Table) && (!(reportItem is Matrix) && !(reportItem is Tablix)))
        return reportItem is CustomReportItem && ((IEnumerable<string>) Utils.DataRegionCris).Contains<string>((reportItem as CustomReportItem).Type);
      return true;
    }

    /// <summary>
    /// Overflow items are placeholders, data-region-like items, tables of contents and subreports.
    /// GetTopLevelOverflowItems uses this test to stop descending.
    /// </summary>
    public static bool IsOverflowItem(ReportItem reportItem)
    {
      if (!(reportItem is OverflowPlaceHolder) && !IsDataRegionEx(reportItem) && !(reportItem is TableOfContents))
        return reportItem is Subreport;
      return true;
    }

    /// <summary>
    /// Starts with the control itself, so a FixedPageDesigner passed in is returned as is.
    /// Otherwise it returns the nearest ancestor control of that type.
    /// </summary>
    public static FixedPageDesigner GetFplDesigner(Control control)
    {
      if (control == null)
        return (FixedPageDesigner) null;
      Control control1 = control;
      do
      {
        if (control1 is FixedPageDesigner)
          return control1 as FixedPageDesigner;
        control1 = control1.Parent;
      }
      while (control1 != null);
      return (FixedPageDesigner) null;
    }

    /// <summary>
    /// Returns null when there is no host, when the report lacks the single-FixedPage layout, or
    /// when the host's designer for the FixedPage is not a FixedPageDesigner.
    /// </summary>
    public static FixedPageDesigner GetFplDesigner(Report report, IDesignerHost host)
    {
      if (host == null)
        return (FixedPageDesigner) null;
      FixedPage fixedPageDefinition = GetFixedPageDefinition(report);
      if (fixedPageDefinition == null)
        return (FixedPageDesigner) null;
      return host.GetDesigner((IComponent) fixedPageDefinition) as FixedPageDesigner;
    }

    /// <summary>
    /// The layout must be exactly one section whose body holds exactly one item, and that item must
    /// be a FixedPage. With two sections, or a null report or body, the collection stays null;
    /// null?.Count is a null int?, which is unequal to 1, so null is returned.
    /// </summary>
    public static FixedPage GetFixedPageDefinition(Report report)
    {
      ReportItemCollection reportItemCollection = (ReportItemCollection) null;
      if (report?.ReportSections.Count == 1)
        reportItemCollection = report?.ReportSections[0].Body?.ReportItems;
      if (reportItemCollection?.Count != 1)
        return (FixedPage) null;
      return reportItemCollection[0] as FixedPage;
    }

    /// <summary>
    /// Gives the active page glyph's bounds, or null when no FixedPageDesigner or no active page
    /// glyph exists. The argument itself is dereferenced and must not be null.
    /// </summary>
    public static Rectangle? GetMargins(ReportDefinitionDesigner reportDefinitionDesigner)
    {
      return Utils.GetFplDesigner(reportDefinitionDesigner.PageReport.Report, (IDesignerHost) reportDefinitionDesigner.DesignerHost)?.ActivePageGlyph?.Bounds;
    }

    /// <summary>
    /// Returns null when the host, page report or report is missing. A fixed-page report uses the
    /// FixedPage designer's active page descriptor; any other report uses the report's own designer
    /// when it implements IMarginsDesigner.
    /// </summary>
    public static IMarginsDesigner GetMarginsProvider(
      ReportDefinitionDesigner reportDefinitionDesigner)
    {
      IDesignerHost designerHost = reportDefinitionDesigner.DesignerHost;
      if (designerHost == null)
        return (IMarginsDesigner) null;
      PageReport pageReport = reportDefinitionDesigner.PageReport;
      if (pageReport == null)
        return (IMarginsDesigner) null;
      Report report = pageReport.Report;
      if (report == null)
        return (IMarginsDesigner) null;
      if (IsFplReport(report))
        return GetFplDesigner(report, designerHost).ActivePageDescriptor;
      return designerHost.GetDesigner((IComponent) report) as IMarginsDesigner;
    }

    /// <summary>
    /// Paints a hatched fill and an outline over fixedSizeBounds. The clip excludes the item's own
    /// bounds, grown by one pixel on each side, so the hatch shows only where the fixed size
    /// extends past the item.
    /// </summary>
    public static void RenderFixedSizeFrame(
      Graphics graphics,
      Rectangle bounds,
      Rectangle fixedSizeBounds,
      Color color)
    {
      // An empty size, for example Rectangle.Empty from GetFixedSizeBounds, draws nothing; it
      // would also make the Bitmap constructor throw.
      if (fixedSizeBounds.Width == 0 || fixedSizeBounds.Height == 0)
        return;
      // The saved state is restored at the end, so the narrowed clip does not leak to later
      // painting.
      GraphicsState gstate = graphics.Save();
      Region clip = graphics.Clip;
      bounds.Inflate(1, 1);
      clip.Exclude(bounds);
      // The region is changed and then assigned back, because changing the region read from Clip
      // does not by itself change the Graphics clip.
      graphics.Clip = clip;
      // The hatch is drawn with a transparent background into an offscreen bitmap of the frame's
      // size, then drawn at the frame's position. Example: an item of 100x40 with a frame of
      // 100x120 at the same origin shows hatching only below the item.
      using (Bitmap image = new Bitmap(fixedSizeBounds.Width, fixedSizeBounds.Height))
      {
        using (Graphics graphics1 = Graphics.FromImage((Image) image))
        {
          using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.WideUpwardDiagonal, color, Color.Transparent))
          {
            graphics1.FillRectangle((Brush) hatchBrush, new Rectangle(0, 0, fixedSizeBounds.Width, fixedSizeBounds.Height));
            graphics.DrawImage((Image) image, fixedSizeBounds);
          }
        }
      }
      using (Pen pen = new Pen(color))
        graphics.DrawRectangle(pen, fixedSizeBounds);
      graphics.Restore(gstate);
    }

    /// <summary>
    /// Dispatches by component type. Types with no fixed size, including custom items that are
    /// neither banded lists nor calendars, give Rectangle.Empty, which RenderFixedSizeFrame skips.
    /// </summary>
    public static Rectangle GetFixedSizeBounds(
      IComponent component,
      Rectangle bounds,
      ConversionService conversionService)
    {
      if (component is TableOfContents tableOfContents)
        return GetFixedSizeBounds(tableOfContents, bounds, conversionService);
      if (component is DataRegion dataRegion)
        return GetFixedSizeBounds(dataRegion, bounds, conversionService);
      if (component is CustomReportItem customReportItem1)
      {
        if (Utils.IsBandedList(customReportItem1))
          return GetFixedSizeBounds(new BandedListComponent(customReportItem1), bounds, conversionService);
        if (Utils.IsCalendar(customReportItem1))
          return GetFixedSizeBounds(customReportItem1, bounds, conversionService);
      }
      return Rectangle.Empty;
    }

    /// <summary>
    /// For a table of contents only the height can grow; the width stays the item's own.
    /// </summary>
    private static Rectangle GetFixedSizeBounds(
      TableOfContents tableOfContents,
      Rectangle bounds,
      ConversionService conversionService)
    {
      Rectangle bounds1 = bounds;
      bounds1.Height = Math.Max(bounds1.Height, conversionService.ToDisplayHeight(tableOfContents.FixedHeight));
      return bounds1;
    }

    private static Rectangle GetFixedSizeBounds(
      DataRegion dataRegion,
      Rectangle bounds,
      ConversionService conversionService)
    {
      return GetFixedSizeBounds(new DesignSize(dataRegion.FixedWidth, dataRegion.FixedHeight), bounds, conversionService);
    }

    private static Rectangle GetFixedSizeBounds(
      BandedListComponent bandedListComponent,
      Rectangle bounds,
      ConversionService conversionService)
    {
      return GetFixedSizeBounds(new DesignSize(bandedListComponent.FixedWidth, bandedListComponent.FixedHeight), bounds, conversionService);
    }

    /// <summary>
    /// Reads the calendar's fixed width and height from custom properties, defaulting to "=0", and
    /// parses their text as Length values. Any other custom type throws, but the public dispatcher
    /// calls this only for calendars.
    /// </summary>
    private static Rectangle GetFixedSizeBounds(
      CustomReportItem customReportItem,
      Rectangle bounds,
      ConversionService conversionService)
    {
      if (!Utils.IsCalendar(customReportItem))
        throw new ArgumentException("Not supported custom report item type: " + customReportItem.Type);
      return GetFixedSizeBounds(new DesignSize(new Length(Utils.GetCustomProperty(customReportItem, "calendar:FixedWidth", (ExpressionInfo) "=0").ToString()), new Length(Utils.GetCustomProperty(customReportItem, "calendar:FixedHeight", (ExpressionInfo) "=0").ToString())), bounds, conversionService);
    }

    /// <summary>
    /// Each axis takes the larger of the item's display size and the converted fixed size, so the
    /// frame never shrinks below the item; the location is kept. Example: bounds 200x50 with a
    /// fixed size converting to 150x300 gives 200x300.
    /// </summary>
    public static Rectangle GetFixedSizeBounds(
      DesignSize fixedSize,
      Rectangle bounds,
      ConversionService conversionService)
    {
      Rectangle bounds1 = bounds;
      bounds1.Width = Math.Max(bounds1.Width, conversionService.ToDisplayWidth(fixedSize.Width));
      bounds1.Height = Math.Max(bounds1.Height, conversionService.ToDisplayHeight(fixedSize.Height));
      return bounds1;
    }

    /// <summary>
    /// Repaints the area the previous fixed-size frame covered, so it is erased after the fixed
    /// size changes. A null report item does nothing; the glyph and both services must not be null.
    /// </summary>
    public static void InvalidateOldFixedSizeBounds(
      ReportItem reportItem,
      DesignSize oldFixedSize,
      Glyph glyph,
      BehaviorService behaviorService,
      ConversionService conversionService)
    {
      if (reportItem == null)
        return;
      Rectangle fixedSizeBounds = GetFixedSizeBounds(oldFixedSize, glyph.ControlBounds, conversionService);
      // Inflate(2, 2) moves the corner up-left by 2 and grows each side by 4. The two additions
      // below extend the area to cover the frame outline and the selection frame.
      fixedSizeBounds.Inflate(2, 2);
      fixedSizeBounds.Size += FixedSizeGlyph.FixedSizeFrameSize;
      fixedSizeBounds.Size += ControlBodyGlyph.SelectionFrameSize;
      behaviorService.Invalidate(fixedSizeBounds);
    }

    /// <summary>
    /// A FixedPageDesigner limits dragging to its margin bounds. Other designers get a rectangle
    /// from the origin to int.MaxValue, which acts as no limit.
    /// </summary>
    internal static Rectangle GetDragBounds(ReportComponentDesigner designer)
    {
      if (!(designer is FixedPageDesigner fixedPageDesigner))
        return new Rectangle(0, 0, int.MaxValue, int.MaxValue);
      return fixedPageDesigner.GetMarginBounds(fixedPageDesigner.Bounds);
    }

    /// <summary>
    /// Parents grow to fit their children in every designer except a FixedPageDesigner.
    /// </summary>
    internal static bool ShouldAccommodateChildren(ReportComponentDesigner designer)
    {
      return !(designer is FixedPageDesigner);
    }

    /// <summary>
    /// Clamps the size, then resizes the parents to the clamped value. This resize is skipped while
    /// an undo is in progress and when the parent is a grid.
    /// </summary>
    internal static DesignSize RestrictAtMaxSize(
      ReportComponentDesigner reportComponentDesigner,
      DesignSize value,
      DesignSize maxSize)
    {
      value = RestrictAtMaxSize(value, maxSize);
      if (!reportComponentDesigner.UndoService.UndoInProgress && !reportComponentDesigner.IsParentGrid)
        reportComponentDesigner.ResizeParents(value);
      return value;
    }

    /// <summary>
    /// DesignSize.Empty means no limit. An axis is clamped only when it is approximately greater
    /// than the maximum and that maximum is not negative, so a negative axis lifts the limit for
    /// that axis. Example: value 5in x 2in with max 4in x -1in gives 4in x 2in.
    /// </summary>
    internal static DesignSize RestrictAtMaxSize(DesignSize value, DesignSize maxSize)
    {
      if (maxSize != DesignSize.Empty && (ApproxGreater(value.Width, maxSize.Width) || ApproxGreater(value.Height, maxSize.Height)))
        value = new DesignSize(ApproxGreater(value.Width, maxSize.Width) && maxSize.Width >= Length.Zero ? maxSize.Width : value.Width, ApproxGreater(value.Height, maxSize.Height) && maxSize.Height >= Length.Zero ? maxSize.Height : value.Height);
      return value;
    }

    /// <summary>
    /// Each axis that is approximately smaller is raised to the minimum. Unlike the maximum, there
    /// is no Empty or negative exception here.
    /// </summary>
    internal static DesignSize RestrictAtMinSize(DesignSize value, DesignSize minSize)
    {
      if (ApproxLess(value.Width, minSize.Width) || ApproxLess(value.Height, minSize.Height))
        value = new DesignSize(ApproxLess(value.Width, minSize.Width) ? minSize.Width : value.Width, ApproxLess(value.Height, minSize.Height) ? minSize.Height : value.Height);
      return value;
    }

    /// <summary>
    /// Uses exact comparisons. DesignPoint.Empty means no limit, and a negative maximum coordinate,
    /// measured in twips, leaves that coordinate as it is.
    /// </summary>
    internal static DesignPoint RestrictAtMaxLocation(DesignPoint value, DesignPoint maxLoc)
    {
      if (maxLoc != DesignPoint.Empty && (value.Left > maxLoc.Left || value.Top > maxLoc.Top))
      {
        Length length1;
        if (value.Left > maxLoc.Left && maxLoc.Left.ToTwips() >= 0.0)
          length1 = maxLoc.Left;
        else
          length1 = value.Left;
        Length length2;
        if (value.Top > maxLoc.Top && maxLoc.Top.ToTwips() >= 0.0)
          length2 = maxLoc.Top;
        else
          length2 = value.Top;
        value = new DesignPoint(length1, length2);
      }
      return value;
    }

    /// <summary>
    /// Mirrors RestrictAtMaxLocation: a negative minimum coordinate is ignored, and other
    /// coordinates below the minimum are raised to it.
    /// </summary>
    internal static DesignPoint RestrictAtMinLocation(DesignPoint value, DesignPoint minLoc)
    {
      if (value.Left < minLoc.Left || value.Top < minLoc.Top)
      {
        Length length1;
        if (value.Left < minLoc.Left && minLoc.Left.ToTwips() >= 0.0)
          length1 = minLoc.Left;
        else
          length1 = value.Left;
        Length length2;
        if (value.Top < minLoc.Top && minLoc.Top.ToTwips() >= 0.0)
          length2 = minLoc.Top;
        else
          length2 = value.Top;
        value = new DesignPoint(length1, length2);
      }
      return value;
    }

    /// <summary>
    /// Returns defaultSize shifted per axis by how much the fixed size exceeds the item's own size.
    /// Example: default width 3in, item width 2in and fixed width 5in give 3 + 5 - 2 = 6in. A
    /// non-ReportItem returns defaultSize unchanged.
    /// </summary>
    public static DesignSize GetFixedSize(IComponent component, DesignSize defaultSize)
    {
      ReportItem reportItem = component as ReportItem;
      if (reportItem == null)
        return defaultSize;
      Length length1 = Length.Empty;
      Length length2 = Length.Empty;
      if (reportItem is DataRegion dataRegion)
      {
        length1 = dataRegion.FixedWidth;
        length2 = dataRegion.FixedHeight;
      }
      if (reportItem is TableOfContents tableOfContents)
      {
        // A table of contents uses its own Width, so its width adjustment is always zero and only
        // its height can change.
        length1 = tableOfContents.Width;
        length2 = tableOfContents.FixedHeight;
      }
      if (reportItem is CustomReportItem customReportItem1)
      {
        if (Utils.IsBandedList(customReportItem1))
        {
          BandedListComponent bandedListComponent = new BandedListComponent(customReportItem1);
          length1 = bandedListComponent.FixedWidth;
          length2 = bandedListComponent.FixedHeight;
        }
        if (Utils.IsCalendar(customReportItem1))
        {
          length1 = new Length((string) Utils.GetCustomProperty(customReportItem1, "calendar:FixedWidth", (ExpressionInfo) "=0"));
          length2 = new Length((string) Utils.GetCustomProperty(customReportItem1, "calendar:FixedHeight", (ExpressionInfo) "=0"));
        }
      }
      // A length that is undefined or approximately zero leaves that axis of defaultSize
      // unchanged.
      return new DesignSize(length1.IsUndefined || Utils.ApproxEquals(length1, Length.Zero) ? defaultSize.Width : defaultSize.Width + length1 - reportItem.Width, length2.IsUndefined || Utils.ApproxEquals(length2, Length.Zero) ? defaultSize.Height : defaultSize.Height + length2 - reportItem.Height);
    }

    /// <summary>
    /// Reads the overflow name from whichever type holds it. A null item, or a type without an
    /// overflow name, yields string.Empty.
    /// </summary>
    public static string GetOverflowName(ReportItem item)
    {
      if (item == null)
        return string.Empty;
      if (item is DataRegion dataRegion)
        return dataRegion.OverflowName;
      if (item is Subreport subreport)
        return subreport.OverflowName;
      if (item is TableOfContents tableOfContents)
        return tableOfContents.OverflowName;
      if (item is CustomReportItem customReportItem1)
      {
        if (Utils.IsBandedList(customReportItem1))
        {
          BandedListComponent bandedListComponent = new BandedListComponent(customReportItem1);
          return bandedListComponent.OverflowName;
        }
        // The calendar's name comes from a custom property, with null as the default when it is
        // absent.
        if (Utils.IsCalendar(customReportItem1))
          return (string) Utils.GetCustomProperty(customReportItem1, "calendar:OverflowName", (ExpressionInfo) null);
      }
      if (!(item is OverflowPlaceHolder placeHolder))
        return string.Empty;
      return placeHolder.OverflowName;
    }

    /// <summary>
    /// Mirrors GetOverflowName for each type; a null item or any other type is ignored.
    /// </summary>
    public static void SetOverflowName(ReportItem item, string name)
    {
      if (item == null)
        return;
      if (item is DataRegion dataRegion)
      {
        dataRegion.OverflowName = name;
      }
      else
      {
        if (item is TableOfContents tableOfContents)
        {
          tableOfContents.OverflowName = name;
        }
        else
        {
          if (item is Subreport subreport)
          {
            subreport.OverflowName = name;
            return;
          }
          if (item is CustomReportItem customReportItem)
          {
            if (Utils.IsBandedList(customReportItem))
            {
              // The banded list is edited through a wrapper, and
              // UpdateCustomReportItemAndNotify(true) writes the change back to the custom item.
              new BandedListComponent(customReportItem)
              {
                OverflowName = name
              }.UpdateCustomReportItemAndNotify(true);
              return;
            }
            if (Utils.IsCalendar(customReportItem))
            {
              // The default passed is null, so a name that compares equal to null removes the
              // property instead of storing it.
              Utils.SetCustomProperty(customReportItem, "calendar:OverflowName", (ExpressionInfo) name, (ExpressionInfo) null);
              return;
            }
          }
          if (!(item is OverflowPlaceHolder placeHolder))
            return;
          placeHolder.OverflowName = name;
        }
      }
    }

    /// <summary>
    /// Falls back to defaultValue when the property is missing or its value is null.
    /// </summary>
    private static ExpressionInfo GetCustomProperty(
      CustomReportItem cri,
      string propertyName,
      ExpressionInfo defaultValue)
    {
      return cri.CustomProperties[propertyName]?.Value ?? defaultValue;
    }

    /// <summary>
    /// Keeps the collection minimal. A value equal to the default, by ExpressionInfo's == operator,
    /// removes the property or does nothing if it is absent; any other value updates the property
    /// or adds it.
    /// </summary>
    private static void SetCustomProperty(
      CustomReportItem cri,
      string name,
      ExpressionInfo value,
      ExpressionInfo defaultValue)
    {
      CustomPropertyDefinitionCollection definitionCollection = cri.CustomProperties;
      CustomPropertyDefinition customProperty = definitionCollection[name];
      if (defaultValue == value)
      {
        if (customProperty == null)
          return;
        ((Collection<CustomPropertyDefinition>) definitionCollection).Remove(customProperty);
      }
      else if (customProperty == null)
        ((Collection<CustomPropertyDefinition>) definitionCollection).Add(new CustomPropertyDefinition(name, value));
      else
        customProperty.Value = value;
    }

    /// <summary>
    /// Collects overflow items depth-first in document order, but does not search inside an
    /// overflow item, so nested ones are not returned. A null container yields null, which the
    /// recursion skips for items that are not containers.
    /// </summary>
    public static ICollection<ReportItem> GetTopLevelOverflowItems(IRdlContainer container)
    {
      if (container == null)
        return (ICollection<ReportItem>) null;
      List<ReportItem> reportItemList = new List<ReportItem>();
      foreach (ReportItem reportItem in (Collection<ReportItem>) container.ReportItems)
      {
        if (Utils.IsOverflowItem(reportItem))
        {
          reportItemList.Add(reportItem);
        }
        else
        {
          ICollection<ReportItem> overflowItems = Utils.GetTopLevelOverflowItems(reportItem as IRdlContainer);
          if (overflowItems != null)
            reportItemList.AddRange((IEnumerable<ReportItem>) overflowItems);
        }
      }
      return (ICollection<ReportItem>) reportItemList;
    }

    /// <summary>
    /// Matches names case-insensitively with the invariant culture and returns the first match in
    /// pre-order, checking each item before its children. A null or empty name returns null, and
    /// every element must cast to IReportComponent.
    /// </summary>
    public static ReportItem FindReportItemRecursively(IEnumerable components, string name)
    {
      if (string.IsNullOrEmpty(name))
        return (ReportItem) null;
      foreach (IReportComponent component in components)
      {
        if (component is ReportItem reportItem1 && string.Compare(reportItem1.Name, name, true, CultureInfo.InvariantCulture) == 0)
          return reportItem1;
        if (component is IReportComponentContainer reportComponentContainer)
        {
          ReportItem reportItem2 = Utils.FindReportItemRecursively(reportComponentContainer.Components, name);
          if (reportItem2 != null)
            return reportItem2;
        }
      }
      return (ReportItem) null;
    }

    /// <summary>
    /// Searches the pages in order and returns the first matching item; a null page set or no match
    /// gives null.
    /// </summary>
    public static ReportItem FindReportItemInFixedPage(FixedPage fixedPage, string name)
    {
      if (fixedPage == null)
        return (ReportItem) null;
      foreach (Page page in (Collection<Page>) fixedPage.Pages)
      {
        ReportItem reportItemRecursively = Utils.FindReportItemRecursively((IEnumerable) page.ReportItems, name);
        if (reportItemRecursively != null)
          return reportItemRecursively;
      }
      return (ReportItem) null;
    }

    /// <summary>
    /// Climbs until the parent is a ReportSection or there is no parent, and returns the component
    /// just below that point. Example: for item, A, B, section, it returns B. A component with no
    /// parent returns itself, and a non-ReportComponent returns null.
    /// </summary>
    internal static ReportComponent GetSection(IComponent component)
    {
      ReportComponent reportComponent = component as ReportComponent;
      if (reportComponent == null)
        return (ReportComponent) null;
      IReportComponentContainer parent = reportComponent.Parent;
      ReportComponent reportComponent1 = reportComponent;
      for (; parent != null && !(parent is ReportSection); parent = ((IReportComponent) parent).Parent)
        reportComponent1 = parent as ReportComponent;
      return reportComponent1;
    }
  }
}
