/*
 * Holds raw character data from an SVG document (text, CDATA or significant whitespace) as an
 * element node. It writes that data back with the XmlWriter call that matches the node type fixed
 * at construction. It has no tag of its own, so writing the element writes only its content, and
 * reading from XML leaves it unchanged.
 */
namespace GrapeCity.Documents.Svg
{
  using System.Xml;

  // ReSharper disable InconsistentNaming
  internal class SvgContentElement : SvgElement
  {
    private string _content;
    private readonly XmlNodeType _nodeType;

    public SvgContentElement(XmlNodeType nodeType = XmlNodeType.Text)
      : base(SvgElementType.Content)
    {
      // Only these three node types are accepted, which keeps the switch in WriteContent complete;
      // any other type throws.
      if (
        nodeType != XmlNodeType.Text &&
        nodeType != XmlNodeType.CDATA &&
        nodeType != XmlNodeType.SignificantWhitespace)
      {
        throw SvgException.UnsupportedNodeType(nodeType, nameof(SvgContentElement));
      }

      _nodeType = nodeType;
    }

    public override string ElementName => "--";

    public XmlNodeType NodeType => _nodeType;

    /// <summary>
    /// Gets or sets the content of the element.
    /// </summary>
    public string Content
    {
      get { return _content; }
      set { _content = value; }
    }

    /// <summary>
    /// Writes the content with no start or end tag.
    /// </summary>
    internal override void WriteElement(XmlWriter writer) => WriteContent(writer);

    internal override void WriteContent(XmlWriter writer)
    {
      switch (_nodeType)
      {
        case XmlNodeType.Text:
          writer.WriteString(_content);
          break;
        case XmlNodeType.CDATA:
          writer.WriteCData(_content);
          break;
        case XmlNodeType.SignificantWhitespace:
          writer.WriteWhitespace(_content);
          break;
      }
    }

    internal override void ReadFrom(XmlReader reader, GcSvgDocument doc)
    {
      // no content
    }

    internal override void Reset()
    {
      RemoveTag();
    }

    internal override SvgElement Clone()
    {
      // The clone keeps the node type and the same content string.
      return new SvgContentElement(_nodeType) { _content = _content };
    }
  }
  // ReSharper restore InconsistentNaming
}
