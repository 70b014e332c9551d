/*
 * Defines the records a pivot cache keeps for each hierarchy, calculated item and calculated
 * member, plus the spreadsheet cache field that reads its settings from XML. The structs only hold
 * values; their variable-length parts are arrays with a separate length. The field class takes
 * attributes one at a time in ImportAttribute and matches each by local name, so namespace
 * prefixes do not matter and unknown attributes are skipped.
 */
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Auto layout lets the runtime order the fields in memory, so this struct cannot be marshalled
    /// to unmanaged code with a fixed layout.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotCacheHierarchy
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
        internal int[] _fieldsUsage;
        internal int _fieldsUsageLength;
        internal PivotGroupLevel[] _groupLevels;
        internal int _groupLevelLength;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotCalculatedItem
    {
        internal string _formula;
        internal int _field;
        internal PivotAreaReference _pivotArea;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotCalculatedMember
    {
        internal string _hierarchy;
        internal string _mdx;
        internal string _memberName;
        internal string _name;
        internal string _parent;
        internal int _solveOrder;
        internal bool _set;
    }

    internal sealed class SpreadsheetPivotCacheField : PivotCacheFieldBase
    {
        internal string _caption;
        internal string _propertyName;
        internal int _numFmtId;
        internal int _sqlType;
        internal int _hierarchy;
        internal int _level;
        internal int _mappingCount;
        internal bool _serverField;
        internal bool _uniqueList;
        internal bool _memberPropertyField;

        /// <summary>
        /// Only uniqueList gets a non-default starting value: when its attribute is absent it stays
        /// true, while the other flags stay false and the numbers stay zero.
        /// </summary>
        internal SpreadsheetPivotCacheField()
        {
            _uniqueList = true;
        }

        /// <summary>
        /// Expects the reader to be on an attribute, whose text is reader.Value. Numbers go through
        /// int.Parse with the current culture: for example "-1" gives -1, text that is not an
        /// integer throws FormatException, and a value beyond the int range throws
        /// OverflowException.
        /// </summary>
        private protected override void ImportAttribute(XmlReader reader)
        {
            switch (reader.LocalName)
            {
                case "caption":
                    // Strings are stored as given, empty text included.
                    _caption = reader.Value;
                    break;
                case "propertyName":
                    _propertyName = reader.Value;
                    break;
                case "serverField":
                    _serverField = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                    break;
                case "uniqueList":
                    _uniqueList = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                    break;
                case "numFmtId":
                    _numFmtId = int.Parse(reader.Value);
                    break;
                case "sqlType":
                    _sqlType = int.Parse(reader.Value);
                    break;
                case "hierarchy":
                    _hierarchy = int.Parse(reader.Value);
                    break;
                case "level":
                    _level = int.Parse(reader.Value);
                    break;
                case "mappingCount":
                    _mappingCount = int.Parse(reader.Value);
                    break;
                case "memberPropertyField":
                    _memberPropertyField = OpenXmlHelper.ReadAttributeAsBoolean(reader);
                    break;
            }
        }
    }

    /// <summary>
    /// Byte-sized, with members explicitly numbered 0 to 3.
    /// </summary>
    internal enum PivotAllocationMethod : byte
    {
        EqualAllocation = 0,
        EqualIncrement = 1,
        WeightedAllocation = 2,
        WeightedIncrement = 3,
    }
}
