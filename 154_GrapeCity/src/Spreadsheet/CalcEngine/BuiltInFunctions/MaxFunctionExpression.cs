/*
 * Evaluates MAX and MAXA. Each argument is evaluated into a temporary slot on the context's value
 * stack, then folded one by one into a running maximum that starts at negative infinity. Scalars,
 * constant arrays and spilled-array results are compared directly. Single-area, multi-area and 3D
 * references are scanned run by run through GetMax, which can calculate pending formulas, skip
 * hidden rows and apply the text, logical, error and aggregate options. Errors are reported by
 * setting context.Error, which stops the fold. If nothing raised the maximum, the result is 0, so
 * blank or text-only ranges give 0 rather than negative infinity.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// MAX and MAXA share this class and differ only in the IncludeTextAndLogical option chosen in
    /// EvaluateCoreInternal. The static Calculate, Max and GetMax helpers take their options by ref
    /// and do not read this instance's function id.
    /// </summary>
    sealed class MaxFunctionExpression : MultiArgumentsFunctionExpression
    {
        public MaxFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// This override and the two below answer false for every argument index, so none of these
        /// single-cell treatments is applied to any argument.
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
        /// Reports array export as soon as any argument carries an added implicit-intersection
        /// operator. With no such argument, or with no arguments at all, it returns false.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            for (int k = 0, count = ExpressionCount; k < count; ++k)
            {
                if (GetExpression(k).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// allowSpilling is not passed on. Both entry points share one body, which differs only in
        /// whether the arguments are rebuilt or evaluated.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            // The single-cell request is made only inside an array formula. Whatever it returned
            // is stored back into _isCalculatingSingleCellFormula after the result is set, so the
            // flag is touched only when the request was made.
            bool isArrayFormula = context.IsCalculatingArrayFormula;
            bool requestedSingleCell = isArrayFormula && context.RequestSingleCellEvaluating();
            GettingNumberOptions options = GettingNumberOptions.Default;
            // MAXA lets text count as 0 and logicals as 0 or 1 in ranges. MAX keeps the default
            // options, under which such cells are passed over.
            if (_function._functionId == GrapeCity.CalcEngine.BuiltinFunction.MAXA)
            {
                options.IncludeTextAndLogical = true;
            }

            // Arguments are taken from index 0, so every argument of the call takes part in the
            // fold.
            result.SetValue(context, Calculate(context, result, _arguments, 0, ref options, rebuild));
            if (isArrayFormula)
            {
                context._isCalculatingSingleCellFormula = requestedSingleCell;
            }
        }

        /// <summary>
        /// Folds values that are already on the context value stack, at argumentStartIndex up to
        /// argumentStartIndex + argumentLength - 1, without evaluating anything. It stops at the
        /// first error. If every value reported empty, the result is 0, and a zero length gives 0
        /// the same way.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options)
        {
            double max = double.NegativeInfinity;
            bool isEmptyForAll = true;
            for (int k = argumentStartIndex, end = argumentStartIndex + argumentLength; k < end; ++k)
            {
                Value argResult = context.GetValue(k);
                bool isEmpty;
                max = Calculate(context, argResult, ref options, max, out isEmpty);
                if (context.Error != CalcError.None)
                {
                    // Clearing the flag keeps an error from being turned into the all-empty 0
                    // result; the number reached so far is returned and the error stays in the
                    // context.
                    isEmptyForAll = false;
                    break;
                }
                isEmptyForAll &= isEmpty;
            }
            if (isEmptyForAll)
            {
                max = 0;
            }
            // Negative infinity means no value ever raised the maximum, and it is reported as 0.
            if (max != double.NegativeInfinity)
            {
                return max;
            }
            return 0;
        }

        /// <summary>
        /// Evaluates _arguments from startIndex into freshly allocated value-stack slots and then
        /// folds them in order. Slot allocIndex + (k - startIndex) belongs to argument k, so with
        /// startIndex 1 and three arguments, arguments 1 and 2 go to allocIndex and allocIndex + 1.
        /// result is not written here; the caller stores the returned number.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double max = double.NegativeInfinity;
            int length = _arguments.Length - startIndex;
            int allocIndex = context.AllocValue(length);
            // In rebuild mode evaluation stops at the first error. In normal mode every argument
            // is evaluated, and errors are checked only once, before folding.
            if (rebuild)
            {
                for (int k = startIndex; k < _arguments.Length; ++k)
                {
                    _arguments[k].EvaluateRebuild(context, context.GetValue(allocIndex + k - startIndex));
                    if (context._calcError != CalcError.None)
                    {
                        break;
                    }
                }
            }
            else
            {
                for (int k = startIndex; k < _arguments.Length; ++k)
                {
                    _arguments[k].EvaluateCore(context, context.GetValue(allocIndex + k - startIndex), /*allowSpilling*/ true);
                }
            }
            // An error raised during evaluation skips the fold entirely. max stays at negative
            // infinity, so 0 is returned and the error remains in the context.
            if (context._calcError == CalcError.None)
            {
                bool isEmptyForAll = true;
                for (int k = allocIndex, end = allocIndex + length; k < end; ++k)
                {
                    Value argResult = context.GetValue(k);
                    bool isEmpty;
                    max = Calculate(context, argResult, ref options, max, out isEmpty);
                    // Besides errors, a circular reference met while scanning a range ends the
                    // fold, unless the context is set to continue past circularity.
                    if ((context._calcError != CalcError.None) || (!context._continueIfCircular && context._circularDetected))
                    {
                        isEmptyForAll = false;
                        break;
                    }
                    isEmptyForAll &= isEmpty;
                }
                if (isEmptyForAll)
                {
                    max = 0;
                }
            }
            // DeallocValue releases the same count that AllocValue reserved. It runs on every
            // path, after the slots are no longer read.
            context.DeallocValue(length);
            if (max != double.NegativeInfinity)
            {
                return max;
            }
            return 0;
        }

        /// <summary>
        /// Folds one evaluated argument into max and returns the new maximum. isEmpty tells the
        /// caller the argument contributed nothing because it held only blank cells. When
        /// checkingRefAllowable is true and the options demand references, a value ordered before
        /// Reference is rejected: its stored error is copied if it is NumberOrError, otherwise
        /// CalcError.Value is set, and max comes back unchanged.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result, ref GettingNumberOptions options, double max, out bool isEmpty, bool checkingRefAllowable = true)
        {
            if (checkingRefAllowable && options.AllowOnlyReference && (result._valueType < ValueType.Reference))
            {
                isEmpty = false;

                if (result._valueType == ValueType.NumberOrError)
                {
                    context.Error = result._error;

                }
                else
                {
                    context.Error = CalcError.Value;
                }

                return max;
            }

            // isEmpty starts true so that reference cases can AND in each range's blank flag.
            // Every non-reference case sets it false except Empty, which leaves it true.
            isEmpty = true;
            double value;
            WorksheetBase refWorksheet;
            RangeReference range;

            switch (result._valueType)
            {
                case ValueType.NumberOrError:
                    isEmpty = false;
                    // The error carried by the value is copied to the context, and max is left as
                    // it was.
                    context.Error = result._error;
                    break;

                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.Area:
                    {
                        bool isRangeEmpty;
                        // A reference without its own source falls back to the context's reference
                        // source before the accessible rectangle is taken.
                        refWorksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        range = result.GetAccessibleReference(context);
                        // When GetMax returns false, the range had no usable number, hit an error
                        // or stopped on circularity. max is kept, and in this single-area case
                        // isEmpty is not changed.
                        if (GetMax(context, refWorksheet, range.Row, range.Column, range.Row2, range.Column2, out value, ref options, out isRangeEmpty))
                        {
                            // An all-blank range comes back from GetMax with value 0 and
                            // isRangeEmpty true. The check keeps that 0 from beating a negative
                            // maximum, so -3 followed by a blank range stays -3.
                            if (!isRangeEmpty && value > max)
                            {
                                max = value;
                            }
                            isEmpty &= isRangeEmpty;
                        }
                    }
                    break;

                case ValueType.MultiReference:
                    {
                        bool isRangeEmpty;
                        refWorksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                        // Each area is scanned on its own. Unlike the single-area case, the blank
                        // flag is combined here even when GetMax fails.
                        for (int index = 0, count = result.ReferenceCount; index < count; ++index)
                        {
                            range = result.GetAccessibleMultiReference(context, index);
                            if (GetMax(context, refWorksheet, range.Row, range.Column, range.Row2, range.Column2, out value, ref options, out isRangeEmpty))
                            {
                                if (!isRangeEmpty && value > max)
                                {
                                    max = value;
                                }
                            }
                            isEmpty &= isRangeEmpty;
                        }
                    }

                    break;

                // Constant arrays count as non-empty even when none of their items is a number.
                case ValueType.ValuesArray:
                    isEmpty = false;
                    Max(context, result.GetValuesArray(), ref max);
                    break;

                // D1Array carries a cell range object whose ArrayValues are folded by the same Max
                // helper.
                case ValueType.D1Array:
                    isEmpty = false;
                    Max(context, ((global::CellRange)result._obj).ArrayValues, ref max);
                    break;

                // An explicitly empty argument acts as 0. After -5, an empty argument raises the
                // maximum to 0, while a positive maximum is left alone.
                case ValueType.Empty:
                    if (max < 0)
                    {
                        max = 0;
                    }
                    break;

                case ValueType.Area3D:
                    {
                        bool isRangeEmpty;
                        // The 3D reference spans the context's reference sources from
                        // Start3DReferenceIndex to End3DReferenceIndex inclusive, one worksheet at
                        // a time, with the rectangle resolved per sheet.
                        for (int index = result.Start3DReferenceIndex, count = result.End3DReferenceIndex; index <= count; ++index)
                        {
                            refWorksheet = (WorksheetBase)context.GetReferenceSource(index); range = result.GetAccessibleReference3D(context, refWorksheet);
                            if (GetMax(context, refWorksheet, range.Row, range.Column, range.Row2, range.Column2, out value, ref options, out isRangeEmpty))
                            {
                                if (!isRangeEmpty && value > max)
                                {
                                    max = value;
                                }
                                isEmpty &= isRangeEmpty;
                            }
                            else
                            {
                                // A failing sheet ends the walk over the later sheets and marks
                                // the argument non-empty, so the all-empty 0 rule cannot apply to
                                // it.
                                isEmpty = false;
                                break;
                            }
                        }
                    }
                    break;

                default:
                    isEmpty = false;
                    // Any remaining scalar kind is turned into a number by
                    // PrimitiveValue.GetNumber and compared. Callers check context.Error right
                    // after this method returns.
                    value = ((PrimitiveValue)result).GetNumber(context, true);
                    if (value > max)
                    {
                        max = value;
                    }
                    break;
            }

            return max;
        }

        /// <summary>
        /// Scans rowCount × columnCount items of a constant array in storage order. Only plain
        /// Number items compete for the maximum. A NumberOrError item copies its error into the
        /// context without stopping the loop. Text, logical and empty items are ignored.
        /// </summary>
        internal static void Max(EvaluationContext context, ArrayConstants valuesArray, ref double max)
        {
            CellValue[] array = valuesArray.GetArrayItems();

            double temp = 0;
            for (int k = 0, end = valuesArray._rowCount * valuesArray._columnCount; k < end; ++k)
            {
                CellValue item = array[k];
                switch (item._valueType)
                {
                    case ValueType.NumberOrError:
                        context.Error = item._error;
                        break;
                    case ValueType.Number:
                        temp = item._number;
                        if (temp > max)
                        {
                            max = temp;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Finds the largest number in rows row..row2 and columns column..column2 of worksheet. It
        /// returns true with that maximum in value, or true with value 0 and blank true when every
        /// cell was empty. It returns false when an error was reported, a calculation status
        /// aborted the scan, circularity stopped it, or non-empty cells held nothing that counts.
        /// blank stays true only while no run other than Empty has been met.
        /// </summary>
        internal static bool GetMax(EvaluationContext context, WorksheetBase worksheet, int row, int column, int row2, int column2, out double value, ref GettingNumberOptions options, out bool blank)
        {
            bool includeContinueChecking = context._continueIfCircular;
            // When circular references are being detected and one is already known, the scan is
            // skipped as a non-blank failure. Callers then treat the range as contributing
            // nothing, but not as empty.
            if (!includeContinueChecking)
            {
                if (context._detectingCircularReferences)
                {
                    if (context._circularDetected)
                    {
                        value = 0;
                        blank = false;
                        return false;
                    }
                }
            }
            // InitAggregateFunction sets up the first block of rows: row and rowIndex bound the
            // rows read on each pass. layout is used later to jump to the next visible block.
            row = AggregateFunctionExpression.InitAggregateFunction(worksheet, row, row2, ref options, out int rowIndex, out LayoutManager layout);
            blank = true;

            // Negative infinity lets the first number of any sign win. It is turned into 0 or into
            // a failure at the end.
            value = double.NegativeInfinity;
            bool enableSpilledArray = context._enableSpilledArray;

            while (rowIndex <= row2)
            {
                // With spilled arrays enabled, the block's references, formulas and spill parents
                // are calculated up front. The per-formula EnsureCalculated further down is
                // skipped in this mode.
                if (enableSpilledArray)
                {
                    int ret = worksheet._dataStorage.
                        EnsureCalculated(
                            (SpreadEvaluationContext)context, row, column, rowIndex, column2,
                            /*includeReference*/true,/*includeFormula*/ true, /*includeSpillParent*/true);
                    // Any non-zero status from the bulk calculation aborts the scan, leaving value
                    // and blank as they stood at that point.
                    if (ret != 0)
                        return false;

                    if (!includeContinueChecking)
                    {
                        if (context._detectingCircularReferences)
                        {
                            if (context._circularDetected)
                            {
                                return false;
                            }
                        }
                    }
                }

                // The jumper walks the block's non-empty columns and, within each column, runs of
                // cells that share one data type. Each case below handles a whole run at once.
                var columnData = new ColumnDataJumper();
                var currentColumnData = columnData.Init(worksheet, column, column2, row, rowIndex, /*includeFormula*/ false, options.AllowAggregateFunctions);

                while (currentColumnData != null)
                {
                    while (columnData.MoveNextBlock())
                    {
                        switch (columnData.DataType)
                        {
                            // Numbers, dates, time spans and any data type without its own case
                            // below are all treated as numeric runs.
                            case ColumnData.DataType.Number:
                            case ColumnData.DataType.Date:
                            case ColumnData.DataType.TimeSpan:
                            default:
                                {
                                    blank = false;
                                    // The helper returns the run's maximum, converting dates with
                                    // the workbook's 1904 setting and the Excel date compatibility
                                    // flag.
                                    double temp = ColumnDataJumperHelper.Max(ref columnData, context._date1904, context.ExcelDateTimeCompatible);
                                    if (temp > value)
                                    {
                                        value = temp;
                                    }
                                }
                                break;

                            case ColumnData.DataType.Boolean:
                                blank = false;
                                if (options.IncludeTextAndLogical)
                                {
                                    // A logical is worth at most 1, so the run is read only while
                                    // value is below 1. A FALSE byte raises a negative value to 0,
                                    // and the first TRUE sets 1 and ends the loop. For example,
                                    // value -4 with the run FALSE, TRUE becomes 0 and then 1.
                                    if (value < 1)
                                    {
                                        (byte[] array, int start, int end) = (currentColumnData._byteHeap.Values, columnData.ArrayIndex, columnData.ArrayIndex + columnData.Length);
                                        for (int i = start; i < end; i++)
                                        {
                                            if (array[i] == 0)
                                            {
                                                if (value < 0)
                                                    value = 0;
                                            }
                                            else
                                            {
                                                value = 1;
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;

                            // Empty runs leave blank untouched, which is how an all-blank range is
                            // recognised.
                            case ColumnData.DataType.Empty:
                                break;

                            case ColumnData.DataType.String:
                            case ColumnData.DataType.InternedString:
                            case ColumnData.DataType.Object:
                                blank = false;
                                // Under MAXA, text and objects count as 0, so they matter only
                                // when everything else is negative. Under MAX they are passed
                                // over, yet they still make the range non-blank.
                                if (options.IncludeTextAndLogical)
                                {
                                    if (value < 0)
                                        value = 0;
                                }
                                break;

                            case ColumnData.DataType.Error:
                                blank = false;
                                // The run's first byte is taken as the error code and handed, with
                                // the cell position, to GetExcelCompatibleError, whose result is
                                // reported. Interned strings used for data binding are released
                                // before this early return, as on the other early returns inside
                                // the scan.
                                if (options.IncludeError)
                                {
                                    context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnData, worksheet, row, currentColumnData.ColumnIndex + 1, columnData.RowIndex - 1, column2, columnData.RowIndex,
                                        (CalcError)currentColumnData._byteHeap.Values[columnData.ArrayIndex]);

                                    if (columnData._isUsedDataBinding)
                                    {
                                        columnData.ColumnData.ReleaseInternedStrings();
                                    }
                                    return false;
                                }
                                // Without IncludeError, an error cell is passed over, though it
                                // still makes the range non-blank.
                                break;

                            case ColumnData.DataType.Formula:
                                {
                                    blank = false;

                                    SpreadEvaluationContext c = (SpreadEvaluationContext)context;
                                    var formulaDataArray = columnData.GetFormulaDataArray();
                                    var startRow = columnData.RowIndex;
                                    // The expression table is needed only to find formulas that
                                    // themselves contain an aggregate function. Those formulas are
                                    // skipped when AllowAggregateFunctions is off.
                                    var exprRanges = options.AllowAggregateFunctions ? null : worksheet._workbookSet._calcEngine._expressionRanges;

                                    int formulaDataArrayIndex = columnData.ArrayIndex;
                                    int formulaDataArrayEndIndex = formulaDataArrayIndex + columnData.Length;
                                    // startRow tracks the sheet row of the current formula and
                                    // advances together with formulaDataArrayIndex. The ++startRow
                                    // > 0 clause only performs that increment, since it is true
                                    // for any non-negative row.
                                    do
                                    {
                                        // A continue inside this do-while jumps to the loop
                                        // condition, so the index and startRow still move past the
                                        // skipped formula.
                                        if (!options.AllowAggregateFunctions)
                                            if (exprRanges[formulaDataArray[formulaDataArrayIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                                continue;

                                        // Formulas are calculated one by one only in this mode.
                                        // Status 1 is handled as a circular dependency when
                                        // detection is on, status 2 aborts the scan, and any other
                                        // status lets the value be read.
                                        if (!enableSpilledArray)
                                        {
                                            switch (formulaDataArray[formulaDataArrayIndex].EnsureCalculated(c, currentColumnData, startRow))
                                            {
                                                case 1:
                                                    if (context._detectingCircularReferences)
                                                    {
                                                        if (columnData._isUsedDataBinding)
                                                        {
                                                            columnData.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        CalcError error_ = formulaDataArray[formulaDataArrayIndex]._valueType == FormulaData.ValueType.Error ? formulaDataArray[formulaDataArrayIndex].Error : CalcError.None;
                                                        // When scanning may continue past circularity, the
                                                        // helper gets a copy of the jumper, because it takes
                                                        // the jumper by ref and the real one must keep its
                                                        // position. When the method is about to return, the
                                                        // real jumper can be passed.
                                                        if (includeContinueChecking)
                                                        {
                                                            var columnDataCopy = columnData;
                                                            error_ = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnDataCopy, worksheet, row, currentColumnData.ColumnIndex + 1, startRow - 1, column2, startRow, error_);
                                                        }
                                                        else
                                                        {
                                                            error_ = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnData, worksheet, row, currentColumnData.ColumnIndex + 1, startRow - 1, column2, startRow, error_);
                                                        }
                                                        // A formula without an error value is recorded as a
                                                        // circular reference rather than as an error.
                                                        if (error_ != CalcError.None)
                                                        {
                                                            context.Error = error_;
                                                        }
                                                        else
                                                        {
                                                            context._circularDetected = true;
                                                        }
                                                        if (!includeContinueChecking)
                                                        {
                                                            return false;
                                                        }
                                                    }
                                                    break;
                                                case 2:
                                                    if (columnData._isUsedDataBinding)
                                                    {
                                                        columnData.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return false;
                                                default:
                                                    break;
                                            }
                                        }

                                        CalcError error;
                                        // Each result type either updates value and continues with
                                        // the next formula, or sets error and breaks out to the
                                        // IncludeError check below the switch.
                                        switch (formulaDataArray[formulaDataArrayIndex]._valueType)
                                        {
                                            case FormulaData.ValueType.Date:
                                                {
                                                    double temp = CalcHelper.ToNumber(formulaDataArray[formulaDataArrayIndex].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                                    if (temp > value)
                                                    {
                                                        value = temp;
                                                    }
                                                }
                                                continue;

                                            case FormulaData.ValueType.TimeSpan:
                                                {
                                                    double temp = CalcHelper.ToNumber(formulaDataArray[formulaDataArrayIndex].TimeSpan);
                                                    if (temp > value)
                                                    {
                                                        value = temp;
                                                    }
                                                }
                                                continue;

                                            case FormulaData.ValueType.Number:
                                                {
                                                    double temp = formulaDataArray[formulaDataArrayIndex].Value;
                                                    if (temp > value)
                                                    {
                                                        value = temp;
                                                    }
                                                }
                                                continue;

                                            // A zero result can only raise a negative maximum to
                                            // 0.
                                            case FormulaData.ValueType.Zero:
                                                if (value < 0)
                                                    value = 0;
                                                continue;

                                            case FormulaData.ValueType.Error:
                                                error = formulaDataArray[formulaDataArrayIndex].Error;
                                                break;

                                            case FormulaData.ValueType.SpilledArrayError:
                                                error = CalcError.Spill;
                                                break;

                                            // Text and empty-text results count as 0 under MAXA
                                            // only, the same as text cells.
                                            case FormulaData.ValueType.Text:
                                            case FormulaData.ValueType.EmptyText:
                                                if (options.IncludeTextAndLogical)
                                                {
                                                    if (value < 0)
                                                        value = 0;
                                                }
                                                continue;

                                            // Same rule as Boolean runs: TRUE sets 1, FALSE raises
                                            // a negative value to 0, and nothing changes once
                                            // value is 1 or more.
                                            case FormulaData.ValueType.Logical:
                                                if (options.IncludeTextAndLogical)
                                                {
                                                    if (value < 1)
                                                    {
                                                        if (formulaDataArray[formulaDataArrayIndex].Boolean)
                                                        {
                                                            value = 1;
                                                        }
                                                        else
                                                        {
                                                            if (value < 0)
                                                                value = 0;
                                                        }
                                                    }
                                                }
                                                continue;
                                            // A spilled-array formula is judged by the FirstValue
                                            // of its array reference.
                                            case FormulaData.ValueType.SpilledArray:
                                                CellValue cellValue = formulaDataArray[formulaDataArrayIndex].ArrayReference.FirstValue;
                                                switch (cellValue._valueType)
                                                {
                                                    case ValueType.Text:
                                                        if (options.IncludeTextAndLogical)
                                                        {
                                                            if (value < 0)
                                                                value = 0;
                                                        }
                                                        continue;
                                                    case ValueType.Logical:
                                                        if (options.IncludeTextAndLogical)
                                                        {
                                                            if (value < 1)
                                                            {
                                                                if (formulaDataArray[formulaDataArrayIndex].Boolean)
                                                                {
                                                                    value = 1;
                                                                }
                                                                else
                                                                {
                                                                    if (value < 0)
                                                                        value = 0;
                                                                }
                                                            }
                                                        }
                                                        continue;
                                                    case ValueType.NumberOrError:
                                                        error = cellValue._error;
                                                        break;
                                                    // A reference as that first value is reported as
                                                    // CalcError.Value.
                                                    case ValueType.Reference:
                                                        error = CalcError.Value;
                                                        break;

                                                    case ValueType.Number:
                                                        if (cellValue._number > value)
                                                        {
                                                            value = cellValue._number;
                                                        }
                                                        continue;

                                                    case ValueType.Date:
                                                        {
                                                            double numberValue = CalcHelper.ToNumber(cellValue._date, context.Date1904, context.ExcelDateTimeCompatible);
                                                            if (numberValue > value)
                                                            {
                                                                value = numberValue;
                                                            }
                                                            continue;
                                                        }
                                                    case ValueType.TimeSpan:
                                                        {
                                                            double numberValue = CalcHelper.ToNumber(cellValue._timeSpan);
                                                            if (numberValue > value)
                                                            {
                                                                value = numberValue;
                                                            }
                                                            continue;
                                                        }
                                                    // Any other first-value type is ignored, and the
                                                    // scan moves to the next formula.
                                                    default:
                                                        continue;
                                                }

                                                break;

                                            default:
                                                continue;
                                        }

                                        // With IncludeError off, this formula's error is dropped
                                        // and the scan moves on.
                                        if (options.IncludeError)
                                        {
                                            context.Error = ColumnDataJumperHelper.GetExcelCompatibleError(ref columnData, worksheet, row, currentColumnData.ColumnIndex + 1, startRow - 1, column2, startRow, error);

                                            if (columnData._isUsedDataBinding)
                                            {
                                                columnData.ColumnData.ReleaseInternedStrings();
                                            }
                                            return false;
                                        }

                                    } while (++formulaDataArrayIndex < formulaDataArrayEndIndex && ++startRow > 0);
                                }
                                break;
                        }
                    }
                    // Once all runs of one column are consumed, the jumper moves to the next
                    // column that has data. A null return ends the block.
                    currentColumnData = columnData.MoveNextNonEmptyColumn();
                }
                // With hidden rows allowed, only one pass is made. Otherwise NextVisibleRowRange
                // moves row and rowIndex to the next visible block and returns false when none
                // remains.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out row, ref rowIndex, row2, layout))
                {
                    break;
                }
            }

            // A value that is still infinite means no number was found. An all-blank range reports
            // success with 0, while non-blank content that gave no number, such as text under MAX,
            // reports failure so that callers ignore it.
            if (double.IsInfinity(value))
            {
                if (blank)
                {
                    value = 0;
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The result's formatting comes from the shared base implementation.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return GetAutoFormattingCore(worksheet, row, column, out isFromCell);
        }
    }
}
