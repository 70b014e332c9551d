/*
 * Produces short, readable type names for values. Null becomes "<Empty>". Primitive, string,
 * object and DateTime types, and arrays of them, use their short name. Constructed generics are
 * rendered recursively with braces, and any other type uses its full name.
 */
using System;
using System.Linq;
namespace GrapeCity.Documents.Core
{
	internal class TypeNameFormatter
	{
		public static string Format(object value)
		{
			bool flag = value == null;
			string result;
			if (flag)
			{
				result = "<Empty>";
			}
			else
			{
				result = TypeNameFormatter.GetTypeName(value.GetType());
			}
			return result;
		}

		private static string GetTypeName(Type type)
		{
			bool flag = TypeNameFormatter.IsSimpleType(type);
			string result;
			if (flag)
			{
				result = type.Name;
			}
			else
			{
				bool isConstructedGenericType = type.IsConstructedGenericType;
				if (isConstructedGenericType)
				{
					string text = string.Join(", ", from t in type.GetGenericArguments()
					select TypeNameFormatter.GetTypeName(t));
					// E.g. List<int> gives "System.Collections.Generic.List{Int32}".
					result = TypeNameFormatter.GetGenericBaseName(type) + "{" + text + "}";
				}
				else
				{
					result = type.FullName;
				}
			}
			return result;
		}

		private static string GetGenericBaseName(Type type)
		{
			string fullName = type.FullName;
			// FullName of a constructed generic carries the arity and the arguments after the
			// backtick, as in "List`1[[...]]", and this part is cut off.
			int num = fullName.LastIndexOf("`", StringComparison.Ordinal);
			bool flag = num < 0;
			string result;
			if (flag)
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
			bool hasElementType = type.HasElementType;
			if (hasElementType)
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
