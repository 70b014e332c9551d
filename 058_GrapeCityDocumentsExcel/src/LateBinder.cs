/*
 * Reads public instance fields and readable properties of objects by name through compiled
 * expression-tree delegates, and caches one accessor table per Type. GetMemberValue and
 * GetMemberNames reach that table through GetCache, which builds it on first use from the type's
 * fields and then its properties and stores it in a concurrent dictionary. Each accessor casts the
 * instance to the cached type before reading it, so the instance passed must be assignable to that
 * type. GetMemberNames refuses dynamic and COM types with a logged warning, and unknown member
 * names are logged as errors and yield null.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.Documents.Excel
{
    internal sealed class LateBinder
    {
        /// <summary>
        /// Read-only wrapper over a name-to-accessor dictionary; after BuildCache fills it the
        /// dictionary is only read, so one instance can be handed out from Cache to every caller.
        /// </summary>
        private struct MemberCache
        {
            private readonly Dictionary<string, MemberAccessor> members;

            public MemberCache(Dictionary<string, MemberAccessor> dict)
            {
                members = dict;
            }

            public bool TryGetMember(string name, out MemberAccessor accessor)
            {
                return members.TryGetValue(name, out accessor);
            }

            public IReadOnlyCollection<string> GetMemberNames()
            {
                return members.Keys;
            }
        }

        private abstract class MemberAccessor
        {
            public abstract object GetValue(object instance);
        }

        /// <summary>
        /// Holds a compiled delegate that converts its argument to the declaring type, calls the
        /// parameterless getter and returns the result as object; T is the type the cache was built
        /// for.
        /// </summary>
        private sealed class MethodAccessor<T> : MemberAccessor
        {
            private readonly System.Func<T, object> getter;

            private static System.Func<T, object> CreateGetter(MethodInfo method)
            {
                var declaringType = method.DeclaringType;
                var parameter = Expression.Parameter(declaringType);
                // The built expression is (object)((DeclaringType)p).get_X(). The final Convert
                // boxes value-type results so the delegate can be typed Func<T, object>.
                var compiled = Expression.Lambda<System.Func<T, object>>(Expression.Convert(Expression.Call(Expression.Convert(parameter, declaringType), method), typeof(object)), parameter).Compile();
                return compiled;
            }

            public MethodAccessor(MethodInfo method)
            {
                getter = CreateGetter(method);
            }

            /// <summary>
            /// The cast to T runs before the delegate, so an instance that is not a T throws
            /// InvalidCastException here.
            /// </summary>
            public override object GetValue(object instance) => getter((T)instance);
        }

        private sealed class FieldAccessor<T> : MemberAccessor
        {
            private readonly System.Func<T, object> getter;

            private static System.Func<T, object> CreateGetter(FieldInfo field)
            {
                var t = field.DeclaringType;
                var obj = Expression.Parameter(t);
                return Expression.Lambda<System.Func<T, object>>(
                    Expression.Convert(
                        Expression.Field(Expression.Convert(obj, t), field)
                    , typeof(object)), obj).Compile();
            }

            public FieldAccessor(FieldInfo field)
            {
                getter = CreateGetter(field);
            }

            public override object GetValue(object instance) => getter((T)instance);
        }

        /// <summary>
        /// Shared across threads and keyed by the Type argument passed in, not by the runtime type
        /// of the instance.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, MemberCache> Cache = new ConcurrentDictionary<Type, MemberCache>();

        private static readonly ILogger Logger = LogHelper.GetLogger<LateBinder>();

        public static object GetMemberValue(object instance, System.Type type, string memberName)
        {
            if (instance == null)
                throw new System.ArgumentNullException(nameof(instance));
            if (type == null)
                throw new System.ArgumentNullException(nameof(type));
            if (string.IsNullOrEmpty(memberName))
                throw new System.ArgumentException($"{nameof(memberName)} cannot be null or empty", nameof(memberName));

            // FindMember logs the failed lookup itself. A null accessor then makes this method
            // return null, which a caller cannot tell apart from a member whose value is null.
            var accessor = FindMember(type, memberName);
            if (accessor == null)
                return null;
            return accessor.GetValue(instance);
        }

        public static IReadOnlyCollection<string> GetMemberNames(System.Type type)
        {
            // Dynamic and COM types give an empty name list rather than an exception, while a null
            // type throws ArgumentNullException from IsSupported.
            if (!IsSupported(type))
                return Array.Empty<string>();
            return GetCache(type).GetMemberNames();
        }

        private static bool IsSupported(System.Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(IDynamicMetaObjectProvider).IsAssignableFrom(type))
            {
                Logger.LogWarning("Dynamic objects are not supported. Consider wrapping dynamic objects with regular .NET types. Type: " + type.FullName);
                return false;
            }
            else if (type.IsCOMObject)
            {
                Logger.LogWarning("COM objects are not supported. Consider wrapping COM objects with regular .NET types.");
                return false;
            }
            return true;
        }

        private static MemberAccessor FindMember(System.Type type, string memberName)
        {
            var cache = GetCache(type);
            if (cache.TryGetMember(memberName, out var accessor))
                return accessor;
            else
            {
                Logger.LogError("Late Binding failure: member '" + memberName + "' was not found (or inaccessible) on type '" + type.FullName + "'.");
                return null;
            }
        }

        private static MemberCache GetCache(System.Type type)
        {
            // Two threads can both miss and build a cache for the same type. GetOrAdd keeps the
            // first one stored, and each caller returns the one it built; both come from the same
            // type and hold the same members.
            if (!Cache.TryGetValue(type, out var cache))
            {
                cache = BuildCache(type);
                Cache.GetOrAdd(type, cache);
            }
            return cache;
        }

        private static MemberCache BuildCache(System.Type type)
        {
            var dict = new Dictionary<string, MemberAccessor>();
            // Fields are registered first and properties second, all in one dictionary keyed by
            // member name with the default case-sensitive ordinal comparison.
            AddFields(type, dict);
            AddProperties(type, dict);
            return new MemberCache(dict);
        }

        private static void AddProperties(System.Type type, Dictionary<string, MemberAccessor> members)
        {
            // GetProperties() without binding flags returns public static and instance properties.
            // IsReadableGetter then drops static ones and any whose getter is non-public or takes
            // parameters, such as indexers.
            foreach (var property in type.GetProperties())
            {
                if (property.CanRead)
                {
                    var getMethod = property.GetMethod;
                    if (IsReadableGetter(getMethod))
                    {
                        var accessor = CreateMethodAccessor(getMethod, type);
                        members.Add(property.Name, accessor);
                    }
                }
            }
        }

        private static bool IsReadableGetter(MethodInfo method) => !method.IsStatic && method.IsPublic && method.GetParameters().Length == 0;

        private static void AddFields(System.Type type, Dictionary<string, MemberAccessor> members)
        {
            // GetFields() without binding flags returns only public fields. IsReadableField then
            // skips static fields, constants (IsLiteral) and special-name fields.
            foreach (var field in type.GetFields())
            {
                if (IsReadableField(field))
                {
                    var accessor = CreateFieldAccessor(field, type);
                    members.Add(field.Name, accessor);
                }
            }
        }

        private static bool IsReadableField(FieldInfo field) => !field.IsStatic && !field.IsLiteral && !field.IsSpecialName;

        private static MemberAccessor CreateMethodAccessor(MethodInfo method, System.Type type)
        {
            // MakeGenericType closes the accessor over the type being cached, so the cast inside
            // GetValue targets that type; Activator passes the MethodInfo to the matching
            // constructor.
            var accessorType = typeof(MethodAccessor<>).MakeGenericType(type);
            var accessor = (MemberAccessor)Activator.CreateInstance(accessorType, method);
            return accessor;
        }

        private static MemberAccessor CreateFieldAccessor(FieldInfo field, System.Type type)
        {
            var accessorType = typeof(FieldAccessor<>).MakeGenericType(type);
            var accessor = (MemberAccessor)Activator.CreateInstance(accessorType, field);
            return accessor;
        }
    }
}
