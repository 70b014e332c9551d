namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Interface for service container.
	/// </summary>
	public interface IServiceContainer
	{
		/// <summary>
		/// Adds the service to the container under the key defined by the type parameter.
		/// </summary>
		/// <typeparam name="T">The service type</typeparam>
		/// <param name="serviceInstance">The service instance.</param>
		void AddService<T>(T serviceInstance);

		/// <summary>
		/// Removes the service T FROM container.
		/// </summary>
		/// <typeparam name="T">The service type</typeparam>
		void RemoveService<T>();

		/// <summary>
		/// Returns the service of specified type stored in container.
		/// </summary>
		/// <typeparam name="T">Service type</typeparam>
		T GetService<T>();
	}
}
