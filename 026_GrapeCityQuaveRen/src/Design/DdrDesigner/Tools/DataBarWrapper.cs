/*
 * Holds the six expression-valued settings of a data bar so a property grid can edit them, each
 * shown with an expression or colour editor and converter chosen by attributes. The constructor
 * seeds defaults and the properties are plain get/set pairs with no checking.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DataBarWrapper
    {
        #region Constructor
        /// <summary>
        /// Defaults describe a half-filled bar: value 50 on a 0 to 100 range with a zero point of
        /// 0, drawn in Green.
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

        #endregion //Constructor

        #region Properties

        private ExpressionInfo _value;
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private ExpressionInfo _minimum;
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        private ExpressionInfo _zero;
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Zero
        {
            get { return _zero; }
            set { _zero = value; }
        }

        private ExpressionInfo _maximum;
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        private ExpressionInfo _color;
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo Color
        {
            get { return _color; }
            set { _color = value; }
        }

        private ExpressionInfo _negativeColor;
        [Editor(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo NegativeColor
        {
            get { return _negativeColor; }
            set { _negativeColor = value; }
        }

        #endregion // Properties
    }
}
