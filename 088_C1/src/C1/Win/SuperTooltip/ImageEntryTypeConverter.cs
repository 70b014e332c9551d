/*
 * Turns an ImageEntry into an InstanceDescriptor that rebuilds it through its (string, Image)
 * constructor with the entry's Key and Image, so designer code can recreate it; other target types
 * go to the base TypeConverter.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Converts ImageEntry objects to instance descriptors for designer serialization.
	/// </summary>
	internal class ImageEntryTypeConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
		{
			if (destType == typeof(InstanceDescriptor))
			{
				// The type array must match ImageEntry's public (key, image) constructor, or
				// GetConstructor returns null.
				ConstructorInfo ci = typeof(ImageEntry).GetConstructor(new Type[] {typeof(string), typeof(System.Drawing.Image) });
				return new InstanceDescriptor( ci,
					new object[] {((ImageEntry)value).Key, ((ImageEntry)value).Image });
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
