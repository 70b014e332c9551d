using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Text;
using FarPoint.Win;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	static class SuperConverter
	{
		public static Object Convert(Object value, TypeConverter sourceTypeConverter, Type targetType, 
			TypeConverter targetTypeConverter, String format, IFormatProvider formatProvider)
		{
			targetType = NullableUnwrap(targetType);
			sourceTypeConverter = NullableUnwrap(sourceTypeConverter);
			targetTypeConverter = NullableUnwrap(targetTypeConverter);
			// Attempt to convert the value from its string representation to the given 
			//	target type. We have to be careful since some intrinsics like Int32 are
			//	non-abstract value types that can be "converted" from String, but if the
			//	target type is Object, then we are really wanting just the base intrinsic
			//	type.

			if (value is string)
			{
				Object result = ParseString((string)value, targetType, formatProvider);

				if (result != null)
					return result;
			}

			// No string conversions apply if the string (semantically-nonexistent value) is
			//	being converted to a string. Let's get rid of that case first since it's
			//	easy.

			if (targetType == typeof(string))
			{
				if (value is IFormattable)
				{
					return (value as IFormattable).ToString(format, formatProvider);
				}
				else
				{
					return value == null ? null : value.ToString();
				}
			}

			// Use the given source type converter, if applicable.
			if (sourceTypeConverter != null && sourceTypeConverter.CanConvertTo(targetType)) 
			{
				return sourceTypeConverter.ConvertTo(null, GetCulture(formatProvider), value, targetType);
			}

			// Finally, use the target type converter, if applicable.
			if (value == null)
			{
				return null;
			}
			Type vType = value.GetType();
			TypeConverter vTypeConv = TypeDescriptor.GetConverter(vType);
			if (vTypeConv != null && vTypeConv.CanConvertTo(targetType))
			{
				return vTypeConv.ConvertTo(null, GetCulture(formatProvider), value, targetType);
			}

			if (targetTypeConverter != null && targetTypeConverter.CanConvertFrom(vType)) 
			{
				return targetTypeConverter.ConvertFrom(null, GetCulture(formatProvider), value);
			}
			AssemblyName asmName = vType.Assembly.GetName();
			string microsoftPublicKeyToken = "b77a5c561934e089";
			int ret = string.Compare(BytesToString(asmName.GetPublicKeyToken()), microsoftPublicKeyToken, StringComparison.OrdinalIgnoreCase);

			if (value != null
				&& vType.FullName == "System.Data.Linq.Binary"
				 && ret == 0)
			{
				value = ConvertBinaryData(value);
				vType = value.GetType();
			}
			TypeConverter tConv = TypeDescriptor.GetConverter(targetType);
			if (tConv != null && tConv.CanConvertFrom(vType))
			{
				return tConv.ConvertFrom(null, GetCulture(formatProvider), value);
			}

			// If there's no type converter, then we don't explicitly
			//	convert, but we still need to return something. We're 
			//	going to attempt to coerce it into the target type with
			//	System.Convert. 

			if (!(value is IConvertible))
			{
				throw new Exception();
			}

			return ChangeType(value, targetType, formatProvider);
		}

		internal static Object ConvertBinaryData(Object value)
		{
			MethodInfo mi = value.GetType().GetMethod("ToArray");

			try
			{
				value = mi.Invoke(value, null);
			}
			catch (MethodAccessException)
			{
				throw new Exception();
			}

			return value;
		}

		internal static Object ParseString(string value, Type targetType, IFormatProvider formatProvider)
		{
			Object result = null;

			try
			{
				// We could cache these method references, but building a cache of available
				//	Parse methods of particular signatures for each type would required
				//	building a special data structure that is, for our purposes, not
				//	different from that built in by the framework. Since, say, Int32.Parse
				//	doesn't fail 95% of the time it's called, the cache would not get much
				//	use.

				MethodInfo PIspNS = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static,
					null,
					new Type[]{typeof(string), typeof(NumberStyles), typeof(IFormatProvider)},
					null);

				if (PIspNS != null)
				{
					result = PIspNS.Invoke(null,
						new Object[]{value, 
										NumberStyles.Any,
										formatProvider});

					return result;
				}

				MethodInfo PIsp = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static,
					null,
					new Type[]{typeof(string), typeof(IFormatProvider)},
					null);

				if (PIsp != null)
				{
					result = PIsp.Invoke(null, new Object[]{value, formatProvider});
					return result;
				}

				MethodInfo PIs = targetType.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static,
					null,
					new Type[]{typeof(string)},
					null);

				if (PIs != null)
				{
					result = PIs.Invoke(null, new Object[]{value});
					return result;
				}
			}
			catch (TargetInvocationException)
			{
				throw new Exception();
			}

			return result;
		}

		private static CultureInfo GetCulture(IFormatProvider formatProvider)
		{
			if (formatProvider != null && formatProvider is CultureInfo) 
				return formatProvider as CultureInfo;
			else 
				return CultureInfo.InvariantCulture;
		}

		private static Object ChangeType(Object value, Type targetType, IFormatProvider formatProvider)
		{
			Object result;

			try
			{
				// If the source is an image, (e,g, a stringified image string
				//	is in the data source) be sure to check for a deserialization.

				if (typeof(Image).IsAssignableFrom(targetType) && value is string)
				{
					try
					{
						return Serializer.DeserializeImage(value as String);
					}
					catch{}
				}

				if (formatProvider == null)
				{
					formatProvider = CultureInfo.InvariantCulture;
				}
				result = System.Convert.ChangeType(value, targetType, formatProvider);
			}
			catch (InvalidCastException)
			{
				throw new Exception();
			}
			return result;
		}

		public static string BytesToString(byte[] bytes)
		{
			StringBuilder builder = new System.Text.StringBuilder();
			if (bytes == null)
			{
				return builder.ToString();
			}
			foreach (byte num in bytes)
			{
				builder.Append(num.ToString("x2", CultureInfo.InvariantCulture));
			}
			return builder.ToString();
		}

		private static TypeConverter NullableUnwrap(TypeConverter typeConverter)
		{
			NullableConverter nullableTypeConverter = typeConverter as NullableConverter;
			return nullableTypeConverter == null ? typeConverter : nullableTypeConverter.UnderlyingTypeConverter;
		}


		private static Type NullableUnwrap(Type type)
		{
			if (type == typeof(string))
			{
				return typeof(string);
			}
			Type underlyingType = Nullable.GetUnderlyingType(type);
			return underlyingType ?? type;
		}

	}
}
