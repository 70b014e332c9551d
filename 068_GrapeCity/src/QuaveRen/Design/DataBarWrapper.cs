/*
 * Holds the six expressions a designer edits for a data bar: the value, the minimum, zero and
 * maximum of its range, and the bar and negative colors. Each one is an ExpressionInfo behind a
 * plain get/set property. The attributes tell a property grid which converter and editor to use:
 * field-list string editing for the numeric properties, and color editing that allows transparency
 * for the two colors.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.ServiceModel.Channels;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design
{
    /// <summary>
    /// Class to store Data Bar parameters.
    /// </summary>
    internal sealed class DataBarWrapper
    {
        private ExpressionInfo _value;
        private ExpressionInfo _minimum;
        private ExpressionInfo _zero;
        private ExpressionInfo _maximum;
        private ExpressionInfo _color;
        private ExpressionInfo _negativeColor;

        /// <summary>
        /// Sets the starting values: a value of 50 on a 0 to 100 range with zero at 0, and a green
        /// bar.
        /// </summary>
        internal DataBarWrapper()
        {
            _value = ExpressionInfo.FromString("50");
            _minimum = ExpressionInfo.FromString("0");
            _zero = ExpressionInfo.FromString("0");
            _maximum = ExpressionInfo.FromString("100");
            _color = ExpressionInfo.FromString("Green");
            _negativeColor = ExpressionInfo.FromString("");
        }

        /// <summary>
        /// The setter stores whatever it is given, with no null check or range check. A minimum
        /// greater than the maximum is kept as it is.
        /// </summary>
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Minimum
        {
            get { return this._minimum; }
            set { this._minimum = value; }
        }

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Zero
        {
            get { return this._zero; }
            set { this._zero = value; }
        }

        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Maximum
        {
            get { return this._maximum; }
            set { this._maximum = value; }
        }
        
        /// <summary>
        /// Uses a different converter and editor from the numeric properties, so that the color can
        /// be picked or set to transparent.
        /// </summary>
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        public ExpressionInfo Color
        {
            get { return this._color; }
            set { this._color = value; }
        }

        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        public ExpressionInfo NegativeColor
        {
            get { return this._negativeColor; }
            set { this._negativeColor = value; }
        }
    }
}
