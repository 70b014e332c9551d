using System;

namespace GrapeCity.QuaveRen.Extensions
{
    /// <summary>
    /// For example, typeof(string) gives "System.String, mscorlib".
    /// </summary>
    static class TypeExtension
    {
        /// <summary>
        /// Returns type name followed by the simple name of its assembly.
        /// </summary>
        public static string GetNameWithAssembly(this Type t) => $"{t}, {t.Assembly.GetName().Name}";
    }
}
