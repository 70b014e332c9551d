/*
 * Sets or clears data validation on one or more worksheet ranges as a command. One constructor
 * builds a clear request; the other captures every rule setting. ExecuteCoreInternal either clears
 * the ranges or adds a new built-in rule, and copies the captured settings onto that rule only
 * after the add succeeds. When the active sheet is affected, it then either circles invalid cells
 * or asks the UI manager to refresh the active cell.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Represents a <see cref="Command"/> to set data validation.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public sealed class DataValidationCommand : MultiRangeCommand
    {
        /// <summary>
        /// These are the rule settings. They are used only on the non-clear path, and only after
        /// AddInternal has accepted the new rule.
        /// </summary>
        DataValidationType _type;
        DataValidationErrorStyle _errorStyle;
        DataValidationOperator _op;
        string _formula1;
        string _formula2;
        bool _ignoreBlank;
        bool _inCellDropdown;
        bool _showMessage;
        string _promptTitle;
        string _promptMessage;
        bool _showError;
        string _errorTitle;
        string _errorMessage;
        ImeMode _imeMode;
        /// <summary>
        /// Only the clear constructor sets this to true. The other constructor leaves it false, so
        /// execution adds a rule.
        /// </summary>
        bool _isClear;
        /// <summary>
        /// When true, the final UI step runs on the active sheet whatever the ranges are, and it
        /// circles invalid cells instead of refreshing the active cell.
        /// </summary>
        bool _showInvalidCells;
        int _contextRow;
        int _contextColumn;

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var worksheet = this.Worksheet as Worksheet;
            // The view's active cell is the context for both the containment test and the UI
            // refresh.
            worksheet._view.GetActiveCell(out var contextRow, out var contextColumn);
            var refs = GetReferences();
            // Without the circle option, a refresh is needed only when the active cell lies in a
            // target range. For example, active cell row 3, column 2 falls inside a range of rows
            // 0-9 and columns 0-4.
            bool shouldAutoHide = _showInvalidCells;
            if (!shouldAutoHide)
            {
                for (int i = 0; i < refs.Length; i++)
                {
                    if (refs[i].Contains(contextRow, contextColumn))
                    {
                        shouldAutoHide = true;
                        break;
                    }
                }
            }

            if (_isClear)
            {
                // The old rule must be read before Clear below removes it. A refresh is kept only
                // if the active cell had a list rule with an in-cell dropdown.
                if (shouldAutoHide && !_showInvalidCells)
                {
                    var dv = worksheet.DataValidations[contextRow, contextColumn] as BuiltInDataValidation;
                    shouldAutoHide = dv != null && dv.Type == DataValidationType.List && dv.InCellDropdown;
                }
                worksheet.DataValidations.Clear(refs);
            }
            else
            {
                BuiltInDataValidation dv = new BuiltInDataValidation(worksheet.DataValidations, _type, _errorStyle, _op)
                {
                    _refs = refs,
                    _rangeItems = null //try to release it during command execution
                };

                // Added as Command puts a saved rule back (replacing, not importing, priority
                // changed). The rule is filled in only if the add succeeds.
                bool added = worksheet.DataValidations.AddInternal(refs, dv, true, false, true);
                // The captured settings are applied only when the add succeeded.
                if (added)
                {
                    dv.IgnoreBlank = _ignoreBlank;
                    dv.InCellDropdown = _inCellDropdown;
                    dv.ShowInput = _showMessage;
                    dv.InputTitle = _promptTitle;
                    dv.InputMessage = _promptMessage;
                    dv.ShowError = _showError;
                    dv.ErrorTitle = _errorTitle;
                    dv.ErrorMessage = _errorMessage;
                    dv.IMEMode = _imeMode;
                    // Formulas are set last, after all the other properties, and are parsed in
                    // Auto mode.
                    dv.SetFormulas(_formula1, _formula2, ParseInputMode.Auto, -1, -1);
                }
                else if (!_showInvalidCells)
                {
                    shouldAutoHide = false;
                }
            }

            // Nothing on screen is touched when the command's worksheet is not the workbook's
            // active sheet.
            if (shouldAutoHide && worksheet == worksheet._workbook.ActiveSheet)
            {
                if (this._showInvalidCells)
                {
                    worksheet._dataValidations.CircleInvalid();
                }
                else
                {
                    //should notify data validation items changed, to hide all data validation items
                    worksheet.NotifyUIManager(contextRow, contextColumn, contextRow, contextColumn, ActionCategory.DataValidation, true, false);
                }
            }
        }

        protected internal override void SaveUndoStateCore()
        {
            //Nothing here, as current we have auto clear data validation circles for set/remove data validation
            //rules/applying to other sheet operations
            //so there is no need to do the backup for that.
        }

        /// <summary>
        /// This builds a clear request: execution removes the validation from every range in
        /// rangeRefs.
        /// </summary>
        public DataValidationCommand(Worksheet worksheet, Reference[] rangeRefs, bool showInvalidCells)
            : base(worksheet, rangeRefs)
        {
            _showInvalidCells = showInvalidCells;
            _isClear = true;
        }

        /// <summary>
        /// This captures a full rule definition for rangeRefs. _isClear keeps its default of false.
        /// </summary>
        public DataValidationCommand(Worksheet worksheet, int contextRow, int contextColumn,
            Reference[] rangeRefs, DataValidationType type,
            DataValidationErrorStyle errorStyle, DataValidationOperator @operator,
            string formula1, string formula2, bool ignoreBlank, bool inCellDropdown, bool showMessage,            
            string promptTitle, string promptMessage, bool showError, string errorTitle, string errorMessage, 
            ImeMode imeMode, bool showInvalidCells) : base(worksheet, rangeRefs)
        {
            _contextRow = contextRow;
            _contextColumn = contextColumn;
            _showInvalidCells = showInvalidCells;
            _type = type;
            _errorStyle = errorStyle;
            _op = @operator;
            _formula1 = formula1;
            _formula2 = formula2;
            _ignoreBlank = ignoreBlank;
            _inCellDropdown = inCellDropdown;
            _showMessage = showMessage;
            _promptTitle = promptTitle;
            _promptMessage = promptMessage;
            _showError = showError;
            _errorTitle = errorTitle;
            _errorMessage = errorMessage;
            _imeMode = imeMode;
        }
    }
}
