/*
 * Changes only the "show values as" calculation of one pivot data field as an undoable command,
 * with an optional number format and optional base field and item. SaveUndoStateCore backs up the
 * current values, ExecuteCore applies the new ones, and Undo restores the backup. Each step
 * fetches the field by index. The undo description comes from PivotDataFieldSettingsCommand's
 * calculation text helper.
 */
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class PivotValuesAsSettingsCommand : PivotTableCommand
    {
        private int _fieldIndex;
        private PivotFieldCalculation _calculation;
        private PivotFieldCalculation _bkCalculation;
        /// <summary>
        /// Null leaves the base field unchanged; null in _baseItem likewise leaves the base item
        /// alone.
        /// </summary>
        private int? _baseField;
        private int? _bkBaseField;
        private int? _baseItem;
        private int? _bkBaseItem;
        private NumberFormat _numberFormat;
        private NumberFormat _bkNumberFormat;

        internal PivotValuesAsSettingsCommand(IPivotTable pivotTable, int fieldIndex, PivotFieldCalculation calculation,
            NumberFormat numberFormat, int? baseField = null, int? baseItem = null) : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _calculation = calculation;
            _numberFormat = numberFormat;
            _baseField = baseField;
            _baseItem = baseItem;
        }

        internal protected override void SaveUndoStateCore()
        {
            var changedField = this.PivotTable.GetDataField(_fieldIndex);
            _bkCalculation = changedField.Calculation;
            // The current format is backed up only when a new format will be applied; an empty
            // backup tells Undo to leave formatting alone.
            _bkNumberFormat = _numberFormat.IsEmpty() ? NumberFormat.Empty :
                _workbook._styles._workbookStyleStorage._numberFormats.Get(changedField.NumberFormatId);
            _bkBaseField = changedField.BaseField;
            _bkBaseItem = changedField.BaseItem;
        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = PivotTable;
            var changedField = pivotTable.GetDataField(_fieldIndex);
            changedField.Calculation = _calculation;
            // An empty format keeps the field's current number format.
            if (!_numberFormat.IsEmpty())
                pivotTable.SetNumberFormat(changedField, _numberFormat);
            if (_baseField.HasValue)
                changedField.BaseField = _baseField.Value;
            if (_baseItem.HasValue)
                changedField.BaseItem = _baseItem.Value;
            OnStateChanged();
            pivotTable.NotifyUI(false);
        }

        public override string ToString()
        {
            // The description names the new calculation: the localized prefix followed by the
            // localized name of _calculation.
            return PivotDataFieldSettingsCommand.GetCalculationResourceText(_calculation);
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            field.Calculation = _bkCalculation;
            // Formatting is restored only when ExecuteCore applied a new format.
            if (!_bkNumberFormat.IsEmpty())
                pivotTable.SetNumberFormat(field, _bkNumberFormat);
            if (_bkBaseField.HasValue)
                pivotTable.GetDataField(_fieldIndex).BaseField = _bkBaseField.Value;
            if (_baseItem.HasValue)
                pivotTable.GetDataField(_fieldIndex).BaseItem = _bkBaseItem.Value;

            pivotTable.NotifyUI(false);
            OnStateChanged();
            return CommandResult.Succeed;
        }
    }
}
