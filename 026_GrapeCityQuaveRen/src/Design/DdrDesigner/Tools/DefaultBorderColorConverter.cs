/*
 * Adapts the colour expression converter to a BorderColorDesigner that carries only its default
 * colour, so the default border colour can be edited on its own. Parsed expressions and the base
 * converter's drop-down colours are each wrapped in a designer, and formatting writes back only
 * the designer's Default.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DefaultBorderColorConverter : ColorExpressionInfoConverter
    {
        /// <summary>
        /// Drop-down choices built once from the base colour list. The cache stays null if building
        /// fails.
        /// </summary>
        private StandardValuesCollection _designBorderColorValues;

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var retVal = base.ConvertFrom(context, culture, value);
            // Only an ExpressionInfo result is wrapped; null or any other result is returned as
            // the base produced it.
            if (retVal != null && retVal is GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)
            {
                return new BorderColorDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)retVal);
            }
            return retVal;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var designer = value as BorderColorDesigner;
                if (designer == null)
                    return string.Empty;
                // Side colours are not written; only Default is formatted, and a non-designer
                // value gives an empty string.
                return base.ConvertTo(context, culture, designer.Default, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_designBorderColorValues == null)
            {
               var colorValues = base.GetStandardValues(context);
                try
                {
                    // Each base colour becomes a designer holding just a default colour, in the
                    // base list's order.
                    var Borde_Color = new BorderColorDesigner[colorValues.Count];
                    for (int i = 0; i < colorValues.Count; i++)
                        Borde_Color[i] = new BorderColorDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)colorValues[i]);
                    _designBorderColorValues = new StandardValuesCollection(Borde_Color);
                }
                catch (ArgumentNullException)
                {
                    // On an argument exception the cache is still null, so null is returned and
                    // the next call tries again.
                    return _designBorderColorValues;
                }
                catch (ArgumentException)
                {
                    return _designBorderColorValues;
                }
            }
            return _designBorderColorValues;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Only the Default entry is read from the edited values.
            return new BorderColorDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"]);
        }
    }
}
