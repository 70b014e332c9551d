/*
 * Counts values for COUNTA (when the function id says so) and a narrower count otherwise, and
 * counts blank cells for a single reference. CountFunctionExpression evaluates each argument into
 * one shared Value and classifies it. Direct scalars, array values and text are counted in memory.
 * References are resolved to worksheet ranges and walked block by block with a ColumnDataJumper,
 * calculating formula cells on the way. A GettingNumberOptions value chosen once per evaluation
 * decides whether text, logicals and errors count, and both classes restore the context's
 * single-cell flag after evaluating.
 */
using System;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions
{
    /// <summary>
    /// Multi-argument count whose result is a single number, built from the static Calculate
    /// overloads that other code can also call with its own options.
    /// </summary>
    internal sealed class CountFunctionExpression : MultiArgumentsFunctionExpression
    {
        public CountFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// This override and the next two return false, so arguments are never treated as
        /// single-cell, wrapped by a single-value function or implicitly intersected.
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
        /// operator. With none, or with no arguments at all, it returns false.
        /// </summary>
        internal override bool ShouldExportAsArray(int contextRow, int contextColumn)
        {
            GrapeCity.CalcEngine.Expression[] args = _arguments;

            for (int i = 0, count = args.Length; i < count; i++)
            {
                if (args[i].IsImplicitIntersectionOperatorAdded())
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Normal and rebuild evaluation share one body. The flag only decides whether arguments
        /// are evaluated with EvaluateCore or with EvaluateRebuild.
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
            // The single-cell request is made only while an array formula is calculating. Its
            // answer is saved so the flag can be put back at the end.
            bool isArray = context.IsCalculatingArrayFormula;
            bool isSingleCell = isArray && context.RequestSingleCellEvaluating();

            // COUNTA counts text, logicals and errors. Every other function id keeps the default
            // text and logical setting and excludes errors.
            GettingNumberOptions option = GettingNumberOptions.Default;
            if (_function._functionId == GrapeCity.CalcEngine.BuiltinFunction.COUNTA)
            {
                option.IncludeTextAndLogical = true;
                option.IncludeError = true;
            }
            else
                option.IncludeError = false;

            // Counting starts at argument 0. The count is stored whatever it is, including the 0
            // returned after an error.
            result.SetValue(context, Calculate(context,result, _arguments, 0, ref option,rebuild));

            // Put back the flag captured before evaluation.
            if (isArray)
                context._isCalculatingSingleCellFormula = isSingleCell;
        }

        /// <summary>
        /// Counts argument values already placed on the context, reading indices argumentStartIndex
        /// through argumentStartIndex + argumentLength - 1; for example, start 2 and length 3 read
        /// indices 2, 3 and 4. Any error on the context stops the loop and discards the partial
        /// count, so the method returns 0.
        /// </summary>
        internal static int Calculate(EvaluationContext context, int argumentStartIndex, int argumentLength,
            ref GettingNumberOptions options,bool rebuild)
        {
            int count = 0;
            for (int i = argumentStartIndex, length = argumentStartIndex + argumentLength; i < length; i++)
            {
                Value result = context.GetValue(i);
                count += Calculate(context, result, ref options, rebuild);
                if (context.Error != CalcError.None)
                    return 0;
            }
            return count;
        }

        /// <summary>
        /// Evaluates the argument expressions from startIndex onward one at a time into the same
        /// result Value, counting each one before the next overwrites it. An error, or a circular
        /// reference when the context does not continue past circularity, returns 0 and drops the
        /// partial count.
        /// </summary>
        internal static int Calculate(EvaluationContext context, GrapeCity.CalcEngine.Value result, Expression[] _arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            int count = 0;
            for (int i = startIndex, length = _arguments.Length; i < length; i++)
            {
                // Rebuild mode uses EvaluateRebuild; otherwise EvaluateCore is called with
                // spilling allowed.
                if (rebuild)
                    _arguments[i].EvaluateRebuild(context, result);
                else
                    _arguments[i].EvaluateCore(context, result, true);
                count += Calculate(context, result, ref options, rebuild);
                if (context._calcError != CalcError.None || (!context._continueIfCircular && context._circularDetected))
                {
                    // In rebuild mode the remaining arguments are still passed through
                    // EvaluateRebuild before returning, so every argument is rebuilt even when
                    // counting stops early.
                    if (rebuild)
                    {
                        while (++i < length)
                            _arguments[i].EvaluateRebuild(context, result);
                    }

                    return 0;
                }
            }

            return count;
        }

        /// <summary>
        /// Counts one evaluated value under the options. With AllowOnlyReference (and
        /// checkingRefAllowable), errors are propagated and non-reference values are rejected with
        /// #VALUE!. The exception is a values array whose first item is a reference when
        /// AllowReferenceInsideArray is set. Otherwise, an error already on the context counts as
        /// one value under IncludeError and is then cleared, so the expression loop carries on with
        /// the next argument.
        /// </summary>
        internal static int Calculate(EvaluationContext context, GrapeCity.CalcEngine.Value result, ref GettingNumberOptions options, bool rebuild, bool checkingRefAllowable = true)
        {
            int count = 0;
            if (checkingRefAllowable && options.AllowOnlyReference)
            {
                switch (result._valueType)
                {
                    case GrapeCity.CalcEngine.ValueType.Error:
                        context.Error = result._error;
                        return 0;
                    case ValueType.ValuesArray:
                        if (options.AllowReferenceInsideArray)
                        {
                            var array = result.GetValuesArray();
                            // Only the first item is checked. When it is a reference, the item at
                            // the context's current array row and column offsets is resolved and
                            // its range is counted, on the context's sheet when the item names
                            // none.
                            if (array._items[0]._valueType == ValueType.Ref)
                            {
                                array.GetArrayItemRef(context._arrayRowOffset, context._arrayColumnOffset).GetReference(out IReferenceSource refSource, out int row1, out int column1, out int row2, out int column2);
                                count += Calculate(context, (WorksheetBase)(refSource ?? context._contextRefSource), row1, column1, row2, column2, ref options, rebuild);
                                return count;
                            }
                        }
                        context.Error = CalcError.Value;
                        return 0;
                    default:
                        // Any value type ordered before Ref in the enum is rejected with #VALUE!.
                        // The rest leave the switch and are counted by the general switch below.
                        if (result._valueType < ValueType.Ref)
                        {
                            context.Error = CalcError.Value;
                            return 0;
                        }
                        break;
                }
            }
            else
                if(context.Error!=CalcError.None)
                {
                    if(options.IncludeError)
                        count++;
                    context.SetErrorDirect(CalcError.None);
                    return count;
                }
            // Direct scalars: errors count only with IncludeError. Empty, logical, number, date
            // and time values always count, so a Boolean that arrives as a value rather than
            // through a reference counts even for a number-only count.
            switch (result._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.Error:
                    if (options.IncludeError)
                        count++;
                    break;
                case GrapeCity.CalcEngine.ValueType.Empty:
                case GrapeCity.CalcEngine.ValueType.Boolean:
                case GrapeCity.CalcEngine.ValueType.Double:
                case GrapeCity.CalcEngine.ValueType.DateTime:
                case GrapeCity.CalcEngine.ValueType.TimeSpan:
                    count++;
                    break;
                case GrapeCity.CalcEngine.ValueType.Text:
                    // Text counts under IncludeTextAndLogical, or when the context can convert it
                    // to a number. With number-only counting, "12" counts 1 and "abc" counts 0.
                    if (options.IncludeTextAndLogical || context.CanConvertToDouble(result._text))
                        count++;
                    break;
                case ValueType.ValuesArray:
                    {
                        ArrayConstants array = result.GetValuesArray();
                        // With text included, the error option decides between counting every item
                        // and skipping error items; without text, only Double items count. For
                        // {1,"a";#N/A,TRUE} this gives 4 with everything included, 3 with text but
                        // no errors, and 1 for numbers only.
                        if (options.IncludeTextAndLogical)
                        {
                            if (options.IncludeError)
                                count += array.Length;
                            else
                            {
                                var items = array.GetArrayItems();
                                for (int i = 0, length= array.Length; i < length; i++)
                                {
                                    if (items[i]._valueType != GrapeCity.CalcEngine.ValueType.Error)
                                        count++;
                                }
                            }
                        }
                        else
                            count += CountNumbers(array);
                    }
                    break;
                case GrapeCity.CalcEngine.ValueType.ArrayConstants:
                    {
                        // The CellRange held in _obj supplies its ArrayValues, which are counted
                        // by the same three rules as a values array.
                        ArrayConstants array = ((CellRange)result._obj).ArrayValues;
                        if (options.IncludeTextAndLogical)
                        {
                            if (options.IncludeError)
                                count += array.Length;
                            else
                            {
                                CellValue[] items = array.GetArrayItems();
                                for (int i = 0, length = array.Length; i < length; i++)
                                {
                                    if (items[i]._valueType != GrapeCity.CalcEngine.ValueType.Error)
                                        count++;
                                }
                            }
                        }
                        else
                            count += CountNumbers(array);
                    }
                    break;
                case GrapeCity.CalcEngine.ValueType.Ref:
                case GrapeCity.CalcEngine.ValueType.AdjustableReference:
                case ValueType.SingleRef:
                    // A reference is narrowed to its accessible range and counted cell by cell, on
                    // its own sheet or on the context's sheet when it names none.
                    RangeReference _rangeRef=result.GetAccessibleReference(context);
                    count += Calculate(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
                        _rangeRef.Row, _rangeRef.Column,
                        _rangeRef.Row2, _rangeRef.Column2, ref options, rebuild);
                    break;
                case GrapeCity.CalcEngine.ValueType.MultiRef:
                    // Each area of a multi-area reference is counted in turn on the same sheet. An
                    // error raised while counting an earlier area stops the loop, and the sum so
                    // far is returned.
                    for (int ind = 0, length = result.ReferenceCount; ind < length; ind++)
                    {
                        if (context._calcError != CalcError.None)
                            break;
                        _rangeRef = result.GetAccessibleMultiReference(context, ind);
                        count += Calculate(context, (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
                            _rangeRef.Row, _rangeRef.Column,
                            _rangeRef.Row2, _rangeRef.Column2, ref options, rebuild);
                    }
                    break;
                case GrapeCity.CalcEngine.ValueType.Reference3D:
                    // A 3D reference counts the same area on every sheet from the start index to
                    // the end index inclusive; for example, indices 2 to 4 count three sheets.
                    for (int refIndex = result.Start3DReferenceIndex, lastRefIndex = result.End3DReferenceIndex; refIndex <= lastRefIndex; refIndex++)
                    {
                        WorksheetBase _refSource = (WorksheetBase)context.GetReferenceSource(refIndex);
                        if (context._calcError != CalcError.None)
                            break;
                        _rangeRef = result.GetAccessibleReference3D(context, _refSource);
                        count += Calculate(context, _refSource, _rangeRef.Row, _rangeRef.Column, _rangeRef.Row2, _rangeRef.Column2, ref options, rebuild);
                    }
                    break;
            }
            return count;
        }

        /// <summary>
        /// Counts cells in rows row..row2 and columns column..column2 of one worksheet by walking
        /// stored column data in typed blocks, so that runs of plain values are added by length.
        /// Rows are handled in runs prepared by InitAggregateFunction. Formula cells may be
        /// calculated on the way, and cancellation or a stopping circular reference returns 0.
        /// </summary>
        private static int Calculate(EvaluationContext context, WorksheetBase worksheet,
            int row, int column, int row2, int column2, ref GettingNumberOptions options, bool rebuild)
        {
            bool _continueIfCircular = context._continueIfCircular;
            // Nothing is counted once a circular reference has been found and the context stops on
            // circularity.
            if (!_continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                return 0;
            int count = 0;
            int currentEvalRow;
            LayoutManager layout;
            // After this call, row is the first row of the current run and currentEvalRow is its
            // last row. The layout is kept for finding later visible runs.
            row = AggregateFunctionExpression.InitAggregateFunction(worksheet, row, row2, ref options, out currentEvalRow, out layout);
            ColumnDataJumper jumper = new ColumnDataJumper();
            bool _enableSpilledArray = context._enableSpilledArray;
            while (currentEvalRow <= row2)
            {
                // With spilled arrays enabled, the whole block of the current run is calculated up
                // front. Cancellation, or a circular reference that the context stops on, returns
                // 0 before any counting.
                if (_enableSpilledArray)
                {
                    if (worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, row, column, currentEvalRow, column2, true, true, true, !_continueIfCircular) == FormulaData.CalculateResult.CancelRequested)
                        return 0;
                    if (!_continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                        return 0;
                }

                // The jumper covers rows row..currentEvalRow across the column span, and
                // MoveNextNonEmptyColumn later steps to the next column that holds data.
                ColumnData columnData = jumper.Init(worksheet, column, column2, row, currentEvalRow, false, options.AllowAggregateFunctions);
                while (columnData != null)
                {
                    while (jumper.MoveNextBlock())
                    {
                        // Each block is a run of cells of one data type, starting at ArrayIndex in
                        // the column's storage and Length cells long.
                        switch (jumper.DataType)
                        {
                            case ColumnData.DataType.Boolean:
                            case ColumnData.DataType.String:
                                if(options.IncludeTextAndLogical)
                                    count += jumper.Length;
                                break;
                            case ColumnData.DataType.Error:
                                if (options.IncludeError)
                                    count += jumper.Length;
                                break;
                            case ColumnData.DataType.Object:
                                {
                                    // Object cells count unless they are InjectedValue instances
                                    // holding Empty. Any other object always counts.
                                    object[] objectArray = jumper.GetObjectArray();
                                    int index = jumper.ArrayIndex;
                                    for (int endIndex = index + jumper.Length; index < endIndex; index++)
                                    {
                                        InjectedValue cellValue = objectArray[index] as InjectedValue;
                                        if (cellValue!=null)
                                        {
                                            if (cellValue._valueType!= GrapeCity.CalcEngine.ValueType.Empty)
                                                count++;
                                        }
                                        else
                                            count++;
                                    }
                                }
                                break;
                            case ColumnData.DataType.Empty:
                                break;
                            case ColumnData.DataType.Formula:
                                {
                                    SpreadEvaluationContext c = (SpreadEvaluationContext)context;
                                    // _invalidRow tracks the worksheet row of formula i as i
                                    // advances, so on-demand calculation addresses the right cell.
                                    FormulaData[] formulas = columnData._formulaDataHeap.Values;
                                    int _invalidRow = jumper.RowIndex;
                                    // When aggregate functions are not allowed, the expression
                                    // ranges are fetched once so that each formula can be checked.
                                    // Formulas containing an aggregate function are then skipped
                                    // and not counted at all.
                                    var exprRanges = options.AllowAggregateFunctions ? null : worksheet._workbookSet._calcEngine._expressionRanges;
                                    for (int i = jumper.ArrayIndex, endIndex = i + jumper.Length; i < endIndex; i++, _invalidRow++)
                                    {
                                        if (options.AllowAggregateFunctions || !exprRanges[formulas[i]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                        {
                                            // Without spilled arrays, each formula is calculated
                                            // here on demand. With them, the block was already
                                            // calculated before the walk.
                                            if (!_enableSpilledArray)
                                            {
                                                switch (formulas[i].EnsureCalculated(c, columnData, _invalidRow))
                                                {
                                                    case FormulaData.CalculateResult.CircularReference:
                                                        // A circular reference interrupts counting only in
                                                        // rebuild mode while circular references are being
                                                        // detected. Otherwise the formula's current value is
                                                        // counted below.
                                                        if (rebuild && context._detectingCircularReferences)
                                                        {
                                                            if (jumper._isUsedDataBinding)
                                                                jumper.ColumnData.ReleaseInternedStrings();

                                                            // Excel return VALUE for this case. Her we want to break back loop by raising circular reference.
                                                            CalcError error = formulas[i]._valueType == FormulaData.ValueType.Error ? formulas[i].Error : CalcError.None;

                                                            // Both branches compute an error from the columns
                                                            // after this one. When continuing past circularity,
                                                            // a local copy of the jumper variable is passed by
                                                            // ref, so the helper cannot replace the jumper this
                                                            // loop keeps using.
                                                            if (_continueIfCircular)
                                                            {
                                                                var jumper2 = jumper;
                                                                error = ColumnDataJumperHelper.GetExcelCompatibleError(
                                                                            ref jumper2, worksheet, row, columnData.ColumnIndex + 1, _invalidRow - 1, column2, _invalidRow, error);
                                                            }
                                                            else
                                                            {
                                                                error = ColumnDataJumperHelper.GetExcelCompatibleError(
                                                                            ref jumper, worksheet, row, columnData.ColumnIndex + 1, _invalidRow - 1, column2, _invalidRow, error);
                                                            }

                                                            // A found error becomes the context error; with
                                                            // none, the circular flag is raised instead. In
                                                            // either case, stopping on circularity returns 0.
                                                            if (error != CalcError.None)
                                                                context.Error = error;
                                                            else
                                                                context._circularDetected = true;
                                                            if (!_continueIfCircular)
                                                                return 0;
                                                        }
                                                        break;
                                                    case FormulaData.CalculateResult.CancelRequested:
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        return 0;
                                                }
                                            }
                                            // Each listed case continues to the next formula.
                                            // Value types not listed fall through to the
                                            // unconditional count after the switch.
                                            switch (formulas[i]._valueType)
                                            {
                                                case FormulaData.ValueType.Null:
                                                    continue;
                                                case FormulaData.ValueType.Logical:
                                                case FormulaData.ValueType.Text:
                                                case FormulaData.ValueType.EmptyText:
                                                    if (options.IncludeTextAndLogical)
                                                        count++;
                                                    continue;
                                                case FormulaData.ValueType.Error:
                                                case FormulaData.ValueType.SpilledArrayError:
                                                    if (options.IncludeError)
                                                        count++;
                                                    continue;
                                                case FormulaData.ValueType.SpilledArray:
                                                    {
                                                        // A spilled array is judged by its first value:
                                                        // empty is skipped, errors and references count only
                                                        // with IncludeError, logical and text count only
                                                        // with IncludeTextAndLogical, and anything else
                                                        // counts.
                                                        CellValue result = formulas[i].ArrayReference.FirstValue;
                                                        switch (result._valueType)
                                                        {
                                                            case GrapeCity.CalcEngine.ValueType.Empty:
                                                                continue;
                                                            case GrapeCity.CalcEngine.ValueType.Error:
                                                                if (options.IncludeError)
                                                                    count++;
                                                                continue;
                                                            case GrapeCity.CalcEngine.ValueType.Ref:
                                                                if (options.IncludeError)
                                                                    count++;
                                                                continue;
                                                            case GrapeCity.CalcEngine.ValueType.Boolean:
                                                            case GrapeCity.CalcEngine.ValueType.Text:
                                                                if (options.IncludeTextAndLogical)
                                                                    count++;
                                                                continue;
                                                            default:
                                                                count++;
                                                                continue;
                                                        }
                                                    }
                                            }
                                            count++;
                                        }
                                    }
                                }
                                break;
                            default:
                                // Block types not listed above are added by length without
                                // consulting any option.
                                count += jumper.Length;
                                break;
                        }
                        // An error raised while counting a block stops the walk. Interned strings
                        // held for data binding are released first, and the partial count is
                        // returned.
                        if (context.Error != CalcError.None)
                        {
                            if (jumper._isUsedDataBinding)
                                jumper.ColumnData.ReleaseInternedStrings();
                            return count;
                        }
                    }
                    columnData = jumper.MoveNextNonEmptyColumn();
                }
                // When hidden rows are excluded, move to the next visible run and walk it. When
                // hidden rows are allowed, or no visible run is left, the walk ends after this
                // pass.
                if (!options.AllowHidden && AggregateFunctionExpression.NextVisibleRowRange(out row, ref currentEvalRow, row2, layout))
                    continue;
                break;
            }
            return count;
        }

        /// <summary>
        /// Counts only Double items over rowCount * columnCount entries and ignores every other
        /// item type. For example, a 2×3 array with numbers in three cells gives 3.
        /// </summary>
        internal static int CountNumbers(ArrayConstants valuesArray)
        {
            CellValue[] items = valuesArray.GetArrayItems();
            int count = 0;
            for (int i = 0, length = valuesArray._rowCount * valuesArray._columnCount; i < length; i++)
            {
                if (items[i]._valueType == GrapeCity.CalcEngine.ValueType.Double)
                    count++;
            }
            return count;
        }
    }

    /// <summary>
    /// COUNTBLANK over one reference argument. A cell counts when it is empty, when its string is
    /// the empty text, or when its formula yields empty text or no value. Columns with no stored
    /// data are counted in full by arithmetic instead of by visiting cells.
    /// </summary>
    internal sealed class CountBlankFunctionExpression : OneArgumentFunctionExpression
    {
        public CountBlankFunctionExpression(Function function, Expression[] args)
            : base(function, args)
        {
        }

        /// <summary>
        /// The argument is neither implicitly intersected nor wrapped by a single-value function.
        /// </summary>
        internal override bool IsAppliedImplicitIntersection(int expressionIndex)
        {
            return false;
        }

        internal override bool ShouldWrapBySingleFunction(int expressionIndex)
        {
            return false;
        }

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
            bool isArray = context.IsCalculatingArrayFormula;
            bool isSingleCell = isArray && context.RequestSingleCellEvaluating();

            // The argument is evaluated straight into result, which is reused later for the final
            // count.
            if (rebuild)
                Argument.EvaluateRebuild(context, result);
            else
                Argument.EvaluateCore(context, result, true);

            int count = 0;

            switch (result._valueType)
            {
                case ValueType.Ref:
                case ValueType.AdjustableReference:
                case ValueType.SingleRef:
                    RangeReference _rangeRef = result.GetAccessibleReference(context);
                    int row = _rangeRef.Row, column = _rangeRef.Column, row2 = _rangeRef.Row2, column2 = _rangeRef.Column2;
                    ColumnDataJumper jumper = new ColumnDataJumper();
                    WorksheetBase worksheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                    // Shared strings come from the context sheet's workbook. emptyStringIndex is
                    // the index under which the empty text is interned, or -1 when it is not
                    // interned, so that no stored non-negative index can match.
                    SharedStringTable sharedStrings = ((WorksheetBase)context._contextRefSource)._workbook._sharedStrings;
                    int emptyStringIndex;
                    if (!sharedStrings._stringStorage.IsInterned("", out emptyStringIndex))
                        emptyStringIndex = -1;
                    // rowCount is the height of the range. The whole-column additions below
                    // multiply by it.
                    int rowCount = row2 - row + 1, currentColumnIndex;

                    ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
                    // A null column means no column in the range holds data, so every cell is
                    // blank; for example, A1:B3 gives 2 × 3 = 6.
                    if (columnData == null)
                        count = (column2 - column + 1) * rowCount;
                    else
                    {
                        // Columns before the first data column are all blank. A range starting at
                        // column 1 whose first data column is 3 adds 2 × rowCount.
                        count = (columnData.ColumnIndex - column) * rowCount;
                        do
                        {
                            currentColumnIndex = columnData.ColumnIndex;
                            while (jumper.MoveNextBlock())
                            {
                                int length = jumper.Length, endIndex;

                                endIndex = jumper.ArrayIndex + length;
                                ColumnData.DataType dataType = jumper.DataType;
                                switch (dataType)
                                {
                                    // Non-negative entries are shared-string indices and count
                                    // only when they equal the empty text's index. Negative
                                    // entries index rich text by their bitwise complement (~-1 is
                                    // 0) and count when that text has length 0.
                                    case ColumnData.DataType.String:
                                        int[] intHeap = columnData._intHeap.Values;
                                        for (int i = jumper.ArrayIndex; i < endIndex; i++)
                                        {
                                            int strIndex = intHeap[i];
                                            if (strIndex >= 0)
                                            {
                                                if (emptyStringIndex == strIndex)
                                                    count++;
                                            }
                                            else
                                            {
                                                if (sharedStrings._richTextStorage.Get(~strIndex).Text.Length == 0)
                                                    count++;
                                            }
                                        }
                                        break;
                                    // Empty runs count by length. The continue here, and the one
                                    // after the formula case, skip the error check below, which
                                    // therefore runs only after string blocks and block types not
                                    // listed.
                                    case ColumnData.DataType.Empty:
                                        count += length;
                                        continue;
                                    case ColumnData.DataType.Formula:
                                        {
                                            SpreadEvaluationContext c = (SpreadEvaluationContext)context;
                                            FormulaData[] formulas = columnData._formulaDataHeap.Values;
                                            int i = jumper.ArrayIndex;
                                            int _invalidRow = jumper.RowIndex;
                                            while (i < endIndex)
                                            {
                                                // Each formula is calculated on demand. A circular
                                                // reference while detecting sets the circular flag
                                                // and leaves without storing a result, and
                                                // cancellation leaves the same way.
                                                var res = formulas[i].EnsureCalculated(c, columnData, _invalidRow);
                                                switch (res)
                                                {
                                                    case FormulaData.CalculateResult.CircularReference:
                                                        if (context._detectingCircularReferences)
                                                        {
                                                            if (jumper._isUsedDataBinding)
                                                                jumper.ColumnData.ReleaseInternedStrings();
                                                            context._circularDetected = true;
                                                            goto ExitEvaluateCoreInternal;
                                                        }
                                                        break;
                                                    case FormulaData.CalculateResult.CancelRequested:
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        goto ExitEvaluateCoreInternal;
                                                }
                                                FormulaData.ValueType valueType = formulas[i]._valueType;
                                                // Formulas yielding empty text or no value count as
                                                // blank; any other result does not.
                                                if (valueType == FormulaData.ValueType.EmptyText || valueType == FormulaData.ValueType.Null)
                                                    count++;
                                                i++;
                                                _invalidRow++;
                                            }
                                        }
                                        continue;
                                }
                                if (context.Error != CalcError.None)
                                {
                                    if (jumper._isUsedDataBinding)
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    goto ExitEvaluateCoreInternal;
                                }
                            }
                            // Advance to the next data column. Columns skipped in between are
                            // wholly blank, so moving from column 2 to column 5 adds 2 × rowCount
                            // for columns 3 and 4.
                            columnData = jumper.MoveNextNonEmptyColumn();
                            var nextColumn = columnData?.ColumnIndex;
                            if (nextColumn != null && (nextColumn = nextColumn.Value) != currentColumnIndex + 1)
                                count += (nextColumn.Value - currentColumnIndex - 1) * rowCount;
                        } while (columnData != null);
                        // Columns after the last data column up to column2 are blank too. For
                        // example, last data column 4 with column2 6 adds 2 × rowCount.
                        if(currentColumnIndex < column2)
                            count += (column2 - currentColumnIndex) * rowCount;
                    }
                    break;
                default:
                    // Any argument that is not one of the reference kinds above, value arrays
                    // included, yields #VALUE!.
                    context.Error = CalcError.Value;
                    goto ExitEvaluateCoreInternal;
            }

            // The count is stored only when there is no error. Error exits jump past this to
            // restore the single-cell flag.
            if (context.Error == CalcError.None)
            {
                result.SetValue(context, count);
            }

        ExitEvaluateCoreInternal:
            if (isArray)
                context._isCalculatingSingleCellFormula = isSingleCell;
        }
    }
}
