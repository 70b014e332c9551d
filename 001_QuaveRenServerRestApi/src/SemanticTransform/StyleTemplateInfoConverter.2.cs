/*
 * Turns an XML fragment holding style-template elements into a small ReportStyle document, mapping
 * StyleTemplateId to StyleId and StyleTemplateName to StyleName, each only when present. The
 * fragment is parsed inside a wrapper element, the two values are copied as plain text, and the
 * result is written as indented XML without a declaration.
 */
namespace QuaveRen.Server.RestApi.SemanticTransform
{
  using System;
  using System.Text;

  internal static class StyleTemplateInfoConverter
  {
    private const string CustomOpenTag = "<Custom>";
    private const string CustomCloseTag = "</Custom>";
    /// <summary>
    /// local-name() matches the element name whatever its namespace, and the path looks only at
    /// direct children of the wrapper.
    /// </summary>
    private const string SearchPattern = "/Custom/*[local-name() = '{0}']";
    private const string StyleTemplateId = "StyleTemplateId";
    private const string StyleTemplateName = "StyleTemplateName";
    private const string ReportStyle = "ReportStyle";
    private const string StyleId = "StyleId";
    private const string StyleName = "StyleName";

    internal static string Convert(string xml)
    {
      // Null or empty input returns an empty string rather than an empty ReportStyle element.
      if (String.IsNullOrEmpty(xml))
      {
        return String.Empty;
      }

      System.Xml.XmlDocument input = new System.Xml.XmlDocument();
      // The wrapper lets a fragment with several top-level elements parse as one document;
      // malformed input makes LoadXml throw.
      input.LoadXml(CustomOpenTag + xml + CustomCloseTag);
      System.Xml.XmlNode styleId = input.SelectSingleNode(String.Format(SearchPattern, StyleTemplateId));
      System.Xml.XmlNode styleName = input.SelectSingleNode(String.Format(SearchPattern, StyleTemplateName));
      
      System.Xml.XmlDocument outputXmlDoc = new System.Xml.XmlDocument();
      var styleInfoNode = outputXmlDoc.CreateNode(System.Xml.XmlNodeType.Element, ReportStyle, String.Empty);

      if (styleId != null)
      {
        var styleIdOutputNode = outputXmlDoc.CreateNode(System.Xml.XmlNodeType.Element, StyleId, String.Empty);
        // InnerText copies only text, so any markup inside the source element is flattened;
        // <StyleTemplateId>7</StyleTemplateId> yields <StyleId>7</StyleId>.
        styleIdOutputNode.InnerText = styleId.InnerText;
        styleInfoNode.AppendChild(styleIdOutputNode);
      }

      if (styleName != null)
      {
        var styleNameOutputNode = outputXmlDoc.CreateNode(System.Xml.XmlNodeType.Element, StyleName, String.Empty);
        styleNameOutputNode.InnerText = styleName.InnerText;
        styleInfoNode.AppendChild(styleNameOutputNode);
      }
      // When neither element was found, the output is an empty ReportStyle element.
      outputXmlDoc.AppendChild(styleInfoNode);
      var sb = new StringBuilder();
      var settings = new System.Xml.XmlWriterSettings()
      {
        Encoding = Encoding.UTF8,
        Indent = true,
        OmitXmlDeclaration = true
      };

      using (var writer = System.Xml.XmlWriter.Create(sb, settings))
      {
        outputXmlDoc.Save(writer);
      }
      return sb.ToString();
    }
  }
}
