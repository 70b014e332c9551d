/*
 * Builds the scroll-bar version of the four control descriptions from one ShapeBounds. Its shape
 * model is the shortest of the factories. It is one-cell anchored, with the series options placed
 * directly in SoftEdgeFormat and no AnchorOptions list. A single test, Width greater than Height,
 * sets TabIndex in the ControlState and Underline in the VML client data, so both agree for the
 * same bounds. Fixed numbers also line up: 26, 100 and 10 in the state reappear as Column,
 * MarginRight and RowSpan in the client data.
 */
using System;
using OOModels = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
  internal class ScrollBarFactory : ControlBuilderBase
  {
    public ScrollBarFactory(InvariantFormats context)
      : base(context)
    {
    }

    /// <summary>
    /// Same id, caption and item list as the other factories. The 9525 series options are attached
    /// straight to SoftEdgeFormat rather than under a shadow model.
    /// </summary>
    public override OOModels.AnchoredShape BuildShapeModel(
      Drawing.ShapeBounds bounds)
    {
      OOModels.TwoCellAnchor anchor = new OOModels.TwoCellAnchor();
      anchor.AnchorType = OOModels.AnchorBehavior.oneCell;
      anchor.Geometry = new OOModels.AnchorMarker();
      anchor.Chart = new OOModels.AnchorMarker();
      anchor.Definition = new OOModels.ShapeDefinition();
      OOModels.ShapeDefinition definition = anchor.Definition;
      definition.TextBoxInfo = new OOModels.ShapeTextBox();
      OOModels.ShapeTextBox textBox = definition.TextBoxInfo;
      textBox.TextBoxBody = new OOModels.ShapeAltText();
      textBox.TextBox = new OOModels.ImageOptions();
      OOModels.ImageOptions options = textBox.TextBox;
      options.Dpi = bounds.ZIndex;
      options.Caption = this.DisplayName() + " " + bounds.Name;
      options.IsLinked = true;
      options.Color = new OOModels.ShapeItemList();
      OOModels.ShapeItemList items = options.Color;
      OOModels.OoTextModel textModel = new OOModels.OoTextModel();
      textModel.ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
      // Equal to the VML Id from BuildVmlShape for the same ZIndex.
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
      OOModels.ChartSeriesOptions3 seriesOptions = layout.SoftEdgeFormat;
      seriesOptions.SeriesIndex = 9525L;
      seriesOptions.BorderOptions = new OOModels.BorderOptions();
      seriesOptions.BorderOptions.Border.Value = 800000;
      seriesOptions.ValueTrackerA = new OOModels.ValueTracker();
      seriesOptions.ValueTrackerB = new OOModels.ValueTracker();
      anchor.Visibility = new OOModels.ShapeVisibility();
      return (OOModels.AnchoredShape) anchor;
    }

    /// <summary>
    /// Fixed scroll state plus one value derived from bounds.
    /// </summary>
    public override ControlState BuildControlProperties(
      Drawing.ShapeBounds bounds)
    {
      ControlState state = new ControlState() {
        ControlType = LegacyControlKind.Scroll,
        ColumnOffset = new int?(26),
        Left = new int?(100),
        Bottom = new int?(10),
        ZIndex = new int?(0),
        Right = new int?(1)
      };
      // Strict comparison. 200 wide by 20 high sets TabIndex to 1, while 20 by 200, or a square 50
      // by 50, leaves TabIndex untouched.
      if (bounds.Width > bounds.Height)
        state.TabIndex = new int?(1);
      return state;
    }

    public override Drawing.ControlItem BuildClientData(
      Drawing.ShapeBounds bounds)
    {
      Drawing.TwoCellAnchor originalProperties = new Drawing.TwoCellAnchor() {
        MoveWithCells = new int?(1),
        From = new Drawing.CellMarker(),
        To = new Drawing.CellMarker()
      };
      // Unlike the other factories, neither an end row nor an end column is set here.
      Drawing.ShapeData properties = new Drawing.ShapeData() {
        Style = originalProperties,
        StartRow = new int?(0),
        StartRowOffset = new int?(0)
      };
      return new Drawing.ControlItem() {
        ItemValue = bounds.ZIndex,
        Data = properties,
        Tooltip = this.DisplayName() + " " + bounds.Name
      };
    }

    /// <summary>
    /// VML form with absolute CSS position and size taken from bounds. No wrap style, fill or text
    /// settings are set, only the anchor edit flags and client data.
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
      shape.StrokeColor = "windowText [64]";
      shape.PositioningMode = "auto";
      shape.Anchor.editMode = "edit";
      shape.Anchor.AllowMove = true;
      shape.Anchor.ShowFormulas = true;
      Drawing.NoteFormat clientData = shape.ClientInfo;
      clientData.Text = this.VmlName();
      clientData.Movable = true;
      clientData.Border = new Drawing.AnchorRecord();
      clientData.IsReadOnly = false;
      clientData.MarginLeft = new int?(0);
      clientData.MarginTop = new int?(0);
      // MarginRight 100 and RowSpan 10 repeat Left and Bottom from BuildControlProperties. RowSpan
      // is fixed here rather than derived from height as in the list box.
      clientData.MarginRight = new int?(100);
      clientData.ColumnSpan = new int?(1);
      clientData.RowSpan = new int?(10);
      clientData.Column = new int?(26);
      // Same Width > Height test as TabIndex, so a shape exactly as wide as tall gets false here
      // and no TabIndex in the state.
      clientData.Underline = bounds.Width > bounds.Height;
      return shape;
    }

    /// <summary>
    /// Language-based font choice, identical to the other factories.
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

    public override string DisplayName()
    {
      return "Scroll Bar";
    }

    /// <summary>
    /// Localized label for ja_JP and zh_CN, DisplayName otherwise.
    /// </summary>
    protected override string LocalizedName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "スクロール";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "滚动条";
        default:
          return this.DisplayName();
      }
    }

    /// <summary>
    /// Control type text for the VML client data, paired with LegacyControlKind.Scroll in the
    /// state.
    /// </summary>
    protected override string VmlName()
    {
      return "Scroll";
    }

    public override string ClassName()
    {
      return "ScrollBar";
    }
  }
}
