/*
 * Looks up a design-time service directly on the provider first, then through the provider's
 * IDesignerHost, and returns null when neither supplies one.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters
{
	internal static class DesignExtensions
	{
		public static T GetDesignService<T>(this IServiceProvider provider) where T : class
		{
			var service = provider.GetService(typeof(T)) as T;
			if (service != null)
			{
				return service;
			}

			var designerHost = provider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (designerHost == null)
			{
				return default(T);
			}

			return designerHost.GetService(typeof(T)) as T;
		}
	}
}
