/*
 * Reads and writes the list of filter value expressions. On read, each child's text is checked
 * against three parameter-reference patterns; a bare reference gets ".Value" appended before
 * ExpressionInfo.Parse, and the parsed result is added to the output collection. On write, each
 * expression becomes a FilterValue element, and the empty expression is written as empty text.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// FilterValues parsing and serialization.
    /// </summary>
    internal sealed class FilterValuesSerializer : ReportElementSerializer<GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection>
    {
        
        public FilterValuesSerializer(SerializationContext manager) : base(manager, "FilterValues")
        {
        }

        /// <summary>
        /// All three patterns are anchored and case-insensitive. The name part allows only word
        /// characters (plus spaces in the quoted forms), so text that already ends in ".Value"
        /// never matches and is not suffixed twice.
        /// </summary>
        private static readonly Regex ShortParametersPattern = new Regex("^(=Parameters\\s*!\\s*[\\w]+\\s*){1}$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
        
        private static readonly Regex ParametersCollectionLongPattern = new Regex("^(=Parameters\\s*\\.\\s*Item\\s*\\(\\s*\"\\s*[\\w ]+\\s*\"\\)\\s*){1}$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
        
        private static readonly Regex ParametersCollectionShortPattern = new Regex("^(=Parameters\\s*\\(\\s*\"\\s*[\\w ]+\\s*\"\\s*\\)\\s*){1}$", RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
        
        private static System.Text.RegularExpressions.Regex[] ParametersPatterns = new System.Text.RegularExpressions.Regex[] { ShortParametersPattern, ParametersCollectionLongPattern, ParametersCollectionShortPattern };

        
        protected override void ReadItemContent2(NamespaceMappingXmlReader reader, GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection output)
        {
            // The outer element's name is kept so the loop can stop at its closing tag. Any child
            // element is read, whatever its name.
            var elemName = reader.LocalName;
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        var text = reader.ReadString();
                        // The loop stops at the first match, so the suffix is added once. Example:
                        // "=Parameters!Region" becomes "=Parameters!Region.Value", and
                        // "=Parameters("Region")" becomes "=Parameters("Region").Value";
                        // "=Fields!Region.Value" matches nothing and is parsed unchanged.
                        foreach (var pattern in FilterValuesSerializer.ParametersPatterns)
                        {
                            if (pattern.IsMatch(text))
                            {
                                text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}.Value", text);
                                break;
                            }
                        }
                        output.Add(ExpressionInfo.Parse(text));
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == elemName)
                            return;
                        break;
                    default:
                        break;
                }
            }
        }

        
        protected override void WriteItemContent2(XmlWriter writer, GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection input)
        {
            // A null or empty collection writes nothing, not even an empty FilterValues element.
            // Suffixes added on read are not removed, so they are written back out.
            if ((input == null) || (((System.Collections.CollectionBase)(input)).Count == 0))
                return;
            writer.WriteStartElement("FilterValues");
            foreach (ExpressionInfo expr in input)
            {
                if (expr != ExpressionInfo.EmptyString)
                    writer.WriteElementString("FilterValue", (string)expr);
                else
                    writer.WriteElementString("FilterValue", "");
            }
            writer.WriteEndElement();
        }

    }
}
