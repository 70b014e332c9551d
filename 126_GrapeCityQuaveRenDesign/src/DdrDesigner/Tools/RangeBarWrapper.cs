/*
 * Holds seven editable range-bar settings as expression objects so that design-time property
 * browsing can show and change them. The constructor seeds every field from a literal string. Each
 * public property is a plain pass-through to its field. Each property is paired with a type
 * converter and a UI editor: the numeric ones use the integer expression converter and the generic
 * expression editor, and the two colour ones use the colour converter and editor that allow
 * transparent.
 */
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.Win.CommonUIEditors;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// There are no methods beyond the accessors, so no call order is needed, and no value is
    /// checked against another: a setter stores whatever expression it gets, null included.
    /// </summary>
    internal sealed class RangeBarWrapper
    {
        /// <summary>
        /// Every setting is an ExpressionInfo rather than an int or a Color, so it can hold either
        /// a fixed value or an expression string.
        /// </summary>
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _minimum;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _maximum;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _startingValue;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _length;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _color;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _progressLength;
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfo _progressColor;

        internal RangeBarWrapper()
        {
            // Defaults are built by parsing text through FromString, which keeps them in the same
            // expression form the editors produce. The four numeric defaults are 0, 100, 25 and
            // 50, and the progress part starts at 30.
            _minimum = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("0");
            _maximum = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("100");
            _startingValue = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("25");
            _length = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("50");
            // The colours are stored as colour names in text, not as System.Drawing.Color values.
            // The colour converter on the Color property is what turns this text into a displayed
            // colour.
            _color = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Green");
            _progressLength = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("30");
            _progressColor = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.FromString("Red");
        }

        /// <summary>
        /// The converter controls how the expression shows and parses as an integer in the grid,
        /// and the editor supplies the drop-down or dialog used to edit it. The same two attributes
        /// are repeated on each numeric property, so a new numeric setting should copy them.
        /// </summary>
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        [EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Minimum 
        { 
            get
            {
                return _minimum;
            }
            set
            {
                _minimum = value;
            }
        }

        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        [EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Maximum 
        { 
            get
            {
                return _maximum;
            }
            set
            {
                _maximum = value; 
            }
        }

        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        [EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo StartingValue 
        { 
            get
            {
                return _startingValue;
            }
            set
            {
                _startingValue = value;
            }
        }

        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        [EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Length 
        {
            get
            {
                return _length;
            }
            set
            {
                _length = value;
            }
        }
        
        /// <summary>
        /// Unlike the numeric properties, this one uses the colour converter and a colour editor
        /// that accepts transparent as a value.
        /// </summary>
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [EditorAttribute(typeof(QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        /// <summary>
        /// ProgressLength uses the same integer converter and editor as Length, so both take the
        /// same kind of input.
        /// </summary>
        [TypeConverter(typeof(IntegerExpressionInfoConverter))]
        [EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ProgressLength 
        {
            get
            {
                return _progressLength;
            }
            set
            {
                _progressLength = value;
            }
        }

        /// <summary>
        /// ProgressColor is paired exactly like Color, so both colour settings offer the same
        /// choices, transparent included.
        /// </summary>
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        [EditorAttribute(typeof(QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        public GrapeCity.Enterprise.Data.Expressions.ExpressionInfo ProgressColor
        {
            get
            {
                return _progressColor;
            }
            set
            {
                _progressColor = value;
            }
        }
    }
}
