/*
 * Builds, from one ShapeBounds, the separate object models that describe one group-box control.
 * BuildShapeModel, BuildClientData and BuildVmlShape each tie their output to the same
 * bounds.ZIndex. The drawing-shape extension text and the VML Id are both "_x0000_s" plus that
 * number, so the two models name the same shape. Only the VML model uses Left, Top, Width and
 * Height. The shared state is the Context passed to the base class, and none of the Build methods
 * changes it, so they can be called in any order and any number of times.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeImageData = GrapeCity.Documents.Excel.Drawing.ShapeImageData; // two imported namespaces hold this name: the one this file means

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Builds the four descriptions of a group-box form control: the drawing shape, the control
    /// properties, the client data and the legacy vector markup. All captions and fonts are chosen
    /// from Context.LanguageCode.
    /// </summary>
    internal class GroupBoxShapeFactory : ControlBuilderBase
    {
        /// <summary>
        /// Context stored by the base class is read later by FontName, LocalizedName and the run
        /// Title; nothing else is kept per instance.
        /// </summary>
        public GroupBoxShapeFactory(InvariantFormats context)
            : base(context)
        {
        }

        /// <summary>
        /// Fills the tree from the top down: each child object is assigned to its parent, then read
        /// back through a local so the next level can be set. For example, ZIndex 5 and Name "1"
        /// give Caption "Group Box 1" and extension text "_x0000_s5".
        /// </summary>
        public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
        {
            // AnchorType is oneCell on a TwoCellAnchor model, and both markers stay at their
            // defaults; no position or size from bounds reaches this model.
            var model = new Drawing.OOModels.TwoCellAnchor()
            {
                AnchorType = AnchorBehavior.oneCell,
                Geometry = new AnchorMarker(),
                Chart = new AnchorMarker(),
                Definition = new ShapeDefinition()
            };
            var definition = model.Definition;
            definition.TextBoxInfo = new ShapeTextBox();
            var textBox = definition.TextBoxInfo;
            textBox.TextBoxBody = new ShapeAltText();
            textBox.TextBox = new ImageOptions();
            var options = textBox.TextBox;
            // Dpi receives the ZIndex, the same number used in the extension text below, in
            // ControlItem.ItemValue and in the VML Id.
            options.Dpi = bounds.ZIndex;
            options.Caption = DisplayName() + " " + bounds.Name;
            options.IsLinked = true;
            options.Color = new ShapeItemList();
            var extensions = options.Color;
            var compatExt = new OoTextModel();
            // Built with the same format as the Id in BuildVmlShape; if either format changes,
            // change the other to keep the identifiers matching.
            compatExt.ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
            compatExt.Text = "_x0000_s" + bounds.ZIndex.ToString();
            extensions.Items.Add(compatExt);
            // Both ClassId and Description are fixed strings, identical on every call and in the
            // label factory.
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
            var line = layout.SoftEdgeFormat;
            // These width and border numbers equal the label factory's, but here they are attached
            // directly to SoftEdgeFormat.
            line.SeriesIndex = 9525L;
            line.BorderOptions = new BorderOptions();
            line.BorderOptions.Border.Value = 800000;
            line.ValueTrackerA = new ValueTracker();
            line.ValueTrackerB = new ValueTracker();
            layout.AnchorOptions = new ShapeItemList();
            var anchorItems = layout.AnchorOptions;
            var border = new OoBorderModel();
            anchorItems.Items.Add(border);
            border.Border = new ChartElementSet();
            border.Border.PlotArea = new ChartPlotArea();

            definition.ExtraData = new ShapeContainer();
            var container = definition.ExtraData;
            container.Shape = new ShapeTextProperties();
            var textProperties = container.Shape;
            // Clip overflow is set only for the group box; the label leaves HorizontalOverflow
            // unset and uses a smaller LeftInset.
            textProperties.HorizontalOverflow = TextOverflowMode.clip;
            textProperties.Capitalization = TextWrapMode.square;
            textProperties.LeftInset = 36576;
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
            // The paragraph-level ZOrder of 1000 differs from the run-level 900 set below.
            paragraph.PrimaryLayer.Target.ZOrder = 1000;

            var run = new DrawingNamedOptions();
            run.Options = new DrawingObjectOptions();
            var runProperties = run.Options;
            // Title comes from Context.Name, but Description stays "en-US" whatever LanguageCode
            // is.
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
            // FontName is called once, and the same string fills both image slots so they cannot
            // differ.
            string fontName = FontName();
            runProperties.PrimaryImage.ImageName = fontName;
            runProperties.SecondaryImage = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeImageData();
            runProperties.SecondaryImage.ImageName = fontName;
            // Only the run text is localized: with ja_JP and Name "1" it is "グループ 1", while
            // Caption above stays "Group Box 1".
            run.Name = LocalizedName() + " " + bounds.Name;
            paragraph.Items = new List<DrawingBaseOptions>();
            paragraph.Items.Add(run);

            model.Visibility = new ShapeVisibility();
            return model;
        }

        public override ControlState BuildControlProperties(ShapeBounds bounds)
        {
            // Sets only ControlType and Column; every other ControlState field keeps its default,
            // and bounds is not read.
            return new ControlState() { ControlType = LegacyControlKind.GBox, Column = 1 };
        }

        /// <summary>
        /// The anchor markers and row fields stay at zero or their defaults. Only ZIndex and Name
        /// come from bounds, and Tooltip uses the unlocalized DisplayName.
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
        /// Style, Anchor, TextStyle and ClientInfo are read from the new VmlShape rather than
        /// created here, so they must already be non-null after construction. This is the only
        /// builder that copies the bounds geometry.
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
            // Left, Top, Width and Height are copied into CssLength values unchanged, with no unit
            // conversion here.
            style.MarginLeft = new CssLength() { Value = bounds.Left };
            style.MarginTop = new CssLength() { Value = bounds.Top };
            style.Width = new CssLength() { Value = bounds.Width };
            style.Height = new CssLength() { Value = bounds.Height };
            // The CSS z-index is fixed at 1; bounds.ZIndex appears only in the Id.
            style.ZIndex = 1;
            style.WrapStyle = "tight";
            model.IsVisible = false;
            model.StrokeColor = "windowText [64]";
            model.PositioningMode = "auto";
            // editMode is set through the Anchor object the shape already holds.
            model.Anchor.editMode = "edit";
            model.Anchor.AllowMove = true;

            var textStyle = model.TextStyle;
            textStyle.Address = "mso-direction-alt:auto";
            textStyle.Notes = "f";
            textStyle.SubAddress = "text-align:left";
            textStyle.Target = new LinkTarget2();
            var font = textStyle.Target;
            font.Kind = FontName();
            font.Index = 180;
            font.Prefix = "auto";
            // Suffix carries the same localized "name + space + bounds.Name" text as the run in
            // BuildShapeModel.
            font.Suffix = LocalizedName() + " " + bounds.Name;

            var clientData = model.ClientInfo;
            clientData.Text = VmlName();
            clientData.Movable = true;
            clientData.Border = new AnchorRecord();
            clientData.AutoSize = false;
            // Wrap is set only by the group box; the label sets IsReadOnly instead.
            clientData.Wrap = true;
            return model;
        }

        /// <summary>
        /// Only ja_JP and zh_CN get their own fonts; every other language code, including unknown
        /// ones, falls to "Segoe UI".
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
        /// This fixed English name feeds Caption and Tooltip, and LocalizedName falls back to it.
        /// </summary>
        public override string DisplayName()
        {
            return "Group Box";
        }

        /// <summary>
        /// The same two language codes as FontName are special-cased; any other returns
        /// DisplayName().
        /// </summary>
        protected override string LocalizedName()
        {
            switch (Context.LanguageCode)
            {
                case InvariantFormats.LanguageCodeId.ja_JP:
                    return "グループ";
                case InvariantFormats.LanguageCodeId.zh_CN:
                    return "分组框";
                default:
                    return DisplayName();
            }
        }

        /// <summary>
        /// Written into the VML client data text, and different from both DisplayName and
        /// ClassName.
        /// </summary>
        protected override string VmlName()
        {
            return "GBox";
        }

        public override string ClassName()
        {
            return "GroupBox";
        }
    }
}
