/*
 * Describes where a pivot cache's data comes from, along with the group structs its hierarchies
 * use. Each source derives from SpreadsheetPivotCacheSource, which reports its kind through Type
 * and reads its own XML element in Import. The worksheet source takes the name, ref and sheet
 * attributes and ignores any others.
 */
using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotGroup
    {
        internal string _name;
        internal string _uniqueName;
        internal string _caption;
        internal string _uniqueParent;
        internal int _id;
        internal PivotGroupMember[] _groupMembers;
        internal int _groupMemberLength;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotGroupLevel
    {
        internal string _uniqueName;
        internal string _caption;
        internal bool _user;
        internal bool _customRollUp;
        internal PivotGroup[] _groups;
        internal int _groupLength;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotGroupMember
    {
        internal string _uniqueName;
        internal bool _group;
    }

    /// <summary>
    /// Numbering starts at 1, so the default value 0 matches no member.
    /// </summary>
    internal enum PivotCacheSourceType : byte
    {
        Worksheet = 1,
        External = 2,
        Consolidation = 3,
        Scenario = 4,
    }

    internal abstract class SpreadsheetPivotCacheSource : PivotCacheSourceBase
    {
        internal uint _connectionId;

        internal abstract PivotCacheSourceType Type { get; }
        protected SpreadsheetPivotCacheSource()
        {
        }

        protected internal abstract void Import(XmlReader reader);
    }

    internal sealed class WorksheetPivotCacheSource : SpreadsheetPivotCacheSource
    {
        internal string _name;
        internal string _sheetName;
        /// <summary>
        /// Not set by Import, which reads only the sheet name.
        /// </summary>
        internal Worksheet _worksheet;
        internal RangeReference _ref;

        internal override PivotCacheSourceType Type => PivotCacheSourceType.Worksheet;

        /// <summary>
        /// IsEmptyElement is read first because it reports false once the reader has moved onto an
        /// attribute. Attribute names are matched by local name.
        /// </summary>
        protected internal override void Import(XmlReader reader)
        {
            bool isEmpty = reader.IsEmptyElement;
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    switch (reader.LocalName)
                    {
                        case "name":
                            _name = reader.Value;
                            break;
                        case "ref":
                            // Parses the A1 text into _ref in place.
                            FormulaEngine.TryParseA1Reference(reader.Value, 0, 0, ref _ref);
                            break;
                        case "sheet":
                            _sheetName = reader.Value;
                            break;
                    }
                } while (reader.MoveToNextAttribute());
            }

            // After the attributes, a single Read moves on from the element; for a non-empty
            // element, any child content beyond that one node is not consumed here.
            if (!isEmpty)
                reader.Read();
        }

        protected internal override void Refresh(PivotCacheDefinitionBase pivotCacheDef)
        {
        }
    }
}
