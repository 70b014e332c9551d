/*
 * Applies optional settings (name, subtotals, filter inclusion, layout, labels, blank rows, empty
 * items, number format) to one pivot field, and restores them on undo. A setting whose constructor
 * argument is null is left untouched by ExecuteCore. SaveUndoStateCore snapshots every setting
 * beforehand, and Undo writes all of them back, changed or not. BeforeExecute rejects subtotals
 * other than Sum or None when the cache holds calculated items. SetNumberFormat keeps the
 * workbook's shared number format table and the field's format id in step for both directions.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    internal class PivotFieldSettingsCommand : PivotTableCommand
    {
        /// <summary>
        /// Format code to apply; null leaves the field's format as it is.
        /// </summary>
        string _numberFormat;
        string _customName;
        /// <summary>
        /// Fields prefixed _bk hold the values captured by SaveUndoStateCore and written back by
        /// Undo.
        /// </summary>
        string _bkNumberFormat;
        string _bkCustomName;
        ConsolidationFunction? _subtotals;
        LayoutFormType? _layoutForm;

        /// <summary>
        /// Each null value means the matching setting is not changed.
        /// </summary>
        bool?   _includeNewItemsInFilter,
                _layoutCompactRow,
                _repeatLabels,
                _layoutBlankLine,
                _showAllItems;
        SubtotalLocationType? _layoutSubtotalLocation;
        int _fieldIndex;
        ConsolidationFunction _bkSubtotals;
        LayoutFormType _bkLayoutForm;
        bool _bkIncludeNewItemsInFilter,
             _bkLayoutCompactRow,
             _bkRepeatLabels,
             _bkLayoutBlankLine,
             _bkShowAllItems;
        /// <summary>
        /// Saved subtotal location written back by Undo.
        /// </summary>
        SubtotalLocationType _bkLayoutSubtotalLocation;

        /// <summary>
        /// Only fieldIndex is required; every other argument defaults to null, meaning no change.
        /// </summary>
        internal PivotFieldSettingsCommand(IPivotTable pivotTable,
             int fieldIndex, string customName = null, ConsolidationFunction? subtotals = null,
             bool?   includeNewItemsInFilter = null, LayoutFormType? layoutForm = null,
             bool?   layoutCompactRow = null, SubtotalLocationType? layoutSubtotalLocation = null,
             bool? repeatLabels = null, bool? layoutBlankLine = null, bool? showAllItems = null,
             string numberFormat = null)
            : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _customName = customName;
            _subtotals = subtotals;
            _includeNewItemsInFilter = includeNewItemsInFilter;
            _layoutForm = layoutForm;
            _layoutCompactRow = layoutCompactRow;
            _layoutSubtotalLocation = layoutSubtotalLocation;
            _repeatLabels = repeatLabels;
            _layoutBlankLine = layoutBlankLine;
            _showAllItems = showAllItems;
            _numberFormat = numberFormat;
        }

        protected internal override CommandResult BeforeExecute(bool redo)
        {
            if (_subtotals.HasValue)
            {
                var subtotal = _subtotals.Value;
                // Any subtotal except Sum or None is refused while the cache holds calculated
                // items, with a localized message in _customData.
                if (subtotal != ConsolidationFunction.Sum && subtotal != ConsolidationFunction.None && PivotTable.PivotCache.CalculatedItemCount > 0)
                {
                    var result = CommandResult.Failed;
                    result._customData = Localizer.Exceptions.GetLocalizedText("PivotTable.PivotField.CalculatedItemAndSubtotals");
                    return result;
                }
            }
            return base.BeforeExecute(redo);
        }

        protected internal override void SaveUndoStateCore()
        {
            // Every setting is captured, not just the ones being changed, so Undo can write all of
            // them back at once.
            var pivotField = PivotTable.GetFieldCore(_fieldIndex);
            _bkCustomName = pivotField.CustomName;
            _bkSubtotals = pivotField.Subtotals;
            _bkIncludeNewItemsInFilter = pivotField.IncludeNewItemsInFilter;
            // Only outline versus tabular is recorded; Undo turns it back into IsOutlineForm.
            _bkLayoutForm = pivotField.IsOutlineForm ? LayoutFormType.Outline : LayoutFormType.Tabular;
            _bkLayoutCompactRow = pivotField.IsCompactLayout;
            _bkLayoutSubtotalLocation = pivotField.LayoutSubtotalLocation;
            _bkRepeatLabels = pivotField.RepeatItemLabels;
            _bkLayoutBlankLine = pivotField.InsertBlankRow;
            _bkShowAllItems = pivotField.ShowItemWithNoData;

            var worksheet = ((SpreadsheetPivotTable)PivotTable).Worksheet;
            // int.MinValue marks a field with no format; the backup is then null, so Undo clears
            // the id again.
            _bkNumberFormat = pivotField.NumberFormatId == int.MinValue ? null : worksheet.Workbook._styles._workbookStyleStorage._numberFormats.Get(pivotField.NumberFormatId).FormatCode;
        }

        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pvField = PivotTable.GetFieldCore(_fieldIndex);
            // Each setting is applied only when it was supplied.
            if (_customName != null)
            {
                pvField.CustomName = _customName;
            }
            if (_subtotals.HasValue)
            {
                pvField.Subtotals = _subtotals.Value;
            }
            if (_includeNewItemsInFilter.HasValue)
            {
                pvField.IncludeNewItemsInFilter = _includeNewItemsInFilter.Value;
            }
            if (_layoutForm.HasValue)
            {
                pvField.IsOutlineForm = _layoutForm.Value == LayoutFormType.Outline;
            }
            if (_layoutCompactRow.HasValue)
            {
                pvField.IsCompactLayout = _layoutCompactRow.Value;
            }
            if (_layoutSubtotalLocation.HasValue)
            {
                pvField.LayoutSubtotalLocation = _layoutSubtotalLocation.Value;
            }
            if (_repeatLabels.HasValue)
            {
                pvField.RepeatItemLabels = _repeatLabels.Value;
            }
            if (_layoutBlankLine.HasValue)
            {
                pvField.InsertBlankRow = _layoutBlankLine.Value;
            }
            if (_showAllItems.HasValue)
            {
                pvField.ShowItemWithNoData = _showAllItems.Value;
            }

            var pivotTable = (SpreadsheetPivotTable)PivotTable;
            // A null format skips SetNumberFormat entirely, so the existing format and its table
            // entry stay as they are.
            if (_numberFormat != null)
            {
                SetNumberFormat(pvField, pivotTable.Worksheet, _numberFormat);
            }

            ((SpreadsheetPivotTable)PivotTable).NotifyUI(false);
            OnStateChanged();
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.ShowValuesAs.PivotTableFieldProperty");
        }

        /// <summary>
        /// Releases the field's current table entry, then interns the new format, so the count of 1
        /// added by Intern matches the 1 removed when the format is later replaced.
        /// </summary>
        void SetNumberFormat(PivotField pivotField, Worksheet worksheet, string value)
        {
            var numberFormats = worksheet.Workbook._styles._workbookStyleStorage._numberFormats;
            if (pivotField.NumberFormatId != int.MinValue)
            {
                numberFormats.Remove(pivotField.NumberFormatId, 1);
            }

            // A null value leaves the field with the int.MinValue "no format" marker after its old
            // entry is released.
            if (value == null)
            {
                pivotField.NumberFormatId = int.MinValue;
                return;
            }

            // A code that matches a built-in format keeps its built-in id; any other code becomes
            // a custom format.
            int builtInId = BuiltInNumberFormats.GetBuiltInId(value);
            NumberFormat nf = builtInId >= 0 ? new NumberFormat(builtInId, value) : new NumberFormat(value);

            pivotField.NumberFormatId = numberFormats.Intern(nf, 1);
        }

        /// <summary>
        /// Restores every saved setting. The number format is reset even if it was not changed,
        /// releasing the current entry and interning the saved one.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var pvField = PivotTable.GetFieldCore(_fieldIndex);
            pvField.CustomName = _bkCustomName;
            pvField.Subtotals = _bkSubtotals;
            pvField.IncludeNewItemsInFilter = _bkIncludeNewItemsInFilter;
            pvField.IsOutlineForm = _bkLayoutForm == LayoutFormType.Outline;
            pvField.IsCompactLayout = _bkLayoutCompactRow;
            pvField.LayoutSubtotalLocation = _bkLayoutSubtotalLocation;
            pvField.RepeatItemLabels = _bkRepeatLabels;
            pvField.InsertBlankRow = _bkLayoutBlankLine;
            pvField.ShowItemWithNoData = _bkShowAllItems;
            var pivotTable = (SpreadsheetPivotTable)PivotTable;
            SetNumberFormat(pvField, pivotTable.Worksheet, _bkNumberFormat);

            ((SpreadsheetPivotTable)PivotTable).NotifyUI(false);
            OnStateChanged();
            return CommandResult.Succeed;
        }
    }
}
