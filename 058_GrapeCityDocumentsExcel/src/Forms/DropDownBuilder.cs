/*
 * Builds the same four models as the check-box builder, this time for a drop-down control. Both
 * the anchor's text model and the VML Id are formed from bounds.ZIndex, so they share one shape
 * number. The anchor uses one-cell anchoring, and its option list holds only a shadow model. The
 * VML client info adds list settings such as single selection, a width of 8 and the column value
 * 26. Localized names and the font come from the context's language code, the same way as for the
 * check box.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
  internal class DropDownBuilder : ControlBuilderBase
  {
    public DropDownBuilder(InvariantFormats context)
      : base(context)
    {
    }

    public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
    {
      // Unlike the check-box builder, this sets the anchor type to oneCell in the object
      // initializer.
      Drawing.OOModels.TwoCellAnchor anchor = new Drawing.OOModels.TwoCellAnchor()
      {
        AnchorType = AnchorBehavior.oneCell,
        Geometry = new AnchorMarker(),
        Chart = new AnchorMarker(),
        Definition = new ShapeDefinition()
      };
      ShapeDefinition definition = anchor.Definition;
      definition.TextBoxInfo = new ShapeTextBox();
      ShapeTextBox textBox = definition.TextBoxInfo;
      textBox.TextBoxBody = new ShapeAltText();
      textBox.TextBox = new ImageOptions();
      ImageOptions imageOptions = textBox.TextBox;
      // The shared ZIndex doubles as the number stored here and in the text model id, for example
      // "_x0000_s1025" when ZIndex is 1025.
      imageOptions.Dpi = bounds.ZIndex;
      imageOptions.Caption = this.DisplayName() + " " + bounds.Name;
      imageOptions.IsLinked = true;
      imageOptions.Color = new ShapeItemList();
      ShapeItemList items = imageOptions.Color;
      OoTextModel textModel = new OoTextModel()
      {
        ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}",
        Text = "_x0000_s" + bounds.ZIndex.ToString()
      };
      items.Items.Add(textModel);
      OoGeometryModel geometryModel = new OoGeometryModel()
      {
        ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}",
        Geometry = new ShapeDescription() { Description = "{00000000-0008-0000-0000-000001040000}" }
      };
      items.Items.Add(geometryModel);
      definition.LayoutInfo = new ChartOptions3();
      ChartOptions3 chartOptions = definition.LayoutInfo;
      chartOptions.ColorMode = ColorMode.auto;
      chartOptions.Title = new LineEndSettings();
      LineEndSettings lineEnds = chartOptions.Title;
      lineEnds.HeadStyle = new OoLongRangeB();
      lineEnds.TailStyle = new OoLongRangeC();
      chartOptions.PlotOptions = new PlotOptions();
      PlotOptions plotOptions = chartOptions.PlotOptions;
      plotOptions.Range = AutoShapeType2.Rectangle2;
      plotOptions.Items = new NameValueList();
      chartOptions.LegendOptions = new ChartPlotArea();
      chartOptions.SoftEdgeFormat = new ChartSeriesOptions3();
      chartOptions.SoftEdgeFormat.Title = new ChartPlotArea();
      chartOptions.AnchorOptions = new ShapeItemList();
      ShapeItemList anchorItems = chartOptions.AnchorOptions;
      // Only a shadow model goes into the anchor option list; there is no border entry before it.
      OoShadowModel shadowModel = new OoShadowModel();
      anchorItems.Items.Add(shadowModel);
      ChartSeriesOptions3 shadowOptions = new ChartSeriesOptions3();
      shadowModel.Shadow = shadowOptions;
      shadowOptions.SeriesIndex = 9525L;
      // Here the shadow options get a ChartPlotArea title and no plot-area floor with line data,
      // which differs from the check-box builder.
      shadowOptions.Title = new ChartPlotArea();
      shadowOptions.BorderOptions = new BorderOptions();
      shadowOptions.BorderOptions.Border.Value = 800000;
      shadowOptions.ValueTrackerA = new ValueTracker();
      shadowOptions.ValueTrackerB = new ValueTracker();
      anchor.Visibility = new ShapeVisibility();
      return anchor;
    }

    /// <summary>
    /// Ignores bounds and returns a fixed state on every call. Its ColumnOffset of 26 is the same
    /// literal that BuildVmlShape sets as note.Column.
    /// </summary>
    public override ControlState BuildControlProperties(ShapeBounds bounds)
    {
      return new ControlState()
      {
        ControlType = LegacyControlKind.Drop,
        Macro = "combo",
        ColumnOffset = new int?(26),
        Column = new int?(1),
        Flags = new int?(0),
        ZIndex = new int?(0)
      };
    }

    /// <summary>
    /// Matches the check-box client data except that EndColumn is not set. All the set positions
    /// are zero, ItemValue is the ZIndex and the tooltip is "Drop Down " plus bounds.Name.
    /// </summary>
    public override GrapeCity.Documents.Excel.Drawing.ControlItem BuildClientData(ShapeBounds bounds)
    {
      Drawing.TwoCellAnchor anchor = new Drawing.TwoCellAnchor()
      {
        MoveWithCells = new int?(1),
        From = new CellMarker(),
        To = new CellMarker()
      };
      ShapeData shapeData = new ShapeData()
      {
        Style = anchor,
        StartRow = new int?(0),
        EndRow = new int?(0),
        StartRowOffset = new int?(0)
      };
      GrapeCity.Documents.Excel.Drawing.ControlItem item = new GrapeCity.Documents.Excel.Drawing.ControlItem();
      item.ItemValue = bounds.ZIndex;
      item.Data = shapeData;
      item.Tooltip = this.DisplayName() + " " + bounds.Name;
      return item;
    }

    /// <summary>
    /// Positions and sizes the VML shape from bounds, the same as the check-box builder. It does
    /// not set the visibility, fill or text-box flags that the check-box builder sets.
    /// </summary>
    public override VmlShape BuildVmlShape(ShapeBounds bounds)
    {
      VmlShape shape = new VmlShape()
      {
        Id = "_x0000_s" + bounds.ZIndex.ToString(),
        ShapeKind = VmlDrawingKind.ControlVmlDrawing
      };
      ShapeStyle style = shape.Style;
      style.Position = "absolute";
      style.MarginLeft = new CssLength() { Value = bounds.Left };
      style.MarginTop = new CssLength() { Value = bounds.Top };
      style.Width = new CssLength() { Value = bounds.Width };
      style.Height = new CssLength() { Value = bounds.Height };
      style.ZIndex = 1;
      style.WrapStyle = "tight";
      shape.IsEnabled = false;
      shape.StrokeColor = "windowText [64]";
      shape.PositioningMode = "auto";
      // The anchor is put in edit mode, can be moved, and shows formulas.
      shape.Anchor.editMode = "edit";
      shape.Anchor.AllowMove = true;
      shape.Anchor.ShowFormulas = true;
      NoteFormat note = shape.ClientInfo;
      // The note text comes from VmlName, so it reads "Drop".
      note.Text = this.VmlName();
      note.Movable = true;
      note.Border = new AnchorRecord();
      note.IsReadOnly = false;
      note.MarginLeft = new int?(0);
      note.MarginTop = new int?(0);
      note.MarginRight = new int?(0);
      note.ColumnSpan = new int?(1);
      note.RowSpan = new int?(1);
      note.Column = new int?(26);
      note.Row = new int?(0);
      note.ShowBorder = true;
      // The note is set to single selection, with a width of 8.
      note.Font = ListSelectionMode.Single;
      note.FontColor = "Normal";
      note.FontName = "Combo";
      note.Width = new int?(8);
      return shape;
    }

    /// <summary>
    /// ja_JP and zh_CN each get their own UI font name; every other language code gets the default
    /// font.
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
      return "Drop Down";
    }

    /// <summary>
    /// Only ja_JP and zh_CN get their own text; every other language code falls back to
    /// DisplayName, that is "Drop Down".
    /// </summary>
    protected override string LocalizedName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "ドロップ";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "下拉框";
        default:
          return this.DisplayName();
      }
    }

    protected override string VmlName()
    {
      return "Drop";
    }

    public override string ClassName()
    {
      return "DropDown";
    }
  }
}
