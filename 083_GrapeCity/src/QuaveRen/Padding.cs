/*
 * Stores the four sides in XML under the "Padding" prefix, for example as PaddingLeft.
 */
using System.Xml;

namespace GrapeCity.QuaveRen
{
	public class Padding : Edges
	{
		internal bool WriteXml(XmlElement controlNode)
		{
			base.WriteXml(controlNode, "Padding");
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml(controlNode, "Padding");
			return true;
		}
	}
}
