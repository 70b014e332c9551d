using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
	/// <summary>
	/// The event binding service the converter's designer loader gives its host (written from that
	/// caller): the framework's service, which keeps each event's handler name in the component's
	/// site, naming new handlers "Component_Event". The converter shows no code.
	/// </summary>
	internal sealed class EventBindingService : System.ComponentModel.Design.EventBindingService
	{
		public EventBindingService(IServiceProvider host) : base(host)
		{
		}

		protected override string CreateUniqueMethodName(IComponent component, EventDescriptor e) =>
			component.Site?.Name + "_" + e.Name;

		protected override ICollection GetCompatibleMethods(EventDescriptor e) => new string[0];

		protected override bool ShowCode() => false;

		protected override bool ShowCode(int lineNumber) => false;

		protected override bool ShowCode(IComponent component, EventDescriptor e, string methodName) => false;
	}
}
