/*
 * Supplies the designer's toolbox and explorer images for report items, drawn from the
 * FlatExplorerImages resources. Each lookup tries an exact match on the item's runtime type first,
 * then a resource lookup by name. For report items the name is the custom item's Type string; for
 * toolbox items it is the type's Name. Images for report items that neither lookup finds come from
 * the base resolver.
 */
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.Resources.FlatExplorerImages;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
  internal class AdvancedTypeResolver : TypeResolver
  {
    /// <summary>
    /// Type matching comes first; if it gives null, the type's simple Name is used as a resource
    /// key, so unlisted types still get an image when a resource of that name exists.
    /// </summary>
    protected override List<ToolboxItemInfo> GetToolboxItemInfos() => AllReportItems.Select(x => new ToolboxItemInfo(x, (Bitmap)(GetBitmapFromType(x) ?? GetBitmapFromType(x.Name)))).ToList();

    protected override ToolboxItemInfo GetToolboxItemInfo(ToolboxItemConfig toolboxItemConfig)
    {
      // The config holds the designer type as a string, so it is resolved to a Type and its
      // display name becomes the resource key.
      string displayName = Utils.GetDisplayNameForType(Type.GetType(toolboxItemConfig.ReportItemDesignerType));
      return new ToolboxItemInfo(toolboxItemConfig, (Bitmap)GetBitmapFromType(displayName));
    }

    public override Image GetTypeImage(ReportItem reportItem) => GetBitmapFromType(reportItem) ?? base.GetTypeImage(reportItem);

    /// <summary>
    /// Matching uses exact type equality, so a subclass of a listed type is not matched and yields
    /// null.
    /// </summary>
    internal Image GetBitmapFromType(Type type)
    {
      if (type == typeof(OverflowPlaceHolder))
        return FlatExplorerImages.Oph;
      if (type == typeof(TextBox))
        return FlatExplorerImages.TextBox;
      if (type == typeof(CheckBox))
        return FlatExplorerImages.CheckBox;
      if (type == typeof(GrapeCity.QuaveRen.PageReportModel.Chart))
        return FlatExplorerImages.Chart;
      if (type == typeof(PageReportModel.DV.Chart))
        return FlatExplorerImages.DVChart;
      if (type == typeof(Container))
        return FlatExplorerImages.Container;
      if (type == typeof(Line))
        return FlatExplorerImages.Line;
      if (type == typeof(PageReportModel.Image))
        return FlatExplorerImages.Image;
      if (type == typeof(List))
        return FlatExplorerImages.List;
      if (type == typeof(Map))
        return FlatExplorerImages.Map;
      if (type == typeof(Shape))
        return FlatExplorerImages.Shape;
      if (type == typeof(Subreport))
        return FlatExplorerImages.Subreport;
      if (type == typeof(Table))
        return FlatExplorerImages.Table;
      if (type == typeof(TableOfContents))
        return FlatExplorerImages.Toc;
      if (type == typeof(Tablix))
        return FlatExplorerImages.Tablix;
      return type == typeof(Matrix) ? FlatExplorerImages.Matrix : null;
    }

    /// <summary>
    /// ResourceManager.GetObject returns null for a missing key, so an unknown name yields null,
    /// which callers treat as no image.
    /// </summary>
    internal Image GetBitmapFromType(string type) => (Image)FlatExplorerImages.ResourceManager.GetObject(type);

    /// <summary>
    /// Custom report items share one runtime type, so when the type match fails their Type string
    /// is tried as a resource name; other unmatched items give null.
    /// </summary>
    private Image GetBitmapFromType(ReportItem reportItem)
    {
      System.Type type = reportItem.GetType();
      Image bitmapFromType = GetBitmapFromType(type);
      if (bitmapFromType != null)
        return bitmapFromType;
      return reportItem is CustomReportItem customReportItem ? GetBitmapFromType(customReportItem.Type) : null;
    }
  }
}
