/*
 * Adds, removes and retrieves service instances keyed by the generic type T.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IServiceContainer
	{
        void AddService<T>(T serviceInstance);

		void RemoveService<T>();

		T GetService<T>();
	}
}
