/*
 * Records and applies one undoable edit to a single pivot field: changing its settings, expanding
 * or collapsing items, drilling between levels, or moving an item. A factory method or constructor
 * captures the field index, the requested values and the active cell. SaveUndoStateCore then
 * copies the affected state into the _bk fields, ExecuteCore applies the change, and Undo writes
 * the copied state back. ExecuteCore and Undo both end by refreshing the UI and raising the
 * state-changed notification. SaveUndoStateCore has to run before ExecuteCore, because the Move
 * branch computes its target index there.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.PivotTables.API;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    /// <summary>
    /// The active cell position is kept in the base-class _row and _col fields. GetMovingPosition
    /// reads them later to find the header node the move starts from.
    /// </summary>
    internal class UpdatePivotFieldCommand : PivotTableCommand
    {
        /// <summary>
        /// What the command does to the field: update its settings, expand/collapse an item,
        /// drill to another field, or move it.
        /// </summary>
        internal enum Actions
        {
            /// <summary>
            /// Applies only the nullable settings that were supplied; a null argument leaves that
            /// setting unchanged.
            /// </summary>
            Update,
            ExpandCollapse,
            DrillTo,
            Move
        }

        #region Fields

        /// <summary>
        /// Index of the target field in the pivot table's field list. For a collapse, the
        /// ExpandCollapse factory may replace it with the parent field's index.
        /// </summary>
        private int _fieldIndex;
        /// <summary>
        /// A negative value means the whole field rather than one item for ExpandCollapse and
        /// DrillTo. A value of -1 makes Move do nothing.
        /// </summary>
        private int _itemIndex;
        /// <summary>
        /// Row of the active cell for a row field, otherwise its column, captured at creation and
        /// passed to DrillToInternal.
        /// </summary>
        private int _drillLayoutIndex;

        /// <summary>
        /// Holds the requested orientation, and after SaveUndoStateCore the orientation it
        /// replaces. The subtotals, function and calculation pairs below follow the same
        /// value-and-_bk pattern.
        /// </summary>
        private PivotFieldOrientation? _orientation;
        private PivotFieldOrientation? _bkOrientation;

        private ConsolidationFunction? _subtotals;
        private ConsolidationFunction? _bkSubtotals;

        private ConsolidationFunction? _function;
        private ConsolidationFunction? _bkFunction;

        private PivotFieldCalculation? _calculation;
        private PivotFieldCalculation? _bkCalculation;

        /// <summary>
        /// Only its presence matters. Any non-null value makes ExecuteCore call SetVisibleItems
        /// with false and Undo call it with true.
        /// </summary>
        private bool? _keepOnlySelectedItems;

        /// <summary>
        /// Any non-null value, true or false, turns off the grand totals of the field's area on
        /// execute and turns them back on in Undo.
        /// </summary>
        private bool? _removeGrandTotals;

        /// <summary>
        /// Looked up in PivotFields to find the destination field. When the lookup yields null,
        /// DrillTo acts only on the given item of the source field.
        /// </summary>
        private string _drillToPivotItemName;

        /// <summary>
        /// Target item index for Move, computed in SaveUndoStateCore and used by both ExecuteCore
        /// and Undo.
        /// </summary>
        private int _newItemIndex;

        /// <summary>
        /// Move direction flags, checked in the order beginEnd, upDown, leftRight, toRowsColumns,
        /// where the first non-null one wins. True means beginning, up or left.
        /// </summary>
        private bool? _beginEnd;
        private bool? _upDown;
        private bool? _leftRight;
        private bool? _toRowsColumns;

        internal Actions _action;

        /// <summary>
        /// Sort settings captured before a Move so Undo can restore them after moving the item
        /// back.
        /// </summary>
        internal FieldSortType _sortType;
        internal PivotArea _autoSortScope;

        /// <summary>
        /// HideDetail values backed up for ExpandCollapse: one bit for a single item, or one bit
        /// per data item of the field that ExpandCollapseEntireField changed.
        /// </summary>
        private BitArray _bkShowDetails;
        /// <summary>
        /// True expands (shows detail) and false collapses; affected items get HideDetail =
        /// !_showDetail.
        /// </summary>
        private bool _showDetail;
        /// <summary>
        /// Index of the field that ExpandCollapseEntireField changed, or -1 when no field needed a
        /// change, in which case Undo leaves everything as is.
        /// </summary>
        private int _bkEntireFieldIndex;

        /// <summary>
        /// DrillTo backups in the order Undo reads them. For a forward drill this is the source
        /// item's bit when an item was given, then one array per field up to the destination. For a
        /// backward drill it is a single array for the destination field.
        /// </summary>
        private List<BitArray> _bkDrillTo;

        #endregion

        /// <summary>
        /// Shared base for the public overloads and the DrillTo factory. It records only the action
        /// and the field and does not capture the active cell.
        /// </summary>
        private UpdatePivotFieldCommand(Actions action, IPivotTable pivotTable, int fieldIndex)
            : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _action = action;
        }        

        /// <summary>
        /// Builds an Update command, where each non-null argument names a setting to change.
        /// </summary>
        internal UpdatePivotFieldCommand(Actions action, IPivotTable pivotTable, int fieldIndex,
            PivotFieldOrientation? orientation = null,
            bool? keepOnlySelectedItems = null,
            ConsolidationFunction? subtotals = null,
            ConsolidationFunction? function = null,
            PivotFieldCalculation? calculation = null,
            bool? removeGrandTotals = null)
            : this(action, pivotTable, fieldIndex)
        {
            _fieldIndex = fieldIndex;
            _orientation = orientation;
            _keepOnlySelectedItems = keepOnlySelectedItems;
            _subtotals = subtotals;
            _function = function;
            _calculation = calculation;
            _removeGrandTotals = removeGrandTotals;

            // The active cell is captured at construction; GetMovingPosition later reads _row and
            // _col to locate the header node.
            var activeCell = _pivotTableWorksheet.ActiveCell;
            _row = activeCell.Row;
            _col = activeCell.Column;
        }        

        /// <summary>
        /// Used by the ExpandCollapse factory for one item or, with a negative itemIndex, for the
        /// whole field.
        /// </summary>
        private UpdatePivotFieldCommand(Actions action, IPivotTable pivotTable, int fieldIndex, int itemIndex, bool showDetail)
            : base(pivotTable)
        {
            _fieldIndex = fieldIndex;
            _action = action;
            _itemIndex = itemIndex;
            _showDetail = showDetail;

            var activeCell = _pivotTableWorksheet.ActiveCell;
            _row = activeCell.Row;
            _col = activeCell.Column;
        }        

        /// <summary>
        /// Builds a DrillTo or Move command. For Move, the first non-null direction flag decides
        /// the target position in SaveUndoStateCore.
        /// </summary>
        internal UpdatePivotFieldCommand(Actions action, IPivotTable pivotTable, int fieldIndex, int itemIndex, string drillToPivotItemName = null,
            PivotFieldOrientation? orientation = null,
            bool? beginEnd = null,
            bool? upDown = null,
            bool? leftRight = null,
            bool? toRowsColumns = null)
            : this(action, pivotTable, fieldIndex)
        {
            _itemIndex = itemIndex;
            _drillToPivotItemName = drillToPivotItemName;
            _orientation = orientation;
            _beginEnd = beginEnd;
            _upDown = upDown;
            _leftRight = leftRight;
            _toRowsColumns = toRowsColumns;

            var activeCell = _pivotTableWorksheet.ActiveCell;
            _row = activeCell.Row;
            _col = activeCell.Column;
        }

        /// <summary>
        /// Creates an ExpandCollapse command, redirecting a collapse to the parent level when the
        /// chosen row or column item cannot collapse itself. Example: with row fields Region then
        /// City and the cell on a City item, collapsing City (the last row field) targets the
        /// Region item that the active cell's row belongs to.
        /// </summary>
        internal static UpdatePivotFieldCommand ExpandCollapse(IPivotTable pivotTable, int fieldIndex, int itemIndex, bool showDetail)
        {
            var spreadsheetPivotTable = (SpreadsheetPivotTable)pivotTable;

            // Expanding is never redirected; only collapses can move up a level.
            if (!showDetail)
            {
                var pivotField = spreadsheetPivotTable.GetField(fieldIndex);
                // Position 0 has no parent field, and a negative item means the whole field, so
                // both keep the original target.
                if (pivotField.Position != 0 && itemIndex >= 0)
                {
                    PivotLayoutNode node;
                    int parentFieldIndex;

                    switch (pivotField.Orientation)
                    {
                        case PivotFieldOrientation.Row:
                            // A field that is not last in its area and whose item still shows
                            // detail collapses itself. Otherwise (last field, or detail already
                            // hidden) the search for the parent item continues below.
                            if (pivotField.Position < spreadsheetPivotTable.RowFieldCount - 1 && itemIndex >= 0 && !pivotField.GetFieldItem(itemIndex).HideDetail)
                                return new UpdatePivotFieldCommand(Actions.ExpandCollapse, pivotTable, fieldIndex, itemIndex, showDetail);

                            var activeCell = spreadsheetPivotTable.Worksheet.ActiveCell;
                            // This is the parent of the active cell's header node. A cell with no
                            // header node gives null, which skips the loop and keeps the original
                            // target.
                            node = spreadsheetPivotTable.Layout.GetRowHeaderNode(activeCell.Row, activeCell.Column)?.Parent;

                            // The parent level is the field one position earlier in the same area.
                            parentFieldIndex = spreadsheetPivotTable.GetRowField(pivotField.Position - 1).FieldIndex;
                            break;
                        case PivotFieldOrientation.Column:
                            if (pivotField.Position < spreadsheetPivotTable.ColumnFieldCount - 1 && itemIndex >= 0 && !pivotField.GetFieldItem(itemIndex).HideDetail)
                                return new UpdatePivotFieldCommand(Actions.ExpandCollapse, pivotTable, fieldIndex, itemIndex, showDetail);

                            var activeCellCol = spreadsheetPivotTable.Worksheet.ActiveCell;
                            node = spreadsheetPivotTable.Layout.GetColumnHeaderNode(activeCellCol.Row, activeCellCol.Column)?.Parent;

                            parentFieldIndex = spreadsheetPivotTable.GetColumnField(pivotField.Position - 1).FieldIndex;
                            break;
                        // Fields outside the row and column areas are never redirected.
                        default:
                            return new UpdatePivotFieldCommand(Actions.ExpandCollapse, pivotTable, fieldIndex, itemIndex, showDetail);
                    }
                    // Climbs the node parents until one belongs to the parent field. If none
                    // matches, fieldIndex and itemIndex stay as given.
                    while (node?.Field != null)
                    {
                        if (node.Field.FieldIndex == parentFieldIndex)
                        {
                            fieldIndex = parentFieldIndex;
                            itemIndex = node.ItemIndex;

                            break;
                        }
                        node = node.Parent;
                    }
                }
            }

            return new UpdatePivotFieldCommand(Actions.ExpandCollapse, pivotTable, fieldIndex, itemIndex, showDetail);
        }

        /// <summary>
        /// Expands or collapses all data items of one field, starting at the given field, or one
        /// level up when it is last in its area, and moving toward position 0 until some field
        /// actually changes. Only that first changed field is backed up. Example: with three row
        /// fields all collapsed and the last chosen to expand, position 1 is tried first; its items
        /// are hidden, so they are shown and the loop stops.
        /// </summary>
        private void ExpandCollapseEntireField(SpreadsheetPivotTable pivotTable, PivotField pivotField)
        {
            _bkEntireFieldIndex = -1;
            bool isRow = pivotField.Orientation == PivotFieldOrientation.Row;
            int count = isRow ? pivotTable.RowFieldCount : pivotTable.ColumnFieldCount;
            int position = pivotField.Position;

            // The last field has nothing below it to show or hide, so the search starts one level
            // up. With a single field in the area, position becomes -1 and nothing changes.
            if (position == count - 1)
            {
                position -= 1;
            }

            for (int i = position; i >= 0; i--)
            {
                var parentField = isRow ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);

                // The search stops at the values placeholder field, so fields before it are never
                // examined.
                if (parentField.IsSummationValuesField)
                    break;

                var fieldItemCount = parentField.GetDataFieldItemCount();
                var bkShowDetail = new BitArray(fieldItemCount);
                var modified = false;
                for (int j = 0; j < fieldItemCount; j++)
                {
                    var fieldItem = parentField.GetFieldItem(j);
                    // The old value is recorded for every item, including unchanged ones, so Undo
                    // can write the whole array back.
                    bkShowDetail.Set(j, fieldItem.HideDetail);

                    // An item needs changing when its HideDetail equals _showDetail. For example,
                    // expanding (true) an item whose detail is hidden (true) sets HideDetail to
                    // false.
                    if (fieldItem.HideDetail == _showDetail)
                    {
                        parentField.SetHideDetail(j, !_showDetail);
                        modified = true;
                    }
                }
                // Stops at the first field that changed. If every item is already in the wanted
                // state, the field one level up is tried.
                if (modified)
                {
                    _bkEntireFieldIndex = parentField.FieldIndex;
                    _bkShowDetails = bkShowDetail;
                    return;
                }
            }
        }

        /// <summary>
        /// Creates a DrillTo command. A null item stores -1, which makes ExecuteCore drill the
        /// whole field instead of one item.
        /// </summary>
        internal static UpdatePivotFieldCommand DrillTo(IPivotTable pivotTable, IPivotField pivotField, IPivotItem pivotItem, string drillToPivotItemName)
        {
            var command = new UpdatePivotFieldCommand(Actions.DrillTo, pivotTable, pivotField.Index);
            command._drillToPivotItemName = drillToPivotItemName;
            command._itemIndex = pivotItem?.Index ?? -1;
            command._drillLayoutIndex = pivotField.Orientation == PivotFieldOrientation.Row
                ? ((SpreadsheetPivotTable)pivotTable).Worksheet.ActiveCell.Row
                : ((SpreadsheetPivotTable)pivotTable).Worksheet.ActiveCell.Column;

            return command;
        }

        /// <summary>
        /// Whole-field drill. When the destination comes after the source, every data item of each
        /// field from the source up to but excluding the destination is shown. Otherwise every item
        /// of the destination field is hidden. Example: with row fields at 0, 1 and 2, drilling
        /// from 0 to 2 expands fields 0 and 1.
        /// </summary>
        private static void DrillTo(PivotTable pivotTable, PivotField sourceField, string drillToPivotItemName)
        {
            var destField = pivotTable.PivotFields[drillToPivotItemName];
            var isForward = sourceField.Position < destField.Position;
            var isRow = sourceField.Orientation == PivotFieldOrientation.Row;

            if (isForward)
            {
                for (int i = sourceField.Position; i < destField.Position; i++)
                {
                    var pivotField = isRow ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);

                    var count = pivotField.GetDataFieldItemCount();
                    for (int j = 0; j < count; j++)
                    {
                        pivotField.SetHideDetail(j, false);
                    }                    
                }
            }
            else
            {
                var count = destField.GetDataFieldItemCount();
                for (int i = 0; i < destField.GetDataFieldItemCount(); i++)
                {
                    destField.SetHideDetail(i, true);
                }
            }
        }
        
        /// <summary>
        /// Backs up, per action, the state ExecuteCore is about to change, so Undo can restore it.
        /// The Move branch also works out the target index here.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            var pivotTable = PivotTable;

            var pivotTableInternal = (IPivotTable)pivotTable;

            // Current settings are read through the IPivotTable interface, while per-item
            // HideDetail values below come from GetField.
            var pivotField = pivotTableInternal.PivotFields[_fieldIndex];

            switch (_action)
            {
                case Actions.Update:
                    // Each backup is taken only when the matching setting will change, so a null
                    // backup tells Undo to leave that setting alone.
                    if (_orientation != null)
                    {
                        _bkOrientation = pivotField.Orientation;
                    }

                    if (_subtotals != null)
                    {
                        _bkSubtotals = pivotField.Subtotals;
                    }

                    if (_function != null)
                    {
                        _bkFunction = pivotField.Function;
                    }

                    if (_calculation != null)
                    {
                        _bkCalculation = pivotField.Calculation;
                    }

                    if (_subtotals != null)
                    {
                        _bkSubtotals = pivotField.Subtotals;
                    }

                    break;

                case Actions.ExpandCollapse:
                    // A negative index means the whole field. That backup is taken during
                    // execution by ExpandCollapseEntireField, because which field changes is known
                    // only then.
                    if (_itemIndex >= 0)
                    {
                        var pivotFieldCopy = pivotTable.GetField(_fieldIndex);
                        _bkShowDetails = new BitArray(1, pivotFieldCopy.GetFieldItem(_itemIndex).HideDetail);
                    }
                    break;

                case Actions.DrillTo:
                    // Mirrors the three cases of ExecuteCore so that _bkDrillTo holds its entries
                    // in the order Undo reads them.
                    var destField = pivotTableInternal.PivotFields[_drillToPivotItemName];

                    _bkDrillTo = new List<BitArray>();

                    // Without a destination field, execution expands only the single item, and
                    // only when the values field sits later in the same area. The same condition
                    // therefore guards this backup.
                    if (destField == null)
                    {
                        var pivotFieldCopy = pivotTable.GetField(_fieldIndex);
                        var summationValuesField = pivotTableInternal.DataPivotField;

                        if (summationValuesField.Orientation == pivotField.Orientation
                            && _itemIndex >= 0 && pivotField.Position < summationValuesField.Position)
                        {
                            _bkDrillTo.Add(new BitArray(1, pivotFieldCopy.GetFieldItem(_itemIndex).HideDetail));
                        }
                    }
                    else
                    {
                        // Forward drill: the source item's bit is backed up first, then one array
                        // for each later field up to the destination. Without an item the source
                        // field itself is included, so the range starts at its own position.
                        // Example: source at 0 with item 3 and destination at 2 stores item 3's
                        // bit plus field 1's array.
                        if (pivotField.Position < destField.Position)
                        {
                            var sourceField = pivotTable.GetField(_fieldIndex);

                            bool isRow = sourceField.Orientation == PivotFieldOrientation.Row;

                            int startIndex = sourceField.Position + 1;

                            if (_itemIndex >= 0)
                            {
                                _bkDrillTo.Add(new BitArray(1, sourceField.GetFieldItem(_itemIndex).HideDetail));
                            }
                            else
                            {
                                --startIndex;
                            }

                            for (int i = startIndex; i < destField.Position; i++)
                            {
                                var field = isRow ? pivotTable.GetRowField(i) : pivotTable.GetColumnField(i);
                                var bkShowDetails = new BitArray(field.GetDataFieldItemCount());
                                for (int j = 0; j < bkShowDetails.Count; j++)
                                {
                                    bkShowDetails.Set(j, field.GetFieldItem(j).HideDetail);
                                }
                                _bkDrillTo.Add(bkShowDetails);
                            }
                        }
                        else
                        {
                            // Backward drill: execution hides only the destination field's items,
                            // so only its bits are stored.
                            var copy = pivotTable.GetField(destField.Index);
                            var bkShowDetails = new BitArray(copy.GetDataFieldItemCount());
                            for (int i = 0; i < bkShowDetails.Count; i++)
                            {
                                bkShowDetails.Set(i, copy.GetFieldItem(i).HideDetail);
                            }
                            _bkDrillTo.Add(bkShowDetails);
                        }
                    }

                    break;

                case Actions.Move:
                    // -1 means no item, so nothing is computed, moved or backed up.
                    if (_itemIndex != -1)
                    {
                        var field = PivotTable.GetField(_fieldIndex);

                        // Can yield -1 when the item is already first or last among its siblings
                        // in the layout.
                        _newItemIndex = GetMovingPosition(_itemIndex, field.GetDataFieldItemCount(), _beginEnd, _upDown, _leftRight, _toRowsColumns);

                        _sortType = field.SortType;
                        // Cloned so the backup is a separate object from the field's own scope.
                        _autoSortScope = field.AutoSortScope?.Clone();
                    }
                    break;
            }
        }

        /// <summary>
        /// Applies the recorded action to the field at _fieldIndex, then refreshes the UI and
        /// raises the state-changed event. The redo flag is not consulted, so a redo repeats the
        /// same steps with the values saved at construction and in SaveUndoStateCore.
        /// </summary>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTable = PivotTable;

            var pivotField = pivotTable.GetField(_fieldIndex);
            switch (_action)
            {
                case Actions.Update:
                    if (_orientation != null)
                    {
                        // The field's current position is passed back in, so only its area
                        // changes.
                        PivotFieldImpl.SetOrientation(pivotField, _orientation.Value, pivotField.Position, false);
                    }
                    if(_keepOnlySelectedItems != null)
                    {
                        PivotFieldImpl.SetVisibleItems(pivotField, false);
                    }

                    if (_subtotals != null)
                    {
                        pivotField.Subtotals = _subtotals.Value;
                    }

                    if (_function != null)
                    {
                        // Function and calculation are set on the data-field entry for this index,
                        // not on the pivot field itself.
                        var dataField = pivotTable.GetDataField(_fieldIndex);
                        dataField.Function = _function.Value;
                    }

                    if (_calculation != null)
                    {
                        var dataField = pivotTable.GetDataField(_fieldIndex);
                        dataField.Calculation = _calculation.Value;
                    }

                    if (_removeGrandTotals != null)
                    {
                        // Only the grand total for the field's area is switched off; any
                        // orientation other than Row uses the column option.
                        if (pivotField.Orientation == PivotFieldOrientation.Row)
                        {
                            pivotTable.SetOptionsInternal(PivotTableOptions.RowGrandTotals, false);
                        }
                        else
                        {
                            pivotTable.SetOptionsInternal(PivotTableOptions.ColGrandTotals, false);
                        }
                    }

                    break;

                case Actions.ExpandCollapse:
                    // For the whole field, ExpandCollapseEntireField spreads the change and also
                    // records its own backup.
                    if (_itemIndex < 0)
                    {
                        ExpandCollapseEntireField((SpreadsheetPivotTable)pivotTable, pivotField);
                    }
                    else
                    {
                        pivotField.SetHideDetail(_itemIndex, !_showDetail);
                    }
                    break;

                case Actions.DrillTo:
                    // Same rule as in SaveUndoStateCore when no destination field exists: the
                    // single item is expanded only when the values field comes later in the same
                    // area.
                    if (pivotTable.PivotFields[_drillToPivotItemName] == null)
                    {
                        var summationValuesField = pivotTable.SummationValuesPivotField;

                        if (summationValuesField.Orientation == pivotField.Orientation
                            && _itemIndex >= 0 && pivotField.Position < summationValuesField.Position)
                        {
                            pivotField.SetHideDetail(_itemIndex, false);
                        }
                    }
                    else
                    {
                        if (_itemIndex >= 0)
                        {
                            // Item-level drill goes through the item wrapper and passes the row or
                            // column captured when the command was created.
                            var pivotItem = new PivotFieldItemImpl(pivotField, _itemIndex);
                            pivotItem.DrillToInternal(_drillToPivotItemName, _drillLayoutIndex);
                        }
                        else
                        {
                            DrillTo(pivotTable, pivotField, _drillToPivotItemName);
                        }
                    }
                    break;

                case Actions.Move:
                    if (_itemIndex != -1)
                    {
                        // Moves the item from its own index to the index computed in
                        // SaveUndoStateCore.
                        pivotField.MoveFieldItem(_itemIndex, _newItemIndex);
                    }
                    break;
            }

            PivotTable.NotifyUI(false);
            OnStateChanged();
        }

        /// <summary>
        /// Returns the localized description of the action, falling back to the base text when no
        /// case matches. For Move on a column field, an upDown flag is worded as left/right. On
        /// other fields, a leftRight flag is worded as up/down.
        /// </summary>
        public override string ToString()
        {
            var pivotTable = PivotTable;

            var pivotField = pivotTable.GetField(_fieldIndex);
            switch (_action)
            {
                case Actions.Update:
                    if (_subtotals != null)
                        return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.Outline.Subtotals");
                    break;

                case Actions.ExpandCollapse:
                    if (_itemIndex < 0)
                        return Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.Data.Outline.ShowHideDetail");
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.ExpandCollapse");

                case Actions.DrillTo:
                    if (pivotTable.PivotFields[_drillToPivotItemName] != null)
                        return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.DrillToLevel");
                    break;

                case Actions.Move:
                    if (_itemIndex != -1)
                    {
                        // Moving to rows or columns is described as moving to the beginning,
                        // matching GetMovingPosition, which sends it to index 0.
                        if (_toRowsColumns != null)
                        {
                            return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveToBeginning");
                        }
                        else if (_beginEnd != null || _upDown != null || _leftRight != null)
                        {
                            var position = pivotField.Orientation;
                            if (position == PivotFieldOrientation.Column)
                            {
                                if (_upDown != null)
                                {
                                    return GetMoveResourceText(leftRight: _upDown);
                                }
                            }
                            else if (_leftRight != null)
                            {
                                return GetMoveResourceText(upDown: _leftRight);
                            }

                            // GetMoveResourceText checks beginEnd first, so a set beginEnd reads
                            // as beginning or end even when other flags are set.
                            return GetMoveResourceText(_beginEnd, _upDown, _leftRight);
                        }
                    }
                    break;
            }
            return base.ToString();
        }

        /// <summary>
        /// Picks the localized move text. beginEnd is checked first (true = beginning, false =
        /// end), then upDown (true = up), then leftRight (true = left). With isPage, any up/down or
        /// left/right move gets the generic move text. Returns an empty string when no flag is set.
        /// </summary>
        internal static string GetMoveResourceText(bool? beginEnd = null, bool? upDown = null, bool? leftRight = null, bool isPage = false)
        {
            if (beginEnd != null)
            {
                if (beginEnd == false)
                {
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveToEnd");
                }
                return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveToBeginning");
            }
            else if (upDown != null || leftRight != null)
            {
                if (isPage) return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.Move");

                if (upDown != null)
                {
                    if (upDown == false)
                    {
                        return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveDown");
                    }
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveUp");
                }
                else if (leftRight != null)
                {
                    if (leftRight == false)
                    {
                        return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveToRight");
                    }
                    return Localization.Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.MoveToLeft");
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Restores the state saved by SaveUndoStateCore, or by ExpandCollapseEntireField for a
        /// whole-field change. It then refreshes the UI and lets the base class finish the undo.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTable = PivotTable;

            var pivotField = pivotTable.GetFieldCore(_fieldIndex);
            switch (_action)
            {
                case Actions.Update:
                    if (_bkOrientation != null)
                    {
                        PivotFieldImpl.SetOrientation(pivotField, _bkOrientation.Value, pivotField.Position, false);
                    }
                    // These two options have no backup, so Undo passes the opposite of the value
                    // execution used.
                    if (_keepOnlySelectedItems != null)
                    {
                        PivotFieldImpl.SetVisibleItems(pivotField, true);
                    }

                    if (_bkSubtotals != null)
                    {
                        pivotField.Subtotals = _bkSubtotals.Value;
                    }

                    if (_bkFunction != null)
                    {
                        var dataField = pivotTable.GetDataField(_fieldIndex);
                        dataField.Function = _bkFunction.Value;
                    }

                    if (_bkCalculation != null)
                    {
                        var dataField = pivotTable.GetDataField(_fieldIndex);
                        dataField.Calculation = _bkCalculation.Value;
                    }

                    if (_removeGrandTotals != null)
                    {
                        if (pivotField.Orientation == PivotFieldOrientation.Row)
                        {
                            pivotTable.SetOptionsInternal(PivotTableOptions.RowGrandTotals, true);
                        }
                        else
                        {
                            pivotTable.SetOptionsInternal(PivotTableOptions.ColGrandTotals, true);
                        }
                    }

                    break;

                case Actions.ExpandCollapse:
                    var bitArray = _bkShowDetails;
                    // For the whole field, every saved bit is written back to the field that
                    // changed; a _bkEntireFieldIndex of -1 means execution changed nothing.
                    if (_itemIndex < 0)
                    {
                        if (_bkEntireFieldIndex >= 0)
                        {
                            pivotField = pivotTable.GetField(_bkEntireFieldIndex);
                            for (int i = 0; i < bitArray.Count; i++)
                            {
                                pivotField.SetHideDetail(i, bitArray.Get(i));
                            }
                        }
                    }
                    else
                    {
                        // For a single item, its one saved bit restores its HideDetail.
                        pivotField.SetHideDetail(_itemIndex, bitArray.Get(0));
                    }
                    break;

                case Actions.DrillTo:
                    var destField = pivotTable.PivotFields[_drillToPivotItemName];

                    if (destField == null)
                    {
                        var summationValuesField = pivotTable.SummationValuesPivotField;
                        if (summationValuesField.Orientation == pivotField.Orientation
                            && _itemIndex >= 0 && pivotField.Position < summationValuesField.Position)
                        {
                            pivotField.SetHideDetail(_itemIndex, _bkDrillTo[0].Get(0));
                        }
                    }
                    else
                    {
                        // Forward drill: entry 0 is the source item's bit when an item was given,
                        // and every later entry i belongs to the field at source position + i.
                        // Example: with an item the entries are [item, field at P+1], so index
                        // starts at 1. Without an item, entry 0 is the source field itself at P +
                        // 0.
                        if (pivotField.Position < destField.Position)
                        {
                            if (_itemIndex >= 0)
                            {
                                pivotField.SetHideDetail(_itemIndex, _bkDrillTo[0].Get(0));
                            }

                            bool isRow = pivotField.Orientation == PivotFieldOrientation.Row;

                            int index = _itemIndex >= 0 ? 1 : 0;

                            for (int i = index; i < _bkDrillTo.Count; i++)
                            {
                                var bkShowDetails = _bkDrillTo[i];
                                var field = isRow ? PivotTable.GetRowField(pivotField.Position + i) : PivotTable.GetColumnField(pivotField.Position + i);
                                for (int j = 0; j < bkShowDetails.Count; j++)
                                {
                                    field.SetHideDetail(j, bkShowDetails.Get(j));
                                }
                            }
                        }
                        else
                        {
                            // Backward drill: the single saved array restores the destination
                            // field's items.
                            var bkShowDetails = _bkDrillTo[0];
                            for (int i = 0; i < bkShowDetails.Count; i++)
                            {
                                destField.SetHideDetail(i, bkShowDetails.Get(i));
                            }
                        }
                    }
                    break;

                case Actions.Move:
                    if (_itemIndex != -1)
                    {
                        // Moves the item back from the target index, then restores the sort
                        // settings captured before the move.
                        pivotField.MoveFieldItem(_newItemIndex, _itemIndex);
                        pivotField.SortType = _sortType;
                        pivotField.AutoSortScope = _autoSortScope;
                    }
                    break;
            }

            PivotTable.NotifyUI(false);
            OnStateChanged();

            // The base undo runs last, after the pivot state has been restored.
            return base.Undo(fireEvent);
        }

        /// <summary>
        /// Turns the first non-null direction flag into a target item index. Beginning/end and
        /// up/down are resolved through the layout by the overload below; left/right steps the
        /// index by one; toRowsColumns gives 0. With no flag set, the original position is
        /// returned.
        /// </summary>
        private int GetMovingPosition(int position, int count, bool? beginEnd = null, bool? upDown = null,
            bool? leftRight = null, bool? toRowsColumns = null)
        {
            if (beginEnd != null)
            {
                // Direction codes for the overload: 0 is beginning, 3 is end.
                position = GetMovingPosition(beginEnd.Value ? 0 : 3, _fieldIndex);
            }
            else if (upDown != null)
            {
                // Direction codes: 1 is up, 2 is down.
                position = GetMovingPosition(upDown.Value ? 1 : 2, _fieldIndex);
            }
            else if (leftRight != null)
            {
                // Example: item 4 with leftRight true gives 3, and false gives 5.
                position = leftRight.Value ? position - 1 : position + 1;
            }
            else if (toRowsColumns != null)
            {
                position = 0;
            }
            return position;
        }

        /// <summary>
        /// Resolves a direction code against the active cell's header node. Beginning and end take
        /// the first and last of the field's visible items. Up and down find the node among its
        /// siblings and return the neighbour's item index, or -1 at either edge or when no match is
        /// found.
        /// </summary>
        private int GetMovingPosition(int direction, int fieldIndex)
        {
            var pivotField = PivotTable.GetField(fieldIndex);

            PivotLayoutNode[] childNodes;
            int childNodeCount;
            PivotLayoutNode node;
            var pivotTableLayout = this.PivotTable.Layout;

            //get node for the position of cell
            if (pivotField.Orientation == PivotFieldOrientation.Row)
            {
                node = pivotTableLayout.GetRowHeaderNode(_row, _col);
                if (node.Parent != null)
                {
                    (childNodes, childNodeCount) = node.Parent.GetChildNodes();
                }
                else
                {
                    // A node without a parent is at the top level, so its siblings are read from
                    // the layout list's backing array, with _size bounding the loops below rather
                    // than the array length.
                    childNodes = pivotTableLayout.RowLayoutNodes._innerArray;
                    childNodeCount = pivotTableLayout.RowLayoutNodes._size;
                }
            }
            else
            {
                node = pivotTableLayout.GetColumnHeaderNode(_row, _col);
                if (node.Parent != null)
                {
                    (childNodes, childNodeCount) = node.Parent.GetChildNodes();
                }
                else
                {
                    childNodes = pivotTableLayout.ColumnLayoutNodes._innerArray;
                    childNodeCount = pivotTableLayout.ColumnLayoutNodes._size;
                }
            }

            // Siblings are matched by item index, not by node identity.
            int nodeIndex = node.ItemIndex;
            int[] visibleIndexes;

            switch (direction)
            {
                case 0: //Beginning
                     // The first entry of the field's visible item list counts as the beginning.
                     visibleIndexes = PivotFieldImpl.GetVisibleItems(pivotField, true);
                    return visibleIndexes[0]; //return the first visible item
                case 1: //Up

                        for (int i = 0; i < childNodeCount; i++)
                        {
                            var item = childNodes[i];

                            if (item.ItemIndex == nodeIndex)
                            {
                                // The node is already first among its siblings, so -1 signals
                                // there is nowhere to move.
                                if (i <= 0)
                                {
                                    return -1;
                                }
                                return childNodes[i - 1].ItemIndex;
                            }
                        }
                        break;
                case 2: //Down
                        for (int i = 0; i < childNodeCount; i++)
                        {
                            var item = childNodes[i];

                            if (item.ItemIndex == nodeIndex)
                            {
                                // The node is already last among its siblings.
                                if (i >= childNodeCount - 1)
                                {
                                    return -1;
                                }
                                return childNodes[i + 1].ItemIndex;
                            }
                        }
                        break;
                case 3: //End
                     visibleIndexes = PivotFieldImpl.GetVisibleItems(pivotField, true);
                    return visibleIndexes[visibleIndexes.Length - 1];
            }
            // Also reached when the node's item is not among the siblings or the direction code is
            // not 0 to 3.
            return -1;
        }
    }
}
