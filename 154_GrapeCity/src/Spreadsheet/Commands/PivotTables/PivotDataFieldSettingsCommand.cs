/*
 * Changes how one pivot data field is summarized or shown, as an undoable command.
 * SaveUndoStateCore snapshots the field's function, calculation, name and number format.
 * ExecuteCore then applies whichever of the optional function and calculation were given, after
 * deriving and applying a matching number format. Undo writes the saved number format back and
 * restores the function with its name, and the calculation, only for the parts the command set.
 * The snapshot must be taken before execution, or Undo has nothing to restore.
 */
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;
using System;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    class PivotDataFieldSettingsCommand : PivotTableCommand
    {
        private int _fieldIndex;
        /// <summary>
        /// Null means leave the field's function unchanged; null in _calculation likewise leaves
        /// the calculation alone.
        /// </summary>
        private ConsolidationFunction? _function;
        private ConsolidationFunction? _bkFunction;
        private PivotFieldCalculation? _calculation;
        private PivotFieldCalculation? _bkCalculation;
        private string _bkName;
        private string _bkNumberFormat;

        /// <summary>
        /// Only the index is stored, and each step looks the data field up again through
        /// GetDataField.
        /// </summary>
        internal PivotDataFieldSettingsCommand(IPivotTable pivotTable, int fieldIndex,
            ConsolidationFunction? function = null, PivotFieldCalculation? calculation = null) : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _function = function;
            _calculation = calculation;
        }

        internal protected override void SaveUndoStateCore()
        {
            var field = PivotTable.GetDataField(_fieldIndex);
            _bkFunction = field.Function;
            _bkCalculation = field.Calculation;
            _bkName = field.Name;
            // The number format is read through a PivotDataFieldImpl wrapper, the same wrapper
            // that ExecuteCore and Undo use to write it.
            var fieldImpl = new PivotDataFieldImpl(field, PivotTable);
            _bkNumberFormat = fieldImpl.NumberFormat;
        }

        internal protected override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            // The format is derived from the values the field will hold after this command. A
            // missing _function or _calculation falls back to the field's current one; for
            // example, a calculation given with a null function uses field.Function.
            var numberFormat = PivotTableHelper.GetUpdateNumberFormat(Workbook, ((IPivotTable)PivotTable).DataFields[field.Position],
                _calculation.HasValue ? _calculation.Value : field.Calculation, _function.HasValue ? _function.Value : field.Function);

            // An empty result leaves the existing number format in place.
            if (!numberFormat.IsEmpty())
            {
                var fieldImpl = new PivotDataFieldImpl(field, pivotTable);
                fieldImpl.SetNumberFormat(numberFormat.FormatCode);
            }

            // The field is renamed only when the function really changes, so applying the same
            // function again keeps a custom name.
            if (_function.HasValue && field.Function != _function.Value)
            {
                field.Function = _function.Value;
                // The name is generated after Function is set, so it reflects the new function.
                field.Name = PivotTableHelper.GenerateValueFieldCustomName((IPivotTable)PivotTable, field.Position, field.Function);
            }

            if (_calculation.HasValue)
                field.Calculation = _calculation.Value;

            pivotTable.NotifyUI(false);
            OnStateChanged();
        }

        /// <summary>
        /// Builds a description by appending the localized calculation name to the localized "show
        /// values as" prefix. The resource key for the name is the prefix key plus the enum
        /// member's name.
        /// </summary>
        internal static string GetCalculationResourceText(PivotFieldCalculation calculation)
        {
            var text = Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.ShowValuesAs");
            var name = Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.ShowValuesAs."
                + Enum.GetName(typeof(PivotFieldCalculation), calculation));
            return text + name;
        }

        public override string ToString()
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);
            // When both settings are present, the function description wins over the calculation
            // one.
            if (_function != null)
                return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.SummarizeValuesForPivotTable");
            if (_calculation != null)
                return GetCalculationResourceText(_calculation.Value);

            return base.ToString();
        }

        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTable = PivotTable;
            var field = pivotTable.GetDataField(_fieldIndex);

            // The number format is restored even when ExecuteCore left it unchanged.
            new PivotDataFieldImpl(field, pivotTable).SetNumberFormat(_bkNumberFormat);
            // Function and name come back together, matching how ExecuteCore changes them
            // together.
            if (_function.HasValue)
            {
                field.Function = _bkFunction.Value;
                field.Name = _bkName;
            }
            if (_calculation.HasValue)
                field.Calculation = _bkCalculation.Value;

            pivotTable.NotifyUI(false);
            OnStateChanged();
            return CommandResult.Succeed;
        }
    }
}
