/*
 * Declares a single-method contract through which an object writes its content into a
 * caller-supplied XmlWriter.
 */
using System.Xml;

namespace GrapeCity.QuaveRen
{
	public interface IXmlTraceProvider
	{
		void ToXmlString(XmlWriter xml);
	}
}
