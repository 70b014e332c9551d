/*
 * Cell padding uses the Edges base for its values and XML handling, passing "Padding" as the name
 * to both write and read; both calls always return true.
 */
using System.ComponentModel;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// Contains the padding for a cell.
	/// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Padding :
		Edges
	{
		#region Object model support

		internal bool WriteXml(XmlElement element)
		{
			base.WriteXml(element, "Padding");

			return true;
		}

		internal bool ReadXml(XmlNode node)
		{
			base.ReadXml(node, "Padding");

			return true;
		}

		#endregion // Object model support
	}
}
