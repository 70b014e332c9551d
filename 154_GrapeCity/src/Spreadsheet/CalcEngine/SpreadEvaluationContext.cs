/*
 * Adapts the generic calculation engine to spreadsheet workbooks by answering its requests for
 * cell values, formatting, dates, reference sources and range caches. Most requests start from
 * _contextRefSource, the sheet or workbook currently being evaluated, and fall back to it when no
 * explicit source is given. Text formatting reuses one shared Formatter, so each format string is
 * parsed into it again just before the value is formatted. Formulas that need a full-stack
 * recalculation are queued with PushFullStackEntry, and CalculateFullStack later drains that queue
 * from the most recently pushed entry backwards. The queue is tracked by flag bits on each
 * FormulaData.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using BuiltInId = GrapeCity.Spreadsheet.BuiltInNumberFormats.BuiltInId;
using ColumnDataType = GrapeCity.Spreadsheet.ColumnData.DataType;
using FormulaDataFlags = GrapeCity.Spreadsheet.FormulaData.FormulaDataFlags;
using ValueType = GrapeCity.Spreadsheet.FormulaData.ValueType;

namespace GrapeCity.Spreadsheet.CalcEngine
{
    /// <summary>
    /// Represents the execution context of the event in the spreadsheet for calculation.
    /// </summary>
    internal class SpreadEvaluationContext : EvaluationContext
    {
        #region Constants

        internal const int
            MAX_EVALUATE_STACK_COUNT = 142;

        #endregion

        #region Fields

        /// <summary>
        /// Owning workbook set, which supplies culture, language package, format options and the
        /// shared CalculationEngine.
        /// </summary>
        internal WorkbookSet _workbookSet;
        /// <summary>
        /// Shared formatter for custom format strings; Parse replaces its pattern, so each Format
        /// overload parses again before formatting.
        /// </summary>
        internal Formatter _dataFormatter;
        /// <summary>
        /// Queue of formula cells waiting for full-stack calculation, filled by PushFullStackEntry
        /// and emptied at the end of CalculateFullStack.
        /// </summary>
        internal DynamicArray<CalculationEntry> _calculationEntries;
        /// <summary>
        /// Value type reported for empty cells, fixed by the constructor: Zero in Excel-compatible
        /// mode, otherwise Null.
        /// </summary>
        internal ValueType EMPTY_CELL_EVALUATED_TYPE;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SpreadEvaluationContext" /> class.
        /// </summary>
        /// <param name="workbookSet">The workbook set.</param>
        public SpreadEvaluationContext(WorkbookSet workbookSet, IAsyncFunctionManager asyncFunctionContainer, bool isExcelCompatible)
            : base(asyncFunctionContainer, workbookSet.LanguagePackage)
        {
            _workbookSet = workbookSet;
            _dataFormatter = new Formatter(workbookSet.Culture, workbookSet.LanguagePackage);
            _calculationEntries = new DynamicArray<CalculationEntry>(0);
            // Excel-compatible mode makes empty cells evaluate to 0 and turns on Excel date-time
            // compatibility; otherwise empty cells evaluate to null.
            if (isExcelCompatible)
            {
                EMPTY_CELL_EVALUATED_TYPE = ValueType.Zero;
                _emptyCellEvaluatedValue = 0;
                ExcelDateTimeCompatible = true;
            }
            else
            {
                EMPTY_CELL_EVALUATED_TYPE = ValueType.Null;
                _emptyCellEvaluatedValue = null;
                ExcelDateTimeCompatible = false;
            }
        }

        #endregion

        /// <summary>
        /// Full-stack calculation may start only when no evaluation context is currently entered.
        /// </summary>
        internal bool IsFullStackCalculatable => _contextStackCount == 0;

        /// <summary>
        /// Spilled values are tracked only while the engine reports its optimal mode.
        /// </summary>
        public override bool RequireTrackingSpilledValues
            => _workbookSet._calcEngine.IsOptimal;

        internal override CultureInfo Culture
        {
            get => base.Culture;
            set
            {
                base.Culture = value;
                // Guards against the setter running before the constructor body has assigned
                // _dataFormatter.
                if (_dataFormatter != null)
                {
                    _dataFormatter._cultureInfo = value;
                }
            }
        }

        internal override GrapeCity.CalcEngine.FormulaEngine GetFormulaEngine()
        {
            // A worksheet context resolves to its workbook's engine; any other context is cast to
            // a workbook and uses that workbook's engine directly.
            return (_contextRefSource as WorksheetBase)?._workbook._formulaEngine ??
                ((WorkbookBase)_contextRefSource)._formulaEngine;
        }

        internal override string Format(double value)
        {
            // Uses the culture's General format; format options come from the context worksheet's
            // workbook, or from null when the context is not a worksheet.
            return Formatter.GetGeneral(Culture, _workbookSet.LanguagePackage, _workbookSet)
                .Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook)).Text;
        }

        internal override string Format(DateTime value)
        {
            return Formatter.GetGeneral(Culture, _workbookSet.LanguagePackage, _workbookSet)
                .Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook)).Text;
        }

        internal override string Format(DateTime value, string format)
        {
            // The custom format is parsed into the shared _dataFormatter first; a parse failure or
            // a failed format both set #VALUE! and return an empty string.
            if (_dataFormatter.Parse(format, NumberFormatConvertMode.None))
            {
                FormatResult result = _dataFormatter.Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook));
                if (result._success)
                {
                    return result.Text;
                }
            }
            Error = CalcError.Value;
            return "";
        }

        internal override string Format(TimeSpan value)
        {
            return Formatter.GetGeneral(Culture, _workbookSet.LanguagePackage, _workbookSet)
                .Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook)).Text;
        }

        internal override string Format(TimeSpan value, string format)
        {
            if (_dataFormatter.Parse(format, NumberFormatConvertMode.None))
            {
                FormatResult result = _dataFormatter.Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook));
                if (result._success)
                {
                    return result.Text;
                }
            }
            Error = CalcError.Value;
            return "";
        }

        internal override string Format(double value, string format)
        {
            if (_dataFormatter.Parse(format, NumberFormatConvertMode.None))
            {
                FormatResult result = _dataFormatter.Format(value, _workbookSet.GetFormatOptions((_contextRefSource as Worksheet)?._workbook));
                if (result._success)
                {
                    return result.Text;
                }
            }
            Error = CalcError.Value;
            return "";
        }

        internal override string Format(string value, string format)
        {
            IFormatter formatter;
            Workbook wb;
            // A string that matches a built-in format is resolved to that built-in id; the lookup
            // gives -1 for anything else, which is then treated as a custom format.
            int id = BuiltInNumberFormats.GetBuiltInId(format);
            if (id != -1)
            {
                var worksheet = _contextRefSource as Worksheet;
                if (worksheet != null)
                {
                    wb = worksheet._workbook;
                    formatter = BuiltInNumberFormats.GetBuiltInNumberFormat((int)id, null).GetFormatterInternal(wb._styles._workbookStyleStorage._numberFormats, Culture, worksheet._workbookSet.LanguagePackage, NumberFormatConvertMode.None);
                }
                else
                {
                    // Without a worksheet there is no number-format storage or language package,
                    // and format options are requested for a null workbook.
                    wb = null;
                    formatter = BuiltInNumberFormats.GetBuiltInNumberFormat((int)id, null).GetFormatterInternal(null, Culture, null, NumberFormatConvertMode.None);
                }
            }
            else
            {
                // Custom formats always use the workbook-independent options, since wb stays null
                // on this path.
                wb = null;
                formatter = _dataFormatter;
                if (!formatter.Parse(format, NumberFormatConvertMode.None))
                {
                    Error = CalcError.Value;
                    return "";
                }
            }
            FormatResult result = formatter.Format(value, _workbookSet.GetFormatOptions(wb));
            if (result._success)
            {
                return result.Text;
            }
            Error = CalcError.Value;
            return "";
        }

        internal override void GetValue(IReferenceSource source, int row, int column, Value result, [ConstantExpected] bool directValue = false)
        {
            // A null source means the current context source.
            if (source == null)
            {
                source = _contextRefSource;
            }
            // Out-of-range coordinates give #N/A inside an array formula and #VALUE! elsewhere, so
            // in an array formula an oversized range fills its extra cells with #N/A.
            if (row < 0 || row >= source.RowCount || column < 0 || column >= source.ColumnCount)
            {
                ((PrimitiveValue)result).SetValue(IsCalculatingArrayFormula ? CalcError.NA : CalcError.Value);
                return;
            }
            if (source is WorksheetBase ws)
            {
                ws.GetValue(this, row, column, (PrimitiveValue)result, directValue);
                return;
            }
            // Sources other than worksheets give a reset (empty) result.
            result.Reset();
        }

        /// <summary>
        /// Same rules as the Value overload, but it fills a CellValue passed by reference.
        /// </summary>
        internal override void GetValue(IReferenceSource source, int row, int column, ref CellValue result)
        {
            if (source == null)
            {
                source = _contextRefSource;
            }
            if (row < 0 || row >= source.RowCount || column < 0 || column >= source.ColumnCount)
            {
                result.SetValue(IsCalculatingArrayFormula ? CalcError.NA : CalcError.Value);
                return;
            }
            if (source is WorksheetBase ws)
            {
                ws.GetValue(this, row, column, ref result);
                return;
            }
            result.Reset();
        }

        internal override IReferenceSource GetReferenceSource(int sheetIndex)
        {
            // Sheet indexes are taken from the context worksheet's workbook; indexes outside
            // 0..Count-1 return null.
            WorksheetCollection worksheets = ((WorksheetBase)_contextRefSource)._workbook._worksheets;
            if (sheetIndex < 0 || sheetIndex >= worksheets.Count)
            {
                return null;
            }
            return worksheets[sheetIndex];
        }

        internal override double Now()
        {
            CalculationEngine calcEngine = _workbookSet._calcEngine;
            // The engine refreshes its cached current date and time before each read, so NOW and
            // TODAY see the latest value.
            calcEngine.UpdateCurrentDateTime();
            // With _date1904 set, the serial is shifted down by 1462 days.
            if (_date1904)
            {
                return calcEngine._dateTime_Now - 1462;
            }
            return calcEngine._dateTime_Now;
        }

        internal override double Today()
        {
            CalculationEngine calcEngine = _workbookSet._calcEngine;
            // Same refresh and 1904 shift as Now, applied to the date-only value.
            calcEngine.UpdateCurrentDateTime();
            if (_date1904)
            {
                return calcEngine._dateTime_Today - 1462;
            }
            return calcEngine._dateTime_Today;
        }

        protected internal override void AddNumbers(IValue value, ref GettingNumberOptions options)
        {
            // Both number collectors hand the work to AggregateArgumentExtensions, passing this
            // context so cell reads go through GetValue.
            AggregateArgumentExtensions.CollectValueNumbers(this, (Value)value, ref options);
        }

        protected internal override void AddNumbersWithRepeatCount(IValue value, ref GettingNumberOptions options)
        {
            AggregateArgumentExtensions.CollectValueNumbersRepeated(this, (Value)value, ref options);
        }

        internal override void ReflectActualReferenceSource(ref IReferenceSource source)
        {
            IReferenceSource contextRefSource = _contextRefSource;
            // Nothing changes when the source already is the context or there is no context.
            if (source == contextRefSource || contextRefSource == null)
            {
                return;
            }
            if (source is Worksheet rs)
            {
                Workbook wb;
                // A worksheet context is replaced by its own workbook; a Workbook context is used
                // as it is.
                if (contextRefSource is WorksheetBase context)
                    wb = context._workbook;
                else
                {
                    // Workbook / ExternalWorkbook
                    wb = contextRefSource as Workbook;
                    if (wb == null)
                    {
                        // Any other context is treated as an external workbook, which supplies its
                        // own view of the sheet.
                        source = ((GrapeCity.Spreadsheet.ExternalWorkbook)contextRefSource).GetExternalWorksheet(rs, true);
                        return;
                    }
                }
                // A worksheet from a different workbook is swapped for the context workbook's
                // external-worksheet view of it; a sheet from the same workbook is left unchanged.
                if (rs._workbook != wb)
                {
                    source = wb.GetExternalWorksheet(rs);
                }
            }
            else
            {
                // An external sheet gives #REF! only when its refresh failed, its workbook is not
                // linked and the workbook is missing.
                if (source is ExternalWorksheet eS && eS._refreshError && !eS._externalWorkbook.IsLinked() && eS._externalWorkbook.IsMissing)
                {
                    Error = CalcError.Ref;
                }
            }
        }

        #region internal

        /// <summary>
        /// Calculates every queued entry. After a restart the whole queue is processed again. The
        /// caller's circularDetected flag is set when any calculation reports state 1.
        /// </summary>
        internal void CalculateFullStack(ref bool circularDetected)
        {
            WorkbookSet workbookSet = _workbookSet;
            bool hasCellValueChangedFunction = workbookSet.IsCellValueChangedEventAvailable();
            CalculationEngine calcEngine = workbookSet._calcEngine;

            bool restart;
            do
            {
                restart = false;
                // Error and full-stack state are reset at the start of each pass, so one pass does
                // not carry over into the next.
                _calcError = CalcError.None;
                _fullStack = false;
                int last = _calculationEntries._size - 1;
                CalculationEntry[] inner = _calculationEntries._innerArray;
                // First, every queued formula is marked as calculating and its error bit is
                // cleared, so PushFullStackEntry can queue it again during this pass.
                for (int i = 0; i <= last; i++)
                {
                    CalculationEntry calculationEntry = inner[i];
                    ColumnData cd = calcEngine._expressionRanges[calculationEntry.ExprRangeIndex].Container.ColumnData;
                    ref FormulaData fd = ref cd.GetFormulaDataRef(calculationEntry.RowIndex);
                    fd._flags = (fd._flags & ~FormulaData.FormulaDataFlags.FullStackError)
                                | FormulaData.FormulaDataFlags.FullStackCalculating;
                }

                // Entries are taken from the end, newest first. Setting _size to t leaves only
                // entries 0..t-1 pending before entry t is calculated.
                for (int t = last; t >= 0; t--)
                {
                    _calculationEntries._size = t;
                    CalculationEntry calculationEntry = inner[t];
                    ColumnData cd = calcEngine._expressionRanges[calculationEntry.ExprRangeIndex].Container.ColumnData;
                    // The cell becomes the evaluation context for its own formula and must be
                    // exited on every path, including the restart path.
                    EnterContext(cd._worksheet, calculationEntry.RowIndex, cd.ColumnIndex, true);

                    ref FormulaData fd = ref cd.GetFormulaDataRef(calculationEntry.RowIndex);
                    fd._flags &= ~FormulaData.FormulaDataFlags.FullStackError;
                    byte state = fd.Calculate(calcEngine, this, cd, calculationEntry.RowIndex, true, true, true);
                    // State 2 exits the context, rotates the queue right and restarts the pass, so
                    // a deferred cell is handled in a new order.
                    if (state == 2)
                    {
                        ExitContext(true);
                        _calculationEntries.RotateRight();
                        restart = true;
                        break;
                    }
                    if (state == 1)
                    {
                        circularDetected = true;
                    }
                    // Calculated cells are recorded for cell-value-changed notification only when
                    // that event is available.
                    if (hasCellValueChangedFunction)
                    {
                        workbookSet.TrackCalculatedCell((Worksheet)cd._worksheet, calculationEntry.RowIndex, cd.ColumnIndex);
                    }
                    ExitContext(true);
                }
            } while (restart);
            // After the final pass the error, the full-stack flag and the queue are reset to
            // empty.
            _calcError = CalcError.None;
            _fullStack = false;
            _calculationEntries.Clear();
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal void PushFullStackEntry(ref FormulaData formulaData, int rowIndex)
        {
            // The FullStackError bit marks a formula as already queued, so each formula is added
            // at most once until CalculateFullStack clears the bit. In both branches
            // FullStackCalculating is cleared.
            if ((formulaData._flags & FormulaDataFlags.FullStackError) == 0)
            {
                formulaData._flags = (formulaData._flags & ~FormulaData.FormulaDataFlags.FullStackCalculating) | FormulaDataFlags.FullStackError;
                _calculationEntries.Add(new CalculationEntry(formulaData._exprRangeIndex, rowIndex));
            }
            else
            {
                formulaData._flags &= ~FormulaData.FormulaDataFlags.FullStackCalculating;
            }
        }

        protected override GrapeCity.CalcEngine.RangeCache CreateRangeCache(IReferenceSource source, int row, int column, int row2, int column2)
        {
            // A cache is always returned. It is registered only when Range or RangeValue caching
            // is on and the source is a Worksheet.
            var cache = new SpreadsheetRangeCache(source, row, column, row2, column2);
            if ((CacheOptions & (CacheOptions.Range | CacheOptions.RangeValue)) != 0)
            {
                if (source is Worksheet worksheet)
                {
                    // The cache is registered for tracking, and a RangeCell dependency over
                    // row..row2, column..column2 links edits in that rectangle to the cache's
                    // expression range index.
                    _workbookSet._calcEngine.AddTrackingCellData(cache);
                    worksheet._dependencyTree.AddSolidDependency(row, column, row2, column2,
                        PrecedentFlags.RangeCell, cache.ExpressionRangeIndex);
                }
            }
            return cache;
        }
        /// <summary>
        /// (x1, y1) から (x2, y2) までの範囲のセル列を取得するための内部キャッシュの作成オプションを取得または設定します。
        /// </summary>
        /// <value>
        /// (x1, y1) から (x2, y2) までの範囲のセル列を取得するための内部キャッシュの作成オプションです。
        /// </value>
        public override CacheOptions CacheOptions
        {
            get
            {
                return base.CacheOptions;
            }
            set
            {
                // Setting the same options again does nothing.
                CacheOptions currentCacheOptions = CacheOptions;
                if (currentCacheOptions == value)
                {
                    return;
                }
                base.CacheOptions = value;
                // The cleanup runs only when the previous options had both Range and RangeValue
                // set, whatever the new value is.
                if ((currentCacheOptions & (CacheOptions.Range | CacheOptions.RangeValue)) == (CacheOptions.Range | CacheOptions.RangeValue))
                {
                    var calcEngine = _workbookSet._calcEngine;
                    var treeHead = calcEngine._trackingCalcNode;
                    // Tracking nodes form a linked list threaded through _expressionRanges by
                    // _nextIndex, and index 0 ends the list.
                    int targetExprRangeIndex = treeHead.HeadExpressionRangeIndex;
                    if (targetExprRangeIndex != 0)
                    {
                        ExpressionRange[] exprRanges = calcEngine._expressionRanges;
                        do
                        {
                            // The next index is read before the node is removed, because removal
                            // may change this node's link.
                            int nextExprIndex = exprRanges[targetExprRangeIndex]._nextIndex;
                            // Only containers that implement ITrackingCellData are removed; other
                            // nodes are skipped but still walked.
                            ITrackingCellData data = exprRanges[targetExprRangeIndex].Container as ITrackingCellData;
                            if (data != null)
                            {
                                calcEngine.RemoveTrackingCellData(data, targetExprRangeIndex);
                            }
                            targetExprRangeIndex = nextExprIndex;
                        } while (targetExprRangeIndex != 0);
                    }
                }
            }
        }

        internal override GrapeCity.CalcEngine.BufferLoader CreateBufferLoader(Value value, bool emptyAsZero)
        {
            // The loader is given this context and the emptyAsZero choice, so it reads cells
            // through this context's rules.
            return new SpreadsheetBufferLoader(value, this, emptyAsZero);
        }

        internal override void GetDataTableValue(IReferenceSource source, int row, int column, Value result, [ConstantExpected] bool dataTableRow, [ConstantExpected] bool dataTableColumn)
        {
            if (dataTableRow)
            {
                // Row-input data tables with spilled arrays enabled: when the target cell is empty
                // or part of a spill, the nearest non-empty cell above it is found.
                if (!dataTableColumn && _enableSpilledArray)
                {
                    if (source is GrapeCity.Spreadsheet.Worksheet worksheet && worksheet.IsEmptyOrSpilledArray(row, column))
                    {
                        var tableFormulaReference = worksheet.FindDataTable(row, column, true);
                        int nonEmptyRow = worksheet.PreviousNonEmptyRowInColumn((ColumnData)null, column, row, false, true);
                        // That cell is calculated only if it lies below the data table's formula
                        // row and holds a formula. Its spill can then fill the target before the
                        // read.
                        if (nonEmptyRow > tableFormulaReference.Row && worksheet.GetDataType(nonEmptyRow, column) == ColumnData.DataType.Formula)
                        {
                            worksheet.EnsureCalculatedDataTableCalculationCell(this, nonEmptyRow, column);
                        }
                    }
                }
            }
            else if (_enableSpilledArray)
            {
                // Column-input case: the same check runs along the row, using the nearest
                // non-empty cell to the left and the table's formula column.
                if (source is GrapeCity.Spreadsheet.Worksheet worksheet && worksheet.IsEmptyOrSpilledArray(row, column))
                {
                    var tableFormulaReference = worksheet.FindDataTable(row, column, true);
                    int nonEmptyColumn = worksheet.PreviousNonEmptyColumnInRow(row, column, false, true, true);
                    if (nonEmptyColumn > tableFormulaReference.Column && worksheet.GetDataType(row, nonEmptyColumn) == ColumnData.DataType.Formula)
                    {
                        worksheet.EnsureCalculatedDataTableCalculationCell(this, row, nonEmptyColumn);
                    }
                }
            }
            // The value is always read with directValue set, after any spill source has been made
            // up to date.
            GetValue(source, row, column, result, true);
        }

        internal override Expression SetExplicitReferenceSource(Expression expression, IReferenceSource defaultRefSource, ICalcWorksheet scopedWorksheet, GrapeCity.CalcEngine.FormulaEngine engine)
        {
            return CalculationEngine.SetExplicitReferenceSource(expression, defaultRefSource, (Worksheet?)scopedWorksheet, engine);
        }

        /// <summary>
        /// Get the sum value of the Value type.
        /// </summary>
        /// <param name="value">The Value to be calculated.</param>
        /// <returns>The sum value of the Value type</returns>
        internal override double Sum(Value value)
        {
            //use SumFunctionExpression.Calculate
            return BuiltInFunctions.SumFunctionExpression.Calculate(this, value, ref GettingNumberOptions.Default, 0d);
        }

        /// <summary>
        /// Get the ValueArray from Value type.
        /// </summary>
        /// <param name="value">The value to get ValueArray from.</param>
        /// <returns>The ValueArray type value.</returns>
        internal override ArrayConstants GetValueArray(Value value)
        {
            // A ValuesArray returns its array. An ExpressibleObject is taken to hold a CellRange,
            // whose ArrayValues are returned. Any other value type gives null.
            switch (((GrapeCity.CalcEngine.PrimitiveValue)value)._valueType)
            {
                case GrapeCity.CalcEngine.ValueType.ValuesArray:
                    return ((GrapeCity.CalcEngine.PrimitiveValue)value)._valuesArray;
                case GrapeCity.CalcEngine.ValueType.ExpressibleObject:
                    return ((CellRange)((GrapeCity.CalcEngine.PrimitiveValue)value)._obj).ArrayValues;
            }
            return null;
        }

        #endregion
    }

    /// <summary>
    /// Identifies one queued formula cell by its expression range index and row, which together
    /// locate its column data and FormulaData.
    /// </summary>
    internal struct CalculationEntry
    {
        public int ExprRangeIndex;
        public int RowIndex;

        public CalculationEntry(int exprRangeIndex, int rowIndex)
        {
            ExprRangeIndex = exprRangeIndex;
            RowIndex = rowIndex;
        }
    }
}
