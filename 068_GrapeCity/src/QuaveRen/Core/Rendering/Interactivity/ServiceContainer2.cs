using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// The services of one rendered report: what the processor registers, then the report itself
	/// once it is created; anything else is asked of the parent provider.
	/// </summary>
	internal sealed class ServiceContainer2 : IServiceContainer
	{
		private readonly ServiceContainer _services;

		public ServiceContainer2(IServiceProvider parentProvider)
		{
			_services = new ServiceContainer(parentProvider);
		}

		public void AddService(Type serviceType, object serviceInstance) => _services.AddService(serviceType, serviceInstance);

		public void RemoveService(Type serviceType) => _services.RemoveService(serviceType);

		// The container answers for itself: the page information provider (PageInformationProvider.Inject) and the custom
		// item factory register their services through report.GetService(typeof(IServiceContainer)).
		public object GetService(Type serviceType) => serviceType == typeof(IServiceContainer) ? this : _services.GetService(serviceType);

		public void SetReport(IReport report)
		{
			RemoveService(typeof(IReport));
			AddService(typeof(IReport), report);
		}
	}
}
