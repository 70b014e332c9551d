/*
 * Builds, from one ShapeBounds, the drawing-shape, control-state, client-data and VML descriptions
 * of a label control. bounds.ZIndex links the parts: it becomes the Dpi, the "_x0000_s" extension
 * text, ControlItem.ItemValue and the VML Id, so those four must change together.
 * Language-dependent text comes from FontName and LocalizedName reading Context.LanguageCode,
 * while Caption and Tooltip use the fixed DisplayName. The methods only read the inherited Context
 * and create new objects, so call order does not matter.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Shares its overall structure with the group-box factory but differs in the anchor type,
    /// where the line settings live, insets, wrap mode, fill and the ControlState field it sets.
    /// </summary>
    internal class LabelShapeFactory : ControlBuilderBase
    {
        public LabelShapeFactory(InvariantFormats context)
            : base(context)
        {
        }

        /// <summary>
        /// Unlike the group box, the model is a OneCellAnchor with its Group and Connector set, and
        /// no AnchorType is assigned. With ZIndex 7 and Name "2", Caption is "Label 2" and the
        /// extension text is "_x0000_s7".
        /// </summary>
        public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
        {
            var model = new OneCellAnchor()
            {
                Group = new AnchorMarker(),
                Connector = new OoLongRangeC()
            };
            model.Definition = new ShapeDefinition();
            var definition = model.Definition;
            definition.TextBoxInfo = new ShapeTextBox();
            var textBox = definition.TextBoxInfo;
            textBox.TextBoxBody = new ShapeAltText();
            textBox.TextBox = new ImageOptions();
            var options = textBox.TextBox;
            // Dpi holds the ZIndex; keep it equal to the number used in the extension text and the
            // VML Id.
            options.Dpi = bounds.ZIndex;
            options.Caption = DisplayName() + " " + bounds.Name;
            options.IsLinked = true;
            options.Color = new ShapeItemList();
            var extensions = options.Color;
            var compatExt = new OoTextModel();
            compatExt.ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
            // Uses the same "_x0000_s" + ZIndex format as the Id in BuildVmlShape.
            compatExt.Text = "_x0000_s" + bounds.ZIndex.ToString();
            extensions.Items.Add(compatExt);
            // These are fixed strings, repeated unchanged on every call.
            var creationId = new OoGeometryModel() { ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}" };
            creationId.Geometry = new ShapeDescription() { Description = "{00000000-0008-0000-0000-000001040000}" };
            extensions.Items.Add(creationId);

            definition.LayoutInfo = new ChartOptions3();
            var layout = definition.LayoutInfo;
            layout.ColorMode = ColorMode.auto;
            layout.Title = new LineEndSettings();
            var lineEnds = layout.Title;
            lineEnds.HeadStyle = new OoLongRangeB();
            lineEnds.TailStyle = new OoLongRangeC();
            layout.PlotOptions = new PlotOptions();
            var plotOptions = layout.PlotOptions;
            plotOptions.Range = AutoShapeType2.Rectangle2;
            plotOptions.Items = new NameValueList();
            layout.LegendOptions = new ChartPlotArea();
            layout.SoftEdgeFormat = new ChartSeriesOptions3();
            // SoftEdgeFormat receives only an empty Title here, with no width or border values.
            layout.SoftEdgeFormat.Title = new ChartPlotArea();
            layout.AnchorOptions = new ShapeItemList();
            var anchorItems = layout.AnchorOptions;
            var border = new OoBorderModel();
            anchorItems.Items.Add(border);
            border.Border = new ChartElementSet();
            border.Border.PlotArea = new ChartPlotArea();
            // The 0.75 pt line settings sit in a shadow extension here, whereas the group box puts
            // them on SoftEdgeFormat (a:ln).
            var shadow = new OoShadowModel();
            // Added after the border model, so the anchor item list holds the border first, then
            // the shadow.
            anchorItems.Items.Add(shadow);
            var line = new ChartSeriesOptions3();
            shadow.Shadow = line;
            line.SeriesIndex = 9525L;
            line.Title = new ChartPlotArea();
            line.BorderOptions = new BorderOptions();
            line.BorderOptions.Border.Value = 800000;
            line.ValueTrackerA = new ValueTracker();
            line.ValueTrackerB = new ValueTracker();

            definition.ExtraData = new ShapeContainer();
            var container = definition.ExtraData;
            container.Shape = new ShapeTextProperties();
            var textProperties = container.Shape;
            textProperties.Capitalization = TextWrapMode.square;
            // LeftInset is smaller than the group box's 36576, and HorizontalOverflow is left
            // unset.
            textProperties.LeftInset = 27432;
            textProperties.TopInset = 32004;
            textProperties.RightInset = 0;
            textProperties.BottomInset = 0;
            textProperties.Anchor = VerticalAnchor2.Top2;
            textProperties.SmallCaps = true;
            container.Binding = new ShapeStyleSet();
            container.Items = new List<ShapeLayers>();
            var paragraphs = container.Items;
            var paragraph = new ShapeLayers();
            paragraphs.Add(paragraph);
            paragraph.PrimaryLayer = new ChartElementOptions();
            paragraph.PrimaryLayer.Kind = ParagraphAlignment2.Left2;
            paragraph.PrimaryLayer.Visible = false;
            paragraph.PrimaryLayer.Target = new DrawingObjectOptions();
            paragraph.PrimaryLayer.Target.ZOrder = 1000;

            var run = new DrawingNamedOptions();
            run.Options = new DrawingObjectOptions();
            var runProperties = run.Options;
            // Title follows Context.Name, while Description is fixed at "en-US" regardless of
            // language.
            runProperties.Title = Context.Name;
            runProperties.Description = "en-US";
            runProperties.ZOrder = 900;
            runProperties.Locked = false;
            runProperties.Hidden = false;
            runProperties.Transform = UnderlineStyle.none;
            runProperties.Crop = StrikeStyle.noStrike;
            runProperties.Data = new OoIntSettingD();
            runProperties.LineFormat = new ChartFloor();
            runProperties.LineFormat.Line = new SheetDrawingModel();
            runProperties.LineFormat.Line.Payload = new byte[3];
            runProperties.PrimaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
            // One FontName call supplies both image slots, so they always match.
            string fontName = FontName();
            runProperties.PrimaryImage.ImageName = fontName;
            runProperties.SecondaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
            runProperties.SecondaryImage.ImageName = fontName;
            // With zh_CN and Name "2" this gives "标签 2", while Caption stays "Label 2".
            run.Name = LocalizedName() + " " + bounds.Name;
            paragraph.Items = new List<DrawingBaseOptions>();
            paragraph.Items.Add(run);

            model.Visibility = new ShapeVisibility();
            return model;
        }

        public override ControlState BuildControlProperties(ShapeBounds bounds)
        {
            // Sets Row to 1 where the group box sets Column; all other fields keep their defaults.
            return new ControlState() { ControlType = LegacyControlKind.Label, Row = 1 };
        }

        /// <summary>
        /// The markers and row values stay zero or default. EndColumn is set here but not by the
        /// group box, and only ZIndex and Name are taken from bounds.
        /// </summary>
        public override GrapeCity.Documents.Excel.Drawing.ControlItem BuildClientData(ShapeBounds bounds)
        {
            var anchor = new Drawing.TwoCellAnchor()
            {
                MoveWithCells = 1,
                From = new CellMarker(),
                To = new CellMarker()
            };
            var data = new ShapeData()
            {
                Style = anchor,
                StartRow = 0,
                EndColumn = 0,
                EndRow = 0,
                StartRowOffset = 0
            };
            return new GrapeCity.Documents.Excel.Drawing.ControlItem()
            {
                ItemValue = bounds.ZIndex,
                Data = data,
                Tooltip = DisplayName() + " " + bounds.Name
            };
        }

        /// <summary>
        /// Reads Style, Anchor, TextStyle and ClientInfo straight off the new VmlShape, so
        /// construction must supply them. Only this method uses the bounds geometry.
        /// </summary>
        public override VmlShape BuildVmlShape(ShapeBounds bounds)
        {
            var model = new VmlShape()
            {
                Id = "_x0000_s" + bounds.ZIndex.ToString(),
                ShapeKind = VmlDrawingKind.ControlVmlDrawing
            };

            var style = model.Style;
            style.Position = "absolute";
            // The four bounds values go into CssLength unchanged, with no conversion here.
            style.MarginLeft = new CssLength() { Value = bounds.Left };
            style.MarginTop = new CssLength() { Value = bounds.Top };
            style.Width = new CssLength() { Value = bounds.Width };
            style.Height = new CssLength() { Value = bounds.Height };
            // The CSS z-index stays 1, while bounds.ZIndex is used only in the Id.
            style.ZIndex = 1;
            // Square wrapping here versus tight in the group box; the label also sets FillColor
            // and IsEnabled, which the group box does not.
            style.WrapStyle = "square";
            model.IsVisible = false;
            model.FillColor = "window [65]";
            model.IsEnabled = false;
            model.StrokeColor = "windowText [64]";
            model.PositioningMode = "auto";
            model.Anchor.editMode = "edit";
            model.Anchor.AllowMove = true;

            var textStyle = model.TextStyle;
            // Adds the mso-fit-shape-to-text flag to the direction setting the group box uses.
            textStyle.Address = "mso-direction-alt:auto;mso-fit-shape-to-text:t";
            textStyle.Notes = "f";
            textStyle.SubAddress = "text-align:left";
            textStyle.Target = new LinkTarget2();
            var font = textStyle.Target;
            font.Kind = FontName();
            font.Index = 180;
            font.Prefix = "auto";
            // Suffix uses the same localized text as the run in BuildShapeModel.
            font.Suffix = LocalizedName() + " " + bounds.Name;

            var clientData = model.ClientInfo;
            clientData.Text = VmlName();
            clientData.Movable = true;
            clientData.Border = new AnchorRecord();
            clientData.AutoSize = false;
            // The label sets IsReadOnly here and leaves Wrap unset, the reverse of the group box.
            clientData.IsReadOnly = false;
            return model;
        }

        /// <summary>
        /// Only ja_JP and zh_CN map to their own fonts; all other codes get "Segoe UI".
        /// </summary>
        protected override string FontName()
        {
            switch (Context.LanguageCode)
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
        /// Used for Caption and Tooltip, and as the LocalizedName fallback.
        /// </summary>
        public override string DisplayName()
        {
            return "Label";
        }

        /// <summary>
        /// Same language switch as FontName; any code other than the two listed returns
        /// DisplayName().
        /// </summary>
        protected override string LocalizedName()
        {
            switch (Context.LanguageCode)
            {
                case InvariantFormats.LanguageCodeId.ja_JP:
                    return "ラベル";
                case InvariantFormats.LanguageCodeId.zh_CN:
                    return "标签";
                default:
                    return DisplayName();
            }
        }

        /// <summary>
        /// For the label this matches both DisplayName and ClassName, unlike the group box.
        /// </summary>
        protected override string VmlName()
        {
            return "Label";
        }

        public override string ClassName()
        {
            return "Label";
        }
    }
}
