/*
 * Contract to write an object into an XML layout element and read it back from a node.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Data
{
    internal interface IXmlSerializable
    {
        void XmlWrite(XmlDocument layoutDoc, XmlElement node);
        void XmlRead(XmlNode node);
    }
}
