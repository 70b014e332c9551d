using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Globalization;
using System.Drawing;
using GrapeCity.QuaveRen.AR;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Internal class that exists to convert RectangleF objects to and from a serialized form used by the SectionReport class.
	/// </summary>
	internal sealed class BoundsConverter : TypeConverter
	{
		/// <summary>
		/// Flags whether or not this class can convert a RectangleF object to a given type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Only InstanceDescriptor is added here; other targets go through the base converter.
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			else
			{
				return base.CanConvertTo(context, destinationType);
			}
		}

		/// <summary>
		/// Tries to convert a RectangleF object into a different type.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				// Serialized as new RectangleF(x, y, width, height) through the four-float
				// constructor. The descriptor is complete, so no property settings follow.
				Type[] types = new Type[] { typeof(float), typeof(float), typeof(float), typeof(float) };
				ConstructorInfo ctor = typeof(RectangleF).GetConstructor(types);
				// The unboxing cast requires value to be a RectangleF.
				RectangleF rect = (RectangleF)value;
				return new InstanceDescriptor(ctor, new object[] { rect.X, rect.Y, rect.Width, rect.Height });
			}
			else
			{
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
	}
}
