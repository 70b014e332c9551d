/*
 * Collects the holiday dates for NETWORKDAYS.INTL when the holidays argument is a cell reference,
 * reading the referenced worksheet's column storage directly. ProcessHolidaysAsReference walks the
 * referenced rectangle column by column and block by block with a ColumnDataJumper, and hands each
 * numeric, date, time or formula block to ProcessBlock. ProcessBlock converts every cell of the
 * block to a serial number, tests it with IsWorkday and adds accepted values to dblArray through
 * AddSortedUnrepeatedValue. It returns true when the scan must stop, either because it has put an
 * error into context.Error or because cancellation was requested. An error block, an unsupported
 * block type or a true result from ProcessBlock ends the scan at once.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <remarks>
    /// [ECMA-376 Part 1 SpreadsheetML, 18.17.04] / NetWorkDaysIntl Function / NETWORKDAYS.INTL / NETWORKDAYS.INTL(start_date,end_date,[weekend],[holidays])
    /// </remarks>
    internal sealed class NetWorkdaysIntlFunctionExpression : GrapeCity.CalcEngine.BuiltInFunctions.NetWorkdaysIntlFunctionExpression
    {
        public NetWorkdaysIntlFunctionExpression(Function function, Expression[] args) : base(function, args)
        {
        }

        /// <summary>
        /// Reads every cell of the holidays reference and feeds accepted serial dates into
        /// dblArray. It stops at the first error, at an unsupported storage type or when
        /// ProcessBlock signals a stop.
        /// </summary>
        protected override void ProcessHolidaysAsReference(EvaluationContext context, Value holidays, double startDate, double endDate, int weekend, string weekendStr, int startWeekendDay, int endWeekendDay, ref DoubleArray dblArray)
        {
            // The reference may point at another sheet; when it names no source, the sheet of the
            // current calculation is used.
            var holidaysWorksheet = (WorksheetBase)(holidays.ReferenceSource ?? context._contextRefSource);
            ColumnDataJumper cjumper = default;
            var reference = holidays.GetAccessibleReference(context);
            var startRow = reference.Row;
            var endRow = reference.Row2;
            // The loop below runs only while the jumper has column data; a null here skips it
            // entirely.
            var cdata = cjumper.Init(holidaysWorksheet, reference.Column, reference.Column2, startRow, endRow, false, true);

            while (cdata != null)
            {
                // Each block is a run of cells sharing one storage type, so the type switch runs
                // once per block, not once per cell.
                while (cjumper.MoveNextBlock())
                {
                    switch (cjumper.DataType)
                    {
                        case ColumnData.DataType.Error:
                            // For an error block, the error code is read from the byte heap at the
                            // block's array index and becomes the function's result.
                            context.Error = (CalcError)cdata._byteHeap.Values[cjumper.ArrayIndex];
                            // Interned strings are released before each early return when the
                            // jumper uses data binding.
                            if (cjumper._isUsedDataBinding)
                                cjumper.ColumnData.ReleaseInternedStrings();
                            return;
                        case ColumnData.DataType.SByte:
                        case ColumnData.DataType.Byte:
                        case ColumnData.DataType.Int16:
                        case ColumnData.DataType.UInt16:
                        case ColumnData.DataType.Int32:
                        case ColumnData.DataType.UInt32:
                        case ColumnData.DataType.Int64:
                        case ColumnData.DataType.UInt64:
                        case ColumnData.DataType.Single:
                        case ColumnData.DataType.Double:
                        case ColumnData.DataType.Decimal:
                        case ColumnData.DataType.DateTime:
                        case ColumnData.DataType.Formula:
                        case ColumnData.DataType.TimeSpan:
                            // A true result means ProcessBlock has set an error or cancellation
                            // was requested, so scanning stops.
                            if (ProcessBlock(context, ref cjumper, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, ref dblArray))
                            {
                                if (cjumper._isUsedDataBinding)
                                    cjumper.ColumnData.ReleaseInternedStrings();
                                return;
                            }

                            break;
                        // Any other block type makes the whole function return the Value error.
                        default:
                            context.Error = CalcError.Value;
                            if (cjumper._isUsedDataBinding)
                                cjumper.ColumnData.ReleaseInternedStrings();
                            return;
                    }
                }

                // Moves on to the next column that holds data; null ends the outer loop.
                cdata = cjumper.MoveNextNonEmptyColumn();
            }
        }

        /// <summary>
        /// Tests each cell of the jumper's current block as a holiday candidate. It returns true
        /// when the caller must stop, and false when the whole block was consumed without error.
        /// </summary>
        private bool ProcessBlock(EvaluationContext context, ref ColumnDataJumper jumper, double startDate, double endDate, int weekend, string weekendStr, int startWeekendDay, int endWeekendDay, ref DoubleArray dblArray)
        {
            // The context settings are read once, before the loops. The second pair holds the same
            // values and is used for the IsDateValid checks.
            var excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            var date1904 = context._date1904;
            var excelDateTimeCompatible1 = context.ExcelDateTimeCompatible;
            var date19041 = context._date1904;
            var columnData = jumper.ColumnData;
            var dataPool = columnData._dataBlock.Values;
            // pos and end bound the block's slice in whichever typed heap matches its storage
            // type.
            var pos = jumper.ArrayIndex;
            var end = pos + jumper.Length;
            // The cases differ only in which heap holds the values, how each value becomes a
            // serial number and whether it is checked with IsDateValid.
            switch (dataPool[jumper.EntryIndex].DataType)
            {
                case ColumnData.DataType.SByte:
                    {
                        // The byte heap holds signed bytes as raw bytes, so each one is cast back
                        // to sbyte; a stored 0xFF reads as -1.
                        var nums1 = columnData._byteHeap.Values;
                        while (pos < end)
                        {
                            // The narrow integer types (SByte, Byte, Int16, UInt16) go straight to
                            // IsWorkday without an IsDateValid check.
                            if (IsWorkday((sbyte)nums1[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                dblArray.AddSortedUnrepeatedValue((sbyte)nums1[pos]);
                            ++pos;
                        }

                        break;
                    }
                case ColumnData.DataType.Byte:
                    {
                        var nums2 = columnData._byteHeap.Values;
                        while (pos < end)
                        {
                            if (IsWorkday(nums2[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                dblArray.AddSortedUnrepeatedValue(nums2[pos]);
                            ++pos;
                        }

                        break;
                    }
                case ColumnData.DataType.Int16:
                    {
                        var nums3 = columnData._shortHeap.Values;
                        while (pos < end)
                        {
                            if (IsWorkday(nums3[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                dblArray.AddSortedUnrepeatedValue(nums3[pos]);
                            ++pos;
                        }

                        break;
                    }
                case ColumnData.DataType.UInt16:
                    {
                        var nums4 = columnData._shortHeap.Values;
                        while (pos < end)
                        {
                            // Unsigned shorts share the short heap and are cast back, so a stored
                            // -1 reads as 65535.
                            if (IsWorkday((ushort)nums4[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                dblArray.AddSortedUnrepeatedValue((ushort)nums4[pos]);
                            ++pos;
                        }

                        break;
                    }
                case ColumnData.DataType.Int32:
                    {
                        var nums5 = columnData._intHeap.Values;
                        while (pos < end)
                        {
                            // From 32-bit integers on, each value must pass IsDateValid under the
                            // 1904 and compatibility settings; otherwise the Num error is set and
                            // true stops the whole scan.
                            if (((double)nums5[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday(nums5[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(nums5[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.UInt32:
                    {
                        // Unsigned 32-bit values live in the int heap; the cast to uint is applied
                        // only to the value that is added.
                        var nums6 = columnData._intHeap.Values;
                        while (pos < end)
                        {
                            if (((double)nums6[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday(nums6[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue((uint)nums6[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.Int64:
                    {
                        // 64-bit values come from the jumper's own array accessor rather than from
                        // a column heap.
                        var nums7 = jumper.GetInt64Array();
                        while (pos < end)
                        {
                            if (((double)nums7[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday((int)nums7[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(nums7[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.UInt64:
                    {
                        var nums8 = jumper.GetUInt64Array();
                        while (pos < end)
                        {
                            if (((double)nums8[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                ulong num = nums8[pos];
                                // The value is read once: IsWorkday gets it cast to int, while the
                                // ulong itself is what gets added.
                                if (IsWorkday((int)num, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(num);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.Single:
                    {
                        // Single values are widened to double for the validity check.
                        var numArray = jumper.GetFloatArray();
                        while (pos < end)
                        {
                            if (((double)numArray[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday((int)numArray[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(numArray[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.Double:
                    {
                        var nums9 = columnData._doubleHeap.Values;
                        while (pos < end)
                        {
                            if (nums9[pos].IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                // Casting to int truncates toward zero, so IsWorkday sees only the
                                // whole-day part: a serial of 45000.75 is tested as 45000.
                                if (IsWorkday((int)nums9[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(nums9[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.Decimal:
                    {
                        var nums10 = columnData._decimalHeap.Values;
                        while (pos < end)
                        {
                            if (((double)nums10[pos]).IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                // Decimals are converted to double both for the check and for the
                                // value added.
                                if (IsWorkday((int)nums10[pos], startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue((double)nums10[pos]);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.DateTime:
                    {
                        // DateTime cells are stored as 64-bit binary values. DateTime.FromBinary
                        // restores them, and CalcHelper.ToNumber turns them into a serial number
                        // under the current 1904 and compatibility settings.
                        var nums11 = jumper.GetInt64Array();
                        while (pos < end)
                        {
                            var time = nums11[pos];
                            double date = CalcHelper.ToNumber(System.DateTime.FromBinary(time), date1904, excelDateTimeCompatible);
                            if (date.IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday((int)date, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(date);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
                case ColumnData.DataType.Formula:
                    {
                        // Formula cells need the spreadsheet-specific context so they can be
                        // calculated on demand.
                        var sdContext = (SpreadEvaluationContext)context;
                        var numArray = columnData._formulaDataHeap.Values;
                        // index tracks the row of the cell at pos and advances with it, so each
                        // formula is calculated for its own row.
                        var index = jumper.RowIndex;
                        while (pos < end)
                        {
                            // Calculation is forced before the cached result type and value are
                            // read.
                            switch (numArray[pos].EnsureCalculated(sdContext, columnData, index++))
                            {
                                case FormulaData.CalculateResult.CircularReference:
                                    // A circular reference is only recorded when detection is
                                    // active; the cell's current value is still used below.
                                    if (context._detectingCircularReferences)
                                    {
                                        context._circularDetected = true;
                                    }

                                    break;
                                // Cancellation stops the scan without setting an error.
                                case FormulaData.CalculateResult.CancelRequested:
                                    return true;
                            }

                            // Result types other than number, zero and error are skipped without
                            // raising an error.
                            switch (numArray[pos]._valueType)
                            {
                                case FormulaData.ValueType.Number:
                                    if (numArray[pos].Value.IsDateValid(date19041, excelDateTimeCompatible1))
                                    {
                                        if (IsWorkday((int)numArray[pos].Value, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                            dblArray.AddSortedUnrepeatedValue(numArray[pos].Value);
                                    }
                                    else
                                    {
                                        context.Error = CalcError.Num;
                                        return true;
                                    }

                                    break;
                                // A zero result is tested as serial 0 without an IsDateValid
                                // check.
                                case FormulaData.ValueType.Zero:
                                    if (IsWorkday(0, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                        dblArray.AddSortedUnrepeatedValue(0);
                                    break;
                                // An error produced by the formula becomes the function's error
                                // and stops the scan.
                                case FormulaData.ValueType.Error:
                                    context.Error = numArray[pos].Error;
                                    return true;
                            }

                            ++pos;
                        }

                        break;
                    }
                case ColumnData.DataType.TimeSpan:
                    {
                        // TimeSpan cells are stored as 64-bit values, which CalcHelper.ToNumber
                        // converts using only the compatibility setting.
                        var nums12 = jumper.GetInt64Array();
                        while (pos < end)
                        {
                            var span = nums12[pos];
                            double num2 = CalcHelper.ToNumber(span, excelDateTimeCompatible);
                            if (num2.IsDateValid(date19041, excelDateTimeCompatible1))
                            {
                                if (IsWorkday((int)num2, startDate, endDate, weekend, weekendStr, startWeekendDay, endWeekendDay, true, excelDateTimeCompatible, date1904))
                                    dblArray.AddSortedUnrepeatedValue(num2);
                                ++pos;
                            }
                            else
                            {
                                context.Error = CalcError.Num;
                                return true;
                            }
                        }

                        break;
                    }
            }

            // Reaching here means every cell of the block was processed, so the caller goes on to
            // the next block.
            return false;
        }
    }
}
