/*
 * Decides which branch the default JSON converter takes for a value and provides reflection checks
 * on runtime types. Primitives cover numbers, booleans, strings, dates, JsonElement values and
 * nullable types. Dictionaries are anything implementing IDictionary. The union name is the first
 * interface that a value's type adds on top of its base type's interfaces.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace GrapeCity.DataVisualization.Chart
{
	class _ToJsonUtility
	{
		public static bool _isPrimitive(object value)
		{
			if (value == null)
			{
				return false;
			}

			if (value._isNumber())
			{
				return true;
			}
			else if (value._isBoolean())
			{
				return true;
			}
			else if (value._isString())
			{
				return true;
			}
			else if (value._isDate())
			{
				return true;
			}
			else if (value is System.Text.Json.JsonElement)
			{
				return true;
			}

			var type = value.GetType();
			return type._isNullable();
		}

		public static bool _isDictionary(object value)
		{
			if (value == null)
			{
				return false;
			}
			else
			{
				return value is IDictionary;
			}
		}

		public static string _getUnionTypeName(object value)
		{
			if (value == null)
			{
				return null;
			}

			var type = value.GetType();
			var interfaces = type.GetInterfaces();
			var baseType = type.BaseType;

			// When BaseType is null, as for object, every interface of the type counts.
			var baseInterfaces = baseType?.GetInterfaces() ?? Enumerable.Empty<Type>();
			var unionInterfaces = interfaces.Except(baseInterfaces).ToArray();
			if (unionInterfaces.Length > 0)
			{
				var unionInterface = unionInterfaces[0];
				return unionInterface.Name;
			}

			return null;
		}

		public static bool _hasAttribute(object type, string property, Type attributeType)
		{
			// GetMember can return several members with the same name, such as overloads, and one
			// carrying the attribute is enough. The runtime type of the first argument is
			// searched.
			var attributes = type.GetType().GetMember(property);
			for (var i = 0; i < attributes.Length; i++)
			{
				var attribute = attributes[i].GetCustomAttribute(attributeType);
				if (attribute != null)
				{
					return true;
				}
			}

			return false;
		}
	}
}
