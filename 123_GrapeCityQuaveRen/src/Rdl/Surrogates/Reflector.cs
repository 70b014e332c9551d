using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal static class Reflector
    {
        /// <summary>
        /// Generates a method which calls Add on the target object
        /// </summary>
        /// <param name="target">An instance of a class that has a type compatible with IList</param>
        /// <param name="item">The item to be added - used only to get the type of the item if method Add requires an interface or a base type</param>
        /// <param name="elementType">The type of list element (most likely an item type of the list)configured in Surrogate (used if item = null)</param>
        public static Action<object, object> GenerateAdder(object target, object item, Type elementType)
        {
            var targetType = target.GetType();
            var itemType = item != null ? item.GetType() : elementType;

            var addMethodInfo = targetType.GetMethod("Add", new[] { itemType });
            itemType = addMethodInfo.GetParameters()[0].ParameterType;

            var targetParam = Expression.Parameter(typeof(object), "target");
            var valueParam = Expression.Parameter(typeof(object), "value");

            // The compiled delegate casts both object arguments. An argument of the wrong type
            // throws InvalidCastException when the delegate is called.
            var operation = Expression.Call(Expression.Convert(targetParam, targetType), addMethodInfo, Expression.Convert(valueParam, itemType));
            var expression = Expression.Lambda<Action<object, object>>(operation, targetParam, valueParam);
            return expression.Compile();
        }

        public static bool IsNullable(this Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }

        public static T ResolveAttribute<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
        {
            var attributes = (T[])provider.GetCustomAttributes(typeof(T), inherit);
            if (attributes.Length == 0)
                return default(T);
            else
                return attributes[0];
        }

        /// <summary>
        /// Returns a closed IEnumerable&lt;X&gt;, or null for string and for types that are not
        /// enumerable. Checks run in this order: arrays, generic arguments, interfaces, base class;
        /// for example int[] gives IEnumerable&lt;int&gt;.
        /// </summary>
        public static Type FindIEnumerable(Type type)
        {
            if (type == null || type == typeof(string))
                return null;

            if (type.IsArray)
                return typeof(IEnumerable<>).MakeGenericType(type.GetElementType());

            if (type.IsGenericType)
            {
                // Takes the first generic argument X for which the type implements IEnumerable<X>.
                // Dictionary<K,V> matches neither K nor V, so its interfaces then give
                // IEnumerable<KeyValuePair<K,V>>.
                var genericType = type.GetGenericArguments().
                    Select(x => typeof(IEnumerable<>).MakeGenericType(x)).
                    FirstOrDefault(x => x.IsAssignableFrom(type));

                if (genericType != null)
                    return genericType;
            }
            var interfaces = type.GetInterfaces();
            if (interfaces.Length > 0)
            {
                var iEnumerable = interfaces.Select(x => FindIEnumerable(x)).FirstOrDefault(x => x != null);
                if (iEnumerable != null)
                    return iEnumerable;
            }

            if (type.BaseType != null && type.BaseType != typeof(object))
                return FindIEnumerable(type.BaseType);

            return null;
        }

        /// <summary>
        /// Arrays give their element type. Other types give the type argument of the
        /// IEnumerable&lt;&gt; found for them.
        /// </summary>
        public static Type GetItemType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            var iface = FindIEnumerable(type);
            return iface.GetGenericArguments()[0];
        }
    }
}
