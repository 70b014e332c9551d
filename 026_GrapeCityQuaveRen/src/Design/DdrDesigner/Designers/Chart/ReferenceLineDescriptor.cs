/*
 * Binds the chart's ReferenceLine to designer properties. Initialize makes the reference line the
 * _realPart, so the inherited StyleDesigner edits its colour, line style and width. Value and
 * LegendLabel are read and written on the ReferenceLine directly. The installed action list is the
 * base ChartPartActionList, whose handlers all report their commands as unsupported.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class ReferenceLineDescriptor : StyledPartDescriptor
    {
        private ReferenceLine _realReferenceLine;

        protected override void InitActionList()
        {
            ActionLists.Add(new ChartPartActionList(this));
        }

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            base.Initialize(chartDesigner, partType, numberGliph);
            // partType and numberGliph are passed to the base but play no part in choosing the
            // line; Chart.ReferenceLine is always used.
            _realReferenceLine = Chart.ReferenceLine;
            _realPart = _realReferenceLine;
        }

        [TypeConverter(typeof(DefaultBorderColorConverter))]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [ShadowProperty("Color", "Color")]
        [Category("Appearance")]
        public BorderColorDesigner LineColor
        {
            // The getter wraps the computed colour in a new BorderColorDesigner on each read. The
            // setter writes through StyleDesigner and, unlike Value and LegendLabel, calls no
            // RaiseComponentChanged in this class.
            get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
            set { StyleDesigner.BorderColor = value; }
        }

        [Category("Appearance")]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(VariantExpressionInfoConverter))]
        [ShadowProperty("Value", "Value")]
        public ExpressionInfo Value
        {
            get { return _realReferenceLine.Value; }
            set
            {
                // The change is raised only when != reports a different expression.
                if (_realReferenceLine.Value != value)
                {
                    _realReferenceLine.Value = value;
                    RaiseComponentChanged();
                }
            }
        }

        [ShadowProperty("Style", "Style")]
        [TypeConverter(typeof(DefaultBorderStyleConverter))]
        [Category("Appearance")]

        public BorderStyleDesigner BorderStyle
        {
            // Read from the computed style and written to StyleDesigner.BorderStyle, with no
            // change notification in this class.
            get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
            set
            {
                StyleDesigner.BorderStyle = value;
            }
        }

        [TypeConverter(typeof(DefaultBorderWidthConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [ShadowProperty("Width", "Width")]
        [Category("Appearance")]
        public BorderWidthDesigner Width
        {
            // Same pattern for the border width: a new BorderWidthDesigner on each read, and a
            // plain write to StyleDesigner.
            get { return new BorderWidthDesigner(StyleDesigner.ComputedStyle.BorderWidth); }
            set { StyleDesigner.BorderWidth = value; }
        }

        [Category("Appearance")]
        [ShadowProperty("LegendLabel", "LegendLabel")]
        public string LegendLabel
        {
            get { return _realReferenceLine.LegendLabel; }
            set
            {
                // String != compares by value and handles null. A null label replacing a non-null
                // one therefore counts as a change and is raised.
                if (_realReferenceLine.LegendLabel != value)
                {
                    _realReferenceLine.LegendLabel = value;
                    RaiseComponentChanged();
                }
            }
        }
    }
}
