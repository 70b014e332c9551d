/*
 * Chooses a type's collection name: the name in its DocumentCollection attribute if it has one,
 * otherwise the type name plus "s" in lowercase, so Role maps to "roles" and SystemData to
 * "$sysdata".
 */
using System;

namespace TeslaDb.Common
{
	public static class Conventions
	{
		public static string GetCollectionName<T>()
		{
			return GetCollectionName(typeof(T));
		}

		public static string GetCollectionName(Type type)
		{
			DocumentCollectionAttribute[] attrs 
				= (DocumentCollectionAttribute[])type.GetCustomAttributes(typeof(DocumentCollectionAttribute), true);
			
			if (attrs.Length == 1)
				return attrs[0].Name;
			
			return (type.Name + "s").ToLowerInvariant();
		}
	}
}
