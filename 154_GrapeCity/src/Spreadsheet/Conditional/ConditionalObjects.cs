/*
 * Stores a worksheet's conditional rules as objects that pair cell ranges with an ordered item
 * list. Every range is indexed in an R-tree whose value packs the object slot in the high 32 bits
 * and the range position in the low 32 bits. Execute looks up one cell, gathers the items of every
 * object hit, orders or narrows them by priority number and applies matches into a result defined
 * by the subclass. Deleted objects leave holes, tracked in a bitmap, that loops skip and
 * allocation reuses. Sheet edits go through PrepareForSplitting or RequiresSplitting, which mark
 * objects, then PerformAction, which shifts ranges, splits objects whose formulas diverge and
 * re-indexes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.UI;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace GrapeCity.Spreadsheet.Conditional
{
    /// <summary>
    /// TItem and TObject must be the nested ConditionalItem and ConditionalObject types of this
    /// same closed generic, so a subclass defines its item, object and result types together and
    /// the nested code can reach owner fields without casts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ConditionalObjects<TItem, TObject, TExecutedResult>
        where TItem : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalItem
        where TObject : ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject
    {
        /// <summary>
        /// Action codes compared with ActionData._actionDetails in PrepareForSplitting and
        /// PerformAction; each switch picks how ranges are grown, shrunk, moved or swapped from the
        /// code alone.
        /// </summary>
        private const int InsertRowsAction = 65537;
        private const int InsertColumnsAction = 65538;
        private const int DeleteRowsAction = 65539;
        private const int DeleteColumnsAction = 65540;
        private const int MoveRangeAction = 65542;
        private const int SwapRangeAction = 65543;
        /// <summary>
        /// The four shift codes fall into the same case as MoveRangeAction in every switch in this
        /// class, so they move ranges exactly like a range move.
        /// </summary>
        private const int ShiftRangeAction1 = 65548;
        private const int ShiftRangeAction2 = 65549;
        private const int ShiftRangeAction3 = 65550;
        private const int ShiftRangeAction4 = 65551;
        /// <summary>
        /// Written to AdjustExpressionData.Type before the formula views of moved or shifted ranges
        /// are re-adjusted in PerformAction.
        /// </summary>
        private const AdjustType RangeMovingAdjustType = (AdjustType)7;

        /// <summary>
        /// Owning sheet; supplies row and column counts, the formula engine, the workbook set and
        /// the UI manager used for invalidation.
        /// </summary>
        internal Worksheet _worksheet;
        /// <summary>
        /// Spatial index over every range of every registered object. Each value is ((long)objIndex
        /// &lt;&lt; 32) | rangeIndex, so a hit decodes to a slot with value &gt;&gt; 32 and to a
        /// position in that object's _refs with the low 32 bits; object 3, range 1 is stored as 3 *
        /// 2^32 + 1.
        /// </summary>
        internal RTree<long> _rTree;
        /// <summary>
        /// Slots of _objList that have been freed but are still below _objLength; Count subtracts
        /// them, loops skip them, and AllocateSplitableObjectIndex takes the highest one first.
        /// </summary>
        private IntervalBitmap _deletedObjects;
        /// <summary>
        /// Next priority number to hand out. Numbers start at 1 and a lower number means the rule
        /// is tried first.
        /// </summary>
        private int _nextPriority = 1;
        /// <summary>
        /// Object slots. Only indexes below _objLength are in use, and any of those may be marked
        /// deleted; capacity can exceed _objLength.
        /// </summary>
        internal TObject[] _objList;
        /// <summary>
        /// Slot indexes queued by ConditionalObject.RequiresSplitting; SplitModifiedObjects and
        /// SplitRangeItemsCauseByOtherSheet consume the list and set it back to null.
        /// </summary>
        private List<int> _objectsToBeSplited;
        /// <summary>
        /// Slot indexes collected by PrepareForSplitting for moves, shifts and swaps; PerformAction
        /// reads them as the objects to rebuild and then sets the field to null.
        /// </summary>
        private List<int> _splitedObjectIndexes;
        /// <summary>
        /// Number of slots in use, deleted ones included; AdjustLengthWhenRemoveSplitableObject
        /// trims it when the highest slots are deleted.
        /// </summary>
        internal int _objLength;
        /// <summary>
        /// When true, Execute sorts every candidate item by priority and tests them all; when false
        /// it keeps only the single candidate with the lowest priority number.
        /// </summary>
        internal bool _executeAllItems;
        /// <summary>
        /// Lets Copy clear an overlapping target inside this same collection even when no object
        /// lies in the source rectangle.
        /// </summary>
        internal bool _clearEvenIfIntersected;

        internal abstract ActionCategory InvalidateCategory { get; }
        /// <summary>
        /// Execute hooks: GetUnmatchedResult seeds the result, BeforeExecuting runs first unless
        /// styles are flattened, SetMatchedItem runs once the cell hits any range, and
        /// FinalizeExecuting always runs last.
        /// </summary>
        internal abstract void SetMatchedItem(ref TExecutedResult result);
        internal abstract TExecutedResult GetUnmatchedResult(ref MatchData matchingData);
        internal abstract void FinalizeExecuting(ref MatchData matchingData, ref TExecutedResult result);
        internal abstract void BeforeExecuting(ref MatchData matchingData, ref TExecutedResult result);
        /// <summary>
        /// Returns the slot of an existing object that a newly added object should be merged into,
        /// or -1 to register the object in its own slot.
        /// </summary>
        internal abstract int FindMergedSplitableObject(TObject obj);
        internal abstract TObject CreateSplitableObject();
        /// <summary>
        /// Equality used for the dictionary keyed by item arrays while splitting, so cloned rule
        /// sets that compare equal share one new object and their ranges pool together.
        /// </summary>
        internal abstract IEqualityComparer<TItem[]> GetEqualityComparer();
        /// <summary>
        /// Order applied to items before priorities are renumbered in Copy and FinalizeSpliting.
        /// </summary>
        internal abstract IComparer<TItem> GetRuleComparer();

        /// <summary>
        /// Maps a worksheet to the matching collection on it; PerformAction uses it to find where
        /// ranges moved onto another sheet should live.
        /// </summary>
        private protected abstract ConditionalObjects<TItem, TObject, TExecutedResult> GetTargetConditionalObjects(Worksheet worksheet);

        /// <summary>
        /// Starts with no slots, a shared empty array and an empty deleted-slot bitmap; capacity is
        /// allocated by the first AllocateSplitableObjectIndex.
        /// </summary>
        internal ConditionalObjects(Worksheet worksheet)
        {
            _worksheet = worksheet;
            _rTree = new RTree<long>(16);
            _objList = EmptyArray<TObject>.Instance;
            _deletedObjects = new IntervalBitmap();
        }

        public int Count
        {
            get
            {
                int objLength = _objLength;
                // Slots in use minus deleted slots; with _objLength 5 and slots 1 and 3 deleted
                // the count is 3.
                return objLength == 0 ? 0 : (objLength - _deletedObjects.ElementCount);
            }
        }

        /// <summary>
        /// Smallest rectangle covering every range of every live object, built from the minimum
        /// top-left and maximum bottom-right over all ranges; returns Empty when no slot is in use.
        /// </summary>
        internal RangeReference GetBoundRange()
        {
            if (_objLength == 0)
                return RangeReference.Empty;

            // Sentinels chosen so the first range replaces all four values.
            int maxRow = -1, maxColumn = -1, minRow = int.MaxValue, minColumn = int.MaxValue;
            var objList = _objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                var refs = objList[i]._refs;
                if (refs != null)
                {
                    for (int j = 0; j < refs.Length; j++)
                    {
                        RangeReference rangeRef = (RangeReference)refs[j];
                        maxRow = Math.Max(maxRow, rangeRef.Row2);
                        maxColumn = Math.Max(maxColumn, rangeRef.Column2);
                        minRow = Math.Min(minRow, rangeRef.Row);
                        minColumn = Math.Min(minColumn, rangeRef.Column);
                    }
                }
            }
            return new RangeReference(minRow, minColumn, maxRow, maxColumn);
        }


        /// <summary>
        /// Position counts live objects only, so the scan skips deleted slots: with slot 1 deleted,
        /// GetObject(1) returns slot 2. Returns null past the last live object, and costs a walk
        /// from slot 0 every call.
        /// </summary>
        public TObject GetObject(int index)
        {
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;
                if (index == 0)
                    return _objList[i];
                index--;
            }
            return default(TObject);
        }

        /// <summary>
        /// Turns live-object positions into objects, keeping the first occurrence of each, and
        /// returns null rather than an empty list when nothing is collected.
        /// </summary>
        internal List<TObject> GetUniqueObjects(int[] indexes, int length)
        {
            var uniqueObjs = new List<TObject>(length);
            for (int i = 0; i < length; i++)
            {
                var obj = GetObject(indexes[i]);
                if (!uniqueObjs.Contains(obj))
                    uniqueObjs.Add(obj);
            }
            return (uniqueObjs.Count == 0) ? null : uniqueObjs;
        }

        /// <summary>
        /// Conditional rules are left out of exports that ask for data only.
        /// </summary>
        internal virtual bool CanExport(ExportContext context)
        {
            return ((context.Options & ExportOptions.DataOnly) == 0);
        }


        /// <summary>
        /// Builds match state bound to this sheet and the cell, seeds the result with the unmatched
        /// value, then lets ExecuteInternal fill it in.
        /// </summary>
        public TExecutedResult Execute(int row, int column, object contextData = null)
        {
            var matchData = MatchData.Create(_worksheet, contextData);
            matchData.SetContextCell(_worksheet, row, column);

            var result = GetUnmatchedResult(ref matchData);
            ExecuteInternal(row, column, ref matchData, ref result, contextData);
            return result;
        }

        /// <summary>
        /// Resolves every rule covering one cell and applies the matching ones to result. The
        /// caller seeds result and matchingData; FinalizeExecuting runs on every path, even when no
        /// range covers the cell.
        /// </summary>
        internal void ExecuteInternal(int row, int column, ref MatchData matchingData, ref TExecutedResult result, object contextData = null)
        {
            // With flattened workbook styles the BeforeExecuting hook is skipped, though
            // FinalizeExecuting still runs at the end.
            bool flattenStyles = _worksheet._workbook._styles.IsFlattenStyles;
            if (!flattenStyles)
                BeforeExecuting(ref matchingData, ref result);

            if (_objLength != 0)
            {
                int length;
                // A cell is queried as a one-cell rectangle with column as x and row as y, the
                // same axis order used when ranges are inserted.
                int[] indexes = _rTree.QueryIndexes(column, row, column, row, out length, EmptyArray<int>.Instance);
                if (length != 0)
                {
                    SetMatchedItem(ref result);

                    ConditionalItemDetails[] items;
                    int itemLength;
                    // Single hit: exactly one range of one object covers the cell, so its items
                    // are copied in stored order without grouping.
                    if (length == 1)
                    {
                        var rtreeValue = _rTree._values[_rTree._nodes[indexes[0]].Index];
                        // High half of the tree value is the object slot, low half is the range
                        // position within that object.
                        int objIndex = (int)(rtreeValue >> 32), rangeIndex = (int)rtreeValue;
                        var _object = _objList[objIndex];
                        var _itemArray = _object._items;
                        // itemLength is assigned inside the condition, so an object with no items
                        // leaves it 0 unless the combined branch sets it to 1.
                        if ((itemLength = _object._itemLength) != 0)
                        {
                            items = new ConditionalItemDetails[itemLength];
                            for (int i = 0; i < itemLength; i++)
                            {
                                items[i].Item = _itemArray[i];
                                items[i].ItemIndex = i;
                                items[i].RangeIndex = rangeIndex;
                                items[i].SplitableObject = _object;
                            }
                        }
                        else if (_object._actAsCombinedItems)
                        {
                            // An object acting as combined items contributes one entry with no
                            // Item and ItemIndex -1; later steps read the object's own _priority
                            // and first item for it.
                            items = new ConditionalItemDetails[1];
                            items[0].Item = null;
                            items[0].ItemIndex = -1;
                            items[0].RangeIndex = rangeIndex;
                            items[0].SplitableObject = _object;
                            itemLength = 1;
                        }
                        else
                            items = null;
                    }
                    else
                    {
                        var rtreeNodes = _rTree._nodes;
                        var rtreeValues = _rTree._values;
                        // Hits are keyed by object slot, so several ranges of one object covering
                        // the cell collapse to one entry carrying the range index written last.
                        var rtreeResults = new IntervalArray<int>();

                        for (int i = 0; i < length; i++)
                        {
                            var rtreeValue = rtreeValues[rtreeNodes[indexes[i]].Index];
                            rtreeResults[(int)(rtreeValue >> 32)] = (int)rtreeValue;
                        }
                        // Sized by the number of distinct objects; the array grows when an object
                        // holds more than one item.
                        items = new ConditionalItemDetails[rtreeResults.ElementCount];
                        itemLength = 0;

                        var startIndexes = rtreeResults._startIndexes;
                        var endIndexes = rtreeResults._endIndexes;
                        var values = rtreeResults._values;
                        // Each run of the interval array is a block of consecutive object slots
                        // sharing one range index, read from values[i].
                        for (int i = 0, count = rtreeResults._elementCount; i < count; i++)
                        {
                            for (int objIndex = startIndexes[i], endObjIndex = endIndexes[i]; objIndex <= endObjIndex; objIndex++)
                            {
                                var _object = _objList[objIndex];
                                var _itemArray = _object._items;
                                int _itemCount;
                                if ((_itemCount = _object._itemLength) != 0)
                                {
                                    // Grows to at least twice the used length, or to exactly what
                                    // this object needs if that is larger.
                                    if (itemLength + _itemCount > items.Length)
                                        Array.Resize(ref items, Math.Max(itemLength + _itemCount, itemLength << 1));
                                    for (int j = 0; j < _itemCount; j++)
                                    {
                                        items[itemLength].Item = _itemArray[j];
                                        items[itemLength].ItemIndex = j;
                                        items[itemLength].RangeIndex = values[i];
                                        items[itemLength].SplitableObject = _object;
                                        itemLength++;
                                    }
                                }
                                else if (_object._actAsCombinedItems)
                                {
                                    if (itemLength == items.Length)
                                        Array.Resize(ref items, itemLength << 1);
                                    items[itemLength].Item = null;
                                    items[itemLength].ItemIndex = -1;
                                    items[itemLength].RangeIndex = values[i];
                                    items[itemLength].SplitableObject = _object;
                                    itemLength++;
                                }
                            }
                        }
                    }

                    // No candidate items means nothing is tested, and the result keeps whatever
                    // SetMatchedItem and the hooks wrote.
                    if (itemLength != 0)
                    {
                        if (itemLength != 1)
                        {
                            if (_executeAllItems)
                            {
                                // All candidates are kept, ordered by ascending priority number so
                                // the rule tried first is the one with the smallest number.
                                Array.Sort(items, 0, itemLength, ConditionalItemDetails.PriorityComparer);
                            }
                            else
                            {
                                // Linear scan for the smallest priority number. With priorities 4,
                                // 2, 7 the loop ends with index 1, copies that entry to slot 0 and
                                // cuts the list to one.
                                int index = 0;
                                int priority = (items[0].ItemIndex == -1) ? items[0].SplitableObject._priority : items[0].Item._priority;

                                for (int i = 1; i < itemLength; i++)
                                {
                                    if (items[i].ItemIndex == -1)
                                    {
                                        if (items[i].SplitableObject._priority < priority)
                                        {
                                            index = i;
                                            priority = items[i].SplitableObject._priority;
                                        }
                                    }
                                    else
                                    {
                                        if (items[i].Item._priority < priority)
                                        {
                                            index = i;
                                            priority = items[i].Item._priority;
                                        }
                                    }
                                }

                                if (index != 0)
                                    items[0] = items[index];
                                itemLength = 1;
                            }
                        }
                        // The mask and validated value come from the virtual GetFilteringMask; the
                        // base version passes contextData through and returns -1.
                        matchingData._filteringMask = GetFilteringMask(contextData, out var validatedValue);
                        matchingData.SetCellValue(_worksheet, validatedValue);

                        // Matches of items that apply in reversed order are buffered here and
                        // applied only after the scan ends.
                        var matchedItems = new DynamicArray<MatchData>(0);
                        for (int i = 0; i < itemLength; i++)
                        {
                            matchingData._splitableObj = items[i].SplitableObject;
                            matchingData._rangeIndex = items[i].RangeIndex;
                            // ItemIndex -1 marks a combined object: its first item does the test
                            // and the object's own Execute applies the result.
                            bool isComobinedItem = ((matchingData._itemIndex = items[i].ItemIndex) == -1);
                            var item = isComobinedItem ? (TItem)matchingData._splitableObj.GetSplitableItem(0) : items[i].Item;
                            // Combined objects never stop the scan. A reversed-order item is
                            // buffered as a copy of matchingData, which still records object,
                            // range and item index, and stops the scan when its stop-if-true flag
                            // is set. Any other item applies at once and stops the scan when Apply
                            // returns true.
                            if (item.IsMatchedInternal(ref matchingData))
                            {
                                if (isComobinedItem)
                                {
                                    items[i].SplitableObject.Execute(ref matchingData, ref result);
                                }
                                else if (item.ApplyInReversedOrder)
                                {
                                    matchedItems.Add(ref matchingData);
                                    if (item.GetStopIfTrue())
                                        break;
                                }
                                else if (item.Apply(ref matchingData, ref result))
                                    break;
                            }
                        }

                        // Buffered matches are applied from the last recorded to the first, so the
                        // match with the smallest priority number is applied last.
                        itemLength = matchedItems._size;
                        if (itemLength != 0)
                        {
                            TItem matchedItem;
                            if (itemLength == 1)
                            {
                                // The item is recovered from the stored object and item index
                                // because only the MatchData copy was buffered.
                                matchedItem = (TItem)matchedItems._innerArray[0]._splitableObj.GetSplitableItem(matchedItems._innerArray[0]._itemIndex);
                                matchedItem.Apply(ref matchedItems._innerArray[0], ref result);
                                matchingData.ExtraDataInt32 = matchedItems._innerArray[0].ExtraDataInt32;
                            }
                            else
                            {
                                // ExtraDataInt32 is OR-ed over every buffered match and copied
                                // back; flags 1 and 4 give 5.
                                int extraDataInt32 = 0;
                                var arr = matchedItems._innerArray;
                                --itemLength;
                                do
                                {
                                    matchedItem = (TItem)arr[itemLength]._splitableObj.GetSplitableItem(arr[itemLength]._itemIndex);
                                    matchedItem.Apply(ref arr[itemLength], ref result);
                                    extraDataInt32 |= arr[itemLength].ExtraDataInt32;
                                } while (--itemLength >= 0);
                                matchingData.ExtraDataInt32 = extraDataInt32;
                            }
                        }
                    }
                }
            }
            FinalizeExecuting(ref matchingData, ref result);
        }


        /// <summary>
        /// Base version returns -1 and passes contextData through as the cell value; subclasses can
        /// override both.
        /// </summary>
        protected internal virtual int GetFilteringMask(object contextData, out object validatedValue)
        {
            validatedValue = contextData;
            return -1;
        }

        /// <summary>
        /// After a table resize, stretches ranges of object cfIndex that covered the table's data
        /// body. A range qualifies if it lies within the old columns, ends on the data's last row,
        /// and starts on the data's first row, or, when there is a header, insertTopLeft is false
        /// and it starts at or below the old top row. Example: old table rows 10-20 with one header
        /// and one totals row gives data 11-19; growing by 2 rows turns range 11-19 into 11-21, or
        /// into 9-19 when insertTopLeft is set.
        /// </summary>
        internal void ResizeReferenceWithTable(int cfIndex, Reference oldRangeRef, Table table, bool isRow, bool insertTopLeft)
        {
            bool hasHeader = table._headerRowCount != 0;
            Reference reference = oldRangeRef;
            if (hasHeader)
                reference.Row += table._headerRowCount;
            if (table._totalsRowCount != 0)
                reference.Row2 -= table._totalsRowCount;
            // Deltas are new table size minus old range size; only one of them is applied,
            // depending on isRow.
            int rowDelta = table._rangeRef.RowCount - oldRangeRef.RowCount;
            int columnDelta = table._rangeRef.ColumnCount - oldRangeRef.ColumnCount;
            int oldRow = oldRangeRef.Row;
            int oldColumn = oldRangeRef.Column;
            int oldRow2 = oldRangeRef.Row2;
            int dataRow = reference.Row;
            int dataRow2 = reference.Row2;
            int dataColumn = reference.Column;
            int dataColumn2 = reference.Column2;
            Reference[] refs = _objList[cfIndex]._refs;
            int refCount = refs.Length;
            int i = 0;
            if (isRow)
            {
                // First pass finds the first qualifying range; when none qualifies the object is
                // left untouched.
                do
                {
                    if (!isRow || refs[i].Column < oldRangeRef.Column || refs[i].Column2 > oldRangeRef.Column2 || refs[i].Row2 != dataRow2 || (refs[i].Row != dataRow && (!hasHeader || insertTopLeft || refs[i].Row < oldRow)))
                    {
                        i++;
                        continue;
                    }
                    break;
                }
                while (i != refCount);
                if (i == refCount)
                    return;
                // A new array is built instead of editing refs in place, because ReplaceReferences
                // removes tree entries using the object's current _refs and would miss the old
                // coordinates if they had already changed.
                Reference[] newRefs = new Reference[refCount];
                if (i != 0)
                    Array.Copy(refs, 0, newRefs, 0, i);
                do
                {
                    if (refs[i].Column < oldRangeRef.Column || refs[i].Column2 > oldRangeRef.Column2 || refs[i].Row2 != dataRow2 || (refs[i].Row != dataRow && (!hasHeader || insertTopLeft || refs[i].Row < oldRow)))
                    {
                        newRefs[i] = refs[i];
                    }
                    else
                    {
                        // insertTopLeft pulls the start up by the delta; otherwise the end is
                        // pushed down by it.
                        newRefs[i] = refs[i];
                        if (insertTopLeft)
                            newRefs[i].Row -= rowDelta;
                        else
                            newRefs[i].Row2 += rowDelta;
                    }
                    i++;
                }
                while (i != refCount);
                _objList[cfIndex].ReplaceReferences(newRefs);
                return;
            }
            // Column case mirrors the row case, using row bounds as the containment test and
            // columnDelta on Column or Column2.
            do
            {
                if (refs[i].Row < oldRangeRef.Row || refs[i].Row2 > oldRangeRef.Row2 || refs[i].Column2 != dataColumn2 || (refs[i].Column != dataColumn && (!hasHeader || insertTopLeft || refs[i].Column < oldColumn)))
                {
                    i++;
                    continue;
                }
                break;
            }
            while (i != refCount);
            if (i == refCount)
                return;
            Reference[] newColumnRefs = new Reference[refCount];
            if (i != 0)
                Array.Copy(refs, 0, newColumnRefs, 0, i);
            do
            {
                if (refs[i].Row < oldRangeRef.Row || refs[i].Row2 > oldRangeRef.Row2 || refs[i].Column2 != dataColumn2 || (refs[i].Column != dataColumn && (!hasHeader || insertTopLeft || refs[i].Column < oldColumn)))
                {
                    newColumnRefs[i] = refs[i];
                }
                else
                {
                    newColumnRefs[i] = refs[i];
                    if (insertTopLeft)
                        newColumnRefs[i].Column -= columnDelta;
                    else
                        newColumnRefs[i].Column2 += columnDelta;
                }
                i++;
            }
            while (i != refCount);
            _objList[cfIndex].ReplaceReferences(newColumnRefs);
        }

        /// <summary>
        /// Forwards a new defined name to every live object so their formulas can react to it.
        /// </summary>
        internal void OnDefinedNameCreated(DefinedName createdDefinedName)
        {
            var objList = this._objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                objList[i].OnDefinedNameCreated(createdDefinedName);
            }
        }

        /// <summary>
        /// Forwards a moved reference source to every live object, with CellSource pointing at this
        /// collection's sheet during the calls and restored afterwards.
        /// </summary>
        internal void OnReferenceSourcePositionChanged(ref AdjustExpressionData adjustData)
        {
            var cellSource = adjustData.CellSource;
            adjustData.CellSource = _worksheet; // 重置为ConditionalObjects的父Sheet
            var objList = this._objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                objList[i].OnReferenceSourcePositionChanged(ref adjustData);
            }
            adjustData.CellSource = cellSource; // 还原
        }

        /// <summary>
        /// Lets every live object rebind formulas that used the removed name, with
        /// replacedDefinedName passed through unchanged.
        /// </summary>
        internal void OnDefinedNameRemoved(Workbook workbook, DefinedName removedDefinedName, DefinedName replacedDefinedName)
        {
            var objList = this._objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                var obj = objList[i];
                obj.OnDefinedNameRemoved(workbook, removedDefinedName, replacedDefinedName);
            }
        }

        /// <summary>
        /// First live object whose only range equals rangeRef, or -1. Objects with more than one
        /// range never match, so Add shares an object only between rules on the exact same single
        /// range.
        /// </summary>
        protected virtual int FindSplitableObject(ref Reference rangeRef)
        {
            var objList = _objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                var obj = objList[i];
                if (obj._refs.Length == 1 && obj._refs[0].Equals(ref rangeRef))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same search as the Reference overload, converting the RangeReference once per object
        /// before comparing.
        /// </summary>
        protected virtual int FindSplitableObject(ref RangeReference rangeRef)
        {
            var objList = _objList;
            for (int i = 0, count = _objLength; i < count; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;

                var obj = objList[i];
                Reference refer = (Reference)rangeRef;
                if (obj._refs.Length == 1 && obj._refs[0].Equals(ref refer))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Finds the first live object whose ranges are the same multiset as rangeRefs, ignoring
        /// order: {B, A} matches an object holding {A, B}. Both sides are compared through sorted
        /// copies so neither array is reordered. Returns -1 when nothing matches or no slot is in
        /// use.
        /// </summary>
        protected internal virtual int FindSplitableObject(Reference[] rangeRefs)
        {
            int objLength = _objLength;
            if (objLength != 0)
            {
                int rangeLength = rangeRefs.Length;
                // Sorting copies once up front lets every object be compared element by element.
                var clonedRefs = ArrayHelper.Clone(rangeRefs, rangeLength);
                Array.Sort(clonedRefs, 0, rangeLength);
                var objArray = _objList;

                for (int i = 0; i < objLength; i++)
                {
                    if (IsDeletedSplitableObject(i))
                        continue;

                    var obj = objArray[i];
                    var objRefs = obj._refs;
                    if (objRefs.Length != rangeLength)
                        continue;

                    var clonedObjRefs = ArrayHelper.Clone(objRefs, rangeLength);
                    Array.Sort(clonedObjRefs, 0, rangeLength);
                    bool equal = true;
                    for (int j = 0; j < rangeLength; j++)
                    {
                        if (!clonedObjRefs[j].Equals(ref clonedRefs[j]))
                        {
                            equal = false;
                            break;
                        }
                    }
                    if (equal)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same multiset comparison as the Reference[] overload, casting each stored Reference to
        /// RangeReference before comparing.
        /// </summary>
        protected internal virtual int FindSplitableObject(RangeReference[] rangeRefs)
        {
            int objLength = _objLength;
            if (objLength != 0)
            {
                int rangeLength = rangeRefs.Length;
                var clonedRefs = ArrayHelper.Clone(rangeRefs, rangeLength);
                Array.Sort(clonedRefs, 0, rangeLength);
                var objArray = _objList;

                for (int i = 0; i < objLength; i++)
                {
                    if (IsDeletedSplitableObject(i))
                        continue;

                    var obj = objArray[i];
                    var objRefs = obj._refs;
                    if (objRefs.Length != rangeLength)
                        continue;

                    var clonedObjRefs = ArrayHelper.Clone(objRefs, rangeLength);
                    Array.Sort(clonedObjRefs, 0, rangeLength);
                    bool equal = true;
                    for (int j = 0; j < rangeLength; j++)
                    {
                        if (!((RangeReference)clonedObjRefs[j]).Equals(ref clonedRefs[j]))
                        {
                            equal = false;
                            break;
                        }
                    }
                    if (equal)
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Adds one rule over one range. A nonzero priority means the item already belongs to a
        /// collection, so it is refused with false. The rule joins an object whose only range is
        /// the same, or a new object, and takes the next priority, which places it after every
        /// existing rule.
        /// </summary>
        public virtual bool Add(Reference rangeRef, TItem item, bool replacing = false)
        {
            if (item._priority != 0)
                return false;
            // The sheet adjusts the range before it is compared or stored, so lookup and storage
            // see the same value.
            _worksheet.RefineAccessibleRangeReference(ref rangeRef);
            // Clearing happens before the lookup, so an object emptied by the clear is not chosen
            // and a fresh object is created instead.
            if (replacing)
                ClearInternal(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, false, false);

            int splitableObjIndex = FindSplitableObject(ref rangeRef);
            if (splitableObjIndex == -1)
            {
                splitableObjIndex = CreateNewSplitableObjectWithoutItem(null);
                // _refs is set before the tree insert because AddSplitableObjectToRtree reads the
                // ranges from the object.
                _objList[splitableObjIndex]._refs = new Reference[] { rangeRef };
                AddSplitableObjectToRtree(splitableObjIndex);
            }
            item._priority = _nextPriority++;
            _objList[splitableObjIndex].AddNewItem(item);
            return true;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This function is deprecated, please use other overload (with Reference argument) instead.")]
        public virtual bool Add(RangeReference rangeRef, TItem item, bool replacing = false)
        {
            return Add((Reference)rangeRef, item, replacing);
        }

        /// <summary>
        /// Registers a whole object over one range. An object owned by another collection is
        /// refused. If this collection already owns it, an existing equal range makes the call a
        /// no-op, and otherwise the range is appended and only that new range is indexed.
        /// </summary>
        internal bool Add(Reference rangeRef, TObject obj, bool replacing = false)
        {
            if (obj._rangeItems != null && obj._rangeItems != this)
                return false;
            _worksheet.RefineAccessibleRangeReference(ref rangeRef);
            int index;

            if (obj._rangeItems != null)
            {
                // Array.IndexOf compares ranges with Equals, so an equal range already present
                // counts as found.
                index = Array.IndexOf(obj._refs, rangeRef);
                if (index != -1)
                    return true;

                if (replacing)
                    ClearInternal(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, false, false);

                // A replacing clear can delete the object itself; its slot then shows as deleted
                // and the code falls through to register the object again in a fresh slot.
                if (!replacing || !IsDeletedSplitableObject(obj._itemIndex))
                {
                    Array.Resize(ref obj._refs, (index = obj._refs.Length) + 1);
                    obj._refs[index] = rangeRef;

                    AddSplitableObjectToRtree(obj._itemIndex, index);
                    return true;
                }
            }

            if (replacing)
                ClearInternal(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, false, false);

            // Fresh registration: the object gets a slot, a single range, this owner and its slot
            // number, then each of its items gets a new priority in stored order.
            index = AllocateSplitableObjectIndex();
            _objList[index] = obj;
            obj._refs = new Reference[] { rangeRef };
            obj._rangeItems = this;
            obj._itemIndex = index;

            AddSplitableObjectToRtree(index);
            for (int i = 0; i < obj._itemLength; i++)
                obj._items[i]._priority = _nextPriority++;
            return true;
        }

        /// <summary>
        /// Adds one rule over several ranges. A single range goes to the single-range overload;
        /// otherwise every range is cleared when replacing and the rule joins an object with the
        /// same multiset of ranges or a new one.
        /// </summary>
        public bool Add(Reference[] rangeRefs, TItem item, bool replacing = false)
        {
            if (item._priority != 0)
                return false;
            if (rangeRefs.Length == 1)
                return Add(rangeRefs[0], item, replacing);

            _worksheet.RefineAccessibleRangeReference(rangeRefs);
            if (replacing)
            {
                for (int i = 0; i < rangeRefs.Length; i++)
                    ClearInternal(rangeRefs[i].Row, rangeRefs[i].Column, rangeRefs[i].RowCount, rangeRefs[i].ColumnCount, false, false);
            }

            int splitableObjIndex = FindSplitableObject(rangeRefs);
            if (splitableObjIndex == -1)
            {
                splitableObjIndex = CreateNewSplitableObjectWithoutItem(null);
                // The caller's array becomes the new object's _refs without a copy, so the object
                // keeps referring to that array afterwards.
                _objList[splitableObjIndex]._refs = rangeRefs;
                AddSplitableObjectToRtree(splitableObjIndex);
            }
            item._priority = _nextPriority++;
            _objList[splitableObjIndex].AddNewItem(item);
            return true;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool Add(RangeReference[] rangeRefs, TItem item, bool replacing = false)
        {
            Reference[] refs = Reference.ToReference(rangeRefs);
            return Add(refs, item, replacing);
        }

        /// <summary>
        /// Subclasses return false to refuse a non-replacing Add whose ranges already hold entries
        /// in the tree.
        /// </summary>
        internal virtual bool AllowMultipleConditionalObjects()
        {
            return true;
        }
        
        /// <summary>
        /// Registers an object over several ranges, in one of two modes. Normal adds reject owned
        /// objects, adjust the ranges, clear or check overlap, and may merge into an existing
        /// object. Importing adds skip all of that and insert nothing into the tree, so
        /// BuildObjectGraphsAfterImport must run afterwards; changePriority false keeps imported
        /// priorities.
        /// </summary>
        internal bool Add(Reference[] rangeRefs, TObject obj, bool replacing = false, bool importing = false, bool changePriority = true)
        {
            int index;
            TObject mergedObj;
            if (!importing)
            {
                if (obj._rangeItems != null)
                    return false;

                _worksheet.RefineAccessibleRangeReference(rangeRefs);
                if (replacing)
                {
                    for (int i = 0; i < rangeRefs.Length; i++)
                        ClearInternal(rangeRefs[i].Row, rangeRefs[i].Column, rangeRefs[i].RowCount, rangeRefs[i].ColumnCount, false, false);
                }
                else if (!AllowMultipleConditionalObjects())
                {
                    for (int i = 0; i < rangeRefs.Length; i++)
                    {
                        // Any tree entry found for one of the rectangles makes the whole add fail
                        // with false before anything is changed.
                        if (IsAvailable(rangeRefs[i].Row, rangeRefs[i].Column, rangeRefs[i].Row2, rangeRefs[i].Column2))
                            return false;
                    }
                }

                // When a merge target exists the passed object is not registered; only its ranges
                // are appended to the target, and its items are not added.
                int mergedObjIndex = FindMergedSplitableObject(obj);
                if (mergedObjIndex == -1)
                {
                    index = AllocateSplitableObjectIndex();
                    _objList[index] = mergedObj = obj;
                    mergedObj._refs = rangeRefs;
                    (obj._itemIndex, obj._rangeItems) = (index, this);

                    AddSplitableObjectToRtree(index);
                    for (int i = 0; i < obj._itemLength; i++)
                        ((ConditionalItem)obj._items[i])._priority = _nextPriority++;
                }
                else
                {
                    // The target's expression views belong to its old range list, so they are
                    // removed before the list grows.
                    mergedObj = _objList[mergedObjIndex];
                    mergedObj.RemoveExpressionViews();
                    var mergedRefs = mergedObj._refs;
                    int mergedRefCount = mergedRefs.Length;
                    int syncRefCount = rangeRefs.Length;
                    Reference[] mergeRefs = new Reference[mergedRefCount + syncRefCount];
                    Array.Copy(mergedRefs, 0, mergeRefs, 0, mergedRefCount);
                    Array.Copy(rangeRefs, 0, mergeRefs, mergedRefCount, syncRefCount);
                    mergedObj._refs = mergeRefs;
                    for (int i = 0; i < rangeRefs.Length; i++)
                    {
                        var item = rangeRefs[i];
                        // New ranges are indexed after the existing ones: with 2 existing ranges
                        // and 3 added, they get range indexes 2, 3 and 4.
                        _rTree.Insert(item.Column, item.Row, item.Column2, item.Row2, ((long)mergedObjIndex << 32) | (uint)(i + mergedRefCount));
                    }
                }
                return true;
            }

            // Import path: slot, ranges, owner and slot number are set, but no tree entries are
            // added.
            index = AllocateSplitableObjectIndex();
            _objList[index] = obj;
            mergedObj = obj;
            mergedObj._refs = rangeRefs;
            (obj._itemIndex, obj._rangeItems) = (index, this);
            if (changePriority)
            {
                for (int i = 0; i < obj._itemLength; i++)
                    ((ConditionalItem)obj._items[i])._priority = _nextPriority++;
            }
            return true;
        }

        /// <summary>
        /// Drops every object: live ones release cached expression views, then the tree is emptied
        /// and slots, deleted marks and the priority counter are reset.
        /// </summary>
        public virtual void Clear()
        {
            var objList = this._objList;
            int objLength = _objLength;

            // With no deleted slots the bitmap lookup per slot can be skipped.
            if (_deletedObjects._elementCount == 0)
            {
                for (int i = 0; i < objLength; i++)
                    objList[i].CleanupCacheData();
            }
            else
            {
                for (int i = 0; i < objLength; i++)
                {
                    if (!_deletedObjects.Get(i))
                        objList[i].CleanupCacheData();
                }
            }
            _rTree.Clear();
            resetFields();
        }

        /// <summary>
        /// Leaves the collection empty with the priority counter back at 1; the tree is cleared
        /// separately by callers that need it.
        /// </summary>
        private void resetFields()
        {
            _objList = EmptyArray<TObject>.Instance;
            _deletedObjects.Clear();
            _nextPriority = 1;
            _objLength = 0;
        }

        /// <summary>
        /// Clears rules from an inclusive rectangle. A rectangle starting at 0,0 and reaching the
        /// sheet's last row and column takes the full Clear path; otherwise only the covered parts
        /// are cut away.
        /// </summary>
        public virtual void Clear(int row, int column, int row2, int column2)
        {
            var worksheet = _worksheet;
            // row2 + 1 >= row count means the rectangle reaches the last row; the same test is
            // applied to columns.
            if (row == 0 && column == 0 && row2 + 1 >= worksheet._rowCount && column2 + 1 >= worksheet._columnCount)
                Clear();
            else
                ClearInternal(row, column, row2 - row + 1, column2 - column + 1, false, false);

            // When a UI manager is attached, the given rectangle is invalidated under this
            // collection's category, on both paths.
            var workbookSet = worksheet._workbookSet;
            if (workbookSet._isUIManagerAttached)
                workbookSet._uiManager.Invalidate(worksheet, row, column, row2, column2, InvalidateCategory, this);
        }

        /// <summary>
        /// Clears each range in turn without any UI invalidation, unlike the rectangle overload.
        /// </summary>
        public void Clear(Reference[] rangeRefs)
        {
            for (int i = 0; i < rangeRefs.Length; i++)
            {
                var rangeRef = rangeRefs[i];
                ClearInternal(rangeRef.Row, rangeRef.Column, rangeRef.RowCount, rangeRef.ColumnCount, false, false);
            }
        }

        /// <summary>
        /// The object first drops its views, tree entries and items, then its slot is marked
        /// deleted.
        /// </summary>
        internal void RemoveSplitableObject(int index)
        {
            _objList[index].RemoveInternal();
            AdjustLengthWhenRemoveSplitableObject(index);
        }

        /// <summary>
        /// Marks a slot deleted and, when it is the highest slot in use, trims the whole trailing
        /// run of deleted slots. Example: _objLength 6 with slots 3 and 4 already deleted; deleting
        /// slot 5 leaves a last run 3-5 of length 3, so _objLength becomes 3 and those marks are
        /// cleared.
        /// </summary>
        internal void AdjustLengthWhenRemoveSplitableObject(int index)
        {
            _deletedObjects.Fill(index, 1);
            if (index + 1 == _objLength)
            {
                // The last run of the bitmap is taken as the run ending at this index, so its
                // length is how many slots can be dropped.
                int count = _deletedObjects._endIndexes[_deletedObjects._elementCount - 1] - _deletedObjects._startIndexes[_deletedObjects._elementCount - 1] + 1;
                _objLength -= count;
                _deletedObjects.Clear(_deletedObjects._startIndexes[_deletedObjects._elementCount - 1], count);

                // Shrinks once at most half the capacity is used: capacity 8 with 3 slots left
                // gives 6 <= 8, so the array is cut to length 3, or to the shared empty array at
                // 0.
                if ((_objLength << 1) <= _objList.Length)
                {
                    if (_objLength == 0)
                    {
                        _objList = EmptyArray<TObject>.Instance;
                    }
                    else
                    {
                        Array.Resize(ref _objList, _objLength);
                    }
                }
            }
        }

        /// <summary>
        /// Indexes one range of one object; the uint casts keep the packed halves from
        /// sign-extending into each other.
        /// </summary>
        internal void AddSplitableObjectToRtree(int objIndex, int rangeIndex)
        {
            var rangeRef = _objList[objIndex]._refs[rangeIndex];
            _rTree.Insert(rangeRef.Column, rangeRef.Row, rangeRef.Column2, rangeRef.Row2, ((long)(uint)objIndex << 32) | (uint)rangeIndex);
        }

        /// <summary>
        /// Indexes every range of an object, with range positions 0, 1, 2 and so on in _refs order.
        /// </summary>
        internal void AddSplitableObjectToRtree(int objIndex)
        {
            var rangeRefs = _objList[objIndex]._refs;
            for (uint i = 0; i < rangeRefs.Length; i++)
            {
                var rangeRef = rangeRefs[i];
                _rTree.Insert(rangeRef.Column, rangeRef.Row, rangeRef.Column2, rangeRef.Row2, ((long)(uint)objIndex << 32) | i);
            }
        }

        /// <summary>
        /// Removal must repeat the exact rectangle and key used on insert, so it reads _refs before
        /// they change; callers that replace ranges remove first and assign after.
        /// </summary>
        private void RemoveSplitableObjectFromRtree(int objIndex)
        {
            var rangeRefs = _objList[objIndex]._refs;
            for (uint i = 0; i < rangeRefs.Length; i++)
            {
                var rangeRef = rangeRefs[i];
                _rTree.Remove(rangeRef.Column, rangeRef.Row, rangeRef.Column2, rangeRef.Row2, ((long)objIndex << 32) | i);
            }
        }

        /// <summary>
        /// Indexes every slot below _objLength, without checking for deleted slots, after an import
        /// that registered objects without tree entries.
        /// </summary>
        internal void BuildObjectGraphsAfterImport()
        {
            for (int i = 0, count = _objLength; i < count; i++)
                AddSplitableObjectToRtree(i);
        }

        /// <summary>
        /// Releases expression views of every slot below _objLength; slots and tree stay as they
        /// are.
        /// </summary>
        internal void Dispose()
        {
            for (int i = 0; i < _objLength; i++)
                _objList[i].RemoveExpressionViews();
        }

        internal bool IsDeletedSplitableObject(int objIndex)
        {
            return _deletedObjects.Get(objIndex);
        }

        /// <summary>
        /// True once any slot below _objLength is live; a collection whose used slots are all
        /// deleted reports false.
        /// </summary>
        public virtual bool IsAvailable(bool includeLegacyCf = true)
        {
            int _objLength = this._objLength;
            if (_objLength != 0)
            {
                for (int i = 0; i < _objLength; i++)
                {
                    if (!IsDeletedSplitableObject(i))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns a free slot, preferring the highest deleted one. A reused slot may still hold
        /// the removed object, which InitializeSplitableObject then keeps rather than replacing.
        /// </summary>
        internal int AllocateSplitableObjectIndex()
        {
            int index;
            if (_deletedObjects._elementCount != 0)
            {
                // The end of the last bitmap run is the highest deleted slot; clearing its mark
                // makes it live again.
                index = _deletedObjects._endIndexes[_deletedObjects._elementCount - 1];
                _deletedObjects.Clear(index, 1);
            }
            else
            {
                // Appending grows the array by doubling up to 65536 slots and by 65536 at a time
                // beyond that. Capacity 0 needing slot 1 gives 2; needing 70000 gives 135536.
                index = _objLength++;
                if (_objLength > _objList.Length)
                {
                    int length;
                    // Doubling that would leave fewer than 16384 spare slots above 16384 jumps
                    // straight to 65536: at 10001 slots, doubling gives 20002, whose headroom of
                    // 10001 triggers the jump.
                    if (_objLength > 65536)
                    {
                        length = _objLength + 65536;
                    }
                    else
                    {
                        length = Math.Min(65536, _objLength << 1);
                        if (length > 16384 && length - _objLength < 16384)
                            length = 65536;
                    }
                    Array.Resize(ref _objList, length);
                }
            }
            return index;
        }

        /// <summary>
        /// Takes a free slot and makes sure it holds an object owned by this collection; callers
        /// then set its ranges and items.
        /// </summary>
        internal virtual int CreateNewSplitableObjectWithoutItem(TItem[] items = null)
        {
            int objIndex = AllocateSplitableObjectIndex();
            InitializeSplitableObject(objIndex);
            return objIndex;
        }

        /// <summary>
        /// Places a ready object in a new slot and sets its owner and slot number; the caller must
        /// add its tree entries.
        /// </summary>
        internal virtual int CreateNewSplitableObject(TObject obj)
        {
            int objIndex = AllocateSplitableObjectIndex();
            _objList[objIndex] = obj;
            obj._rangeItems = this;
            return obj._itemIndex = objIndex;
        }

        /// <summary>
        /// Creates an object through CreateSplitableObject only for an empty slot; an existing
        /// occupant is kept and just re-pointed at this owner and slot.
        /// </summary>
        protected void InitializeSplitableObject(int index) 
        {
            var _obj = _objList[index];
            if (_obj == null)
                _objList[index] = _obj = CreateSplitableObject();
            _obj._rangeItems = this;
            _obj._itemIndex = index;
        }


        /// <summary>
        /// Removes one rule from its object; an object left with no items is removed from the
        /// collection as well.
        /// </summary>
        internal void RemoveItem(TItem item, bool keepData = false)
        {
            var obj = item._conditionalObj;
            obj.RemoveItem(item, keepData);
            if (obj._itemLength == 0)
                RemoveSplitableObject(obj._itemIndex);
        }

        /// <summary>
        /// Swaps a rule inside its object, then detaches the old rule from that object.
        /// </summary>
        internal void ReplaceItem(TItem oldItem, TItem item)
        {
            oldItem._conditionalObj.ReplaceItem(oldItem, item);
            oldItem.CleanupDataAfterRemoved();
        }



        /// <summary>
        /// Copies only the priority counter to the target collection.
        /// </summary>
        internal virtual void SpreadWinCopyTo(ConditionalObjects<TItem, TObject, TExecutedResult> ConditionalObjects, int[] dxfMapsStyleIds)
        {
            ConditionalObjects._nextPriority = _nextPriority;
        }

        /// <summary>
        /// Rebuilds the target from this collection's live objects, packing them into target slots
        /// 0, 1, 2 and so on, so deleted gaps disappear and the target's _objLength equals the live
        /// count. Items are cloned for the target engine, and formulas are retargeted to the target
        /// sheet and then, for defined-name expressions, to the target's names.
        /// </summary>
        internal virtual void CopyTo(ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects, Worksheet[] sourceWorksheets, Worksheet[] copiedWorksheets)
        {
            targetConditionalObjects._nextPriority = this._nextPriority;
            if (_objLength != 0)
            {
                var srcEngine = _worksheet._workbook._formulaEngine;
                var destEngine = targetConditionalObjects._worksheet._workbook._formulaEngine;
                var calcEngine = targetConditionalObjects._worksheet._workbookSet._calcEngine;
                var originSheet = _worksheet;
                var targetSheet = targetConditionalObjects._worksheet;

                if (srcEngine != destEngine)
                    destEngine.EnterContext(targetConditionalObjects._worksheet);

                int targetIndex = 0;
                int actualObjLength = 0;
                // Target capacity doubles from at least 1 whenever the next packed slot reaches
                // it.
                int destObjLength = targetConditionalObjects._objList.Length;
                for (int i = 0; i < _objLength; i++)
                {
                    if (IsDeletedSplitableObject(i))
                        continue;

                    // The source engine stays active; the destination engine enters the target
                    // sheet's context for the whole copy when the workbooks use different engines.
                    if (targetIndex == destObjLength)
                        Array.Resize(ref targetConditionalObjects._objList, destObjLength = Math.Max(1, destObjLength << 1));

                    actualObjLength++;
                    targetConditionalObjects.InitializeSplitableObject(targetIndex);
                    var targetObj = targetConditionalObjects._objList[targetIndex];
                    // Ranges are cloned into a new array so the two collections never share one.
                    targetObj._refs = ArrayHelper.Clone(_objList[i]._refs);

                    targetConditionalObjects.AddSplitableObjectToRtree(targetIndex);
                    TItem[] items = _objList[i]._items;
                    int itemCount = _objList[i]._itemLength;
                    for (int k = 0; k < itemCount; k++)
                    {
                        // Each clone is made against the new object and added at once, so its
                        // formulas can be retargeted in place afterwards.
                        TItem item = items[k].Clone(targetObj, srcEngine, destEngine);
                        targetObj.AddNewItem(item);

                        for (int j = 0, valueCount = item.GetValuesCount(); j < valueCount; j++)
                        {
                            var expr = item.GetExpression(j);
                            if (expr != null)
                            {
                                var oldExpr = expr;

                                // A retargeted expression is written back only when the call
                                // returned a different instance.
                                expr = CalculationEngine.RetargetReferenceSource(expr, _worksheet, targetSheet, destEngine, false, sourceWorksheets, copiedWorksheets);
                                if (expr != null && expr.IsDefinedNameExpression)
                                    expr = CalculationEngine.RetargetDefinedNameExpression(expr, originSheet, targetSheet, destEngine, false, false, false, null, null);

                                if (oldExpr != expr)
                                    item.SetExpression(j, expr);
                            }
                        }
                    }
                    // Set after the loop to the source item count, overwriting whatever AddNewItem
                    // counted.
                    targetObj._itemLength = itemCount;
                    targetIndex++;
                }
                targetConditionalObjects._objLength = actualObjLength;

                if (srcEngine != destEngine)
                    destEngine.ExitContext();
            }
        }

        /// <summary>
        /// Moves a rule to priority 1 and shifts every rule that came before it one place later:
        /// priorities 1, 2, 3 with the rule at 3 become 2, 3 and 1.
        /// </summary>
        internal void SetFirstPriority(TItem rule)
        {
            int priority = rule._priority;

            for (int splitableObjIndex = 0; splitableObjIndex < _objLength; splitableObjIndex++)
            {
                if (IsDeletedSplitableObject(splitableObjIndex))
                    continue;
                TItem[] ruleArray = _objList[splitableObjIndex]._items;
                int ruleCount = _objList[splitableObjIndex]._itemLength;

                for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                {
                    if (ruleArray[ruleIndex]._priority < priority)
                        ruleArray[ruleIndex]._priority++;
                }

            }
            rule._priority = 1;
        }

        /// <summary>
        /// Moves a rule to the highest priority handed out (_nextPriority - 1) and pulls every
        /// later rule one place earlier: 1, 2, 3 with the rule at 1 becomes 3, 1, 2.
        /// </summary>
        internal void SetLastPriority(TItem rule)
        {
            int priority = rule._priority;

            for (int splitableObjIndex = 0; splitableObjIndex < _objLength; splitableObjIndex++)
            {
                if (IsDeletedSplitableObject(splitableObjIndex))
                    continue;

                TItem[] ruleArray = _objList[splitableObjIndex]._items;
                int ruleCount = _objList[splitableObjIndex]._itemLength;

                for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                {
                    if (ruleArray[ruleIndex]._priority > priority)
                        ruleArray[ruleIndex]._priority--;
                }
            }
            rule._priority = _nextPriority - 1;
        }


        /// <summary>
        /// Swaps a rule with the one exactly one place earlier; priority 1, or no rule holding
        /// priority - 1, leaves both unchanged.
        /// </summary>
        internal void IncreasePriority(TItem rule)
        {
            int priority = rule._priority;
            if (priority > 1)
            {
                int apperantlyPriority = priority - 1;
                var arrays = _objList;
                for (int splitableObjIndex = 0, objLength = _objLength; splitableObjIndex < objLength; splitableObjIndex++)
                {
                    if (IsDeletedSplitableObject(splitableObjIndex))
                        continue;

                    var ruleArray = arrays[splitableObjIndex]._items;
                    int ruleCount = arrays[splitableObjIndex]._itemLength;
                    for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                    {
                        if (ruleArray[ruleIndex]._priority == apperantlyPriority)
                        {
                            ruleArray[ruleIndex]._priority = priority;
                            rule._priority = apperantlyPriority;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a rule to a given priority, shifting only the rules between the old and new places
        /// so the numbering stays without gaps or repeats.
        /// </summary>
        internal void ModifyPriority(TItem rule, int priority)
        {
            int oldPriority = rule._priority;
            if (oldPriority == priority)
                return;

            var objList = _objList;
            if (oldPriority > priority)
            {
                // Moving earlier, rules between the new and old place shift back by one; e.g. 5 to
                // 2 turns 2, 3, 4 into 3, 4, 5.
                for (int objIndex = 0, objLength = _objLength; objIndex < objLength; objIndex++)
                {
                    if (IsDeletedSplitableObject(objIndex))
                        continue;

                    var conditions = objList[objIndex]._items;
                    for (int index = 0, itemCount = objList[objIndex]._itemLength; index < itemCount; index++)
                    {
                        int currentPriority = conditions[index]._priority;
                        if (currentPriority >= priority && currentPriority < oldPriority)
                            conditions[index]._priority = currentPriority + 1;
                    }
                }
            }
            else
            {
                for (int objIndex = 0, objLength = _objLength; objIndex < objLength; objIndex++)
                {
                    if (IsDeletedSplitableObject(objIndex))
                        continue;

                    var conditions = objList[objIndex]._items;
                    for (int index = 0, itemCount = objList[objIndex]._itemLength; index < itemCount; index++)
                    {
                        int currentPriority = conditions[index]._priority;
                        // Moving back, the rules between the old and new place shift forward by
                        // one; e.g. 2 to 5 turns 3, 4, 5 into 2, 3, 4.
                        if (currentPriority > oldPriority && currentPriority <= priority)
                            conditions[index]._priority = currentPriority - 1;
                    }
                }
            }
            rule._priority = priority;
        }

        /// <summary>
        /// Swaps a rule with the one exactly one place later, unless it already holds the highest
        /// priority handed out.
        /// </summary>
        internal void DecreasePriority(TItem rule)
        {
            int priority = rule._priority;
            if (priority < _nextPriority - 1)
            {
                int apperantlyPriority = priority + 1;
                for (int splitableObjIndex = 0; splitableObjIndex < _objLength; splitableObjIndex++)
                {
                    if (IsDeletedSplitableObject(splitableObjIndex))
                        continue;

                    var ruleArray = _objList[splitableObjIndex]._items;
                    int ruleCount = _objList[splitableObjIndex]._itemLength;
                    for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                    {
                        if (ruleArray[ruleIndex]._priority == apperantlyPriority)
                        {
                            ruleArray[ruleIndex]._priority = priority;
                            rule._priority = apperantlyPriority;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hands out a priority and advances the counter, the same way Add numbers new rules.
        /// </summary>
        internal int GenerateRulePriority()
        {
            return _nextPriority++;
        }

        internal int NextPriority { get => _nextPriority; set => _nextPriority = value; }

        /// <summary>
        /// Bitmap of the slots of objects with any range intersecting the rectangle, or null when
        /// nothing intersects; deleted objects have no tree entries and so never appear.
        /// </summary>
        internal IntervalBitmap DumpSplitableObjectIndexes(int row, int column, int row2, int column2)
        {
            int _objLength = this._objLength;
            if (_objLength != 0)
            {
                int[] indexes;
                int length;
                indexes = _rTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
                if (length == 0)
                    return null;

                var rtreeNodes = _rTree._nodes;
                var rtreeValues = _rTree._values;
                int splitableObjIndex;
                IntervalBitmap visiteds = new IntervalBitmap();
                for (int i = 0; i < length; i++)
                {
                    splitableObjIndex = (int)(rtreeValues[rtreeNodes[indexes[i]].Index] >> 32);
                    visiteds.Set(splitableObjIndex);
                }
                return visiteds;
            }
            return null;
        }

        /// <summary>
        /// Sets Row2 to newRow2 for ranges of objects touching the old table that end on the old
        /// data's last row, start on the new range's top row or the old first data row, and lie
        /// within both the old and new column spans.
        /// </summary>
        internal void FitResizingTable(Table table, ref Reference oldRef, ref Reference _rangeRef, int newRow2)
        {
            var bitmap = this.DumpSplitableObjectIndexes(oldRef.Row, oldRef.Column, oldRef.Row2, oldRef.Column2);
            if (bitmap != null)
            {
                // Header and totals row counts move the data body's first and last row inside the
                // old table range.
                int headerRow = oldRef.Row + (int)table._headerRowCount;
                int totalRow = oldRef.Row2 - (int)table._totalsRowCount;
                int column = oldRef.Column;
                int column2 = oldRef.Column2;
                int newColumn = _rangeRef.Column;
                int newColumn2 = _rangeRef.Column2;

                var objArray = _objList;
                int[] startIndexes = bitmap._startIndexes, endIndexes = bitmap._endIndexes;
                int bitCount = bitmap._elementCount;

                for (int i = 0; i < bitCount; i++)
                {
                    int startObjIndex = startIndexes[i], endObjIndex = endIndexes[i];
                    for (; startObjIndex <= endObjIndex; startObjIndex++)
                    {
                        bool copied = false;
                        var refArray = objArray[startObjIndex]._refs;

                        for (int j = 0, refTotalCount = refArray.Length; j < refTotalCount; j++)
                        {
                            // Candidate ranges start on the new range's top row or on the first
                            // data row below the old header.
                            if (refArray[j].Row != _rangeRef.Row && refArray[j].Row != headerRow)
                                continue;

                            if (refArray[j].Row2 != totalRow)
                                continue;

                            if (refArray[j].Column >= column && refArray[j].Column2 <= column2 && refArray[j].Column >= newColumn && refArray[j].Column2 <= newColumn2)
                            {
                                // Copy on first change: ReplaceReferences still needs the old
                                // array to remove the old tree entries.
                                if (!copied)
                                {
                                    var clonedRefArray = new Reference[refTotalCount];
                                    Array.Copy(refArray, 0, clonedRefArray, 0, refTotalCount);
                                    refArray = clonedRefArray;
                                    copied = true;
                                }
                                refArray[j].Row2 = newRow2;
                            }
                        }

                        if (copied)
                            objArray[startObjIndex].ReplaceReferences(refArray);
                    }
                }
            }
        }

        /// <summary>
        /// Processes the objects queued by RequiresSplitting. Each object whose formulas now differ
        /// is recorded for dependency tracking if asked, taken out of the tree, freed and dropped
        /// from splitableObjIndexes; a new object is then created for each distinct rule set
        /// produced. Returns the list count before new slots are appended. New objects are not
        /// indexed here; PerformAction adds them to the tree.
        /// </summary>
        private int SplitModifiedObjects(ActionData adjustData, ref List<int> splitableObjIndexes, ref AdjustExpressionData expressionAdjustData)
        {
            var objectsToBeSplited = this._objectsToBeSplited;
            if (objectsToBeSplited == null)
                return splitableObjIndexes == null ? 0 : splitableObjIndexes.Count;

            var thisEngine = _worksheet._workbook._formulaEngine;
            // Target engine falls back to this sheet's when the action names no other workbook
            // engine.
            var thatEngine = adjustData._targetWorksheet._workbook._formulaEngine ?? thisEngine;

            // Keyed by rule arrays with the subclass comparer, so cloned rule sets that compare
            // equal collect their ranges under one entry.
            var tmp = new Dictionary<TItem[], List<Reference>>(GetEqualityComparer());
            var splitCountForEachObject = new List<int>();
            var needStoring = splitableObjIndexes != null;
            for (int i1 = 0, i2 = objectsToBeSplited.Count; i1 < i2; i1++)
            {
                var splitableObjIndex = objectsToBeSplited[i1];
                var obj = _objList[splitableObjIndex];
                obj._modified = false;

                int c1 = tmp.Count;

                // The count of keys before and after tells how many new entries this object
                // created; ranges added to an existing key add nothing to that count.
                var requiresSplitting = SplitObjectByNewExpressions(splitableObjIndex, tmp, thisEngine, thatEngine);
                if (requiresSplitting)
                {
                    // A copy without owner is recorded before the object's views and tree entries
                    // are removed.
                    if (expressionAdjustData.IsTrackingDependentCells)
                        expressionAdjustData.AddDependentObject(_worksheet, obj.Clone(null));

                    obj.RemoveExpressionViews();

                    // Tree entries are removed before the slot is freed, while _refs still matches
                    // what was inserted.
                    RemoveSplitableObjectFromRtree(splitableObjIndex);
                    AdjustLengthWhenRemoveSplitableObject(splitableObjIndex);
                    if (needStoring && splitableObjIndexes.Contains(splitableObjIndex))
                        splitableObjIndexes.Remove(splitableObjIndex);
                    int c = tmp.Count - c1;
                    if (c != 0)
                        splitCountForEachObject.Add(c);
                }
            }
            _objectsToBeSplited = null;

            // Counted after removals and before the new slots are appended, so callers can tell
            // the two groups apart.
            int originObjectCount = needStoring ? splitableObjIndexes.Count : 0;
            int splitableObjectCapacity2 = tmp.Count;
            var tmpPair = new KeyValuePair<TItem[], List<Reference>>[splitableObjectCapacity2];
            (tmp as ICollection<KeyValuePair<TItem[], List<Reference>>>).CopyTo(tmpPair, 0);

            int count2 = splitCountForEachObject.Count;
            // For a plain MoveRangeAction the collected ranges are stored as they are; every other
            // action merges adjacent ranges first.
            var needMergeRanges = (adjustData._action == default && adjustData._actionDetails == MoveRangeAction);
            // j walks the copied pairs in the dictionary's enumeration order while
            // splitCountForEachObject says how many belong to each split object.
            for (int i = 0, j = -1; i < count2; i++)
            {
                int count3 = splitCountForEachObject[i];
                for (int k = 0; k < count3; k++)
                {
                    var valuePair = tmpPair[++j];
                    var items = valuePair.Key;
                    int ruleCount = items.Length;

                    // The slot may be a reused one; its object gets the new rule array unless it
                    // acts as combined items.
                    int objIndex = CreateNewSplitableObjectWithoutItem(items);
                    if (splitableObjIndexes == null)
                        splitableObjIndexes = new List<int>();
                    splitableObjIndexes.Add(objIndex);

                    var newObj = _objList[objIndex];
                    // Combined-item objects keep their own item state; only ordinary objects take
                    // over the cloned array and its length.
                    if (!newObj._actAsCombinedItems)
                    {
                        for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                            items[ruleIndex]._conditionalObj = _objList[objIndex];
                        _objList[objIndex]._items = items;
                        _objList[objIndex]._itemLength = ruleCount;
                    }
                    _objList[objIndex]._refs = needMergeRanges ? valuePair.Value.ToArray() : MergeReferences(valuePair.Value.ToArray());
                }
            }
            return originObjectCount;
        }

        // 对range进行合并
        private static Reference[] MergeReferences(Reference[] refs)
        {
            // Joins ranges that touch edge to edge. The input array is sorted in place and merged
            // entries are overwritten with Empty, so callers must not reuse it. A single range is
            // returned as the same array.
            int refLength = refs.Length;
            if (refLength == 1)
                return refs;
            DynamicArray<Reference> _refs = new DynamicArray<Reference>(0);

            // After sorting, each non-empty range absorbs every later range directly to its right
            // with the same rows, or directly below with the same columns. Rows 0-1 cols 0-1
            // followed by rows 0-1 col 2 become rows 0-1 cols 0-2.
            Array.Sort(refs);
            for (int outter = 0; outter < refLength; outter++)
            {
                var j = refs[outter];

                // Ranges already absorbed were set to Empty and are skipped both as anchors and as
                // candidates.
                if (j.IsEmpty())
                    continue;

                _refs.Add(j);
                int refCount = _refs._size - 1;
                for (int inner = outter + 1; inner < refLength; inner++)
                {
                    var k = refs[inner];

                    if (k.IsEmpty())
                        continue;

                    var referenceAssistant = _refs._innerArray[refCount];
                    // Merge horizontally adjacent ranges
                    if (referenceAssistant.Row == k.Row && referenceAssistant.Row2 == k.Row2 && referenceAssistant.Column2 == k.Column - 1)
                    {
                        _refs._innerArray[refCount] = new Reference(referenceAssistant.Row, referenceAssistant.Column, k.Row2, k.Column2);
                        refs[inner] = Reference.Empty;
                    }
                    // Merge vertically adjacent ranges
                    else if (referenceAssistant.Column == k.Column && referenceAssistant.Column2 == k.Column2 && referenceAssistant.Row2 == k.Row - 1)
                    {
                        _refs._innerArray[refCount] = new Reference(referenceAssistant.Row, referenceAssistant.Column, k.Row2, k.Column2);
                        refs[inner] = Reference.Empty;
                    }
                }
            }
            return _refs.ToArray();
        }

        /// <summary>
        /// Adds a range under a rule set, skipping a range already listed for it.
        /// </summary>
        private void AddSplitedReference(Dictionary<TItem[], List<Reference>> splitedItems, TItem[] items, Reference rangeRef)
        {
            if (splitedItems.TryGetValue(items, out var refs))
            {
                if (!refs.Contains(rangeRef))
                    refs.Add(rangeRef);
            }
            else
            {
                refs = new List<Reference> { rangeRef };
                splitedItems.Add(items, refs);
            }
        }

        /// <summary>
        /// Adds ranges under a rule set without checking for ones already listed.
        /// </summary>
        private void AddSplitedReferences(Dictionary<TItem[], List<Reference>> splitedItems, TItem[] items, Reference[] rangeRefs)
        {
            if (splitedItems.TryGetValue(items, out var refs))
                refs.AddRange(rangeRefs);
            else
            {
                refs = new List<Reference>(rangeRefs);
                splitedItems.Add(items, refs);
            }
        }

        /// <summary>
        /// Covers a range's cells with rectangles whose cells share the same expression for every
        /// formula. expressionMatrix holds, per formula k, a row-major array of rowCount ×
        /// columnCount per-cell expressions. From each first non-empty cell the block grows right
        /// while all formulas match, then down while every cell of that column span matches;
        /// covered cells are nulled and the expression tuple plus a rectangle relative to the
        /// range's top-left are emitted.
        /// </summary>
        private void OptimizeExpressionMatrix(ref DynamicArray<Expression[]> expressionMatrix, int rowCount, int columnCount, ref DynamicArray<Expression[]> optimiziedExprMat, ref DynamicArray<Reference> optimiziedRanges)
        {
            int ruleCount = expressionMatrix._size;
            for (int i = 0; i < rowCount; i++)
            {
                Expression[] oldExprs = null;
                for (int j = 0; j < columnCount; j++)
                {
                    bool isEmpty = true;
                    for (int k = 0; k < ruleCount; k++)
                    {
                        Expression expr;
                        // A cell is empty only if no formula has an expression there; an empty
                        // cell starts no block.
                        if ((expr = expressionMatrix._innerArray[k][i * columnCount + j]) != null)
                        {
                            if (oldExprs == null)
                                oldExprs = new Expression[ruleCount];
                            oldExprs[k] = expr;
                            isEmpty = false;
                        }
                    }
                    if (isEmpty)
                        continue;

                    int l;
                    // l ends one past the last column that matches the starting cell for all
                    // formulas.
                    for (l = j + 1; l < columnCount; l++)
                    {
                        bool sameColumn = true;
                        for (int k = 0; k < ruleCount; k++)
                        {
                            var expr1 = expressionMatrix._innerArray[k][i * columnCount + l];
                            var expr2 = oldExprs[k];
                            if ((expr1 == null && expr2 != null) || (expr2 == null && expr1 != null) || !expr1.EqualsOptimized(expr2))
                            {
                                sameColumn = false;
                                break;
                            }
                        }
                        if (!sameColumn)
                            break;
                    }
                    var columnEndIndex = l - 1;
                    int m;
                    // m ends one past the last row whose cells across the found column span all
                    // match.
                    for (m = i + 1; m < rowCount; m++)
                    {
                        bool sameRow = true;
                        for (int p = j; p <= columnEndIndex && sameRow; p++)
                        {
                            for (int q = 0; q < ruleCount; q++)
                            {
                                var expr1 = expressionMatrix._innerArray[q][m * columnCount + p];
                                var expr2 = oldExprs[q];
                                if ((expr1 == null && expr2 != null) || (expr2 == null && expr1 != null) || !expr1.EqualsOptimized(expr2))
                                {
                                    sameRow = false;
                                    break;
                                }
                            }
                        }
                        if (!sameRow)
                            break;
                    }

                    var lengthUntilOptimized = m - 1;
                    // Nulling covered cells stops them from starting another block. Two rows of X
                    // X Y give a block (0,0)-(1,1) for X and (0,2)-(1,2) for Y.
                    for (int p = i; p <= lengthUntilOptimized; p++)
                    {
                        var tmp = p * columnCount;
                        for (int q = j; q <= columnEndIndex; q++)
                        {
                            for (int n = 0; n < ruleCount; n++)
                                expressionMatrix._innerArray[n][tmp + q] = null;
                        }
                    }
                    
                    optimiziedExprMat.Add(oldExprs);
                    oldExprs = null;
                    // Rectangle is zero-based within the range; the caller adds the range's
                    // top-left.
                    optimiziedRanges.Add(new Reference(i, j, lengthUntilOptimized, columnEndIndex));
                }
            }
        }

        /// <summary>
        /// Checks each range of one object for new formulas recorded by its expression views after
        /// an adjustment, either per cell (_newExpressions) or one for the whole range
        /// (_newExpressionForAll). Once any is found the object needs splitting: earlier ranges are
        /// filed under the original items, per-cell ranges are split into rectangles with cloned
        /// items, uniform updates clone the items once, and later unchanged ranges keep the
        /// original items. Results pool in splitedItemses keyed by rule set; returns whether
        /// splitting is needed.
        /// </summary>
        private bool SplitObjectByNewExpressions(int splitableObjIndex, Dictionary<TItem[], List<Reference>> splitedItemses, FormulaEngine thisEngine, FormulaEngine thatEngine)
        {
            TObject obj = _objList[splitableObjIndex];
            int rangesCount = obj._refs.Length;
            int ruleCount = obj.GetItemLength();

            bool requiresSplitting = false;

            for (int i = 0; i < rangesCount; i++)
            {
                // Per range: expressionMatrix lists every pending update in item then value order;
                // expressions holds the per-cell arrays referenced by SplitIndex.
                var expressionMatrix = new DynamicArray<ExpressionUpdate>(0);
                var expressions = new DynamicArray<Expression[]>(0);
                bool hasSplitExpressions = false;
                var rangeRef = obj._refs[i];
                for (int j = 0; j < ruleCount; j++)
                {
                    TItem item = (TItem)obj.GetSplitableItem(j);
                    for (int m = 0, valueCount = item.GetValuesCount(); m < valueCount; m++)
                    {
                        if (!item.ContainFormula(m))
                            continue;

                        var expressionView = obj.GetExpressionViewDirect(i, j, m);
                        if (expressionView == null)
                            continue;
                        else if (expressionView._newExpressions != null)
                        {
                            // Its position in expressions becomes the SplitIndex, which lines up
                            // with the tuple positions OptimizeExpressionMatrix later emits.
                            expressions.Add(expressionView._newExpressions._inner);
                            if (!requiresSplitting)
                            {
                                // Clone the range where splited items existed
                                if (i > 0)
                                {
                                    Reference[] recordOldRanges = new Reference[i];
                                    for (int k = 0; k < i; k++)
                                        recordOldRanges[k] = obj._refs[k];
                                    AddSplitedReferences(splitedItemses, obj._actAsCombinedItems ? new TItem[] { item } : obj._items, recordOldRanges);
                                }
                                requiresSplitting = true;
                            }

                            hasSplitExpressions = true;
                            // Pending results are cleared after being read, so a view's new
                            // expressions are consumed only once.
                            expressionMatrix.Add(new ExpressionUpdate(j, m, expressions._size - 1, null));
                            expressionView._newExpressions = null;

                        }
                        else if (expressionView._newExpressionForAll != null)
                        {
                            // A uniform update carries its expression directly and SplitIndex -1.
                            expressionMatrix.Add(new ExpressionUpdate(j, m, -1, expressionView._newExpressionForAll));
                            if (!requiresSplitting)
                            {
                                // Clone the range where splited items existed
                                if (i > 0)
                                {
                                    Reference[] recordOldRanges = new Reference[i];
                                    for (int k = 0; k < i; k++)
                                        recordOldRanges[k] = obj._refs[k];
                                    AddSplitedReferences(splitedItemses, obj._actAsCombinedItems ? new TItem[] { item } : obj._items, recordOldRanges);
                                }
                                requiresSplitting = true;
                            }
                            // Cleared for the same reason as _newExpressions: each pending result
                            // is used once.
                            expressionView._newExpressionForAll = null;
                        }
                    }
                }
                // Number of updates recorded for this range; zero means the range kept its
                // formulas.
                int couldBeOptimized = expressionMatrix._size;

                // Split current item according to new expressions
                if (hasSplitExpressions)
                {
                    var optimiziedExprMat = new DynamicArray<Expression[]>(0);
                    var optimiziedRanges = new DynamicArray<Reference>(0);
                    // Per-cell results are grouped into rectangles sharing the same expression
                    // tuple.
                    OptimizeExpressionMatrix(ref expressions, rangeRef.RowCount, rangeRef.ColumnCount, ref optimiziedExprMat, ref optimiziedRanges);

                    for (int j = 0, count = optimiziedExprMat._size; j < count; j++)
                    {
                        int recordCurrentItemIndex = -1;
                        // Each rectangle gets its own clones of every item so its expressions can
                        // differ from the other rectangles.
                        TItem[] items = new TItem[ruleCount];
                        for (int k = 0; k < ruleCount; k++)
                            items[k] = ((TItem)obj.GetSplitableItem(k)).Clone(null, thisEngine, thatEngine);

                        TItem tmp = null;
                        int m = 0;
                        // Updates arrive grouped by item index; tmp holds the clone being written
                        // and is stored back when the item changes and after the loop.
                        for (; m < couldBeOptimized; m++)
                        {
                            var split = expressionMatrix._innerArray[m];
                            if (recordCurrentItemIndex != split.ItemIndex)
                            {
                                if (tmp != null)
                                    items[recordCurrentItemIndex] = tmp;
                                recordCurrentItemIndex = split.ItemIndex;
                                tmp = items[recordCurrentItemIndex];
                            }
                            // A per-cell update takes this rectangle's expression by SplitIndex; a
                            // uniform one uses its own Expression.
                            tmp.SetExpression(split.ValueIndex, split.Expression ?? optimiziedExprMat._innerArray[j][split.SplitIndex]);
                        }
                        items[expressionMatrix._innerArray[m - 1].ItemIndex] = tmp;

                        // Acquire the upper left position of split Ranges
                        AddSplitedReference(splitedItemses, items, new Reference(optimiziedRanges._innerArray[j].Row + rangeRef.Row, optimiziedRanges._innerArray[j].Column + rangeRef.Column, optimiziedRanges._innerArray[j].Row2 + rangeRef.Row, optimiziedRanges._innerArray[j].Column2 + rangeRef.Column));
                    }
                }
                else if (couldBeOptimized > 0)
                {
                    // Only uniform updates: one clone set covers the whole range.
                    int recordCurrentItemIndex = -1;
                    TItem[] items = new TItem[ruleCount];
                    for (int k = 0; k < ruleCount; k++)
                        items[k] = ((TItem)obj.GetSplitableItem(k)).Clone(null, thisEngine, thatEngine);

                    TItem tmp = null;
                    int m = 0;
                    for (; m < couldBeOptimized; m++)
                    {
                        var split = expressionMatrix._innerArray[m];
                        if (recordCurrentItemIndex != split.ItemIndex)
                        {
                            if (tmp != null)
                                items[recordCurrentItemIndex] = tmp;
                            recordCurrentItemIndex = split.ItemIndex;
                            tmp = items[recordCurrentItemIndex];
                        }
                        tmp.SetExpression(split.ValueIndex, split.Expression);
                    }
                    items[expressionMatrix._innerArray[m - 1].ItemIndex] = tmp;

                    AddSplitedReference(splitedItemses, items, rangeRef);
                }
                else if (requiresSplitting)
                {
                    // Clone the range where splited items existed
                    AddSplitedReference(splitedItemses, obj._actAsCombinedItems ? new TItem[] { (TItem)obj.GetSplitableItem(0) } : obj._items, rangeRef);
                }
            }
            return requiresSplitting;
        }

        /// <summary>
        /// Same split as SplitModifiedObjects, for changes caused by another sheet: both engines
        /// are this sheet's, new objects always get merged ranges and tree entries here, and
        /// priorities are renumbered at the end.
        /// </summary>
        internal void SplitRangeItemsCauseByOtherSheet()
        {
            if (_objectsToBeSplited == null)
                return;

            // Formulas stay within this workbook, so items are cloned with the same engine on both
            // sides.
            var thisEngine = _worksheet._workbook._formulaEngine;
            var thatEngine = thisEngine;
            var splitCountForEachObject = new List<int>();
            var tmp = new Dictionary<TItem[], List<Reference>>(GetEqualityComparer());
            for (int i = 0, j = _objectsToBeSplited.Count; i < j; i++)
            {
                var splitableObjIndex = _objectsToBeSplited[i];
                var obj = _objList[splitableObjIndex];
                obj._modified = false;

                int c = tmp.Count;

                var requiresSplitting = SplitObjectByNewExpressions(splitableObjIndex, tmp, thisEngine, thatEngine);
                if (requiresSplitting)
                {
                    obj.RemoveExpressionViews();

                    RemoveSplitableObjectFromRtree(splitableObjIndex);
                    AdjustLengthWhenRemoveSplitableObject(splitableObjIndex);
                    splitCountForEachObject.Add(tmp.Count - c);
                }
            }
            _objectsToBeSplited = null;

            var tmpPair = tmp.ToArray();
            int count2 = splitCountForEachObject.Count;
            for (int i = 0, j = -1; i < count2; i++)
            {
                int count3 = splitCountForEachObject[i];
                for (int k = 0; k < count3; k++)
                {
                    var valuePair = tmpPair[++j];
                    var items = valuePair.Key;
                    int ruleCount = items.Length;

                    int objIndex = CreateNewSplitableObjectWithoutItem(items);
                    var newObj = _objList[objIndex];
                    if (!newObj._actAsCombinedItems)
                    {
                        for (int ruleIndex = 0; ruleIndex < ruleCount; ruleIndex++)
                        {
                            var rule = items[ruleIndex];
                            rule._conditionalObj = _objList[objIndex];
                        }
                        _objList[objIndex]._items = items;
                        _objList[objIndex]._itemLength = ruleCount;
                    }
                    // Unlike SplitModifiedObjects, the new object is indexed at once because no
                    // later PerformAction pass will do it.
                    _objList[objIndex]._refs = MergeReferences(valuePair.Value.ToArray());
                    AddSplitableObjectToRtree(objIndex);
                }
            }
            // Split clones keep their source priorities, so numbering is rebuilt from 1.
            FinalizeSpliting();
        }

        /// <summary>
        /// Returns tree node indexes, not values; callers read
        /// _rTree._values[_rTree._nodes[i].Index] to get the packed object and range.
        /// </summary>
        internal int[] GetAffectedSplitableObjectIndexes(int row, int column, int row2, int column2, out int length)
        {
            return this._rTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
        }

        /// <summary>
        /// Groups packed values by object slot. Input must be sorted so each slot's values sit
        /// together: (2,0), (2,3), (5,1) give groups 2:{0,3} and 5:{1}. Returns null for an empty
        /// array.
        /// </summary>
        private ObjectIndexGroup[] GroupRtreeValues(long[] rtreeValues)
        {
            if (rtreeValues.Length == 0)
                return null;

            var splitableObjs = new DynamicArray<ObjectIndexGroup>(0);
            long value = rtreeValues[0];
            int objIndex = (int)(value >> 32);
            var rangeIndexes = new DynamicArray<int>(0);
            rangeIndexes.Add((int)value);
            for (int i = 1, j = rtreeValues.Length; i < j; i++)
            {
                value = rtreeValues[i];
                int objIndex2 = (int)(value >> 32);
                if (objIndex2 != objIndex)
                {
                    var splitableObjAssistant = new ObjectIndexGroup(objIndex, rangeIndexes);
                    splitableObjs.Add(ref splitableObjAssistant);
                    rangeIndexes.Clear();
                    objIndex = objIndex2;
                }
                rangeIndexes.Add((int)value);
            }
            var splitableObjAssistant2 = new ObjectIndexGroup(objIndex, rangeIndexes);
            splitableObjs.Add(ref splitableObjAssistant2);
            return splitableObjs.ToArray();
        }

        /// <summary>
        /// Cuts an inclusive rectangle out of every object it touches; objects left with no range
        /// are deleted. Returns true when any range intersected.
        /// </summary>
        internal bool ClearInternal(int row, int column, int rowCount, int columnCount, bool requiresInvalidateUI = false, bool queueInvalidateUI = false)
        {
            if (_objLength != 0)
            {
                var rtreeNodes = _rTree._nodes;
                var rtreeValues = _rTree._values;

                int[] affectedIndexes; int tmpLength;
                // rowCount and columnCount are turned into inclusive bounds: row 5 with 3 rows
                // covers rows 5-7.
                affectedIndexes = GetAffectedSplitableObjectIndexes(row, column, row + rowCount - 1, column + columnCount - 1, out tmpLength);

                if (tmpLength > 0)
                {
                    var riop = new long[tmpLength];
                    var clearRange = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);

                    for (int i = 0; i < tmpLength; i++)
                        riop[i] = rtreeValues[rtreeNodes[affectedIndexes[i]].Index];

                    // Sorting puts each object's hits together for GroupRtreeValues; a single hit
                    // needs no sort.
                    if(tmpLength != 1)
                        Array.Sort(riop);

                    // Acquire the referenceUnits which will be handled
                    var objArray = _objList;
                    var tmp_ = GroupRtreeValues(riop);

                    for (int i = 0, count = tmp_.Length; i < count; i++)
                    {
                        var objIndex = tmp_[i].ObjectIndex;
                        if(requiresInvalidateUI)
                            objArray[objIndex].InvalidateUI(queueInvalidateUI);
                        // Each object is cleared once however many of its ranges were hit, and may
                        // remove itself from the collection.
                        objArray[objIndex].Clear(clearRange);
                    }

                    // Once every slot has been trimmed away, priorities and the array are reset as
                    // well.
                    if (_objLength == 0)
                        resetFields();
                    
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// First step of a move, shift or swap: objects touching the source are taken out of the
        /// tree, their ranges are cut at the source edges, and their slots are remembered in
        /// _splitedObjectIndexes for PerformAction. Finally every live object builds the expression
        /// views that will record adjusted formulas.
        /// </summary>
        internal void PrepareForSplitting(ref ActionData adjustData, ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects)
        {
            if (_objLength == 0)
                return;

            switch (adjustData._actionDetails)
            {
                case MoveRangeAction:
                case ShiftRangeAction1:
                case ShiftRangeAction2:
                case ShiftRangeAction3:
                case ShiftRangeAction4:
                    int rowBeggining = adjustData.Row;
                    int rowEnd;
                    int targetRow;
                    int columnBeggining = adjustData.Column;
                    // A row of -1 means whole columns: rows 0 to the last row of the target sheet,
                    // with target row 0; columns work the same way.
                    if (rowBeggining == -1)
                    {
                        rowBeggining = targetRow = 0;
                        rowEnd = adjustData.TargetWorksheet._rowCount - 1;
                    }
                    else
                    {
                        rowEnd = adjustData.Row2;
                        targetRow = adjustData.ToRow;
                    }
                    int columnEnd;
                    int targetColumn;
                    if (columnBeggining == -1)
                    {
                        columnBeggining = targetColumn = 0;
                        columnEnd = adjustData.TargetWorksheet._columnCount - 1;
                    }
                    else
                    {
                        columnEnd = adjustData.Column2;
                        targetColumn = adjustData.ToColumn;
                    }
                    CollectObjectsForSplitting(rowBeggining, columnBeggining, targetConditionalObjects, targetRow, targetColumn, rowEnd - rowBeggining + 1, columnEnd - columnBeggining + 1, true, ref _splitedObjectIndexes, false);
                    break;
                // Swap collects both sides without clearing either: the inner call, run first as
                // an argument, covers source to target and creates the slot list, and the outer
                // call covers target to source and adds to it.
                case SwapRangeAction:
                    int rowEndBefore;
                    int rowEndAfter;
                    int adjustRowBeggining = adjustData.Row;
                    int adjustColumnBeggining = adjustData.Column;
                    if (adjustRowBeggining == -1)
                    {
                        adjustRowBeggining = rowEndAfter = 0;
                        rowEndBefore = adjustData.TargetWorksheet._rowCount - 1;
                    }
                    else
                    {
                        rowEndBefore = adjustData.Row2;
                        rowEndAfter = adjustData.ToRow;
                    }

                    int columnEndBefore;
                    int columnEndAfter;
                    if (adjustColumnBeggining == -1)
                    {
                        adjustColumnBeggining = columnEndAfter = 0;
                        columnEndBefore = adjustData.TargetWorksheet._columnCount - 1;
                    }
                    else
                    {
                        columnEndBefore = adjustData.Column2;
                        columnEndAfter = adjustData.ToColumn;
                    }
                    CollectObjectsForSplitting(rowEndAfter, columnEndAfter, this, adjustRowBeggining, adjustColumnBeggining, rowEndBefore - adjustRowBeggining + 1, columnEndBefore - adjustColumnBeggining + 1, false, ref _splitedObjectIndexes, false,
                        CollectObjectsForSplitting(adjustRowBeggining, adjustColumnBeggining, this, rowEndAfter, columnEndAfter, rowEndBefore - adjustRowBeggining + 1, columnEndBefore - adjustColumnBeggining + 1, false, ref _splitedObjectIndexes, true));
                    break;
            }
            
            // Views must exist before PerformAction adjusts formulas, since it only adjusts
            // existing views.
            EnsureExpressionViews4Splitting();
        }

        /// <summary>
        /// Asks each live object to create views for formulas that contain references.
        /// </summary>
        internal void EnsureExpressionViews4Splitting()
        {
            for (int splitableObjIndex = 0; splitableObjIndex < _objLength; splitableObjIndex++)
            {
                if (IsDeletedSplitableObject(splitableObjIndex))
                    continue;
                _objList[splitableObjIndex].EnsureExpressionViews4Splitting();
            }
        }

        /// <summary>
        /// Takes every object touching the source rectangle out of the tree, drops its views, adds
        /// its slot to splitableObjIndexes, and replaces each hit range by its part inside the
        /// source plus the leftover pieces from SplitRange appended at the end. Example: range rows
        /// 0-9 with source rows 5-14 keeps rows 5-9 in place and gains a piece for rows 0-4.
        /// Returns the origin list, or null when nothing was hit.
        /// </summary>
        private List<int> CollectObjectsForSplitting(int rowBeggining, int columnBeggining, ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects, int targetRow, int targetColumn, int rowCount, int columnCount, bool clearTarget, ref List<int> splitableObjIndexes, bool saveOriginObjs, List<int> originObjectIndexes = null)
        {
            var rangeRef = new RangeReference(rowBeggining, columnBeggining, rowBeggining + rowCount - 1, columnBeggining + columnCount - 1);
            var normalizedTargetRef = new RangeReference(targetRow, targetColumn, targetRow + rowCount - 1, targetColumn + columnCount - 1);

            if (clearTarget)
            {
                // When source and target overlap in this collection, only target parts outside the
                // overlap are cleared, so ranges still inside the source survive to be collected.
                if (targetConditionalObjects == this && rangeRef.IsIntersected(ref normalizedTargetRef))
                {
                    var insersetedRange = rangeRef.IntersectWith(ref normalizedTargetRef);
                    var splitedRangeAframe = new DynamicArray<RangeReference>(0);
                    SpreadsheetHelper.SplitRange(ref normalizedTargetRef, ref insersetedRange, ref splitedRangeAframe);

                    for (int i = 0, j = splitedRangeAframe._size; i < j; i++)
                    {
                        var splitedRange = splitedRangeAframe._innerArray[i];
                        ClearInternal(splitedRange.Row, splitedRange.Column, splitedRange.RowCount, splitedRange.ColumnCount, false, false);
                    }
                }
                else
                {
                    // Otherwise the whole target is cleared now and the flag is reset so it is not
                    // cleared a second time below.
                    targetConditionalObjects?.ClearInternal(targetRow, targetColumn, rowCount, columnCount, false, false);
                    clearTarget = false;
                }
            }


            // Collect the objects for splitting
            var rtreeNodes = _rTree._nodes;
            var rtreeValues = _rTree._values;

            int[] affectedObjects; int tmpLength;
            // Query is against the source rectangle, before any range is cut.
            affectedObjects = GetAffectedSplitableObjectIndexes(rowBeggining, columnBeggining, rowBeggining + rowCount - 1, columnBeggining + columnCount - 1, out tmpLength);

            if (tmpLength > 0)
            {
                var riop = new long[tmpLength];
                for (int i = 0; i < tmpLength; i++)
                    riop[i] = rtreeValues[rtreeNodes[affectedObjects[i]].Index];

                Array.Sort(riop);

                bool appendable;
                // saveOriginObjs with no list yet starts a new list; a list passed in is added to
                // as well.
                if (saveOriginObjs && originObjectIndexes == null)
                {
                    originObjectIndexes = new List<int>();
                    appendable = true;
                }
                else
                    appendable = originObjectIndexes != null;

                // Acquire the referenceUnits which will be handled
                var tmp__ = GroupRtreeValues(riop);
                for (int i = 0, count = tmp__.Length; i < count; i++)
                {
                    var assistant = tmp__[i];
                    var objIndex = assistant.ObjectIndex;

                    if (appendable && !originObjectIndexes.Contains(objIndex))
                        originObjectIndexes.Add(objIndex);

                    var obj = _objList[objIndex];

                    // Remove it from rtree
                    RemoveSplitableObjectFromRtree(objIndex);

                    obj.RemoveExpressionViews();

                    // Post-process the referenceUnits(Ranges) which have been handled
                    if (splitableObjIndexes == null)
                        splitableObjIndexes = new List<int>();
                    splitableObjIndexes.Add(objIndex);

                    // Mark the Ranges which need splitting
                    var refs = obj._refs;
                    var rangeCollection = assistant.RangeIndexes;
                    var tmp = new DynamicArray<Reference>(0);
                    tmp.AppendArray(refs);
                    for (int j = 0; j < rangeCollection.Length; j++)
                    {
                        var rangeIndex = rangeCollection[j];
                        var refAAA = refs[rangeIndex];

                        // Part of the range inside the source rectangle; it stays at the same
                        // range position in the object.
                        var rectBeingHandled = new Reference(Math.Max(refAAA.Row, rowBeggining), Math.Max(refAAA.Column, columnBeggining), Math.Min(refAAA.Row2, rowBeggining + rowCount - 1), Math.Min(refAAA.Column2, columnBeggining + columnCount - 1));
                        var refTmp = new Reference(targetRow + rectBeingHandled.Row - rowBeggining, targetColumn + rectBeingHandled.Column - columnBeggining, targetRow + rectBeingHandled.Row2 - rowBeggining, targetColumn + rectBeingHandled.Column2 - columnBeggining);
                        tmp._innerArray[rangeIndex] = rectBeingHandled;
                        SpreadsheetHelper.SplitRange(ref refAAA, ref rectBeingHandled, ref tmp);
                    }
                    // The new array replaces _refs directly because the object's tree entries were
                    // already removed.
                    obj._refs = tmp.ToArray();
                }
                // Origin list is returned only when objects were hit.
                return originObjectIndexes;
            }
            else if (clearTarget)
            {
                // Nothing was collected, so the overlapping target case still needs its clear.
                targetConditionalObjects?.ClearInternal(targetRow, targetColumn, rowCount, columnCount, false, false);
            }
            return null;
        }

        /// <summary>
        /// Copies rules from a source rectangle to a target position, possibly in another
        /// collection. Returns true when the source held rules or when a target clear removed any.
        /// </summary>
        internal bool Copy(int row, int column, ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects, int toRow, int toColumn, int rowCount, int columnCount, bool autoFill, bool mergeConditions, bool transpose, Dictionary<TObject, TObject> copiedConditionalObject = null)
        {
            if (_objLength != 0)
            {
                // Copying onto the same place in the same collection does nothing.
                if (!((row == toRow) && (column == toColumn) && (this == targetConditionalObjects)))
                {
                    Reference previousRang = new Reference(row, column, row + rowCount - 1, column + columnCount - 1);
                    Reference targetRang = new Reference(toRow, toColumn, toRow + rowCount - 1, toColumn + columnCount - 1);

                    // Same collection with overlapping rectangles: the target is not cleared
                    // first, since that would erase source ranges still to be read.
                    var needMap = (this == targetConditionalObjects) && targetRang.IsIntersected(ref previousRang);

                    // Unless merging, the target is cleared first; a transposed paste swaps the
                    // row and column extents of the cleared area.
                    var clearResult = (!mergeConditions && !needMap) && targetConditionalObjects.ClearInternal(toRow, toColumn, transpose ? columnCount : rowCount, transpose ? rowCount : columnCount, false, false);

                    var rtreeNodes = _rTree._nodes;
                    var rtreeValues = _rTree._values;

                    int[] indice; int _count;
                    indice = GetAffectedSplitableObjectIndexes(row, column, row + rowCount - 1, column + columnCount - 1, out _count);

                    // child objects > 0
                    if (_count > 0)
                    {
                        var thisEngine = _worksheet._workbook._formulaEngine;
                        var thatEngine = targetConditionalObjects._worksheet._workbook._formulaEngine;
                        if (thisEngine != thatEngine)
                            thatEngine.EnterContext(targetConditionalObjects._worksheet);

                        // Packed values are sorted so each source object forms one group.
                        var tmpLengths = new long[_count];
                        for (int i = 0; i < _count; i++)
                            tmpLengths[i] = rtreeValues[rtreeNodes[indice[i]].Index];
                        Array.Sort(tmpLengths);
                        var tmp_2 = GroupRtreeValues(tmpLengths);

                        // newPriority ends as 1 plus the number of cloned rules; newPriority2
                        // counts them to size the renumbering array.
                        int newPriority = 1;
                        int newPriority2 = 0;
                        var copiedObjsIndex = new List<int>();

                        var _objList = this._objList;

                        for (int i = 0, count = tmp_2.Length; i < count; i++)
                        {
                            var needForSplit = tmp_2[i];
                            var toBeSplitedObj = needForSplit.ObjectIndex;
                            var rangeCollection = needForSplit.RangeIndexes;
                            var convertObj = _objList[toBeSplitedObj];

                            var additionalRefs = new DynamicArray<Reference>(0);
                            var refsAAA = convertObj._refs;
                            var ruleAry = convertObj._items;
                            int ruleCount = convertObj._itemLength;

                            // Collect modified ranges
                            for (int j = 0; j < rangeCollection.Length; j++)
                            {
                                var k = rangeCollection[j];
                                var previousRef = refsAAA[k];
                                // Part of the source range inside the copied rectangle.
                                var refRect = new Reference(Math.Max(previousRef.Row, row), Math.Max(previousRef.Column, column), Math.Min(previousRef.Row2, row + rowCount - 1), Math.Min(previousRef.Column2, column + columnCount - 1));

                                Reference pasteRef;
                                // Without transpose the part keeps its offset from the source
                                // corner; with transpose row and column offsets swap: offsets
                                // (2,0) land at (toRow+0, toColumn+2).
                                if (!transpose)
                                    pasteRef = new Reference(toRow + refRect.Row - row, toColumn + refRect.Column - column, toRow + refRect.Row2 - row, toColumn + refRect.Column2 - column);
                                else
                                    pasteRef = new Reference(toRow + refRect.Column - column, toColumn + refRect.Row - row, toRow + refRect.Column2 - column, toColumn + refRect.Row2 - row);

                                additionalRefs.Add(pasteRef);
                            }

                            // Auto-fill grows the source object itself: each pasted rectangle is
                            // merged into a range it can join, or appended as a new range.
                            if (autoFill)
                            {
                                var refsAAAbackup = ArrayHelper.Clone(convertObj._refs);
                                int refAAACount = refsAAAbackup.Length;
                                var additionalRefsInnerArray = additionalRefs._innerArray;
                                for (int i2 = additionalRefs._size, a = 0; a < i2; a++)
                                {
                                    // 缩减ranges数量，但是不可能达到0，因为参与adjust的ranges都是从Objects里面检索到的本来就详细。
                                    bool merged = false;
                                    for (int s = 0; s < refAAACount; s++)
                                    {
                                        Reference reference;

                                        // After a successful merge the whole list is merged again,
                                        // since the grown range may now touch another.
                                        if (refsAAAbackup[s].TryMerge(ref additionalRefsInnerArray[a], out reference))
                                        {
                                            refsAAAbackup[s] = reference;
                                            refsAAAbackup = Reference.Merge(refsAAAbackup);
                                            merged = true;
                                            break;
                                        }
                                    }
                                    if (merged)
                                        continue;

                                    // refAAACount tracks the growing array so the next pasted
                                    // rectangle is checked against appended ranges too.
                                    Array.Resize(ref refsAAAbackup, refAAACount + 1);
                                    refsAAAbackup[refAAACount] = additionalRefsInnerArray[a];
                                    refAAACount++;
                                }
                                convertObj.ReplaceReferences(refsAAAbackup);
                            }
                            else
                            {
                                // An object already copied during the same paste receives the new
                                // ranges instead of a second clone.
                                if (copiedConditionalObject != null && copiedConditionalObject.TryGetValue(convertObj, out var convertedObj))
                                {
                                    int refCount = convertedObj._refs.Length;
                                    Array.Resize(ref convertedObj._refs, refCount + additionalRefs._size);
                                    Array.Copy(additionalRefs._innerArray, 0, convertedObj._refs, refCount, additionalRefs._size);
                                    convertedObj.UpdateSetting(convertedObj._refs, convertedObj._items);
                                }
                                else
                                {
                                    // Otherwise a clone is registered in the target with its own
                                    // cloned items, sorted by the rule comparer, and tree entries
                                    // added by UpdateSetting.
                                    int newObjIndex = targetConditionalObjects.AllocateSplitableObjectIndex();
                                    var splitedConvertObj = convertObj.CloneInstance(targetConditionalObjects, thisEngine, thatEngine);

                                    targetConditionalObjects._objList[newObjIndex] = splitedConvertObj;
                                    targetConditionalObjects.InitializeSplitableObject(newObjIndex);
                                    copiedObjsIndex.Add(newObjIndex);
                                    splitedConvertObj._refs = additionalRefs.ToArray();
                                    splitedConvertObj._items = new TItem[ruleCount];
                                    newPriority += ruleCount;
                                    for (int k = 0; k < ruleCount; k++)
                                    {
                                        splitedConvertObj._items[k] = ruleAry[k].Clone((ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject)splitedConvertObj, thisEngine, thatEngine);
                                        splitedConvertObj._items[k]._conditionalObj = (ConditionalObjects<TItem, TObject, TExecutedResult>.ConditionalObject)splitedConvertObj;
                                    }

                                    Array.Sort(splitedConvertObj._items, GetRuleComparer());
                                    splitedConvertObj.UpdateSetting(additionalRefs.ToArray(), splitedConvertObj._items);

                                    ruleCount = convertObj.GetItemLength();
                                    newPriority2 += ruleCount;
                                    copiedConditionalObject?.Add(convertObj, splitedConvertObj);
                                }
                            }
                        }

                        // Existing target rules are pushed back by newPriority, then the copies
                        // are ordered by their source priority and renumbered through
                        // SetPriorityFromCopy, starting at 1, ahead of them.
                        if (!autoFill)
                        {
                            var targetObjs = targetConditionalObjects._objList;

                            targetConditionalObjects.SetFirstPriority(newPriority);
                            newPriority = 1;

                            int itemIndex = 0;

                            var tmp3 = new GrapeCity.Spreadsheet.Conditional.ConditionalItem[newPriority2];
                            for (int i = 0, count = copiedObjsIndex.Count; i < count; i++)
                            {
                                var objIndex = copiedObjsIndex[i];
                                var objAAA = targetObjs[objIndex];

                                for (int j = 0, count2 = objAAA.GetItemLength(); j < count2; j++)
                                {
                                    tmp3[itemIndex++] = objAAA.GetSplitableItem(j);
                                }
                            }

                            // Copies keep the order their priorities had in the source.
                            Array.Sort(tmp3, ConditionalItemDetails.PriorityComparer);

                            var sheet = _worksheet;
                            var targetSheet = targetConditionalObjects._worksheet;
                            var engineTmp = targetSheet._workbook.FormulaEngine;

                            // Across workbook sets, a sheet of the same name in the target
                            // workbook is used as the source for defined-name copying when one
                            // exists.
                            if (sheet.WorkbookSet != targetSheet.WorkbookSet)
                            {
                                var sheetForPaste = targetSheet._workbook._worksheets[sheet.Name];
                                if (sheetForPaste != null)
                                    sheet = sheetForPaste;
                            }

                            for (int i = 0; i < tmp3.Length; i++)
                            {
                                var _item = tmp3[i];
                                _item.SetPriorityFromCopy(ref newPriority);

                                for (int j = 0, count = tmp3[i].GetValuesCount(); j < count; j++)
                                {
                                    var expr = _item.GetExpression(j);
                                    var oldExpr = expr;

                                    // Defined names used by copied formulas are copied into the
                                    // target and the expression is rebound to them.
                                    if (expr != null && expr.IsDefinedNameExpression)
                                    {
                                        CalculationEngine.CopyDefinedName(expr, sheet, targetSheet, engineTmp, sheet._workbook != targetSheet._workbook, true);
                                        expr = CalculationEngine.RetargetDefinedNameExpression(expr, sheet, targetSheet, engineTmp, false, false, true, null);

                                        if (oldExpr != expr)
                                            _item.SetExpression(j, expr);
                                    }
                                }
                            }
                        }

                        if (thisEngine != thatEngine)
                            thatEngine.ExitContext();
                        return true;
                    }
                    else if (needMap && this._clearEvenIfIntersected)
                    {
                        // With no source rules but an overlapping target, the target is still
                        // cleared when _clearEvenIfIntersected is set.
                        return targetConditionalObjects.ClearInternal(toRow, toColumn, rowCount, columnCount, false, false) || clearResult;
                    }
                }
            }
            else if ((mergeConditions == false) && (targetConditionalObjects != this))
            {
                // An empty source clears the target in another collection unless conditions are
                // being merged.
                return targetConditionalObjects.ClearInternal(toRow, toColumn, rowCount, columnCount, false, false);
            }
            return false;
        }

        /// <summary>
        /// Adds count to the priority of every rule in every live object, leaving their relative
        /// order unchanged.
        /// </summary>
        internal void SetFirstPriority(int count)
        {
            for (int j = 0; j < _objLength; j++)
            {
                var arrays = this._objList[j]._items;
                if (IsDeletedSplitableObject(j))
                    continue;
                for (int k = 0, count2 = this._objList[j]._itemLength; k < count2; k++)
                    arrays[k]._priority += count;
            }
        }

        /// <summary>
        /// Second step of a sheet edit: adjusts formulas and ranges for an insert, delete, move,
        /// shift or swap, rebuilding objects collected by PrepareForSplitting or split by new
        /// formulas. Ranges moved to another sheet are handed to that sheet's collection as cloned
        /// objects. Returns whether any object was touched.
        /// </summary>
        internal bool PerformAction(ref ActionData actionData, ref AdjustExpressionData adjustData)
        {
            if (this._objLength == 0)
                return false;

            List<int> originObjectIndexes = this._splitedObjectIndexes;
            int rowBeggining = actionData.Row;
            int rowEnd, tagetRow;
            // A row of -1 stands for whole columns: rows 0 to the last row, target row 0; columns
            // follow the same rule.
            if (rowBeggining == -1)
            {
                rowBeggining = tagetRow = 0;
                rowEnd = actionData._worksheet._rowCount - 1;
            }
            else
            {
                rowEnd = actionData.Row2;
                tagetRow = actionData.ToRow;
            }
            int rowCount = rowEnd - rowBeggining + 1;

            int columnBeggining = actionData.Column;
            int columnEnd, targetColumn;
            if (columnBeggining == -1)
            {
                columnBeggining = targetColumn = 0;
                columnEnd = actionData._worksheet._columnCount - 1;
            }
            else
            {
                columnEnd = actionData.Column2;
                targetColumn = actionData.ToColumn;
            }
            int columnCount = columnEnd - columnBeggining + 1;


            int rowOffsetOnTarget = 0;
            int columnOffsetOnTarget = 0;
            Reference actionRef = Reference.Empty;
            int _count = 0;

            var rtreeNodes = _rTree._nodes;
            var rtreeValues = _rTree._values;
            int[] indexes = null;


            // Only moves and shifts adjust formula views here; other actions go straight to range
            // updates.
            switch (actionData._actionDetails)
            {
                case MoveRangeAction:
                case ShiftRangeAction1:
                case ShiftRangeAction2:
                case ShiftRangeAction3:
                case ShiftRangeAction4:
                    actionRef = new Reference(rowBeggining, columnBeggining, rowEnd, columnEnd);
                    rowOffsetOnTarget = tagetRow - rowBeggining;
                    columnOffsetOnTarget = targetColumn - columnBeggining;

                    // Process EveryObject generally
                    if (originObjectIndexes != null)
                    {
                        // Adjustment runs relative to this sheet with the source rectangle, target
                        // corner and sizes of the move.
                        adjustData.SetParser(_worksheet._workbook._formulaEngine, _worksheet._workbookSet._calcEngine._evaluationContext);
                        adjustData.ChangingSource = _worksheet;
                        adjustData.CellSource = _worksheet;
                        adjustData.Row = rowBeggining;
                        adjustData.Column = columnBeggining;
                        adjustData.ToRow = tagetRow;
                        adjustData.ToColumn = targetColumn;
                        adjustData.RowCount = rowCount;
                        adjustData.ColumnCount = columnCount;
                        adjustData.Type = RangeMovingAdjustType;

                        // Only objects collected by PrepareForSplitting take part in formula
                        // adjustment.
                        for (int outter = 0, count = originObjectIndexes.Count; outter < count; outter++)
                        {
                            var objIndex = originObjectIndexes[outter];
                            var objBeingExecuted = _objList[objIndex];
                            int ruleCount = objBeingExecuted._itemLength;

                            var expressionViewss = objBeingExecuted._expressionViewArrays;
                            if (expressionViewss.Length != 0)
                            {
                                for (int i = objBeingExecuted._refs.Length - 1; i >= 0; i--)
                                {
                                    var rangeRef = objBeingExecuted._refs[i];
                                    adjustData.ContextRow = rangeRef.Row;
                                    adjustData.ContextColumn = rangeRef.Column;
                                    // Only ranges lying inside the moved rectangle adjust their
                                    // formulas; PrepareForSplitting has cut ranges at its edges.
                                    if (!rangeRef.IsOverlapped(ref actionRef))
                                        continue;

                                    foreach (var expressionViews in expressionViewss[i])
                                    {
                                        for (int j = 0, count2 = expressionViews._expressionViews.Length; j < count2; j++)
                                        {
                                            var expressionView = expressionViews._expressionViews[j];
                                            // A view that already holds new expressions is not
                                            // adjusted again.
                                            if (expressionView != null && expressionView._newExpressionForAll == null && expressionView._newExpressions == null)
                                            {
                                                var oldCount = 0;
                                                expressionView.AdjustExpression(ref adjustData, this._worksheet._workbookSet._calcEngine, ref oldCount);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    break;
            }

            // Objects whose formulas now differ are split; originObjectIndexes loses their slots
            // and gains the new ones.
            SplitModifiedObjects(actionData, ref originObjectIndexes, ref adjustData);

            switch (actionData._actionDetails)
            {
                case InsertRowsAction:
                    {
                        // Inserts query from the row above the insertion point, so a range ending
                        // right there is found and can grow.
                        var array = GetAffectedSplitableObjectIndexes(Math.Max(0, rowBeggining - 1), 0, int.MaxValue, int.MaxValue, out _count);
                        indexes = array;
                        break;
                    }

                case InsertColumnsAction:
                    {
                        var array = GetAffectedSplitableObjectIndexes(0, Math.Max(0, columnBeggining - 1), int.MaxValue, int.MaxValue, out _count);
                        indexes = array;
                        break;
                    }

                case DeleteRowsAction:
                    {
                        // Deletes query from the first deleted row downward; ranges entirely above
                        // are unaffected.
                        var array = GetAffectedSplitableObjectIndexes(rowBeggining, 0, int.MaxValue, int.MaxValue, out _count);
                        indexes = array;
                        break;
                    }

                case DeleteColumnsAction:
                    {
                        var array = GetAffectedSplitableObjectIndexes(0, columnBeggining, int.MaxValue, int.MaxValue, out _count);
                        indexes = array;
                        break;
                    }

                case MoveRangeAction:
                case ShiftRangeAction1:
                case ShiftRangeAction2:
                case ShiftRangeAction3:
                case ShiftRangeAction4:
                    {
                        // Moves and shifts touch only ranges in the source rectangle.
                        var array = GetAffectedSplitableObjectIndexes(rowBeggining, columnBeggining, rowEnd, columnEnd, out _count);
                        indexes = array;
                        break;
                    }
            }

            // Without a target sheet the action stays on the source sheet.
            var targetWorksheet = actionData._targetWorksheet ?? actionData._worksheet;
            var targetConditionalObjects = GetTargetConditionalObjects(targetWorksheet);
            var targetEngine = targetWorksheet._workbook.FormulaEngine;

            // needSplit means tree hits exist; needChange also covers objects already taken out of
            // the tree.
            bool needSplit = _count > 0;
            bool needChange = needSplit || originObjectIndexes != null;

            if (needChange)
            {
                var riop = new DynamicArray<ObjectIndexGroup>(0);
                int objectCount;
                // Origin objects come first in the list, each with every range position;
                // objectCount marks where tree hits begin.
                if (originObjectIndexes != null)
                {
                    for (int i = 0, count = originObjectIndexes.Count; i < count; i++)
                    {
                        var _splitedObjRef = _objList[originObjectIndexes[i]];
                        _splitedObjRef.RemoveExpressionViews();
                        var _splitedObjRefa = new ObjectIndexGroup(_splitedObjRef._itemIndex, _splitedObjRef._refs.Length);
                        riop.Add(ref _splitedObjRefa);
                    }
                    objectCount = riop._size;
                }
                else
                    objectCount = 0;

                // Tree hits are grouped by object and appended after the origin objects.
                if (needSplit)
                {
                    long[] tmpLength = new long[_count];
                    for (int i = 0; i < _count; i++)
                        tmpLength[i] = rtreeValues[rtreeNodes[indexes[i]].Index];
                    Array.Sort(tmpLength);
                    var tmp_ = GroupRtreeValues(tmpLength);

                    // Result: AllObjectsCorespondingToTheFunctionCalledCurrently
                    riop.AppendArray(tmp_);
                }

                var isSameWorksheet = targetWorksheet == _worksheet;

                // Rewrites each object's ranges in a working copy, then either replaces them in
                // place or moves them to the target sheet.
                for (int i = 0, count = riop._size; i < count; i++)
                {
                    var _splitedObjIndex = riop._innerArray[i];
                    var splitedObjIndex = _splitedObjIndex.ObjectIndex;

                    // Post-process the referenceUnits(Ranges) which have been handled
                    var _object = _objList[splitedObjIndex];

                    // Mark the Ranges which need splitting
                    var _refs = _object._refs;
                    var rangeArrayBeingServiced = _splitedObjIndex.RangeIndexes;
                    int itemCount = _object._itemLength;
                    var ruleArray = _object._items;

                    // Working copy of the ranges; entries are replaced at the same positions so
                    // range indexes stay valid.
                    var refAssistant = new DynamicArray<Reference>(0);
                    refAssistant.AppendArray(_refs);

                    // Newly generated range
                    DynamicArray<Reference> newRefs;
                    // newRefs collects ranges leaving for another sheet and exists only in that
                    // case.
                    if (!isSameWorksheet)
                        newRefs = new DynamicArray<Reference>(0);
                    else
                        newRefs = default;

                    // Operations such as inserting need posibly merging ranges
                    for (int j = 0; j < rangeArrayBeingServiced.Length; j++)
                    {
                        int k = rangeArrayBeingServiced[j];
                        var refAAA = _refs[k];

                        // Only actions whose _action is default rewrite ranges here.
                        if (actionData._action != default)
                            continue;

                        switch (actionData._actionDetails)
                        {
                            // Inserting 3 rows at row 5: a range ending on row 4 grows to end on
                            // row 7, one spanning row 5 grows by 3, and one starting at or below
                            // row 5 moves down by 3.
                            case InsertRowsAction:
                                {
                                    if (refAAA.Row2 == rowBeggining - 1)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, refAAA.Row2 + rowCount, refAAA.Column2);
                                    }
                                    else if (refAAA.Row < rowBeggining && rowBeggining <= refAAA.Row2)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, refAAA.Row2 + rowCount, refAAA.Column2);
                                    }
                                    else if (refAAA.Row >= rowBeggining)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row + rowCount, refAAA.Column, refAAA.Row2 + rowCount, refAAA.Column2);
                                    }
                                    break;
                                }
                            case InsertColumnsAction:
                                {
                                    if (refAAA.Column2 == columnBeggining - 1)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, refAAA.Row2, refAAA.Column2 + columnCount);
                                    }
                                    else if (refAAA.Column < columnBeggining && columnBeggining <= refAAA.Column2)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, refAAA.Row2, refAAA.Column2 + columnCount);
                                    }
                                    else if (refAAA.Column >= columnBeggining)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column + columnCount, refAAA.Row2, refAAA.Column2 + columnCount);
                                    }
                                    break;
                                }

                            // Deleting rows 5-7: rows 9-12 become 6-9; rows 6-10 become 5-7; rows
                            // 2-6 become 2-4; rows 2-12 become 2-9; rows 5-7 are emptied. Ranges
                            // above the deletion are unchanged.
                            case DeleteRowsAction:
                                {
                                    if (refAAA.Row2 < rowBeggining)
                                        break;

                                    if (refAAA.Row > rowEnd)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row - rowCount, refAAA.Column, refAAA.Row2 - rowCount, refAAA.Column2);
                                    }
                                    else if (refAAA.Row >= rowBeggining)
                                    {
                                        if (refAAA.Row2 <= rowEnd)
                                        {
                                            // A range entirely inside the deleted rows is emptied
                                            // here and dropped below, so indexes stay aligned.
                                            refAssistant._innerArray[k] = Reference.Empty;
                                            continue;
                                        }
                                        else
                                            refAssistant._innerArray[k] = new Reference(rowBeggining, refAAA.Column, rowBeggining + (refAAA.Row2 - rowEnd) - 1, refAAA.Column2);
                                    }
                                    else
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, Math.Max(rowBeggining - 1, refAAA.Row2 - rowCount), refAAA.Column2);
                                    }
                                    break;
                                }
                            // Column deletion follows the row rules on columns.
                            case DeleteColumnsAction:
                                {
                                    if (refAAA.Column2 < columnBeggining)
                                        break;

                                    if (refAAA.Column > columnEnd)
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column - columnCount, refAAA.Row2, refAAA.Column2 - columnCount);
                                    }
                                    else if (refAAA.Column >= columnBeggining)
                                    {
                                        if (refAAA.Column2 <= columnEnd)
                                        {
                                            refAssistant._innerArray[k] = Reference.Empty;
                                            continue;
                                        }
                                        else
                                            refAssistant._innerArray[k] = new Reference(refAAA.Row, columnBeggining, refAAA.Row2, columnBeggining + (refAAA.Column2 - columnEnd) - 1);
                                    }
                                    else
                                    {
                                        refAssistant._innerArray[k] = new Reference(refAAA.Row, refAAA.Column, refAAA.Row2, Math.Max(columnBeggining - 1, refAAA.Column2 - columnCount));
                                    }
                                    break;
                                }

                            // Ranges inside the moved rectangle shift by the target offset; for
                            // another sheet they are emptied here and gathered in newRefs instead.
                            case MoveRangeAction:
                            case ShiftRangeAction1:
                            case ShiftRangeAction2:
                            case ShiftRangeAction3:
                            case ShiftRangeAction4:
                                {
                                    if (!refAAA.IsOverlapped(ref actionRef))
                                        break;

                                    Reference shiftedRef = new Reference(refAAA.Row + rowOffsetOnTarget, refAAA.Column + columnOffsetOnTarget, refAAA.Row2 + rowOffsetOnTarget, refAAA.Column2 + columnOffsetOnTarget);

                                    if (isSameWorksheet)
                                        refAssistant._innerArray[k] = shiftedRef;
                                    else
                                    {
                                        refAssistant._innerArray[k] = Reference.Empty;
                                        newRefs.Add(ref shiftedRef);
                                    }
                                    break;
                                }
                            // Ranges inside the source move to the target, and ranges inside the
                            // target move back by the same offset.
                            case SwapRangeAction:
                                rowOffsetOnTarget = tagetRow - rowBeggining;
                                columnOffsetOnTarget = targetColumn - columnBeggining;
                                if (actionData.IsSourceOverlap(ref refAAA, false))
                                {
                                    refAssistant._innerArray[k] = refAAA.Translate(rowOffsetOnTarget, columnOffsetOnTarget);
                                }
                                else if (actionData.IsTargetOverlap(ref refAAA))
                                {
                                    refAssistant._innerArray[k] = refAAA.Translate(-rowOffsetOnTarget, -columnOffsetOnTarget);
                                }
                                break;
                        }
                    }

                    // Clean useless Ranges (Empty)
                    if (!isSameWorksheet || actionData._actionDetails == DeleteRowsAction || actionData._actionDetails == DeleteColumnsAction)
                    {
                        // Empty entries occur only for deletes or ranges sent to another sheet;
                        // walking backward lets each removal shift the tail left without skipping
                        // entries.
                        var rangeArray = refAssistant._innerArray;
                        int refAAbckup2 = refAssistant._size;
                        // Remove unused debris
                        for (int j = refAAbckup2 - 1; j >= 0; j--)
                        {
                            if (rangeArray[j].IsEmpty())
                            {
                                if (j != refAAbckup2 - 1)
                                    Array.Copy(rangeArray, j + 1, rangeArray, j, refAAbckup2 - (j + 1));
                                refAAbckup2--;
                            }
                        }
                        refAssistant._size = refAAbckup2;
                    }

                    // Change CF Objs to newly
                    if (i >= objectCount)
                    {
                        // A tree-hit object with no range left is removed; otherwise
                        // ReplaceReferences swaps its tree entries.
                        if (refAssistant._size == 0)
                        {
                            RemoveSplitableObject(splitedObjIndex);
                            continue;
                        }

                        _object.ReplaceReferences(MergeReferences(refAssistant.ToArray()));
                    }
                    else
                    {
                        // Origin objects are out of the tree, so for this sheet their ranges are
                        // set directly and indexed below.
                        var rectBeingHandled = MergeReferences(refAssistant.ToArray());
                        TObject newSplitedObject;

                        if (isSameWorksheet)
                        {
                            _object._refs = rectBeingHandled;
                            newSplitedObject = null;
                        }
                        else
                        {
                            // For another sheet, a clone receives the moved ranges while the
                            // original keeps the rest or is removed when none remain.
                            var newRanges = newRefs._size != 0 ? newRefs.ToArray() : null;
                            newSplitedObject = newRanges != null ? _object.Clone(targetConditionalObjects) : null;
                            if (refAssistant._size == 0)
                                RemoveSplitableObject(splitedObjIndex);
                            else
                                _object.ReplaceReferences(rectBeingHandled);

                            if (newRanges == null)
                                continue;

                            newSplitedObject._refs = newRanges;

                            // The clone is registered in the target, and defined names in its
                            // formulas are copied into the target workbook and rebound.
                            splitedObjIndex = targetConditionalObjects.CreateNewSplitableObject(newSplitedObject);
                            for (int j = 0, count2 = newSplitedObject.GetItemLength(); j < count2; j++)
                            {
                                var tmp_2 = newSplitedObject.GetSplitableItem(j);
                                for (int j2 = tmp_2.GetValuesCount(), j3 = 0; j3 < j2; j3++)
                                {
                                    var expr = tmp_2.GetExpression(j3);
                                    var oldExpr = expr;

                                    if (expr != null && expr.IsDefinedNameExpression)
                                    {
                                        CalculationEngine.CopyDefinedName(expr, _worksheet, targetWorksheet, targetEngine, _worksheet._workbook != targetWorksheet._workbook, true);
                                        expr = CalculationEngine.RetargetDefinedNameExpression(expr, _worksheet, targetWorksheet, targetEngine, false, false, true, null);

                                        if (oldExpr != expr)
                                            tmp_2.SetExpression(j3, expr);

                                    }
                                }
                            }
                        }
                        // Indexes the rebuilt or cloned object in the target collection's tree.
                        targetConditionalObjects.AddSplitableObjectToRtree(splitedObjIndex);
                    }
                }
            }

            // Splits leave cloned rules with duplicate priorities, so both collections are
            // renumbered.
            FinalizeSpliting();
            if (targetConditionalObjects != this)
                targetConditionalObjects.FinalizeSpliting();

            // Collected slots are consumed by this pass.
            this._splitedObjectIndexes = null;
            return needChange;
        }

        /// <summary>
        /// Renumbers every live rule 1, 2, 3 and so on in the order given by the rule comparer, so
        /// gaps and repeats left by splits and copies disappear.
        /// </summary>
        internal virtual void FinalizeSpliting()
        {
            int totalItemCount = 0;
            for (int i = 0; i < _objLength; i++)
            {
                if (IsDeletedSplitableObject(i))
                    continue;
                totalItemCount += _objList[i]._itemLength;
            }

            var collectAllItems = new TItem[totalItemCount];
            int y = 0;
            for (int j = 0; j < _objLength; j++)
            {
                if (IsDeletedSplitableObject(j))
                    continue;

                var obj = _objList[j];
                Array.Copy(obj._items, 0, collectAllItems, y, obj._itemLength);
                y += obj._itemLength;
            }

            // Example: priorities 2, 2, 5 become 1, 2, 3 in comparer order; the priority counter
            // itself is not changed.
            Array.Sort(collectAllItems, GetRuleComparer());
            int tempPriority = 1;
            for (int i = 0; i < totalItemCount; i++)
                collectAllItems[i]._priority = tempPriority++;
        }

        /// <summary>
        /// One Condition per rule of each object with a range in the rectangle, grouped by slot and
        /// then item order; a combined-item object contributes one built-in item. Returns the
        /// shared empty array when nothing is found.
        /// </summary>
        public Condition[] DumpConditions(int row, int column, int row2, int column2)
        {
            if (_objLength != 0)
            {
                int[] indexes;
                int length;
                indexes = _rTree.QueryIndexes(column, row, column2, row2, out length, EmptyArray<int>.Instance);
                if (length != 0)
                {
                    var rtreeNodes = _rTree._nodes;
                    var rtreeValues = _rTree._values;
                    int splitableObjIndex;
                    int conditionCount = 0;
                    IntervalBitmap visiteds = new IntervalBitmap();
                    // First pass visits each object once, counting its rules so the array can be
                    // sized exactly.
                    for (int i = 0; i < length; i++)
                    {
                        splitableObjIndex = (int)(rtreeValues[rtreeNodes[indexes[i]].Index] >> 32);
                        if (!visiteds.Get(splitableObjIndex))
                        {
                            visiteds.Set(splitableObjIndex);
                            conditionCount += _objList[splitableObjIndex]._actAsCombinedItems ? 1 : _objList[splitableObjIndex]._itemLength;
                        }
                    }

                    if (conditionCount != 0)
                    {
                        int recordIndex = 0;
                        // Second pass walks the visited slots in ascending order, filling entries
                        // in the same counts used to size the array.
                        var conditions = new Condition[conditionCount];

                        int recordCount = visiteds._elementCount;
                        var indexArray1 = visiteds._startIndexes;
                        var indexArray2 = visiteds._endIndexes;
                        for (int i = 0; i < recordCount; i++)
                        {
                            for (int j = indexArray1[i], endObjIndex = indexArray2[i]; j <= endObjIndex; j++)
                            {
                                if (_objList[j]._actAsCombinedItems)
                                {
                                    // The base GetBuiltInItem returns null, so only subclasses
                                    // give combined objects a real item here.
                                    conditions[recordIndex]._item = GetBuiltInItem(j);
                                    conditions[recordIndex]._ConditionalObjects = this;
                                    conditions[recordIndex]._objIndex = j;
                                    recordIndex++;
                                }
                                else
                                {
                                    var objItems = _objList[j]._items;

                                    for (int k = 0, l = _objList[j]._itemLength; k < l; k++, recordIndex++) 
                                    {
                                        conditions[recordIndex]._item = objItems[k];
                                        conditions[recordIndex]._ConditionalObjects = this;
                                        conditions[recordIndex]._objIndex = j;
                                    }
                                }
                            }
                        }

                        return conditions;
                    }
                }
            }

            return EmptyArray<Condition>.Instance;
        }

        /// <summary>
        /// Subclasses return the item that stands for a combined object; the base returns null.
        /// </summary>
        internal virtual TItem GetBuiltInItem(int _objIndex)
        {
            return null;
        }

        /// <summary>
        /// True when the tree holds an entry for the rectangle; deleted objects have none.
        /// </summary>
        public bool IsAvailable(int row, int column, int row2, int column2)
        {
            return _rTree.ContainsEntry(column, row, column2, row2);
        }


        /// <summary>
        /// An object slot and the positions of its ranges that a step must handle.
        /// </summary>
        private struct ObjectIndexGroup
        {
            public int ObjectIndex;
            public int[] RangeIndexes;

            public ObjectIndexGroup(int relatedObjIndex, DynamicArray<int> rangeIndexes)
            {
                this.ObjectIndex = relatedObjIndex;
                this.RangeIndexes = rangeIndexes.ToArray();
            }

            /// <summary>
            /// Covers every range: positions 0 to count - 1.
            /// </summary>
            public ObjectIndexGroup(int relatedObjIndex, int rangeIndexesCount)
            {
                ObjectIndex = relatedObjIndex;
                RangeIndexes = new int[rangeIndexesCount];
                for (int i = 0; i < rangeIndexesCount; i++)
                    RangeIndexes[i] = i;
            }
        }

        /// <summary>
        /// One pending formula change: which item and value it belongs to, and either a direct
        /// Expression with SplitIndex -1 or an index into the per-cell expression list.
        /// </summary>
        private struct ExpressionUpdate
        {
            public int ItemIndex;
            public int ValueIndex;
            public int SplitIndex;
            public Expression Expression;

            public ExpressionUpdate(int itemIndex, int valueIndex, int arrIndex, Expression expr)
            {
                this.ItemIndex = itemIndex;
                this.ValueIndex = valueIndex;
                this.SplitIndex = arrIndex;
                this.Expression = expr;
            }
        }

        /// <summary>
        /// A group of ranges sharing an ordered rule list, owned by at most one collection. _refs,
        /// _itemLength and _expressionViewArrays are inherited; _items is valid only up to
        /// _itemLength.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract class ConditionalObject : GrapeCity.Spreadsheet.Conditional.ConditionalObject, IComparable<ConditionalObject>
        {
            private const int NoItemIndex = -1;

            /// <summary>
            /// Owning collection; null until registered or when cloned without an owner.
            /// </summary>
            internal ConditionalObjects<TItem, TObject, TExecutedResult> _rangeItems;
            internal TItem[] _items;
            /// <summary>
            /// Slot of this object in the owner's _objList, or -1 when unregistered; the tree key's
            /// high half uses it.
            /// </summary>
            internal int _itemIndex;
            internal int _priority;
            /// <summary>
            /// Set when the object is queued for splitting, so it is queued once until split
            /// processing resets it.
            /// </summary>
            internal bool _modified;
            /// <summary>
            /// When set, the object acts as one rule: it takes part in Execute with ItemIndex -1
            /// and its own priority.
            /// </summary>
            internal bool _actAsCombinedItems;

            /// <summary>
            /// Makes an empty instance of the concrete type for a target collection; Clone then
            /// fills in ranges and items.
            /// </summary>
            internal abstract TObject CloneInstance(ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects, FormulaEngine originEngine, FormulaEngine targetEngine);

            internal ConditionalObject(ConditionalObjects<TItem, TObject, TExecutedResult> rangeItems) : this()
            {
                _rangeItems = rangeItems;
            }

            /// <summary>
            /// Unregistered object with no ranges, items or views.
            /// </summary>
            internal ConditionalObject() 
            {
                _refs = EmptyArray<Reference>.Instance;
                _items = EmptyArray<TItem>.Instance;
                _expressionViewArrays = EmptyArray<ConditionalExpressionViewArray[]>.Instance;
                _itemIndex = -1;
            }

            /// <summary>
            /// Reads the item array directly without checking against _itemLength.
            /// </summary>
            internal override GrapeCity.Spreadsheet.Conditional.ConditionalItem GetSplitableItem(int itemIndex)
            {
                return _items[itemIndex];
            }

            /// <summary>
            /// Returns null while the object has no owner.
            /// </summary>
            internal sealed override Worksheet GetWorksheet()
            {
                return _rangeItems?._worksheet;
            }


            internal FormulaEngine GetFormulaEngine()
            {
                var rangeItems = _rangeItems;
                return rangeItems != null ? rangeItems._worksheet._workbook._formulaEngine : null;
            }

            // Other functions
            internal virtual void RemoveExpressionViews()
            {
                // Deletes each view within both the range and item counts, then drops all view
                // arrays; they must be rebuilt before the next formula use.
                for (int i = 0, count = Math.Min(_refs.Length, _expressionViewArrays.Length); i < count; i++)
                {
                    var expressionViewss = _expressionViewArrays[i];
                    if (expressionViewss != null)
                    {
                        for (int j = 0, count2 = Math.Min(expressionViewss.Length, _itemLength); j < count2; j++)
                            expressionViewss[j].Delete();
                    }
                }
                _expressionViewArrays = EmptyArray<ConditionalExpressionViewArray[]>.Instance;
            }

            /// <summary>
            /// Drops the cached view for one value of one item in every range, found by item
            /// position.
            /// </summary>
            internal void RemoveCachedData(ConditionalItem item, int valueIndex)
            {
                if (_expressionViewArrays.Length != 0)
                {
                    int i;
                    ConditionalItem[] itemsArray = this._items;
                    i = Array.IndexOf(itemsArray, item, 0, this._itemLength);
                    for (int j = 0; j < this._refs.Length; j++)
                    {
                        var expressions = this._expressionViewArrays[j];
                        if (expressions != null && i < expressions.Length)
                            expressions[i].Remove(valueIndex);
                    }
                }
            }

            /// <summary>
            /// Order matters: views belong to the old ranges, old tree entries must be removed
            /// while _refs still holds them, and new entries are added after the swap.
            /// </summary>
            internal void ReplaceReferences(Reference[] rangeRefs)
            {
                this.RemoveExpressionViews();
                this._rangeItems.RemoveSplitableObjectFromRtree(this._itemIndex);
                this._refs = rangeRefs;
                this._rangeItems.AddSplitableObjectToRtree(this._itemIndex);
            }

            /// <summary>
            /// Replaces ranges (with tree update) and the rule array; every rule is pointed back at
            /// this object.
            /// </summary>
            internal void UpdateSetting(Reference[] newRanges, TItem[] newRules)
            {
                this.ReplaceReferences(newRanges);

                this._itemLength = newRules.Length;
                for (int i = 0; i < this._itemLength; i++)
                {
                    var rule = newRules[i];
                    rule._conditionalObj = this;
                }
                this._items = newRules;
            }

            /// <summary>
            /// Empties the object and removes it from the tree; the owner marks the slot deleted
            /// afterwards.
            /// </summary>
            internal virtual void RemoveInternal()
            {
                RemoveExpressionViews();
                _rangeItems.RemoveSplitableObjectFromRtree(_itemIndex);
                _items = EmptyArray<TItem>.Instance;
                _itemLength = 0;
            }

            internal virtual void CleanupCacheData()
            {
                RemoveExpressionViews();
            }

            [EditorBrowsable(EditorBrowsableState.Never)]
            [Obsolete("Remove is deprecated, please use Delete instead.")]
            public void Remove()
            {
                Delete();
            }

            /// <summary>
            /// Removes this object from its owner by slot number.
            /// </summary>
            public void Delete()
            {
                this._rangeItems.RemoveSplitableObject(this._itemIndex);
            }

            /// <summary>
            /// Cuts the clearing rectangle from every range; returns true when nothing was left and
            /// the object was removed.
            /// </summary>
            internal bool Clear(Reference clearingRange)
            {
                Reference[] remainedRefs = GetRemainedClearRange(this._refs, clearingRange);
                if (remainedRefs != null)
                {
                    this.ReplaceReferences(remainedRefs);
                    return false;
                }
                this._rangeItems.RemoveSplitableObject(this._itemIndex);
                return true;
            }

            /// <summary>
            /// Keeps each range not fully covered: intersected ones are split into the pieces
            /// outside the cleared part, untouched ones are kept whole. Returns null when every
            /// range is covered, so callers delete the object; otherwise returns the merged
            /// remainder.
            /// </summary>
            internal static Reference[] GetRemainedClearRange(Reference[] refs, Reference clearingRange)
            {
                int refCount = refs.Length;
                bool modified = false;
                var newRefs = new DynamicArray<Reference>(0);
                for (int i = 0; i < refCount; i++)
                {
                    var rangeRef = refs[i];
                    if (!rangeRef.IsOverlapped(ref clearingRange))
                    {
                        if (rangeRef.IsIntersected(ref clearingRange))
                        {
                            Reference clearRangeRef = new Reference(Math.Max(rangeRef.Row, clearingRange.Row), Math.Max(rangeRef.Column, clearingRange.Column),
                                Math.Min(rangeRef.Row2, clearingRange.Row2), Math.Min(rangeRef.Column2, clearingRange.Column2));
                            SpreadsheetHelper.SplitRange(ref rangeRef, ref clearRangeRef, ref newRefs);
                            modified = true;
                        }
                        else
                        {
                            newRefs.Add(ref rangeRef);
                            modified = true;
                        }
                    }
                }

                // A non-null result is always a new array, even when nothing intersected.
                return modified ? ConditionalObjects<TItem, TObject, TExecutedResult>.MergeReferences(newRefs.ToArray()) : null;
            }

            /// <summary>
            /// Item storage doubles from at least 1; the item is pointed back at this object.
            /// </summary>
            internal virtual void AddNewItem(TItem item)
            {
                if (this._itemLength == this._items.Length)
                    Array.Resize(ref this._items, Math.Max(1, this._itemLength << 1));
                item._conditionalObj = this;
                this._items[this._itemLength++] = item;
            }

            /// <summary>
            /// Replaces the item at the old item's position; for items using the calculation engine
            /// the views at that position are deleted in every range so they are built again.
            /// </summary>
            internal void ReplaceItem(TItem oldItem, TItem item)
            {
                int itemIndex = Array.IndexOf(this._items, oldItem, 0, this._itemLength);
                
                if(item.RequiresUsingCalcEngine())
                {
                    for (int i = 0; i < _expressionViewArrays.Length; i++)
                        _expressionViewArrays[i][itemIndex].Delete();
                }

                item._conditionalObj = this;
                this._items[itemIndex] = item;
            }

            /// <summary>
            /// Removes an item and shifts later items, and each range's view array, left by one so
            /// positions stay aligned with _items. With 3 items, removing index 0 moves items 1 and
            /// 2 to 0 and 1 and empties the last slot.
            /// </summary>
            internal void RemoveItem(TItem item, bool keepData = false)
            {
                int index = Array.IndexOf(this._items, item, 0, this._itemLength);
                int immediateItemCount = this._itemLength - 1;

                int valuesCount;
                if ((valuesCount = this._expressionViewArrays.Length) != 0)
                {
                    if (item.RequiresUsingCalcEngine())
                    {
                        for (int i = 0; i < valuesCount; i++)
                        {
                            if (this._expressionViewArrays[i] != null && this._expressionViewArrays[i].Length > index)
                                this._expressionViewArrays[i][index].Delete();
                        }
                    }

                    // Views after the removed one shift left too; the freed last position gets the
                    // Empty view.
                    if (index < immediateItemCount)
                    {
                        Array.Copy(this._items, index + 1, this._items, index, immediateItemCount - index);

                        for (int i = 0; i < valuesCount; i++)
                        {
                            if (this._expressionViewArrays[i] != null && this._expressionViewArrays[i].Length > index + 1)
                            {
                                Array.Copy(this._expressionViewArrays[i], index + 1, this._expressionViewArrays[i], index, immediateItemCount - index);
                                this._expressionViewArrays[i][immediateItemCount] = ConditionalExpressionViewArray.Empty;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < valuesCount; i++)
                        {
                            if (this._expressionViewArrays[i] != null && this._expressionViewArrays[i].Length > immediateItemCount)
                                this._expressionViewArrays[i][immediateItemCount] = ConditionalExpressionViewArray.Empty;
                        }
                    }
                }
                else if (index < immediateItemCount)
                {
                    Array.Copy(this._items, index + 1, this._items, index, immediateItemCount - index);
                }

                // keepData leaves the item's own data, such as its link to this object, in place
                // for reuse.
                if (!keepData)
                    item.CleanupDataAfterRemoved();

                this._items[immediateItemCount] = null;
                this._itemLength = immediateItemCount;
            }

            /// <summary>
            /// Queues this object once for splitting; _modified blocks repeats until split
            /// processing resets it.
            /// </summary>
            internal sealed override void RequiresSplitting()
            {
                if (!this._modified)
                {
                    this._modified = true;
                    if (this._rangeItems._objectsToBeSplited == null)
                        this._rangeItems._objectsToBeSplited = new List<int>();

                    this._rangeItems._objectsToBeSplited.Add(_itemIndex);
                }
            }

            /// <summary>
            /// Copies ranges and clones every item against the copy. A null target keeps this
            /// engine and leaves the copy without an owner.
            /// </summary>
            internal virtual TObject Clone(ConditionalObjects<TItem, TObject, TExecutedResult> targetConditionalObjects)
            {
                var originEngine = GetFormulaEngine();
                var targetEngine = targetConditionalObjects == null ? originEngine : targetConditionalObjects._worksheet._workbook._formulaEngine;

                var convertedObj = CloneInstance(targetConditionalObjects, originEngine, targetEngine);
                convertedObj._rangeItems = targetConditionalObjects;
                convertedObj._refs = ArrayHelper.Clone(_refs);
                for (int i = GetItemLength(), j = 0; j < i; j++)
                {
                    TItem item = ((TItem)GetSplitableItem(j)).Clone(convertedObj, originEngine, targetEngine);
                    convertedObj.AddNewItem(item);
                }
                return convertedObj;
            }

            /// <summary>
            /// Applies a combined object when it matches in Execute; the base does nothing.
            /// </summary>
            internal virtual void Execute(ref MatchData matchingData, ref TExecutedResult result)
            {

            }

            /// <summary>
            /// Makes sure every formula that contains a reference has a view in every range, so a
            /// following adjustment can record new expressions.
            /// </summary>
            internal virtual void EnsureExpressionViews4Splitting()
            {
                int rangeCount = _refs.Length;
                for (int i = 0; i < rangeCount; i++)
                {
                    for (int j = 0; j < _itemLength; j++)
                    {
                        TItem item = _items[j];
                        for (int m = 0, o = item.GetValuesCount(); m < o; m++)
                        {
                            if (item.ContainFormula(m) && item.GetExpression(m).ContainsReference())
                                GetExpressionView(i, j, m);
                        }
                    }
                }
            }

            /// <summary>
            /// Orders objects by slot number.
            /// </summary>
            int IComparable<ConditionalObject>.CompareTo(ConditionalObject other)
            {
                return _itemIndex - other._itemIndex;
            }
        }

        /// <summary>
        /// A rule that belongs to one ConditionalObject and can be cloned, tested and applied.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public abstract class ConditionalItem : GrapeCity.Spreadsheet.Conditional.ConditionalItem
        {
            /// <summary>
            /// Object holding this rule; null once the rule is removed.
            /// </summary>
            internal ConditionalObject _conditionalObj;

            internal abstract Expression GetCalcEngineExpression(ConditionalObject rangeItem, int valueIndex);

            protected internal abstract TItem Clone(ConditionalObject targetConditionalObject, FormulaEngine originEngine, FormulaEngine targetEngine);
            protected internal abstract bool Apply(ref MatchData matchingData, ref TExecutedResult result);
            /// <summary>
            /// Detaching from the object is what marks the rule as removed for later reuse.
            /// </summary>
            internal virtual void CleanupDataAfterRemoved()
            {
                _conditionalObj = null;
            }

            /// <summary>
            /// True by default: Execute buffers the match and applies it after the scan, in reverse
            /// order.
            /// </summary>
            internal virtual bool ApplyInReversedOrder { get { return true; } }

            /// <summary>
            /// When true for a buffered match, Execute stops testing rules of lower priority.
            /// </summary>
            internal virtual bool GetStopIfTrue()
            {
                return false;
            }

            /// <summary>
            /// Creates a blank instance of the runtime type through its parameterless constructor;
            /// no state is copied.
            /// </summary>
            protected virtual TItem Clone()
            {
                return Activator.CreateInstance(this.GetType()) as TItem;
            }

        }

        /// <summary>
        /// One candidate for Execute: the item, its object, the range that hit, and the item's
        /// position, with Item null and ItemIndex -1 for a combined object.
        /// </summary>
        [StructLayout(LayoutKind.Auto)]
        internal struct ConditionalItemDetails
        {
            internal const int NO_ITEM = -1;
            public static ItemPriorityComparer PriorityComparer = new ItemPriorityComparer();

            public TItem Item;
            public TObject SplitableObject;
            public int RangeIndex;

            public int ItemIndex;
        }

        /// <summary>
        /// Orders by ascending priority using subtraction; an entry with no Item uses its object's
        /// priority instead.
        /// </summary>
        internal sealed class ItemPriorityComparer : IComparer<ConditionalItemDetails>, IComparer<GrapeCity.Spreadsheet.Conditional.ConditionalItem>
        {
            public int Compare(GrapeCity.Spreadsheet.Conditional.ConditionalItem x, GrapeCity.Spreadsheet.Conditional.ConditionalItem y)
            {
                return x._priority - y._priority;
            }

            public int Compare(ConditionalItemDetails x, ConditionalItemDetails y)
            {
                if (x.Item != null)
                {
                    if (y.Item != null)
                        return x.Item._priority - y.Item._priority;
                    return x.Item._priority - y.SplitableObject._priority;
                }
                else
                {
                    if (y.Item != null)
                        return x.SplitableObject._priority - y.Item._priority;
                    return x.SplitableObject._priority - y.SplitableObject._priority;
                }
            }
        }

        /// <summary>
        /// A view of one rule in one object slot returned by DumpConditions.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public struct Condition
        {
            internal ConditionalObjects<TItem, TObject, TExecutedResult> _ConditionalObjects;
            internal TItem _item;
            // Cache Refs 缓存Refs
            private Reference[] _references;
            /// <summary>
            /// Slot of the container; reading Container later returns whatever object occupies that
            /// slot then.
            /// </summary>
            internal int _objIndex;

            internal Condition(ConditionalObjects<TItem, TObject, TExecutedResult> ConditionalObjects, int objIndex, TItem item)
            {
                this._ConditionalObjects = ConditionalObjects;
                this._item = item;
                this._references = null;
                this._objIndex = objIndex;
            }

            public TItem Item => _item;

            public TObject Container => _ConditionalObjects._objList[_objIndex];

            /// <summary>
            /// Copied on first read and cached, so later range changes show only after
            /// ResetReferences.
            /// </summary>
            public Reference[] References
            {
                get
                {
                    if (_references == null)
                    {
                        _references = _ConditionalObjects._objList[_objIndex]._refs;
                        _references = ArrayHelper.Clone(_references, _references.Length);
                    }

                    return _references;
                }
            }

            /// <summary>
            /// The object's live array, without copying.
            /// </summary>
            internal Reference[] DirectReferences => _ConditionalObjects._objList[_objIndex]._refs;

            /// <summary>
            /// Forces the next References read to copy the current ranges again.
            /// </summary>
            internal void ResetReferences()
            {
                _references = null;
            }
        }
    }
}
