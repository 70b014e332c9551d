/*
 * Reads a public static property or field of a type by name through reflection and returns it as
 * T.
 */
namespace GrapeCity.QuaveRen.Web.Designer
{
  using System;
  using System.Reflection;

  /// <exclude />
  public static class DataProviderTypeExtension
  {
    /// <exclude />
    public static T GetStaticVal<T>(this Type dataProviderFactoryType, string propFldName)
    {
      PropertyInfo property = dataProviderFactoryType.GetProperty(propFldName, BindingFlags.Static | BindingFlags.Public);
      // The property is tried first; if it is missing or not assignable to T, the field is tried,
      // and if neither fits, default(T) is returned, e.g. null for a reference T.
      if (property != (PropertyInfo) null && typeof (T).IsAssignableFrom(property.PropertyType))
        return (T) property.GetValue((object) null, (object[]) null);
      FieldInfo field = dataProviderFactoryType.GetField(propFldName, BindingFlags.Static | BindingFlags.Public);
      if (field != (FieldInfo) null && typeof (T).IsAssignableFrom(field.FieldType))
        return (T) field.GetValue((object) null);
      return default (T);
    }
  }
}
