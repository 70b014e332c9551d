/*
 * Pairs XmlWrite into an XmlDocument element with XmlRead from an XmlNode.
 */
namespace GrapeCity.QuaveRen.Data
{
    internal interface IXmlSerializable
    {
        void XmlWrite(System.Xml.XmlDocument layoutDoc, System.Xml.XmlElement node);
        void XmlRead(System.Xml.XmlNode node);
    }
}
