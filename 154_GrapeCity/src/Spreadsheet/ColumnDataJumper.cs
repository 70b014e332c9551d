/*
 * A cursor that walks a worksheet range one column at a time and one run of rows at a time. Init
 * picks the first non-empty column in the range, either from data-binding columns or through a
 * quick-access key, and MoveNextNonEmptyColumn moves to later columns the same way. MoveNextBlock
 * and its Formula-only and constants-only variants step through the column's data entries and the
 * empty gaps between them. MoveNext steps row by row inside a block. GetValue then reads the
 * current row from the typed heap chosen by DataType, using RowIndex and ArrayIndex.
 */
using GrapeCity.CalcEngine;
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// As a mutable struct, every copy keeps its own cursor, so callers must advance and read the
    /// same variable. StartRowIndex and EndRowIndex are inclusive bounds, since block lengths are
    /// capped with EndRowIndex + 1.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    internal struct ColumnDataJumper
    {
        public int StartRowIndex;
        public int EndRowIndex;
        internal int _column;
        internal int _column2;
        private long _quickAccessKey;
        private WorksheetBase _worksheet;
        private WorksheetDataStorage _dataStorage;
        private bool _allowAggregateFunctions;

        public int RowIndex;            // start the range. set in MoveNextBlock()
        public int RowIndex2;           // end of the range. set in MoveNextBlock()
        /// <summary>
        /// Kept in step with RowIndex: MoveNext increments both, so row - RowIndex + ArrayIndex
        /// gives the heap slot of any row in the current block.
        /// </summary>
        public int ArrayIndex;          // array index of value from start of data entry.
        /// <summary>
        /// A value of -1 means no walk has started, so the next block move begins with
        /// FindFromScratch at StartRowIndex.
        /// </summary>
        public int EntryIndex;          // data entry index.
        public ColumnData.DataType DataType;
        internal ColumnData ColumnData;
        private ArrayConverter _arrayConverter;
        /// <summary>
        /// Number of rows in the current block, so that RowIndex2 = RowIndex + Length - 1.
        /// </summary>
        public int Length;
        internal bool _isUsedDataBinding;

        /// <summary>
        /// Entries of the current column's data block. EntryIndex indexes into this array.
        /// </summary>
        public ColumnData.DataEntry[] DataEntries
        {
            get
            {
                return ColumnData._dataBlock.Values;
            }
        }

        public FormulaData[] GetFormulaDataArray()
        {
            return ColumnData._formulaDataHeap.Values;
        }

        /// <summary>
        /// Lets the current data entry produce the value for this row itself, rather than reading a
        /// typed heap directly.
        /// </summary>
        public object GetFormulaResult(int row)
        {
            return ColumnData._dataBlock.Values[this.EntryIndex].GetValue(ColumnData, row);
        }

        public decimal[] GetDecimalArray()
        {
            return ColumnData._decimalHeap.Values;
        }

        public double[] GetDoubleArray()
        {
            return ColumnData._doubleHeap.Values;
        }

        // handled values are : 1-8 bytes format, bool and datetime format
        public long[] GetInt64Array()
        {
            // Hands the double heap to the converter and returns what it gives back as Int64Array.
            // The DateTime and TimeSpan cases of GetValue read their ticks or binary form through
            // this.
            _arrayConverter.DoubleArray = ColumnData._doubleHeap.Values;
            return _arrayConverter.Int64Array;
        }

        // handled values are : 1-8 bytes format, bool and datetime format
        public ulong[] GetUInt64Array()
        {
            _arrayConverter.DoubleArray = ColumnData._doubleHeap.Values;
            return _arrayConverter.UInt64Array;
        }

        public int[] GetInt32Array()
        {
            return ColumnData._intHeap.Values;
        }

        // handled values are : 1-4 bytes format, bool
        public uint[] GetUInt32Array()
        {
            _arrayConverter.Int32Array = ColumnData._intHeap.Values;
            return _arrayConverter.UInt32Array;
        }

        // handled values are : 1-4 bytes format, bool
        public float[] GetFloatArray()
        {
            _arrayConverter.Int32Array = ColumnData._intHeap.Values;
            return _arrayConverter.FloatArray;
        }

        public short[] GetInt16Array()
        {
            return ColumnData._shortHeap.Values;
        }

        // handled values are : 1-2 bytes format, bool
        public ushort[] GetUInt16Array()
        {
            _arrayConverter.Int16Array = ColumnData._shortHeap.Values;
            return _arrayConverter.UInt16Array;
        }

        // handled values are : char format, bool
        public char[] GetCharArray()
        {
            _arrayConverter.Int16Array = ColumnData._shortHeap.Values;
            return _arrayConverter.CharArray;
        }

        public byte[] GetByteArray()
        {
            return ColumnData._byteHeap.Values;
        }

        // handled values are : 1 byte format, bool
        public sbyte[] GetSByteArray()
        {
            _arrayConverter.ByteArray = ColumnData._byteHeap.Values;
            return _arrayConverter.SByteArray;
        }

        public CalcError[] GetCalcErrorArray()
        {
            _arrayConverter.ByteArray = ColumnData._byteHeap.Values;
            return _arrayConverter.CalcErrorArray;
        }

        public object[] GetObjectArray()
        {
            return ColumnData._objectHeap.Values;
        }

        /// <summary>
        /// Example: a block starting at RowIndex 10 with ArrayIndex 100 reads row 12 from slot 12 -
        /// 10 + 100 = 102. Empty blocks and unlisted types return null.
        /// </summary>
        public object GetValue(int row)
        {
            switch (DataType)
            {
                case ColumnData.DataType.Object:
                    return GetObjectArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Boolean:
                    // Booleans are stored one per byte, and only the value 255 counts as true.
                    return GetByteArray()[row - RowIndex + ArrayIndex] == 255;
                case ColumnData.DataType.Error:
                    return GetCalcErrorArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.SByte:
                    return GetSByteArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Byte:
                    return GetByteArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Int16:
                    return GetInt16Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.UInt16:
                    return GetUInt16Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Int32:
                    return GetInt32Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.UInt32:
                    return GetUInt32Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Single:
                    return GetFloatArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Double:
                    return GetDoubleArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Int64:
                    return GetInt64Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.UInt64:
                    return GetUInt64Array()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.Decimal:
                    return GetDecimalArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.TimeSpan:
                    return new TimeSpan(GetInt64Array()[row - RowIndex + ArrayIndex]);
                case ColumnData.DataType.DateTime:
                    return DateTime.FromBinary(GetInt64Array()[row - RowIndex + ArrayIndex]);
                case ColumnData.DataType.Char:
                    return GetCharArray()[row - RowIndex + ArrayIndex];
                case ColumnData.DataType.String:
                    // Strings are stored as Int32 indices into the workbook's shared-string table.
                    return _worksheet._workbook._sharedStrings.GetText(GetInt32Array()[row - RowIndex + ArrayIndex]);
                case ColumnData.DataType.Formula:
                    var index = row - RowIndex + ArrayIndex;
                    // May rewrite index and picks which formula-data array to read, so the slot
                    // used below comes from this call and not from the plain offset.
                    var formulaDataArray = ColumnData.StartGettingFormulaValue(row, ref index);
                    switch (formulaDataArray[index]._valueType)
                    {
                        case FormulaData.ValueType.Zero:
                            // A formula whose value type is Zero yields a boxed int 0, not a
                            // double.
                            return 0;
                        case FormulaData.ValueType.Number:
                            return formulaDataArray[index].Value;
                        case FormulaData.ValueType.Logical:
                            return formulaDataArray[index].Boolean;
                        case FormulaData.ValueType.Error:
                            return formulaDataArray[index].Error;
                        case FormulaData.ValueType.Text:
                            return formulaDataArray[index].TextValue;
                        case FormulaData.ValueType.EmptyText:
                            return "";
                        case FormulaData.ValueType.Date:
                            return formulaDataArray[index].Date;
                        case FormulaData.ValueType.TimeSpan:
                            return formulaDataArray[index].TimeSpan;
                        case FormulaData.ValueType.SpilledArray:
                            // A spilled array reports only its first value for this cell.
                            return formulaDataArray[index].ArrayReference.FirstValue.Box();
                        case FormulaData.ValueType.SpilledArrayError:
                            return CalcError.Spill;
                    }
                    break;
            }
            return null;
        }

        /// <summary>
        /// move to next row within current block
        /// </summary>
        /// <returns></returns>
        public bool MoveNext()
        {
            // At EndRowIndex the walk ends. At the last row of a block, control passes to
            // MoveNextBlock. Before the first call, RowIndex and RowIndex2 are both -1, so the
            // first call also goes to MoveNextBlock.
            if (RowIndex >= EndRowIndex)
                return false;
            else if (RowIndex == RowIndex2)
                return MoveNextBlock();

            RowIndex++;
            ArrayIndex++;
            return true;
        }

        /// <summary>
        /// move to next block which has same values
        /// </summary>
        /// <returns></returns>
        public bool MoveNextBlock()
        {
            // When no walk has started, the position is found by searching from StartRowIndex
            // instead of stepping from the previous entry.
            if (EntryIndex < 0)
            {
                RowIndex = StartRowIndex;
                FindFromScratch();
            }
            else
            {
                RowIndex = RowIndex2 + 1;
                if (RowIndex > EndRowIndex)
                    return false;

                // Example of the gap case: the previous block ended at row 14 and the next entry
                // starts at row 20, with EndRowIndex 100. Length is min(101, 20) - 15 = 5, so rows
                // 15 to 19 are returned as Empty. EntryIndex is not changed, so the next call
                // finds the same entry again.
                var index = ColumnData._dataBlock.GetNextRawIndex(EntryIndex);
                if (index < ColumnData._dataBlock.Values.Length)
                {
                    var entry = ColumnData._dataBlock.Values[index];
                    if (RowIndex < entry.RowIndex)
                    {
                        Length = Math.Min(EndRowIndex + 1, entry.RowIndex) - RowIndex;
                        DataType = ColumnData.DataType.Empty;
                    }
                    else
                    {
                        // Example: an entry starting at row 20 with length 8, RowIndex 20 and
                        // EndRowIndex 24 gives min(24 - 20 + 1, 8) = 5 rows, covering 20 to 24.
                        Length = Math.Min(EndRowIndex - Math.Max(entry.RowIndex, RowIndex) + 1, entry.Length);
                        ArrayIndex = entry.ArrayIndex;
                        DataType = entry.DataType;
                        EntryIndex = index;
                    }
                }
                else
                {
                    // Past the last entry, the rest of the range up to EndRowIndex is one Empty
                    // block.
                    DataType = ColumnData.DataType.Empty;
                    Length = EndRowIndex - RowIndex + 1;
                }
            }

            RowIndex2 = RowIndex + Length - 1;
            // A zero-length block ends the walk, which happens when the range is already used up.
            return Length > 0;
        }

        /// <summary>
        /// move to next block which has same values but except for formula
        /// </summary>
        /// <returns></returns>
        public bool MoveNextContantsBlock()
        {
            // Empty blocks are still returned. Only Formula blocks are passed over.
            bool sw = MoveNextBlock();
            while (sw && DataType == ColumnData.DataType.Formula)  // formula is a kind of special data formats, this method is going to skip this data formats.
                sw = MoveNextBlock();

            return sw;
        }

        /// <summary>
        /// move to next block which has same values only for formula
        /// </summary>
        /// <returns></returns>
        public bool MoveNextFormulaBlock()
        {
            // Uses the same stepping as MoveNextBlock, but loops until it lands on a Formula
            // block, so Empty and constant blocks are never returned.
            var fromScratch = EntryIndex < 0;
            while (true)
            {
                if (fromScratch)
                {
                    fromScratch = false;
                    RowIndex = StartRowIndex;
                    FindFromScratch();
                }
                else
                {
                    RowIndex = RowIndex2 + 1;
                    if (RowIndex > EndRowIndex)
                        return false;

                    var index = ColumnData._dataBlock.GetNextRawIndex(EntryIndex);
                    if (index < ColumnData._dataBlock.Values.Length)
                    {
                        var entry = ColumnData._dataBlock.Values[index];
                        if (RowIndex < entry.RowIndex)
                        {
                            Length = Math.Min(EndRowIndex + 1, entry.RowIndex) - RowIndex;
                            DataType = ColumnData.DataType.Empty;
                        }
                        else
                        {
                            Length = Math.Min(EndRowIndex - entry.RowIndex + 1, entry.Length);
                            ArrayIndex = entry.ArrayIndex;
                            DataType = entry.DataType;
                            EntryIndex = index;
                        }
                    }
                    else
                    {
                        DataType = ColumnData.DataType.Empty;
                        Length = EndRowIndex - RowIndex + 1;
                    }
                }

                // The walk also stops when a step yields no rows.
                if (Length == 0)
                    return false;
                RowIndex2 = RowIndex + Length - 1;
                if (DataType != ColumnData.DataType.Formula)  // formula is a kind of special data formats, this method is going to skip other data formats.
                    continue;

                return true;
            }
        }

        /// <summary>
        /// Places the cursor at RowIndex from scratch. If RowIndex falls inside the entry that
        /// GetDataEntryRawIndex returns, the cursor points at that entry's offset. Otherwise the
        /// row lies in the gap after that entry. When ColumnData is null, nothing is changed.
        /// </summary>
        private void FindFromScratch()
        {
            if (ColumnData == null)
                return;
            EntryIndex = ColumnData.GetDataEntryRawIndex(RowIndex);
            var entries = ColumnData._dataBlock.Values;
            var offset = RowIndex - entries[EntryIndex].RowIndex;
            if (offset < entries[EntryIndex].Length)
            {
                ArrayIndex = entries[EntryIndex].ArrayIndex + offset;
                DataType = entries[EntryIndex].DataType;
            }
            else
            {
                DataType = ColumnData.DataType.Empty;
            }

            if (DataType != ColumnData.DataType.Empty)
            {
                // A non-empty block runs to the end of the entry or to EndRowIndex, whichever
                // comes first.
                Length = Math.Min(entries[EntryIndex].EndRowIndex, EndRowIndex) - RowIndex + 1;
            }
            else
            {
                // Example: the entry covers rows 5 to 9, RowIndex is 12 and the next entry starts
                // at row 20. Since offset 7 >= 5 the block is Empty, and its length is
                // min(EndRowIndex, 19) - 12 + 1 = 8 when EndRowIndex is 100. With no later entry,
                // the gap runs to the worksheet's last row.
                var nextIndex = ColumnData._dataBlock.GetNextRawIndex(EntryIndex);
                var entryRowIndex = (nextIndex < entries.Length)
                    ? entries[nextIndex].RowIndex - 1 : ColumnData._worksheet.RowCount - 1;
                Length = Math.Min(EndRowIndex, entryRowIndex) - RowIndex + 1;
            }
        }

        /// <summary>
        /// Returns the first column data to walk, or null when the non-binding path finds no
        /// non-empty column within column..column2. Each caller must then drive the cursor with a
        /// block move or MoveNext.
        /// </summary>
        internal ColumnData Init(WorksheetBase worksheet, int column, int column2, int startRow, int endRow, bool direct = false, bool allowAggregateFunctions = true, bool useExternalStringHeap = false)
        {
            // useExternalStringHeap (MMULT passes true, reading numbers only) is not read: no caller shows what it would change.
            _allowAggregateFunctions = allowAggregateFunctions;
            // A linked external worksheet first loads the requested cells, with the row and column
            // limits clipped to its own size.
            if (worksheet is ExternalWorksheet externalWorksheet && externalWorksheet.IsLinked())
                externalWorksheet.GrabData(startRow, column, Math.Min(externalWorksheet.RowCount, endRow), Math.Min(externalWorksheet.ColumnCount, column2));

            StartRowIndex = startRow;
            EndRowIndex = endRow;
            _column = column;
            _column2 = column2;
            var dataStorage = _dataStorage = (_worksheet = worksheet)._dataStorage;
            // With data binding, bound columns are tried in turn from column to column2. The first
            // that holds data in the row range is kept, and _column is left pointing at it.
            if (direct == false && dataStorage.IsBindingData())  // in case of materialized view, all columns has same capacity. so follow relatation with data binding even though column is empty.
            {
                _isUsedDataBinding = true;
                while (_column <= _column2)
                {
                    ColumnData = dataStorage.GetDataBindingColumnData(_column, startRow, endRow, false);
                    if (ColumnData != null && ColumnData.IsEmpty(startRow, endRow) == false)
                    {
                        if (allowAggregateFunctions == false)
                            ColumnData.Clear_SubTotal_Agg_Formula_Cells(startRow, endRow);
                        break;
                    }
                    _column++;
                }
            }
            else
            {
                // The non-binding path asks the storage for the next non-empty column after column
                // - 1 and keeps the returned key, so that MoveNextNonEmptyColumn can continue from
                // it.
                _quickAccessKey = dataStorage.NextNonEmptyQuickAccessKey(column - 1, out ColumnData, out var nextColumn);
                if (nextColumn > column2 || _quickAccessKey == -1)
                    return null;
            }

            // Resets the cursor so that the first block move starts with FindFromScratch.
            EntryIndex = ArrayIndex = RowIndex2 = RowIndex = -1;
            DataType = ColumnData.DataType.Empty;
            return ColumnData;
        }

        /// <summary>
        /// Only the data-binding path releases the current column's interned strings, and the flag
        /// is cleared so a second call does nothing.
        /// </summary>
        internal void Dispose()
        {
            if (_isUsedDataBinding)
            {
                if (ColumnData != null)
                    ColumnData.ReleaseInternedStrings();
                _isUsedDataBinding = false;
            }
        }

        /// <summary>
        /// Swaps in other column data and restarts the cursor, keeping the row range and column
        /// bounds.
        /// </summary>
        internal void AssignTemporary(ColumnData columnData)
        {
            ColumnData = columnData;
            RowIndex = RowIndex2 = ArrayIndex = EntryIndex = -1;
            DataType = ColumnData.DataType.Empty;
        }

        /// <summary>
        /// Advances to the next column in the range that holds data, and returns null once past
        /// _column2. On the binding path, the interned strings of the column being left are
        /// released first, and aggregate cells are cleared again when they are not allowed.
        /// </summary>
        internal ColumnData MoveNextNonEmptyColumn()
        {
            if (_isUsedDataBinding)
            {
                ColumnData.ReleaseInternedStrings();
                do
                {
                    if (++_column > _column2)
                        return null;
                    ColumnData = _dataStorage.GetDataBindingColumnData(_column, StartRowIndex, EndRowIndex, false);
                } while (ColumnData == null || ColumnData.IsEmpty(StartRowIndex, EndRowIndex));
                if (_allowAggregateFunctions == false)
                    ColumnData.Clear_SubTotal_Agg_Formula_Cells(StartRowIndex, EndRowIndex);
            }
            else
            {
                // Continues from the key stored by the previous call, not from _column.
                _quickAccessKey = _dataStorage.NextNonEmptyQuickAccessKey(_quickAccessKey, out ColumnData, out var column);
                if (column > _column2 || _quickAccessKey == -1)
                    return null;
            }

            EntryIndex = ArrayIndex = RowIndex2 = RowIndex = -1;
            DataType = ColumnData.DataType.Empty;
            return ColumnData;
        }

        /// <summary>
        /// Points the cursor at a single given column over startRow..endRow, without any worksheet
        /// or column-range lookup.
        /// </summary>
        internal void Init(ColumnData columnData, int startRow, int endRow)
        {
            StartRowIndex = startRow;
            EndRowIndex = endRow;
            ColumnData = columnData;

            RowIndex = RowIndex2 = ArrayIndex = EntryIndex = -1;
            DataType = ColumnData.DataType.Empty;
        }

        /// <summary>
        /// Only EntryIndex is reset, so the next MoveNextBlock or MoveNextFormulaBlock searches
        /// again from StartRowIndex in the same column.
        /// </summary>
        internal void ReInit()
        {
            EntryIndex = -1;
        }
    }
}
