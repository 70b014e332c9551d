/*
 * Captures the raw XML children of a Custom element as one unformatted string on read, and writes
 * that string back verbatim inside a Custom element, omitting the element when the string is
 * empty.
 */
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CustomSerializer : ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Custom>
	{
		public CustomSerializer(RdlManager manager)
			: base(manager, "Custom") { }

		protected override void ReadContent(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.Custom custom)
		{
			var sw = new StringWriter();
			var tw = new XmlTextWriter(sw);
			tw.Formatting = Formatting.None;
			// Copies each child element subtree into the string writer and stops at the Custom end
			// tag; WriteNode moves the reader past the copied element, so the inner loop continues
			// with the next sibling element.
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					while (reader.NodeType == XmlNodeType.Element)
						tw.WriteNode(reader, true);
					if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
						break;
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
				{
					break;
				}
			}
			tw.Close();
			custom.InnerXML = sw.ToString();
		}

		protected override void OnWrite(XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.Custom custom)
		{
			var DoWrite = custom.InnerXML.Length > 0;

			if (DoWrite)
			{
				writer.WriteStartElement(ElementName);

				writer.WriteRaw(custom.InnerXML);

				writer.WriteEndElement();
			}
		}
	}
}
