/// <summary>
/// Turns formula arguments into numbers for aggregate functions. It does so in one of two ways: by
/// appending to the context's shared double array, or by adding to a running sum, sum of squares
/// and count. Entry points evaluate or fetch each argument, apply the reference-only rule, and pass
/// each value to a switch on its type. Scalars are converted directly, constant arrays are walked
/// item by item, and references are resolved to rectangles. Private range scanners read those
/// rectangles through a ColumnDataJumper in row segments, then by column and by run of cells of one
/// storage type. Failures are reported only by setting context.Error, and the argument loops stop
/// once an error is set.
/// </summary>
internal static class AggregateArgumentExtensions
{
    /// <summary>
    /// Appends the numbers of one argument to context._doubleArray, choosing the path by the
    /// value's type tag. Nothing is returned, and a rejected value shows up only as context.Error.
    /// Types without a case add nothing. For direct scalars, the options decide: an empty argument
    /// is an error under DirectEmptyAsError, a 0 under AllowEmpty, and otherwise skipped. A direct
    /// logical or text argument is rejected under DirectTextAndLogicalAsError and otherwise
    /// converted. Cells inside ranges follow the separate Include options applied by
    /// AddRangeNumbers.
    /// </summary>
    public static void CollectValueNumbers(this GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value value, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        // Working variables used by the reference and array cases; each case assigns them before
        // reading them.
        GrapeCity.CalcEngine.RangeReference reference = default;
        GrapeCity.CalcEngine.ArrayConstants valuesArray = default;
        GrapeCity.CalcEngine.CellValue[] items = default;
        switch (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType)
        {
            case GrapeCity.CalcEngine.ValueType.Empty:
                // DirectEmptyAsError is tested first. So when it and AllowEmpty are both set, an
                // empty argument becomes #VALUE! rather than a 0. With neither set, the empty
                // argument adds nothing.
                if (options.DirectEmptyAsError)
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                else if (options.AllowEmpty)
                {
                    context._doubleArray.AddValue(0.0);
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Error:
                // An error argument is passed through as it is, and nothing is appended for it.
                context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)value)._error;
                break;
            case GrapeCity.CalcEngine.ValueType.Boolean:
            case GrapeCity.CalcEngine.ValueType.Text:
                // Logicals and text given directly are converted by GetNumber with its flag set to
                // true, unless DirectTextAndLogicalAsError rejects them with #VALUE!. Logicals and
                // text found in ranges or arrays follow IncludeTextAndLogical instead, so the same
                // content can be treated differently depending on how it reaches the function.
                if (options.DirectTextAndLogicalAsError)
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                else
                {
                    context._doubleArray.AddValue(((GrapeCity.CalcEngine.PrimitiveValue)value).GetNumber(context, true));
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Number:
                context._doubleArray.AddValue(((GrapeCity.CalcEngine.PrimitiveValue)value)._number);
                break;
            case GrapeCity.CalcEngine.ValueType.Date:
                // Dates become serial numbers through CalcHelper.ToNumber. It is given the
                // context's Date1904 and ExcelDateTimeCompatible settings, so the same date can
                // yield different numbers under different workbook date settings.
                context._doubleArray.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(((GrapeCity.CalcEngine.PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible));
                break;
            case GrapeCity.CalcEngine.ValueType.Reference:
            case GrapeCity.CalcEngine.ValueType.AdjustableReference:
            case GrapeCity.CalcEngine.ValueType.NamedReference:
                // One rectangle: GetAccessibleReference supplies the bounds. The sheet is the
                // value's own ReferenceSource or, when that is null, the context's current source.
                // The cast requires that source to be a WorksheetBase.
                reference = value.GetAccessibleReference(context);
                AddRangeNumbers(ref context._doubleArray, context, (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                break;
            case GrapeCity.CalcEngine.ValueType.MultipleReference:
                // Several areas are accepted only under AllowMultiReference; otherwise the whole
                // argument is #VALUE! and no area is read. Every area is read from the one sheet
                // resolved here and appended in order to the same array.
                if (options.AllowMultiReference)
                {
                    GrapeCity.Spreadsheet.WorksheetBase sheet = (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource);
                    int index = 0, count = value.ReferenceCount;
                    for (; index < count; index++)
                    {
                        reference = value.GetAccessibleMultiReference(context, index);
                        AddRangeNumbers(ref context._doubleArray, context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Reference3D:
                {
                    // Both sheet indexes are inclusive, so a reference over sheets 2 through 4
                    // reads three sheets. Each sheet is resolved through
                    // context.GetReferenceSource and gets its own bounds from
                    // GetAccessibleReference3D, since a 3D reference can resolve differently per
                    // sheet.
                    int sheetIndex = value.Start3DReferenceIndex, lastSheetIndex = value.End3DReferenceIndex;
                    for (; sheetIndex <= lastSheetIndex; sheetIndex++)
                    {
                        GrapeCity.Spreadsheet.WorksheetBase sheet = (GrapeCity.Spreadsheet.WorksheetBase)context.GetReferenceSource(sheetIndex);
                        reference = value.GetAccessibleReference3D(context, (GrapeCity.CalcEngine.IReferenceSource)sheet);
                        AddRangeNumbers(ref context._doubleArray, context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                }
                break;
            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                // Time spans use the ToNumber overload that takes no date-system flags.
                context._doubleArray.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(((GrapeCity.CalcEngine.PrimitiveValue)value)._timeSpan));
                break;
            case GrapeCity.CalcEngine.ValueType.ValuesArray:
                // A constant array is read from GetArrayItems, with valuesArray.Length as the
                // number of items visited.
                valuesArray = value.GetValuesArray();
                items = valuesArray.GetArrayItems();
                {
                    int itemIndex = 0, itemCount = valuesArray.Length;
                    for (; itemIndex < itemCount; itemIndex++)
                    {
                        switch (items[itemIndex]._valueType)
                        {
                            case GrapeCity.CalcEngine.ValueType.Error:
                                // Under IncludeError, an error item ends the whole call at once.
                                // Without it the item is skipped silently and later items are
                                // still read.
                                if (options.IncludeError)
                                {
                                    context.Error = items[itemIndex]._error;
                                    return;
                                }
                                break;
                            case GrapeCity.CalcEngine.ValueType.Number:
                                // Number, date and time-span items are appended exactly as the
                                // matching direct scalars are.
                                context._doubleArray.AddValue(items[itemIndex]._number);
                                break;
                            case GrapeCity.CalcEngine.ValueType.Date:
                                context._doubleArray.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(items[itemIndex]._date, context.Date1904, context.ExcelDateTimeCompatible));
                                break;
                            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                context._doubleArray.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(items[itemIndex]._timeSpan));
                                break;
                            case GrapeCity.CalcEngine.ValueType.Boolean:
                            case GrapeCity.CalcEngine.ValueType.Text:
                                // Logical and text items never add a number here, even under
                                // IncludeTextAndLogical. When IncludeTextAndLogical is off and
                                // UnacceptedValuesArrayError is not None, that error is set on the
                                // context. The loop keeps going, so later numeric items are still
                                // appended after it.
                                if (!options.IncludeTextAndLogical && options.UnacceptedValuesArrayError != GrapeCity.CalcEngine.CalcError.None)
                                {
                                    context.Error = options.UnacceptedValuesArrayError;
                                }
                                break;
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Same dispatch as CollectValueNumbers, case for case. Every single number goes through the
    /// one-argument AddRepeatedValue instead of AddValue, and ranges go through
    /// AddRangeNumbersRepeated, which has its own single-cell and formula rules. The two methods
    /// must keep matching option handling when either is changed.
    /// </summary>
    public static void CollectValueNumbersRepeated(this GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value value, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        GrapeCity.CalcEngine.RangeReference reference = default;
        GrapeCity.CalcEngine.ArrayConstants valuesArray = default;
        GrapeCity.CalcEngine.CellValue[] items = default;
        switch (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType)
        {
            case GrapeCity.CalcEngine.ValueType.Empty:
                if (options.DirectEmptyAsError)
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                else if (options.AllowEmpty)
                {
                    context._doubleArray.AddRepeatedValue(0.0);
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Error:
                context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)value)._error;
                break;
            case GrapeCity.CalcEngine.ValueType.Boolean:
            case GrapeCity.CalcEngine.ValueType.Text:
                if (options.DirectTextAndLogicalAsError)
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                else
                {
                    // Direct logicals and text are converted by GetNumber exactly as in
                    // CollectValueNumbers, only appended through AddRepeatedValue.
                    context._doubleArray.AddRepeatedValue(((GrapeCity.CalcEngine.PrimitiveValue)value).GetNumber(context, true));
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Number:
                context._doubleArray.AddRepeatedValue(((GrapeCity.CalcEngine.PrimitiveValue)value)._number);
                break;
            case GrapeCity.CalcEngine.ValueType.Date:
                context._doubleArray.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(((GrapeCity.CalcEngine.PrimitiveValue)value)._date, context.Date1904, context.ExcelDateTimeCompatible));
                break;
            case GrapeCity.CalcEngine.ValueType.Reference:
            case GrapeCity.CalcEngine.ValueType.AdjustableReference:
            case GrapeCity.CalcEngine.ValueType.NamedReference:
                reference = value.GetAccessibleReference(context);
                // References use the repeated range scanner, so a one-cell reference can reach the
                // ProcessSingleCellAsDirectValue rule there.
                AddRangeNumbersRepeated(ref context._doubleArray, context, (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                break;
            case GrapeCity.CalcEngine.ValueType.MultipleReference:
                if (options.AllowMultiReference)
                {
                    GrapeCity.Spreadsheet.WorksheetBase sheet = (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource);
                    int index = 0, count = value.ReferenceCount;
                    for (; index < count; index++)
                    {
                        reference = value.GetAccessibleMultiReference(context, index);
                        // Each area is scanned on its own. The single-cell rule in
                        // AddRangeNumbersRepeated looks only at the bounds of the area passed, not
                        // at the multiple reference as a whole.
                        AddRangeNumbersRepeated(ref context._doubleArray, context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Reference3D:
                {
                    // Same inclusive sheet span as in CollectValueNumbers. Each sheet gets its own
                    // bounds and its own call to AddRangeNumbersRepeated.
                    int sheetIndex = value.Start3DReferenceIndex, lastSheetIndex = value.End3DReferenceIndex;
                    for (; sheetIndex <= lastSheetIndex; sheetIndex++)
                    {
                        GrapeCity.Spreadsheet.WorksheetBase sheet = (GrapeCity.Spreadsheet.WorksheetBase)context.GetReferenceSource(sheetIndex);
                        reference = value.GetAccessibleReference3D(context, (GrapeCity.CalcEngine.IReferenceSource)sheet);
                        AddRangeNumbersRepeated(ref context._doubleArray, context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref options);
                    }
                }
                break;
            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                context._doubleArray.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(((GrapeCity.CalcEngine.PrimitiveValue)value)._timeSpan));
                break;
            case GrapeCity.CalcEngine.ValueType.ValuesArray:
                // Array items follow the same error, number and text rules as in
                // CollectValueNumbers; only the append call differs.
                valuesArray = value.GetValuesArray();
                items = valuesArray.GetArrayItems();
                {
                    int itemIndex = 0, itemCount = valuesArray.Length;
                    for (; itemIndex < itemCount; itemIndex++)
                    {
                        switch (items[itemIndex]._valueType)
                        {
                            case GrapeCity.CalcEngine.ValueType.Error:
                                if (options.IncludeError)
                                {
                                    context.Error = items[itemIndex]._error;
                                    return;
                                }
                                break;
                            case GrapeCity.CalcEngine.ValueType.Number:
                                context._doubleArray.AddRepeatedValue(items[itemIndex]._number);
                                break;
                            case GrapeCity.CalcEngine.ValueType.Date:
                                context._doubleArray.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(items[itemIndex]._date, context.Date1904, context.ExcelDateTimeCompatible));
                                break;
                            case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                context._doubleArray.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(items[itemIndex]._timeSpan));
                                break;
                            case GrapeCity.CalcEngine.ValueType.Boolean:
                            case GrapeCity.CalcEngine.ValueType.Text:
                                if (!options.IncludeTextAndLogical && options.UnacceptedValuesArrayError != GrapeCity.CalcEngine.CalcError.None)
                                {
                                    context.Error = options.UnacceptedValuesArrayError;
                                }
                                break;
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Evaluates argument expressions from startIndex onward into the one shared value object, and
    /// passes each result to AddNumbersWithRepeatCount. The value is overwritten on every pass, so
    /// nothing may keep it between iterations. rebuild selects EvaluateRebuild over EvaluateCore.
    /// In that mode, once collection stops, the remaining expressions still get EvaluatePrecedents.
    /// Example: with five expressions, startIndex 1 and an error at index 2, indexes 3 and 4 get
    /// EvaluatePrecedents and nothing more is added.
    /// </summary>
    public static void AddExpressionNumbers(this GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value value, GrapeCity.CalcEngine.Expression[] expressions, int startIndex, ref GrapeCity.CalcEngine.GettingNumberOptions options, bool rebuild)
    {
        // count is the expression count; it bounds both catch-up loops below.
        int count = expressions.Length;
        for (int index = startIndex; index < expressions.Length; index++)
        {
            if (rebuild)
            {
                // rebuild chooses EvaluateRebuild; otherwise EvaluateCore runs with its flag set
                // to true. Either way the result lands in value.
                expressions[index].EvaluateRebuild(context, value);
            }
            else
            {
                expressions[index].EvaluateCore(context, value, true);
            }
            // AllowOnlyReference requires each argument to evaluate to a reference. Every type
            // ordered before ValueType.Reference in the enum counts as a non-reference and stops
            // the loop.
            if (options.AllowOnlyReference && ((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType < GrapeCity.CalcEngine.ValueType.Reference)
            {
                // An evaluated error is reported as itself; any other non-reference result becomes
                // #VALUE!.
                if (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType == GrapeCity.CalcEngine.ValueType.Error)
                {
                    context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)value)._error;
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                if (rebuild)
                {
                    // The pre-increment skips the failing expression and walks only the ones after
                    // it.
                    while ((index = index + 1) < count)
                    {
                        expressions[index].EvaluatePrecedents(context, value);
                    }
                }
                break;
            }
            // Each result is collected through AddNumbersWithRepeatCount. Success or failure is
            // read back only from the context's error and circular-detection fields.
            context.AddNumbersWithRepeatCount((GrapeCity.CalcEngine.IValue)value, ref options);
            // Collection stops at the first error, or at a detected circular reference unless
            // _continueIfCircular is set. This test reads the _calcError field, whereas
            // AddCellRangeNumbers reads the Error property.
            if (context._calcError != GrapeCity.CalcEngine.CalcError.None || (!context._continueIfCircular && context._circularDetected))
            {
                // Outside rebuild mode the later expressions are left unevaluated.
                if (!rebuild)
                {
                    break;
                }
                // In rebuild mode the later expressions are still visited through
                // EvaluatePrecedents, which is handed the same shared value object.
                while ((index = index + 1) < count)
                {
                    expressions[index].EvaluatePrecedents(context, value);
                }
                break;
            }
        }
    }
    /// <summary>
    /// Collects numbers from values already held by the context, at positions start through start +
    /// count - 1, each read with GetValue; for start 4 and count 3 that is positions 4, 5 and 6. It
    /// applies the same reference-only rule as AddExpressionNumbers but calls AddNumbers, evaluates
    /// nothing, and has no rebuild catch-up. A count of zero or less reads nothing.
    /// </summary>
    public static void AddCellRangeNumbers(this GrapeCity.CalcEngine.EvaluationContext context, int start, int count, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        // start doubles as the loop cursor, so end is fixed before it moves.
        int end = start + count;
        for (; start < end; start++)
        {
            GrapeCity.CalcEngine.Value item = context.GetValue(start);
            // Same reference-only test as AddExpressionNumbers: an error item keeps its own code,
            // and other non-references give #VALUE!.
            if (options.AllowOnlyReference && ((GrapeCity.CalcEngine.PrimitiveValue)item)._valueType < GrapeCity.CalcEngine.ValueType.Reference)
            {
                if (((GrapeCity.CalcEngine.PrimitiveValue)item)._valueType == GrapeCity.CalcEngine.ValueType.Error)
                {
                    context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)item)._error;
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                break;
            }
            // Stops after the first value that leaves an error on the context. Numbers appended
            // before it stay in the array.
            context.AddNumbers((GrapeCity.CalcEngine.IValue)item, ref options);
            if (context.Error != GrapeCity.CalcEngine.CalcError.None)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Reads the rectangle from (row, column) to (lastRow, lastColumn) on one sheet and appends to
    /// numbers, which callers pass as the context's shared array. Rows come in segments from
    /// InitAggregateFunction and NextVisibleRowRange. Within a segment the jumper visits the
    /// columns that hold data and, in each, runs of cells of one storage type. Empty cells add 0
    /// under IncludeEmpty, and stored text, logical and object cells add 0 under
    /// IncludeTextAndLogical. Errors end the scan under IncludeError. Formula cells are calculated
    /// when needed and read by result type.
    /// </summary>
    private static void AddRangeNumbers(ref GrapeCity.CalcEngine.DoubleArray numbers, GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.Spreadsheet.WorksheetBase sheet, int row, int column, int lastRow, int lastColumn, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        // jumper is a value that begins at its default and is set up for each segment by Init. It
        // is passed by ref to the helpers so their moves act on this one copy.
        GrapeCity.Spreadsheet.ColumnDataJumper jumper = default;
        int segmentEndRow;
        GrapeCity.Spreadsheet.LayoutManager layoutManager = default;
        // Returns the first row to read, together with the end row of its segment and the layout
        // manager used later to find further segments. It takes the options by ref. A result of -1
        // ends the call at once with nothing appended.
        row = GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.InitAggregateFunction(sheet, row, lastRow, ref options, out segmentEndRow, out layoutManager);
        if (row == -1)
        {
            return;
        }
        // Both context flags are read once here and then used for every segment and every formula
        // cell.
        bool spilledArrayEnabled = context._enableSpilledArray;
        bool continueIfCircular = context._continueIfCircular;
        // firstColumn keeps the requested left edge, because column moves forward as columns are
        // scanned.
        int firstColumn = column;
        while (segmentEndRow <= lastRow)
        {
            // With spilled arrays enabled, the sheet's data storage calculates the whole segment
            // rectangle up front, and the per-formula EnsureCalculated below is skipped. If that
            // pass detects a circular reference while detection is on and continuing is off, the
            // call returns before any value of the segment is read.
            if (spilledArrayEnabled)
            {
                sheet._dataStorage.EnsureCalculated((GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context, row, column, segmentEndRow, lastColumn, true, true, true, false);
                if (!continueIfCircular)
                {
                    if (context._detectingCircularReferences)
                    {
                        if (context._circularDetected)
                        {
                            return;
                        }
                    }
                }
            }
            // Init places the jumper on the segment's rectangle and returns the data of the first
            // column that holds any, or null when none does. Its last argument passes
            // AllowAggregateFunctions through.
            GrapeCity.Spreadsheet.ColumnData columnData = jumper.Init(sheet, column, lastColumn, row, segmentEndRow, false, options.AllowAggregateFunctions);
            if (columnData == null)
            {
                // A segment with no stored data still counts every cell when empty cells are
                // included. Example: rows 2 to 5 and columns 1 to 3 give 4 times 3, so 12 zeros
                // through FillValue.
                if (options.IncludeEmpty)
                {
                    numbers.FillValue(0.0, (segmentEndRow - row + 1) * (lastColumn - column + 1));
                }
            }
            else
            {
                int columnIndex = columnData.ColumnIndex;
                // Columns before the first one with data are empty. Example: column 1 requested,
                // first data in column 3, rows 2 to 5 gives 4 rows times 2 columns, so 8 zeros;
                // column then moves to 3.
                if (options.IncludeEmpty && columnIndex > column)
                {
                    numbers.FillValue(0.0, (segmentEndRow - row + 1) * (columnIndex - column));
                    column = columnIndex;
                }
                do
                {
                    if (options.IncludeEmpty && columnIndex > column + 1)
                    {
                        numbers.FillValue(0.0, (segmentEndRow - row + 1) * (columnIndex - column - 1));
                    }
                    // MoveNextBlock steps through runs of cells in the current column that share
                    // one storage type. jumper.ArrayIndex is the run's first index into that
                    // column's typed heap, jumper.Length is its cell count, and jumper.RowIndex is
                    // its first row.
                    while (jumper.MoveNextBlock())
                    {
                        GrapeCity.Spreadsheet.ColumnData.DataType dataType = jumper.DataType;
                        switch (dataType)
                        {
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Empty:
                                // Under IncludeEmpty each empty cell of the run adds one 0. The
                                // loop index only counts the cells and is never used to read
                                // anything.
                                if (options.IncludeEmpty)
                                {
                                    int index = jumper.ArrayIndex, end = index + jumper.Length;
                                    for (; index < end; index++)
                                    {
                                        numbers.AddValue(0.0);
                                    }
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Object:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Boolean:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.String:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.InternedString:
                                // Stored text, logical and object cells add one 0 each when
                                // IncludeTextAndLogical is set, whatever they contain; a stored
                                // TRUE also adds 0 here. When the option is off they add nothing.
                                if (options.IncludeTextAndLogical)
                                {
                                    int index = jumper.ArrayIndex, end = index + jumper.Length;
                                    for (; index < end; index++)
                                    {
                                        numbers.AddValue(0.0);
                                    }
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Error:
                                // The error code is taken from the byte heap at the run's first
                                // index. Every return from inside this block loop first releases
                                // the column's interned strings when jumper._isUsedDataBinding is
                                // set, and any new exit must do the same.
                                if (options.IncludeError)
                                {
                                    context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, jumper.RowIndex - 1, lastColumn, jumper.RowIndex, (GrapeCity.CalcEngine.CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return;
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Formula:
                                {
                                    // Formula runs index the formula heap. formulaRow tracks the
                                    // sheet row of each entry so that calculation and error
                                    // reporting can be tied to that row.
                                    GrapeCity.Spreadsheet.FormulaData[] formulas = columnData._formulaDataHeap.Values;
                                    int formulaRow = jumper.RowIndex;
                                    GrapeCity.Spreadsheet.ExpressionRange[] expressionRanges = sheet._workbookSet._calcEngine._expressionRanges;
                                    GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext spreadContext = (GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context;
                                    int formulaIndex = jumper.ArrayIndex, formulaEnd = formulaIndex + jumper.Length;
                                    for (; formulaIndex < formulaEnd; formulaIndex++, formulaRow++)
                                    {
                                        // Without AllowAggregateFunctions, formulas whose
                                        // expression contains an aggregate function are skipped
                                        // outright. They add nothing and report nothing, even
                                        // under IncludeTextAndLogical or IncludeError.
                                        if (!options.AllowAggregateFunctions)
                                        {
                                            if (expressionRanges[formulas[formulaIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                            {
                                                continue;
                                            }
                                        }
                                        // Only when spilled arrays are disabled is each formula
                                        // calculated here, one by one. With them enabled, the
                                        // segment was calculated before the jumper was set up.
                                        if (!spilledArrayEnabled)
                                        {
                                            switch (formulas[formulaIndex].EnsureCalculated(spreadContext, columnData, formulaRow))
                                            {
                                                // A circular result is acted on only while circular
                                                // references are being detected; otherwise the
                                                // stored result is read as usual.
                                                case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CircularReference:
                                                    if (context._detectingCircularReferences)
                                                    {
                                                        // The flag is set only when the calculation left no
                                                        // error on the context.
                                                        if (context._calcError == GrapeCity.CalcEngine.CalcError.None)
                                                        {
                                                            context._circularDetected = true;
                                                        }
                                                        // Unless _continueIfCircular is set, the scan ends
                                                        // here and keeps what was already appended. With it
                                                        // set, the formula's stored result is still read
                                                        // below.
                                                        if (!continueIfCircular)
                                                        {
                                                            if (jumper._isUsedDataBinding)
                                                            {
                                                                jumper.ColumnData.ReleaseInternedStrings();
                                                            }
                                                            return;
                                                        }
                                                    }
                                                    break;
                                                // A cancel request ends the scan at once. Nothing
                                                // more is appended and no error is set here.
                                                case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CancelRequested:
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return;
                                            }
                                        }
                                        switch (formulas[formulaIndex]._valueType)
                                        {
                                            // Formula errors follow IncludeError the same way as
                                            // stored errors. The formula's own row is passed to
                                            // GetExcelCompatibleError, and its result becomes the
                                            // context error.
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Error:
                                                if (options.IncludeError)
                                                {
                                                    context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, formulaRow - 1, lastColumn, formulaRow, formulas[formulaIndex].Error);
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return;
                                                }
                                                break;
                                            // Logical, text and empty-text results add 0 only
                                            // under IncludeTextAndLogical. A Zero result always
                                            // adds 0, as a number.
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Logical:
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Text:
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.EmptyText:
                                                if (options.IncludeTextAndLogical)
                                                {
                                                    numbers.AddValue(0.0);
                                                }
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Zero:
                                                numbers.AddValue(0.0);
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Number:
                                                // Number results add their stored Value unchanged;
                                                // dates and time spans below are converted as for
                                                // direct arguments.
                                                numbers.AddValue(formulas[formulaIndex].Value);
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Date:
                                                numbers.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].Date, context.Date1904, context.ExcelDateTimeCompatible));
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.TimeSpan:
                                                numbers.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].TimeSpan));
                                                break;
                                            // A spill error is reported as CalcError.Spill under
                                            // IncludeError and is skipped without it.
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.SpilledArrayError:
                                                if (options.IncludeError)
                                                {
                                                    context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, formulaRow - 1, lastColumn, formulaRow, GrapeCity.CalcEngine.CalcError.Spill);
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return;
                                                }
                                                break;
                                            // Only FirstValue of the formula's spilled array is
                                            // read, and its type decides what happens. A Reference
                                            // there is treated as an error and reported as #VALUE!
                                            // under IncludeError. Types without a case add
                                            // nothing.
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.SpilledArray:
                                                {
                                                    GrapeCity.CalcEngine.CellValue spilledValue = formulas[formulaIndex].ArrayReference.FirstValue;
                                                    switch (spilledValue._valueType)
                                                    {
                                                        case GrapeCity.CalcEngine.ValueType.Error:
                                                        case GrapeCity.CalcEngine.ValueType.Reference:
                                                            if (options.IncludeError)
                                                            {
                                                                context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, formulaRow - 1, lastColumn, formulaRow, spilledValue._valueType == GrapeCity.CalcEngine.ValueType.Error ? spilledValue._error : GrapeCity.CalcEngine.CalcError.Value);
                                                                if (jumper._isUsedDataBinding)
                                                                {
                                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                                }
                                                                return;
                                                            }
                                                            break;
                                                        case GrapeCity.CalcEngine.ValueType.Boolean:
                                                        case GrapeCity.CalcEngine.ValueType.Text:
                                                            if (options.IncludeTextAndLogical)
                                                            {
                                                                numbers.AddValue(0.0);
                                                            }
                                                            break;
                                                        case GrapeCity.CalcEngine.ValueType.Number:
                                                            numbers.AddValue(spilledValue._number);
                                                            break;
                                                        case GrapeCity.CalcEngine.ValueType.Date:
                                                            numbers.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(spilledValue._date, context.Date1904, context.ExcelDateTimeCompatible));
                                                            break;
                                                        case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                                            numbers.AddValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(spilledValue._timeSpan));
                                                            break;
                                                    }
                                                    break;
                                                }
                                        }
                                    }
                                    break;
                                }
                            // All other run types are appended by
                            // ColumnDataJumperHelper.AddElementToList, which works on the same
                            // jumper and list and is passed IncludeTextAndLogical.
                            default:
                                GrapeCity.Spreadsheet.ColumnDataJumperHelper.AddElementToList(ref jumper, ref numbers, options.IncludeTextAndLogical);
                                break;
                        }
                    }
                    // MoveNextNonEmptyColumn advances the jumper to the next column with data. A
                    // null ends the column loop for this segment.
                    columnData = jumper.MoveNextNonEmptyColumn();
                    column = columnIndex;
                }
                while (columnData != null);
                if (options.IncludeEmpty && lastColumn != column)
                {
                    numbers.FillValue(0.0, (segmentEndRow - row + 1) * (lastColumn - column));
                }
            }
            // With AllowHidden, the first segment is the only one read. Otherwise
            // NextVisibleRowRange moves row and segmentEndRow to the next segment through the
            // layout manager, and returns false when there is none.
            if (options.AllowHidden)
            {
                break;
            }
            if (!GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.NextVisibleRowRange(out row, ref segmentEndRow, lastRow, layoutManager))
            {
                break;
            }
            // column was moved forward during the segment, so it is set back to the requested left
            // edge before the next segment.
            column = firstColumn;
        }
    }
    /// <summary>
    /// Repeated-count counterpart of AddRangeNumbers that appends through AddRepeatedValue. Its
    /// rules differ: there is no spilled-array pre-calculation, so every formula goes through
    /// EnsureCalculated. Init always gets true as its last argument. Spilled-array formula results
    /// add nothing, runs are appended with one count-carrying call instead of one call per cell,
    /// and a circular result ends the scan only when an error is already on the context.
    /// </summary>
    private static void AddRangeNumbersRepeated(ref GrapeCity.CalcEngine.DoubleArray numbers, GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.Spreadsheet.WorksheetBase sheet, int row, int column, int lastRow, int lastColumn, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        GrapeCity.Spreadsheet.ColumnDataJumper jumper = default;
        int segmentEndRow;
        GrapeCity.Spreadsheet.LayoutManager layoutManager = default;
        // Same start as AddRangeNumbers: -1 from InitAggregateFunction returns with nothing
        // appended.
        row = GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.InitAggregateFunction(sheet, row, lastRow, ref options, out segmentEndRow, out layoutManager);
        if (row == -1)
        {
            return;
        }
        int firstColumn = column;
        // singleCellAsDirectValue is true only for a one-cell rectangle under
        // ProcessSingleCellAsDirectValue. Such a cell that is empty, or holds text, a logical or
        // an object while the matching Include option is off, ends the call with #VALUE! instead
        // of being skipped. Example: B2:B2 holding text with IncludeTextAndLogical off gives
        // #VALUE!, while B2:B3 just skips the text.
        bool singleCellAsDirectValue = options.ProcessSingleCellAsDirectValue && row == lastRow && column == lastColumn;
        while (segmentEndRow <= lastRow)
        {
            // The last argument to Init is always true here, where AddRangeNumbers passes
            // AllowAggregateFunctions. Formulas containing aggregates are still skipped below when
            // that option is off.
            GrapeCity.Spreadsheet.ColumnData columnData = jumper.Init(sheet, column, lastColumn, row, segmentEndRow, false, true);
            if (columnData == null)
            {
                if (options.IncludeEmpty)
                {
                    // The whole empty segment is added as one repeated 0 with a count. Example:
                    // rows 1 to 10 by columns 2 to 3 is 10 times 2, so a count of 20.
                    numbers.AddRepeatedValue(0.0, (segmentEndRow - row + 1) * (lastColumn - column + 1));
                }
                else if (singleCellAsDirectValue)
                {
                    // The jumper is disposed before this single-cell exit. The error and cancel
                    // exits release interned strings instead.
                    jumper.Dispose();
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                    return;
                }
            }
            else
            {
                int columnIndex = columnData.ColumnIndex;
                if (options.IncludeEmpty && columnIndex > column)
                {
                    // Leading empty columns go in as one repeated 0 whose count is rows times
                    // skipped columns, the same arithmetic as the FillValue call in
                    // AddRangeNumbers.
                    numbers.AddRepeatedValue(0.0, (segmentEndRow - row + 1) * (columnIndex - column));
                    column = columnIndex;
                }
                do
                {
                    if (options.IncludeEmpty && columnIndex > column + 1)
                    {
                        numbers.AddRepeatedValue(0.0, (segmentEndRow - row + 1) * (columnIndex - column - 1));
                    }
                    while (jumper.MoveNextBlock())
                    {
                        GrapeCity.Spreadsheet.ColumnData.DataType dataType = jumper.DataType;
                        switch (dataType)
                        {
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Empty:
                                if (options.IncludeEmpty)
                                {
                                    // One call adds jumper.Length zeros for the whole run.
                                    numbers.AddRepeatedValue(0.0, jumper.Length);
                                }
                                else if (singleCellAsDirectValue)
                                {
                                    jumper.Dispose();
                                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                                    return;
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Object:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Boolean:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.String:
                            case GrapeCity.Spreadsheet.ColumnData.DataType.InternedString:
                                if (options.IncludeTextAndLogical)
                                {
                                    // Stored text, logical and object runs add jumper.Length zeros
                                    // under IncludeTextAndLogical, otherwise nothing, except for
                                    // the single-cell #VALUE! rule.
                                    numbers.AddRepeatedValue(0.0, jumper.Length);
                                }
                                else if (singleCellAsDirectValue)
                                {
                                    jumper.Dispose();
                                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                                    return;
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Error:
                                if (options.IncludeError)
                                {
                                    // Stored errors are reported through GetExcelCompatibleError
                                    // under IncludeError, as in AddRangeNumbers.
                                    context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, jumper.RowIndex - 1, lastColumn, jumper.RowIndex, (GrapeCity.CalcEngine.CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);
                                    if (jumper._isUsedDataBinding)
                                    {
                                        jumper.ColumnData.ReleaseInternedStrings();
                                    }
                                    return;
                                }
                                break;
                            case GrapeCity.Spreadsheet.ColumnData.DataType.Formula:
                                {
                                    GrapeCity.Spreadsheet.FormulaData[] formulas = columnData._formulaDataHeap.Values;
                                    int formulaRow = jumper.RowIndex;
                                    GrapeCity.Spreadsheet.ExpressionRange[] expressionRanges = sheet._workbookSet._calcEngine._expressionRanges;
                                    GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext spreadContext = (GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context;
                                    int formulaIndex = jumper.ArrayIndex, formulaEnd = formulaIndex + jumper.Length;
                                    for (; formulaIndex < formulaEnd; formulaIndex++, formulaRow++)
                                    {
                                        if (!options.AllowAggregateFunctions)
                                        {
                                            if (expressionRanges[formulas[formulaIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                            {
                                                continue;
                                            }
                                        }
                                        // Every formula is calculated here. On a circular result
                                        // with detection on, an error already left on the context
                                        // ends the scan. Otherwise the circular flag is set and
                                        // reading goes on, whatever _continueIfCircular says.
                                        switch (formulas[formulaIndex].EnsureCalculated(spreadContext, columnData, formulaRow))
                                        {
                                            case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CircularReference:
                                                if (context._detectingCircularReferences)
                                                {
                                                    if (context._calcError != GrapeCity.CalcEngine.CalcError.None)
                                                    {
                                                        if (jumper._isUsedDataBinding)
                                                        {
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return;
                                                    }
                                                    context._circularDetected = true;
                                                }
                                                break;
                                            // A cancel request ends the scan with nothing more
                                            // appended.
                                            case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CancelRequested:
                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }
                                                return;
                                        }
                                        switch (formulas[formulaIndex]._valueType)
                                        {
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Error:
                                                if (options.IncludeError)
                                                {
                                                    context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnIndex + 1, formulaRow - 1, lastColumn, formulaRow, formulas[formulaIndex].Error);
                                                    if (jumper._isUsedDataBinding)
                                                    {
                                                        jumper.ColumnData.ReleaseInternedStrings();
                                                    }
                                                    return;
                                                }
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Logical:
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Text:
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.EmptyText:
                                                // Logical, text and empty-text results add one 0
                                                // under IncludeTextAndLogical; otherwise they
                                                // trigger the single-cell #VALUE! rule or are
                                                // skipped.
                                                if (options.IncludeTextAndLogical)
                                                {
                                                    numbers.AddRepeatedValue(0.0);
                                                }
                                                else if (singleCellAsDirectValue)
                                                {
                                                    jumper.Dispose();
                                                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                                                    return;
                                                }
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Zero:
                                                // A Zero result always adds one 0; number, date and
                                                // time-span results add their value as in
                                                // AddRangeNumbers.
                                                numbers.AddRepeatedValue(0.0);
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Number:
                                                numbers.AddRepeatedValue(formulas[formulaIndex].Value);
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.Date:
                                                numbers.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].Date, context.Date1904, context.ExcelDateTimeCompatible));
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.ValueType.TimeSpan:
                                                numbers.AddRepeatedValue(GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].TimeSpan));
                                                break;
                                        }
                                    }
                                    break;
                                }
                            default:
                                // Other run types are appended by AddElementWithRepeatCountToList,
                                // which is passed IncludeTextAndLogical.
                                GrapeCity.Spreadsheet.ColumnDataJumperHelper.AddElementWithRepeatCountToList(ref jumper, ref numbers, options.IncludeTextAndLogical);
                                break;
                        }
                    }
                    columnData = jumper.MoveNextNonEmptyColumn();
                    column = columnIndex;
                }
                while (columnData != null);
                if (options.IncludeEmpty && lastColumn != column)
                {
                    numbers.AddRepeatedValue(0.0, (segmentEndRow - row + 1) * (lastColumn - column));
                }
            }
            // Segment stepping and the column reset work as in AddRangeNumbers.
            if (options.AllowHidden)
            {
                break;
            }
            if (!GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.NextVisibleRowRange(out row, ref segmentEndRow, lastRow, layoutManager))
            {
                break;
            }
            column = firstColumn;
        }
    }
    /// <summary>
    /// Evaluates expressions from startIndex like AddExpressionNumbers, but folds each result into
    /// sum, sumOfSquares and count through AccumulateValueStatistics instead of storing numbers.
    /// These three totals are enough to derive a mean and variance: values 2, 3 and 7 give sum 12,
    /// sum of squares 62 and count 3. The totals are only ever added to, so they carry over
    /// whatever the caller passed in.
    /// </summary>
    public static void AccumulateExpressionStatistics(this GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value value, GrapeCity.CalcEngine.Expression[] expressions, int startIndex, ref double sum, ref double sumOfSquares, ref int count, ref GrapeCity.CalcEngine.GettingNumberOptions options, bool rebuild)
    {
        for (int index = startIndex; index < expressions.Length; index++)
        {
            // rebuild chooses EvaluateRebuild; otherwise EvaluateCore runs with true, the same
            // pair as in AddExpressionNumbers.
            if (rebuild)
            {
                expressions[index].EvaluateRebuild(context, value);
            }
            else
            {
                expressions[index].EvaluateCore(context, value, true);
            }
            // Same reference-only test as AddExpressionNumbers: an error result keeps its code,
            // and any other non-reference becomes #VALUE!.
            if (options.AllowOnlyReference && ((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType < GrapeCity.CalcEngine.ValueType.Reference)
            {
                if (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType == GrapeCity.CalcEngine.ValueType.Error)
                {
                    context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)value)._error;
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                // In rebuild mode the remaining expressions are still run through EvaluateRebuild,
                // where AddExpressionNumbers uses EvaluatePrecedents. Their results are not
                // accumulated.
                if (rebuild)
                {
                    while ((index = index + 1) < expressions.Length)
                    {
                        expressions[index].EvaluateRebuild(context, value);
                    }
                }
                break;
            }
            AccumulateValueStatistics(context, value, ref sum, ref sumOfSquares, ref count, ref options);
            // Stops on an error, or on a circular reference that is not to be continued past.
            // Totals gathered so far stay in the ref parameters.
            if (context._calcError != GrapeCity.CalcEngine.CalcError.None || (!context._continueIfCircular && context._circularDetected))
            {
                if (rebuild)
                {
                    while ((index = index + 1) < expressions.Length)
                    {
                        expressions[index].EvaluateRebuild(context, value);
                    }
                }
                break;
            }
        }
    }
    /// <summary>
    /// Adds up length values held by the context, starting at position start and read by GetValue.
    /// It uses the same reference-only check and stop-on-error rule as AddCellRangeNumbers.
    /// Example: start 2 and length 3 reads positions 2, 3 and 4.
    /// </summary>
    public static void AccumulateCellRangeStatistics(this GrapeCity.CalcEngine.EvaluationContext context, int start, int length, ref double sum, ref double sumOfSquares, ref int count, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        for (int index = start, end = start + length; index < end; index++)
        {
            GrapeCity.CalcEngine.Value item = context.GetValue(index);
            if (options.AllowOnlyReference && ((GrapeCity.CalcEngine.PrimitiveValue)item)._valueType < GrapeCity.CalcEngine.ValueType.Reference)
            {
                if (((GrapeCity.CalcEngine.PrimitiveValue)item)._valueType == GrapeCity.CalcEngine.ValueType.Error)
                {
                    context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)item)._error;
                }
                else
                {
                    context.Error = GrapeCity.CalcEngine.CalcError.Value;
                }
                break;
            }
            // Each value is added to the shared totals, and the loop stops after the first one
            // that leaves an error on the context.
            AccumulateValueStatistics(context, item, ref sum, ref sumOfSquares, ref count, ref options);
            if (context.Error != GrapeCity.CalcEngine.CalcError.None)
            {
                break;
            }
        }
    }
    /// <summary>
    /// Adds one argument to the running totals. Single, multiple and 3D references are scanned by
    /// AccumulateRangeStatistics, and constant arrays by AccumulateArrayStatistics. An error value
    /// is set on the context. Every other type, including empty, logical and text given directly,
    /// reaches the default case and counts as one value of whatever GetNumber returns. Multiple
    /// references are accepted here without the AllowMultiReference check that CollectValueNumbers
    /// makes.
    /// </summary>
    public static void AccumulateValueStatistics(this GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.Value value, ref double sum, ref double sumOfSquares, ref int count, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        GrapeCity.CalcEngine.RangeReference reference = default;
        GrapeCity.Spreadsheet.WorksheetBase sheet = default;
        switch (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType)
        {
            case GrapeCity.CalcEngine.ValueType.Error:
                context.Error = ((GrapeCity.CalcEngine.PrimitiveValue)value)._error;
                break;
            case GrapeCity.CalcEngine.ValueType.Reference:
            case GrapeCity.CalcEngine.ValueType.AdjustableReference:
            case GrapeCity.CalcEngine.ValueType.NamedReference:
                reference = value.GetAccessibleReference(context);
                // The sheet falls back to the context's current source when the value names none.
                AccumulateRangeStatistics(context, (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource), reference.Row, reference.Column, reference.Row2, reference.Column2, ref sum, ref sumOfSquares, ref count, ref options);
                break;
            case GrapeCity.CalcEngine.ValueType.MultipleReference:
                // Every area of a multiple reference is read from the one sheet resolved here, in
                // order, into the same totals.
                sheet = (GrapeCity.Spreadsheet.WorksheetBase)(value.ReferenceSource ?? context._contextRefSource);
                {
                    int index = 0, referenceCount = value.ReferenceCount;
                    for (; index < referenceCount; index++)
                    {
                        reference = value.GetAccessibleMultiReference(context, index);
                        AccumulateRangeStatistics(context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref sum, ref sumOfSquares, ref count, ref options);
                    }
                }
                break;
            case GrapeCity.CalcEngine.ValueType.Reference3D:
                {
                    int sheetIndex = value.Start3DReferenceIndex, lastSheetIndex = value.End3DReferenceIndex;
                    for (; sheetIndex <= lastSheetIndex; sheetIndex++)
                    {
                        // Inclusive sheet span: each sheet from Start3DReferenceIndex to
                        // End3DReferenceIndex is resolved and scanned with its own bounds.
                        sheet = (GrapeCity.Spreadsheet.WorksheetBase)context.GetReferenceSource(sheetIndex);
                        reference = value.GetAccessibleReference3D(context, (GrapeCity.CalcEngine.IReferenceSource)sheet);
                        AccumulateRangeStatistics(context, sheet, reference.Row, reference.Column, reference.Row2, reference.Column2, ref sum, ref sumOfSquares, ref count, ref options);
                    }
                }
                break;
            case GrapeCity.CalcEngine.ValueType.ValuesArray:
                // Only options.IncludeError reaches the array helper, so its other options have no
                // effect on array items.
                AccumulateArrayStatistics(context, value.GetValuesArray(), ref sum, ref sumOfSquares, ref count, options.IncludeError);
                break;
            default:
                // One direct value, converted by GetNumber with true. Example: a number 4 adds 4
                // to sum, 16 to sumOfSquares and 1 to count.
                double number = ((GrapeCity.CalcEngine.PrimitiveValue)value).GetNumber(context, true);
                sum = sum + number;
                sumOfSquares = sumOfSquares + number * number;
                count = count + 1;
                break;
        }
    }
    /// <summary>
    /// Scans one rectangle like AddRangeNumbers, with the same segments, spilled-array
    /// pre-calculation, circular handling and cancel handling, but adds to the totals instead of a
    /// list. Empty cells never count, since there is no IncludeEmpty handling. Text and objects
    /// count as zeros, and logicals as 1 or 0, only under IncludeTextAndLogical. column never
    /// changes, so each segment starts the jumper at the same first column.
    /// </summary>
    private static void AccumulateRangeStatistics(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.Spreadsheet.WorksheetBase sheet, int row, int column, int lastRow, int lastColumn, ref double sum, ref double sumOfSquares, ref int count, ref GrapeCity.CalcEngine.GettingNumberOptions options)
    {
        GrapeCity.Spreadsheet.ColumnDataJumper jumper = default;
        int segmentEndRow;
        GrapeCity.Spreadsheet.LayoutManager layoutManager = default;
        // As in the number-list scans, a -1 from InitAggregateFunction means nothing is to be read.
        row = GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.InitAggregateFunction(sheet, row, lastRow, ref options, out segmentEndRow, out layoutManager);
        if (row == -1)
        {
            return;
        }
        // As in AddRangeNumbers, both context flags are read once for the whole scan.
        bool spilledArrayEnabled = context._enableSpilledArray;
        bool continueIfCircular = context._continueIfCircular;
        while (segmentEndRow <= lastRow)
        {
            // With spilled arrays enabled, the segment is calculated up front; a circular
            // reference found while detection is on and continuing is off ends the scan before any
            // value is read.
            if (spilledArrayEnabled)
            {
                sheet._dataStorage.EnsureCalculated((GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context, row, column, segmentEndRow, lastColumn, true, true, true, false);
                if (!continueIfCircular)
                {
                    if (context._detectingCircularReferences)
                    {
                        if (context._circularDetected)
                        {
                            return;
                        }
                    }
                }
            }
            // Init gets AllowAggregateFunctions as its last argument, as in AddRangeNumbers.
            GrapeCity.Spreadsheet.ColumnData columnData = jumper.Init(sheet, column, lastColumn, row, segmentEndRow, false, options.AllowAggregateFunctions);
            // There is no padding between columns here, so a plain loop over the columns that hold
            // data is enough.
            while (columnData != null)
            {
                while (jumper.MoveNextBlock())
                {
                    GrapeCity.Spreadsheet.ColumnData.DataType dataType = jumper.DataType;
                    switch (dataType)
                    {
                        // Empty runs leave every total unchanged.
                        case GrapeCity.Spreadsheet.ColumnData.DataType.Empty:
                            break;
                        case GrapeCity.Spreadsheet.ColumnData.DataType.Boolean:
                            // Each stored logical in the run counts once. Each non-zero flag byte
                            // adds 1 to both sum and sumOfSquares, since 1 squared is 1. Example:
                            // flags 1, 0, 1 add 3 to count, 2 to sum and 2 to sumOfSquares.
                            if (options.IncludeTextAndLogical)
                            {
                                count = count + jumper.Length;
                                byte[] flags = columnData._byteHeap.Values;
                                int index = jumper.ArrayIndex, end = index + jumper.Length;
                                for (; index < end; index++)
                                {
                                    if (flags[index] != 0)
                                    {
                                        sum = sum + 1.0;
                                        sumOfSquares = sumOfSquares + 1.0;
                                    }
                                }
                            }
                            break;
                        case GrapeCity.Spreadsheet.ColumnData.DataType.Object:
                        case GrapeCity.Spreadsheet.ColumnData.DataType.String:
                        case GrapeCity.Spreadsheet.ColumnData.DataType.InternedString:
                            // Text and object cells count as zeros: count grows by the run length
                            // and both sums stay the same.
                            if (options.IncludeTextAndLogical)
                            {
                                count = count + jumper.Length;
                            }
                            break;
                        case GrapeCity.Spreadsheet.ColumnData.DataType.Error:
                            if (options.IncludeError)
                            {
                                // Stored errors are reported under IncludeError through
                                // GetExcelCompatibleError, given the column after
                                // columnData.ColumnIndex, as in the list scanners.
                                context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnData.ColumnIndex + 1, jumper.RowIndex - 1, lastColumn, jumper.RowIndex, (GrapeCity.CalcEngine.CalcError)columnData._byteHeap.Values[jumper.ArrayIndex]);
                                if (jumper._isUsedDataBinding)
                                {
                                    jumper.ColumnData.ReleaseInternedStrings();
                                }
                                return;
                            }
                            break;
                        case GrapeCity.Spreadsheet.ColumnData.DataType.Formula:
                            {
                                // Formula runs work as in AddRangeNumbers: aggregate-containing
                                // formulas are skipped without AllowAggregateFunctions, and
                                // formulas are calculated one by one only when spilled arrays are
                                // off.
                                GrapeCity.Spreadsheet.FormulaData[] formulas = columnData._formulaDataHeap.Values;
                                int formulaRow = jumper.RowIndex;
                                GrapeCity.Spreadsheet.ExpressionRange[] expressionRanges = sheet._workbookSet._calcEngine._expressionRanges;
                                GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext spreadContext = (GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext)context;
                                int formulaIndex = jumper.ArrayIndex, formulaEnd = formulaIndex + jumper.Length;
                                for (; formulaIndex < formulaEnd; formulaIndex++, formulaRow++)
                                {
                                    if (!options.AllowAggregateFunctions)
                                    {
                                        if (expressionRanges[formulas[formulaIndex]._exprRangeIndex].Expression.ContainsAggregateFunction())
                                        {
                                            continue;
                                        }
                                    }
                                    if (!spilledArrayEnabled)
                                    {
                                        // Circular and cancel results are handled as in
                                        // AddRangeNumbers. With continuing allowed, the formula's
                                        // stored result is still classified below.
                                        switch (formulas[formulaIndex].EnsureCalculated(spreadContext, columnData, formulaRow))
                                        {
                                            case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CircularReference:
                                                if (context._detectingCircularReferences)
                                                {
                                                    if (context._calcError == GrapeCity.CalcEngine.CalcError.None)
                                                    {
                                                        context._circularDetected = true;
                                                    }
                                                    if (!continueIfCircular)
                                                    {
                                                        if (jumper._isUsedDataBinding)
                                                        {
                                                            jumper.ColumnData.ReleaseInternedStrings();
                                                        }
                                                        return;
                                                    }
                                                }
                                                break;
                                            case GrapeCity.Spreadsheet.FormulaData.CalculateResult.CancelRequested:
                                                if (jumper._isUsedDataBinding)
                                                {
                                                    jumper.ColumnData.ReleaseInternedStrings();
                                                }
                                                return;
                                        }
                                    }
                                    // Each formula result is classified first: hasNumber marks a
                                    // value to add, and hasError marks an error to report. The
                                    // remaining cases update count and the sums directly.
                                    double number = 0.0;
                                    bool hasNumber = false;
                                    bool hasError = false;
                                    GrapeCity.CalcEngine.CalcError error = default;
                                    switch (formulas[formulaIndex]._valueType)
                                    {
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Date:
                                            number = GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].Date, context.Date1904, context.ExcelDateTimeCompatible);
                                            hasNumber = true;
                                            break;
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.TimeSpan:
                                            number = GrapeCity.CalcEngine.CalcHelper.ToNumber(formulas[formulaIndex].TimeSpan);
                                            hasNumber = true;
                                            break;
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Number:
                                            number = formulas[formulaIndex].Value;
                                            hasNumber = true;
                                            break;
                                        // A Zero result counts once and adds nothing to the sums,
                                        // the same totals a number 0 would give.
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Zero:
                                            count = count + 1;
                                            break;
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Error:
                                            error = formulas[formulaIndex].Error;
                                            hasError = true;
                                            break;
                                        // Text and empty-text results count as zeros, and only
                                        // under IncludeTextAndLogical.
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Text:
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.EmptyText:
                                            if (options.IncludeTextAndLogical)
                                            {
                                                count = count + 1;
                                            }
                                            break;
                                        // A logical result follows the stored-logical rule: it
                                        // counts under IncludeTextAndLogical, and TRUE adds 1 to
                                        // each sum.
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.Logical:
                                            if (options.IncludeTextAndLogical)
                                            {
                                                if (formulas[formulaIndex].Boolean)
                                                {
                                                    sum = sum + 1.0;
                                                    sumOfSquares = sumOfSquares + 1.0;
                                                }
                                                count = count + 1;
                                            }
                                            break;
                                        // A spill error goes through the same hasError path as
                                        // CalcError.Spill.
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.SpilledArrayError:
                                            error = GrapeCity.CalcEngine.CalcError.Spill;
                                            hasError = true;
                                            break;
                                        case GrapeCity.Spreadsheet.FormulaData.ValueType.SpilledArray:
                                            {
                                                // Only the spilled array's FirstValue is used. A
                                                // Reference there becomes CalcError.Value, and types
                                                // without a case change nothing.
                                                GrapeCity.CalcEngine.CellValue spilledValue = formulas[formulaIndex].ArrayReference.FirstValue;
                                                switch (spilledValue._valueType)
                                                {
                                                    case GrapeCity.CalcEngine.ValueType.Text:
                                                        if (options.IncludeTextAndLogical)
                                                        {
                                                            count = count + 1;
                                                        }
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Boolean:
                                                        // Logicals spilled from an array follow
                                                        // IncludeTextAndLogical, like logicals held
                                                        // directly in cells.
                                                        if (options.IncludeTextAndLogical)
                                                        {
                                                            if (spilledValue._boolean)
                                                            {
                                                                sum = sum + 1.0;
                                                                sumOfSquares = sumOfSquares + 1.0;
                                                            }
                                                            count = count + 1;
                                                        }
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Error:
                                                        error = spilledValue._error;
                                                        hasError = true;
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Reference:
                                                        error = GrapeCity.CalcEngine.CalcError.Value;
                                                        hasError = true;
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Number:
                                                        number = spilledValue._number;
                                                        hasNumber = true;
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.Date:
                                                        number = GrapeCity.CalcEngine.CalcHelper.ToNumber(spilledValue._date, context.Date1904, context.ExcelDateTimeCompatible);
                                                        hasNumber = true;
                                                        break;
                                                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                                                        number = GrapeCity.CalcEngine.CalcHelper.ToNumber(spilledValue._timeSpan);
                                                        hasNumber = true;
                                                        break;
                                                }
                                                break;
                                            }
                                    }
                                    // Numeric results from dates, time spans, numbers or a spilled
                                    // first value are added here in one place. Example: a formula
                                    // result of 5 adds 5, 25 and 1.
                                    if (hasNumber)
                                    {
                                        sum = sum + number;
                                        sumOfSquares = sumOfSquares + number * number;
                                        count = count + 1;
                                    }
                                    else if (hasError)
                                    {
                                        // A formula error ends the scan only when errors are
                                        // included. With IncludeError off the cell is skipped and
                                        // the rest of the range is still read.
                                        if (options.IncludeError)
                                        {
                                            context.Error = GrapeCity.Spreadsheet.ColumnDataJumperHelper.GetExcelCompatibleError(ref jumper, sheet, row, columnData.ColumnIndex + 1, formulaRow - 1, lastColumn, formulaRow, error);
                                            if (jumper._isUsedDataBinding)
                                            {
                                                jumper.ColumnData.ReleaseInternedStrings();
                                            }
                                            return;
                                        }
                                    }
                                }
                                break;
                            }
                        default:
                            // Remaining run types are totalled in bulk by CountSumxSumx2. It
                            // receives the jumper, all three totals, and the context's
                            // ExcelDateTimeCompatible and _date1904 flags.
                            GrapeCity.Spreadsheet.ColumnDataJumperHelper.CountSumxSumx2(ref jumper, ref sum, ref sumOfSquares, ref count, context.ExcelDateTimeCompatible, context._date1904);
                            break;
                    }
                }
                // Moves to the next column with data; a null ends this segment's column loop.
                columnData = jumper.MoveNextNonEmptyColumn();
            }
            // As in the list scanners, AllowHidden reads only the first segment. Otherwise
            // NextVisibleRowRange supplies each next segment until it returns false.
            if (options.AllowHidden)
            {
                break;
            }
            if (!GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions.AggregateFunctionExpression.NextVisibleRowRange(out row, ref segmentEndRow, lastRow, layoutManager))
            {
                break;
            }
        }
    }
    /// <summary>
    /// Totals the items of a constant array. Number, date and time-span items each add their value,
    /// its square and 1. Logical, text and any other items are left out entirely, since only
    /// includeError is passed in. An error item ends the call under includeError and is skipped
    /// otherwise. Example: items 1, TRUE, 3 give sum 4, sumOfSquares 10 and count 2.
    /// </summary>
    private static void AccumulateArrayStatistics(GrapeCity.CalcEngine.EvaluationContext context, GrapeCity.CalcEngine.ArrayConstants array, ref double sum, ref double sumOfSquares, ref int count, bool includeError)
    {
        // number is reused to hold each accepted item's value.
        double number = 0.0;
        GrapeCity.CalcEngine.CellValue[] items = array.GetArrayItems();
        {
            int index = 0, itemCount = items.Length;
            for (; index < itemCount; index++)
            {
                switch (items[index]._valueType)
                {
                    // Under includeError, the first error item is set on the context and the call
                    // returns, keeping the totals added before it.
                    case GrapeCity.CalcEngine.ValueType.Error:
                        if (includeError)
                        {
                            context.Error = items[index]._error;
                            return;
                        }
                        break;
                    case GrapeCity.CalcEngine.ValueType.Number:
                        number = items[index]._number;
                        sum = sum + number;
                        sumOfSquares = sumOfSquares + number * number;
                        count = count + 1;
                        break;
                    case GrapeCity.CalcEngine.ValueType.Date:
                        number = GrapeCity.CalcEngine.CalcHelper.ToNumber(items[index]._date, context.Date1904, context.ExcelDateTimeCompatible);
                        sum = sum + number;
                        sumOfSquares = sumOfSquares + number * number;
                        count = count + 1;
                        break;
                    case GrapeCity.CalcEngine.ValueType.TimeSpan:
                        number = GrapeCity.CalcEngine.CalcHelper.ToNumber(items[index]._timeSpan);
                        sum = sum + number;
                        sumOfSquares = sumOfSquares + number * number;
                        count = count + 1;
                        break;
                }
            }
        }
    }
}
