using System;
using System.Collections.Generic;
namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    using PivotTables = global::GrapeCity.Spreadsheet.PivotTables;

    /// <summary>
    /// Field indices that stand for no real pivot field: Data (-2) is the Values pseudo-field
    /// that holds the data fields.
    /// </summary>
    internal enum IndexItemType
    {
        Data = -2
    }

    /// <summary>
    /// Base for undoable pivot table commands. The table is held by name and worksheet, not by
    /// object, so later lookups resolve whatever instance currently carries that name.
    /// </summary>
    abstract public class PivotTableCommand : Command
    {
        internal string _pivotTableName;
        internal Worksheet _pivotTableWorksheet;
        internal int _row, _col;
        bool _activeCellIsChanged;
        internal Selection[] _selections;
        internal int _activePane;
        private protected PivotTableCommand() { }
        private protected PivotTableCommand(IWorkbook workbook) : base(workbook)
        {
        }

        /// <summary>
        /// Casts to SpreadsheetPivotTable, so any other IPivotTable implementation throws
        /// InvalidCastException here.
        /// </summary>
        internal PivotTableCommand(PivotTables.IPivotTable pivotTable)
        {
            this._pivotTableName = pivotTable.Name;
            this._pivotTableWorksheet = ((SpreadsheetPivotTable)pivotTable).Worksheet;
        }

        /// <summary>
        /// Notifies the UI that the pivot field state has changed.
        /// </summary>
        internal virtual void OnStateChanged()
        {
            // The event is raised only for UI actions, and only when a UI manager exists and
            // agrees to fire state changes.
            if (IsUIAction && _workbook.WorkbookSet.UIManager != null && _workbook.WorkbookSet.UIManager.ShouldFireStateChanged())
            {
                UI.PivotTableStateEventArgs e = new UI.PivotTableStateEventArgs() { PivotField = true };
                _workbook.WorkbookSet.UIManager.OnStateChanged(e);
            }
        }

        /// <summary>
        /// Gets the command result, moving the active cell into the pivot table when needed.
        /// </summary>
        /// <param name="isUndo">if set to <c>true</c>, restores the previous selection.</param>
        /// <returns></returns>
        internal virtual CommandResult GetCommandResult(bool isUndo = false)
        {
            // On undo, the saved selection is returned only if the forward run moved the active
            // cell. Otherwise the result falls through to no action.
            if (isUndo)
            {
                if (_activeCellIsChanged)
                {
                    // _selections and _activePane are set only on the forward path that sets
                    // _activeCellIsChanged, so the array is filled whenever this branch runs.
                    ref Selection selection = ref _selections[_activePane];
                    CellReference activeCell = new CellReference(_row, _col);
                    Reference[] ranges = selection.ExtractSelections();
                    return new CommandResult(true, CommandActions.SelectScroll, targetWorksheet, ranges, activeCell);
                }
            }
            else
            {
                Worksheet activeSheet = _workbook.ActiveSheet;
                // The active cell is moved only when it lies outside the pivot table. This keeps
                // the user's position when they are already inside it.
                if (activeSheet.Cells[activeSheet.ActiveCell.Row, activeSheet.ActiveCell.Column].PivotCell == null)
                {
                    // Captures the selection, pane and cell before the move, so that undo can put
                    // them back exactly.
                    _selections = activeSheet._view.CloneSelections();
                    _activePane = activeSheet._view._activePane;
                    _row = activeSheet.ActiveCell.Row;
                    _col = activeSheet.ActiveCell.Column;
                    // TableRange1 excludes the page filter area. When it is null, TableRange2 is
                    // used instead, which includes the filter rows.
                    IRange tableRange = ((PivotTables.IPivotTable)PivotTable).TableRange1;
                    if (tableRange == null)
                    {
                        tableRange = ((PivotTables.IPivotTable)PivotTable).TableRange2;
                    }
                    // Puts the active cell on the top-left cell of the table. For example, a table
                    // at D5:H20 makes D5 active.
                    CellReference activeCell = new CellReference(tableRange.Row, tableRange.Column);
                    Reference[] ranges = new Reference[] { new Reference(tableRange.Row, tableRange.Column) };
                    _activeCellIsChanged = true;
                    return new CommandResult(true, CommandActions.SelectScroll, activeSheet, ranges, activeCell);
                }
            }
            // Reached on undo without a saved move, or when the active cell is already a pivot
            // cell.
            return new CommandResult(true, CommandActions.None, targetWorksheet, (Reference[])null);
        }

        /// <summary>
        /// Resolved by name on every access. It returns whatever the worksheet's collection gives
        /// for that name at the time of the call.
        /// </summary>
        internal GrapeCity.Spreadsheet.PivotTables.PivotTable PivotTable
        {
            get
            {
                return _pivotTableWorksheet.PivotTables[this._pivotTableName];
            }
        }

        /// <summary>
        /// Refreshes the PivotTable.
        /// </summary>
        /// <param name="pivotTable">The pivot table to refresh.</param>
        /// <returns></returns>
        public static Command RefreshPivotTable(PivotTables.IPivotTable pivotTable)
        {
            return new RefreshPivotTableCommand(pivotTable);
        }

        /// <summary>
        /// Deletes the PivotTable
        /// </summary>
        /// <param name="pivotTable">The pivot table to remove.</param>
        /// <returns></returns>
        public static Command DeletePivotTable(PivotTables.IPivotTable pivotTable)
        {
            return new DeletePivotTableCommand(pivotTable);
        }

        /// <summary>
        /// Create PivotTable.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="sourceReference">The source reference.</param>
        /// <param name="destinationReference">The destination range.</param>
        /// <returns></returns>
        public static Command CreatePivotTable(IWorkbook workbook, string sourceReference, string destinationReference)
        {
            return new CreatePivotTableCommand(workbook, sourceReference, destinationReference);
        }

        internal static Command MovePivotTable(PivotTables.IPivotTable pivotTable, WorksheetReference worksheetReference)
        {
            return new PivotTableMoveCommand(pivotTable, worksheetReference);
        }

        /// <summary>
        /// Update or Move PivotField.
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotField"></param>
        /// <param name="orientation"></param>
        /// <param name="keepOnlySelectedItems"></param>
        /// <param name="subtotals"></param>
        /// <param name="function"></param>
        /// <param name="calculation"></param>
        /// <param name="removeGrandTotals"></param>
        /// <returns></returns>
        public static Command UpdatePivotField(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField, 
            PivotTables.PivotFieldOrientation? orientation = null, bool? keepOnlySelectedItems = null,
            PivotTables.ConsolidationFunction? subtotals = null, PivotTables.ConsolidationFunction? function = null,
            PivotTables.PivotFieldCalculation? calculation = null, bool? removeGrandTotals = null)
        {
            // Only the field index is stored, not the field object, so the command re-resolves the
            // field when it runs.
            return new UpdatePivotFieldCommand(UpdatePivotFieldCommand.Actions.Update, pivotTable, pivotField.Index, orientation, keepOnlySelectedItems, subtotals, function, calculation, removeGrandTotals);
        }

        /// <summary>
        /// Expands or collapses the PivotField.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <param name="pivotField">The pivot field.</param>
        /// <param name="pivotItem">The pivot item.</param>
        /// <param name="showDetail">The show detail.</param>
        /// <param name="entireField"></param>
        /// <returns></returns>
        public static Command ExpandCollapsePivotField(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField, 
            PivotTables.IPivotItem pivotItem, bool showDetail, bool entireField = true)
        {
            // An index of -1 means the whole field. It is used when entireField is true or no item
            // is given, so a null pivotItem is never dereferenced.
            return UpdatePivotFieldCommand.ExpandCollapse(pivotTable, pivotField.Index, entireField || pivotItem == null? -1: pivotItem.Index, showDetail);
        }

        /// <summary>
        /// Drills-to the PivotField.
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotField"></param>
        /// <param name="pivotItem"></param>
        /// <param name="pivotItemName"></param>
        /// <returns></returns>
        public static Command DrillToPivotField(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField, PivotTables.IPivotItem pivotItem, string pivotItemName)
        {
            return UpdatePivotFieldCommand.DrillTo(pivotTable, pivotField, pivotItem, pivotItemName);
        }

        /// <summary>
        /// Moves the PivotField.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <param name="pivotField">The pivot field.</param>
        /// <param name="pivotItem">The pivot item.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="beginEnd"></param>
        /// <param name="upDown"></param>
        /// <param name="leftRight"></param>
        /// <param name="toRowsColumns"></param>
        /// <returns></returns>
        public static Command MovePivotField(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField,
            PivotTables.IPivotItem pivotItem = null, PivotTables.PivotFieldOrientation? orientation = null,
            bool? beginEnd = null, bool? upDown = null, bool? leftRight = null, bool? toRowsColumns = null)
        {
            // A null item becomes index -1.
            return new UpdatePivotFieldCommand(UpdatePivotFieldCommand.Actions.Move, pivotTable, pivotField.Index, pivotItem == null? -1: pivotItem.Index, null, orientation, beginEnd, upDown, leftRight, toRowsColumns);
        }

        /// <summary>
        /// Update PivotTable options.
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <returns></returns>
        public static PivotTableOptionsCommand Options(PivotTables.IPivotTable pivotTable)
        {
            return new PivotTableOptionsCommand(pivotTable);
        }

        /// <summary>
        /// Filter PivotTable based on the selection indices
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotFieldIndex"></param>
        /// <param name="visibleItemsList"></param>
        /// <returns></returns>
        public static Command Filter(PivotTables.IPivotTable pivotTable, int pivotFieldIndex, IndexBitmap visibleItemsList)
        {
            return new PivotTableFilterCommand(pivotTable, pivotFieldIndex, visibleItemsList);
        }

        /// <summary>
        /// Filter PivotTable based on the selection indices when the pivotfield orientation is Filter
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotFieldIndex"></param>
        /// <param name="selectedIndex"></param>
        /// <returns></returns>
        public static Command PageFilter(PivotTables.IPivotTable pivotTable, int pivotFieldIndex, int selectedIndex)
        {
            return new PivotTableFilterCommand(pivotTable, pivotFieldIndex, selectedIndex);
        }

        /// <summary>
        /// Removes PivotFilter and the associated PivotFilters on the PivotField
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotFieldIndex"></param>
        /// <param name="pivotFilter"></param>
        /// <returns></returns>
        public static Command ClearFilters(PivotTables.IPivotTable pivotTable, int pivotFieldIndex, PivotTables.IPivotFilter pivotFilter)
        {
            return new ClearPivotFilterCommand(pivotTable, pivotFieldIndex, pivotFilter as PivotTables.PivotFilter);
        }

        /// <summary>
        /// Filter PivotTable based on the filter type specified
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotFieldIndex"></param>
        /// <param name="type"></param>
        /// <param name="criteria1"></param>
        /// <param name="criteria2"></param>
        /// <param name="dataFieldPosition"></param>
        /// <param name="wholeDays"></param>
        /// <returns></returns>
        public static Command Filter(PivotTables.IPivotTable pivotTable, int pivotFieldIndex, PivotTables.PivotFilterType type,
            object criteria1 = null, object criteria2 = null, int dataFieldPosition = -1, bool wholeDays = false)
        {
            return new PivotTableFilterCommand(pivotTable, pivotFieldIndex, type, criteria1, criteria2, dataFieldPosition, wholeDays);
        }

        /// <summary>
        /// Sorts the pivot field by using FieldSortType.
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotFieldIndex"></param>
        /// <param name="sortOrder"></param>
        /// <param name="dataFieldPosition"></param>
        /// <param name="sortType"></param>
        /// <returns></returns>
        public static Command SortField(PivotTables.IPivotTable pivotTable, int pivotFieldIndex, PivotTables.FieldSortType sortOrder, int dataFieldPosition = -1, SortType sortType = SortType.SortLabels)
        {
            // -2 is a sentinel field index that selects sorting of the data fields instead of a
            // single field.
            if (pivotFieldIndex == -2)
            {
                return SortFieldCommand.SortDataFields(pivotTable, sortOrder, sortType);
            }
            return new SortFieldCommand(pivotTable, pivotFieldIndex, sortOrder, dataFieldPosition, sortType);
        }

        public static Command UpdateFields(PivotTables.IPivotTable pivotTable,
            Tuple<int, PivotTables.PivotFieldOrientation>[] pivotFields,
            Tuple<PivotTables.PivotDataField, string>[] dataFields)
        {
            return new UpdateFieldsCommand(pivotTable, pivotFields, dataFields);
        }

        /// <summary>
        /// Removes the PivotField found at a given orientation and position
        /// </summary>
        /// <param name="pvTable"></param>
        /// <param name="orientation"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Command DeleteField(PivotTables.IPivotTable pvTable, PivotTables.PivotFieldOrientation orientation, int position)
        {
            return new DeleteFieldCommand(pvTable, orientation, position);
        }

        /// <summary>
        /// Moves the PivotField based on the orientation.
        /// </summary>
        /// <param name="pvTable"></param>
        /// <param name="position"></param>
        /// <param name="orientation"></param>
        /// <param name="newOrientation"></param>
        /// <param name="newPosition"></param>
        /// <returns></returns>
        public static Command MoveField(PivotTables.IPivotTable pvTable, int position, PivotTables.PivotFieldOrientation orientation, PivotTables.PivotFieldOrientation newOrientation, int newPosition)
        {
            return new MoveFieldCommand(pvTable, position, orientation, newOrientation, newPosition);
        }

        /// <summary>
        /// Changes the position of PivotField in the given orientation
        /// </summary>
        /// <param name="pvTable"></param>
        /// <param name="position"></param>
        /// <param name="orientation"></param>
        /// <param name="newPosition"></param>
        /// <returns></returns>
        public static Command ChangeField(PivotTables.IPivotTable pvTable, int position, PivotTables.PivotFieldOrientation orientation, int newPosition)
        {
            return new ChangeFieldCommand(pvTable, position, orientation, newPosition);
        }

        /// <summary>
        /// Create pivot field settings.
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotField"></param>
        /// <param name="customName"></param>
        /// <param name="function"></param>
        /// <param name="calculation"></param>
        /// <param name="numberFormat"></param>
        /// <param name="baseField"></param>
        /// <param name="baseItem"></param>
        /// <returns></returns>
        public static Command CreateFieldSettings(PivotTables.IPivotTable pivotTable,  PivotTables.IPivotField pivotField, 
            string customName, PivotTables.ConsolidationFunction function, PivotTables.PivotFieldCalculation calculation, NumberFormat numberFormat, 
            int? baseField = null, int? baseItem = null)
        {
            // Passes the field's Position, not its Index, unlike UpdatePivotField, which passes
            // Index.
            return new PivotValueFieldSettingsCommand(pivotTable, pivotField.Position, customName, function, calculation, numberFormat, baseField, baseItem);
        }

        /// <summary>
        /// Command for the UpdateShowValuesAs Dialog
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotField"></param>
        /// <param name="calculation"></param>
        /// <param name="numberFormat"></param>
        /// <param name="baseField"></param>
        /// <param name="baseItem"></param>
        /// <returns></returns>
        public static Command UpdateShowValuesAsSettings(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField,
            PivotTables.PivotFieldCalculation calculation, NumberFormat numberFormat, 
            int? baseField = null, int? baseItem = null)
        {
            return new PivotValuesAsSettingsCommand(pivotTable, pivotField.Position, calculation, numberFormat, baseField, baseItem);
        }

        /// <summary>
        /// Update PivotField Setting(Field Name, Function and Calculation)
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="pivotField"></param>
        /// <param name="function"></param>
        /// <param name="calculation"></param>
        /// <returns></returns>
        public static Command UpdateDataFieldSettings(PivotTables.IPivotTable pivotTable, PivotTables.IPivotField pivotField,
    PivotTables.ConsolidationFunction? function = null, PivotTables.PivotFieldCalculation? calculation = null)
        {
            return new PivotDataFieldSettingsCommand(pivotTable, pivotField.Position, function, calculation);
        }

        /// <summary>
        /// Creates PivotField Settings.
        /// </summary>
        /// <param name="pivotTable">The pivot table.</param>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <param name="customName">Custom name of the field.</param>
        /// <param name="subtotals">The subtotals.</param>
        /// <param name="includeNewItemsInFilter">The include new items in filter.</param>
        /// <param name="layoutForm">The layout form.</param>
        /// <param name="layoutCompactRow">if set to <c>true</c> [layout compact row].</param>
        /// <param name="layoutSubtotalLocation">The layout subtotal location.</param>
        /// <param name="repeatLabels">The repeat labels.</param>
        /// <param name="layoutBlankLine">The layout blank line.</param>
        /// <param name="showAllItems">The show all items.</param>
        /// <param name="numberFormat">The number format.</param>
        /// <returns></returns>
        public static Command CreateFieldSettings(PivotTables.IPivotTable pivotTable, int fieldIndex, 
            string customName = null, PivotTables.ConsolidationFunction? subtotals = null,
            bool? includeNewItemsInFilter = null,
            PivotTables.LayoutFormType? layoutForm = null, bool? layoutCompactRow = null,
            PivotTables.SubtotalLocationType? layoutSubtotalLocation = null, bool? repeatLabels = null,
            bool? layoutBlankLine = null, bool? showAllItems = null, string numberFormat = null)
        {
            return new PivotFieldSettingsCommand(pivotTable, fieldIndex, customName, subtotals, includeNewItemsInFilter,
                                                            layoutForm, layoutCompactRow, layoutSubtotalLocation, repeatLabels, layoutBlankLine, showAllItems, numberFormat);
        }

        /// <summary>
        /// Adds the field.
        /// </summary>
        /// <param name="pvTable">The pv table.</param>
        /// <param name="fieldIndex">Index of the field.</param>
        /// <param name="orientation">The orientation.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static Command AddField(PivotTables.IPivotTable pvTable, int fieldIndex, PivotTables.PivotFieldOrientation orientation, int position = -1)
        {
            return new AddFieldCommand(pvTable, fieldIndex, orientation, position);
        }

        /// <summary>
        /// Refreshes the PivotCache.
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="cacheIndexes"></param>
        /// <returns></returns>
        public static Command RefreshCaches(Workbook workbook, List<int> cacheIndexes)
        {
            // Each entry is an index into workbook.PivotCaches. An out-of-range index throws
            // before any command is created.
            int count = cacheIndexes.Count;
            PivotTables.PivotCacheDefinition[] caches = new PivotTables.PivotCacheDefinition[count];
            for (int i = 0; i < count; i++)
            {
                caches[i] = workbook.PivotCaches[cacheIndexes[i]];
            }
            return new RefreshPivotCacheCommand(caches);
        }

        /// <summary>
        /// Command to apply commmandline PivotStyle
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="styleName"></param>
        /// <returns></returns>
        public static Command ApplyPivotStyle(PivotTables.IPivotTable pivotTable, string styleName)
        {
            return new PivotTableStyleCommand(pivotTable, styleName, TableStyleAction.Apply);
        }

        /// <summary>
        /// Command to replace PivotStyle
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="styleName"></param>
        /// <returns></returns>
        public static Command ReplacePivotStyle(PivotTables.IPivotTable pivotTable, string styleName)
        {
            return new PivotTableStyleCommand(pivotTable, styleName, TableStyleAction.Replace);
        }

        /// <summary>
        /// Command to add a new PivotStyle to the workbook
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="tablestyleelements"></param>
        /// <param name="styleName"></param>
        /// <param name="isDefaultTableStyle"></param>
        /// <param name="newStyleName"></param>
        /// <param name="isDuplicated"></param>
        /// <returns></returns>
        public static Command AddPivotStyle(PivotTables.IPivotTable pivotTable, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements, string styleName,
            bool isDefaultTableStyle = false, string newStyleName = null, bool isDuplicated = false)
        {
            // The same command class handles add and modify. The add flag tells them apart, true
            // here and false in ModifyPivotStyle.
            return new PivotTableStyleCommand(pivotTable, styleName, tableStyleElements, add: true, isDefaultTableStyle, newStyleName, isDuplicated);
        }

        /// <summary>
        /// Command to remove a stylename
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="styleName"></param>
        /// <returns></returns>
        public static Command Remove(IWorkbook workbook, string styleName)
        {
            // Built from the workbook alone because removing a style is not tied to one pivot
            // table.
            return new PivotTableStyleCommand(workbook, styleName, TableStyleAction.Remove);
        }

        /// <summary>
        /// Command to modify a PivotStyle
        /// </summary>
        /// <param name="pivotTable"></param>
        /// <param name="tablestyleelements"></param>
        /// <param name="styleName"></param>
        /// <param name="isDefaultTableStyle"></param>
        /// <param name="newStyleName"></param>
        /// <param name="isDuplicated"></param>
        /// <returns></returns>
        public static Command ModifyPivotStyle(PivotTables.IPivotTable pivotTable, Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements, string styleName,
            bool isDefaultTableStyle = false, string newStyleName = null, bool isDuplicated = false)
        {
            return new PivotTableStyleCommand(pivotTable, styleName, tableStyleElements, false, isDefaultTableStyle, newStyleName, isDuplicated);
        }

        /// <summary>
        /// Auto group the Pivot Field
        /// </summary>
        /// <param name="pvTable"></param>
        /// <param name="fieldIndex"></param>
        /// <returns></returns>
        public static Command AutoGroup(PivotTables.IPivotTable pvTable, int fieldIndex)
        {
            return new AutoGroupCommand(pvTable, fieldIndex);
        }

        /// <summary>
        /// Toggles the detail field item
        /// </summary>
        /// <param name="pivotItem"></param>
        /// <returns></returns>
        public static Command ToggleDetailFieldItem(PivotTables.IPivotItem pivotItem)
        {
            return new ToggleDetailFieldItemCommand(pivotItem);
        }

        /// <summary>
        /// Group the Pivot Fields
        /// </summary>
        /// <param name="range"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <param name="interval"></param>
        /// <param name="periods"></param>
        /// <returns></returns>
        public static Command Group(IRange range, double? start, double? end, double? interval, PivotTables.PivotGroupPeriods[] periods)
        {
            return new GroupCommand(range, start, end, interval, periods);
        }

        /// <summary>
        /// Ungroup(Two Cells or whole range is selected)
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Command Ungroup(IRange range)
        {
            return new UngroupCommand(range);
        }

        public static Command KeepOnlySelectedItems(PivotTables.IPivotTable pivotTable, int fieldIndex, IRange range)
        {
            return new PivotTableFilterCommand(pivotTable, fieldIndex, range);
        }

        public static Command HideSelectedItems(IRange range)
        {
            return new HideSelectedItemsCommand(range);
        }
    }
}
