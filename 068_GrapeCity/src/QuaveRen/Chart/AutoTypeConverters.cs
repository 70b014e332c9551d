using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Converts a double property whose NaN value means "chosen automatically"; NaN is shown and
	/// entered as "Auto" (an empty text also gives NaN).
	/// </summary>
	internal class DoubleConverterWithAuto : DoubleConverter
	{
		internal const string AutoText = "Auto";

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text && (text.Trim().Length == 0 || string.Equals(text.Trim(), AutoText, StringComparison.OrdinalIgnoreCase)))
				return double.NaN;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is double number && double.IsNaN(number))
				return AutoText;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// The float counterpart of <see cref="DoubleConverterWithAuto"/>.
	/// </summary>
	internal class FloatConverterWithAuto : SingleConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text && (text.Trim().Length == 0 || string.Equals(text.Trim(), DoubleConverterWithAuto.AutoText, StringComparison.OrdinalIgnoreCase)))
				return float.NaN;
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is float number && float.IsNaN(number))
				return DoubleConverterWithAuto.AutoText;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Converts the chart's colour palette between its value and its name.
	/// </summary>
	internal class ColorPaletteTypeConverter : EnumConverter
	{
		public ColorPaletteTypeConverter() : base(typeof(ColorPalette))
		{
		}
	}
}
