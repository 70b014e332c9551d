/*
 * Round-trips a Custom element as an opaque XML fragment. Reading copies each child element
 * verbatim into a string on the model, and writing emits that string back inside a Custom element
 * without parsing it.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CustomSurrogate : ElementSerializer<PageReportModel.Custom>
	{
		public CustomSurrogate(SerializationContext manager) : base(manager, "Custom")
		{
		}

		protected override void Deserialize(XmlElementReader reader, PageReportModel.Custom custom)
		{
			var sw = new System.IO.StringWriter();
			var xw = new XmlTextWriter(sw);
			xw.Formatting = Formatting.None;

			while (reader.Read())
			{
				if (reader.NodeType == System.Xml.XmlNodeType.Element)
				{
					// WriteNode leaves the reader on the node after the copied element, so sibling
					// elements that follow directly are copied without another Read.
					while (reader.NodeType == System.Xml.XmlNodeType.Element)
						xw.WriteNode(reader, true);
					if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
						break;
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					if (ElementName == reader.LocalName)
						break;
				}
			}

			xw.Close();
			custom.InnerXML = sw.ToString();
		}

		protected override void Serialize(System.Xml.XmlWriter writer, PageReportModel.Custom custom)
		{
			// An empty fragment writes nothing, so a Custom element with no children is dropped on
			// save.
			if (custom.InnerXML.Length > 0)
			{
				writer.WriteStartElement("Custom");
				writer.WriteRaw(custom.InnerXML);
				writer.WriteEndElement();
			}
		}
	}
}
