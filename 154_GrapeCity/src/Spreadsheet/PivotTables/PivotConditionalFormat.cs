/*
 * Holds one conditional format of a pivot table, with its scope, type, priority and target areas,
 * and writes it as a conditionalFormat element that wraps a counted pivotAreas list.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    struct PivotConditionalFormat
    {
        internal PivotArea[] _pivotAreas;
        internal int _pivotAreaLength;
        internal int _priority;
        internal PivotScope _scope;
        internal PivotType _type;

        internal void Export(System.Xml.XmlWriter writer)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("conditionalFormat");
            // Enum values are written by their member names through ToString, so those names are
            // what appear in the XML.
            writer.WriteAttributeString("scope", _scope.ToString());
            writer.WriteAttributeString("type", _type.ToString());
            writer.WriteAttributeString("priority", _priority.ToString(invariantCultureInfo));
            writer.WriteStartElement("pivotAreas");
            // Only the first _pivotAreaLength entries of _pivotAreas are written and counted.
            var pivotAreaLength = _pivotAreaLength;
            writer.WriteAttributeString("count", pivotAreaLength.ToString(invariantCultureInfo));
            for (int i = 0; i < pivotAreaLength; i++)
            {
                _pivotAreas[i].Export(writer);
            }


            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }
}
