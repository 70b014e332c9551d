/*
 * Reads and writes a LocalizationResources element. It holds one LocalizationResource per
 * language, and each of those holds named Data values. ReadCore reuses a
 * LocalizationResourceCollection popped from the context stack when one is on top, and otherwise
 * creates a new one. It then walks the element through ReadResources, ReadResource and ReadData.
 * Each of these reads until its own end tag and skips unknown child elements. WriteCore writes
 * nothing for a null or empty collection, and otherwise writes each language that has entries,
 * with its name and value pairs.
 */
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class LocalizationResourcesSerializer : RdlSerializer
	{
		public LocalizationResourcesSerializer(SerializationContext manager) : base(manager) { }

		private void WriteResources(LocalizationResourceCollection resources, XmlWriter writer)
		{
			RdlWriterExtensions.WriteDDStartElement(writer, "LocalizationResources", Manager2);
			foreach (var entry in resources)
			{
				// A language whose resource has a Count of 0 is left out, so no empty
				// LocalizationResource element is written for it.
				if (entry.Value.Count > 0)
				{
					WriteResource(entry.Key, entry.Value, writer);
				}
			}
			writer.WriteEndElement();
		}

		private void WriteResource(string language, LocalizationResource resource, XmlWriter writer)
		{
			writer.WriteStartElement("LocalizationResource");
			writer.WriteAttributeString("Language", language);
			foreach (var data in resource.Data)
			{
				WriteData(data.Key, data.Value, writer);
			}
			writer.WriteEndElement(); // LocalizationResource
		}

		private void WriteData(string name, string value, XmlWriter writer)
		{
			writer.WriteStartElement("Data");
			writer.WriteElementString("Name", name);
			writer.WriteElementString("Value", value);
			writer.WriteEndElement();
		}

		private void ReadResources(NamespaceMappingXmlReader reader, LocalizationResourceCollection resources)
		{
			// The name of the element this method starts on marks where it stops. Reaching the
			// matching end tag returns control to ReadCore.
			string elementName = reader.LocalName;
			// Skip already leaves the reader on the next node, so that node is not read past.
			bool skipped = false;
			while (skipped || reader.Read())
			{
				skipped = false;
				var nodeType = reader.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					{
						return;
					}
					continue;
				}
				if (reader.LocalName == "LocalizationResource")
				{
					string language = reader.GetAttribute("Language");
					// A LocalizationResource whose Language attribute is missing or empty is
					// skipped in full, together with all its Data.
					if (string.IsNullOrEmpty(language))
					{
						reader.Skip();
						skipped = true;
						continue;
					}
					// The resource for this language comes from the collection's indexer, and
					// ReadResource fills it. After ReadResource returns on the end tag, the next
					// Read of the loop moves past that tag.
					ReadResource(reader, resources[language]);
					continue;
				}
				reader.Skip();
				skipped = true;
			}
		}

		private void ReadResource(NamespaceMappingXmlReader reader, LocalizationResource resource)
		{
			// An empty element has no end tag and holds no data.
			if (reader.IsEmptyElement)
			{
				return;
			}
			string elementName = reader.LocalName;
			while (reader.Read())
			{
				var nodeType = reader.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					{
						return;
					}
					continue;
				}
				if (reader.LocalName == "Data")
				{
					ReadData(reader, resource);
					continue;
				}
				reader.Skip();
			}
		}

		private void ReadData(NamespaceMappingXmlReader reader, LocalizationResource resource)
		{
			// An empty element has no end tag and holds no data.
			if (reader.IsEmptyElement)
			{
				return;
			}
			string elementName = reader.LocalName;
			string name = null;
			// Value starts as an empty string, so a Data element with a Name but no Value still
			// adds an entry with an empty value.
			string value = string.Empty;
			while (reader.Read())
			{
				var nodeType = reader.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
					{
						break;
					}
					continue;
				}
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
			// A Data element with no Name, or an empty one, is dropped. If Name or Value appears
			// twice, the last one read wins.
			if (!string.IsNullOrEmpty(name))
			{
				resource.AddResourceValue(name, value);
			}
		}

		protected override object ReadCore(NamespaceMappingXmlReader reader)
		{
			LocalizationResourceCollection localizationResources = null;
			// Only a LocalizationResourceCollection on top of the context stack is popped. Any
			// other object on top stays where it is, and a fresh collection is used instead.
			if (Manager2.Context.Count != 0 && Manager2.Context.Peek() is LocalizationResourceCollection)
			{
				localizationResources = (LocalizationResourceCollection)Manager2.Context.Pop();
			}
			else
			{
				localizationResources = new LocalizationResourceCollection();
			}
			// An empty element has no content to walk, so the collection is returned as is. It may
			// already hold entries taken from the context.
			if (reader.IsEmptyElement)
			{
				return localizationResources;
			}
			ReadResources(reader, localizationResources);
			return localizationResources;
		}

		public override System.Type ObjectType => typeof(LocalizationResourceCollection);
		public override string ElementName => "LocalizationResources";

		protected override void WriteCore(object value, XmlWriter writer)
		{
			LocalizationResourceCollection localizationResources = value as LocalizationResourceCollection;
			if (localizationResources == null || localizationResources.Count == 0)
			{
				return;
			}
			WriteResources(localizationResources, writer);
		}
	}
}
