/*
 * Auto-groups one pivot field and, on undo, rebuilds the whole pivot table from a full snapshot
 * rather than reversing the grouping. SaveUndoStateCore clones the pivot cache and every pivot
 * field, pairing each cloned field with the cloned cache field at the same index. It also records
 * the row, column, page and data fields in their current order. Undo copies the saved cache back
 * and clears the table's fields. It then adds the cloned fields as hidden and appends each area's
 * fields again in the saved order.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;

using System;

internal class AutoGroupCommand : PivotTableCommand
{
    int _fieldIndex;
    int[] _oldRowFields;
    int[] _oldColumnFields;
    List<PivotPageField> _listPageFields;
    List<PivotPageField> _listOldPageFields;
    List<PivotDataField> _listDataFields;
    List<PivotDataField> _listOldDataFields;
    List<PivotField> _listPivotFields;
    PivotCacheDefinition _pvCache;

    internal AutoGroupCommand(IPivotTable pvTable, int fieldIndex)
    : base(pvTable)
    {
        _fieldIndex = fieldIndex;
    }

    protected internal override void SaveUndoStateCore()
    {
        this._pvCache = ((SpreadsheetPivotCacheDefinition)PivotTable.PivotCache).Clone();
        this._listPivotFields = new List<PivotField>();
        for (int i = 0; i < PivotTable.PivotFields.Count; i++)
        {
            // Field i is bound to cache field i, so the pivot field order must match the cache
            // field order.
            this._listPivotFields.Add(PivotTable.PivotFields[i].CloneInternal(this._pvCache[i]));
        }

        int count;
        int[] array;
        (array, count) = PivotTable.GetRowFieldIndexes();
        this._oldRowFields = new int[count];
        Array.Copy(array, this._oldRowFields, count);
        (array, count) = PivotTable.GetColumnFieldIndexes();
        this._oldColumnFields = new int[count];
        Array.Copy(array, this._oldColumnFields, count);
        this._oldRowFields = (int[])this._oldRowFields.Clone();
        this._oldColumnFields = (int[])this._oldColumnFields.Clone();
        this._listOldPageFields = new List<PivotPageField>();
        for (int j = 0, pageFieldCount = PivotTable.PageFieldCount; j < pageFieldCount; ++j)
        {
            this._listOldPageFields.Add(PivotTable.GetPageField(j));
        }

        this._listOldDataFields = new List<PivotDataField>();
        for (int j = 0, dataFieldCount = PivotTable.DataFieldCount; j < dataFieldCount; j++)
        {
            this._listOldDataFields.Add(PivotTable.GetDataField(j));
        }

        base.SaveUndoStateCore();
    }

    public override CommandResult Undo(bool fireEvent = true)
    {
        // Cache contents are restored first, so the fields re-added below match the pre-grouping
        // cache.
        this.PivotTable.PivotCache.Clone(this._pvCache);
        this.PivotTable.ClearFields();
        this.PivotTable.PivotFields.RemoveCalculatedItems();
        for (int i = 0; i < _listPivotFields.Count; i++)
        {
            this.PivotTable.AddPivotField(this._listPivotFields[i]);
            // Each field starts hidden; the loops below then place it back into its area.
            this.PivotTable.PivotFields[i].Orientation = PivotFieldOrientation.Hidden;
        }

        for (int i = 0, count = _oldRowFields.Length; i < count; i++)
        {
            // Position -1 appends, so adding in saved order reproduces the original order.
            this.PivotTable.AddRowField(this._oldRowFields[i], -1);
        }

        for (int i = 0, count = _oldColumnFields.Length; i < count; i++)
        {
            this.PivotTable.AddColumnField(this._oldColumnFields[i], -1);
        }

        for (int i = 0, count = _listOldPageFields.Count; i < count; i++)
        {
            this.PivotTable.AddPageField(this._listOldPageFields[i], -1);
        }

        for (int i = 0, count = _listOldDataFields.Count; i < count; i++)
        {
            this.PivotTable.AddDataField(this._listOldDataFields[i], -1, -1, null);
        }

        this.PivotTable.NotifyUI(false);
        this.OnStateChanged();
        return base.Undo(fireEvent);
    }

    protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
    {
        PivotField field = PivotTable.PivotFields[_fieldIndex];
        // The state change is raised only when AutoGroup returns true; commandResult is left as
        // passed in.
        bool stop = PivotFieldImpl.AutoGroup(field);
        if (stop)
        {
            this.OnStateChanged();
        }
    }
}
