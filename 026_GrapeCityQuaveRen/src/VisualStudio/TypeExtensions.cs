/*
 * Reflection helpers that read a property or field, or invoke a method, by name on an object's
 * runtime type. Public, non-public, instance and static members are all searched, and a missing
 * member yields null.
 */
using System.Reflection;

namespace GrapeCity.QuaveRen.VisualStudio
{
    internal static class TypeExtensions
    {
        public static object GetProperty<T>(this T target, string propertyName)
        {
            var propertyInfo = target.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

            return propertyInfo?.GetValue(target);
        }

        public static object GetField<T>(this T target, string propertyName)
        {
            var propertyInfo = target.GetType().GetField(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

            return propertyInfo?.GetValue(target);
        }

        public static object CallMethod<T>(this T target, string methodName, params object[] args)
        {
            // An overloaded method name makes GetMethod throw instead of picking one.
            var methodInfo = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

            return methodInfo?.Invoke(target, args);
        }
    }
}
