#nullable enable
using System;
using System.ComponentModel;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Type converter that shows an object's short type name in the property grid and lets it be
    /// expanded into sub-properties.
    /// </summary>
    internal class GenericExpandableConverter : ExpandableObjectConverter
    {
        /// <summary>Determines if this converter can convert an object in the given source type to the type of this converter, using the specified context.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="sourceType">The type you want to convert from.</param>
        /// <returns>true if this object can perform the conversion; otherwise, false.</returns>
        public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => !(sourceType == typeof(string)) && base.CanConvertFrom(context, sourceType);

        /// <summary>Converts the given value object to the specified destination type, using the specified context and arguments.</summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context. You can use this object to extract additional information about the environment this converter is being invoked from.</param>
        /// <param name="culture">The <see cref="T:System.Globalization.CultureInfo" /> to use as the current culture.</param>
        /// <param name="value">The object to convert.</param>
        /// <param name="destinationType">The type you want to convert to.</param>
        /// <returns>An object that represents the converted value.</returns>
        public override object? ConvertTo(
          ITypeDescriptorContext? context,
          CultureInfo? culture,
          object? value,
          Type? destinationType)
        {
            // ArgumentNullException is thrown for a null destinationType.
            if (destinationType == (Type?) null)
                throw new ArgumentNullException(nameof(destinationType));
            // A null value falls through to the base conversion.
            if (destinationType.Equals(typeof(string)) && value != null)
            {
                string str = value.GetType().ToString();
                // Only the part after the last dot of the full type name is kept. For example,
                // "A.B.Foo" becomes "Foo", and a name with no dot is returned whole.
                int num = str.LastIndexOf('.');
                if (num != -1)
                    return (object) str.Substring(num + 1);
                return (object) str;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
