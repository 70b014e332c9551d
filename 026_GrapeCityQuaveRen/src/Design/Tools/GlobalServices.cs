using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// The designers' process-wide services (configuration provider and manager, type resolver),
	/// shared by every designer instance. A service added under a type that is already registered
	/// keeps the existing one; ReplaceOrAddService swaps it.
	/// </summary>
	public sealed class GlobalServices : IServiceProvider
	{
		public static GlobalServices Instance { get; } = new GlobalServices();

		private readonly ServiceContainer _services = new ServiceContainer();

		private GlobalServices()
		{
			// The page designer's culture defaults (units, default report and item sizes) are read from here.
			_services.AddService(typeof(DdrDesigner.Services.Infrastructure.DesignerCultureService),
				new DdrDesigner.Services.Infrastructure.DesignerCultureService());
		}

		public object GetService(Type serviceType)
		{
			lock (_services)
				return _services.GetService(serviceType);
		}

		public void AddService(Type serviceType, object serviceInstance)
		{
			lock (_services)
			{
				if (_services.GetService(serviceType) == null)
					_services.AddService(serviceType, serviceInstance);
			}
		}

		public void ReplaceOrAddService(Type serviceType, object serviceInstance)
		{
			lock (_services)
			{
				_services.RemoveService(serviceType);
				_services.AddService(serviceType, serviceInstance);
			}
		}
	}
}
