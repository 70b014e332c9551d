using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Collections;
using System.Globalization;
using System.Drawing;
using GrapeCity.QuaveRen.AR;

namespace GrapeCity.QuaveRen.Internal
{
	/// <summary>
	/// Internal class that exists to convert PointF objects to and from a serialized form used by the SectionReport class.
	/// </summary>
	internal sealed class LocationConverter : TypeConverter
	{
		public LocationConverter() : base()
		{

		}

		/// <summary>
		/// Flags whether or not this class can convert from a given type to a PointF object.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			else
			{
				return base.CanConvertFrom(context, sourceType);
			}
		}

		/// <summary>
		/// Flags whether or not this class can convert a PointF object to a given type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Only InstanceDescriptor is added here; string targets go through the base converter.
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
		/// Converts a PointF object to the given type.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor) && value is PointF pt)
			{
				ConstructorInfo ctor = typeof(PointF).GetConstructor(new Type[] { typeof(float), typeof(float) });
				return new InstanceDescriptor(ctor, new object[] { pt.X, pt.Y });
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Tries to convert a given object into a PointF object using the arguments passed as a filter.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string val)
			{
				// Blank text converts to null, not to PointF.Empty.
				string text = val.Trim();
				if (text.Length == 0)
				{
					return null;
				}

				if (culture == null)
				{
					culture = CultureInfo.CurrentCulture;
				}

				// Everything from the first "in" onwards is dropped, so a unit suffix is ignored.
				// With "," as the list separator, "1.5, 2in" becomes "1.5, 2".
				int index = text.IndexOf("in");
				if (index != -1)
				{
					text = text.Substring(0, index);
					if (text == null)
						return null;
				}

				// Splits on the first character of the culture's list separator, so the expected
				// text depends on the culture used.
				char sep = culture.TextInfo.ListSeparator[0];
				string[] components = text.Split(sep);
				float[] result = new float[components.Length];
				TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
				for (int i = 0; i < result.Length; i++)
				{
					// Each part is parsed by the float converter with the same culture, so decimal
					// separators follow that culture. A part that cannot be parsed throws from
					// there.
					result[i] = (float)floatConverter.ConvertFromString(context, culture, components[i]);
				}

				// Exactly two numbers are required, and any other count throws. For example, "1.5,
				// 2" gives PointF(1.5, 2).
				if (result.Length == 2)
				{
					return new PointF(result[0], result[1]);
				}
				throw new ArgumentException(("TextParseFailedFormat"), text);
			}

			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Creates a new PointF object using the specified property names and property values.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException(("propertyValues"));
			}

			object obj2 = propertyValues["X"];
			object obj3 = propertyValues["Y"];
			// X and Y must both be boxed floats; ints and doubles are rejected.
			if ((obj2 == null) || (obj3 == null) || !(obj2 is float) || !(obj3 is float))
			{
				throw new ArgumentException(("PropertyValueInvalidEntry"));
			}

			return new PointF((float)obj2, (float)obj3);
		}

		/// <summary>
		/// Returns whether or not this object supports creating instances from property values.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns the properties of the PointF type, sorted as X and Y.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Fixes the grid order to X, then Y.
			PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(PointF), attributes);
			return properties.Sort(new string[] { "X", "Y" });
		}

		/// <summary>
		/// Returns whether or not this object supports properties.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
