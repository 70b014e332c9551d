/*
 * Holds an axis's display-unit setting and the label that shows it. It reads and writes two model
 * shapes: `FormatSet`, through `Apply` and `Create`, and the extension model
 * `ChartExtensionModel`, through `LoadUnitModel` and `SaveUnitModel`. Both shapes set the axis's
 * unit kind or custom number and then share `ApplyLabelModel` and `CreateLabelModel` for the
 * label's format and text. Loaded models are remembered so that saving can reuse or clone them.
 */
using System.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class DisplayUnitLabel : ChartNodeBase, IConverter<FormatSet>
    {
        private readonly ChartAxis axis;
        private readonly ShapeTextFrame frame;
        private FormatSet savedModel;
        private ChartExtensionModel savedUnitModel;
        public DisplayUnitLabel(ChartAxis parent)
        {
            this.axis = parent;
            this.frame = this.CreateTextFrame();
            // The unit label starts rotated 270 degrees with a size 10 font from the chart's font.
            this.frame.Direction = TextDirection.Rotate270;
        }
        public ShapeTextFrame CreateTextFrame()
        {
            ChartObject doc = this.axis.Owner.Chart;
            return new ShapeTextFrame(doc.Owner, (object)doc.ChartFormat.Font as FontFormat, null) { TextBody = { TextFormat = { Font = { Size = 10 } } } };
        }
        private ChartTextBox TextBox => frame.TextBody;
        public ChartAxis Axis => axis;
        public IFontFormat Font => TextBox.TextFormat.Font;
        public IChartFormat Format => base.Extension;
        public string Text
        {
            // When no text is set, the label shows a name derived from the unit kind instead.
            get
            {
                if(string.IsNullOrEmpty(TextBox.Text2))
                {
                    return this.GetDefaultText();
                }
                return TextBox.Text2;
            }
            set
            {
                TextBox.Text2 = value;
            }
        }
        public ITextFrame Frame => frame;
        public override void Delete()
        {
            this.axis.ShowDisplayUnitLabel = false;
        }
        /// <summary>
        /// Named kinds map to a word. The remaining kinds become "x" followed by the axis factor;
        /// for example, if the factor for `TenThousands` is 10000, the text is "x10000". Any kind
        /// not listed gives an empty string.
        /// </summary>
        private string GetDefaultText()
        {
            string prefix = "x";
            string text = "";
            switch(this.axis.DisplayUnitKind)
            {
                case DisplayUnit.MillionMillions:
                    text = "Trillions";
                    break;
                case DisplayUnit.ThousandMillions:
                    text = "Billions";
                    break;
                case DisplayUnit.Millions:
                    text = "Millions";
                    break;
                case DisplayUnit.Thousands:
                    text = "Thousands";
                    break;
                case DisplayUnit.Hundreds:
                    text = "Hundreds";
                    break;
                case DisplayUnit.None:
                case DisplayUnit.Custom:
                case DisplayUnit.HundredMillions:
                case DisplayUnit.TenMillions:
                case DisplayUnit.HundredThousands:
                case DisplayUnit.TenThousands:
                    text = prefix + this.axis.DisplayUnitFactor(this.axis.DisplayUnitKind).ToString();
                    break;
            }
            return text;
        }
        /// <summary>
        /// A null model is remembered as null and leaves the axis and label unchanged. A unit kind
        /// takes precedence over a custom number.
        /// </summary>
        public void Apply(FormatSet model, WorkbookContext3 context)
        {
            this.savedModel = model;
            if(model == null)
            {
                return;
            }
            if(model.Unit != null)
            {
                this.axis.DisplayUnitKind = ChartTypeHelper.FromModelDisplayUnit(model.Unit.Unit);
            }
            else if(model.Appearance != null)
            {
                this.axis.CustomDisplayUnit = model.Appearance.Number;
            }
            this.ApplyLabelModel(model.Format, context);
        }
        /// <summary>
        /// Reuses the saved model with `styles` true, or a clone with `styles` false, so that
        /// fields not written here survive a round trip.
        /// </summary>
        public FormatSet Create(WorkbookContext3 context, bool styles = true)
        {
            FormatSet model = null;
            if(this.savedModel != null)
            {
                model = styles ? this.savedModel : this.savedModel.Clone();
            }
            else
            {
                model = new FormatSet();
            }
            // Only one of Appearance and Unit is written here. A custom number also clears Unit;
            // otherwise Appearance keeps whatever the reused model already held.
            if(this.axis.DisplayUnitKind == DisplayUnit.Custom)
            {
                model.Appearance = (DoubleValue)this.axis.CustomDisplayUnit;
                model.Unit = null;
            }
            else
            {
                model.Unit = (UnitValue)ChartTypeHelper.ToModelDisplayUnit(this.axis.DisplayUnitKind);
            }
            model.Format = this.CreateLabelModel(context, styles);
            return model;
        }
        /// <summary>
        /// A null model leaves the axis as it is. The custom number is read only when the model
        /// carries no unit.
        /// </summary>
        public void LoadUnitModel(ChartExtensionModel model, WorkbookContext3 context)
        {
            this.savedUnitModel = model;
            if(model == null)
            {
                return;
            }
            // Percentage loads as Custom, and any unlisted kind loads as None.
            this.axis.DisplayUnitKind = this.ToDisplayUnit(model.Options);
            if(model.Unit == null && model.Appearance != null)
            {
                this.axis.CustomDisplayUnit = model.Appearance.Number;
            }
            this.ApplyLabelModel(model.Container, context);
        }
        /// <summary>
        /// Returns null when the axis has no display unit, so no extension model is written.
        /// </summary>
        public ChartExtensionModel SaveUnitModel(WorkbookContext3 context, bool styles = true)
        {
            if(this.axis.DisplayUnitKind == DisplayUnit.None)
            {
                return null;
            }
            ChartExtensionModel model = null;
            if(this.savedUnitModel != null)
            {
                model = styles ? this.savedUnitModel : this.savedUnitModel.Clone();
            }
            else
            {
                model = new ChartExtensionModel();
            }
            if(this.axis.DisplayUnitKind == DisplayUnit.Custom)
            {
                model.Appearance = (DoubleValue)this.axis.CustomDisplayUnit;
                model.Unit = null;
            }
            else
            {
                model.Unit = (UnitValue)ChartTypeHelper.ToModelDisplayUnit(this.axis.DisplayUnitKind);
            }
            // Container is cleared when the label is hidden.
            if(this.Axis.ShowDisplayUnitLabel)
            {
                model.Container = this.CreateLabelModel(context, styles);
            }
            else
            {
                model.Container = null;
            }
            return model;
        }
        private DisplayUnit ToDisplayUnit(DisplayUnitType kind)
        {
            switch(kind)
            {
                case DisplayUnitType.hundreds:
                    return DisplayUnit.Hundreds;
                case DisplayUnitType.thousands:
                    return DisplayUnit.Thousands;
                case DisplayUnitType.tenThousands:
                    return DisplayUnit.TenThousands;
                case DisplayUnitType.hundredThousands:
                    return DisplayUnit.HundredThousands;
                case DisplayUnitType.millions:
                    return DisplayUnit.Millions;
                case DisplayUnitType.tenMillions:
                    return DisplayUnit.TenMillions;
                case DisplayUnitType.hundredMillions:
                    return DisplayUnit.HundredMillions;
                case DisplayUnitType.billions:
                    return DisplayUnit.ThousandMillions;
                case DisplayUnitType.trillions:
                    return DisplayUnit.MillionMillions;
                case DisplayUnitType.percentage:
                    return DisplayUnit.Custom;
            }
            return DisplayUnit.None;
        }
        /// <summary>
        /// Returns null when the label is hidden. The label model is taken from the saved
        /// `FormatSet`, even when called from `SaveUnitModel`.
        /// </summary>
        private MarkerFormat CreateLabelModel(WorkbookContext3 context, bool styles = true)
        {
            if(!this.axis.ShowDisplayUnitLabel)
            {
                return null;
            }
            MarkerFormat model = null;
            if(this.savedModel != null && this.savedModel.Format != null)
            {
                model = styles ? this.savedModel.Format : this.savedModel.Format.Clone();
            }
            else
            {
                model = new MarkerFormat();
            }
            model.Style = this.ExtractFormat(context, styles);
            GroupedExtension model2 = this.TextBox.Create(context, styles);
            // An empty text stores only the font, in `Shadow`. A text linked to a cell range
            // stores just its group, and a literal text stores the whole text box model.
            if(string.IsNullOrEmpty(this.TextBox.Text2))
            {
                model.Shadow = model2.Font;
                model.Marker = null;
            }
            else
            {
                if(this.TextBox.CellRangeRef != null)
                {
                    model.Marker = new GroupedExtension();
                    model.Marker.Group = model2.Group;
                }
                else
                {
                    model.Marker = model2;
                }
                model.Shadow = null;
            }
            return model;
        }
        /// <summary>
        /// A null model hides the label and clears its format. Otherwise the label is shown, and
        /// `Marker` is applied when present; if not, the `Shadow` font is wrapped into a text box
        /// model.
        /// </summary>
        private void ApplyLabelModel(MarkerFormat model, WorkbookContext3 context)
        {
            if(model == null)
            {
                this.axis.ShowDisplayUnitLabel = false;
                this.ApplyFormat(null, context);
                return;
            }
            this.ApplyFormat(model.Style, context);
            this.axis.ShowDisplayUnitLabel = true;
            GroupedExtension source = model.Marker;
            if(source == null)
            {
                source = new GroupedExtension();
                source.Font = model.Shadow;
            }
            GroupedExtension model2 = source;
            this.TextBox.Apply(model2, context);
        }
        protected override ShapeFormat CreateFormat()
        {
            return new ShapeFormat(this.axis.Owner.Chart, null, null, null, null);
        }
    }
}
