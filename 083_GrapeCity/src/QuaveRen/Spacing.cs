/*
 * Provides edges preset to zero inches on every side, stored in XML under the "Spacing" prefix.
 * Binary persistence is inherited unchanged from Edges.
 */
using System.Xml;

namespace GrapeCity.QuaveRen
{
	internal class Spacing : Edges
	{
		public Spacing()
		{
			this.Left.Value = 0;
			this.Left.Type = UnitType.Inches;
			
			this.Right.Value = 0;
			this.Right.Type = UnitType.Inches;
			
			this.Top.Value = 0;
			this.Top.Type = UnitType.Inches;

			this.Bottom.Value = 0;
			this.Bottom.Type = UnitType.Inches;
		}

		internal bool WriteXml(XmlElement controlNode)
		{
			base.WriteXml(controlNode, "Spacing");
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml(controlNode, "Spacing");
			return true;
		}
	}
}
