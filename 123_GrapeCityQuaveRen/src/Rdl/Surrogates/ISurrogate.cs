/*
 * Declares reading XML into a given object and writing an object out as XML.
 */
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal interface ISurrogate
	{
		void Read(XmlReader reader, object obj);
		void Write(XmlWriter writer, object obj);
	}
}
