/*
 * Reads public instance fields and properties of an object by name at run time, using compiled
 * delegates rather than reflection on each read. Each type gets a table that maps member names to
 * getters. The table is built once and cached in a static concurrent dictionary shared by all
 * callers. InvokeMember looks up a getter and runs it, and GetMemberNames lists the table's keys.
 * Getters are compiled from expression trees against the queried type, so each read costs a
 * delegate call plus boxing of the result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.Extensions.Logging;
namespace GrapeCity.Documents.Core {
    internal sealed class MemberAccessor {
        /// <summary>
        /// Shared across threads; once a table is stored for a type it is never rebuilt or removed.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, MemberTable> memberTables = new ConcurrentDictionary<Type, MemberTable>();
        private static readonly ILogger logger = LoggerProvider.CreateLogger<MemberAccessor>();

        /// <summary>
        /// All three arguments are checked before lookup; type selects the table, so passing a base
        /// type exposes only the members visible on that base.
        /// </summary>
        public static object InvokeMember(object instance, Type type, string memberName) {
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }

            if (type == null) {
                throw new ArgumentNullException("type");
            }

            if (string.IsNullOrEmpty(memberName)) {
                throw new ArgumentException("memberName cannot be null or empty", "memberName");
            }

            // GetValue casts the instance to the getter's type, so the instance must be of type or
            // derived from it; an unrelated object throws InvalidCastException.
            return GetMember(type, memberName).GetValue(instance);
        }

        public static IReadOnlyCollection<string> GetMemberNames(Type type) {
            // Dynamic and COM types get an empty list and a logged warning instead of a table; a
            // null type throws from IsSupported.
            if (!IsSupported(type)) {
                return Array.Empty<string>();
            }

            return GetMemberTable(type).GetNames();
        }

        private static bool IsSupported(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }

            if (typeof(IDynamicMetaObjectProvider).IsAssignableFrom(type)) {
                logger.LogWarning("Dynamic objects are not supported. Consider wrapping " + "dynamic objects with regular .NET " + "types. Type: " + type.FullName);

                return false;
            }

            if (type.IsCOMObject) {
                logger.LogWarning("COM objects are not supported. Consider wrapping " + "COM objects with regular .NET types.");

                return false;
            }

            return true;
        }

        private static MemberGetter GetMember(Type type, string memberName) {
            MemberTable table = GetMemberTable(type);

            if (table.TryGetMember(memberName, out MemberGetter getter)) {
                return getter;
            }

            logger.LogError("Late Binding failure: member '" + memberName + "' was not found (or inaccessible) on type '" + type.FullName + "'.");

            return null;
        }

        private static MemberTable GetMemberTable(Type type) {
            MemberTable table;

            // Two threads that miss at once may both build a table; GetOrAdd keeps the first one
            // stored, while each caller returns the table it built, which holds the same entries.
            if (!memberTables.TryGetValue(type, out table)) {
                table = BuildMemberTable(type);
                memberTables.GetOrAdd(type, table);
            }

            return table;
        }

        /// <summary>
        /// Fields are added before properties, so a property whose name matches a field is
        /// skipped and the field is kept.
        /// </summary>
        private static MemberTable BuildMemberTable(Type type) {
            Dictionary<string, MemberGetter> members = new Dictionary<string, MemberGetter>();
            AddFields(type, members);
            AddProperties(type, members);

            return new MemberTable(members);
        }

        private static void AddProperties(Type type, Dictionary<string, MemberGetter> members) {
            // Type.GetProperties returns public properties only, including inherited ones; a
            // hidden property that shares a name with its base is added once, the first seen.
            foreach (var property in type.GetProperties()) {
                // Write-only properties have no getter and are skipped here.
                if (property.CanRead) {
                    MethodInfo getMethod = property.GetMethod;

                    if (IsReadableGetter(getMethod) && !members.ContainsKey(property.Name)) {
                        MemberGetter getter = CreatePropertyGetter(getMethod, type);
                        members.Add(property.Name, getter);
                    }
                }
            }
        }

        /// <summary>
        /// A getter qualifies only as a public instance method with no parameters, so an indexer
        /// such as this[int i] is rejected for its one parameter.
        /// </summary>
        private static bool IsReadableGetter(MethodInfo method) {
            return !method.IsStatic && method.IsPublic && method.GetParameters().Length == 0;
        }

        private static void AddFields(Type type, Dictionary<string, MemberGetter> members) {
            // Type.GetFields returns public fields, inherited ones included; IsInstanceField then
            // drops static fields, constants (IsLiteral) and special-name fields.
            foreach (var field in type.GetFields()) {
                if (IsInstanceField(field)) {
                    MemberGetter getter = CreateFieldGetter(field, type);
                    members.Add(field.Name, getter);
                }
            }
        }

        private static bool IsInstanceField(FieldInfo field) {
            return !field.IsStatic && !field.IsLiteral && !field.IsSpecialName;
        }

        private static MemberGetter CreatePropertyGetter(MethodInfo method, Type type) {
            // The getter class is closed over the queried type, not the declaring type, so the
            // compiled delegate takes exactly the type the table is keyed by.
            return (MemberGetter)Activator.CreateInstance(typeof(PropertyGetter<>).MakeGenericType(type), method);
        }

        private static MemberGetter CreateFieldGetter(FieldInfo field, Type type) {
            return (MemberGetter)Activator.CreateInstance(typeof(FieldGetter<>).MakeGenericType(type), field);
        }

        /// <summary>
        /// Filled once in BuildMemberTable and only read afterwards, which lets concurrent readers
        /// share the dictionary.
        /// </summary>
        private struct MemberTable {
            private readonly Dictionary<string, MemberGetter> members;

            public MemberTable(Dictionary<string, MemberGetter> members) {
                this.members = members;
            }

            public bool TryGetMember(string name, out MemberGetter getter) {
                return members.TryGetValue(name, out getter);
            }

            public IReadOnlyCollection<string> GetNames() {
                // Returns the live key collection rather than a copy; callers only see it as
                // read-only.
                return members.Keys;
            }
        }

        /// <summary>
        /// A non-generic base lets one table hold getters of any closed PropertyGetter or
        /// FieldGetter type.
        /// </summary>
        private abstract class MemberGetter {
            protected MemberGetter() {
            }

            public abstract object GetValue(object instance);
        }

        private class PropertyGetter<T> : MemberGetter {
            private readonly Func<T, object> getter;

            public PropertyGetter(MethodInfo method) {
                getter = PropertyGetter<T>.BuildGetter(method);
            }

            /// <summary>
            /// Compiles instance =&gt; (object)((DeclaringType)instance).get_X(). The parameter is
            /// converted to the declaring type because the getter may be inherited. The result is
            /// boxed, so an int property returning 5 yields a boxed 5.
            /// </summary>
            private static Func<T, object> BuildGetter(MethodInfo method) {
                Type declaringType = method.DeclaringType;
                ParameterExpression parameter = Expression.Parameter(typeof(T));

                return Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Call(Expression.Convert(parameter, declaringType), method), typeof(object)), parameter).Compile();
            }

            public override object GetValue(object instance) {
                return getter((T)instance);
            }
        }

        private class FieldGetter<T> : MemberGetter {
            private readonly Func<T, object> getter;

            public FieldGetter(FieldInfo field) {
                getter = FieldGetter<T>.BuildGetter(field);
            }

            /// <summary>
            /// Same shape as the property case but reads the field directly: instance =&gt;
            /// (object)((DeclaringType)instance).Field.
            /// </summary>
            private static Func<T, object> BuildGetter(FieldInfo field) {
                Type declaringType = field.DeclaringType;
                ParameterExpression parameter = Expression.Parameter(typeof(T));

                return Expression.Lambda<Func<T, object>>(Expression.Convert(Expression.Field(Expression.Convert(parameter, declaringType), field), typeof(object)), parameter).Compile();
            }

            public override object GetValue(object instance) {
                return getter((T)instance);
            }
        }
    }
}
