/*
 * Computes the MIN and MINA worksheet functions as a running minimum that starts at positive
 * infinity. EvaluateCoreInternal evaluates every argument into slots reserved on the context's
 * value stack. It then folds each slot through the per-value Calculate overload. That overload
 * compares scalars directly, sends arrays to Min and sends single, multi-area and 3D cell
 * references to GetMin, which walks column data blocks and calculates formula cells as it reaches
 * them. Errors are reported by setting context.Error and end the fold early. When every argument
 * was empty, or nothing numeric was found, the result is 0.
 */
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// The three per-argument hooks below all return false. No argument is marked as accepting a
    /// single cell, wrapped by a single function, or implicitly intersected.
    /// </summary>
    class MinFunctionExpression : MultiArgumentsFunctionExpression
    {
        public MinFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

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
        /// Returns true as soon as any argument carries an added implicit intersection operator.
        /// For example, with three arguments where only the second has one, it returns true at
        /// index 1 without checking the third.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            int expressionCount = ExpressionCount;
            for (int expressionIndex = 0; expressionIndex < expressionCount; ++expressionIndex)
            {
                if (GetExpression(expressionIndex).IsImplicitIntersectionOperatorAdded())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// allowSpilling is ignored. Both entry points share EvaluateCoreInternal and differ only
        /// in whether the arguments are evaluated with EvaluateRebuild or EvaluateCore.
        /// </summary>
        internal override void EvaluateCore(EvaluationContext context, Value result, bool allowSpilling)
        {
            EvaluateCoreInternal(context, result, false);
        }

        internal override void EvaluateRebuild(EvaluationContext context, Value result)
        {
            EvaluateCoreInternal(context, result, true);
        }

        private void EvaluateCoreInternal(EvaluationContext context, Value result, bool rebuild)
        {
            var isCalculatingArrayFormula = context.IsCalculatingArrayFormula;
            // Because && short-circuits, RequestSingleCellEvaluating is called only while an array
            // formula is being calculated. Its returned flag is written back into
            // _isCalculatingSingleCellFormula once the arguments have been folded.
            var needToRebuild = isCalculatingArrayFormula && context.RequestSingleCellEvaluating();

            GettingNumberOptions options = GettingNumberOptions.Default;
            // MINA differs from MIN only here: text and logical cells in ranges also count. The
            // options struct is passed by ref through every helper below.
            if (_function._functionId == GrapeCity.CalcEngine.BuiltinFunction.MINA)
            {
                options.IncludeTextAndLogical = true;
            }
            // A start index of 0 folds all arguments. A failed fold still yields a number, 0 or a
            // partial minimum, with the error left in context.
            result.SetValue(context, Calculate(context, result, _arguments, 0, ref options, rebuild));

            if (isCalculatingArrayFormula)
            {
                context._isCalculatingSingleCellFormula = needToRebuild;
            }
        }

        /// <summary>
        /// Folds values that have already been evaluated into the context's stack, at slots
        /// argumentStartIndex up to argumentStartIndex + argumentLength - 1. For example, start 3
        /// and length 2 reads slots 3 and 4. With a length of 0, emptyCells stays true and the
        /// result is 0.
        /// </summary>
        internal static double Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength
            , ref GettingNumberOptions options)
        {
            double min = double.PositiveInfinity;
            bool emptyCells = true;
            int argIendIndex = argumentStartIndex + argumentLength;
            for (int argI = argumentStartIndex; argI < argIendIndex; ++argI)
            {
                Value tmp = context.GetValue(argI);
                bool isEmpty;
                min = Calculate(context, tmp, ref options, min, out isEmpty);
                // The first error jumps past the all-empty check. Whatever minimum was reached so
                // far is returned, or 0 if it is still infinite.
                if (context.Error != CalcError.None)
                {
                    goto endFor;
                }
                emptyCells &= isEmpty;
            }

            // This applies when every argument reported isEmpty, meaning an Empty value or
            // references whose cells were all blank. MIN then returns 0.
            if (emptyCells)
            {
                min = 0;
            }
        endFor:;
            // Infinity here means no argument supplied a number, for example when the first
            // argument was an error. The function returns 0 rather than infinity.
            if (!double.IsInfinity(min))
            {
                return min;
            }
            return 0;
        }

        /// <summary>
        /// Evaluates _arguments from startIndex onward into freshly reserved stack slots, then
        /// folds them like the overload above. AllocValue(length) reserves one slot per argument,
        /// and stackIndex is the first of them. For example, with startIndex 1 and four arguments,
        /// length is 3, and arguments 1 to 3 land in slots stackIndex to stackIndex + 2.
        /// </summary>
        internal static double Calculate(EvaluationContext context, Value result2, Expression[] _arguments
            , int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            double min = double.PositiveInfinity;
            int length = _arguments.Length - startIndex;
            int stackIndex = context.AllocValue(length);
            //can not change that, as it may fire calc events while getting values from other cells!!!!
            if (rebuild)
            {
                for (int arg_i = startIndex; arg_i < _arguments.Length; ++arg_i)
                {
                    _arguments[arg_i].EvaluateRebuild(context, context.GetValue(stackIndex + arg_i - startIndex));
                }
            }
            else
            {
                for (int arg_i = startIndex; arg_i < _arguments.Length; ++arg_i)
                {
                    _arguments[arg_i].EvaluateCore(context, context.GetValue(stackIndex + arg_i - startIndex), true);
                }
            }
            // If evaluating any argument left an error, the fold is skipped entirely. min stays
            // infinite and 0 is returned, with the error still set in context.
            if (context._calcError == CalcError.None)
            {
                bool emptyCells = true;
                int endIndex = stackIndex + length;
                for (int argI = stackIndex; argI < endIndex; ++argI)
                {
                    Value tmp = context.GetValue(argI);
                    bool isEmpty;
                    min = Calculate(context, tmp, ref options, min, out isEmpty);
                    // Besides errors, a detected circular reference also stops the fold, unless
                    // the context is set to continue past circular references.
                    if ((context._calcError != CalcError.None)
                        || (!context._continueIfCircular && context._circularDetected))
                    {
                        goto endFor;
                    }
                    emptyCells &= isEmpty;
                }
                if (emptyCells)
                {
                    min = 0;
                }
            }
        endFor:;
            // Every path reaches this point, including the goto, so the slots reserved by
            // AllocValue are always released.
            context.DeallocValue(length);

            if (!double.IsInfinity(min))
            {
                return min;
            }
            return 0;
        }

        /// <summary>
        /// Combines one argument value with the running minimum and returns the new minimum.
        /// isEmpty comes out true only for an Empty value, for references whose cells were all
        /// blank, or for a reference whose GetMin call failed. Errors are reported through
        /// context.Error. checkingRefAllowable lets a caller skip the reference-only check.
        /// </summary>
        internal static double Calculate(EvaluationContext context
            , Value tmp, ref GettingNumberOptions options, double min, out bool isEmpty, bool checkingRefAllowable = true)
        {
            // With AllowOnlyReference, any value type ordered before Reference in the enum is
            // rejected. An error value passes on its own error; every other rejected type gives
            // #REF!. The running minimum is returned unchanged.
            if (checkingRefAllowable && options.AllowOnlyReference && tmp._valueType < ValueType.Reference)
            {
                isEmpty = false;
                if (tmp._valueType == ValueType.Error)
                {
                    context.Error = tmp._error;
                }
                else
                {
                    context.Error = CalcError.Reference;
                }

                return min;
            }

            double value;
            // isEmpty starts true. Each case that sees real data clears it.
            isEmpty = true;

            WorksheetBase worksheet;
            RangeReference tmpSingleReference;
            switch (tmp._valueType)
            {
                case ValueType.Error:
                    isEmpty = false;
                    context.Error = tmp._error;
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.ExternalReference:
                    {
                        // A reference without its own source falls back to the context's
                        // worksheet.
                        worksheet = (WorksheetBase)(tmp.ReferenceSource ?? context._contextRefSource);
                        tmpSingleReference = tmp.GetAccessibleReference(context);
                        // When GetMin fails, this case leaves both min and isEmpty untouched. The
                        // error or circular state it recorded in context is what the caller
                        // checks.
                        if (GetMin(context
                            , worksheet
                            , tmpSingleReference.Row
                            , tmpSingleReference.Column
                            , tmpSingleReference.Row2
                            , tmpSingleReference.Column2
                            , out value, ref options, out var blank))
                        {
                            if ((!blank) && (value < min))
                            {
                                min = value;
                            }
                            // blank is true only when the range held no non-empty cell. A range of
                            // empty cells therefore keeps the argument counted as empty.
                            isEmpty &= blank;
                        }
                    }
                    break;
                // Each area is scanned in turn, and a failing area does not stop the loop over
                // later areas. An area's value is compared only when GetMin succeeded and the area
                // was not blank. isEmpty is combined with every area's blank flag.
                case ValueType.MultiReference:
                    {
                        worksheet = (WorksheetBase)(tmp.ReferenceSource ?? context._contextRefSource);
                        int referenceCount = tmp.ReferenceCount;
                        for (int referenceIndex = 0;
                            referenceIndex < referenceCount;
                            ++referenceIndex)
                        {
                            tmpSingleReference = tmp.GetAccessibleMultiReference(context, referenceIndex);
                            if (GetMin(context
                                , worksheet
                                , tmpSingleReference.Row
                                , tmpSingleReference.Column
                                , tmpSingleReference.Row2
                                , tmpSingleReference.Column2
                                , out value, ref options, out var blank)
                                && (!blank)
                                && (value < min))
                            {
                                min = value;
                            }
                            isEmpty &= blank;
                        }
                    }
                    break;
                case ValueType.TypedArray:
                    {
                        // Arrays never count as empty, even when they hold no numbers.
                        isEmpty = false;
                        var list = tmp.GetValuesArray();
                        // Min takes no options, so text and logical items in arrays are skipped
                        // for MINA as well as MIN.
                        Min(context, list, ref min);
                    }
                    break;
                case ValueType.ArrayConstant:
                    {
                        isEmpty = false;
                        var list = ((global::CellRange)tmp._obj).ArrayValues;
                        Min(context, list, ref min);
                    }
                    break;
                // An Empty argument acts as 0 but still counts as empty. For example, MIN(5,
                // empty) lowers 5 to 0.
                case ValueType.Empty:
                    if (min > 0)
                    {
                        min = 0;
                    }

                    break;
                // Walks every sheet from Start3DReferenceIndex to End3DReferenceIndex inclusive
                // and applies the same rectangle on each. A failed sheet clears isEmpty. On an
                // error, or an unhandled circular reference, the inner break leaves the sheet
                // loop, and the break after it leaves the switch.
                case ValueType.Reference3D:
                    int end = tmp.End3DReferenceIndex;
                    for (int i = tmp.Start3DReferenceIndex; i <= end; ++i)
                    {
                        worksheet = (WorksheetBase)context.GetReferenceSource(i);
                        tmpSingleReference = tmp.GetAccessibleReference3D(context, worksheet);
                        if (GetMin(context
                            , worksheet
                            , tmpSingleReference.Row
                            , tmpSingleReference.Column
                            , tmpSingleReference.Row2
                            , tmpSingleReference.Column2
                            , out value, ref options, out var blank))
                        {
                            if ((!blank) && (value < min))
                            {
                                min = value;
                            }
                            isEmpty &= blank;
                        }
                        else
                        {
                            isEmpty = false;
                            if ((context.Error != CalcError.None)
                                || (!context._continueIfCircular && context._circularDetected))
                            {
                                break;
                            }
                        }
                    }
                    break;
                default:
                    isEmpty = false;
                    // Any other scalar is converted to a number with Excel significant-figure
                    // rounding before it is compared.
                    value = tmp.GetNumber(context, forceRoundToExcelSignificantFigures: true);
                    if (value < min)
                    {
                        min = value;
                    }
                    break;
            }

            return min;
        }

        /// <summary>
        /// Lowers min to the smallest Number item among the rowCount × columnCount items; other
        /// value types are skipped. The first Error item sets context.Error and stops the scan. For
        /// example, starting from infinity, {3, "a", 1} gives 1, while {3, #N/A, 1} stops at #N/A
        /// with min left at 3.
        /// </summary>
        internal static void Min(EvaluationContext context, ArrayConstants valuesArray, ref double min)
        {
            var list = valuesArray.GetArrayItems();
            double number = 0;
            int count = valuesArray._rowCount * valuesArray._columnCount;
            for (int i = 0; i < count; ++i)
            {
                switch (list[i]._valueType)
                {
                    case ValueType.Number:
                        break;
                    case ValueType.Error:
                        context.Error = list[i]._error;
                        return;
                    default:
                        continue;
                }
                number = list[i]._number;
                if (number < min)
                {
                    min = number;
                }
            }
        }

        /// <summary>
        /// Finds the minimum numeric value in the rectangle from row, column to row2, column2 on
        /// one worksheet. It returns true with value set to that minimum, or to 0 when every cell
        /// was blank. It returns false on an error, a circular reference, or when cells existed but
        /// none was numeric. For example, a range holding only text under MIN ends with blank false
        /// and value infinite, so it returns false and the caller keeps its minimum.
        /// </summary>
        internal static bool GetMin(EvaluationContext context
            , WorksheetBase worksheet
            , int row
            , int column
            , int row2
            , int column2
            , out double value
            , ref GettingNumberOptions options
            , out bool blank)
        {
            bool continueIfCircular = context._continueIfCircular;
            // The scan is skipped at once if a circular reference was already found and the
            // context does not continue past them.
            if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
            {
                value = 0;
                blank = false;
                return false;
            }

            // row and rowIndex bound the block of rows scanned in each pass of the outer loop.
            // ifRows is handed to NextVisibleRowRange later to find the next block.
            row = AggregateFunctionExpression.InitAggregateFunction(worksheet, row, row2, ref options
                , out int rowIndex, out var ifRows);

            blank = true;
            value = double.PositiveInfinity;
            double number;
            ColumnDataJumper columnDataJumper = new ColumnDataJumper();
            // With spilled arrays enabled, the whole block is calculated up front through the data
            // storage. A nonzero result, or a circular reference found while doing so, aborts the
            // scan. The per-formula calculation further down is skipped in this mode.
            bool useSpilledArray = context._enableSpilledArray;
            while (rowIndex <= row2)
            {
                if (useSpilledArray)
                {
                    if (worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, row, column, rowIndex, column2, true, true, true)
                        != 0)
                    {
                        return false;
                    }
                    if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                    {
                        return false;
                    }
                }

                // Init returns the first column holding data, or null. MoveNextBlock then walks
                // runs of cells of one data type, and MoveNextNonEmptyColumn moves to the next
                // column.
                var columnData = columnDataJumper.Init(worksheet, column, column2, row, rowIndex, false, options.AllowAggregateFunctions);

                while (columnData != null)
                {
                    while (columnDataJumper.MoveNextBlock())
                    {
                        switch (columnDataJumper.DataType)
                        {
                            case ColumnData.DataType.Empty:
                                break;

                            // Text makes the range non-blank but is otherwise ignored by MIN. MINA
                            // counts it as 0, so the minimum drops to 0 if it was above that.
                            // Because value starts at infinity, the first text cell under MINA
                            // sets it to 0.
                            case ColumnData.DataType.Text:
                            case ColumnData.DataType.RichText:
                            case ColumnData.DataType.Object:
                                blank = false;
                                if (!options.IncludeTextAndLogical || !(value > 0))
                                {
                                    break;
                                }
                                value = 0;
                                break;

                            // Under MINA, FALSE counts as 0 and ends the scan of this run. TRUE
                            // counts as 1. For example, TRUE with a current minimum of 3 lowers it
                            // to 1.
                            case ColumnData.DataType.Boolean:
                                blank = false;
                                if (!options.IncludeTextAndLogical || !(value > 0))
                                {
                                    break;
                                }
                                DataHeap<byte> byteHeap = columnData._byteHeap;
                                var boolArray = byteHeap.Values;
                                int boolStartIndex = columnDataJumper.ArrayIndex;
                                for (int sc = boolStartIndex, ec = boolStartIndex + columnDataJumper.Length; sc < ec; ++sc)
                                {
                                    if (boolArray[sc] == 0)
                                    {
                                        value = 0;
                                        break;
                                    }

                                    if (value > 1)
                                    {
                                        value = 1;
                                    }
                                }
                                break;

                            case ColumnData.DataType.Error:
                                blank = false;
                                // Error cells are ignored unless the options ask for errors. When
                                // they are included, the stored error is passed through
                                // GetExcelCompatibleError with the cell's position, and the scan
                                // ends.
                                if (!options.IncludeError)
                                {
                                    break;
                                }
                                context.Error = columnDataJumper.GetExcelCompatibleError(worksheet, row, columnData.ColumnIndex + 1
                                    , columnDataJumper.RowIndex - 1, column2, columnDataJumper.RowIndex
                                    , (CalcError)columnData._byteHeap.Values[columnDataJumper.ArrayIndex]);
                                // Interned strings of a data-bound column are released before each
                                // early return in this method.
                                if (columnDataJumper._isUsedDataBinding)
                                {
                                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                                }
                                return false;

                            // Handles a run of formula cells one row at a time. rowIndex2 follows
                            // the worksheet row of entry sr.
                            case ColumnData.DataType.Formula:
                                {
                                    blank = false;
                                    var tmp = (SpreadEvaluationContext)context;
                                    var formulaDataArray = columnDataJumper.GetFormulaDataArray();
                                    int rowIndex2 = columnDataJumper.RowIndex;
                                    var exprranges = options.AllowAggregateFunctions
                                        ? null
                                        : worksheet._workbookSet._calcEngine._expressionRanges;
                                    int sr = columnDataJumper.ArrayIndex;
                                    for (int ec = sr + columnDataJumper.Length; sr < ec; ++sr, ++rowIndex2)
                                    {
                                        //aggregate functions can not be used in crossing set aggregate functions.
                                        if (options.AllowAggregateFunctions || !exprranges
                                                [formulaDataArray[sr]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                        {
                                            if (!useSpilledArray)
                                            {
                                                //standard formula, as normal members, can use lightweight calculation
                                                switch (formulaDataArray[sr].EnsureCalculated(tmp, columnData, rowIndex2))
                                                {
                                                    case 1:
                                                        if (context._detectingCircularReferences)
                                                        {
                                                            if (columnDataJumper._isUsedDataBinding)
                                                            {
                                                                columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                            }

                                                            var error = formulaDataArray[sr]._valueType
                                                                        == FormulaData.ValueType.Error
                                                                ? formulaDataArray[sr].Error
                                                                : CalcError.None;

                                                            // In this branch the scan goes on afterwards, so the
                                                            // error is mapped on a copy of the jumper. The other
                                                            // branch returns straight after and uses the jumper
                                                            // itself.
                                                            if (continueIfCircular)
                                                            {
                                                                var jumperCopy = columnDataJumper;
                                                                error = jumperCopy.GetExcelCompatibleError(worksheet, row, columnData.ColumnIndex + 1
                                                                    , rowIndex2 - 1, column2, rowIndex2, error);
                                                            }
                                                            else
                                                            {
                                                                error = columnDataJumper.GetExcelCompatibleError(worksheet, row, columnData.ColumnIndex + 1
                                                                    , rowIndex2 - 1, column2, rowIndex2, error);
                                                            }

                                                            // A mapped error is reported as such. Without one,
                                                            // only the circular flag is raised, which later
                                                            // checks in the callers test.
                                                            if (error != CalcError.None)
                                                            {
                                                                context.Error = error;
                                                            }
                                                            else
                                                            {
                                                                context._circularDetected = true;
                                                            }

                                                            if (!continueIfCircular)
                                                            {
                                                                return false;
                                                            }
                                                        }

                                                        break;
                                                    case 2:
                                                        if (columnDataJumper._isUsedDataBinding)
                                                        {
                                                            columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return false;
                                                }
                                            }

                                            // Reads the formula's cached value by type. Dates are
                                            // converted using the workbook's 1904 date setting,
                                            // and time spans are converted as well. Both then
                                            // compete as ordinary numbers.
                                            switch (formulaDataArray[sr]._valueType)
                                            {
                                                case FormulaData.ValueType.Date:
                                                    number = CalcHelper.ToNumber(formulaDataArray[sr].Date
                                                        , context.Date1904, context.ExcelDateTimeCompatible);
                                                    if (number < value)
                                                    {
                                                        value = number;
                                                    }

                                                    break;
                                                case FormulaData.ValueType.TimeSpan:
                                                    number = CalcHelper.ToNumber(formulaDataArray[sr].TimeSpan);
                                                    if (number < value)
                                                    {
                                                        value = number;
                                                    }

                                                    break;
                                                case FormulaData.ValueType.Number:
                                                    number = formulaDataArray[sr].Value;
                                                    if (number < value)
                                                    {
                                                        value = number;
                                                    }

                                                    break;
                                                // A Zero result lowers the minimum to 0 for both MIN
                                                // and MINA.
                                                case FormulaData.ValueType.Zero:
                                                    if (!(value > 0))
                                                    {
                                                        break;
                                                    }
                                                    value = 0;
                                                    break;
                                                case FormulaData.ValueType.Error:
                                                    {
                                                        var formulaError = formulaDataArray[sr].Error;

                                                        if (!options.IncludeError)
                                                        {
                                                            break;
                                                        }
                                                        context.Error = columnDataJumper.GetExcelCompatibleError(worksheet, row, columnData.ColumnIndex + 1
                                                            , rowIndex2 - 1, column2, rowIndex2, formulaError);
                                                        if (columnDataJumper._isUsedDataBinding)
                                                        {
                                                            columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return false;
                                                    }
                                                case FormulaData.ValueType.SpilledArrayError:
                                                    if (!options.IncludeError)
                                                    {
                                                        break;
                                                    }
                                                    context.Error = columnDataJumper.GetExcelCompatibleError(worksheet, row, columnData.ColumnIndex + 1
                                                        , rowIndex2 - 1, column2, rowIndex2, CalcError.Spill);
                                                    if (columnDataJumper._isUsedDataBinding)
                                                    {
                                                        columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return false;
                                                // Text results, including empty text, count as 0
                                                // only under MINA, the same way as text cells.
                                                case FormulaData.ValueType.Text:
                                                case FormulaData.ValueType.EmptyText:
                                                    if (!options.IncludeTextAndLogical || !(value > 0))
                                                    {
                                                        break;
                                                    }
                                                    value = 0;
                                                    break;
                                                case FormulaData.ValueType.Logical:
                                                    if (!options.IncludeTextAndLogical || !(value > 0))
                                                    {
                                                        break;
                                                    }
                                                    if (formulaDataArray[sr].Boolean)
                                                    {
                                                        if (value > 1)
                                                        {
                                                            value = 1;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        value = 0;
                                                    }

                                                    break;
                                                // For a spilled array, only the array's first value
                                                // is considered, using the same rules as a plain
                                                // cell value.
                                                case FormulaData.ValueType.SpilledArray:
                                                    {
                                                        var tmpArrayReference = formulaDataArray[sr].ArrayReference;
                                                        var cellValue = tmpArrayReference.FirstValue;
                                                        switch (cellValue._valueType)
                                                        {
                                                            case ValueType.Text:
                                                                if (!options.IncludeTextAndLogical || !(value > 0))
                                                                {
                                                                    break;
                                                                }
                                                                value = 0;
                                                                break;
                                                            case ValueType.Boolean:
                                                                if (!options.IncludeTextAndLogical || !(value > 0))
                                                                {
                                                                    break;
                                                                }
                                                                if (formulaDataArray[sr].Boolean)
                                                                {
                                                                    if (value > 1)
                                                                    {
                                                                        value = 1;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    value = 0;
                                                                }
                                                                break;
                                                            case ValueType.Error:
                                                                if (!options.IncludeError)
                                                                {
                                                                    break;
                                                                }
                                                                context.Error = columnDataJumper.GetExcelCompatibleError(worksheet, row
                                                                    , columnData.ColumnIndex + 1, rowIndex2 - 1, column2, rowIndex2, cellValue._error);
                                                                if (columnDataJumper._isUsedDataBinding)
                                                                {
                                                                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                                }
                                                                return false;
                                                            // A reference as the first value is reported as
                                                            // #REF! when errors are included.
                                                            case ValueType.Reference:
                                                                if (!options.IncludeError)
                                                                {
                                                                    break;
                                                                }
                                                                context.Error = columnDataJumper.GetExcelCompatibleError(worksheet, row
                                                                    , columnData.ColumnIndex + 1, rowIndex2 - 1, column2, rowIndex2, CalcError.Reference);
                                                                if (columnDataJumper._isUsedDataBinding)
                                                                {
                                                                    columnDataJumper.ColumnData.ReleaseInternedStrings();
                                                                }
                                                                return false;
                                                            case ValueType.Number:
                                                                if (cellValue._number < value)
                                                                {
                                                                    value = cellValue._number;
                                                                }
                                                                break;
                                                            case ValueType.DateTime:
                                                                number = CalcHelper.ToNumber(cellValue._date
                                                                    , context.Date1904, context.ExcelDateTimeCompatible);
                                                                if (number < value)
                                                                {
                                                                    value = number;
                                                                }
                                                                break;
                                                            case ValueType.TimeSpan:
                                                                number = CalcHelper.ToNumber(cellValue._timeSpan);
                                                                if (number < value)
                                                                {
                                                                    value = number;
                                                                }
                                                                break;
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                }

                            // Any other run type is reduced by ColumnDataJumperHelper.Min to the
                            // smallest number in the run. The 1904 date setting is passed along.
                            default:
                                blank = false;
                                number = ColumnDataJumperHelper.Min(ref columnDataJumper, context._date1904, context.ExcelDateTimeCompatible);
                                if (number < value)
                                {
                                    value = number;
                                }
                                break;
                        }
                    }

                    columnData = columnDataJumper.MoveNextNonEmptyColumn();
                }

                // With hidden rows allowed, the loop ends after one pass over the first block.
                // Otherwise NextVisibleRowRange moves row and rowIndex to the next visible block,
                // and the loop ends when it returns false.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out row, ref rowIndex, row2, ifRows))
                {
                    break;
                }
            }

            // An infinite value means no number was found. That is a failure if something
            // non-blank was seen, and a minimum of 0 if the whole range was blank.
            if (double.IsInfinity(value))
            {
                if (!blank)
                {
                    return false;
                }
                value = 0;
            }
            return true;
        }

        /// <summary>
        /// Formatting is taken unchanged from the shared base implementation.
        /// </summary>
        internal override int GetAutoFormatting(ICalcWorksheet worksheet, int row, int column, out bool isFromCell)
        {
            return base.GetAutoFormattingCore(worksheet, row, column, out isFromCell);
        }
    }
}
