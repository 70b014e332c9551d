using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotHierarchy
    {
        /// <summary>
        /// Default set of hierarchy options.
        /// </summary>
        internal const PivotHierarchyOptions DEAULT_OPTIONS = PivotHierarchyOptions.ShowInFieldList | PivotHierarchyOptions.DragToRow | PivotHierarchyOptions.DragToCol | PivotHierarchyOptions.DragToPage | PivotHierarchyOptions.DragOff;
        internal string _caption;
        internal PivotMemberProperty[] _memberProperties;
        internal string[] _members;
        internal int _memberPropertyLength;
        internal int _memberLength;
        internal int _memberLevel;
        internal PivotHierarchyOptions _options;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotMemberProperty
    {
        /// <summary>
        /// Bit values combined in _options.
        /// </summary>
        internal const sbyte SHOW_CELL = 1;
        internal const sbyte SHOW_TOOLTIP = 2;
        internal const sbyte SHOW_AS_CAPTION = 4;
        internal string _name;
        internal int _nameLength;
        internal int _propNameCharacterIndex;
        internal int _propNameLength;
        internal int _level;
        internal int _field;
        internal sbyte _options;
    }

    [Flags]
    internal enum PivotHierarchyOptions : ushort
    {
        Outline = 0x1,
        MultipleItemSelectionAllowed = 0x2,
        SubtotalTop = 0x4,
        ShowInFieldList = 0x8,
        DragToRow = 0x10,
        DragToCol = 0x20,
        DragToPage = 0x40,
        DragToData = 0x80,
        DragOff = 0x100,
        IncludeNewItemsInFilter = 0x200,
        Ignore = 0x400,
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotPageField
    {
        internal string _hierarchyUniqueName;
        internal string _hierarchyDisplayName;
        internal int _field;
        internal int _itemIndex;
        internal int _olapHierarchyIndex;
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotConditionalFormat
    {
        internal PivotAreaReference[] _pivotAreas;
        internal int _pivotAreaLength;
        internal int _priority;
        internal PivotScope _scope;
        internal PivotType _type;
    }

    internal enum PivotFormatAction : byte
    {
        Formatting = 0,
        Blank = 1,
        DrillType = 2,
        FormulaType = 3,
    }

    internal enum PivotScope : byte
    {
        Selection = 0,
        DataFields = 1,
        FieldIntersections = 2,
    }

    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
    internal struct PivotFormat
    {
        internal PivotAreaReference _pivotArea;
        internal PivotFormatAction _action;
        internal int _dxfId;
    }
}
