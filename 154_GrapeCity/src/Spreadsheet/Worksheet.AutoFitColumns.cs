/*
 * Computes aggregate values over a cell range and auto-fits column widths to cell content for the
 * partial Worksheet class. For aggregates, Aggregate wraps the range in a reference Value and
 * clears the error on the workbook set's shared evaluation context. ApplyAggregateFunction then
 * turns the AggregateOption into GettingNumberOptions, runs the matching calculator, and lets any
 * error raised on the context replace the result. For auto-fit, AutoFitColumn reads the column
 * axis data to mark each column in the span as measured or skipped (-1).
 * CollectColumnPreferredWidths measures the chosen columns from stored column data, and falls back
 * to ScanColumnPreferredWidths and GetColumnPreferredSize, which measure from styles alone. Only
 * widths above zero are written back through the layout manager; the AutoFitRow overloads forward
 * to a column-range overload covering every column.
 */
using GrapeCity.Spreadsheet.Axis;
using GrapeCity.Spreadsheet.CalcEngine;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.IO.Exchangeable;
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization.Json;
using GrapeCity.CalcEngine;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Excel;
using CalcError = GrapeCity.CalcEngine.CalcError;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.CalcEngine.BuiltInFunctions;


namespace GrapeCity.Spreadsheet
{
    partial class Worksheet
    {
        /// <summary>
        /// Reads its input from rslt, which must hold a range reference, and overwrites rslt with
        /// the result. The error on evaluationContext must be CalcError.None on entry, because any
        /// error left there at the end replaces the computed value.
        /// </summary>
        private IPrimitiveValue ApplyAggregateFunction(GrapeCity.CalcEngine.AggregateFunction agg, GrapeCity.Spreadsheet.CalcEngine.SpreadEvaluationContext evaluationContext, ref Value rslt, GrapeCity.CalcEngine.AggregateOption option = GrapeCity.CalcEngine.AggregateOption.IgnoreHidden)
        {
            #region Setup advanced options
            //
            // set up advanced options
            //
            GettingNumberOptions advancedOption = GettingNumberOptions.Default;
            // Count of values included, filled by the Avg and the four statistics branches and
            // used as the divisor.
            int nCnt = 0;

            // Options not listed keep GettingNumberOptions.Default. With the default parameter
            // IgnoreHidden, only AllowHidden is turned off. Each "NestedAggregation" variant also
            // turns off AllowAggregateFunctions.
            switch (option)
            {
                case GrapeCity.CalcEngine.AggregateOption.IgnoreNestedAggregation:
                    advancedOption.AllowAggregateFunctions = false;
                    break;
                case GrapeCity.CalcEngine.AggregateOption.IgnoreHiddenNestedAggregation:
                    advancedOption.AllowHidden = false;
                    advancedOption.AllowAggregateFunctions = false;
                    break;
                case GrapeCity.CalcEngine.AggregateOption.IgnoreErrorNestedAggregation:
                    advancedOption.IncludeError = false;
                    advancedOption.AllowAggregateFunctions = false;
                    break;

                case GrapeCity.CalcEngine.AggregateOption.IgnoreHiddenErrorNestedAggregation:
                    advancedOption.AllowHidden = false;
                    advancedOption.IncludeError = false;
                    advancedOption.AllowAggregateFunctions = false;
                    break;

                case GrapeCity.CalcEngine.AggregateOption.IgnoreHidden:
                    advancedOption.AllowHidden = false;
                    break;
                case GrapeCity.CalcEngine.AggregateOption.IgnoreError:
                    advancedOption.IncludeError = false;
                    break;
                case GrapeCity.CalcEngine.AggregateOption.IgnoreHiddenError:
                    advancedOption.AllowHidden = false;
                    advancedOption.IncludeError = false;
                    break;
            }


            #endregion

            // Avg, Count, CountA, Max, Min and Sum set both AllowOnlyReference and
            // AllowMultiReference. Product and the four statistics set only AllowOnlyReference.
            switch (agg)
            {
                case GrapeCity.CalcEngine.AggregateFunction.Avg:
                    {
                        advancedOption.AllowOnlyReference = true;
                        advancedOption.AllowMultiReference = true;
                        double d = 0;
                        // Returns the sum in d and the number of values in nCnt. For example,
                        // cells holding 2, 4 and 9 give d = 15 and nCnt = 3, so the average is 5.
                        AverageFunctionExpression.SumWithCount(evaluationContext, rslt, out d, out nCnt, ref advancedOption, false);
                        // With no values the division is skipped; the DivideByZero set here makes
                        // the final error check overwrite the 0 with the error.
                        if (nCnt == 0)
                        {
                            evaluationContext.Error = CalcError.DivideByZero;
                            rslt.SetValue(evaluationContext, 0);
                        }
                        else
                            rslt.SetValue(evaluationContext, d / nCnt);

                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Count:
                    {
                        advancedOption.AllowOnlyReference = true;
                        advancedOption.AllowMultiReference = true;
                        rslt.SetValue(CountFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, true));
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.CountA:
                    {
                        advancedOption.AllowOnlyReference = true;
                        advancedOption.AllowMultiReference = true;
                        // CountA differs from Count only by also counting text and logical values.
                        advancedOption.IncludeTextAndLogical = true;
                        rslt.SetValue(evaluationContext, CountFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, true));
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Max:
                    {
                        advancedOption.AllowOnlyReference = true;
                        advancedOption.AllowMultiReference = true;
                        // Starting at negative infinity means the first value found always becomes
                        // the maximum. bIsNoData reports that nothing was read, and the result is
                        // then forced to 0.
                        double dMax = double.NegativeInfinity;
                        dMax = MaxFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, dMax, out bool bIsNoData);
                        if (bIsNoData)
                        {
                            dMax = 0.0;
                        }
                        rslt.SetValue(evaluationContext, dMax);
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Min:
                    {
                        advancedOption.AllowOnlyReference = true;
                        advancedOption.AllowMultiReference = true;
                        // The mirror of Max: start at positive infinity, and an empty input gives
                        // 0 instead of infinity.
                        double dMin = double.PositiveInfinity;
                        dMin = MinFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, dMin, out bool bIsNoData);
                        if (bIsNoData)
                        {
                            dMin = 0.0;
                        }

                        rslt.SetValue(evaluationContext, dMin);
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Product:
                    {
                        advancedOption.AllowOnlyReference = true;
                        // 1 is the neutral start value for a running product.
                        double dMul = 1;
                        bool bIsNoData = false;
                        rslt.SetValue(evaluationContext, ProductFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, dMul, ref bIsNoData));
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.StdDev:
                    {
                        advancedOption.AllowOnlyReference = true;
                        double dSum = 0;
                        double dSumSqr = 0;
                        // Accumulates Σx into dSum, Σx² into dSumSqr and the value count into
                        // nCnt. All four statistics derive their result from these three numbers.
                        AggregateArgumentExtensions.AccumulateValueStatistics(evaluationContext, rslt, ref dSum, ref dSumSqr, ref nCnt, ref advancedOption);
                        // Sample deviation divides by n(n-1), so at least two values are needed;
                        // one or zero values give DivideByZero.
                        if (nCnt <= 1)
                        {
                            evaluationContext.Error = CalcError.DivideByZero;
                            rslt.SetValue(CalcError.DivideByZero);
                        }
                        else
                        {
                            // Sample standard deviation sqrt((n·Σx² − (Σx)²) / (n(n−1))). For 2,
                            // 4, 9: n = 3, Σx = 15, Σx² = 101, (303 − 225) / 6 = 13, so the result
                            // is about 3.606. Math.Max(0, …) keeps a slightly negative rounding
                            // result from reaching Math.Sqrt.
                            rslt.SetValue(evaluationContext, Math.Sqrt(Math.Max(0, (nCnt * dSumSqr - dSum * dSum) / (nCnt * (nCnt - 1d)))));
                        }
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.StdDevP:
                    {
                        advancedOption.AllowOnlyReference = true;
                        double dSum = 0;
                        double dSumSqr = 0;
                        AggregateArgumentExtensions.AccumulateValueStatistics(evaluationContext, rslt, ref dSum, ref dSumSqr, ref nCnt, ref advancedOption);
                        // Population deviation divides by n², so only an empty input is an error.
                        if (nCnt == 0)
                        {
                            evaluationContext.Error = CalcError.DivideByZero;
                            rslt.SetValue(evaluationContext, 0);
                        }
                        else
                        {
                            // Population form sqrt((n·Σx² − (Σx)²) / n²). For 2, 4, 9 this is
                            // sqrt(78 / 9), about 2.944.
                            rslt.SetValue(evaluationContext, Math.Sqrt(Math.Max(0, (nCnt * dSumSqr - dSum * dSum) / ((double)nCnt * (double)nCnt))));
                        }

                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Sum:
                    advancedOption.AllowOnlyReference = true;
                    advancedOption.AllowMultiReference = true;
                    rslt.SetValue(evaluationContext, SumFunctionExpression.Calculate(evaluationContext, rslt, ref advancedOption, 0d));
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.Var:
                    {
                        advancedOption.AllowOnlyReference = true;
                        double dSum = 0;
                        double dSumSqr = 0;
                        AggregateArgumentExtensions.AccumulateValueStatistics(evaluationContext, rslt, ref dSum, ref dSumSqr, ref nCnt, ref advancedOption);
                        // Same rule as StdDev: fewer than two values means DivideByZero, which the
                        // final check turns into the result.
                        if (nCnt <= 1)
                        {
                            evaluationContext.Error = CalcError.DivideByZero;
                            rslt.SetValue(evaluationContext, 0);
                        }
                        else
                            rslt.SetValue(evaluationContext, Math.Max(0, (nCnt * dSumSqr - dSum * dSum) / (nCnt * (nCnt - 1d))));
                    }
                    break;
                case GrapeCity.CalcEngine.AggregateFunction.VarP:
                    {
                        advancedOption.AllowOnlyReference = true;
                        double dSum = 0;
                        double dSumSqr = 0;
                        AggregateArgumentExtensions.AccumulateValueStatistics(evaluationContext, rslt, ref dSum, ref dSumSqr, ref nCnt, ref advancedOption);
                        // A single value gives variance 0 with no error. Only an empty input
                        // raises DivideByZero.
                        if (nCnt <= 1)
                        {
                            if (nCnt == 0)
                            {
                                evaluationContext.Error = CalcError.DivideByZero;
                            }
                            rslt.SetValue(evaluationContext, 0);
                        }
                        else
                            rslt.SetValue(evaluationContext, Math.Max(0, (nCnt * dSumSqr - dSum * dSum) / ((double)nCnt * nCnt)));
                    }
                    break;
                // cases below are not implemented.
                case GrapeCity.CalcEngine.AggregateFunction.Conf:
                case GrapeCity.CalcEngine.AggregateFunction.FreqD:
                case GrapeCity.CalcEngine.AggregateFunction.GeoMean:
                case GrapeCity.CalcEngine.AggregateFunction.HarMean:
                case GrapeCity.CalcEngine.AggregateFunction.Kurt:
                case GrapeCity.CalcEngine.AggregateFunction.Pctl:
                case GrapeCity.CalcEngine.AggregateFunction.Skew:
                case GrapeCity.CalcEngine.AggregateFunction.Trim:
                    break;
            }
            // Errors raised by a branch above or inside a calculator win over the numeric result
            // that was stored.
            if (evaluationContext.Error != CalcError.None)
            {
                rslt.SetValue(evaluationContext.Error);
            }
            return rslt;
        }

        /// <summary>
        /// Computes the result value of the function over a specified range
        /// </summary>
        /// <returns>result of operation</returns>
        public IPrimitiveValue Aggregate(GrapeCity.CalcEngine.AggregateFunction func, int row, int column, int row2, int column2, GrapeCity.CalcEngine.AggregateOption option = GrapeCity.CalcEngine.AggregateOption.IgnoreHidden)
        {
            // Builds the range from two corner cells, for example (0, 0) and (9, 2) for rows 0–9
            // of columns 0–2.
            RangeReference rng = new RangeReference(new CellReference(row, column), new CellReference(row2, column2));
            Value v = new Value();
            // The evaluation context belongs to the calc engine shared by the workbook set.
            // Clearing its error first keeps an error left over from earlier evaluation from
            // replacing this result.
            SpreadEvaluationContext evalContext = _workbook._workbookSet._calcEngine._evaluationContext;
            evalContext.SetErrorDirect(CalcError.None);

            // v starts as a reference to the range on this sheet, and ApplyAggregateFunction
            // replaces it in place with the aggregate. Its return value is therefore not needed
            // here.
            v.SetReference(rng, this);
            ApplyAggregateFunction(func, evalContext, ref v, option);
            return v;
        }

        internal bool IsSizeCompatibleWithExcel()
        {
            // 1048576 rows and 16384 columns are the largest sheet size Excel supports; a larger
            // count in either direction fails the check.
            return _rowCount <= 1048576 && _columnCount <= 16384;
        }

        // for auto fit in one column
        private int GetColumnPreferredSize(int nCol, int nRow, int nRow2)
        {
            // Gathers the style formats used by the column over rows nRow..nRow2. The width is
            // then measured from each distinct style rather than from cell values. The result
            // stays -1 when nothing was measured, and callers keep only positive widths.
            ColumnCellStyleFormatCollector sfc = new ColumnCellStyleFormatCollector(this, nCol, nRow, nRow2);
            sfc.Process();

            IntervalArray<int> neighbourStyleFormat = sfc.collectedStyleFormat;
            int widthSize = -1;

            WorkbookStyleStorage workbookStyleStorage = _workbook._styles._workbookStyleStorage;
            CfExecutedResult cfResultStorage = default;
            Styles styles;
            styles = _workbook._styles;
            // int.MinValue marks the absence of a column style or of a number format. A
            // column-level format that defines a CellType is measured using the render style of
            // row -1, which stands for the column itself.
            if (sfc._columnStyleDataId != int.MinValue)
            {
                StyleData styleData = workbookStyleStorage._styleDatas.Get(sfc._columnStyleDataId);
                if (styleData._numberFormatID != int.MinValue)
                {
                    NumberFormat fmt = workbookStyleStorage._numberFormats.Get(styleData._numberFormatID);
                    if (fmt.CellType != null)
                    {
                        // When a render style is produced it is normalized before measuring.
                        // Otherwise cfResultStorage stays as returned and is still passed on.
                        if (styles.GetRenderStyle(this, -1, nCol, CellRenderOptions.Default, out cfResultStorage))
                        {
                            styles.Normalize(ref cfResultStorage);
                        }

                        widthSize = Math.Max(widthSize, GetPreferredCellSize(nRow, nCol, ref cfResultStorage, null, double.PositiveInfinity, false));
                    }
                }
            }


            // The do/while reads index 0 before any check, so it relies on ElementCount being
            // above zero here.
            if (neighbourStyleFormat != null && neighbourStyleFormat.ElementCount > 0)
            {
                int index = 0;
                do
                {
                    // Each block of rows sharing a style format is measured once, using the render
                    // style of the block's first row.
                    if (styles.GetRenderStyle(this, neighbourStyleFormat._startIndexes[index], nCol, CellRenderOptions.Default, out cfResultStorage))
                    {
                        styles.Normalize(ref cfResultStorage);
                    }

                    widthSize = Math.Max(widthSize, GetPreferredCellSize(nRow, nCol, ref cfResultStorage, null, double.PositiveInfinity, false));

                    // NextNonEmptyBlock returns a negative index after the last block, which ends
                    // the loop.
                    index = neighbourStyleFormat.NextNonEmptyBlock(index, out int startToMove, out int toMoveCount);
                } while (index >= 0);
            }

            return widthSize;
        }

        // for auto fit in column range over all rows
        // includeCustomSize : whether the NewWidth is computed in cells that have custom size or not.
        internal bool AutoFitColumn(int column, int column2, bool includeCustomSize, bool includeHidden = true)
        {
            // Covers every row of the sheet by forwarding rows 0 to RowCount - 1.
            return AutoFitColumn(0, RowCount - 1, column, column2, includeCustomSize, includeHidden);
        }

        // for auto fit in column range
        // includeCustomSize : whether the NewWidth is computed in cells that have custom size or not.
        protected internal virtual bool AutoFitColumn(int row1, int row2, int column, int column2, bool includeCustomSize, bool includeHidden = true)
        {
            // -1 for either row bound means the first or last row of the sheet respectively.
            int nRow = row1 == -1 ? 0 : row1;
            int nRow2 = row2 == -1 ? (RowCount - 1) : row2;

            // Becomes true when columns are unhidden or any width is set, and is the return value.
            bool bAnyUpdated = false;

            LayoutManager layoutManager = _layoutManager;
            bool bShowColumns = false;

            Outline columnOutline = _layoutManager._columnOutline;

            // If AutoFitColumn(0, ColumnCount-1) is called, Show all of hidden columns and CollapsedState
            if (column == 0 && column2 == (_columnCount - 1))
            {
                // HiddenDefault is true
                if (_layoutManager._columnAxis.DefaultHidden)
                {
                    // When hidden is the default for the column axis, the whole range is set
                    // visible, whatever includeHidden says.
                    _layoutManager.SetColumnHidden(0, column2, false, true);
                    bAnyUpdated = true;
                }
                else if (includeHidden)
                {
                    // Records whether any column in the range was hidden before the hidden and
                    // zero-size state is reset and outline groups are expanded.
                    bShowColumns = _layoutManager.GetColumnAxisVisibility().IsEmpty(0, column2) == false;
                    bAnyUpdated = true;
                    _layoutManager._columnAxis.ResetHiddenAndSize0(0, column2, null, null); // Show all of hidden columns
                    if (columnOutline != null)
                        columnOutline.ChangeCollapsedState(0, column2, false); // Show all of CollapsedState
                }
            }

            // widthResult[] contains all of width of Columns between [column, column2]
            int[] widthResult = null;

            // Just simple ShowAutoFitColumn
            if (includeCustomSize && includeHidden)
            {
                // With both flags set, every column in the span is measured with no check of its
                // axis data.
                widthResult = CollectColumnPreferredWidths(nRow, nRow2, column, column2);
            }
            // AutoFit in 1 column only
            else if (column == column2)
            {
                // A single column is measured only if the layout manager allows auto-fit for it,
                // and either both flags are set or its axis-visibility bit is false.
                if (layoutManager.CanAutoFitColumn(column, includeCustomSize) && (includeCustomSize && includeHidden || layoutManager.GetColumnAxisVisibility().Get(column) == false))
                {
                    widthResult = CollectColumnPreferredWidths(nRow, nRow2, column, column2);
                }
            }
            // AutoFit in Columns from column to column2
            else
            {
                {
                    int[] widthArr;
                    // nEnd is the last column already handled. Starting at column - 1 means none
                    // are, so when no axis block is found the tail step below handles the whole
                    // span.
                    int nBegin = -1, nEnd = column - 1;

                    int[] sIndexes, eIndexes;

                    // The axis array stores runs of columns with non-default AxisData as blocks:
                    // _startIndexes, _endIndexes and _values share one index per block. Columns
                    // outside every block use defaultAxisData.
                    var axisArray = _layoutManager._columnAxis.GetInternalAxisDataArray();
                    var values = axisArray._values;

                    AxisData defaultAxisData = _layoutManager._columnAxis._defaultAxisData;
                    bool isCustomSizeDefault = defaultAxisData.CustomSize;
                    // A Flags bit marks that a property is set, and BooleanProperties holds its
                    // value. Resizable counts as a default only when it is set and off; Hidden
                    // counts only when it is set and on.
                    bool isResizableDefault = (defaultAxisData.Flags & AxisDataFlags.Resizable) != 0
                                && (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Resizable) == 0;
                    bool isHiddenDefault = (defaultAxisData.Flags & AxisDataFlags.Hidden) != 0
                                && (defaultAxisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0;

                    // A negative index means no axis block was found, leaving nEnd at column - 1
                    // for the tail step.
                    int elIndex = axisArray.NextNonEmptyBlockByIndex(column - 1, out int startToMove, out _, out AxisData axisData);

                    if (elIndex > -1)
                    {
                        sIndexes = axisArray._startIndexes;
                        eIndexes = axisArray._endIndexes;

                        // When the first block begins after column2, every column in the span uses
                        // the default axis data and is measured as a whole.
                        if (sIndexes[elIndex] > column2)    // First AxisData start is over Input End Column(column2)
                        {
                            widthResult = CollectColumnPreferredWidths(nRow, nRow2, column, column2);
                            nEnd = column2;
                        }
                        else
                        {
                            // Columns in front of the first AxisData
                            if (elIndex == 0 && sIndexes[elIndex] > column)
                            {
                                widthArr = CollectColumnPreferredWidths(nRow, nRow2, column, sIndexes[elIndex] - 1);
                                if (widthArr != null)
                                {
                                    if (widthResult == null)
                                        widthResult = new int[column2 - column + 1];
                                    Array.Copy(widthArr, 0, widthResult, 0, widthArr.Length);
                                }
                            }

                            int axisSIndex;
                            int count = axisArray._elementCount;
                            int preEIndex = column - 1;

                            for (axisSIndex = elIndex; axisSIndex < count; axisSIndex++)
                            {
                                int normalStart = sIndexes[axisSIndex];

                                // Consider of Range between Cells
                                if ((isCustomSizeDefault || isResizableDefault || isHiddenDefault) && preEIndex + 1 < normalStart)
                                {
                                    if (widthResult == null)
                                        widthResult = new int[column2 - column + 1];
                                    for (int i = preEIndex + 1 - column, end = Math.Min(column2, normalStart - 1) - column; i <= end; i++)
                                    {
                                        widthResult[i] = -1;
                                    }
                                }

                                // Consider of Range between AxisData
                                if (axisSIndex > 0 && normalStart > column
                                    && isCustomSizeDefault == false && isResizableDefault == false && isHiddenDefault == false)
                                {
                                    int preEIndex2 = eIndexes[axisSIndex - 1];
                                    if (normalStart > preEIndex2 + 1)
                                    {
                                        nBegin = Math.Max(preEIndex2 + 1, column);
                                        nEnd = Math.Min(normalStart - 1, column2);
                                        // Keeps the measured range from being reversed after
                                        // clipping to the span.
                                        if (nBegin > nEnd)
                                        {
                                            nBegin = nEnd;
                                        }

                                        widthArr = CollectColumnPreferredWidths(nRow, nRow2, nBegin, nEnd);
                                        if (widthArr != null)
                                        {
                                            if (widthResult == null)
                                                widthResult = new int[column2 - column + 1];
                                            Array.Copy(widthArr, 0, widthResult, nBegin - column, widthArr.Length);
                                        }
                                    }
                                }

                                // A block starting after column2 ends the walk; nEnd = column2
                                // stops the tail step from running.
                                if (normalStart > column2)
                                {
                                    preEIndex = nEnd = column2;
                                    break;
                                }
                                // Clips the block's start to the span; the block may begin before
                                // column.
                                nBegin = Math.Max(normalStart, column);
                                axisData = values[axisSIndex];



                                // Custom size column then Skip
                                if (includeCustomSize == false && (axisData.CustomSize || isCustomSizeDefault) ||
                                    ((axisData.Flags & AxisDataFlags.Resizable) != 0 && (axisData.BooleanProperties & AxisData.BooleanProps.Resizable) == 0
                                    || ((axisData.Flags & AxisDataFlags.Resizable) == 0 && isResizableDefault)
                                    || ((includeCustomSize && includeHidden) == false && ((axisData.Flags & AxisDataFlags.Hidden) != 0 && (axisData.BooleanProperties & AxisData.BooleanProps.Hidden) != 0))
                                    || ((includeCustomSize && includeHidden) == false && (axisData.Flags & AxisDataFlags.Hidden) == 0 && isHiddenDefault))
                                    )
                                {
                                    // Skipped columns in the block are set to -1 so their width
                                    // stays unchanged.
                                    nEnd = Math.Min(eIndexes[axisSIndex], column2);

                                    if (widthResult == null)
                                        widthResult = new int[column2 - column + 1];

                                    for (int i = nBegin - column, end = nEnd - column; i <= end; i++)
                                    {
                                        widthResult[i] = -1;
                                    }
                                    preEIndex = nEnd;
                                }
                                else
                                {
                                    nEnd = Math.Min(column2, eIndexes[axisSIndex]);
                                    // Measures the block's columns and copies them to their
                                    // offset, nBegin - column.
                                    widthArr = CollectColumnPreferredWidths(nRow, nRow2, nBegin, nEnd);
                                    if (widthArr != null)
                                    {
                                        if (widthResult == null)
                                            widthResult = new int[column2 - column + 1];
                                        Array.Copy(widthArr, 0, widthResult, nBegin - column, widthArr.Length);
                                    }
                                    // Unlike the skip branch, this keeps the block's unclipped
                                    // end. If that end passes column2, the tail step is bypassed.
                                    preEIndex = nEnd = eIndexes[axisSIndex];
                                }
                            }
                        }
                    }

                    // Columns after the last block use the default data. They are marked -1 or
                    // measured following the same rules as the gaps. Because && binds tighter than
                    // ||, a non-resizable default alone is enough to skip them.
                    if (nEnd < column2)
                    {
                        if (widthResult == null)
                            widthResult = new int[column2 - column + 1];
                        if (includeCustomSize == false && isCustomSizeDefault || isResizableDefault || (includeCustomSize && includeHidden) == false && isHiddenDefault)
                        {
                            for (int i = (nEnd + 1) - column, end = column2 - column; i <= end; i++)
                            {
                                widthResult[i] = -1;
                            }
                        }
                        else
                        {
                            widthArr = CollectColumnPreferredWidths(nRow, nRow2, nEnd + 1, column2);
                            if (widthArr != null)
                            {
                                Array.Copy(widthArr, 0, widthResult, nEnd + 1 - column, widthArr.Length);
                            }
                        }
                    }
                }
            }

            // Set new widths
            if (widthResult != null)
            {
                // Only positive entries change a width. 0 (never measured) and -1 (skipped) leave
                // the column as it was. For example, {0, 64, -1} for columns 3–5 sets only column
                // 4 to 64.
                for (int i = 0; i < widthResult.Length; i++)
                {
                    int newWidth = widthResult[i];
                    if (newWidth > 0)
                    {
                        layoutManager.SetColumnWidth(i + column, i + column, newWidth, true);
                        bAnyUpdated = true;
                    }
                }
            }
            return bAnyUpdated;
        }

        // preferred widths of the columns [nCol, nCol2], measured over the rows [nRow, nRow2]
        private int[] CollectColumnPreferredWidths(int nRow, int nRow2, int nCol, int nCol2)
        {
            // Returns null when no column produced a positive width. Otherwise the array covers
            // nCol..nCol2 with 0 for unmeasured columns, indexed from nCheckCol0, the original
            // nCol.
            int[] result = null;

            int nCheckCol0 = nCol;

            ColumnDataJumper widthCalculatorForFastColumn2Indexer = new ColumnDataJumper();
            // The jumper walks only the columns that have stored data in the range. A null result
            // means there is none, so every column is measured from styles alone.
            ColumnData fastColumn_2Indexer = widthCalculatorForFastColumn2Indexer.Init(this, nCol, nCol2, nRow, nRow2, direct: false, allowAggregateFunctions: true);

            LayoutManager layoutManager = _layoutManager;
            if (fastColumn_2Indexer == null)
            {
                result = ScanColumnPreferredWidths(nRow, nRow2, nCol, nCol2);
            }
            else
            {
                Workbook workbook = _workbook;
                Styles styles = workbook._styles;
                SharedStringTable sharedStringTable = workbook._sharedStrings;

                int steps;
                // ZoomScale is a percentage, so 150 becomes 1.5, and a 20-unit row height is
                // passed as 30 after rounding.
                double zoom = _view.ZoomScale / 100d;
                nCol--; // At the opening loop it will be incremented.
                do
                {
                    CfExecutedResult cfResult;

                    int widthSize = -1;
                    var columnOfData = fastColumn_2Indexer.ColumnIndex;

                    // Columns between the previous data column and this one have no stored data.
                    // They are measured from styles and copied to their offset before the data
                    // column is processed.
                    if ((++nCol) < columnOfData)
                    {
                        int[] widthArr = ScanColumnPreferredWidths(nRow, nRow2, nCol, columnOfData - 1);
                        if (widthArr != null)
                        {
                            if (result == null)
                                result = new int[nCol2 - nCheckCol0 + 1];
                            Array.Copy(widthArr, 0, result, nCol - nCheckCol0, widthArr.Length);
                        }

                        nCol = columnOfData;
                    }

                    // Each block is a run of rows in the current column holding either no data or
                    // one storage type.
                    while (widthCalculatorForFastColumn2Indexer.MoveNextBlock()) // next row data
                    {
                        if (widthCalculatorForFastColumn2Indexer.DataType == ColumnData.DataType.Empty)
                        {
                            // Empty runs have no values, so the width comes from the styles
                            // applied to those rows.
                            widthSize = Math.Max(widthSize, GetColumnPreferredSize(nCol, widthCalculatorForFastColumn2Indexer.RowIndex, widthCalculatorForFastColumn2Indexer.RowIndex2));
                        }
                        else
                        {
                            // ArrayIndex is the position of the run's first row in the typed
                            // storage arrays, so offset moves with i.
                            int offset = widthCalculatorForFastColumn2Indexer.ArrayIndex;

                            StyleFormat preFmt = StyleFormat.EmptyInternal;
                            CellValue addRowPre = CellValue.Invalid;
                            CellValue add = CellValue.Invalid;

                            for (int i = widthCalculatorForFastColumn2Indexer.RowIndex; i <= widthCalculatorForFastColumn2Indexer.RowIndex2; i++, offset++)
                            {
                                Reference mergeCell;
                                if (layoutManager.FindMergedCell(i, nCol, out mergeCell))
                                {
                                    // Merged cells are skipped to their last row, except a
                                    // single-column merge that starts at or above row 0 and
                                    // reaches nRow2. That case is measured once, using the value
                                    // of row 0.
                                    if (!(i <= 0 && mergeCell.Row2 >= nRow2 && mergeCell.Column == mergeCell.Column2))
                                    {
                                        // Advances offset by the same number of rows as i, so the
                                        // two stay aligned past the merged rows.
                                        offset += mergeCell.Row2 - i;
                                        i = mergeCell.Row2;
                                    }
                                    else
                                    {
                                        if (styles.GetRenderStyle(this, i, nCol, CellRenderOptions.Default, out cfResult))
                                        {
                                            styles.Normalize(ref cfResult);
                                        }

                                        if (zoom != 1)
                                            steps = GetPreferredCellSize(i, nCol, ref cfResult, GetValue(0, nCol), Math.Round(layoutManager.GetRowHeight(i) * zoom, MidpointRounding.AwayFromZero), false);
                                        else
                                            steps = GetPreferredCellSize(i, nCol, ref cfResult, GetValue(0, nCol), Math.Round((double)layoutManager.GetRowHeight(i), MidpointRounding.AwayFromZero), false);

                                        if (widthSize < steps)
                                        {
                                            widthSize = steps;
                                        }
                                    }
                                    continue;
                                }

                                if (styles.GetRenderStyle(this, i, nCol, CellRenderOptions.Default, out cfResult))
                                {
                                    styles.Normalize(ref cfResult);
                                }
                                // Rebuilds the cell's value from the run's typed array: numeric
                                // types become double, strings are looked up by index, and a type
                                // not listed skips the row.
                                switch (widthCalculatorForFastColumn2Indexer.DataType)
                                {
                                    case ColumnData.DataType.Object:
                                        add.Object = widthCalculatorForFastColumn2Indexer.GetObjectArray()[offset];
                                        break;
                                    case ColumnData.DataType.Boolean:
                                        // A stored byte of 0xff reads as true; any other byte
                                        // reads as false.
                                        add.SetValue(widthCalculatorForFastColumn2Indexer.GetByteArray()[offset] == 0xff);
                                        break;
                                    case ColumnData.DataType.Error:
                                        add.SetValue((CalcError)widthCalculatorForFastColumn2Indexer.GetByteArray()[offset]);
                                        break;
                                    case ColumnData.DataType.SByte:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetSByteArray()[offset]);
                                        break;
                                    case ColumnData.DataType.Byte:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetByteArray()[offset]);
                                        break;
                                    case ColumnData.DataType.Int16:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetInt16Array()[offset]);
                                        break;
                                    case ColumnData.DataType.UInt16:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetUInt16Array()[offset]);
                                        break;
                                    case ColumnData.DataType.Int32:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetInt32Array()[offset]);
                                        break;
                                    case ColumnData.DataType.UInt32:

                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetUInt32Array()[offset]);
                                        break;
                                    case ColumnData.DataType.Single:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetFloatArray()[offset]);
                                        break;
                                    case ColumnData.DataType.Double:
                                        add.SetValue(widthCalculatorForFastColumn2Indexer.GetDoubleArray()[offset]);
                                        break;
                                    case ColumnData.DataType.Int64:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetInt64Array()[offset]);
                                        break;
                                    case ColumnData.DataType.UInt64:
                                        add.SetValue((double)widthCalculatorForFastColumn2Indexer.GetUInt64Array()[offset]);
                                        break;
                                    case ColumnData.DataType.Decimal:
                                        add.Object = widthCalculatorForFastColumn2Indexer.GetDecimalArray()[offset];
                                        break;
                                    case ColumnData.DataType.TimeSpan:
                                        // The Int64 array holds a tick count for TimeSpan runs and
                                        // a ToBinary form for DateTime runs.
                                        add.SetValue(new TimeSpan(widthCalculatorForFastColumn2Indexer.GetInt64Array()[offset]));
                                        break;
                                    case ColumnData.DataType.DateTime:
                                        add.SetValue(DateTime.FromBinary(widthCalculatorForFastColumn2Indexer.GetInt64Array()[offset]));
                                        break;
                                    case ColumnData.DataType.Char:
                                        add.SetValue(widthCalculatorForFastColumn2Indexer.GetCharArray()[offset].ToString());
                                        break;
                                    case ColumnData.DataType.String:
                                        // String runs store an index into the workbook's shared
                                        // string table rather than the text.
                                        add.SetValue(sharedStringTable.GetValue(widthCalculatorForFastColumn2Indexer.GetInt32Array()[offset]));
                                        break;
                                    case ColumnData.DataType.Formula:
                                        // Formula results are looked up by row index i, not by the
                                        // array offset.
                                        add.SetValue(widthCalculatorForFastColumn2Indexer.GetFormulaResult(i));
                                        break;
                                    default:
                                        continue;
                                }

                                bool normalFmtPre = cfResult.DatabarRule == null && cfResult.IconSetRule == null;
                                // When the value and format match the previous measured row, and
                                // no data bar or icon set is involved, the width would be
                                // identical, so measuring is skipped.
                                if (normalFmtPre && add.Equals(ref addRowPre) && cfResult.Format.Equals(ref preFmt))
                                {
                                    steps = 0;
                                }
                                else
                                {
                                    if (zoom != 1)
                                        steps = GetPreferredCellSize(i, nCol, ref cfResult, add.GetValue(), Math.Round(layoutManager.GetRowHeight(i) * zoom, MidpointRounding.AwayFromZero), false);
                                    else
                                        steps = GetPreferredCellSize(i, nCol, ref cfResult, add.GetValue(), Math.Round((double)layoutManager.GetRowHeight(i), MidpointRounding.AwayFromZero), false);

                                    if (widthSize < steps)
                                    {
                                        widthSize = steps;
                                    }

                                    // Data bars and icon sets can change width row by row, so
                                    // after such a row the cached value is invalidated and the
                                    // next row is always measured.
                                    if (normalFmtPre)
                                    {
                                        addRowPre = add;
                                        preFmt = cfResult.Format;
                                    }
                                    else
                                    {
                                        addRowPre = CellValue.Invalid;
                                    }
                                }
                            }
                        }
                    }
                    // Only a positive width is stored; a column that measured nothing keeps 0 in
                    // the array.
                    if (widthSize > 0)
                    {
                        if (result == null)
                            result = new int[nCol2 - nCheckCol0 + 1];

                        result[nCol - nCheckCol0] = widthSize;
                    }
                }
                while ((fastColumn_2Indexer = widthCalculatorForFastColumn2Indexer.MoveNextNonEmptyColumn()) != null); // move to next column
            }

            // Columns after the last one handled above are measured from styles and copied to
            // their offsets.
            if (nCol < nCol2)
            {
                int[] widthArr = ScanColumnPreferredWidths(nRow, nRow2, nCol + 1, nCol2);
                if (widthArr != null)
                {
                    if (result == null)
                        result = new int[nCol2 - nCheckCol0 + 1];
                    Array.Copy(widthArr, 0, result, nCol + 1 - nCheckCol0, widthArr.Length);
                }
            }
            return result;
        }

        // preferred widths of the columns [nCol, nCol2], one column at a time
        private int[] ScanColumnPreferredWidths(int nRow, int nRow2, int nCol, int nCol2)
        {
            // Measures each column from its styles through GetColumnPreferredSize. The array is
            // allocated only when a positive width is found, so null means none was.
            int[] result = null;

            for (int n = nCol; n <= nCol2; n++)
            {
                int widthSize = GetColumnPreferredSize(n, nRow, nRow2);
                if (widthSize > 0)
                {
                    if (result == null)
                        result = new int[nCol2 - nCol + 1];

                    result[n - nCol] = widthSize;
                }
            }
            return result;
        }

        // for auto fit in one row
        // includeCustomSize : whether the NewHeight is computed in cells that have custom size or not.
        internal bool AutoFitRow(int row, bool includeCustomSize)
        {
            // Fits one row across every column of the sheet, with includeHidden passed as true.
            return AutoFitRow(row, 0, row, _columnCount - 1, includeCustomSize, true);
        }


        // for auto fit in row range
        // includeCustomSize : whether the NewHeight is computed in cells that have custom size or not.
        protected internal virtual bool AutoFitRow(int row, int row2, bool includeCustomSize, bool includeHidden = true)
        {
            // Fits rows row..row2 across every column, from 0 to _columnCount - 1.
            return AutoFitRow(row, 0, row2, _columnCount - 1, includeCustomSize, includeHidden);
        }
    }
}
