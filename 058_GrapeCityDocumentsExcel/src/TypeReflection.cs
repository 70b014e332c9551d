/*
 * Thin wrappers over TypeInfo reflection and Activator, plus a case-insensitive string comparison
 * through InvariantFormats.e.h. The Value methods read the runtime type of an object, so a null
 * argument throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.Documents.Excel
{
    internal static class TypeReflection
    {
        public static IEnumerable<MethodInfo> GetDeclaredMethods(Type type)
        {
            // Lists only the methods declared on the type itself, not inherited ones.
            return type.GetTypeInfo().DeclaredMethods;
        }

        public static Attribute GetMethodAttribute(MethodInfo mi, Type type)
        {
            // Also searches inherited attributes; returns null when there is none.
            return mi.GetCustomAttribute(type, true);
        }

        public static bool IsGenericTypeOf(Type type)
        {
            return type.GetTypeInfo().IsGenericType;
        }

        public static bool IsEnumValue(object obj)
        {
            return obj.GetType().GetTypeInfo().IsEnum;
        }

        public static bool IsValueTypeValue(object obj)
        {
            return obj.GetType().GetTypeInfo().IsValueType;
        }

        public static bool IsValueTypeOf(Type type)
        {
            return type.GetTypeInfo().IsValueType;
        }

        public static int CompareIgnoreCase(string string1, string string2)
        {
            return InvariantFormats.e.h.Compare(string1, string2, CompareOptions.IgnoreCase);
        }

        public static object CreateInstance(Type type)
        {
            // Needs a public parameterless constructor, otherwise Activator throws.
            return Activator.CreateInstance(type);
        }
    }
}
