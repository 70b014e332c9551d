using System.ComponentModel;
using System.Globalization;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// The states the ribbon reads from the attached grid and its workbook to decide what it offers.
    /// </summary>
    public partial class RibbonBar
    {
        /// <summary>Makes the bar: its licence is checked (the class's LicenseProvider), the ribbon control it shows and the
        /// timer that applies the state notices NotifyStateChange combines. The tabs are built when a grid is attached.</summary>
        public RibbonBar()
        {
            LicenseManager.Validate(typeof(RibbonBar), this);
            scaleFactor = FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor;
            ribbonHost = new SpreadC1Ribbon(this);
            Controls.Add(ribbonHost);
            refreshTimer = new System.Windows.Forms.Timer();
            refreshTimer.Tick += OnRefreshTimerTick;
        }

        /// <summary>The ribbon's own state (editing text, read-only, overlay ...); ApplyInteractionState sets it.</summary>
        private InteractionState CurrentInteractionState
        {
            get { return themeManager; }
            set { themeManager = value; }
        }

        /// <summary>The grid's modeless state: picking a range or showing a modeless form, else Empty.</summary>
        private InteractionState CurrentMode
        {
            get
            {
                SpreadView root = spreadControl.GetRootWorkbook();
                if (root.IsModelessSelecting)
                    return InteractionState.ModelessSelectingRange;
                return root.IsModelessFormShowing ? InteractionState.ModelessFormShowing : InteractionState.Empty;
            }
        }

        /// <summary>The grid draws its shapes, notes and comments with the enhanced shape engine (the ribbon then builds the
        /// shape tabs and galleries and runs the engine's commands; else the windowless shapes' older paths).</summary>
        private bool HasShapeSelection => spreadControl.Features.EnhancedShapeEngine;

        /// <summary>The grid keeps the current ribbon (LegacyBehaviors.Ribbon off): its changes run as undoable commands and
        /// it offers table styles, pivot tables, hyperlinks and the merge menu.</summary>
        private bool CanMergeCells => (spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) == LegacyBehaviors.None;

        /// <summary>The active sheet is a worksheet of cells (not a chart or other sheet).</summary>
        private bool IsDrawingLocked
        {
            get
            {
                Worksheet worksheet = ActiveWorksheet;
                return worksheet != null && ((ISheet)worksheet).Type == WorksheetType.Worksheet;
            }
        }

        /// <summary>The grid's sheet selects cells (its ReadOnly operation mode selects none).</summary>
        private bool HasSelection => ActiveSheetView != null && ActiveSheetView.OperationMode != OperationMode.ReadOnly;

        /// <summary>Cells of the active sheet may be selected: the sheet is unprotected or its protection lets unlocked cells be selected.</summary>
        private bool CanFormatAlignment
        {
            get
            {
                Worksheet worksheet = ActiveWorksheet;
                return worksheet != null && IsWorksheetLocked(worksheet, WorksheetLocks.SelectUnlockedCells);
            }
        }

        /// <summary>The protection of the active sheet covers the contents of its locked cells.</summary>
        private bool AllowSorting
        {
            get
            {
                Worksheet worksheet = ActiveWorksheet;
                return worksheet != null && (worksheet.Locks & WorksheetLocks.Content) != WorksheetLocks.None;
            }
        }

        /// <summary>The grid's sheet does not enforce protection (SheetView.Protect off), so the ribbon lets its layout be
        /// changed while the workbook reports the sheet protected.</summary>
        private bool CanEditLayout => ActiveSheetView != null && !ActiveSheetView.Protect;

        /// <summary>The cells the commands act on may be changed: the sheet is unprotected or none of them is locked
        /// (kept until the selection changes: ResetCachedStates).</summary>
        private bool CanEditCells
        {
            get
            {
                if (pendingRefreshLock == null)
                {
                    Worksheet worksheet = ActiveWorksheet;
                    bool editable = worksheet != null;
                    if (editable && worksheet.ProtectionMode != ProtectionMode.None)
                    {
                        foreach (Reference r in UIHelper.GetExecutionSelections(worksheet))
                        {
                            if (worksheet.Cells[r.Row, r.Column, r.Row2, r.Column2].Locked)
                            {
                                editable = false;
                                break;
                            }
                        }
                    }
                    pendingRefreshLock = editable;
                }
                return pendingRefreshLock.Value;
            }
        }

        /// <summary>Several ranges are selected: filtering, tables, pivot tables, duplicates removal and links act on one
        /// (kept until the selection changes: ResetCachedStates).</summary>
        private bool IsFilterDisabled
        {
            get
            {
                if (pendingRefreshFlag == null)
                {
                    Worksheet worksheet = ActiveWorksheet;
                    pendingRefreshFlag = worksheet != null && worksheet.View.SelectionCount > 1;
                }
                return pendingRefreshFlag.Value;
            }
        }

        /// <summary>A selected range overlaps a table, whose cells can't be merged.</summary>
        private bool IsMergeRestricted
        {
            get
            {
                Worksheet worksheet = ActiveWorksheet;
                foreach (Reference r in UIHelper.GetExecutionSelections(worksheet))
                {
                    Table[] tables = worksheet.Tables.Query(r.Row, r.Column, r.Row2, r.Column2, true);
                    if (tables != null && tables.Length > 0)
                        return true;
                }
                return false;
            }
        }

        /// <summary>The culture the workbook formats numbers and dates in.</summary>
        private CultureInfo Culture => Workbook.WorkbookSet.Culture;

        /// <summary>Whether the selection's table rows (data rows, not the header or totals) and table columns may be
        /// deleted: the active cell's table holds the selection and the sheet is unprotected and not read-only.</summary>
        private void GetTableModifyState(Worksheet sheet, out bool modifyTableRow, out bool modifyTableColumn)
        {
            modifyTableRow = modifyTableColumn = false;
            Table table = ActiveTable;
            if (table == null || IsReadOnlyMode || sheet.ProtectionMode != ProtectionMode.None)
                return;
            Reference tableRange = table.Range;
            Reference selection = UIHelper.GetExecutionSelection(sheet);
            bool inColumns = selection.Column >= tableRange.Column && selection.Column2 <= tableRange.Column2;
            modifyTableColumn = inColumns && selection.Row >= tableRange.Row && selection.Row2 <= tableRange.Row2;
            modifyTableRow = inColumns && selection.Row >= tableRange.Row + (table.ShowHeaders ? 1 : 0)
                && selection.Row2 <= tableRange.Row2 - (table.ShowTotals ? 1 : 0);
        }

        /// <summary>Runs the tab's state update now when it is the selected tab (a full update, or the cells' one);
        /// else marks it for an update when it is next shown.</summary>
        private void RefreshTab(RibbonTab tab, bool full)
        {
            if (!tab.Selected)
            {
                tab.InvalidateState();
                return;
            }
            ApplyStateChange(StateEventArgs.GetFullUpdateEventArgs(full ? StateType.Any : StateType.Cell));
        }
    }
}
