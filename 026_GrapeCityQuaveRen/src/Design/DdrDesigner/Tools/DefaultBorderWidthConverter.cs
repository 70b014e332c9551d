/*
 * Adapts the length expression converter to a BorderWidthDesigner that carries only a default
 * width. Parsed expressions are wrapped in a designer, formatting writes only the designer's
 * Default, and CreateInstance reads just the Default entry.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DefaultBorderWidthConverter : LengthExpressionInfoConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var retVal = base.ConvertFrom(context, culture, value);
            // Results other than an ExpressionInfo, including null, pass through unwrapped.
            if (retVal != null && retVal is GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)
            {
                return new BorderWidthDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)retVal);
            }
            return retVal;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var designer = value as BorderWidthDesigner;
                if (designer == null)
                    return string.Empty;
                // Per-side widths are not part of the text; only Default is formatted, and a
                // non-designer value gives an empty string.
                return base.ConvertTo(context, culture, designer.Default, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            return new BorderWidthDesigner((GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)propertyValues["Default"]);
        }
    }
}
