/*
 * Holds one calculated member's name, formula text, hierarchy, parent and solve order, and writes
 * them as a calculatedMember XML element.
 */
using System.Xml;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// As a struct it is copied on assignment; its fields are strings, an int and a bool.
    /// </summary>
    struct PivotCalculatedMember
    {
        internal string _hierarchy;
        internal string _mdx;
        internal string _memberName;
        internal string _name;
        internal string _parent;
        internal int _solveOrder;
        internal bool _set;

        internal void Export(System.Xml.XmlWriter writer)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("calculatedMember");
            writer.WriteAttributeString("name", _name);
            writer.WriteAttributeString("mdx", _mdx);
            writer.WriteAttributeString("memberName", _memberName);
            writer.WriteAttributeString("hierarchy", _hierarchy);
            writer.WriteAttributeString("parent", _parent);
            // solveOrder is always written, formatted in the invariant culture, while set appears
            // only when true.
            writer.WriteAttributeString("solveOrder", _solveOrder.ToString(invariantCultureInfo));
            if (_set)
            {
                writer.WriteAttributeString("set", "1");
            }
            writer.WriteEndElement();
        }
    }
}
