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
                Serialize(item, writer, context, null, null);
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
                while (reader.NodeType != XmlNodeType.Element)
                    context.Helper.SkipWhitespaceAndRead(reader);
                ((IList)o).Add(Deserialize(reader, context, null));
            }
        }
    }
}
