/*
 * Builds the four descriptions a worksheet list box control needs from one ShapeBounds: an
 * anchored shape model, a ControlState, a ControlItem of client data and a VML shape.
 * bounds.ZIndex ties them together. It becomes the numeric id, the "_x0000_s" name in both the
 * shape model and the VML shape, and the client data's ItemValue. The "List Box <name>" caption is
 * reused as the tooltip. None of the methods here write to fields, so the builders can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using OOModels = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
  /// <summary>
  /// Supplies list-box values for the ControlBuilderBase overrides; its only input besides bounds
  /// is the context passed to the base, which FontName and LocalizedName read through Context.ce.
  /// </summary>
  internal class ListBoxFactory : ControlBuilderBase
  {
    public ListBoxFactory(InvariantFormats context)
      : base(context)
    {
    }

    /// <summary>
    /// Builds the shape tree top-down, creating each parent node and reading it back into a local
    /// before filling it. Each child is therefore attached as soon as it is made. bounds feeds only
    /// the id and caption, and every other value is fixed.
    /// </summary>
    public override OOModels.AnchoredShape BuildShapeModel(
      Drawing.ShapeBounds bounds)
    {
      OOModels.TwoCellAnchor anchor = new OOModels.TwoCellAnchor() {
        Geometry = new OOModels.AnchorMarker(),
        Chart = new OOModels.AnchorMarker(),
        Definition = new OOModels.ShapeDefinition()
      };
      OOModels.ShapeDefinition definition = anchor.Definition;
      definition.TextBoxInfo = new OOModels.ShapeTextBox();
      OOModels.ShapeTextBox textBox = definition.TextBoxInfo;
      textBox.TextBoxBody = new OOModels.ShapeAltText();
      textBox.TextBox = new OOModels.ImageOptions();
      OOModels.ImageOptions options = textBox.TextBox;
      // ZIndex doubles as the numeric shape id here, and BuildClientData stores the same value as
      // ItemValue.
      options.Dpi = bounds.ZIndex;
      options.Caption = this.DisplayName() + " " + bounds.Name;
      options.IsLinked = true;
      options.Color = new OOModels.ShapeItemList();
      OOModels.ShapeItemList items = options.Color;
      OOModels.OoTextModel textModel = new OOModels.OoTextModel();
      textModel.ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
      // Equals VmlShape.Id from BuildVmlShape for the same bounds: ZIndex 1025 gives
      // "_x0000_s1025" in both places.
      textModel.Text = "_x0000_s" + bounds.ZIndex.ToString();
      items.Items.Add((OOModels.OoModelBase) textModel);
      OOModels.OoGeometryModel geometryModel = new OOModels.OoGeometryModel() {
        ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}"
      };
      geometryModel.Geometry = new OOModels.ShapeDescription() {
        Description = "{00000000-0008-0000-0000-000001040000}"
      };
      items.Items.Add((OOModels.OoModelBase) geometryModel);
      definition.LayoutInfo = new OOModels.ChartOptions3();
      OOModels.ChartOptions3 layout = definition.LayoutInfo;
      layout.ColorMode = OOModels.ColorMode.auto;
      layout.Title = new OOModels.LineEndSettings();
      OOModels.LineEndSettings lineEnd = layout.Title;
      lineEnd.HeadStyle = new OOModels.OoLongRangeB();
      lineEnd.TailStyle = new OOModels.OoLongRangeC();
      layout.PlotOptions = new OOModels.PlotOptions();
      OOModels.PlotOptions plotOptions = layout.PlotOptions;
      plotOptions.Range = OOModels.AutoShapeType2.Rectangle2;
      plotOptions.Items = new OOModels.NameValueList();
      layout.LegendOptions = new OOModels.ChartPlotArea();
      layout.SoftEdgeFormat = new OOModels.ChartSeriesOptions3();
      layout.SoftEdgeFormat.Title = new OOModels.ChartPlotArea();
      layout.AnchorOptions = new OOModels.ShapeItemList();
      OOModels.ShapeItemList anchorItems = layout.AnchorOptions;
      // The 9525 series options built below are reached through this shadow model in
      // AnchorOptions. SoftEdgeFormat, by contrast, only carries an empty ChartPlotArea title.
      OOModels.OoShadowModel shadowModel = new OOModels.OoShadowModel();
      anchorItems.Items.Add((OOModels.OoModelBase) shadowModel);
      OOModels.ChartSeriesOptions3 seriesOptions = new OOModels.ChartSeriesOptions3();
      shadowModel.Shadow = seriesOptions;
      seriesOptions.SeriesIndex = 9525L;
      seriesOptions.Title = new OOModels.ChartPlotArea();
      seriesOptions.BorderOptions = new OOModels.BorderOptions();
      seriesOptions.BorderOptions.Border.Value = 800000;
      seriesOptions.ValueTrackerA = new OOModels.ValueTracker();
      seriesOptions.ValueTrackerB = new OOModels.ValueTracker();
      anchor.Visibility = new OOModels.ShapeVisibility();
      return (OOModels.AnchoredShape) anchor;
    }

    /// <summary>
    /// Fixed list-box state that ignores bounds; ColumnOffset 26 reappears as Column in the VML
    /// client data.
    /// </summary>
    public override ControlState BuildControlProperties(
      Drawing.ShapeBounds bounds)
    {
      return new ControlState() {
        ControlType = LegacyControlKind.List,
        ColumnOffset = new int?(26),
        Column = new int?(1),
        Flags = new int?(0),
        ZIndex = new int?(0)
      };
    }

    public override Drawing.ControlItem BuildClientData(
      Drawing.ShapeBounds bounds)
    {
      // Only MoveWithCells is set; both cell markers are left as freshly constructed objects, and
      // the row fields below are all zero.
      Drawing.TwoCellAnchor originalProperties = new Drawing.TwoCellAnchor() {
        MoveWithCells = new int?(1),
        From = new Drawing.CellMarker(),
        To = new Drawing.CellMarker()
      };
      Drawing.ShapeData properties = new Drawing.ShapeData() {
        Style = originalProperties,
        StartRow = new int?(0),
        EndRow = new int?(0),
        StartRowOffset = new int?(0)
      };
      // Tooltip repeats the caption from BuildShapeModel, built from the English DisplayName
      // rather than LocalizedName.
      return new Drawing.ControlItem() {
        ItemValue = bounds.ZIndex,
        Data = properties,
        Tooltip = this.DisplayName() + " " + bounds.Name
      };
    }

    /// <summary>
    /// Builds the VML form with absolute positioning, copying the bounds' left, top, width and
    /// height unchanged into CSS lengths.
    /// </summary>
    public override Drawing.VmlShape BuildVmlShape(
      Drawing.ShapeBounds bounds)
    {
      Drawing.VmlShape shape = new Drawing.VmlShape() {
        Id = "_x0000_s" + bounds.ZIndex.ToString(),
        ShapeKind = Drawing.VmlDrawingKind.ControlVmlDrawing
      };
      Drawing.ShapeStyle style = shape.Style;
      style.Position = "absolute";
      style.MarginLeft = new Drawing.CssLength() {
        Value = bounds.Left
      };
      style.MarginTop = new Drawing.CssLength() {
        Value = bounds.Top
      };
      style.Width = new Drawing.CssLength() {
        Value = bounds.Width
      };
      style.Height = new Drawing.CssLength() {
        Value = bounds.Height
      };
      style.ZIndex = 1;
      style.WrapStyle = "tight";
      shape.IsEnabled = false;
      shape.StrokeColor = "windowText [64]";
      shape.PositioningMode = "auto";
      shape.Anchor.editMode = "edit";
      shape.Anchor.AllowMove = true;
      shape.Anchor.ShowFormulas = true;
      // TextSettings is cleared for the list box, whereas the option button fills its text style.
      shape.TextSettings = null;
      Drawing.NoteFormat clientData = shape.ClientInfo;
      clientData.Text = this.VmlName();
      clientData.Movable = true;
      clientData.Border = new Drawing.AnchorRecord();
      clientData.IsReadOnly = false;
      clientData.MarginLeft = new int?(0);
      clientData.MarginTop = new int?(0);
      clientData.MarginRight = new int?(0);
      clientData.ColumnSpan = new int?(1);
      // Height divided by 11, truncated toward zero and clamped to 0..30000. Height 110 gives 10,
      // height 5 gives 0, a negative height gives 0, and 400000 gives 36363, which is capped to
      // 30000.
      clientData.RowSpan = new int?(Math.Min(30000, Math.Max(0, (int) ((double) bounds.Height / 11.0))));
      clientData.Column = new int?(26);
      clientData.Row = new int?(0);
      clientData.ShowBorder = true;
      clientData.Font = ListSelectionMode.Single;
      clientData.FontColor = "Normal";
      return shape;
    }

    /// <summary>
    /// Picks a UI font by the context's language: Meiryo UI for ja_JP, Microsoft YaHei UI for
    /// zh_CN, and Segoe UI for any other value.
    /// </summary>
    protected override string FontName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "Meiryo UI";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "Microsoft YaHei UI";
        default:
          return "Segoe UI";
      }
    }

    /// <summary>
    /// English name used in the caption and tooltip, and the fallback for LocalizedName.
    /// </summary>
    public override string DisplayName()
    {
      return "List Box";
    }

    /// <summary>
    /// Returns a Japanese or Chinese label for those two codes and falls back to DisplayName
    /// otherwise.
    /// </summary>
    protected override string LocalizedName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "リスト";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "列表框";
        default:
          return this.DisplayName();
      }
    }

    /// <summary>
    /// Control type text written into the VML client data.
    /// </summary>
    protected override string VmlName()
    {
      return "List";
    }

    public override string ClassName()
    {
      return "ListBox";
    }
  }
}
