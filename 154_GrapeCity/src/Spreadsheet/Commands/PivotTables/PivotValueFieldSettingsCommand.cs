/*
 * Applies a full set of value-field settings to one pivot data field as an undoable command:
 * custom name, summary function, calculation, base field and item, and number format.
 * SaveUndoStateCore reads the field's current values, ExecuteCore writes the new ones, and Undo
 * writes the saved ones back. Each step finds the field again by index. Function and calculation
 * are always written; name, base field, base item and number format are written only when
 * supplied.
 */
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class PivotValueFieldSettingsCommand : PivotTableCommand
    {
        private int _fieldIndex;
        private string _name;
        private string _bkName;
        private ConsolidationFunction _function;
        private ConsolidationFunction _bkFunction;
        private PivotFieldCalculation _calculation;
        private PivotFieldCalculation _bkCalculation;
        /// <summary>
        /// Null leaves the field's base field unchanged; null in _baseItem likewise leaves the base
        /// item alone.
        /// </summary>
        private int? _baseField;
        private int? _bkBaseField;
        private int? _baseItem;
        private int? _bkBaseItem;
        /// <summary>
        /// An empty format means keep the field's current format.
        /// </summary>
        private NumberFormat _numberFormat;
        private NumberFormat _bkNumberFormat;

        internal PivotValueFieldSettingsCommand(IPivotTable pivotTable, int fieldIndex, string customName, ConsolidationFunction function,
            PivotFieldCalculation calculation, NumberFormat numberFormat, int? baseField = null, int? baseItem = null) : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _name = customName;
            _function = function;
            _calculation = calculation;
            _baseField = baseField;
            _baseItem = baseItem;
            _numberFormat = numberFormat;
        }

        internal protected override void SaveUndoStateCore()
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            _bkName = field.Name;
            _bkFunction = field.Function;
            _bkCalculation = field.Calculation;
            _bkBaseField = field.BaseField;
            _bkBaseItem = field.BaseItem;
            // The old format is looked up in the workbook's number-format store only when a new
            // one will be set. Otherwise the backup stays empty, and Undo then skips formatting.
            if (!_numberFormat.IsEmpty())
                _bkNumberFormat = _workbook._styles._workbookStyleStorage._numberFormats.Get(field.NumberFormatId);
            else _bkNumberFormat = NumberFormat.Empty;
        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            // A null custom name keeps the existing name.
            if (_name != null)
                field.Name = _name;
            field.Function = _function;
            field.Calculation = _calculation;
            if (_baseField.HasValue)
                field.BaseField = _baseField.Value;
            if (_baseItem.HasValue)
                field.BaseItem = _baseItem.Value;
            // The format is set through the pivot table rather than on the field directly.
            if (!_numberFormat.IsEmpty())
                pivotTable.SetNumberFormat(field, _numberFormat);

            pivotTable.NotifyUI(false);
            OnStateChanged();
        }


        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.ShowValuesAs.PivotTableFieldProperty");
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            // The name is restored only when ExecuteCore replaced it.
            if (_name != null)
                field.Name = _bkName;
            // Function and calculation are restored unconditionally, matching ExecuteCore, which
            // always writes them.
            field.Function = _bkFunction;
            field.Calculation = _bkCalculation;
            if (_bkBaseField.HasValue)
                field.BaseField = _bkBaseField.Value;
            if (_baseItem.HasValue)
                field.BaseItem = _bkBaseItem.Value;
            // An empty backup means no format was applied, so none is restored.
            if (!_bkNumberFormat.IsEmpty())
                pivotTable.SetNumberFormat(field, _bkNumberFormat);

            pivotTable.NotifyUI(false);
            OnStateChanged();
            return CommandResult.Succeed;
        }
    }
}
