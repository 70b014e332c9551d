using System;

namespace GrapeCity.QuaveRen.Extensions
{
    /// <summary>
    /// Provides extension methods for service providers.
    /// </summary>
    public static class ServiceProviderExtension
    {
        /// <summary>
        /// Gets an instance of requested service from a service provider.
        /// </summary>
        /// <typeparam name="T">A class or an interface that declares a service.</typeparam>
        /// <param name="provider">Service provider.</param>
        /// <returns>A service instance or <see langword="null"/> if service provider does not contain requested service.</returns>
        public static T GetService<T>(this IServiceProvider provider) where T : class
        {
            // A null provider gives null instead of throwing, so callers can pass an optional
            // provider.
            if(provider == null)
                return null;
            // The as cast returns null when the provider returns an object of another type.
            return provider.GetService(typeof(T)) as T;
        }
    }
}
