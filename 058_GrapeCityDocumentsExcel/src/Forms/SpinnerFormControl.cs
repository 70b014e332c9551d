/*
 * Builds the default models for a new spinner control: a two-cell anchored DrawingML shape, a
 * legacy control state, client data with a cell anchor, and a VML shape. Each Build method
 * receives the same ShapeBounds, and its ZIndex ties the pieces together. ZIndex appears in the id
 * "_x0000_s" plus the number, in both the DrawingML extension and the VML shape, and in the client
 * data's item value. Captions and tooltips join DisplayName with the bounds name, while the font
 * and the localized name depend on the culture's language code.
 */
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeData = GrapeCity.Documents.Excel.Drawing.ShapeData; // two imported namespaces hold this name: the one this file means
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.ShapeStyle; // two imported namespaces hold this name: the one this file means
using CellTwoCellAnchor = GrapeCity.Documents.Excel.Drawing.TwoCellAnchor;
using ShapeTwoCellAnchor = GrapeCity.Documents.Excel.Drawing.OOModels.TwoCellAnchor;

namespace GrapeCity.Documents.Excel.Forms
{
    internal class SpinnerFormControl : ControlBuilderBase
    {
        public SpinnerFormControl(InvariantFormats cur) : base(cur)
        {
        }

        /// <summary>
        /// Everything here is fixed except the caption, the id text and options.Dpi, which come
        /// from bounds. Example: ZIndex 1025 and name "3" give caption "Spinner 3" and id text
        /// "_x0000_s1025".
        /// </summary>
        public override AnchoredShape BuildShapeModel(ShapeBounds bounds)
        {
            ShapeTwoCellAnchor sp = new ShapeTwoCellAnchor
            {
                Geometry = new AnchorMarker(),
                Chart = new AnchorMarker(),
                Definition = new ShapeDefinition()
            };
            ShapeDefinition definition = sp.Definition;
            definition.TextBoxInfo = new ShapeTextBox();
            ShapeTextBox textBox = definition.TextBoxInfo;
            textBox.TextBoxBody = new ShapeAltText();
            textBox.TextBox = new ImageOptions();
            ImageOptions options = textBox.TextBox;
            options.Dpi = bounds.ZIndex;
            options.Caption = string.Concat(DisplayName(), " ", bounds.Name);
            options.IsLinked = true;
            options.Color = new ShapeItemList();
            ShapeItemList extensions = options.Color;
            OoTextModel idExtension = new OoTextModel();
            // The class id strings and the description GUID below are fixed and do not depend on
            // bounds.
            idExtension.ClassId = "{63B3BB69-23CF-44E3-9099-C40C66FF867C}";
            idExtension.Text = string.Concat("_x0000_s", bounds.ZIndex.ToString());
            extensions.Items.Add(idExtension);
            OoGeometryModel creationExtension = new OoGeometryModel
            {
                ClassId = "{FF2B5EF4-FFF2-40B4-BE49-F238E27FC236}"
            };
            creationExtension.Geometry = new ShapeDescription
            {
                Description = "{00000000-0008-0000-0000-000001040000}"
            };
            extensions.Items.Add(creationExtension);
            definition.LayoutInfo = new ChartOptions3();
            ChartOptions3 properties = definition.LayoutInfo;
            properties.ColorMode = ColorMode.auto;
            properties.Title = new LineEndSettings();
            LineEndSettings lineEnds = properties.Title;
            lineEnds.HeadStyle = new OoLongRangeB();
            lineEnds.TailStyle = new OoLongRangeC();
            properties.PlotOptions = new PlotOptions();
            PlotOptions geometry = properties.PlotOptions;
            geometry.Range = AutoShapeType2.Rectangle2;
            geometry.Items = new NameValueList();
            properties.LegendOptions = new ChartPlotArea();
            properties.SoftEdgeFormat = new ChartSeriesOptions3();
            ChartSeriesOptions3 line = properties.SoftEdgeFormat;
            // The line settings are fixed constants, not derived from bounds.
            line.SeriesIndex = 9525L;
            line.BorderOptions = new BorderOptions();
            line.BorderOptions.Border.Value = 800000;
            line.ValueTrackerA = new ValueTracker();
            line.ValueTrackerB = new ValueTracker();
            sp.Visibility = new ShapeVisibility();
            return sp;
        }

        /// <summary>
        /// Sets only the control type and four fixed numbers; bounds is not used. The numbers 26,
        /// 30000 and 10 appear again in BuildVmlShape's client info as Column, MarginRight and
        /// RowSpan.
        /// </summary>
        public override ControlState BuildControlProperties(ShapeBounds bounds)
        {
            return new ControlState
            {
                ControlType = LegacyControlKind.Spin,
                ColumnOffset = 26,
                Left = 30000,
                Bottom = 10,
                ZIndex = 0
            };
        }

        /// <summary>
        /// The cell anchor starts with empty From and To markers and both move and size flags set
        /// to 1; ItemValue and the tooltip come from bounds.
        /// </summary>
        public override GrapeCity.Documents.Excel.Drawing.ControlItem BuildClientData(ShapeBounds bounds)
        {
            CellTwoCellAnchor anchor = new CellTwoCellAnchor
            {
                MoveWithCells = 1,
                SizeWithCells = 1,
                From = new CellMarker(),
                To = new CellMarker()
            };
            ShapeData data = new ShapeData
            {
                Style = anchor,
                StartRow = 0,
                StartRowOffset = 0
            };
            return new GrapeCity.Documents.Excel.Drawing.ControlItem
            {
                ItemValue = bounds.ZIndex,
                Data = data,
                Tooltip = DisplayName() + " " + bounds.Name
            };
        }

        public override VmlShape BuildVmlShape(ShapeBounds bounds)
        {
            // Uses the same "_x0000_s" plus ZIndex form as the id text in BuildShapeModel, so both
            // shapes carry the same id.
            VmlShape shape = new VmlShape
            {
                Id = string.Concat("_x0000_s", bounds.ZIndex.ToString()),
                ShapeKind = VmlDrawingKind.ControlVmlDrawing
            };
            ShapeStyle style = shape.Style;
            style.Position = "absolute";
            // Position and size come straight from bounds under absolute positioning; the CSS
            // z-index is fixed at 1 and does not follow bounds.ZIndex.
            style.MarginLeft = new CssLength { Value = bounds.Left };
            style.MarginTop = new CssLength { Value = bounds.Top };
            style.Width = new CssLength { Value = bounds.Width };
            style.Height = new CssLength { Value = bounds.Height };
            style.ZIndex = 1;
            shape.StrokeColor = "windowText [64]";
            shape.PositioningMode = "auto";
            shape.Anchor.editMode = "edit";
            shape.Anchor.AllowMove = true;
            shape.Anchor.ShowFormulas = true;
            NoteFormat clientInfo = shape.ClientInfo;
            // The VML client info gets VmlName ("Spin"), not DisplayName ("Spinner").
            clientInfo.Text = VmlName();
            clientInfo.Movable = true;
            clientInfo.Border = new AnchorRecord();
            clientInfo.MarginLeft = 0;
            clientInfo.MarginTop = 0;
            clientInfo.MarginRight = 30000;
            clientInfo.ColumnSpan = 1;
            clientInfo.RowSpan = 10;
            clientInfo.Column = 26;
            return shape;
        }

        protected override string FontName()
        {
            // Japanese and Simplified Chinese cultures get their own UI font; every other language
            // code falls back to Segoe UI.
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

        public override string DisplayName()
        {
            return "Spinner";
        }

        /// <summary>
        /// Only ja-JP and zh-CN have their own names; every other culture uses DisplayName.
        /// </summary>
        protected override string LocalizedName()
        {
            switch (Context.LanguageCode)
            {
                case InvariantFormats.LanguageCodeId.ja_JP:
                    return "スピン";
                case InvariantFormats.LanguageCodeId.zh_CN:
                    return "微调框";
                default:
                    return DisplayName();
            }
        }

        protected override string VmlName()
        {
            return "Spin";
        }

        /// <summary>
        /// ClassName and DisplayName both return "Spinner", while VmlName returns a different
        /// string.
        /// </summary>
        public override string ClassName()
        {
            return "Spinner";
        }
    }
}
