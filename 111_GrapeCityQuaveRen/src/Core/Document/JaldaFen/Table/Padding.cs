#region Using directives

using System.ComponentModel;

#endregion
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A structure that represents the padding between the container sides and the object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Padding : Edges
	{
		#region Xml Read Write
		/// <summary>
		/// Uses the "Padding" prefix, so the attributes are PaddingLeft, PaddingTop, PaddingRight
		/// and PaddingBottom.
		/// </summary>
		internal bool WriteXml(System.Xml.XmlElement controlNode)
		{
			WriteXml(controlNode, "Padding");
			return true;
		}

		internal bool ReadXml(System.Xml.XmlNode controlNode)
		{
			ReadXml(controlNode, "Padding");
			return true;
		}
		#endregion
	}
}
