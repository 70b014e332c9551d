/*
 * Writes HTML as indented XML on top of XmlTextWriter, with tag, attribute, style and anchor
 * helpers. Callers open an element with RenderBeginTag or a WriteCustom...Tag method, add its
 * attributes before any content, then close it with RenderEndTag. The custom-tag helpers leave the
 * element open. Write and WriteLine send text out unescaped, while HtmlEncode escapes strings for
 * callers to pass in.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Xml;

namespace GrapeCity.QuaveRen.Export.Html.Page.Tools
{
  /// <summary>
  /// Represent methods for writing html(based on and extracted from System.Web.UI.HtmlTextWriter namespace).
  /// </summary>
  public sealed class XhtmlTextWriter : XmlTextWriter
  {
    #region Constants
    /// <summary>
    /// Produces one CSS declaration; for example, name "color" and value "red" give "color:red;".
    /// </summary>
    internal const string StyleFormat = "{0}:{1};";

    private const string EOL = "\r\n";
    #endregion

    /// <summary>
    ///  Constructor.
    /// </summary>
    /// <param name="writer">TextWriter object.</param>
    /// <param name="tabChar">Tabulation character.</param>
    internal XhtmlTextWriter(TextWriter writer, char tabChar) : base(writer)
    {
      // Each nesting level is indented by one copy of tabChar.
      Indentation = 1;
      IndentChar = tabChar;
      Formatting = Formatting.Indented;
    }

    internal void AddAttribute(string name, string value)
    {
      WriteAttributeString(name, value);
    }

    internal void RenderBeginTag(string tag)
    {
      WriteStartElement(tag);
    }

    internal void RenderEndTag()
    {
      // WriteFullEndElement always emits a separate closing tag, so an empty div comes out as
      // <div></div> rather than <div />.
      WriteFullEndElement();
    }

    /// <summary>
    /// The tag name is ignored, and the innermost open element is closed.
    /// </summary>
    internal void RenderEndTag(string tag)
    {
      RenderEndTag();
    }

    internal void Write(string str)
    {
      // Text is written as is, without XML escaping, so callers must encode it first, for example
      // with HtmlEncode.
      WriteRaw(str);
    }

    internal void WriteLine()
    {
      WriteLine(string.Empty);
    }

    internal void WriteLine(string str)
    {
      WriteRaw(str);
      WriteRaw(EOL);
    }

    internal void AddStyleAttribute(string name, string value)
    {
      // Each call writes a whole style attribute holding one declaration. For several
      // declarations, call BeginStyleAttribute, then AddStyleValue once per declaration, then
      // EndStyleAttribute.
      WriteAttributeString("style", string.Format(StyleFormat, name, value));
    }

    internal void AddStyleValue(string name, string value)
    {
      // Writes into the attribute opened by BeginStyleAttribute, and consecutive calls append,
      // giving for example "color:red;width:1px;".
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

    internal void WriteCustomTag(string tag, string attributeName, string attributeValue)
    {
      // The element is left open so that more attributes or content can follow, and the caller
      // closes it with RenderEndTag.
      RenderBeginTag(tag);
      AddAttribute(attributeName, attributeValue);
    }
    internal void WriteCustomDivTag(NameValueCollection attributes)
    {
      WriteCustomTag("div", attributes);
    }

    internal void WriteCustomTag(string tag, NameValueCollection attributes)
    {
      RenderBeginTag(tag);
      // Enumerating a NameValueCollection yields its keys, and a key with several values is
      // written once with its values joined by commas.
      foreach (var attributeName in attributes)
      {
        AddAttribute((string)attributeName, attributes[(string)attributeName]);
      }
    }

    internal void WriteCustomTag(string tag, IEnumerable<KeyValuePair<string, string>> attributes)
    {
      RenderBeginTag(tag);
      foreach (var item in attributes)
      {
        AddAttribute(item.Key, item.Value);
      }
    }

    internal void WriteAnchorTag(string href, string target, string className, Action func)
    {
      string tag = "a";
      RenderBeginTag(tag);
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
        // Spaces in the URL are percent-encoded, so "my page.html" becomes "my%20page.html".
        AddAttribute("href", href.Replace(" ", "%20"));
      }
      // All attributes are written before func runs, because content written by func closes the
      // start tag.
      func();
      RenderEndTag();
    }
    internal void WriteAnchorTag(string href, string target, string value)
    {
      WriteAnchorTag(href, target, null, () => Write(value));
    }

    internal void WriteAnchorTag(string href, string target, string value, string className)
    {
      WriteAnchorTag(href, target, className, () => Write(value));
    }

    internal void WriteAnchorTag(string id, string value)
    {
      WriteAnchorTag(id, () => Write(value));
    }

    /// <summary>
    /// Writes an a element that carries only an id attribute, with func supplying its content.
    /// </summary>
    private void WriteAnchorTag(string id, Action func)
    {
      string tag = "a";
      RenderBeginTag(tag);
      AddAttribute("id", id);
      func();
      RenderEndTag();
    }

    public static string HtmlEncode(string str)
    {
      // Single quotes come out as &apos; instead of the numeric form, for example "it's" becomes
      // "it&apos;s"; a null input gives null.
      return WebUtility.HtmlEncode(str)?.Replace("&#39;", "&apos;");
    }
  }
}
