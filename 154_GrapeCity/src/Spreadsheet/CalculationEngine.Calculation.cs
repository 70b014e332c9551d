using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using BindingFlags = System.Reflection.BindingFlags;
#if NETCOREAPP3_0_OR_GREATER
using TripleDouble = System.Runtime.Intrinsics.Vector256<double>;
#endif
using Object = System.Object;
#if WINFORM
using GrapeCity.Windows.SpreadSheet;
using GrapeCity.Windows.SpreadSheet.Data;
using VersionInfo = GrapeCity.Windows.SpreadSheet.VersionInfo;
#endif

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Represents a calculation engine of <see cref="IWorkbookSet"/>.
    /// </summary>
    public sealed partial class CalculationEngine : IAsyncFunctionManager, CalculationEngine.ICalculationEngineHost
    {
        private struct ArrayFormulaSnapshot
        {
            internal Worksheet Worksheet;
            internal ArrayFormulaExpression Expression;
            internal Reference RangeRef;
            internal FormulaData[] FormulaDatas;

            internal ArrayFormulaSnapshot(Worksheet worksheet, ArrayFormulaExpression expression, Reference rangeRef, bool copyData = true) : this(worksheet, expression, ref rangeRef, copyData)
            {
            }

            internal ArrayFormulaSnapshot(Worksheet worksheet, ArrayFormulaExpression expression, ref Reference rangeRef, bool copyData = true)
            {
                Worksheet = worksheet;
                Expression = expression;
                RangeRef = rangeRef;

                if (copyData)
                {
                    WorksheetDataStorage columns = worksheet._dataStorage;
                    int columnCount = rangeRef.ColumnCount;
                    int rowCount = rangeRef.RowCount;
                    FormulaData[] formulaDatas = new FormulaData[columnCount * rowCount];
                    long key = columns.GetQuickAccessKey(rangeRef.Column, out ColumnData columnData);
                    for (int c1 = 0, c2 = 0; c1 < columnCount; c1++)
                    {
                        int arrayIndex = columnData.GetArrayIndex(rangeRef.Row);
                        Array.Copy(columnData._formulaDataHeap.Values, arrayIndex, formulaDatas, c2, rowCount);
                        key = columns.NextNonEmptyQuickAccessKey(key, out columnData);
                        c2 += rowCount;
                    }
                    FormulaDatas = formulaDatas;
                }
                else
                {
                    FormulaDatas = null;
                }
            }
        }

        internal void CalculateInternal(Workbook workbook, int worksheetIndex = -1, bool fullCalculate = false, bool rebuild = false, bool compatibilityFunctionOnly = false)
        {
            WorksheetCollection worksheets = workbook._worksheets;
            if (worksheetIndex < -1 || worksheetIndex >= workbook.Sheets.Count)
                throw new IndexOutOfRangeException("Sheet index must greater than or euqal -1 and less than " + workbook.Sheets.Count.ToString(CultureInfo.InvariantCulture));

            WorkbookSet workbookSet = _workbookSet;
            bool isCalculationOnDemandDisabled = IsCalculationOnDemandDisabled();
            bool isCellValueChangedEventAvailable = workbookSet.IsCellValueChangedEventAvailable();
            if (isCalculationOnDemandDisabled)
                StartTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StartTrackingValueChangedCells();

            SpreadEvaluationContext evaluationContext = _evaluationContext;
            bool isCachingEnabled = evaluationContext.CacheOptions != CacheOptions.Default;
            if (isCachingEnabled)
                evaluationContext.CaptureCaching();

            if (worksheetIndex == -1)
            {
                if (rebuild)
                {
                    workbook.RebuildDependencyTree(false);
                    TriggerVolatileCells();
                    if (_processedCalcNode.HeadExpressionRangeIndex == 0
                        && _volatileAsyncCalcNode.HeadExpressionRangeIndex == 0
                        && _circularCalcNode.HeadExpressionRangeIndex == 0
                        && _viewCalcNode.HeadExpressionRangeIndex == 0)
                    {
                        StartGettingFormulaValuesWhenDirtyAll();
                        goto Finish; // nothing left to recalculate
                    }
                    fullCalculate = true;
                }
                else if (fullCalculate)
                {
                    bool isCircularNodeAvailable = _workbookSet._calcEngine._circularCalcNode.HeadExpressionRangeIndex != 0;

                    if (isCircularNodeAvailable)
                    {
                        if (_processedCalcNode.HeadExpressionRangeIndex != 0)
                            _processedCalcNode.SetDirtyOnly(compatibilityFunctionOnly);
                        if (_volatileAsyncCalcNode.HeadExpressionRangeIndex != 0)
                            _volatileAsyncCalcNode.SetDirtyOnly(false);
                        if (_viewCalcNode.HeadExpressionRangeIndex != 0)
                            _viewCalcNode.SetDirtyOnly(compatibilityFunctionOnly);
                        if (_circularCalcNode.HeadExpressionRangeIndex != 0)
                            _circularCalcNode.SetDirtyOnly();
                    }
                    else if (_processedCalcNode.HeadExpressionRangeIndex != 0 ||
                        _volatileAsyncCalcNode.HeadExpressionRangeIndex != 0)
                    {
                        for (int w1 = 0, w2 = worksheets.Count; w1 < w2; w1++)
                        {
                            Worksheet worksheet = worksheets[w1];
                            if (worksheet.Type == _WorksheetType.Worksheet && worksheet._enableCalculation &&
                                !worksheet.ContainsNoCell())
                            {
                                worksheet._dataStorage.DirtyAllCellsLite(false, compatibilityFunctionOnly);
                            }
                        }
                    }
                    TriggerVolatileCells();
                    if (_processedCalcNode.HeadExpressionRangeIndex == 0
                        && _volatileAsyncCalcNode.HeadExpressionRangeIndex == 0
                        && _circularCalcNode.HeadExpressionRangeIndex == 0
                        && _viewCalcNode.HeadExpressionRangeIndex == 0)
                    {
                        StartGettingFormulaValuesWhenDirtyAll();
                        goto Finish; // nothing left to recalculate
                    }
                }

                if (fullCalculate)
                {
                    StartGettingFormulaValuesWhenDirtyAll();
                }
                else
                {
                    StartGettingFormulaValues(true, true, true);
                }

                for (int w1 = 0, w2 = worksheets.Count; w1 < w2; w1++)
                {
                    Worksheet worksheet = worksheets[w1];
                    if (worksheet.Type == _WorksheetType.Worksheet && worksheet._enableCalculation &&
                        !worksheet.ContainsNoCell())
                    {
                        worksheet._dataStorage.CalculateAllCells(false);
                    }
                }

                if (_circularCalcNode.HeadExpressionRangeIndex != 0)
                {
                    // recalculate normal cells again. but not circular cells.
                    _circularCalcNode.RecalculateNormalCells();
                }
            }
            else
            {
                Worksheet worksheet = workbook._worksheets[worksheetIndex];
                if (worksheet._enableCalculation && !worksheet.ContainsNoCell())
                {
                    if (fullCalculate)
                    {
                        bool isCircularNodeAvailable = _workbookSet._calcEngine._circularCalcNode.HeadExpressionRangeIndex != 0;
                        worksheet._dataStorage.DirtyAllCellsLite(isCircularNodeAvailable, compatibilityFunctionOnly);

                        TriggerVolatileCells();
                        if (_processedCalcNode.HeadExpressionRangeIndex == 0
                            && _volatileAsyncCalcNode.HeadExpressionRangeIndex == 0
                            && _circularCalcNode.HeadExpressionRangeIndex == 0
                            && _viewCalcNode.HeadExpressionRangeIndex == 0)
                        {
                            StartGettingFormulaValuesWhenDirtyAll();
                        }
                        else
                        {
                            StartGettingFormulaValues(true, true, true);
                        }

                        worksheet._dataStorage.CalculateAllCells(false);
                    }
                    else
                    {
                        StartGettingFormulaValues(true, true, true);
                        worksheet._dataStorage.CalculateAllCells(true);
                    }
                }

                if (_circularCalcNode.HeadExpressionRangeIndex != 0)
                {
                    // recalculate normal cells again. but not circular cells.
                    _circularCalcNode.RecalculateNormalCells();
                }
            }

        Finish:
            if (isCachingEnabled)
                evaluationContext.ReleaseCaching();

            if (isCalculationOnDemandDisabled)
                StopTrackingDirtyCells();
            else if (isCellValueChangedEventAvailable)
                workbookSet.StopTrackingValueChangedCells();
        }


        /// <summary>
        /// Calculates the entire workbook.
        /// </summary>
        /// <param name="workbook">The <see cref="IWorkbook"/> to be calculated.</param>
        /// <param name="fullCalculate">True to full calculation. False to only dirty cell's and dependent cells.</param>
        /// <param name="rebuild">True to rebuild dependency tree.</param>
        public void Calculate(IWorkbook workbook, bool fullCalculate = false, bool rebuild = false)
        {
            Workbook wb = (Workbook)workbook;
            CalculateInternal(wb, -1, fullCalculate, rebuild, false);
            wb.NotifyUI(ActionCategory.Layout);
        }

        /// <summary>
        /// Calculates the specific worksheet only.
        /// </summary>
        /// <param name="worksheet">The <see cref="IWorksheet"/> to be calculated.</param>
        public void Calculate(IWorksheet worksheet)
        {
            SpreadEvaluationContext evaluationContext = _evaluationContext;
            bool isCachingEnabled = evaluationContext.CacheOptions != CacheOptions.Default;
            if (isCachingEnabled)
                evaluationContext.CaptureCaching();

            Worksheet ws = (Worksheet)worksheet;
            if (ws.Type == _WorksheetType.Worksheet && ws._enableCalculation && !ws.ContainsNoCell())
            {
                ws._workbookSet._calcEngine.StartGettingFormulaValues(true, true, true);
                ws._dataStorage.CalculateAllCells(true);
            }

            if (isCachingEnabled)
                evaluationContext.ReleaseCaching();
        }

        /// <summary>
        /// Rebuilds all dependecy trees.
        /// </summary>
        public void Rebuild()
        {
            WorkbookCollection workbooks = _workbookSet._workbooks;
            int workbookCount = workbooks.Count;
            for (int c = 0; c < workbookCount; c++)
            {
                Workbook workbook = workbooks[c];
                foreach (Worksheet worksheet in workbook._worksheets)
                    worksheet._dependencyTree?.Clear();
            }

            for (int c = 0; c < workbookCount; c++)
                workbooks[c].RebuildDependencyTree(true);

            var expressionRanges = _expressionRanges;
            var calcNodes = allViewCalcNodes;
            for (int c = 2; c < calcNodes.Length; c++)
            {
                CalcNode calcNode = calcNodes[c];
                int exprRangeIndex = calcNode.HeadExpressionRangeIndex;
                while (exprRangeIndex != 0)
                {
                    int nextExprRangeIndex = expressionRanges[exprRangeIndex]._nextIndex;
                    if (expressionRanges[exprRangeIndex].CalcNodeType < CalcNodeType.Processed)
                    {
                        MoveToUntouchedCalcNode(exprRangeIndex);
                        exprRangeIndex = nextExprRangeIndex;
                    }
                    else
                    {
                        exprRangeIndex = calcNode.HeadExpressionRangeIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Evaluates the specified formula in the specified <see cref="IWorksheet"/> and context cell.
        /// </summary>
        /// <param name="formula">The formula to calculate.</param>
        /// <param name="worksheet">The <see cref="IWorksheet"/> to calculate in.</param>
        /// <param name="contextCell"><see cref="Reference"/> of the cell that is about to calculate on.</param>
        /// <returns><see cref="GrapeCity.CalcEngine.IValue"/> calculated. If a parsing error occurs, null will be returned.</returns>
        public GrapeCity.CalcEngine.IValue Evaluate(string formula, IWorksheet worksheet, CellReference contextCell)
        {
            Value result = new Value();
            return EvaluateFormula(formula, (Worksheet)worksheet, contextCell.Row, contextCell.Column, result) ? result : null;
        }

        private bool EvaluateFormula(string formula, Worksheet worksheet, int row, int column, Value result)
        {
            FormulaEngine engine = worksheet._workbook.FormulaEngine;
            engine.EnterContext(worksheet, row, column);
            bool parsing = engine.Parse(formula, out Expression expression, false);
            engine.ExitContext();

            if (parsing)
                Evaluate(expression, worksheet, row, column, result);

            return parsing;
        }

        internal void Evaluate(Expression expression, Worksheet worksheet, int row, int column, Value result)
        {
            if (_isProcessingUntouched)
            {
#pragma warning disable SPR0200
                result.SetValue(CalcError.Calc);
#pragma warning restore SPR0200
                return;
            }

            ProcessUntouchedExpressionRanges(true, true, true);

            SpreadEvaluationContext evaluationContext = _evaluationContext;
            bool isCachingEnabled = evaluationContext.CacheOptions != CacheOptions.Default;
            if (isCachingEnabled)
                evaluationContext.CaptureCaching();

            evaluationContext.EnterContext(worksheet, row, column, true);
            expression.EvaluateCore(evaluationContext, result, true);

            if (evaluationContext._calcError != CalcError.Success)
            {
#pragma warning disable SPR0200
                result.SetValue(evaluationContext._calcError);
#pragma warning restore SPR0200
            }
            else
            {
                ValueType valueType = result._valueType;
                if ((valueType == ValueType.Range || valueType == ValueType.Column || valueType == ValueType.Row) && result._refSource == null)
                    result._refSource = worksheet;
            }

            evaluationContext.ExitContext(true);

            if (isCachingEnabled)
                evaluationContext.ReleaseCaching();
        }

        internal bool Calculate(bool full)
        {
            return false;
        }

        void ICalculationEngineHost.OnPendingFinalize()
        {
        }

        public bool TriggerVolatileCells()
        {
            bool result;
            if ((result = this._volatileAsyncCalcNode.HeadExpressionRangeIndex != 0) ||
                (this._circularCalcNode.HeadExpressionRangeIndex != 0 &&
                this._workbookSet.CalculationEngine.Iterative) ||
                this._viewCalcNode.FirstPartTailExpressionRangeIndex != 0 ||
                this._externalVariableCalcNode.FirstPartTailExpressionRangeIndex != 0)
            {
                this._workbookSet._calcEngine._volatileCellsRecalculateRequired = true;
                return true;
            }

            this._workbookSet._calcEngine._volatileCellsRecalculateRequired =
                this._untouchedCalcNode.HeadExpressionRangeIndex != 0 ||
                this._viewUntouchedCalcNode.HeadExpressionRangeIndex != 0;

            return result;
        }

        internal bool IsVolatileCellsAvailable()
        {
            return this._volatileAsyncCalcNode.HeadExpressionRangeIndex != 0 ||
                (this._circularCalcNode.HeadExpressionRangeIndex != 0 &&
                this._workbookSet.CalculationEngine.Iterative) ||
                this._viewCalcNode.FirstPartTailExpressionRangeIndex != 0 ||
                this._externalVariableCalcNode.FirstPartTailExpressionRangeIndex != 0 ||
                this._untouchedCalcNode.HeadExpressionRangeIndex != 0 ||
                this._viewUntouchedCalcNode.HeadExpressionRangeIndex != 0;
        }

        internal void BreakLink(ExternalWorkbook externalWorkbook)
        {
            Workbook workbook = externalWorkbook._associatedWorkbook;
            ExpressionRange[] expressionRanges = _expressionRanges;
            foreach (CalcNode calcNode in linkedCalcNodes)
            {
                int c1 = calcNode.HeadExpressionRangeIndex;
                if (c1 != 0)
                {
                    int c2;
                    do
                    {
                        c2 = expressionRanges[c1]._nextIndex;
                        Expression expression = expressionRanges[c1].Expression;
                        if ((expression._exprFlags & ExpressionFlags.ReferToExternalWorkbook) != 0)
                        {
                            IExpressionRangeContainer container = expressionRanges[c1].Container;
                            ColumnData columnData = container.ColumnData;
                            bool isOtherWorkbook;
                            if (columnData != null)
                                isOtherWorkbook = !ReferenceEquals(columnData._worksheet._workbook, workbook);
                            else
                                isOtherWorkbook = container is ExternalVariable externalVariable && !ReferenceEquals(externalVariable._workbook, workbook);

                            if (isOtherWorkbook && expression.RefersToWorkbook(externalWorkbook))
                                expressionRanges[c1].ConvertToValues();
                        }

                        c1 = c2;
                    }
                    while (c2 != 0);
                }
            }
        }

        internal void ChangeLink(ExternalWorkbook externalWorkbook, ExternalWorkbook newExternalWorkbook)
        {
            Workbook workbook = externalWorkbook._associatedWorkbook;
            ExpressionRange[] expressionRanges = _expressionRanges;
            foreach (CalcNode calcNode in linkedCalcNodes)
            {
                int arrayIndex = calcNode.HeadExpressionRangeIndex;
                if (arrayIndex != 0)
                {
                    int nextIndex;
                    do
                    {
                        nextIndex = expressionRanges[arrayIndex]._nextIndex;
                        Expression expression = expressionRanges[arrayIndex].Expression;
                        if ((expression._exprFlags & ExpressionFlags.ReferToExternalWorkbook) != 0)
                        {
                            if (expression.RefersToWorkbook(externalWorkbook))
                            {
                                Expression newExpression = RetargetReferenceSource(expression, externalWorkbook, newExternalWorkbook);
                                if (!ReferenceEquals(newExpression, expression))
                                {
                                    ColumnData columnData = expressionRanges[arrayIndex].Container.ColumnData;
                                    if (columnData != null)
                                    {
                                        int columnIndex = columnData.ColumnIndex;
                                        ((Worksheet)columnData._worksheet).SetExpressionInternal(expressionRanges[arrayIndex]._startRow,
                                            columnIndex, expressionRanges[arrayIndex]._endRow, columnIndex, ref newExpression, false, false, false);
                                    }
                                    else
                                    {
                                        Debug.Fail("All cases must be reviewed.");
                                        throw new InvalidOperationException();
                                    }
                                }
                            }
                        }

                        arrayIndex = nextIndex;
                    }
                    while (nextIndex != 0);
                }
            }
        }

        [Conditional("VERIFY")]
        internal void ValidateExpressionRanges()
        {
            int freeIndex = expressionCounter;
            while (freeIndex != 0)
            {
                if (_expressionRanges[freeIndex].Container != null)
                    throw new InvalidOperationException();

                freeIndex = _expressionRanges[freeIndex]._nextIndex;
            }

            int total = 0;
            for (int c = 0; c < _expressionRanges.Length; c++)
            {
                if (_expressionRanges[c].Container != null && _expressionRanges[c].Container.ColumnData.ColumnIndex == 0)
                {
                    total += _expressionRanges[c]._endRow - _expressionRanges[c]._startRow + 1;
                    if (total > 4)
                        throw new InvalidOperationException();
                }
            }
        }

        private void GrowExpressionRanges()
        {
            int oldSize = _expressionRanges.Length;
            int newSize = Math.Max(oldSize + 4, oldSize + (oldSize >> 1));

            Array.Resize(ref _expressionRanges, newSize);
            expressionCounter = oldSize;

            for (int c = oldSize; c < newSize; c++)
                _expressionRanges[c]._nextIndex = c + 1;

            _expressionRanges[newSize - 1]._nextIndex = 0;
        }

        #region Inner Classes
        internal sealed class AdjustExpressionDataWrapper
        {
            public AdjustExpressionData AdjustData;

            public AdjustExpressionDataWrapper(ref AdjustExpressionData adjustData)
            {
                AdjustData = adjustData;
            }

            internal void AddDependentExpressionRange(ref ExpressionRange expressionRange)
            {
                int row;
                IExpressionRangeContainer container = expressionRange.Container;
                Worksheet worksheet = container.GetWorksheet();
                int column = container.GetColumnIndex();
                Expression formula = expressionRange.Expression;
                FormulaType formulaType = formula.FormulaType;
                if (formulaType <= FormulaType.ArrayFormula) //Array Formula
                {
                    Reference r = ((ArrayFormulaExpression)formula).Range;
                    if (column == r.Column)
                    {
                        row = r.Row;
                        AdjustData.AddDependentCells(worksheet, row, column, r.Row2, r.Column2, worksheet.GetFormula(row, column, formula, false), formulaType);
                    }
                }
                else
                {
                    row = expressionRange._startRow;
                    AdjustData.AddDependentCells(worksheet, row, column, expressionRange._endRow, column, worksheet.GetFormula(row, column, formula, false), FormulaType.Normal);
                }
            }
        }

        private sealed class AdjustContext
        {
            public ExpressionFlags RequiredFlags;
            public Func<ExpressionRange[], int, IStructuredObject, AdjustExpressionDataWrapper, object, bool> Predicate;
            public IStructuredObject StructuredObject;
            public AdjustExpressionDataWrapper Wrapper;
            public object Context;
            public int collectedCount;
            public int[] collectedIndices;
            public DependentCellsData DependentCells;

            internal bool TryCollect(ExpressionRange[] expressionRanges, int exprRangeIndex)
            {
                IExpressionRangeContainer container = expressionRanges[exprRangeIndex].Container;
                if (container != null)
                {
                    Expression expression = expressionRanges[exprRangeIndex].Expression;
                    if (!ReferenceEquals(expression, null) && (expression._exprFlags & RequiredFlags) == RequiredFlags)
                    {
                        expressionRanges[exprRangeIndex].State |= ExpressionRangeState.PreventDependentsProcessing;
                        if (Predicate(expressionRanges, exprRangeIndex, StructuredObject, Wrapper, Context))
                        {
                            if (collectedCount == collectedIndices.Length)
                                Array.Resize(ref collectedIndices, Math.Max(1, collectedCount << 1));
                            collectedIndices[collectedCount++] = exprRangeIndex;

                            expression = expressionRanges[exprRangeIndex].Expression;
                            if (container.Type == ExpressionRangeType.ExternalVariable)
                            {
                                ExternalVariable externalVariable = (ExternalVariable)container;
                                if (externalVariable.IsEvaluatable())
                                {
                                    externalVariable._expression = expression;
                                    DependentCells.PushDependentRange(externalVariable._exprRangeIndex);
                                }
                            }
                        }
                        else
                        {
                            expressionRanges[exprRangeIndex].State &= ~ExpressionRangeState.PreventDependentsProcessing;
                        }
                    }
                }
                return false;
            }
        }

        internal struct PendingFinalizeData
        {
            public DynamicArray<ExternalVariable> DirtyingExternalVariables;
            public DynamicArray<ITrackingCellData> StopTrackingCellData;
            public DynamicArray<TupleCore<WorksheetReference, bool>> ChangedCircularCells;

            public bool DetectCircularCells;
            public bool _notifyingCircularCells;
        }
        #endregion

        private interface ICalculationEngineHost
        {
            void OnPendingFinalize();
        }

        #region Public Static Methods
        /// <summary>
        /// Calculates <see href="https://support.microsoft.com/en-us/office/SUM-function-043e1c7d-7726-4e80-8f32-07b23e057f89">SUM</see> function for the specific range calculation.
        /// </summary>
        /// <param name="context">The <see cref="IEvaluationContext"/> in the function expression context.</param>
        /// <param name="source">The <see cref="IReferenceSource"/> to the function is associated with.</param>
        /// <param name="row">The row number of the first range.</param>
        /// <param name="column">The column number of the first range.</param>
        /// <param name="row2">The row number of the last range.</param>
        /// <param name="column2">The column number of the last range.</param>
        /// <returns>The double-precision floating-point number presenting sum of the specified range.</returns>
        public static double Sum(IEvaluationContext context, IReferenceSource source, int row, int column, int row2, int column2)
        {
            return source is WorksheetBase worksheet ? SumFunctionExpression.Calculate((EvaluationContext)context, worksheet, row, column, row2, column2, ref GettingNumberOptions.Default) : double.NaN;
        }

        /// <summary>
        /// Calculates <see href="https://support.microsoft.com/en-us/office/MIN-function-61635d12-920f-4ce2-a70f-96f202dcc152">MIN</see> function for the specific range calculation.
        /// </summary>
        /// <param name="context">The <see cref="IEvaluationContext"/> in the function expression context.</param>
        /// <param name="source">The <see cref="IReferenceSource"/> to the function is associated with.</param>
        /// <param name="row">The row number of the first range.</param>
        /// <param name="column">The column number of the first range.</param>
        /// <param name="row2">The row number of the last range.</param>
        /// <param name="column2">The column number of the last range.</param>
        /// <returns>The double-precision floating-point number presenting the minimum in the specified range.</returns>
        public static double Min(IEvaluationContext context, IReferenceSource source, int row, int column, int row2, int column2)
        {
            return source is WorksheetBase worksheet
                && MinFunctionExpression.GetMin((EvaluationContext)context, worksheet, row, column, row2, column2, out double value, ref GettingNumberOptions.Default, out bool calcError)
                && !calcError
                ? value : double.NaN;
        }


        /// <summary>
        /// Calculates <see href="https://support.microsoft.com/en-us/office/MAX-function-e0012414-9ac8-4b34-9a47-73e662c08098">MAX</see> function for the specific range calculation.
        /// </summary>
        /// <param name="context">The <see cref="IEvaluationContext"/> in the function expression context.</param>
        /// <param name="source">The <see cref="IReferenceSource"/> to the function is associated with.</param>
        /// <param name="row">The row number of the first range.</param>
        /// <param name="column">The column number of the first range.</param>
        /// <param name="row2">The row number of the last range.</param>
        /// <param name="column2">The column number of the last range.</param>
        /// <returns>The double-precision floating-point number presenting the maximum in the specified range.</returns>
        public static double Max(IEvaluationContext context, IReferenceSource source, int row, int column, int row2, int column2)
        {
            return source is WorksheetBase worksheet
                && MaxFunctionExpression.GetMax((EvaluationContext)context, worksheet, row, column, row2, column2, out double value, ref GettingNumberOptions.Default, out bool calcError)
                && !calcError
                ? value : double.NaN;
        }
        #endregion
    }
}
