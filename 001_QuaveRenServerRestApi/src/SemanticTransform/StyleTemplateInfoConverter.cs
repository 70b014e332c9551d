namespace QuaveRen.Server.RestApi.SemanticTransform
{
    using GrapeCity.QuaveRen.PageReportModel;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// This class is to convert xml structure for styleId
    /// from:
    /// 	<Custom>
    ///         <StyleTemplateId>123</StyleTemplateId>
    ///         <StyleTemplateName>AdventureWorksReport</StyleTemplateName>
    ///     </Custom>
    /// to: 
    ///     <Custom>
    ///         <ReportStyle>
    ///             <StyleId>123</StyleId>
    ///             <StyleName>AdventureWorksReport</StyleName>
    ///         </ReportStyle>
    ///     </Custom>
    /// Tags StyleTemplateId and StyleTemplateName might be absent.
    /// </summary>
    internal static class StyleTemplateInfoConverter
    {
        //to get actual node for Style id and Style name
        private const string CustomOpenTag = "<Custom>";
        /// <summary>
        /// The fragment is wrapped in Custom so that several top-level elements parse as one
        /// document and SearchPattern can start from /Custom.
        /// </summary>
        private const string CustomCloseTag = "</Custom>";
        
        // xPath to exclude namespaces while searching for a node
        private const string SearchPattern = "/Custom/*[local-name() = '{0}']";
        
        //existed xml tag for StyleId
        private const string StyleTemplateId = "StyleTemplateId"; 
        
        //existed xml tag for StyleName
        private const string StyleTemplateName = "StyleTemplateName";

        //new xml structure
        private const string ReportStyle = "ReportStyle";
        private const string StyleId = "StyleId";
        private const string StyleName = "StyleName";

        /// <summary>
        /// Converts xml for report
        /// </summary>
        /// <param name="xml">standard xml taken from region.Custom.InnerXml</param>
        /// <returns>Converted xml</returns>
        internal static string Convert(string xml)
        {
            // if xml is null or empty
            if (string.IsNullOrEmpty(xml))
            {
                // Empty input yields an empty string, not an empty ReportStyle element.
                return string.Empty;
            }

            // insert some nesting that xml is not damaged
            XmlDocument doc = new XmlDocument();
            // No external entities or DTDs are resolved while loading.
            doc.XmlResolver = null;
            // Throws XmlException when the fragment is not well-formed.
            doc.LoadXml(CustomOpenTag + xml + CustomCloseTag);

            // extract nodes
            XmlNode id = doc.SelectSingleNode(string.Format(SearchPattern, StyleTemplateId));
            XmlNode name = doc.SelectSingleNode(string.Format(SearchPattern, StyleTemplateName));

            // create a new xml
            var newResult = new XmlDocument();
            // The result holds only ReportStyle, so all other Custom content is dropped. With
            // neither tag present the result is an empty ReportStyle element.
            var newCustom = newResult.CreateNode(XmlNodeType.Element, ReportStyle, string.Empty);

           if (id != null)
            {
                var newId = newResult.CreateNode(XmlNodeType.Element, StyleId, string.Empty);
                newId.InnerText = id.InnerText;
                newCustom.AppendChild(newId);
            }

            if (name != null)
            {
                var newName = newResult.CreateNode(XmlNodeType.Element, StyleName, string.Empty);
                newName.InnerText = name.InnerText;
                newCustom.AppendChild(newName);
            }

            // make converted nexted tags
            newResult.AppendChild(newCustom);

            // build result xml
            StringBuilder sb = new StringBuilder();
            // The declaration is omitted so the output can be used directly as inner XML.
            XmlWriterSettings xs =
                new XmlWriterSettings
                {
                    Encoding = System.Text.Encoding.UTF8,
                    Indent = true,
                    OmitXmlDeclaration = true
                };
            using (XmlWriter xw = XmlWriter.Create(sb, xs))
            {
                newResult.Save(xw);
            }

            return sb.ToString();
        }
    }
}
