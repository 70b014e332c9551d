/*
 * Converts a max-length value between its text form in the property grid and an int. Zero means no
 * limit and is shown as an empty string.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using Resources;

	public class MaxLengthConverter : TypeConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string val)
			{
				if (string.IsNullOrEmpty(val))
				{
					return 0;
				}

				// Only 1 to 1,000,000,000 is accepted. Text such as "0", "-5", "abc" or a value
				// over the limit throws ArgumentException with the localized message.
				if (int.TryParse(val, out var result) && result >= 1 && result <= 1_000_000_000)
				{
					return result;
				}
				throw new ArgumentException(CommonResources.InputFieldMaxLengthError);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int)
			{
				var val = (int)value;
				// Zero becomes an empty string, so empty text converts to 0 and back to empty
				// text.
				if (val == 0)
				{
					return string.Empty;
				}
				return val.ToString(culture);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}
	}
}
