/*
 * Converts the arguments of an aggregate-style FunctionExpression into doubles and hands each one
 * to function.ProcessValue, halting once context.Error is set. Arguments come either from
 * evaluating the function's own sub-expressions (EvaluateArguments) or from values already held by
 * the context (the two ProcessValueRange methods). ProcessArgumentValue and
 * ProcessArgumentValueAll send each argument down a path chosen by its type. The first reads
 * references as typed column blocks through ColumnDataJumper and ProcessDataBlock; the second
 * reads them one cell at a time through ProcessCellRange and ProcessCellValue.
 * GettingNumberOptions, typically built by GetNumberOptions, decides whether errors, logicals,
 * empties and text are counted, skipped or turned into #VALUE!, and context.Error is the shared
 * state every loop checks.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using ValueType = GrapeCity.CalcEngine.ValueType;

/// <summary>
/// Extension helpers on FunctionExpression. The loops break whenever context.Error differs from
/// CalcError.None, so a caller that enters with an error already set gets at most one argument
/// processed.
/// </summary>
internal static class FunctionExpressionExtensions
{
    /// <summary>
    /// Evaluates each argument expression from startIndex to the last one into the single shared
    /// value, then feeds it to ProcessArgumentValue before moving on. Because value is reused,
    /// after return it holds the last argument that was evaluated. rebuild chooses EvaluateRebuild
    /// over EvaluateCore for every argument.
    /// </summary>
    public static void EvaluateArguments(this FunctionExpression function,
        EvaluationContext context, GettingNumberOptions options, int startIndex, Value value, bool rebuild)
    {
        // RequestSingleCellEvaluating is called only while an array formula is being calculated,
        // through short-circuit evaluation. Its result is written back to
        // _isCalculatingSingleCellFormula after the loop, so whatever argument evaluation does to
        // that field does not outlast this call.
        bool isSingleCell = context.IsCalculatingArrayFormula && context.RequestSingleCellEvaluating();
        for (int i = startIndex; i < function.ExpressionCount; i++)
        {
            if (rebuild)
            {
                function.GetExpression(i).EvaluateRebuild(context, value);
            }
            else
            {
                function.GetExpression(i).EvaluateCore(context, value, true);
            }
            // Stops at the first argument that returns false (an error value or a stopping block)
            // or that left context.Error set. For SUM(1, #N/A, 3), the second argument sets the
            // error and the third is never evaluated.
            if (!ProcessArgumentValue(function, context, options, value) || context.Error != CalcError.None)
            {
                break;
            }
        }
        // Restores the flag saved above. Outside array formulas the field is left untouched.
        if (context.IsCalculatingArrayFormula)
        {
            context._isCalculatingSingleCellFormula = isSingleCell;
        }
    }

    /// <summary>
    /// Processes count values already stored on the context at indices startIndex through
    /// startIndex+count-1. With startIndex 2 and count 3, it reads indices 2, 3 and 4; a count of
    /// zero or less processes nothing. References take the cell-by-cell path of
    /// ProcessArgumentValueAll.
    /// </summary>
    internal static void ProcessValueRange(this FunctionExpression function, EvaluationContext context,
        GettingNumberOptions options, int startIndex, int count)
    {
        int i = startIndex;
        int end = startIndex + count;
        while (i < end)
        {
            if (!ProcessArgumentValueAll(function, context, options, context.GetValue(i)) ||
                context.Error != CalcError.None)
            {
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// Same walk over context values as ProcessValueRange, but each value goes through
    /// ProcessArgumentValue, so references are read as column blocks and a block can end the loop
    /// with a stop result.
    /// </summary>
    internal static void ProcessValueRangeChecked(this FunctionExpression function, EvaluationContext context,
        GettingNumberOptions options, int startIndex, int count)
    {
        int i = startIndex;
        int end = startIndex + count;
        while (i < end)
        {
            if (!ProcessArgumentValue(function, context, options, context.GetValue(i)) ||
                context.Error != CalcError.None)
            {
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// Returns false when processing must stop: the argument is an error, or a block inside a
    /// referenced range asked to stop. Otherwise it returns true even if a nested call set
    /// context.Error, which is why every caller also tests context.Error.
    /// </summary>
    internal static bool ProcessArgumentValue(this FunctionExpression function, EvaluationContext context,
        GettingNumberOptions options, Value value)
    {
        switch (function.GetProcessedValueType(value))
        {
            case ValueType.Error:
                // The error argument's own code is copied into the context. This is how an error
                // literal, or an error produced by a nested expression, propagates out of the
                // function.
                context.Error = ((PrimitiveValue)value)._error;
                return false;
            case ValueType.Reference:
            case ValueType.AdjustableReference:
            case ValueType.SpillInternalReference:
                {
                    // A reference without its own source falls back to the context's reference
                    // source. ProcessColumnDataRange returns true on a stop, hence the negation.
                    RangeReference reference = value.GetAccessibleReference(context);
                    return !ProcessColumnDataRange(context, ref options, function,
                        (Worksheet)(value.ReferenceSource ?? context._contextRefSource),
                        reference.Row, reference.Column, reference.Row2,
                        reference.Column2);
                }
            case ValueType.MultiReference:
                {
                    Worksheet worksheet = (Worksheet)(value.ReferenceSource ?? context._contextRefSource);
                    int referenceCount = value.ReferenceCount;
                    // Every area of a multi-area reference is read from the same worksheet, in
                    // order; the first area that stops ends the whole argument with false.
                    for (int i = 0; i < referenceCount; i++)
                    {
                        RangeReference reference = value.GetAccessibleMultiReference(context, i);
                        if (ProcessColumnDataRange(context, ref options, function, worksheet, reference.Row,
                            reference.Column, reference.Row2,
                            reference.Column2))
                        {
                            return false;
                        }
                    }

                    break;
                }
            case ValueType.Reference3D:
                {
                    // The 3D range covers sheet indices from Start3DReferenceIndex to
                    // End3DReferenceIndex inclusive. For example, 2 to 4 visits sheets 2, 3 and 4.
                    // Each sheet gets its own accessible range from GetAccessibleReference3D.
                    int startIndex = value.Start3DReferenceIndex;
                    int endIndex = value.End3DReferenceIndex;
                    for (int j = startIndex; j <= endIndex; j++)
                    {
                        Worksheet worksheet = (Worksheet)context.GetReferenceSource(j);
                        RangeReference reference =
                            value.GetAccessibleReference3D(context, worksheet);
                        if (ProcessColumnDataRange(context, ref options, function, worksheet, reference.Row,
                            reference.Column, reference.Row2, reference.Column2))
                        {
                            return false;
                        }
                    }

                    break;
                }
            case ValueType.ValuesArray:
                // Array constants are not filtered by options. ProcessArrayConstants asks the
                // function what it accepts, and any error it sets is seen by the caller through
                // context.Error.
                ProcessArrayConstants(context, function, value.GetValuesArray());
                break;
            // Logical and other scalar values take the same route, converted with
            // PrimitiveValue.GetNumber and passed to ProcessValue.
            case ValueType.Boolean:
                function.ProcessValue(context, ((PrimitiveValue)value).GetNumber(context, true));
                break;
            default:
                function.ProcessValue(context, ((PrimitiveValue)value).GetNumber(context, true));
                break;
        }

        return true;
    }

    /// <summary>
    /// Same dispatch as ProcessArgumentValue, except that references are read cell by cell through
    /// ProcessCellRange, which has no stop result. Only an error argument makes this return false;
    /// a range that sets context.Error still returns true, and the caller's check of context.Error
    /// ends the loop.
    /// </summary>
    internal static bool ProcessArgumentValueAll(FunctionExpression function, EvaluationContext context,
        GettingNumberOptions options, Value value)
    {
        switch (function.GetProcessedValueType(value))
        {
            case ValueType.Error:
                context.Error = ((PrimitiveValue)value)._error;
                return false;
            case ValueType.Reference:
            case ValueType.AdjustableReference:
            case ValueType.SpillInternalReference:
                {
                    RangeReference reference = value.GetAccessibleReference(context);
                    // Every cell of the range is visited even after one of them sets
                    // context.Error, because ProcessCellRange does not check it between cells.
                    ProcessCellRange(context, ref options, function,
                        (Worksheet)(value.ReferenceSource ?? context._contextRefSource),
                        reference.Row, reference.Column, reference.Row2,
                        reference.Column2);
                    break;
                }
            case ValueType.MultiReference:
                {
                    Worksheet worksheet = (Worksheet)(value.ReferenceSource ?? context._contextRefSource);
                    int referenceCount = value.ReferenceCount;
                    for (int i = 0; i < referenceCount; i++)
                    {
                        RangeReference reference = value.GetAccessibleMultiReference(context, i);
                        ProcessCellRange(context, ref options, function, worksheet, reference.Row, reference.Column,
                            reference.Row2, reference.Column2);
                    }

                    break;
                }
            case ValueType.Reference3D:
                {
                    int startIndex = value.Start3DReferenceIndex;
                    int endIndex = value.End3DReferenceIndex;
                    for (int j = startIndex; j <= endIndex; j++)
                    {
                        Worksheet worksheet = (Worksheet)context.GetReferenceSource(j);
                        RangeReference reference =
                            value.GetAccessibleReference3D(context, worksheet);
                        ProcessCellRange(context, ref options, function, worksheet, reference.Row, reference.Column,
                            reference.Row2, reference.Column2);
                    }

                    break;
                }
            case ValueType.ValuesArray:
                ProcessArrayConstants(context, function, value.GetValuesArray());
                break;
            case ValueType.Boolean:
                function.ProcessValue(context, ((PrimitiveValue)value).GetNumber(context, true));
                break;
            default:
                function.ProcessValue(context, ((PrimitiveValue)value).GetNumber(context, true));
                break;
        }

        return true;
    }

    /// <summary>
    /// Walks the columns from column to column2 that the jumper yields, and within each column the
    /// typed blocks covering rows row to row2. Returns true as soon as ProcessDataBlock asks to
    /// stop, and false when every block has been consumed.
    /// </summary>
    private static bool ProcessColumnDataRange(EvaluationContext context, ref GettingNumberOptions options,
        FunctionExpression function, Worksheet worksheet, int row, int column, int row2, int column2)
    {
        ColumnDataJumper jumper = default(ColumnDataJumper);
        // Init yields the first column to scan, or null when there is none, in which case nothing
        // is processed and the method returns false.
        for (ColumnData columnData = jumper.Init(worksheet, column, column2, row, row2, false, true);
             columnData != null;
             columnData = jumper.MoveNextNonEmptyColumn())
        {
            while (jumper.MoveNextBlock())
            {
                if (!ProcessDataBlock(context, ref options, function, ref jumper))
                {
                    // The block finished without a stop, so the scan moves to the next block in
                    // this column.
                    continue;
                }

                // On the stop path, interned strings held by a data-bound column are released
                // before leaving the loop early.
                if (jumper._isUsedDataBinding)
                {
                    jumper.ColumnData.ReleaseInternedStrings();
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads every cell of the rectangle in row-major order into one reusable value and sends it to
    /// ProcessCellValue. For A1:B2 the order is (1,1), (1,2), (2,1), (2,2). The context must be a
    /// SpreadEvaluationContext, otherwise the cast throws InvalidCastException.
    /// </summary>
    private static void ProcessCellRange(EvaluationContext context, ref GettingNumberOptions options,
        FunctionExpression function, Worksheet worksheet, int row, int column, int row2, int column2)
    {
        GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext spreadContext =
            (GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context;
        // Pairs with DeallocValue at the end. The same value object is overwritten by each
        // GetValue call, so ProcessCellValue must not keep it.
        Value value = spreadContext.AllocValue();
        while (row <= row2)
        {
            for (int i = column; i <= column2; i++)
            {
                worksheet.GetValue(spreadContext, row, i, (PrimitiveValue)value, false);
                ProcessCellValue(context, ref options, function, value);
            }

            row++;
        }

        spreadContext.DeallocValue();
    }

    /// <summary>
    /// Handles one typed run from the jumper, meaning heap indices ArrayIndex through
    /// ArrayIndex+Length-1 of the heap for that data type. With ArrayIndex 10 and Length 3, it
    /// reads indices 10, 11 and 12. Returns true to stop the whole argument, nearly always after
    /// setting context.Error, and false to continue.
    /// </summary>
    private static bool ProcessDataBlock(EvaluationContext context, ref GettingNumberOptions options,
        FunctionExpression function, ref ColumnDataJumper jumper)
    {
        ColumnData columnData = jumper.ColumnData;
        int i = jumper.ArrayIndex;
        int end = i + jumper.Length;
        switch (jumper.DataType)
        {
            // With IncludeError, the code stored at the block's first index becomes context.Error,
            // but the method still returns false and scanning continues. With ThrowError only, the
            // result is #VALUE! and a stop. With neither flag, the block is skipped.
            case ColumnData.DataType.Error:
                if (options.IncludeError)
                {
                    context.Error = (CalcError)columnData._byteHeap.Values[jumper.ArrayIndex];
                }
                else if (options.ThrowError)
                {
                    context.Error = CalcError.Value;
                    return true;
                }

                break;
            // Logical cells count only when both IncludeTextAndLogical and AllowLogical are set: a
            // nonzero byte becomes 1 and zero becomes 0. Without IncludeTextAndLogical the block
            // is skipped silently.
            case ColumnData.DataType.Boolean:
                if (options.IncludeTextAndLogical)
                {
                    if (options.AllowLogical)
                    {
                        byte[] booleans = columnData._byteHeap.Values;
                        for (; i < end; i++)
                        {
                            double value = booleans[i] != 0 ? 1 : 0;
                            function.ProcessValue(context, value);
                        }
                    }
                    else if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return true;
                    }
                }

                break;
            case ColumnData.DataType.Empty:
                // Empty runs are skipped unless IncludeEmpty is set. If AllowEmpty is off and
                // ThrowError is on, they stop the argument with #VALUE!.
                if (options.IncludeEmpty)
                {
                    if (options.AllowEmpty)
                    {
                        // An empty block adds 0.0 for each cell, as ProcessCellValue does for each
                        // empty cell it visits.
                        for (; i < end; i++)
                        {
                            function.ProcessValue(context, 0.0);
                        }
                    }
                    else if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return true;
                    }
                }

                break;
            // Signed bytes share the byte heap and are reinterpreted by the cast, so a stored 255
            // is processed as -1.
            case ColumnData.DataType.SByte:
                {
                    byte[] sbytes = columnData._byteHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, (sbyte)sbytes[i]);
                    }

                    break;
                }
            // Unsigned bytes are passed as stored, so 255 stays 255.
            case ColumnData.DataType.Byte:
                {
                    byte[] bytes = columnData._byteHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, bytes[i]);
                    }

                    break;
                }
            case ColumnData.DataType.Int16:
                {
                    short[] shorts = columnData._shortHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, shorts[i]);
                    }

                    break;
                }
            // Unsigned 16-bit values share the short heap; the ushort cast turns a stored -1 into
            // 65535.
            case ColumnData.DataType.UInt16:
                {
                    short[] ushorts = columnData._shortHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, (ushort)ushorts[i]);
                    }

                    break;
                }
            case ColumnData.DataType.Int32:
                {
                    int[] ints = columnData._intHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, ints[i]);
                    }

                    break;
                }
            // Unsigned 32-bit values share the int heap; the uint cast turns a stored -1 into
            // 4294967295.
            case ColumnData.DataType.UInt32:
                {
                    int[] uints = columnData._intHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, (uint)uints[i]);
                    }

                    break;
                }
            // 64-bit, single and other wide arrays come from the jumper rather than a heap field.
            // Converting a long to double loses precision above 2^53 in magnitude.
            case ColumnData.DataType.Int64:
                {
                    long[] int64Array = jumper.GetInt64Array();
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, int64Array[i]);
                    }

                    break;
                }
            case ColumnData.DataType.UInt64:
                {
                    ulong[] uint64Array = jumper.GetUInt64Array();
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, uint64Array[i]);
                    }

                    break;
                }
            case ColumnData.DataType.Single:
                {
                    float[] floatArray = jumper.GetFloatArray();
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, floatArray[i]);
                    }

                    break;
                }
            case ColumnData.DataType.Double:
                {
                    double[] doubles = columnData._doubleHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, doubles[i]);
                    }

                    break;
                }
            // Decimals are converted explicitly to double before processing.
            case ColumnData.DataType.Decimal:
                {
                    decimal[] decimals = columnData._decimalHeap.Values;
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, (double)decimals[i]);
                    }

                    break;
                }
            // Dates are stored as DateTime.ToBinary values and decoded with FromBinary. The 1904
            // and compatibility flags are read once before the loop and applied to every cell when
            // converting to a serial number.
            case ColumnData.DataType.DateTime:
                {
                    bool excelDateTimeCompatible = context.ExcelDateTimeCompatible;
                    bool date1904 = context._date1904;
                    long[] dateTicks = jumper.GetInt64Array();
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context,
                            CalcHelper.ToNumber(DateTime.FromBinary(dateTicks[i]), date1904,
                                excelDateTimeCompatible));
                    }

                    break;
                }
            // Formula cells are handled one at a time. row advances together with i because
            // EnsureCalculated needs the sheet row of each cell, and both branches below step the
            // two together.
            case ColumnData.DataType.Formula:
                {
                    ExpressionRange[] expressionRanges = columnData._worksheet._workbookSet._calcEngine
                        ._expressionRanges;
                    FormulaData[] formulas = columnData._formulaDataHeap.Values;
                    int row = jumper.RowIndex;
                    GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext spreadContext =
                        (GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context;
                    while (i < end)
                    {
                        // When aggregate functions are not allowed, a formula whose expression
                        // contains one is skipped without being calculated. Its expression is
                        // found through the calc engine's expression ranges by _exprRangeIndex.
                        if (!options.AllowAggregateFunctions &&
                            expressionRanges[formulas[i]._exprRangeIndex].Expression
                                .ContainsAggregateFunction())
                        {
                            i++;
                            row++;
                        }
                        else
                        {
                            // Result 1 only marks a circular reference while detection is active,
                            // and the cell's value is still read. Result 2 stops the argument,
                            // first releasing interned strings if the column is data-bound. Any
                            // other result falls through to reading the cached value.
                            switch (formulas[i].EnsureCalculated(spreadContext, columnData, row))
                            {
                                case 1:
                                    if (context._detectingCircularReferences)
                                    {
                                        context._circularDetected = true;
                                    }

                                    break;
                                case 2:
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }

                                    return true;
                            }

                            // Converts the formula's cached result into a number according to its
                            // stored value type.
                            switch (formulas[i]._valueType)
                            {
                                case FormulaData.ValueType.Date:
                                    function.ProcessValue(context,
                                        CalcHelper.ToNumber(formulas[i].Date, context.Date1904,
                                            context.ExcelDateTimeCompatible));
                                    break;
                                case FormulaData.ValueType.TimeSpan:
                                    function.ProcessValue(context, CalcHelper.ToNumber(formulas[i].TimeSpan));
                                    break;
                                case FormulaData.ValueType.Number:
                                    function.ProcessValue(context, formulas[i].Value);
                                    break;
                                // An error result stops the argument with that same error code.
                                case FormulaData.ValueType.Error:
                                    context.Error = formulas[i].Error;
                                    return true;
                                // An empty text result gives #VALUE! and a stop when either
                                // AllowText or ThrowError is set; otherwise it is skipped.
                                case FormulaData.ValueType.EmptyText:
                                    if (options.AllowText)
                                    {
                                        context.Error = CalcError.Value;
                                        return true;
                                    }

                                    if (options.ThrowError)
                                    {
                                        context.Error = CalcError.Value;
                                        return true;
                                    }

                                    break;
                                // Text must parse as a number when AllowText is set, otherwise the
                                // result is #VALUE!. Unlike plain string cells, there is no
                                // fallback to parsing it as a date.
                                case FormulaData.ValueType.Text:
                                    {
                                        string text = formulas[i].TextValue;
                                        if (options.AllowText)
                                        {
                                            double number = 0.0;
                                            if (context.TryConvertToDouble(text, ref number))
                                            {
                                                function.ProcessValue(context, number);
                                            }
                                            else
                                            {
                                                context.Error = CalcError.Value;
                                                return true;
                                            }
                                        }
                                        else if (options.ThrowError)
                                        {
                                            context.Error = CalcError.Value;
                                            return true;
                                        }

                                        break;
                                    }
                                // A logical formula result never adds a value. It either stops
                                // with #VALUE! or, when AllowLogical is set and ThrowError is not,
                                // is skipped.
                                case FormulaData.ValueType.Logical:
                                    if (!options.AllowLogical)
                                    {
                                        context.Error = CalcError.Value;
                                        return true;
                                    }

                                    if (options.ThrowError)
                                    {
                                        context.Error = CalcError.Value;
                                        return true;
                                    }

                                    break;
                                case FormulaData.ValueType.Zero:
                                    function.ProcessValue(context, 0.0);
                                    break;
                                // Only FirstValue of the spilled array is examined, so each
                                // formula cell contributes at most one value. Spilled types not
                                // listed below add nothing.
                                case FormulaData.ValueType.SpilledArray:
                                    {
                                        ref CellValue spilled = ref formulas[i].ArrayReference.FirstValue;
                                        switch (spilled._valueType)
                                        {
                                            case ValueType.Boolean:
                                                if (!options.AllowLogical)
                                                {
                                                    context.Error = CalcError.Value;
                                                    return true;
                                                }

                                                if (options.ThrowError)
                                                {
                                                    context.Error = CalcError.Value;
                                                    return true;
                                                }

                                                break;
                                            case ValueType.Error:
                                                context.Error = spilled.Error;
                                                return true;
                                            case ValueType.Reference:
                                                context.Error = CalcError.Value;
                                                return true;
                                            case ValueType.Text:
                                                {
                                                    string text = spilled.Text;
                                                    if (options.AllowText)
                                                    {
                                                        double number = 0.0;
                                                        if (context.TryConvertToDouble(text, ref number))
                                                        {
                                                            function.ProcessValue(context, number);
                                                        }
                                                        else
                                                        {
                                                            context.Error = CalcError.Value;
                                                            return true;
                                                        }
                                                    }
                                                    else if (options.ThrowError)
                                                    {
                                                        context.Error = CalcError.Value;
                                                        return true;
                                                    }

                                                    break;
                                                }
                                            case ValueType.Number:
                                                function.ProcessValue(context, spilled.Number);
                                                break;
                                            case ValueType.DateTime:
                                                function.ProcessValue(context,
                                                    CalcHelper.ToNumber(spilled.DateTime, context.Date1904,
                                                        context.ExcelDateTimeCompatible));
                                                break;
                                            case ValueType.TimeSpan:
                                                function.ProcessValue(context, CalcHelper.ToNumber(spilled.TimeSpan));
                                                break;
                                        }

                                        break;
                                    }
                            }

                            i++;
                            row++;
                        }
                    }

                    break;
                }
            // Time spans are stored as tick counts and converted by
            // SpreadsheetHelper.ToTimeSpanNumber.
            case ColumnData.DataType.TimeSpan:
                {
                    long[] timeSpanTicks = jumper.GetInt64Array();
                    for (; i < end; i++)
                    {
                        function.ProcessValue(context, SpreadsheetHelper.ToTimeSpanNumber(timeSpanTicks[i]));
                    }

                    break;
                }
            // Character cells are considered only when both IncludeTextAndLogical and AllowText
            // are set. With AllowText off and ThrowError on, they stop the argument with #VALUE!.
            case ColumnData.DataType.Char:
                if (options.IncludeTextAndLogical)
                {
                    if (options.AllowText)
                    {
                        short[] chars = columnData._shortHeap.Values;
                        for (; i < end; i++)
                        {
                            // Char cells are stored in the short heap. Only the digits '0'..'9'
                            // pass, and each is mapped to ch - '0', so '0' gives 0 and '9' gives
                            // 9. Any other character stops with #VALUE!.
                            char ch = (char)chars[i];
                            if (ch is >= '0' and <= '9')
                            {
                                function.ProcessValue(context, ch - '0');
                                continue;
                            }

                            context.Error = CalcError.Value;
                            return true;
                        }
                    }
                    else if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return true;
                    }
                }

                break;
            // Each int in the block indexes the workbook's shared strings. A non-negative index
            // reads plain string storage; a negative one is complemented to index rich text
            // storage, so -1 reads entry 0 and -5 reads entry 4. The text is tried as a number,
            // then as a date/time, and stops with #VALUE! if neither parse works.
            case ColumnData.DataType.String:
                if (options.IncludeTextAndLogical)
                {
                    if (options.AllowText)
                    {
                        while (i < end)
                        {
                            string text;
                            int stringIndex = columnData._intHeap.Values[i];
                            if (stringIndex >= 0)
                            {
                                text = columnData._worksheet._workbook._sharedStrings._stringStorage
                                    .Get(stringIndex);
                            }
                            else
                            {
                                text = columnData._worksheet._workbook._sharedStrings._richTextStorage
                                    .Get(~stringIndex).Text;
                            }

                            double number = 0.0;
                            if (context.TryConvertToDouble(text, ref number))
                            {
                                function.ProcessValue(context, number);
                            }
                            else if (context.TryConvertToDateTime(text, ref number))
                            {
                                function.ProcessValue(context, number);
                            }
                            else
                            {
                                context.Error = CalcError.Value;
                                return true;
                            }

                            i++;
                        }
                    }
                    else if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return true;
                    }
                }

                break;
        }

        // The block was consumed, or skipped under the options, and the scan may continue.
        return false;
    }

    /// <summary>
    /// Per-cell counterpart of ProcessDataBlock with the same option rules, but it returns nothing:
    /// a failure only sets context.Error. An error cell with IncludeError copies that cell's own
    /// code into the context.
    /// </summary>
    private static void ProcessCellValue(EvaluationContext context, ref GettingNumberOptions options,
        FunctionExpression function, Value value)
    {
        // GetValue in ProcessCellRange wrote into this value as a PrimitiveValue, so the cast
        // matches how it was filled.
        switch (((PrimitiveValue)value)._valueType)
        {
            case ValueType.Error:
                if (options.IncludeError)
                {
                    context.Error = ((PrimitiveValue)value)._error;
                    return;
                }

                if (options.ThrowError)
                {
                    context.Error = CalcError.Value;
                    return;
                }

                break;
            case ValueType.Boolean:
                if (options.IncludeTextAndLogical)
                {
                    if (options.AllowLogical)
                    {
                        function.ProcessValue(context, ((PrimitiveValue)value)._boolean ? 1 : 0);
                        return;
                    }

                    if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                }

                break;
            case ValueType.Empty:
                if (options.IncludeEmpty)
                {
                    if (options.AllowEmpty)
                    {
                        function.ProcessValue(context, 0.0);
                        return;
                    }

                    if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                }

                break;
            // Numbers, dates and time spans are counted whatever the options say.
            case ValueType.Number:
                function.ProcessValue(context, ((PrimitiveValue)value)._number);
                return;
            case ValueType.DateTime:
                function.ProcessValue(context,
                    CalcHelper.ToNumber(((PrimitiveValue)value)._date, context.Date1904,
                        context.ExcelDateTimeCompatible));
                return;
            case ValueType.TimeSpan:
                function.ProcessValue(context, CalcHelper.ToNumber(((PrimitiveValue)value)._timeSpan));
                return;
            // Text is counted only when both IncludeTextAndLogical and AllowText are set; it is
            // parsed as a number first, then as a date/time, and otherwise gives #VALUE!.
            case ValueType.Text:
                if (options.IncludeTextAndLogical)
                {
                    if (options.AllowText)
                    {
                        double number = 0.0;
                        if (context.TryConvertToDouble(((PrimitiveValue)value)._text, ref number))
                        {
                            function.ProcessValue(context, number);
                            return;
                        }

                        if (context.TryConvertToDateTime(((PrimitiveValue)value)._text, ref number))
                        {
                            function.ProcessValue(context, number);
                            return;
                        }

                        context.Error = CalcError.Value;
                        return;
                    }

                    if (options.ThrowError)
                    {
                        context.Error = CalcError.Value;
                        return;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Processes the items of an array constant in order and stops at the first error. Filtering
    /// here comes from the function's IsValueTypeAccepted checks, not from GettingNumberOptions.
    /// Item types without a case, such as empty, are ignored.
    /// </summary>
    private static void ProcessArrayConstants(EvaluationContext context, FunctionExpression function,
        ArrayConstants array)
    {
        CellValue[] arrayItems = array.GetArrayItems();
        for (int i = 0; i < array.Length; i++)
        {
            switch (arrayItems[i]._valueType)
            {
                case ValueType.Error:
                    context.Error = arrayItems[i]._error;
                    return;
                case ValueType.DateTime:
                    function.ProcessValue(context,
                        CalcHelper.ToNumber(arrayItems[i]._date, context.Date1904, context.ExcelDateTimeCompatible));
                    break;
                case ValueType.TimeSpan:
                    function.ProcessValue(context, CalcHelper.ToNumber(arrayItems[i]._timeSpan));
                    break;
                case ValueType.Number:
                    function.ProcessValue(context, arrayItems[i]._number);
                    break;
                case ValueType.Text:
                    // Accepted text is parsed as a number; text that does not parse is skipped
                    // when IsNaNTextAccepted is true, and otherwise gives #VALUE!. If text is not
                    // accepted at all, the function's unaccepted-type error is raised, or the item
                    // is skipped when that error is None.
                    if (function.IsValueTypeAccepted(ValueType.Text))
                    {
                        double number = 0.0;
                        if (context.TryConvertToDouble(arrayItems[i]._text, ref number))
                        {
                            function.ProcessValue(context, number);
                        }
                        else if (!function.IsNaNTextAccepted())
                        {
                            context.Error = CalcError.Value;
                            return;
                        }
                    }
                    else
                    {
                        CalcError unacceptedValueTypeError = function.GetUnacceptedValueTypeError(ValueType.Text);
                        if (unacceptedValueTypeError != CalcError.None)
                        {
                            context.Error = unacceptedValueTypeError;
                            return;
                        }
                    }

                    break;
                case ValueType.Boolean:
                    // Logical items are never added as numbers. They either raise the function's
                    // unaccepted-type error or are skipped.
                    if (!function.IsValueTypeAccepted(ValueType.Boolean))
                    {
                        CalcError unacceptedValueTypeError = function.GetUnacceptedValueTypeError(ValueType.Boolean);
                        if (unacceptedValueTypeError != CalcError.None)
                        {
                            context.Error = unacceptedValueTypeError;
                            return;
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Starts from AggregateFunctionExpression.AllowAllData and clears a flag for each value type
    /// the function does not accept. IncludeTextAndLogical, IncludeEmpty, ThrowError and
    /// AllowAggregateFunctions keep the values they have in AllowAllData. For a function that
    /// accepts only numbers, AllowLogical, AllowText, IncludeError and AllowEmpty all end up false.
    /// </summary>
    public static GettingNumberOptions GetNumberOptions(this FunctionExpression function)
    {
        GettingNumberOptions result =
            GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.AllowAllData;
        if (!function.IsValueTypeAccepted(ValueType.Boolean))
        {
            result.AllowLogical = false;
        }

        if (!function.IsValueTypeAccepted(ValueType.Text))
        {
            result.AllowText = false;
        }

        if (!function.IsValueTypeAccepted(ValueType.Error))
        {
            // With IncludeError cleared, error cells no longer set their own code: they either
            // give #VALUE! under ThrowError or are skipped.
            result.IncludeError = false;
        }

        if (!function.IsValueTypeAccepted(ValueType.Empty))
        {
            result.AllowEmpty = false;
        }

        return result;
    }
}
