/*
 * Converts loosely typed values, such as Json.NET tokens, to a requested type. ToType unwraps a
 * JValue and handles Guid, enum and DocumentId before falling back to Convert.ChangeType or the
 * type's TypeDescriptor converter. ToEnum maps null to the enum's zero value, strings through the
 * enum converter and numbers through Enum.ToObject.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace TeslaDb.Common
{
	public static class ConvertExtensions
	{
		public static object ToType(this object value, Type type)
		{
			var jvalue = value as JValue;
			if (jvalue != null)
				value = jvalue.Value;

			if (type == typeof (Guid)) 
				return new Guid(Convert.ToString(value, CultureInfo.InvariantCulture));
			
			if (type.IsEnum) 
				return value.ToEnum(type);
			
			if (type == typeof (DocumentId) && value is string) 
				return new DocumentId(value as string);

			var convertible = value as IConvertible;
			// ChangeType uses the current culture; for example, a JValue holding the string "3"
			// becomes the int 3.
			return convertible != null 
				? Convert.ChangeType(convertible, type) 
				: TypeDescriptor.GetConverter(type).ConvertFrom(value);
		}

		public static T ToType<T>(this object value)
		{
			return (T)value.ToType(typeof (T));
		}

		public static object ToEnum(this object value, Type type)
		{
			// Covers both a plain null and a JSON null token; Activator on an enum type gives its
			// zero value.
			if (value == null || (value is JValue && ((JValue)value).Value == null))
				return Activator.CreateInstance(type);

			var jvalue = value as JValue;
			if (jvalue != null) 
				value = jvalue.Value;

			var str = value as string;
			return str != null 
				? TypeDescriptor.GetConverter(type).ConvertFrom(str) 
				: Enum.ToObject(type, value);
		}

		public static T ToEnum<T>(this object value)
		{
			return (T)value.ToEnum(typeof (T));
		}
	}
}
