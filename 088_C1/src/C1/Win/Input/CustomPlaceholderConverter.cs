using System;
using System.Reflection;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using C1.Win.Input.Localization;
using D = C1.Win.Input.Localization.DesignStrings.CustomPlaceholder;

namespace C1.Win.Input
{
    /// <summary>
    /// Converts a CustomPlaceholder instance to/from <see cref="System.String"/>
    /// and <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/>.
    /// </summary>
    internal class CustomPlaceholderConverter : TypeConverter
	{
        /// <summary>
        /// Indicates wether destination Type can be converted by the converter.
        /// </summary>
        /// <param name="context">
        /// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
        /// that indicates information about the context about this converter.
        /// </param>
        /// <param name="type">Type to convert to.</param>
        /// <returns>
        /// true if the converter can convert to the destination type (<strong>string</strong> or <see cref="InstanceDescriptor"/>);
        /// otherwise false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type type)
		{
			if ( (type == typeof(string)) || ( type == typeof(InstanceDescriptor) ) )
			{
				return true;
			}
			return base.CanConvertTo (context, type);
		}

		/// <summary>
		/// Converts <paramref name="value"/> to <paramref name="destinationType"/>.
		/// </summary>
		/// <param name="context">
		/// <see cref="System.ComponentModel.ITypeDescriptorContext"/>
		/// that indicates information about the context about this converter.
		/// </param>
		/// <param name="culture">
		/// <see cref="System.Globalization.CultureInfo"/>
		/// in which the <paramref name="value"/> should be converted to <paramref name="destinationType"/>.
		/// </param>
		/// <param name="value">
		/// Instance of the <see cref="C1.Win.Input.Validation.CustomPlaceholder"/> to convert.
		/// </param>
		/// <param name="destinationType">
		/// Type to convert <paramref name="value"/> to. It should be <strong>string</strong>
		/// or <see cref="System.ComponentModel.Design.Serialization.InstanceDescriptor"/>
		/// type.
		/// </param>
		/// <returns>An Object, that represents the converted value.</returns>
		public override object ConvertTo(
			ITypeDescriptorContext context, 
			CultureInfo culture, 
			object value, 
			Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			if (destinationType == typeof(string))
			{
				var instance = (C1.Win.Input.Validation.CustomPlaceholder)value;

				// A zero char means no placeholder is set, so the caption shows the
				// empty-placeholder name instead.
				if (instance.Placeholder == (char)0)
				{
                    return string.Format(CultureInfo.CurrentCulture,
						D.CustomPlaceholderCaption,
						D.EmptyPlaceholderName);
				}

                return string.Format(CultureInfo.CurrentCulture,
					D.CustomPlaceholderCaption,
					instance.Placeholder);
			}

			if (destinationType == typeof(InstanceDescriptor))
			{
				// Serialization uses the constructor taking placeholder, optional, lookup chars,
				// case sensitivity and excluding, and the values must follow that order.
				ConstructorInfo cInfo =
					value.GetType().GetConstructor(
					new Type[] {
						typeof(char), typeof(bool),
						typeof(string), typeof(bool),
						typeof(bool)
					});
				var instance = (C1.Win.Input.Validation.CustomPlaceholder)value;
				return new InstanceDescriptor(cInfo,
					new object[] {
						instance.Placeholder, instance.Optional,
						instance.LookupChars, instance.CaseSensitive,
						instance.Excluding
					});
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
