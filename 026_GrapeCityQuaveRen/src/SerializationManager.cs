using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Xml;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Writes and reads components as XML by their properties: the report's component tray
	/// (components that are not sections, controls, parameters or fields), the designer's tray items
	/// on the clipboard, and layouts of version 4 and later, whose root element holds the report's
	/// own properties in this form.
	/// </summary>
	/// <remarks>
	/// A component is an element with a "type" attribute (and "name" for a named component). Each
	/// property that differs from its default is a "Property" element with a "name" attribute: its
	/// text is the value as its type converter writes it; a reference to another component of the
	/// name table is a "ref" attribute; a collection or an object whose contents are serialized
	/// (DesignerSerializationVisibility.Content) holds its items or properties as child elements.
	/// </remarks>
	internal sealed class SerializationManager
	{
		private const string ComponentElement = "Component";
		private const string PropertyElement = "Property";
		private readonly IDesignerHost _host;

		public SerializationManager() : this(null)
		{
		}

		public SerializationManager(IDesignerHost host)
		{
			_host = host;
			NameTable = new Hashtable();
		}

		/// <summary>Names of the components that properties may refer to, by component.</summary>
		public Hashtable NameTable { get; set; }

		/// <summary>The errors met while reading (one message an error); reading goes on past them.</summary>
		private readonly ArrayList _errors = new ArrayList();

		#region Writing

		public XmlNode WriteComponentTray(XmlDocument document, IComponent component)
		{
			return WriteObject(document, NameTable, component);
		}

		public XmlNode WriteObject(XmlDocument document, Hashtable nameTable, object value)
		{
			if (value == null)
				return null;
			var element = document.CreateElement(ComponentElement);
			element.SetAttribute("type", value.GetType().AssemblyQualifiedName);
			var component = value as IComponent;
			string name = component?.Site?.Name ?? nameTable[value] as string;
			if (!string.IsNullOrEmpty(name))
			{
				element.SetAttribute("name", name);
				nameTable[value] = name;
			}
			WriteProperties(document, nameTable, value, element);
			return element;
		}

		private void WriteProperties(XmlDocument document, Hashtable nameTable, object value, XmlElement element)
		{
			foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(value, new Attribute[] { DesignOnlyAttribute.No }))
			{
				var visibility = property.SerializationVisibility;
				if (visibility == DesignerSerializationVisibility.Hidden || property.Name == "Name" || property.Name == "Site")
					continue;
				object propertyValue;
				try
				{
					if (!property.ShouldSerializeValue(value))
						continue;
					propertyValue = property.GetValue(value);
				}
				catch (Exception)
				{
					continue;
				}
				if (propertyValue == null)
					continue;
				var propertyElement = document.CreateElement(PropertyElement);
				propertyElement.SetAttribute("name", property.Name);
				string reference = nameTable[propertyValue] as string;
				if (reference != null && !ReferenceEquals(propertyValue, value))
				{
					propertyElement.SetAttribute("ref", reference);
				}
				else if (visibility == DesignerSerializationVisibility.Content)
				{
					var items = propertyValue as IEnumerable;
					if (items != null && !(propertyValue is string))
					{
						foreach (var item in items)
						{
							var itemElement = WriteObject(document, nameTable, item);
							if (itemElement != null)
								propertyElement.AppendChild(itemElement);
						}
					}
					else
					{
						WriteProperties(document, nameTable, propertyValue, propertyElement);
					}
				}
				else if (!property.IsReadOnly)
				{
					var converter = property.Converter;
					if (converter == null || !converter.CanConvertTo(typeof(string)) || !converter.CanConvertFrom(typeof(string)))
						continue;
					propertyElement.InnerText = converter.ConvertToInvariantString(propertyValue);
				}
				else
				{
					continue;
				}
				element.AppendChild(propertyElement);
			}
		}

		#endregion

		#region Reading

		/// <summary>
		/// Reads a layout of version 4 or later: the root element holds the report's properties.
		/// Returns the errors met (an empty list when there were none).
		/// </summary>
		public ArrayList Deserialize(SectionReport report, XmlDocument document)
		{
			_errors.Clear();
			var toInit = new ArrayList();
			ReadObject(report, document.DocumentElement, toInit);
			EndInit(toInit);
			return new ArrayList(_errors);
		}

		/// <summary>
		/// Creates the tray's components (through the designer host when there is one, else in the
		/// report's own container, under their names) and reads their properties.
		/// </summary>
		public void ReadComponentTray(SectionReport report, XmlNode trayNode)
		{
			var toInit = new ArrayList();
			foreach (XmlNode child in trayNode.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element)
					continue;
				var component = CreateObject(child) as IComponent;
				if (component == null)
					continue;
				string name = child.Attributes["name"]?.Value;
				if (_host == null)
				{
					if (string.IsNullOrEmpty(name))
						report.Components.Add(component);
					else
						report.Components.Add(component, name);
				}
				NameTable[component] = name;
				ReadObject(component, child, toInit);
			}
			EndInit(toInit);
		}

		public void ReadObject(object target, XmlNode node, ArrayList toInit)
		{
			var initialize = target as ISupportInitialize;
			if (initialize != null && !toInit.Contains(initialize))
			{
				initialize.BeginInit();
				toInit.Add(initialize);
			}
			var properties = TypeDescriptor.GetProperties(target);
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.NodeType != XmlNodeType.Element || child.Name != PropertyElement)
					continue;
				string name = child.Attributes["name"]?.Value;
				var property = name == null ? null : properties.Find(name, false);
				if (property == null)
				{
					_errors.Add(string.Format(CultureInfo.InvariantCulture, "Unknown property {0} of {1}", name, target.GetType().FullName));
					continue;
				}
				try
				{
					ReadProperty(target, property, child, toInit);
				}
				catch (Exception ex)
				{
					_errors.Add(ex.Message);
				}
			}
		}

		private void ReadProperty(object target, PropertyDescriptor property, XmlNode node, ArrayList toInit)
		{
			string reference = node.Attributes["ref"]?.Value;
			if (reference != null)
			{
				property.SetValue(target, FindByName(reference));
				return;
			}
			if (property.SerializationVisibility == DesignerSerializationVisibility.Content)
			{
				object current = property.GetValue(target);
				var list = current as IList;
				if (list != null)
				{
					foreach (XmlNode itemNode in node.ChildNodes)
					{
						if (itemNode.NodeType != XmlNodeType.Element)
							continue;
						var item = CreateObject(itemNode);
						if (item == null)
							continue;
						string itemName = itemNode.Attributes["name"]?.Value;
						if (itemName != null)
							NameTable[item] = itemName;
						ReadObject(item, itemNode, toInit);
						list.Add(item);
					}
				}
				else if (current != null)
				{
					ReadObject(current, node, toInit);
				}
				return;
			}
			property.SetValue(target, property.Converter.ConvertFromInvariantString(node.InnerText));
		}

		private object FindByName(string name)
		{
			foreach (DictionaryEntry entry in NameTable)
			{
				if (string.Equals(entry.Value as string, name, StringComparison.Ordinal))
					return entry.Key;
			}
			if (_host != null)
				return _host.Container.Components[name];
			throw new ReportException(string.Format(CultureInfo.InvariantCulture, "Unknown component {0}", name));
		}

		private object CreateObject(XmlNode node)
		{
			string typeName = node.Attributes["type"]?.Value;
			if (string.IsNullOrEmpty(typeName))
			{
				_errors.Add("Component without a type");
				return null;
			}
			var resolver = _host?.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
			var type = resolver?.GetType(typeName) ?? Type.GetType(typeName);
			if (type == null)
			{
				_errors.Add(string.Format(CultureInfo.InvariantCulture, "Unknown type {0}", typeName));
				return null;
			}
			string name = node.Attributes["name"]?.Value;
			if (_host != null && typeof(IComponent).IsAssignableFrom(type))
				return string.IsNullOrEmpty(name) ? _host.CreateComponent(type) : _host.CreateComponent(type, name);
			return Activator.CreateInstance(type);
		}

		private static void EndInit(ArrayList toInit)
		{
			for (int i = toInit.Count - 1; i >= 0; i--)
				((ISupportInitialize)toInit[i]).EndInit();
		}

		#endregion
	}
}
