/*
 * Gathers the numbers that aggregate functions work on from evaluated formula arguments. It either
 * appends them to the context's shared DoubleArray, as plain values or through the repeat-count
 * calls, or folds them into a running sum, sum of squares and count. The public entry points take
 * arguments from Expression arrays or from already evaluated context slots and hand each Value to
 * a per-type dispatcher. Reference values expand into cell ranges, which private walkers scan
 * column by column with a ColumnDataJumper over bands of rows, calculating formula cells on the
 * way. Failures are reported by setting the context error, which the loops check to stop early. A
 * GettingNumberOptions passed by ref decides how empty, text, logical, error, hidden and
 * aggregate-formula cells are treated.
 */
#nullable enable
using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Methods extend either EvaluationContext or a DoubleArray passed with "this ref". DoubleArray
    /// is therefore a struct, and calls such as context._doubleArray.AddNumbers(...) change the
    /// context's own field in place rather than a copy. Nothing here ever clears that array; the
    /// methods only append to it.
    /// </summary>
    internal static class EvaluationContextExtensions
    {
        /// <summary>
        /// Turns one evaluated Value into numbers. Scalars are converted directly, references are
        /// expanded into the cells of their areas, and array constants are read item by item. An
        /// error is recorded in context.Error, and values appended before it stay in the array.
        /// </summary>
        public static void AddNumbers(this EvaluationContext context, Value value, ref GettingNumberOptions options)
        {
            switch (value._valueType)
            {
                case ValueType.Error:
                    // A direct error argument appends nothing. It only becomes the context error,
                    // which the argument loops check after each call.
                    context.Error = ((PrimitiveValue)value)._error;
                    break;
                case ValueType.Number:
                    context._doubleArray.AddValue(((PrimitiveValue)value)._number);
                    break;
                case ValueType.Boolean:
                case ValueType.String:
                    // A direct text or logical argument gives #VALUE! when the options ask for
                    // that. Otherwise GetNumber(context, true) converts it, unlike text and
                    // logical cells inside ranges, which the range walker adds as 0 or skips.
                    if (options.DirectTextAndLogicalAsError)
                        context.Error = CalcError.Value;
                    else
                        context._doubleArray.AddValue(((PrimitiveValue)value).GetNumber(context, true));
                    break;
                case ValueType.Empty:
                    // A direct empty argument has three outcomes. It gives #VALUE! if
                    // DirectEmptyAsError is set, else a 0 if AllowEmpty is set. If neither flag is
                    // set, nothing is appended.
                    if (options.DirectEmptyAsError)
                        context.Error = CalcError.Value;
                    else if (options.AllowEmpty)
                        context._doubleArray.AddValue(0.0);
                    break;
                case ValueType.Date:
                    // Dates become serial numbers using the context's 1904 setting and its Excel
                    // compatibility flag, so the same date can yield different numbers in
                    // different workbooks.
                    context._doubleArray.AddValue(CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible));
                    break;
                case ValueType.TimeSpan:
                    context._doubleArray.AddValue(CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan));
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.HeapReference:
                    // A single area is resolved to its accessible corners. The sheet is the
                    // value's own ReferenceSource, falling back to the context's source when the
                    // reference names none. Row, Column, Row2 and Column2 become the top, left,
                    // bottom and right bounds of the range walk.
                    var reference = value.GetAccessibleReference(context);
                    context._doubleArray.AddNumbers(
                                context,
                                (WorksheetBase)(value.ReferenceSource ?? context._contextRefSource),
                                reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    break;
                case ValueType.MultiReference:
                    // Several areas are refused with #VALUE! unless the options allow them. The
                    // method returns at once, so no area is read.
                    if (!options.AllowMultiReference)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    // Every area of a multi-area reference lives on the same sheet, so the sheet
                    // is resolved once, before the loop over ReferenceCount areas.
                    WorksheetBase workSheet = (WorksheetBase)(value.ReferenceSource ?? context._contextRefSource);
                    for (var i = 0; i < value.ReferenceCount; i++)
                    {
                        reference = value.GetAccessibleMultiReference(context, i);
                        context._doubleArray.AddNumbers(
                                    context,
                                    workSheet,
                                    reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                    break;
                case ValueType.ThreeDimensionalReference:
                    // A 3D reference covers sheet indexes Start3DReferenceIndex through
                    // End3DReferenceIndex inclusive; for example, 2 to 4 visits three sheets. Each
                    // sheet is looked up through the context, and the area is resolved again for
                    // that sheet before being walked.
                    for (int index = value.Start3DReferenceIndex, end = value.End3DReferenceIndex; index <= end; index++)
                    {
                        var worksheet = (WorksheetBase)context.GetReferenceSource(index);
                        reference = value.GetAccessibleReference3D(context, worksheet);
                        context._doubleArray.AddNumbers(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                    break;
                case ValueType.ValuesArray:
                    // Array constants contribute only number, date and time span items. Empty
                    // items match no case and add nothing, and text or logical items are never
                    // converted here.
                    var array = value.GetValuesArray();
                    var items = array.GetArrayItems();
                    for (int i = 0, end = array.Length; i < end; i++)
                    {
                        switch (items[i]._valueType)
                        {
                            case ValueType.Date:
                                context._doubleArray.AddValue(CalcHelper.ToNumber(items[i]._date, context.Date1904, context.ExcelDateTimeCompatible));
                                break;
                            case ValueType.TimeSpan:
                                context._doubleArray.AddValue(CalcHelper.ToNumber(items[i]._timeSpan));
                                break;
                            case ValueType.Error:
                                // An error item stops the method only when errors are included.
                                // Otherwise it is passed over and the remaining items are still
                                // read.
                                if (options.IncludeError)
                                {
                                    context.Error = items[i]._error;
                                    return;
                                }
                                break;
                            case ValueType.Number:
                                context._doubleArray.AddValue(items[i]._number);
                                break;
                            case ValueType.Boolean:
                            case ValueType.String:
                                // A text or logical item never adds a value. It sets the
                                // configured error only when such items are not included and a
                                // non-Success error was supplied. Either way, the loop goes on
                                // through the remaining items.
                                if (!options.IncludeTextAndLogical &&
                                    options.UnacceptedValuesArrayError != CalcError.Success)
                                {
                                    context.Error = options.UnacceptedValuesArrayError;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Follows the same per-type dispatch as AddNumbers. Direct values go through
        /// AddRepeatedValue instead of AddValue, and reference areas go through the repeat-count
        /// range walker, which also handles the single-cell-as-direct-value option.
        /// </summary>
        public static void AddNumbersWithRepeatCount(this EvaluationContext context, Value value, ref GettingNumberOptions options)
        {
            switch (value._valueType)
            {
                case ValueType.Error:
                    context.Error = ((PrimitiveValue)value)._error;
                    break;
                case ValueType.Number:
                    context._doubleArray.AddRepeatedValue(((PrimitiveValue)value)._number);
                    break;
                case ValueType.Boolean:
                case ValueType.String:
                    // Same rule as for plain values: #VALUE! when direct text or logical values
                    // count as errors, otherwise the value converted by GetNumber(context, true).
                    if (options.DirectTextAndLogicalAsError)
                        context.Error = CalcError.Value;
                    else
                        context._doubleArray.AddRepeatedValue(((PrimitiveValue)value).GetNumber(context, true));
                    break;
                case ValueType.Empty:
                    // Empty follows the same three-way choice as AddNumbers: #VALUE!, a repeated
                    // 0, or nothing at all.
                    if (options.DirectEmptyAsError)
                        context.Error = CalcError.Value;
                    else if (options.AllowEmpty)
                        context._doubleArray.AddRepeatedValue(0.0);
                    break;
                case ValueType.Date:
                    context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible));
                    break;
                case ValueType.TimeSpan:
                    context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan));
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.HeapReference:
                    var reference = value.GetAccessibleReference(context);
                    // The repeat-count walker receives the same sheet fallback and corner bounds
                    // as the plain walker.
                    context._doubleArray.AddNumbersWithRepeatCount(
                                context,
                                (WorksheetBase)(value.ReferenceSource ?? context._contextRefSource),
                                reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    break;
                case ValueType.MultiReference:
                    // Multi-area references are refused here under the same option as in
                    // AddNumbers. The summing path further down has no such check.
                    if (!options.AllowMultiReference)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                    WorksheetBase workSheet = (WorksheetBase)(value.ReferenceSource ?? context._contextRefSource);
                    for (int i = 0, end = value.ReferenceCount; i < end; i++)
                    {
                        reference = value.GetAccessibleMultiReference(context, i);
                        context._doubleArray.AddNumbersWithRepeatCount(
                                    context,
                                    workSheet,
                                    reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                    break;
                case ValueType.ThreeDimensionalReference:
                    // Each sheet in the inclusive 3D index range is walked in turn with the
                    // repeat-count walker.
                    for (int index = value.Start3DReferenceIndex, end = value.End3DReferenceIndex; index <= end; index++)
                    {
                        var worksheet = (WorksheetBase)context.GetReferenceSource(index);
                        reference = value.GetAccessibleReference3D(context, worksheet);
                        context._doubleArray.AddNumbersWithRepeatCount(context, worksheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                    break;
                case ValueType.ValuesArray:
                    // The array constant rules match AddNumbers item for item. Only the append
                    // call differs.
                    var array = value.GetValuesArray();
                    var items = array.GetArrayItems();
                    for (int i = 0, end = array.Length; i < end; i++)
                    {
                        switch (items[i]._valueType)
                        {
                            case ValueType.Date:
                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(items[i]._date, context.Date1904, context.ExcelDateTimeCompatible));
                                break;
                            case ValueType.TimeSpan:
                                context._doubleArray.AddRepeatedValue(CalcHelper.ToNumber(items[i]._timeSpan));
                                break;
                            case ValueType.Error:
                                // Errors in an array constant end the method only when
                                // IncludeError is set.
                                if (options.IncludeError)
                                {
                                    context.Error = items[i]._error;
                                    return;
                                }
                                break;
                            case ValueType.Number:
                                context._doubleArray.AddRepeatedValue(items[i]._number);
                                break;
                            case ValueType.Boolean:
                            case ValueType.String:
                                // As in AddNumbers, the configured error is recorded without
                                // leaving the loop.
                                if (!options.IncludeTextAndLogical &&
                                    options.UnacceptedValuesArrayError != CalcError.Success)
                                {
                                    context.Error = options.UnacceptedValuesArrayError;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Evaluates arguments from startIndex to the end and passes each to
        /// AddNumbersWithRepeatCount(Value). The single `result` Value is reused as the output of
        /// every evaluation, so after each step it holds only the latest argument. Evaluation and
        /// collection alternate, so arguments after a failing one are not collected.
        /// </summary>
        public static void AddNumbersWithRepeatCount(this EvaluationContext context, Value result, Expression[] arguments, int startIndex, ref GettingNumberOptions options, bool rebuild)
        {
            int argLength = arguments.Length;
            for (int i = startIndex; i < arguments.Length; i++)
            {
                // When rebuilding, EvaluateRebuild fills `result`; otherwise EvaluateCore does,
                // with its third argument set to true.
                if (rebuild)
                    arguments[i].EvaluateRebuild(context, result);
                else
                    arguments[i].EvaluateCore(context, result, true);
                // The integer comparison treats every ValueType numbered below Reference as a
                // non-reference value. When only references are allowed, such an argument ends the
                // call with its own error if it is one, or #VALUE! otherwise.
                if (options.AllowOnlyReference &&
                    (int)result._valueType < (int)ValueType.Reference)
                {
                    if (result._valueType == ValueType.Error)
                        context.Error = ((PrimitiveValue)result)._error;
                    else
                        context.Error = CalcError.Value;
                    // During a rebuild, each later argument is still passed to EvaluatePrecedents
                    // before returning. The pre-increment starts at the next index: with four
                    // arguments and a failure at index 1, indexes 2 and 3 are visited.
                    if (rebuild)
                    {
                        while (++i < argLength)
                        {
                            arguments[i].EvaluatePrecedents(context, result);
                        }
                    }
                    return;
                }
                context.AddNumbersWithRepeatCount(result, ref options);
                // Stops on a recorded error, or on a detected circular reference when the context
                // is not set to continue past it. Later arguments get the same EvaluatePrecedents
                // pass when rebuilding.
                if (context._calcError != CalcError.Success || (!context._continueIfCircular && context._circularDetected))
                {
                    if (rebuild)
                    {
                        while (++i < argLength)
                        {
                            arguments[i].EvaluatePrecedents(context, result);
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Reads arguments that are already evaluated, fetched by slot from the context. The
        /// inclusive end is start + length - 1; for example, start 2 and length 3 give slots 2, 3
        /// and 4. A length of 0 makes end smaller than start, so the loop does not run.
        /// </summary>
        public static void AddNumbers(this EvaluationContext context, int argumentStartIndex, int argumentLength, ref GettingNumberOptions options)
        {
            int end = argumentStartIndex + argumentLength - 1;
            for (int i = argumentStartIndex; i <= end; i++)
            {
                Value value = context.GetValue(i);
                // Same reference-only rule as the Expression-based loop: a value below Reference
                // ends the call with its own error or #VALUE!.
                if (options.AllowOnlyReference &&
                    (int)value._valueType < (int)ValueType.Reference)
                {
                    if (value._valueType == ValueType.Error)
                        context.Error = ((PrimitiveValue)value)._error;
                    else
                        context.Error = CalcError.Value;
                    return;
                }
                context.AddNumbers(value, ref options);
                // Only an error stops this loop; the circular-reference flag is not checked here.
                if (context.Error != CalcError.Success)
                    break;
            }
        }
        /// <summary>
        /// Appends the numbers of the cells in rows topRow..bottomRow and columns
        /// leftColumn..rightColumn. InitAggregateFunction gives the first row to read, or -1 when
        /// there is nothing to read, plus origOriginRow, the last row of the first band, and the
        /// row layout. Each pass of the outer loop handles the band topRow..origOriginRow. The
        /// jumper visits only columns that hold data, so the gaps between them are filled with
        /// zeros when empties count.
        /// </summary>
        private static void AddNumbers(this ref DoubleArray array,
                                       EvaluationContext context,
                                       WorksheetBase worksheet,
                                       int topRow, int leftColumn, int bottomRow, int rightColumn,
                                       ref GettingNumberOptions options)
        {
            int origOriginRow;
            LayoutManager rowLayout;
            // A result of -1 means no row is to be read. The method returns with nothing appended
            // and no error.
            if ((topRow = AggregateFunctionExpression.InitAggregateFunction(worksheet, topRow, bottomRow, ref options, out origOriginRow, out rowLayout)) == -1) return;
            ColumnDataJumper jumper = new ColumnDataJumper();
            // The context flags are copied to locals once and used for every band and cell below.
            bool enableSpilledArray = context._enableSpilledArray;
            bool continueIfCircular = context._continueIfCircular;
            // leftColumn is moved forward while a band is scanned. firstColumn keeps the original
            // value so each new band starts from the left edge again.
            int firstColumn = leftColumn;
            while (origOriginRow <= bottomRow)
            {
                // 数式範囲計算処理
                if (enableSpilledArray)
                {
                    // With spilled arrays enabled, the whole band is calculated up front. For that
                    // reason the per-cell calculation in the formula case is skipped when this
                    // flag is set. If that calculation detects a circular reference and the
                    // context may not continue, the walk stops with whatever has been appended so
                    // far.
                    worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, topRow, leftColumn, origOriginRow, rightColumn, true, true, true, false);
                    if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                        break;
                }
                // Init positions the jumper on the band and returns the first column that has
                // data, or null when the band is empty. The AllowAggregateFunctions option is
                // passed along to it.
                var currData = jumper.Init(worksheet, leftColumn, rightColumn, topRow, origOriginRow, false, options.AllowAggregateFunctions);
                // A wholly empty band adds one zero per cell when empties count. For example, rows
                // 2 to 4 by columns 1 to 3 give 3 × 3 = 9 zeros.
                if (currData == null)
                {
                    if (options.IncludeEmpty)
                        array.FillValue(0, (origOriginRow - topRow + 1) * (rightColumn - leftColumn + 1));
                }
                else
                {
                    // Zeros are added for the empty columns before the first data column. With
                    // leftColumn 1, first data column 3 and three rows, that is 3 × 2 = 6 zeros.
                    // leftColumn then becomes 3, so the gap check in the loop does not count these
                    // columns again.
                    int nextColumnIndex = currData.ColumnIndex;
                    // 最初の列が""
                    if (options.IncludeEmpty && nextColumnIndex > leftColumn)
                    {
                        array.FillValue(0, (origOriginRow - topRow + 1) * (nextColumnIndex - leftColumn));
                        leftColumn = nextColumnIndex;
                    }

                    do
                    {
                        nextColumnIndex = currData.ColumnIndex;
                        // This fills the gap between the previously handled column and the current
                        // one. With the previous column at 3 and the current one at 6, columns 4
                        // and 5 are empty, giving rows × 2 zeros.
                        if (options.IncludeEmpty && nextColumnIndex > leftColumn + 1)
                            array.FillValue(0, (origOriginRow - topRow + 1) * (nextColumnIndex - leftColumn - 1));

                        // Each block is a run of cells of the same DataType in the current column.
                        // ArrayIndex and Length give the run's slice of that column's storage, and
                        // RowIndex gives its first row.
                        while (jumper.MoveNextBlock())
                        {
                            switch (jumper.DataType)
                            {
                                case ColumnData.DataType.Empty:
                                    // An empty run adds one zero per cell, but only when empties
                                    // count.
                                    if (options.IncludeEmpty)
                                    {
                                        for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++)
                                        {
                                            array.AddValue(0);
                                        }
                                    }
                                    break;
                                case ColumnData.DataType.Error:
                                    if (options.IncludeError)
                                    {
                                        // The raw error is read from the column's byte heap at the
                                        // start of the run. GetExcelCompatibleError receives it
                                        // together with the band, the current column and the
                                        // cell's row, and its result becomes the context error.
                                        // When the jumper uses data binding, its interned strings
                                        // are released before this and every other early return in
                                        // the walk.
                                        context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, jumper.RowIndex - 1, rightColumn, jumper.RowIndex, (CalcError)currData._byteHeap.Values[jumper.ArrayIndex]);
                                        if (jumper._isUsedDataBinding)
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        return;
                                    }
                                    break;
                                case ColumnData.DataType.String:
                                case ColumnData.DataType.SharedString:
                                case ColumnData.DataType.Object:
                                case ColumnData.DataType.Boolean:
                                    // Text, shared strings, objects and booleans each add 0 when
                                    // included, without conversion. A TRUE cell therefore counts
                                    // as 0 here, whereas a direct TRUE argument is converted by
                                    // GetNumber.
                                    if (options.IncludeTextAndLogical)
                                    {
                                        // 文字列
                                        for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++)
                                        {
                                            array.AddValue(0);
                                        }
                                    }
                                    break;
                                case ColumnData.DataType.Formula:
                                    // 数式
                                    var formulaDatas = currData._formulaDataHeap.Values;
                                    int rowIndex = jumper.RowIndex;
                                    var formulaEvaluator = (SpreadEvaluationContext)context;
                                    var exprRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                                    for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++, rowIndex++)
                                    {
                                        // Aggregateは計算グラフにはないのでValueを見てスキップする
                                        if (options.AllowAggregateFunctions || !exprRanges[formulaDatas[index]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                        {
                                            if (!enableSpilledArray)
                                            {
                                                // Results other than 1 or 2 fall through to reading
                                                // the calculated value. Both handled cases release
                                                // the interned strings before returning.
                                                switch (formulaDatas[index].EnsureCalculated(formulaEvaluator, currData, rowIndex))
                                                {
                                                    case 1:
                                                        // 循環参照検出時の戻り用
                                                        if (context._detectingCircularReferences)
                                                        {
                                                            // The circular flag is raised only while no error
                                                            // has been recorded. With continueIfCircular set,
                                                            // the cell's current value is still read. Otherwise
                                                            // control jumps to case 2 and the walk ends.
                                                            if (context._calcError == CalcError.Success)
                                                                context._circularDetected = true;
                                                            if (!continueIfCircular)
                                                                goto case 2;
                                                        }
                                                        break;
                                                    case 2:
                                                        // マルチスレッド計算で別Threadが同じCellの計算を行っていてWaitで待っていたら
                                                        // 先行していた方がErrorを投げてきた場合
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        // Returning here keeps every number appended before
                                                        // this cell.
                                                        return;
                                                }
                                            }
                                            // Each `continue` moves on to the next formula cell in
                                            // the run. Number, Zero, Date and TimeSpan results add
                                            // their value, and error and text results follow the
                                            // same inclusion options as plain cells.
                                            switch (formulaDatas[index]._valueType)
                                            {
                                                case FormulaData.ValueType.TimeSpan:
                                                    array.AddValue(CalcHelper.ToNumber(formulaDatas[index].TimeSpan));
                                                    continue;
                                                case FormulaData.ValueType.Date:
                                                    array.AddValue(CalcHelper.ToNumber(formulaDatas[index].Date, context.Date1904, context.ExcelDateTimeCompatible));
                                                    continue;
                                                case FormulaData.ValueType.Number:
                                                    array.AddValue(formulaDatas[index].Value);
                                                    continue;
                                                case FormulaData.ValueType.Zero:
                                                    array.AddValue(0.0);
                                                    continue;
                                                case FormulaData.ValueType.Error:
                                                    if (options.IncludeError)
                                                    {
                                                        context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, formulaDatas[index].Error);
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        return;
                                                    }
                                                    continue;
                                                case FormulaData.ValueType.Text:
                                                // Text, empty text and logical results from formulas
                                                // add 0 only when text and logical values are
                                                // included.
                                                case FormulaData.ValueType.EmptyText:
                                                case FormulaData.ValueType.Logical:
                                                    if (options.IncludeTextAndLogical)
                                                        array.AddValue(0.0);
                                                    continue;
                                                case FormulaData.ValueType.SpilledArray:
                                                    // スピルの先頭の取得
                                                    var top = formulaDatas[index].ArrayReference.FirstValue;
                                                    switch (top._valueType)
                                                    {
                                                        case ValueType.Number:
                                                            array.AddValue(top._number);
                                                            continue;
                                                        case ValueType.Date:
                                                            array.AddValue(CalcHelper.ToNumber(top._date, context.Date1904, context.ExcelDateTimeCompatible));
                                                            continue;
                                                        case ValueType.TimeSpan:
                                                            array.AddValue(CalcHelper.ToNumber(top._timeSpan));
                                                            break;
                                                        case ValueType.Error:
                                                            if (options.IncludeError)
                                                            {
                                                                // For a spill anchor whose first value is an error,
                                                                // the error passed on is top._error, as in
                                                                // CalcSumxSumx2 at the same point.
                                                                context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, top._error);
                                                                if (jumper._isUsedDataBinding)
                                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                                return;
                                                            }
                                                            continue;
                                                        case ValueType.Boolean:
                                                        case ValueType.String:
                                                            if (options.IncludeTextAndLogical)
                                                                array.AddValue(0.0);
                                                            continue;
                                                    }
                                                    break;
                                                case FormulaData.ValueType.SpilledArrayError:
                                                    // A formula whose spill failed is reported as
                                                    // CalcError.Spill when errors are included, and
                                                    // skipped otherwise.
                                                    if (options.IncludeError)
                                                    {
                                                        context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, CalcError.Spill);
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        return;
                                                    }
                                                    continue;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    // Any other column data type is handed to the helper, which
                                    // decides by IncludeTextAndLogical.
                                    ColumnDataJumperHelper.AddElementToList(ref jumper, ref array, options.IncludeTextAndLogical);
                                    break;
                            }
                        }
                        // After the column's blocks are used up, the jumper moves to the next
                        // column with data. leftColumn records the column just handled, so the
                        // next gap check measures from it.
                        currData = jumper.MoveNextNonEmptyColumn();
                        leftColumn = nextColumnIndex;
                    }
                    while (currData != null);

                    // 最終列が""
                    if (options.IncludeEmpty && rightColumn != leftColumn)
                    {
                        array.FillValue(0, (origOriginRow - topRow + 1) * (rightColumn - leftColumn));
                    }
                }

                // When hidden rows are allowed, the first band already covers everything and the
                // walk ends. Otherwise NextVisibleRowRange moves topRow and origOriginRow to the
                // next band, and a false result ends the walk.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out topRow, ref origOriginRow, bottomRow, rowLayout))
                    break;
                // Each new band starts again from the original left column.
                leftColumn = firstColumn;
            }
        }
        /// <summary>
        /// Repeat-count form of the range walk. It has no up-front band calculation, always
        /// calculates formula cells one by one, always passes true to jumper.Init and has no
        /// spilled-array cases. When the option is set, a one-cell range is treated like a direct
        /// value, so an empty, text or logical cell gives #VALUE!.
        /// </summary>
        private static void AddNumbersWithRepeatCount(this ref DoubleArray array,
                                                      EvaluationContext context,
                                                      WorksheetBase worksheet,
                                                      int topRow, int leftColumn, int bottomRow, int rightColumn,
                                                      ref GettingNumberOptions options)
        {
            int origOriginRow;
            LayoutManager rowLayout;
            if ((topRow = AggregateFunctionExpression.InitAggregateFunction(worksheet, topRow, bottomRow, ref options, out origOriginRow, out rowLayout)) == -1) return;
            ColumnDataJumper jumper = new ColumnDataJumper();
            int firstColumn = leftColumn;
            // The single-cell test uses topRow as returned by InitAggregateFunction. For example,
            // rows 5..5 and columns 2..2 qualify, while rows 5..6 do not.
            bool processSingleCellAsDirectValue = options.ProcessSingleCellAsDirectValue && topRow == bottomRow && leftColumn == rightColumn;
            while (origOriginRow <= bottomRow)
            {
                var currData = jumper.Init(worksheet, leftColumn, rightColumn, topRow, origOriginRow, false, true);
                if (currData == null)
                {
                    // An empty band adds a repeated zero for every cell when empties count.
                    // Otherwise, for a single-cell range, the empty cell gives #VALUE!.
                    if (options.IncludeEmpty)
                        array.AddRepeatedValue(0, (origOriginRow - topRow + 1) * (rightColumn - leftColumn + 1));
                    else if (processSingleCellAsDirectValue)
                    {
                        // These #VALUE! exits dispose the jumper, while the error and calculation
                        // exits release only the interned strings.
                        jumper.Dispose();
                        context.Error = CalcError.Value;
                        return;
                    }
                }
                else
                {
                    var nextColumnIndex = currData.ColumnIndex;
                    // 最初の列が""
                    if (options.IncludeEmpty && nextColumnIndex > leftColumn)
                    {
                        // Leading empty columns are passed as a single zero with a count of rows ×
                        // columns, one call per gap instead of a fill.
                        array.AddRepeatedValue(0, (origOriginRow - topRow + 1) * (nextColumnIndex - leftColumn));
                        leftColumn = nextColumnIndex;
                    }

                    do
                    {
                        nextColumnIndex = currData.ColumnIndex;
                        if (options.IncludeEmpty && nextColumnIndex > leftColumn + 1)
                            array.AddRepeatedValue(0, (origOriginRow - topRow + 1) * (nextColumnIndex - leftColumn - 1));

                        while (jumper.MoveNextBlock())
                        {
                            switch (jumper.DataType)
                            {
                                case ColumnData.DataType.Empty:
                                    // An empty run is one call with the run's length. When empties
                                    // do not count, a single-cell range gives #VALUE!.
                                    if (options.IncludeEmpty)
                                        array.AddRepeatedValue(0, jumper.Length);
                                    else if (processSingleCellAsDirectValue)
                                    {
                                        jumper.Dispose();
                                        context.Error = CalcError.Value;
                                        return;
                                    }
                                    break;
                                case ColumnData.DataType.Error:
                                    if (options.IncludeError)
                                    {
                                        context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, jumper.RowIndex - 1, rightColumn, jumper.RowIndex, (CalcError)currData._byteHeap.Values[jumper.ArrayIndex]);
                                        if (jumper._isUsedDataBinding)
                                            jumper.ColumnData.ReleaseInternedStrings();
                                        return;
                                    }
                                    break;
                                case ColumnData.DataType.String:
                                case ColumnData.DataType.SharedString:
                                case ColumnData.DataType.Object:
                                case ColumnData.DataType.Boolean:
                                    // Text, object and boolean runs add one repeated zero for the
                                    // run when included. Otherwise a single-cell range gives
                                    // #VALUE!.
                                    if (options.IncludeTextAndLogical)
                                        array.AddRepeatedValue(0, jumper.Length);
                                    else if (processSingleCellAsDirectValue)
                                    {
                                        jumper.Dispose();
                                        context.Error = CalcError.Value;
                                        return;
                                    }
                                    break;
                                case ColumnData.DataType.Formula:
                                    // 数式
                                    var formulaDatas = currData._formulaDataHeap.Values;
                                    var rowIndex = jumper.RowIndex;
                                    var formulaEvaluator = (SpreadEvaluationContext)context;
                                    var exprRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                                    for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++, rowIndex++)
                                    {
                                        // Aggregateは計算グラフにはないのでValueを見てスキップする
                                        if (options.AllowAggregateFunctions || !exprRanges[formulaDatas[index]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                        {
                                            // Case 1 differs from the plain walker here. If an
                                            // error is already recorded, it is treated as case 2
                                            // and the walk returns. Otherwise the circular flag is
                                            // raised and the value is read, whatever
                                            // continueIfCircular says.
                                            switch (formulaDatas[index].EnsureCalculated(formulaEvaluator, currData, rowIndex))
                                            {
                                                case 1:
                                                    // 循環参照検出時の戻り用
                                                    if (context._detectingCircularReferences)
                                                    {
                                                        if (context._calcError != CalcError.Success)
                                                            goto case 2;
                                                        context._circularDetected = true;
                                                    }
                                                    break;
                                                case 2:
                                                    // マルチスレッド計算で別Threadが同じCellの計算を行っていてWaitで待っていたら
                                                    // 先行していた方がErrorを投げてきた場合
                                                    if (jumper._isUsedDataBinding)
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    return;
                                            }
                                            // The cases end with break, not continue; the effect
                                            // is the same, since the loop step follows the switch.
                                            // Value types not listed, including spilled arrays,
                                            // add nothing.
                                            switch (formulaDatas[index]._valueType)
                                            {
                                                case FormulaData.ValueType.TimeSpan:
                                                    array.AddRepeatedValue(CalcHelper.ToNumber(formulaDatas[index].TimeSpan));
                                                    break;
                                                case FormulaData.ValueType.Date:
                                                    array.AddRepeatedValue(CalcHelper.ToNumber(formulaDatas[index].Date, context.Date1904, context.ExcelDateTimeCompatible));
                                                    break;
                                                case FormulaData.ValueType.Number:
                                                    array.AddRepeatedValue(formulaDatas[index].Value);
                                                    break;
                                                case FormulaData.ValueType.Zero:
                                                    array.AddRepeatedValue(0.0);
                                                    break;
                                                case FormulaData.ValueType.Error:
                                                    if (options.IncludeError)
                                                    {
                                                        context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, nextColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, formulaDatas[index].Error);
                                                        if (jumper._isUsedDataBinding)
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        return;
                                                    }
                                                    break;
                                                case FormulaData.ValueType.Text:
                                                case FormulaData.ValueType.EmptyText:
                                                case FormulaData.ValueType.Logical:
                                                    // A text or logical formula result gives #VALUE! for
                                                    // a single-cell range when such values are not
                                                    // included.
                                                    if (options.IncludeTextAndLogical)
                                                        array.AddRepeatedValue(0);
                                                    else if (processSingleCellAsDirectValue)
                                                    {
                                                        jumper.Dispose();
                                                        context.Error = CalcError.Value;
                                                        return;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                    break;
                                default:
                                    // Other column data types are appended by the helper's
                                    // repeat-count variant.
                                    ColumnDataJumperHelper.AddElementWithRepeatCountToList(ref jumper, ref array, options.IncludeTextAndLogical);
                                    break;
                            }
                        }
                        // The step to the next column with data works as in the plain walker.
                        currData = jumper.MoveNextNonEmptyColumn();
                        leftColumn = nextColumnIndex;
                    }
                    while (currData != null);

                    // 最終列が""
                    if (options.IncludeEmpty && rightColumn != leftColumn)
                    {
                        array.AddRepeatedValue(0, (origOriginRow - topRow + 1) * (rightColumn - leftColumn));
                    }
                }

                // Bands advance as in the plain walker, and leftColumn is reset for each one.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out topRow, ref origOriginRow, bottomRow, rowLayout))
                    break;
                leftColumn = firstColumn;
            }
        }
        /// <summary>
        /// Evaluates arguments from startIndex and folds each into sumx, sumx2 and count. The loop
        /// mirrors the repeat-count argument loop, but when rebuilding after a stop, the later
        /// arguments get EvaluateRebuild rather than EvaluatePrecedents. Their results only
        /// overwrite `result` and never reach the totals.
        /// </summary>
        public static void CountSumxSumx2(this EvaluationContext context, Value result, Expression[] _arguments, int startIndex, ref double sumx, ref double sumx2, ref int count, ref GettingNumberOptions options, bool rebuild)
        {
            int argLength = _arguments.Length;
            for (int i = startIndex; i < argLength; i++)
            {
                if (rebuild)
                    _arguments[i].EvaluateRebuild(context, result);
                else
                    _arguments[i].EvaluateCore(context, result, true);
                // The reference-only check works as in the other loops, comparing against
                // Reference.
                if (options.AllowOnlyReference &&
                    (int)result._valueType < (int)ValueType.Reference)
                {
                    if (result._valueType == ValueType.Error)
                        context.Error = ((PrimitiveValue)result)._error;
                    else
                        context.Error = CalcError.Value;
                    if (rebuild)
                    {
                        while (++i < argLength)
                        {
                            _arguments[i].EvaluateRebuild(context, result);
                        }
                    }
                    return;
                }
                context.CountSumxSumx2(result, ref sumx, ref sumx2, ref count, ref options);
                // Stops on an error or a disallowed circular reference; totals gathered up to that
                // point remain in the ref arguments.
                if (context._calcError != CalcError.Success || (!context._continueIfCircular && context._circularDetected))
                {
                    if (rebuild)
                    {
                        while (++i < argLength)
                        {
                            _arguments[i].EvaluateRebuild(context, result);
                        }
                    }
                    break;
                }
            }
        }
        /// <summary>
        /// Slot-based variant. Its end is exclusive, so start 2 and length 3 again cover slots 2, 3
        /// and 4.
        /// </summary>
        public static void CountSumxSumx2(this EvaluationContext context, int argumentStartIndex, int argumentLength, ref double sumx, ref double sumx2, ref int count, ref GettingNumberOptions options)
        {
            int end = argumentStartIndex + argumentLength;
            for (int i = argumentStartIndex; i < end; i++)
            {
                Value value = context.GetValue(i);
                if (options.AllowOnlyReference &&
                    (int)value._valueType < (int)ValueType.Reference)
                {
                    if (value._valueType == ValueType.Error)
                        context.Error = ((PrimitiveValue)value)._error;
                    else
                        context.Error = CalcError.Value;
                    return;
                }
                context.CountSumxSumx2(value, ref sumx, ref sumx2, ref count, ref options);
                // Only an error stops this loop.
                if (context.Error != CalcError.Success)
                    break;
            }
        }
        /// <summary>
        /// Adds one value to three totals from which a mean and variance can be derived. For
        /// example, values 2 and 4 give sumx 6, sumx2 20 and count 2, so the mean is 3 and sumx2 -
        /// sumx²/count = 2.
        /// </summary>
        public static void CountSumxSumx2(this EvaluationContext context, Value result, ref double sumx, ref double sumx2, ref int count, ref GettingNumberOptions options)
        {
            switch (result._valueType)
            {
                case ValueType.Error:
                    // A direct error sets the context error and leaves the totals unchanged.
                    context.Error = ((PrimitiveValue)result)._error;
                    break;
                case ValueType.ValuesArray:
                    // For array constants, only IncludeError is taken from the options.
                    context.CalcSumxSumx2OfArray(result.GetValuesArray(), ref sumx, ref sumx2, ref count, options.IncludeError);
                    break;
                case ValueType.Reference:
                case ValueType.AdjustableReference:
                case ValueType.HeapReference:
                    var reference = result.GetAccessibleReference(context);
                    // A single area is walked on its own sheet, or on the context's sheet when the
                    // reference names none.
                    context.CalcSumxSumx2(
                                (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource),
                                reference.Row, reference.Column, reference.Row2, reference.Column2, ref sumx, ref sumx2, ref count, ref options);
                    break;
                case ValueType.MultiReference:
                    // Multi-area references are summed area by area, with no AllowMultiReference
                    // check in this path.
                    WorksheetBase workSheet = (WorksheetBase)(result.ReferenceSource ?? context._contextRefSource);
                    for (int i = 0, end = result.ReferenceCount; i < end; i++)
                    {
                        reference = result.GetAccessibleMultiReference(context, i);
                        context.CalcSumxSumx2(
                                    workSheet,
                                    reference.Row, reference.Column, reference.Row2, reference.Column2, ref sumx, ref sumx2, ref count, ref options);
                    }
                    break;
                case ValueType.ThreeDimensionalReference:
                    // The workSheet variable is reused to hold each sheet of the 3D range in turn.
                    for (int index = result.Start3DReferenceIndex, end = result.End3DReferenceIndex; index <= end; index++)
                    {
                        workSheet = (WorksheetBase)context.GetReferenceSource(index);
                        reference = result.GetAccessibleReference3D(context, workSheet);
                        context.CalcSumxSumx2(
                                    workSheet,
                                    reference.Row, reference.Column, reference.Row2, reference.Column2, ref sumx, ref sumx2, ref count, ref options);
                    }
                    break;
                default:
                    // Every other kind, including direct text, logical, date and empty values, is
                    // cast to PrimitiveValue and converted by GetNumber(context, true), whatever
                    // the options say. A 3 adds 3 to sumx, 9 to sumx2 and 1 to count.
                    double valueAsNumber = ((PrimitiveValue)result).GetNumber(context, true);
                    sumx += valueAsNumber;
                    sumx2 += valueAsNumber * valueAsNumber;
                    count++;
                    break;
            }
        }
        /// <summary>
        /// Range walk for the totals. It differs from AddNumbers in that empty cells are never
        /// counted, IncludeEmpty is not read and leftColumn is never changed, so no column reset is
        /// needed between bands. The up-front band calculation and the circular check work as in
        /// the plain walker.
        /// </summary>
        private static void CalcSumxSumx2(this EvaluationContext context, WorksheetBase worksheet,
            int topRow, int leftColumn, int bottomRow, int rightColumn, ref double sumx, ref double sumx2, ref int count, ref GettingNumberOptions options)
        {
            int origOriginRow;
            LayoutManager rowLayout;
            topRow = AggregateFunctionExpression.InitAggregateFunction(worksheet, topRow, bottomRow, ref options, out origOriginRow, out rowLayout);

            ColumnDataJumper jumper = new ColumnDataJumper();
            bool enableSpilledArray = context._enableSpilledArray;
            bool continueIfCircular = context._continueIfCircular;
            while (origOriginRow <= bottomRow)
            {
                if (enableSpilledArray)
                {
                    worksheet._dataStorage.EnsureCalculated((SpreadEvaluationContext)context, topRow, leftColumn, origOriginRow, rightColumn, true, true, true, false);
                    if (!continueIfCircular && context._detectingCircularReferences && context._circularDetected)
                        break;
                }
                // Each pass of this loop handles one column with data; null from Init or
                // MoveNextNonEmptyColumn ends the band.
                for (var column = jumper.Init(worksheet, leftColumn, rightColumn, topRow, origOriginRow, false, options.AllowAggregateFunctions); column != null; column = jumper.MoveNextNonEmptyColumn())
                {
                    while (jumper.MoveNextBlock())
                    {
                        switch (jumper.DataType)
                        {
                            case ColumnData.DataType.Error:
                                if (options.IncludeError)
                                {
                                    // The current column comes from column.ColumnIndex, with + 1
                                    // passed in the same position as in the other walkers.
                                    context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, column.ColumnIndex + 1, jumper.RowIndex - 1, rightColumn, jumper.RowIndex, (CalcError)column._byteHeap.Values[jumper.ArrayIndex]);
                                    if (jumper._isUsedDataBinding)
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    return;
                                }
                                break;
                            case ColumnData.DataType.String:
                            case ColumnData.DataType.SharedString:
                            case ColumnData.DataType.Object:
                                // 文字列
                                if (options.IncludeTextAndLogical)
                                {
                                    // Included text is counted but adds nothing, so it acts as a
                                    // zero in the mean. For example, 4 and one text cell give sumx
                                    // 4 and count 2.
                                    count += jumper.Length;
                                }
                                break;
                            case ColumnData.DataType.Boolean:
                                // TRUEFALSE 
                                if (options.IncludeTextAndLogical)
                                {
                                    // Every included boolean is counted, and each nonzero byte
                                    // adds 1 to both sums, since 1² = 1. For example, TRUE, FALSE,
                                    // TRUE give count +3, sumx +2 and sumx2 +2.
                                    count += jumper.Length;
                                    var booleanValues = column._byteHeap.Values;
                                    for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++)
                                    {
                                        if (booleanValues[index] != 0)
                                        {
                                            sumx += 1.0;
                                            sumx2 += 1.0;
                                        }
                                    }
                                }
                                break;
                            case ColumnData.DataType.Empty:
                                // Empty runs change none of the totals, whatever the options say.
                                break;
                            case ColumnData.DataType.Formula:
                                // 数式
                                var formulaDatas = column._formulaDataHeap.Values;
                                var rowIndex = jumper.RowIndex;
                                var formulaEvaluator = (SpreadEvaluationContext)context;
                                var exprRanges = worksheet._workbookSet._calcEngine._expressionRanges;
                                for (int index = jumper.ArrayIndex, end = index + jumper.Length; index < end; index++, rowIndex++)
                                {
                                    // Aggregateは計算グラフにはないのでValueを見てスキップする
                                    if (options.AllowAggregateFunctions || !exprRanges[formulaDatas[index]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                    {
                                        if (!enableSpilledArray)
                                        {
                                            // Circular and thread-wait results are handled only
                                            // when spilled arrays are disabled, as in the plain
                                            // walker.
                                            switch (formulaDatas[index].EnsureCalculated(formulaEvaluator, column, rowIndex))
                                            {
                                                case 1:
                                                    // 循環参照検出時の戻り用
                                                    if (context._detectingCircularReferences)
                                                    {
                                                        // Here the circular flag is set only when no error
                                                        // has been recorded yet, as in the AddNumbers range
                                                        // walk.
                                                        if (context._calcError == CalcError.Success)
                                                            context._circularDetected = true;
                                                        if (!continueIfCircular)
                                                            goto case 2;
                                                    }
                                                    break;
                                                case 2:
                                                    // マルチスレッド計算で別Threadが同じCellの計算を行っていてWaitで待っていたら
                                                    // 先行していた方がErrorを投げてきた場合
                                                    if (jumper._isUsedDataBinding)
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    return;
                                            }
                                        }
                                        // doubleValue is set only by the cases that end in break.
                                        // Every other case uses continue, so the shared
                                        // accumulation below runs only with an assigned value.
                                        double doubleValue;
                                        switch (formulaDatas[index]._valueType)
                                        {
                                            case FormulaData.ValueType.Date:
                                                doubleValue = CalcHelper.ToNumber(formulaDatas[index].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                                break;
                                            case FormulaData.ValueType.TimeSpan:
                                                doubleValue = CalcHelper.ToNumber(formulaDatas[index].TimeSpan);
                                                break;
                                            case FormulaData.ValueType.Number:
                                                doubleValue = formulaDatas[index].Value;
                                                break;
                                            case FormulaData.ValueType.Zero:
                                                // A Zero result changes neither sum, so only the
                                                // count grows.
                                                count++;
                                                continue;
                                            case FormulaData.ValueType.Error:
                                                if (options.IncludeError)
                                                {
                                                    context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, column.ColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, formulaDatas[index].Error);
                                                    if (jumper._isUsedDataBinding)
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    return;
                                                }
                                                continue;
                                            case FormulaData.ValueType.Text:
                                            case FormulaData.ValueType.EmptyText:
                                                // Text and empty-text results are counted as zeros
                                                // when included.
                                                if (options.IncludeTextAndLogical)
                                                    count++;
                                                continue;
                                            case FormulaData.ValueType.Logical:
                                                if (!options.IncludeTextAndLogical)
                                                    continue;
                                                if (formulaDatas[index].Boolean)
                                                {
                                                    sumx += 1.0;
                                                    sumx2 += 1.0;
                                                }
                                                count++;
                                                continue;
                                            case FormulaData.ValueType.SpilledArray:
                                                // スピルの先頭の取得
                                                var top = formulaDatas[index].ArrayReference.FirstValue;
                                                // Number, date and time span at the top of a spill
                                                // break out to the shared accumulation at the end of
                                                // the loop body.
                                                switch (top._valueType)
                                                {
                                                    case ValueType.Number:
                                                        doubleValue = top._number;
                                                        break;
                                                    case ValueType.Date:
                                                        doubleValue = CalcHelper.ToNumber(top._date, context.Date1904, context.ExcelDateTimeCompatible);
                                                        break;
                                                    case ValueType.TimeSpan:
                                                        doubleValue = CalcHelper.ToNumber(top._timeSpan);
                                                        break;
                                                    case ValueType.Error:
                                                        if (options.IncludeError)
                                                        {
                                                            context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, column.ColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, top._error);
                                                            if (jumper._isUsedDataBinding)
                                                                jumper.ColumnData.ReleaseInternedStrings();
                                                            return;
                                                        }
                                                        continue;
                                                    case ValueType.Boolean:
                                                        // A logical at the top of a spill is counted only
                                                        // when text and logical values are included, like
                                                        // logical formula cells.
                                                        if (!options.IncludeTextAndLogical)
                                                            continue;
                                                        if (top._boolean)
                                                        {
                                                            sumx += 1.0;
                                                            sumx2 += 1.0;
                                                        }
                                                        count++;
                                                        continue;
                                                    // A string at the top of a spill is counted as a
                                                    // zero when text is included.
                                                    case ValueType.String:
                                                        if (options.IncludeTextAndLogical)
                                                            count++;
                                                        continue;
                                                    // Other spill-top kinds add nothing.
                                                    default:
                                                        continue;
                                                }
                                                break;
                                            case FormulaData.ValueType.SpilledArrayError:
                                                if (options.IncludeError)
                                                {
                                                    context.Error = jumper.GetExcelCompatibleError(worksheet, topRow, column.ColumnIndex + 1, rowIndex - 1, rightColumn, rowIndex, CalcError.Spill);
                                                    if (jumper._isUsedDataBinding)
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    return;
                                                }
                                                continue;
                                            // Formula value types not listed leave the totals
                                            // unchanged.
                                            default:
                                                continue;
                                        }

                                        // All numeric cases meet here. For example, 5 adds 5 to
                                        // sumx and 25 to sumx2, and the count grows by one.
                                        sumx += doubleValue;
                                        sumx2 += doubleValue * doubleValue;
                                        count++;
                                        continue;
                                    }
                                }
                                break;
                            default:
                                // The helper receives the context's Excel date-time compatibility
                                // flag and its _date1904 field for converting dates.
                                ColumnDataJumperHelper.CountSumxSumx2(ref jumper, ref sumx, ref sumx2, ref count, context.ExcelDateTimeCompatible, context._date1904);
                                break;
                        }
                    }
                }
                // Band advance works as in the other walkers; leftColumn was never changed, so
                // nothing needs resetting.
                if (options.AllowHidden || !AggregateFunctionExpression.NextVisibleRowRange(out topRow, ref origOriginRow, bottomRow, rowLayout))
                    break;
            }
        }
        /// <summary>
        /// Sums an array constant. Only time span, date and number items are counted. Text, logical
        /// and empty items are ignored whatever the options say, and an error stops the method only
        /// when includeError is set.
        /// </summary>
        private static void CalcSumxSumx2OfArray(this EvaluationContext context,
                                                 ArrayConstants array,
                                                 ref double sumx,
                                                 ref double sumx2,
                                                 ref int count,
                                                 bool includeError)
        {
            var items = array.GetArrayItems();
            // All items returned by GetArrayItems are visited here, whereas the AddNumbers loops
            // stop at array.Length.
            foreach (var item in items)
            {
                switch (item._valueType)
                {
                    case ValueType.TimeSpan:
                        {
                            // A time span is converted with the same CalcHelper.ToNumber overload
                            // the range walkers use.
                            double value = CalcHelper.ToNumber(item._timeSpan);
                            sumx += value;
                            sumx2 += value * value;
                            count++;
                            break;
                        }
                    case ValueType.Date:
                        {
                            // A date uses the context's 1904 and compatibility settings, so it
                            // matches the serials the range walkers produce.
                            double value = CalcHelper.ToNumber(item._date, context.Date1904, context.ExcelDateTimeCompatible);
                            sumx += value;
                            sumx2 += value * value;
                            count++;
                            break;
                        }
                    case ValueType.Number:
                        {
                            double value = item._number;
                            sumx += value;
                            sumx2 += value * value;
                            count++;
                            break;
                        }
                    case ValueType.Error:
                        if (includeError)
                        {
                            // The first error ends the method; totals from earlier items remain.
                            context.Error = item._error;
                            return;
                        }
                        break;
                }
            }
        }
    }
}
