/*
 * Computes the most frequent number among a function's arguments, either as one value or as a
 * one-column array of every value tied for the highest count. Each argument is evaluated, or read
 * from the context, and its numbers, dates and time spans are turned into doubles and added to a
 * new segment of the context's shared DoubleArray. The Repeats counts kept there drive the choice
 * of mode. Multi-cell ranges are walked run by run with a ColumnDataJumper, which calculates
 * formula cells on the way and applies the hidden-row, aggregate-function and error options.
 * Errors go into context.Error and jump to one exit, which restores the DoubleArray segment before
 * returning.
 */
using GrapeCity.CalcEngine;
using System;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Function expression whose EvaluateCore and EvaluateRebuild both pass every argument to the
    /// private Calculate, and the function id picks single-value or array output. The static
    /// Calculate overload serves callers that already hold the argument values in the context and
    /// only need one number back.
    /// </summary>
    internal sealed class Mode_MultFunctionExpression : MultiArgumentsFunctionExpression
    {
        public Mode_MultFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// Returns false for any argument index and context; the two overrides below do the same,
        /// so none of these base-class adjustments is switched on for any argument of this
        /// function, and Calculate handles whole ranges and arrays itself.
        /// </summary>
        internal override bool IsSingleCellAllowable(EvaluationContext context, int expressionIndex, int firstArgResultIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        /// <summary>
        /// Normal evaluation: rebuild is false, so each argument is evaluated through EvaluateCore
        /// with spilling allowed. The outcome is left in result, and the double that Calculate
        /// returns is not used here.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            // RequestSingleCellEvaluating puts the context into single-cell evaluation and returns
            // the previous flag. That flag is written back after Calculate so the caller's setting
            // is the same after this call as before it.
            var oldIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            // isSingleMode is true only when the function id is MODE_SNGL; any other id bound to
            // this class gets the array form. The default options are passed by ref because
            // Calculate and InitAggregateFunction take them that way.
            Calculate(context, result, _arguments, 0, ref GettingNumberOptions.Default, _function._functionId == GrapeCity.CalcEngine.BuiltinFunction.MODE_SNGL, false);
            context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
        }

        /// <summary>
        /// Rebuild path: the same steps as EvaluateCore, except that Calculate evaluates the
        /// arguments through EvaluateRebuild.
        /// </summary>
        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            var oldIsCalculatingSingleCellFormula = context.RequestSingleCellEvaluating();
            Calculate(context, result, _arguments, 0, ref GettingNumberOptions.Default, _function._functionId == GrapeCity.CalcEngine.BuiltinFunction.MODE_SNGL, true);
            context._isCalculatingSingleCellFormula = oldIsCalculatingSingleCellFormula;
        }

        /// <summary>
        /// Evaluates the arguments from startIndex onward into the shared result Value, collects
        /// their numeric content in a fresh DoubleArray segment, then picks the mode. On success
        /// result holds either a number (isSingleMode) or a values array of dimensions
        /// (arrayLength, 1). The return value equals that number in single mode and is 0 otherwise.
        /// On failure only context.Error carries the outcome.
        /// </summary>
        private static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool isSingleMode, bool rebuild)
        {
            // The date-system flags are read once, because every DateTime conversion below needs
            // them.
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            bool date1904 = context.Date1904;
            double retValue = 0;
            // StartNewSegment saves the DoubleArray state so this call collects into a segment of
            // its own. The Restore at the Error label puts the array back to the saved state, so
            // these values are not left behind for the next user of the shared array.
            DoubleArray.State oldState = context._doubleArray.StartNewSegment();
            // Read once for the whole call. When true, a circular reference found in a range cell
            // does not end the calculation: the error or flag is recorded and the scan goes on.
            bool continueIfCircular = context._continueIfCircular;
            // Both callers in this class pass 0, so every argument is visited.
            for (int i = startIndex; i < _arguments.Length; i++)
            {
                // Each argument overwrites result, so its content has to be fully consumed by the
                // switch below before the next argument is evaluated.
                if (rebuild)
                    _arguments[i].EvaluateRebuild(context, result);
                else
                    _arguments[i].EvaluateCore(context, result, true);

                // With AllowOnlyReference set, any value type ordered below Range in the enum is
                // rejected. An error value keeps its own code, and anything else becomes a
                // reference error.
                if (options.AllowOnlyReference && result._valueType < ValueType.Range)
                {
                    if (result._valueType == ValueType.Error)
                        context.Error = result._error;
                    else
                        context.Error = CalcError.Reference;
                    goto Error;
                }

                // The loop lets a single-cell reference be replaced by its cell value and
                // dispatched again, because the Range case ends with continue. Every other path
                // leaves through the break after the switch or through the Error label.
                while (true)
                {
                    switch (result._valueType)
                    {
                        // Given directly as an argument, these kinds cannot be counted and abort
                        // the whole calculation with a reference error. Text found inside arrays
                        // or ranges, by contrast, is simply skipped.
                        case ValueType.Reference:
                        case ValueType.Empty:
                        case ValueType.Data:
                        case ValueType.ExternalData:
                            context.Error = CalcError.Reference;
                            goto Error;
                        // An unresolved name aborts with CalcError.Name.
                        case ValueType.Name:
                            context.Error = CalcError.Name;
                            goto Error;
                        // An error passed directly always aborts, whatever IncludeError says; that
                        // option only governs errors found inside arrays and ranges.
                        case ValueType.Error:
                            context.Error = result._error;
                            goto Error;
                        // Numbers, dates and time spans all go through AddRepeatedValue, so equal
                        // doubles from different sources count as repeats of one value. For
                        // example, a date and a number that convert to the same double are tallied
                        // together.
                        case ValueType.Number:
                            context._doubleArray.AddRepeatedValue(result._number);
                            break;
                        case ValueType.DateTime:
                            context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(result._date, date1904, excelDateTimeCompatible));
                            break;
                        case ValueType.TimeSpan:
                            context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(result._timeSpan));
                            break;
                        // Array elements are scanned in storage order and only numbers are
                        // collected. Errors either abort, when IncludeError is set, or are
                        // skipped. Any other element type, dates included, falls out of the inner
                        // switch and is ignored.
                        case ValueType.Array:
                            var resultArray = result.GetValuesArray();
                            var resultArrayItems = resultArray.GetArrayItems();
                            for (int resultArrayItemIndex = 0, resultArrayLength = resultArray.Length; resultArrayItemIndex < resultArrayLength; resultArrayItemIndex++)
                            {
                                var resultArrayItem = resultArrayItems[resultArrayItemIndex];
                                switch (resultArrayItem._valueType)
                                {
                                    case ValueType.Error:
                                        if (!options.IncludeError)
                                            continue;
                                        context.Error = resultArrayItem._error;
                                        goto Error;
                                    case ValueType.Number:
                                        context._doubleArray.AddRepeatedValue(resultArrayItem._number);
                                        break;
                                }
                            }
                            break;
                        case ValueType.Range:
                        case ValueType.MultipleRanges:
                            // GetAccessibleReference supplies the row and column bounds that are
                            // read below.
                            var reference = result.GetAccessibleReference(context);
                            int columnIndex = reference.Column, columnIndex2 = reference.Column2;
                            int rowIndex = reference.Row, rowIndex2 = reference.Row2;
                            // Only an area of more than one cell is read straight from column
                            // storage. A single cell goes through ReadValueFromNonPrimitive
                            // further down instead.
                            if (rowIndex != rowIndex2 || columnIndex != columnIndex2)
                            {
                                // The reference's own sheet is used when it has one, otherwise the
                                // context's reference source; either way it is cast to
                                // WorksheetBase.
                                WorksheetBase worksheet = (WorksheetBase) (result.ReferenceSource ?? context._contextRefSource);

                                int textIndex;
                                LayoutManager layout;
                                // InitAggregateFunction returns the first row to read and sets
                                // textIndex, which together with rowIndex bounds the span of rows
                                // given to jumper.Init, along with the layout used to find later
                                // visible spans. The options are passed by ref and may be changed
                                // by it.
                                rowIndex = AggregateFunctionExpression.InitAggregateFunction(worksheet, rowIndex, rowIndex2, ref options, out textIndex, out layout);
                                // One jumper is reused for every span; jumper.Init sets it up
                                // again for each new span of rows.
                                ColumnDataJumper jumper = new();

                                // Each pass covers rows rowIndex through textIndex across columns
                                // columnIndex through columnIndex2.
                                while (textIndex <= rowIndex2)
                                {
                                    // MoveNextNonEmptyColumn skips columns holding no data.
                                    // AllowAggregateFunctions is passed through to the jumper as
                                    // its last argument.
                                    for (var columnData = jumper.Init(worksheet, columnIndex, columnIndex2, rowIndex, textIndex, false, options.AllowAggregateFunctions);
                                        columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
                                    {
                                        // MoveNextBlock steps through runs of storage of a single
                                        // type within the column. DataType, ArrayIndex, Length and
                                        // RowIndex describe the current run.
                                        while (jumper.MoveNextBlock())
                                        {
                                            switch (jumper.DataType)
                                            {
                                                // Formula runs: each cell is calculated on demand
                                                // before its cached value is read. currentIndex
                                                // follows the sheet row that matches arrayIndex in
                                                // the formula heap.
                                                case ColumnData.DataType.Formula:
                                                    var spreadContext = (SpreadEvaluationContext) context;
                                                    var formulaData = columnData._formulaDataHeap.Values;
                                                    int currentIndex = jumper.RowIndex;
                                                    // The expression-range table is fetched only when
                                                    // formulas containing aggregates must be filtered
                                                    // out. Otherwise it stays null, and the check below
                                                    // never indexes it because the condition stops at
                                                    // its first part.
                                                    var ranges = (options.AllowAggregateFunctions) ? null : worksheet._workbookSet._calcEngine._expressionRanges;
                                                    for (int arrayIndex = jumper.ArrayIndex, last = arrayIndex + jumper.Length; arrayIndex < last; arrayIndex++, currentIndex++)
                                                    {
                                                        // A cell whose formula contains an aggregate
                                                        // function is skipped when the options forbid them,
                                                        // so it adds neither a value nor an error.
                                                        if (!options.AllowAggregateFunctions && ranges[formulaData[arrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                                            continue;

                                                        // EnsureCalculated computes the cell if needed. Only
                                                        // the circular-reference and cancellation outcomes
                                                        // are handled here; any other outcome goes on to
                                                        // read the cell's value.
                                                        switch (formulaData[arrayIndex].EnsureCalculated(spreadContext, columnData, currentIndex))
                                                        {
                                                            // When circular detection is off, nothing happens
                                                            // here and the cell's cached value is still read
                                                            // below.
                                                            case FormulaData.CalculateResult.CircularReference:
                                                                // no value
                                                                if (context._detectingCircularReferences)
                                                                {
                                                                    if (jumper._isUsedDataBinding)
                                                                        jumper.ColumnData.ReleaseInternedStrings();

                                                                    // The starting code is the cell's own error when its
                                                                    // cached value is an error, and 0 otherwise.
                                                                    var error = (formulaData[arrayIndex]._valueType == FormulaData.ValueType.Error) ? formulaData[arrayIndex].Error : 0;
                                                                    // With continueIfCircular, GetExcelCompatibleError
                                                                    // gets a copy of the jumper, so the real jumper
                                                                    // keeps its position and the scan can go on. Without
                                                                    // it, the live jumper is passed, since scanning
                                                                    // stops right after.
                                                                    if (continueIfCircular)
                                                                    {
                                                                        var _jumper_1 = jumper;
                                                                        error = ColumnDataJumperHelper.GetExcelCompatibleError(ref _jumper_1, worksheet, rowIndex,
                                                                        columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, error);
                                                                    }
                                                                    else
                                                                    {
                                                                        error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex,
                                                                        columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, error);
                                                                    }
                                                                    // A returned error code is reported through
                                                                    // context.Error. If none comes back, only the
                                                                    // circular flag is raised, so the caller can still
                                                                    // see that a cycle was met.
                                                                    if (error != CalcError.None)
                                                                        context.Error = error;
                                                                    else
                                                                        context._circularDetected = true;
                                                                    // Without continueIfCircular the calculation ends
                                                                    // here with 0. With it, any error set above is
                                                                    // picked up by the context.Error check after this
                                                                    // run.
                                                                    if (!continueIfCircular)
                                                                        return 0;
                                                                }
                                                                break;
                                                            // Cancellation ends the calculation at once with 0,
                                                            // after releasing the interned strings of a
                                                            // data-bound column.
                                                            case FormulaData.CalculateResult.CancelRequested:
                                                                if (jumper._isUsedDataBinding)
                                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                                return 0;
                                                        }

                                                        // Reads the cached result by kind. Numeric kinds are
                                                        // added and continue to the next cell, error kinds
                                                        // break out to the shared error handling after the
                                                        // switch, and any other kind is skipped.
                                                        switch (formulaData[arrayIndex]._valueType)
                                                        {
                                                            // A spilled-array anchor is judged by its first
                                                            // value only. Numbers, dates and time spans are
                                                            // added, references and empties are skipped, and an
                                                            // error or range value is treated as an error using
                                                            // the formula data's Error code.
                                                            case FormulaData.ValueType.SpilledArray:
                                                                ref CellValue cellValue = ref formulaData[arrayIndex].ArrayReference.FirstValue;
                                                                switch (cellValue._valueType)
                                                                {
                                                                    case ValueType.Reference:
                                                                    case ValueType.Empty:
                                                                        continue;
                                                                    case ValueType.Error:
                                                                    case ValueType.Range:
                                                                        break;
                                                                    case ValueType.Number:
                                                                        context._doubleArray.AddRepeatedValue(cellValue._number);
                                                                        continue;
                                                                    case ValueType.DateTime:
                                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(cellValue._date, date1904, excelDateTimeCompatible));
                                                                        continue;
                                                                    case ValueType.TimeSpan:
                                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(cellValue._timeSpan));
                                                                        continue;
                                                                    default:
                                                                        continue;
                                                                }
                                                                break;
                                                            case FormulaData.ValueType.Number:
                                                                context._doubleArray.AddRepeatedValue(formulaData[arrayIndex].Value);
                                                                continue;
                                                            case FormulaData.ValueType.Date:
                                                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(formulaData[arrayIndex].Date, date1904, excelDateTimeCompatible));
                                                                continue;
                                                            case FormulaData.ValueType.TimeSpan:
                                                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(formulaData[arrayIndex].TimeSpan));
                                                                continue;
                                                            // The Zero kind is counted as the number 0.
                                                            case FormulaData.ValueType.Zero:
                                                                context._doubleArray.AddRepeatedValue(0);
                                                                continue;
                                                            // Both error kinds fall through to the shared check
                                                            // below, with the code taken from the formula data's
                                                            // Error.
                                                            case FormulaData.ValueType.Error:
                                                            case FormulaData.ValueType.SpilledArrayError:
                                                                break;
                                                            default:
                                                                continue;
                                                        }
                                                        // With IncludeError off, error cells are ignored
                                                        // like any other non-number; otherwise the first one
                                                        // ends the whole calculation.
                                                        if (!options.IncludeError)
                                                            continue;
                                                        // GetExcelCompatibleError receives the sheet, the
                                                        // surrounding row and column bounds and the cell's
                                                        // own code, and returns the code that is reported.
                                                        // The jumper is passed by ref because the scan ends
                                                        // here.
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex, 
                                                            columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, formulaData[arrayIndex].Error);
                                                        // Both branches end at the Error label; a data-bound
                                                        // column first releases its interned strings.
                                                        if (!jumper._isUsedDataBinding)
                                                            goto Error;
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                        goto Error;
                                                    }
                                                    break;
                                                // Error runs: with IncludeError, the code stored in
                                                // the byte heap at the run's first index ends the
                                                // calculation; without it the whole run is skipped.
                                                case ColumnData.DataType.Error:
                                                    if (options.IncludeError)
                                                    {
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex, 
                                                            columnData.ColumnIndex + 1, jumper.RowIndex - 1, columnIndex2, jumper.RowIndex, (CalcError) columnData._byteHeap.Values[jumper.ArrayIndex]);
                                                        if (!jumper._isUsedDataBinding)
                                                            goto Error;
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                        goto Error;
                                                    }
                                                    break;
                                                // Typed numeric runs: each element from ArrayIndex
                                                // for Length entries is widened to double and added.
                                                case ColumnData.DataType.Byte:
                                                    var byteArray = jumper.GetByteArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(byteArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.SByte:
                                                    var sbyteArray = jumper.GetSByteArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(sbyteArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int16:
                                                    var shortArray = jumper.GetInt16Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(shortArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt16:
                                                    var ushortArray = jumper.GetUInt16Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(ushortArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int32:
                                                    var intArray = jumper.GetInt32Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(intArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt32:
                                                    var uintArray = jumper.GetUInt32Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(uintArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int64:
                                                    var longArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(longArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt64:
                                                    var ulongArray = jumper.GetUInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(ulongArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Single:
                                                    var floatArray = jumper.GetFloatArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(floatArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Double:
                                                    var doubleArray = jumper.GetDoubleArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(doubleArray[index2]);
                                                    }
                                                    break;
                                                // Decimals are cast explicitly to double, which
                                                // rounds any value that a double cannot hold
                                                // exactly.
                                                case ColumnData.DataType.Decimal:
                                                    var decimalArray = jumper.GetDecimalArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue((double)decimalArray[index2]);
                                                    }
                                                    break;
                                                // DateTime runs are stored as 64-bit binary forms.
                                                // DateTime.FromBinary rebuilds each one, and it then
                                                // becomes a serial number under the active date
                                                // system.
                                                case ColumnData.DataType.DateTime:
                                                    var dateArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(DateTime.FromBinary(dateArray[index2]), date1904, excelDateTimeCompatible));
                                                    }
                                                    break;
                                                // TimeSpan runs are also 64-bit values, turned into
                                                // numbers by ToTimeSpanNumber.
                                                case ColumnData.DataType.TimeSpan:
                                                    var timeArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(timeArray[index2].ToTimeSpanNumber());
                                                    }
                                                    break;
                                            }
                                            // Checked after every run, this catches an error
                                            // recorded without leaving the run, such as a circular
                                            // reference met while continueIfCircular is set.
                                            if (context.Error != CalcError.None)
                                            {
                                                if (!jumper._isUsedDataBinding)
                                                    goto Error;
                                                jumper.ColumnData.ReleaseInternedStrings();
                                                goto Error;
                                            }
                                        }
                                    }

                                    // With AllowHidden the loop stops after the first span.
                                    // Otherwise NextVisibleRowRange moves rowIndex and textIndex
                                    // to the next visible span, and a false return ends the range.
                                    if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out rowIndex, ref textIndex, rowIndex2, layout))
                                        break;
                                }
                                // Leaves the value-type switch; the break after the switch then
                                // leaves the while loop and finishes this argument.
                                break;
                            }
                            // A single cell is replaced in result by the value it holds, and
                            // continue runs the switch again on that value. A cell holding a
                            // number, for instance, lands in the Number case.
                            result.ReadValueFromNonPrimitive(context, false);
                            continue;
                        // Any value type without a case here aborts with a reference error.
                        default:
                            context.Error = CalcError.Reference;
                            goto Error;
                    }
                    break;
                }
            }

            // Selection phase: index i of Values and Repeats describes one entry of this segment,
            // and Repeats[i] tells how many times it was added.
            int size = context._doubleArray.UsedCount;
            // maxCount starts at 1, so an entry needs at least two occurrences to count as a mode;
            // maxIndex stays -1 if no entry has that many.
            int maxIndex = -1, maxCount = 1;
            int[] repeats = context._doubleArray.Repeats;
            if (isSingleMode)
            {
                // The strict > keeps the earliest entry among ties. Example: Values {3, 5, 7} with
                // Repeats {2, 2, 1}: index 0 raises maxCount to 2, index 1 only ties it, so the
                // result is 3.
                for (int index = 0; index < size; index++)
                {
                    int count = repeats[index];
                    if (count > maxCount)
                    {
                        maxCount = count;
                        maxIndex = index;
                    }
                }
                // No repeated value, including no values at all, gives CalcError.GettingData and
                // leaves result untouched.
                if (maxIndex < 0)
                    context.Error = CalcError.GettingData;
                else
                {
                    // retValue is set only here, so in single mode the returned double matches
                    // what result holds.
                    retValue = context._doubleArray.Values[maxIndex];
                    result.SetValue(retValue);
                }
            }
            else
            {
                // arrayLength counts the entries that hold the current maximum count. It goes back
                // to 1 whenever a larger count appears, which drops the entries counted while
                // maxCount was still 1 or any smaller earlier maximum.
                int arrayLength = 0;
                for (int index = 0; index < size; index++)
                {
                    int count = repeats[index];
                    // Example with Repeats {1, 2, 2}: index 0 ties maxCount 1 so arrayLength is 1,
                    // index 1 raises maxCount to 2 and sets arrayLength back to 1, and index 2
                    // ties and makes it 2.
                    if (count > maxCount)
                    {
                        maxCount = count;
                        maxIndex = index;
                        arrayLength = 1;
                    }
                    else if (count == maxCount)
                        arrayLength++;
                }
                // As in single mode, no entry seen at least twice means GettingData and no array.
                if (maxIndex < 0)
                    context.Error = CalcError.GettingData;
                else
                {
                    double[] values = context._doubleArray.Values;
                    // The result is a values array of dimensions (arrayLength, 1), filled in
                    // segment order. In the example above it holds the values at indexes 1 and 2.
                    var arr = result.CreateValuesArray(arrayLength, 1);
                    var arrayItems = arr.GetArrayItems();
                    int index2 = 0;
                    // Second pass over the same entries. index2 ends exactly at arrayLength,
                    // because any entry with count equal to the final maxCount sits at or after
                    // maxIndex and was counted by the first pass.
                    for (int index = 0; index < size; index++)
                    {
                        if (repeats[index] == maxCount)
                            arrayItems[index2++].SetValue(values[index]);
                    }
                    // In this mode the array is the output, and Calculate returns 0.
                    result.SetValue(arr);
                }
            }
        // The success path and every goto Error meet here; restoring drops this segment's values
        // whether or not a result was produced.
        Error:
            context._doubleArray.Restore(ref oldState);
            // The single-mode value, or 0 in array mode and on errors.
            return retValue;
        }

        /// <summary>
        /// Single-value mode over argument values already stored in the context at indexes
        /// argumentStartIndex to argumentStartIndex + argumentLength - 1. Unlike the private
        /// overload it writes no result Value: the mode is the return value, and a failure shows
        /// only through context.Error, with 0 returned. Collection follows the same rules except
        /// where noted below.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options)
        {
            bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
            bool date1904 = context.Date1904;
            double retValue = 0;
            DoubleArray.State oldState = context._doubleArray.StartNewSegment();
            bool continueIfCircular = context._continueIfCircular;
            for (int i = argumentStartIndex, argumentEnd = argumentStartIndex + argumentLength; i < argumentEnd; i++)
            {
                // GetValue fetches an argument that has already been evaluated; no expression is
                // evaluated here.
                Value result = context.GetValue(i);
                // The same reference-only gate as in the private overload.
                if (options.AllowOnlyReference && result._valueType < ValueType.Range)
                {
                    if (result._valueType == ValueType.Error)
                        context.Error = result._error;
                    else
                        context.Error = CalcError.Reference;
                    goto Error;
                }

                while (true)
                {
                    switch (result._valueType)
                    {
                        case ValueType.Reference:
                        case ValueType.Empty:
                        case ValueType.Data:
                        case ValueType.ExternalData:
                            context.Error = CalcError.Reference;
                            goto Error;
                        case ValueType.Name:
                            context.Error = CalcError.Name;
                            goto Error;
                        case ValueType.Error:
                            context.Error = result._error;
                            goto Error;
                        case ValueType.Number:
                            context._doubleArray.AddRepeatedValue(result._number);
                            break;
                        case ValueType.DateTime:
                            context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(result._date, date1904, excelDateTimeCompatible));
                            break;
                        case ValueType.TimeSpan:
                            context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(result._timeSpan));
                            break;
                        case ValueType.Array:
                            var resultArray = result.GetValuesArray();
                            var resultArrayItems = resultArray.GetArrayItems();
                            for (int resultArrayItemIndex = 0, arrayLength = resultArray.Length; resultArrayItemIndex < arrayLength; resultArrayItemIndex++)
                            {
                                var resultArrayItem = resultArrayItems[resultArrayItemIndex];
                                switch (resultArrayItem._valueType)
                                {
                                    case ValueType.Error:
                                        if (!options.IncludeError)
                                            continue;
                                        context.Error = resultArrayItem._error;
                                        goto Error;
                                    case ValueType.Number:
                                        context._doubleArray.AddRepeatedValue(resultArrayItem._number);
                                        break;
                                }
                            }
                            break;
                        case ValueType.Range:
                        case ValueType.MultipleRanges:
                            var reference = result.GetAccessibleReference(context);
                            int columnIndex = reference.Column, columnIndex2 = reference.Column2;
                            int rowIndex = reference.Row, rowIndex2 = reference.Row2;
                            if (rowIndex != rowIndex2 || columnIndex != columnIndex2)
                            {
                                WorksheetBase worksheet = (WorksheetBase) (result.ReferenceSource ?? context._contextRefSource);

                                int textIndex;
                                LayoutManager layout;
                                rowIndex = AggregateFunctionExpression.InitAggregateFunction(worksheet, rowIndex, rowIndex2, ref options, out textIndex, out layout);
                                ColumnDataJumper jumper = new();

                                // When spilled arrays are enabled, each span's formulas are
                                // calculated up front in one storage-level call rather than cell
                                // by cell inside the formula loop.
                                bool SpilledArrayDefined = context._enableSpilledArray;
                                while (textIndex <= rowIndex2)
                                {
                                    if (SpilledArrayDefined)
                                    {
                                        // Calculates the block of rows rowIndex to textIndex by
                                        // columns columnIndex to columnIndex2 before reading it,
                                        // so the cached formula values read below are current.
                                        worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext) context, rowIndex, columnIndex, textIndex, columnIndex2,
                                        true, true, true, false);

                                        // it found the circular reference error
                                        if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                                            return 0;
                                    }

                                    // Here the jumper always receives true as its last argument,
                                    // whatever AllowAggregateFunctions is; the aggregate filter is
                                    // applied per cell below.
                                    for (var columnData = jumper.Init(worksheet, columnIndex, columnIndex2, rowIndex, textIndex, false, true);
                                        columnData != null; columnData = jumper.MoveNextNonEmptyColumn())
                                    {
                                        while (jumper.MoveNextBlock())
                                        {
                                            switch (jumper.DataType)
                                            {
                                                case ColumnData.DataType.Formula:
                                                    var spreadContext = (SpreadEvaluationContext) context;
                                                    var formulaData = columnData._formulaDataHeap.Values;
                                                    int currentIndex = jumper.RowIndex;
                                                    var ranges = (options.AllowAggregateFunctions) ? null : worksheet._workbookSet._calcEngine._expressionRanges;
                                                    for (int arrayIndex = jumper.ArrayIndex, last = arrayIndex + jumper.Length; arrayIndex < last; arrayIndex++, currentIndex++)
                                                    {
                                                        if (!options.AllowAggregateFunctions && ranges[formulaData[arrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                                            continue;
                                                        // Per-cell calculation, with its circular and cancel
                                                        // handling, runs only when the span was not
                                                        // calculated up front.
                                                        if (!SpilledArrayDefined)
                                                        {
                                                            switch (formulaData[arrayIndex].EnsureCalculated(spreadContext, columnData, currentIndex))
                                                            {
                                                                case FormulaData.CalculateResult.CircularReference:
                                                                    // no value
                                                                    if (context._detectingCircularReferences)
                                                                    {
                                                                        if (jumper._isUsedDataBinding)
                                                                            jumper.ColumnData.ReleaseInternedStrings();

                                                                        var error = (formulaData[arrayIndex]._valueType == FormulaData.ValueType.Error) ? formulaData[arrayIndex].Error : 0;
                                                                        // The copied jumper keeps the real one in place for
                                                                        // the scan to go on; without continueIfCircular the
                                                                        // live jumper is passed because the call returns
                                                                        // right after.
                                                                        if (continueIfCircular)
                                                                        {
                                                                            var _jumper_1 = jumper;
                                                                            error = ColumnDataJumperHelper.GetExcelCompatibleError(ref _jumper_1, worksheet, rowIndex,
                                                                            columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, error);
                                                                        }
                                                                        else
                                                                        {
                                                                            error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex,
                                                                            columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, error);
                                                                        }
                                                                        if (error != CalcError.None)
                                                                            context.Error = error;
                                                                        else
                                                                            context._circularDetected = true;
                                                                        if (!continueIfCircular)
                                                                            return 0;
                                                                    }
                                                                    break;
                                                                case FormulaData.CalculateResult.CancelRequested:
                                                                    if (jumper._isUsedDataBinding)
                                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                                    return 0;
                                                            }
                                                        }

                                                        // calcError holds the code to report when the cell
                                                        // turns out to be an error; each value kind below
                                                        // sets it.
                                                        CalcError calcError;
                                                        switch (formulaData[arrayIndex]._valueType)
                                                        {
                                                            case FormulaData.ValueType.Number:
                                                                context._doubleArray.AddRepeatedValue(formulaData[arrayIndex].Value);
                                                                continue;
                                                            case FormulaData.ValueType.Date:
                                                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(formulaData[arrayIndex].Date, date1904, excelDateTimeCompatible));
                                                                continue;
                                                            case FormulaData.ValueType.TimeSpan:
                                                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(formulaData[arrayIndex].TimeSpan));
                                                                continue;
                                                            case FormulaData.ValueType.Zero:
                                                                context._doubleArray.AddRepeatedValue(0);
                                                                continue;
                                                            case FormulaData.ValueType.Error:
                                                                calcError = formulaData[arrayIndex].Error;
                                                                break;
                                                            // A spilled-array error is reported as
                                                            // CalcError.Div0 in this overload.
                                                            case FormulaData.ValueType.SpilledArrayError:
                                                                calcError = CalcError.Div0;
                                                                break;
                                                            // As in the private overload, only the first value
                                                            // of a spilled array counts, but here an error value
                                                            // reports its own code and a range value reports a
                                                            // reference error.
                                                            case FormulaData.ValueType.SpilledArray:
                                                                ref CellValue cellValue = ref formulaData[arrayIndex].ArrayReference.FirstValue;
                                                                switch (cellValue._valueType)
                                                                {
                                                                    case ValueType.Reference:
                                                                    case ValueType.Empty:
                                                                        continue;
                                                                    case ValueType.Error:
                                                                        calcError = cellValue._error;
                                                                        break;
                                                                    case ValueType.Range:
                                                                        calcError = CalcError.Reference;
                                                                        break;
                                                                    case ValueType.Number:
                                                                        context._doubleArray.AddRepeatedValue(cellValue._number);
                                                                        continue;
                                                                    case ValueType.DateTime:
                                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(cellValue._date, date1904, excelDateTimeCompatible));
                                                                        continue;
                                                                    case ValueType.TimeSpan:
                                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(cellValue._timeSpan));
                                                                        continue;
                                                                    default:
                                                                        continue;
                                                                }
                                                                break;
                                                            default:
                                                                continue;
                                                        }
                                                        // Without IncludeError the error cell is skipped;
                                                        // otherwise its code, passed through
                                                        // GetExcelCompatibleError, ends the calculation.
                                                        if (!options.IncludeError)
                                                            continue;
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex,
                                                            columnData.ColumnIndex + 1, currentIndex - 1, columnIndex2, currentIndex, calcError);
                                                        if (!jumper._isUsedDataBinding)
                                                            goto Error;
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                        goto Error;
                                                    }
                                                    break;
                                                // Error runs behave as in the private overload: the
                                                // run's first stored code is reported only when
                                                // IncludeError is set.
                                                case ColumnData.DataType.Error:
                                                    if (options.IncludeError)
                                                    {
                                                        context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, worksheet, rowIndex,
                                                            columnData.ColumnIndex + 1, jumper.RowIndex - 1, columnIndex2, jumper.RowIndex, (CalcError) columnData._byteHeap.Values[jumper.ArrayIndex]);
                                                        if (!jumper._isUsedDataBinding)
                                                            goto Error;
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                        goto Error;
                                                    }
                                                    break;
                                                case ColumnData.DataType.Byte:
                                                    var byteArray = jumper.GetByteArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(byteArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.SByte:
                                                    var sbyteArray = jumper.GetSByteArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(sbyteArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int16:
                                                    var shortArray = jumper.GetInt16Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(shortArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt16:
                                                    var ushortArray = jumper.GetUInt16Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(ushortArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int32:
                                                    var intArray = jumper.GetInt32Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(intArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt32:
                                                    var uintArray = jumper.GetUInt32Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(uintArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Int64:
                                                    var longArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(longArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.UInt64:
                                                    var ulongArray = jumper.GetUInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(ulongArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Single:
                                                    var floatArray = jumper.GetFloatArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(floatArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Double:
                                                    var doubleArray = jumper.GetDoubleArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(doubleArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.Decimal:
                                                    var decimalArray = jumper.GetDecimalArray();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue((double)decimalArray[index2]);
                                                    }
                                                    break;
                                                case ColumnData.DataType.DateTime:
                                                    var dateArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(DateTime.FromBinary(dateArray[index2]), date1904, excelDateTimeCompatible));
                                                    }
                                                    break;
                                                case ColumnData.DataType.TimeSpan:
                                                    var timeArray = jumper.GetInt64Array();
                                                    for (int index2 = jumper.ArrayIndex, last = index2 + jumper.Length; index2 < last; index2++)
                                                    {
                                                        context._doubleArray.AddRepeatedValue(timeArray[index2].ToTimeSpanNumber());
                                                    }
                                                    break;
                                            }
                                            // The same check after each run as in the private
                                            // overload; continueIfCircular can leave an error set
                                            // without ending the run.
                                            if (context.Error != CalcError.None)
                                            {
                                                if (!jumper._isUsedDataBinding)
                                                    goto Error;
                                                jumper.ColumnData.ReleaseInternedStrings();
                                                goto Error;
                                            }
                                        }
                                    }

                                    // Moves to the next visible span unless hidden rows are
                                    // allowed or none remains.
                                    if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out rowIndex, ref textIndex, rowIndex2, layout))
                                        break;
                                }
                                break;
                            }
                            // A single-cell reference is resolved to the cell's value and
                            // dispatched again through the switch.
                            result.ReadValueFromNonPrimitive(context, false);
                            continue;
                        default:
                            context.Error = CalcError.Reference;
                            goto Error;
                    }
                    break;
                }
            }

            // The same selection as single mode in the private overload: the first entry whose
            // count is highest and above 1 wins.
            int size = context._doubleArray.UsedCount;
            int maxIndex = -1, maxCount = 1;
            int[] repeats = context._doubleArray.Repeats;
            for (int index = 0; index < size; index++)
            {
                int count = repeats[index];
                if (count > maxCount)
                {
                    maxCount = count;
                    maxIndex = index;
                }
            }
            // With no repeat, context.Error becomes GettingData and 0 comes back, so a caller must
            // check context.Error to tell this apart from a real mode of 0.
            if (maxIndex < 0)
                context.Error = CalcError.GettingData;
            else
                retValue = context._doubleArray.Values[maxIndex];
        Error:
            context._doubleArray.Restore(ref oldState);
            // The mode, or 0 when an error was recorded or a circular reference or cancellation
            // ended the scan early.
            return retValue;
        }
    }
}
