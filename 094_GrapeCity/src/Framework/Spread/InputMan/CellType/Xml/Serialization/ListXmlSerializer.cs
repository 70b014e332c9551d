using System;
using System.Collections;
using System.Xml;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
    /// <summary>
    /// Writes an IList as one child element per item; reads the items back and adds them. Any
    /// other type falls through to the base serializer.
    /// </summary>
    internal class ListXmlSerializer : Xml.Serialization.XmlSerializer
    {
        protected override void ImplementSerializeContent(object o, System.Xml.XmlWriter writer, XmlWriterContext context, TypeAnalysis typeAnalysis, AttributeAnalysis customAttributeAnalysis)
        {
            if (typeAnalysis == null)
                typeAnalysis = TypeAnalysis.GetTypeAnalysis(o.GetType());
            if (!typeof(IList).IsAssignableFrom(typeAnalysis.Type))
            {
                base.ImplementSerializeContent(o, writer, context, typeAnalysis, customAttributeAnalysis);
                return;
            }
            foreach (object item in (IList)o)
            {
                // A null item is written as an empty item element, as ArrayXmlSerializer does.
                if (item == null)
                {
                    writer.WriteStartElement(context.Helper.MakeXmlName(context.XmlKeywordPrefix, ArrayXmlSerializer.xml_item_element_name));
                    writer.WriteEndElement();
                }
                else
                    Serialize(item, writer, context, null, null);
            }
        }

        protected override void ImplementDeserializeContent(object o, XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis)
        {
            if (!typeof(IList).IsAssignableFrom(o.GetType()))
            {
                base.ImplementDeserializeContent(o, reader, context, customAttributeAnalysis);
                return;
            }
            string name = reader.Name;
            if (reader.IsEmptyElement)
                return;
            context.Helper.SkipWhitespaceAndRead(reader);
            while (reader.NodeType != XmlNodeType.EndElement || reader.Name != name)
            {
                while (reader.NodeType != XmlNodeType.Element && !(reader.NodeType == XmlNodeType.EndElement && reader.Name == name))
                    context.Helper.SkipWhitespaceAndRead(reader);
                if (reader.NodeType == XmlNodeType.EndElement)
                    break;
                if (reader.Name == context.Helper.MakeXmlName(context.XmlKeywordPrefix, ArrayXmlSerializer.xml_item_element_name))
                {
                    ((IList)o).Add(null);
                    context.Helper.SkipWhitespaceAndRead(reader);
                }
                else
                    ((IList)o).Add(Deserialize(reader, context, null));
            }
        }
    }
}
