/*
 * Keeps the contents of a Custom element as an unparsed XML string: reading copies each child
 * element verbatim into InnerXML, and writing emits it back raw inside a Custom element.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class CustomSurrogate : SurrogateBase<Custom>
    {
        public CustomSurrogate(Manager manager)
            : base(manager, "Custom") { }

        protected override void ReadElement(ManagedXmlReader reader, Custom custom)
        {
            var sw = new StringWriter();
            var xtw = new XmlTextWriter(sw) { Formatting = Formatting.None };
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // WriteNode leaves the reader on the next node, so consecutive sibling
                    // elements are copied here without another Read.
                    while (reader.NodeType == XmlNodeType.Element)
                        xtw.WriteNode(reader, true);
                    if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                        break;
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                    break;
            }
            xtw.Close();
            custom.InnerXML = sw.ToString();
        }

        protected override void WriteElement(XmlWriter writer, Custom custom)
        {
            // An empty InnerXML writes no element at all; WriteRaw inserts the text without
            // escaping.
            if (custom.InnerXML.Length > 0)
            {
                writer.WriteStartElement("Custom");
                writer.WriteRaw(custom.InnerXML);
                writer.WriteEndElement();
            }
        }
    }
}
