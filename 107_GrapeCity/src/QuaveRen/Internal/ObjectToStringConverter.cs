/*
 * Passes values through unchanged on the way in and renders them as text on the way out.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Type converter thats converts binding input/output values
	/// </summary>
	internal sealed class ObjectToStringConverter : TypeConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return value;
		}

		/// <summary>
		/// The destination type is not checked. A null value and a null ToString result both give
		/// an empty string.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			string strval = null;
			if (value != null)
			{
				strval = value.ToString();
			}

			if (strval == null)
			{
				strval = string.Empty;
			}

			return strval;
		}
	}
}
