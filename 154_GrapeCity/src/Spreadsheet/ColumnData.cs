/*
 * Stores one worksheet column's cell contents as runs of rows (DataEntry), each run holding one
 * data type whose values sit in consecutive slots of the matching typed heap, kept in row order
 * after a leading empty entry at row 0. The run array is a gapped array: lookups binary-search its
 * head and tail segments, and walks step over the gap with GetNextRawIndex. Setters go through
 * PrepareMemorySpaceToStorage, which reuses, extends, merges or creates runs, clearing other-typed
 * content first; clears, row insertion and row deletion walk the same runs. Before cells change,
 * any dynamic-array spill crossing them is cleared at its anchor formula, and the calculation
 * engine's pending dynamic-array processing is suspended while a clear runs. Many steps can
 * reshape the run array, so raw indexes are looked up again by row after each of them.
 */
using GrapeCity.CalcEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Spreadsheet
{
    internal partial class ColumnData: IExpressionRangeContainer, IEquatable<ColumnData>
    {
        /// <summary>
        /// Booleans go into the byte heap as 255 for true and 0 for false; the range setter relies
        /// on false being 0 when it fills slots with Array.Clear.
        /// </summary>
        internal const byte TRUE_BYTE = 255;
        internal const byte FALSE_BYTE = 0;

        /// <summary>
        /// Read through the worksheet's calculation engine evaluation context on every access; the
        /// column keeps no copy of this setting or of Date1904 below.
        /// </summary>
        internal bool ExcelDateTimeCompatible
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
        }
        /// <summary>
        /// Same source as ExcelDateTimeCompatible: the engine's evaluation context, read on each
        /// access.
        /// </summary>
        internal bool Date1904
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get => _worksheet._workbookSet._calcEngine._evaluationContext.Date1904;
        }

        /// <summary>
        /// Template for a fresh column: one Empty entry at row 0. Initialize clones it so each
        /// column owns its array, and because this leading entry is head slot 0 at row 0, a lookup
        /// for any row at or past 0 always finds an entry.
        /// </summary>
        private static readonly DataEntry[] DefaultDataEntries = new DataEntry[] { new DataEntry(DataType.Empty, 0) };
        
        /// <summary>
        /// Runs in row order in a gapped array: raw slots [0, HeadLength) are the head, the next
        /// EmptyLength slots are an unused gap, and the rest is the tail. Each run records its
        /// DataType, first RowIndex, Length and the ArrayIndex of its first value in the heap for
        /// its type.
        /// </summary>
        internal ChimeraArray<DataEntry> _dataBlock;
        /// <summary>
        /// One heap per storage type. Several data types share a heap, as the setters show: SByte,
        /// Boolean and Error use the byte heap, UInt16 and Char the short heap, and strings the int
        /// heap as ids. Initialize resets all of them to default.
        /// </summary>
        internal DataHeap<decimal> _decimalHeap;
        internal DataHeap<double> _doubleHeap;
        internal DataHeap<int> _intHeap;
        internal DataHeap<short> _shortHeap;
        internal DataHeap<byte> _byteHeap;
        internal DataHeap<object> _objectHeap;
        internal DataHeap<FormulaData> _formulaDataHeap;
        /// <summary>
        /// The route to the workbook set, its calculation engine and the workbook's shared string
        /// tables, all of which the methods below reach through this field.
        /// </summary>
        internal WorksheetBase _worksheet;
        /// <summary>
        /// Compared with an anchor's column when spills are cleared, and passed as the column of a
        /// spill rectangle.
        /// </summary>
        internal int ColumnIndex;       // right now  for CLR object index
        /// <summary>
        /// When set, IsCollectable stays false even for an empty column.
        /// </summary>
        internal bool PreventCollecting;
        private int _cachedEntryRawIndex;

        /// <summary>
        /// Gets the length of data range. Includes empty area before and after data heap.
        /// </summary>
        /// <value>
        /// The length of the data.
        /// </value>
        public int DataLength
        {
            // Returns one past the last row of the last run. That run is the final raw slot when
            // the tail is non-empty, otherwise the last head slot; with only the leading entry the
            // length is 0. Example: a last run at RowIndex 10 with Length 3 gives 13.
            get
            {
                // A non-empty tail holds the last run, since the tail follows the head in row
                // order.
                if(_dataBlock.HeadLength + _dataBlock.EmptyLength < _dataBlock.Values.Length)
                {
                    int rawIndex = _dataBlock.Values.Length - 1;
                    return _dataBlock.Values[rawIndex].RowIndex + _dataBlock.Values[rawIndex].Length;
                }

                // A head of one slot is just the leading empty entry, so the column holds no runs.
                if(_dataBlock.HeadLength <= 1)
                {
                    return 0;
                }

                return _dataBlock.Values[_dataBlock.HeadLength - 1].RowIndex + _dataBlock.Values[_dataBlock.HeadLength - 1].Length;
            }
        }

        /// <summary>
        /// Returns the first row of the first run after the leading empty entry: raw slot 1 when
        /// the head has one, else the first tail slot, or -1 when no run follows the leading entry.
        /// </summary>
        internal int FirstNonEmptyIndex()
        {
            if(_dataBlock.HeadLength > 1)
            {
                return _dataBlock.Values[1].RowIndex;
            }

            var rawIndex = _dataBlock.HeadLength + _dataBlock.EmptyLength;
            return rawIndex < _dataBlock.Values.Length
                ? _dataBlock.Values[rawIndex].RowIndex
                : -1;
        }

        /// <summary>
        /// Follows DataLength, so a column with no runs beyond the leading entry gives -1.
        /// </summary>
        internal int LastNonEmptyIndex() => DataLength - 1;

        /// <summary>
        /// True when no run of a type other than Empty covers a row from row to row2.
        /// </summary>
        internal bool IsEmpty(int row, int row2)
        {
            var values = _dataBlock.Values;
            // Starts at the run holding row, or the last run before it, and steps over the gap
            // between head and tail.
            for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
            {
                ref var entry = ref values[rawIndex];
                // Runs are in row order, so once one starts after row2 no later run can overlap
                // the range.
                if (entry.RowIndex > row2)
                    break;
                // The code treats BottomRow as one past a run's last row, so the run found for row
                // may end before row and is not counted then.
                if (entry.DataType != DataType.Empty && entry.BottomRow > row)
                    return false;
            }
            return true;
        }

        internal bool IsEmpty(int row) => IsEmpty(row, row);

        /// <summary>
        /// With DataLength 0 this is IsEmpty(0, -1), which meets only the leading Empty entry and
        /// returns true.
        /// </summary>
        internal bool IsEmpty() => IsEmpty(0, DataLength - 1);

        /// <summary>
        /// An empty column can go back to the workbook's pool unless PreventCollecting holds it.
        /// </summary>
        internal bool IsCollectable() => !PreventCollecting && IsEmpty();

        private void RemoveEntry(int entryIndex)
        {
            _dataBlock.Clear(entryIndex, 1);
        }

        /// <summary>
        /// The heap argument is not touched and no slots are reserved: the run is recorded with an
        /// ArrayIndex and length the caller supplies.
        /// </summary>
        internal void CreateNewDataEntry<T>(ref DataHeap<T> dataRange, int entryIndex, DataType dataType, int rowIndex, int arrayIndex, int length)
        {
            CreateNewDataEntry(entryIndex, new DataEntry(dataType, rowIndex, arrayIndex, length));
        }

        /// <summary>
        /// entryIndex is a position among the entries with the gap left out, not a raw slot. Inside
        /// the current length SetUsed makes room for one entry; at or past the end Length grows to
        /// entryIndex + 1. The entry is then written at the raw slot GetRawIndex maps the position
        /// to.
        /// </summary>
        private void CreateNewDataEntry(int entryIndex, DataEntry dataEntry)
        {
            if (entryIndex < _dataBlock.Length)
            {
                _dataBlock.SetUsed(entryIndex, 1);
            }
            else{
                _dataBlock.Length = (entryIndex + 1);
            }
            _dataBlock.Values[_dataBlock.GetRawIndex(entryIndex)] = dataEntry;
        }

        /// <summary>
        /// Assumes row lies inside the run found for it. The slot is the run's ArrayIndex plus the
        /// row's offset: a run at row 10 with ArrayIndex 40 gives 43 for row 13.
        /// </summary>
        internal int GetArrayIndex(int row)
        {
            var entry = _dataBlock.Values[GetDataEntryRawIndex(row)];
            return entry.ArrayIndex + row - entry.RowIndex;
        }

        /// <summary>
        /// Binary search for the raw slot of the last run starting at or before row; that run may
        /// end before row, so callers still compare row with its length. The tail is searched when
        /// it is non-empty and row is at or past its first run, otherwise the head.
        /// </summary>
        internal int GetDataEntryRawIndex(int row)
        {
            var dataStore = _dataBlock.Values;
            int low = _dataBlock.HeadLength + _dataBlock.EmptyLength;
            int high = dataStore.Length - 1;
            if (low > high || row < dataStore[low].RowIndex)
            {
                low = 0;
                high = _dataBlock.HeadLength - 1;
            }

            for (;;)
            {
                // Rounding the midpoint up keeps low = middle from repeating forever. Example:
                // head runs at rows 0, 5 and 20 and row 7: middle 1 (5 ≤ 7) sets low 1, middle 2
                // (20 > 7) sets high 1, then middle 1 with middle ≥ high returns 1.
                int middle = (low + high + 1) >> 1;
                if (row < dataStore[middle].RowIndex)
                {
                    high = middle - 1;
                }
                else
                {
                    if (middle >= high)
                    {
                        return middle;
                    }
                    low = middle;
                }
            }
        }

        /// <summary>
        /// Records on each closed DataHeap type which DataType its storage carries, and flags the
        /// object, FormulaData and string heaps, whose elements can hold references, with
        /// RequireResetData. The static constructor runs before the first ColumnData is made, so
        /// these settings are in place before any value is stored.
        /// </summary>
        static ColumnData()
        {
            DataHeap<object>.RequireResetData = true;
            DataHeap<object>.StorageDataType = DataType.Object;
            DataHeap<decimal>.StorageDataType = DataType.Decimal;
            DataHeap<double>.StorageDataType = DataType.Double;
            DataHeap<int>.StorageDataType = DataType.Int32;
            DataHeap<short>.StorageDataType = DataType.Int16;
            DataHeap<byte>.StorageDataType = DataType.Byte;
            DataHeap<FormulaData>.StorageDataType = DataType.Formula;
            DataHeap<FormulaData>.RequireResetData = true;
            DataHeap<string>.RequireResetData = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnData"/> class.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="columnIndex">Index of the column.</param>
        public ColumnData(WorksheetBase worksheet, int columnIndex)
        {
            _worksheet = worksheet;
            ColumnIndex = columnIndex;
            Initialize();
        }

        /// <summary>
        /// Empties the column: only the leading empty entry is left and the heaps are dropped.
        /// </summary>
        internal void Initialize()
        {
            // HeadLength 1 with no gap makes the leading entry the whole array. The heaps are set
            // to default without their slots being released first; Dispose is what releases string
            // ids and formula expressions.
            _dataBlock = new ChimeraArray<DataEntry> { Values = (DataEntry[])DefaultDataEntries.Clone(), HeadLength = 1, EmptyLength = 0 };
            _decimalHeap = default;
            _doubleHeap = default;
            _intHeap = default;
            _shortHeap = default;
            _byteHeap = default;
            _objectHeap = default;
            _formulaDataHeap = default;
        }

        /// <summary>
        /// Lists in order the storage type for each data type; several types share one kind of
        /// heap, grouped by the inline comments, such as the four runs of Byte.
        /// </summary>
        private static DataType[] StorageDataTypes = new DataType[]
        {
            DataType.Empty, DataType.Object,
            DataType.Byte,  DataType.Byte, DataType.Byte, DataType.Byte, // byte (4)
            DataType.Int16, DataType.Int16, // short(2)
            DataType.Int32, DataType.Int32, DataType.Int32,  //int(3)
            DataType.Double, DataType.Double, DataType.Double, DataType.Decimal, DataType.Double, //double(5)
            DataType.Double, // double
            DataType.Int16, // short
            DataType.Int32, // int
            DataType.Formula, // formula
        };

        /// <summary>
        /// Returns the heap slot for row's value of dataType, reshaping runs as needed.
        /// removeComplete asks for the old value's references to be dropped in a same-type slot, or
        /// the row to be fully cleared under another type; resetOldValues goes on to
        /// ClearReferences and ExpandRight. Example with an Int32 run at rows 10..12 and ArrayIndex
        /// 40: row 12 gives 42, row 13 grows the run to length 4 and gives 43, and row 15 starts a
        /// new run after it.
        /// </summary>
        internal int PrepareMemorySpaceToStorage<T>(int row, DataType dataType, ref DataHeap<T> dataHeap, bool removeComplete, bool resetOldValues)
        {
            int entryRawIndex, newEntryRawIndex;
            DataEntry entry;
            for (;;)
            {
                entryRawIndex = GetDataEntryRawIndex(row);
                entry = _dataBlock.Values[entryRawIndex];        // dataBlock read

                int offset = row - entry.RowIndex;
                if (entry.DataType == dataType)
                {
                    // The row already holds a value of this type, so its slot is reused.
                    if (offset < entry.Length)
                    {
                        if (removeComplete)
                            entry.ClearReferences(this, row, 1, resetOldValues);
                        return entry.ArrayIndex + offset;     // dataBlock read
                    }
                    // expand in cases of adding value to end of, when  'offset' value is equal to 'length'.
                    if (offset == entry.Length)
                    {
                        // ExpandRight runs on the array element, not the local copy, so the stored
                        // run grows; it returns the run's first heap slot, to which offset is
                        // added.
                        return _dataBlock.Values[entryRawIndex].ExpandRight(this, ref dataHeap, offset + 1, resetOldValues) + offset;
                    }
                    // Rows lie between the run's end and row, so a new one-row run is inserted
                    // right after it.
                    return CreateNewDataEntry(ref dataHeap, _dataBlock.GetEntryIndex(entryRawIndex) + 1, dataType, row, 1);
                }
                else
                {
                    if (offset < entry.Length)
                    {
                        // Another type covers row: the row is cleared and the lookup repeats,
                        // because the clear can split or remove runs. removeComplete is turned off
                        // since the row's old content is already gone.
                        Clear(row, 1, entryRawIndex, removeComplete);
                        removeComplete = false;
                        continue;
                    }
                }
                break;
            }

            // Row lies past the run found, before the next run or after the last. A next run of
            // the same type that starts at row + 1 is grown upward by one row, and ExpandLeft
            // returns the slot of its new first row.
            var nextRawIndex = _dataBlock.GetNextRawIndex(entryRawIndex);
            if(nextRawIndex < _dataBlock.Values.Length && dataType == _dataBlock.Values[nextRawIndex].DataType && row + 1 == _dataBlock.Values[nextRawIndex].RowIndex)
            {
                return _dataBlock.Values[nextRawIndex].ExpandLeft(this, ref dataHeap, 1);
            }

            // If we fail the inline version: fall into the normal path. 
            return CreateNewDataEntry(ref dataHeap, _dataBlock.GetEntryIndex(entryRawIndex) + 1, dataType, row, 1);
        }

        /// <summary>
        /// The steps of the overload above, but the search starts at a raw slot the caller already
        /// holds, and old values are always reset. After a clear the slot is looked up again by
        /// row, since the clear may have moved runs.
        /// </summary>
        internal int PrepareMemorySpaceToStorage<T>(int row, int entryRawIndex, DataType dataType, ref DataHeap<T> dataHeap, bool removeComplete)
        {
            DataEntry entry;
            int offset;

            for (;;)
            {
                entry = _dataBlock.Values[entryRawIndex];     // dataBlock read
                offset = row - entry.RowIndex;

                if (entry.DataType == dataType)
                {
                    if (offset < entry.Length)
                    {
                        if (removeComplete)
                            entry.ClearReferences(this, row, 1, true);
                        return entry.ArrayIndex + offset;
                    }
                    // expand in cases of adding value to end of, when  'offset' value is equal to 'length'.
                    // ex) offset 0,1,2, length 3; offset(3) == length(3) : expand right
                    if (offset == entry.Length)
                    {
                        return _dataBlock.Values[entryRawIndex].ExpandRight(this, ref dataHeap, offset + 1, true) + offset;
                    }
                    return CreateNewDataEntry(ref dataHeap, _dataBlock.GetEntryIndex(entryRawIndex) + 1, dataType, row, 1);
                }
                else
                {
                    if (offset < entry.Length)
                    {
                        Clear(row, 1, entryRawIndex, removeComplete);
                        removeComplete = false;
                        entryRawIndex = GetDataEntryRawIndex(row);
                        continue;
                    }
                }
                break;
            }

            // if expandRight fails, try ExpandLeft to combine entries continuously.
            var nextRawIndex = _dataBlock.GetNextRawIndex(entryRawIndex);
            if (nextRawIndex < _dataBlock.Values.Length && dataType == _dataBlock.Values[nextRawIndex].DataType && row + 1 == _dataBlock.Values[nextRawIndex].RowIndex)
            {
                return _dataBlock.Values[nextRawIndex].ExpandLeft(this, ref dataHeap, 1);
            }

            // If we fail the inline version: fall into the normal path.
            return CreateNewDataEntry(ref dataHeap, _dataBlock.GetEntryIndex(entryRawIndex) + 1, dataType, row, 1);
        }

        /// <summary>
        /// Range version: returns the slot for the first of length rows. The slots for all rows are
        /// contiguous in the heap. A call with five arguments binds to the raw-index overload above,
        /// so range callers pass the flags.
        /// </summary>
        internal int PrepareMemorySpaceToStorage<T>(int row, int length, DataType dataType, ref DataHeap<T> dataHeap, bool removeComplete = true, bool clearReferences = true, bool resetOldValues = true)
        {
            int entryRawIndex = GetDataEntryRawIndex(row);
            DataEntry entry = _dataBlock.Values[entryRawIndex];
            int offset = row - entry.RowIndex;

            // Row lies inside a same-type run or right at its end, so that run is reused and grown
            // if the range goes past it.
            if (entry.DataType == dataType && offset <= entry.Length)
            {
                if (clearReferences)
                {
                    // Only the part of the range inside the run holds old values to release;
                    // clearLength is 0 when row is exactly at the run's end.
                    int clearLength = Math.Min(length, entry.Length - offset);
                    if (clearLength != 0)
                        entry.ClearReferences(this, row, clearLength, resetOldValues);
                }

                // Example: a run at rows 10..12 (Length 3) with row 12 and length 4 gives offset 2
                // and expandLength 3, so rows 13..15 are cleared and the run grows to length 6,
                // returning ArrayIndex + 2.
                int expandLength = offset + length - entry.Length;
                if (expandLength <= 0)
                {
                    return entry.ArrayIndex + offset;
                }

                // The rows the run will grow over may hold other runs, which are cleared first;
                // that clear can move runs, so the run is found again by row before ExpandRight.
                Clear(entry.BottomRow, expandLength, removeComplete);
                return _dataBlock.Values[GetDataEntryRawIndex(row)].ExpandRight(this, ref dataHeap, entry.Length + expandLength, resetOldValues) + offset;
            }

            int nextRawIndex = 0;
            // Row is past the run found, so the rows from row up to the next run are covered by no
            // run.
            if (offset >= entry.Length)
            {
                nextRawIndex = _dataBlock.GetNextRawIndex(entryRawIndex);
                // If the range ends inside the next run of the same type, that run grows upward
                // over the uncovered rows. Example: a next run at rows 15..24 with row 12 and
                // length 5: rows 15 and 16 overlap and have their references released, and
                // ExpandLeft(3) makes the run start at row 12 and returns row 12's slot.
                if (nextRawIndex < _dataBlock.Values.Length && _dataBlock.Values[nextRawIndex].DataType == dataType
                    && row + length >= _dataBlock.Values[nextRawIndex].RowIndex && row + length <= _dataBlock.Values[nextRawIndex].BottomRow)
                {
                    if (clearReferences)
                    {
                        int overlapLength = row + length - _dataBlock.Values[nextRawIndex].RowIndex;
                        if (overlapLength != 0)
                            _dataBlock.Values[nextRawIndex].ClearReferences(this, _dataBlock.Values[nextRawIndex].RowIndex, overlapLength, true);
                    }
                    return _dataBlock.Values[nextRawIndex].ExpandLeft(this, ref dataHeap, _dataBlock.Values[nextRawIndex].RowIndex - row);
                }

                // The range fits wholly before the next run, or no run follows, so a new run of
                // length rows goes after the one found.
                if (nextRawIndex >= _dataBlock.Values.Length || row + length <= _dataBlock.Values[nextRawIndex].RowIndex)
                {
                    return CreateNewDataEntry(ref dataHeap, _dataBlock.GetEntryIndex(entryRawIndex) + 1, dataType, row, length);
                }
            }

            // Any other layout, such as another type under row or a range reaching into a run it
            // cannot merge with, clears the whole range and retries. The retry passes false for
            // removeComplete and clearReferences because the rows now hold nothing to release.
            Clear(row, length, removeComplete);
            return PrepareMemorySpaceToStorage(row, length, dataType, ref dataHeap, false, false, true);
        }

        /// <summary>
        /// Inserts a zero-length run at rowIndex and grows it to length with ExpandRight, which
        /// reserves the heap slots; the run's first slot is returned.
        /// </summary>
        private int CreateNewDataEntry<T>(ref DataHeap<T> dataRange, int entryIndex, DataType dataType, int rowIndex, int length)
        {
            CreateNewDataEntry(entryIndex, new DataEntry(dataType, rowIndex));
            return _dataBlock.Values[_dataBlock.GetRawIndex(entryIndex)].ExpandRight(this, ref dataRange, length, true);
        }

        /// <summary>
        /// Remove the data from start row to specified length.
        /// </summary>
        /// <param name="removeComplete">if  set to <c>true</c> [remove complete].</param>
        /// <returns></returns>
        internal bool Clear(int row, int length, bool removeComplete)
        {
            // A one-slot array holds only the leading entry, so there is nothing to clear and
            // false is returned.
            if (_dataBlock.Values.Length != 1)
            {
                var calcEngine = _worksheet._workbookSet._calcEngine;
                // The engine flag is saved and set so pending dynamic arrays are not processed in
                // the middle of the clear; it is switched off again only if it was off before, so
                // a nested clear leaves an outer suspension in place.
                bool suspends = calcEngine._suspendsProcessPendingDynamicArray;
                calcEngine._suspendsProcessPendingDynamicArray = true;
                // Spills crossing the rows are cleared at their anchors before the runs
                // themselves, and whether one was cleared starts the returned flag.
                bool resolved = ClearIntersectedSpilledRange(row, row + length - 1);
                for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
                {
                    // DataEntry.Clear may move rawIndex when it splits or removes runs, may set
                    // resolved, and returns false to end the walk.
                    if(!_dataBlock.Values[rawIndex].Clear(this, row, length, ref rawIndex, removeComplete, false, ref resolved))
                    {
                        break;
                    }
                }
                if (!suspends)
                {
                    calcEngine._suspendsProcessPendingDynamicArray = false;
                }

                return resolved;
            }
            return false;
        }

        /// <summary>
        /// Clears every spill that has a spilled cell (not its anchor) in rows row..row2 of this
        /// column: the anchor's spill is removed and the anchor is reset, so it spills again (or
        /// reports the spill error) when it is calculated. Returns whether a spill was cleared, in
        /// which case raw indexes of this column may have changed. With collectColumnData columns
        /// the spill leaves empty go back to the pool; this column too, and the walk then stops.
        /// </summary>
        internal bool ClearIntersectedSpilledRange(int row, int row2, bool collectColumnData = false)
        {
            bool cleared = false;
            int rawIndex = GetDataEntryRawIndex(row);
            while (rawIndex < _dataBlock.Values.Length)
            {
                DataEntry entry = _dataBlock.Values[rawIndex];
                if (entry.RowIndex > row2)
                    break;

                if (entry.DataType == DataType.Formula)
                {
                    // Scanning starts at row or at the run's first row, whichever is later.
                    int r = Math.Max(row, entry.RowIndex);
                    // The scan stops at the first spilled cell whose spill was cleared, leaving r
                    // on that row; otherwise r runs past the run's end or past row2.
                    for (; r < entry.BottomRow && r <= row2; r++)
                    {
                        ref FormulaData cell = ref _formulaDataHeap.Values[entry.ArrayIndex + r - entry.RowIndex];
                        if (cell.IsSpilledCell && ClearSpillOfCell(r, ref cell, false, collectColumnData))
                            break;
                    }

                    // r still inside both bounds means the scan broke on a cleared spill, which
                    // can have reshaped this column's runs.
                    if (r < entry.BottomRow && r <= row2)
                    {
                        // The block changed: the walk goes on from the row after the cleared cell.
                        cleared = true;
                        // A cleared cell on row2 leaves no rows to scan; otherwise the walk
                        // resumes at the next row with a fresh lookup.
                        if (_worksheet == null || r == row2)
                            break;
                        row = r + 1;
                        rawIndex = GetDataEntryRawIndex(row);
                        continue;
                    }
                }

                rawIndex = _dataBlock.GetNextRawIndex(rawIndex);
            }

            return cleared;
        }

        /// <summary>
        /// Clears the spill that crosses row from above in this formula entry: the cell at row is
        /// a spilled cell whose anchor lies on an earlier row. rawIndex is looked up again when it
        /// was cleared.
        /// </summary>
        internal bool ClearIntersectedSpilledRange(int row, ref int rawIndex, ref DataEntry entry)
        {
            ref FormulaData cell = ref _formulaDataHeap.Values[entry.ArrayIndex + row - entry.RowIndex];
            if (!cell.IsSpilledCell || !ClearSpillOfCell(row, ref cell, true, false))
                return false;
            // The spill clear can move runs, so the caller's raw index is found again by row.
            rawIndex = GetDataEntryRawIndex(row);
            return true;
        }

        /// <summary>
        /// Finds the anchor of the spilled cell at row of this column (the actual formula of the
        /// same expression range whose spill covers the cell) and clears its spill. With
        /// fromAboveOnly an anchor on the same row is left alone.
        /// </summary>
        private bool ClearSpillOfCell(int row, ref FormulaData cell, bool fromAboveOnly, bool collectColumnData)
        {
            int exprRangeIndex = cell._exprRangeIndex;
            ref ExpressionRange exprRange = ref _worksheet._workbookSet._calcEngine._expressionRanges[exprRangeIndex];
            // The expression range's container gives the column of the formula that owns the
            // spill, if any.
            ColumnData anchorColumnData = exprRange.Container?.ColumnData;
            // The checks below treat a spill as reaching right from its anchor, so an anchor on
            // another worksheet or in a column right of this one cannot cover this cell.
            if (anchorColumnData == null || anchorColumnData._worksheet != _worksheet || anchorColumnData.ColumnIndex > ColumnIndex)
                return false;

            // Scans upward from row, or from the range's last row if that is above it, down to its
            // first row for the nearest anchor whose spill reaches this cell: anchorRow + RowDelta
            // is taken as the last row reached and the anchor column + ColumnDelta as the last
            // column. Example: an anchor at row 5 of column 2 with deltas 3 and 1 reaches rows
            // 5..8 of columns 2..3, covering row 7 of column 3.
            for (int anchorRow = Math.Min(row, exprRange._endRow); anchorRow >= exprRange._startRow; anchorRow--)
            {
                ref FormulaData anchor = ref anchorColumnData.TryGetFormulaDataRef(anchorRow, out bool found);
                if (found && anchor.IsActualFormula() && anchor._exprRangeIndex == exprRangeIndex
                    && anchor._valueType == FormulaData.ValueType.SpilledArray && anchor.ArrayReference != null
                    && anchorRow + anchor.ArrayReference.RowDelta >= row
                    && anchorColumnData.ColumnIndex + anchor.ArrayReference.ColumnDelta >= ColumnIndex)
                {
                    // With fromAboveOnly, an anchor on the cell's own row is left alone.
                    if (fromAboveOnly && anchorRow == row)
                        return false;
                    // Passing true for clearFirstSpilledColumn resets the anchor's own value as
                    // well.
                    anchorColumnData.ClearSpilledRange(anchorRow, ref anchor, true, collectColumnData);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes room for count rows at index: the entries from index on move down, the formulas'
        /// expression ranges with them (DataEntry.MoveDown). An entry across index is split there
        /// first, and so is the expression range of a formula across it, as ExpressionRange.Remove
        /// splits one (the lower part goes to the untouched node). Spills across index are cleared
        /// by the caller before (WorksheetDataStorage.ClearIntersectedSpilledRange).
        /// </summary>
        internal void InsertRows(int index, int count)
        {
            int rawIndex = GetDataEntryRawIndex(index);
            DataEntry entry = _dataBlock.Values[rawIndex];
            // Index falls strictly inside a run, which must be split there.
            if (entry.RowIndex < index && index < entry.BottomRow)
            {
                int offset = index - entry.RowIndex;
                if (entry.DataType == DataType.Formula)
                {
                    ref FormulaData formulaData = ref _formulaDataHeap.Values[entry.ArrayIndex + offset];
                    if (formulaData.IsActualFormula())
                    {
                        var calcEngine = _worksheet._workbookSet._calcEngine;
                        int exprRangeIndex = formulaData._exprRangeIndex;
                        ref ExpressionRange exprRange = ref calcEngine._expressionRanges[exprRangeIndex];
                        // The formula's expression range is split only when it also spans index;
                        // the part from index on gets its own range, which is added to the
                        // engine's untouched node.
                        if (exprRange._startRow < index && index <= exprRange._endRow)
                        {
                            int lowerIndex = exprRange.SplitEnd(calcEngine, exprRangeIndex, index, index - 1, rawIndex);
                            calcEngine._untouchedCalcNode.AddNewExpressionRange(lowerIndex);
                        }
                    }
                }

                int entryIndex = _dataBlock.GetEntryIndex(rawIndex);
                // The split copies no data: the upper run keeps offset rows and the new run starts
                // at index with ArrayIndex + offset, on the same heap slots. Example: a run at
                // rows 10..19 with ArrayIndex 100 and 3 rows inserted at 14 leaves rows 10..13 and
                // a new run at row 14 with ArrayIndex 104 and length 6, which then moves to rows
                // 17..22.
                _dataBlock.Values[rawIndex].Length = offset;
                CreateNewDataEntry(entryIndex + 1, new DataEntry(entry.DataType, index, entry.ArrayIndex + offset, entry.Length - offset));
                rawIndex = _dataBlock.GetRawIndex(entryIndex + 1);
            }
            else if (entry.RowIndex < index || rawIndex == 0)
            {
                // The entry ends above index, or it is the leading empty entry, which stays at row 0.
                rawIndex = _dataBlock.GetNextRawIndex(rawIndex);
            }

            // Every run from this slot on moves down by count, taking its formulas' expression
            // ranges along.
            for (; rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
            {
                _dataBlock.Values[rawIndex].MoveDown(count, this);
            }
            // Runs have moved, so ResetCache is called once the shift is done.
            ResetCache();
        }

        /// <summary>
        /// Removes rows row..row + count - 1: they are cleared (their formulas leave their
        /// expression ranges), then the entries below move up by count.
        /// </summary>
        internal void DeleteRows(int row, int count)
        {
            // The rows are cleared while still in place, with removeComplete, before any run
            // moves.
            Clear(row, count, true);
            int rawIndex = GetDataEntryRawIndex(row);
            for (; rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
            {
                // Runs starting at or below row + count move up by count through a negative
                // MoveDown; the leading entry at raw 0 stays at row 0, and a run starting above
                // row keeps its place. Example: deleting 3 rows at row 10 moves a run at row 20 to
                // row 17.
                if (rawIndex != 0 && _dataBlock.Values[rawIndex].RowIndex >= row + count)
                    _dataBlock.Values[rawIndex].MoveDown(-count, this);
            }
            ResetCache();
        }

        /// <summary>
        /// Clears, in rows row..row2, the formula cells whose formula holds an aggregate function
        /// (SUBTOTAL, AGGREGATE), so a walk that does not allow them skips them. It runs on the
        /// standalone column a bound sheet's walk reads (GetDataBindingColumnData): the cells only
        /// leave this copy's storage, nothing is released (the expression ranges are the sheet's).
        /// </summary>
        internal void Clear_SubTotal_Agg_Formula_Cells(int row, int row2)
        {
            var exprRanges = _worksheet._workbookSet._calcEngine._expressionRanges;
            int rawIndex = GetDataEntryRawIndex(row);
            while (rawIndex < _dataBlock.Values.Length)
            {
                DataEntry entry = _dataBlock.Values[rawIndex];
                if (entry.RowIndex > row2)
                    break;

                if (entry.DataType == DataType.Formula && entry.BottomRow > row)
                {
                    // EndRowIndex is used as the run's last row, inclusive, so end is the last row
                    // where the run and the range overlap.
                    int r = Math.Max(row, entry.RowIndex), end = Math.Min(row2, entry.EndRowIndex);
                    for (; r <= end; r++)
                    {
                        ref FormulaData formulaData = ref _formulaDataHeap.Values[entry.ArrayIndex + r - entry.RowIndex];
                        // Stops at the first cell whose actual formula's expression contains an
                        // aggregate function.
                        if (formulaData.IsActualFormula() && exprRanges[formulaData._exprRangeIndex].Expression.ContainsAggregateFunction())
                            break;
                    }

                    if (r <= end)
                    {
                        bool resolved = false;
                        // Clears that one cell with removeComplete false; the clear can reshape
                        // runs, so the walk restarts from a fresh lookup at the next row.
                        _dataBlock.Values[rawIndex].Clear(this, r, 1, ref rawIndex, false, false, ref resolved);
                        if (r == row2)
                            break;
                        row = r + 1;
                        rawIndex = GetDataEntryRawIndex(row);
                        continue;
                    }
                }

                rawIndex = _dataBlock.GetNextRawIndex(rawIndex);
            }
            ResetCache();
        }

        /// <summary>
        /// Returns the spill's row count when a multi-cell spill is cleared, and 1 in every other
        /// case.
        /// </summary>
        internal int ClearSpilledRange(int row, ref FormulaData formulaData, bool clearFirstSpilledColumn, bool collectColumnData)
        {
            int column = ColumnIndex;
            int numCols;
            if (formulaData._valueType == FormulaData.ValueType.SpilledArray)
            {
                var range = formulaData.ArrayReference;
                int rows = range.RowCount;
                numCols = range.ColumnCount;
                // A 1x1 spill has no cells beyond its anchor, so only the anchor's value is reset.
                if (rows != 1 || numCols != 1)
                {
                    // The rectangle is inclusive: a 3-row, 2-column spill anchored at row 4 of
                    // column 1 covers rows 4..6 and columns 1..2.
                    int bottomRow = row + rows - 1;
                    int rightColumn = column + numCols - 1;
                    int exprRangeIndex = formulaData._exprRangeIndex;

                    var worksheet = _worksheet;
                    var workbookSet = worksheet._workbookSet;
                    var calcEngine = workbookSet._calcEngine;
                    
                    // Dependents are told about the spill area only if the formula has been
                    // calculated.
                    if((formulaData._flags & FormulaData.FormulaDataFlags.Calculated) != 0)
                    {
                        calcEngine.RequestNotifyDependencySpilledArray(
                            worksheet, row, column, bottomRow, rightColumn,
                            true, false, formulaData._flags, exprRangeIndex);
                    }

                    if (clearFirstSpilledColumn)
                    {
                        formulaData.ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);
                    }

                    // The storage-level clear covers the whole rectangle across columns, not only
                    // this column.
                    worksheet._dataStorage.ClearSpilledArray(row, column, bottomRow, rightColumn, exprRangeIndex, clearFirstSpilledColumn, false, collectColumnData);

                    ref var state = ref calcEngine._expressionRanges[exprRangeIndex].State;
                    // The expression range is marked as no longer holding a calculated value.
                    state &= ~ExpressionRangeState.HasCalculatedValue;

                    // Value-change tracking and the attached UI manager are both given the whole
                    // cleared rectangle.
                    if (workbookSet.IsTrackingCellValueChanges() && (workbookSet.DefaultBehaviors & Behaviors.ReportAllCellValueChanges) != 0) { workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, column, bottomRow, rightColumn); }
                    if (workbookSet._isUIManagerAttached) { workbookSet._uiManager.AppendDataChanged(worksheet, row, column, bottomRow, rightColumn, GrapeCity.Spreadsheet.UI.ActionCategory.Data); }

                    return rows;
                }
                else
                {
                    formulaData.ResetEvaluatedValue(FormulaData.FormulaDataFlags.None);
                }
            }
            else
            {
                // Not a spill: only the IsArray flag is dropped and the value stays.
                formulaData._flags &= ~FormulaData.FormulaDataFlags.IsArray;
            }
            return 1;
        }

        /// <summary>
        /// Clears, in rows row..row + length - 1, the spilled values of expression range
        /// exprRangeIndex, and returns whether any cell reported a dynamic-array overflow. Formula
        /// runs do the work in DataEntry.ClearSpilledArrayValues; other runs are stepped over by
        /// moving row to their end.
        /// </summary>
        internal bool ClearSpilledArrayValues(int row, int length, int exprRangeIndex)
        {
            if (_dataBlock.Values.Length != 1)
            {
                bool isDynamicArrayOverflow = false;

                var dataStore = _dataBlock.Values;
                int endRow = row + length;
                int rawIndex = GetDataEntryRawIndex(row);
                while (rawIndex < dataStore.Length)
                {
                    if (dataStore[rawIndex].DataType == DataType.Formula)
                    {
                        bool isDynamicArrayOverflowCell;
                        // A false result ends the walk, returning this cell's overflow together
                        // with any found earlier.
                        if(!dataStore[rawIndex].ClearSpilledArrayValues(this, row, length, exprRangeIndex, ref rawIndex, out isDynamicArrayOverflowCell))
                        {
                            return isDynamicArrayOverflowCell || isDynamicArrayOverflow;
                        }
                        else
                        {
                            if(isDynamicArrayOverflowCell)
                            {
                                isDynamicArrayOverflow = true;
                            }

                            // A negative rawIndex is the complement of the slot to resume at, set
                            // when runs were reshaped; the array is reloaded because it may have
                            // been replaced, and the range is recomputed from that run's first row
                            // to the same end row.
                            if(rawIndex < 0)
                            {
                                rawIndex = ~rawIndex;
                                dataStore = _dataBlock.Values;
                                row = dataStore[rawIndex].RowIndex;
                                length = endRow - row;
                                continue;
                            }                                
                        }
                    }
                    else
                    {
                        row = dataStore[rawIndex].BottomRow;
                        length = endRow - row;
                    }
                    rawIndex = _dataBlock.GetNextRawIndex(rawIndex);
                }

                return isDynamicArrayOverflow;
            }

            return false;
        }

        /// <summary>
        /// Clears rows row..row + length - 1 as the flags ask: values with formulas clears
        /// everything, values alone clears non-formula runs and leaves formula runs, and without
        /// values each formula is replaced by its current value. keepSpillCells keeps spills intact
        /// and keeps spilled cells' values.
        /// </summary>
        internal bool Clear(int row, int length, bool values, bool formulas, bool keepSpillCells = false)
        {
            if (values)
            {
                if (formulas)
                {
                    return Clear(row, length, true);
                }
                else
                {
                    var dataStore = _dataBlock.Values;
                    int endRow = row + length;
                    bool resolved = false;
                    for (int rawIndex = GetDataEntryRawIndex(row); rawIndex < dataStore.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
                    {
                        // Formula runs are left in place by moving row to their end and shortening
                        // length to match.
                        if(dataStore[rawIndex].DataType != DataType.Formula)
                        {
                            if(!dataStore[rawIndex].Clear(this, row, length, ref rawIndex, true, false, ref resolved))
                            {
                                return resolved;
                            }
                        }
                        else
                        {
                            row = dataStore[rawIndex].BottomRow;
                            length = endRow - row;
                        }
                    }
                    return resolved;
                }
            }

            if (_dataBlock.Values.Length != 1)
            {
                var calcEngine = _worksheet._workbookSet._calcEngine;
                bool suspends = calcEngine._suspendsProcessPendingDynamicArray;
                calcEngine._suspendsProcessPendingDynamicArray = true;                
                // Whether the engine runs with dynamic arrays decides, below, whether spilled
                // cells keep their values.
                bool calcDynamicArray = (calcEngine.CalcFeatures & CalcFeatures.DynamicArray) != 0;

                if(!keepSpillCells)
                {
                    ClearIntersectedSpilledRange(row, row + length - 1);
                }

                bool resolved = false;
                int endRow = row + length;

                // Buffer that ClearFormulaOnly fills with the cleared cells' formula data, one
                // entry per row; it starts empty and is passed by ref so ClearFormulaOnly can
                // supply the array.
                FormulaData[] formulaStorage = Array.Empty<FormulaData>();

                for (;;)
                {
                    var dataStore = _dataBlock.Values;
                    int rawIndex = GetDataEntryRawIndex(row);
                    // The run found may end before row; the walk then starts at the next one.
                    if(rawIndex < dataStore.Length && dataStore[rawIndex].BottomRow <= row)
                    {
                        rawIndex = _dataBlock.GetNextRawIndex(rawIndex);
                    }

                    bool restart = false;
                    for (; rawIndex < dataStore.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
                    {
                        if(dataStore[rawIndex].DataType == DataType.Formula)
                        {
                            resolved = true;

                            // bottomIndex caps the write-back at the run's end or the range's end,
                            // whichever comes first.
                            int bottomIndex = Math.Min(dataStore[rawIndex].BottomRow, endRow);
                            int length2;
                            // ClearFormulaOnly removes the formulas from the run and can advance
                            // row and move rawIndex; a false result ends the walk.
                            if(!dataStore[rawIndex].ClearFormulaOnly(this, ref row, length, ref rawIndex, ref formulaStorage, out length2))
                            {
                                break;
                            }

                            int index2 = 0;
                            // Writes each saved value back as a plain value. Under dynamic arrays
                            // a spilled cell, which is not an actual formula, is dropped unless
                            // keepSpillCells is set; an anchor holding a spilled array keeps the
                            // array's first value, and one whose spill failed gets the
                            // DynamicFormula error. Value types not listed leave the row empty.
                            for (; row < bottomIndex; ++row, ++index2)
                            {
                                switch (formulaStorage[index2]._valueType)
                                {
                                    case FormulaData.ValueType.Zero:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, 0d);
                                        }
                                        break;
                                    case FormulaData.ValueType.Number:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, formulaStorage[index2].Value);
                                        }
                                        break;
                                    case FormulaData.ValueType.Logical:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, formulaStorage[index2].Boolean);
                                        }
                                        break;
                                    case FormulaData.ValueType.Error:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, formulaStorage[index2].Error);
                                        }
                                        break;
                                    case FormulaData.ValueType.Text:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, formulaStorage[index2].TextValue);
                                        }
                                        break;
                                    case FormulaData.ValueType.Object:
                                        if (!calcDynamicArray || keepSpillCells || formulaStorage[index2].IsActualFormula())
                                        {
                                            SetValue(row, formulaStorage[index2].Obj);
                                        }
                                        break;
                                    case FormulaData.ValueType.SpilledArray:
                                        SetValue(row, formulaStorage[index2].ArrayReference.FirstValue.GetValue());
                                        break;
                                    case FormulaData.ValueType.SpilledArrayError:
                                        SetValue(row, CalcError.DynamicFormula);
                                        break;
                                }
                            }
                            // SetValue reshapes runs, so the walk restarts from a fresh lookup at
                            // the current row with the remaining length.
                            length = endRow - row;
                            restart = true;
                            break;
                        }
                        else
                        {
                            row = dataStore[rawIndex].BottomRow;
                            length = endRow - row;
                        }
                    }

                    if (restart)
                    {
                        continue;
                    }

                    // Reached only when the walk ends without a restart, so the engine flag is
                    // restored once.
                    if (!suspends)
                    {
                        calcEngine._suspendsProcessPendingDynamicArray = false;
                    }

                    break;
                }

                return resolved;
            }

            return false;
        }

        // clear all columns when clearing a worksheet  
        internal void ReleaseInternedStrings()
        {
            var dataStore = _dataBlock.Values;
            var array = _intHeap.Values;
            var sharedStrings = _worksheet._workbook._sharedStrings;

            // Calls ClearReferences with reset over each run's full row span, from the leading
            // entry on.
            for (int rawIndex = GetDataEntryRawIndex(0); rawIndex < dataStore.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
            {
                dataStore[rawIndex].ClearReferences(this, dataStore[rawIndex].RowIndex, dataStore[rawIndex].Length, true);
            }
        }

        /// <summary>
        /// The walk of the public Clear, started at a raw slot the caller already found. Spills are
        /// cleared only when the engine's dynamic-array feature is on, and the slot is looked up
        /// again if one was cleared.
        /// </summary>
        private void Clear(int row, int length, int entryRawIndex, bool removeComplete)
        {
            CalculationEngine calcEngine = _worksheet._workbookSet._calcEngine;
            bool suspends;
            if ((calcEngine._CalcFeatures & _CalcFeatures.DynamicArray) != 0)
            {
                suspends = calcEngine._suspendsProcessPendingDynamicArray;
                calcEngine._suspendsProcessPendingDynamicArray = true;
                if(ClearIntersectedSpilledRange(row, row + length - 1))
                {
                    entryRawIndex = GetDataEntryRawIndex(row);
                }
            }
            else
            {
                // With the feature off, suspends is taken as true so the flag is left untouched at
                // the end.
                suspends = true;
            }

            bool resolved = false;
            for (; entryRawIndex < _dataBlock.Values.Length; entryRawIndex = _dataBlock.GetNextRawIndex(entryRawIndex))
            {
                if (!_dataBlock.Values[entryRawIndex].Clear(this, row, length, ref entryRawIndex, removeComplete, false, ref resolved))
                {
                    break;
                }
            }

            if(!suspends)
            {
                calcEngine._suspendsProcessPendingDynamicArray = false;
            }
        }

        internal void Dispose()
        {
            // Starts after the leading entry: raw slot 1 when the head holds more runs, otherwise
            // the first tail slot, which is EmptyLength + 1 because the head is then only the
            // leading entry.
            for (int rawIndex = _dataBlock.HeadLength != 1 ? 1 : _dataBlock.EmptyLength + 1; rawIndex < _dataBlock.Values.Length; rawIndex = _dataBlock.GetNextRawIndex(rawIndex))
            {
                switch (_dataBlock.Values[rawIndex].DataType)
                {
                    case DataType.String:
                        int[] array = _intHeap.Values;
                        SharedStringTable sharedStrings = _worksheet._workbook._sharedStrings;
                        int arrayIndex = _dataBlock.Values[rawIndex].ArrayIndex;
                        for (int endIndex = arrayIndex + _dataBlock.Values[rawIndex].Length; arrayIndex < endIndex; arrayIndex++)
                        {
                            // String runs hold ids in the int heap: a non-negative id is a plain
                            // string and a negative one is the complement of a rich-text id, as
                            // the setters store them. Each cell's id is removed from its table,
                            // once per cell.
                            int stringId = array[arrayIndex];
                            if (stringId >= 0)
                            {
                                sharedStrings._stringStorage.Remove(stringId);
                            }
                            else
                            {
                                sharedStrings._richTextStorage.Remove(~stringId);
                            }
                        }
                        break;
                    case DataType.Formula:
                    {
                        WorkbookSet workbookSet = _worksheet._workbookSet;
                        FormulaData[] values = _formulaDataHeap.Values;
                        int rowIndex;
                        int row = rowIndex = _dataBlock.Values[rawIndex].RowIndex;
                        int startIndex = _dataBlock.Values[rawIndex].ArrayIndex;
                        int index = startIndex + _dataBlock.Values[rawIndex].Length;
                        while (startIndex < index)
                        {
                            // Only actual formulas have an expression to dispose, each with its
                            // own row; other cells of the run are skipped.
                            if (values[startIndex].IsActualFormula())
                            {
                                values[startIndex].DisposeExpression(workbookSet, rowIndex);
                            }
                            startIndex++;
                            rowIndex++;
                        }
                        break;
                    }
                    default:
                        break;
                }
            }
        }

        #region Set value of typed columns - all these methods removes formula.
        /// <summary>
        /// One-row setters bind to the first overload with removeComplete and resetOldValues true,
        /// so a formula or other value at the row is removed before the new one is written.
        /// </summary>
        public void SetValue(int row, byte value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Byte, ref _byteHeap, true, true);
            _byteHeap.Values[arrayIndex] = value;
        }
        /// <summary>
        /// Range setters take row..row2 inclusive, so length is row2 - row + 1, and they fill one
        /// contiguous block of heap slots.
        /// </summary>
        public void SetValue(int row, int row2, byte value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Byte, ref _byteHeap, true, true, true);
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                _byteHeap.Values[arrayIndex] = value;
            }
        }

        /// <summary>
        /// The signed byte is stored as its bit pattern; the run's SByte type records how to read
        /// it back.
        /// </summary>
        public void SetValue(int row, sbyte value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.SByte, ref _byteHeap, true, true);
            _byteHeap.Values[arrayIndex] = (byte)value;
        }
        public void SetValue(int row, int row2, sbyte value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.SByte, ref _byteHeap, true, true, true);
            byte actualValue = (byte)value;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                _byteHeap.Values[arrayIndex] = actualValue;
            }
        }

        public void SetValue(int row, bool value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Boolean, ref _byteHeap, true, true);
            _byteHeap.Values[arrayIndex] = value ? TRUE_BYTE : FALSE_BYTE;
        }

        public void SetValue(int row, int row2, bool value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Boolean, ref _byteHeap, true, true, true);

            if (value)
            {
                for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
                {
                    _byteHeap.Values[arrayIndex] = TRUE_BYTE;
                }
            }
            else
            {
                // False is 0, so Array.Clear fills the whole block.
                Array.Clear(_byteHeap.Values, arrayIndex, length);
            }
        }

        /// <summary>
        /// Restores a value into a formula cell without touching its formula. Only the last run of
        /// the head is examined (slot 0 when HeadLength is 0): if its end lies past row, the
        /// formula heap slot for row gets the value flagged UndefinedValue; otherwise the value is
        /// stored as an ordinary cell.
        /// </summary>
        internal void ImportFormulaValue(int row, bool value) // To restore spilled array value
        {
            int entryIndex = _dataBlock.HeadLength == 0 ? 0 : _dataBlock.HeadLength - 1;
            var entry = _dataBlock.Values[entryIndex];  // load once
            if (entry.BottomRow > row)
            {
                entryIndex = entry.ArrayIndex + row - entry.RowIndex;
                var array = _formulaDataHeap.Values;
                array[entryIndex]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
                array[entryIndex]._valueType = FormulaData.ValueType.Logical;
                array[entryIndex].Boolean = value;
            }
            else
            {
                SetValue(row, value);
            }
        }
        public void SetValue(int row, CalcError value)
        {
            // CalcError.Null is not stored; the cell is cleared instead.
            if (value != CalcError.Null)
            {
                int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Error, ref _byteHeap, true, true);
                // The error code is stored as a byte in a run of type Error.
                _byteHeap.Values[arrayIndex] = (byte)value;
            }
            else
            {
                Clear(row, 1, true);
            }
        }
        public void SetValue(int row, int row2, CalcError value)
        {
            if (value != CalcError.Null)
            {
                int length = row2 - row + 1;
                int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Error, ref _byteHeap, true, true, true);
                byte actualValue = (byte)value;
                for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
                {
                    _byteHeap.Values[arrayIndex] = actualValue;
                }
            }
            else
            {
                Clear(row, row2 - row + 1, true);
            }
        }

        /// <summary>
        /// Error version of the import above, with the same single-run check.
        /// </summary>
        internal void ImportFormulaValue(int row, CalcError value) // To restore spilled array value
        {
            int entryIndex = _dataBlock.HeadLength == 0 ? 0 : _dataBlock.HeadLength - 1;
            var entry = _dataBlock.Values[entryIndex];  // load once
            if (entry.BottomRow > row)
            {
                entryIndex = entry.ArrayIndex + row - entry.RowIndex;
                var array = _formulaDataHeap.Values;
                array[entryIndex]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
                array[entryIndex]._valueType = FormulaData.ValueType.Error;
                array[entryIndex].Error = value;
            }
            else
            {
                SetValue(row, value);
            }
        }

        /// <summary>
        /// Object version of the import above; the fallback stores the object as a one-row range.
        /// </summary>
        internal void ImportFormulaValue(int row, object obj) // To restore spilled array value
        {
            int entryIndex = _dataBlock.HeadLength == 0 ? 0 : _dataBlock.HeadLength - 1;
            var entry = _dataBlock.Values[entryIndex];  // load once
            if (entry.BottomRow > row)
            {
                entryIndex = entry.ArrayIndex + row - entry.RowIndex;
                var array = _formulaDataHeap.Values;
                array[entryIndex]._flags = FormulaData.FormulaDataFlags.UndefinedValue;
                array[entryIndex]._valueType = FormulaData.ValueType.Object;
                array[entryIndex].Obj = obj;
            }
            else
            {
                SetObject(row, row, obj);
            }
        }

        public void SetValue(int row, short value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Int16, ref _shortHeap, true, true);
            _shortHeap.Values[arrayIndex] = value;
        }
        public void SetValue(int row, int row2, short value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Int16, ref _shortHeap, true, true, true);
            short[] values = _shortHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                values[arrayIndex] = value;
            }
        }
        /// <summary>
        /// The ushort is stored as its short bit pattern; the UInt16 run type records how to read
        /// it.
        /// </summary>
        public void SetValue(int row, ushort value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.UInt16, ref _shortHeap, true, true);
            _shortHeap.Values[arrayIndex] = (short)value;
        }
        public void SetValue(int row, int row2, ushort value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.UInt16, ref _shortHeap, true, true, true);
            short[] values = _shortHeap.Values;
            short actualValue = (short)value;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                values[arrayIndex] = actualValue;
            }
        }
        /// <summary>
        /// The char is stored as a short in a run of type Char.
        /// </summary>
        public void SetValue(int row, char value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Char, ref _shortHeap, true, true);
            _shortHeap.Values[arrayIndex] = (short)value;
        }
        public void SetValue(int row, int row2, char value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Char, ref _shortHeap, true, true, true);
            short[] values = _shortHeap.Values;
            short actualValue = (short)value;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                values[arrayIndex] = actualValue;
            }
        }

        public void SetValue(int row, int value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.Int32, ref _intHeap, true, true);
            _intHeap.Values[arrayIndex] = value;
        }
        public void SetValue(int row, int row2, int value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.Int32, ref _intHeap, true, true, true);
            int[] array = _intHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                array[arrayIndex] = value;
            }
        }
        /// <summary>
        /// The uint is stored as its int bit pattern in a UInt32 run.
        /// </summary>
        public void SetValue(int row, uint value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, DataType.UInt32, ref _intHeap, true, true);
            _intHeap.Values[arrayIndex] = (int)value;
        }
        public void SetValue(int row, int row2, uint value)
        {
            int length = row2 - row + 1;
            int arrayIndex = this.PrepareMemorySpaceToStorage(row, length, DataType.UInt32, ref _intHeap, true, true, true);
            int[] values = _intHeap.Values;
            int actualValue = (int)value;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                values[arrayIndex] = actualValue;
            }
        }
        /// <summary>
        /// Sets the text of the specified row index.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="value">The text.</param>
        public void SetValue(int row, RichText value)
        {
            // Rich-text ids are stored complemented, so they are negative and apart from plain
            // string ids; Dispose decodes them the same way.
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, DataType.String, ref _intHeap, true, true);
            int id = _worksheet._workbook._sharedStrings._richTextStorage.Intern(value);
            _intHeap.Values[arrayIndex] = ~id;
        }
        /// <summary>
        /// Sets the text of the specified row index.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="row2">The row2.</param>
        /// <param name="value">The text.</param>
        public void SetValue(int row, int row2, RichText value)
        {
            int length = row2 - row + 1;
            // The text is interned once with the range length, before the slots are prepared, and
            // the complemented id fills every slot.
            int id = ~_worksheet._workbook._sharedStrings._richTextStorage.Intern(value, length);
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, length, DataType.String, ref _intHeap, true, true, true);
            int[] array = _intHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                array[arrayIndex] = id;
            }
        }

        public void SetValue(int row, string value)
        {
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, DataType.String, ref _intHeap, true, true);
            // The plain string id is stored as is, non-negative.
            int id = _worksheet._workbook._sharedStrings._stringStorage.Intern(value);
            _intHeap.Values[arrayIndex] = id;
        }

        /// <summary>
        /// The id is already interned: its reference count grows by the number of cells before they
        /// are written.
        /// </summary>
        internal void SetText(int row, int row2, int stringId)
        {
            int length = row2 - row + 1;
            _worksheet._workbook._sharedStrings._stringStorage.IncreaseRefCount(stringId, length);
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, length, DataType.String, ref _intHeap, true, true, true);
            int[] array = _intHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                array[arrayIndex] = stringId;
            }
        }

        /// <summary>
        /// Rich-text version of SetText: the count grows by the number of cells, and the
        /// complemented id is stored.
        /// </summary>
        internal void SetRichText(int row, int row2, int stringId)
        {
            int length = row2 - row + 1;
            _worksheet._workbook._sharedStrings._richTextStorage.IncreaseRefCount(stringId, length);
            stringId = ~stringId;
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, length, DataType.String, ref _intHeap, true, true, true);
            int[] array = _intHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                array[arrayIndex] = stringId;
            }
        }

        /// <summary>
        /// Sets the text of the specified row index.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="row2">The row2.</param>
        /// <param name="value">The text.</param>
        public void SetValue(int row, int row2, string value)
        {
            int length = row2 - row + 1;
            // The string is interned once with the range length, and the same id fills every slot.
            int id = _worksheet._workbook._sharedStrings._stringStorage.Intern(value, length);
            int arrayIndex = this.PrepareMemorySpaceToStorage<int>(row, length, DataType.String, ref _intHeap, true, true, true);
            int[] array = _intHeap.Values;
            for (int end = arrayIndex + length; arrayIndex < end; arrayIndex++)
            {
                array[arrayIndex] = id;
            }
        }
        #endregion

    }
}
