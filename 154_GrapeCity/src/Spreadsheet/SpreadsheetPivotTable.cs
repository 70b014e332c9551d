using System;
using System.Xml;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Pivot table record with its layout, fields, items, formats, filters and style.
    /// </summary>
    internal sealed class SpreadsheetPivotTable : PivotTables.PivotTable, IPivotTable, CopyableElement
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
        internal TableStyle _tableStyle;
        private bool _deferLayoutUpdate;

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

        internal string GrandTotalCaption
        {
            get => _grandTotalCaption;
            set => _grandTotalCaption = value;
        }

        internal string RowHeaderCaption
        {
            get => _rowHeaderCaption;
            set => _rowHeaderCaption = value;
        }

        internal string ColumnHeaderCaption
        {
            get => _colHeaderCaption;
            set => _colHeaderCaption = value;
        }

        // The captions the generator writes: the file's own (rowHeaderCaption, colHeaderCaption,
        // grandTotalCaption), else the localized default, looked up as GetSummationCaption does
        // (the keys of 058's twin, Pivot_RowLabels/Pivot_ColumnLabels/Pivot_GrandTotal, in this Localizer's form).
        internal string DisplayCompactRowHeaderCaption
            => _rowHeaderCaption ?? Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.RowLabels");

        internal string DisplayCompactColumnHeaderCaption
            => _colHeaderCaption ?? Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.ColumnLabels");

        internal string DisplayGrandTotalCaption
            => _grandTotalCaption ?? Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.GrandTotal");

        /// <summary>
        /// Whether the cell is the compact layout's row labels (column labels) cell and shows
        /// nothing there: field captions are off or the caption is empty.
        /// </summary>
        internal void DeterminePivotTableLabelCells(int row, int column, PivotLayout pivotLayout, out bool rowLabelEmpty, out bool columnLabelEmpty)
        {
            var rowLabelsCell = pivotLayout.RowLabelsCell;
            var columnLabelsCell = pivotLayout.ColumnLabelsCell;
            rowLabelEmpty = !rowLabelsCell.IsEmpty() && rowLabelsCell.Row == row && rowLabelsCell.Column == column
                && (!DisplayFieldCaptions || string.IsNullOrEmpty(DisplayCompactRowHeaderCaption));
            columnLabelEmpty = !columnLabelsCell.IsEmpty() && columnLabelsCell.Row == row && columnLabelsCell.Column == column
                && (!DisplayFieldCaptions || string.IsNullOrEmpty(DisplayCompactColumnHeaderCaption));
        }

        /// <summary>
        /// GETPIVOTDATA: the data field's value where the row items and the column items given
        /// (each list in field position order) meet; a list not given stands for its whole axis
        /// (the grand total). An item is found level by level down its axis, by value or caption;
        /// an item not shown, or a field given below a level left out, gives #REF!.
        /// </summary>
        internal void ExtractValue(PivotDataField dataField, System.Collections.Generic.List<(PivotField Field, Value Value)> rowKeys,
            System.Collections.Generic.List<(PivotField Field, Value Value)> columnKeys, CalcEngine.SpreadEvaluationContext context, Value result)
        {
            var layout = Layout;
            if (layout == null || !FindLayoutNode(layout.RowLayoutNodes, rowKeys, dataField, context, out var rowNode)
                || !FindLayoutNode(layout.ColumnLayoutNodes, columnKeys, dataField, context, out var columnNode))
            {
                context.Error = CalcError.Ref;
                return;
            }
            var value = PivotTableGenerator.CalculateValue(PivotCache, layout, rowNode, columnNode, dataField, dataField.Function, default, true);
            switch (value.Type)
            {
                case PivotValueType.Number:
                    result.SetValue(value.Number);
                    break;
                case PivotValueType.DateTime:
                    result.SetValue(value.DateTime);
                    break;
                case PivotValueType.Logical:
                    result.SetValue(value.Logical);
                    break;
                case PivotValueType.Error:
                    result.SetValue(value.Error);
                    break;
                default:
                    result.SetValue(value.Text);
                    break;
            }
        }

        private static bool FindLayoutNode(GrapeCity.CalcEngine.DynamicArray<PivotLayoutNode> roots, System.Collections.Generic.List<(PivotField Field, Value Value)> keys,
            PivotDataField dataField, CalcEngine.SpreadEvaluationContext context, out PivotLayoutNode found)
        {
            found = null;
            if (keys == null || keys.Count == 0)
                return true;
            PivotLayoutNode[] nodes = roots._innerArray;
            int count = roots._size, k = 0;
            var key = PivotValue.FromText(((PrimitiveValue)keys[0].Value).GetText(context, true));
            while (nodes != null)
            {
                PivotLayoutNode next = null;
                for (int i = 0; i < count; i++)
                {
                    var node = nodes[i];
                    var field = node.Field;
                    if (field == null)
                        continue;
                    if (field.IsSummationValuesField)
                    {
                        // The values level: the data field's own branch.
                        if (node.DataField == dataField)
                        {
                            next = node;
                            break;
                        }
                        continue;
                    }
                    if (field != keys[k].Field)
                        return false;
                    if (key.CompareAsPivotValue(node.Value) == 0 || key.CompareAsPivotValue(field.GetCaption(node.ItemIndex)) == 0)
                    {
                        found = next = node;
                        if (++k == keys.Count)
                            return true;
                        key = PivotValue.FromText(((PrimitiveValue)keys[k].Value).GetText(context, true));
                        break;
                    }
                }
                if (next == null)
                    return false;
                (nodes, count) = next.GetChildNodes();
            }
            return false;
        }

        /// <summary>
        /// Writes the new layout into the sheet from the table's location (its top-left cell; the
        /// page fields stand above it) after the old layout's values are cleared, and keeps it as
        /// the table's layout. A layout that did not fit on the sheet (CannotSpill) is not kept:
        /// RefreshUI puts the old one back and the callers give their own message. update (the
        /// cache was refreshed) changes nothing here.
        /// </summary>
        protected override bool Generate(PivotLayout pivotLayout, PivotLayout oldLayout, bool update, out string errorMessage)
        {
            errorMessage = null;
            if (oldLayout != null)
            {
                var oldRange = oldLayout.Range;
                if (!oldRange.IsEmpty())
                    _worksheet._dataStorage.Clear(ref oldRange, true, true, false);
                var oldFilterRange = oldLayout.FilterRange;
                if (!oldFilterRange.IsEmpty())
                    _worksheet._dataStorage.Clear(ref oldFilterRange, true, true, false);
            }
            new WorksheetPivotTableGenerator(_worksheet, this).Generate(_location.Row, _location.Column, pivotLayout);
            if (pivotLayout.CannotSpill)
                return false;
            Layout = pivotLayout;
            InvalidateUI();
            return true;
        }

        /// <summary>
        /// The style the table is drawn with (its name is the pivotTableStyleInfo name written to
        /// the file); null draws it without a style.
        /// </summary>
        internal TableStyle TableStyleInternal
        {
            get => _tableStyle;
            set
            {
                _tableStyle = value;
                _pivotTableStyle._name = value?.Name;
            }
        }

        /// <summary>
        /// Row layout of the table and of every field: compact (outline with compact labels),
        /// outline, or tabular (neither).
        /// </summary>
        internal LayoutRowType RowAxisLayout
        {
            get
            {
                if (IsCompactLayout)
                    return LayoutRowType.Compact;
                return (Options & PivotTableOptions.Outline) != 0 ? LayoutRowType.Outline : LayoutRowType.Tabular;
            }
        }

        internal void SetRowAxisLayout(LayoutRowType layout)
        {
            SetOptionsInternal(PivotTableOptions.Compact, layout == LayoutRowType.Compact);
            SetOptionsInternal(PivotTableOptions.Outline, layout != LayoutRowType.Tabular);
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                var pivotField = PivotFields[i];
                if (layout == LayoutRowType.Compact)
                {
                    pivotField.IsCompactLayout = true;
                }
                else
                {
                    pivotField.IsOutlineForm = layout == LayoutRowType.Outline;
                    pivotField.IsCompactLayout = false;
                }
            }
        }

        /// <summary>
        /// Puts every field's subtotals at the top or the bottom of its group.
        /// </summary>
        internal SubtotalLocationType SubtotalLocation
        {
            set
            {
                for (int i = 0, count = FieldCount; i < count; i++)
                {
                    PivotFields[i].LayoutSubtotalLocation = value;
                }
            }
        }

        internal void HideSubtotals()
        {
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                PivotFields[i].Subtotals = ConsolidationFunction.None;
            }
        }

        internal void InsertBlankLine(bool value)
        {
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                PivotFields[i].InsertBlankRow = value;
            }
        }

        /// <summary>
        /// Repaints the cells of the table (after a style change; the values stay).
        /// </summary>
        internal void Repaint()
        {
            InvalidateUI();
        }

        internal void InvalidateUI()
        {
            var workbookSet = _worksheet._workbookSet;
            if (workbookSet._isUIManagerAttached)
            {
                var range = GetTableRange();
                workbookSet._uiManager.Invalidate(_worksheet, range.Row, range.Column, range.Row2, range.Column2, ActionCategory.General, null);
            }
        }

        /// <summary>
        /// Counts the number formats the table's fields and data fields use in the workbook's
        /// storage (after a load, whose reader sets the ids without counting them).
        /// </summary>
        internal void UpdateNumFmtRefCount(ImportContext context, WorkbookStyleStorage styleStorage)
        {
            var numberFormats = styleStorage._numberFormats;
            for (int i = 0, count = FieldCount; i < count; i++)
            {
                var numFmtId = PivotFields[i].NumberFormatId;
                if (numFmtId >= 0)
                    numberFormats.IncreaseRefCount(numFmtId);
            }
            for (int i = 0, count = DataFieldCount; i < count; i++)
            {
                var numFmtId = GetDataField(i).NumberFormatId;
                if (numFmtId >= 0)
                    numberFormats.IncreaseRefCount(numFmtId);
            }
        }

        protected internal override void RemoveNumFmt(int numberFormatId)
        {
            if (numberFormatId >= 0)
                _worksheet.Workbook._styles._workbookStyleStorage._numberFormats.Remove(numberFormatId);
        }

        protected internal override void IncreaseNumFmtRefCount(int numberFormatId)
        {
            if (numberFormatId >= 0)
                _worksheet.Workbook._styles._workbookStyleStorage._numberFormats.IncreaseRefCount(numberFormatId);
        }

        /// <summary>
        /// Stores the data field's format in the workbook (an equal format is shared) and points
        /// the field at it.
        /// </summary>
        protected internal override void SetNumberFormat(PivotDataField pivotDataField, NumberFormat numberFormat)
        {
            if (numberFormat._id < 0)
                return;
            var workbook = _worksheet.Workbook;
            int id = workbook._styles._workbookStyleStorage._numberFormats.Intern(numberFormat);
            pivotDataField.SetNumberFormatId(workbook, id);
        }

        /// <summary>
        /// Adds a data field over the pivot field with the function (the cache field's default
        /// when Automatic) and name; pos -1 adds it last.
        /// </summary>
        protected internal override PivotDataField AddDataField(PivotField pivotField, ConsolidationFunction consolidationFunction, string name, int pos = -1)
        {
            var pivotDataField = new PivotDataField(pivotField.FieldIndex)
            {
                Function = consolidationFunction,
                Name = name,
            };
            AddDataField(pivotDataField, pos);
            return pivotDataField;
        }

        // Lays the table out again unless the API deferred it (DeferLayoutUpdate, then Update).
        private void UpdateLayout()
        {
            if (!_deferLayoutUpdate)
                NotifyUI(false);
        }

        #region CopyableElement

        public string Name
        {
            get => _name;
            set
            {
                _worksheet.PivotTables.UpdatePivotTableName(_name, value, out string errorMessage);
                if (errorMessage != null)
                    throw new ArgumentException(errorMessage);
            }
        }

        CopyableElement CopyableElement.Clone()
        {
            var pivotTable = new SpreadsheetPivotTable(_worksheet);
            pivotTable.Attach(PivotCache);
            CopyTo(pivotTable);
            pivotTable._name = _name;
            pivotTable._location = _location;
            pivotTable._tableStyle = _tableStyle;
            pivotTable._pivotTableStyle = _pivotTableStyle;
            return pivotTable;
        }

        void CopyableElement.Delete()
        {
        }

        #endregion

        #region IPivotTable

        bool IPivotTable.DataOnRows => DataOnRows;

        IPivotFields IPivotTable.PivotFields => PivotFields;

        IPivotFields IPivotTable.RowFields => new PivotFieldsImpl(this, PivotFieldOrientation.Row);

        IPivotFields IPivotTable.ColumnFields => new PivotFieldsImpl(this, PivotFieldOrientation.Column);

        IPivotFields IPivotTable.DataFields => new PivotFieldsImpl(this, PivotFieldOrientation.Data);

        IPivotFields IPivotTable.PageFields => new PivotFieldsImpl(this, PivotFieldOrientation.Page);

        // The values field; null while the table has no data field placed on an axis.
        IPivotField IPivotTable.DataPivotField
        {
            get
            {
                var valuesField = SummationValuesPivotField;
                return valuesField.Orientation == PivotFieldOrientation.Hidden ? null : new PivotFieldImpl(valuesField);
            }
        }

        // Row grand totals are the ColGrandTotals option (ShowGrandTotalForRows), column grand
        // totals the RowGrandTotals option, as the options command sets them.
        bool IPivotTable.RowGrand
        {
            get => ShowGrandTotalForRows;
            set => SetOption(PivotTableOptions.ColGrandTotals, value);
        }

        bool IPivotTable.ColumnGrand
        {
            get => ShowGrandTotalForColumns;
            set => SetOption(PivotTableOptions.RowGrandTotals, value);
        }

        int IPivotTable.CompactRowIndent
        {
            get => Indent;
            set
            {
                Indent = value;
                UpdateLayout();
            }
        }

        bool IPivotTable.DisplayFieldCaptions
        {
            get => DisplayFieldCaptions;
            set => SetOption(PivotTableOptions.ShowHeaders, value);
        }

        bool IPivotTable.DisplayNullString
        {
            get => ShowEmptyValueAs;
            set => SetOption(PivotTableOptions.ShowMissing, value);
        }

        string IPivotTable.NullString
        {
            get => MissingCaption;
            set
            {
                MissingCaption = value;
                UpdateLayout();
            }
        }

        bool IPivotTable.DisplayErrorString
        {
            get => ShowErrorValueAs;
            set => SetOption(PivotTableOptions.ShowError, value);
        }

        string IPivotTable.ErrorString
        {
            get => ErrorCaption;
            set
            {
                ErrorCaption = value;
                UpdateLayout();
            }
        }

        bool IPivotTable.FieldListSortAscending
        {
            get => (Options & PivotTableOptions.FieldListSortAscending) != 0;
            set => SetOptionsInternal(PivotTableOptions.FieldListSortAscending, value);
        }

        bool IPivotTable.HasAutoFormat
        {
            get => (Options & PivotTableOptions.UseAutoFormatting) != 0;
            set => SetOptionsInternal(PivotTableOptions.UseAutoFormatting, value);
        }

        Order IPivotTable.PageFieldOrder
        {
            get => (Options & PivotTableOptions.PageOverThenDown) != 0 ? Order.OverThenDown : Order.DownThenOver;
            set => SetOption(PivotTableOptions.PageOverThenDown, value == Order.OverThenDown);
        }

        int IPivotTable.PageFieldWrapCount
        {
            get => PageFieldWrapCount;
            set
            {
                PageFieldWrapCount = value;
                UpdateLayout();
            }
        }

        bool IPivotTable.PrintDrillIndicators
        {
            get => (Options & PivotTableOptions.PrintDrill) != 0;
            set => SetOptionsInternal(PivotTableOptions.PrintDrill, value);
        }

        bool IPivotTable.ShowDrillIndicators
        {
            get => (Options & PivotTableOptions.ShowDrill) != 0;
            set => SetOption(PivotTableOptions.ShowDrill, value);
        }

        string IPivotTable.AlternativeText
        {
            get => _altText;
            set => _altText = value;
        }

        string IPivotTable.Summary
        {
            get => _altTextSummary;
            set => _altTextSummary = value;
        }

        /// <summary>
        /// The table without its page fields (the location); null while the table has no location.
        /// </summary>
        IRange IPivotTable.TableRange1
        {
            get
            {
                var range = GetTableRange();
                return range.IsEmpty() ? null : _worksheet.Range(range);
            }
        }

        /// <summary>
        /// The table with its page fields: they take rowPageCount rows ending two rows above the
        /// location (one blank row between), and colPageCount groups of three columns less the
        /// last gap.
        /// </summary>
        IRange IPivotTable.TableRange2
        {
            get
            {
                var range = GetTableRange();
                if (range.IsEmpty())
                    return null;
                if (_rowPageCount > 0)
                {
                    range = new Reference(range.Row - 1 - _rowPageCount, range.Column, range.Row2,
                        Math.Max(range.Column2, range.Column + _colPageCount * 3 - 2));
                }
                return _worksheet.Range(range);
            }
        }

        /// <summary>
        /// The values area: the location from its first data row and column.
        /// </summary>
        IRange IPivotTable.DataBodyRange
        {
            get
            {
                var range = GetTableRange();
                return _worksheet.Range(new Reference(range.Row + _firstDataRow, range.Column + _firstDataCol, range.Row2, range.Column2));
            }
        }

        bool IPivotTable.AllowMultipleFilters
        {
            get => (Options & PivotTableOptions.MultipleFieldFilters) != 0;
            set
            {
                // Turning it off drops the table's label and value filters (the options command
                // keeps them for its undo and adds them back).
                if (!value && FilterCount > 0)
                    ReplaceFilters(new PivotFilter[0]);
                SetOption(PivotTableOptions.MultipleFieldFilters, value);
            }
        }

        ITableStyle IPivotTable.TableStyle
        {
            get => _tableStyle;
            set
            {
                TableStyleInternal = (TableStyle)value;
                Repaint();
            }
        }

        internal ITableStyle TableStyle
        {
            get => _tableStyle;
            set => ((IPivotTable)this).TableStyle = value;
        }

        void IPivotTable.ClearAllFilters()
        {
            ClearFilters();
            UpdateLayout();
        }

        ICalculatedFields IPivotTable.CalculatedFields => new CalculatedFieldsImpl(this);

        IPivotFormulas IPivotTable.PivotFormulas => new PivotFormulasImpl(PivotCache);

        bool IPivotTable.ShowTableStyleRowHeaders
        {
            get => _pivotTableStyle.ShowRowHeaders;
            set
            {
                _pivotTableStyle.ShowRowHeaders = value;
                Repaint();
            }
        }

        bool IPivotTable.ShowTableStyleColumnHeaders
        {
            get => _pivotTableStyle.ShowColumnHeaders;
            set
            {
                _pivotTableStyle.ShowColumnHeaders = value;
                Repaint();
            }
        }

        bool IPivotTable.ShowTableStyleRowStripes
        {
            get => _pivotTableStyle.ShowRowStripes;
            set
            {
                _pivotTableStyle.ShowRowStripes = value;
                Repaint();
            }
        }

        bool IPivotTable.ShowTableStyleColumnStripes
        {
            get => _pivotTableStyle.ShowColumnStripes;
            set
            {
                _pivotTableStyle.ShowColumnStripes = value;
                Repaint();
            }
        }

        string IPivotTable.CompactLayoutColumnHeader
        {
            get => _colHeaderCaption;
            set
            {
                _colHeaderCaption = value;
                UpdateLayout();
            }
        }

        string IPivotTable.CompactLayoutRowHeader
        {
            get => _rowHeaderCaption;
            set
            {
                _rowHeaderCaption = value;
                UpdateLayout();
            }
        }

        string IPivotTable.GrandTotalName
        {
            get => _grandTotalCaption;
            set
            {
                _grandTotalCaption = value;
                UpdateLayout();
            }
        }

        WorksheetReference IPivotTable.Location => new WorksheetReference(_worksheet, GetTableRange());

        IPivotField IPivotTable.AddDataField(IPivotField field, string caption, ConsolidationFunction function)
        {
            var pivotDataField = AddDataField(((IPivotFieldInternal)field).PivotField, function, caption);
            UpdateLayout();
            return new PivotDataFieldImpl(pivotDataField, this);
        }

        IPivotCache IPivotTable.PivotCache => PivotCacheDef;

        LayoutRowType IPivotTable.RowAxisLayout
        {
            get => RowAxisLayout;
            set
            {
                SetRowAxisLayout(value);
                UpdateLayout();
            }
        }

        SubtotalLocationType IPivotTable.SubtotalLocation
        {
            set
            {
                SubtotalLocation = value;
                UpdateLayout();
            }
        }

        bool IPivotTable.RepeatAllLabels
        {
            get => GetRepeatLabels();
            set
            {
                SetRepeatLabels(value);
                UpdateLayout();
            }
        }

        bool IPivotTable.DeferLayoutUpdate
        {
            get => _deferLayoutUpdate;
            set => _deferLayoutUpdate = value;
        }

        void IPivotTable.Update() => Update();

        /// <summary>
        /// Lays the table out again from its cache (after a refresh of the cache, or deferred
        /// changes).
        /// </summary>
        internal void Update()
        {
            NotifyUI(false);
        }

        private void SetOption(PivotTableOptions option, bool value)
        {
            SetOptionsInternal(option, value);
            UpdateLayout();
        }

        #endregion

        #region Grouping

        /// <summary>
        /// Number or date grouping of a field (items default: the field itself, as the range's
        /// GetGroupFieldItems hands a database field or a date group over). A group field is
        /// grouped again on its base field; an earlier grouping of the base is undone first.
        /// Start and end default to the base field's smallest and largest value; a date field
        /// without periods is grouped by days. The grouping of selected items (items given) makes
        /// named groups whose names the files do not show: not done, false.
        /// </summary>
        internal bool Group(PivotField field, DynamicArray<int> items, double? start, double? end, double? by, PivotGroupPeriods[] periods)
        {
            var pivotCache = PivotCache;
            var cacheField = field.CacheField;
            if (cacheField == null || (!items.IsInvalid() && items.Length > 0))
                return false;
            if (!cacheField.IsDatabaseField && cacheField.IsGroupField)
            {
                field = GetField(cacheField.BaseField);
                cacheField = field.CacheField;
            }
            var dataType = PivotFieldImpl.GetDataType(pivotCache, cacheField, true);
            if (!cacheField.IsDatabaseField || (dataType != PivotFieldDataType.Number && dataType != PivotFieldDataType.Date))
                return false;
            if (cacheField.IsGroupField || HasGroupFields(cacheField.FieldIndex))
                pivotCache.UngroupDatabaseField(cacheField);
            var (min, max) = cacheField.GetSharedItemMinMaxValue();
            double startVal = start ?? min, endVal = end ?? max;
            if (dataType == PivotFieldDataType.Date)
            {
                GroupDateField(pivotCache, field, !start.HasValue, !end.HasValue, startVal, endVal, by ?? 1,
                    periods != null && periods.Length > 0 ? periods : new[] { PivotGroupPeriods.Days }, false, true);
                return true;
            }
            pivotCache.GroupNumberField(cacheField.FieldIndex, !start.HasValue, !end.HasValue, startVal, endVal,
                Math.Max(Math.Abs(startVal), Math.Abs(endVal)), by);
            pivotCache.RebuildTablesFieldItems(cacheField);
            pivotCache.Refresh(true);
            return true;
        }

        /// <summary>
        /// Groups a date field by each period: the cache makes one group field a period, and each
        /// is shown on the base field's axis just before it, detail hidden (as AutoGroup shows
        /// existing date groups), so the coarsest period comes first. The two last flags are
        /// passed (false, true) by every caller; what they change is not shown: nothing.
        /// </summary>
        internal void GroupDateField(PivotCacheDefinition pivotCache, PivotField pivotField, bool isAutoStart, bool isAutoEnd,
            double start, double end, double interval, PivotGroupPeriods[] periods, bool flag1, bool flag2)
        {
            var orientation = pivotField.Orientation;
            var position = Math.Max(pivotField.Position, 0);
            var fields = ((SpreadsheetPivotCacheDefinition)pivotCache).GroupDateField(isAutoStart, isAutoEnd,
                pivotField.CacheField.FieldIndex, start, end, interval, periods, _worksheet.Workbook.WorkbookSet.Culture);
            foreach (var field in fields)
            {
                PivotFieldImpl.SetHideDetail(GetField(field.FieldIndex), true, false);
                ShowField(field.FieldIndex, orientation, position);
            }
            pivotCache.Refresh(true);
        }

        /// <summary>
        /// Undoes grouping. Selected items of a group of items (items given) are broken into the
        /// items of the field below it; without items, a database field loses its own grouping
        /// and every group field built on it, and a group field is undone on its base field (as
        /// the range's Ungroup does for date and number groups). False when nothing is grouped.
        /// </summary>
        internal bool Ungroup(PivotField field, DynamicArray<int> items = default)
        {
            var pivotCache = PivotCache;
            var cacheField = field?.CacheField;
            if (cacheField == null)
                return false;
            if (!items.IsInvalid() && items.Length > 0 && cacheField.IsGroupField && cacheField.GetMappingIndexes() != null)
                return BreakGroupItems(pivotCache, cacheField, items);
            if (!cacheField.IsDatabaseField)
            {
                if (!cacheField.IsGroupField)
                    return false;
                cacheField = pivotCache[cacheField.BaseField];
            }
            if (!cacheField.IsGroupField && !HasGroupFields(cacheField.FieldIndex))
                return false;
            pivotCache.UngroupDatabaseField(cacheField);
            pivotCache.Refresh(true);
            return true;
        }

        private bool HasGroupFields(int fieldIndex)
        {
            var pivotCache = PivotCache;
            for (int i = 0, count = pivotCache.FieldCount; i < count; i++)
            {
                var field = pivotCache[i];
                if (field != null && i != fieldIndex && field.IsGroupField && field.BaseField == fieldIndex)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Each selected group item gives way to one group item per item of the field below it
        /// that it held (with that item's value), in place; the other group items stay. The
        /// tables' items follow through RebuildGroupFieldItems' break mapping.
        /// </summary>
        private static bool BreakGroupItems(PivotCacheDefinition pivotCache, PivotCacheField groupField, DynamicArray<int> items)
        {
            var mapping = groupField.GetMappingIndexes();
            var childField = pivotCache[groupField.GetChildField(pivotCache)];
            var oldItems = groupField.GroupItems;
            var newItems = new DynamicArray<PivotValue>(oldItems.Length);
            var newMapping = new int[mapping.Length];
            var itemMapping = new int[oldItems.Length];
            var breakMapping = new Tuple<int, int, int>[oldItems.Length];
            bool broken = false;
            for (int g = 0; g < oldItems.Length; g++)
            {
                bool isBroken = items.BinarySearch(g) >= 0;
                int first = newItems.Length;
                itemMapping[g] = isBroken ? -1 : first;
                if (!isBroken)
                    newItems.Add(oldItems[g]);
                for (int c = 0; c < mapping.Length; c++)
                {
                    if (mapping[c] != g)
                        continue;
                    if (isBroken)
                    {
                        newMapping[c] = newItems.Length;
                        newItems.Add(childField.GetValue(c));
                    }
                    else
                    {
                        newMapping[c] = first;
                    }
                }
                if (isBroken)
                {
                    breakMapping[g] = Tuple.Create(first, newItems.Length - first, -1);
                    broken = true;
                }
            }
            if (!broken)
                return false;
            groupField.AddFieldGroup(new PivotFieldGroup(groupField.BaseField, groupField.ParentField, newItems.ToArray(), newMapping));
            pivotCache.RebuildGroupFieldItems(groupField, itemMapping, breakMapping, childField);
            pivotCache.Refresh(true);
            return true;
        }

        #endregion

        internal SpreadsheetPivotCacheDefinition PivotCacheDef
        {
            // The cast throws InvalidCastException when the cache is some other cache definition
            // type.
            get => (SpreadsheetPivotCacheDefinition)PivotCache;
            set => Attach(value);
        }
    }
}
