/*
 * Builds the option-button version of the four control descriptions from one ShapeBounds: an
 * anchored shape model, a ControlState, client data and a VML shape. Unlike the list box, the
 * shape model is one-cell anchored and carries text formatting. That formatting is a
 * text-properties block plus a single layer whose run options take their font from FontName and
 * their label from LocalizedName. The same localized "label name" text goes into the VML text
 * style. The English DisplayName caption goes into the shape caption and the client-data tooltip.
 * bounds.ZIndex supplies the shared "_x0000_s" id.
 */
using System;
using System.Collections.Generic;
using OOModels = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
  internal class OptionButtonFactory : ControlBuilderBase
  {
    public OptionButtonFactory(InvariantFormats context)
      : base(context)
    {
    }

    /// <summary>
    /// Starts with the same id, caption and two-item list as the other factories. It then adds a
    /// border model and a shadow model to AnchorOptions and fills ExtraData with text formatting.
    /// </summary>
    public override OOModels.AnchoredShape BuildShapeModel(
      Drawing.ShapeBounds bounds)
    {
      OOModels.TwoCellAnchor anchor = new OOModels.TwoCellAnchor();
      // One-cell anchoring is set here; the list box leaves AnchorType unset.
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
      // Equals the VML shape Id built in BuildVmlShape: ZIndex 3 gives "_x0000_s3" in both.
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
      // The border model is added to AnchorOptions first and the shadow model second. The border's
      // floor line uses Order 65 and the shadow's uses Order 64, and both are labelled "a14".
      OOModels.OoBorderModel borderModel = new OOModels.OoBorderModel();
      anchorItems.Items.Add((OOModels.OoModelBase) borderModel);
      OOModels.ChartFloor borderFloor = new OOModels.ChartFloor();
      borderModel.Border = new OOModels.ChartElementSet();
      borderModel.Border.Floor = borderFloor;
      // floor is only a second name for borderFloor, so filling floor.Line sets the line on the
      // floor already attached to the border.
      OOModels.ChartFloor floor = borderFloor;
      OOModels.SheetDrawingModel fillModel = new OOModels.SheetDrawingModel();
      fillModel.Order = new int?(65);
      fillModel.Label = "a14";
      fillModel.Payload = new byte[3]{ byte.MaxValue, byte.MaxValue, byte.MaxValue };
      floor.Line = fillModel;
      OOModels.OoShadowModel shadowModel = new OOModels.OoShadowModel();
      anchorItems.Items.Add((OOModels.OoModelBase) shadowModel);
      OOModels.ChartSeriesOptions3 seriesOptions = new OOModels.ChartSeriesOptions3();
      shadowModel.Shadow = seriesOptions;
      seriesOptions.SeriesIndex = 9525L;
      OOModels.ChartFloor shadowFloor = new OOModels.ChartFloor();
      seriesOptions.PlotArea = shadowFloor;
      // The shadow line gets a zero-filled three-byte payload, unlike the border line filled
      // above.
      shadowFloor.Line = new OOModels.SheetDrawingModel() {
        Order = new int?(64),
        Label = "a14",
        Payload = new byte[3]
      };
      seriesOptions.BorderOptions = new OOModels.BorderOptions();
      seriesOptions.BorderOptions.Border.Value = 800000;
      seriesOptions.ValueTrackerA = new OOModels.ValueTracker();
      seriesOptions.ValueTrackerB = new OOModels.ValueTracker();
      // ExtraData holds the text formatting. It has insets, a centered vertical anchor and clipped
      // overflow in the properties, then one layer with one named run-options entry.
      definition.ExtraData = new OOModels.ShapeContainer();
      OOModels.ShapeContainer container = definition.ExtraData;
      container.Shape = new OOModels.ShapeTextProperties();
      OOModels.ShapeTextProperties textProperties = container.Shape;
      textProperties.HorizontalOverflow = new OOModels.TextOverflowMode?(OOModels.TextOverflowMode.clip);
      textProperties.Capitalization = new OOModels.TextWrapMode?(OOModels.TextWrapMode.square);
      textProperties.LeftInset = new int?(36576);
      textProperties.TopInset = new int?(32004);
      textProperties.RightInset = new int?(0);
      textProperties.BottomInset = new int?(32004);
      textProperties.Anchor = new OOModels.VerticalAnchor2?(OOModels.VerticalAnchor2.Center2);
      textProperties.SmallCaps = true;
      container.Binding = new OOModels.ShapeStyleSet();
      // The list holds exactly one layer, built below.
      container.Items = new List<OOModels.ShapeLayers>();
      List<OOModels.ShapeLayers> layers = container.Items;
      OOModels.ShapeLayers layer = new OOModels.ShapeLayers();
      layers.Add(layer);
      layer.PrimaryLayer = new OOModels.ChartElementOptions();
      layer.PrimaryLayer.Kind = new OOModels.ParagraphAlignment2?(OOModels.ParagraphAlignment2.Left2);
      layer.PrimaryLayer.Visible = false;
      layer.PrimaryLayer.Target = new OOModels.DrawingObjectOptions();
      // The layer target uses ZOrder 1000, while the run options below use 900.
      layer.PrimaryLayer.Target.ZOrder = 1000;
      OOModels.DrawingNamedOptions namedOptions = new OOModels.DrawingNamedOptions();
      namedOptions.Options = new OOModels.DrawingObjectOptions();
      OOModels.DrawingObjectOptions runOptions = namedOptions.Options;
      // Title comes from Context.k, while Description stays "en-US" whatever language Context.ce
      // selects.
      runOptions.Title = this.Context.k;
      runOptions.Description = "en-US";
      runOptions.ZOrder = 900;
      runOptions.Locked = false;
      runOptions.Hidden = false;
      runOptions.Transform = OOModels.UnderlineStyle.none;
      runOptions.Crop = OOModels.StrikeStyle.noStrike;
      runOptions.Data = new OOModels.OoIntSettingD();
      runOptions.LineFormat = new OOModels.ChartFloor();
      runOptions.LineFormat.Line = new OOModels.SheetDrawingModel();
      runOptions.LineFormat.Line.Payload = new byte[3];
      runOptions.PrimaryImage = new OOModels.ShapeImageData();
      // FontName is read once and written to both image-data entries, so the two always carry the
      // same font name.
      string fontName = this.FontName();
      runOptions.PrimaryImage.ImageName = fontName;
      runOptions.SecondaryImage = new OOModels.ShapeImageData();
      runOptions.SecondaryImage.ImageName = fontName;
      // Localized label plus the shape name: for ja_JP and name "1" this gives "オプション 1".
      // BuildVmlShape writes the same text into the text style suffix.
      namedOptions.Name = this.LocalizedName() + " " + bounds.Name;
      layer.Items = new List<OOModels.DrawingBaseOptions>();
      layer.Items.Add(namedOptions);
      anchor.Visibility = new OOModels.ShapeVisibility();
      return (OOModels.AnchoredShape) anchor;
    }

    /// <summary>
    /// Fixed radio state that does not depend on bounds.
    /// </summary>
    public override ControlState BuildControlProperties(
      Drawing.ShapeBounds bounds)
    {
      return new ControlState() {
        ControlType = LegacyControlKind.Radio,
        Row = new int?(1),
        Column = new int?(1),
        RowOffset = new int?(0)
      };
    }

    public override Drawing.ControlItem BuildClientData(
      Drawing.ShapeBounds bounds)
    {
      // Client data mirrors the list box, except that EndColumn rather than EndRow is zeroed.
      Drawing.TwoCellAnchor originalProperties = new Drawing.TwoCellAnchor() {
        MoveWithCells = new int?(1),
        From = new Drawing.CellMarker(),
        To = new Drawing.CellMarker()
      };
      Drawing.ShapeData properties = new Drawing.ShapeData() {
        Style = originalProperties,
        StartRow = new int?(0),
        EndColumn = new int?(0),
        StartRowOffset = new int?(0)
      };
      return new Drawing.ControlItem() {
        ItemValue = bounds.ZIndex,
        Data = properties,
        Tooltip = this.DisplayName() + " " + bounds.Name
      };
    }

    /// <summary>
    /// VML form without the anchor edit settings. It styles the text box and text run instead:
    /// auto-size, word wrap and lock on the box, left-aligned text, and a link target holding the
    /// font, Index 180 and the label.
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
      // The shape is marked not visible and not enabled while still receiving fill and stroke
      // colors.
      shape.IsVisible = false;
      shape.FillColor = "window [65]";
      shape.IsEnabled = false;
      shape.StrokeColor = "windowText [64]";
      shape.PositioningMode = "auto";
      shape.TextBox.AutoSize = true;
      shape.TextBox.WordWrap = true;
      shape.TextBox.Locked = true;
      Drawing.LinkInfo textSettings = shape.TextStyle;
      textSettings.Address = "mso-direction-alt:auto";
      textSettings.Notes = "f";
      textSettings.SubAddress = "text-align:left";
      textSettings.Target = new Drawing.LinkTarget2();
      Drawing.LinkTarget2 target = textSettings.Target;
      // The same language-chosen font that BuildShapeModel places in the run options.
      target.Kind = this.FontName();
      target.Index = 180;
      target.Prefix = "auto";
      // Equals namedOptions.Name from BuildShapeModel; both join LocalizedName, a space and
      // bounds.Name.
      target.Suffix = this.LocalizedName() + " " + bounds.Name;
      Drawing.NoteFormat clientData = shape.ClientInfo;
      clientData.Text = this.VmlName();
      clientData.Movable = true;
      clientData.Border = new Drawing.AnchorRecord();
      // Client data turns auto size off, centers vertically and wraps. The list box instead sets
      // margins, spans and row and column fields.
      clientData.AutoSize = new bool?(false);
      clientData.IsReadOnly = false;
      clientData.VerticalAlign = VerticalAlignment.Center;
      clientData.Wrap = true;
      return shape;
    }

    /// <summary>
    /// Same language-to-font choice as the other factories: ja_JP, zh_CN, or Segoe UI for
    /// everything else.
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
      return "Option Button";
    }

    /// <summary>
    /// Japanese and Chinese labels for those codes, the English DisplayName otherwise; used for the
    /// run name and the VML label.
    /// </summary>
    protected override string LocalizedName()
    {
      switch (this.Context.ce)
      {
        case InvariantFormats.LanguageCodeId.ja_JP:
          return "オプション";
        case InvariantFormats.LanguageCodeId.zh_CN:
          return "选项按钮";
        default:
          return this.DisplayName();
      }
    }

    protected override string VmlName()
    {
      // Control type text for the VML client data, paired with LegacyControlKind.Radio in
      // BuildControlProperties.
      return "Radio";
    }

    public override string ClassName()
    {
      return "OptionButton";
    }
  }
}
