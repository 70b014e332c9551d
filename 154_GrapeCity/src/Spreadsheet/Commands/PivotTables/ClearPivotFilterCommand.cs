/*
 * Clears pivot table filters, either every filter in the table or those on one field, and restores
 * them on undo. The constructor turns an optional filter into _isValueFilter: null means every
 * filter on the field, true a value filter (one with a measure field of 0 or more) and false a
 * label filter. SaveUndoStateCore snapshots exactly what ExecuteCore will clear, with filters kept
 * in SortedDictionary order by the key GetPivotFilters returns, plus item visibility where the
 * clear touches it. Undo re-adds those filters with AddFilterCore and rewrites visibility. For
 * grouped fields, HasBaseField links the field to its base field, whose label filter is cleared
 * and restored along with it.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using static GrapeCity.Spreadsheet.Tables;
using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    internal class ClearPivotFilterCommand : PivotTableCommand
    {
        /// <summary>
        /// -1 means every field in the table; any other value is the single field whose filters are
        /// cleared.
        /// </summary>
        int _fieldIndex;
        /// <summary>
        /// Single-field filter backup, keyed by the index returned with each filter, so undo
        /// re-adds them in ascending key order.
        /// </summary>
        SortedDictionary<int, PivotFilter> _arrBackupFilters;
        /// <summary>
        /// Item visibility of the single field; captured only when all its filters are cleared, so
        /// undo leaves visibility alone after clearing just a value or label filter.
        /// </summary>
        IndexBitmap _backVisibilities;
        bool? _isValueFilter;
        /// <summary>
        /// True when the backup holds the base field's label filter, so Undo also resets the base
        /// field's filter cache.
        /// </summary>
        bool _hasChildFilter;
        /// <summary>
        /// Whole-table backups keyed by field index, filled only when _fieldIndex is -1.
        /// </summary>
        Dictionary<int, SortedDictionary<int, PivotFilter>> _filters;
        Dictionary<int, IndexBitmap> _visibilities;
        /// <summary>
        /// Selected item index of each page field, keyed by the page field's position.
        /// </summary>
        Dictionary<int, int> _dicOldPageItemIndex;
        public ClearPivotFilterCommand(IPivotTable pivotTable, int fieldIndex, PivotFilter pivotFilter) : base(pivotTable)
        {
            this._fieldIndex = fieldIndex;
            this._isValueFilter = pivotFilter == null ? null : (bool?)(pivotFilter._measureField >= 0);
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pvTable = PivotTable;
            if (_fieldIndex == -1)
            {
                pvTable.ClearFilters();
            }
            else
            {
                var field = pvTable.GetFieldCore(_fieldIndex);

                if (this._isValueFilter != null)
                {
                    // ClearItemFilter gets true for a label filter and false for a value filter;
                    // only the label case spreads to the base field.
                    var isRowOrColFilter = !this._isValueFilter.Value;
                    field.ClearItemFilter(isRowOrColFilter);

                    if (isRowOrColFilter && HasBaseField(field, out var baseField))
                    {
                        baseField?.ClearItemFilter(true);
                    }
                }
                else
                {
                    // With no filter given, every filter on the field is cleared, and the base
                    // field's label filter as well.
                    field.ClearFilters(true);

                    if (HasBaseField(field, out var baseField))
                    {
                        baseField?.ClearItemFilter(true);
                    }
                }
            }

            pvTable.NotifyUI(true);
            OnStateChanged();
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.SortFilter.Filter");
        }

        /// <summary>
        /// Finds the base field of a group field that has no mapping indexes. baseField is null,
        /// and the method returns false, when the field is not such a group field, its base index
        /// is -1, or the base index is the field itself.
        /// </summary>
        internal static bool HasBaseField(PivotField field, out PivotField baseField)
        {
            var cacheField = field.CacheField;
            if (cacheField != null &&
                cacheField.IsGroupField &&
                cacheField.GetMappingIndexes() == null)
            {
                var baseFirldIndex = cacheField.BaseField;
                baseField = baseFirldIndex == -1 || field.FieldIndex == baseFirldIndex ? null : field.PivotTable.GetFieldCore(baseFirldIndex);
            }
            else
            {
                baseField = null;
            }

            return baseField != null;
        }

        /// <summary>
        /// Collects all filters of a field plus, for a grouped field, only the first label filter
        /// of its base field. SortedDictionary.Add throws on a repeated key, so the keys from the
        /// two lists must differ.
        /// </summary>
        private SortedDictionary<int, PivotFilter> GetFilters(int fieldIndex)
        {
            var pivotTable = this.PivotTable;
            var field = pivotTable.GetFieldCore(fieldIndex);
            var result = new SortedDictionary<int, PivotFilter>();

            var filters = PivotTableFilterCommand.GetPivotFilters(pivotTable, fieldIndex);
            for (var i = 0; i < filters.Count; i++)
            {
                result.Add(filters[i].Item1, filters[i].Item2);
            }

            if (HasBaseField(field, out var baseField) && baseField != null)
            {
                filters = PivotTableFilterCommand.GetPivotFilters(pivotTable, baseField.FieldIndex);
                for (var i = 0; i < filters.Count; i++)
                {
                    if (filters[i].Item2._measureField < 0)
                    {
                        result.Add(filters[i].Item1, filters[i].Item2);
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Records each visible item's index as a set bit; a field with no items yields an empty
        /// bitmap.
        /// </summary>
        private IndexBitmap GetVisibilities(int fieldIndex)
        {
            var pivotTable = this.PivotTable;
            var field = pivotTable.GetFieldCore(fieldIndex);
            var fieldItemCount = field.GetFieldItemCount();
            var result = new IndexBitmap();
            for (var i = 0; i < fieldItemCount; i++)
            {
                if (field.GetFieldItem(i).Visible)
                {
                    result.Set(i);
                }
            }

            return result;
        }

        /// <summary>
        /// Restores one field from the whole-table backup; the dictionary indexers throw if
        /// SaveUndoStateCore stored nothing for this field index. Filters go back first in
        /// ascending key order, then item visibility, and both caches are reset last so the
        /// restored state is recomputed.
        /// </summary>
        private void UndoFilterState(int fieldIndex)
        {
            var pivotTable = this.PivotTable;
            var field = pivotTable.GetFieldCore(fieldIndex);

            var filters = this._filters[fieldIndex];
            if (filters != null)
            {
                foreach (var filter in filters)
                {
                    var pvFilter = filter.Value;
                    pivotTable.AddFilterCore(ref pvFilter, filter.Key);
                }
            }

            var bakVisibilities = this._visibilities[fieldIndex];
            if (bakVisibilities != null)
            {
                var fieldItemCount = field.GetFieldItemCount();
                for (var i = 0; i < fieldItemCount; i++)
                {
                    field.SetVisible(i, bakVisibilities.Get(i));
                }
            }

            field.ResetVisibleBitmap();
            field.ResetFilterIndexBitmapCache();
        }

        /// <summary>
        /// Saves state that matches what ExecuteCore will clear: the whole table for -1, only the
        /// matching filter for a value or label clear, or every filter and the visibility of the
        /// field when no filter was given.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            var pivotTable = this.PivotTable;

            if (this._fieldIndex == -1)
            {
                this._filters = new Dictionary<int, SortedDictionary<int, PivotFilter>>();
                this._visibilities = new Dictionary<int, IndexBitmap>();
                // Every field is saved, filtered or not, because Undo walks all fields and looks
                // each one up by index.
                for (var i = 0; i < pivotTable.FieldCount; i++)
                {
                    var fieldIndex = pivotTable.PivotFields[i].FieldIndex;
                    this._filters.Add(fieldIndex, GetFilters(fieldIndex));
                    this._visibilities.Add(fieldIndex, GetVisibilities(fieldIndex));
                }

                var pageFieldCount = pivotTable.PageFieldCount;
                if (pageFieldCount > 0)
                {
                    this._dicOldPageItemIndex = new Dictionary<int, int>();
                    for (var i = 0; i < pageFieldCount; i++)
                    {
                        var pageField = pivotTable.GetPageField(i);
                        var field = pivotTable.GetFieldCore(pageField.Field);
                        // Only the page field's item index is kept; Undo writes it back onto the
                        // page field found at the same position.
                        this._dicOldPageItemIndex.Add(pageField.Position, pageField._itemIndex);
                    }
                }
            }
            else
            {
                var field = pivotTable.GetFieldCore(_fieldIndex);
                var filters = PivotTableFilterCommand.GetPivotFilters(pivotTable, _fieldIndex);
                if (this._isValueFilter != null)
                {
                    if (filters != null)
                    {
                        for (var i = 0; i < filters.Count; i++)
                        {
                            // Only the first filter of the matching kind is backed up, and the
                            // dictionary is created at that point, so it stays null when the field
                            // has no such filter.
                            if ((filters[i].Item2._measureField >= 0) == this._isValueFilter.Value)
                            {
                                this._arrBackupFilters = new SortedDictionary<int, PivotFilter>();
                                this._arrBackupFilters.Add(filters[i].Item1, filters[i].Item2);
                                break;
                            }
                        }
                    }

                    // For a label filter on a grouped field, the base field's first label filter
                    // is added to the backup taken above. Undo then restores that filter and resets
                    // the base field's cache.
                    if (!this._isValueFilter.Value && HasBaseField(field, out var baseField))
                    {
                        filters = PivotTableFilterCommand.GetPivotFilters(pivotTable, baseField.FieldIndex);
                        for (var i = 0; i < filters.Count; i++)
                        {
                            if (filters[i].Item2._measureField < 0)
                            {
                                if (this._arrBackupFilters == null)
                                    this._arrBackupFilters = new SortedDictionary<int, PivotFilter>();
                                this._arrBackupFilters.Add(filters[i].Item1, filters[i].Item2);
                                this._hasChildFilter = true;
                                // Returning here stops at the base field's first label filter;
                                // _backVisibilities stays null on this path.
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // Clearing every filter on the field also changes visibility, so both filters
                    // and item visibility are kept.
                    this._arrBackupFilters = GetFilters(_fieldIndex);
                    this._backVisibilities = GetVisibilities(_fieldIndex);
                }
            }
        }

        /// <summary>
        /// 撤销“清除数据透视表筛选”命令。
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            // Writes the saved state back directly and returns success without going through the
            // base Undo.
            var masterPivotTable = (SpreadsheetPivotTable)PivotTable;
            if (_fieldIndex == -1)
            {
                for (var i = 0; i < masterPivotTable.FieldCount; i++)
                {
                    var fieldIndex = masterPivotTable.PivotFields[i].FieldIndex;
                    UndoFilterState(fieldIndex);
                }
                // Page item selections are written back after all fields are restored, each to the
                // page field found at its saved position.
                if (this._dicOldPageItemIndex != null)
                {
                    foreach (var item in this._dicOldPageItemIndex)
                    {
                        var pageField = masterPivotTable.GetPageField(item.Key);
                        pageField._itemIndex = item.Value;
                    }
                }
            }
            else
            {
                var field = masterPivotTable.GetFieldCore(_fieldIndex);

                if (_arrBackupFilters != null)
                {
                    foreach (var filter in _arrBackupFilters)
                    {
                        var pvFilter = filter.Value;
                        masterPivotTable.AddFilterCore(ref pvFilter, filter.Key);
                    }
                }

                if (_backVisibilities != null)
                {
                    var fieldItemCount = field.GetFieldItemCount();
                    for (var i = 0; i < fieldItemCount; i++)
                    {
                        field.SetVisible(i, _backVisibilities.Get(i));
                    }
                }

                // When the base field's label filter was restored, the base field's filter cache
                // is reset too; HasBaseField is called again only to get that field.
                if (_hasChildFilter)
                {
                    HasBaseField(field, out var baseField);
                    field.ResetVisibleBitmap();
                    baseField.ResetFilterIndexBitmapCache();
                }

                field.ResetVisibleBitmap();
                field.ResetFilterIndexBitmapCache();
            }

            // The UI is notified once, after every field has been restored.
            masterPivotTable.NotifyUI(false);
            OnStateChanged();
            return CommandResult.Succeed;
        }
    }
}
