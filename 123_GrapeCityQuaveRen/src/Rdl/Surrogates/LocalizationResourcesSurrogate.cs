/*
 * Reads and writes a localization resource collection as XML. The layout is a
 * LocalizationResources element holding one LocalizationResource per culture, named by its
 * Language attribute, and each of those holds Data entries with Name and Value children. Reading
 * fills the collection found on top of the manager's Context when there is one, or a new
 * collection otherwise. Each nested reader moves forward until it meets the end tag named like its
 * own start element, and unknown elements are skipped. Writing emits nothing for a null or empty
 * collection and leaves out cultures that have no values.
 */
using System;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class LocalizationResourcesSurrogate : SurrogateBase
	{
		public LocalizationResourcesSurrogate(Manager manager) : base(manager)
		{
		}

		private void WriteLocalizationResources(LocalizationResourceCollection resources, XmlWriter writer)
		{
			writer.WriteDDStartElement("LocalizationResources", Manager);

			// Cultures whose resource has no values are dropped, but the LocalizationResources
			// wrapper is still written.
			foreach (var res in resources)
			{
				if (res.Value.Count > 0)
					WriteLocalizationResource(res.Key, res.Value, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteLocalizationResource(string culture, LocalizationResource resource, XmlWriter writer)
		{
			writer.WriteStartElement("LocalizationResource");
			writer.WriteAttributeString("Language", culture);

			// Each entry becomes a Data element with Name followed by Value, in the order the
			// resource enumerates them.
			foreach (var data in resource.Data)
			{
				WriteLocalizationResourceData(data.Key, data.Value, writer);
			}

			writer.WriteEndElement();
		}

		private void WriteLocalizationResourceData(string name, string value, XmlWriter writer)
		{
			writer.WriteStartElement("Data");
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);
			writer.WriteEndElement();
		}

		private void ReadLocalizationResources(ManagedXmlReader reader, LocalizationResourceCollection resources)
		{
			// The loop stops at the end tag whose local name matches this start element, such as
			// </LocalizationResources>.
			var startNodeName = reader.LocalName;
			// Skip already leaves the reader on the next node, so that node is not read past.
			var skipped = false;

			while (skipped || reader.Read())
			{
				skipped = false;
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == "LocalizationResource")
					{
						var culture = reader.GetAttribute("Language");
						// A LocalizationResource whose Language attribute is missing or empty is
						// skipped together with all its content.
						if (string.IsNullOrEmpty(culture)) 
						{
							reader.Skip();
							skipped = true;
						}
						else
							ReadLocalizationResource(reader, resources[culture]);
					}
					else
					{
						reader.Skip();
						skipped = true;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNodeName)
					break;
			}
		}

		private void ReadLocalizationResource(ManagedXmlReader reader, LocalizationResource resource)
		{
			// An empty resource has no end tag and holds no data.
			if (reader.IsEmptyElement)
				return;
			var startNodeName = reader.LocalName;

			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == "Data")
						ReadLocalizationResourceData(reader, resource);
					else
						reader.Skip();
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNodeName)
					break;
			}
		}

		private void ReadLocalizationResourceData(ManagedXmlReader reader, LocalizationResource resource)
		{
			// An empty element has no end tag and holds no data.
			if (reader.IsEmptyElement)
				return;
			var startNodeName = reader.LocalName;

			// name starts as null and value as empty. So <Data><Name>Title</Name></Data> adds
			// Title with an empty value, and a Data element with no Name adds nothing. If Name or
			// Value repeats, the last one read is kept.
			string name = null;
			var value = string.Empty;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (reader.LocalName)
					{
						case "Name":
							name = reader.ReadString();
							break;
						case "Value":
							value = reader.ReadString();
							break;
						default:
							reader.Skip();
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNodeName)
					break;
			}

			if (!string.IsNullOrEmpty(name))
				resource.AddResourceValue(name, value);
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			LocalizationResourceCollection resources = null;
			// A collection on top of the manager's Context is popped and filled, which lets a
			// caller supply the target; otherwise a new collection is created and returned.
			if (Manager.Context.Count > 0 && Manager.Context.Peek() is LocalizationResourceCollection)
				resources = (LocalizationResourceCollection)Manager.Context.Pop();
			else
				resources = new LocalizationResourceCollection();

			// An empty LocalizationResources element returns the collection unchanged.
			if (reader.IsEmptyElement)
				return resources;

			ReadLocalizationResources(reader, resources);

			return resources;
		}

		public override Type ObjectType => typeof(LocalizationResourceCollection);

		public override string ElementName => "LocalizationResources";

		protected override void OnWrite(object localizationResourceCollectionObject, XmlWriter writer)
		{
			var resources = localizationResourceCollectionObject as LocalizationResourceCollection;
			// A null or empty collection writes no element at all.
			if (resources == null || resources.Count == 0)
				return;

			WriteLocalizationResources(resources, writer);
		}
	}
}
