/*
 * Exposes an axis title's settings to the chart designer. Initialize binds to the category axis or
 * to one value axis and makes that axis's Title the _realPart, so the inherited style properties
 * apply to the title. The caption, text orientation and position properties read and write the
 * Title object directly, converting enum values to and from expression text. RaiseComponentChanged
 * follows each change, and the caption change also runs inside a ComponentUpdate scope.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
    internal sealed class AxisTitleDescriptor : StyledPartDescriptor
    {
        private Axis _realAxis;

        /// <summary>
        /// Returns the static StylesArray declared at the end of the class. Static initialisers
        /// have run before any instance uses it.
        /// </summary>
        protected override Styles[] StyleProperties
        {
            get
            {
                return StylesArray;
            }
        }

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            base.Initialize(chartDesigner, partType, numberGliph);
            // numberGliph selects a value axis only for Y titles.
            if (partType == ChartParts.AxisXTitle)
            {
                _realAxis = Chart.CategoryAxis.Axis;
            }
            else if (partType == ChartParts.AxisYTitle)
            {
                _realAxis = Chart.ChartValueAxes[numberGliph].Axis;
            }

            // Unlike the label and line descriptors, which use the axis, this descriptor makes the
            // title object _realPart.
            _realPart = _realAxis.Title;
        }

        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        [LocalizedCategory("Title")]
        [ExpressionBaseType(typeof(AxisTextOrientation))]
        [ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyTextOrientationDescription)]
        public ExpressionInfo TextOrientation
        {
            get { return ExpressionInfo.FromString(_realAxis.Title.TextOrientation.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
            // The expression text must be text that Enum.Parse accepts for AxisTextOrientation, or
            // Enum.Parse throws and nothing changes. The getter emits the member name, so writing
            // back the same value parses to the current orientation and raises no change.
            set
            {
                AxisTextOrientation newValue = (AxisTextOrientation)Enum.Parse(typeof(AxisTextOrientation),
                    value.Expression);

                if (_realAxis.Title.TextOrientation != newValue)
                {
                    _realAxis.Title.TextOrientation = newValue;
                    RaiseComponentChanged();
                }
            }
        }

        /// <summary>
        /// Private, and shown through its ShadowProperty attribute. An unchanged caption returns
        /// early; otherwise the assignment and the change notification happen inside a
        /// ComponentUpdate on the designer's component.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(StringExpressionInfoConverter))]
        [ShadowProperty(ResourceKey.PropertyAxisTitle, ResourceKey.PropertyAxisTitleDescription)]
        [LocalizedCategory("Title")]
        private ExpressionInfo Caption
        {
            get { return _realAxis.Title.Caption; }
            set
            {
                if (_realAxis.Title.Caption == value)
                {
                    return;
                }
                using (new ComponentUpdate(Designer.Component))
                {
                    _realAxis.Title.Caption = value;
                    RaiseComponentChanged();
                }
            }
        }

        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        [LocalizedCategory("Title")]
        [ExpressionBaseType(typeof(TitlePosition))]
        [ShadowProperty(ResourceKey.PropertyTitlePosition, ResourceKey.PropertyTitlePositionDescription)]
        public ExpressionInfo TitlePosition
        {
            get { return ExpressionInfo.FromString(_realAxis.Title.Position.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
            // Same parse-then-compare pattern, applied to the title position.
            set
            {
                TitlePosition newValue = (TitlePosition)Enum.Parse(typeof(TitlePosition), value.Expression);
                if (_realAxis.Title.Position != newValue)
                {
                    _realAxis.Title.Position = newValue;
                    RaiseComponentChanged();
                }
            }
        }

        /// <summary>
        /// Titles get font, colour and text decoration, but not the Format entry that labels have.
        /// </summary>
        private static readonly Styles[] StylesArray = new[] { Styles.Font, Styles.Color, Styles.TextDecoration };
    }
}
