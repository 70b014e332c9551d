/*
 * Parses a semicolon-separated key=value connection string into four public fields: a document
 * path, inline XML, a transform path and inline transform data. It can also write those fields
 * back out as a string. FromString reads each key up to '=' and matches it case-insensitively
 * against the four constants. Path values end at the next ';'. Inline values go through ReadData,
 * which walks whole XML tags, so semicolons inside the markup do not end the value. ReadSubtree
 * copies everything up to the matching closing tag by counting nested tags of the same name.
 */
using System;
using System.Linq;

namespace GrapeCity.BI.Data.DataProviders.Xml
{
    using System.IO;
    using System.Text;
    using QuaveRen.Core.DataProviders.Compression;

   
    /// <summary>
    /// Represents a class helping with command creation for Xml.
    /// </summary>    
    public class XmlConnectionString
    {
        /// <summary>
        /// The parser lower-cases each key before matching it against these constants, so they must
        /// stay lower case.
        /// </summary>
        private const string FileKey = "xmldoc";
        private const string DataKey = "xmldata";
        private const string XsltFileKey = "transformationdoc";
        private const string XsltDataKey = "transformationdata";

        /// <exclude />
        public string Uri;

        /// <exclude />
        public string Data;
        /// <exclude />
        public string XsltUri;
        /// <exclude />
        public string XsltData;

        /// <exclude />
        public static XmlConnectionString FromString(string str)
        {
            var ret = new XmlConnectionString();
            // A null or empty string gives an instance whose four fields are all null.
            if (string.IsNullOrEmpty(str)) return ret;

            var quote = new[] { '"' };
            var whitespaces = new[] { ' ', '\n', '\r', '\t' };

            var sr = new StringReader(str);

            while (sr.Peek() >= 0)
            {
                var key = sr.ReadUntil('=').TrimEnd(whitespaces);
                // Consumes the '=' that ReadUntil stopped at, so the value starts right after it.
                sr.Read();
                switch (key.ToLower())
                {
                    case FileKey:
                        // A path value is everything up to the next ';', so a path cannot itself
                        // contain ';'. Surrounding double quotes are stripped.
                        ret.Uri = sr.ReadUntil(';').TrimEnd(whitespaces).Trim(quote);
                        break;
                    case DataKey:
                        ret.Data = ReadData(sr).Trim(quote);
                        break;
                    case XsltFileKey:
                        ret.XsltUri = sr.ReadUntil(';').TrimEnd(whitespaces).Trim(quote);
                        break;
                    case XsltDataKey:
                        ret.XsltData = ReadData(sr).Trim(quote);
                        break;
                    default:
                        // Any key other than the four known ones aborts parsing.
                        throw XmlDataProviderException.InvalidConnectionStringTag(key);
                }
                // Skips ahead past the next ';' or to the end, so anything after the last
                // top-level tag of an inline value is dropped.
                sr.ReadUntil(';', true);
            }
            return ret;
        }

        private static string ReadData(StringReader sourceReader)
        {
            var sb = new StringBuilder();
            sourceReader.CollapseWhitespace();

            // An opening quote is kept here so that the caller's Trim(quote) can strip it together
            // with the closing one.
            if (sourceReader.Peek() == '"') sb.Append((char)sourceReader.Read());

            // Reads one top-level tag per pass and stops at the first character that is not '<',
            // such as a closing quote or ';'.
            while (sourceReader.Peek() == '<')
            {
                var node = ReadXmlNode(sourceReader);
                sb.Append(node.Text);
                // Declarations such as "<?xml ...?>", closing tags and self-closing tags have no
                // subtree to copy.
                if (!node.IsDeclaration && !node.IsClosing && !node.IsSelfClosing)
                {
                    sb.Append(ReadSubtree(node.Name, sourceReader));
                }

                // Whitespace between top-level tags is kept as one space per character, so "\r\n"
                // becomes two spaces.
                sb.Append(sourceReader.CollapseWhitespace());
            }

            return sb.ToString();
        }

        private static XmlTag ReadXmlNode(StringReader sourceReader)
        {
            var ch = (char)sourceReader.Peek();
            if (ch != '<')
                throw new Exception(string.Format(Strings.XmlUnexpectedCharacter, ch));
            // The tag text runs through the first '>' and includes it.
            var source = sourceReader.ReadUntil('>', true);
            return new XmlTag(source);
        }

        private static string ReadSubtree(string nodeName, StringReader sourceReader)
        {
            var sb = new StringBuilder();
            // Counts open tags that share the subtree's name. For "<a><a>x</a></a>", the inner
            // "<a>" raises depth to 1, the first "</a>" lowers it to 0, and the second "</a>" ends
            // the copy.
            var depth = 0;

            while (sourceReader.Peek() >= 0)
            {
                // Text between tags is copied verbatim.
                sb.Append(sourceReader.ReadUntil('<'));
                var node = ReadXmlNode(sourceReader);
                sb.Append(node.Text);

                // Only tags with the same name as the subtree root, compared case-insensitively,
                // change the depth.
                if (node.Name.Equals(nodeName, StringComparison.OrdinalIgnoreCase))
                {
                    if (node.IsClosing)
                    {
                        if (depth == 0)
                        {
                            break;
                        }
                        depth--;
                    }
                    else if (node.IsSelfClosing)
                    { /* do nothing - it is self-closing tag */ }
                    else
                    {
                        depth++;
                    }
                }
            }
            return sb.ToString();
        }

        /// <exclude />
        public override string ToString()
        {
            // Uri and Data are written whenever they are non-null, even if empty. The transform
            // fields are written only when non-empty. Values are written without added quotes.
            return string.Join(Strings.ConnStrParametersSeparator,
                new string[]
                {
                    this.Uri==null ? null : FileKey + "=" + this.Uri,
                    this.Data==null ? null : DataKey + "=" + this.Data,
                    string.IsNullOrEmpty(XsltUri) ? null : XsltFileKey + "=" + this.XsltUri,
                    string.IsNullOrEmpty(XsltData) ? null : XsltDataKey + "=" + this.XsltData
                }
                .Where(item => item != null)
                .ToArray());
        }

        private class XmlTag
        {
            public string Text { get; private set; }
            public string Name { get; private set; }
            public bool IsDeclaration => this.Text.StartsWith("<?", StringComparison.OrdinalIgnoreCase);
            public bool IsClosing => this.Text.StartsWith("</");
            public bool IsSelfClosing => this.Text.EndsWith("/>");

            public XmlTag(string nodeContent)
            {
                this.Text = nodeContent;
                // The name is the first non-empty token after splitting on tag punctuation and
                // space. "<?xml version=...?>" gives "xml" and "</row>" gives "row".
                this.Name = nodeContent.Split('<', '?', '<', '/', '>', ' ').FirstOrDefault(t => !string.IsNullOrEmpty(t));
            }
        }
    }
}
