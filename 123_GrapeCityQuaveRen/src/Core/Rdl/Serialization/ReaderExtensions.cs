/*
 * Maps the namespace URI of the reader's current node to an RDL schema year, treating any
 * namespace outside the three matched ones as 2005.
 */
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Xml;

	static class ReaderExtensions
	{
		public static int RdlVersion(this XmlReader reader)
		{
			switch (RdlSchemaRegistry.GetNamespaceUriIdentifier(reader.NamespaceURI))
			{
				case NamespaceUriIdentifier.Rdl2003: return 2003;
				case NamespaceUriIdentifier.Rdl2008: return 2008;
				case NamespaceUriIdentifier.Rdl2010: return 2010;
				default: return 2005;
			}
		}
	}
}
