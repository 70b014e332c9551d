/*
 * Holds the attributes of one cache hierarchy and writes them out as a cacheHierarchy XML element
 * through Export, its only behavior. Boolean flags such as measure, set, attribute, time,
 * keyAttribute, measures, oneField and hidden appear only when true, written as "1", while
 * unbalanced and unbalancedGroup are written either way as "1" or "0". Numbers go through the
 * spreadsheet's invariant culture, so the output does not change with the machine's locale. Two
 * child lists are nested inside the element before it closes.
 */
using System.Xml;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// As a struct, a copy gets its own scalar fields but shares the _fieldsUsage and _groupLevels
    /// arrays with the value it was copied from.
    /// </summary>
    struct PivotCacheHierarchy
    {
        internal string _uniqueName;
        internal string _caption;
        internal int _parentSet;
        internal int _iconSet;
        internal string _defaultMemberUniqueName;
        internal string _allUniqueName;
        internal string _allCaption;
        internal string _dimensionUniqueName;
        internal string _displayFolder;
        internal string _measureGroup;
        internal int _levelsCount;
        internal ushort _memberValueDatatype;
        internal bool _measure;
        internal bool _set;
        internal bool _attribute;
        internal bool _time;
        internal bool _keyAttribute;
        internal bool _measures;
        internal bool _oneField;
        internal bool _unbalanced;
        internal bool _unbalancedGroup;
        internal bool _hidden;


        /// <summary>
        /// Export reads only the first _fieldsUsageLength entries of _fieldsUsage, so the array
        /// must hold at least that many.
        /// </summary>
        internal int[] _fieldsUsage;
        internal int _fieldsUsageLength;
        internal PivotGroupLevel[] _groupLevels;
        internal int _groupLevelLength;

        internal void Export(System.Xml.XmlWriter writer)
        {
            var invariantCultureInfo = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("cacheHierarchy");
            writer.WriteAttributeString("uniqueName", _uniqueName);
            writer.WriteAttributeString("caption", _caption);

            // A flag left false writes no attribute, so false and absent look the same in the
            // output.
            if (_measure)
            {
                writer.WriteAttributeString("measure", "1");
            }
            if (_set)
            {
                writer.WriteAttributeString("set", "1");
            }
            // parentSet and iconSet are written even when zero, unlike the boolean flags around
            // them.
            writer.WriteAttributeString("parentSet", _parentSet.ToString(invariantCultureInfo));
            writer.WriteAttributeString("iconSet", _iconSet.ToString(invariantCultureInfo));
            if (_attribute)
            {
                writer.WriteAttributeString("attribute", "1");
            }
            if (_time)
            {
                writer.WriteAttributeString("time", "1");
            }
            if (_keyAttribute)
            {
                writer.WriteAttributeString("keyAttribute", "1");
            }
            writer.WriteAttributeString("defaultMemberUniqueName", _defaultMemberUniqueName);
            writer.WriteAttributeString("allUniqueName", _allUniqueName);
            writer.WriteAttributeString("allCaption", _allCaption);
            writer.WriteAttributeString("dimensionUniqueName", _dimensionUniqueName);
            writer.WriteAttributeString("displayFolder", _displayFolder);
            writer.WriteAttributeString("measureGroup", _measureGroup);

            if (_measures)
            {
                writer.WriteAttributeString("measures", "1");
            }
            // The hierarchy's count attribute comes from _levelsCount, not from the length of
            // either array.
            writer.WriteAttributeString("count", _levelsCount.ToString(invariantCultureInfo));
            if (_oneField)
            {
                writer.WriteAttributeString("oneField", "1");
            }
            writer.WriteAttributeString("memberValueDatatype", _memberValueDatatype.ToString(invariantCultureInfo));
            writer.WriteAttributeString("unbalanced", _unbalanced ? "1" : "0");
            writer.WriteAttributeString("unbalancedGroup", _unbalancedGroup ? "1" : "0");
            if (_hidden)
            {
                writer.WriteAttributeString("hidden", "1");
            }
            // Writes a count attribute and then one fieldUsage element per entry; for example, a
            // length of 3 over [0, 2, 5] gives count="3" and three children with x="0", x="2" and
            // x="5".
            var count = _fieldsUsageLength;
            writer.WriteStartElement("fieldsUsage");
            writer.WriteAttributeString("count", count.ToString(invariantCultureInfo));
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement("fieldUsage");
                writer.WriteAttributeString("x", _fieldsUsage[i].ToString(invariantCultureInfo));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            count = _fieldsUsageLength;
            writer.WriteStartElement("groupLevels");
            writer.WriteAttributeString("count", count.ToString(invariantCultureInfo));
            for (int i = 0; i < count; i++)
            {
                writer.WriteStartElement("groupLevel");
                writer.WriteAttributeString("x", _fieldsUsage[i].ToString(invariantCultureInfo));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            // Closes the cacheHierarchy element opened at the start, so both lists end up as its
            // children.
            writer.WriteEndElement();
        }
    }
}
