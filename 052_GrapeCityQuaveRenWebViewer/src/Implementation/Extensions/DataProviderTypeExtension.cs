/*
 * Reads a public static property or field by name through reflection.
 */
using System;
using System.Reflection;

namespace GrapeCity.QuaveRen.Web.Viewer.Implementation.Extensions
{
	public static class DataProviderTypeExtension
	{
		public static T GetStaticVal<T>(this Type dataProviderFactoryType, string propFldName)
		{
			// A property is tried before a field; a member whose type is not assignable to T is
			// skipped, and default(T) results when neither fits.
			PropertyInfo property = dataProviderFactoryType.GetProperty(propFldName, BindingFlags.Static | BindingFlags.Public);
			if (property != null && typeof(T).IsAssignableFrom(property.PropertyType))
			{
				return (T)property.GetValue(null, null);
			}

			FieldInfo field = dataProviderFactoryType.GetField(propFldName, BindingFlags.Static | BindingFlags.Public);
			if (field != null && typeof(T).IsAssignableFrom(field.FieldType))
			{
				return (T)field.GetValue(null);
			}

			return default(T);
		}
	}
}
