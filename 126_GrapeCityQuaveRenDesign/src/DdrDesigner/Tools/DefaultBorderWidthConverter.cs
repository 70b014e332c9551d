using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// The DefaultBorderWidthConverter is a type converter that converts border widths that are stored as strings
    /// with a specific format into their component values.
    /// </summary>
    internal sealed class DefaultBorderWidthConverter : LengthExpressionInfoConverter
    {
        #region Methods (3)

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <returns>An System.Object that represents the converted value</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo
            culture, object value)
        {
            // Unlike the border style converter, this uses the plain three-argument base
            // conversion of a length expression.
            var converted = base.ConvertFrom(context, culture, value);

            // Length expressions are wrapped in a BorderWidthDesigner so the grid edits the
            // designer object; other results pass through as they are.
            if (converted is ExpressionInfo)
                return new BorderWidthDesigner((ExpressionInfo)converted);
            else
                return converted;
        }

        /// <summary>
        /// Converts the given value object to the specified type, using the specified context and culture information.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A System.Globalization.CultureInfo. If null is passed, the current culture is assumed.</param>
        /// <param name="value">The System.Object to convert.</param>
        /// <param name="destinationType">The System.Type to convert the value parameter to.</param>
        /// <returns>An System.Object that represents the converted value</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo
            culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Anything other than a BorderWidthDesigner, including null, is shown as an empty
                // string.
                if (!(value is BorderWidthDesigner))
                    return string.Empty;
                var bwd = (BorderWidthDesigner)value;
                // Only the Default width is formatted, for example a default of 1pt shows as that
                // length text.
                return base.ConvertTo(context, culture, bwd.Default, destinationType);
            }

            // For non-string targets the original value, not its Default, goes to the base.
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// When overridden in a derived class, re-creates an System.Object given a set
        /// of property values for the object. This always returns a BorderWidthDesigner.
        /// </summary>
        /// <param name="context">An System.ComponentModel.ITypeDescriptorContext that provides a format context.</param>
        /// <param name="propertyValues">An System.Collections.IDictionary of new property values.</param>
        /// <returns>An System.Object representing the border width</returns>
        public override object CreateInstance(ITypeDescriptorContext context,
            System.Collections.IDictionary propertyValues)
        {
            // Rebuilt from the edited child values; the Default entry must be an ExpressionInfo or
            // null, otherwise the cast throws InvalidCastException.
            return new BorderWidthDesigner((ExpressionInfo)propertyValues["Default"]);
        }

        #endregion Methods
    }
}
