/*
 * Maps the namespace URI of the reader's current node to an RDL version year, using the identifier
 * that RdlTools derives from that URI.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal static class XmlReaderExt
    {
        public static int RdlVersion(this XmlReader reader)
        {
            switch (RdlTools.GetNamespaceUriIdentifier(reader.NamespaceURI))
            {
                case NamespaceUriIdentifier.Rdl2003:
                    return 2003;
                case NamespaceUriIdentifier.Rdl2008:
                    return 2008;
                case NamespaceUriIdentifier.Rdl2010:
                    return 2010;
                // Any identifier other than the three listed cases yields 2005.
                default:
                    return 2005;
            }
        }
    }
}
