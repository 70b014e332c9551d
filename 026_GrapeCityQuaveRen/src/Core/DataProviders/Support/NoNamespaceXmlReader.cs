/*
 * Wraps XmlTextReader over a text reader or stream and reports every node without a namespace.
 * NamespaceURI is always empty and Name returns only the local name with any prefix dropped, so
 * elements can be matched by bare name.
 */
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
    /// <summary>
    /// Adjusts Xml namespace to empty string to simplify xml navigation.
    /// </summary>
    internal class NoNamespaceXmlReader : XmlTextReader
    {
        public NoNamespaceXmlReader(TextReader input)
            : base(input)
        {
        }

        public NoNamespaceXmlReader(Stream xmlFragment)
            : base(xmlFragment)
        {
        }

        public override string NamespaceURI
        {
            get { return string.Empty; }
        }
        public override string Name
        {
            get { return LocalName; }
        }
    }
}
