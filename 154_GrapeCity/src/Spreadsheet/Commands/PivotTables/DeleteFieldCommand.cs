/*
 * Removes one field from a pivot table area and puts it back on undo. The constructor resolves the
 * field at the given position right away and, when it is the data pseudo-field, copies the list of
 * data fields, since deleting it clears all of them. SaveUndoStateCore backs up what removal
 * discards: filters tied to data fields and, for a single data field, also its summation position
 * and the row and column fields sorted by it. Undo re-adds the field at its old position and then
 * replays the saved data fields, filters and sorts.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    internal class DeleteFieldCommand : PivotTableCommand
    {
        /// <summary>
        /// The removed page field object itself, re-added unchanged on undo.
        /// </summary>
        PivotPageField _pvPageField;
        
        PivotDataField _backupPivotDataField;
        /// <summary>
        /// Data fields in their original order, kept only when the deleted field is the data
        /// pseudo-field.
        /// </summary>
        List<PivotDataField> _pvDataFields;
        PivotFieldOrientation _orientation;
        int _position;
        int _fieldIndex;
        /// <summary>
        /// Pairs of index in the table's Filters array and filter, in ascending index order.
        /// </summary>
        List<Tuple<int, PivotFilter>> _arrBackupFilter;
        /// <summary>
        /// Position of the summation values field, or -1 when it is hidden.
        /// </summary>
        int _summationPos;
        /// <summary>
        /// Position and sort type of each row field sorted by the deleted data field; the column
        /// list does the same for column fields.
        /// </summary>
        DynamicArray<TupleCore<int, FieldSortType>> _rowSortByDataField;
        DynamicArray<TupleCore<int, FieldSortType>> _columnSortByDataField;

        /// <summary>
        /// Unlike a move, the field index is resolved here in the constructor, from the table as it
        /// is when the command is created.
        /// </summary>
        internal DeleteFieldCommand(IPivotTable pvTable, PivotFieldOrientation orientation, int position) : base(pvTable)
        {
            this._orientation = orientation;
            this._position = position;
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotField columnField = PivotTable.GetColumnField(_position);
                    _fieldIndex = columnField.FieldIndex;
                    break;
                case PivotFieldOrientation.Data:
                    PivotDataField dataField = PivotTable.GetDataField(_position);
                    _fieldIndex = dataField.DataFieldIndex;
                    break;
                case PivotFieldOrientation.Page:
                    PivotPageField pageField = PivotTable.GetPageField(_position);
                    _fieldIndex = pageField.Field;
                    _pvPageField = pageField;
                    break;
                case PivotFieldOrientation.Row:
                    PivotField rowField = PivotTable.GetRowField(_position);
                    _fieldIndex = rowField.FieldIndex;
                    break;
                default:
                    break;
            }
            // Deleting the data pseudo-field removes every data field, so they are copied now, in
            // order.
            if (_fieldIndex == (int)IndexItemType.Data)
            {
                _pvDataFields = new List<PivotDataField>();
                for (var i = 0; i < PivotTable.DataFieldCount; i++)
                {
                    _pvDataFields.Add(PivotTable.GetDataField(i));
                }
            }
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Pivot");
        }

        protected internal override void SaveUndoStateCore()
        {
            switch (this._orientation)
            {
                case PivotFieldOrientation.Row:
                case PivotFieldOrientation.Column:
                    if (this._fieldIndex != (int)IndexItemType.Data)
                    {
                        break;
                    }
                    // Filters are matched by measure field against every data field, because
                    // all data fields are removed along with the data pseudo-field.
                    this._arrBackupFilter = new List<Tuple<int, PivotFilter>>();
                    for (var i = 0; i < PivotTable.DataFieldCount; i++)
                    {
                        this._arrBackupFilter.AddRange(GetFilters(PivotTable, i));
                    }
                    // Sorting by Filters index restores the original order even though filters
                    // were gathered data field by data field.
                    this._arrBackupFilter.Sort((a, b) => a.Item1.CompareTo(b.Item1));
                    break;
                case PivotFieldOrientation.Data:
                    // For a data field the position is also the measure index that filters and
                    // sorts refer to.
                    var dataFieldIndex = this._position;
                    this._backupPivotDataField = PivotTable.GetDataField(dataFieldIndex);
                    this._summationPos = PivotTable.SummationValuesPivotField.Orientation == PivotFieldOrientation.Hidden ? -1 : PivotTable.SummationValuesPivotField.Position;
                    this._arrBackupFilter = GetFilters(PivotTable, _position);
                    var rowSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
                    var columnSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
                    var masterPivotTable = this.PivotTable;
                    // Only fields whose sort is driven by this data field are recorded, each with
                    // its sort type, so undo can sort them the same way again.
                    for (var i = 0; i < masterPivotTable.RowFieldCount; i++)
                    {
                        var field = masterPivotTable.GetRowField(i);
                        if (field.SortingFieldIndex() == dataFieldIndex)
                        {
                            rowSortByDataField.Add(new TupleCore<int, FieldSortType>(field.Position, field.SortType));
                        }
                    }
                    for (var i = 0; i < masterPivotTable.ColumnFieldCount; i++)
                    {
                        var field = masterPivotTable.GetColumnField(i);
                        if (field.SortingFieldIndex() == dataFieldIndex)
                        {
                            columnSortByDataField.Add(new TupleCore<int, FieldSortType>(field.Position, field.SortType));
                        }
                    }
                    this._rowSortByDataField = rowSortByDataField;
                    this._columnSortByDataField = columnSortByDataField;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Scans the table's Filters array and returns each filter whose measure field equals
        /// measureField, paired with its index; filters with a negative measure field never match a
        /// data field position of 0 or more. An empty array gives an empty list.
        /// </summary>
        internal static List<Tuple<int, PivotFilter>> GetFilters(PivotTable pivotTable, int measureField)
        {
            var filters = pivotTable.Filters;
            var result = new List<Tuple<int, PivotFilter>>();
            for (var i = 0; i < filters.Length; i++)
            {
                var filter = filters[i];
                if (filter._measureField == measureField)
                {
                    result.Add(new Tuple<int, PivotFilter>(i, filter));
                }
            }
            return result;
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var masterPivotTable = (SpreadsheetPivotTable)PivotTable;
            // ClearEmptyPivotTable runs before any field is added back.
            masterPivotTable.ClearEmptyPivotTable();
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotTable.AddColumnField(_fieldIndex, _position);
                    break;
                case PivotFieldOrientation.Data:
                    var pos = _position;
                    // The data field returns at its old position, and the summation values field
                    // goes back to its saved position (-1 when it was hidden).
                    masterPivotTable.AddDataField(_backupPivotDataField, pos, this._summationPos);
                    var count = _arrBackupFilter.Count;
                    for (var i = 0; i < count; i++)
                    {
                        var filter = this._arrBackupFilter[i].Item2;
                        masterPivotTable.AddFilterCore(ref filter, this._arrBackupFilter[i].Item1);
                    }
                    // The inner arrays are read directly, so each loop is bounded by its list's
                    // Length rather than the array size.
                    var rowSortByDataField = this._rowSortByDataField._innerArray;
                    var columnSortByDataField = this._columnSortByDataField._innerArray;

                    count = _rowSortByDataField.Length;
                    for (var i = 0; i < count; i++)
                    {
                        var item = rowSortByDataField[i];
                        // Each recorded field, found by its saved position, sorts again with its
                        // old sort type by the data field now back at pos.
                        masterPivotTable.GetRowField(item.Item1).AutoSort(item.Item2, pos);
                    }

                    count = _columnSortByDataField.Length;
                    for (var i = 0; i < count; i++)
                    {
                        var item = columnSortByDataField[i];
                        masterPivotTable.GetColumnField(item.Item1).AutoSort(item.Item2, pos);
                    }
                    break;
                case PivotFieldOrientation.Page:
                    PivotTable.AddPageField(_pvPageField, _position);
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.AddRowField(_fieldIndex, _position);
                    break;
                default:
                    break;
            }
            // For the data pseudo-field, the Row or Column branch above has already re-added it;
            // each data field then returns at its original index with -1 as the summation
            // position, followed by the saved filters.
            if (_fieldIndex == (int)IndexItemType.Data)
            {
                var count = _pvDataFields.Count;
                for (var i = 0; i < count; i++)
                {
                    PivotTable.AddDataField(_pvDataFields[i], i, -1);
                }
                count = _arrBackupFilter.Count;
                for (var i = 0; i < count; i++)
                {
                    var filter = this._arrBackupFilter[i].Item2;
                    masterPivotTable.AddFilterCore(ref filter, this._arrBackupFilter[i].Item1);
                }
            }
            PivotTable.NotifyUI(false);
            OnStateChanged();
            return GetCommandResult(true);
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            switch (_orientation)
            {
                case PivotFieldOrientation.Column:
                    PivotTable.RemoveColumnField(_fieldIndex);
                    break;
                case PivotFieldOrientation.Data:
                    // Value filters and sorts tied to this position are removed before the data
                    // field itself, while the position still names it.
                    PivotTable.RemoveValueFilters(_position);
                    PivotTable.RemoveSortValues(_position);
                    PivotDataField dataField = PivotTable.GetDataField(_position);
                    PivotTable.RemoveDataField(dataField);
                    break;
                case PivotFieldOrientation.Page:
                    PivotTable.RemovePageField(_position);
                    break;
                case PivotFieldOrientation.Row:
                    PivotTable.RemoveRowField(_fieldIndex);
                    break;
                default:
                    break;
            }
            // Removing the data pseudo-field from rows or columns also clears all data fields.
            if (_fieldIndex == (int)IndexItemType.Data)
            {
                PivotTable.ClearDataFields();
            }
            PivotTable.NotifyUI(false);
            OnStateChanged();
            // Execute reports GetCommandResult(false), while Undo returns GetCommandResult(true).
            commandResult = GetCommandResult(false);
        }
    }
}
