/*
 * An XmlTextWriter with a tag-and-attribute writing API, so generated HTML pages come out as
 * well-formed, indented XHTML. Attributes must be added right after a begin tag and before any
 * content, since the underlying XML writer closes the start tag once content is written. The
 * anchor helpers open an a element, add attributes, run a callback for the content and then close
 * it.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Xml;


namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Tools
{
    internal sealed class XhtmlTextWriter : XmlTextWriter
    {
        internal const string StyleFormat = "{0}:{1};";

        private const string EOL = "\r\n";

        /// <summary>
        /// Each nesting level is indented by a single tabChar.
        /// </summary>
        internal XhtmlTextWriter(TextWriter writer, char tabChar) : base(writer)
        {
            this.Indentation = 1;
            this.IndentChar = tabChar;
            this.Formatting = Formatting.Indented;
        }

        internal void AddAttribute(string name, string value)
        {
            WriteAttributeString(name, value);
        }

        internal void RenderBeginTag(string tag)
        {
            WriteStartElement(tag);
        }

        /// <summary>
        /// WriteFullEndElement always writes a separate end tag, e.g. &lt;div&gt;&lt;/div&gt;
        /// instead of &lt;div/&gt;, which HTML parsers need for elements that are not void.
        /// </summary>
        internal void RenderEndTag()
        {
            WriteFullEndElement();
        }

        /// <summary>
        /// The tag argument is ignored; this always closes the innermost open element.
        /// </summary>
        internal void RenderEndTag(string tag)
        {
            RenderEndTag();
        }

        /// <summary>
        /// WriteRaw does no escaping, so the text must already be encoded, for example with
        /// HtmlEncode.
        /// </summary>
        internal void Write(string str)
        {
            WriteRaw(str);
        }

        internal void WriteLine()
        {
            WriteLine(string.Empty);
        }

        /// <summary>
        /// Appends a CRLF after the raw text, whatever the platform's own newline is.
        /// </summary>
        internal void WriteLine(string str)
        {
            WriteRaw(str);
            WriteRaw(EOL);
        }

        /// <summary>
        /// Writes a complete style attribute holding a single "name:value;" declaration.
        /// </summary>
        internal void AddStyleAttribute(string name, string value)
        {
            WriteAttributeString("style", string.Format(StyleFormat, name, value));
        }

        /// <summary>
        /// Only valid between BeginStyleAttribute and EndStyleAttribute, where several calls add
        /// declarations to one style attribute; WriteValue escapes the text.
        /// </summary>
        internal void AddStyleValue(string name, string value)
        {
            WriteValue(string.Format(StyleFormat, name, value));
        }

        internal void BeginStyleAttribute()
        {
            WriteStartAttribute("style");
        }

        internal void EndStyleAttribute()
        {
            WriteEndAttribute();
        }

        internal void WriteCustomDivTag(string attributeName, string attributeValue)
        {
            WriteCustomTag("div", attributeName, attributeValue);
        }

        /// <summary>
        /// The element is left open for content, and the caller must close it with RenderEndTag.
        /// </summary>
        internal void WriteCustomTag(string tag, string attributeName, string attributeValue)
        {
            RenderBeginTag(tag);
            AddAttribute(attributeName, attributeValue);
        }

        internal void WriteCustomDivTag(NameValueCollection attributes)
        {
            WriteCustomTag("div", attributes);
        }

        /// <summary>
        /// Writes one attribute per key, taking attributes[key] as its value.
        /// </summary>
        internal void WriteCustomTag(string tag, NameValueCollection attributes)
        {
            RenderBeginTag(tag);
            foreach (string key in attributes)
            {
                AddAttribute(key, attributes[key]);
            }
        }

        internal void WriteCustomTag(string tag, IEnumerable<KeyValuePair<string, string>> attributes)
        {
            RenderBeginTag(tag);
            foreach (var attribute in attributes)
            {
                AddAttribute(attribute.Key, attribute.Value);
            }
        }

        /// <summary>
        /// target, class and href are each written only when non-empty, and always before func runs
        /// so that they stay in the start tag. Spaces in href become %20, and the element is closed
        /// after func returns.
        /// </summary>
        internal void WriteAnchorTag(string href, string target, string className, System.Action func)
        {
            RenderBeginTag("a");

            if (!string.IsNullOrEmpty(target))
            {
                AddAttribute("target", target);
            }

            if (!string.IsNullOrEmpty(className))
            {
                AddAttribute("class", className);
            }

            if (!string.IsNullOrEmpty(href))
            {
                AddAttribute("href", href.Replace(" ", "%20"));
            }

            func.Invoke();

            RenderEndTag();
        }

        internal void WriteAnchorTag(string href, string target, string value)
        {
            WriteAnchorTag(href, target, null, () => { Write(value); });
        }

        internal void WriteAnchorTag(string href, string target, string value, string className)
        {
            WriteAnchorTag(href, target, className, () => { Write(value); });
        }

        internal void WriteAnchorTag(string id, string value, NameValueCollection attributes)
        {
            WriteAnchorTag(id, () => { Write(value); }, attributes);
        }

        /// <summary>
        /// The id attribute is written first, followed by any extra attributes, then the content
        /// from func.
        /// </summary>
        private void WriteAnchorTag(string id, System.Action func, NameValueCollection attributes = null)
        {
            RenderBeginTag("a");
            AddAttribute("id", id);
            if(attributes != null){
                foreach (string key in attributes)
                {
                    AddAttribute(key, attributes[key]);
                }
            }
            func.Invoke();
            RenderEndTag();
        }

        public static string HtmlEncode(string str)
        {
            // WebUtility encodes an apostrophe as &#39;, which is rewritten to the XML entity
            // &apos;.
            return WebUtility.HtmlEncode(str)
                    ?.Replace("&#39;", "&apos;");
        }
    }
}
