using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// What the section designer's component tray puts on the clipboard: the serialized components.
	/// </summary>
	[Serializable]
	internal sealed class DesignerSerializationObject
	{
		public DesignerSerializationObject(SerializationStore store)
		{
			Store = store;
		}

		public SerializationStore Store { get; }
	}

	/// <summary>
	/// The section designer's copy and paste of tray components (Designer.3.cs registers it, ReportComponentTray
	/// calls it), over the framework's code model serialization. Written from its callers: with
	/// <see cref="CreateNewNames"/> set, pasted components take fresh names from the host's container.
	/// </summary>
	internal sealed class DesignerSerializationService : IDesignerSerializationService
	{
		private readonly IDesignerHost _host;

		public DesignerSerializationService(IDesignerHost host)
		{
			_host = host ?? throw new ArgumentNullException(nameof(host));
		}

		public bool CreateNewNames { get; set; }

		public object Serialize(ICollection objects)
		{
			var service = new CodeDomComponentSerializationService(_host);
			var store = service.CreateStore();
			foreach (var o in objects)
				service.Serialize(store, o);
			store.Close();
			return new DesignerSerializationObject(store);
		}

		public ICollection Deserialize(object serializationData)
		{
			if (!(serializationData is DesignerSerializationObject data))
				throw new ArgumentException(nameof(serializationData));
			var service = new CodeDomComponentSerializationService(_host);
			if (!CreateNewNames)
				return service.Deserialize(data.Store, _host.Container);
			// fresh names: the components are made outside the container, then added under the names it gives
			var components = service.Deserialize(data.Store);
			foreach (var component in components)
			{
				if (component is IComponent c && c.Site == null)
					_host.Container.Add(c);
			}
			return components;
		}
	}
}
