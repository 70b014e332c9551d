/*
 * Converts a LocalizationResourceCollection to and from the dd:LocalizationResources element of a
 * report definition. Writing walks each culture, then that culture's name/value pairs, and emits
 * nested LocalizationResource and Data elements. Reading mirrors the same nesting with three
 * loops. Each loop consumes nodes until it reaches the end tag of the element it started on.
 * Unknown child elements raise a warning and are skipped, and every step logs verbose begin and
 * end messages.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class LocalizationResourceCollectionSerializer : ReportObjectSerializer
	{
		public LocalizationResourceCollectionSerializer(RdlManager manager)
			: base(manager)
		{ }

		private void WriteLocalizationResources(LocalizationResourceCollection resources, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResources");
			// Only this outer element gets the "dd" prefix and the extension namespace URI; its
			// children are written with local names alone.
			writer.WriteStartElement("dd", "LocalizationResources", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			foreach (var item in resources)
			{
				// Ignore culture if it has no resources
				if (item.Value.Count > 0)
				{
					WriteLocalizationResource(item.Key, item.Value, writer);
				}
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteLocalizationResources");
		}

		private void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResource");
			writer.WriteStartElement("LocalizationResource");
			writer.WriteAttributeString("Language", culture);
			foreach (var item in resource.Data)
			{
				// Each key/value pair in Data becomes one Data element holding a Name child and a
				// Value child, in Data's enumeration order.
				WriteLocalizationResourceData(item.Key, item.Value, writer);
			}
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteLocalizationResource");
		}

		private void WriteLocalizationResourceData(string name, string value, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLocalizationResourceData");
			writer.WriteStartElement("Data");
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End WriteLocalizationResourceData");
		}

		private void ReadLocalizationResources(ReportXmlReader reader, LocalizationResourceCollection resources)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResources");
			// The starting element's name is kept so the loop stops only at this element's own end
			// tag, not at the end tags of the children it reads.
			string name = reader.LocalName;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "LocalizationResource":
							var cultureName = reader.GetAttribute("Language");
							// A LocalizationResource with a missing or empty Language attribute is
							// skipped whole, and unlike an unknown element it logs no warning.
							if (string.IsNullOrEmpty(cultureName))
							{
								reader.Skip();
								break;
							}
							// The culture's Data entries are added to whatever the collection's
							// indexer returns for that culture name.
							ReadLocalizationResource(reader, resources[cultureName]);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResources: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == name)
					{
						break;
					}
				}
			}
			Manager.RegisterVerbose("End ReadLocalizationResources");
		}

		private void ReadLocalizationResource(ReportXmlReader reader, LocalizationResource resource)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResource");
			string name = reader.LocalName;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Data":
							ReadLocalizationResourceData(reader, resource);
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == name)
					{
						break;
					}
				}
			}
			Manager.RegisterVerbose("End ReadLocalizationResource");
		}

		private void ReadLocalizationResourceData(ReportXmlReader reader, LocalizationResource resource)
		{
			Manager.RegisterVerbose("Begin ReadLocalizationResourceData");
			string name = reader.LocalName;
			string dataName = null;
			// The defaults decide incomplete entries. A Data element with no Value child still
			// adds its name with an empty string. One with no Name child, or an empty Name, is
			// dropped at the check below.
			string dataValue = string.Empty;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Name":
							// If Name or Value appears more than once, the last text read wins.
							dataName = reader.ReadString();
							break;
						case "Value":
							dataValue = reader.ReadString();
							break;
						default:
							Manager.RegisterWarning("Unexpected node for LocalizationResource data: {0},", reader.LocalName);
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (reader.LocalName == name)
					{
						break;
					}
				}
			}
			if (!string.IsNullOrEmpty(dataName))
			{
				resource.AddResourceValue(dataName, dataValue);
			}
			Manager.RegisterVerbose("End ReadLocalizationResourceData");
		}

		protected override object ReadObject(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin LocalizationResourceCollection OnRead");
			LocalizationResourceCollection resources = null;
			// When the caller has pushed a collection onto the context stack, that instance is
			// popped and filled, so the results land in the caller's object. Otherwise a fresh
			// collection is returned.
			if (Manager.Context.Count > 0 && Manager.Context.Peek() is LocalizationResourceCollection)
			{
				resources = (LocalizationResourceCollection)Manager.Context.Pop();
			}
			else
			{
				resources = new LocalizationResourceCollection();
			}
			// A self-closing element has no end tag, so the read loop is not entered. Entering it
			// would read past this element while looking for that tag.
			if (reader.IsEmptyElement)
			{
				return resources;
			}
			ReadLocalizationResources(reader, resources);
			Manager.RegisterVerbose("End LocalizationResourceCollection OnRead");
			return resources;
		}

		public override Type ObjectType
		{
			get
			{
				return typeof(LocalizationResourceCollection);
			}
		}

		public override string ElementName
		{
			get
			{
				return "LocalizationResources";
			}
		}

		protected override void WriteObject(object localizationResourceCollectionObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin LocalizationResourceCollection surrogate OnWrite");
			var resources = localizationResourceCollectionObject as LocalizationResourceCollection;
			// Null, a non-collection object, or an empty collection writes nothing, not even the
			// outer element. A collection whose cultures all have zero resources still writes an
			// empty LocalizationResources element.
			if (resources == null || resources.Count == 0)
			{
				Manager.RegisterVerbose("LocalizationResourceCollection object passed in is null or empty");
				return;
			}
			WriteLocalizationResources(resources, writer);
			Manager.RegisterVerbose("End LocalizationResourceCollection surrogate OnWrite");
		}
	}
}
