/*
 * Adds, removes and looks up service instances keyed by their type parameter.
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
