/*
 * Converts an object to and from an XML node, with a GraphXmlSerializationContext passed in both
 * directions.
 */
using Xml = System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
    public interface IGraphXmlSerializable
    {

		Xml::XmlNode ToXml(string nodeName, GraphXmlSerializationContext context);

		
		void FromXml(Xml::XmlNode node, GraphXmlSerializationContext context);
    }
}
