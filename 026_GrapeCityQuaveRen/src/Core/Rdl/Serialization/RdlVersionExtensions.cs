/*
 * Maps the namespace URI of the reader's current node to an RDL schema year. The 2003, 2008 and
 * 2010 namespaces give their own year, and every other namespace gives 2005.
 */
using GrapeCity.QuaveRen.Rdl;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class RdlVersionExtensions
  {
    public static int RdlVersion(this XmlReader reader)
    {
      switch (RdlSchemas.GetNamespaceUriIdentifier(reader.NamespaceURI))
      {
        case NamespaceUriIdentifier.Rdl2003:
          return 2003;
        case NamespaceUriIdentifier.Rdl2008:
          return 2008;
        case NamespaceUriIdentifier.Rdl2010:
          return 2010;
      }
      return 2005;
    }
  }
}
