using System;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Globalization;
using System.Reflection;


namespace GrapeCity.QuaveRen.Controls.Design
{
	/// <summary>
	///	PointFConverter is a class that can be used to convert
	///	PointF from one data type to another.  Access this
	///	class through the TypeDescriptor.
	/// </summary>
	public class PointFConverter : System.ComponentModel.TypeConverter
	{
		public PointFConverter() : base()
		{
		}

		/// <summary>
		///	Determines if this converter can convert an object in the given source
		///	type to the native type of the converter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool result;

			if(sourceType == typeof(string))
			{
				result = true;
			}
			else
			{
				result = base.CanConvertFrom(context, sourceType);
			}

			return result;
		}

		/// <summary>
		///	Determines if this converter can convert the object to the
		///	specified type.
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool result;

			// InstanceDescriptor output lets the designer write a PointF constructor call into
			// generated code.
			if(destinationType == typeof(InstanceDescriptor))
			{
				result = true;
			}
			else
			{
				result = base.CanConvertTo(context, destinationType);
			}

			return result;
		}

		/// <summary>
		///	Converts the given object to the converter's native type.
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string sValue = value as string;
			if (sValue == null)
				return base.ConvertFrom(context, culture, value);
			sValue = sValue.Trim();
			// Empty or whitespace-only text returns null, not a PointF.
			if (sValue.Length==0)
				return null;
			
			if (culture == null)
				culture = CultureInfo.CurrentCulture;
			// Everything from the first "in" on is dropped, so units and any text after them are
			// ignored.
			int pos = sValue.IndexOf("in");
			if(pos!=-1)
			{
				sValue = sValue.Substring(0,pos);
				if (sValue == null)
					return null;
			}
			// Only the first character of the list separator splits the text, so the input must
			// use the same culture as the output.
			char sep = culture.TextInfo.ListSeparator[0];

			string[] text1 = sValue.Split (sep);

			float[] formats2 = new float[text1.Length];
			TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < formats2.Length; i++)
			{
				// Each part goes through the float converter for the culture; text that isn't a
				// number makes that converter throw.
				formats2[i] = (float) converter1.ConvertFromString(context, culture, text1[i]);
			}

			// Anything other than exactly two numbers throws, e.g. "1;2;3" with a ";" separator.
			if (formats2.Length == 2)
			{
				return new PointF (formats2[0], formats2[1]);
			}
			throw new ArgumentException("TextParseFailedFormat", sValue);
		}

		/// <summary>
		///	 Converts the given object to another type.  The most common types to convert
		///	 are to and from a string object.  The default implementation will make a call
		///	 to ToString on the object if the object is valid and if the destination
		///	 type is string.
		/// </summary>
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
					PointF point = ((PointF)value);
					if (culture == null)
						culture = CultureInfo.CurrentCulture;
					string sep = culture.TextInfo.ListSeparator + " ";
					TypeConverter converter = TypeDescriptor.GetConverter(typeof(float));

					if(converter == null)
					{
						return base.ConvertTo(context, culture, value, destinationType);
					}
					else
					{
                        // Both values are rounded to two decimals, so 1.256 is written as "1.26";
                        // converting back does not give exactly the old value.
                        return string.Format(culture, "{0:0.##}{2}{1:0.##} in", point.X, point.Y, sep);
					}
				}

				if (destinationType == typeof(InstanceDescriptor))
				{
					PointF point = (PointF) value;
					Type [] types = new Type [] {typeof(float), typeof(float)};
					ConstructorInfo ctor = typeof(PointF).GetConstructor(types);
					if (ctor != null)
					{
						object[] args = new object[] {point.X, point.Y};
						return new InstanceDescriptor(ctor, args);
					}
				}
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		///	Creates an instance of the type that this ITypeDescriptorContext generates for a given set of property values
		///	for a set of properties retrieved through GetProperties(Object).
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			if (propertyValues == null)
			{
				throw new ArgumentNullException("propertyValues");
			}
			object findIntValue = propertyValues["X"];
			object tickValue = propertyValues["Y"];

			// Both X and Y must be boxed floats; a double or int throws even when its value would
			// fit.
			if (findIntValue == null || tickValue == null || !(findIntValue is float ) || !(tickValue is float))
				throw new ArgumentException("PropertyValueInvalidEntry");
			return new PointF((float)findIntValue, (float)tickValue);
		}

		/// <summary>
		///	Determines if changing a value on this object should require a call to
		///	CreateInstance to create a new value.
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// Editing X or Y in the property grid makes a new PointF through CreateInstance, since
			// PointF is a value type.
			return true;
		}

		/// <summary>
		///	Retrieves the set of properties for this type.  By default, a type does not
		///	have any properties to return.
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
		{
			PropertyDescriptorCollection propsColl = TypeDescriptor.GetProperties(typeof(PointF), attributes);

			// Do a NameSort
			string[] propNameOrder = new string[] {"X", "Y"};
			// Sorting fixes the grid order to X and then Y.
			return propsColl.Sort(propNameOrder);
		}

		/// <summary>
		///	Determines if this object supports properties. By default, this
		///	is false.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}


	/// <summary>
	/// SizeFConverter is a class that can be used to convert
	/// SizeF from one data type to another.  Access this
	/// class through the TypeDescriptor.
	/// </summary>
	public class SizeFConverter : System.ComponentModel.TypeConverter
	{
		/// <summary>
		///     <para>
		///        Initializes a new instance of the <see cref='SizeFConverter'/> class.
		///     </para>
		/// </summary>
		public SizeFConverter() : base()
		{
		}

		/// <summary>
		///     <para>
		///        Determines if this converter can convert an object in the given source
		///        type to the native type of the converter.
		///     </para>
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			bool result;

			if (sourceType == typeof(string))
			{
				result = true;
			}
			else
			{
				result = base.CanConvertFrom(context, sourceType);
			}

			return result;
		}

		/// <summary>
		///     <para>
		///        Determines if this converter can convert an object to the given destination
		///        type.
		///     </para>
		/// </summary>
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			bool result;

			if (destinationType == typeof(InstanceDescriptor))
			{
				result = true;
			}
			else
			{
				result = base.CanConvertTo(context, destinationType);
			}

			return result;
		}

		/// <summary>
		///     <para>
		///        Converts the given object to the converter's native type.
		///     </para>
		/// </summary>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string sValue = value as string;
			if (sValue == null)
				return base.ConvertFrom(context, culture, value);
			sValue = sValue.Trim();
			if(sValue.Length==0)
				return null;

			if (culture == null)
				culture = CultureInfo.CurrentCulture;
			// As with PointF, anything from the first "in" on is cut off before the parts are
			// split.
			int pos = sValue.IndexOf("in");
			if(pos!=-1)
			{
				sValue = sValue.Substring(0,pos);
				if (sValue == null)
					return null;
			}
			
			// Only the first character of the culture's list separator is used for splitting.
			char sep = culture.TextInfo.ListSeparator[0];

			string[] text1 = sValue.Split (sep);
			float[] formats2 = new float[text1.Length];
			TypeConverter converter1 = TypeDescriptor.GetConverter(typeof(float));
			for (int i = 0; i < formats2.Length; i++)
			{
				formats2[i] = (float) converter1.ConvertFromString(context, culture, text1[i]);
			}

			// Anything other than exactly two numbers throws.
			if (formats2.Length == 2)
			{
				return new SizeF (formats2[0], formats2[1]);
			}
			throw new ArgumentException("SizeParseFailedFormat", sValue);
		}


		/// <summary>
		///     <para>
		///        Converts the given object to another type.  The most common types to convert
		///        are to and from a string object.  The default implementation will make a call
		///        to ToString on the object if the object is valid and if the destination
		///        type is string.  If this cannot convert to the desitnation type, this will
		///        throw a NotSupportedException.
		///     </para>
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException(Resources.ControlException2);
			}

			if (destinationType == typeof(string) && value is SizeF)
			{
				SizeF size = (SizeF) value;

				if (culture == null)
					culture = CultureInfo.CurrentCulture;
				string sep = culture.TextInfo.ListSeparator + " ";

				// Like PointFConverter, the numbers are formatted with the culture that supplies the
				// separator.
				return string.Format (culture, "{0:0.##}{2}{1:0.##} in", size.Width, size.Height, sep);
			}

			if (destinationType == typeof(InstanceDescriptor) && value is SizeF)
			{
				SizeF rect = (SizeF) value;

				ConstructorInfo info1 = typeof (SizeF).GetConstructor(new Type[] {typeof(float), typeof(float)});
				if (info1 != null)
				{
					object[] objArray1 = new object[2];
					objArray1[0] = rect.Width;
					objArray1[1] = rect.Height;
 					return new InstanceDescriptor(info1, objArray1);
				}
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		///     <para>
		///        Determines if this object supports properties.
		///     </para>
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		///     <para>
		///        Determines if setting a value on this object will require a call to
		///        CreateInstance to create a new value.
		///     </para>
		/// </summary>
		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			// With false, the property grid does not rebuild the SizeF through CreateInstance when
			// Width or Height is edited.
			return false;
		}


		/// <summary>
		///     <para>
		///        Creates an instance of the object given a set of properties.
		///     </para>
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Both entries must be boxed floats; a missing key or another numeric type makes the
			// cast throw.
			return new SizeF((float) propertyValues["Width"], (float) propertyValues["Height"]);
		}


		/// <summary>
		///     <para>
		///        Retrieves the set of properties for this type.  By default, a type does not
		///        have any properties to return.
		///     </para>
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes) 
		{
			PropertyDescriptorCollection propsColl = TypeDescriptor.GetProperties(typeof(System.Drawing.SizeF), attributes);
			string[] propNameOrder = new string[2] {"Width", "Height"};
			// Sorting fixes the grid order to Width and then Height.
			return propsColl.Sort(propNameOrder);
		}		
	}
}
