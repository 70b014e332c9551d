/*
 * Parses and rebuilds semicolon-separated key=value strings for an XML source. Each key names
 * either a file location or inline XML, for the data or for a transformation. Keys are matched
 * case-insensitively, and any other key throws. Location values end at the next ';', while inline
 * XML is read tag by tag with depth counting, so semicolons inside the markup do not end the
 * value. ToString writes the fields back in the same key=value form.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Core.DataProviders.Support;

namespace GrapeCity.BI.Data.DataProviders.Xml
{
    /// <summary>
    /// Represents an Xml connection string.
    /// </summary>
    public class XmlConnectionString
    {
        /// <summary>
        /// Holds one raw tag, from '&lt;' through '&gt;', and classifies it by its leading and
        /// trailing characters.
        /// </summary>
        private class XmlTag
        {
            private string _Content;
            private string _TagName;

            public string RawXml
            {
                get { return _Content; }
                private set { _Content = value; }
            }
            public string TagName
            {
                get { return _TagName; }
                private set { _TagName = value; }
            }
            public bool IsDeclaration
            {
                get { return RawXml.StartsWith("<?", StringComparison.OrdinalIgnoreCase); }
            }
            public bool IsClosingTag
            {
                get { return RawXml.StartsWith("</"); }
            }
            public bool IsSelfClosing
            {
                get { return RawXml.EndsWith("/>"); }
            }

            public XmlTag(string content)
            {
                RawXml = content;
                // TagName is the first non-empty token after splitting on tag punctuation and
                // spaces; for example, "</Item>" gives "Item" and "<?xml version='1.0'?>" gives
                // "xml".
                TagName = content.Split('<', '?', '<', '/', '>', ' ').FirstOrDefault(_ => !string.IsNullOrEmpty(_));
            }
        }

        private const string keyUri = "xmldoc";
        private const string keyData = "xmldata";
        private const string keyXsltUri = "transformationdoc";
        private const string keyXsltData = "transformationdata";
      
        /// <summary>
        /// Gets or sets location of the file with data.
        /// </summary>
        public string Uri;
        /// <summary>
        /// Gets or sets inline xml.
        /// </summary>
        public string Data;
        /// <summary>
        /// Gets or sets location of the transformation file.
        /// </summary>
        public string XsltUri;
        /// <summary>
        /// Gets or sets inline xml of the transformation data.
        /// </summary>
        public string XsltData;

        /// <summary>
        /// Parses and creates new <see cref="XmlConnectionString"/> object based on string.
        /// </summary>
        /// <param name="str">String.</param>
        /// <returns>Connection string object based on input string.</returns>
        /// <exception cref="XmlDataProviderException">Invalid key in connection string.</exception>
        public static XmlConnectionString FromString(string str)
        {
            var connStr = new XmlConnectionString();
            // Null or empty input yields an object whose four fields are all null.
            var isEmpty = string.IsNullOrEmpty(str);

            if (isEmpty == false)
            {
                var quote = new[] { '"' };
                var whiteSpace = new[] { ' ', '\n', '\r', '\t' };
                var r = new StringReader(str);

                while (r.Peek() >= 0)
                {
                    // With false, ReadUntilChar leaves the delimiter in the reader, which is why
                    // the Read below consumes it explicitly.
                    string key = StringReaderExtensions.ReadUntilChar(r, '=', false).TrimEnd(whiteSpace);
                    r.Read(); // consume delimiter.

                    // ToLower makes key matching case-insensitive.
                    switch (key.ToLower())
                    {
                        case keyUri:
                            // The value ends at the next ';', which is left unread for the skip
                            // below, and trailing whitespace and surrounding quotes are then
                            // removed. For example, xmldoc="a.xml" ; gives a.xml.
                            connStr.Uri = StringReaderExtensions.ReadUntilChar(r, ';', false).TrimEnd(whiteSpace).Trim(quote);
                            break;
                        case keyXsltUri:
                            connStr.XsltUri = StringReaderExtensions.ReadUntilChar(r, ';', false).TrimEnd(whiteSpace).Trim(quote);
                            break;
                        case keyData:
                            // Inline XML is read by tag structure rather than up to ';', because
                            // the markup may itself contain semicolons. Trim then strips the
                            // quotes around it.
                            connStr.Data = ReadElement(r).Trim(quote);
                            break;
                        case keyXsltData:
                            connStr.XsltData = ReadElement(r).Trim(quote);
                            break;
                        default:
                            // An unknown or empty key stops parsing with an invalid-key exception
                            // that carries the key.
                            throw XmlDataProviderException.CreateInvalidKeyException(key);
                    }
                    // Discards any text left before the next ';', together with the ';' itself, so
                    // the loop starts at the next key.
                    StringReaderExtensions.ReadUntilChar(r, ';', true);
                }
            }

            return connStr;
        }

        private static string ReadElement(StringReader reader)
        {
            var sb = new StringBuilder();

            // Leading whitespace is dropped, and one opening quote is kept for the caller to trim
            // off.
            StringReaderExtensions.SkipWhitespace(reader);

            if (reader.Peek() == '"')
            {
                sb.Append((char)reader.Read());
            }

            // Reads consecutive top-level tags along with the whitespace between them, since
            // SkipWhitespace's return is appended. It stops at the first character that is not
            // '<', such as a closing quote or ';'.
            while (reader.Peek() == '<')
            {
                XmlTag e = GetTag(reader);
                sb.Append(e.RawXml);
                // Declarations, closing tags and self-closing tags have no body; any other tag
                // pulls in its content through its matching closing tag.
                if (!e.IsDeclaration && !e.IsClosingTag && !e.IsSelfClosing)
                {
                    sb.Append(GetChildContent(e.TagName, reader));
                }

                sb.Append(StringReaderExtensions.SkipWhitespace(reader));
            }

            return sb.ToString();
        }

        private static XmlTag GetTag(StringReader reader)
        {
            var t = (char)reader.Peek();
            if (t != '<') throw new Exception(string.Format(ResourceStrings.XmlProvider_OpenTagExpected, t));
            // With true, the delimiter is returned as part of the text, which is why IsSelfClosing
            // can test for a trailing "/>".
            return new XmlTag(StringReaderExtensions.ReadUntilChar(reader, '>', true));
        }

        /// <summary>
        /// Returns the body and closing tag of an element whose opening tag was just read, counting
        /// nested same-name tags so an inner closing tag does not end it early. Example: after
        /// &lt;a&gt;, the input &lt;a/&gt;&lt;a&gt;x&lt;/a&gt;&lt;/a&gt; runs as follows:
        /// &lt;a/&gt; is self-closing and skipped, &lt;a&gt; raises the count to 1, &lt;/a&gt;
        /// lowers it to 0, and the last &lt;/a&gt; arrives at 0 and stops.
        /// </summary>
        private static string GetChildContent(string tagName, StringReader reader)
        {
            int openTagsCount = 0;

            var sb = new StringBuilder();

            while (reader.Peek() >= 0)
            {
                // Text between tags is copied as-is up to the next '<'.
                sb.Append(StringReaderExtensions.ReadUntilChar(reader, '<', false));

                XmlTag child = GetTag(reader);
                sb.Append(child.RawXml);

                // Names are compared ignoring case, and tags with other names are copied without
                // changing the count.
                if (child.TagName.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                {
                    if (child.IsClosingTag)
                    {
                        if (openTagsCount == 0)
                        {
                            break;
                        }
                        else
                        {
                            openTagsCount--;
                            continue;
                        }
                    }
                    if (child.IsSelfClosing) continue;
                    openTagsCount++;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Creates a string in ADO.NET format based on the internal state.
        /// </summary>
        /// <returns>String in ADO.NET format based on the internal state.</returns>
        public override string ToString()
        {
            // Uri and Data are written whenever they are non-null, even if empty, while the
            // transformation keys need non-empty values. Values are written without quotes; for
            // example, Uri "a.xml" with an empty XsltUri gives xmldoc=a.xml.
            return string.Join(";", (new[] 
            {
                Uri == null ? null : keyUri + "=" + Uri,
                Data == null ? null : keyData + "=" + Data,
                string.IsNullOrEmpty(XsltUri) ? null : keyXsltUri + "=" + XsltUri,
                string.IsNullOrEmpty(XsltData) ? null : keyXsltData + "=" + XsltData
            }).Where(_ => _ != null).ToArray());
        }
    }
}
