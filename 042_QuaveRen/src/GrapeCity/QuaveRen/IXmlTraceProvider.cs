using System.Xml;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Interface containing methods for tracing objects in their xml representation.
	/// </summary>
	public interface IXmlTraceProvider
	{
		/// <summary>
		/// Write the XML representation of the given object into given <see cref="XmlWriter"/> object. 
		/// </summary>
		/// <param name="xml"><see cref="XmlWriter"/> object to write the XML information to.</param>
		void ToXmlString(XmlWriter xml);
	}
}
