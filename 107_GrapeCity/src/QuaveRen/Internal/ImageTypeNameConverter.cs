/*
 * Produces a short type label for a value, with images labelled by their raw format.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Document.Drawing;

namespace GrapeCity.QuaveRen.Internal
{
	internal class ImageTypeNameConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType != typeof(string))
			{
				return false;
			}

			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			// Any target other than string, and a null value, give an empty string.
			if (destinationType != typeof(string))
				return string.Empty;
			if (value == null)
				return string.Empty;

			var se = value as Image;
			if (se != null)
			{
				var format = se.RawFormat?.ToString();
				var type = typeof(Image);
				if (String.IsNullOrWhiteSpace(format))
					return type.FullName ?? "";
				// If RawFormat's text is "Png", for example, the label is "Image.Png". Blank
				// format text gives the full name of the Image type instead.
				return $"{type.Name}.{format}";
			}
			return value.GetType().FullName;
		}
	}
}
