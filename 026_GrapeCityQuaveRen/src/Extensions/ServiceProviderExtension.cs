/*
 * Typed GetService shortcut: a null provider, or a service of some other type, yields null.
 */
using System;

namespace GrapeCity.QuaveRen.Extensions
{
	public static class ServiceProviderExtension
	{
		public static T GetService<T>(this IServiceProvider provider) where T : class
		{
			if (provider == null)
			{
				return default(T);
			}
			return provider.GetService(typeof(T)) as T;
		}
	}
}
