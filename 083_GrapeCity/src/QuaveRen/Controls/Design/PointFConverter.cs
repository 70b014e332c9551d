using System;
using System.Drawing;
using System.Collections;
using System.Globalization;
using GrapeCity.QuaveRen.SectionReportModel.DDNative;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace GrapeCity.QuaveRen.Controls.Design
{
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for the <see cref="PointF"/> type.
	/// </summary>
	public class PointFConverter : TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PointFConverter"/> class.
		/// </summary>
		public PointFConverter()
		{
		}

		/// <summary>
		/// Returns whether this converter can convert an object of the
		/// specified type to an instance of <see cref="PointF"/>.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="sourceType">A <see cref="Type"/> that represents the type you want to convert from.</param>
		/// <returns><b>true</b> if this converter can perform the
		/// conversion; otherwise, <b>false</b>.</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only strings are parsed here; any other source type is left to the base converter.
			if (sourceType == typeof(string))
				return true;
			else
				return base.CanConvertFrom(context, sourceType);
		}
		/// <summary>
		/// Returns whether this converter can convert the object to the specified type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="destinationType">A <see cref="Type"/> that represents the type you want to convert to.</param>
		/// <returns><b>true</b> if this converter can perform the conversion; otherwise, <b>false</b>.</returns>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Advertising InstanceDescriptor lets the designer serializer emit the value as a "new
			// PointF(x, y)" constructor call.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			else
				return base.CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Converts the given value object to <see cref="PointF"/>
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Non-string input goes to the base converter, which throws for types it cannot
			// handle.
			string text = value as string;
			if (text == null)
				return base.ConvertFrom(context, culture, value);

			text = text.Trim();
			// An empty or all-blank string converts to null, not to PointF.Empty.
			if (text.Length == 0)
				return null;

			if (culture == null)
				culture = CultureInfo.CurrentCulture;

			// Everything from the first "in" onwards is dropped, so "1.5, 2 in" becomes "1.5, 2 ".
			int firstSpace = text.IndexOf("in");
			if (firstSpace != -1)
			{
				text = text.Substring(0, firstSpace);
				if (text == null)
					return null;
			}

			// Parse 2 tokens into x and y
			char sep = culture.TextInfo.ListSeparator[0];
			// The split uses the first character of the culture's list separator, the same
			// separator ConvertTo writes. With a "," separator, "1.5, 2 " gives the tokens "1.5"
			// and " 2 ".
			string[] tokens = text.Split(new char[] { sep });
			float[] values = new float[tokens.Length];
			// Each token is parsed by the float converter in the given culture, so the decimal
			// mark must match that culture.
			TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < values.Length; i++)
			{
				// Note: ConvertFromString will raise exception if value cannot be converted.
				values[i] = (float)intConverter.ConvertFromString(context, culture, tokens[i]);
			}
			// Exactly two tokens are required; one or three values fall through to the
			// ArgumentException below.
			if (values.Length == 2)
				return new PointF(values[0], values[1]);

			throw new ArgumentException("TextParseFailedFormat", text);
		}
		/// <summary>
		/// Converts the given value object to the specified type, using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		/// <param name="destinationType">The <see cref="Type"/> to convert the <b>value</b> parameter to.</param>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");

			// Output is "X<sep> Y in" with at most two decimals and trailing zeros dropped. For
			// example, (1.5, 0.25) with a "," separator gives "1.5, 0.25 in", and (2, 3) gives "2,
			// 3 in".
			if (destinationType == typeof(string) && value is PointF )
			{
				//The conversion result should be based on the defaults of the Culture info
				//that the current thread is assigned from.
				var pt = (PointF)value;
				if (culture == null) culture = CultureInfo.CurrentCulture;
				var separator = culture.TextInfo.ListSeparator + " ";

				var tc = TypeDescriptor.GetConverter(typeof(float));
				if (tc == null)
					return base.ConvertTo(context, culture, value, destinationType);
				// Numbers are formatted in the passed culture, so ConvertFrom with the same
				// culture reads the text back.
				return string.Format(culture, "{0:0.##}{2}{1:0.##} in", pt.X, pt.Y, separator);
			}
			if (destinationType == typeof(InstanceDescriptor) && value is PointF )
			{
				PointF point = (PointF)value ;
				Type[] ctorTypes = new Type[] { typeof(float), typeof(float) };
				// The public (float, float) constructor is the one the InstanceDescriptor names,
				// with X and Y as its arguments.
				ConstructorInfo ctor = typeof(PointF).GetConstructor(ctorTypes);
				if (ctor != null)
				{
					object[] ctorValues = new object[] { point.X , point.Y };
					return new InstanceDescriptor(ctor, ctorValues);
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
		/// <summary>
		/// Creates an instance of <see cref="PointF"/>
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="propertyValues">An <see cref="IDictionary"/> of property values for the new instance</param>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
				throw new ArgumentNullException("propertyValues");

			object x = propertyValues["X"];
			object y = propertyValues["Y"];
			// Both entries must be boxed floats; an int or double value from the property grid is
			// rejected, not converted.
			if (x == null || y == null || !(x is float) || !(y is float))
				throw new ArgumentException("PropertyValueInvalidEntry");

			return new System.Drawing.PointF((float)x, (float)y);
		}
		/// <summary>
		/// Gets a value indicating whether this converter can create an instance of <see cref="PointF"/>.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>
		/// Gets a collection of properties for the type of
		/// object specified by the value parameter.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="attributes">An array of type <see cref="Attribute"/> that is used as a filter.</param>
		/// <param name="value">An <see cref="Object"/> the collection of properties should represent.</param>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			PropertyDescriptorCollection propertyDescriptors =
				TypeDescriptor.GetProperties(typeof(PointF), attributes);
			// Sorting puts X above Y in the property grid instead of the default alphabetical
			// order.
			return propertyDescriptors.Sort(new string[] { "X", "Y" });
		}
		/// <summary>
		/// Gets a value indicating whether this object supports properties.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
