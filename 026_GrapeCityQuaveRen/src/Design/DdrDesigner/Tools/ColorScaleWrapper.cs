/*
 * Holds the settings of a three-point color scale as design-time expressions: the value being
 * scaled, a minimum, middle and maximum threshold, and a color for each. Each property reads or
 * writes only its own field, with no checks and no link between properties. Its attributes pick
 * the property-grid editor and converter: the general expression editor with the field-list
 * converter for the value and thresholds, and the transparent-capable color editor for the three
 * colors.
 */
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;


namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    using System.ComponentModel;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    internal sealed class ColorScaleWrapper
    {
        private ExpressionInfo _value;
        private ExpressionInfo _minimum;
        private ExpressionInfo _minimumColor;
        private ExpressionInfo _middle;
        private ExpressionInfo _middleColor;
        private ExpressionInfo _maximum;
        private ExpressionInfo _maximumColor;

        /// <summary>
        /// Only the report item value comes from the caller. Thresholds default to 0, 50 and 100,
        /// with colors Silver, Gainsboro and WhiteSmoke, each parsed by ExpressionInfo.FromString,
        /// so a new wrapper already describes a complete scale.
        /// </summary>
        internal ColorScaleWrapper(ExpressionInfo reportItemValue)
        {
            _value = reportItemValue;
            _minimum = ExpressionInfo.FromString("0");
            _minimumColor = ExpressionInfo.FromString("Silver");
            _middle = ExpressionInfo.FromString("50");
            _middleColor = ExpressionInfo.FromString("Gainsboro");
            _maximum = ExpressionInfo.FromString("100");
            _maximumColor = ExpressionInfo.FromString("WhiteSmoke");
        }

        /// <summary>
        /// The expression being placed on the scale; the setter stores any value as given, null
        /// included.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Minimum, Middle and Maximum are not checked against each other, so this class does not
        /// keep them in ascending order.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Minimum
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


        /// <summary>
        /// Paired with Minimum; its converter is ColorTransparentExpressionInfoConverter, unlike
        /// the field-list converter on the threshold properties.
        /// </summary>
        [Editor(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo MinimumColor
        {
            get
            {
                return _minimumColor;
            }
            set
            {
                _minimumColor = value;
            }
        }

        /// <summary>
        /// Default 50, halfway between the default Minimum and Maximum.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        public ExpressionInfo Middle
        {
            get
            {
                return _middle;
            }
            set
            {
                _middle = value;
            }
        }

        /// <summary>
        /// Paired with Middle and edited the same way as MinimumColor.
        /// </summary>
        [Editor(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo MiddleColor
        {
            get
            {
                return _middleColor;
            }
            set
            {
                _middleColor = value;
            }
        }

        /// <summary>
        /// Default 100; its attributes match those of Minimum and Middle, listed in the other
        /// order.
        /// </summary>
        [TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo Maximum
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

        /// <summary>
        /// Paired with Maximum, with the same editor and converter as the other two colors.
        /// </summary>
        [Editor(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent), typeof(UITypeEditor))]
        [TypeConverter(typeof(ColorTransparentExpressionInfoConverter))]
        public ExpressionInfo MaximumColor
        {
            get
            {
                return _maximumColor;
            }
            set
            {
                _maximumColor = value;
            }
        }
    }
}
