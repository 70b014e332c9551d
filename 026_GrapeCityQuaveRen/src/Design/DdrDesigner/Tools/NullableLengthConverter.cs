/*
 * Makes length properties optional: both conversions call the base's protected overloads with
 * isNullable true, so empty text becomes Length.Empty and an undefined length displays as empty
 * text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class NullableLengthConverter : LengthConverter
	{
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return ConvertFrom(context, culture, value, true);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return ConvertTo(context, culture, value, destinationType, true);
		}
	}
}
