/*
 * Exposes one chart axis line to the designer's property grid. Initialize binds the descriptor
 * either to the category axis or to one of the value axes, and stores that axis in its own field
 * and in the base's _realPart. Colour and line style are read from the computed style and written
 * back through StyleDesigner. The end cap is read and written on the axis object itself. Every
 * setter ends with RaiseComponentChanged, and the end cap setter does so only when the value
 * actually differs. Initialize must run before any property is read, because the end cap
 * dereferences _realAxis.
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
    internal sealed class AxisLineDesciptor : StyledPartDescriptor
    {
        /// <summary>
        /// The axis whose line this descriptor edits. It stays null until Initialize assigns it for
        /// an AxisXLine or AxisYLine part.
        /// </summary>
        private Axis _realAxis;

        protected override void InitActionList()
        {
            // Attaches the shared chart-part action list, built over this descriptor.
            ActionLists.Add(new ChartPartActionList(this));
        }

        internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
        {
            // Base setup runs first; the switch below then reads Chart from the base class.
            base.Initialize(chartDesigner, partType, numberGliph);

            // Chooses the model axis: X maps to the single category axis, and Y maps to the value
            // axis at index numberGliph, so numberGliph 1 picks the second entry of
            // ChartValueAxes. Any other part type leaves _realAxis unchanged.
            switch (partType)
            {
                case ChartParts.AxisXLine:
                    _realAxis = Chart.CategoryAxis.Axis;
                    break;
                case ChartParts.AxisYLine:
                    _realAxis = Chart.ChartValueAxes[numberGliph].Axis;
                    break;
            }
            // Hands the chosen axis to the base class as the part being described.
            _realPart = _realAxis;
        }

        #region Shadow properties for ChartParts

        [ShadowProperty("PropertyAxisColor", "PropertyAxisColorDescription")]
        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderColorConverter))]
        [Editor(typeof(ColorTypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public BorderColorDesigner AxisColor
        {
            // Each read builds a new wrapper around the computed border colour, which serves as
            // the axis line colour.
            get { return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor); }
            set
            {
                StyleDesigner.BorderColor = value;
                RaiseComponentChanged();
            }
        }

        [ShadowProperty("PropertyAxisEndCap", "PropertyAxisEndCapDescription")]
        [Category("Appearance")]
        [ExpressionBaseType(typeof(AxisEndCap))]
        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public ExpressionInfo AxisEndCap
        {
            get { return _realAxis.EndCap; }
            set
            {
                // Assigns and notifies only when the expression differs, so assigning the same
                // value again raises no change event.
                if (_realAxis.EndCap != value)
                {
                    _realAxis.EndCap = value;
                    RaiseComponentChanged();
                }
            }
        }

        [ShadowProperty("PropertyAxisStyle", "PropertyAxisStyleDescription")]
        [Category("Appearance")]
        [TypeConverter(typeof(DefaultBorderStyleConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor),typeof(System.Drawing.Design.UITypeEditor))]
        public BorderStyleDesigner BorderStyle
        {
            // The axis line pattern is taken from the computed border style.
            get { return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle); }
            set
            {
                StyleDesigner.BorderStyle = value;
                RaiseComponentChanged();
            }
        }

        #endregion
    }
}
