using GrapeCity.Spreadsheet.Drawing;
using UIActionCategory = GrapeCity.Spreadsheet.UI.ActionCategory;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using SR = GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings;

namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
	/// Represents the command which auto fills a range.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AutoFillCommand : RangeActionsCommand
	{
        private AutoFillType _type;
        private Reference _sourceRange;

        /// <summary>
        /// Creates a new instance of the <see cref="AutoFillCommand" /> class.
        /// </summary>
        public AutoFillCommand(Worksheet worksheet, Reference range, int row, int column, int row2, int column2, AutoFillType type)
            : base(worksheet, new Reference[] { new Reference(row, column, row2, column2) }, ManipulationOptions.All)
        {
            // _references[0] holds the whole fill range, and _sourceRange holds the cells being
            // repeated. FillFormats and the value types narrow the options. Any other type keeps
            // All.
            this.Action = Actions.Clear;
            this._type = type;
            _sourceRange = range;

            _addSelections = true;

            switch (type)
            {
                case AutoFillType.FillFormats:
                    this.ManipulationOptions = ManipulationOptions.Formats;
                    break;
                case AutoFillType.FillValues:
                case AutoFillType.LinearTrend:
                case AutoFillType.GrowthTrend:
                case AutoFillType.FillValueSeries:
                    this.ManipulationOptions = ManipulationOptions.Values | ManipulationOptions.Formats | ManipulationOptions.ValidatePivotTable;
                    break;
            }
        }

        /// <inheritdoc />
        public override string ToString()
        {
            return SR.GetLocalizedText("Action.Description.Range.AutoFill");
        }

        /// <summary>
        /// The fill range must share the source's columns and extend it up or down, or share its
        /// rows and extend it left or right. The result is the part of the fill range outside the
        /// source. For example, source rows 2-3 with fill rows 2-6 gives rows 4-6, and fill rows
        /// 0-3 gives rows 0-1. Anything else, including a fill range equal to the source, gives
        /// Empty.
        /// </summary>
        private Reference GetTargetRange(ref Reference sourceRange, int row, int column, int row2, int column2)
        {
            var targetRow = row2 - row + 1;
            var targetColumn = column2 - column + 1;
            if (sourceRange.Column == column && sourceRange.Column2 == column2)
            {
                if (sourceRange.Row == row)
                {
                    if (sourceRange.Row2 < row2)
                    {
                        var down = sourceRange.Row2 + 1;
                        return new Reference(down, column, down + targetRow - sourceRange.RowCount - 1
                            , column2);
                    }
                }
                else if (sourceRange.Row2 == row2 && sourceRange.Row > row)
                {
                    return new Reference(row, column, row + targetRow - sourceRange.RowCount - 1, column2);
                }
            }
            else
            {
                if (sourceRange.Row == row && sourceRange.Row2 == row2)
                {
                    if (sourceRange.Column == column)
                    {
                        if (sourceRange.Column2 < column2)
                        {
                            var right = sourceRange.Column2 + 1;
                            return new Reference(row, right, row2, right + targetColumn - sourceRange.ColumnCount - 1);
                        }
                    }
                    else if (sourceRange.Column2 == column2 && sourceRange.Column > column)
                    {
                        return new Reference(row, column, row2, column + targetColumn - sourceRange.ColumnCount - 1);
                    }
                }
            }
            return Reference.Empty;
        }

        private bool CanClearRange(Worksheet worksheet, ref Reference sourceRange, ref Reference targetRange, out string message)
        {
            message = null;
            ActionData actionData;
            if (!worksheet.IsValidToClear(targetRange.Row, targetRange.Column, targetRange.RowCount, targetRange.ColumnCount, (BaseManipulationOptions)ManipulationOptions, out actionData))
            {
                message = actionData.Result.Details;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The checks run before any change and in this order: empty target, locked cells under
        /// protection, clear validation, then pivot table overlap. Each failure returns with
        /// Success false and leaves the sheet unchanged.
        /// </summary>
        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var sourceRange = _references[0];
            var worksheet = targetWorksheet;
            var destRange = GetTargetRange(ref _sourceRange, sourceRange.Row, sourceRange.Column, sourceRange.Row2, sourceRange.Column2);
            if (destRange.IsEmpty())
            {
                commandResult.Success = false;
                return;
            }
            if (worksheet._protection._enabled && worksheet.ContainsLockedCell(destRange.Row, destRange.Column, destRange.Row2, destRange.Column2))
            {
                commandResult.Success = false;
                return;
            }
            string message;
            if (!CanClearRange(worksheet, ref _sourceRange, ref destRange, out message))
            {
                commandResult.Success = false;
                commandResult._customData = message;
                return;
            }
            int count;
            var observerData = worksheet._actionManager.QueryObjects<GrapeCity.Spreadsheet.PivotTables.PivotTable>(destRange.Row, destRange.Column, destRange.Row2, destRange.Column2, true, ActionObserverType.PivotTable, out count);
            if (count > 0)
            {
                commandResult.Success = false;
                commandResult._customData = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.ErrorAddRemoveIntersectedRange");
                return;
            }
            List<DrawingObject> newShapes;
            ((API.Range)worksheet.Range(_sourceRange)).AutoFillInternal(sourceRange.Row, sourceRange.Column, sourceRange.Row2, sourceRange.Column2, this._type, out newShapes);
            if (newShapes != null)
            {
                // Records the names of shapes created by the fill.
                _newShapes = new GrapeCity.CalcEngine.DynamicArray<string>(newShapes.Count);
                for (int i = 0; i != newShapes.Count; ++i)
                {
                    _newShapes.Add(newShapes[i]._cNvPr._name);
                }
            }
            // Rows are refitted only when the workbook's AutoRowHeight compatibility feature is
            // off.
            if (!worksheet.Workbook.CompatibleFeatures.AutoRowHeight)
            {
                worksheet.AutoFitRow(sourceRange.Row, sourceRange.Column, sourceRange.Row2, sourceRange.Column2, false, false);
            }

            // Selects the whole fill range, with the active cell clamped to row and column 0 or
            // more.
            commandResult.ActiveCell = new CellReference(Math.Max(0, sourceRange.Row), Math.Max(0, sourceRange.Column));
            commandResult.SetSelection(worksheet, sourceRange.Row, sourceRange.Column, sourceRange.RowCount, sourceRange.ColumnCount);
            commandResult.ActionCategory |= GrapeCity.Spreadsheet.UI.ActionCategory.Selection;
            commandResult.CommandAction |= CommandActions.Select;
            return;
        }

        /// <summary>
        /// Indicates whether the pivot table can be removed at the specified range.
        /// </summary>
        protected override bool CanRemovePivotTableAtTargetRange()
        {
            return false;
        }
    }
}
