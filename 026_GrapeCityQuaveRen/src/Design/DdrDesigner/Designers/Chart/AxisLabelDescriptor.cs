/*
 * Exposes an axis's label settings as designer properties. Initialize binds the descriptor to the
 * category axis or to one value axis, and the properties then read and write that Axis object
 * directly. Initialize must run before any property is used, since each property dereferences
 * _realAxis. Changes are announced through RaiseComponentChanged, and the visibility change is
 * also wrapped in a ComponentUpdate scope.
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
    internal sealed class AxisLabelDescriptor : StyledPartDescriptor
    {
        private Axis _realAxis;

        protected override Styles[] StyleProperties
        {
            get
            {
                return StylesArray;
            }
        }

        /// <summary>
        /// Shared by all instances. It limits the style properties offered for labels to font,
        /// colour, text decoration and format.
        /// </summary>
        private static readonly Styles[] StylesArray = new[] { Styles.Font, Styles.Color, Styles.TextDecoration, Styles.Format };

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            base.Initialize(chartDesigner, partType, numberGliph);
            // X labels belong to the category axis. Y labels use numberGliph as the index into
            // ChartValueAxes. The Axis itself, not one of its sub-parts, becomes _realPart.
            if (partType == ChartParts.AxisXLabel)
            {
                _realAxis = Chart.CategoryAxis.Axis;
            }
            else if (partType == ChartParts.AxisYLabel)
            {
                _realAxis = Chart.ChartValueAxes[numberGliph].Axis;
            }
            _realPart = _realAxis;
        }

        /// <summary>
        /// Private, and shown through its ShadowProperty attribute as the axis Visible flag. The
        /// setter returns early when the value is unchanged; otherwise it makes the change and
        /// raises it inside a ComponentUpdate on the designer's component.
        /// </summary>
        [ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
        [LocalizedCategory("Labels")]
        private bool Caption
        {
            get
            {
                return _realAxis.Visible;
            }
            set
            {
                if (_realAxis.Visible == value)
                {
                    return;
                }
                using (new ComponentUpdate(Designer.Component))
                {
                    _realAxis.Visible = value;
                    RaiseComponentChanged();
                }
            }
        }

        [ExpressionBaseType(typeof(AxisLabelOrientation))]
        [ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyLabelTextOrientationDescription)]
        [LocalizedCategory("Labels")]
        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        public ExpressionInfo TextOrientation
        {
            // The invariant culture keeps the enum member name as the expression text, which the
            // setter can parse back.
            get { return ExpressionInfo.FromString(_realAxis.LabelsTextOrientation.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
            // Enum.Parse is case-sensitive here and throws ArgumentException for text that is not
            // an AxisLabelOrientation member, leaving the axis unchanged. A change is raised only
            // when the parsed value differs from the current one.
            set
            {
                AxisLabelOrientation newValue = (AxisLabelOrientation)Enum.Parse(typeof(AxisLabelOrientation),
                    value.Expression);

                if (_realAxis.LabelsTextOrientation != newValue)
                {
                    _realAxis.LabelsTextOrientation = newValue;
                    RaiseComponentChanged();
                }
            }
        }
    }
}
