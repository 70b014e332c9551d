using System;
using System.ComponentModel;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// Calculates a value in the <paramref name="setWorksheet"/> by changing the value in the <paramref name="changingWorksheet"/>.
    /// </summary>
    /// <seealso cref="GrapeCity.Spreadsheet.Analysis.GoalSeeker"/>
    /// <see cref="GrapeCity.Spreadsheet.Worksheet.GoalSeek(int, int , double , Worksheet , int , int )"/>
    /// <seealso cref="GrapeCity.Spreadsheet.Workbook.GoalSeek(int , int , double , Worksheet , int , int )"/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GoalSeekCommand : Command
    {
        /// <summary>
        /// The goal is fixed at construction, so redo searches for the same target again.
        /// </summary>
        private double _goal;
        private object _bakChangingCellValue;

        /// <summary>
        /// The worksheet which all data were changed or added.
        /// </summary>
        private protected IWorksheet _changingWorksheet;

        /// <summary>
        /// The row index of the cell that to be changed to meet the goal.
        /// </summary>
        private protected int _setRow;
        /// <summary>
        /// The column index of the cell that to be changed to meet the goal.
        /// </summary>
        private protected int _setColumn;
        /// <summary>
        /// The row index of the cell whose value is changed.
        /// </summary>
        private protected int _changinRow;
        /// <summary>
        /// The column index of the cell whose value is changed.
        /// </summary>
        private protected int _changingColumn;

        /// <summary>
        /// Initializes a new instance of the <see cref="GoalSeekCommand"/> class.
        /// </summary>
        /// <param name="setWorksheet">The worksheet which the cell that is changed to meet the goal locates.</param>
        /// <param name="setRow">The row index of the cell that is changed to meet the goal.</param>
        /// <param name="setColumn">The column index of the cell that is changed to meet the goal.</param>
        /// <param name="goal">The goal value.</param>
        /// <param name="changingWorksheet">The worksheet which the cell whose value is changed locates.</param>
        /// <param name="changingRow">The row index of the cell whose value is changed.</param>
        /// <param name="changingColumn">The column index of the cell whose value is changed.</param>
        public GoalSeekCommand(IWorksheet setWorksheet, int setRow, int setColumn, double goal,
            IWorksheet changingWorksheet, int changingRow, int changingColumn)
            : base((Worksheet)setWorksheet)
        {
            // When no changing sheet is given, the cell to change is taken to be on the same sheet
            // as the formula cell.
            _changingWorksheet = changingWorksheet ?? targetWorksheet;

            _goal = goal;
            _bakChangingCellValue = null;

            _setRow = setRow;
            _setColumn = setColumn;
            _changinRow = changingRow;
            _changingColumn = changingColumn;
        }

        /// <summary>
        /// Retrieves a string that represents the current <see cref="GoalSeekCommand"/>.
        /// </summary>
        /// <returns>A string that represents the current <see cref="GoalSeekCommand"/>.</returns>
        public override string ToString()
        {
            return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.GoalSeek", null);
        }

        /// <inheritdoc/>
        public override Command Clone()
        {
            // Clone returns the same instance, so copies share the backed-up value and any change
            // to one affects them all.
            return this;
        }

        internal protected override void SaveUndoStateCore()
        {
            // Only the changing cell's value is saved; GetValue returns a value, not a formula, so
            // undo writes back a constant.
            _bakChangingCellValue = _changingWorksheet.GetValue(_changinRow, _changingColumn);
        }

        /// <inheritdoc/>
        public override CommandResult Undo(bool fireEvent = true)
        {
            // Undo writes the saved value back through SetValue and reports success whatever the
            // outcome.
            _changingWorksheet.SetValue(_changinRow, _changingColumn, _bakChangingCellValue);
            return CommandResult.Succeed;

        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            // Cell change tracking is started before the search so that every cell the seeker
            // changes is reported, then stopped after it.
            bool enableValueChangedEvent
                = (_changingWorksheet.Workbook.WorkbookSet as WorkbookSet).IsCellValueChangedEventAvailable();
            if (enableValueChangedEvent)
            {
                (_changingWorksheet.Workbook.WorkbookSet as WorkbookSet).StartTrackingValueChangedCells();
            }
            var goalSeeker
                = new GrapeCity.Spreadsheet.Analysis.GoalSeeker(targetWorksheet, _setRow, _setColumn, _goal,
                                                                    _changingWorksheet as Worksheet, _changinRow, _changingColumn);
            // Whether a value was found is returned through _customData; Success is set to true
            // whether or not the search reached the goal (the last trial value stays: undo restores).
            bool value = goalSeeker.Find(false);
            commandResult._customData = value;
            commandResult.Success = true;
            var workbookSet = _changingWorksheet.Workbook.WorkbookSet as WorkbookSet;
            // Data-changed notifications to the UI are resumed only when a UI manager is attached.
            if (workbookSet._isUIManagerAttached)
            {
                workbookSet._uiManager.ResumeDataChanged(false, true, false);
            }
            if (enableValueChangedEvent)
            {
                (_changingWorksheet.Workbook.WorkbookSet as WorkbookSet).StopTrackingValueChangedCells();
            }
        }
    }
}
