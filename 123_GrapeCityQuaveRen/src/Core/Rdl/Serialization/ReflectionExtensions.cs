namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    internal static class ReflectionExtensions
    {
        /// <summary>
        /// Builds a compiled delegate that calls the target's public Add overload, so callers can
        /// add items to any collection through object-typed arguments. When item is null the
        /// overload is chosen by elementType instead of the runtime type.
        /// </summary>
        public static Action<object, object> GenerateAdder(
            object target, object item, Type elementType)
        {
            Type type = target.GetType();
            Type itemType = item != null ? item.GetType() : elementType;
            MethodInfo method = type.GetMethod("Add", new Type[] { itemType });
            // Uses the declared parameter type of the chosen Add rather than the item's runtime
            // type, so the delegate converts to what the method actually accepts and also works
            // for later items of other derived types.
            itemType = method.GetParameters()[0].ParameterType;
            ParameterExpression target2 = Expression.Parameter(typeof(object), "target"),
                value = Expression.Parameter(typeof(object), "value");
            return Expression.Lambda<Action<object, object>>(
                Expression.Call(
                    Expression.Convert(target2, type),
                    method,
                    new Expression[] { Expression.Convert(value, itemType) }),
                target2,
                value).Compile();
        }

        public static bool IsNullable(this Type type) =>
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);

        /// <summary>
        /// Checks if the attribute T exists. If it does, returns this, otherwise
        /// returns null. If inherit == true attribute search is also done on the
        /// inheritance chain.
        /// </summary>
        /// <typeparam name="T"> The attribute to find </typeparam>
        /// <param name="provider"> The element which may be decorated with the attribute
        /// </param>
        /// <param name="inherit">
        /// if true, look up the inheritance chain; otherwise, just look at this type
        /// </param>
        /// <returns>
        /// The reference to the attribute, or null if it isn't there
        /// </returns>
        public static T ResolveAttribute<T>(this ICustomAttributeProvider provider, bool inherit)
            where T : Attribute
        {
            T[] result = (T[])provider.GetCustomAttributes(typeof(T), inherit);
            return result.Length == 0 ? null : result[0];
        }

        /// <summary>
        /// Returns the closed IEnumerable&lt;T&gt; that the type implements, or null if none.
        /// Strings are excluded so they are not treated as collections of characters.
        /// </summary>
        public static Type FindIEnumerable(Type type)
        {
            if (type == null || type == typeof(string))
            {
                return null;
            }

            if (type.IsArray)
            {
                return typeof(IEnumerable<>).MakeGenericType(type.GetElementType());
            }

            // For generic types, tries each generic argument first, so List<Foo> yields
            // IEnumerable<Foo> before any interface search.
            if (type.IsGenericType)
            {
                var enumType = type
                    .GetGenericArguments()
                    .Select(a => typeof(IEnumerable<>).MakeGenericType(a))
                    .FirstOrDefault(a => a.IsAssignableFrom(type));

                if (enumType != null)
                {
                    return enumType;
                }
            }

            // Falls back to searching implemented interfaces recursively and takes the first one
            // that resolves; with several IEnumerable<T> implementations the result depends on the
            // interface order reflection returns.
            var interfaces = type.GetInterfaces();

            if (interfaces != null && interfaces.Length > 0)
            {
                var enumType = interfaces
                    .Select(a => FindIEnumerable(a))
                    .FirstOrDefault(a => a != null);

                if (enumType != null)
                {
                    return enumType;
                }
            }

            // Walks the base class chain last, stopping before object.
            if (type.BaseType != null && type.BaseType != typeof(object))
            {
                return FindIEnumerable(type.BaseType);
            }

            return null;
        }

        /// <summary>
        /// Returns the element type of an array, or T of the IEnumerable&lt;T&gt; found for the
        /// type.
        /// </summary>
        public static Type GetItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }

            Type ienum = FindIEnumerable(type);
            return ienum.GetGenericArguments()[0];
        }
    }
}
