/*
 * Reads a worksheet's column storage directly to support aggregate functions, working on one block
 * of same-typed entries at a time. A ColumnDataJumper, which must be a struct because it is taken
 * by ref, says where the current block is: ColumnData, EntryIndex, ArrayIndex, Length and
 * DataType. Each statistics method reads heap entries ArrayIndex through ArrayIndex+Length-1 of
 * the heap chosen by that type and turns each into a double. The results cover only that block, so
 * a caller that spans several blocks has to combine them. GetExcelCompatibleError moves the jumper
 * itself, across columns and their blocks, to find the topmost error in a range and, among equal
 * rows, the leftmost one.
 */
#nullable enable
using GrapeCity.CalcEngine;
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Every method is static and keeps no state of its own. All position state is in the caller's
    /// ColumnDataJumper, passed by ref, so calls such as Init, MoveNextBlock and writes to
    /// EndRowIndex affect the caller's jumper and not a copy.
    /// </summary>
    internal static class ColumnDataJumperHelper
    {
        #region GetExcelCompatibleError
        /// <summary>
        /// Scans the range row..row2 by column..column2 and finds the error in the lowest row,
        /// ignoring rows at or after the incoming errorRow. The incoming calcError is the result
        /// when nothing earlier turns up. Columns are visited left to right, and errorRow shrinks
        /// after each hit. A later column can only win with a strictly smaller row, so ties go to
        /// the leftmost column. Example: errors at A40, B10 and C10 give B10.
        /// </summary>
        internal static CalcError GetExcelCompatibleError(ref this ColumnDataJumper jumper, WorksheetBase worksheet, int row, int column, int row2, int column2, int errorRow, CalcError calcError)
        {
            // An inverted range (column > column2 or row > row2) skips the scan and returns
            // calcError unchanged.
            if (column <= column2 && row <= row2)
            {
                // Init places the jumper on the range and returns the first column's data. When it
                // returns null, the loop never runs and the incoming calcError is returned.
                ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, direct: false, allowAggregateFunctions: true);
                while (columnData != null)
                {
                    // Each MoveNextBlock call moves the jumper to the next block of the current
                    // column and refreshes RowIndex, ArrayIndex, Length and DataType, which the
                    // switch below reads.
                    while (jumper.MoveNextBlock())
                    {
                        // A block that starts at or below the best error row found so far cannot
                        // hold an earlier error, so the rest of this column is skipped. Because
                        // the test is >=, an error on the same row in a later column never
                        // replaces one already found.
                        if (jumper.RowIndex >= errorRow) break;
                        bool errorFound = false;
                        switch (jumper.DataType)
                        {
                            // A block has a single data type, so in an Error block every entry is
                            // an error.
                            case ColumnData.DataType.Error:
                                // Only the block's first entry is read, because it sits at
                                // RowIndex, the earliest row in the block. Its byte in the byte
                                // heap is cast to CalcError.
                                calcError = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                                // No row in the range is earlier than row, so an error found there
                                // cannot be beaten by any column and the method returns at once.
                                if ((errorRow = jumper.RowIndex) == row) return calcError;
                                // Moves the jumper's end row to just above the error, so the rest
                                // of the scan only covers rows that could still give an earlier
                                // error.
                                jumper.EndRowIndex = (errorRow - 1);
                                // Makes the block loop end after the switch, and the scan goes on
                                // to the next non-empty column.
                                errorFound = true;
                                break;
                            // A Formula block can hold a mix of formulas with and without error
                            // results, so each entry is checked in row order until one yields an
                            // error or the rows reach errorRow.
                            case ColumnData.DataType.Formula:
                                {
                                    FormulaData[] formulaDatas = columnData._formulaDataHeap.Values;
                                    // The block's entries occupy j from ArrayIndex up to, but not
                                    // including, ArrayIndex+Length in the formula heap.
                                    int j = jumper.ArrayIndex, jEnd = j + jumper.Length;
                                    for (; j < jEnd; j++)
                                    {
                                        // Turns a heap index back into a sheet row. For example,
                                        // with RowIndex 10 and ArrayIndex 4, the entry at j = 6 is
                                        // row 12.
                                        int formulaRow = jumper.RowIndex + (j - jumper.ArrayIndex);
                                        // Formula entries at or below the best error row so far
                                        // cannot improve the result, so the block stops here.
                                        if (formulaRow >= errorRow) break;
                                        switch (formulaDatas[j]._valueType)
                                        {
                                            case FormulaData.ValueType.Error:
                                                // The new errorRow is recorded before the first-row
                                                // test, so the updated row limits the checks that
                                                // follow.
                                                if ((errorRow = formulaRow) == row) return calcError;
                                                jumper.EndRowIndex = (errorRow - 1);
                                                errorFound = true;
                                                // Setting j to jEnd ends the for loop once the
                                                // following break leaves the switch. The errorFound
                                                // test after the outer switch then ends the block
                                                // loop.
                                                j = jEnd;
                                                break;
                                            case FormulaData.ValueType.SpilledArrayError:
                                                // A spill error is returned as CalcError.Spill, both
                                                // for an early return and for the value kept for a
                                                // later return.
                                                if ((errorRow = formulaRow) == row) return CalcError.Spill;
                                                calcError = CalcError.Spill;
                                                jumper.EndRowIndex = (errorRow - 1);
                                                errorFound = true;
                                                j = jEnd;
                                                break;
                                            // For a spilled array, only its first value decides
                                            // whether this cell counts as an error.
                                            case FormulaData.ValueType.SpilledArray:
                                                var value = formulaDatas[j].ArrayReference.FirstValue;
                                                switch (value._valueType)
                                                {
                                                    // A first value that is itself an error gives that
                                                    // error its own code.
                                                    case GrapeCity.CalcEngine.ValueType.Error:
                                                        calcError = value._error;
                                                        break;
                                                    // A first value that is another array reference
                                                    // counts as a Value error.
                                                    case GrapeCity.CalcEngine.ValueType.ArrayReference:
                                                        calcError = CalcError.Value;
                                                        break;
                                                    default:
                                                        // Here continue moves on to the next j of the for
                                                        // loop. A spilled array whose first value is neither
                                                        // an error nor an array reference adds no error and
                                                        // leaves errorRow as it was.
                                                        continue;
                                                }
                                                if ((errorRow = formulaRow) == row) return calcError;
                                                // calcError keeps the error chosen by the switch
                                                // above.
                                                jumper.EndRowIndex = (errorRow - 1);
                                                errorFound = true;
                                                j = jEnd;
                                                break;
                                        }
                                    }
                                    // Leaves the Formula case. errorFound, set above if any entry
                                    // gave an error, decides whether the block loop stops.
                                    break;
                                }
                        }
                        // Like the RowIndex test at the top of the loop, this treats later blocks
                        // of the column as lying on lower rows, so they are not scanned.
                        if (errorFound) break;
                    }
                    // Continues with the next column that holds data. errorRow carries over, so
                    // later columns are only scanned above the best error found so far.
                    columnData = jumper.MoveNextNonEmptyColumn();
                }
            }
            // Returns calcError as last set by the scan, or the incoming value when no error was
            // found above errorRow.
            return calcError;
        }
        #endregion
        #region GetFunctionStatistics

        /// <summary>
        /// Adds up the numeric values of the jumper's current block and returns that block's total
        /// only. An Object block starts at 0 and adds just the entries TryConvertToNumber accepts.
        /// Data types with no case return 0. Typed blocks start from their first entry, so they
        /// need Length of at least 1.
        /// </summary>
        internal static double Sum(ref ColumnDataJumper jumper, bool isDate1904, bool excelDateTimeCompatible)
        {
            var columnData = jumper.ColumnData;
            var headers = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            // The type comes from the block header at EntryIndex. That type picks which heap
            // ArrayIndex points into.
            var dataTpe = headers[jumper.EntryIndex].DataType;
            double xSum;
            switch (dataTpe)
            {
                // Each object is converted with the caller's date flags, and entries that fail
                // conversion are skipped. If none convert, the result is 0.
                case ColumnData.DataType.Object:
                    var objValues = columnData._objectHeap.Values;
                    xSum = 0;
                    for (; i < iEnd; i++)
                        if (CalcHelper.TryConvertToNumber(objValues[i], isDate1904, excelDateTimeCompatible, out double convertedDoubleValue))
                            xSum += convertedDoubleValue;
                    break;
                // Signed bytes share the byte heap with Byte, and each byte is cast to sbyte. For
                // example, a stored 200 counts as -56.
                case ColumnData.DataType.SByte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        // The first entry seeds the total and the loop adds the rest. A block with
                        // one entry therefore returns that entry unchanged.
                        xSum = (sbyte)byteValues[i++];
                        for (; i < iEnd; i++) xSum += ((sbyte)byteValues[i]);
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        xSum = byteValues[i++];
                        for (; i < iEnd; i++) xSum += byteValues[i];
                        break;
                    }
                // Each typed case accumulates in a double. Very large Int64, UInt64 or Decimal
                // totals are rounded to double precision rather than overflowing.
                case ColumnData.DataType.Int16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        xSum = shortValues[i++];
                        for (; i < iEnd; i++) xSum += shortValues[i];
                        break;
                    }
                // UInt16 shares the short heap with Int16, and the cast restores the unsigned
                // value. For example, a stored -1 counts as 65535.
                case ColumnData.DataType.UInt16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        xSum = (ushort)shortValues[i++];
                        for (; i < iEnd; i++) xSum += ((ushort)shortValues[i]);
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var intValues = columnData._intHeap.Values;
                        xSum = intValues[i++];
                        for (; i < iEnd; i++) xSum += intValues[i];
                        break;
                    }
                // UInt32 shares the int heap with Int32 in the same way. A stored -1 counts as
                // 4294967295.
                case ColumnData.DataType.UInt32:
                    {
                        var intValues = columnData._intHeap.Values;
                        xSum = (uint)intValues[i++];
                        for (; i < iEnd; i++) xSum += ((uint)intValues[i]);
                        break;
                    }
                // 64-bit and Single values come from the jumper's typed array getters rather than
                // from a heap field directly.
                case ColumnData.DataType.Int64:
                    {
                        var longValues = jumper.GetInt64Array();
                        xSum = longValues[i++];
                        for (; i < iEnd; i++) xSum += longValues[i];
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var longValues = jumper.GetUInt64Array();
                        xSum = longValues[i++];
                        for (; i < iEnd; i++) xSum += longValues[i];
                        break;
                    }
                case ColumnData.DataType.Single:
                    {
                        var floatValues = jumper.GetFloatArray();
                        xSum = floatValues[i++];
                        for (; i < iEnd; i++) xSum += floatValues[i];
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var doubleValues = columnData._doubleHeap.Values;
                        xSum = doubleValues[i++];
                        for (; i < iEnd; i++) xSum += doubleValues[i];
                        break;
                    }
                // Each decimal is converted to double before it is added, so the total is a double
                // sum and not an exact decimal sum.
                case ColumnData.DataType.Decimal:
                    {
                        var decimalValues = columnData._decimalHeap.Values;
                        xSum = (double)(decimal)decimalValues[i++];
                        for (; i < iEnd; i++) xSum += (double)(decimal)decimalValues[i];
                        break;
                    }
                // DateTime entries are stored as the 64-bit form used by DateTime.ToBinary.
                // FromBinary rebuilds each one, and CalcHelper.ToNumber turns it into a serial
                // number.
                case ColumnData.DataType.DateTime:
                    {
                        // This branch reads the 1904 and compatibility flags from the workbook's
                        // evaluation context, not from the isDate1904 and excelDateTimeCompatible
                        // parameters.
                        bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                        bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                        var longValues = jumper.GetInt64Array();
                        // The DateTime and TimeSpan totals start at 0 and add every entry, so an
                        // empty block gives 0 here.
                        xSum = 0;
                        for (; i < iEnd; i++) xSum += CalcHelper.ToNumber(DateTime.FromBinary(longValues[i]), date19042, excelDateTimeCompatible2);
                        break;
                    }
                // TimeSpan entries are 64-bit values that SpreadsheetHelper.ToTimeSpanNumber turns
                // into numbers before they are added.
                case ColumnData.DataType.TimeSpan:
                    {
                        var longValues = jumper.GetInt64Array();
                        xSum = 0;
                        for (; i < iEnd; i++) xSum += SpreadsheetHelper.ToTimeSpanNumber(longValues[i]);
                        break;
                    }
                // Blocks of other types, such as Error or Formula, add nothing to the sum.
                default:
                    return 0;
            }
            return xSum;
        }

        /// <summary>
        /// Returns the largest value in the jumper's current block as a double. The result depends
        /// on the block: the Object case returns double.MinValue when nothing converts, types with
        /// no case return NegativeInfinity, and typed cases return their real maximum, which needs
        /// at least one entry.
        /// </summary>
        internal static double Max(ref ColumnDataJumper jumper, bool isDate1904, bool excelDateTimeCompatible)
        {
            double curMaxValue = double.NegativeInfinity;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            // Max takes the type from jumper.DataType and its arrays from the jumper's getters,
            // while Sum and Min read the header and heaps themselves.
            var dataTpe = jumper.DataType;
            switch (dataTpe)
            {
                case ColumnData.DataType.Object:
                    var objValues = jumper.GetObjectArray();
                    // When no object converts, the result stays at double.MinValue, the most
                    // negative finite double. A caller checking only for NegativeInfinity would
                    // take it as a real value.
                    curMaxValue = double.MinValue;
                    for (; i < iEnd; i++)
                        if (CalcHelper.TryConvertToNumber(objValues[i], isDate1904, excelDateTimeCompatible, out double convertedDoubleValue))
                            if (curMaxValue < convertedDoubleValue)
                                curMaxValue = convertedDoubleValue;
                    break;
                case ColumnData.DataType.SByte:
                    {
                        var byteValues = jumper.GetSByteArray();
                        // Each typed case compares in the stored type and converts once at the
                        // end. This keeps large Int64, UInt64 and Decimal values exact while
                        // comparing; neighbours that would round to the same double are still told
                        // apart.
                        sbyte signedCurMaxValue = byteValues[i++];
                        for (; i < iEnd; i++)
                            if (byteValues[i] > signedCurMaxValue)
                                signedCurMaxValue = byteValues[i];
                        // The widening to double happens only here, after the loop.
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var byteValues = jumper.GetByteArray();
                        byte unsignedCurMaxValue = byteValues[i++];
                        for (; i < iEnd; i++)
                            if (byteValues[i] > unsignedCurMaxValue)
                                unsignedCurMaxValue = byteValues[i];
                        curMaxValue = unsignedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var shortValues = jumper.GetInt16Array();
                        short signedCurMaxValue = shortValues[i++];
                        for (; i < iEnd; i++)
                            if (shortValues[i] > signedCurMaxValue)
                                signedCurMaxValue = shortValues[i];
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var shortValues = jumper.GetUInt16Array();
                        ushort unsignedCurMaxValue = shortValues[i++];
                        for (; i < iEnd; i++)
                            if (shortValues[i] > unsignedCurMaxValue)
                                unsignedCurMaxValue = shortValues[i];
                        curMaxValue = unsignedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var intValues = jumper.GetInt32Array();
                        int signedCurMaxValue = intValues[i++];
                        for (; i < iEnd; i++)
                            if (intValues[i] > signedCurMaxValue)
                                signedCurMaxValue = intValues[i];
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        var intValues = jumper.GetUInt32Array();
                        uint unsignedCurMaxValue = intValues[i++];
                        for (; i < iEnd; i++)
                            if (intValues[i] > unsignedCurMaxValue)
                                unsignedCurMaxValue = intValues[i];
                        curMaxValue = unsignedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var longValues = jumper.GetInt64Array();
                        long signedCurMaxValue = longValues[i++];
                        for (; i < iEnd; i++)
                            if (longValues[i] > signedCurMaxValue)
                                signedCurMaxValue = longValues[i];
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var longValues = jumper.GetUInt64Array();
                        ulong unsignedCurMaxValue = longValues[i++];
                        for (; i < iEnd; i++)
                            if (longValues[i] > unsignedCurMaxValue)
                                unsignedCurMaxValue = longValues[i];
                        curMaxValue = unsignedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Single:
                    {
                        var floatValues = jumper.GetFloatArray();
                        float signedCurMaxValue = floatValues[i++];
                        for (; i < iEnd; i++)
                            if (floatValues[i] > signedCurMaxValue)
                                signedCurMaxValue = floatValues[i];
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var doubleValues = jumper.GetDoubleArray();
                        double signedCurMaxValue = doubleValues[i++];
                        for (; i < iEnd; i++)
                            if (doubleValues[i] > signedCurMaxValue)
                                signedCurMaxValue = doubleValues[i];
                        curMaxValue = signedCurMaxValue;
                        break;
                    }
                // Decimals are compared exactly and only the winner is converted. A maximum beyond
                // double precision is rounded at this point.
                case ColumnData.DataType.Decimal:
                    {
                        var decimalValues = jumper.GetDecimalArray();
                        decimal signedCurMaxValue = decimalValues[i++];
                        for (; i < iEnd; i++)
                            if (decimalValues[i] > signedCurMaxValue)
                                signedCurMaxValue = decimalValues[i];
                        curMaxValue = (double)signedCurMaxValue;
                        break;
                    }
                // Like Sum, the DateTime case takes its date flags from the workbook's evaluation
                // context rather than from the method's parameters.
                case ColumnData.DataType.DateTime:
                    {
                        bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                        bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                        var longBinaryValues = jumper.GetInt64Array();
                        // Each DateTime entry is turned into a serial number before it is
                        // compared, so the maximum is taken over serial numbers.
                        curMaxValue = CalcHelper.ToNumber(DateTime.FromBinary(longBinaryValues[i++]), date19042, excelDateTimeCompatible2);
                        for (; i < iEnd; i++)
                        {
                            double dblValue = CalcHelper.ToNumber(DateTime.FromBinary(longBinaryValues[i]), date19042, excelDateTimeCompatible2);
                            if (dblValue > curMaxValue) curMaxValue = dblValue;
                        }
                        break;
                    }
                // TimeSpan entries are compared after conversion by ToTimeSpanNumber, with the
                // first entry as the starting maximum.
                case ColumnData.DataType.TimeSpan:
                    {
                        var longBinaryValues = jumper.GetInt64Array();
                        curMaxValue = SpreadsheetHelper.ToTimeSpanNumber(longBinaryValues[i++]);
                        for (; i < iEnd; i++)
                        {
                            double dblValue = SpreadsheetHelper.ToTimeSpanNumber(longBinaryValues[i]);
                            if (dblValue > curMaxValue) curMaxValue = dblValue;
                        }
                        break;
                    }
            }
            return curMaxValue;
        }

        /// <summary>
        /// Returns the smallest value in the jumper's current block, mirroring Max. The Object case
        /// returns double.MaxValue when nothing converts, types with no case return
        /// PositiveInfinity, and typed cases seed from the first entry, so they need Length of at
        /// least 1.
        /// </summary>
        internal static double Min(ref ColumnDataJumper jumper, bool isDate1904, bool excelDateTimeCompatible)
        {
            var columnData = jumper.ColumnData;
            // Min reads the header and heaps straight from ColumnData, as Sum does, rather than
            // through the jumper's getters.
            var header = columnData._dataBlock.Values[jumper.EntryIndex];
            double curMinValue = double.PositiveInfinity;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            var dataTpe = header.DataType;
            switch (dataTpe)
            {
                case ColumnData.DataType.Object:
                    var objValues = columnData._objectHeap.Values;
                    // When no object converts, the result stays at double.MaxValue, a finite
                    // sentinel that differs from the PositiveInfinity used for unhandled types.
                    curMinValue = double.MaxValue;
                    for (; i < iEnd; i++)
                        if (CalcHelper.TryConvertToNumber(objValues[i], isDate1904, excelDateTimeCompatible, out double convertedDoubleValue))
                            if (curMinValue > convertedDoubleValue)
                                curMinValue = convertedDoubleValue;
                    break;
                case ColumnData.DataType.SByte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        // The byte is cast to sbyte both when seeding and when comparing, so a
                        // stored 200 counts as -56 and is smaller than 0.
                        sbyte signedCurMinValue = (sbyte)byteValues[i++];
                        for (; i < iEnd; i++)
                            if ((sbyte)byteValues[i] < signedCurMinValue)
                                signedCurMinValue = (sbyte)byteValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        byte unsignedCurMinValue = byteValues[i++];
                        for (; i < iEnd; i++)
                            if (byteValues[i] < unsignedCurMinValue)
                                unsignedCurMinValue = byteValues[i];
                        curMinValue = unsignedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        short signedCurMinValue = shortValues[i++];
                        for (; i < iEnd; i++)
                            if (shortValues[i] < signedCurMinValue)
                                signedCurMinValue = shortValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        // The cast to ushort in the comparison matters: a stored -1 is 65535 and
                        // must not be picked as a minimum below 0.
                        ushort unsignedCurMinValue = (ushort)shortValues[i++];
                        for (; i < iEnd; i++)
                            if ((ushort)shortValues[i] < unsignedCurMinValue)
                                unsignedCurMinValue = (ushort)shortValues[i];
                        curMinValue = unsignedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var intValues = columnData._intHeap.Values;
                        int signedCurMinValue = intValues[i++];
                        for (; i < iEnd; i++)
                            if (intValues[i] < signedCurMinValue)
                                signedCurMinValue = intValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        var intValues = columnData._intHeap.Values;
                        // The same applies to UInt32: casting before comparing treats a stored -1
                        // as 4294967295, the largest value.
                        uint unsignedCurMinValue = (uint)intValues[i++];
                        for (; i < iEnd; i++)
                            if ((uint)intValues[i] < unsignedCurMinValue)
                                unsignedCurMinValue = (uint)intValues[i];
                        curMinValue = unsignedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var longValues = jumper.GetInt64Array();
                        long signedCurMinValue = longValues[i++];
                        for (; i < iEnd; i++)
                            if (longValues[i] < signedCurMinValue)
                                signedCurMinValue = longValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var longValues = jumper.GetUInt64Array();
                        ulong unsignedCurMinValue = longValues[i++];
                        for (; i < iEnd; i++)
                            if (longValues[i] < unsignedCurMinValue)
                                unsignedCurMinValue = longValues[i];
                        curMinValue = unsignedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Single:
                    {
                        var floatValues = jumper.GetFloatArray();
                        float signedCurMinValue = floatValues[i++];
                        for (; i < iEnd; i++)
                            if (floatValues[i] < signedCurMinValue)
                                signedCurMinValue = floatValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var doubleValues = columnData._doubleHeap.Values;
                        double signedCurMinValue = doubleValues[i++];
                        for (; i < iEnd; i++)
                            if (doubleValues[i] < signedCurMinValue)
                                signedCurMinValue = doubleValues[i];
                        curMinValue = signedCurMinValue;
                        break;
                    }
                // Decimals are compared exactly and only the smallest is converted to double.
                case ColumnData.DataType.Decimal:
                    {
                        var decimalValues = columnData._decimalHeap.Values;
                        decimal signedCurMinValue = decimalValues[i++];
                        for (; i < iEnd; i++)
                            if (decimalValues[i] < signedCurMinValue)
                                signedCurMinValue = decimalValues[i];
                        curMinValue = (double)signedCurMinValue;
                        break;
                    }
                // DateTime entries are compared as serial numbers built with the workbook
                // context's flags, not the parameters.
                case ColumnData.DataType.DateTime:
                    {
                        bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                        bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                        var longBinaryValues = jumper.GetInt64Array();
                        curMinValue = CalcHelper.ToNumber(DateTime.FromBinary(longBinaryValues[i++]), date19042, excelDateTimeCompatible2);
                        for (; i < iEnd; i++)
                        {
                            double dblValue = CalcHelper.ToNumber(DateTime.FromBinary(longBinaryValues[i]), date19042, excelDateTimeCompatible2);
                            if (dblValue < curMinValue) curMinValue = dblValue;
                        }
                        break;
                    }
                // TimeSpan minima are taken over the values from ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    {
                        var longBinaryValues = jumper.GetInt64Array();
                        curMinValue = SpreadsheetHelper.ToTimeSpanNumber(longBinaryValues[i++]);
                        for (; i < iEnd; i++)
                        {
                            double dblValue = SpreadsheetHelper.ToTimeSpanNumber(longBinaryValues[i]);
                            if (dblValue < curMinValue) curMinValue = dblValue;
                        }
                        break;
                    }
            }
            return curMinValue;
        }

        /// <summary>
        /// Multiplies the numeric values of the jumper's current block. isSet becomes true once at
        /// least one value has taken part, so a caller can tell an empty product from a real one.
        /// This method never sets isSet to false, so the caller has to initialise it.
        /// </summary>
        internal static double Product(ref ColumnDataJumper jumper, bool isDate1904, bool excelDateTimeCompatible, ref bool isSet)
        {
            var columnData = jumper.ColumnData;
            var headers = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            // The header type at EntryIndex selects the heap. Types with no case return 0 and
            // leave isSet untouched.
            var dataTpe = headers[jumper.EntryIndex].DataType;
            double xProduct;
            switch (dataTpe)
            {
                case ColumnData.DataType.Object:
                    // Object blocks start at 1.0 and set isSet only when the first convertible
                    // value is found. If nothing converts, the method returns 1.0 with isSet left
                    // as it was.
                    bool isSetProduct = false;
                    var objValues = columnData._objectHeap.Values;
                    xProduct = 1.0;
                    for (; i < iEnd; i++)
                        if (CalcHelper.TryConvertToNumber(objValues[i], isDate1904, excelDateTimeCompatible, out double convertedDoubleValue))
                        {
                            // The local flag makes sure isSet is written only once, however many
                            // objects convert.
                            if (!isSetProduct) { isSet = isSetProduct = true; }
                            xProduct *= convertedDoubleValue;
                        }
                    break;
                case ColumnData.DataType.SByte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        // Typed cases seed the product with the first entry and set isSet at once,
                        // so they need at least one entry. For example, entries 2, 3 and 4 give
                        // 24.
                        xProduct = (sbyte)byteValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= ((sbyte)byteValues[i]);
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        xProduct = byteValues[i++]; isSet = true;
                        // Products are formed in double, so large runs overflow to infinity rather
                        // than wrapping. A zero entry makes the result 0.
                        for (; i < iEnd; i++) xProduct *= byteValues[i];
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        xProduct = shortValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= shortValues[i];
                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        xProduct = (ushort)shortValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= ((ushort)shortValues[i]);
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var intValues = columnData._intHeap.Values;
                        xProduct = intValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= intValues[i];
                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        var intValues = columnData._intHeap.Values;
                        xProduct = (uint)intValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= ((uint)intValues[i]);
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var longValues = jumper.GetInt64Array();
                        xProduct = longValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= longValues[i];
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var longValues = jumper.GetUInt64Array();
                        xProduct = longValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= longValues[i];
                        break;
                    }
                case ColumnData.DataType.Single:
                    {
                        var floatValues = jumper.GetFloatArray();
                        xProduct = floatValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= floatValues[i];
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var doubleValues = columnData._doubleHeap.Values;
                        xProduct = doubleValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= doubleValues[i];
                        break;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        var decimalValues = columnData._decimalHeap.Values;
                        // Each decimal is converted to double before it is multiplied.
                        xProduct = (double)(decimal)decimalValues[i++]; isSet = true;
                        for (; i < iEnd; i++) xProduct *= (double)(decimal)decimalValues[i];
                        break;
                    }
                case ColumnData.DataType.DateTime:
                    {
                        bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                        bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                        var longValues = jumper.GetInt64Array();
                        // DateTime entries are multiplied as serial numbers built with the
                        // workbook context's flags.
                        xProduct = CalcHelper.ToNumber(DateTime.FromBinary(longValues[i++]), date19042, excelDateTimeCompatible2); isSet = true;
                        for (; i < iEnd; i++) xProduct *= CalcHelper.ToNumber(DateTime.FromBinary(longValues[i]), date19042, excelDateTimeCompatible2);
                        break;
                    }
                case ColumnData.DataType.TimeSpan:
                    {
                        var longValues = jumper.GetInt64Array();
                        // TimeSpan entries are multiplied as the numbers returned by
                        // ToTimeSpanNumber.
                        xProduct = SpreadsheetHelper.ToTimeSpanNumber(longValues[i++]); isSet = true;
                        for (; i < iEnd; i++) xProduct *= SpreadsheetHelper.ToTimeSpanNumber(longValues[i]);
                        break;
                    }
                // Other types, such as Error or Formula, return 0 and leave isSet as it was.
                default:
                    return 0;
            }
            return xProduct;
        }

        /// <summary>
        /// Adds this block's values to the caller's running sum, sum of squares and count. These
        /// three totals are enough to derive a mean and a variance: for values 2 and 3 they become
        /// 5, 13 and 2, giving mean 2.5 and sample variance (13 - 25/2)/1 = 0.5. Each entry is
        /// handled inside the loop, so an empty block changes nothing.
        /// </summary>
        internal static void CountSumxSumx2(ref ColumnDataJumper jumper, ref double sumx, ref double sumx2, ref int count, bool excelDateTimeCompatible, bool date1904)
        {
            var columnData = jumper.ColumnData;
            var headers = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            // The header type picks the heap. Types with no case fall out of the switch and add
            // nothing to the three totals.
            var dataTpe = headers[jumper.EntryIndex].DataType;
            switch (dataTpe)
            {
                // The parameters are declared as excelDateTimeCompatible then date1904, but
                // TryConvertToNumber is passed date1904 first. Only objects that convert count
                // toward the total.
                case ColumnData.DataType.Object:
                    var objValues = columnData._objectHeap.Values;
                    for (; i < iEnd; i++)
                        if (CalcHelper.TryConvertToNumber(objValues[i], date1904, excelDateTimeCompatible, out double convertedDoubleValue))
                        {
                            sumx += convertedDoubleValue;
                            sumx2 += convertedDoubleValue * convertedDoubleValue;
                            count++;
                        }
                    break;
                case ColumnData.DataType.SByte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            // Each value is widened to double before squaring, so the squares of
                            // large integers do not overflow an integer type. The sbyte cast makes
                            // a stored 200 count as -56.
                            double dblValue = (sbyte)byteValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var byteValues = columnData._byteHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            double dblValue = byteValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            double dblValue = shortValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var shortValues = columnData._shortHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            // The ushort cast turns a stored -1 into 65535 before it is summed and
                            // squared.
                            double dblValue = (ushort)shortValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var intValues = columnData._intHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            double dblValue = intValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        var intValues = columnData._intHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            // The uint cast turns a stored -1 into 4294967295 before it is summed
                            // and squared.
                            double dblValue = (uint)intValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        var longValues = jumper.GetInt64Array();
                        for (; i < iEnd; i++)
                        {
                            double dblValue = longValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var longValues = jumper.GetUInt64Array();
                        for (; i < iEnd; i++)
                        {
                            // UInt64 values above 2^53 are rounded when widened to double, and
                            // their squares more so.
                            double dblValue = longValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;

                    }
                case ColumnData.DataType.Single:
                    {
                        var floatValues = jumper.GetFloatArray();
                        for (; i < iEnd; i++)
                        {
                            double dblValue = floatValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var doubleValues = columnData._doubleHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            double dblValue = doubleValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        var decimalValues = columnData._decimalHeap.Values;
                        for (; i < iEnd; i++)
                        {
                            // Each decimal is converted to double before it is added and squared.
                            double dblValue = (double)(decimal)decimalValues[i];
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                // Unlike Sum, Max, Min and Product, this DateTime case uses the date1904 and
                // excelDateTimeCompatible parameters, not the workbook context.
                case ColumnData.DataType.DateTime:
                    {
                        var longValues = jumper.GetInt64Array();
                        for (; i < iEnd; i++)
                        {
                            double dblValue = CalcHelper.ToNumber(DateTime.FromBinary(longValues[i]), date1904, excelDateTimeCompatible);
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
                // TimeSpan entries count after conversion by ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    {
                        var longValues = jumper.GetInt64Array();
                        for (; i < iEnd; i++)
                        {
                            double dblValue = SpreadsheetHelper.ToTimeSpanNumber(longValues[i]);
                            sumx += dblValue;
                            sumx2 += dblValue * dblValue;
                            count++;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Appends every numeric value of the jumper's current block to dblArray, widened to
        /// double, in storage order. Object, Error, Formula and other types with no case append
        /// nothing.
        /// </summary>
        internal static void AddElementToList(ref ColumnDataJumper jumper, ref DoubleArray dblArray, bool includeTextAndLogical)
        {
            var columnData = jumper.ColumnData;
            var headers = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            // The block header's type picks the heap, and i walks ArrayIndex up to
            // ArrayIndex+Length. An empty block appends nothing.
            var dataTpe = headers[jumper.EntryIndex].DataType;
            switch (dataTpe)
            {
                // SByte entries live in the byte heap and are cast, so a stored 200 is appended as
                // -56.
                case ColumnData.DataType.SByte:
                    var byteValues = columnData._byteHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue((sbyte)byteValues[i]);
                    break;
                case ColumnData.DataType.Byte:
                    var byteValues2 = columnData._byteHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue(byteValues2[i]);
                    break;
                case ColumnData.DataType.Int16:
                    var shortValues = columnData._shortHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue(shortValues[i]);
                    break;
                // UInt16 entries come from the short heap and are cast to ushort, so a stored -1
                // is appended as 65535.
                case ColumnData.DataType.UInt16:
                    var shortValues2 = columnData._shortHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue((ushort)shortValues2[i]);
                    break;
                case ColumnData.DataType.Int32:
                    var intValues = columnData._intHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue(intValues[i]);
                    break;
                // UInt32 entries come from the int heap and are cast to uint, so a stored -1 is
                // appended as 4294967295.
                case ColumnData.DataType.UInt32:
                    var intValues2 = columnData._intHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue((uint)intValues2[i]);
                    break;
                case ColumnData.DataType.Int64:
                    var longValues = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddValue(longValues[i]);
                    break;
                case ColumnData.DataType.UInt64:
                    var longValues2 = jumper.GetUInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddValue(longValues2[i]);
                    break;
                case ColumnData.DataType.Single:
                    var floatValues = jumper.GetFloatArray();
                    for (; i < iEnd; i++)
                        dblArray.AddValue(floatValues[i]);
                    break;
                case ColumnData.DataType.Double:
                    var doubleValues = columnData._doubleHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue(doubleValues[i]);
                    break;
                // Decimals are converted to double before they are appended.
                case ColumnData.DataType.Decimal:
                    var decimalValues = columnData._decimalHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddValue((double)(decimal)decimalValues[i]);
                    break;
                // DateTime entries are appended as serial numbers built with the workbook
                // context's 1904 and compatibility flags.
                case ColumnData.DataType.DateTime:
                    bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                    bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                    var longValues3 = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddValue(CalcHelper.ToNumber(DateTime.FromBinary(longValues3[i]), date19042, excelDateTimeCompatible2));
                    break;
                // TimeSpan entries are appended as the numbers returned by ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    var longValues4 = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddValue(SpreadsheetHelper.ToTimeSpanNumber(longValues4[i]));
                    break;
                // Any other type leaves dblArray unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Has the same switch and conversions as AddElementToList, but hands each value to
        /// DoubleArray.AddRepeatedValue instead of AddValue. Any difference between the two
        /// methods' results comes from those two calls. Types with no case append nothing.
        /// </summary>
        internal static void AddElementWithRepeatCountToList(ref ColumnDataJumper jumper, ref DoubleArray dblArray, bool includeTextAndLogical)
        {
            var columnData = jumper.ColumnData;
            var headers = columnData._dataBlock.Values;
            int i = jumper.ArrayIndex, iEnd = i + jumper.Length;
            var dataTpe = headers[jumper.EntryIndex].DataType;
            switch (dataTpe)
            {
                // The sbyte cast makes a stored 200 pass as -56.
                case ColumnData.DataType.SByte:
                    var byteValues = columnData._byteHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue((sbyte)byteValues[i]);
                    break;
                case ColumnData.DataType.Byte:
                    var byteValues2 = columnData._byteHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(byteValues2[i]);
                    break;
                case ColumnData.DataType.Int16:
                    var shortValues = columnData._shortHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(shortValues[i]);
                    break;
                // The ushort cast makes a stored -1 pass as 65535, and below the uint cast makes
                // it 4294967295.
                case ColumnData.DataType.UInt16:
                    var shortValues2 = columnData._shortHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue((ushort)shortValues2[i]);
                    break;
                case ColumnData.DataType.Int32:
                    var intValues = columnData._intHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(intValues[i]);
                    break;
                case ColumnData.DataType.UInt32:
                    var intValues2 = columnData._intHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue((uint)intValues2[i]);
                    break;
                case ColumnData.DataType.Int64:
                    var longValues = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(longValues[i]);
                    break;
                case ColumnData.DataType.UInt64:
                    var longValues2 = jumper.GetUInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(longValues2[i]);
                    break;
                case ColumnData.DataType.Single:
                    var floatValues = jumper.GetFloatArray();
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(floatValues[i]);
                    break;
                case ColumnData.DataType.Double:
                    var doubleValues = columnData._doubleHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(doubleValues[i]);
                    break;
                // Decimals are converted to double before they are passed on.
                case ColumnData.DataType.Decimal:
                    var decimalValues = columnData._decimalHeap.Values;
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue((double)(decimal)decimalValues[i]);
                    break;
                // DateTime entries are passed on as serial numbers built with the workbook
                // context's flags.
                case ColumnData.DataType.DateTime:
                    bool excelDateTimeCompatible2 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext.ExcelDateTimeCompatible;
                    bool date19042 = jumper.ColumnData._worksheet._workbookSet._calcEngine._evaluationContext._date1904;
                    var longValues3 = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(CalcHelper.ToNumber(DateTime.FromBinary(longValues3[i]), date19042, excelDateTimeCompatible2));
                    break;
                // TimeSpan entries are passed on as the numbers returned by ToTimeSpanNumber.
                case ColumnData.DataType.TimeSpan:
                    var longValues4 = jumper.GetInt64Array();
                    for (; i < iEnd; i++)
                        dblArray.AddRepeatedValue(SpreadsheetHelper.ToTimeSpanNumber(longValues4[i]));
                    break;
                // Any other type, including Object, leaves dblArray unchanged.
                default:
                    break;
            }
        }
        #endregion
    }
}
