/*
 * Loads the numeric values of a worksheet range or an array constant into a reusable buffer of
 * doubles, up to 10000 cells at a time. The constructor sets up one cursor per range column and
 * the counts of cells remaining and fetched. Each FetchValues call then refills the buffer from
 * index 0 with the next chunk in row-major order, resuming where the previous call stopped. Cells
 * with no column storage, non-numeric data or an error are written as negative infinity, and
 * errors are also reported through the evaluation context. The counters and cursor positions carry
 * over between calls, so fetches must follow the constructor in sequence.
 */
namespace GrapeCity.Spreadsheet
{
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using GrapeCity.Spreadsheet.CalcEngine;

#pragma warning disable 169 // for unused code
    [StructLayout(LayoutKind.Auto)]
    internal struct BufferLoader
    {
        /// <summary>
        /// Chunk size: each fetch writes at most this many cells into the buffer.
        /// </summary>
        internal const int BUFFER_SIZE = 10000;

        /// <summary>
        /// Cells still to fetch; starts at rows times columns and drops by each chunk taken.
        /// </summary>
        internal int RemainCount;
        /// <summary>
        /// Cells already fetched; the array-constant path uses it as the start index into the item
        /// array.
        /// </summary>
        internal int FetchCount;
        /// <summary>
        /// Reused by every fetch and overwritten from index 0, so slots past the current chunk keep
        /// values from earlier calls.
        /// </summary>
        internal double[] NumberBufferArray;
        /// <summary>
        /// Row width in cells, used during range fetches to decide where a row ends.
        /// </summary>
        internal int ColumnCount;
        /// <summary>
        /// One cursor per range column, with index 0 the range's first column; columns without
        /// storage keep a default cursor whose ColumnData is null.
        /// </summary>
        internal ColumnDataJumper[] Jumpers;
        /// <summary>
        /// Sheet column where the next range fetch resumes; subtracting the range's first column
        /// gives the index into Jumpers.
        /// </summary>
        internal int ActiveColumn;
        /// <summary>
        /// Taken from the first column's cursor only.
        /// </summary>
        internal bool _isUsingDataSource;

        /// <summary>
        /// Prepares the loader for an array constant or a range and throws NotSupportedException
        /// for any other value type. In both supported cases the total cell count is rows times
        /// columns, and the buffer is allocated after the switch.
        /// </summary>
        internal BufferLoader(GrapeCity.CalcEngine.Value result, GrapeCity.CalcEngine.EvaluationContext context)
        {
                switch (result._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.ArrayConstants:
                        {
                            // Array constants need no cursors; resetting the whole struct clears
                            // Jumpers, ColumnCount and ActiveColumn before the shared counters
                            // below are set.
                            this = default(BufferLoader);
                            break;
                        }

                    case GrapeCity.CalcEngine.ValueType.Range:
                    case GrapeCity.CalcEngine.ValueType.ExternalRange:
                    {
                        // The owning sheet is the result's reference source, or the context's when
                        // the result has none.
                        WorksheetBase sheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        WorksheetDataStorage dataStorage = sheet._dataStorage;
                        GrapeCity.CalcEngine.RangeReference accessibleReference = result.GetAccessibleReference(context);

                        // Set jumpers to each columns.
                        Jumpers = new ColumnDataJumper[accessibleReference.Column2 - accessibleReference.Column + 1];
                        int column1 = accessibleReference.Column;
                        int column2 = accessibleReference.Column2;
                        int row1 = accessibleReference.Row;
                        int row2 = accessibleReference.Row2;
                        int column = column1;
                        for (int i = 0; i < column2 - column1 + 1; i++)
                        {
                            // Columns with no storage get no Init call, so later fetches write
                            // negative infinity for every cell in them.
                            if (dataStorage[column] != null)
                            {
                                Jumpers[i].Init(sheet, column, column, row1, row2, false, true);
                            }

                            column++;
                        }

                        _isUsingDataSource = Jumpers[0]._isUsedDataBinding;

                        // The first row starts at the first column's storage index when that
                        // column has storage, otherwise at the range's first column.
                        int activeColumn = Jumpers[0].ColumnData != null ? Jumpers[0].ColumnData.ColumnIndex : accessibleReference.Column;
                        ActiveColumn = activeColumn;

                        ColumnCount = result.GetColumnCount(context);

                        break;
                    }

                    default:
                    {
                        // Should not be reached.
                        throw new NotSupportedException();
                    }
                }

            // For example, 4 rows by 3 columns gives 12 cells left and none fetched yet.
            RemainCount = result.GetRowCount(context, false) * result.GetColumnCount(context);
            FetchCount = 0;
            NumberBufferArray = new double[BUFFER_SIZE];
        }

        /// <summary>
        /// Dispatches on the value type; any type other than array constants and ranges leaves the
        /// buffer and counters untouched.
        /// </summary>
        internal void FetchValues(GrapeCity.CalcEngine.Value result, GrapeCity.CalcEngine.EvaluationContext context)
        {
            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.ArrayConstants:
                {
                    GrapeCity.CalcEngine.ArrayConstants arrayConstants = result.GetValuesArray();
                    FetchValues(context, arrayConstants);
                    break;
                }

                case GrapeCity.CalcEngine.ValueType.Range:
                case GrapeCity.CalcEngine.ValueType.ExternalRange:
                {
                    FetchValues(context,
                        (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
                        result);
                    break;
                }
            }


        }

        /// <summary>
        /// Copies the next chunk of range cells into the buffer, row by row. The chunk size is
        /// taken and the counters are updated first. The loop then fills the rest of each row while
        /// the chunk still covers it, and finishes with a partial pass that records where the next
        /// call resumes. For 3 columns starting at sheet column 2 with 7 cells left, the passes
        /// fill 3, 3, then 1 cell, leaving ActiveColumn at 3, so the next call starts at jmp 1.
        /// </summary>
        private void FetchValues(GrapeCity.CalcEngine.EvaluationContext context,
            WorksheetBase sheet,
            GrapeCity.CalcEngine.Value result)
        {
            // With 25000 cells left, this takes 10000 and leaves 15000 for later calls.
            int remain = Math.Min(BUFFER_SIZE, RemainCount);
            RemainCount = RemainCount - remain;
            FetchCount = FetchCount + remain;

            int index2 = 0;
            GrapeCity.CalcEngine.RangeReference range = result.GetAccessibleReference(context);

            do
            {
                // Offset into the current row; it is zero unless the previous call ended mid-row.
                int jmp = ActiveColumn - range.Column;
                // True when the chunk reaches the end of the current row, including when it ends
                // exactly there.
                if (remain >= ColumnCount - jmp)
                {
                    // Fetch the remainder of this row
                    int column = jmp;
                    for (; column < ColumnCount; column++)
                    {
                        if (Jumpers[column].ColumnData != null)
                        {
                            // Each cursor is advanced before the read, so each read consumes one
                            // row of that column.
                            Jumpers[column].MoveNext();
                            NumberBufferArray[index2] = GetValueFromDataColumn(Jumpers[column], context);
                        }
                        else
                        {
                            // Negative infinity marks a cell whose column has no storage.
                            NumberBufferArray[index2] = double.NegativeInfinity;
                        }
                        index2++;
                    }
                    // With column storage in the first column, its current index gives the next
                    // row's start; without it, the next row starts at range.Column, the range's
                    // first column, so jmp on the next pass is 0.
                    if (Jumpers[0].ColumnData != null)
                    {
                        ActiveColumn = Jumpers[0].ColumnData.ColumnIndex;
                    }
                    else
                    {
                        ActiveColumn = range.Column;
                    }

                    // When this reaches 0, the loop condition ends the call with ActiveColumn
                    // already at the next row's start.
                    remain = remain - (ColumnCount - jmp);
                    continue;
                }

                // Last line
                if (remain < ColumnCount - jmp)
                {
                    int column = jmp;
                    while (column < jmp + remain)
                    {
                        if (Jumpers[column].ColumnData != null)
                        {
                            Jumpers[column].MoveNext();
                            NumberBufferArray[index2] = GetValueFromDataColumn(Jumpers[column], context);
                        }
                        else
                        {
                            NumberBufferArray[index2] = double.NegativeInfinity;
                        }
                        index2++;
                        column++;
                    }
                    // Turns the Jumpers index back into a sheet column, so the next call's jmp
                    // resumes right after the last cell written.
                    ActiveColumn = column + range.Column;

                    return;
                }
            } while (remain > 0);
        }

        /// <summary>
        /// Reads the value at the cursor's current array index from the heap that matches the
        /// column's data type, and converts it to a double. Non-numeric results and errors give
        /// negative infinity, and errors are also stored in context.Error.
        /// </summary>
        private double GetValueFromDataColumn(ColumnDataJumper jumper, GrapeCity.CalcEngine.EvaluationContext context)
        {
            int lastIndex = jumper.ArrayIndex;
            ColumnData columnData = jumper.ColumnData;

            switch (jumper.DataType)
            {
                case ColumnData.DataType.SByte:
                    {
                        int value0 = jumper.ColumnData._byteHeap.Values[lastIndex];
                        // The byte heap holds raw bytes; the sbyte cast restores the sign, so a
                        // stored 255 reads as -1.
                        return (sbyte)value0;
                    }
                case ColumnData.DataType.Byte:
                    {
                        int value0 = columnData._byteHeap.Values[lastIndex];
                        return value0;
                    }
                case ColumnData.DataType.Int16:
                    {
                        int value1 = columnData._shortHeap.Values[lastIndex];
                        return value1;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        int value1 = columnData._shortHeap.Values[lastIndex];
                        // Unsigned 16-bit values share the signed heap, and the cast reinterprets
                        // the bits, so a stored -1 reads as 65535.
                        return (ushort)value1;
                    }
                case ColumnData.DataType.Int32:
                    {
                        int value2 = columnData._intHeap.Values[lastIndex];
                        return value2;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        int value2 = columnData._intHeap.Values[lastIndex];
                        // In the same way, a stored -1 reads as 4294967295 here.
                        return (uint)value2;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var arr = jumper.GetInt64Array();
                        long value3 = arr[lastIndex];
                        return value3;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var arr = jumper.GetUInt64Array();
                        ulong value3 = arr[lastIndex];
                        return value3;
                    }
                case ColumnData.DataType.Single:
                    {
                        var arr = jumper.GetFloatArray();
                        float value4 = arr[lastIndex];
                        return value4;
                    }
                case ColumnData.DataType.Double:
                    {
                        double value4 = columnData._doubleHeap.Values[lastIndex];
                        return value4;
                    }
                case ColumnData.DataType.Decimal:
                {
                        var arr = jumper.GetDecimalArray();
                        var value5 = arr[lastIndex];
                        return (double)value5;
                }

                case ColumnData.DataType.DateTime:
                    {
                        // DateTime
                        var arr = jumper.GetInt64Array();
                        // Dates are kept in DateTime's 64-bit binary form and converted to a
                        // serial number using the context's 1904 and compatibility settings.
                        DateTime date = DateTime.FromBinary(arr[lastIndex]);
                        return GrapeCity.CalcEngine.CalcHelper.ToNumber(date, context._date1904, context.ExcelDateTimeCompatible);
                    }
                case ColumnData.DataType.Formula:
                    {
                        // Formula
                        FormulaData[] formulaData = columnData._formulaDataHeap.Values;
                        // Evaluates the formula if needed before its cached result is read; a
                        // circular reference is only flagged on the context, and the cached value
                        // is still read below.
                        if (formulaData[lastIndex].EnsureCalculated((SpreadEvaluationContext)context, columnData, jumper.RowIndex) == FormulaData.CalculateResult.CircularReference)
                        {
                            context._circularDetected = true;
                        }

                        switch (formulaData[lastIndex]._valueType)
                        {
                            case FormulaData.ValueType.Error:
                                {
                                    // The error is stored on the context, and the break leads to
                                    // the negative infinity return.
                                    context.Error = formulaData[lastIndex].Error;
                                    break;
                                }

                            case FormulaData.ValueType.Number:
                                {
                                    return formulaData[lastIndex].Value;
                                }

                            case FormulaData.ValueType.Date:
                                {
                                    return GrapeCity.CalcEngine.CalcHelper.ToNumber(formulaData[lastIndex].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                }

                            case FormulaData.ValueType.TimeSpan:
                                {
                                    return GrapeCity.CalcEngine.CalcHelper.ToNumber(formulaData[lastIndex].TimeSpan);
                                }

                            case FormulaData.ValueType.Zero:
                                {
                                    return 0;
                                }

                            case FormulaData.ValueType.SpilledArrayError:
                                {
                                    context.Error = GrapeCity.CalcEngine.CalcError.Spill;
                                    break;
                                }

                            case FormulaData.ValueType.SpilledArray:
                                {
                                    // For a spilled array, only its first value is used as this
                                    // cell's number.
                                    ref var item = ref formulaData[lastIndex].ArrayReference.FirstValue;
                                    switch (item._valueType)
                                    {
                                        case GrapeCity.CalcEngine.ValueType.Error:
                                        {
                                            context.Error = item._error;
                                            break;
                                        }
                                        case GrapeCity.CalcEngine.ValueType.Number:
                                            return item._number;
                                        case GrapeCity.CalcEngine.ValueType.Date:
                                            return GrapeCity.CalcEngine.CalcHelper.ToNumber(item._date, context.Date1904, context.ExcelDateTimeCompatible);
                                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                            return GrapeCity.CalcEngine.CalcHelper.ToNumber(item._timeSpan);
                                    }

                                    break;
                                }
                        }

                        // Errors and formula result types not handled above fall through to the
                        // negative infinity return.
                        break;
                    }

                case ColumnData.DataType.TimeSpan:
                    {
                        // The double heap slot holds the bits of a tick count rather than a
                        // numeric value; DoubleToInt64Bits recovers the ticks unchanged.
                        double value = columnData._doubleHeap.Values[lastIndex];
                        long valueDate = BitConverter.DoubleToInt64Bits(value);
                        return GrapeCity.CalcEngine.CalcHelper.ToNumber(new TimeSpan(valueDate));
                    }
            }

            // Reached by data types not listed above and by formula results that have no numeric
            // value.
            return double.NegativeInfinity;
        }

        /// <summary>
        /// Copies array items starting at FetchCount, so each call continues after the previous
        /// one, until the buffer is full or the array ends. Numbers pass through unchanged, dates
        /// and time spans become serial numbers, and other item types become negative infinity.
        /// </summary>
        private void FetchValues(GrapeCity.CalcEngine.EvaluationContext context,
                                 GrapeCity.CalcEngine.ArrayConstants arr)
        {
            int index2 = 0;
            var items = arr.GetArrayItems();

            for (int i = FetchCount, e = arr.Length; i < e; i++)
            {
                switch (items[i]._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        // An error item ends the fetch at once; the caller sees it through
                        // context.Error, and this call leaves the counters below unchanged.
                        context.Error = items[i]._error;
                        return;

                    case GrapeCity.CalcEngine.ValueType.Number:
                        NumberBufferArray[index2] = items[i]._number;
                        break;

                    case GrapeCity.CalcEngine.ValueType.Date:
                        NumberBufferArray[index2] = GrapeCity.CalcEngine.CalcHelper.ToNumber(items[i]._date, context._date1904, context.ExcelDateTimeCompatible);
                        break;

                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        NumberBufferArray[index2] = GrapeCity.CalcEngine.CalcHelper.ToNumber(items[i]._timeSpan);
                        break;

                    default:
                        NumberBufferArray[index2] = double.NegativeInfinity;
                        break;
                }

                index2++;

                // Stops at 10000 items so that the next call resumes at the updated FetchCount.
                if (index2 == BUFFER_SIZE)
                {
                    break;
                }
            }

            // The counters move by the number of items actually written; 12000 items are fetched
            // as 10000, then 2000.
            RemainCount = RemainCount - index2;
            FetchCount = FetchCount + index2;
        }

        /// <summary>
        /// Asks each column's storage to release its interned strings, skipping cursors whose
        /// ColumnData is null.
        /// </summary>
        internal void ReleaseInternedStrings()
        {
            for (int i = 0; i < Jumpers.Length; i++)
            {
                if (Jumpers[i].ColumnData != null)
                {
                    Jumpers[i].ColumnData.ReleaseInternedStrings();
                }
            }
        }
    }
#pragma warning restore 169
}
