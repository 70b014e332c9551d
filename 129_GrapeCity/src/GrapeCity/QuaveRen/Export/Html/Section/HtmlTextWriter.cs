/*
 * Writes indented HTML through an XmlTextWriter, holding attributes and style entries until the
 * next RenderBeginTag writes them onto that element. Callers add attributes and styles, begin a
 * tag, write raw content or nested tags, then end it. The pending attributes and styles are
 * cleared on each begin. Style names come from a table built once from the HtmlTextWriterStyle
 * enum names.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;


namespace GrapeCity.QuaveRen.Export.Html.Section
{
    internal sealed class HtmlTextWriter
    {
        private readonly Dictionary<string, string> _styles = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();
        private readonly XmlTextWriter _writer;
        private HtmlTextWriterTag _lastTag;

        private static readonly Dictionary<HtmlTextWriterStyle, string> StylesMap;
        /// <summary>
        /// Each enum name is lowercased, with a separator placed before every capital except the
        /// first, so "FontSize" becomes "font" and "size" joined by that separator.
        /// </summary>
        static HtmlTextWriter()
        {
            StylesMap = new Dictionary<HtmlTextWriterStyle, string>();
            var buff = new StringBuilder(50);
            foreach (HtmlTextWriterStyle style in System.Enum.GetValues(typeof(HtmlTextWriterStyle)))
            {
                buff.Clear();
                var last = '\0';
                var name = style.ToString();
                foreach (var ch in name)
                {
                    if (char.IsUpper(ch))
                    {
                        if (buff.Length != 0 && last != '-')
                        {
                            buff.Append((char) 45);
                        }
                        buff.Append(char.ToLowerInvariant(ch));
                    }
                    else
                    {
                        buff.Append(ch);
                    }
                    last = ch;
                }
                StylesMap[style] = buff.ToString();
            }
        }

        public HtmlTextWriter(TextWriter writer)
        {
            _writer = new XmlTextWriter(writer)
            {
                Formatting = Formatting.Indented,
                IndentChar = '\t',
                Indentation = 1,
            };
        }

        /// <summary>
        /// Br, Img and Meta may close in short form. Other elements get an explicit end tag even
        /// when empty, which HTML needs for tags such as div. The choice follows the tag passed to
        /// the latest RenderBeginTag.
        /// </summary>
        public void RenderEndTag()
        {
            if (_lastTag == HtmlTextWriterTag.Br || _lastTag == HtmlTextWriterTag.Img || _lastTag == HtmlTextWriterTag.Meta)
            {
                _writer.WriteEndElement();
            }
            else
            {
                _writer.WriteFullEndElement();
            }
        }

        public void RenderBeginTag(HtmlTextWriterTag tag)
        {
            _writer.WriteStartElement(tag.ToString().ToLowerInvariant());

            // Attributes must be written right after the start element and before any content, so
            // the pending attributes and then the combined style attribute are written here.
            FlushAttributes();
            FlushStyles();

            _lastTag = tag;
        }

        public void Write(string content)
        {
            // Written raw, so the content must already be HTML-encoded.
            _writer.WriteRaw(content);
        }

        public void AddStyleAttribute(HtmlTextWriterStyle style, string value)
        {
            // Adding the same style again replaces its earlier value until the tag is begun.
            _styles[StylesMap[style]] = value;
        }

        public void AddAttribute(HtmlTextWriterAttribute attribute, string value, bool encode = true)
        {
            // The XML writer escapes the value when it is written.
            _attributes[attribute.ToString().ToLowerInvariant()] = value;
        }

        public void AddAttribute(string attribute, string value)
        {
            _attributes[attribute.ToLowerInvariant()] = value;
        }

        public void AddHttpEquivAttributes(string type, string content)
        {
            // These two keys are stored in upper case, unlike the lowercased keys of AddAttribute,
            // so they do not replace attributes added through it.
            _attributes["HTTP-EQUIV"] = type;
            _attributes["CONTENT"] = content;
        }

        public void WriteLine()
        {
            _writer.WriteRaw("\r\n");
        }

        public void Flush()
        {
            _writer.Flush();
        }

        private void FlushStyles()
        {
            if (_styles.Count == 0)
                return;

            // Entries are joined as name:value;, for example "color:red;width:10px;" for two
            // styles.
            var buff = new StringBuilder();

            foreach (var style in _styles)
            {
                buff.Append(style.Key);
                buff.Append(":");
                buff.Append(style.Value);
                buff.Append(";");
            }

            _writer.WriteAttributeString("style", buff.ToString());

            _styles.Clear();
        }

        private void FlushAttributes()
        {
            if (_attributes.Count==0)
                return;

            foreach (var attr in _attributes)
            {
                _writer.WriteAttributeString(attr.Key, attr.Value);
            }

            _attributes.Clear();
        }

        private static string HtmlEncode(string str)
        {
            return WebUtility.HtmlEncode(str)?.Replace("&#39;", "&apos;");
        }
    }
}
