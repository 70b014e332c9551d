/*
 * Builds the Home tab's Editing and Cells groups of the spreadsheet ribbon and keeps their
 * drop-down items' enabled state in step with the active sheet. The two Add methods create the
 * buttons, give them command names and parameters that select the action, and hook drop-down
 * events. At design time the Editing menus are left without items. Each Update handler runs when
 * its menu opens, reads the active worksheet, selection, protection and read-only state, then sets
 * Enabled by matching item names; the Clear handler also sets the notes button text.
 * HasNoteInSelection is the Clear menu's helper that searches the selection for cell notes.
 */
using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Builds the Editing group and adds it to homeTab; resourceAccessor is not used here. The
        /// AutoSum button and the Fill and Clear menus are created hidden. The Fill, Clear, Sort
        /// &amp; Filter and Find &amp; Select menus get their items and DropDown handlers only when
        /// not in design mode, so a designer shows empty menus.
        /// </summary>
        private void AddEditingGroup(RibbonTab homeTab, RibbonResourceManager resourceAccessor)
        {
            // Editing group
            RibbonGroup editingGroup = new RibbonGroup("Editing");
            RibbonSplitButton sumSplitButton = CreateAutoSumSplitButton();

            // The hidden AutoSum split button is still added to the group below.
            sumSplitButton.Visible = false;

            RibbonMenu fillMenu = new RibbonMenu("Fill");
            fillMenu.Visible = false;
            if (!DesignMode)
            {
                RibbonButton fillDownButton = new RibbonButton("Down");
                // Each Fill item carries its Direction as CommandParameter, and all four share the
                // Fill command set in the loop below; only Down reuses the menu's icon.
                fillDownButton.CommandParameter = Direction.Down;
                fillDownButton.UseSameIconAsParent = true;
                RibbonButton fillRightButton = new RibbonButton("Right");
                fillRightButton.CommandParameter = Direction.Right;
                RibbonButton fillUpButton = new RibbonButton("Up");
                fillUpButton.CommandParameter = Direction.Up;
                RibbonButton fillLeftButton = new RibbonButton("Left");
                fillLeftButton.CommandParameter = Direction.Left;
                RibbonItemCollection items = fillMenu.Items;
                items.Add(fillDownButton);
                items.Add(fillRightButton);
                items.Add(fillUpButton);
                items.Add(fillLeftButton);
                // The cast holds because only the four buttons were added just above.
                foreach (RibbonButton item in fillMenu.Items)
                {
                    item.CommandName = "Fill";
                }
            }

            var clearMenu = new RibbonMenu("Clear");
            clearMenu.Visible = false;
            if (!DesignMode)
            {
                // UpdateClearMenu recomputes text and enabled state each time the menu opens, so
                // the state set while building is not final.
                clearMenu.NativeMenu.DropDown += UpdateClearMenu;
                clearMenu.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.ClearCells);

                RibbonButton clearAllButton = new RibbonButton("All");
                clearAllButton.CommandParameter = ManipulationOptions.All;
                clearAllButton.UseSameIconAsParent = true;
                RibbonButton clearFormatsButton = new RibbonButton("Formats");
                // Formats passes styles, back color, fore color and border as one combined flag
                // value; Contents passes Format plus Values.
                clearFormatsButton.CommandParameter = ManipulationOptions.Styles
                    | ManipulationOptions.BackColor
                    | ManipulationOptions.ForeColor
                    | ManipulationOptions.Border;
                RibbonButton clearContentsButton = new RibbonButton("Contents");
                clearContentsButton.CommandParameter = ManipulationOptions.Format | ManipulationOptions.Values;
                var items = clearMenu.Items;
                items.Add(clearAllButton);
                items.Add(clearFormatsButton);
                items.Add(clearContentsButton);
                RibbonButton clearCommentButton = new RibbonButton("CommentsNotes");
                clearCommentButton.CommandParameter = ManipulationOptions.Comments;
                items.Add(clearCommentButton);
                // This loop runs before the hyperlink items and separator are added. As a result,
                // only the four clear buttons receive the Clear command, and the hyperlink buttons
                // keep their own command names.
                foreach (RibbonButton item in clearMenu.Items)
                {
                    item.CommandName = "Clear";
                }

                // The hyperlink items are built only when CanMergeCells is true. UpdateClearMenu
                // checks the same condition before looking up RemoveHyperlinks by name.
                if (CanMergeCells)
                {
                    var clearHyperlinkButton = new RibbonButton("Hyperlinks");
                    clearHyperlinkButton.CommandName = "ClearHyperlinks";
                    var removeHyperlinkButton = new RibbonButton("RemoveHyperlinks");
                    removeHyperlinkButton.CommandName = "RemoveHyperlinks";
                    items.Add(clearHyperlinkButton);
                    items.AddSeparator();
                    items.Add(removeHyperlinkButton);
                }
            }

            // Item names come from nameof, so they match the case labels in UpdateSortFilterMenu,
            // such as SortAtoZ and CustomSort.
            var sortFilterMenu = new RibbonMenu(nameof(ActionIds.SortFilter));
            if (!DesignMode)
            {
                sortFilterMenu.NativeMenu.DropDown += UpdateSortFilterMenu;
                var items = sortFilterMenu.Items;
                RibbonButton sortAtoZButton = new RibbonButton(nameof(ActionIds.SortAtoZ));
                // The three sort items share the Sort command. The parameter picks ascending or
                // descending, and Custom Sort passes none.
                sortAtoZButton.CommandName = "Sort";
                sortAtoZButton.CommandParameter = SortOrder.Ascending;
                sortAtoZButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SortAscending);
                items.Add(sortAtoZButton);
                RibbonButton sortZtoAButton = new RibbonButton(nameof(ActionIds.SortZtoA));
                sortZtoAButton.CommandName = "Sort";
                sortZtoAButton.CommandParameter = SortOrder.Descending;
                sortZtoAButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SortDescending);
                items.Add(sortZtoAButton);
                RibbonButton customSortButton = new RibbonButton(nameof(ActionIds.CustomSort));
                customSortButton.CommandName = "Sort";
                items.Add(customSortButton);
                items.AddSeparator();
                // Filter is a toggle, which lets UpdateSortFilterMenu show through its Pressed
                // state whether an AutoFilter is on.
                RibbonToggleButton filterButton = new RibbonToggleButton("Filter");
                filterButton.CommandName = "ToggleFilter";
                filterButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.FilterButton);
                items.Add(filterButton);
                RibbonButton clearFilterButton = new RibbonButton("Clear");
                clearFilterButton.CommandName = "ClearFilter";
                items.Add(clearFilterButton);
                RibbonButton reapplyFilterButton = new RibbonButton("Reapply");
                reapplyFilterButton.CommandName = "ReapplyFilter";
                items.Add(reapplyFilterButton);
            }

            RibbonMenu findSelectMenu = new RibbonMenu("FindSelect");
            findSelectMenu.UseSameIconAsParent = true;
            if (!DesignMode)
            {
                findSelectMenu.NativeMenu.DropDown += UpdateFindSelectMenu;
                var items = findSelectMenu.Items;
                // Find and GoTo get no command name here. Only the special-cell items below carry
                // the SpecialCells command, with a SpecialCellType parameter.
                RibbonButton findButton = new RibbonButton("Find");
                findButton.UseSameIconAsParent = true;
                items.Add(findButton);
                RibbonButton gotoButton = new RibbonButton("GoTo");
                items.Add(gotoButton);
                items.AddSeparator();
                RibbonButton gotoFormulasButton = new RibbonButton("Formulas");
                gotoFormulasButton.CommandName = "SpecialCells";
                gotoFormulasButton.CommandParameter = SpecialCellType.Formulas;
                items.Add(gotoFormulasButton);
                // The Notes item exists only when HasShapeSelection is true at build time.
                if (HasShapeSelection)
                {
                    RibbonButton gotoNotesButton = new RibbonButton("Notes");
                    gotoNotesButton.CommandName = "SpecialCells";
                    gotoNotesButton.CommandParameter = SpecialCellType.Comments;
                    items.Add(gotoNotesButton);
                }
                RibbonButton gotoCondiFmtButton = new RibbonButton("ConditionalFormatting");
                gotoCondiFmtButton.CommandName = "SpecialCells";
                gotoCondiFmtButton.CommandParameter = SpecialCellType.AllFormatConditions;
                items.Add(gotoCondiFmtButton);
                RibbonButton gotoConstsButton = new RibbonButton("Constants");
                gotoConstsButton.CommandName = "SpecialCells";
                gotoConstsButton.CommandParameter = SpecialCellType.Constants;
                items.Add(gotoConstsButton);
                RibbonButton gotoDataValidButton = new RibbonButton("DataValidation");
                gotoDataValidButton.CommandName = "SpecialCells";
                gotoDataValidButton.CommandParameter = SpecialCellType.AllValidation;
                items.Add(gotoDataValidButton);
            }

            editingGroup.Items.Add(sumSplitButton);

            editingGroup.Items.Add(fillMenu);

            editingGroup.Items.Add(clearMenu);

            editingGroup.Items.Add(sortFilterMenu);

            editingGroup.Items.Add(findSelectMenu);

            homeTab.Groups.Add(editingGroup);
        }

        /// <summary>
        /// Runs when the Sort &amp; Filter menu opens. It takes the first selection range, narrows
        /// it to the accessible part of the sheet, and checks whether the range touches a pivot
        /// table and whether a filter is active there. When CanMergeCells is true and a table is
        /// active, the table rules apply and the method returns early. Otherwise the worksheet and
        /// pivot rules apply.
        /// </summary>
        private void UpdateSortFilterMenu(object sender, EventArgs args)
        {
            RibbonItemCollection2 items = ((RibbonMenuItem)sender).Items;
            var sheet = ActiveWorksheet;

            // Only selection 0 is considered; other ranges of a multiple selection do not affect
            // the result.
            Reference reference = sheet.View.GetSelection(0);
            ((WorksheetBase)sheet).RefineAccessibleRangeReference(ref reference);

            var isPivot = PivotTables.PivotTableHelper.IsPivotTableAvailable(sheet, reference.Row, reference.Column, reference.Row2, reference.Column2);
            var isClearAndReapply = IsFilterActive(sheet, reference);
            if (CanMergeCells)
            {
                ITable tbl = ActiveTable;
                if (tbl != null)
                {
                    // Filter state
                    bool hasSlicer = false;
                    // Scans the workbook's slicer caches and stops at the first one bound to this
                    // table. One match is enough to disable the Filter toggle.
                    var caches = tbl.Worksheet.Workbook.SlicerCaches;
                    if (caches != null && caches.Count > 0)
                    {
                        for (int i = 0, c = caches.Count; i < c; i++)
                        {
                            if (caches[i].ListObject == tbl)
                            {
                                hasSlicer = true;
                                break;
                            }
                        }
                    }
                    foreach (RibbonItem2 item in items)
                    {
                        switch (item.Name)
                        {
                            case "Filter":
                                // Filter shows as pressed only when the table has an AutoFilter
                                // and its header row is shown.
                                item.Enabled = !hasSlicer;
                                ((RibbonToggleButton2)item).Pressed = tbl.AutoFilter != null && tbl.ShowHeaders;
                                break;
                            case "Clear":
                            case "Reapply":
                                item.Enabled = isClearAndReapply;
                                break;
                            default:
                                item.Enabled = true;
                                break;
                        }
                    }
                    // Returning here keeps the worksheet and pivot rules below from overwriting
                    // the table state.
                    return;
                }
            }

            // pivotCell stays null when there is no active cell, and that leaves both quick sort
            // items enabled.
            IRange range = sheet.ActiveCell;
            var pivotCell = range?.PivotCell;
            // isProtected is true when the protection mode is None, and it gates sorting inside a
            // pivot table.
            bool isProtected = sheet.ProtectionMode == ProtectionMode.None;
            foreach (RibbonItem2 item in items)
            {
                switch (item.Name)
                {
                    case "SortAtoZ":
                    case "SortZtoA":
                        if (pivotCell == null)
                        {
                            item.Enabled = true;
                        }
                        else
                        {
                            item.Enabled = isProtected && IsPivotCellEditable(pivotCell);
                        }
                        break;
                    case "CustomSort":
                        // Outside a pivot range Custom Sort is always enabled. Inside one, it
                        // needs an editable active pivot cell, isProtected true and a single-cell
                        // selection. For example, C4 alone gives RowCount 1 and ColumnCount 1 and
                        // passes, while C4:C5 disables the item.
                        item.Enabled = isPivot ? (pivotCell != null && IsPivotCellEditable(pivotCell) && isProtected && reference.RowCount == 1 && reference.ColumnCount == 1) : true;
                        break;
                    // Filter is disabled over a pivot range, and it shows as pressed whenever the
                    // sheet has any AutoFilter.
                    case "Filter":
                        item.Enabled = !isPivot;
                        ((RibbonToggleButton2)item).Pressed = sheet.AutoFilter != null;
                        break;
                    case "Reapply":
                        item.Enabled = isClearAndReapply;
                        break;
                    case "Clear":
                        // Clear is also enabled when pivot filters exist, even if no sheet filter
                        // is active in the selection.
                        item.Enabled = HasPivotFilters() || isClearAndReapply;
                        break;
                    default:
                        item.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Runs when Find &amp; Select opens. While a windowless object is active in the spread
        /// control, every item is disabled. Otherwise Find is enabled only outside read-only mode
        /// and GoTo is always enabled. The remaining special-cell items need ProtectionStatus 0 and
        /// IsDrawingLocked true.
        /// </summary>
        private void UpdateFindSelectMenu(object sender, EventArgs args)
        {
            RibbonItemCollection2 items = ((RibbonMenuItem)sender).Items;
            if (spreadControl.ActiveWindowlessObject != null)
            {
                foreach (RibbonItem2 item in items)
                {
                    item.Enabled = false;
                }
                return;
            }
            var enableState = ProtectionStatus == 0 && IsDrawingLocked;
            var enableGoTo = IsReadOnlyMode;
            foreach (RibbonItem2 item in items)
            {
                switch (item.Name)
                {
                    case "Find":
                        item.Enabled = !enableGoTo;
                        break;
                    case "GoTo":
                        item.Enabled = true;
                        break;
                    default:
                        item.Enabled = enableState;
                        break;
                }
            }
        }


        /// <summary>
        /// Runs when the Clear menu opens. It first sets the notes item's text and tooltip, then
        /// enables items by mode. Read-only mode allows only All and possibly Remove Hyperlinks;
        /// otherwise rules based on protection, sorting permission and edit mode apply. Finally it
        /// narrows the notes and Remove Hyperlinks items to whether the selection actually holds
        /// notes, comments or hyperlinks.
        /// </summary>
        private void UpdateClearMenu(object sender, EventArgs e)
        {
            RibbonItemCollection2 items = ((RibbonMenuItem)sender).Items;
            SheetView view = spreadControl.ActiveSheet;
            var sheet = ActiveWorksheet;

            var res = CreateRibbonResources();
            //update commentNotes button
            var button = (ButtonControl)items["CommentsNotes"];
            // With HasShapeSelection the item reads as comments and notes, otherwise as notes
            // only. Its name stays CommentsNotes either way, so the name lookups below still find
            // it.
            if (HasShapeSelection)
            {
                button.Text = res.GetString("Home.Editing.Clear.CommentsNotes.Text");
                button.ToolTip = res.GetString("Home.Editing.Clear.CommentsNotes.ToolTip");
            }
            else
            {
                button.Text = res.GetString("Home.Editing.Clear.Notes.Text");
                button.ToolTip = res.GetString("Home.Editing.Clear.Notes.ToolTip");
            }

            if (IsReadOnlyMode)
            {
                // In read-only mode the hyperlink check uses the first drawing object being
                // processed; a null collection disables Remove Hyperlinks.
                var shapecollection = ((WorksheetDrawing)((IWorksheet)sheet).Shapes).GetProcessingDrawingObjects();
                foreach (RibbonItem2 item in items)
                {
                    switch (item.Name)
                    {
                        case "All":
                            item.Enabled = true;
                            break;
                        case "RemoveHyperlinks":
                            if (shapecollection != null)
                            {
                                item.Enabled = shapecollection[0].GetHyperlink() != null;
                            }
                            else
                            {
                                item.Enabled = false;
                            }
                            break;
                        default:
                            item.Enabled = false;
                            break;
                    }
                }
                return;
            }

            // sheetIsProtected is true when the protection mode is None.
            var sheetIsProtected = sheet.ProtectionMode == ProtectionMode.None;

            // canEditOldVErsion is true when the sheet has no protection or sorting is not
            // allowed. Together with modeNotEdit, which is false while a cell is being edited, it
            // drives most items.
            var canEditOldVErsion = sheetIsProtected || !AllowSorting;
            var modeNotEdit = !spreadControl.EditMode;
            foreach (RibbonItem2 item in items)
            {

                switch (item.Name)
                {
                    case "Formats":
                        // Formats is also enabled on a protected sheet when IsWorksheetLocked
                        // reports the FormatCells lock, as long as no cell is in edit mode.
                        item.Enabled = modeNotEdit && (canEditOldVErsion || IsWorksheetLocked(sheet, WorksheetLocks.FormatCells));
                        break;
                    case "Contents":
                    case "Hyperlinks":
                        // Contents and Hyperlinks also need the sheet to have at least one row and
                        // one column.
                        item.Enabled = modeNotEdit && canEditOldVErsion && ((WorksheetBase)sheet).RowCount > 0 && ((WorksheetBase)sheet).ColumnCount > 0;
                        break;
                    case "CommentsNotes":
                        item.Enabled = modeNotEdit && sheetIsProtected;
                        break;
                    case "RemoveHyperlinks":
                        item.Enabled = modeNotEdit && canEditOldVErsion;
                        break;
                    // All, and any item not named above, follows only canEditOldVErsion, so it
                    // stays enabled during cell editing.
                    default:
                        item.Enabled = canEditOldVErsion;
                        break;
                }
            }
            // Every selection range is checked below, not only the first.
            Reference[] selArray = sheet.View.GetSelections(true);
            var clearItem = items["CommentsNotes"];
            // The content check runs only when the loop above left the notes item enabled, so a
            // disabled item stays disabled.
            if (clearItem.Enabled)
            {
                if (HasShapeSelection)
                {
                    // Each selection is narrowed to the accessible area before the comment storage
                    // is queried, and the first range with a comment enables the item. With no
                    // comment storage the item is disabled.
                    var having = false;
                    var commentStorage = sheet.GetCommentStorage();
                    if (commentStorage != null)
                    {
                        for (var i = 0; i < selArray.Length; i++)
                        {
                            var selection = selArray[i];
                            ((WorksheetBase)sheet).RefineAccessibleRangeReference(ref selection);
                            if (commentStorage.IsAvailable(selection.Row, selection.Column, selection.Row2, selection.Column2))
                            {
                                having = true;
                                break;
                            }
                        }
                    }
                    clearItem.Enabled = having;
                }
                else if (clearItem.Enabled)
                {
                    clearItem.Enabled = HasNoteInSelection(view, selArray);
                }
            }
            if (CanMergeCells)
            {
                // This replaces the enabled state set in the loop above. Remove Hyperlinks is
                // enabled exactly when any selection range holds a hyperlink, whatever the edit
                // mode or protection.
                clearItem = items["RemoveHyperlinks"];
                var having = false;
                foreach(var i in selArray)
                {
                    if (sheet.IsHyperlinkAvailable(i.Row, i.Column, i.Row2, i.Column2))
                    {
                        having = true;
                        break;
                    }
                }
                clearItem.Enabled = having;
            }
        }

        /// <summary>
        /// Reports whether any cell in any of the given ranges has a note. When the sheet's data
        /// model is the default model, it uses that model's note enumerator to jump between
        /// non-empty rows and columns. Otherwise it reads the Note of every cell in turn, which
        /// touches RowCount times ColumnCount cells per range.
        /// </summary>
        private bool HasNoteInSelection(SheetView view, Reference[] selArray)
        {
            var hasNote = false;
            FarPoint.Win.Spread.Model.IOptimizedEnumerationSupport2 model = null;
            if (view.Models.Data is FarPoint.Win.Spread.Model.DefaultSheetDataModel dataModel) model = dataModel.EnumNotes;

            if (model != null)
            {
                foreach (var item in selArray)
                {
                    var startRow = item.Row;
                    var startCol = item.Column;
                    // The code treats -1 as none left and passes the start index minus one, so the
                    // first row of the range can itself be found.
                    startRow = model.NextNonEmptyRow(startRow - 1);
                    var enCol = startCol;
                    // Rows with notes are visited in turn until one lies past Row2. For example,
                    // with rows 2 to 4, columns 1 to 3 and a note only at row 3, column 5: row 3
                    // is found, but its first note column, 5, is past Column2 (3). The next row is
                    // then tried, and the search ends with no note.
                    while (startRow != -1 && startRow <= item.Row2)
                    {
                        // The search starts from the range's first column minus one, so the column
                        // found is the smallest note column in that row at or after the start.
                        // Comparing it with Column2 is therefore enough to decide the whole row.
                        startCol = model.NextNonEmptyColumnInRow(startRow, enCol - 1);

                        if (startCol != -1 && startCol <= item.Column2)
                        {
                            hasNote = true;
                            break;
                        }

                        startRow = model.NextNonEmptyRow(startRow);
                    }
                    if (hasNote)
                        break;
                }
            }
            else
            {
                foreach (var item in selArray)
                {
                    for (var r = item.Row; r <= item.Row2; r++)
                    {
                        for (var c = item.Column; c <= item.Column2; c++)
                        {
                            // A null or empty note counts as no note.
                            if (!String.IsNullOrEmpty(view.Cells[r, c].Note))

                            {
                                hasNote = true;
                                break;
                            }
                        }
                        // A break is needed at each loop level; the flag carries the result out of
                        // the nested loops.
                        if (hasNote)
                            break;
                    }
                    if (hasNote)
                        break;
                }
            }
            return hasNote;
        }

        /// <summary>
        /// Builds the Cells group with the Insert and Delete split buttons and the Format menu, and
        /// adds it to homeTab; resourceAccessor is not used. Unlike the Editing group, these items
        /// are built the same way in design mode, and their drop-down handlers are attached right
        /// away.
        /// </summary>
        private void AddCellsGroup(RibbonTab homeTab, RibbonResourceManager resourceAccessor)
        {
            RibbonGroup cellsGroup = new RibbonGroup("Cells");
            RibbonSplitButton insertButton = new RibbonSplitButton("Insert");
            RibbonButton insertCellsButton = new RibbonButton("InsertCells");
            RibbonButton insertRowsButton = new RibbonButton("InsertSheetRows");
            RibbonButton insertColumnsButton = new RibbonButton("InsertSheetColumns");
            RibbonButton insertSheetButton = new RibbonButton("InsertSheet");
            RibbonButton insertTableRowAboveButton = new RibbonButton("InsertTableRowAbove");
            RibbonButton insertTableRowBelowButton = new RibbonButton("InsertTableRowBelow");
            RibbonButton insertTableColumnLeftButton = new RibbonButton("InsertTableColumnLeft");
            RibbonButton insertTableColumnRightButton = new RibbonButton("InsertTableColumnRight");
            insertButton.AddItem(insertCellsButton);
            insertButton.Items.AddSeparator();
            insertButton.AddItem(insertRowsButton);
            insertButton.AddItem(insertColumnsButton);
            insertButton.Items.AddSeparator();
            insertButton.AddItem(insertTableRowAboveButton);
            insertButton.AddItem(insertTableRowBelowButton);
            insertButton.AddItem(insertTableColumnLeftButton);
            insertButton.AddItem(insertTableColumnRightButton);
            // This separator, placed before the sheet item, is named TableSeparator so it can be
            // found by name, unlike the other separators; the Delete button does the same.
            var sep = insertButton.Items.AddSeparator();
            sep.Core.Name = "TableSeparator";
            insertButton.AddItem(insertSheetButton);
            // UpdateMenuVisibility is hooked on the split button's DropDown, so it runs each time
            // the insert list opens.
            insertButton.Core.DropDown += UpdateMenuVisibility;

            // Add commands for insert button.
            insertButton.CommandName = insertCellsButton.CommandName = insertRowsButton.CommandName = insertColumnsButton.CommandName = "InsertCells";
            // The split button itself, Insert Cells, Insert Rows and Insert Columns share the
            // InsertCells command. Rows and columns pass EntireRow or EntireColumn, while the
            // other two pass no parameter.
            insertRowsButton.CommandParameter = InsertShiftDirection.EntireRow;
            insertColumnsButton.CommandParameter = InsertShiftDirection.EntireColumn;
            insertTableRowAboveButton.CommandName = insertTableRowBelowButton.CommandName = "InsertTableRow";
            insertTableColumnLeftButton.CommandName = insertTableColumnRightButton.CommandName = "InsertTableColumn";
            // Below and Right pass true as their parameter while Above and Left leave it unset, so
            // the two buttons of each pair differ only in that parameter.
            insertTableRowBelowButton.CommandParameter = insertTableColumnRightButton.CommandParameter = true;

            // Delete
            RibbonSplitButton deleteButton = new RibbonSplitButton("Delete");
            RibbonButton deleteCellsButton = new RibbonButton("DeleteCells");
            RibbonButton deleteRowsButton = new RibbonButton("DeleteSheetRows");
            deleteRowsButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DeleteRows);
            RibbonButton deleteColumnsButton = new RibbonButton("DeleteSheetColumns");
            deleteColumnsButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DeleteColumns);
            deleteButton.Core.DropDown += UpdateDeleteCommands;
            // Delete mirrors Insert: the button and the cells, rows and columns items share
            // DeleteCells, with EntireRow or EntireColumn telling rows and columns apart.
            deleteButton.CommandName = deleteCellsButton.CommandName = deleteRowsButton.CommandName = deleteColumnsButton.CommandName = "DeleteCells";
            deleteRowsButton.CommandParameter = DeleteShiftDirection.EntireRow;
            deleteColumnsButton.CommandParameter = DeleteShiftDirection.EntireColumn;
            // The sheet and table delete items get no command name here.
            RibbonButton deleteSheetButton = new RibbonButton("DeleteSheet");
            RibbonButton deleteTableRowButton = new RibbonButton("DeleteTableRow");
            deleteTableRowButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DeleteRows);
            RibbonButton deleteTableColumnButton = new RibbonButton("DeleteTableColumn");
            deleteTableColumnButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DeleteColumns);
            deleteButton.AddItem(deleteCellsButton);
            deleteButton.Items.AddSeparator();
            deleteButton.AddItem(deleteRowsButton);
            deleteButton.AddItem(deleteColumnsButton);
            deleteButton.Items.AddSeparator();
            deleteButton.AddItem(deleteTableRowButton);
            deleteButton.AddItem(deleteTableColumnButton);
            sep = deleteButton.Items.AddSeparator();
            sep.Core.Name = "TableSeparator";
            deleteButton.AddItem(deleteSheetButton);

            RibbonMenu formatMenu = new RibbonMenu("Format");
            RibbonButton rowHeightButton = new RibbonButton("RowHeight");
            RibbonButton autoFitRowHeightButton = new RibbonButton("AutoFitRowHeight");
            RibbonButton columnWidthButton = new RibbonButton("ColumnWidth");
            RibbonButton autoFitColumnWidthButton = new RibbonButton("AutoFitColumnWidth");
            RibbonButton defaultColumnWidthButton = new RibbonButton("DefaultWidth");
            // Only Default Width and Format Cells get explicit command names; the other Format
            // items get none here.
            defaultColumnWidthButton.CommandName = "DefaultColumnWidth";
            formatMenu.NativeMenu.DropDown += UpdateProtectionCommands;
            // Labels split the Format menu into sections, and items appear in the order they are
            // added.
            formatMenu.Items.Add(new RibbonLabel("CellSize"));
            formatMenu.Items.Add(rowHeightButton);
            formatMenu.Items.Add(autoFitRowHeightButton);
            formatMenu.Items.AddSeparator();
            formatMenu.Items.Add(columnWidthButton);
            formatMenu.Items.Add(autoFitColumnWidthButton);
            formatMenu.Items.Add(defaultColumnWidthButton);
            formatMenu.Items.Add(new RibbonLabel("Visibility"));

            RibbonMenu hideUnhideMenu = new RibbonMenu("HideUnhide");
            RibbonButton hideRowsButton = new RibbonButton("HideRows");
            RibbonButton hideColumnsButton = new RibbonButton("HideColumns");
            RibbonButton hideSheetButton = new RibbonButton("HideSheet");
            RibbonButton unhideRowsButton = new RibbonButton("UnhideRows");
            RibbonButton unhideColumnsButton = new RibbonButton("UnhideColumns");
            RibbonButton unhideSheetButton = new RibbonButton("UnhideSheets");
            hideUnhideMenu.NativeMenu.DropDown += UpdateHideCommands;
            hideUnhideMenu.Items.Add(hideRowsButton);
            hideUnhideMenu.Items.Add(hideColumnsButton);
            hideUnhideMenu.Items.Add(hideSheetButton);
            hideUnhideMenu.Items.AddSeparator();
            hideUnhideMenu.Items.Add(unhideRowsButton);
            hideUnhideMenu.Items.Add(unhideColumnsButton);
            hideUnhideMenu.Items.Add(unhideSheetButton);
            formatMenu.Items.Add(hideUnhideMenu);

            formatMenu.Items.Add(new RibbonLabel("OrganizeSheets"));
            RibbonButton moveOrCopySheetButton = new RibbonButton("MoveOrCopySheet");
            var res = CreateRibbonResources();
            // The tab color picker reports the chosen color through SetSheetTabColor, and its
            // no-color and more-colors texts come from the ribbon resources.
            ThemedColorMenu tabColorItem = new ThemedColorMenu("TabColor", new QueryValueHandler(SetSheetTabColor), null, res.GetString("ColorPicker.NoColor"), res.GetString("ColorPicker.MoreColors"));
            // Rename sheet
            if(spreadControl!=null && spreadControl.TabStrip.Editable)
            {
                // Rename Sheet is offered only when the spread control exists and its tab strip is
                // editable at build time.
                var renameSheetButton = new RibbonButton("RenameSheet");
                formatMenu.Items.Add(renameSheetButton);
            }
            formatMenu.Items.Add(moveOrCopySheetButton);
            formatMenu.Items.Add(tabColorItem);
            formatMenu.Items.Add(new RibbonLabel("Protection"));
            RibbonButton protectSheetButton = new RibbonButton("ProtectSheet");
            RibbonToggleButton lockedCellsButton = new RibbonToggleButton("LockCell");
            RibbonButton formatCellsButton = new RibbonButton("FormatCells");
            formatCellsButton.CommandName = "FormatCells";
            formatMenu.Items.Add(protectSheetButton);
            formatMenu.Items.Add(lockedCellsButton);
            formatMenu.Items.AddSeparator();
            formatMenu.Items.Add(formatCellsButton);

            cellsGroup.Items.Add(insertButton);
            cellsGroup.Items.Add(deleteButton);
            cellsGroup.Items.Add(formatMenu);
            homeTab.Groups.Add(cellsGroup);
        }
    }
}
