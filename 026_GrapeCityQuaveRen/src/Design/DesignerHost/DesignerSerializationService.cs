using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace GrapeCity.QuaveRen.Design.DesignerHost
{
	/// <summary>
	/// What the section designer's component tray puts on the clipboard: each component's type, name and the
	/// property values its designer would save, as invariant text.
	/// </summary>
	[Serializable]
	internal sealed class DesignerSerializationObject
	{
		[Serializable]
		internal sealed class Entry
		{
			public string TypeName;
			public string Name;
			public Dictionary<string, string> Properties = new Dictionary<string, string>();
		}

		public List<Entry> Entries { get; } = new List<Entry>();
	}

	/// <summary>
	/// The section designer's copy and paste of tray components (Designer.Services.cs registers it, ReportComponentTray
	/// calls it). Written from its callers: a component is written as its type, its name and the values of the
	/// properties a designer saves (visible, writable, changed from their default) through their type converters;
	/// reading it back creates the component in the host's container and sets those values. With
	/// <see cref="CreateNewNames"/> set, or when the name is taken, the container gives it a new name.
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
			var data = new DesignerSerializationObject();
			foreach (var o in objects)
			{
				if (!(o is IComponent component))
					continue;
				var entry = new DesignerSerializationObject.Entry { TypeName = component.GetType().AssemblyQualifiedName, Name = component.Site?.Name };
				foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(component))
				{
					if (p.IsReadOnly || p.SerializationVisibility != DesignerSerializationVisibility.Visible || !p.ShouldSerializeValue(component)
						|| !p.Converter.CanConvertTo(typeof(string)) || !p.Converter.CanConvertFrom(typeof(string)))
						continue;
					entry.Properties[p.Name] = p.Converter.ConvertToInvariantString(p.GetValue(component));
				}
				data.Entries.Add(entry);
			}
			return data;
		}

		public ICollection Deserialize(object serializationData)
		{
			if (!(serializationData is DesignerSerializationObject data))
				throw new ArgumentException(nameof(serializationData));
			var components = new List<IComponent>();
			foreach (var entry in data.Entries)
			{
				var component = (IComponent)Activator.CreateInstance(Type.GetType(entry.TypeName, true));
				var properties = TypeDescriptor.GetProperties(component);
				foreach (var value in entry.Properties)
				{
					var p = properties[value.Key];
					p?.SetValue(component, p.Converter.ConvertFromString(null, CultureInfo.InvariantCulture, value.Value));
				}
				var name = CreateNewNames || entry.Name == null || _host.Container.Components[entry.Name] != null ? null : entry.Name;
				_host.Container.Add(component, name);
				components.Add(component);
			}
			return components;
		}
	}
}
