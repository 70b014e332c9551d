/*
 * Adapts the color-expression converter so that a border color property works with
 * BorderColorDesigner objects. Parsed expressions are wrapped, the grid text shows the wrapper's
 * Default color, and both the drop-down list and CreateInstance produce wrappers too.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DefaultBorderColorConverter : ColorExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The base parses the text. Only an ExpressionInfo result is wrapped; other results,
            // such as null, pass through.
            object convert = base.ConvertFrom(context, culture, value);
            switch (convert)
            {
                case ExpressionInfo expression:
                    return new BorderColorDesigner(expression);
                default:
                    return convert;
            }
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Anything other than a BorderColorDesigner, including null, displays as empty
                // text.
                if (!(value is BorderColorDesigner colorDesigner))
                    return string.Empty;
                return base.ConvertTo(context, culture, colorDesigner.Default, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Built once from the base standard colors and reused by every later call on this
        /// converter instance.
        /// </summary>
        private StandardValuesCollection _designBorderColorValues;
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_designBorderColorValues == null)
            {
                var colorExpressions = base.GetStandardValues(context);
                // If wrapping fails, the field is still unset, so null is returned and the next
                // call tries again.
                try
                {
                    var borderColors = new BorderColorDesigner[colorExpressions.Count];
                    for (int i = 0; i < colorExpressions.Count; i++)
                        borderColors[i] = new BorderColorDesigner((ExpressionInfo)colorExpressions[i]);
                    _designBorderColorValues = new StandardValuesCollection(borderColors);
                }
                catch (ArgumentNullException)
                {
                    return _designBorderColorValues;
                }
                catch (ArgumentException)
                {
                    return _designBorderColorValues;
                }
            }
            return _designBorderColorValues;
        }

        public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
        {
            // The new wrapper is built from the Default entry alone; other entries in
            // propertyValues are ignored.
            var defaultExpression = (ExpressionInfo)propertyValues["Default"];
            return new BorderColorDesigner(defaultExpression);
        }
    }
}
