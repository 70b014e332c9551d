/*
 * Parses text typed for a maximum length into an int, rejecting values outside a fixed range.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.AR;

namespace GrapeCity.QuaveRen.Internal
{
	internal sealed class MaxLengthConverter : TypeConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string strVal)
			{
				// Empty or null text means 0.
				if (string.IsNullOrEmpty(strVal))
					return 0;

				// The accepted range is 1 to 1,000,000,000 inclusive. For example, "250" gives
				// 250, while "0", "-5", "1000000001" or non-numeric text throw ArgumentException.
				// The parse ignores the culture argument.
				if (int.TryParse(strVal, out var result) && result >= 1 && result <= 1000000000)
					return result;

				throw new ArgumentException(CommonResources.InputFieldMaxLengthError);
			}
			return base.ConvertFrom(context, culture, value);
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
