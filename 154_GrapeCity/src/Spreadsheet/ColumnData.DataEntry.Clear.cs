/*
 * Clears, grows and reads the cells of one DataEntry, a run of consecutive rows of a column whose
 * values sit in consecutive slots of one typed heap, starting at ArrayIndex. There are three
 * clearing paths: formula expressions only, full clears that first release what each cell holds
 * outside its slot, and runs of spill cells of one expression range. All three end in Clear<T>,
 * which frees the heap slots and then shortens, splits or removes the entry, reporting through
 * entryRawIndex which entry the caller should continue from. Any work that reads the slots has to
 * run before Clear<T>, because it moves RowIndex, ArrayIndex and Length. The readers map a row to
 * its slot as ArrayIndex + (row - RowIndex) and decode each logical data type from the heap it
 * shares with others. GetText may first compute a formula cell through the workbook set's
 * calculation engine.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
    {
        internal partial struct DataEntry
        {
            /// <summary>
            /// Clears the formula expressions of the rows where [row, row + length) meets this
            /// entry. The removed FormulaData are copied into removedFormulaDatas, which grows when
            /// too small, and their slots then leave the heap. row is moved to RowIndex when the
            /// range starts above the entry, so the caller learns the first row actually touched.
            /// Returns false only when the range ends before the entry. When it starts past the
            /// entry's end, it returns true with a count of zero or less; for example, Length 5 and
            /// startIndex 7 give endIndex 4 and a count of -2.
            /// </summary>
            internal bool ClearFormulaOnly(ColumnData columnData, ref int row, int length, ref int entryRawIndex, ref FormulaData[] removedFormulaDatas, out int removedFormulaDataLength)
            {
                // Offsets are relative to the entry. Example: RowIndex 10, Length 5, row 12,
                // length 10 give startIndex 2 and endIndex 11, which is clipped to 4, so 3 slots
                // are removed.
                var startIndex = row - this.RowIndex;
                var endIndex = startIndex + length - 1;
                if (endIndex >= this.Length) endIndex = this.Length - 1;
                // A range that begins above the entry is cut to its first row. Example: row 8 with
                // RowIndex 10 gives startIndex -2, which becomes 0, and row is reported as 10.
                if (startIndex < 0)
                {
                    startIndex = 0;
                    row = this.RowIndex;
                }

                // The count of slots to copy and clear. The spill widening below may raise it past
                // this first value.
                removedFormulaDataLength = endIndex - startIndex + 1;
                if (removedFormulaDataLength > 0)
                {
                    // The workbook set is needed by ClearExpressionOnly; the heap array is indexed
                    // directly as ArrayIndex + offset.
                    var workbookSet = columnData._worksheet._workbookSet;
                    var formulaDatas = columnData._formulaDataHeap.Values;

                    // ii is fixed before the loop, so a count widened by a spill does not scan
                    // further cells for expressions; the widened cells are only copied and
                    // cleared.
                    for (int i = startIndex, ii = removedFormulaDataLength + startIndex; i < ii; i++)
                    {
                        var formulaIndex = this.ArrayIndex + i;
                        // Only cells for which IsActualFormula holds have their expression
                        // cleared; the other cells in range are still copied and removed.
                        if (formulaDatas[formulaIndex].IsActualFormula())
                        {
                            // A spilled-array anchor spans the cells below it within this column.
                            // The removed count is widened so those spill cells are copied and
                            // cleared along with the anchor. Example: anchor at offset i = 1 with
                            // startIndex 0 and ArrayReference.RowCount = 3 gives a length of 4 when
                            // only 2 were asked for.
                            if (formulaDatas[formulaIndex]._valueType == FormulaData.ValueType.SpilledArray)
                            {
                                var spilledArrayEndIndex = i + formulaDatas[formulaIndex].ArrayReference.RowCount;
                                var spilledArrayRemovedFormulaLength = spilledArrayEndIndex - startIndex;
                                if (spilledArrayRemovedFormulaLength > removedFormulaDataLength)
                                {
                                    removedFormulaDataLength = spilledArrayRemovedFormulaLength;
                                }
                            }

                            // ClearExpressionOnly gets the absolute row, RowIndex + i, not the
                            // offset inside the entry.
                            formulaDatas[formulaIndex].ClearExpressionOnly(workbookSet, this.RowIndex + i);
                        }
                    }

                    // The caller's buffer is reused when it is large enough. Only the first
                    // removedFormulaDataLength items are valid; anything after them is left over
                    // from earlier use.
                    if (removedFormulaDataLength > removedFormulaDatas.Length)
                    {
                        removedFormulaDatas = new FormulaData[removedFormulaDataLength];
                    }

                    // The copy has to come before Clear, which frees these heap slots and may move
                    // or remove this entry.
                    Array.Copy(formulaDatas, this.ArrayIndex + startIndex, removedFormulaDatas, 0, removedFormulaDataLength);
                    // Clear reshapes this struct in place and sets entryRawIndex to the entry the
                    // caller should continue from.
                    Clear(columnData, ref columnData._formulaDataHeap, startIndex, removedFormulaDataLength, ref entryRawIndex);
                }
                else if (endIndex < 0)
                {
                    removedFormulaDataLength = 0;
                    return false;
                }

                return true;
            }

            /// <summary>
            /// Clears the cells of this entry in rows [row, row + length). A spilled-array anchor
            /// takes the spill cells below it in this entry along, as ClearFormulaOnly does. With
            /// removeComplete what the cells hold outside their heap slot (strings, formulas) is
            /// released first; the cells then leave the heap of this entry's storage type, and the
            /// entry is shortened, split or removed (Clear&lt;T&gt;), with entryRawIndex on the entry
            /// the caller treats as current. resolved is set once a cell was cleared. Returns false
            /// when the range ends before this entry, which ends the caller's walk. Every caller
            /// passes false for notUsed; what true would ask is not shown, so it is not read.
            /// </summary>
            internal bool Clear(ColumnData columnData, int row, int length, ref int entryRawIndex, bool removeComplete, bool notUsed, ref bool resolved)
            {
                // endRow is exclusive. A range ending at or above RowIndex misses this entry and
                // every later one, so false stops the walk.
                int endRow = row + length;
                if (endRow <= this.RowIndex)
                    return false;

                // start is absolute and count is the overlap, with BottomRow used as the exclusive
                // end. Example: RowIndex 10, BottomRow 15, row 12, length 10 give start 12 and
                // count 3.
                int start = Math.Max(row, this.RowIndex);
                int count = Math.Min(endRow, this.BottomRow) - start;
                // The range lies past this entry (or the entry is the leading empty one): the walk
                // goes on with the next entry.
                if (count <= 0 || this.DataType == DataType.Empty)
                    return true;

                // offset is start relative to the entry; the heap clear below takes this offset,
                // while ClearReferences takes the absolute start.
                int offset = start - this.RowIndex;
                // A spill anchor widens count to cover its spill cells, capped at the entry's
                // Length. Example: offset 1, count 1, an anchor at i = 1 with RowCount 3 and
                // Length 10 give spilledEnd 4 and count 3. The loop bound ii is fixed, so cells
                // added by the widening are not scanned for further anchors.
                if (this.DataType == DataType.Formula)
                {
                    var formulaDatas = columnData._formulaDataHeap.Values;
                    for (int i = offset, ii = offset + count; i < ii; i++)
                    {
                        ref FormulaData formulaData = ref formulaDatas[this.ArrayIndex + i];
                        if (formulaData.IsActualFormula() && formulaData._valueType == FormulaData.ValueType.SpilledArray && formulaData.ArrayReference != null)
                        {
                            int spilledEnd = Math.Min(i + formulaData.ArrayReference.RowCount, this.Length);
                            if (spilledEnd - offset > count)
                                count = spilledEnd - offset;
                        }
                    }
                }

                // References are released while the slots still hold the string ids and formulas;
                // after the heap clear below those slots are gone.
                if (removeComplete)
                    ClearReferences(columnData, start, count, true);

                // Logical types share heaps by storage type; GetValue shows Boolean, SByte and
                // Error in the byte heap, Char and UInt16 in the short heap, String, UInt32 and
                // Single in the int heap, and Int64, UInt64, DateTime and TimeSpan in the double
                // heap. A storage type with no case here leaves the heap and the entry as they
                // are, and resolved is still set.
                switch (StorageDataTypes[(int)this.DataType])
                {
                    case DataType.Object:
                        Clear(columnData, ref columnData._objectHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Byte:
                        Clear(columnData, ref columnData._byteHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Int16:
                        Clear(columnData, ref columnData._shortHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Int32:
                        Clear(columnData, ref columnData._intHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Double:
                        Clear(columnData, ref columnData._doubleHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Decimal:
                        Clear(columnData, ref columnData._decimalHeap, offset, count, ref entryRawIndex);
                        break;
                    case DataType.Formula:
                        Clear(columnData, ref columnData._formulaDataHeap, offset, count, ref entryRawIndex);
                        break;
                }

                // resolved is only ever set to true here, never reset, so the caller learns
                // whether any of its entries was cleared.
                resolved = true;
                return true;
            }

            /// <summary>
            /// Releases what the cells of rows [row, row + length) of this entry hold outside their
            /// heap slot, before they are overwritten or cleared: the shared string or rich text
            /// reference of a string cell (as ColumnData.Dispose does), and the formula of a formula
            /// cell (its spill and its row of the expression range). With resetOldValues the formula
            /// and object slots are emptied too, so they hold no references.
            /// </summary>
            internal void ClearReferences(ColumnData columnData, int row, int length, bool resetOldValues)
            {
                // index is the heap slot of the absolute row and end is exclusive. length is not
                // clipped, so callers pass a range inside the entry.
                int index = this.ArrayIndex + row - this.RowIndex;
                int end = index + length;
                switch (this.DataType)
                {
                    // String cells hold ids into the workbook's shared string table in the int
                    // heap; each cleared cell gives up its entry in the matching storage.
                    case DataType.String:
                        {
                            int[] stringIds = columnData._intHeap.Values;
                            SharedStringTable sharedStrings = columnData._worksheet._workbook._sharedStrings;
                            for (; index < end; index++)
                            {
                                // Negative ids are the complement of a rich text id.
                                if (stringIds[index] >= 0)
                                    sharedStrings._stringStorage.Remove(stringIds[index]);
                                else
                                    sharedStrings._richTextStorage.Remove(~stringIds[index]);
                            }
                            break;
                        }
                    // row advances together with index, so both formula calls receive the absolute
                    // row of each slot.
                    case DataType.Formula:
                        {
                            var workbookSet = columnData._worksheet._workbookSet;
                            for (; index < end; index++, row++)
                            {
                                ref FormulaData formulaData = ref columnData._formulaDataHeap.Values[index];
                                if (formulaData.IsActualFormula())
                                {
                                    // The spill goes while the expression range still names the
                                    // anchor's column; then the row leaves the range.
                                    formulaData.DisposeExpression(workbookSet, row);
                                    formulaData.ClearExpressionOnly(workbookSet, row);
                                }
                                // default(FormulaData) drops every reference the slot held; this
                                // happens for any formula slot, not only actual formulas.
                                if (resetOldValues)
                                    formulaData = default(FormulaData);
                            }
                            break;
                        }
                    // Object slots hold managed references, so they are emptied only when asked.
                    // Types other than String, Formula and Object need nothing released here.
                    case DataType.Object:
                        if (resetOldValues)
                            Array.Clear(columnData._objectHeap.Values, index, length);
                        break;
                }
            }

            /// <summary>
            /// Clears the first run of spill cells of exprRangeIndex that this entry holds in rows
            /// [row, row + length); isDynamicArrayOverflowCell tells whether one was cleared. The
            /// entry is reshaped by the clear, so rawIndex is then set to the complement of the raw
            /// index of the entry to go on with. Returns false when the range ends before this
            /// entry or nothing of it is left to scan.
            /// </summary>
            internal bool ClearSpilledArrayValues(ColumnData columnData, int row, int length, int exprRangeIndex, ref int rawIndex, out bool isDynamicArrayOverflowCell)
            {
                // Rows are scanned in [first, end), where end is the earlier of the range end and
                // the entry's BottomRow. Example: RowIndex 10, BottomRow 20, row 12, length 5 scan
                // rows 12 to 16.
                isDynamicArrayOverflowCell = false;
                int endRow = row + length;
                if (endRow <= this.RowIndex)
                    return false;

                int first = Math.Max(row, this.RowIndex);
                int end = Math.Min(endRow, this.BottomRow);
                var formulaDatas = columnData._formulaDataHeap.Values;
                // Skips cells that are not spill cells of exprRangeIndex. If the whole overlap has
                // none, true lets the walk go on to the next entry.
                while (first < end && !IsSpilledCellOf(ref formulaDatas[this.ArrayIndex + first - this.RowIndex], exprRangeIndex))
                    first++;
                if (first >= end)
                    return true;

                // last is the exclusive end of the first unbroken run of matching spill cells; a
                // gap or another range's cell ends it. Example: matches at rows 13 and 14, then
                // none at 15, give first 13 and last 15, so 2 slots are cleared.
                int last = first + 1;
                while (last < end && IsSpilledCellOf(ref formulaDatas[this.ArrayIndex + last - this.RowIndex], exprRangeIndex))
                    last++;

                isDynamicArrayOverflowCell = true;
                // Only this run is cleared, with an offset relative to the entry. The entry may be
                // split or shortened, and rawIndex is updated by Clear.
                Clear(columnData, ref columnData._formulaDataHeap, first - this.RowIndex, last - first, ref rawIndex);
                // The run reached the end of the requested range, so nothing more is left to
                // clear.
                if (last >= endRow)
                    return false;

                // The entry layout has changed, so the entry at row last is looked up afresh. If
                // that entry ends at or before last, the row lies past it and the next entry is
                // taken.
                var dataBlock = columnData._dataBlock;
                int next = columnData.GetDataEntryRawIndex(last);
                if (dataBlock.Values[next].BottomRow <= last)
                    next = dataBlock.GetNextRawIndex(next);
                // A raw index beyond the entry array means no entry follows, so the walk ends.
                if (next >= dataBlock.Values.Length)
                    return false;
                // The next entry's raw index is handed back as its complement, which is always
                // negative for a valid index; ~rawIndex recovers it.
                rawIndex = ~next;
                return true;
            }

            /// <summary>
            /// A cell matches only when it is a spill cell and belongs to the given expression
            /// range index.
            /// </summary>
            private static bool IsSpilledCellOf(ref FormulaData formulaData, int exprRangeIndex)
            {
                return formulaData.IsSpilledCell && formulaData._exprRangeIndex == exprRangeIndex;
            }

            /// <summary>
            /// Frees slots [offset, offset + length) of this entry in dataRange and reshapes the
            /// entry to the cells that remain. offset and length are relative to the entry and are
            /// expected to lie inside it. Afterwards entryRawIndex names the entry the caller
            /// should treat as current.
            /// </summary>
            internal void Clear<T>(ColumnData columnData, ref DataHeap<T> dataRange, int offset, int length, ref int entryRawIndex)
            {
                // Clearing from the front: if cells remain, the entry starts later. Example:
                // RowIndex 10, ArrayIndex 100, Length 5, length 2 become RowIndex 12, ArrayIndex
                // 102, Length 3.
                if (offset == 0)
                {
                    dataRange.Clear(this.ArrayIndex, length, true);

                    if (this.Length > length)
                    {
                        this.ArrayIndex += length;
                        this.RowIndex += length;
                        this.Length -= length;
                    }
                    else
                    {
                        // Nothing remains, so the entry is removed and entryRawIndex is set to the
                        // raw index of the entry just before it.
                        var entryIndex = columnData._dataBlock.GetEntryIndex(entryRawIndex);
                        columnData.RemoveEntry(entryIndex);
                        entryRawIndex = columnData._dataBlock.GetRawIndex(entryIndex - 1);
                    }
                }
                else
                {
                    dataRange.Clear(this.ArrayIndex + offset, length, true);

                    // Clearing the tail only shortens the entry; RowIndex and ArrayIndex stay the
                    // same.
                    if (offset + length == this.Length)
                    {
                        this.Length -= length;
                    }
                    else
                    {
                        // Clearing the middle splits the entry; this entry keeps the head and a
                        // new entry is inserted right after it for the tail.
                        var entryIndex = columnData._dataBlock.GetEntryIndex(entryRawIndex);
                        var insertIndex = entryIndex + 1;

                        // The old Length is saved before Length is cut, because the tail's size is
                        // computed from it.
                        var removedEntryLength = this.Length;
                        this.Length = offset;

                        // offset now marks the first surviving cell after the gap. Example:
                        // RowIndex 10, ArrayIndex 100, Length 10, offset 3, length 2 leave this
                        // entry at Length 3 and give a new entry at row 15, slot 105, Length 5.
                        offset += length;
                        columnData.CreateNewDataEntry(ref dataRange, insertIndex, this.DataType, this.RowIndex + offset, this.ArrayIndex + offset,
                            removedEntryLength - offset);

                        // The caller continues from the new tail entry.
                        entryRawIndex = columnData._dataBlock.GetRawIndex(insertIndex);
                    }
                }
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal int ExpandLeft<T>(ColumnData columnData, ref DataHeap<T> dataRange, int expandSize)
            {
                // The heap grows the block by expandSize slots in front and may move it, so the
                // returned ArrayIndex replaces the old one. The rows grow upward: RowIndex 10,
                // Length 5 and expandSize 3 give RowIndex 7 and Length 8.
                this.ArrayIndex = dataRange.ExpandLeft(this.ArrayIndex, this.Length, expandSize, columnData);
                this.RowIndex -= expandSize;
                this.Length += expandSize;
                return this.ArrayIndex;
            }

            /// <summary>
            /// Grows the entry to newLength rows below its start. The heap may move the block, so
            /// the returned ArrayIndex replaces the old one; with resetOldValues the added slots are
            /// cleared.
            /// </summary>
            internal int ExpandRight<T>(ColumnData columnData, ref DataHeap<T> dataRange, int newLength, bool resetOldValues)
            {
                // The heap receives the old Length and newLength, so Length is only updated after
                // the call.
                this.ArrayIndex = dataRange.ExpandRight(this.ArrayIndex, this.Length, newLength, resetOldValues);
                this.Length = newLength;
                return this.ArrayIndex;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal Expression GetExpression(ColumnData columnData, int row)
            {
                // Only the upper bound is checked, and the formula heap is read without checking
                // DataType, so callers pass a row at or after RowIndex in a Formula entry.
                var offset = row - this.RowIndex;
                if (offset < this.Length)
                {
                    ref FormulaData formulaData = ref columnData._formulaDataHeap.Values[this.ArrayIndex + offset];
                    // The cell's own expression is returned unless the cell carries the
                    // SpilledArray flag with a value type ordered before SpilledArrayError; such
                    // cells give null.
                    if ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) == 0
                        || formulaData._valueType >= FormulaData.ValueType.SpilledArrayError)
                    {
                        return columnData._worksheet._workbookSet._calcEngine._expressionRanges[formulaData._exprRangeIndex].Expression;
                    }
                }

                return null;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal Expression GetDynamicArrayExpression(ColumnData columnData, ref int row, ref int column)
            {
                // Spilled cells with a value type ordered before SpilledArrayError defer to
                // FormulaData.GetDynamicArrayExpression, which gets row and column by reference
                // and may change them. Other cells return their own expression, with column set to
                // this column and row left unchanged.
                var offset = row - this.RowIndex;
                if (offset < this.Length)
                {
                    ref FormulaData formulaData = ref columnData._formulaDataHeap.Values[this.ArrayIndex + offset];
                    if ((formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0
                        && formulaData._valueType < FormulaData.ValueType.SpilledArrayError)
                    {
                        return formulaData.GetDynamicArrayExpression(columnData, ref row, ref column);
                    }
                    else
                    {
                        column = columnData.ColumnIndex;
                        return columnData._worksheet._workbookSet._calcEngine._expressionRanges[formulaData._exprRangeIndex].Expression;
                    }
                }

                return null;
            }

            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal int GetExpressionRangeIndex(ColumnData columnData, int row)
            {
                // Returns 0 for non-formula entries and for rows past the entry's end, so 0 also
                // stands for no expression range.
                if (this.DataType == DataType.Formula)
                {
                    var offset = row - this.RowIndex;
                    if (offset < this.Length)
                    {
                        return columnData._formulaDataHeap.Values[this.ArrayIndex + offset]._exprRangeIndex;
                    }
                }
                return 0;
            }

            /// <summary>
            /// Same results as GetValue for non-formula entries. Formula cells are read through
            /// GetFormulaDataRef rather than StartGettingFormulaValue, and a spill anchor's first
            /// value comes from GetValue() rather than Box().
            /// </summary>
            internal object GetValueDirect(ColumnData columnData, int row)
            {
                var offset = row - this.RowIndex;
                if (offset >= this.Length)
                {
                    return null;
                }

                if (this.DataType == DataType.Formula)
                {
                    ref var formulaData = ref columnData.GetFormulaDataRef(row);
                    switch (formulaData._valueType)
                    {
                        case FormulaData.ValueType.Number:
                            return formulaData.Value;

                        case FormulaData.ValueType.Text:
                            return formulaData.TextValue;

                        case FormulaData.ValueType.Logical:
                            return formulaData.Boolean;

                        case FormulaData.ValueType.Error:
                            return formulaData.Error;

                        case FormulaData.ValueType.EmptyText:
                            return "";

                        case FormulaData.ValueType.Zero:
                            return 0.0;

                        case FormulaData.ValueType.Date:
                            return formulaData.Date;

                        case FormulaData.ValueType.TimeSpan:
                            return formulaData.TimeSpan;

                        case FormulaData.ValueType.SpilledArrayError:
                            return CalcError.Spill;

                        case FormulaData.ValueType.SpilledArray:
                            return formulaData.ArrayReference.FirstValue.GetValue();

                        case FormulaData.ValueType.Object:
                            return formulaData.Obj;

                        default:
                            return null;
                    }
                }

                return this.GetValue(columnData, row);
            }

            /// <summary>
            /// Decodes the slot of row by the entry's logical DataType; rows past the end and types
            /// with no case give null.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe object GetValue(ColumnData columnData, int row)
            {
                var offset = row - this.RowIndex;
                if (offset >= this.Length)
                {
                    return null;
                }

                switch (this.DataType)
                {
                    case DataType.Object:
                        return columnData._objectHeap.Values[this.ArrayIndex + offset];

                    // Booleans are stored as a byte, and only 0xff reads as true; any other byte
                    // value reads as false.
                    case DataType.Boolean:
                        return columnData._byteHeap.Values[this.ArrayIndex + offset] == 0xff;

                    case DataType.Char:
                        return (char)columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.SByte:
                        return (sbyte)columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.Byte:
                        return columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.Int16:
                        return columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.UInt16:
                        return (ushort)columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.Int32:
                        return columnData._intHeap.Values[this.ArrayIndex + offset];

                    case DataType.UInt32:
                        return (uint)columnData._intHeap.Values[this.ArrayIndex + offset];

                    // 64-bit integers are stored as their bit pattern in the double heap, and
                    // DoubleToInt64Bits recovers the integer exactly; UInt64 reinterprets those
                    // same bits as unsigned.
                    case DataType.Int64:
                        return BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]);

                    case DataType.UInt64:
                        return (ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]);

                    // A float is stored as its 32-bit pattern in the int heap. The array is pinned
                    // so the slot can be reread as a float through a pointer.
                    case DataType.Single:
                        fixed (int* pIntHeapValues = columnData._intHeap.Values)
                        {
                            return *(float*)&pIntHeapValues[this.ArrayIndex + offset];
                        }

                    case DataType.Double:
                        return columnData._doubleHeap.Values[this.ArrayIndex + offset];

                    case DataType.Decimal:
                        return columnData._decimalHeap.Values[this.ArrayIndex + offset];

                    // DateTime is kept as its ToBinary form in the double heap's bits; TimeSpan is
                    // kept as its tick count in the same way.
                    case DataType.DateTime:
                        return DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]));

                    case DataType.String:
                        return columnData._worksheet._workbook._sharedStrings.GetValue(columnData._intHeap.Values[this.ArrayIndex + offset]);

                    case DataType.Formula:
                        // StartGettingFormulaValue receives row and the slot index by reference
                        // and returns the array to read from; the value is taken from that array
                        // at the possibly updated index.
                        int arrayIndex = this.ArrayIndex + offset;
                        ref var formulaData = ref columnData.StartGettingFormulaValue(row, ref arrayIndex)[arrayIndex];
                        switch (formulaData._valueType)
                        {
                            case FormulaData.ValueType.Number:
                                return formulaData.Value;

                            case FormulaData.ValueType.Text:
                                return formulaData.TextValue;

                            case FormulaData.ValueType.Logical:
                                return formulaData.Boolean;

                            case FormulaData.ValueType.Error:
                                return formulaData.Error;

                            case FormulaData.ValueType.EmptyText:
                                return "";

                            case FormulaData.ValueType.Zero:
                                return 0.0;

                            case FormulaData.ValueType.Date:
                                return formulaData.Date;

                            case FormulaData.ValueType.TimeSpan:
                                return formulaData.TimeSpan;

                            case FormulaData.ValueType.SpilledArrayError:
                                return CalcError.Spill;

                            case FormulaData.ValueType.SpilledArray:
                                // A spilled-array anchor yields the first element of its array,
                                // boxed.
                                return formulaData.ArrayReference.FirstValue.Box();

                            case FormulaData.ValueType.Object:
                                return formulaData.Obj;

                            default:
                                return null;
                        }

                    case DataType.Error:
                        return (CalcError)columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.TimeSpan:
                        return new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]));

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Like GetValue, except that formula cells carrying the SpilledArray flag give null
            /// for plain value types, so spill cells read as empty. SpilledArrayError and a spill
            /// anchor still give CalcError.Spill and the first array value.
            /// </summary>
            [SecuritySafeCritical]
            internal unsafe object GetUnspilledValue(ColumnData columnData, int row)
            {
                var offset = row - this.RowIndex;
                if (offset >= this.Length)
                {
                    return null;
                }

                switch (this.DataType)
                {
                    case DataType.Object:
                        return columnData._objectHeap.Values[this.ArrayIndex + offset];

                    case DataType.Boolean:
                        return columnData._byteHeap.Values[this.ArrayIndex + offset] == 0xff;

                    case DataType.Char:
                        return (char)columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.SByte:
                        return (sbyte)columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.Byte:
                        return columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.Int16:
                        return columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.UInt16:
                        return (ushort)columnData._shortHeap.Values[this.ArrayIndex + offset];

                    case DataType.Int32:
                        return columnData._intHeap.Values[this.ArrayIndex + offset];

                    case DataType.UInt32:
                        return (uint)columnData._intHeap.Values[this.ArrayIndex + offset];

                    case DataType.Int64:
                        return BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]);

                    case DataType.UInt64:
                        return (ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]);

                    case DataType.Single:
                        fixed (int* pIntHeapValues = columnData._intHeap.Values)
                        {
                            return *(float*)&pIntHeapValues[this.ArrayIndex + offset];
                        }

                    case DataType.Double:
                        return columnData._doubleHeap.Values[this.ArrayIndex + offset];

                    case DataType.Decimal:
                        return columnData._decimalHeap.Values[this.ArrayIndex + offset];

                    case DataType.DateTime:
                        return DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]));

                    case DataType.String:
                        return columnData._worksheet._workbook._sharedStrings.GetValue(columnData._intHeap.Values[this.ArrayIndex + offset]);

                    case DataType.Formula:
                        int arrayIndex = this.ArrayIndex + offset;
                        ref var formulaData = ref columnData.StartGettingFormulaValue(row, ref arrayIndex)[arrayIndex];
                        switch (formulaData._valueType)
                        {
                            case FormulaData.ValueType.Number:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.Value;

                            case FormulaData.ValueType.Text:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.TextValue;

                            case FormulaData.ValueType.Logical:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.Boolean;

                            case FormulaData.ValueType.Error:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.Error;

                            case FormulaData.ValueType.EmptyText:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : "";

                            case FormulaData.ValueType.Zero:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : 0.0;

                            case FormulaData.ValueType.Date:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.Date;

                            case FormulaData.ValueType.TimeSpan:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.TimeSpan;

                            case FormulaData.ValueType.SpilledArrayError:
                                return CalcError.Spill;

                            case FormulaData.ValueType.SpilledArray:
                                return formulaData.ArrayReference.FirstValue.Box();

                            case FormulaData.ValueType.Object:
                                return (formulaData._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0 ? null : formulaData.Obj;

                            default:
                                return null;
                        }

                    case DataType.Error:
                        return (CalcError)columnData._byteHeap.Values[this.ArrayIndex + offset];

                    case DataType.TimeSpan:
                        return new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]));

                    default:
                        return null;
                }
            }

            /// <summary>
            /// Formats the value of row for display through the worksheet and dataFormatter.
            /// Numeric storage types are widened to double first, so all numbers go through the
            /// same double formatting. Errors use the language package's text for the error, and
            /// dates use the workbook's FormatOptions.
            /// </summary>
            internal string GetText(ColumnData columnData, int row, IFormatter dataFormatter)
            {
                var offset = row - this.RowIndex;
                if (offset >= this.Length)
                {
                    return null;
                }

                switch (this.DataType)
                {
                    case DataType.Boolean:
                        return columnData._worksheet.GetFormattedText(columnData._byteHeap.Values[this.ArrayIndex + offset] == 0xff, dataFormatter);

                    case DataType.Error:
                        var error = (CalcError)columnData._byteHeap.Values[this.ArrayIndex + offset];
                        return columnData._worksheet._workbookSet.LanguagePackage.GetErrorText(error);

                    case DataType.Char:
                        return columnData._worksheet.GetFormattedText(((char)columnData._shortHeap.Values[this.ArrayIndex + offset]).ToString(), dataFormatter);

                    case DataType.String:
                        return columnData._worksheet.GetFormattedText(columnData._worksheet._workbook._sharedStrings.GetText(columnData._intHeap.Values[this.ArrayIndex + offset]), dataFormatter);

                    case DataType.SByte:
                        return columnData._worksheet.GetFormattedText((double)(sbyte)columnData._byteHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.Byte:
                        return columnData._worksheet.GetFormattedText((double)columnData._byteHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.Int16:
                        return columnData._worksheet.GetFormattedText((double)columnData._shortHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.UInt16:
                        return columnData._worksheet.GetFormattedText((double)(ushort)columnData._shortHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.Int32:
                        return columnData._worksheet.GetFormattedText((double)columnData._intHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.UInt32:
                        return columnData._worksheet.GetFormattedText((double)(uint)columnData._intHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.Int64:
                        return columnData._worksheet.GetFormattedText((double)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]), dataFormatter);

                    case DataType.UInt64:
                        return columnData._worksheet.GetFormattedText((double)(ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset]), dataFormatter);

                    case DataType.Single:
                        // Reinterprets the int slot's bytes as a float, the same decoding as the
                        // pointer read in GetValue, then widens the result to double.
                        return columnData._worksheet.GetFormattedText((double)BitConverter.ToSingle(BitConverter.GetBytes(columnData._intHeap.Values[this.ArrayIndex + offset]), 0), dataFormatter);

                    case DataType.Double:
                        return columnData._worksheet.GetFormattedText(columnData._doubleHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.Decimal:
                        return columnData._worksheet.GetFormattedText((double)columnData._decimalHeap.Values[this.ArrayIndex + offset], dataFormatter);

                    case DataType.DateTime:
                        var formatResult = dataFormatter.Format(DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset])),
                            columnData._worksheet._workbook.FormatOptions);
                        return formatResult.Text;

                    case DataType.TimeSpan:
                        return columnData._worksheet.GetFormattedText(new TimeSpan(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[this.ArrayIndex + offset])), dataFormatter);

                    // Formula cells may be computed before their text is read; value-change
                    // tracking is wrapped around that computation when the event is available.
                    case DataType.Formula:
                        {
                            var worksheet = columnData._worksheet;
                            var workbookSet = worksheet._workbookSet;
                            // Tracking is started and stopped under the same flag, and no path
                            // returns in between, so each start is paired with a stop.
                            var isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
                            if (isCellValueChangedEventAvailable)
                            {
                                workbookSet.StartTrackingValueChangedCells();
                            }

                            var calculationEngine = workbookSet._calcEngine;
                            calculationEngine.StartGettingFormulaValues(false, true, false);

                            var columnIndex = columnData.ColumnIndex;
                            var formulaDatas = columnData._formulaDataHeap.Values;
                            var arrayIndex = this.ArrayIndex + offset;
                            var isAutoCalculation = calculationEngine.IsAutoCalculation(worksheet, true,
                                (formulaDatas[arrayIndex]._flags & FormulaData.FormulaDataFlags.Table) != 0);
                            // && binds tighter than ||. The cell is computed when auto calculation
                            // is on and neither Calculating nor Calculated is set. It is also
                            // computed when UndefinedValue is set without Calculating, but only if
                            // calculation is not suspended; SuspendCalculation is checked on that
                            // second branch alone.
                            if (isAutoCalculation && (formulaDatas[arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.Calculated)) == 0 ||
                                (formulaDatas[arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue &&
                                !calculationEngine.SuspendCalculation)
                            {
                                var evaluationContext = calculationEngine._evaluationContext;
                                switch (formulaDatas[arrayIndex].Calculate(calculationEngine, evaluationContext, columnData, row, true, true, true))
                                {
                                    // After an error result the full stack is computed when the
                                    // context allows it. If the context then reports a spilled
                                    // dynamic array, the spill path below runs as well.
                                    case FormulaData.CalculationResult.Error:
                                        if (evaluationContext.IsFullStackCalculatable)
                                        {
                                            bool hasCalculationError = false;
                                            evaluationContext.CalculateFullStack(ref hasCalculationError);
                                        }

                                        if (!evaluationContext.SpilledDynamicArray)
                                        {
                                            break;
                                        }

                                        goto case FormulaData.CalculationResult.SpilledDynamicArray;

                                    case FormulaData.CalculationResult.SpilledDynamicArray:
                                        // The column, its slot for row and its heap array are
                                        // fetched again, so the reads below use the storage as it
                                        // stands after the spill.
                                        columnData = worksheet._dataStorage[columnIndex];
                                        arrayIndex = columnData.GetArrayIndex(row);
                                        formulaDatas = columnData._formulaDataHeap.Values;
                                        calculationEngine.NotifyDependencyTree(true, true);
                                        if (isCellValueChangedEventAvailable)
                                        {
                                            var toColumnIndex = columnData.ColumnIndex;
                                            formulaDatas[arrayIndex].GetSpilledDynamicArraySize(out int rowSize, out int columnSize);
                                            // The tracked block starts at the anchor. Example: row
                                            // 5, column 4, rowSize 3 and columnSize 2 track rows 5
                                            // to 7 and columns 4 to 5.
                                            workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, toColumnIndex, row + rowSize - 1, toColumnIndex + columnSize - 1);
                                        }

                                        break;

                                    default:
                                        // Any other result still takes the spill path when the
                                        // context reports a spilled dynamic array; otherwise only
                                        // this cell is tracked.
                                        if (evaluationContext.SpilledDynamicArray)
                                        {
                                            goto case FormulaData.CalculationResult.SpilledDynamicArray;
                                        }

                                        if (isCellValueChangedEventAvailable)
                                        {
                                            workbookSet.TrackCalculatedCell((Worksheet)worksheet, row, columnData.ColumnIndex);
                                        }

                                        break;
                                }
                            }

                            if (isCellValueChangedEventAvailable)
                            {
                                workbookSet.StopTrackingValueChangedCells();
                            }

                            // The stored value type, computed or not, picks the text. Value types
                            // with no case fall out to the empty string below.
                            switch (formulaDatas[arrayIndex]._valueType)
                            {
                                case FormulaData.ValueType.Number:
                                    return worksheet.GetFormattedText(formulaDatas[arrayIndex].Value, dataFormatter);

                                case FormulaData.ValueType.Text:
                                    return worksheet.GetFormattedText(formulaDatas[arrayIndex].TextValue, dataFormatter);

                                case FormulaData.ValueType.Logical:
                                    return worksheet.GetFormattedText(formulaDatas[arrayIndex].Boolean, dataFormatter);

                                case FormulaData.ValueType.Error:
                                    var formulaError = formulaDatas[arrayIndex].Error;
                                    return workbookSet.LanguagePackage.GetErrorText(formulaError);

                                case FormulaData.ValueType.EmptyText:
                                    return worksheet.GetFormattedText("", dataFormatter);

                                case FormulaData.ValueType.Zero:
                                    return worksheet.GetFormattedText(0.0, dataFormatter);

                                case FormulaData.ValueType.Date:
                                    var result = dataFormatter.Format(formulaDatas[arrayIndex].Date, worksheet._workbook.FormatOptions);
                                    return result.Text;

                                case FormulaData.ValueType.TimeSpan:
                                    result = dataFormatter.Format(formulaDatas[arrayIndex].TimeSpan, worksheet._workbook.FormatOptions);
                                    return result.Text;

                                case FormulaData.ValueType.SpilledArrayError:
                                    return workbookSet.LanguagePackage.GetErrorText(CalcError.Spill);

                                // A spill anchor shows its first array element. A
                                // VisualizationData object shows as empty, and a Rich value shows
                                // as the language package's text for CalcError.Value.
                                case FormulaData.ValueType.SpilledArray:
                                    var spilledValue = formulaDatas[arrayIndex].ArrayReference.FirstValue;
                                    switch (spilledValue._valueType)
                                    {
                                        case GrapeCity.CalcEngine.ValueType.Error:
                                            return workbookSet.LanguagePackage.GetErrorText(spilledValue._error);

                                        case GrapeCity.CalcEngine.ValueType.Logical:
                                            return worksheet.GetFormattedText(spilledValue._boolean, dataFormatter);

                                        case GrapeCity.CalcEngine.ValueType.Text:
                                            return worksheet.GetFormattedText(spilledValue._text, dataFormatter);

                                        case GrapeCity.CalcEngine.ValueType.Number:
                                            return worksheet.GetFormattedText(spilledValue._number, dataFormatter);

                                        case GrapeCity.CalcEngine.ValueType.Date:
                                            result = dataFormatter.Format(spilledValue._date, worksheet._workbook.FormatOptions);
                                            return result.Text;

                                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                            result = dataFormatter.Format(spilledValue._timeSpan, worksheet._workbook.FormatOptions);
                                            return result.Text;

                                        case GrapeCity.CalcEngine.ValueType.Object:
                                            if (spilledValue._obj is VisualizationData)
                                            {
                                                return "";
                                            }

                                            return worksheet.GetFormattedText((object)spilledValue._obj, dataFormatter);

                                        case GrapeCity.CalcEngine.ValueType.Rich:
                                            return workbookSet.LanguagePackage.GetErrorText(CalcError.Value);

                                        default:
                                            return "";
                                    }

                                // VisualizationData objects show as empty text; any other object
                                // goes to the worksheet formatter.
                                case FormulaData.ValueType.Object:
                                    var obj = formulaDatas[arrayIndex].Obj;
                                    if (!(obj is VisualizationData))
                                    {
                                        return worksheet.GetFormattedText(obj, dataFormatter);
                                    }

                                    return "";
                            }

                            return "";
                        }

                    // Objects are dispatched on their IConvertible type code and converted much
                    // like the typed heaps: numbers become double and dates go to dataFormatter.
                    // Booleans return BuiltInDatas.TRUE or FALSE without the formatter, and DBNull
                    // gives an empty string without the formatter.
                    case DataType.Object:
                        {
                            var obj = columnData._objectHeap.Values[this.ArrayIndex + offset];
                            var convertible = obj as IConvertible;
                            if (convertible != null)
                            {
                                switch (convertible.GetTypeCode())
                                {
                                    case TypeCode.Empty:
                                        return columnData._worksheet.GetFormattedText("", dataFormatter);

                                    case TypeCode.DBNull:
                                        return "";

                                    case TypeCode.Boolean:
                                        return convertible.ToBoolean(null) ? BuiltInDatas.TRUE : BuiltInDatas.FALSE;

                                    case TypeCode.Char:
                                        return columnData._worksheet.GetFormattedText(convertible.ToChar(null).ToString(), dataFormatter);

                                    case TypeCode.SByte:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToSByte(null), dataFormatter);

                                    case TypeCode.Byte:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToByte(null), dataFormatter);

                                    case TypeCode.Int16:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToInt16(null), dataFormatter);

                                    case TypeCode.UInt16:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToUInt16(null), dataFormatter);

                                    case TypeCode.Int32:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToInt32(null), dataFormatter);

                                    case TypeCode.UInt32:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToUInt32(null), dataFormatter);

                                    case TypeCode.Int64:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToInt64(null), dataFormatter);

                                    case TypeCode.UInt64:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToUInt64(null), dataFormatter);

                                    case TypeCode.Single:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToSingle(null), dataFormatter);

                                    case TypeCode.Double:
                                        return columnData._worksheet.GetFormattedText(convertible.ToDouble(null), dataFormatter);

                                    case TypeCode.Decimal:
                                        return columnData._worksheet.GetFormattedText((double)convertible.ToDecimal(null), dataFormatter);

                                    case TypeCode.DateTime:
                                        var dateFormatResult = dataFormatter.Format(convertible.ToDateTime(null), columnData._worksheet._workbook.FormatOptions);
                                        return dateFormatResult.Text;

                                    case TypeCode.String:
                                        return columnData._worksheet.GetFormattedText(convertible.ToString(null), dataFormatter);
                                }
                            }

                            // Reached by objects that are not IConvertible and by those whose type
                            // code has no case above, such as TypeCode.Object.
                            if (obj is VisualizationData)
                            {
                                return "";
                            }

                            return columnData._worksheet.GetFormattedText(obj, dataFormatter);
                        }
                }

                // Empty entries and any data type without a case give an empty string.
                return "";
            }

            /// <summary>
            /// Maps a spilled CellValue to a FormatResult. Only numbers use the workbook's
            /// FormatOptions; every other type is formatted with FormatOptions.None. A
            /// VisualizationData object is formatted through its MainValue, a Rich value as
            /// CalcError.Value, and any other type gives default.
            /// </summary>
            private void GetFormatResult(ColumnData columnData, ref CellValue spilledValue, IFormatter dataFormatter, out FormatResult result)
            {
                switch (spilledValue._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        result = dataFormatter.Format(spilledValue._error, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Logical:
                        result = dataFormatter.Format(spilledValue._boolean, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Text:
                        result = dataFormatter.Format(spilledValue._text, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Number:
                        result = dataFormatter.Format(spilledValue._number, columnData._worksheet._workbook.FormatOptions);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Date:
                        result = dataFormatter.Format(spilledValue._date, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        result = dataFormatter.Format(spilledValue._timeSpan, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Object:
                        VisualizationData visualizationData = spilledValue._obj as VisualizationData;
                        if (visualizationData != null)
                        {
                            GetFormatResult(columnData, visualizationData.MainValue, dataFormatter, out result);
                        }
                        else
                        {
                            result = dataFormatter.Format((object)spilledValue._obj, FormatOptions.None);
                        }

                        break;

                    case GrapeCity.CalcEngine.ValueType.Rich:
                        result = dataFormatter.Format(CalcError.Value, FormatOptions.None);
                        break;

                    default:
                        result = default;
                        break;
                }
            }

            /// <summary>
            /// The Value overload, reached for VisualizationData.MainValue. It casts to
            /// PrimitiveValue and formats the same way, numbers with the workbook's FormatOptions
            /// and the rest with None. It has no Rich case, so value types not listed give default.
            /// </summary>
            private void GetFormatResult(ColumnData columnData, Value spilledValue, IFormatter dataFormatter, out FormatResult result)
            {
                var primitiveValue = (PrimitiveValue)spilledValue;
                switch (primitiveValue._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        result = dataFormatter.Format(primitiveValue._error, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Logical:
                        result = dataFormatter.Format(primitiveValue._boolean, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Text:
                        result = dataFormatter.Format(primitiveValue._text, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Number:
                        result = dataFormatter.Format(primitiveValue._number, columnData._worksheet._workbook.FormatOptions);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Date:
                        result = dataFormatter.Format(primitiveValue._date, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        result = dataFormatter.Format(primitiveValue._timeSpan, FormatOptions.None);
                        break;

                    case GrapeCity.CalcEngine.ValueType.Object:
                        result = dataFormatter.Format((object)primitiveValue._obj, FormatOptions.None);
                        break;

                    default:
                        result = default;
                        break;
                }
            }
        }
    }
}
