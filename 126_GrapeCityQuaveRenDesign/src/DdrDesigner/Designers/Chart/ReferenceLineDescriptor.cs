/*
 * Exposes the chart's reference line to the designer's property grid. Initialize takes the line
 * from Chart.ReferenceLine and registers it with the base class as _realPart. Colour, pattern and
 * width are read from the computed style and written back through StyleDesigner, and these three
 * setters do not call RaiseComponentChanged. Value and LegendLabel live on the reference line
 * object itself. Their setters notify only when the new value differs from the current one.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Design.Win.Internal.ast;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class ReferenceLineDescriptor : StyledPartDescriptor
    {
        /// <summary>
        /// The reference line being edited. Initialize sets it, and Value and LegendLabel
        /// dereference it, so those properties need Initialize to have run first.
        /// </summary>
        private ReferenceLine _realReferenceLine;

        protected override void InitActionList()
        {
            // Attaches the same chart-part action list used by the other part descriptors.
            ActionLists.Add(new ChartPartActionList(this));
        }

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            base.Initialize(chartDesigner, partType, numberGliph);
            // Unlike the axis descriptor, partType and numberGliph select nothing here, because
            // Chart exposes a single ReferenceLine.
            _realReferenceLine = Chart.ReferenceLine;
            _realPart = _realReferenceLine;
        }

        #region Shadow properties for ChartParts

        [ShadowProperty("Color", "Color")]
        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderColorConverter))]
        [Editor(typeof(ColorTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public BorderColorDesigner LineColor
        {
            // Line colour maps to the style's border colour, and each read wraps the computed
            // value in a new object.
            get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
            set
            {
                // Written straight to StyleDesigner, with no change notification from this setter.
                StyleDesigner.BorderColor = value;
            }
        }

        [ShadowProperty("Value", "Value")]
        [Category("Appearance")]
        [TypeConverter( typeof( VariantExpressionInfoConverter ) )]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo Value
        {
            get { return _realReferenceLine.Value; }
            set
            {
                // Compares before assigning, so an unchanged expression produces no
                // component-changed event.
                if( _realReferenceLine.Value != value )
                {
                    _realReferenceLine.Value = value;
                    RaiseComponentChanged();
                }
            }
        }

        [ShadowProperty("Style", "Style")]
        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderStyleConverter))]
        public BorderStyleDesigner BorderStyle
        {
            // The line pattern comes from the computed border style and is written back the same
            // way as the colour.
            get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
            set
            {
                StyleDesigner.BorderStyle = value;
            }
        }

        [ShadowProperty("Width", "Width")]
        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderWidthConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public BorderWidthDesigner Width
        {
            // Line thickness maps to the style's border width.
            get { return new BorderWidthDesigner(StyleDesigner.ComputedStyle.BorderWidth); }
            set {StyleDesigner.BorderWidth = value; }
        }

        [ShadowProperty("LegendLabel", "LegendLabel")]
        [Category("Appearance")]
        public string LegendLabel
        {
            get { return _realReferenceLine.LegendLabel; }
            set
            {
                // Uses the same change guard as Value; under string equality, replacing a null
                // label with null counts as unchanged and raises nothing.
                if (_realReferenceLine.LegendLabel != value)
                {
                    _realReferenceLine.LegendLabel = value;
                    RaiseComponentChanged();
                }
            }
        }

        #endregion
    }
}
