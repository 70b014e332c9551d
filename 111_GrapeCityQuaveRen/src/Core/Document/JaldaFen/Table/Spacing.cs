/*
 * Spacing is an Edges set whose four sides start at 0 inches, and it reads and writes itself as
 * XML under the name "Spacing"; both XML methods always return true.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// Spacing attribute.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class Spacing : Edges
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public Spacing()
		{
			// Each side gets both a value and a unit, so a new instance means zero spacing in
			// inches.
			this.Left.Value = 0f;
			this.Left.Type = UnitType.Inches;
			this.Right.Value = 0f;
			this.Right.Type = UnitType.Inches;
			this.Top.Value = 0f;
			this.Top.Type = UnitType.Inches;
			this.Bottom.Value = 0f;
			this.Bottom.Type = UnitType.Inches;
		}

        internal bool WriteXml(System.Xml.XmlElement controlNode)
        {
            base.WriteXml(controlNode, "Spacing");
            return true;
        }
        internal bool ReadXml(System.Xml.XmlNode controlNode)
        {
            base.ReadXml(controlNode, "Spacing");
            return true;
        }
	}
}
