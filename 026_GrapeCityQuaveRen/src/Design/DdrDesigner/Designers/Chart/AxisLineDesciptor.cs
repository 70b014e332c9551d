/*
 * Describes an axis line for the chart designer. Initialize ties it to the category axis or to one
 * value axis. Colour and line style go through the StyleDesigner inherited from
 * StyledPartDescriptor, while the end cap is read and written on the Axis itself. The action list
 * it installs is the base ChartPartActionList, whose handlers all report their commands as
 * unsupported. Initialize has to run before the properties are read.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class AxisLineDesciptor : StyledPartDescriptor
    {
        private Axis _realAxis;

        protected override void InitActionList()
        {
            ActionLists.Add(new ChartPartActionList(this));
        }

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            base.Initialize(chartDesigner, partType, numberGliph);
            // Y lines pick a value axis by numberGliph, and X lines use the category axis.
            // _realPart is the Axis itself.
            if (partType == ChartParts.AxisYLine)
            {
                _realAxis = Chart.ChartValueAxes[numberGliph].Axis;
            }
            else if (partType == ChartParts.AxisXLine)
            {
                _realAxis = Chart.CategoryAxis.Axis;
            }
            _realPart = _realAxis;
        }

        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderColorConverter))]
        [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
        [ShadowProperty(ResourceKey.PropertyAxisColor, ResourceKey.PropertyAxisColorDescription)]
        public BorderColorDesigner AxisColor
        {
            // Each read wraps the computed border colour in a new BorderColorDesigner. The setter
            // writes StyleDesigner.BorderColor and raises a change every time, with no equality
            // check.
            get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
            set
            {
                StyleDesigner.BorderColor = value;
                RaiseComponentChanged();
            }
        }

        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [Category("Appearance")]
        [ExpressionBaseType(typeof(AxisEndCap))]
        [ShadowProperty(ResourceKey.PropertyAxisEndCap, ResourceKey.PropertyAxisEndCapDescription)]
        public ExpressionInfo AxisEndCap
        {
            get { return _realAxis.EndCap; }
            set
            {
                // The expression is stored and announced only when != reports it as different from
                // the stored one.
                if (_realAxis.EndCap != value)
                {
                    _realAxis.EndCap = value;
                    RaiseComponentChanged();
                }
            }
        }

        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderStyleConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [ShadowProperty(ResourceKey.PropertyAxisStyle, ResourceKey.PropertyAxisStyleDescription)]
        public BorderStyleDesigner BorderStyle
        {
            // Same pattern as AxisColor, applied to the computed border style.
            get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
            set
            {
                StyleDesigner.BorderStyle = value;
                RaiseComponentChanged();
            }
        }
    }
}
