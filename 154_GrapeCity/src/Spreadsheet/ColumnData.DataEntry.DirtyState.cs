/*
 * Reads and invalidates the cells of one run of a column's data. A DataEntry covers Length
 * consecutive rows starting at RowIndex, and their values sit in one of the column's typed heaps
 * starting at ArrayIndex, so row r maps to heap slot ArrayIndex + r - RowIndex. GetValue turns a
 * stored slot into a FormulaData result, calculating formula cells on demand and following spills.
 * The other methods walk a row range of formula cells in the formula-data heap. They reset
 * evaluation flags, mark spilled arrays dirty or circular, collect runs of circular cells, and
 * report changes to dependency tracking and the UI manager. Most take the owning ColumnData as a
 * parameter, because the entry itself holds only indices.
 */
using System;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet
{
    internal partial class ColumnData : IExpressionRangeContainer, IEquatable<ColumnData>
    {
        #region struct DataEntry
        internal partial struct DataEntry
        {
            /// <summary>
            /// Writes the value of the given row into result. Only the upper bound is checked, so
            /// row must not be below RowIndex. A row past the end of the run sets just the
            /// evaluation context's empty-cell type and leaves the rest of result as it was.
            /// </summary>
            internal void GetValue(ColumnData columnData, int row, ref FormulaData result)
            {
                int rowDiff = row - RowIndex;
                if (rowDiff >= Length)
                {
                    result._valueType = columnData._worksheet._workbook.EvaluationContext.EMPTY_CELL_EVALUATED_TYPE;
                    return;
                }

                // Each DataType selects a heap and an encoding. Several types are packed into a
                // wider or differently typed heap and are unpacked below.
                switch (DataType)
                {
                    case DataType.Object:
                        {
                            // Object cells hold boxed values. IConvertible values are mapped by
                            // type code to the calc engine's value kinds; anything else, including
                            // null, is passed through as a custom value.
                            var value = columnData._objectHeap.Values[ArrayIndex + rowDiff];
                            if (value is IConvertible convertible)
                            {
                                switch (convertible.GetTypeCode())
                                {
                                    case TypeCode.Boolean:
                                        result.SetValue(convertible.ToBoolean(null));
                                        break;
                                    case TypeCode.Char:
                                        // A char is returned as a one-character string.
                                        result.SetValue(convertible.ToChar(null).ToString());
                                        break;
                                    case TypeCode.SByte:
                                        result.SetValue(convertible.ToSByte(null));
                                        break;
                                    case TypeCode.Byte:
                                        result.SetValue(convertible.ToByte(null));
                                        break;
                                    case TypeCode.Int16:
                                        result.SetValue(convertible.ToInt16(null));
                                        break;
                                    case TypeCode.UInt16:
                                        result.SetValue(convertible.ToUInt16(null));
                                        break;
                                    case TypeCode.Int32:
                                        result.SetValue(convertible.ToInt32(null));
                                        break;
                                    case TypeCode.UInt32:
                                        result.SetValue(convertible.ToUInt32(null));
                                        break;
                                    case TypeCode.Int64:
                                        result.SetValue(convertible.ToInt64(null));
                                        break;
                                    case TypeCode.UInt64:
                                        result.SetValue(convertible.ToUInt64(null));
                                        break;
                                    case TypeCode.Single:
                                        result.SetValue(convertible.ToSingle(null));
                                        break;
                                    case TypeCode.Double:
                                        result.SetValue(convertible.ToDouble(null));
                                        break;
                                    case TypeCode.Decimal:
                                        // Decimal is narrowed to double, so digits beyond double
                                        // precision are lost.
                                        result.SetValue((double)convertible.ToDecimal(null));
                                        break;
                                    case TypeCode.DateTime:
                                        // A date becomes a serial number, using the column's 1904
                                        // date system and compatibility settings.
                                        result.SetValue(CalcHelper.ToNumber(convertible.ToDateTime(null),
                                            columnData.Date1904, columnData.ExcelDateTimeCompatible));
                                        break;
                                    case TypeCode.String:
                                        result.SetValue(convertible.ToString(null));
                                        break;
                                    default:
                                        // Type codes not listed above, such as DBNull or Empty,
                                        // read as zero.
                                        result.SetValue(0d);
                                        break;
                                }
                            }
                            else
                            {
                                result.SetCustomValue(value);
                            }
                        }
                        break;

                    case DataType.Boolean:
                        // Booleans are stored as a byte where 0xFF means true. Any other byte
                        // reads as false.
                        result.SetValue(columnData._byteHeap.Values[ArrayIndex + rowDiff] == 0xFF);
                        break;
                    case DataType.Char:
                        // Chars share the 16-bit heap and are returned as one-character strings.
                        result.SetValue(((char)columnData._shortHeap.Values[ArrayIndex + rowDiff]).ToString());
                        break;
                    case DataType.SByte:
                        result.SetValue((sbyte)columnData._byteHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.Byte:
                        result.SetValue(columnData._byteHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.Int16:
                        result.SetValue(columnData._shortHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.UInt16:
                        // The 16-bit heap is signed, so UInt16 values are reinterpreted rather
                        // than converted. For example, a stored -1 reads as 65535.
                        result.SetValue(unchecked((ushort)columnData._shortHeap.Values[ArrayIndex + rowDiff]));
                        break;
                    case DataType.Int32:
                        result.SetValue(columnData._intHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.UInt32:
                        result.SetValue((uint)columnData._intHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.Int64:
                        // 64-bit integers are stored bit for bit in the double heap. The bits are
                        // reinterpreted, not converted numerically.
                        result.SetValue(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + rowDiff]));
                        break;
                    case DataType.UInt64:
                        result.SetValue(unchecked((ulong)BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + rowDiff])));
                        break;
                    case DataType.Single:
                        // Singles are stored as their 32-bit pattern in the int heap and are
                        // rebuilt from its bytes.
                        result.SetValue(BitConverter.ToSingle(BitConverter.GetBytes(columnData._intHeap.Values[ArrayIndex + rowDiff]), 0));
                        break;
                    case DataType.Double:
                        result.SetValue(columnData._doubleHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.Decimal:
                        result.SetValue((double)columnData._decimalHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.DateTime:
                        // DateTimes are kept as 64-bit binary form in the double heap. They are
                        // restored with FromBinary before conversion to a serial number.
                        result.SetValue(CalcHelper.ToNumber(DateTime.FromBinary(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + rowDiff])),
                            columnData.Date1904, columnData.ExcelDateTimeCompatible));
                        break;
                    case DataType.String:
                        {
                            // Non-negative handles index the plain shared-string storage. Negative
                            // handles are the bitwise complement of a rich-text index, so -1 maps
                            // to rich text 0, and only its text is returned.
                            int stringHandle = columnData._intHeap.Values[ArrayIndex + rowDiff];
                            if (stringHandle >= 0)
                            {
                                result.SetValue(columnData._worksheet._workbook._sharedStrings._stringStorage.Get(stringHandle));
                            }
                            else
                            {
                                result.SetValue(columnData._worksheet._workbook._sharedStrings._richTextStorage.Get(~stringHandle).Text);
                            }
                        }
                        break;
                    case DataType.Formula:
                        {
                            var ws = columnData._worksheet;
                            var workbookSet = ws._workbookSet;
                            // Tracking opens before any calculation so that cells computed here
                            // are recorded. It closes after the calculation block, which every
                            // path through this case reaches.
                            bool valueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
                            if (valueChangedEventAvailable)
                            {
                                workbookSet.StartTrackingValueChangedCells();
                            }

                            var calcEngine = workbookSet._calcEngine;
                            // needCalc is true only in automatic calculation for this worksheet.
                            // In manual mode the stored result is read unless the value is marked
                            // undefined.
                            bool needCalc = calcEngine.IsAutoCalculation(ws);
                            calcEngine.StartGettingFormulaValues();
                            var formulaDataHeap = columnData._formulaDataHeap.Values;
                            int arrayIndex = ArrayIndex + rowDiff;

                            // Calculate when automatic and the cell is neither calculated nor
                            // calculating. Also calculate in any mode when the value is undefined
                            // and the cell is not currently calculating, so a cell already being
                            // evaluated is not entered again.
                            if (needCalc && !(formulaDataHeap[arrayIndex].IsCalculated || formulaDataHeap[arrayIndex].IsCalculating) ||
                                (formulaDataHeap[arrayIndex]._flags & (FormulaData.FormulaDataFlags.Calculating | FormulaData.FormulaDataFlags.UndefinedValue)) == FormulaData.FormulaDataFlags.UndefinedValue)
                            {
                                int co = columnData.ColumnIndex;
                                var ctx = calcEngine._evaluationContext;
                                byte ret = formulaDataHeap[arrayIndex].Calculate(calcEngine, ctx, columnData, row);
                                // Return code 2 may first finish the evaluation stack, then
                                // handles a spill like code 3. Other codes handle a spill only if
                                // the context reports one.
                                switch (ret)
                                {
                                    case 2:
                                        if (ctx.IsFullStackCalculatable)
                                        {
                                            bool fullStackResult = false;
                                            ctx.CalculateFullStack(ref fullStackResult);
                                        }

                                        if (!ctx.SpilledDynamicArray) break;
                                        goto case 3;
                                    case 3:
                                        // After a spill, the column object and formula heap are
                                        // re-read from the worksheet storage and the slot is
                                        // looked up again. The value is then read from the
                                        // column's current data rather than from references taken
                                        // before calculation.
                                        columnData = ws._dataStorage[co];
                                        arrayIndex = columnData.GetArrayIndex(row);
                                        formulaDataHeap = columnData._formulaDataHeap.Values;
                                        if (valueChangedEventAvailable)
                                        {
                                            int co2 = columnData.ColumnIndex;
                                            formulaDataHeap[arrayIndex].GetSpilledDynamicArraySize(out var rw2, out var co3);
                                            // Reports the whole spilled area, from this cell down
                                            // and right by the array size. For example, a 3x2
                                            // array at row 10, column 4 covers rows 10 to 12 and
                                            // columns 4 to 5.
                                            workbookSet.TrackCalculatedCell((Worksheet)ws, row, co2, row + rw2 - 1, co2 + co3 - 1);
                                        }

                                        break;
                                    default:
                                        if (ctx.SpilledDynamicArray) goto case 3;
                                        break;
                                }
                            }

                            if (valueChangedEventAvailable)
                            {
                                workbookSet.StopTrackingValueChangedCells();
                            }

                            // Copies the formula's cached value into result. A Reference value
                            // leaves result unchanged.
                            switch (formulaDataHeap[arrayIndex]._valueType)
                            {
                                case FormulaData.ValueType.Reference:
                                    break;
                                case FormulaData.ValueType.Zero: //For IFERROR without arg, zero Value with Zero ValueType will be returned.
                                    result._valueType = FormulaData.ValueType.Zero;
                                    break;
                                case FormulaData.ValueType.Number:
                                    result.SetValue(formulaDataHeap[arrayIndex].Value);
                                    break;
                                case FormulaData.ValueType.Text:
                                    result.SetValue(formulaDataHeap[arrayIndex].TextValue);
                                    break;
                                case FormulaData.ValueType.Logical:
                                    result.SetValue(formulaDataHeap[arrayIndex].Boolean);
                                    break;
                                case FormulaData.ValueType.Error:
                                    result.SetValue(formulaDataHeap[arrayIndex].Error);
                                    break;
                                case FormulaData.ValueType.EmptyText:
                                    // An empty-text result is returned as an empty string, not as
                                    // an empty cell.
                                    result.SetValue("");
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    result.SetValue(formulaDataHeap[arrayIndex].TimeSpan);
                                    break;
                                case FormulaData.ValueType.Date:
                                    result.SetValue(formulaDataHeap[arrayIndex].Date);
                                    break;
                                case FormulaData.ValueType.Null:
                                    result._valueType = FormulaData.ValueType.Null;
                                    break;
                                case FormulaData.ValueType.SpilledArrayError:
                                    // A spill that could not be placed reads as the spill error.
                                    result.SetValue(CalcError.Spill);
                                    break;
                                case FormulaData.ValueType.SpilledArray:
                                    // The cell holding a spilled array reads as the array's first
                                    // element.
                                    result.SetValue(columnData._worksheet._workbookSet._calcEngine._evaluationContext, ref formulaDataHeap[arrayIndex].ArrayReference.FirstValue);
                                    break;
                                case FormulaData.ValueType.Object:
                                    result.SetCustomValue(formulaDataHeap[arrayIndex].Obj);
                                    break;
                            }
                        }
                        break;

                    case DataType.Error:
                        // Errors are stored as a single byte code.
                        result.SetValue((CalcError)columnData._byteHeap.Values[ArrayIndex + rowDiff]);
                        break;
                    case DataType.TimeSpan:
                        // TimeSpans are stored as 64-bit values in the double heap and converted
                        // to a number.
                        result.SetValue(SpreadsheetHelper.ToTimeSpanNumber(BitConverter.DoubleToInt64Bits(columnData._doubleHeap.Values[ArrayIndex + rowDiff])));
                        break;
                }
            }

            /// <summary>
            /// Resets each formula cell from startRow to endRow to an undefined value. With
            /// detectCircularCells, runs of consecutive circular cells are collected first as
            /// column ranges marked false. Otherwise each calculated cell holding a spilled array
            /// has its spill removed and its dependents notified. endRow must lie within this
            /// entry, because the heap index is not bounded by Length.
            /// </summary>
            internal void ClearCircularReferenceState(ColumnData columnData, int startRow, int endRow, ref DynamicArray<TupleCore<WorksheetReference, bool>> circularCells, bool detectCircularCells)
            {
                int index = ArrayIndex + startRow - RowIndex;
                // dif converts a heap index back to its row: row = index + dif.
                var dif = startRow - index;
                var lastIndex = index + endRow - startRow;
                var heap = columnData._formulaDataHeap.Values;
                var ws = (Worksheet)columnData._worksheet;
                if (detectCircularCells)
                {
                    int col = columnData.ColumnIndex;
                    int firstCircularCell = -1;
                    // A run is tracked by its first heap index and closes at the first
                    // non-circular cell. For example, circular cells at rows 11 and 12 within rows
                    // 10 to 14 add the range 11..12.
                    for (; ; )
                    {
                        var flags = heap[index]._flags;
                        if ((flags & FormulaData.FormulaDataFlags.CircularReference) != 0)
                        {
                            if (firstCircularCell == -1)
                            {
                                firstCircularCell = index;
                            }
                        }
                        else if (firstCircularCell != -1)
                        {
                            circularCells.Add(new TupleCore<WorksheetReference, bool> { Item1 = new WorksheetReference(ws, new Reference(firstCircularCell + dif, col, index - 1 + dif, col)), Item2 = false });
                            firstCircularCell = -1;
                        }

                        // Clears the evaluated-value bits and sets UndefinedValue. GetValue then
                        // treats the cell as needing calculation unless it is marked calculating.
                        heap[index]._flags = (flags & ~FormulaData.FormulaDataFlags.EvaluatedValueMask) | FormulaData.FormulaDataFlags.UndefinedValue;
                        if (++index > lastIndex)
                            break;
                    }

                    // Closes a run that reaches the end of the range.
                    if (firstCircularCell != -1)
                    {
                        circularCells.Add(new TupleCore<WorksheetReference, bool> { Item1 = new WorksheetReference(ws, new Reference(firstCircularCell + dif, col, lastIndex + dif, col)), Item2 = false });
                    }
                }
                else
                {
                    for (; ; )
                    {
                        var flags = heap[index]._flags;
                        heap[index]._flags = (flags & ~FormulaData.FormulaDataFlags.EvaluatedValueMask) | FormulaData.FormulaDataFlags.UndefinedValue;
                        // Uses the flags read before the reset. Only a calculated cell whose value
                        // is the spilled array itself has a spill to remove.
                        if ((flags & (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray)) == (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.SpilledArray)
                                && heap[index]._valueType == FormulaData.ValueType.SpilledArray)
                        {
                            int col = columnData.ColumnIndex;
                            var row = index - ArrayIndex + RowIndex;
                            var arrayReference = heap[index].ArrayReference;
                            var num = arrayReference.RowDelta;
                            var spillEndRow = row + num;
                            var endCol = col + arrayReference.ColumnDelta;
                            var workbookSet = ws._workbookSet;
                            // Dependents of the spill are notified before the spilled cells are
                            // cleared from storage.
                            workbookSet.CalculationEngine.RequestNotifyDependencySpilledArray(ws, row, col, spillEndRow, endCol, true, false, flags, heap[index]._exprRangeIndex);
                            ws._dataStorage.ClearSpilledArray(row, col, spillEndRow, endCol, heap[index]._exprRangeIndex, false);
                            // When the spill covers further rows, this loop stops. The remaining
                            // rows are handled by looking up the data entry at the current row
                            // afresh and recursing from it, instead of using this entry's indices.
                            if (num != 0)
                            {
                                if (index >= lastIndex) break;
                                var startRow2 = index - ArrayIndex + RowIndex;
                                var indexOf = columnData.GetDataEntryRawIndex(startRow2);
                                var dataEntry = columnData._dataBlock.Values[indexOf];
                                dataEntry.ClearCircularReferenceState(columnData, startRow2, endRow, ref circularCells, detectCircularCells);
                                break;
                            }
                        }

                        if (++index > lastIndex)
                            break;
                    }
                }
            }

            /// <summary>
            /// Appends each run of consecutive cells in the range whose flags carry Calculated or
            /// CircularReference (either is enough) as a column range marked true. Cell flags are
            /// not changed.
            /// </summary>
            internal void AddDetectedCircularCells(ColumnData columnData, int startRow, int endRow, ref DynamicArray<TupleCore<WorksheetReference, bool>> circularCells)
            {
                // Same index mapping as ClearCircularReferenceState: the row of heap index i is i
                // + dif.
                int index = ArrayIndex + startRow - RowIndex;
                var dif = startRow - index;
                var lastIndex = index + endRow - startRow;
                var heap = columnData._formulaDataHeap.Values;
                var ws = (Worksheet)columnData._worksheet;
                int col = columnData.ColumnIndex;
                int firstCircularCell = -1;
                for (; ;)
                {
                    var flags = heap[index]._flags;
                    if ((flags & (FormulaData.FormulaDataFlags.Calculated | FormulaData.FormulaDataFlags.CircularReference)) != 0)
                    {
                        if (firstCircularCell == -1)
                        {
                            firstCircularCell = index;
                        }
                    }
                    else if (firstCircularCell != -1)
                    {
                        circularCells.Add(new TupleCore<WorksheetReference, bool> { Item1 = new WorksheetReference(ws, new Reference(firstCircularCell + dif, col, index - 1 + dif, col)), Item2 = true });
                        firstCircularCell = -1;
                    }

                    if (++index > lastIndex)
                        break;
                }

                // Closes a run that reaches endRow.
                if (firstCircularCell != -1)
                {
                    circularCells.Add(new TupleCore<WorksheetReference, bool> { Item1 = new WorksheetReference(ws, new Reference(firstCircularCell + dif, col, lastIndex + dif, col)), Item2 = true });
                }
            }

            /// <summary>
            /// Checks only the upper bound; rows before RowIndex are not rejected.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal bool IsEmpty(int row)
            {
                return row - RowIndex >= Length;
            }
            
            /// <summary>
            /// True past the run's end. Also true for a formula cell flagged as part of a spill
            /// whose value type is neither SpilledArray nor SpilledArrayError, meaning a cell
            /// filled by a spill rather than one holding the spill result or spill error.
            /// </summary>
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            internal bool IsEmptyOrSpilledArray(ColumnData columnData, int row)
            {
                int rowDiff = row - RowIndex;
                if (rowDiff >= Length)
                {
                    return true;
                }

                if (DataType == DataType.Formula)
                {
                    rowDiff += this.ArrayIndex;
                    ref FormulaData fd = ref columnData._formulaDataHeap.Values[rowDiff];
                    if ((fd._flags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
                    {
                        var valueType = fd._valueType;
                        if (valueType != FormulaData.ValueType.SpilledArrayError && valueType != FormulaData.ValueType.SpilledArray)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Walks the formula cells from startRow to endRow one expression range at a time. Each
            /// range whose calc node is not Untouched has its own rows, from its start row to its
            /// end row, marked dirty through SetDirty and is then moved to the untouched node. The
            /// first cell is always processed.
            /// </summary>
            internal void MoveToUntouchedCalcNode(ColumnData columnData, int startRow, int endRow)
            {
                int index = startRow - RowIndex;
                var heap = columnData._formulaDataHeap.Values;
                var calcEngine = columnData._worksheet._workbookSet._calcEngine;
                var expRanges = calcEngine._expressionRanges;
                int arrayIndex = ArrayIndex + index;
                for (; ; )
                {
                    int exprRangeIndex = heap[arrayIndex]._exprRangeIndex;
                    if (expRanges[exprRangeIndex].CalcNodeType != CalcNodeType.Untouched)
                    {
                        SetDirty(columnData, expRanges[exprRangeIndex]._startRow, expRanges[exprRangeIndex]._endRow, false, true);
                        calcEngine.MoveToUntouchedCalcNode(exprRangeIndex);
                    }

                    // Advancing by the range's RowCount visits rows that share a range only once.
                    // RowCount must be positive for the loop to end.
                    int rowCount = expRanges[exprRangeIndex].RowCount;
                    startRow += rowCount;
                    arrayIndex += rowCount;
                    if (startRow > endRow) break;
                }
            }

            /// <summary>
            /// Marks a spilled array dirty in the worksheet storage and returns the last row it
            /// spills into. The row is clamped to the expression range's end row, and the spill
            /// size is read from that row's formula data in the range's own column. For example,
            /// row 5 with RowDelta 3 dirties rows 5 to 8 and returns 8.
            /// </summary>
            private int SetDirtySpilledArray(ColumnData columnData, int row, int arrayIndex)
            {
                var ws = columnData._worksheet;
                var exprRagneIndex = columnData._formulaDataHeap.Values[arrayIndex]._exprRangeIndex;
                var expRanges = ws._workbookSet._calcEngine._expressionRanges;
                int endRow = expRanges[exprRagneIndex]._endRow;
                if (row < endRow)
                {
                    endRow = row;
                }

               var cda = expRanges[exprRagneIndex].Container.ColumnData;
                var col = cda.ColumnIndex;
                ref var fd = ref cda.GetFormulaDataRef(endRow);
                var endRow2 = endRow + fd.ArrayReference.RowDelta;
                ws._dataStorage.SetDirty(endRow, col, endRow2, col + fd.ArrayReference.ColumnDelta, exprRagneIndex);
                return endRow2;
            }

            /// <summary>
            /// Clears the evaluated-value flag of each non-circular formula cell from startRow to
            /// endRow; circular cells keep their state. A cell holding a spilled array dirties its
            /// whole spill area instead, and the walk skips the rows that spill covers. The
            /// do-while processes the first cell even when endRow is below startRow.
            /// </summary>
            internal void SetDirtyOnly(ColumnData columnData, int startRow, int endRow, bool clearFirstSpilledColumn)
            {
                int index = startRow - RowIndex;
                int arrayIndex = ArrayIndex + index;
                int lastArrayIndex = arrayIndex + endRow - startRow;
                int row = startRow;
                var heap = columnData._formulaDataHeap.Values;
                do
                {
                    var fdFlags = heap[arrayIndex]._flags;
                    if ((fdFlags & FormulaData.FormulaDataFlags.CircularReference) == 0)
                    {
                        if (heap[arrayIndex]._valueType == FormulaData.ValueType.SpilledArray)
                        {
                            // Jumps past the spill. If it returns 8 at row 5, row and arrayIndex
                            // advance by 3 here and by 1 more below, so the next cell visited is
                            // row 9.
                            var dif = SetDirtySpilledArray(columnData, row, arrayIndex) - row;
                            row += dif;
                            arrayIndex += dif;
                        }
                        else
                        {
                            heap[arrayIndex]._flags = fdFlags & ~FormulaData.FormulaDataFlags.EvaluatedValue;
                        }
                    }

                    ++row;
                } while (++arrayIndex <= lastArrayIndex);
            }

            /// <summary>
            /// Gives the bottom-right cell of the area a spilled-array value covers. For example, a
            /// 4-row by 2-column array at (2, 3) gives (5, 4). A 1x1 array, or any other value
            /// type, gives the cell itself.
            /// </summary>
            private void GetSpilledRange(int row, int column, FormulaData formulaData, out int row2, out int column2)
            {
                if(formulaData._valueType == FormulaData.ValueType.SpilledArray)
                {
                    var arrayReference = formulaData.ArrayReference;
                    var num2 = arrayReference.ColumnCount;
                    var num3 = arrayReference.RowCount;
                    if(num2 != 1|| num3 != 1)
                    {
                        row2 = row + num3 - 1;
                        column2 = column + num2 - 1;
                        return;
                    }
                }

                row2 = row;
                column2 = column;
            }

            /// <summary>
            /// Clears the evaluated-value flag of each non-circular formula cell in the range, with
            /// no special handling of spilled arrays. Circular cells keep their state, and at least
            /// one cell is always visited.
            /// </summary>
            internal void SetDirtyOnlyWithCircular(ColumnData columnData, int startRow, int endRow)
            {
                int index = startRow - RowIndex;
                int arrayIndex = ArrayIndex + index;
                int lastArrayIndex = arrayIndex + endRow - startRow;
                var heap = columnData._formulaDataHeap.Values;
                do
                {
                    var fdFlags = heap[arrayIndex]._flags;
                    if((fdFlags & FormulaData.FormulaDataFlags.CircularReference) == 0)
                    {
                        heap[arrayIndex]._flags = fdFlags & ~FormulaData.FormulaDataFlags.EvaluatedValue;
                    }
                } while (++arrayIndex <= lastArrayIndex);
            }

            /// <summary>
            /// Marks the formula cells from startRow to endRow as circular and calculated, clearing
            /// their calculation-state bits. A spill-flagged cell with an array reference instead
            /// has its whole array area marked circular through the worksheet storage. A
            /// spill-flagged cell without an array reference is left unchanged and skipped.
            /// </summary>
            internal void SetCircularState(ColumnData columnData, int startRow, int endRow)
            {
                int index = startRow - RowIndex;
                int arrayIndex = ArrayIndex + index;
                int lastArrayIndex = arrayIndex + endRow - startRow;
                var fdHeap = columnData._formulaDataHeap.Values;
                do
                {
                    FormulaData.FormulaDataFlags fdFlags = fdHeap[arrayIndex]._flags;
                    if ((fdFlags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
                    {
                        var arrayReference = fdHeap[arrayIndex].ArrayReference;
                        if(arrayReference != null)
                        {
                            columnData._worksheet._dataStorage.SetCircular(arrayReference.FirstRow, arrayReference.FirstColumn, arrayReference.LastRow, arrayReference.LastColumn, fdHeap[arrayIndex]._exprRangeIndex);
                        }

                        // Skips RowCount - 1 rows here, plus one more in the loop condition. A
                        // 3-row array therefore moves the index by 3.
                        arrayIndex += arrayReference != null ? arrayReference.RowCount - 1 : 0;
                    }
                    else
                    {
                        fdHeap[arrayIndex]._flags = (fdFlags & ~FormulaData.FormulaDataFlags.CalculationState) | (FormulaData.FormulaDataFlags.CircularReference | FormulaData.FormulaDataFlags.Calculated);
                    }
                } while (++arrayIndex <= lastArrayIndex);
            }

            /// <summary>
            /// Invalidates one formula cell and queues what depends on it, unless the cell belongs
            /// to the excluded expression range. A cell holding a spilled array dirties or clears
            /// its whole spill, may update data-table cells, resets its expression range state,
            /// pushes a spilled-array dependency and returns early. Other cells reset their
            /// evaluated value and push a single-cell dependent range, and changes go to the UI
            /// manager when one is attached.
            /// </summary>
            private void SetDirtyPrivate(ColumnData columnData, int startRow, FormulaData[] formulaDatas, int index, ref DependentCellsData dependentCellsData, bool rebuild = false)
            {
                ref FormulaData fd = ref formulaDatas[index];
                if(fd._exprRangeIndex == dependentCellsData.ExcludeExprRangeIndex)
                {
                    return;
                }

                bool movingCircularToUntouched = dependentCellsData.MovingCircularToUntouched;
                // UndefinedValue applies when a circular cell moves to untouched. Rebuild applies
                // when requested. Otherwise no extra flag is passed to the reset.
                var flags = movingCircularToUntouched ? FormulaData.FormulaDataFlags.UndefinedValue : (rebuild ? FormulaData.FormulaDataFlags.Rebuild : FormulaData.FormulaDataFlags.None);
                var ws = columnData._worksheet;
                var workbookSet = ws._workbookSet;
                var isUIManagerAttached = workbookSet._isUIManagerAttached;
                var uiManager = workbookSet._uiManager;
                var colIndex = columnData.ColumnIndex;
                var fdFlags = fd._flags;
                bool isSpilledArray = ((fdFlags & FormulaData.FormulaDataFlags.SpilledArray) != 0);
                if (isSpilledArray)
                {
                    switch (fd._valueType)
                    {
                        case FormulaData.ValueType.SpilledArrayError:
                            // A spill error is handled below like an ordinary cell, except for its
                            // UI range and its Spilling dependency type.
                            break;

                        case FormulaData.ValueType.SpilledArray:
                            var expRanges = workbookSet._calcEngine._expressionRanges;
                            var arrayRange = fd.ArrayReference;
                            var numCols = arrayRange.ColumnCount;
                            var numRows = arrayRange.RowCount;
                            int endRow = startRow + numRows - 1;
                            int endCol = colIndex + numCols - 1;
                            // When moving to untouched, the spill is cleared outright; otherwise
                            // its cells are only marked dirty.
                            if (dependentCellsData.MovingUntouched)
                            {
                                ws._dataStorage.ClearSpilledArray(startRow, colIndex, endRow, endCol, fd._exprRangeIndex, true);
                            }
                            else
                            {
                                ws._dataStorage.SetDirty(startRow, colIndex, endRow, endCol, fd._exprRangeIndex);
                            }

                            // Data-table cells are updated only outside injection mode, on sheets
                            // with table formulas, and when this expression range is not itself
                            // data-table cells.
                            if (dependentCellsData.InjectionMode == InjectionMode.None && ws.IsTableFormulaAvailable())
                            {
                                ref var expRange = ref expRanges[fd._exprRangeIndex];
                                if (!expRange.IsDataTableCells())
                                {
                                    SetDirtyDataTableCells(ws, startRow, colIndex, ref dependentCellsData, false);
                                }
                            }

                            ref var state = ref expRanges[fd._exprRangeIndex].State;
                            state &= ~(ExpressionRangeState.ArrayCalcNodeChanged | ExpressionRangeState.Calculated);
                            // The dependency types come from a fixed subset of the cell's flag
                            // bits, reinterpreted as DependentRangeTypes.
                            dependentCellsData.PushDependencySpilledArray(ws, startRow, colIndex, endRow, endCol, fd._exprRangeIndex, (DependentRangeTypes)((short)fdFlags & 0x4200));
                            if (isUIManagerAttached)
                            {
                                // No UI notice is sent when InjectionMode is Formatting or above.
                                if (dependentCellsData.InjectionMode < InjectionMode.Formatting)
                                    uiManager.AppendDataChanged(ws, startRow, colIndex, endRow, endCol, ActionCategory.Data);
                            }
                            return;

                        default:
                            // Cells inside a spill keep their SpilledArray flag through the reset.
                            flags |= FormulaData.FormulaDataFlags.SpilledArray;
                            break;
                    }
                }

                var calcEngine = workbookSet._calcEngine;
                bool calculationOnDemandDisabled;
                // Both branches reset the value. In manual calculation with on-demand calculation
                // disabled, a Worksheet also records the cell as dirty. Any other sheet type
                // clears the flag so tracking is not stopped at the end.
                if (calcEngine.IsAutoCalculation(ws, false, false))
                {
                    fd.ResetEvaluatedValue(flags);
                    calculationOnDemandDisabled = false;
                }
                else
                {
                    calculationOnDemandDisabled = calcEngine.IsCalculationOnDemandDisabled();
                    if (calculationOnDemandDisabled)
                    {
                        if (ws is Worksheet s)
                        {
                            calcEngine.StartTrackingDirtyCells();
                            calcEngine.TrackDirtyCell(s, startRow, colIndex);
                        }
                        else
                        {
                            calculationOnDemandDisabled = false;
                        }
                    }

                    fd.ResetEvaluatedValue(flags);
                }

                // In injection mode, the dependent range types follow the mode combined with Data,
                // and the UI is told about this cell only.
                if (dependentCellsData.InjectionMode != InjectionMode.None)
                {
                    dependentCellsData.PushDependentRange(ws, startRow, colIndex, startRow, colIndex, true, DependentCellsData.GetDependentRangeTypes(dependentCellsData.InjectionMode) | DependentRangeTypes.Data, fd._exprRangeIndex);
                    if (isUIManagerAttached)
                    {
                        uiManager.AppendDataChanged(ws, startRow, colIndex, startRow, colIndex, ActionCategory.Data);
                    }
                }
                else
                {
                    // A cell calculated by a data table also marks that table's cells dirty.
                    if((fdFlags & FormulaData.FormulaDataFlags.TableCalculationFormula) != 0)
                    {
                        ws.SetDataTableCellDirty(startRow, colIndex, ref dependentCellsData, movingCircularToUntouched);
                    }
                    
                    if (isUIManagerAttached)
                    {
                        // A spill error reports its whole array area to the UI, not just this
                        // cell.
                        if (isSpilledArray && fd._valueType is FormulaData.ValueType.SpilledArrayError)
                        {
                            var arrayReference = fd.ArrayReference;
                            var numCols = arrayReference.ColumnCount;
                            var numRows = arrayReference.RowCount;
                            int endRow = startRow + numRows - 1;
                            int endCol = colIndex + numCols - 1;                        
                            uiManager.AppendDataChanged(ws, startRow, colIndex, endRow, endCol, ActionCategory.Data);
                        }
                        else
                        {
                            uiManager.AppendDataChanged(ws, startRow, colIndex);
                        }
                    }

                    // Spill cells pass their expression range index with the Spilling type; plain
                    // cells pass 0.
                    if (isSpilledArray)
                    {
                        dependentCellsData.PushDependentRange(ws, startRow, colIndex, startRow, colIndex, true, DependentRangeTypes.Data | DependentRangeTypes.Spilling, fd._exprRangeIndex);
                    }
                    else
                    {
                        dependentCellsData.PushDependentRange(ws, startRow, colIndex, startRow, colIndex, true, DependentRangeTypes.Data, 0);
                    }
                }

                // Ends the dirty-cell tracking started above, which began only when this flag was
                // set.
                if (calculationOnDemandDisabled)
                {
                    calcEngine.StopTrackingDirtyCells();
                }
            }
            /// <summary>
            /// Invalidates one formula cell without pushing any dependency. A cell holding a
            /// spilled array has its spill cleared (when moving to untouched) or dirtied, is
            /// reported to the UI as an area, and returns. Every other cell, spill errors included,
            /// is reset in automatic calculation and reported to the UI as one cell.
            /// </summary>
            private void SetDirtyPrivate(ColumnData columnData, int startRow, FormulaData[] formulaDatas, int index, bool movingUntouched)
            {
                FormulaData.FormulaDataFlags flags = FormulaData.FormulaDataFlags.None;
                var ws = columnData._worksheet;
                var workbookSet = ws._workbookSet;
                var isUIManagerAttached = workbookSet._isUIManagerAttached;
                var uiManager = workbookSet._uiManager;
                var colIndex = columnData.ColumnIndex;
                var fdFlags = formulaDatas[index]._flags;

                if ((fdFlags & FormulaData.FormulaDataFlags.SpilledArray) != 0)
                {
                    // Spill errors and other spill value types fall through to the ordinary reset
                    // below.
                    switch (formulaDatas[index]._valueType)
                    {
                        case FormulaData.ValueType.SpilledArrayError: break;
                        case FormulaData.ValueType.SpilledArray:
                            var arrayRange = formulaDatas[index].ArrayReference;
                            var numCols = arrayRange.ColumnCount;
                            var numRows = arrayRange.RowCount;
                            int endRow = startRow + numRows - 1;
                            int endCol = colIndex + numCols - 1;
                            if (movingUntouched)
                            {
                                ws._dataStorage.ClearSpilledArray(startRow, colIndex, endRow, endCol, formulaDatas[index]._exprRangeIndex, true);
                            }
                            else
                            {
                                ws._dataStorage.SetDirty(startRow, colIndex, endRow, endCol, formulaDatas[index]._exprRangeIndex);
                            }

                            if (isUIManagerAttached)
                            {
                                uiManager.AppendDataChanged(ws, startRow, colIndex, endRow, endCol, ActionCategory.Data);
                            }
                            return;
                    }
                }

                var calcEngine = workbookSet._calcEngine;
                if (calcEngine.IsAutoCalculation(ws, false, false))
                {
                    formulaDatas[index].ResetEvaluatedValue(flags);
                }
                else
                {
                    // Manual calculation leaves the stored value and other flags alone and drops
                    // only the SpilledArray and EvaluatedValue bits.
                    formulaDatas[index]._flags &= ~(FormulaData.FormulaDataFlags.SpilledArray | FormulaData.FormulaDataFlags.EvaluatedValue);
                }

                if (isUIManagerAttached)
                {
                    // Only this single cell is reported to the UI.
                    uiManager.AppendDataChanged(ws, startRow, colIndex);
                }
            }
        }
        #endregion
    }
}
