using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design
{
	/// <summary>
	/// The designers' process-wide services (configuration provider and manager, type resolver),
	/// shared by every designer instance (the units and default sizes, the type resolver and the toolbox). A service added under a type that is already registered
	/// keeps the existing one; ReplaceOrAddService swaps it.
	/// </summary>
	public sealed class GlobalServices : IServiceProvider
	{
		public static GlobalServices Instance { get; } = new GlobalServices();

		private readonly ServiceContainer _services = new ServiceContainer();

		/// <summary>The designers' own services (units and default sizes, item types, toolbox) are there from the start.</summary>
		private GlobalServices()
		{
			_services.AddService(typeof(DdrDesigner.Services.Infrastructure.DesignerCultureService), new DdrDesigner.Services.Infrastructure.DesignerCultureService());
			_services.AddService(typeof(DdrDesigner.Services.Infrastructure.TypeResolver), new DdrDesigner.Services.Infrastructure.TypeResolver());
			_services.AddService(typeof(DdrDesigner.Services.Infrastructure.CoreToolboxService), new DdrDesigner.Services.Infrastructure.CoreToolboxService());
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
