/*
 * Formats a type as its full name, a comma, then its assembly's simple name without version.
 */
using System;

namespace GrapeCity.QuaveRen.Rendering.DataProcessing.Persistence
{
	internal static class TypeExtension
	{
		public static string GetNameWithAssembly(this Type t)
		{
			return $"{t}, {t.Assembly.GetName().Name}";
		}
	}
}
