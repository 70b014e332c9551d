/*
 * Resolves text by reading the non-public static Resources property named resourceName, returning
 * its ToString result, or null when the property's value is null.
 */
using System.Reflection;
using GrapeCity.QuaveRen.Extensibility.Rendering;

namespace GrapeCity.QuaveRen.ReportsCore
{
	internal class LocalizedMessageService : ILocalizedTextService
	{
		public string GetLocalizedText(string resourceName)
		{
			var resource = typeof(Resources).GetProperty(resourceName, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null, null);
			if (resource == null)
			{
				return null;
			}

			return resource.ToString();
		}
	}
}
