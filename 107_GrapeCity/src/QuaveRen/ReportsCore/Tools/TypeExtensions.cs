/*
 * Reads a public static property or, failing that, a public static field of the given name from a
 * type. It returns default(T) when neither exists with a type assignable to T.
 */
using System.Reflection;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
    internal static class TypeExtensions
    {
        public static T GetStaticVal<T>(this global::System.Type dataProviderFactoryType, string propFldName)
        {
            var prop = dataProviderFactoryType.GetProperty(propFldName, BindingFlags.Static | BindingFlags.Public);
            // The check tests the member's declared type before casting.
            if (prop != null && typeof(T).IsAssignableFrom(prop.PropertyType))
            {
                return (T) prop.GetValue(null, null);
            }

            // This is also reached when a property exists but its type does not fit T.
            var field = dataProviderFactoryType.GetField(propFldName, BindingFlags.Static | BindingFlags.Public);
            if (field != null && typeof(T).IsAssignableFrom(field.FieldType))
            {
                return (T) field.GetValue(null);
            }

            return default(T);
        }
    }
}
