using System;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;
using System.Reflection;
using System.Collections;

namespace GrapeCity.QuaveRen.Controls.Design
{
	/// <summary>
	/// Provides a <see cref="TypeConverter"/> for the <see cref="SizeF"/> type.
	/// </summary>
	public class SizeFConverter : TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SizeFConverter"/> class.
		/// </summary>
		public SizeFConverter()
		{}
		/// <summary>
		/// Returns whether this converter can convert an object of the
		/// specified type to an instance of <see cref="SizeF"/>.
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
			// SizeF(w, h)" constructor call.
			if (destinationType == typeof(InstanceDescriptor))
				return true;
			else
				return base.CanConvertTo(context, destinationType);
		}
		/// <summary>
		/// Converts the given value object to <see cref="SizeF"/>
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">The <see cref="CultureInfo"/> to use as the current culture.</param>
		/// <param name="value">The <see cref="Object"/> to convert.</param>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string text = value as string;
			if(text == null)
				return base.ConvertFrom(context, culture, value);

			text = text.Trim();
			// An empty or all-blank string converts to null, not to SizeF.Empty.
			if(text.Length == 0)
				return null;

			if(culture == null)
				culture = CultureInfo.CurrentCulture;

			// Everything from the first "in" onwards is dropped, so "3, 0.5 in" becomes "3, 0.5 ".
			int firstSpace = text.IndexOf("in");
			if (firstSpace != -1)
			{
				text = text.Substring(0, firstSpace);
				if (text == null)
					return null;
			}

			// Parse 2 tokens into width and height
			char sep = culture.TextInfo.ListSeparator[0];
			// The split uses the first character of the culture's list separator, matching the
			// separator ConvertTo writes.
			string[] tokens = text.Split(new char[]{sep});
			float[] values = new float[tokens.Length];
			// Each token is parsed by the float converter in the given culture.
			TypeConverter intConverter = TypeDescriptor.GetConverter(typeof(float));
			for(int i=0; i < values.Length; i ++)
			{
				// Note: ConvertFromString will raise exception if value cannot be converted.
				values[i] = (float)intConverter.ConvertFromString(context, culture, tokens[i]);
			}
			// Exactly two tokens, width then height, are required; any other count throws.
			if(values.Length == 2)
				return new SizeF(values[0], values[1]);

			throw new ArgumentException("SizeParseFailedFormat", text);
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
				throw new ArgumentNullException(Resources.ControlException2);
			
			if (destinationType == typeof(string) && value is SizeF)
			{
				var pt = (SizeF) value;
				if (culture == null) culture = CultureInfo.CurrentCulture;
				// Text is "Width<sep> Height in" with up to two decimals. For example, (3, 0.5)
				// with a "," separator gives "3, 0.5 in".
				var separator = culture.TextInfo.ListSeparator + " ";
				return string.Format(culture, "{0:0.##}{2}{1:0.##} in", pt.Width, pt.Height, separator);
			}
			if (destinationType == typeof(InstanceDescriptor) && value is SizeF)
			{
				var size = (SizeF) value;
				// The public (float, float) constructor is the one the InstanceDescriptor names,
				// with Width and Height as its arguments.
				var ctor = typeof(SizeF).GetConstructor(new Type[] { typeof(float), typeof(float) });
				if (ctor != null)
				{
					var ctorValues = new object[] {size.Width, size.Height};
					return new InstanceDescriptor(ctor, ctorValues);
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Gets a value indicating whether this object supports properties.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>
		/// Gets a value indicating whether this converter can create an instance of <see cref="SizeF"/>.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
            // Because this returns false, the property grid does not rebuild the size through
            // CreateInstance when a Width or Height sub-property is edited.
            return false;
		}
		/// <summary>
		/// Creates an instance of <see cref="SizeF"/>
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="propertyValues">An <see cref="IDictionary"/> of property values for the new instance</param>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			return new SizeF((float)propertyValues["Width"], (float)propertyValues["Height"]);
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
				TypeDescriptor.GetProperties(typeof(SizeF), attributes);
			// Sort sets the grid order to Width then Height; the sorted collection is what gets
			// returned.
			propertyDescriptors.Sort(new string[] {"Width", "Height"});
			return propertyDescriptors;
		}
	}
}
