/*
 * Builds the four separate models that describe a check-box form control for one ShapeBounds: an
 * anchored drawing shape, a VML shape, the control state and the client data. Each Build method
 * creates new objects and needs no call order. The anchor's text model and the VML Id both use
 * "_x0000_s" plus bounds.ZIndex, so they carry the same shape number. Captions join DisplayName or
 * LocalizedName with bounds.Name. The localized text and the font depend on the language code in
 * the shared context.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
  /// <summary>
  /// Fills in every abstract member of ControlBuilderBase with check-box values; none of its
  /// methods keeps state between calls.
  /// </summary>
  internal class CheckBoxBuilder : ControlBuilderBase
  {
    public CheckBoxBuilder(InvariantFormats context)
      : base(context)
    {
    }

    /// <summary>
    /// Builds the anchor tree from the top down. Each child object is assigned to its parent first
    /// and then read back into a local, so every later setting lands on the object the returned
    /// anchor holds.
    /// </summary>
    public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
    {
      Drawing.OOModels.TwoCellAnchor anchor = new Drawing.OOModels.TwoCellAnchor();
      anchor.Geometry = new AnchorMarker();
      anchor.Chart = new AnchorMarker();
      anchor.Definition = new ShapeDefinition();
      ShapeDefinition definition = anchor.Definition;
      definition.TextBoxInfo = new ShapeTextBox();
      ShapeTextBox textBox = definition.TextBoxInfo;
      textBox.TextBoxBody = new ShapeAltText();
      textBox.TextBox = new ImageOptions();
      ImageOptions imageOptions = textBox.TextBox;
      // bounds.ZIndex is used here as the shape number, the same value that forms the text model's
      // id below and the VML shape Id.
      imageOptions.Dpi = bounds.ZIndex;
      // The caption is language-independent, for example "Check Box 3" when bounds.Name is "3";
      // the localized name is used further down instead.
      imageOptions.Caption = this.DisplayName() + " " + bounds.Name;
      imageOptions.IsLinked = true;
      imageOptions.Color = new ShapeItemList();
      ShapeItemList items = imageOptions.Color;
      OoTextModel textModel = new OoTextModel()
      {
        ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}"
      };
      // With ZIndex 1025 the text becomes "_x0000_s1025", the same string BuildVmlShape sets as
      // the VML Id.
      string shapeIdPrefix = "_x0000_s";
      int shapeId = bounds.ZIndex;
      textModel.Text = shapeIdPrefix + shapeId.ToString();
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
      // The check box puts a border model in the anchor option list ahead of the shadow model, so
      // the border comes first in the list; the drop-down builder adds only the shadow model.
      OoBorderModel borderModel = new OoBorderModel();
      anchorItems.Items.Add(borderModel);
      ChartFloor floor = new ChartFloor();
      borderModel.Border = new ChartElementSet();
      borderModel.Border.Floor = floor;
      ChartFloor borderFloor = floor;
      SheetDrawingModel borderDrawing = new SheetDrawingModel();
      borderDrawing.Order = new int?(65);
      borderDrawing.Label = "a14";
      // The border line carries three 0xFF bytes, while the shadow line below carries three zero
      // bytes.
      borderDrawing.Payload = new byte[3] { byte.MaxValue, byte.MaxValue, byte.MaxValue };
      borderFloor.Line = borderDrawing;
      OoShadowModel shadowModel = new OoShadowModel();
      anchorItems.Items.Add(shadowModel);
      ChartSeriesOptions3 shadowOptions = new ChartSeriesOptions3();
      shadowModel.Shadow = shadowOptions;
      shadowOptions.SeriesIndex = 9525L;
      ChartFloor shadowFloor = new ChartFloor();
      shadowOptions.PlotArea = shadowFloor;
      shadowFloor.Line = new SheetDrawingModel()
      {
        Order = new int?(64),
        Label = "a14",
        Payload = new byte[3]
      };
      // The shadow options get fresh border options and two new value trackers, the same settings
      // as in the drop-down builder.
      shadowOptions.BorderOptions = new BorderOptions();
      shadowOptions.BorderOptions.Border.Value = 800000;
      shadowOptions.ValueTrackerA = new ValueTracker();
      shadowOptions.ValueTrackerB = new ValueTracker();
      definition.ExtraData = new ShapeContainer();
      ShapeContainer container = definition.ExtraData;
      container.Shape = new ShapeTextProperties();
      ShapeTextProperties textProperties = container.Shape;
      // The text body is set to clip overflow, use square wrapping, be centred vertically, and
      // have no right inset.
      textProperties.HorizontalOverflow = new TextOverflowMode?(TextOverflowMode.clip);
      textProperties.Capitalization = new TextWrapMode?(TextWrapMode.square);
      textProperties.LeftInset = new int?(36576);
      textProperties.TopInset = new int?(32004);
      textProperties.RightInset = new int?(0);
      textProperties.BottomInset = new int?(32004);
      textProperties.Anchor = new VerticalAnchor2?(VerticalAnchor2.Center2);
      textProperties.SmallCaps = true;
      container.Binding = new ShapeStyleSet();
      container.Items = new System.Collections.Generic.List<ShapeLayers>();
      System.Collections.Generic.List<ShapeLayers> layers = container.Items;
      // One layer is added to the container. Its primary layer is hidden and holds its own options
      // object, separate from the named options added below.
      ShapeLayers layer = new ShapeLayers();
      layers.Add(layer);
      layer.PrimaryLayer = new ChartElementOptions();
      layer.PrimaryLayer.Kind = new ParagraphAlignment2?(ParagraphAlignment2.Left2);
      layer.PrimaryLayer.Visible = false;
      layer.PrimaryLayer.Target = new DrawingObjectOptions();
      layer.PrimaryLayer.Target.ZOrder = 1000;
      DrawingNamedOptions namedOptions = new DrawingNamedOptions();
      namedOptions.Options = new DrawingObjectOptions();
      DrawingObjectOptions drawingOptions = namedOptions.Options;
      // The options title is copied unchanged from the context.
      drawingOptions.Title = this.Context.k;
      drawingOptions.Description = "en-US";
      drawingOptions.ZOrder = 900;
      drawingOptions.Locked = false;
      drawingOptions.Hidden = false;
      drawingOptions.Transform = UnderlineStyle.none;
      drawingOptions.Crop = StrikeStyle.noStrike;
      drawingOptions.Data = new OoIntSettingD();
      drawingOptions.LineFormat = new ChartFloor();
      drawingOptions.LineFormat.Line = new SheetDrawingModel();
      drawingOptions.LineFormat.Line.Payload = new byte[3];
      drawingOptions.PrimaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
      // The font is computed once and used for both image entries.
      string fontName = this.FontName();
      drawingOptions.PrimaryImage.ImageName = fontName;
      drawingOptions.SecondaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
      drawingOptions.SecondaryImage.ImageName = fontName;
      // Unlike the caption above, this name is localized; under ja_JP it reads "チェック " followed by
      // bounds.Name.
      namedOptions.Name = this.LocalizedName() + " " + bounds.Name;
      layer.Items = new System.Collections.Generic.List<DrawingBaseOptions>();
      layer.Items.Add(namedOptions);
      anchor.Visibility = new ShapeVisibility();
      return anchor;
    }

    /// <summary>
    /// Ignores bounds and returns a new, identical check-box state on every call, with Row and
    /// Column both set to 1.
    /// </summary>
    public override ControlState BuildControlProperties(ShapeBounds bounds)
    {
      return new ControlState()
      {
        ControlType = LegacyControlKind.CheckBox,
        Row = new int?(1),
        Column = new int?(1)
      };
    }

    /// <summary>
    /// Builds client data that moves with cells and whose start row, end column, start row offset
    /// and end row are all zero. The item's value is the shared ZIndex and its tooltip uses the
    /// non-localized caption.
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
        EndColumn = new int?(0),
        StartRowOffset = new int?(0),
        EndRow = new int?(0)
      };
      GrapeCity.Documents.Excel.Drawing.ControlItem item = new GrapeCity.Documents.Excel.Drawing.ControlItem();
      item.ItemValue = bounds.ZIndex;
      item.Data = shapeData;
      item.Tooltip = this.DisplayName() + " " + bounds.Name;
      return item;
    }

    /// <summary>
    /// Builds the VML shape absolutely positioned at bounds.Left and bounds.Top and sized to
    /// bounds.Width and bounds.Height. Its Id uses the same "_x0000_s" + ZIndex form as the
    /// anchor's text model, which links the two.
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
      shape.IsVisible = false;
      shape.FillColor = "window [65]";
      shape.IsEnabled = false;
      shape.StrokeColor = "windowText [64]";
      shape.PositioningMode = "auto";
      shape.TextBox.AutoSize = true;
      shape.TextBox.WordWrap = true;
      shape.TextBox.Locked = true;
      // The text style carries the font, the fixed value 180 and the localized caption in its
      // target.
      LinkInfo link = shape.TextStyle;
      link.Address = "mso-direction-alt:auto";
      link.Notes = "f";
      link.SubAddress = "text-align:left";
      link.Target = new LinkTarget2();
      LinkTarget2 target = link.Target;
      target.Kind = this.FontName();
      target.Index = 180;
      target.Prefix = "auto";
      target.Suffix = this.LocalizedName() + " " + bounds.Name;
      NoteFormat note = shape.ClientInfo;
      // The client info text is the literal "Checkbox", not the VmlName result.
      note.Text = "Checkbox";
      note.Movable = true;
      note.Border = new AnchorRecord();
      note.AutoSize = new bool?(false);
      note.IsReadOnly = false;
      note.VerticalAlign = VerticalAlignment.Center;
      note.Wrap = true;
      return shape;
    }

    /// <summary>
    /// Only ja_JP and zh_CN get their own text; every other language code falls back to
    /// DisplayName, that is "Check Box".
    /// </summary>
    protected override string LocalizedName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "チェック";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "复选框";
        default:
          return this.DisplayName();
      }
    }

    /// <summary>
    /// Picks a UI font name for ja_JP and for zh_CN; every other language code gets the default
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
      return "Check Box";
    }

    /// <summary>
    /// Returns the VML name for this control; BuildVmlShape in this class writes its own literal
    /// text instead.
    /// </summary>
    protected override string VmlName()
    {
      return "CheckBox";
    }

    public override string ClassName()
    {
      return "CheckBox";
    }
  }
}
