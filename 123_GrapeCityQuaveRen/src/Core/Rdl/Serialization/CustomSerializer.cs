/*
 * Round-trips the Custom element as opaque markup. Reading copies every child element of Custom,
 * unformatted, into InnerXML, and writing wraps that stored text in a new Custom element using
 * WriteRaw. Nothing inside is parsed into the model, and an empty InnerXML writes no element.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Xml;
using System.IO;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CustomSerializer : ReportElementSerializer<Custom>
	{
		public CustomSerializer(SerializationContext manager) : base(manager, "Custom")
		{
		}

		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Custom instance)
		{
			StringWriter temp = new StringWriter();
			XmlTextWriter xWriter = new XmlTextWriter(temp);
			// Formatting.None keeps indentation out of the captured text, so repeated round trips
			// do not add whitespace.
			xWriter.Formatting = Formatting.None;
			while (reader.Read())
			{
				if (reader.NodeType != System.Xml.XmlNodeType.Element)
				{
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement && (ElementName == reader.LocalName))
					{
						break;
					}
				}
				else
				{
					// WriteNode leaves the reader after the copied element, so a directly adjacent
					// sibling element is copied here too, before the following Read.
					while (reader.NodeType == System.Xml.XmlNodeType.Element)
						xWriter.WriteNode(reader, true);
					if (reader.NodeType == System.Xml.XmlNodeType.EndElement && ElementName == reader.LocalName)
					{
						break;
					}
				}
			}
			xWriter.Close();
			instance.InnerXML = temp.ToString();
		}

		protected override void WriteItemContent2(System.Xml.XmlWriter writer, Custom instance)
		{
			if (instance.InnerXML.Length > 0)
			{
				writer.WriteStartElement("Custom");
				// WriteRaw puts the stored text in without escaping, so it must already be
				// well-formed markup.
				writer.WriteRaw(instance.InnerXML);
				writer.WriteEndElement();
			}
		}
	}
}
