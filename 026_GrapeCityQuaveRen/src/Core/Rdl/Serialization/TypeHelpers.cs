/*
 * Reflection helpers for treating arbitrary objects as collections. FindIEnumerable locates the
 * IEnumerable<T> that a type implements, and GetItemType derives T from it. GenerateAdder compiles
 * a delegate that calls the target's Add method. The remaining helpers check for Nullable<T> and
 * fetch a single custom attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Reflection helpers for collection and attribute lookups.
	/// </summary>
	internal static class TypeHelpers
	{
		/// <summary>
		/// Builds a delegate that calls the <c>Add</c> method of the target's collection type.
		/// </summary>
		public static Action<object, object> GenerateAdder(object target, object item, Type elementType)
		{
			Type targetType = target.GetType();
			// When item is null it has no runtime type, so the caller-supplied elementType is used
			// to choose the Add overload.
			Type itemType = item != null ? item.GetType() : elementType;
			MethodInfo addMethod = targetType.GetMethod("Add", new[] { itemType });
			// The declared parameter type can differ from itemType, so the value is converted to
			// the declared type, not to itemType.
			Type parameterType = addMethod.GetParameters()[0].ParameterType;

			ParameterExpression targetParameter = Expression.Parameter(typeof(object), "target");
			ParameterExpression valueParameter = Expression.Parameter(typeof(object), "value");

			// Compiles (object target, object value) =>
			// ((TargetType)target).Add((ParamType)value). A new delegate is compiled on every
			// call.
			return Expression.Lambda<Action<object, object>>(
				Expression.Call(
					Expression.Convert(targetParameter, targetType),
					addMethod,
					Expression.Convert(valueParameter, parameterType)),
				targetParameter, valueParameter).Compile();
		}

		public static bool IsNullable(this Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
		}

		public static T ResolveAttribute<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
		{
			// Returns the first matching attribute, or null when there is none.
			var attributes = (T[])provider.GetCustomAttributes(typeof(T), inherit);
			if (attributes.Length != 0)
				return attributes[0];
			return default(T);
		}

		public static Type FindIEnumerable(Type type)
		{
			// string is excluded even though it enumerates chars.
			if (type == null || type == typeof(string))
				return null;

			// Example: int[] gives IEnumerable<int>.
			if (type.IsArray)
				return typeof(IEnumerable<>).MakeGenericType(type.GetElementType());

			if (type.IsGenericType)
			{
				// Example: for List<string>, IEnumerable<string> is assignable and is returned.
				// For Dictionary<K,V>, neither IEnumerable<K> nor IEnumerable<V> matches, so the
				// search falls through to the interfaces and finds IEnumerable<KeyValuePair<K,V>>.
				Type found = type.GetGenericArguments()
					.Select(argument => typeof(IEnumerable<>).MakeGenericType(argument))
					.FirstOrDefault(candidate => candidate.IsAssignableFrom(type));
				if (found != null)
					return found;
			}

			Type[] interfaces = type.GetInterfaces();
			if (interfaces.Length != 0)
			{
				// Each interface is searched recursively, and the first non-null result in
				// GetInterfaces order wins.
				Type found = interfaces
					.Select(candidate => FindIEnumerable(candidate))
					.FirstOrDefault(candidate => candidate != null);
				if (found != null)
					return found;
			}

			// Base types are checked last, and the search stops at object.
			if (type.BaseType != null && type.BaseType != typeof(object))
				return FindIEnumerable(type.BaseType);

			return null;
		}

		public static Type GetItemType(Type type)
		{
			if (type.IsArray)
				return type.GetElementType();
			// Example: List<int> gives IEnumerable<int>, whose single generic argument is int.
			return FindIEnumerable(type).GetGenericArguments()[0];
		}
	}
}
