/*
 * Shows an int property as the localized Auto text when its value is -1, and turns that text back
 * into -1.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.BarCodes.Resources;

namespace GrapeCity.QuaveRen.BarCodes
{
	internal class NumberConverterAuto : Int32Converter
	{
		#region TypeConverter Members

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Any other value is written with ToString and no culture.
				if ((int)value == -1) return Resources.Resources.Auto;
				else return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Auto or empty text gives -1. Other text is parsed with CurrentCulture, not the
			// culture passed in, and non-numeric text throws FormatException.
			if (value.ToString() == Resources.Resources.Auto || value.ToString() == String.Empty) return -1;
			else return Int32.Parse(value.ToString(), System.Globalization.CultureInfo.CurrentCulture);
		}
		#endregion
	}
}
