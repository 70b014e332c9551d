/*
 * Gets a service by type. It returns null when the service is missing or is of another type.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ServiceProviderExtension
    {
        public static T FindService<T>(this IServiceProvider provider) where T : class
        {
            return provider.GetService(typeof(T)) as T;
        }
    }
}
