/*
 * Keeps the ribbon's Delete, Format and Hide/Unhide menus in step with the active worksheet, and
 * runs the table, hide, font-size, merge and border commands behind them. The three Update
 * handlers take the menu as sender, walk its items by Name, and enable, show or relabel each one
 * from the workbook protection, sheet protection, edit mode, selection and active-table state.
 * Table insert/delete and hide/unhide are built as command objects and run through the spread
 * control's UndoManager, so each action is undoable and reports Success. Merging works directly on
 * the SheetView's span cells, and borders come either from a preset name or from the border editor
 * dialog; both finish by raising state notifications or auto-fitting rows.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.PivotTables;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.SpreadView;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win;
using GrapeCity.Common;
using C1.Win.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        #region UpdateDeleteCommands

        /// <summary>
        /// Refreshes the Delete split button's items; the sender must be the SplitButton2. There
        /// are two exclusive passes: one for a selection of drawing objects, one for a cell
        /// selection. Items whose names match no case in the cell pass keep whatever state they
        /// already had.
        /// </summary>
        void UpdateDeleteCommands(object sender, EventArgs e)
        {
            Worksheet sheet = this.ActiveWorksheet;
            if (sheet == null)
                return;

            // IsDrawingLocked has two roles here: it controls whether the table items are visible
            // in the drawing pass, and it gates DeleteCells in the cell pass.
            bool lockSheetCells = this.IsDrawingLocked;

            var ribbon = (SplitButton2)sender;
            bool visible;
            if (sheet.Drawing.ContainsSelectedDrawingObjects)
            {
                var groups = ribbon.Items;
                foreach (RibbonItem2 g in groups)
                {
                    switch (g.Name)
                    {
                        case "DeleteTableRow":
                        case "DeleteTableColumn":
                        case "TableSeparator":
                            // The chained assignment sets both the item's Visible flag and the
                            // local, so a hidden item skips the enable step.
                            g.Visible = visible = lockSheetCells;
                            if (!visible)
                                continue;
                            // When the table items are shown over a drawing selection, they are
                            // shown disabled whatever the table state.
                            g.Enabled = false;
                            continue;
                        case "DeleteSheet":
                            // With drawing objects selected, DeleteSheet is the only item that can
                            // be enabled, and only while the workbook's Protection is None.
                            g.Enabled = sheet.Workbook.Protection == ProtectionMode.None;
                            continue;
                        default:
                            // Every other item, including DeleteCells and the sheet row/column
                            // deletes, is disabled while drawings are selected.
                            g.Enabled = false;
                            continue;
                    }
                }
                // Returning here keeps the cell pass below from overwriting the drawing-pass
                // states.
                return;
            }

            Table activeTable = this.ActiveTable;
            bool existTable = activeTable != null;

            bool modifyTableRow;
            bool modifyTableColumn;
            // Fills one flag for row edits and one for column edits of the active table; they
            // drive only the two table delete items.
            GetTableModifyState(sheet, out modifyTableRow, out modifyTableColumn);

            var groups2 = ribbon.Items;
            foreach (RibbonItem2 g in groups2)
            {
                switch (g.Name)
                {
                    case "DeleteCells":
                        // DeleteCells needs three things: IsDrawingLocked, the split button's own
                        // ButtonEnabled, and no active pivot table.
                        this.SetItemEnabled(g, lockSheetCells && ribbon.ButtonEnabled && this.ActivePivotTable == null);
                        continue;
                    case "DeleteSheet":
                        var workbook = sheet.Workbook;
                        this.SetItemEnabled(g, this.IsWorkbookLocked(workbook, WorkbookLocks.Structure));
                        continue;
                    case "DeleteSheetRows":
                        // CanExecute takes the shift direction by ref and returns a reason as
                        // well; both are local and discarded, and only the bool is used.
                        DeleteShiftDirection? shiftDirection2 = DeleteShiftDirection.EntireRow;
                        string deleteCellsReason2;
                        // The && short-circuits, so CanExecute runs only when the DeleteRows lock
                        // check passes. DeleteSheetColumns below follows the same pattern with
                        // DeleteColumns and EntireColumn.
                        this.SetItemEnabled(g, this.IsWorksheetLocked(sheet, WorksheetLocks.DeleteRows) && DeleteCellsRangeCommand.CanExecute(sheet, out deleteCellsReason2, ref shiftDirection2));
                        continue;
                    case "DeleteSheetColumns":
                        DeleteShiftDirection? shiftDirection3 = DeleteShiftDirection.EntireColumn;
                        string deleteCellsReason3;
                        this.SetItemEnabled(g, this.IsWorksheetLocked(sheet, WorksheetLocks.DeleteColumns) && DeleteCellsRangeCommand.CanExecute(sheet, out deleteCellsReason3, ref shiftDirection3));
                        continue;
                    case "DeleteTableRow":
                        // The table delete items appear only when an active table exists; hidden
                        // items are not re-enabled.
                        g.Visible = visible = existTable;
                        if (!visible)
                            continue;
                        this.SetItemEnabled(g, modifyTableRow);
                        continue;
                    case "DeleteTableColumn":
                        g.Visible = visible = existTable;
                        if (!visible)
                            continue;
                        this.SetItemEnabled(g, modifyTableColumn);
                        continue;
                    case "TableSeparator":
                        // The separator before the table items shows and hides together with them.
                        g.Visible = existTable;
                        continue;
                }
            }
        }
        #endregion

        #region UpdateProtectionCommands
        /// <summary>
        /// Refreshes the Format menu; the sender must be a RibbonMenuItem. Despite their names,
        /// unlockingSheet is true when the workbook has protection and unLockingRange is true when
        /// the sheet has protection. Some cases also change an item's text, icons, CommandName and
        /// visibility, not just its enabled state.
        /// </summary>
        void UpdateProtectionCommands(object sender, EventArgs e)
        {
            Worksheet sheet = this.ActiveWorksheet;
            if (sheet == null)
                return;

            // This is the spread control's SheetView. The row and column size cases read its
            // active indices and its first selection from it.
            var selection = this.spreadControl.ActiveSheet;

            var ribbon = (RibbonMenuItem)sender;

            bool isEditMode = this.spreadControl.EditMode;

            bool unlockingSheet = !(sheet.Workbook.Protection == ProtectionMode.None);
            bool unLockingRange = !(sheet.ProtectionMode == ProtectionMode.None);

            // lockSheetCells is true outside read-only mode, and normalCell also requires
            // CanEditCells. protectCell comes from CanFormatAlignment and gates LockCell and
            // FormatCells.
            bool lockSheetCells = !this.IsReadOnlyMode;
            bool normalCell = lockSheetCells && this.CanEditCells;
            bool protectCell = this.CanFormatAlignment;

            // Format
            var groups = ribbon.Items;
            // An indexed loop is used because the FormatCells case has to reach groups[i - 1] to
            // toggle the separator before it.
            for (int i = 0, count = groups.Count; i < count; i++)
            {
                RibbonItem2 g = groups[i];
                switch (g.Name)
                {
                    case "ProtectSheet":
                        // ProtectSheet is disabled in edit mode and whenever more or fewer than
                        // one sheet is selected; grouping two tabs, for example, disables it.
                        this.SetItemEnabled(g, !isEditMode && (sheet.Workbook.SelectedSheets.Count == 1));
                        var resource = CreateRibbonResources();

                        var btnProtectSheet = (ButtonControl)g;
                        // The same ProtectSheet item is relabelled as Unprotect Sheet while the
                        // sheet's ProtectionMode is not None. Its Name is unchanged, so this case
                        // keeps handling it.
                        if (unLockingRange)
                        {
                            btnProtectSheet.Text = resource.GetString("Home.Cells.Format.UnprotectSheet.Text");
                            btnProtectSheet.ToolTip = resource.GetString("Home.Cells.Format.UnprotectSheet.ToolTip");
                        }
                        else
                        {
                            btnProtectSheet.Text = resource.GetString("Home.Cells.Format.ProtectSheet.Text");
                            btnProtectSheet.ToolTip = resource.GetString("Home.Cells.Format.ProtectSheet.ToolTip");
                        }
                        continue;
                    case "RenameSheet":
                    case "MoveOrCopySheet":
                        this.SetItemEnabled(g, !isEditMode && !unlockingSheet);
                        continue;
                    case "TabColor":
                        // A protected workbook disables TabColor and skips refreshing its check
                        // mark and color selector.
                        if (unlockingSheet)
                        {
                            this.SetItemEnabled(g, false);
                            continue;
                        }
                        this.SetItemEnabled(g, !isEditMode);
                        var tabColor = (DropDownBase)g;
                        bool empty = sheet.TabColor.IsEmpty();
                        // The NoColor entry is checked exactly when the sheet's tab color is
                        // empty.
                        this.SetItemCheckedByName(tabColor.Items, "NoColor", empty);
                        FarPoint.Win.Spread.Controls.ColorSetSelector selector = null;
                        // The color selector is the first item that is a RibbonControlHost2; its
                        // hosted control is cast to ColorSetSelector and shown the current tab
                        // color.
                        foreach (RibbonItem2 item in tabColor.Items)
                        {
                            var host = item as RibbonControlHost2;
                            if (host == null) continue;

                            selector = (FarPoint.Win.Spread.Controls.ColorSetSelector)host.Control;
                            break;
                        }
                        if (selector == null) continue;
                        selector.SelectedColor = sheet.TabColor;
                        continue;
                    case "FormatCells":
                        // The item's Tag holds the RibbonButton that serves three roles: Format
                        // Cells when not read-only, else Format Comment when comments can be
                        // inserted, else Format Control when AreAllShapesOfKind. Its text,
                        // tooltip, icons and CommandName are rewritten to the chosen role.
                        RibbonButton btn = (RibbonButton)g.Tag;
                        bool FormatCells = false;
                        if (lockSheetCells)
                        {
                            FormatCells = true;
                            this.SetItemEnabled(g, protectCell && this.IsWorksheetLocked(sheet, WorksheetLocks.FormatCells));

                            string formatCells = CreateRibbonResources().GetString("Home.Cells.Format.FormatCells.Text");
                            // Comparing the localized text makes the rewrite happen only when the
                            // role changes. Clearing the icons here lets the Count check below
                            // load the Format Cells icons again.
                            if (formatCells != btn.Text)
                            {
                                btn.Text = formatCells;
                                btn.ToolTip = CreateRibbonResources().GetString("Home.Cells.Format.FormatCells.ToolTip");
                                btn.IconSet.Clear();
                                btn.CommandName = "FormatCells";
                            }
                            // This also covers an icon set that started empty, not just one
                            // cleared by a role switch.
                            if (btn.IconSet.Count == 0)
                                btn.IconSet.AddAll(RibbonResourceManager.RibbonIcons.FormatCells);
                        }
                        else if (this.CanInsertComments)
                        {
                            FormatCells = true;
                            // CanInsertComments is already true on this branch, so only the
                            // Objects lock check decides enablement.
                            this.SetItemEnabled(g, this.CanInsertComments && this.IsWorksheetLocked(sheet, WorksheetLocks.Objects));

                            string formatComment = CreateRibbonResources().GetString("Home.Cells.Format.FormatComment.Text");
                            if (formatComment != btn.Text)
                            {
                                btn.Text = formatComment;
                                btn.ToolTip = CreateRibbonResources().GetString("Home.Cells.Format.FormatComment.ToolTip");
                                btn.IconSet.Clear();
                                btn.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ShapeFormatStyle);
                                btn.CommandName = "FormatComment";
                            }
                        }
                        else if (this.AreAllShapesOfKind)
                        {
                            FormatCells = true;
                            // Format Control is enabled only when exactly one shape is selected
                            // and the Objects lock check passes.
                            this.SetItemEnabled(g, this.IsWorksheetLocked(sheet, WorksheetLocks.Objects) && SelectedShapes.Count == 1);

                            string formatControl = CreateRibbonResources().GetString("Home.Cells.Format.FormatControl.Text");
                            if (formatControl != btn.Text)
                            {
                                btn.Text = formatControl;
                                btn.ToolTip = CreateRibbonResources().GetString("Home.Cells.Format.FormatControl.ToolTip");
                                btn.IconSet.Clear();
                                btn.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ShapeFormatStyle);
                                ((RibbonItem)g.Tag).CommandName = "FormatControl";
                            }
                        }

                        // When no role applies, FormatCells stays false and the item is hidden. A
                        // Separator2 directly before it follows its visibility, and both are
                        // touched only when the visibility actually changes.
                        if (FormatCells != g.Visible)
                        {
                            g.Visible = FormatCells;

                            // The first item has no predecessor, so there is no separator to
                            // toggle.
                            if (i <= 0) continue;

                            var grbFormatCommentOrControl = groups[i - 1] as Separator2;
                            if (grbFormatCommentOrControl == null) continue;
                            grbFormatCommentOrControl.Visible = FormatCells;
                        }
                        continue;
                    case "LockCell":
                        // LockCell's check mark is refreshed only when normalCell holds; otherwise
                        // it keeps its last checked state.
                        this.SetItemEnabled(g, !isEditMode && protectCell);
                        if (!normalCell)
                            continue;
                        // The check mirrors Protection.Locked of the active cell's style.
                        this.SetItemChecked(g, this.GetActiveCellStyle().Protection.Locked);
                        continue;
                    case "RowHeight":
                    case "AutoFitRowHeight":
                        {
                            // Row sizing needs editable cells, no edit mode and a passing
                            // FormatRows lock check. It then also needs an active row index of 0
                            // or more, or a first selection with rows.
                            bool res = normalCell && !isEditMode && this.IsWorksheetLocked(sheet, WorksheetLocks.FormatRows);
                            if (res)
                            {
                                res = selection.ActiveRowIndex >= 0 || selection.Models.Selection[0].RowCount > 0;
                            }
                            this.SetItemEnabled(g, res);
                            continue;
                        }
                    case "ColumnWidth":
                    case "AutoFitColumnWidth":
                        {
                            // This is the column counterpart of the row sizing check, using
                            // FormatColumns, the active column index and the first selection's
                            // ColumnCount.
                            bool res = normalCell && !isEditMode && this.IsWorksheetLocked(sheet, WorksheetLocks.FormatColumns);
                            if (res)
                            {
                                res = selection.ActiveColumnIndex >= 0 || selection.Models.Selection[0].ColumnCount > 0;
                            }
                            this.SetItemEnabled(g, res);
                            continue;
                        }

                    case "DefaultWidth":
                        // DefaultWidth also requires IsDrawingLocked, unlike the other column
                        // items.
                        this.SetItemEnabled(g, lockSheetCells && !isEditMode && this.IsDrawingLocked && this.IsWorksheetLocked(sheet, WorksheetLocks.FormatColumns));
                        continue;

                    case "HideUnhide":
                        // The HideUnhide entry depends on edit mode alone.
                        this.SetItemEnabled(g, !isEditMode);
                        continue;
                }
            }
        }
        #endregion

        #region UpdateHideCommands
        /// <summary>
        /// Refreshes the Hide/Unhide drop-down; the sender must be a DropDownBase. In this method
        /// normalCell holds IsDrawingLocked, not the CanEditCells test used in the Format menu.
        /// </summary>
        void UpdateHideCommands(object sender, EventArgs e)
        {
            Worksheet sheet = this.ActiveWorksheet;
            if (sheet == null) return;

            var ribbon = (DropDownBase)sender;

            bool unlockingSheet = !(sheet.Workbook.Protection == ProtectionMode.None);
            bool unLockingRange = !(sheet.ProtectionMode == ProtectionMode.None);

            bool normalCell = this.IsDrawingLocked;
            bool lockSheetCells = !this.IsReadOnlyMode;

            // Visiblity
            var groups = ribbon.Items;
            foreach (RibbonItem2 g in groups)
            {
                switch (g.Name)
                {
                    case "HideRows":
                    case "UnhideRows":
                        // When not read-only and IsDrawingLocked, a protected sheet defers to
                        // AllowFormattingRows and an unprotected sheet enables the item. For
                        // example, a protected sheet with AllowFormattingRows false disables both
                        // HideRows and UnhideRows. The column case below follows the same logic
                        // with AllowFormattingColumns.
                        this.SetItemEnabled(g, (lockSheetCells && normalCell) ? (unLockingRange ? sheet.Protection.AllowFormattingRows : true) : false);
                        continue;
                    case "HideColumns":
                    case "UnhideColumns":
                        this.SetItemEnabled(g, (lockSheetCells && normalCell) ? (unLockingRange ? sheet.Protection.AllowFormattingColumns : true) : false);
                        continue;
                    case "HideSheet":
                        // Hiding a sheet is disabled whenever the workbook has any protection.
                        this.SetItemEnabled(g, !unlockingSheet);
                        continue;
                    case "UnhideSheets":
                        if (unlockingSheet)
                        {
                            this.SetItemEnabled(g, false);
                            continue;
                        }

                        // Despite its name, hasVisible records whether at least one sheet is
                        // Hidden. Only SheetVisibility.Hidden counts, and the scan stops at the
                        // first one.
                        bool hasVisible = false;
                        foreach (ISheet item in sheet.Workbook.Sheets)
                        {
                            if (item.Visible != SheetVisibility.Hidden) continue;
                            hasVisible = true;
                            break;
                        }
                        this.SetItemEnabled(g, hasVisible);
                        continue;
                }
            }
        }
        #endregion

        #region SelectTableRowOrColumn
        /// <summary>
        /// Extends the selection within the table that holds the active cell, whose Table value is
        /// cast to Table. Each selection is clipped to the table range, then type 0
        /// (SelectTableRow) widens it to all table columns, type 1 narrows it to the data rows, and
        /// type 2 (Ctrl) takes all table rows. For a table on rows 2–10 with data rows 3–9, a
        /// clipped selection on rows 5–6 of one column becomes rows 3–9 for type 1 and rows 2–10
        /// for type 2. The method returns true in every case.
        /// </summary>
        private bool SelectTableRowOrColumn(BuiltInCommands commandName, object args)
        {
            Worksheet sheet = this.ActiveWorksheet;
            WorksheetView view = sheet.View;
            int selCount = view.SelectionCount;

            Table table = (Table)sheet.ActiveCell.Table;
            Reference tableRange = table.Range;
            int dataRowIndex = table.DataRow;

            List<Reference> list = new List<Reference>();

            int type;
            if (commandName == BuiltInCommands.SelectTableRow)
            {
                type = 0;
            }
            else
            {
                // Any args value other than a boxed true counts as Ctrl not pressed.
                bool isCtrlDown = args is bool && (bool)args;
                type = isCtrlDown ? 2 : 1;
            }

            for (int i = 0; i < selCount; i++)
            {
                // Selections outside the table intersect to empty and are dropped, not selected.
                Reference range = view.GetSelection(i).IntersectWith(ref tableRange);
                if (range.IsEmpty()) continue;
                switch (type)
                {
                    case 0:
                        range.Column = tableRange.Column;
                        range.Column2 = tableRange.Column2;
                        break;
                    case 1:
                        range.Row = dataRowIndex;
                        range.Row2 = table.DataRow2;
                        break;
                    default:
                        range.Row = tableRange.Row;
                        range.Row2 = tableRange.Row2;
                        break;
                }
                list.Add(range);
            }

            // All adjusted ranges are selected together as one multi-area selection, and a
            // full-update notification follows.
            sheet.Range(list.ToArray()).Select();
            this.NotifyStateChange(CellStateEventArgs.FullUpdateEventArgs);

            return true;
        }

        /// <summary>
        /// Builds one undoable table insert or delete and runs it through the UndoManager. With
        /// Ctrl (args is true), it inserts a single row or column after the table's end: a row when
        /// the command is InsertTableRow, otherwise a column. Without Ctrl, the selections become
        /// offsets relative to the table. Unknown commands return false without executing anything.
        /// </summary>
        private bool ExecuteTableAction(BuiltInCommands commandName, object args)
        {
            Worksheet sheet = this.ActiveWorksheet;

            bool byRow, delete;

            bool isCtrlDown = args is bool && (bool)args;

            Table table = this.ActiveTable;

            RangeActionsCommand command;

            int[] relativeIndexes, lengthes;
            int rangeCount;

            if (isCtrlDown)
            {
                delete = false;
                byRow = commandName == BuiltInCommands.InsertTableRow;

                rangeCount = 1;
                // The append offset is one past the last data row. With data rows 3–9, for
                // example, 9 - 3 + 1 = 7, the first row after the data; for columns it is the
                // table's ColumnCount.
                relativeIndexes = new int[] { byRow ? table.DataRow2 - table.DataRow + 1 : table.Range.ColumnCount };
                lengthes = new int[] { 1 };
            }
            else
            {
                // Row commands use every selection; each becomes a row offset from DataRow plus
                // its row count. Selecting rows 5–6 with DataRow 3, for example, gives offset 2
                // and length 2.
                var rangies = sheet.View.GetSelections(true);
                int rangiesLength = rangies.Length;
                rangeCount = rangiesLength;
                relativeIndexes = new int[rangeCount];
                lengthes = new int[rangeCount];

                switch (commandName)
                {
                    case BuiltInCommands.InsertTableRow:
                    case BuiltInCommands.DeleteTableRow:
                        byRow = true;
                        delete = commandName == BuiltInCommands.DeleteTableRow;
                        int index = 0;
                        int dataRow = table.DataRow;
                        for (; index < rangiesLength; index++)
                        {
                            Reference r = rangies[index];
                            relativeIndexes[index] = r.Row - dataRow;
                            lengthes[index] = r.RowCount;
                        }
                        break;
                    case BuiltInCommands.InsertTableColumn:
                    case BuiltInCommands.DeleteTableColumn:
                        byRow = false;
                        delete = commandName == BuiltInCommands.DeleteTableColumn;
                        // Column commands use only the first selection, measured from the table
                        // range's first column.
                        Reference range = rangies[0];
                        relativeIndexes[0] = range.Column - table.Range.Column;
                        lengthes[0] = range.ColumnCount;
                        break;
                    default:
                        return false;
                }
            }

            if (byRow)
            {
                if (delete)
                {
                    // Deleting a single block whose row count equals the whole table range's row
                    // count removes the table's whole range with an upward shift instead of a
                    // table row delete. The column branch below does the same with a left shift.
                    if (rangeCount == 1 && lengthes[0] == table.Range.RowCount)
                        command = DeleteCellsRangeCommand.Create(sheet,
                            DeleteShiftDirection.ShiftUp,
                            table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2);
                    else
                        command = TableActionsCommand.DeleteRows(table, relativeIndexes, lengthes);
                }
                else
                    command = TableActionsCommand.InsertRows(table, relativeIndexes, lengthes);
            }
            else
            {
                if (delete)
                {
                    if (rangeCount == 1 && lengthes[0] == table.Range.ColumnCount)
                        command = DeleteCellsRangeCommand.Create(sheet,
                            DeleteShiftDirection.ShiftToLeft,
                            table.Range.Row, table.Range.Column, table.Range.Row2, table.Range.Column2);
                    else
                        command = TableActionsCommand.DeleteColumns(table, relativeIndexes[0], lengthes[0]);
                }
                else
                    command = TableActionsCommand.InsertColumns(table, relativeIndexes[0], lengthes[0]);
            }

            // Running the command through the UndoManager puts it on the undo stack; its Success
            // becomes the handler's result.
            return this.spreadControl.UndoManager.Execute(command).Success;
        }
        #endregion

        #region HideUnhide

        /// <summary>
        /// Each hide/unhide handler ignores its arguments, builds a RowColumnActionsCommand for the
        /// active worksheet, and returns the UndoManager's Success.
        /// </summary>
        private bool ExecuteHideRows(BuiltInCommands commandName, object args) {
            return this.spreadControl.UndoManager.Execute(RowColumnActionsCommand.HideRows(this.ActiveWorksheet)).Success;
        }
        private bool ExecuteHideColumns(BuiltInCommands commandName, object args) {
            return this.spreadControl.UndoManager.Execute(RowColumnActionsCommand.HideColumns(this.ActiveWorksheet)).Success;
        }
        private bool ExecuteUnhideRows(BuiltInCommands commandName, object args) {
            return this.spreadControl.UndoManager.Execute(RowColumnActionsCommand.UnhideRows(this.ActiveWorksheet)).Success;
        }
        private bool ExecuteUnhideColumns(BuiltInCommands commandName, object args) {
            return this.spreadControl.UndoManager.Execute(RowColumnActionsCommand.UnhideColumns(this.ActiveWorksheet)).Success;
        }
        #endregion

        #region ChangeFontSize
        /// <summary>
        /// Grows or shrinks the font size one step. In edit mode it acts on the rich-text editor's
        /// selection; otherwise it acts on the active sheet's cells. When the editing control is
        /// not an IRichTextEditor, or the next size is NaN, nothing changes.
        /// </summary>
        void ChangeFontSize(bool increase)
        {
            if (this.spreadControl.EditMode)
            {
                var chile = this.spreadControl.EditingControl2 as IRichTextEditor;
                if (chile != null)
                {
                    var editing = chile.SelectionFont;
                    double fontSize = increase ? UIHelper.IncreaseFontSize(editing) : UIHelper.DecreaseFontSize(editing);
                    // A NaN from UIHelper means there is no next size in that direction.
                    if (!double.IsNaN(fontSize))
                    {
                        // The font passed to ApplyFont starts from Font.Empty and sets only the
                        // new Size.
                        editing = GrapeCity.Spreadsheet.Font.Empty;
                        editing.Size = fontSize;
                        chile.ApplyFont(editing, -1, -1);
                        return;
                    }
                }
            }
            else
            {
                // A style whose only set value is a font Size of 1 is passed along with the
                // increase flag; ApplyStyleFormatLegacy decides the resulting sizes.
                var styleformat = StyleFormat.Empty;
                var font = GrapeCity.Spreadsheet.Font.Empty;
                font.Size = 1d;
                styleformat.Font = font;
                BuiltInAction.ApplyStyleFormatLegacy(this.spreadControl.ActiveSheet, ref styleformat, increase);
            }
        }
        #endregion

        #region ToggleMergeCells
        /// <summary>
        /// When doit is true, merges one area into a span cell; otherwise removes spans. A merge
        /// needs zero or one selection: with none, it uses the active cell or the span already
        /// covering it; with more than one, it shows an error. It ends by raising MergedCells and,
        /// for unmerges or empty selections, a Selection notification.
        /// </summary>
        void ToggleMergeCells(bool doit)
        {
            var view = this.ActiveSheetView;
            int count = view.SelectionCount;

            if (doit)
            {
                int r2, c2, rc, cc;
                if (count == 1)
                {
                    CellRange selection = view.GetSelection(0);
                    r2 = selection.Row;
                    // A Row of -1 means whole columns are selected, so the span starts at row 0
                    // and covers view.RowCount rows. Column -1 below is handled the same way.
                    if (r2 == -1)
                    {
                        r2 = 0;
                        rc = view.RowCount;
                    }
                    else
                        rc = selection.RowCount;

                    c2 = selection.Column;
                    if (c2 == -1)
                    {
                        c2 = 0;
                        cc = view.ColumnCount;
                    }
                    else
                        cc = selection.ColumnCount;
                }
                else if (count == 0)
                {
                    r2 = view.ActiveRowIndex;
                    c2 = view.ActiveColumnIndex;
                    var spancell2 = view.GetSpanCell(r2, c2);
                    if (spancell2 != null)
                    {
                        rc = spancell2.RowCount;
                        cc = spancell2.ColumnCount;
                    }
                    else
                        rc = cc = 1;
                }
                else
                {
                    this.ShowSelectionError(GetResourceManager());
                    return;
                }

                // A non-positive size shows a range error. A 1×1 area adds no span, yet the
                // notifications below still fire.
                if (rc <= 0 || cc <= 0)
                {
                    this.ShowCellRangesError(GetResourceManager());
                }
                else if (rc != 1 || cc != 1)
                {
                    // For a selection at row 2, column 1, with 3 rows and 2 columns, this adds
                    // span (2, 1, 3, 2). The selection is then reset to that area with its
                    // top-left cell active.
                    view.AddSpanCell(r2, c2, rc, cc);
                    view.ClearSelection();

                    view.SetActiveCell(r2, c2);
                    view.AddSelection(r2, c2, rc, cc);
                }
            }
            else
            {
                if (count == 0)
                {
                    var r = view.ActiveRowIndex;
                    var c = view.ActiveColumnIndex;
                    // Without a selection, only the span at the active cell is removed, and that
                    // cell is selected.
                    view.RemoveSpanCell(r, c);
                    view.AddSelection(r, c, 1, 1);
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        var selection = view.GetSelection(i);

                        int r2start = selection.Row;
                        int r2end = r2start + selection.RowCount;
                        int c2start = selection.Column;
                        int c2end = c2start + selection.ColumnCount;

                        // Every cell of every selection is tried, so each span anchored in the
                        // selected area is removed.
                        for (int r = r2start; r < r2end; r++)
                        {
                            for (int c = c2start; c < c2end; c++)
                            {
                                view.RemoveSpanCell(r, c);
                            }
                        }
                    }
                }
            }

            var param = new CellStateEventArgs();
            param.MergedCells = true;
            this.NotifyStateChange(param);

            // Unmerging or merging from no selection changes the selection, so a Selection state
            // notification follows.
            if (doit == false || count == 0)
            {
                var wsParam = new WorksheetStateEventArgs();
                wsParam.Selection = true;
                this.NotifyStateChange(wsParam);
            }
        }

        #endregion

        #region ApplyBorder

        /// <summary>
        /// Turns a preset name into four border sides plus an sType string, then applies them to
        /// the single selection. sType and the sides are passed to ApplyRowBorders,
        /// ApplyColumnBorders or the ApplyBorder overload, depending on whether whole rows, whole
        /// columns or a cell block is selected. It returns false when there is not exactly one
        /// selection or the More dialog is cancelled; otherwise it returns true.
        /// </summary>
        bool ApplyBorder(object args)
        {
            ComplexBorderSide lb = null;
            ComplexBorderSide rb = null;
            ComplexBorderSide tb = null;
            ComplexBorderSide bb = null;
            CellRange sel1 = null;
            int count = 0;
            int i = 0;

            string sType = string.Empty;
            bool isMore = true;

            var myBorder = new ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.ThinLine);

            var noBorder = new ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.None);

            var thickBorder = new ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.ThickLine);
            var doubleBorder = new ComplexBorderSide(FarPoint.Win.ComplexBorderSideStyle.DoubleLine);
            // Sides start as the None-style border, so a preset sets only its own sides; "No"
            // instead sets all four sides to null.
            rb = noBorder;
            lb = noBorder;
            tb = noBorder;
            bb = noBorder;

            if (args is string)
            {
                switch ((args as string))
                {
                    case "Bottom":
                        sType = "Bottom";
                        bb = myBorder;
                        break;
                    case "Top":
                        sType = "Top";
                        tb = myBorder;
                        break;
                    case "Left":
                        sType = "Left";
                        lb = myBorder;
                        break;
                    case "Right":
                        sType = "Right";
                        rb = myBorder;
                        break;
                    case "No":
                        sType = "All";
                        lb = rb = tb = bb = null;
                        break;
                    case "All":
                        sType = "All";
                        lb = rb = tb = bb = myBorder;
                        break;
                    case "Outside":
                        sType = "Border";
                        lb = rb = tb = bb = myBorder;
                        break;
                    case "ThickOutside":
                        sType = "Border";
                        lb = rb = tb = bb = thickBorder;
                        break;
                    case "BottomDouble":
                        sType = "Bottom";
                        bb = doubleBorder;
                        break;
                    case "ThickBottom":
                        sType = "Bottom";
                        bb = thickBorder;
                        break;
                    case "TopBottom":
                        sType = "TopBottom";
                        tb = myBorder;
                        bb = myBorder;
                        break;
                    case "TopThickBottom":
                        sType = "TopBottom";
                        tb = myBorder;
                        bb = thickBorder;
                        break;
                    case "TopDoubleBottom":
                        sType = "TopBottom";
                        tb = myBorder;
                        bb = doubleBorder;
                        break;
                    // "More" requires exactly one selection and opens the border dialog. isMore
                    // takes the dialog's result, so a cancelled dialog skips the apply block
                    // below.
                    case "More":
                        count = this.spreadControl.ActiveSheet.SelectionCount;
                        if (count > 0 && count == 1)
                        {
                            isMore = this.ShowCellDialog();
                        }
                        else
                        {
                            this.ShowSelectionError(GetResourceManager());
                            return false;
                        }
                        break;
                    // Unknown names and non-string args leave sType empty and all sides at None,
                    // then continue into the apply block.
                    default:
                        break;
                }
            }

            if (isMore)
            {
                count = System.Convert.ToInt32(this.spreadControl.ActiveSheet.SelectionCount);
                // count > 0 && count == 1 reduces to exactly one selection, so the loop runs once.
                if (count > 0 && count == 1)
                {
                    bool isSet = false;
                    for (i = 0; i <= count - 1; i++)
                    {
                        sel1 = this.spreadControl.ActiveSheet.GetSelection(i);
                        // The selection is widened through ExpandMergedRange before applying the
                        // borders.
                        sel1 = ExpandMergedRange(sel1);
                        // A selection with both Row and Column at -1 applies nothing, and the
                        // method still returns true.
                        if (sel1.Column != -1 || sel1.Row != -1)
                        {
                            if (sel1.Column == -1)
                            {
                                ApplyRowBorders(sel1, sType, lb, rb, tb, bb);
                                if (!isSet)
                                    isSet = true;
                            }
                            else if (sel1.Row == -1)
                            {
                                ApplyColumnBorders(sel1, sType, lb, rb, tb, bb);
                                if (!isSet)
                                    isSet = true;
                            }
                            else
                            {
                                ApplyBorder(sel1, sType, lb, rb, tb, bb);
                                if (!isSet)
                                    isSet = true;
                            }
                        }
                    }
                    if (isSet)
                    {
                        // Rows are auto-fitted only when a border was actually applied.
                        AutoFitRows(null);
                    }
                }
                else
                {
                    this.ShowSelectionError(GetResourceManager());
                    return false;
                }
            }

            return isMore;
        }

        /// <summary>
        /// Opens the border editor for the last selection, or for the active cell when nothing is
        /// selected. Any cell edit is stopped first. It returns true only when the dialog returns
        /// OK, after auto-fitting rows.
        /// </summary>
        bool ShowCellDialog()
        {
            if (this.spreadControl.EditMode)
                this.spreadControl.StopCellEditing();

            BorderEditorForm rbb = new BorderEditorForm(this.spreadControl);

            CellRange lastArea = null;

            if (this.spreadControl.ActiveSheet.SelectionCount > 0)
            {
                lastArea = this.spreadControl.ActiveSheet.GetSelection(this.spreadControl.ActiveSheet.SelectionCount - 1);
                // A normalized range with Row, Column, RowCount and ColumnCount all at -1 is
                // rejected with a range error before the dialog opens.
                lastArea = NormalizeCellRange(lastArea, this.spreadControl, false, false);

                if (lastArea.Column == -1 && lastArea.ColumnCount == -1 && lastArea.Row == -1 && lastArea.RowCount == -1)
                {
                    this.ShowCellRangesError(GetResourceManager());
                    return false;
                }
            }
            else
            {
                lastArea = new CellRange(this.spreadControl.ActiveSheet.ActiveRowIndex, this.spreadControl.ActiveSheet.ActiveColumnIndex, 1, 1);
            }

            rbb.Row = lastArea.Row;
            rbb.Column = lastArea.Column;
            // The range's RowCount is passed through the form's Mode property.
            rbb.Mode = lastArea.RowCount;
            rbb.ColumnCount = lastArea.ColumnCount;

            var result = rbb.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.AutoFitRows(null);
                return true;
            }
            return false;
        }
        #endregion
    }
}
