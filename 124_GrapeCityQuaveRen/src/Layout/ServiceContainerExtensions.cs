/*
 * Registers a service under type T, first removing any service already registered for T, so the
 * new one takes its place.
 */
using GrapeCity.QuaveRen.Core.Rendering;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class ServiceContainerExtensions
	{
		public static void ReplaceService<T>(this IServiceContainer container, T service)
		{
			if( container.GetService( typeof( T ) ) != null )
				container.RemoveService( typeof( T ) );
			container.AddService( typeof( T ), service );
		}
	}
}
