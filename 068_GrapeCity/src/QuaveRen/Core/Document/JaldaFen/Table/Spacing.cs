/*
 * Holds a table's spacing as four Edges values, each starting at zero inches. WriteSpacingXml and
 * ReadSpacingXml store them through Edges under fixed resource-string names.
 */
namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    using System.ComponentModel;
    using System.Xml;
    using GrapeCity.QuaveRen.Core.Document.Support;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Spacing : Edges
    {
        public Spacing()
        {
            base.Left.Value = 0f;
            base.Left.Type = UnitType.Inches;
            base.Right.Value = 0f;
            base.Right.Type = UnitType.Inches;
            base.Top.Value = 0f;
            base.Top.Type = UnitType.Inches;
            base.Bottom.Value = 0f;
            base.Bottom.Type = UnitType.Inches;
        }

        /// <summary>
        /// Both methods always return true; any failure reporting is left to the Edges XML
        /// routines.
        /// </summary>
        internal bool WriteSpacingXml(XmlElement n)
        {
            base.WriteXml(n, ResourceStrings.GetString(39737));
            return true;
        }

        internal bool ReadSpacingXml(XmlNode n)
        {
            base.ReadXml(n, ResourceStrings.GetString(39729));
            return true;
        }
    }
}
