/*
 * Builds a readable type name for a value, for use in text. Null gives "<Empty>". Primitives,
 * string, object, DateTime and arrays of them give the short name. Closed generics recurse into
 * their arguments, and any other type gives its full name.
 */
using System;
using System.Linq;

namespace GrapeCity.Documents.Excel
{
	internal static class TypeNameFormatter
	{
		public static string GetTypeName(object value)
		{
			if (value == null)
			{
				return "<Empty>";
			}
			return TypeNameFormatter.FormatType(value.GetType());
		}

		private static string FormatType(Type type)
		{
			if (TypeNameFormatter.IsSimpleType(type))
			{
				return type.Name;
			}
			if (type.IsConstructedGenericType)
			{
				string text = string.Join(", ", from argument in type.GetGenericArguments()
				select TypeNameFormatter.FormatType(argument));
				// For example, List<int> becomes System.Collections.Generic.List{Int32}.
				return TypeNameFormatter.GetGenericBaseName(type) + "{" + text + "}";
			}
			return type.FullName;
		}

		private static string GetGenericBaseName(Type type)
		{
			string fullName = type.FullName;
			int num = fullName.LastIndexOf("`", StringComparison.Ordinal);
			string result;
			if (num < 0)
			{
				result = fullName;
			}
			else
			{
				result = fullName.Substring(0, num);
			}
			return result;
		}

		private static bool IsSimpleType(Type type)
		{
			Type elementType;
			// Types with an element type, such as arrays, are judged by that element, so int[]
			// gives the short name Int32[].
			if (type.HasElementType)
			{
				elementType = type.GetElementType();
			}
			else
			{
				elementType = type;
			}
			return elementType.IsPrimitive || elementType == typeof(string) || elementType == typeof(object) || elementType == typeof(DateTime);
		}
	}
}
