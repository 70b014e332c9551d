using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface to be implemented by graph objects that are serializable
  /// to xml.
  /// </summary>
  public interface IGraphXmlSerializable
  {
    /// <summary>
    /// Serialize this object to an xml node.
    /// </summary>
	/// <param name="nodeName">The node name that should be written</param>
	/// <param name="context">The xml serialization context</param>
    XmlNode ToXml(string nodeName, GraphXmlSerializationContext context);

    /// <summary>
    /// Deserialize this object from an xml node.
    /// </summary>
	/// <param name="node">The node from which to read from</param>
	/// <param name="context">The xml serialization context</param>
    void FromXml(XmlNode node, GraphXmlSerializationContext context);
  }
}
