/*
 * Defines an attribute that holds a default SizeF, and two TypeConverters that turn PointF and
 * SizeF values into text such as "1.5, 2 in" and back. They also turn these values into
 * InstanceDescriptors, which design-time code serialization uses. Parsing trims the text and cuts
 * it at the first "in". It then splits the rest on the first character of the culture's list
 * separator, parses each piece with the float converter, and requires exactly two pieces.
 * Formatting writes each number with at most two decimals and appends " in", so the parser accepts
 * its own output. PointFConverter can also rebuild a point from X and Y values and lists X before
 * Y in property grids.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;
using System.Collections;

namespace GrapeCity.QuaveRen.Controls.Design
{
	/// <summary>
	/// Stores the width and height in one SizeF. The setter replaces both at once.
	/// </summary>
	[AttributeUsage(AttributeTargets.All)]
	public class DefaultSizeAttribute : Attribute
	{
		SizeF m_size;
		public DefaultSizeAttribute(float width, float height)
		{
			m_size.Width = width;
			m_size.Height = height;
		}
		public SizeF Size
		{
			get { return m_size; }
			set { m_size = value; }
		}
	}	

	public class PointFConverter : TypeConverter
	{
		public PointFConverter()
		{
		}

		/// <summary>
		/// Adds string to the source types the base accepts, so text typed into a property grid
		/// reaches ConvertFrom.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		/// <summary>
		/// Only InstanceDescriptor is added here, because the base TypeConverter already reports
		/// string as a target.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);

			text = text.Trim();
			if (text.Length == 0)
			{
				// Empty or whitespace-only text yields null rather than a point.
				return null;
			}
			if (culture == null)
			{
				culture = CultureInfo.CurrentCulture;
			}
			// Everything from the first "in" onward is dropped, so "3, 4 in" becomes "3, 4 "
			// before splitting.
			int index = text.IndexOf("in");
			if (index != -1)
			{
				text = text.Substring(0, index);
				if (text == null)
					return null;
			}
			// With an en-US list separator of ",", the text "3, 4 " splits into "3" and " 4 ". A
			// two-character separator contributes only its first character.
			char sep = culture.TextInfo.ListSeparator[0];
			string[] parts = text.Split(sep);
			float[] points = new float[parts.Length];
			TypeConverter floatConverter = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < points.Length; i++)
			{
				points[i] = (float)floatConverter.ConvertFromString(context, culture, parts[i]);
			}
			// Any count other than two throws. For example, "1,2,3" gives three pieces and a
			// single number gives one.
			if (points.Length == 2)
			{
				return new PointF(points[0], points[1]);
			}
			else
			{
				throw new ArgumentException("TextParseFailedFormat", text);
			}
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if (value is PointF)
			{
				if (destinationType == typeof(string))
				{
					PointF point = (PointF)value;
					if (culture == null)
					{
						culture = CultureInfo.CurrentCulture;
					}
					if (TypeDescriptor.GetConverter(typeof(float)) != null)
					{
						string sep = culture.TextInfo.ListSeparator + " ";
						// For point (1.234, 5) in en-US, this returns "1.23, 5 in". The culture
						// supplies both the separator and the number formatting.
						return string.Format(culture, "{0:0.##}{2}{1:0.##} in", point.X, point.Y, sep);
					}
					return base.ConvertTo(context, culture, value, destinationType);
				}
				if (destinationType == typeof(InstanceDescriptor))
				{
					PointF point5 = (PointF)value;
					Type[] types = new Type[] { typeof(float), typeof(float) };
					// Uses the PointF(float, float) constructor, so serialized code recreates the
					// value from X and Y.
					ConstructorInfo constructor = typeof(PointF).GetConstructor(types);
					if (constructor != null)
					{
						object[] argu = new object[] {
                    point5.X,
                    point5.Y};
						return new InstanceDescriptor(constructor, argu);
					}
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}
			object obj2 = propertyValues["X"];
			object obj3 = propertyValues["Y"];
			// Both values must already be boxed floats. A boxed double such as 1.0 is rejected
			// just like a missing key.
			if ((((obj2 == null) || (obj3 == null)) || !(obj2 is float)) || !(obj3 is float))
			{
				throw new ArgumentException("PropertyValueInvalidEntry");
			}
			return new PointF((float)obj2, (float)obj3);
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection col = TypeDescriptor.GetProperties(typeof(PointF), attributes);
			string[] sorted = new string[] { "X", "Y" };
			// Sort returns a new collection ordered X then Y, and that collection is what the grid
			// receives.
			return col.Sort(sorted);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}

	/// <summary>
	/// Follows the same parse and format rules as PointFConverter, but uses Width and Height and
	/// reports that instance creation is unsupported.
	/// </summary>
	public class SizeFConverter : TypeConverter
	{
		public SizeFConverter() { }
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);

			text = text.Trim();
			if (text.Length == 0) return null;

			if (culture == null) culture = CultureInfo.CurrentCulture;

			int inIndex = text.IndexOf("in");

			if (inIndex != -1)
			{
				text = text.Substring(0, inIndex);
				if (text == null)
					return null;
			}

			char separator = culture.TextInfo.ListSeparator[0];
			string[] split = text.Split(separator);
			float[] sizes = new float[split.Length];
			TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < sizes.Length; ++i)
				sizes[i] = (float)converter.ConvertFromString(context, culture, split[i]);

			if (sizes.Length == 2)
				return new SizeF(sizes[0], sizes[1]);

			// As with points, any piece count other than two ends here.
			throw new ArgumentException("SizeParseFailedFormat", text);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException(Resources.ControlException2);

			if (destinationType == typeof(string) && value is SizeF)
			{
				SizeF size = (SizeF)value;

				if (culture == null) culture = CultureInfo.CurrentCulture;
				string sep = culture.TextInfo.ListSeparator + " ";

				// The numbers are formatted with the same culture that supplies the separator.
				return string.Format(culture, "{0:0.##}{2}{1:0.##} in", size.Width, size.Height, sep);
			}
			// Emits the SizeF(float, float) constructor, so serialized code recreates the size
			// from Width and Height.
			if (destinationType == typeof(InstanceDescriptor) && value is SizeF)
			{
				SizeF size = (SizeF)value;

				ConstructorInfo ctor =
					typeof(SizeF).GetConstructor(new Type[] { typeof(float), typeof(float) });

				if (ctor != null)
					return new InstanceDescriptor(ctor, new object[] { size.Width, size.Height });
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetPropertiesSupported(ITypeDescriptorContext context) { return true; }

		/// <summary>
		/// Because this reports false, callers that honor the flag do not call CreateInstance
		/// below.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context) { return false; }
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// The casts are unchecked, so a missing key or a non-float value throws on unboxing.
			return new SizeF((float)propertyValues["Width"], (float)propertyValues["Height"]);
		}
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection props = TypeDescriptor.GetProperties(typeof(SizeF), attributes);
			props.Sort(new string[] { "Width", "Height" });
			return props;
		}
	}
}
