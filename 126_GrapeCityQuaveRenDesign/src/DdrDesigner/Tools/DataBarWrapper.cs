/*
 * Holds the settings of a data bar as six expressions: a value, the minimum, zero and maximum of
 * its scale, a color and a negative color. Each one is kept in a private field and exposed through
 * a plain get/set property. Attributes on each property choose the designer editor and type
 * converter used to edit it. The constructor sets all six defaults, and no member checks how the
 * values relate to each other.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    sealed class DataBarWrapper
    {
        private ExpressionInfo _value;
        private ExpressionInfo _minimum;
        private ExpressionInfo _zero;
        private ExpressionInfo _maximum;
        private ExpressionInfo _color;
        private ExpressionInfo _negativeColor;

        internal DataBarWrapper()
        {
            // The defaults put the value 50 midway between a minimum of 0 and a maximum of 100,
            // with zero at 0. Each number is turned into text before it becomes an expression.
            this._value = ExpressionInfo.FromString((50).ToString());
            this._minimum = ExpressionInfo.FromString((0).ToString());
            this._zero = ExpressionInfo.FromString((0).ToString());
            this._maximum = ExpressionInfo.FromString((100).ToString());
            this._color = ExpressionInfo.FromString("Green");
            // Unlike the other five defaults, the negative color starts from an empty string
            // rather than a color name.
            this._negativeColor = ExpressionInfo.FromString((string.Empty));
        }
        #region Properties

        /// <summary>
        /// The four numeric properties share an expression editor and an integer converter. Their
        /// setters store any value as given, with no range or null check.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        public ExpressionInfo Value
        {
            get { return this._value; }
            set { this._value = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        public ExpressionInfo Minimum
        {
            get { return this._minimum; }
            set { this._minimum = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        public ExpressionInfo Zero
        {
            get { return this._zero; }
            set { this._zero = value; }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        public ExpressionInfo Maximum
        {
            get { return this._maximum; }
            set { this._maximum = value; }
        }

        /// <summary>
        /// Both color properties use a color editor and converter that also offer a transparent
        /// choice.
        /// </summary>
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo Color
        {
            get { return this._color; }
            set { this._color = value; }
        }

        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(System.Drawing.Design.UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo NegativeColor
        {
            get { return this._negativeColor; }
            set { this._negativeColor = value; }
        }

        #endregion
    }
}
