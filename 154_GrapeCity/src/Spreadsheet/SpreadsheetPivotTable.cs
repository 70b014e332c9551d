using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Pivot table record with its layout, fields, items, formats, filters and style.
    /// </summary>
    internal sealed class SpreadsheetPivotTable : PivotTables.PivotTable
    {
        internal const PivotTableOptions DEFAULT_OPTIONS = PivotTableOptions.ShowMissing | PivotTableOptions.ShowItems | PivotTableOptions.ShowCalcMbrs | PivotTableOptions.VisualTotals | PivotTableOptions.ShowMultipleLabel | PivotTableOptions.ShowDataDropDown | PivotTableOptions.ShowDrill | PivotTableOptions.ShowMemberPropertyTips | PivotTableOptions.ShowDataTips | PivotTableOptions.EnableWizard | PivotTableOptions.EnableDrill | PivotTableOptions.EnableFieldProperties | PivotTableOptions.PreserveFormatting | PivotTableOptions.RowGrandTotals | PivotTableOptions.ColGrandTotals | PivotTableOptions.ShowDropZones | PivotTableOptions.ShowHeaders | PivotTableOptions.Compact | PivotTableOptions.CompactData | PivotTableOptions.Immersive | PivotTableOptions.MultipleFieldFilters | PivotTableOptions.CustomListSort;
        /// <summary>
        /// Extension identifiers kept as fixed strings; they must match the written values exactly.
        /// </summary>
        internal const string X14_GUID = "{962EF5D1-5CA2-4c93-8EF4-DBF5C05439D2}";
        internal const string X16_GUID = "{747A6164-185A-40DC-8AA5-F01512510D54}";
        internal Worksheet _worksheet;
        internal string _name;
        internal int _cacheId;
        internal int _dataPosition;
        internal int _autoFormatId;
        internal string _dataCaption;
        internal string _grandTotalCaption;
        internal string _errorCaption;
        internal string _missingCaption;
        internal string _pageStyle;
        internal string _pivotTableStyleName;
        internal string _vacatedStyle;
        internal string _tag;
        internal int _pageWrap;
        internal int _indent;
        internal int _chartFormat;
        internal string _rowHeaderCaption;
        internal string _colHeaderCaption;
        internal PivotTableOptions _options;
        internal string _altText;
        internal string _altTextSummary;
        internal string _weightExpression;
        internal PivotAllocationMethod _allocationMethod;

        internal RangeReference _location;
        internal int _firstHeaderRow;
        internal int _firstDataRow;
        internal int _firstDataCol;
        internal int _rowPageCount;
        internal int _colPageCount;
        /// <summary>
        /// Every array is paired with a length field, and only the first length entries are valid.
        /// </summary>
        internal int[] _rowFields;
        internal int _rowFieldLength;
        internal int[] _colFields;
        internal int _colFieldLength;
        internal PivotRowColItem[] _rowItems;
        internal int _rowItemLength;
        internal PivotRowColItem[] _colItems;
        internal int _colItemLength;
        internal PivotPageField[] _pageFields;
        internal int _pageFieldLength;
        internal PivotDataField[] _dataFields;
        internal int _dataFieldLength;
        internal PivotFormat[] _formats;
        internal int formatLength;
        internal PivotConditionalFormat[] _conditionalFormats;
        internal int _conditionalFormatLength;
        internal PivotHierarchy[] _pivotHierarchies;
        internal int _pivotHierarchyLength;
        internal PivotTableStyle _pivotTableStyle;

        internal PivotFilter[] _filters;
        internal int _filterLength;

        static SpreadsheetPivotTable()
        {
        }

        internal SpreadsheetPivotTable(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _indent = 1;
            // Starts with the same flags as DEFAULT_OPTIONS; both lists must be kept the same.
            _options = PivotTableOptions.ShowMissing | PivotTableOptions.ShowItems | PivotTableOptions.ShowCalcMbrs | PivotTableOptions.VisualTotals | PivotTableOptions.ShowMultipleLabel | PivotTableOptions.ShowDataDropDown | PivotTableOptions.ShowDrill | PivotTableOptions.ShowMemberPropertyTips | PivotTableOptions.ShowDataTips | PivotTableOptions.EnableWizard | PivotTableOptions.EnableDrill | PivotTableOptions.EnableFieldProperties | PivotTableOptions.PreserveFormatting | PivotTableOptions.RowGrandTotals | PivotTableOptions.ColGrandTotals | PivotTableOptions.ShowDropZones | PivotTableOptions.ShowHeaders | PivotTableOptions.Compact | PivotTableOptions.CompactData | PivotTableOptions.Immersive | PivotTableOptions.MultipleFieldFilters | PivotTableOptions.CustomListSort;
        }

        internal Worksheet Worksheet => _worksheet;

        /// <summary>
        /// The cells the table takes (its location), under which the action manager keeps it.
        /// </summary>
        /// <summary>
        /// The caption of the values field (dataCaption): read from the file, or set to the
        /// localized default when a cache makes a new table.
        /// </summary>
        internal string DataCaption
        {
            get => _dataCaption;
            set => _dataCaption = value;
        }

        internal Reference GetTableRange() => new Reference(_location.Row, _location.Column, _location.Row2, _location.Column2);

        /// <summary>
        /// True while the table has no page, row, column or data field: the generator then draws
        /// only the placeholder borders at its location.
        /// </summary>
        internal bool IsEmptyPivotTable() => PageFieldCount == 0 && ColumnFieldCount == 0 && RowFieldCount == 0 && DataFieldCount == 0;

        /// <summary>
        /// Takes an empty table's placeholder borders off its location before a field is added.
        /// </summary>
        internal void ClearEmptyPivotTable()
        {
            if (IsEmptyPivotTable())
            {
                _worksheet.Cells[_location.Row, _location.Column, _location.Row2, _location.Column2].Borders.ApplyBorder(Border.NoBorder);
            }
        }

        internal SpreadsheetPivotCacheDefinition PivotCacheDef
        {
            // The cast throws InvalidCastException when the cache is some other cache definition
            // type.
            get => (SpreadsheetPivotCacheDefinition)PivotCache;
            set => Attach(value);
        }
    }
}
