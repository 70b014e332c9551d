/*
 * Handles the ribbon's cell, sheet, find and clear commands, and sets the enabled and visible
 * state of the Cells group and the insert drop-down items. Each Execute method takes the command
 * and a parameter and returns whether it did something. Many of them branch on CanMergeCells. When
 * it is set, they build a spreadsheet Command and run it through an UndoManager, so the change can
 * be undone. Otherwise they change the active SheetView directly, clear the undo/redo history and
 * raise a state-change notification. All members read shared state from spreadControl,
 * ActiveWorksheet, ActiveTable, ActivePivotTable and the IsReadOnlyMode flag.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.UndoRedo;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // 150's global Command would hide the spreadsheet's command class.
    using Command = GrapeCity.Spreadsheet.Commands.Command;

    /// <summary>
    /// Defines a RibbonBar user interface element.
    /// </summary>
    public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        #region _eventHandlers ...

        /// <summary>
        /// Returns at once while a cell is being edited. Otherwise it finds the group named "Cells"
        /// on the tab and shows it only when the workbook's styles are flattened. It then enables
        /// the button halves of the Delete and Insert split buttons from whether the matching
        /// command could run on the active worksheet.
        /// </summary>
        private void UpdateCellButtons(global::RibbonTabItem tab, ref StyleFormat s)
        {
            if (spreadControl.EditMode) return;
            var index = tab.Groups.IndexOf("Cells");
            if (index >= 0)
            {
                var worksheet = this.ActiveWorksheet;
                var group = tab.Groups[index];
                // The assignment sets Visible and tests the same value, so a group that was just
                // hidden gets no further updates.
                if (group.Visible = worksheet.Workbook.Styles.IsFlattenStyles)
                {
                    group.Enabled = true;
                    // True when the sheet has no protection; on a protected sheet both buttons are
                    // disabled without calling CanExecute.
                    bool protectionMode = worksheet.ProtectionMode == Spreadsheet.ProtectionMode.None;
                    var items = group.Items;
                    // The null shift values are passed by reference to CanExecute, which may fill
                    // them in; only the boolean results are used here.
                    InsertShiftDirection? insertShift = null;
                    DeleteShiftDirection? deleteShift = null;
                    (bool deleteCells, bool insertCells) = protectionMode ?
                        (DeleteCellsRangeCommand.CanExecute(worksheet, out _, ref deleteShift),
                        ClipboardInsertCommand.CanExecute(worksheet, out _, ref insertShift)) :
                        (false, false);
                    // The count is read once, so the loop runs over the items present when it
                    // started.
                    for (int i = 0, count = items.Count; i < count; i++)
                    {
                        var item = items[i];
                        switch (item.Name)
                        {
                            // Only ButtonEnabled is set, so the drop-down half of each split
                            // button keeps its own state; items with other names are left alone.
                            case "Delete":
                                ((global::SplitButton2)item).ButtonEnabled = deleteCells;
                                break;
                            case "Insert":
                                ((global::SplitButton2)item).ButtonEnabled = insertCells;
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts the queried result to a colour and applies it to every selected sheet as one
        /// SheetActionsCommand. The command runs through the control's undo manager, so the tab
        /// colour change can be undone.
        /// </summary>
        private void SetSheetTabColor(object sender, QueryValueEventArgs e)
        {
            var spread = spreadControl;
            var command = new SheetActionsCommand(spread.AsWorkbook().SelectedSheets, (Color)e.Result);
            spread.UndoManager.Execute(command);
        }

        /// <summary>
        /// Inserts cells, rows or columns at the selection and returns true only when an
        /// undo-manager command or action reports success.
        /// </summary>
        private bool ExecuteInsert(BuiltInCommands command, object parameter)
        {
            bool processed = false;
            if (CanMergeCells)
            {
                // EntireRow and EntireColumn build whole row or column insert commands; any other
                // direction builds a cell insert that shifts cells that way. The command runs on
                // the root workbook's undo manager, and its Success flag is returned.
                if (parameter is InsertShiftDirection moving)
                {
                    var spread = spreadControl;
                    var worksheet = ActiveWorksheet;
                    var workbook = spread.GetRootWorkbook();
                    var command1 = moving switch
                    {
                        InsertShiftDirection.EntireRow => ClipboardInsertCommand.InsertRows(worksheet),
                        InsertShiftDirection.EntireColumn => ClipboardInsertCommand.InsertColumns(worksheet),
                        _ => ClipboardInsertCommand.InsertCells(worksheet, 0, 0, worksheet, ManipulationOptions.All, false, moving, false),
                    };
                    processed = workbook.UndoManager.Execute(command1).Success;
                }
                else
                {
                    // With no direction given, the clipboard insert action runs through the
                    // control's undo manager and decides the result.
                    processed = spreadControl.UndoManager.Perform(UndoAction.CreateClipboardInsertAction());
                }
            }
            else
            {
                // This path edits the SheetView directly and records nothing in the undo history,
                // so the history is cleared afterwards.
                var sheetView = spreadControl.ActiveSheet;
                var selection = sheetView.GetSelection(0);
                // A selection row of -1 means the selection spans all rows, that is, whole columns
                // or the whole sheet.
                if (selection.Row == -1)
                {
                    var column = selection.Column;
                    if (column == -1)
                    {
                        // With both row and column at -1 and no direction in the parameter,
                        // columns are inserted.
                        var shifting = parameter is InsertShiftDirection direction ? direction : InsertShiftDirection.EntireColumn;
                        int count;
                        switch (shifting)
                        {
                            case InsertShiftDirection.EntireRow:
                                // Inside this branch the selection row is -1, so the count is the
                                // sheet's full row count; a count above 1073741823 leaves the
                                // sheet unchanged.
                                count = selection.Row < 0 ? sheetView.RowCount : selection.RowCount;
                                if (count > 1073741823) break;
                                // The clamps turn a -1 start into 0 and a zero count into 1. For
                                // example, row -1 with count 0 adds one row at index 0.
                                sheetView.AddRows(Math.Max(0, selection.Row), Math.Max(1, count));
                                break;
                            case InsertShiftDirection.EntireColumn:
                                count = selection.Column < 0 ? sheetView.ColumnCount : selection.ColumnCount;
                                if (count > 1073741823) break;
                                // The same clamping as for rows: an empty sheet with column -1
                                // still gets one column at index 0.
                                sheetView.AddColumns(Math.Max(0, selection.Column), Math.Max(1, count));
                                break;
                        }
                    }
                    else sheetView.AddColumns(selection.Column, selection.ColumnCount);
                }
                else
                {
                    // A real row start means whole rows or a block of cells; rows are added at the
                    // selection's first row, one per selected row.
                    var row = selection.Row;
                    if (row == -1) sheetView.RowCount = 0;
                    else sheetView.AddRows(selection.Row, selection.RowCount);
                }
                ClearUndoRedoHistory();
                // The row or column count changed, so the notification marks Dimensions and
                // combines it with a full update to redraw the whole view.
                var e = new WorksheetStateEventArgs();
                e.Dimensions = true;
                NotifyStateChange(WorksheetStateEventArgs.FullUpdateEventArgs.Combine(e));
            }
            // processed is set only by the undo-manager branches, so the direct-edit path returns
            // false.
            return processed;
        }

        /// <summary>
        /// Deletes the selection, either through undoable commands or by removing rows and columns
        /// on the SheetView, and returns whether anything ran.
        /// </summary>
        private bool ExecuteDelete(BuiltInCommands command, object parameter)
        {
            bool processed = false;
            if (CanMergeCells)
            {
                var spread = spreadControl;
                var worksheet = ActiveWorksheet;
                var workbook = spread.GetRootWorkbook();
                if (parameter is DeleteShiftDirection shifting)
                {
                    // A shift direction in the parameter builds a DeleteCellsRangeCommand on the
                    // root workbook's undo manager; the result is its Success flag.
                    processed = workbook.UndoManager.Execute(DeleteCellsRangeCommand.Create(worksheet, shifting)).Success;
                }
                else
                {
                    // Without a direction, the DeleteCells action from the control's action map is
                    // used; if the map has none, processed stays false.
                    var action = spread.GetActionMap().Get(SpreadActions.DeleteCells);
                    if (action != null) processed = workbook.UndoManager.Perform(action);
                }
            }
            else
            {
                var sheetView = ActiveSheetView;
                // Emptiness is recorded before the removal, so the notification choice below
                // covers a sheet that was empty as well as one that becomes empty.
                bool isEmpty = sheetView.RowCount == 0 || sheetView.ColumnCount == 0;
                var selection = sheetView.GetSelection(0);
                if (selection.Row == -1)
                {
                    var column = selection.Column;
                    if (column == -1)
                    {

                        // When the whole sheet is selected and no direction is given, every column
                        // is removed; EntireRow instead sets the row count to zero.
                        var shifting = parameter is DeleteShiftDirection direction ? direction : DeleteShiftDirection.EntireColumn;
                        switch (shifting)
                        {
                            case DeleteShiftDirection.EntireRow:
                                sheetView.RowCount = 0;
                                break;
                            case DeleteShiftDirection.EntireColumn:
                                sheetView.ColumnCount = 0;
                                break;
                        }

                    }
                    else sheetView.RemoveColumns(selection.Column, selection.ColumnCount);
                }
                else
                {
                    var row = selection.Row;
                    if (row == -1) sheetView.RowCount = 0;
                    else sheetView.RemoveRows(selection.Row, selection.RowCount);
                }
                // The direct path reports success after any removal, so the caller sees it as
                // handled.
                processed = true;
                ClearUndoRedoHistory();

                // A sheet that was or became empty in either dimension needs a dimension update.
                // Otherwise a full cell update flagged as a data change is enough.
                if (isEmpty || sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
                {
                    var e = new WorksheetStateEventArgs();
                    e.Dimensions = true;
                    NotifyStateChange(WorksheetStateEventArgs.FullUpdateEventArgs.Combine(e));
                }
                else
                {
                    var e = new CellStateEventArgs();
                    e.Combine(CellStateEventArgs.FullUpdateEventArgs);
                    e.DataChanged = true;
                    NotifyStateChange(e);
                }
            }
            return processed;
        }

        /// <summary>
        /// Adds a worksheet with a null name at the active sheet's index and activates it; it
        /// returns true.
        /// </summary>
        private bool ExecuteInsertSheet(BuiltInCommands command, object parameter)
        {
            var map = spreadControl.AsWorkbook();
            map.Worksheets.Add((string)null, ((Workbook)map).ActiveSheetIndex).Activate();
            return true;
        }

        private bool ExecuteEditSheetName(BuiltInCommands command, object parameter)
        {
            // Delegates to the built-in EditSheetName command with a null parameter on the
            // control.
            FarPoint.Win.Spread.Commands.BuiltInCommands.EditSheetName.Execute(null, spreadControl);
            return true;
        }

        private bool ExecuteMoveOrCopySheets(BuiltInCommands command, object parameter)
        {
            // Opens the built-in move-or-copy dialog on the control; the result is reported as
            // handled whatever the user chose.
            BuiltInDialogs.MoveOrCopySheets(spreadControl);
            return true;
        }

        private bool ExecuteUnhideSheets(BuiltInCommands command, object parameter)
        {
            // The ribbon state is refreshed only when the unhide dialog reports success; otherwise
            // the command returns false.
            if (BuiltInDialogs.UnhideSheets(spreadControl))
            {
                RefreshState(false);
                return true;
            }
            return false;
        }

        private bool ExecuteRowHeight(BuiltInCommands command, object parameter)
        {
            // Opens the built-in row height dialog; the command counts as handled even if it is
            // cancelled.
            BuiltInDialogs.RowHeight(spreadControl);
            return true;
        }

        private bool ExecuteColumnWidth(BuiltInCommands command, object parameter)
        {
            // Opens the built-in column width dialog; like the row height command, it returns
            // true.
            BuiltInDialogs.ColumnWidth(spreadControl);
            return true;
        }

        private bool ExecuteDefaultColumnWidth(BuiltInCommands command, object parameter)
        {
            // Opens the built-in default column width dialog and returns true.
            BuiltInDialogs.DefaultColumnWidth(spreadControl);
            return true;
        }

        private bool ExecuteSetCellLocked(BuiltInCommands command, object parameter)
        {
            // Starting from an empty StyleFormat means only the Locked flag is applied to the
            // selection. The parameter must be a boxed bool, or the cast throws.
            var f = StyleFormat.Empty;
            // Protection is read into a local, changed and assigned back, so the change reaches f
            // even if the property hands out a copy.
            var p = f.Protection;
            p.Locked = (bool)parameter;
            f.Protection = p;
            ApplyStyleFormat(ref f);
            return true;
        }

        /// <summary>
        /// Fills each selected range from its edge cells in the direction given by the parameter,
        /// which must be a Direction.
        /// </summary>
        private bool ExecuteFill(BuiltInCommands command, object parameter)
        {
            var drawingObject = ActiveWorksheet;
            // The selections are taken once and used by both paths.
            var selection = UIHelper.GetExecutionSelections(drawingObject);
            if (CanMergeCells)
            {
                // The undoable path runs a FillDirectionCommand through the control's undo manager
                // and returns its Success flag.
                var command1 = new FillDirectionCommand(drawingObject, selection, (Direction)parameter);
                return spreadControl.UndoManager.Execute(command1).Success;
            }
            else
            {
                var sheetView = spreadControl.ActiveSheet;
                var direction = (Direction)parameter;
                // Each range is first narrowed to its accessible part. The source row or column is
                // then copied across the rest of the range, so the fill count is the range size
                // minus one.
                void swapRowColumn()
                {
                    for (int i = 0; i < selection.Length; i++)
                    {
                        var item = selection[i];
                        // item is a copy of the array element, so narrowing it does not change the
                        // stored selection.
                        drawingObject.RefineAccessibleRangeReference(ref item);
                        int row;
                        int column;
                        int count1;
                        int count2;
                        switch (direction)
                        {
                            case Direction.Down:
                                // Down uses the top row as the source. For rows 2–5 and columns
                                // 1–3 it copies a 1×3 block into the next 3 rows.
                                row = item.Row;
                                column = item.Column;
                                count1 = item.ColumnCount;
                                count2 = item.RowCount - 1;
                                sheetView.FillRange(row, column, 1, count1, count2, FarPoint.Win.Spread.FillDirection.Down);
                                break;
                            case Direction.Right:
                                row = item.Row;
                                column = item.Column;
                                count1 = item.RowCount;
                                count2 = item.ColumnCount - 1;
                                sheetView.FillRange(row, column, count1, 1, count2, FarPoint.Win.Spread.FillDirection.Right);
                                break;
                            case Direction.Up:
                                // Up uses the bottom row (Row2) as the source and fills upward
                                // over the other rows.
                                row = item.Row2;
                                column = item.Column;
                                count1 = item.ColumnCount;
                                count2 = item.RowCount - 1;
                                sheetView.FillRange(row, column, 1, count1, count2, FarPoint.Win.Spread.FillDirection.Up);
                                break;
                            case Direction.Left:
                                // Left uses the rightmost column (Column2) as the source and fills
                                // across the other columns to its left.
                                row = item.Row;
                                column = item.Column2;
                                count1 = item.RowCount;
                                count2 = item.ColumnCount - 1;
                                sheetView.FillRange(row, column, count1, 1, count2, FarPoint.Win.Spread.FillDirection.Left);
                                break;
                        }
                        // The full update is raised once per range, inside the loop.
                        NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);
                    }
                }

                swapRowColumn();
                return true;

            }
        }

        /// <summary>
        /// Removes the selected text in the editing control.
        /// </summary> 
        private void ClearTextSelection(Control control)
        {
            // Rich text editors are tested first, so a control that is both takes the first
            // branch; any other control is left unchanged.
            if (control is IRichTextEditor richTextEditor)
            {
                richTextEditor.SelectedText = "";
            }
            else if (control is TextBoxBase textBoxBase)
            {
                textBoxBase.SelectedText = "";
            }
        }

        /// <summary>
        /// Clears whatever the clear command targets, in priority order: the formula bar text, then
        /// the in-cell editor, then drawing objects or windowless objects, and finally cell ranges.
        /// </summary>
        private bool ExecuteClear(BuiltInCommands command, object parameter)
        {
            // clear formulabar text.
            if (formulaBar != null && formulaBar.ContainsFocus)
            {
                // When the formula bar has focus, only its selected text is deleted, and focus
                // goes back to its editor.
                formulaBar.DeleteSelection();
                formulaBar.FocusEditor();
                return true;
            }

            // clear data in spread
            if (spreadControl.EditMode)
            {
                // In edit mode only the editor's selected text is cleared, and only if the editor
                // has focus. Otherwise nothing is cleared and false is returned.
                var editingControl = spreadControl.EditingControl;
                if (editingControl != null && editingControl.ContainsFocus)
                {
                    ClearTextSelection(editingControl);
                    return true;
                }
                return false;
            }

            var sheetView = spreadControl.ActiveSheet;
            var drawingObject = ActiveWorksheet;
            // When IsReadOnlyMode is set, the clear acts on shapes and windowless objects instead
            // of cells.
            bool shapeProcessing = IsReadOnlyMode;
            Command tmp_command = null;
            if (shapeProcessing)
            {
                // These are the drawing objects currently being processed on the worksheet's
                // shapes collection.
                var drawingObjects = ((WorksheetDrawing)((IWorksheet)drawingObject).Shapes).GetProcessingDrawingObjects();
                if (drawingObjects != null)
                {
                    // With a ManipulationOptions parameter, hyperlinks are cleared from a copy of
                    // all processing objects. Without one, a single object has its hyperlinks
                    // removed, and several objects build no command, so the method returns false.
                    if (parameter is ManipulationOptions)
                    {
                        tmp_command = new ShapeActionsCommand(GrapeCity.CalcEngine.ArrayHelper.Clone(drawingObjects, 0, drawingObjects.Length), ShapeActionsCommand.Actions.ClearHyperlinkFromDrawingObject);
                    }
                    else if (drawingObjects.Length == 1)
                    {
                        tmp_command = ShapeActionsCommand.RemoveHyperlinks(drawingObjects[0]);
                    }
                }
                else if (spreadControl.ActiveWindowlessObject != null) // it is not DrawingObject
                {
                    // A sticky note is cleared by removing the note from the cell it belongs to;
                    // any other windowless object is removed from the sheet by name.
                    if (spreadControl.ActiveWindowlessObject is StickyNoteCommentBase sticky)
                    {
                        int row = sheetView.GetNoteRowIndex(sticky);
                        int column = sheetView.GetNoteColumnIndex(sticky);
                        sheetView.Cells[row, column].Note = null;
                    }
                    else spreadControl.ActiveSheet.RemoveShape(spreadControl.ActiveWindowlessObject.Name);
                    // The object is deactivated and the method returns true; this change goes
                    // through no undo manager.
                    spreadControl.ActiveWindowlessObject = null;
                    return true;
                }
            }
            else
            {
                // The range the clear applies to, used by both the command path and the direct
                // path.
                var selection = drawingObject.GetAppliedRange();

                #region CommandManager
                if (CanMergeCells)
                {
                    if (parameter is ManipulationOptions option)
                    {
                        // A ManipulationOptions parameter becomes a RangeActionsCommand for that
                        // option; the two strings select hyperlink-only commands.
                        tmp_command = new RangeActionsCommand(drawingObject, selection, option);
                    }
                    else if ((string)parameter == "ClearHyperlinks")
                    {
                        tmp_command = RangeActionsCommand.ClearHyperlinks(drawingObject, selection);
                    }
                    else if ((string)parameter == "RemoveHyperlinks")
                    {
                        tmp_command = RangeActionsCommand.RemoveHyperlinks(drawingObject, selection);
                    }
                }
                #endregion

                #region DefaultManipulationOption
                else
                {
                    // The direct path casts the parameter to ManipulationOptions for each range;
                    // options other than the four handled cases leave the range unchanged.
                    foreach (var range in selection)
                    {
                        var option = (ManipulationOptions)parameter;
                        switch (option)
                        {
                            case ManipulationOptions.Formats:
                                {
                                    // The true flag limits ClearRange to formatting, unlike the
                                    // All case, which passes false.
                                    sheetView.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, true);
                                    break;
                                }
                            case ManipulationOptions.Notes:
                                {
                                    // The cell range from Row, Column to Row2, Column2 covers the
                                    // whole selected block, so every note in it is removed.
                                    sheetView.Cells[range.Row, range.Column, range.Row2, range.Column2].Note = null;
                                    break;
                                }
                            case ManipulationOptions.RemoveHyperlink:
                                {
                                    // Passing Hyperlinks as the copy option limits the clear to
                                    // hyperlinks.
                                    sheetView.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, false, ClipboardCopyOptions.Hyperlinks);
                                    break;
                                }
                            case ManipulationOptions.All: // ClearAll
                                {
                                    sheetView.ClearRange(range.Row, range.Column, range.RowCount, range.ColumnCount, false);
                                    break;
                                }
                        }
                    }
                    // The direct edits are not recorded in the undo history, so it is cleared, and
                    // the whole view is refreshed.
                    ClearUndoRedoHistory();
                    NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);
                    return true;
                }
                #endregion
            }
            // Execute
            if (tmp_command != null)
                return spreadControl.UndoManager.Execute(tmp_command).Success;
            return false;
        }

        private bool ExecuteAccountingFormat(BuiltInCommands command, object parameter)
        {
            // Applies the accounting number format through FormatCells and returns true.
            FormatCells.AccountingFormat(spreadControl);
            return true;
        }

        /// <summary>
        /// Picks the range to search for special cells and selects the matches. A single cell, an
        /// exact merged cell or an empty selection searches the whole sheet; a larger or
        /// multi-range selection searches only itself.
        /// </summary>
        private bool ExecuteSelectSpecialCells(BuiltInCommands command, object parameter)
        {
            var drawingObject = ActiveWorksheet;
            var workSheetView = drawingObject.View;
            bool selectAll;

            if (HasChartSwitchIcon)
            {
                // When HasChartSwitchIcon is set, the whole sheet is searched whatever is
                // selected.
                selectAll = true;
            }
            else
            {
                // x) No selected ranges.
                if (workSheetView.SelectionCount == 0)
                {
                    selectAll = true;
                }
                // 1) Single range selection
                else if (workSheetView.SelectionCount == 1)
                {
                    var sel = workSheetView.GetSelection(0);
                    // 1-1) Single cell or multi-cells
                    selectAll = sel.IsOneCell();
                    // 1-2) Check whether the selection is exactly a merged cell
                    if (!selectAll && drawingObject.LayoutManager.FindMergedCell(sel.Row, sel.Column, out var mergedRange))
                    {
                        // A selection equal to a merged block counts as one cell. For example,
                        // merged B2:C3 selected exactly searches the sheet, while B2:D3 searches
                        // only the selection.
                        selectAll = sel == mergedRange;
                    }
                }
                // 2) SelectionCount > 1;
                else
                {
                    selectAll = false;
                }
            }

            // The whole-sheet reference runs from 0,0 to the last row and column indexes.
            var refs = selectAll ?
                new Reference[] { new Reference(0, 0, drawingObject.RowCount - 1, drawingObject.ColumnCount - 1) } :
                UIHelper.GetExecutionSelections(drawingObject);

            var cellType = (SpecialCellType)parameter;
            // The parameter must be a SpecialCellType; a null result leaves the selection
            // unchanged.
            var targetCells = drawingObject.Range(refs).SpecialCells(cellType);
            if (targetCells != null)
            {
                targetCells.Select();

                // Selecting through the range object doesn't notify the ribbon here, so the
                // selection-changed handler is called directly with null arguments.
                OnSelectionChanged(spreadControl, null);
            }
            return true;
        }

        private bool ExecuteFind(BuiltInCommands command, object parameter)
        {
            // row, column positions before performing the Find dialog
            var worksheet = ActiveWorksheet;
            // The active cell is recorded before the find dialog so that a move made by the search
            // can be detected afterwards.
            worksheet.View.GetActiveCell(out var row, out var column);
            spreadControl.SearchWithDialog("");
            worksheet.View.GetActiveCell(out var row2, out var column2);
            // The view is refreshed only when the search moved the active cell.
            if (row != row2 || column != column2)
            {
                NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);
            }
            return true;
        }

        /// <summary>
        /// Shows the Go To dialog. On OK it parses the typed text as a name box reference relative
        /// to the active cell, then selects the ranges and scrolls to the first one. It returns
        /// true only when the ranges were accepted.
        /// </summary>
        private bool ExecuteGoTo(BuiltInCommands command, object parameter)
        {
            var dialog = (TextInput)BuiltInDialogs.GoTo(spreadControl);
            if (dialog.ShowDialog(spreadControl.TopLevelControl) == DialogResult.OK)
            {
                var worksheet = ActiveWorksheet;
                worksheet.View.GetActiveCell(out var row, out var column);
                if (UIHelper.TryGetNameBoxReference(worksheet, row, column, dialog.TextInputInputBox.Text, out var references))
                {
                    var ranges = new Reference[references.Length];
                    var reference = references[0];
                    // The first reference decides the target worksheet; every later reference must
                    // be on the same sheet.
                    worksheet = (Worksheet)reference.Worksheet;
                    ranges[0] = reference.Range;
                    var accessible = true;
                    for (var i = 1; i < references.Length; i++)
                    {
                        reference = references[i];
                        var range = reference.Range;
                        // A range is rejected only when it ends past the sheet in both rows and
                        // columns. On a 100-row, 50-column sheet, a range ending at row 120 and
                        // column 60 is rejected, while one ending at row 120 and column 10 is
                        // kept.
                        if (!ReferenceEquals(reference.Worksheet, worksheet) ||
                            range.Row2 >= worksheet.RowCount && range.Column2 >= worksheet.ColumnCount)
                        {
                            accessible = false;
                            break;
                        }
                        ranges[i] = range;
                    }
                    if (accessible)
                    {
                        // A hidden target sheet returns false without showing the error message.
                        if (worksheet.Visible != SheetVisibility.Visible) return false;
                        // The SheetView is found by the worksheet's name. Scrolling happens only
                        // when selecting succeeds, but accepted ranges return true either way.
                        if (SelectRanges(spreadControl.Sheets.Find(worksheet.Name), -1, -1, ranges))
                        {
                            var horizontal = spreadControl.GetActiveColumnViewportIndex();
                            var vertical = spreadControl.GetActiveRowViewportIndex();
                            // The first range's top-left cell is brought into view in the active
                            // row and column viewports at the nearest edge.
                            spreadControl.ShowCell(vertical, horizontal, ranges[0].Row, ranges[0].Column,
                                VerticalPosition.Nearest,
                                HorizontalPosition.Nearest);
                        }
                        return true;
                    }
                }

                // Unparsable text or an inaccessible range shows the localized error text with the
                // control's message box caption.
                var resStringManager = GetResourceManager();
                var strErrTitle = resStringManager.GetString("GoTo_ErrorText");
                var msgCaption = spreadControl.MessageBoxCaption;
                MessageBox.Show(strErrTitle, msgCaption);
            }
            return false;
        }

        /// <summary>
        /// Runs before the insert drop-down opens. The sender must be a SplitButton2. It sets each
        /// known item's state from protection, selection, pivot table and active table, and leaves
        /// items with unknown names untouched.
        /// </summary>
        private void UpdateMenuVisibility(object? sender, EventArgs e)
        {
            var worksheet = ActiveWorksheet;
            if (worksheet == null) return;
            var protectionMode = worksheet.ProtectionMode == Spreadsheet.ProtectionMode.None;
            var ribWorksheet = (global::SplitButton2)sender;
            var protectionWorkbook = worksheet.Workbook.Protection != Spreadsheet.ProtectionMode.None;
            var items = ribWorksheet.Items;
            for (int i = 0, count = items.Count; i < count; i++)
            {
                var item = items[i];
                InsertShiftDirection? insertShift;
                bool visible;
                bool enabled;
                switch (item.Name)
                {
                    case "InsertCells":
                        insertShift = null;
                        // Plain cell insert needs CanInsertCells and the command's own CanExecute;
                        // the null shift is passed by reference so CanExecute may fill it in.
                        SetItemEnabled(item, CanInsertCells(worksheet, insertShift) &&
                            ClipboardInsertCommand.CanExecute(worksheet, out _, ref insertShift));
                        break;
                    case "InsertSheetRows":
                        insertShift = InsertShiftDirection.EntireRow;
                        // Row insert also requires an unprotected sheet or a passing
                        // IsWorksheetLocked check with the lock value cast from HotLightState.
                        SetItemEnabled(item, CanInsertCells(worksheet, insertShift) && (protectionMode || IsWorksheetLocked(worksheet, (WorksheetLocks)HotLightState)) &&
                            ClipboardInsertCommand.CanExecute(worksheet, out _, ref insertShift));
                        break;
                    case "InsertSheetColumns":
                        insertShift = InsertShiftDirection.EntireColumn;
                        // Column insert uses the same checks, with the lock value cast from
                        // IconSize.
                        SetItemEnabled(item, CanInsertCells(worksheet, insertShift) && (protectionMode || IsWorksheetLocked(worksheet, (WorksheetLocks)IconSize)) &&
                            ClipboardInsertCommand.CanExecute(worksheet, out _, ref insertShift));
                        break;
                    case "InsertSheet":
                        // Adding sheets is disabled whenever the workbook has any protection.
                        SetItemEnabled(item, !protectionWorkbook);
                        break;
                    case "InsertTableRowAbove":
                        // Here the return value decides whether the item is shown and the out
                        // value whether it is enabled; a hidden item keeps its previous enabled
                        // state.
                        visible = CanInsertTableRange(worksheet, true, false, out enabled);
                        if (visible) SetItemEnabled(item, enabled);
                        item.Visible = visible;
                        break;
                    case "InsertTableRowBelow":
                        visible = CanInsertTableRange(worksheet, true, true, out enabled);
                        if (visible) SetItemEnabled(item, enabled);
                        item.Visible = visible;
                        break;
                    case "InsertTableColumnLeft":
                        visible = CanInsertTableRange(worksheet, false, false, out enabled);
                        if (visible) SetItemEnabled(item, enabled);
                        item.Visible = visible;
                        break;
                    case "InsertTableColumnRight":
                        visible = CanInsertTableRange(worksheet, false, true, out enabled);
                        if (visible) SetItemEnabled(item, enabled);
                        item.Visible = visible;
                        break;
                    case "TableSeparator":
                        // With a null position, CanInsertTableRange returns whether a table is
                        // active, so the separator shows only when table items may appear.
                        item.Visible = CanInsertTableRange(worksheet, true, null, out _);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns false on a protected sheet or in read-only mode. Otherwise it checks the last
        /// selection, or the active cell when nothing is selected, against the active pivot table.
        /// </summary>
        private bool CanInsertCells(Worksheet worksheet, InsertShiftDirection? insertShift)
        {
            var protectionMode = worksheet.ProtectionMode == Spreadsheet.ProtectionMode.None;
            if (!protectionMode || IsReadOnlyMode) return false;

            var pivotTable = ActivePivotTable;
            // Whole row or column inserts are blocked only when the selection starts strictly
            // inside the pivot's span. For pivot columns 3–8, a start at column 3 is allowed and
            // one at column 4 is refused.
            if (insertShift.HasValue)
            {
                switch (insertShift.Value)
                {
                    case InsertShiftDirection.EntireRow:
                    case InsertShiftDirection.EntireColumn:
                        if (pivotTable != null)
                        {
                            var selectionCount0 = worksheet.View.SelectionCount;
                            var reference0 = selectionCount0 > 0 ?
                                worksheet.View.GetSelection(selectionCount0 - 1) :
                                new Reference(worksheet.ActiveCell.Row, worksheet.ActiveCell.Column);
                            worksheet.RefineAccessibleRangeReference(ref reference0);
                            var tableRange0 = pivotTable.TableRange2;
                            if ((insertShift == InsertShiftDirection.EntireColumn && tableRange0.Column < reference0.Column && reference0.Column <= tableRange0.Column2) ||
                                (insertShift == InsertShiftDirection.EntireRow && tableRange0.Row < reference0.Row && reference0.Row <= tableRange0.Row2))
                            {
                                return false;
                            }
                        }
                        break;
                }
                // Any shift direction that passes the pivot check, including cell shifts, is
                // allowed.
                return true;
            }

            if (pivotTable != null)
            {
                var selectionCount1 = worksheet.View.SelectionCount;
                var reference1 = selectionCount1 > 0 ?
                    worksheet.View.GetSelection(selectionCount1 - 1) :
                    new Reference(worksheet.ActiveCell.Row, worksheet.ActiveCell.Column);
                worksheet.RefineAccessibleRangeReference(ref reference1);
                var tableRange1 = pivotTable.TableRange2;
                // A cell insert whose selection lies within the pivot's rows and starts at or
                // after its first column is allowed only if it reaches past the pivot's last
                // column. For pivot columns 2–6, a selection over columns 3–7 passes and one over
                // columns 3–5 fails.
                if (reference1.Row >= tableRange1.Row && reference1.Row2 <= tableRange1.Row2 && reference1.Column >= tableRange1.Column)
                {
                    return reference1.Column2 > tableRange1.Column2;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns whether an active table makes the item applicable, and sets visible to whether
        /// the insert can be offered. isRow selects rows or columns. after is null for the
        /// separator, false for above or left, and true for below or right.
        /// </summary>
        private bool CanInsertTableRange(IWorksheet worksheet, bool isRow, bool? after, out bool visible)
        {
            visible = false;
            var workSheetView = (Worksheet)worksheet;
            var selectionCount = workSheetView.View.SelectionCount;
            var tbl = ActiveTable;
            var hasTable = tbl != null;
            if (!hasTable) return false;
            var selection = worksheet.ActiveCell;
            if (selectionCount < 1 && selection == null) return false;
            // For the separator, only an active table plus a selection or active cell is required;
            // visible stays false.
            if (!after.HasValue) return hasTable;
            var moving = after.Value;
            var reference = selectionCount > 0 ?
                workSheetView.View.GetSelection(selectionCount - 1) :
                new Reference(selection.Row, selection.Column);
            // Zero selections are treated as one, so the active cell alone counts as a single-cell
            // selection.
            selectionCount = Math.Max(selectionCount, 1);
            var singleCell = selectionCount == 1;
            // The reference is narrowed to the accessible part of the sheet before it is compared
            // with the table.
            workSheetView.RefineAccessibleRangeReference(ref reference);
            var tableReference = tbl.Range;
            if (isRow)
            {
                if (moving)
                {
                    // Insert below needs the active cell on the last data row. For a table on rows
                    // 2–10, that is row 9 when a totals row is shown and row 10 otherwise.
                    hasTable = tbl.ShowTotals ? selection.Row == tableReference.Row2 - 1 : selection.Row == tableReference.Row2;
                    if (!hasTable)
                        return false;
                }

                switch (IsReadOnlyMode, singleCell)
                {
                    case (true, _):
                        visible = false;
                        break;
                    case (false, false):
                        {
                            // With several selections, each must lie in exactly one table, the
                            // active one, and leave room above; the first failure stops with
                            // visible false.
                            for (int i = 0; i < selectionCount; i++)
                            {
                                var selectedRange = workSheetView.View.GetSelection(i);
                                var tables = workSheetView.Tables.Query(selectedRange.Row, selectedRange.Column, selectedRange.Row2, selectedRange.Column2, true);
                                var isIntable = tables != null && tables.Length == 1 && ReferenceEquals(tables[0], this.ActiveTable);
                                if (!isIntable)
                                {
                                    visible = false;
                                    break;
                                }
                                visible = CanAddTableRowsAbove(worksheet, selectedRange, tableReference, tbl.ShowHeaders);
                                if (!visible) break;
                            }
                            break;
                        }
                    case (false, true):
                        visible = CanAddTableRowsAbove(worksheet, reference, tableReference, tbl.ShowHeaders);
                        break;
                }

            }
            else
            {
                if (moving)
                {
                    // Insert right needs the active cell in the table's last column.
                    hasTable = selection.Column == tableReference.Column2;
                    if (!hasTable)
                        return false;
                }

                switch (IsReadOnlyMode, singleCell)
                {
                    case (true, _):
                        visible = false;
                        break;
                    case (false, _):
                        // The column check needs a single cell whose rows are inside the table and
                        // which does not start left of the table. It also needs room: for a table
                        // ending at column 9 on a 16-column sheet, a one-column selection gives 1
                        // + 9 = 10 < 16.
                        var intable = (reference.Row >= tableReference.Row && !(reference.Row2 > tableReference.Row2));
                        var withStart = (reference.ColumnCount + tableReference.Column2 < workSheetView.ColumnCount);
                        visible = (singleCell && intable) && !(reference.Column < tableReference.Column) && withStart;
                        break;
                }
            }
            // By this point hasTable is true, so any applicable case returns true, and visible
            // alone decides whether the insert is offered.
            return hasTable;
        }

        /// <summary>
        /// True when the reference lies within the table's columns and starts below the table's
        /// first row, and past the header row when headers are shown. The reference's row count
        /// added to the table's last row must also stay below the sheet's row count. For a table on
        /// rows 3–20 with headers on a 100-row sheet, a two-row selection at row 4 passes, since 2
        /// + 20 = 22 &lt; 100, while one at row 3 fails.
        /// </summary>
        private bool CanAddTableRowsAbove(IWorksheet worksheet, Reference reference, Reference tableReference, bool showHeaders)
        {
            var startColumn = reference.Column >= tableReference.Column && !(reference.Column2 > tableReference.Column2);
            var startRow = reference.Row < tableReference.Row || showHeaders && reference.Row == tableReference.Row;
            var withStart = (reference.RowCount + tableReference.Row2 < worksheet.RowCount);
            return !startRow && startColumn && withStart;
        }

        #endregion
    }
}
