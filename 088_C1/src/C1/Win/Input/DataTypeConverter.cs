using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Input
{
	/// <summary>
	/// Converts a data type to and from its name.
	/// </summary>
	internal class DataTypeConverter : TypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the DataTypeConverter class.
		/// </summary>
		public DataTypeConverter()
		{
			// Each row pairs a Type with its short name; both columns are used for lookups in
			// either direction, so names must be unique.
			_names = new object[,] {
				{typeof(bool), "Boolean"}, {typeof(byte), "Byte"}, {typeof(char), "Char"}, {typeof(DateTime), "DateTime"},
				{typeof(decimal), "Decimal"}, {typeof(double), "Double"}, {typeof(Guid), "Guid"}, {typeof(short), "Int16"},
				{typeof(int), "Int32"}
				, {typeof(long), "Int64"}, {typeof(object), "Object"}, {typeof(float), "Single"}, {typeof(string), "String"},
				{typeof(TimeSpan), "TimeSpan"}, {typeof(Uri), "Uri"}};
		}

		/// <summary>
		/// Initialize a new instance of the DataTypeConverter with specifed names.
		/// </summary>
		/// <param name="names">New names of data types.</param>
		public DataTypeConverter(object[,] names)
		{
			// The array must have exactly two columns: Type first, name second.
			_names = names;
		}

		/// <summary>
		/// Converts a type to a string.
		/// </summary>
		/// <param name="type">The type to convert.</param>
		/// <returns>A string value for the specified type.</returns>
		internal string TypeToString(Type type)
		{
			// A two-column array of 15 rows has Length 30, so shifting right by one gives the row
			// count 15.
			int count = _names.Length >> 1;
			for (int i = 0; i < count; i++)
			{
				if (_names[i, 0].Equals(type))
				{
					return (string)_names[i, 1];
				}
			}
			// Unlisted types fall back to the full type name, which StringToType can resolve back
			// through Type.GetType.
			return type.ToString();
		}

		/// <summary>
		/// Converts a string to a type.
		/// </summary>
		/// <param name="typeName">The string to convert.</param>
		/// <returns>A type for the specified string.</returns>
		internal Type StringToType(string typeName)
		{
			int count = _names.Length >> 1;
			for (int i = 0; i < count; i++)
			{
				if (_names[i, 1].Equals(typeName))
				{
					return (Type)_names[i, 0];
				}
			}
			// Throws when the name matches neither a listed short name nor a loadable type; the
			// short-name match is case-sensitive.
			return Type.GetType(typeName, true);
		}

		/// <summary>
		/// Determines whether the converter can convert from a specified type to a <see cref="Type"/> object.
		/// </summary>
		/// <param name="context">An <see cref="T:ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="type">A <see cref="Type"/> that represents the type you want to convert from. </param>
		/// <returns>true if the converter can convert the specified type to an instance of the data type; otherwise, false. </returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type)
		{
			if (type.Equals(typeof(string)))
			{
				return true;
			}
			return base.CanConvertFrom(context, type);
		}

		/// <summary>
		/// Converts the specified object to the 
		/// platform native data type using the specified context and culture information.
		/// </summary>
		/// <param name="context">An <see cref="T:ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> that specifies the culture to which to convert.</param>
		/// <param name="value">The <see cref="object"/> to convert.</param>
		/// <returns>An <see cref="object"/> that represents the converted value.</returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				return StringToType((string)value);
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <summary>
		/// Converts a .NET type to the name of that type.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <param name="culture">A <see cref="CultureInfo"/> that specifies the culture to which to convert.</param>
		/// <param name="value">The <see cref="Type"/> to convert.</param>
		/// <param name="destinationType">A <see cref="Type"/> that represents the type which the specified type is converted to.</param>
		/// <returns>A string that contains the name of the specified type.</returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}
			if ((destinationType == typeof(string)) && (value is Type))
			{
				return TypeToString((Type)value);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <summary>
		/// Returns whether this object supports a standard set of values that can be picked from a list, using the specified context.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>true if <see cref="M:GetStandardValuesSupported"/> should be called to find a common set of values the object supports; otherwise, false. The default implementation returns false.</returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>
		/// Returns whether the collection of standard values returned from <see cref="M:GetStandardValuesSupported"/> is an exclusive list.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>true if the collection returned from <see cref="M:GetStandardValuesSupported"/> is an exhaustive list of possible values; false if other values are possible. The default implementation returns false.</returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Not exclusive, so a type name outside the list can still be typed in.
			return false;
		}

		/// <summary>
		/// Returns a collection of standard values from the default context for the data type this type converter is designed for.
		/// </summary>
		/// <param name="context">An <see cref="ITypeDescriptorContext"/> that provides a format context.</param>
		/// <returns>A <see cref="StandardValuesCollection"/> that holds a standard set of valid values, or null if the data type does not support a standard set of values.</returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list is built once per converter instance and reused.
			if (_values == null)
			{
				int count = _names.Length >> 1;
				var types = new Type[count];
				for (int i = 0; i < count; i++)
				{
					types[i] = (Type)_names[i, 0];
				}
				_values = new TypeConverter.StandardValuesCollection(types);
			}

			return _values;
		}

		private TypeConverter.StandardValuesCollection _values;

		private object[,] _names;
	}
}
