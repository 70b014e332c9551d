/*
 * Works out which pivot table items, subtotals and value fields a single-area cell selection
 * covers, and hides them as one undoable command. The constructor walks the column or row layout
 * nodes against the selection and records the result in per-field bitmaps, per-field subtotal
 * flags and a sorted list of value-field positions. BeforeExecute refuses the command when nothing
 * was collected or when a field would be left with no visible item. SaveUndoStateCore must run
 * before ExecuteCore, because it snapshots the filters, value fields, number formats and
 * value-based sorts that ExecuteCore clears or removes. Undo puts those snapshots back in
 * ascending order.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Localization;

namespace GrapeCity.Spreadsheet.Commands.PivotTables
{
    using GrapeCity.Spreadsheet.PivotTables;
    internal class HideSelectedItemsCommand : PivotTableCommand
    {
        /// <summary>
        /// Holds what to hide for one pivot field: item indices in a bitmap, plus subtotal flags
        /// where the value -1 means the field's subtotals are left unchanged.
        /// </summary>
        private class FieldData
        {
            private IndexBitmap _hiddenItems;
            private ConsolidationFunction _hiddenSubtotals;

            internal IndexBitmap HiddenItems
            {
                get => _hiddenItems;
                set => _hiddenItems = value;
            }

            internal ConsolidationFunction HiddenSubtotals
            {
                get => _hiddenSubtotals;
                set => _hiddenSubtotals = value;
            }

            internal FieldData()
            {
                _hiddenItems = new IndexBitmap();
                // The -1 sentinel is tested in ExecuteCore, Undo and AddNodeHiddenSubtotals; it
                // cannot be None, because None is a real "hide no subtotal" result that
                // AddNodeHiddenSubtotals can build.
                _hiddenSubtotals = (ConsolidationFunction)(-1);
            }

            internal FieldData(int fieldIndex, IndexBitmap hiddenItems, ConsolidationFunction hiddenSubtotals)
            {
                _hiddenItems = hiddenItems;
                _hiddenSubtotals = hiddenSubtotals;
            }
        }

        /// <summary>
        /// Indexed by pivot field index and sized to FieldCount on first use; a null slot means
        /// nothing is hidden in that field, and the whole array stays null when only value fields
        /// were selected.
        /// </summary>
        private FieldData[] _fieldDatas;
        /// <summary>
        /// Indexed by each filter's position in the pivot table's filter list, so Undo can reinsert
        /// every filter at the same slot; null slots are skipped.
        /// </summary>
        private PivotFilter[] _backUpFilters;
        /// <summary>
        /// Value-field positions kept sorted ascending and free of duplicates by AddHiddenItem;
        /// ExecuteCore removes them from the highest down and Undo re-adds them from the lowest up.
        /// </summary>
        private DynamicArray<int> _hiddenDataFieldPos;
        /// <summary>
        /// Parallel to _hiddenDataFieldPos: entry i is the data field that was at position
        /// _hiddenDataFieldPos[i].
        /// </summary>
        private List<PivotDataField> _backUpDataFields;
        /// <summary>
        /// Also parallel to _hiddenDataFieldPos, although it is sized to DataFieldCount; entries
        /// stay empty when the field's format id is not valid in the storage.
        /// </summary>
        private NumberFormat[] _backUpNumberFormats;
        /// <summary>
        /// Where the Values field sat before any value field was removed, so Undo can pass it back
        /// to AddDataField.
        /// </summary>
        private int _summationPos;
        private PivotFieldOrientation _summationOrientation;
        /// <summary>
        /// Pairs of (field position, sort type) for row fields that were sorted by a value field
        /// being removed; _columnSortByDataField holds the same for column fields.
        /// </summary>
        private DynamicArray<TupleCore<int, FieldSortType>> _rowSortByDataField;
        private DynamicArray<TupleCore<int, FieldSortType>> _columnSortByDataField;

        /// <summary>
        /// All analysis happens here, once, so Execute and Redo act on the same recorded selection.
        /// </summary>
        public HideSelectedItemsCommand(IRange range)
            : base(range.PivotTable)
        {
            CollectFieldHiddenItems(range);
        }

        /// <summary>
        /// Checks that the recorded hide would leave each touched field with at least one shown
        /// item.
        /// </summary>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            // Nothing was collected, either because the selection matched no items or because the
            // row walk gave up and cleared everything.
            if (_fieldDatas == null && _hiddenDataFieldPos._size == 0)
            {
                return CommandResult.Fail(Localizer.Exceptions.GetLocalizedText("PivotTable.CannotHideSelection"));
            }
            if (_fieldDatas != null)
            {
                for (int i = 0, count = _fieldDatas.Length; i < count; i++)
                {
                    FieldData fieldData = _fieldDatas[i];
                    if (fieldData != null)
                    {
                        var field = PivotTable.GetField(i);
                        IndexBitmap hiddenItems = fieldData.HiddenItems;
                        if (!hiddenItems.IsEmpty())
                        {
                            var visibleItemFound = false;
                            // Looks for an item that is not being hidden and is visible now.
                            // Example: three visible items with bits {0,2} set finds item 1 and
                            // passes, while bits {0,1,2} find none.
                            for (int j = 0, dataFieldItemCount = field.GetDataFieldItemCount(); j < dataFieldItemCount; j++)
                            {
                                if (!hiddenItems.Get(j))
                                {
                                    if (field.GetFieldItem(j).Visible)
                                    {
                                        visibleItemFound = true;
                                        break;
                                    }
                                }
                            }
                            // Hiding every item of a field is rejected, and the message carries
                            // that field's name.
                            if (!visibleItemFound)
                            {
                                return CommandResult.Fail(string.Format(Localizer.Exceptions.GetLocalizedText("PivotTable.CannotHideAllItems"), field.Name));
                            }
                        }
                    }
                }
            }
            return base.BeforeExecute(redo);
        }

        /// <summary>
        /// Snapshots everything that ExecuteCore clears or removes, so Undo can rebuild the pivot
        /// table's state.
        /// </summary>
        protected internal override void SaveUndoStateCore()
        {
            var pivotTbl = PivotTable;
            _rowSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
            _columnSortByDataField = new DynamicArray<TupleCore<int, FieldSortType>>(0);
            _backUpDataFields = new List<PivotDataField>(0);
            // With multiple field filters enabled, ExecuteCore leaves item filters alone, so only
            // measure filters (through BackUpFilters) need a copy.
            bool multipleFilters = (pivotTbl.Options & PivotTableOptions.MultipleFieldFilters) != 0;
            if (!multipleFilters)
            {
                _backUpFilters = new PivotFilter[pivotTbl.FilterCount];
            }
            // The Values field's place is read before any removal, because removing value fields
            // can move or drop it.
            if (_hiddenDataFieldPos._size != 0)
            {
                SummationValuesPivotField svField = pivotTbl.SummationValuesPivotField;
                _summationPos = svField.Position;
                _summationOrientation = svField.Orientation;
                NumberFormatStorage storage = targetWorksheet.Workbook._styles._workbookStyleStorage._numberFormats;
                _backUpNumberFormats = new NumberFormat[pivotTbl.DataFieldCount];
                for (int i = 0; i < _hiddenDataFieldPos._size; i++)
                {
                    int pos = _hiddenDataFieldPos._innerArray[i];
                    PivotDataField dataField = PivotTable.GetDataField(pos);
                    _backUpDataFields.Add(dataField);
                    int id = dataField.NumberFormatId;
                    // An invalid id leaves the slot empty, and Undo then keeps whatever format the
                    // re-added field carries.
                    if (storage.IsValidId(id))
                    {
                        _backUpNumberFormats[i] = storage.Get(id);
                    }
                    // Filters that measure this value field are removed together with it in
                    // ExecuteCore, so they are saved here.
                    BackUpFilters(pivotTbl, pos);
                    for (int j = 0, count = pivotTbl.RowFieldCount; j < count; j++)
                    {
                        PivotField field = pivotTbl.GetRowField(j);
                        // Records each row or column field whose sort uses this value field; Undo
                        // reapplies those sorts after the value field is back.
                        if (field.SortingFieldIndex() == pos)
                        {
                            _rowSortByDataField.Add(new TupleCore<int, FieldSortType>(field.Position, field.SortType));
                        }
                    }
                    for (int j = 0, count = pivotTbl.ColumnFieldCount; j < count; j++)
                    {
                        PivotField field = pivotTbl.GetColumnField(j);
                        if (field.SortingFieldIndex() == pos)
                        {
                            _columnSortByDataField.Add(new TupleCore<int, FieldSortType>(field.Position, field.SortType));
                        }
                    }
                }
            }
            if (_fieldDatas != null)
            {
                for (int pos = 0, count = _fieldDatas.Length; pos < count; pos++)
                {
                    FieldData fieldData = _fieldDatas[pos];
                    if (fieldData != null && !fieldData.HiddenItems.IsEmpty())
                    {
                        // Matches ExecuteCore, which clears the field's filters and its base
                        // field's item filter only when multiple filters are off.
                        if (!multipleFilters)
                        {
                            var pivotFilters = PivotTableFilterCommand.GetPivotFilters(pivotTbl, pos);
                            for (int j = 0, count2 = pivotFilters.Count; j < count2; j++)
                            {
                                _backUpFilters[pivotFilters[j].Item1] = pivotFilters[j].Item2;
                            }
                            if (ClearPivotFilterCommand.HasBaseField(pivotTbl.GetField(pos), out PivotField baseField))
                            {
                                pivotFilters = PivotTableFilterCommand.GetPivotFilters(pivotTbl, baseField.FieldIndex);
                                for (int j = 0, count2 = pivotFilters.Count; j < count2; j++)
                                {
                                    PivotFilter f = pivotFilters[j].Item2;
                                    int index = pivotFilters[j].Item1;
                                    // For the base field, only filters with a negative measure
                                    // field are kept, because ClearItemFilter in ExecuteCore
                                    // targets those and leaves measure-based ones alone.
                                    if (f._measureField < 0)
                                    {
                                        _backUpFilters[index] = f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every filter whose measure field equals the given value-field position, keeping
        /// its index in the filter list.
        /// </summary>
        private void BackUpFilters(PivotTable pivotTable, int measureField)
        {
            DynamicArray<PivotFilter> filters = pivotTable.Filters;
            for (int i = 0; i < filters._size; i++)
            {
                PivotFilter filter = filters._innerArray[i];
                if (filter._measureField == measureField)
                {
                    // The array is created lazily here because SaveUndoStateCore skips it when
                    // multiple filters are on.
                    if (_backUpFilters == null)
                    {
                        _backUpFilters = new PivotFilter[pivotTable.FilterCount];
                    }
                    _backUpFilters[i] = filter;
                }
            }
        }

        /// <summary>
        /// Applies the recorded hide: clears conflicting filters, turns items invisible, strips
        /// subtotal flags, then removes value fields.
        /// </summary>
        protected internal override void ExecuteCore(ref CommandResult commandResult, bool redo)
        {
            var pivotTbl = PivotTable;
            bool multipleFilters = (pivotTbl.Options & PivotTableOptions.MultipleFieldFilters) != 0;
            PivotField field = null;
            if (_fieldDatas != null)
            {
                for (int pos = 0, count = _fieldDatas.Length; pos < count; pos++)
                {
                    FieldData fieldData = _fieldDatas[pos];
                    if (fieldData != null)
                    {
                        field = pivotTbl.GetField(pos);

                        //hide filters and set invisible,note:multi-filters ignores the filters
                        if (!multipleFilters)
                        {
                            // Existing filters on the field are cleared so the plain visibility
                            // change is what governs the field; the base field's item filter is
                            // cleared too.
                            field.ClearFilters(false);
                            if (ClearPivotFilterCommand.HasBaseField(field, out PivotField baseField))
                            {
                                baseField.ClearItemFilter(true);
                            }
                        }

                        //hide the items if have
                        IndexBitmap hiddenItems = fieldData.HiddenItems;
                        if (!hiddenItems.IsEmpty())
                        {
                            for (int i = 0, dataFieldItemCount = field.GetDataFieldItemCount(); i < dataFieldItemCount; i++)
                            {
                                if (hiddenItems.Get(i))
                                {
                                    field.SetVisible(i, false);
                                }
                            }
                        }

                        // hide the subtotals if have
                        ConsolidationFunction hiddenSubtotal = fieldData.HiddenSubtotals;
                        if (hiddenSubtotal != (ConsolidationFunction)(-1))
                        {
                            // Clears only the selected subtotal bits, leaving the other functions.
                            // Automatic is a single flag, so it removes automatic subtotals.
                            field.Subtotals &= ~hiddenSubtotal;
                        }
                    }
                }
                // Uses the orientation of the last field handled in the loop to drop the cached
                // filter bitmaps before the layout is rebuilt.
                pivotTbl.ClearFilterIndexBitmapCacheData(field.Orientation);
            }
            // Goes from the highest position down so earlier removals do not shift later ones.
            // Example: for {1,3}, position 3 goes first, then 1; the other way round, old position
            // 3 would already be 2.
            for (int i = _hiddenDataFieldPos._size - 1; i >= 0; i--)
            {
                int pos = _hiddenDataFieldPos._innerArray[i];
                PivotTable.RemoveValueFilters(pos);
                PivotTable.RemoveSortValues(pos);
                // Value filters and value sorts on this position are removed before the field
                // itself.
                PivotDataField pivotDataField = PivotTable.GetDataField(pos);
                PivotTable.RemoveDataField(pivotDataField);
            }
            pivotTbl.NotifyUI(true);
            OnStateChanged();
            commandResult = GetCommandResult(false);
        }

        public override string ToString()
        {
            return Localizer.ResourceStrings.GetLocalizedText("PivotTable.Description.FilterHideItems");
        }

        /// <summary>
        /// Reverses ExecuteCore in roughly opposite order: item visibility and subtotals, then
        /// value fields and formats, then sorts, then filters.
        /// </summary>
        public override CommandResult Undo(bool fireEvent = true)
        {
            var pivotTbl = PivotTable;
            if (_fieldDatas != null)
            {
                bool multipleFilters = (pivotTbl.Options & PivotTableOptions.MultipleFieldFilters) != 0;
                for (int pos = 0, count = _fieldDatas.Length; pos < count; pos++)
                {
                    FieldData fieldData = _fieldDatas[pos];
                    if (fieldData != null)
                    {
                        PivotField field = pivotTbl.GetField(pos);
                        IndexBitmap hiddenItems = fieldData.HiddenItems;
                        if (!hiddenItems.IsEmpty())
                        {
                            for (int i = 0, dataFieldItemCount = field.GetDataFieldItemCount(); i < dataFieldItemCount; i++)
                            {
                                if (hiddenItems.Get(i))
                                {
                                    field.SetVisible(i, true);
                                }
                            }
                            // The cached filter bitmaps are reset after the visibility changes, so
                            // the restored items are counted again.
                            field.ResetFilterIndexBitmapCache();
                            if (!multipleFilters && ClearPivotFilterCommand.HasBaseField(field, out PivotField baseField))
                            {
                                baseField.ResetFilterIndexBitmapCache();
                            }
                        }
                        if (fieldData.HiddenSubtotals != (ConsolidationFunction)(-1))
                        {
                            // ORs back exactly the flags that ExecuteCore masked off.
                            field.Subtotals |= fieldData.HiddenSubtotals;
                        }
                    }
                }
            }
            var styles = targetWorksheet.Workbook._styles;
            NumberFormatStorage storage = styles._workbookStyleStorage._numberFormats;
            // Ascending order puts each field back at its old position. Example: for {1,3},
            // position 1 is re-added first, so position 3 again means the same slot as before.
            for (int i = 0; i < _hiddenDataFieldPos._size; i++)
            {
                int pos = _hiddenDataFieldPos._innerArray[i];
                var dataField = _backUpDataFields[i];
                pivotTbl.AddDataField(dataField, pos, _summationPos, _summationOrientation);
                if (!_backUpNumberFormats[i].IsEmpty())
                {
                    // The saved format is interned again to get an id valid in the current
                    // storage, instead of reusing the old id.
                    dataField.NumberFormatId = storage.Intern(_backUpNumberFormats[i], 0);
                }
            }
            var rows = _rowSortByDataField._innerArray;
            var cols = _columnSortByDataField._innerArray;
            // Sorts are reapplied only after the value fields exist again, because they refer to
            // them; each recorded position and sort type is passed to AutoSort.
            for (int i = 0, count = _rowSortByDataField.Length; i < count; i++)
            {
                var value = rows[i];
                pivotTbl.GetRowField(value.Item1).AutoSort(value.Item2, value.Item1);
            }
            for (int i = 0, count = _columnSortByDataField.Length; i < count; i++)
            {
                var value = cols[i];
                pivotTbl.GetColumnField(value.Item1).AutoSort(value.Item2, value.Item1);
            }
            if (_backUpFilters != null)
            {

                // Filters go back at their original indices in ascending order, so each lands
                // where it sat when saved.
                for (int pos = 0, count = _backUpFilters.Length; pos < count; pos++)
                {
                    PivotFilter filter = _backUpFilters[pos];
                    if (filter != null)
                    {
                        pivotTbl.AddFilterCore(ref filter, pos);
                    }
                }
            }
            pivotTbl.NotifyUI(true);
            OnStateChanged();
            return GetCommandResult(true);
        }

        /// <summary>
        /// Records one layout node as hidden: a node of the Values field stands for a value field,
        /// and any other node stands for one item of its field.
        /// </summary>
        private void AddHiddenItem(PivotLayoutNode node)
        {
            if (node.Field.IsSummationValuesField)
            {
                int pos = node.DataField.Position;
                // BinarySearch returns the complement of the insertion point when the position is
                // missing. Example: searching 2 in [1,3] gives ~1, so 2 is inserted at index 1; a
                // repeat search finds it and adds nothing.
                int index = _hiddenDataFieldPos.BinarySearch(ref pos);
                if (index < 0)
                {
                    _hiddenDataFieldPos.Insert(~index, pos);
                }
                return;
            }
            if (_fieldDatas == null)
            {
                _fieldDatas = new FieldData[PivotTable.FieldCount];
            }
            int fieldIndex = node.Field.FieldIndex;
            int itemIndex = node.ItemIndex;
            // Several nodes can belong to the same field, so their item bits gather in one bitmap.
            if (_fieldDatas[fieldIndex] != null)
            {
                _fieldDatas[fieldIndex].HiddenItems.Set(itemIndex);
            }
            else
            {
                IndexBitmap hiddenItems = new IndexBitmap();
                hiddenItems.Set(itemIndex);
                _fieldDatas[fieldIndex] = new FieldData(fieldIndex, hiddenItems,(ConsolidationFunction)(-1));
            }
        }

        /// <summary>
        /// Adds to the field's hidden-subtotal flags every subtotal function whose cells in the
        /// node's subtotal range fall inside the selection (row..row2, column..column2).
        /// </summary>
        private void AddNodeHiddenSubtotals(PivotLayoutNode layoutNode, int row, int column, int row2, int column2, bool isColumn = true)
        {
            Reference subtotalRange = layoutNode.SubtotalRange;
            PivotField field = layoutNode.Field;
            int fieldIndex = field.FieldIndex;
            if (_fieldDatas == null)
            {
                _fieldDatas = new FieldData[PivotTable.FieldCount];
            }
            ConsolidationFunction subtotals = ConsolidationFunction.None;
            FieldData fieldData = _fieldDatas[fieldIndex];
            // Starts from flags set by earlier calls for this field, so subtotals picked from
            // several nodes add up.
            if (fieldData != null && fieldData.HiddenSubtotals != (ConsolidationFunction)(-1))
            {
                subtotals = fieldData.HiddenSubtotals;
            }
            // The subtotal range like A3:C5, i.e. exist 2 subtotal
            // and the first subtotal is in row 4, residing in column 1
            // the second subtotal is in row 3, residing in column 2,
            // which would move 1 row(pivotTbl.DataFieldCount) and 1 column to get corresponding range.
            ConsolidationFunction parentSubtotals = field.Subtotals;
            // An automatic subtotal is a single entry, so touching it hides it as a whole without
            // any position test.
            if (parentSubtotals == ConsolidationFunction.Automatic)
            {
                subtotals = ConsolidationFunction.Automatic;
            }
            else
            {
                PivotTable pivotTbl = PivotTable;
                int dataFieldCount = pivotTbl.DataFieldCount;
                int count = field.FunctionCount;
                // The comparisons run left to right, so gap equals the data field count only when
                // there are at least two data fields and the Values field lies along the same axis
                // as these subtotals, which is columns for column subtotals and rows for row
                // subtotals. Otherwise each function takes one cell.
                int gap = dataFieldCount >= 2 && pivotTbl.SummationValuesPivotField.Orientation == PivotFieldOrientation.Row != isColumn
                              ? dataFieldCount
                              : 1;
                // Function i covers the cells from start + i*gap to start + (i+1)*gap - 1.
                // Example: start 5, gap 2, i 1 covers columns 7 to 8, and a selection of columns 8
                // to 10 overlaps it, so that function is hidden.
                for (int i = 0; i < count; i++)
                {
                    ConsolidationFunction sub = field.GetSubtotalFunction(null, index: i);
                    if (isColumn)
                    {
                        // subtotals in column
                        int check = subtotalRange.Column + (i + 1) * gap - 1;
                        int check2 = check - gap + 1;
                        if (check2 <= column2 && check >= column)
                        {
                            subtotals |= sub;
                        }
                    }
                    else
                    {
                        // subtotals in row
                        int check = subtotalRange.Row + (i + 1) * gap - 1;
                        int check2 = check - gap + 1;
                        if (check2 <= row2 && check >= row)
                        {
                            subtotals |= sub;
                        }
                    }
                }
            }
            if (fieldData != null)
            {
                fieldData.HiddenSubtotals = subtotals;
            }
            else
            {
                _fieldDatas[fieldIndex] = new FieldData(field.FieldIndex, new IndexBitmap(), subtotals);
            }
        }

        /// <summary>
        /// Walks column layout nodes left to right, hiding items fully inside the selected columns
        /// and going into children or subtotals when a node is only partly covered.
        /// </summary>
        private void CollectColumnHiddenItems(PivotLayoutNode[] layoutNodes, int count, ref Reference reference)
        {
            int topRow = reference.Row;
            int leftColumn = reference.Column;
            int rightColumn = reference.Column2;
            int bottomRow = reference.Row2;
            for (int i = 0; i < count; i++)
            {
                PivotLayoutNode node = layoutNodes[i];
                Reference valueRange = node.Range;
                Reference subtotalRange = node.SubtotalRange;
                if (valueRange.IsColumnIntersected(leftColumn, rightColumn))
                {
                    // The node's whole column span lies inside the selection, so the item itself
                    // is hidden.
                    if (leftColumn <= valueRange.Column && valueRange.Column2 <= rightColumn)
                    {
                        AddHiddenItem(node);
                    }
                    else if (valueRange.Row >= bottomRow)
                    {
                        // The selection stops at or above this node's header row, so the whole
                        // item is taken even though only some of its columns are covered.
                        AddHiddenItem(node);
                    }
                    else if (node.IsCollapsed())
                    {
                        var (summationNodes, summationNodeCount) = node.GetSummationNodes();
                        // When the first Values node of a collapsed item lies below the selection,
                        // the item is hidden; otherwise only the Values nodes in the selected
                        // columns are hidden.
                        if (summationNodes[0].Range.Row > bottomRow)
                        {
                            AddHiddenItem(node);
                        }
                        else
                        {
                            for (int j = 0; j < summationNodeCount; j++)
                            {
                                PivotLayoutNode summationNode = summationNodes[j];
                                Reference summationReference = summationNode.Range;
                                if (leftColumn <= summationReference.Column && summationReference.Column <= rightColumn)
                                {
                                    AddHiddenItem(summationNode);
                                }
                            }
                        }
                    }
                    else
                    {
                        // A partly covered expanded item: its subtotals are checked first, then
                        // its children are tested against the same selection.
                        if (!subtotalRange.IsEmpty() && subtotalRange.IsColumnIntersected(leftColumn, rightColumn) && subtotalRange.Row <= bottomRow)
                        {
                            AddNodeHiddenSubtotals(node, topRow, leftColumn, bottomRow, rightColumn);
                        }
                        var (nodes, nodeCount) = node.GetChildNodes();
                        if (nodeCount != 0)
                        {
                            CollectColumnHiddenItems(nodes, nodeCount, ref reference);
                        }
                    }
                }
                else
                {
                    // Once a node starts to the right of the selection, later siblings are not
                    // examined.
                    if (valueRange.Column > rightColumn)
                    {
                        //compact form,stop processing
                        break;
                    }
                    // check subtotals
                    if (!subtotalRange.IsEmpty() && subtotalRange.IsColumnIntersected(leftColumn, rightColumn) && subtotalRange.Row <= bottomRow)
                    {
                        AddNodeHiddenSubtotals(node, topRow, leftColumn, bottomRow, rightColumn);
                    }
                }
            }
        }

        /// <summary>
        /// Checks to see whether the node may be hidden
        /// </summary>
        /// <returns>true: if the node may be hidden, or false otherwise</returns>
        private bool CanHideNode(PivotLayoutNode layoutNode, ref Reference reference, ref int level, out bool stopProcessing)
        {
            // Gives true only when the node's row lies in the selected rows and its whole block,
            // down to its last descendant, is covered; stopProcessing asks the caller to abandon
            // the entire walk.
            int leftColumn = reference.Column;
            int rightColumn = reference.Column2;
            int topRow = reference.Row;
            int bottomRow = reference.Row2;
            Reference range = layoutNode.Range;
            Reference valueRange = range;
            stopProcessing = false;
            if (valueRange.Row > bottomRow || valueRange.Row < topRow)
            {
                return false;
            }
            // A leaf's block is only its own row, which has already been checked.
            if (layoutNode.IsLeaf())
            {
                return true;
            }
            PivotLayoutNode node = layoutNode;
            bool tabular = !node.Field.IsOutlineForm;
            // For a compact-layout node in the selection's last column, level is the field
            // position of the first hidden item (-1 before any), so nested nodes at or beyond that
            // level count as hidden.
            if (!node.IsCollapsed() && node.Field.IsCompactLayout && valueRange.Column == rightColumn &&
                node.Field.Position >= level)
            {
                return true;
            }
            // Follows the last child down each level while the node is expanded and lies left of
            // the selection's right edge, or uses compact layout, to find where the block ends.
            while (!node.IsLeaf() && !node.IsCollapsed() && (valueRange.Column < rightColumn || node.Field.IsCompactLayout))
            {
                var (nodes, count) = node.GetChildNodes();
                node = nodes[count - 1];
                valueRange = node.Range;
                int row = valueRange.Row;
                PivotField field = node.Field;
                tabular &= !field.IsOutlineForm;
                // The block runs past the selection. In tabular form the node is only refused, but
                // once any level uses outline form the whole walk stops.
                if (row > bottomRow)
                {
                    if (!tabular)
                    {
                        stopProcessing = true;
                    }
                    return false;
                }
                if (field.IsCompactLayout && valueRange.Column == rightColumn && field.Position >= level)
                {
                    return true;
                }
            }
            // A collapsed node shows Values nodes beside it; if the last one lies inside the
            // selected columns, it must also be inside the selected rows.
            if (node.IsCollapsed())
            {
                int summationNodeCount = node.SummationNodeCount;
                if (summationNodeCount != 0)
                {
                    PivotLayoutNode summationNode = node.GetSummationNode(summationNodeCount - 1);
                    int column = summationNode.Range.Column;
                    if (column <= rightColumn)
                    {
                        return summationNode.Range.Row <= bottomRow;
                    }
                    return true;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// Hides a row node and fixes level at its field position the first time.
        /// </summary>
        private void AddRowHiddenItem(PivotLayoutNode rowLayoutNode, ref int level)
        {
            AddHiddenItem(rowLayoutNode);

            // NOTES: we treat the children nodes of the first hidden item located in the first-level 
            // as unconditionally hidden, and we do not need to test whether the children nodes can be hidden.
            if (level == -1)
            {
                level = rowLayoutNode.Field.Position;
            }
        }

        /// <summary>
        /// collects the hidden items and the items' children
        /// </summary>
        /// <param name="layoutNodes">layoutNodes to be collected</param>
        /// <param name="count">the count of the layoutNodes</param>
        /// <param name="reference">the rang to be processed</param>
        /// <param name="level">the level of the first hidden item</param>
        /// <returns>true: should continue, false: should stop</returns>
        private bool CollectRowHiddenItems(PivotLayoutNode[] layoutNodes, int count, ref Reference reference, ref int level)
        {
            // Returns false to ask every caller to stop, and then CollectFieldHiddenItems discards
            // all that was collected.
            int leftColumn = reference.Column;
            int rightColumn = reference.Column2;
            int topRow = reference.Row;
            int bottomRow = reference.Row2;
            for (int i = 0; i < count; i++)
            {
                PivotLayoutNode node = layoutNodes[i];
                Reference nodeRange = node.Range;
                Reference subtotalRange = node.SubtotalRange;
                PivotField field = node.Field;
                // Nodes are taken top to bottom, so the walk ends at the first node starting below
                // the selection.
                if (nodeRange.Row > bottomRow)
                {
                    break;
                }
                // The node's own row is selected, so the node is hidden when its whole block is
                // covered; otherwise its children are tried.
                if (topRow <= nodeRange.Row && nodeRange.Row <= bottomRow)
                {
                    bool stopProcessing;
                    // check this node
                    if (CanHideNode(node, ref reference, ref level, out stopProcessing))
                    {
                        // obey to hide node, and don't care about its children
                        AddRowHiddenItem(node, ref level);
                    }
                    else
                    {
                        // CanHideNode found an outline-form block running past the selection, and
                        // the whole walk is abandoned.
                        if (stopProcessing)
                        {
                            return false;
                        }
                        // selection isn't checked, check again for its children
                        if (!field.IsOutlineForm)
                        {
                            // A tabular or compact node that is only partly covered: a collapsed
                            // node is handled through its Values nodes, and an expanded one
                            // through its children, then its subtotals.
                            if (node.IsCollapsed())
                            {
                                AddRowCollapseNodeItems(node, topRow, leftColumn, bottomRow, rightColumn, ref level);
                                continue;
                            }
                            var (nodes, nodeCount) = node.GetChildNodes();
                            if (!CollectRowHiddenItems(nodes, nodeCount, ref reference, ref level))
                            {
                                return false;
                            }

                            if (!subtotalRange.IsEmpty() && subtotalRange.IsRowIntersected(topRow, bottomRow) && subtotalRange.Column <= rightColumn)
                            {
                                AddNodeHiddenSubtotals(node, topRow, leftColumn, bottomRow, rightColumn, false);
                            }
                        }
                        else
                        {
                            // A partly covered outline-form node cannot be split, so the whole
                            // walk is abandoned.
                            return false;
                        }
                    }
                }
                else if (topRow > nodeRange.Row && !node.IsLeaf())
                {
                    // The node starts above the selection but its block may reach into it: a
                    // collapsed node is handled through its Values nodes.
                    if (node.IsCollapsed() && nodeRange.Row2 >= topRow && node.SummationNodeCount != 0)
                    {
                        AddRowCollapseNodeItems(node, topRow, leftColumn, bottomRow, rightColumn, ref level);
                    }
                    else if (nodeRange.Row2 >= topRow && nodeRange.Column >= rightColumn && !field.IsCompactLayout)
                    {
                        // A non-compact node in or right of the last selected column whose rows
                        // reach the selection is hidden whole.
                        AddRowHiddenItem(node, ref level);
                    }
                    else
                    {
                        // Goes into children only when the selection lies in this node's rows: for
                        // compact layout, when it is the last sibling or the next sibling starts
                        // at or below topRow; otherwise, when its block reaches topRow.
                        if (field.IsCompactLayout && (i + 1 == count || layoutNodes[i + 1].Range.Row >= topRow) ||
                            !field.IsCompactLayout && nodeRange.Row2 >= topRow)
                        {
                            var (nodes, nodeCount) = node.GetChildNodes();
                            if (!CollectRowHiddenItems(nodes, nodeCount, ref reference, ref level))
                            {
                                return false;
                            }
                        }
                        if (!subtotalRange.IsEmpty() && subtotalRange.IsRowIntersected(topRow, bottomRow) && subtotalRange.Column <= rightColumn)
                        {
                            AddNodeHiddenSubtotals(node, topRow, leftColumn, bottomRow, rightColumn, false);
                        }
                    }
                }
                else
                {
                    // A leaf above the selection can still have subtotal rows inside it.
                    if (!subtotalRange.IsEmpty() && subtotalRange.IsRowIntersected(topRow, bottomRow) && subtotalRange.Column <= rightColumn)
                    {
                        AddNodeHiddenSubtotals(node, topRow, leftColumn, bottomRow, rightColumn, false);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For a collapsed row node, hides the node itself when it shows no Values nodes or they
        /// all lie right of the selection; otherwise hides each Values node whose row is selected.
        /// </summary>
        private void AddRowCollapseNodeItems(PivotLayoutNode rowNode, int row, int column, int row2, int column2, ref int level)
        {
            var (summationNodes, count) = rowNode.GetSummationNodes();
            if (count == 0 || summationNodes[0].Range.Column > column2)
            {
                // just hide the node
                AddRowHiddenItem(rowNode, ref level);
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    PivotLayoutNode layoutNode = summationNodes[i];
                    Reference range = layoutNode.Range;
                    if (row <= range.Row && range.Row <= row2)
                    {
                        // we treat the children of summation node not the row node
                        AddRowHiddenItem(layoutNode, ref level);
                    }
                }
            }
        }

        private void CollectFieldHiddenItems(IRange selectionRange)
        {
            // Multi-area selections or a range outside any pivot table leave nothing collected,
            // and BeforeExecute then fails.
            if (selectionRange.Areas.Count > 1 || PivotTable == null)
            {
                return;
            }
            var pivotTbl = PivotTable;
            PivotLayout layout = pivotTbl.Layout;
            Reference layoutRange = layout.Range;
            Reference selectionReference = ((API.Range)selectionRange).GetAccessibleRangeRef();
            if (!selectionReference.IsOverlapped(layoutRange))
            {
                return;
            }
            // Allocated only once the selection overlaps the layout; AddHiddenItem inserts into
            // it.
            _hiddenDataFieldPos = new DynamicArray<int>(0);
            // try to collect column hidden items
            if (pivotTbl.ColumnFieldCount > 0)
            {
                DynamicArray<PivotLayoutNode> columnLayoutNodes = layout.ColumnLayoutNodes;
                PivotLayoutNode[] columnLayoutNodeItems = columnLayoutNodes._innerArray;
                int columnNodeCount = columnLayoutNodes._size;
                if (columnNodeCount > 0)
                {
                    PivotLayoutNode columnNode = columnLayoutNodeItems[0];
                    Reference columnHeaderRowRange = layout.ColumnHeaderRowRange;
                    // Spans from the first column node's top-left corner to the end of the column
                    // header rows.
                    Reference headerRowRange = new Reference(columnNode.Range.Row, columnNode.Range.Column, columnHeaderRowRange.Row2, columnHeaderRowRange.Column2);
                    if (selectionReference.IsIntersected(ref headerRowRange))
                    {
                        // A selection that touches the column headers is handled only there, even
                        // when it also reaches row items, and it collects something only when
                        // IsOverlapped also holds.
                        if (selectionReference.IsOverlapped(headerRowRange))
                        {
                            CollectColumnHiddenItems(columnLayoutNodeItems, columnNodeCount, ref selectionReference);
                        }
                        return; //NOTE: only handle the intersection with the header rows
                    }
                }
            }
            // processing row hidden items
            if (pivotTbl.RowFieldCount > 0)
            {
                DynamicArray<PivotLayoutNode> rowLayoutNodes = layout.RowLayoutNodes;
                PivotLayoutNode[] rowLayoutNodeItems = rowLayoutNodes._innerArray;
                int rowNodeCount = rowLayoutNodes._size;

                int level = -1;
                // The row walk runs only when the selection starts at or below the first row node;
                // level starts at -1 until the first row item is hidden.
                if (rowNodeCount > 0 && selectionReference.Row >= rowLayoutNodeItems[0].Range.Row)
                {
                    // NOTES: the selectionReference maybe wrap the layout range when the layout displays with the classic
                    // layout, and please refer to CommandWorkbookManager.GetContextMenu
                    if (!CollectRowHiddenItems(rowLayoutNodeItems, rowNodeCount, ref selectionReference, ref level))
                    {
                        // A stopped walk drops everything, including value fields found earlier,
                        // so the command fails instead of hiding part of the selection.
                        _fieldDatas = null;
                        _hiddenDataFieldPos.Clear();
                    }
                }
            }
        }
    }
}
