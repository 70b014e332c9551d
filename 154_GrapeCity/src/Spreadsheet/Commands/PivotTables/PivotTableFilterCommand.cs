/*
 * Applies one filter change to a field of a pivot table as an undoable command. A change is either
 * a typed filter, given by a PivotFilterType and one or two criteria, or a manual item selection
 * marked by MANUAL_TYPE. A manual selection comes from a visibility bitmap, from the header items
 * a selected range touches, or from a single page item index. SaveUndoStateCore records the
 * filters, item visibilities and page selections that ExecuteCore is about to clear or replace,
 * and Undo removes the field's filters and puts those records back. When
 * ClearPivotFilterCommand.HasBaseField reports a base field, the base field and the page fields
 * sharing it are saved and restored as well. The table's MultipleFieldFilters option decides how
 * much is cleared before the new filter goes in.
 */
using static GrapeCity.Spreadsheet.Localization.Localizer;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

internal class PivotTableFilterCommand : PivotTableCommand
{
    private int _fieldIndex;

    private int _dataFieldIndex;

    private object _criterial1;

    private object _criterial2;

    /// <summary>
    /// Each saved filter is paired with its position in the table's filter list, which Undo passes
    /// back to AddFilterCore.
    /// </summary>
    private List<Tuple<int, PivotFilter>> _arrBackupAutoFilter;

    private List<Tuple<int, PivotFilter>> _arrBackupBaseFieldFilter;

    private PivotFilterType _type;

    /// <summary>
    /// Bit i set means field item i is shown. This stays null in the page-item constructor, so
    /// ExecuteCore then shows every item.
    /// </summary>
    private IndexBitmap _visibleItemsList;

    /// <summary>
    /// Field item visibility captured before execution; null unless SaveUndoStateCore took the
    /// branch that records it.
    /// </summary>
    private IndexBitmap _backVisibilities;

    /// <summary>
    /// The filter added by a typed execution; Undo removes it by reference.
    /// </summary>
    private PivotFilter _pivotFilter;

    private bool _wholeDays;

    /// <summary>
    /// A value outside the real filter types that marks a manual item selection; it is never passed
    /// to AddFilter.
    /// </summary>
    private const PivotFilterType MANUAL_TYPE = (PivotFilterType)(-1);

    private int _pageItemIndex;

    private bool _enableMultiplePageItems;

    private bool _oldEnableMultiplePageItems;

    /// <summary>
    /// Maps a page field position to the page item index it had before execution.
    /// </summary>
    private Dictionary<int, int> _dicOldPageItemIndex;

    /// <summary>
    /// Maps a field index to its visibility bitmap, for the base field and each page field sharing
    /// it.
    /// </summary>
    private Dictionary<int, IndexBitmap> _backBaseFieldVisibilities;

    public PivotTableFilterCommand(IPivotTable pivotTable, int fieldIndex, PivotFilterType type, object criteria1, object criteria2 = null, int dataFieldIndex = -1, bool wholeDays = false)
        : base(pivotTable)
    {
        _fieldIndex = fieldIndex;
        _type = type;
        _criterial1 = criteria1;
        _criterial2 = criteria2;
        _dataFieldIndex = dataFieldIndex;
        _wholeDays = wholeDays;
    }

    /// <summary>
    /// Shows exactly the items set in the bitmap; on a page field this also allows multiple page
    /// items and clears the single page selection.
    /// </summary>
    public PivotTableFilterCommand(IPivotTable pivotTable, int fieldIndex, IndexBitmap visibleItemsList)
        : base(pivotTable)
    {
        _fieldIndex = fieldIndex;
        _visibleItemsList = visibleItemsList;
        _type = MANUAL_TYPE;
        _dataFieldIndex = -1;
        _enableMultiplePageItems = true;
        _pageItemIndex = -1;
    }

    /// <summary>
    /// Builds the visible set from the header nodes that intersect each area of the range. Rows are
    /// matched for a row field and columns for any other orientation. Each matching node's item
    /// index is set in the bitmap.
    /// </summary>
    public PivotTableFilterCommand(IPivotTable pivotTable, int fieldIndex, IRange range)
        : base(pivotTable)
    {
        _fieldIndex = fieldIndex;
        _type = MANUAL_TYPE;
        _dataFieldIndex = -1;
        PivotField field = PivotTable.GetField(_fieldIndex);
        bool flag = field.Orientation == PivotFieldOrientation.Row;
        _visibleItemsList = new IndexBitmap();
        for (int i = 0; i < range.Areas.Count; i++)
        {
            Reference reference = ((GrapeCity.Spreadsheet.API.Range)range.Areas[i]).GetAccessibleRangeRef();
            PivotLayoutNode[] array = (flag ? PivotTable.Layout.FindIntersectHeadersNodeSibling(field, reference.Row, reference.Row2, isRowHeader: true) : PivotTable.Layout.FindIntersectHeadersNodeSibling(field, reference.Column, reference.Column2, isRowHeader: false));
            for (int j = 0; j < array.Length; j++)
            {
                _visibleItemsList.Set(array[j].ItemIndex);
            }
        }
    }

    /// <summary>
    /// Selects one page item by index; with no bitmap, ExecuteCore makes every item visible and
    /// stores visibleIndex as the page field's item index.
    /// </summary>
    public PivotTableFilterCommand(IPivotTable pivotTable, int fieldIndex, int visibleIndex)
        : base(pivotTable)
    {
        _fieldIndex = fieldIndex;
        _pageItemIndex = visibleIndex;
        _type = MANUAL_TYPE;
        _dataFieldIndex = -1;
        _enableMultiplePageItems = false;
    }

    /// <summary>
    /// Order matters here: the field's filters are removed first, then the old visibilities and
    /// saved filters are put back, and only then are the filter bitmap caches reset. Base-field
    /// state is restored before page selections and the multi-select flag.
    /// </summary>
    public override CommandResult Undo(bool fireEvent = true)
    {
        SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)PivotTable;
        PivotField field = spreadsheetPivotTable.GetFieldCore(_fieldIndex);
        spreadsheetPivotTable.RemoveFilters(field.FieldIndex, _dataFieldIndex != -1);
        if (_backVisibilities != null)
        {
            int fieldItemCount = field.GetFieldItemCount();
            for (int i = 0; i < fieldItemCount; i++)
            {
                field.SetVisible(i, _backVisibilities.Get(i));
            }
        }
        // The filter added by ExecuteCore may sit on the base field rather than this field, so it
        // is removed by reference as well.
        if (_pivotFilter != null)
        {
            spreadsheetPivotTable.RemoveFilterCore(_pivotFilter);
        }
        if (_arrBackupAutoFilter != null && _arrBackupAutoFilter.Count > 0)
        {
            for (int i = 0; i < _arrBackupAutoFilter.Count; i++)
            {
                PivotFilter pivotFilter = _arrBackupAutoFilter[i].Item2;
                spreadsheetPivotTable.AddFilterCore(ref pivotFilter, _arrBackupAutoFilter[i].Item1);
            }
        }
        field.ResetFilterIndexBitmapCache();
        bool hasBaseField = ClearPivotFilterCommand.HasBaseField(field, out var basefield);
        if (hasBaseField)
        {
            if (_backBaseFieldVisibilities != null)
            {
                foreach (KeyValuePair<int, IndexBitmap> backBaseFieldVisibility in _backBaseFieldVisibilities)
                {
                    PivotField fieldCore = spreadsheetPivotTable.GetFieldCore(backBaseFieldVisibility.Key);
                    int fieldItemCount = fieldCore.GetFieldItemCount();
                    IndexBitmap value = backBaseFieldVisibility.Value;
                    for (int i = 0; i < fieldItemCount; i++)
                    {
                        fieldCore.SetVisible(i, value.Get(i));
                    }
                    fieldCore.ResetFilterIndexBitmapCache();
                }
            }
            if (_arrBackupBaseFieldFilter != null && _arrBackupBaseFieldFilter.Count > 0)
            {
                for (int i = 0; i < _arrBackupBaseFieldFilter.Count; i++)
                {
                    PivotFilter pivotFilter2 = _arrBackupBaseFieldFilter[i].Item2;
                    spreadsheetPivotTable.AddFilterCore(ref pivotFilter2, _arrBackupBaseFieldFilter[i].Item1);
                }
            }
            basefield.ResetFilterIndexBitmapCache();
        }
        if (_dicOldPageItemIndex != null)
        {
            foreach (KeyValuePair<int, int> item in _dicOldPageItemIndex)
            {
                PivotPageField pageField = spreadsheetPivotTable.GetPageField(item.Key);
                pageField._itemIndex = item.Value;
            }
        }
        // Only a page field has its multiple-selection flag restored.
        if (field.Orientation == PivotFieldOrientation.Page)
        {
            field.MultipleItemSelectionAllowed = _oldEnableMultiplePageItems;
        }
        spreadsheetPivotTable.NotifyUI(true);
        OnStateChanged();
        return GetCommandResult(true);
    }

    protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
    {
        SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)PivotTable;
        PivotField field = spreadsheetPivotTable.GetFieldCore(_fieldIndex);
        bool hasBaseField = ClearPivotFilterCommand.HasBaseField(field, out PivotField basefield);
        // Typed filter path.
        if (_type != MANUAL_TYPE)
        {
            // Without MultipleFieldFilters all of the field's filters are cleared. If it has a
            // base field, the base field's filters are cleared too, and every page field built on
            // that same base field loses its page selection and manual filter.
            if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0)
            {
                ClearAllFilter(field);
                if (hasBaseField)
                {
                    ClearAllFilter(basefield);
                    int pageFieldCount = spreadsheetPivotTable.PageFieldCount;
                    if (pageFieldCount > 0)
                    {
                        for (int i = 0; i < pageFieldCount; i++)
                        {
                            PivotPageField pageField = spreadsheetPivotTable.GetPageField(i);
                            PivotField fieldCore = spreadsheetPivotTable.GetFieldCore(pageField.Field);
                            if (ClearPivotFilterCommand.HasBaseField(fieldCore, out var basefield2) && basefield2.FieldIndex == basefield.FieldIndex)
                            {
                                pageField._itemIndex = -1;
                                fieldCore.ClearManualFilter();
                            }
                        }
                    }
                }
            }
            else if (hasBaseField && _dataFieldIndex == -1)
            {
                basefield.ClearItemFilter(null);
            }
            else
            {
                field.ClearItemFilter(_dataFieldIndex == -1);
            }
            // A non-data filter on a field that has a base field is attached to the base field's
            // index instead of the field's own.
            if (hasBaseField && _dataFieldIndex == -1)
            {
                _pivotFilter = spreadsheetPivotTable.AddFilter(spreadsheetPivotTable.Worksheet, basefield.FieldIndex, _type, _dataFieldIndex, _criterial1, _criterial2, _wholeDays);
            }
            else
            {
                _pivotFilter = spreadsheetPivotTable.AddFilter(spreadsheetPivotTable.Worksheet, field.FieldIndex, _type, _dataFieldIndex, _criterial1, _criterial2, _wholeDays);
            }
            // A null filter makes the command report Failed.
            if (_pivotFilter == null)
            {
                commandResult = CommandResult.Failed;
                return;
            }
        }
        else
        {
            // Manual path: without MultipleFieldFilters, other filters on the field and the base
            // field's item filters are cleared before visibility is set.
            if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0)
            {
                ClearAllFilter(field);
                if (hasBaseField)
                {
                    basefield.ClearItemFilter(null);
                }
            }
            // No bitmap means every item is made visible.
            if (_visibleItemsList == null)
            {
                int fieldItemCount = field.GetDataFieldItemCount();
                bool visible = true;
                for (int i = 0; i < fieldItemCount; i++)
                {
                    field.SetVisible(i, visible);
                }
            }
            else
            {
                int fieldItemCount2 = field.GetDataFieldItemCount();
                for (int i = 0; i < fieldItemCount2; i++)
                {
                    field.SetVisible(i, _visibleItemsList.Get(i));
                }
            }
            // A page field allowing multiple items has its single selection set to -1; otherwise
            // the stored page item index becomes its selection.
            if (field.Orientation == PivotFieldOrientation.Page)
            {
                PivotPageField pageField = spreadsheetPivotTable.GetPageField(field.Position);
                field.MultipleItemSelectionAllowed = _enableMultiplePageItems;
                if (_enableMultiplePageItems)
                {
                    pageField._itemIndex = -1;
                }
                else
                {
                    pageField._itemIndex = _pageItemIndex;
                }
            }
        }
        // Cached filter bitmaps are cleared for the field's orientation before the UI is notified.
        spreadsheetPivotTable.ClearFilterIndexBitmapCacheData(field.Orientation);
        spreadsheetPivotTable.NotifyUI(true);
        OnStateChanged();
        commandResult = GetCommandResult();
    }

    public override string ToString()
    {
        return ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Filter", null);
    }

    /// <summary>
    /// Always reports success with no follow-up action on the command's worksheet, whether or not
    /// this is an undo.
    /// </summary>
    internal override CommandResult GetCommandResult(bool isUndo = false)
    {
        return new CommandResult(success: true, CommandActions.None, targetWorksheet, null);
    }

    private void ClearAllFilter(PivotField pivotField)
    {
        pivotField.ClearFilters(true);
    }

    /// <summary>
    /// Scans the filter list's backing array up to its logical size. Each filter's field is
    /// resolved through GetFieldCore and its FieldIndex compared with fieldIndex. The result lists
    /// (position, filter) pairs in list order and is empty when nothing matches.
    /// </summary>
    internal static List<Tuple<int, PivotFilter>> GetPivotFilters(PivotTable pivotTable, int fieldIndex)
    {
        PivotFilter[] innerArray = pivotTable.Filters._innerArray;
        List<Tuple<int, PivotFilter>> list = new List<Tuple<int, PivotFilter>>();
        for (int i = 0; i < pivotTable.Filters._size; i++)
        {
            PivotFilter pivotFilter = innerArray[i];
            if (pivotTable.GetFieldCore(pivotFilter.Field).FieldIndex == fieldIndex)
            {
                list.Add(Tuple.Create(i, pivotFilter));
            }
        }
        return list;
    }

    /// <summary>
    /// Mirrors ExecuteCore's branches so that whatever that method clears or replaces is recorded
    /// first.
    /// </summary>
    protected internal override void SaveUndoStateCore()
    {
        SpreadsheetPivotTable spreadsheetPivotTable = (SpreadsheetPivotTable)PivotTable;
        PivotField field = spreadsheetPivotTable.GetFieldCore(_fieldIndex);
        bool hasBaseField = ClearPivotFilterCommand.HasBaseField(field, out var basefield);
        if (hasBaseField)
        {
            // A manual change without MultipleFieldFilters clears the base field's item filters,
            // so its first label filter is saved.
            if (_type == MANUAL_TYPE)
            {
                if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0)
                {
                    BackupLabelFilter(spreadsheetPivotTable, basefield, ref _arrBackupBaseFieldFilter);
                }
            }
            else if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0)
            {
                List<Tuple<int, PivotFilter>> pivotFilters = GetPivotFilters(spreadsheetPivotTable, basefield.FieldIndex);
                int count = pivotFilters.Count;
                _arrBackupBaseFieldFilter = new List<Tuple<int, PivotFilter>>();
                for (int i = 0; i < count; i++)
                {
                    _arrBackupBaseFieldFilter.Add(Tuple.Create(pivotFilters[i].Item1, pivotFilters[i].Item2));
                }
                IndexBitmap fieldVisibilityBitmap = GetFieldVisibilityBitmap(basefield);
                _backBaseFieldVisibilities = new Dictionary<int, IndexBitmap>();
                _backBaseFieldVisibilities.Add(basefield.FieldIndex, fieldVisibilityBitmap);
                int pageFieldCount = spreadsheetPivotTable.PageFieldCount;
                if (pageFieldCount > 0)
                {
                    for (int i = 0; i < pageFieldCount; i++)
                    {
                        PivotPageField pageField = spreadsheetPivotTable.GetPageField(i);
                        PivotField fieldCore = spreadsheetPivotTable.GetFieldCore(pageField.Field);
                        if (ClearPivotFilterCommand.HasBaseField(fieldCore, out var basefield2) && basefield2.FieldIndex == basefield.FieldIndex)
                        {
                            if (_dicOldPageItemIndex == null)
                            {
                                _dicOldPageItemIndex = new Dictionary<int, int>();
                            }
                            _dicOldPageItemIndex.Add(pageField.Position, pageField._itemIndex);
                            _backBaseFieldVisibilities.Add(fieldCore.FieldIndex, GetFieldVisibilityBitmap(fieldCore));
                        }
                    }
                }
            }
            else if (_dataFieldIndex == -1)
            {
                BackupLabelFilter(spreadsheetPivotTable, basefield, ref _arrBackupBaseFieldFilter);
            }
        }
        List<Tuple<int, PivotFilter>> pivotFilters2 = GetPivotFilters(spreadsheetPivotTable, _fieldIndex);
        // With a single filter per field, or for a manual change, the field's whole visibility is
        // saved. Its filters are saved as well only when MultipleFieldFilters is off.
        if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0 || _type == MANUAL_TYPE)
        {
            if ((spreadsheetPivotTable.Options & PivotTableOptions.MultipleFieldFilters) == 0 && pivotFilters2 != null && pivotFilters2.Count > 0)
            {
                int count2 = pivotFilters2.Count;
                _arrBackupAutoFilter = new List<Tuple<int, PivotFilter>>();
                for (int i = 0; i < count2; i++)
                {
                    _arrBackupAutoFilter.Add(Tuple.Create(pivotFilters2[i].Item1, pivotFilters2[i].Item2));
                }
            }
            int fieldItemCount = field.GetFieldItemCount();
            _backVisibilities = new IndexBitmap();
            for (int i = 0; i < fieldItemCount; i++)
            {
                if (field.GetFieldItem(i).Visible)
                {
                    _backVisibilities.Set(i);
                }
            }
        }
        else
        {
            // With MultipleFieldFilters on a typed change, only the first filter of the same kind
            // is kept: one without a measure field for a label filter, one with a measure field
            // for a data filter.
            if (pivotFilters2 != null && pivotFilters2.Count > 0)
            {
                _arrBackupAutoFilter = new List<Tuple<int, PivotFilter>>();
                int count3 = pivotFilters2.Count;
                for (int i = 0; i < count3; i++)
                {
                    PivotFilter item = pivotFilters2[i].Item2;
                    if ((item._measureField == -1 && _dataFieldIndex == -1) || (item._measureField != -1 && _dataFieldIndex != -1))
                    {
                        _arrBackupAutoFilter.Add(Tuple.Create(pivotFilters2[i].Item1, pivotFilters2[i].Item2));
                        break;
                    }
                }
            }
        }
        // A manual change on a page field records its multi-select flag and page item index. A new
        // dictionary is created here.
        if (_type == MANUAL_TYPE && field.Orientation == PivotFieldOrientation.Page)
        {
            PivotPageField pageField = spreadsheetPivotTable.GetPageField(field.Position);
            _oldEnableMultiplePageItems = field.MultipleItemSelectionAllowed;
            _dicOldPageItemIndex = new Dictionary<int, int>();
            _dicOldPageItemIndex.Add(pageField.Position, pageField._itemIndex);
        }
    }

    /// <summary>
    /// Saves only the first filter on the base field without a measure field, into a fresh list.
    /// When there is none, the list passed in is left as it was, possibly null.
    /// </summary>
    private void BackupLabelFilter(SpreadsheetPivotTable pivotTable, PivotField baseField, ref List<Tuple<int, PivotFilter>> arrBackupBaseFieldFilter)
    {
        List<Tuple<int, PivotFilter>> pivotFilters = GetPivotFilters(pivotTable, baseField.FieldIndex);
        int count = pivotFilters.Count;
        for (int i = 0; i < count; i++)
        {
            PivotFilter item = pivotFilters[i].Item2;
            if (item._measureField < 0)
            {
                arrBackupBaseFieldFilter = new List<Tuple<int, PivotFilter>>();
                arrBackupBaseFieldFilter.Add(Tuple.Create(pivotFilters[i].Item1, pivotFilters[i].Item2));
                break;
            }
        }
    }

    /// <summary>
    /// Bit i is set when field item i is visible; a field with no items gives an empty bitmap.
    /// </summary>
    private static IndexBitmap GetFieldVisibilityBitmap(PivotField baseField)
    {
        int fieldItemCount = baseField.GetFieldItemCount();
        IndexBitmap indexBitmap = new IndexBitmap();
        for (int i = 0; i < fieldItemCount; i++)
        {
            if (baseField.GetFieldItem(i).Visible)
            {
                indexBitmap.Set(i);
            }
        }
        return indexBitmap;
    }
}
