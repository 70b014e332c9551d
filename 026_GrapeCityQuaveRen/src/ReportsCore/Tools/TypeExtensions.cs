using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.ReportsCore.Tools
{
  internal static class TypeExtensions
  {
    /// <summary>
    /// A helper function allows invoking a static property/field of the dataProviderFactoryType Type to retrieve a static value.
    /// </summary>
    /// <typeparam name="T">A return static property/field pointer type of <paramref name="dataProviderFactoryType"/></typeparam>
    /// <param name="dataProviderFactoryType">A <see cref="Type"/> of invokable type </param>
    /// <param name="propFldName">A <see cref="string"/> of the static property/field name</param>
    /// <returns>A static return <typeparamref name="T"/> of <paramref name="dataProviderFactoryType" />. Returns null if <paramref name="dataProviderFactoryType"/> contains no static property/field <paramref name="propFldName"/> of type <typeparamref name="T"/>. </returns>
    public static T GetStaticVal<T>(this Type dataProviderFactoryType, string propFldName)
    {
      // Only public static members are looked up; a property is tried before a field of the same
      // name.
      PropertyInfo pi = dataProviderFactoryType
        .GetProperty(propFldName, BindingFlags.Static | BindingFlags.Public);
      if (pi != null && typeof(T).IsAssignableFrom(pi.PropertyType))
        return (T) pi.GetValue(null, null);

      FieldInfo fi = dataProviderFactoryType
        .GetField(propFldName, BindingFlags.Static | BindingFlags.Public);
      if (fi != null && typeof(T).IsAssignableFrom(fi.FieldType))
        return (T) fi.GetValue(null);

      // Returns default of T, null for reference types, when neither member matches.
      return default(T);
    }
  }
}
