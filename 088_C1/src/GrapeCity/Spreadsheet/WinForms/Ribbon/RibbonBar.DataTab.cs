/*
 * Builds the ribbon's Data tab with its sort and filter, data tools, forecast and outline groups,
 * and keeps each group's enabled and checked state in step with the active worksheet: its
 * protection, selection, tables and pivot tables. OnDataTabStateChanged receives state events and,
 * depending on the event type and its flags, refreshes every group or only the affected ones; when
 * the tab is not selected it invalidates the tab's state instead. The command handlers sort,
 * filter, open dialogs and toggle validation circles, sending most edits through the spread's undo
 * manager. Dialogs opened through ShowModelessDialog disable the whole ribbon host until their
 * FormClosed event enables it again.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Chart;
using FarPoint.Excel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange
    public partial class RibbonBar
    {
        /// <summary>
        /// Returns true only when the interaction state's integer value is 1 or 2 and the formula
        /// bar contains focus; in any other state it returns false without checking focus.
        /// </summary>
        private bool IsFormulaBarActive()
        {
            InteractionState state = CurrentInteractionState;
            int mode = (int)state;
            if (mode == 1 || mode == 2)
            {
                return ((Control)formulaBar).ContainsFocus;
            }
            return false;
        }

        /// <summary>
        /// Internal access to the ribbon host control, which is the same object the explicit
        /// interface member below returns.
        /// </summary>
        internal RibbonControl2 Commands => ribbonHost;

        RibbonControl2 C1.Win.Ribbon.IC1RibbonHolder.GetRibbonControl() => ribbonHost;

        /// <summary>
        /// The four groups are added in the order sort and filter, data tools, forecast, outline,
        /// which is the order they appear on the tab. With skipGroups true the tab gets no groups,
        /// but its resources are still applied.
        /// </summary>
        private RibbonTab CreateDataTab(RibbonResourceManager resources, bool skipGroups)
        {
            RibbonTab result = new RibbonTab(RibbonTabType.Data, "Data");
            if (!skipGroups)
            {
                AddSortFilterGroup(result, resources);
                AddDataToolsGroup(result, resources);
                AddForecastGroup(result, resources);
                AddOutlineGroup(result, resources);
            }
            // Resources are applied after the groups exist, so every group and item added above
            // receives them. The tooltip copy below reads a tooltip set here, so it must run after
            // this call.
            resources.ApplyTabResources(result.Core);
            if (!skipGroups)
            {
                // Item 0 of the DataValidation split button is the DataValidation button that
                // AddDataToolsGroup adds first, so it gets the same tooltip as the split button.
                // Adding another item ahead of it would change which item receives the tooltip.
                RibbonGroup ribbonGroup = result.Groups["DataTools"];
                RibbonSplitButton obj = (RibbonSplitButton)ribbonGroup.Items["DataValidation"];
                RibbonItem item = obj.Items[0];
                item.ToolTip = obj.ToolTip;
            }
            return result;
        }

        private void UpdateDataToolsGroup(RibbonTabItem tab)
        {
            Worksheet activeSheet = ActiveWorksheet;
            // A negative index means the group is not on the tab, for example on a tab created
            // with skipGroups, and nothing is changed.
            int num = tab.Groups.IndexOf("DataTools");
            if (num >= 0)
            {
                RibbonGroup2 ribbonGroup = tab.Groups[num];
                // Example: with a selection on a protected sheet, the group is disabled when
                // AllowEditing is false. When AllowEditing is true it stays enabled, and the
                // branches below set individual items.
                ribbonGroup.Enabled = HasSelection && (activeSheet.ProtectionMode == ProtectionMode.None || AllowEditing);
                if (ribbonGroup.Enabled)
                {
                    // A pivot table at the active cell disables the whole group, even on an
                    // unprotected sheet.
                    if (activeSheet.ActiveCell.PivotTable != null)
                    {
                        ribbonGroup.Enabled = false;
                    }
                    else if (IsReadOnlyMode || (AllowEditing && activeSheet.ProtectionMode != ProtectionMode.None))
                    {
                        // Reached in read-only mode, or on a protected sheet where editing is
                        // allowed; false is passed with "DataValidation" as the last argument.
                        SetNamedItemEnabled(ribbonGroup.Items, null, false, "DataValidation");
                    }
                    else
                    {
                        // The second call names RemoveDuplicates directly and ties it to
                        // IsFilterDisabled. Because it runs after the first call, its value is the
                        // one that remains if both calls reach that item.
                        SetNamedItemEnabled(ribbonGroup.Items, null, true, "RemoveDuplicates");
                        SetNamedItemEnabled(ribbonGroup.Items, "RemoveDuplicates", !IsFilterDisabled, null);
                    }
                }
            }
        }

        private void UpdateForecastGroup(RibbonTabItem tab)
        {
            int num = tab.Groups.IndexOf("Forecast");
            if (num >= 0)
            {
                RibbonGroup2 ribbonGroup = tab.Groups[num];
                // Without a selection the whole Forecast group is disabled and its items are left
                // as they were.
                ribbonGroup.Enabled = HasSelection;
                if (!ribbonGroup.Enabled)
                {
                    return;
                }
                RibbonItemCollection2 items = ribbonGroup.Items;
                // TryFindByName leaves ForecastSheet untouched when no item of that name is in the
                // group. When found, the item needs unprotected workbook structure and must not be
                // in read-only mode.
                if (ribbonGroup.Enabled && RibbonItemCollection.TryFindByName<RibbonItem2>(items, "ForecastSheet", out var item))
                {
                    SetItemEnabled(item, !((IWorkbook)Workbook).ProtectStructure && !IsReadOnlyMode);
                }
            }
        }

        private void UpdateOutlineGroup(RibbonTabItem tab)
        {
            RalraNo spread = Spread;
            Worksheet activeSheet = ActiveWorksheet;
            int num = tab.Groups.IndexOf("Outline");
            if (num < 0)
            {
                return;
            }
            RibbonGroup2 ribbonGroup = tab.Groups[num];
            // The group is disabled when the sheet is protected without AllowEditing or
            // CanEditLayout, or when it has zero rows and also zero columns. A sheet with rows but
            // no columns passes on.
            if ((activeSheet.ProtectionMode != ProtectionMode.None && !AllowEditing && !CanEditLayout) || (((WorksheetBase)activeSheet).RowCount == 0 && ((WorksheetBase)activeSheet).ColumnCount == 0))
            {
                ribbonGroup.Enabled = false;
                return;
            }
            // The group itself is enabled only on an unprotected sheet. On a protected sheet that
            // reaches this point through AllowEditing or CanEditLayout, the item states below are
            // still set.
            ribbonGroup.Enabled = activeSheet.ProtectionMode == ProtectionMode.None;
            RibbonItemCollection2 items = ribbonGroup.Items;
            if (IsReadOnlyMode)
            {
                foreach (RibbonItem2 item4 in items)
                {
                    item4.Enabled = false;
                }
                return;
            }
            // True when rows or columns have any outline level. Example: a row maximum of 0 and a
            // column maximum of 2 gives true, so ShowDetail and HideDetail are enabled.
            bool flag = activeSheet.LayoutManager.GetMaxOutlineLevel(isRowOutline: true) != 0 || activeSheet.LayoutManager.GetMaxOutlineLevel(isRowOutline: false) != 0;
            foreach (RibbonItem2 item5 in items)
            {
                switch (item5.Name)
                {
                    case "ShowDetail":
                    case "HideDetail":
                        item5.Enabled = flag;
                        break;
                    case "Group":
                    case "Ungroup":
                        // While a pivot table is active, Group and Ungroup are enabled only if the
                        // active cell's pivot cell is a field header cell; this reads the sheet
                        // through Spread.ActiveSheet rather than the local activeSheet.
                        if (ActivePivotTable != null)
                        {
                            item5.Enabled = PivotSelectionHelper.IsFieldHeaderCell(Spread.ActiveSheet.AsWorksheet().ActiveCell.PivotCell);
                        }
                        else
                        {
                            item5.Enabled = true;
                        }
                        break;
                    default:
                        item5.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Works out which auto filter the ribbon should reflect, whether filtering and sorting can
        /// be enabled, and whether the matching table has slicers. Starting flags come from
        /// protection; the selected ranges then narrow them, and the scan stops at the first range
        /// that fails a rule.
        /// </summary>
        protected void GetSortFilterEnableState(bool isProtect, out AutoFilter autoFilter, out bool enableFilter, out bool enableSort, out bool containsSlicer)
        {
            Worksheet activeSheet = ActiveWorksheet;
            bool isWorksheetForceUnprotect = CanEditLayout;
            enableFilter = false;
            enableSort = false;
            containsSlicer = false;
            autoFilter = null;
            // With no active worksheet every output keeps its initial false or null value.
            if (activeSheet != null)
            {
                enableFilter = !isProtect || isWorksheetForceUnprotect;
                // Sorting starts enabled when the sheet is unprotected, when CanEditLayout is set,
                // or when the Sort lock bit is set while AllowSorting is false. In every case it
                // is disabled when ContainsSlicers is true.
                enableSort = (!isProtect || isWorksheetForceUnprotect || ((activeSheet.Locks & WorksheetLocks.Sort) != 0 && !AllowSorting)) && !ContainsSlicers;
                autoFilter = activeSheet.AutoFilter;
                if (enableFilter || enableSort)
                {
                    int selectionCount = activeSheet.View.SelectionCount;
                    // With selections, each range is checked in order. Without any, only the table
                    // at the active cell can replace the sheet's filter, further down.
                    if (selectionCount > 0)
                    {
                        Reference[] selections = activeSheet.View.GetSelections(true);
                        Table table = null;
                        for (int i = 0; i < selectionCount; i++)
                        {
                            Reference reference = selections[i];
                            int row = reference.Row;
                            int row2 = reference.Row2;
                            int column = reference.Column;
                            int column2 = reference.Column2;
                            // A range touching a pivot table ends the scan. If the active cell is
                            // a pivot cell, filtering is enabled and sorting follows the sheet's
                            // protection; otherwise both are disabled and no filter is reported.
                            if (GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.IsPivotTableAvailable(activeSheet, row, column, row2, column2))
                            {
                                if (activeSheet.ActiveCell != null && activeSheet.ActiveCell.PivotCell != null)
                                {
                                    enableFilter = true;
                                    enableSort = activeSheet.ProtectionMode == ProtectionMode.None;
                                    break;
                                }
                                autoFilter = null;
                                enableSort = (enableFilter = false);
                                break;
                            }
                            // Every range must touch exactly one table, the same one for all
                            // ranges. Example: A1:B2 inside table T followed by D5 outside any
                            // table disables both flags on the second range. A table-less first
                            // range followed by a range in T also disables them, because table is
                            // still null and differs from T.
                            Table[] array = activeSheet.Tables.Query(row, column, row2, column2, intersecting: true);
                            if (array == null || array.Length == 0)
                            {
                                if (table != null)
                                {
                                    autoFilter = null;
                                    enableSort = (enableFilter = false);
                                    break;
                                }
                                continue;
                            }
                            if (array.Length > 1)
                            {
                                autoFilter = null;
                                enableSort = (enableFilter = false);
                                break;
                            }
                            if (i != 0 && table != array[0])
                            {
                                autoFilter = null;
                                enableSort = (enableFilter = false);
                                break;
                            }
                            table = array[0];
                            Reference range = table.Range;
                            // Query matched the table as intersecting; when its range still fails
                            // Overlaps for this selection, sort and filter are disabled. The
                            // table's filter is reported only if the active cell lies inside the
                            // table range.
                            if (!range.Overlaps(row, column, row2, column2))
                            {
                                activeSheet.View.GetActiveCell(out var row3, out var column3);
                                range = table.Range;
                                autoFilter = (range.Contains(row3, column3) ? table.AutoFilter : null);
                                enableSort = (enableFilter = false);
                                break;
                            }
                            // Each passing range sets the filter and slicer flag again; since all
                            // ranges must share one table, the final values are that table's.
                            autoFilter = table.AutoFilter;
                            containsSlicer = ((ITable)table).Slicers.Count > 0;
                        }
                        // Returning here skips the active-cell fallback below once any selection
                        // has been scanned.
                        return;
                    }
                    // With no selection the table at the active cell supplies the filter;
                    // otherwise the sheet filter read earlier stays. The enable flags are not
                    // changed on this path.
                    activeSheet.View.GetActiveCell(out var row4, out var column4);
                    Table table2 = activeSheet.Tables.Find(row4, column4);
                    if (table2 != null)
                    {
                        autoFilter = table2.AutoFilter;
                    }
                }
            }
        }

        private void UpdateSortFilterGroup(RibbonTabItem tab)
        {
            int num = tab.Groups.IndexOf("SortFilter");
            if (num >= 0)
            {
                RibbonGroup2 ribbonGroup = tab.Groups[num];
                // Without a selection, or in read-only mode, the whole group is disabled and no
                // item states are touched.
                if (!HasSelection || IsReadOnlyMode)
                {
                    ribbonGroup.Enabled = false;
                    return;
                }
                ribbonGroup.Enabled = true;
                // isProtect is true only when editing is not allowed and the active sheet exists
                // and is protected.
                GetSortFilterEnableState(!AllowEditing && ActiveWorksheet != null && ActiveWorksheet.ProtectionMode != ProtectionMode.None, out var autoFilter, out var enableFilter, out var enableSort, out var containsSlicer);
                // Filter also needs no slicers on the matched table and IsFilterDisabled false;
                // the three sort items share enableSort.
                SetNamedItemEnabled(ribbonGroup.Items, "Filter", enableFilter && !containsSlicer && !IsFilterDisabled, null);
                SetNamedItemEnabled(ribbonGroup.Items, "Sort", enableSort, null);
                SetNamedItemEnabled(ribbonGroup.Items, "SortAtoZ", enableSort, null);
                SetNamedItemEnabled(ribbonGroup.Items, "SortZtoA", enableSort, null);
                if (autoFilter != null)
                {
                    SetItemCheckedByName(ribbonGroup.Items, "Filter", !containsSlicer);
                    // Example: a filter with FilterMode false but one sort condition gives true,
                    // so Clear and Reapply are both enabled. With neither, only pivot filters can
                    // enable Clear.
                    bool enabled = autoFilter != null && (autoFilter.FilterMode || autoFilter.Sort.Count != 0);
                    SetNamedItemEnabled(ribbonGroup.Items, "Clear", enabled || HasPivotFilters(), null);
                    SetNamedItemEnabled(ribbonGroup.Items, "Reapply", enabled, null);
                }
                else
                {
                    // With no filter to reflect, the Filter toggle is unchecked and Reapply is
                    // disabled, but pivot filters can still enable Clear.
                    SetItemCheckedByName(ribbonGroup.Items, "Filter", false);
                    SetNamedItemEnabled(ribbonGroup.Items, "Clear", HasPivotFilters(), null);
                    SetNamedItemEnabled(ribbonGroup.Items, "Reapply", false, null);
                }
            }
        }

        /// <summary>
        /// Refreshes every Data tab group; used for full refreshes and when the active cell
        /// changes.
        /// </summary>
        private void UpdateDataGroups(RibbonTabItem tab)
        {
            UpdateSortFilterGroup(tab);
            UpdateDataToolsGroup(tab);
            UpdateForecastGroup(tab);
            UpdateOutlineGroup(tab);
        }

        private void OnDataTabStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs e)
        {
            // IsUpdatingState stays true while groups are being changed and is reset on every
            // path, including the branches where nothing is refreshed.
            IsUpdatingState = true;
            RibbonTabItem orInsert = FindTabContainer(RibbonTabType.Data, true);
            // When the tab is not selected, its controls are not updated; the RibbonTab kept in
            // the container's Tag is told to InvalidateState instead.
            if (orInsert.Selected)
            {
                FarPoint.Win.Spread.SheetView activeSheetView = spreadControl.ActiveSheet;
                // With no active sheet view the whole tab is disabled.
                if (activeSheetView != null)
                {
                    orInsert.Enabled = true;
                    IsUpdatingState = true;
                    if (e.RefreshAll)
                    {
                        UpdateDataGroups(orInsert);
                    }
                    else
                    {
                        // The container's Tag holds the RibbonTab that owns this tab, used here
                        // for the cache check and for invalidation.
                        RibbonTab ribbonTab = (RibbonTab)(orInsert.Tag);
                        ActiveWorksheet.View.GetActiveCell(out var row, out var column);
                        if (e is GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs workheetEventArgs)
                        {
                            // Worksheet events refresh only the sort and filter group. That
                            // happens when Filter or Sort is set, or when a selection change makes
                            // TryUpdateCache return true for the active cell. The cache call is
                            // skipped unless Selection is set.
                            if ((workheetEventArgs.Selection && ribbonTab.TryUpdateCache(activeSheetView, row, column)) || workheetEventArgs.Filter || workheetEventArgs.Sort)
                            {
                                if (orInsert.Selected)
                                {
                                    UpdateSortFilterGroup(orInsert);
                                }
                                else
                                {
                                    ribbonTab.InvalidateState();
                                }
                            }
                        }
                        else if (e is GrapeCity.Spreadsheet.UI.CellStateEventArgs cellEventArgs)
                        {
                            if (orInsert.Selected)
                            {
                                // A change of active cell refreshes every group; otherwise only
                                // the outline group, the sort and filter group, or both are
                                // refreshed, as the Outline and Table flags say.
                                if (cellEventArgs.ActiveCellChanged)
                                {
                                    UpdateDataGroups(orInsert);
                                }
                                else
                                {
                                    if (cellEventArgs.Outline)
                                    {
                                        UpdateOutlineGroup(orInsert);
                                    }
                                    if (cellEventArgs.Table)
                                    {
                                        UpdateSortFilterGroup(orInsert);
                                    }
                                }
                            }
                            else
                            {
                                ribbonTab.InvalidateState();
                            }
                        }
                        else if (e is GrapeCity.Spreadsheet.UI.ShapeStateEventArgs && orInsert.Selected)
                        {
                            // Shape events refresh every group except sort and filter.
                            UpdateDataToolsGroup(orInsert);
                            UpdateForecastGroup(orInsert);
                            UpdateOutlineGroup(orInsert);
                        }
                    }
                    IsUpdatingState = false;
                }
                else
                {
                    orInsert.Enabled = false;
                }
            }
            else
            {
                ((RibbonTab)(orInsert.Tag)).InvalidateState();
            }
            IsUpdatingState = false;
        }

        /// <summary>
        /// The two quick-sort buttons share the command name "Sort" and differ only in the
        /// SortOrder they pass, while the plain Sort button sets no command or parameter here.
        /// </summary>
        private void AddSortFilterGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("SortFilter");
            ribbonGroup.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.FilterButton);
            // Icon size is 16 pixels times the DPI scale factor, rounded away from zero. Example:
            // a factor of 1.25 gives 20, and 1.15625 gives 18.5, which rounds to 19.
            int num = (int)Math.Round(16f * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);
            RibbonButton ribbonButton = new RibbonButton("SortAtoZ");
            ribbonButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SortAscending, num);
            ribbonButton.CommandName = "Sort";
            ribbonButton.CommandParameter = SortOrder.Ascending;
            ribbonGroup.Add(ribbonButton);
            RibbonButton ribbonButton2 = new RibbonButton("SortZtoA");
            ribbonButton2.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SortDescending, num);
            ribbonButton2.CommandName = "Sort";
            ribbonButton2.CommandParameter = SortOrder.Descending;
            ribbonGroup.Add(ribbonButton2);
            RibbonButton ribbonButton3 = new RibbonButton("Sort");
            ribbonButton3.SmallIcon = false;
            ribbonGroup.Add(ribbonButton3);
            ribbonGroup.AddSeparator(true, false);
            // A toggle button, so UpdateSortFilterGroup can show it checked when a filter is
            // reflected.
            RibbonButton ribbonButton4 = new RibbonToggleButton("Filter");
            ribbonButton4.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.FilterButton);
            ribbonButton4.CommandName = "ToggleFilter";
            ribbonButton4.CommandParameter = GrapeCity.Spreadsheet.Commands.AutoFilterActions.Toggle;
            ribbonGroup.Add(ribbonButton4);
            RibbonButton ribbonButton5 = new RibbonButton("Clear");
            ribbonButton5.CommandName = "ClearFilter";
            ribbonButton5.ShowImage = false;
            ribbonGroup.Add(ribbonButton5);
            RibbonButton ribbonButton6 = new RibbonButton("Reapply");
            ribbonButton6.CommandName = "ReapplyFilter";
            ribbonButton6.CommandParameter = GrapeCity.Spreadsheet.Commands.AutoFilterActions.ReApply;
            ribbonButton6.ShowImage = false;
            ribbonGroup.Add(ribbonButton6);
            tab.Groups.Add(ribbonGroup);
        }

        /// <summary>
        /// Returns false when there is no first selection, or when no sort action can be built from
        /// arg. A null arg opens the sorting dialog and returns true. Otherwise the result of
        /// performing the sort action through the undo manager is returned.
        /// </summary>
        private bool SortRange(BuiltInCommands command, object arg)
        {
            RalraNo spread = Spread;
            CellRange selection = spread.ActiveSheet.GetSelection(0);
            if (selection == null)
            {
                return false;
            }
            if (arg == null)
            {
                FarPoint.Win.Spread.Dialogs.BuiltInDialogs.SortingForm(spread);
                return true;
            }
            FarPoint.Win.Spread.Action action = UndoAction.CreateSortAction(spread, arg);
            if (action == null)
            {
                return false;
            }
            return Spread.UndoManager.Perform(action);
        }

        /// <summary>
        /// Filters the selection by an attribute of the active cell. The filter comes from the
        /// table at the active cell, or else the sheet's. arg is unboxed as an AutoFilterOperator.
        /// </summary>
        private bool ExecuteFilterBy(BuiltInCommands command, object arg)
        {
            RalraNo spread = Spread;
            Worksheet activeSheet = ActiveWorksheet;
            Reference selection = activeSheet.View.GetSelection(0);
            activeSheet.View.GetActiveCell(out var row, out var column);
            if (selection.IsEmpty())
            {
                return false;
            }
            activeSheet.View.GetActiveCell(out var _, out var _);
            Table table = activeSheet.Tables.Find(row, column);
            // The stored comment below holds: with no filter yet and one selected cell, the filter
            // range is taken from the neighboring non-empty cells.
            AutoFilter autoFilter = ((table != null) ? table.AutoFilter : activeSheet.AutoFilter);
            // With no filter yet and a single selected cell, the range grows to the nearby
            // non-empty cells around it, so the filter covers the data block.
            if (autoFilter == null && selection.IsOneCell())
            {
                selection = activeSheet.SelectNeighborNonEmptyCells(selection.Row, selection.Column, true);
            }
            // True when bit 1 of LegacyBehaviors is clear. Example: a value of 3 has that bit set,
            // which gives false.
            bool isNormalFormatIgnored = ((int)spread.LegacyBehaviors & 1) == 0;
            bool format_is_normal;
            // The non-short-circuit & always calls GetRenderStyle, so executedResult is filled
            // even when the flag is false; the else branch needs that, because it reads
            // executedResult.Format. When both are true the result is normalized, and its actual
            // fill and font color are used.
            if (activeSheet.Workbook.Styles.GetRenderStyle(activeSheet, row, column, CellRenderOptions.Default, out var executedResult) & isNormalFormatIgnored)
            {
                activeSheet.Workbook.Styles.Normalize(ref executedResult);
                format_is_normal = false;
            }
            else
            {
                format_is_normal = executedResult.Format.IsNormalStyle();
            }
            AutoFilterOperator @operator = (AutoFilterOperator)arg;
            GrapeCity.Spreadsheet.Commands.FilterCommand o = null;
            // The criterion comes from the active cell: its fill (NoFill for a normal format),
            // font color (Auto for a normal format), icon, or Text.
            switch (@operator)
            {
                case AutoFilterOperator.FilterCellColor:
                    o = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(autoFilter, activeSheet, selection, format_is_normal ? Fill.NoFill : executedResult.Format.Fill);
                    break;
                case AutoFilterOperator.FilterFontColor:
                    o = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(autoFilter, activeSheet, selection, format_is_normal ? Color.Auto : executedResult.Format.Font.Color);
                    break;
                case AutoFilterOperator.FilterIcon:
                    o = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(autoFilter, activeSheet, selection, executedResult.Icon);
                    break;
                case AutoFilterOperator.FilterValues:
                    o = GrapeCity.Spreadsheet.Commands.FilterCommand.FilterBy(autoFilter, activeSheet, selection, activeSheet.Cells[row, column].Text);
                    break;
            }
            // The command runs through the undo manager, and the Success of that execution is the
            // handler's result.
            return spread.UndoManager.Execute(o).Success;
        }

        private bool ToggleAutoFilter(BuiltInCommands command, object arg)
        {
            // With CanMergeCells the toggle runs as an undoable filter command. The other path
            // changes the range directly, outside the undo manager.
            if (CanMergeCells)
            {
                ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions.Toggle);
            }
            else
            {
                RalraNo spread = Spread;
                Worksheet activeSheet = ActiveWorksheet;
                Reference executionSelection = GrapeCity.Spreadsheet.UI.UIHelper.GetExecutionSelection(activeSheet);
                if (!executionSelection.IsEmpty())
                {
                    IRange range = activeSheet.Cells[executionSelection.Row, executionSelection.Column, executionSelection.Row2, executionSelection.Column2];
                    if (range != null)
                    {
                        // After the direct AutoFilter call, the undo and redo history is cleared.
                        range.AutoFilter(false, true);
                        ClearUndoRedoHistory();
                    }
                    // The sort and filter group is refreshed whenever the selection is not empty,
                    // even when no range was produced.
                    UpdateSortFilterGroup(FindTabContainer(RibbonTabType.Data, true));
                }
            }
            return true;
        }

        private bool ClearFilters(BuiltInCommands command, object arg)
        {
            // With CanMergeCells, a pivot table at the active cell gets its filters cleared
            // through a pivot command with field -1; otherwise an undoable auto filter Clear runs.
            // The handler always returns true.
            if (CanMergeCells)
            {
                GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable = Spread.AsWorkbook().ActiveSheet.ActiveCell.PivotTable;
                if (pivotTable != null)
                {
                    GrapeCity.Spreadsheet.Commands.Command clearCommand = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.ClearFilters(pivotTable, -1, null);
                    Spread.UndoManager.Execute(clearCommand);
                }
                else
                {
                    // A non-null arg is unboxed as the int field offset; null gives -1, which
                    // ExecuteFilterAction keeps for Clear.
                    ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions.Clear, (arg == null) ? (-1) : ((int)arg));
                }
            }
            else
            {
                RalraNo spread = Spread;
                Worksheet activeSheet = ActiveWorksheet;
                Reference selection = activeSheet.View.GetSelection(0);
                IRange range = activeSheet.Cells[selection.Row, selection.Column, selection.Row2, selection.Column2];
                // The active table's filter takes priority over the sheet's; with neither, nothing
                // happens.
                IAutoFilter autoFilter = (ActiveTable?.AutoFilter ?? activeSheet.AutoFilter);
                if (autoFilter != null)
                {
                    bool displayFilterIcon = true;
                    if (autoFilter is AutoFilter)
                    {
                        AutoFilter f = autoFilter as AutoFilter;
                        // When the concrete AutoFilter's range row is -1, ShowAllData is called
                        // with displayFilterIcon false; any other IAutoFilter keeps true.
                        if (f.Range.Row == -1)
                        {
                            displayFilterIcon = false;
                        }
                    }

                    autoFilter.ShowAllData(displayFilterIcon);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false only on the direct path when neither the active table nor the sheet has a
        /// filter.
        /// </summary>
        private bool ReapplyFilter(BuiltInCommands command, object arg)
        {
            if (CanMergeCells)
            {
                ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions.ReApply);
                return true;
            }
            RalraNo spread = Spread;
            Worksheet activeSheet = ActiveWorksheet;
            Reference selection = activeSheet.View.GetSelection(0);
            IRange range = activeSheet.Cells[selection.Row, selection.Column, selection.Row2, selection.Column2];
            IAutoFilter autoFilter = (ActiveTable?.AutoFilter ?? activeSheet.AutoFilter);
            if (autoFilter != null)
            {
                autoFilter.ApplyFilter();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds and runs an undoable FilterCommand for the selection. An empty selection does
        /// nothing. The filter is the table's at the active cell, or else the sheet's.
        /// </summary>
        private void ExecuteFilterAction(GrapeCity.Spreadsheet.Commands.AutoFilterActions action, int fieldOffset = -1)
        {
            RalraNo spread = Spread;
            Worksheet activeSheet = ActiveWorksheet;
            Reference selection = activeSheet.View.GetSelection(0);
            activeSheet.View.GetActiveCell(out var row, out var column);
            if (selection.IsEmpty())
            {
                return;
            }
            activeSheet.View.GetActiveCell(out var _, out var colCurrent);
            Table table = activeSheet.Tables.Find(row, column);
            AutoFilter autoFilter = ((table != null) ? table.AutoFilter : activeSheet.AutoFilter);
            // An explicit fieldOffset is kept. When it is -1 and the action is Clear, it stays -1.
            if (fieldOffset == -1)
            {
                if (action != GrapeCity.Spreadsheet.Commands.AutoFilterActions.Clear)
                {
                    // Example: with the active cell in column 5 and a filter range starting at
                    // column 2 that overlaps the selection, the offset is 3. With no filter, or no
                    // overlap, and a selection starting at column 4, it is 1.
                    fieldOffset = ((autoFilter == null || !autoFilter.Range.Overlaps(selection.Row, selection.Column, selection.Row2, selection.Column2)) ? (colCurrent - selection.Column) : (colCurrent - autoFilter.Range.Column));
                }
                else
                {
                    fieldOffset = -1;
                }
            }
            // Criteria are null and the operator is And, so the action alone decides what the
            // command does.
            GrapeCity.Spreadsheet.Commands.FilterCommand filterCommand = new GrapeCity.Spreadsheet.Commands.FilterCommand(autoFilter, fieldOffset, action, null, AutoFilterOperator.And, null, activeSheet, selection);
            Spread.UndoManager.Execute(filterCommand);
        }

        private void AddDataToolsGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("DataTools");
            ribbonGroup.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DataTools);
            ribbonGroup.Add(new RibbonButton("TextToColumns"));
            RibbonButton ribbonButton = new RibbonButton("RemoveDuplicates");
            ribbonButton.IsLarge = true;
            ribbonGroup.Add(ribbonButton);
            // The split button's first item uses the same name, DataValidation; CreateDataTab and
            // OnDataValidationDropDown both rely on it.
            RibbonSplitButton ribbonSplitButton = new RibbonSplitButton("DataValidation");
            ribbonSplitButton.Core.DropDown += OnDataValidationDropDown;
            RibbonItemCollection items = ribbonSplitButton.Items;
            RibbonButton arg = new RibbonButton("DataValidation");
            items.Add(arg);
            items.Add(new RibbonButton("CircleInvalidData"));
            items.Add(new RibbonButton("ClearValidationCircles"));
            ribbonGroup.Add(ribbonSplitButton);
            tab.Groups.Add(ribbonGroup);
        }

        /// <summary>
        /// Runs on each drop-down, so the DataValidation entry reflects read-only mode at the
        /// moment the list opens.
        /// </summary>
        private void OnDataValidationDropDown(object sender, EventArgs e)
        {
            SplitButton2 obj = (SplitButton2)sender;
            obj.Items["DataValidation"].Enabled = !IsReadOnlyMode;
        }

        private void AddForecastGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("Forecast");
            RibbonMenu ribbonMenu = new RibbonMenu("WhatIfAnalysis");
            ribbonMenu.IsLarge = true;
            RibbonItemCollection items = ribbonMenu.Items;
            // The menu's drop-down handler re-evaluates the DataTable entry each time it opens;
            // GoalSeek is not changed there.
            ribbonMenu.NativeMenu.DropDown += OnWhatIfDropDown;
            items.Add(new RibbonButton("GoalSeek"));
            items.Add(new RibbonButton("DataTable"));
            ribbonGroup.Add(ribbonMenu);
            ribbonGroup.Add(new RibbonButton("ForecastSheet"));
            tab.Groups.Add(ribbonGroup);
        }

        private void OnWhatIfDropDown(object sender, EventArgs e)
        {
            Worksheet activeSheet = ActiveWorksheet;
            RibbonMenuItem obj = (RibbonMenuItem)sender;
            // DataTable needs an unprotected sheet with at least one row and one column, and
            // read-only mode off. Example: a sheet with 0 rows disables it.
            obj.Items["DataTable"].Enabled = activeSheet.ProtectionMode == ProtectionMode.None && ((WorksheetBase)activeSheet).RowCount > 0 && ((WorksheetBase)activeSheet).ColumnCount > 0 && !IsReadOnlyMode;
        }

        private void AddOutlineGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup ribbonGroup = new RibbonGroup("Outline");
            ribbonGroup.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.DataOutline);
            RibbonButton ribbonButton = new RibbonButton("Group");
            // Group uses Alt+Shift+Right and the Ungroup split button uses Alt+Shift+Left;
            // ShowDetail and HideDetail show text only.
            ribbonButton.ShortcutKeys = (Keys.Right | Keys.Shift | Keys.Alt);
            ribbonButton.IsLarge = true;
            ribbonGroup.Add(ribbonButton);
            RibbonSplitButton ribbonSplitButton = new RibbonSplitButton("Ungroup");
            ribbonSplitButton.ShortcutKeys = (Keys.Left | Keys.Shift | Keys.Alt);
            RibbonButton item = new RibbonButton("Ungroup")
            {
                IsLarge = true
            };
            ribbonSplitButton.AddItem(item);
            ribbonSplitButton.AddItem(new RibbonButton("ClearOutline"));
            ribbonGroup.Add(ribbonSplitButton);
            RibbonButton ribbonButton2 = new RibbonButton("ShowDetail");
            ribbonButton2.ShowImage = false;
            ribbonGroup.Add(ribbonButton2);
            RibbonButton ribbonButton3 = new RibbonButton("HideDetail");
            ribbonButton3.ShowImage = false;
            ribbonGroup.Add(ribbonButton3);
            ribbonGroup.HasLauncherButton = true;
            // The group's launcher button runs the Outline command through OnOutlineLauncherClick.
            ribbonGroup.NativeGroup.DialogLauncherClick += OnOutlineLauncherClick;
            tab.Groups.Add(ribbonGroup);
        }

        private void OnOutlineLauncherClick(object sender, EventArgs e)
        {
            ExecuteCommand(BuiltInCommands.Outline, null);
        }

        /// <summary>
        /// Goal Seek, Data Table and Forecast Sheet dialogs all open modeless through
        /// ShowModelessDialog, and each handler returns true.
        /// </summary>
        private bool ShowGoalSeek(BuiltInCommands command, object arg)
        {
            ShowModelessDialog(FarPoint.Win.Spread.Dialogs.BuiltInDialogs.GoalSeek(Spread));
            return true;
        }

        private bool ShowDataTable(BuiltInCommands command, object arg)
        {
            ShowModelessDialog(FarPoint.Win.Spread.Dialogs.BuiltInDialogs.DataTable(Spread));
            return true;
        }

        private bool ShowForecastSheet(BuiltInCommands command, object arg)
        {
            ShowModelessDialog(FarPoint.Win.Spread.Dialogs.BuiltInDialogs.ForecastSheet(Spread));
            return true;
        }

        /// <summary>
        /// The FormClosed handler is attached before the ribbon is disabled and the form shown, so
        /// closing the dialog enables the ribbon again. Every dialog is owned by the spread's
        /// top-level control.
        /// </summary>
        private void ShowModelessDialog(Form dialog)
        {
            dialog.FormClosed += OnDialogFormClosed;
            SetRibbonEnabled(isEnabled: false);
            // A ModelessForm is shown through its own type's Show; other forms use Form.Show.
            if (dialog is ModelessForm form)
            {
                form.Show(((Control)Spread).TopLevelControl);
            }
            else
            {
                dialog.Show(((Control)Spread).TopLevelControl);
            }
        }

        private void OnDialogFormClosed(object sender, FormClosedEventArgs e)
        {
            SetRibbonEnabled(isEnabled: true);
        }

        private void SetRibbonEnabled(bool isEnabled)
        {
            ribbonHost.Enabled = isEnabled;
        }

        /// <summary>
        /// Returns false, and disables nothing, when no Text to Columns form is returned.
        /// </summary>
        private bool ShowTextToColumns(BuiltInCommands command, object arg)
        {
            System.Windows.Forms.Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.TextToColumns(Spread);
            if (form != null)
            {
                ShowModelessDialog(form);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both validation-circle commands act on the active sheet's validations and always return
        /// true.
        /// </summary>
        private bool ClearValidationCircles(BuiltInCommands command, object arg)
        {
            Spread.ActiveSheet.Validations.ClearCircles();
            return true;
        }

        private bool CircleInvalidData(BuiltInCommands command, object arg)
        {
            Spread.ActiveSheet.Validations.CircleInvalid();
            return true;
        }

        private bool ShowValidationDialog(BuiltInCommands command, object arg)
        {
            // Cell editing is stopped before the conflict check and before the dialog opens.
            if (Spread.EditMode)
            {
                Spread.StopCellEditing();
            }
            WorksheetBase worksheetDataContext = ActiveWorksheet;
            bool modifyRange = false;
            // A null arg selects the data validation form; any other value selects the cell
            // validators form. Both receive the modifyRange value the conflict check produced.
            bool mayBeMultipleValidation = arg == null;
            if (CheckValidationConflicts(mayBeMultipleValidation, ref modifyRange))
            {
                Form resultDialog;
                if (mayBeMultipleValidation)
                {
                    resultDialog = Spread.ShowDataValidationForm(Spread.FindForm(), modifyRange, false);
                }
                else
                {
                    resultDialog = Spread.ShowCellValidatorsForm(Spread.FindForm(), modifyRange, false);
                }
                if (resultDialog != null)
                {
                    ShowModelessDialog(resultDialog);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the user cancels a prompt, and true otherwise. modifyRange says
        /// whether the dialog should change the validation's range. More than one matching
        /// validation in the selection gives an OK/Cancel prompt; a single validation that the
        /// selection only partly covers gives a Yes/No/Cancel prompt.
        /// </summary>
        private bool CheckValidationConflicts(bool isDataValidationDlg, ref bool modifyRange)
        {
            string message = null;
            string str2 = null;
            int num = 0;
            DataValidation existingValidation = null;
            modifyRange = false;
            Worksheet worksheetDataContext = ActiveWorksheet;
            DataValidations validations = worksheetDataContext.DataValidations;
            worksheetDataContext.View.GetActiveCell(out var row, out var col);
            Reference[] ranges = worksheetDataContext.View.GetSelections(requireAccessibleRefs: false);
            // With no selections, the active cell alone is checked.
            if (ranges == null || ranges.Length == 0)
            {
                ranges = new Reference[1]
                {
                    new Reference(row, col, row, col)
                };
            }
            // Each dialog type has its own pair of localized messages.
            RibbonResourceManager localization = CreateRibbonResources();
            if (isDataValidationDlg)
            {
                str2 = localization.GetString("MessageBox_Extend_Validation_Range");
                message = localization.GetString("MessageBox_Multiple_Validation");
            }
            else
            {
                str2 = localization.GetString("MessageBox_Extend_Validators_Range");
                message = localization.GetString("MessageBox_Multiple_Validators");
            }
            for (int i = 0; i < ranges.Length; i++)
            {
                Reference range = ranges[i];
                // Each range is refined in place before its conditions are read.
                worksheetDataContext.RefineAccessibleRangeReference(ref range);
                GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition[] array = validations.DumpConditions(range.Row, range.Column, range.Row2, range.Column2);
                foreach (GrapeCity.Spreadsheet.Conditional.ConditionalObjects<DataValidator, DataValidation, DataValidationExecutedResult>.Condition cond in array)
                {
                    DataValidation validation = cond.Container;
                    // For the data validation dialog every built-in condition counts, so one
                    // validation listed twice gives 2. For the validators dialog a non-built-in
                    // validation counts only if it differs from the last one counted. Example: V1,
                    // V1, V2 gives 1, 1, 2.
                    if ((isDataValidationDlg && validation is BuiltInDataValidation) || (!isDataValidationDlg && !(validation is BuiltInDataValidation) && validation != existingValidation))
                    {
                        num++;
                        existingValidation = validation;
                    }
                    if (num > 1)
                    {
                        // OK sets modifyRange and lets the dialog open; Cancel stops it.
                        DialogResult dialogResult = MessageBox.Show(this, message, Spread.MessageBoxCaption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                        if (dialogResult == DialogResult.OK)
                        {
                            modifyRange = true;
                            return true;
                        }
                        return false;
                    }
                }
            }
            // With exactly one counted validation, each of its references is tested against each
            // selection range. The first pair that intersects but fails Overlaps triggers the
            // prompt.
            if (num == 1)
            {
                for (int j = 0; j <= existingValidation.ReferenceCount - 1; j++)
                {
                    Reference existingRange = existingValidation.GetReference(j);
                    for (int k = 0; k < ranges.Length; k++)
                    {
                        Reference reference = ranges[k];
                        worksheetDataContext.RefineAccessibleRangeReference(ref reference);
                        if (!existingRange.Overlaps(reference.Row, reference.Column, reference.Row2, reference.Column2) && existingRange.IsIntersected(ref reference))
                        {
                            DialogResult dialogResult2 = MessageBox.Show(this, str2, Spread.MessageBoxCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                            // Yes changes the range, No keeps it but still opens the dialog, and
                            // Cancel stops.
                            if (dialogResult2 == DialogResult.Yes)
                            {
                                modifyRange = true;
                                return true;
                            }
                            if (dialogResult2 == DialogResult.No)
                            {
                                modifyRange = false;
                                return true;
                            }
                            if (dialogResult2 == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            // With no conflicts found, the dialog opens with modifyRange set to true.
            modifyRange = true;
            return true;
        }
    }
}
