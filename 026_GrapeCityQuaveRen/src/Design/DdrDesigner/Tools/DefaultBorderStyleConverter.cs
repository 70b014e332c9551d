/*
 * Adapts the enum expression converter, fixed to BorderStyle, to a BorderStyleDesigner that holds
 * only a default style. Parsing wraps the resulting expression in a designer, and formatting
 * writes just its Default. The drop-down reuses the base converter's values, each wrapped in a
 * designer and cached after the first successful build.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class DefaultBorderStyleConverter : EnumExpressionInfoConverter
    {
        /// <summary>
        /// Cached drop-down choices, null until the first successful build.
        /// </summary>
        private StandardValuesCollection _designBorderStyleValues;

        /// <summary>
        /// The base converter is always constructed for BorderStyle.
        /// </summary>
        public DefaultBorderStyleConverter(Type enumBaseType): base(typeof(BorderStyle))
        {
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Parses with the four-argument overload, passing true, the flag the root style
            // converter uses for side slots. A result that is not an ExpressionInfo, including
            // null, is passed back unwrapped.
            var retVal = this.ConvertFrom(context, culture, value, true);
            if (retVal != null && retVal is ExpressionInfo)
            {
                return new BorderStyleDesigner((ExpressionInfo)retVal);
            }
            return retVal;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                var designer = value as BorderStyleDesigner;
                if (designer == null)
                    return string.Empty;
                // Per-side styles are dropped; only the default style is written.
                return base.ConvertTo(context, culture, designer.Default, destinationType);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // Only the Default entry is used.
            return new BorderStyleDesigner((ExpressionInfo)propertyValues["Default"]);
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // Always offers the style list as a drop-down.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            if (_designBorderStyleValues == null)
            {
                var borderStyleValues = base.GetStandardValues(context);
                try
                {
                    // Wraps each base value in a single-style designer, keeping the base order.
                    var borderStyle = new BorderStyleDesigner[borderStyleValues.Count];
                    for (int i = 0; i < borderStyleValues.Count; i++)
                        borderStyle[i] = new BorderStyleDesigner((ExpressionInfo)borderStyleValues[i]);
                    _designBorderStyleValues = new StandardValuesCollection(borderStyle);
                }
                catch (ArgumentNullException)
                {
                    // If building fails with an argument exception, null is returned and the cache
                    // stays empty, so the next call retries.
                    return _designBorderStyleValues;
                }
                catch (ArgumentException)
                {
                    return _designBorderStyleValues;
                }
            }
            return _designBorderStyleValues;
        }
    }
}
