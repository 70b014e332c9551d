using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Rtf2Html
{
    /// <summary>
    /// Second step of the RTF to HTML conversion: reads the flow document of a XAML package and
    /// writes it as HTML. The package's images go to <see cref="HtmlResult.Content"/> under
    /// "ContentUriPrefix/name", the same path the HTML's img elements point at.
    /// </summary>
    internal sealed class XamlToHtmlConverter
    {
        public bool AsFullDocument { get; set; }

        public string ContentUriPrefix { get; set; }

        public HtmlResult ConvertXamlToHtml(MemoryStream xamlPackage)
        {
            var result = new HtmlResult();
            using (var zip = new ZipArchive(xamlPackage, ZipArchiveMode.Read, true))
            {
                var documentEntry = zip.Entries.FirstOrDefault(e => e.FullName.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase));
                var html = new StringBuilder();
                if (documentEntry != null)
                {
                    XElement root;
                    using (var stream = documentEntry.Open())
                        root = XElement.Load(stream);
                    WriteElement(root, html, zip, result);
                }
                result.Html = AsFullDocument ? "<html><body>" + html + "</body></html>" : html.ToString();
            }
            return result;
        }

        private void WriteElement(XElement element, StringBuilder html, ZipArchive zip, HtmlResult result)
        {
            string tag;
            switch (element.Name.LocalName)
            {
                case "Section": tag = "div"; break;
                case "Paragraph": tag = "p"; break;
                case "Run": tag = "span"; break;
                case "Span": tag = "span"; break;
                case "Bold": tag = "b"; break;
                case "Italic": tag = "i"; break;
                case "Underline": tag = "u"; break;
                case "Hyperlink": tag = "a"; break;
                case "List": tag = IsOrdered(element) ? "ol" : "ul"; break;
                case "ListItem": tag = "li"; break;
                case "Table": tag = "table"; break;
                case "TableRowGroup": tag = "tbody"; break;
                case "TableRow": tag = "tr"; break;
                case "TableCell": tag = "td"; break;
                case "LineBreak":
                    html.Append("<br />");
                    return;
                case "Image":
                    WriteImage(element, html, zip, result);
                    return;
                default:
                    // Containers (BlockUIContainer, InlineUIContainer, Table.Columns...) add no markup
                    // of their own; property elements such as Image.Source are read by their owner.
                    if (!element.Name.LocalName.Contains("."))
                        foreach (var child in element.Elements())
                            WriteElement(child, html, zip, result);
                    return;
            }

            html.Append('<').Append(tag);
            var href = (string)element.Attribute("NavigateUri");
            if (tag == "a" && href != null)
                html.Append(" href=\"").Append(WebUtility.HtmlEncode(href)).Append('"');
            var style = Style(element);
            if (style.Length > 0)
                html.Append(" style=\"").Append(WebUtility.HtmlEncode(style)).Append('"');
            html.Append('>');
            var text = (string)element.Attribute("Text");
            if (text != null)
                html.Append(WebUtility.HtmlEncode(text));
            foreach (var node in element.Nodes())
            {
                if (node is XElement child)
                    WriteElement(child, html, zip, result);
                else if (node is XText content)
                    html.Append(WebUtility.HtmlEncode(content.Value));
            }
            html.Append("</").Append(tag).Append('>');
        }

        private static bool IsOrdered(XElement list)
        {
            var marker = (string)list.Attribute("MarkerStyle");
            return marker == "Decimal" || marker == "LowerLatin" || marker == "UpperLatin" || marker == "LowerRoman" || marker == "UpperRoman";
        }

        private void WriteImage(XElement image, StringBuilder html, ZipArchive zip, HtmlResult result)
        {
            var source = (string)image.Attribute("Source")
                ?? image.Descendants().Select(e => (string)e.Attribute("UriSource")).FirstOrDefault(s => s != null);
            if (source == null)
                return;
            var name = Path.GetFileName(source);
            var entry = zip.Entries.FirstOrDefault(e => string.Equals(e.Name, name, StringComparison.OrdinalIgnoreCase));
            if (entry == null)
                return;
            var key = string.IsNullOrEmpty(ContentUriPrefix) ? name : ContentUriPrefix + "/" + name;
            using (var stream = entry.Open())
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                result.Content[key] = bytes.ToArray();
            }
            html.Append("<img src=\"").Append(WebUtility.HtmlEncode(key)).Append('"');
            var width = (string)image.Attribute("Width");
            var height = (string)image.Attribute("Height");
            if (width != null)
                html.Append(" width=\"").Append(WebUtility.HtmlEncode(width)).Append('"');
            if (height != null)
                html.Append(" height=\"").Append(WebUtility.HtmlEncode(height)).Append('"');
            html.Append(" />");
        }

        /// <summary>The flow document's character and paragraph properties as CSS.</summary>
        private static string Style(XElement element)
        {
            var css = new StringBuilder();
            foreach (var attribute in element.Attributes())
            {
                var value = attribute.Value;
                switch (attribute.Name.LocalName)
                {
                    case "FontFamily": css.Append("font-family:").Append(value).Append(';'); break;
                    case "FontSize": css.Append("font-size:").Append(Pixels(value)).Append(';'); break;
                    case "FontWeight": css.Append("font-weight:").Append(value.ToLowerInvariant()).Append(';'); break;
                    case "FontStyle": css.Append("font-style:").Append(value.ToLowerInvariant()).Append(';'); break;
                    case "Foreground": css.Append("color:").Append(Color(value)).Append(';'); break;
                    case "Background": css.Append("background-color:").Append(Color(value)).Append(';'); break;
                    case "TextAlignment": css.Append("text-align:").Append(value.ToLowerInvariant()).Append(';'); break;
                    case "TextDecorations": css.Append("text-decoration:").Append(value.Replace("Strikethrough", "line-through").ToLowerInvariant()).Append(';'); break;
                    case "Margin": css.Append("margin:").Append(Thickness(value)).Append(';'); break;
                    case "Padding": css.Append("padding:").Append(Thickness(value)).Append(';'); break;
                    case "TextIndent": css.Append("text-indent:").Append(Pixels(value)).Append(';'); break;
                }
            }
            return css.ToString();
        }

        private static string Pixels(string value)
            => double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                ? number.ToString(CultureInfo.InvariantCulture) + "px"
                : value;

        // "left,top,right,bottom" (or one or two numbers) in CSS order: top right bottom left.
        private static string Thickness(string value)
        {
            var parts = value.Split(',').Select(Pixels).ToArray();
            switch (parts.Length)
            {
                case 4: return string.Join(" ", parts[1], parts[2], parts[3], parts[0]);
                case 2: return string.Join(" ", parts[1], parts[0]);
                default: return string.Join(" ", parts);
            }
        }

        // XAML writes colours as #AARRGGBB; CSS takes #RRGGBB.
        private static string Color(string value)
            => value.Length == 9 && value[0] == '#' ? "#" + value.Substring(3) : value;
    }
}
