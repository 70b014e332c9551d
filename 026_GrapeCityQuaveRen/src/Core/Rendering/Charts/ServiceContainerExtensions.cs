/*
 * Adds ReplaceService, which registers a service under type T in an IServiceContainer after
 * removing any service already registered for T.
 */
using System.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal static class ServiceContainerExtensions
    {
        public static void ReplaceService<T>(this IServiceContainer container, T service)
        {
            // Removal is attempted only when GetService finds a non-null service for T; the new
            // service is added in either case.
            if (container.GetService(typeof(T)) != null)
            {
                Trace.TraceInformation($"Replacing {typeof(T).Name} service");
                container.RemoveService(typeof(T));
            }
            container.AddService(typeof(T), service);
        }
    }
}
