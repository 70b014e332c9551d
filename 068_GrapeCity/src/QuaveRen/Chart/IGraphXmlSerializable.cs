using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Interface to provide serialization to Xml format.
  /// </summary>
  public interface IGraphXmlSerializable
  {
    /// <summary>
    /// Returns the XML representation of this objects instance.
    /// </summary>
    /// <param name="nodeName">Name of the XML node to create.</param>
    /// <param name="context">The XML serialization context.</param>
    /// <returns>The XML node of this object.</returns>
    XmlNode ToXml(string nodeName, GraphXmlSerializationContext context);

    /// <summary>
    /// Creates a new instance from the specified XML node.
    /// </summary>
    /// <param name="node">The xml node with the information for this object.</param>
    /// <param name="context">The XML serialization context.</param>
    void FromXml(XmlNode node, GraphXmlSerializationContext context);
  }
}
