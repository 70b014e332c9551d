using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	/// <summary>
	/// The services of one rendered report: what the processor registers, then the report itself
	/// once it is created; anything else is asked of the parent provider.
	/// </summary>
	internal sealed class ServiceContainer2 : System.ComponentModel.Design.ServiceContainer
	{
		public ServiceContainer2(IServiceProvider parentProvider) : base(parentProvider)
		{
		}

		public void SetReport(IReport report)
		{
			RemoveService(typeof(IReport));
			AddService(typeof(IReport), report);
		}
	}
}
