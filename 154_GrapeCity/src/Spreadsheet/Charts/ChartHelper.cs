/*
 * Works out which cells of a worksheet selection hold series names, categories and values for a
 * chart, checks series formulas, builds the chart and axis objects for each chart type, and maps
 * chart types to defaults such as axis layout, style ids and combo merges. A selection goes
 * through DetectChartDataRange, which grows it to the block of used cells, and then through
 * DetectChartRanges, which splits that block into name, category and data ranges and asks
 * IsPlotByRows for the plotting direction. AddChart then calls CreateChart for the chart object
 * and axis flags, and initializes the plot area and InitializeAxesSetting from those flags.
 * CreateAxisDataSource turns ranges into formula text through UnparseSourceReference, and
 * ReinitAxes with CreateSecondaryAxes rebuilds axes after a type change. The class is static and
 * keeps no state of its own, so all changes land on the worksheet, chart object or plot area
 * passed in.
 */
using System;
using System.ComponentModel;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Charts
{
    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class ChartHelper
    {
        #region Detect data ranges
        /// <summary>
        /// Splits the source rectangle by the two label flags, with each row a series unless plotBy
        /// asks for columns. With both labels and rows 0..3, columns 0..4, plotted by rows, the
        /// names are rows 1..3 of column 0, the categories are row 0 columns 1..4, and the data is
        /// rows 1..3 columns 1..4. The method always returns true, so callers read the out
        /// parameters.
        /// </summary>
        internal static bool DetectChartRanges(Worksheet worksheet, bool hasSeriesLabels, bool hasCategoryLabels, RowCol? plotBy, int sourceRow, int sourceColumn, int sourceRow2, int sourceColumn2, ChartType chartType, out Reference seriesNameRange, out Reference categoryRange, out Reference dataRange, out bool plotSeriesByColumns)
        {
            // A null plotBy counts as Rows, and plotSeriesByColumns reports the opposite of this
            // flag.
            bool lPlotSeriesByRows = (!plotBy.HasValue) || plotBy.Value == RowCol.Rows;
            seriesNameRange = categoryRange = dataRange = Reference.Empty;
            plotSeriesByColumns = !lPlotSeriesByRows;
            // The non-short-circuit & gives the same result as && on two bools here, so the
            // both-labels case wins over the single-label branches below.
            if (hasSeriesLabels & hasCategoryLabels)
            {
                seriesNameRange = lPlotSeriesByRows ? new Reference(sourceRow + 1, sourceColumn, sourceRow2, sourceColumn) : new Reference(sourceRow, sourceColumn + 1, sourceRow, sourceColumn2);
                categoryRange = lPlotSeriesByRows ? new Reference(sourceRow, sourceColumn + 1, sourceRow, sourceColumn2) : new Reference(sourceRow + 1, sourceColumn, sourceRow2, sourceColumn);
                dataRange = new Reference(sourceRow + 1, sourceColumn + 1, sourceRow2, sourceColumn2);
            }
            else if (hasSeriesLabels)
            {
                // With series labels only, the names take the whole first column when plotting by
                // rows, or the whole first row otherwise, and the data starts one step past them.
                seriesNameRange = lPlotSeriesByRows ? new Reference(sourceRow, sourceColumn, sourceRow2, sourceColumn) : new Reference(sourceRow, sourceColumn, sourceRow, sourceColumn2);
                dataRange = lPlotSeriesByRows ? new Reference(sourceRow, sourceColumn + 1, sourceRow2, sourceColumn2) : new Reference(sourceRow + 1, sourceColumn, sourceRow2, sourceColumn2);
            }
            else if (hasCategoryLabels)
            {
                // With category labels only, the categories take the first row when plotting by
                // rows, or the first column otherwise, so the data starts one row lower or one
                // column to the right.
                categoryRange = lPlotSeriesByRows ? new Reference(sourceRow, sourceColumn, sourceRow, sourceColumn2) : new Reference(sourceRow, sourceColumn, sourceRow2, sourceColumn);
                dataRange = lPlotSeriesByRows ? new Reference(sourceRow + 1, sourceColumn, sourceRow2, sourceColumn2) : new Reference(sourceRow, sourceColumn + 1, sourceRow2, sourceColumn2);
            }

            // When neither flag is set, all three ranges are still empty here, so the whole source
            // rectangle becomes the data.
            if (dataRange.IsEmpty())
                dataRange = new Reference(sourceRow, sourceColumn, sourceRow2, sourceColumn2);

            return true;
        }

        /// <summary>
        /// Reads the current view selections and hands them to the overload that grows each
        /// selection to the used data.
        /// </summary>
        internal static Reference[] DetectChartDataRange(Worksheet worksheet)
        {
            var selections = worksheet._view.GetSelections(true);
            return DetectChartDataRange(worksheet, selections);
        }

        /// <summary>
        /// Replaces each worksheet reference's range in place with its detected data range. wsRef
        /// must hold at least one element because element 0 supplies the worksheet. If the
        /// references span more than one worksheet, the caller's array is set to null and nothing
        /// is detected.
        /// </summary>
        internal static void DetectChartDataRange(ref WorksheetReference[] wsRef)
        {
            Worksheet ws = wsRef[0].WorksheetInternal;
            Reference[] rngs = new Reference[wsRef.Length];

            // Copies the ranges into a fresh array, so detection can write into rngs without
            // touching wsRef until the results are known.
            for (int i = 0; i < rngs.Length; i++)
            {
                rngs[i] = wsRef[i].Range;
                if (wsRef[i].WorksheetInternal != ws)
                {
                    wsRef = null;
                    return;
                }
            }

            Reference[] newRef = DetectChartDataRange(ws, rngs);
            // For a non-empty input the detection returns an array of the same length, so
            // newRef[j] lines up with wsRef[j]. Nothing is replaced when the result is null or
            // empty.
            if (newRef != null && newRef.Length > 0)
                for (int j = 0; j < rngs.Length; j++)
                    wsRef[j]._range = newRef[j];
        }

        /// <summary>
        /// Grows a chart source selection to the cells that actually hold data. No selection starts
        /// from the active cell, and a single cell grows to its block of non-empty neighbours.
        /// Whole columns are trimmed to their used rows, and whole rows to their used columns. Two
        /// or more selections come back unchanged. For a single selection, the caller's array may
        /// be written at index 0.
        /// </summary>
        internal static Reference[] DetectChartDataRange(Worksheet worksheet, Reference[] selections)
        {
            if (selections == null || selections.Length == 0)
            {
                // If selections is empty, detect data from active cell
                int row, column;
                worksheet._view.GetActiveCell(out row, out column);
                // Only when both coordinates are negative is there no active cell. The result is
                // then a single empty reference rather than an empty array.
                if (row < 0 && column < 0)
                    return new[] { Reference.Empty };

                selections = new[] { worksheet.SelectNeighborNonEmptyCells(row, column, false) };
            }
            else if (selections.Length == 1)
            {
                // If selections contains only one Reference
                Reference selection = selections[0];
                // The refined selection, passed by ref, is what every test below checks. Sizes and
                // whole-row or whole-column tests therefore use the accessible range, not the raw
                // selection.
                worksheet.RefineAccessibleRangeReference(ref selection);
                if (selection.IsOneCell())
                {
                    selections = new[] { worksheet.SelectNeighborNonEmptyCells(selection.Row, selection.Column, false) };
                }
                else if (worksheet._view.IsWholeColumn(ref selection))
                {
                    // r2 and c2 become the first and last used rows within the selected columns.
                    // An r2 of -1 is the signal that the columns hold no data.
                    int r2 = worksheet.NextNonEmptyRow(selection.Column, selection.Column2, -1, false);
                    int c2 = worksheet._dataStorage.PreviousNonEmptyRow(selection.Column, selection.Column2, worksheet._rowCount, 0);

                    // Empty whole columns. If the selection is also whole rows (the entire sheet),
                    // a used-column search decides the result: none found gives a default
                    // Reference, and otherwise a row-0 range spans the used columns.
                    if (r2 == -1)
                        // whole columns are empty
                        if (worksheet._view.IsWholeRow(ref selection))
                        {
                            int c1 = worksheet._dataStorage.NextNonEmptyColumn(r2, c2, -1, worksheet._columnCount - 1);
                            if (c1 == -1)
                                selections[0] = new Reference();
                            else
                            {
                                int r1 = worksheet._dataStorage.PreviousNonEmptyColumn(r2, c2, worksheet._columnCount, 0);

                                selections[0] = new Reference(0, c1, 0, r1);
                            }
                        }
                        else
                        {
                            // Empty whole columns that are not whole rows collapse to row 0 and
                            // keep their columns, so the chart still has a one-row source.
                            selection.Row = selection.Row2 = 0;
                            selections[0] = selection;
                        }
                    else if (worksheet._view.IsWholeRow(ref selection))
                    {
                        int c1 = worksheet._dataStorage.NextNonEmptyColumn(r2, c2, -1, worksheet._columnCount - 1);
                        if (c1 == -1) // whole rows are empty
                            selections[0] = new Reference(r2, 0, c2, 0);
                        else
                        {
                            int r1 = worksheet._dataStorage.PreviousNonEmptyColumn(r2, c2, worksheet._columnCount, 0);

                            selections[0] = new Reference(r2, c1, c2, r1);
                        }
                    }
                    else
                    {
                        // Only whole columns: keep the columns and trim the rows to the used span.
                        // For example, A:C with values in rows 2 to 9 becomes rows 2..9 of columns
                        // A..C.
                        selection.Row = r2;
                        selection.Row2 = c2;
                        selections[0] = selection;
                    }
                }
                else if (worksheet._view.IsWholeRow(ref selection))
                {
                    // Whole rows: c1 and c2 become the first and last used columns in those rows.
                    // A c1 of -1 means the rows are empty, and the range then collapses to column
                    // 0.
                    int c1 = worksheet._dataStorage.NextNonEmptyColumn(selection.Row, selection.Row2, -1, worksheet._columnCount - 1);
                    if (c1 == -1)
                    {
                        // whole rows are empty
                        selection.Column = selection.Column2 = 0;
                        selections[0] = selection;
                    }
                    else
                    {
                        int c2 = worksheet._dataStorage.PreviousNonEmptyColumn(selection.Row, selection.Row2, worksheet._columnCount, 0);

                        selection.Column = c1;
                        selection.Column2 = c2;
                        selections[0] = selection;
                    }
                }
            }

            // Selections with two or more ranges reach this point untouched.
            return selections;
        }

        /// <summary>
        /// Accepts a series-name formula that is a constant, or an array expression that resolves
        /// to one reference of one row or one column. errorCode 1 marks an array that fails that
        /// test, and 2 marks a function, operator or concatenation. Any other expression kind
        /// returns false with errorCode 0.
        /// </summary>
        internal static bool IsValueSeriesNameFormula(Worksheet worksheet, Expression seriesNameExpr, out int errorCode)
        {
            errorCode = 0;
            switch (seriesNameExpr._exprType)
            {
                case ExpressionTypes.Constant:
                    return true;

                case ExpressionTypes.Array:
                    {
                        if (TestCellReference(worksheet, seriesNameExpr, true))
                            return true;

                        errorCode = 1;
                    }
                    return false;

                case ExpressionTypes.Function:
                case ExpressionTypes.UnaryOperation:
                case ExpressionTypes.BinaryOperation:
                case ExpressionTypes.Concatenation:
                    errorCode = 2;
                    return false;
            }

            return false;
        }

        /// <summary>
        /// Resolves the expression against ws at cell 0,0 and accepts it only when exactly one
        /// reference comes back. With checkOneCell the reference must also be a single row or a
        /// single column, so A1:A5 passes and A1:B5 fails.
        /// </summary>
        private static bool TestCellReference(Worksheet ws, Expression expr, bool checkOneCell)
        {
            WorksheetReference[] refs;
            if (UIHelper.TryGetReferences(ws, 0, 0, expr, out refs))
            {
                if (refs.Length == 1)
                {
                    if (checkOneCell)
                    {
                        WorksheetReference wr = refs[0];
                        Reference r = wr.Range;
                        if (r.IsOneCell() || r.RowCount == 1 || r.ColumnCount == 1)
                            return true;
                    }
                    else
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// X values use isYValues false, so an array expression only has to resolve to one
        /// reference of any shape.
        /// </summary>
        internal static bool IsValidXValuesFormula(Worksheet worksheet, Expression xValuesExpr, out int errorCode)
        {
            return IsValidXYValuesFormula(worksheet, xValuesExpr, false, out errorCode);
        }

        /// <summary>
        /// Accepts range references, constants and groups whose members are all valid. Array
        /// expressions go to TestCellReference, with the one-row-or-column rule applied only for Y
        /// values. errorCode is set to 0 here and no branch assigns another value.
        /// </summary>
        internal static bool IsValidXYValuesFormula(Worksheet worksheet, Expression yValuesExpr, bool isYValues, out int errorCode)
        {
            errorCode = 0;
            while (true)
            {
                switch (yValuesExpr._exprType)
                {
                    case ExpressionTypes.RangeReference:
                    case ExpressionTypes.DynamicRangeReference:
                    case ExpressionTypes.UnboundRangeReference:
                    case ExpressionTypes.Constant:
                        return true;

                    // Every member of a group must pass, and the first failure returns false at
                    // once. An empty group counts as valid.
                    case ExpressionTypes.Group:
                        {
                            int count = yValuesExpr.ExpressionCount;
                            for (int i = 0; i < count; i++)
                                if (!IsValidXYValuesFormula(worksheet, yValuesExpr.GetExpression(i), isYValues, out errorCode))
                                    return false;
                        }

                        return true;

                    case ExpressionTypes.Array:
                        return TestCellReference(worksheet, yValuesExpr, isYValues);

                    // Parentheses are unwrapped in the loop instead of by recursion, so ((A1:A5))
                    // is checked as A1:A5.
                    case ExpressionTypes.Parenthesis:
                        yValuesExpr = yValuesExpr.GetExpression(0);
                        continue;
                }

                // Any other expression kind, such as a function call or an operator, is rejected.
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Splits the rectangle into series names, categories and data for a new chart. It looks at
        /// whether the top-left cell is empty, or finds the numeric block from the bottom-right
        /// corner. IsPlotByRows then picks the direction, a forced direction may swap names and
        /// categories, and X values may be split off for scatter and bubble charts. It returns
        /// false for an empty single cell of a classic chart, for a surface chart with one row or
        /// column, or when IsPlotByRows gives no answer.
        /// </summary>
        internal static bool DetectChartRanges(Worksheet worksheet, int row, int column, int row2, int column2, ChartType type, ref RowCol? forcePlotBy, out Reference seriesName, out Reference category, out Reference data,
            bool autoDetectXSourceExtra = true, Chart detectChart = null)
        {
            RowCol? plotBy = forcePlotBy;
            category = Reference.Empty;
            seriesName = Reference.Empty;
            data = Reference.Empty;
            bool plotAsRows;

            // The counts are inclusive, so rows 2..5 give rangeRowCount 4.
            int rangeRowCount = row2 - row + 1;
            int rangeColumnCount = column2 - column + 1;
            // A single cell is taken as the data when it has a value. For a ChartEx type it is
            // taken even when empty.
            if (rangeRowCount == 1 && rangeColumnCount == 1)
            {
                if (IsChartEx(type) || !IsEmptyCell(worksheet, row, column))
                {
                    data = new Reference(row, column, row2, column2);
                    return true;
                }
                return false;
            }

            // An empty top-left corner suggests headers across the top and labels down the left.
            // The scans below find where each header run begins.
            if (IsEmptyCell(worksheet, row, column))
            {
                // find the first cell with data in the first row
                int j = column + 1;
                int i = row + 1;
                while (j < column + rangeColumnCount && IsEmptyCell(worksheet, row, j))
                    j++;

                // firstDataColumn is the first non-empty cell of the top row after the corner, and
                // dataColumnCount is the width from it to the right edge. Starting at column 0
                // with 5 columns and the first text in column 2 gives 2 and 3.
                int firstDataColumn = j;
                int dataColumnCount = column + rangeColumnCount - firstDataColumn;
                // A dataColumnCount of 0 means the top row, beyond the corner, is empty.
                if (dataColumnCount == 0)
                {
                    // first row is empty, find the first cell with data in the first column
                    while (i < row + rangeRowCount && IsEmptyCell(worksheet, i, column))
                        i++;

                    // The left column below the corner is empty too, so the fixed layout is used:
                    // top row as categories, left column as names, the rest as data.
                    if (i == row + rangeRowCount)
                    {
                        if (rangeRowCount > 1)
                        {
                            if (rangeColumnCount > 1)
                            {
                                category = new Reference(row, column + 1, row, column2);
                                seriesName = new Reference(row + 1, column, row2, column);
                                data = new Reference(row + 1, column + 1, row2, column2);
                            }
                            else
                            {
                                // A single column puts the top cell as the name and the cells
                                // below it as the data.
                                seriesName = new Reference(row, column, row, column);
                                data = new Reference(row + 1, column, row2, column);
                            }
                        }
                        else
                        {
                            // A single row puts the first cell as the name and the cells to its
                            // right as the data.
                            seriesName = new Reference(row, column, row, column);
                            data = new Reference(row, column + 1, row2, column2);
                        }
                    }
                    else if (rangeColumnCount > 1)
                    {
                        // The left column has content from row i down. The rows above i over the
                        // data columns become categories. With rows 0..4 and i = 2, categories are
                        // rows 0..1 of columns 1.., and the data is rows 2..4.
                        if (rangeColumnCount > 1 && i - row >= 1)
                            category = new Reference(row, column + 1, i - 1, column2);

                        // Only the bottom-left cell is tested: when it holds text, the left column
                        // from row i down becomes the names.
                        if (rangeRowCount > 1 && row + rangeRowCount > i && !IsNumericOrEmpty(worksheet.GetValue(row2, column)))
                            seriesName = new Reference(i, column, row2, column);

                        data = new Reference(i, column + 1, row2, column2);
                    }
                    else
                    {
                        // Single column with an empty top row: cells above the first value become
                        // categories, and the data starts at that value.
                        seriesName = Reference.Empty;
                        if (rangeRowCount > 1 && i > row && i < row + rangeRowCount)
                            category = new Reference(row, column, i - 1, column2);

                        if (i < row + rangeRowCount && i > row)
                            data = new Reference(i, column, row2, column2);
                        else
                            data = new Reference(row, column, row2, column2);
                    }
                }
                else
                {
                    // find the first cell with data in the column before the first data column
                    j--;
                    while (i < row + rangeRowCount && IsEmptyCell(worksheet, i, j))
                        i++;

                    // That column has no values below the top row, so the top row over the data
                    // columns holds categories.
                    if (i == row + rangeRowCount)
                    {
                        if (rangeRowCount > 1)
                        {
                            if (rangeColumnCount > 1 && i - row >= 1)
                                category = new Reference(row, firstDataColumn, row, firstDataColumn + dataColumnCount - 1);

                            // The columns left of the data block become the names. With 5 columns
                            // and dataColumnCount 3, the names are the first two columns from row
                            // + 1.
                            if (rangeRowCount > 1 && rangeColumnCount > dataColumnCount)
                                seriesName = new Reference(row + 1, column, row2, column2 - dataColumnCount);

                            data = new Reference(row + 1, firstDataColumn, row2, firstDataColumn + dataColumnCount - 1);
                        }
                        else
                        {
                            // A one-row range: the cells before the first header cell are the
                            // name, and the rest is the data.
                            seriesName = new Reference(row, column, row2, firstDataColumn - 1);
                            data = new Reference(row, firstDataColumn, row2, firstDataColumn + dataColumnCount - 1);
                        }
                    }
                    else
                    {
                        // Header rows from row to i - 1 over the data columns become categories,
                        // and the data starts at row i.
                        if (rangeColumnCount > 1 && i - row >= 1)
                            category = new Reference(row, firstDataColumn, i - 1, firstDataColumn + dataColumnCount - 1);

                        if (rangeRowCount > 1 && row + rangeRowCount > i && rangeColumnCount > dataColumnCount)
                            seriesName = new Reference(i, column, row2, column2 - dataColumnCount);

                        data = new Reference(i, firstDataColumn, row2, firstDataColumn + dataColumnCount - 1);
                    }
                }
            }
            else
            {
                // start from left bottom cell
                int c2 = column + rangeColumnCount - 1;
                int r2 = row + rangeRowCount - 1;
                int c1 = c2, r1 = r2;
                int i;
                // The walk stops at the first text cell, so c1 is the leftmost column of an
                // unbroken numeric run. On a 4x4 grid with text in row 0 and column 0, c1 ends at
                // column + 1.
                for (i = c2 - 1; i >= column; i--)
                {
                    if (!IsNumericOrEmpty(worksheet.GetValue(r1, i)))
                        break;

                    c1 = i;
                }

                for (i = r2 - 1; i >= row; i--)
                {
                    if (!IsNumericOrEmpty(worksheet.GetValue(i, c2)))
                        break;

                    r1 = i;
                }

                // Only the bottom-right cell is numeric, so the data is that single cell.
                if (r1 == r2 && c1 == c2)
                {
                    // only one cell
                    if (c1 > column)
                    {
                        // Cells above the value become categories, and the cells to its left in
                        // the same row become the name.
                        if (r1 > row)
                            category = new Reference(row, c1, r1 - 1, c2);
                        seriesName = new Reference(r2, column, r2, c1 - 1);
                    }
                    else if (IsChartEx(type))
                        category = new Reference(row, column, r1 - 1, c2);
                    else
                        seriesName = new Reference(row, column, r1 - 1, c2);

                    data = new Reference(r1, c1, r1, c1);
                }
                else
                {
                    // Sizes of the numeric block. They decide whether series run along rows or
                    // along columns.
                    int dataColumnCount = c2 - c1 + 1;
                    int dataRowCount = r2 - r1 + 1;

                    // A block at least as wide as it is tall is read with each row as a series:
                    // names on the left and categories on top.
                    if (dataColumnCount >= dataRowCount)
                    {
                        // series name is at left
                        if (detectChart == null)
                        {
                            if ((type == ChartType.StockHLC) && ((r2 - r1) == 3))
                            {
                                r1++;
                                dataRowCount--;
                            }
                            else if ((type == ChartType.StockOHLC || type == ChartType.StockVHLC) && ((r2 - r1) == 4))
                            {
                                r1++;
                                dataRowCount--;
                            }
                            else if ((type == ChartType.StockVOHLC) && ((r2 - r1) == 5))
                            {
                                r1++;
                                dataRowCount--;
                            }
                        }
                        if (c1 > column)
                            seriesName = new Reference(r1, column, r2, c1 - 1);
                        if (r1 > row)
                            category = new Reference(row, c1, r1 - 1, c2);
                    }
                    else
                    {
                        if (detectChart == null)
                        {
                            if ((type == ChartType.StockHLC) && ((c2 - c1) == 3))
                            {
                                c1++;
                                dataColumnCount--;
                            }
                            else if ((type == ChartType.StockOHLC || type == ChartType.StockVHLC) && ((c2 - c1) == 4))
                            {
                                c1++;
                                dataColumnCount--;
                            }
                            else if ((type == ChartType.StockVOHLC) && ((c2 - c1) == 5))
                            {
                                c1++;
                                dataColumnCount--;
                            }
                        }
                        if (c1 > column)
                            category = new Reference(r1, column, r2, c1 - 1);
                        if (r1 > row)
                            seriesName = new Reference(row, c1, r1 - 1, c2);
                    }

                    // The data range is rebuilt from the possibly trimmed corner and counts, so a
                    // moved stock row or column is left out of it.
                    data = new Reference(r1, c1, r1 + dataRowCount - 1, c1 + dataColumnCount - 1);
                }
            }

            // A null result only comes from the stock branch of IsPlotByRows, when neither side of
            // the data matches the value count the type needs.
            bool? isPlotByRows = IsPlotByRows(type, seriesName, data, category);
            if (isPlotByRows != null)
            {
                // The assignment inside the condition stores the detected direction. A true
                // plotAsRows is later written back as RowCol.Columns.
                if (plotAsRows = isPlotByRows.Value)
                {
                    // Bubble charts skip both the surface check and the swap below, because their
                    // ranges follow the X, Y and size layout.
                    if (type != ChartType.Bubble && type != ChartType.Bubble3DEffect)
                    {
                        // Surface can't plot a single column or row.
                        if ((type == ChartType.Surface || type == ChartType.SurfaceTopView || type == ChartType.SurfaceTopViewWireframe || type == ChartType.SurfaceWireframe)
                            && data.ColumnCount < 2)
                            return false;

                        // When data range was as followed, user more likely try to plot as columns.
                        // 
                        //  1 | 10  20
                        //  2 | 100 200
                        // --------------
                        //    A   B   C
                        if (seriesName.Row == data.Row && seriesName.RowCount == data.RowCount &&
                            category.Column == data.Column && category.ColumnCount == data.ColumnCount &&
                            seriesName.RowCount > category.ColumnCount)
                            Utils.Swap(ref seriesName, ref category);
                    }
                }
                else if ((type == ChartType.Surface || type == ChartType.SurfaceTopView || type == ChartType.SurfaceTopViewWireframe || type == ChartType.SurfaceWireframe)
                    && data.RowCount < 2)
                {
                    // Surface can't plot a single column or row.
                    return false;
                }

                // A caller-forced direction that differs from the detected one swaps category and
                // series names. Detected plotAsRows true with plotBy Rows gives true XOR false, so
                // the two ranges swap.
                bool plotInRow;
                if (plotBy != null)
                {
                    bool bPlotByCol = plotBy.Value == RowCol.Columns;

                    if (plotAsRows ^ bPlotByCol)
                    {
                        // swap the category and seriesName range
                        var temp = category;
                        category = seriesName;
                        seriesName = temp;
                    }

                    // plotInRow is true only when Columns is forced. It chooses whether extra X
                    // values are taken from a row or a column of the data.
                    plotInRow = (plotBy != null && plotBy == RowCol.Columns);
                }
                else
                    plotInRow = plotAsRows;

                // when there is an empty cell in the upper-left corner of the select range. e.g. [Z,_ ; Z1,_] detect x and y
                if (autoDetectXSourceExtra && category.IsEmpty())
                {
                    // With no categories found, scatter charts and some bubble shapes spend the
                    // first data row or column on X values. The count passed is the size along the
                    // series direction.
                    if (HasExtraXValues(type, plotInRow ? data.ColumnCount : data.RowCount))
                    {
                        // Extra column is an X values.
                        if (!plotInRow)
                        {
                            // The top data row moves into the category range and the data starts
                            // one row lower. Names, if present, shift down with it. A one-row
                            // block is left alone so data remains.
                            if (data.RowCount > 1)
                            {
                                data.Row++;
                                category = new Reference(row, data.Column, row, data.Column2);
                                if (!seriesName.IsEmpty())
                                    seriesName.Row++;
                            }
                        }
                        else
                        {
                            // Same as above with columns: the left data column becomes the X
                            // values, and the data and names start one column to the right.
                            if (data.ColumnCount > 1)
                            {
                                data.Column++;
                                category = new Reference(data.Row, column, data.Row2, column);
                                if (!seriesName.IsEmpty())
                                    seriesName.Column++;
                            }
                        }
                    }
                }

                // A caller's forced value is kept. Otherwise the detected direction is reported,
                // true plotAsRows as Columns and false as Rows.
                if (!forcePlotBy.HasValue)
                    forcePlotBy = plotAsRows ? RowCol.Columns : RowCol.Rows;

                return true;
            }

            // Failure still leaves forcePlotBy set, to Rows, so callers always read a defined
            // direction.
            forcePlotBy = RowCol.Rows;
            return false;
        }

        /// <summary>
        /// For stock types the data must have exactly the number of value rows or columns: false
        /// when the rows match, true when the columns match, and null when neither does. A 4x4 OHLC
        /// block returns false because rows are tested first. For other types the choice comes from
        /// how the category and name ranges line up with the data, and the negated flag is
        /// returned.
        /// </summary>
        private static bool? IsPlotByRows(ChartType chartType, Reference seriesName, Reference data, Reference category)
        {
            int valueCount;
            switch (chartType)
            {
                case ChartType.StockHLC:
                    valueCount = 3;
                    break;

                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                    valueCount = 4;
                    break;

                case ChartType.StockVOHLC:
                    valueCount = 5;
                    break;

                default:
                    {
                        // With no names and no categories, a block with no more rows than columns
                        // sets lPlotByRows, so a 3x5 block returns false.
                        bool lSeriesNameDetected = !seriesName.IsEmpty();
                        bool lCategoryDetected = !category.IsEmpty();
                        bool lPlotByRows = false;
                        // Categories that span the same columns as the data fix the flag to true.
                        // For bubble charts only a one-row category sets it. Otherwise the flag is
                        // true only when the data is a single row.
                        if (lCategoryDetected)
                        {
                            if (chartType == ChartType.Bubble || chartType == ChartType.Bubble3DEffect)
                            {
                                lPlotByRows = category.RowCount == 1;
                            }
                            else if (data.Column == category.Column && data.ColumnCount == category.ColumnCount)
                                lPlotByRows = true;
                            else
                                lPlotByRows = data.RowCount == 1;
                        }

                        // Detected names override the category result. The names and categories
                        // are compared against the data edges to decide lDataSeemRight, and the
                        // flag becomes its negation.
                        if (lSeriesNameDetected)
                        {
                            bool lDataSeemRight;
                            // Names that share the data's columns, together with categories that
                            // share its rows and are at least as long as the names are wide, mark
                            // the layout as right.
                            if ((data.Column == seriesName.Column) && (data.ColumnCount == seriesName.ColumnCount) && lCategoryDetected && category.Row == data.Row && category.RowCount == data.RowCount && category.RowCount >= seriesName.ColumnCount)
                                lDataSeemRight = true;
                            else if (data.Row == seriesName.Row)
                                lDataSeemRight = lCategoryDetected && seriesName.RowCount > category.ColumnCount;
                            else
                                lDataSeemRight = !lCategoryDetected;

                            lPlotByRows = !lDataSeemRight;
                        }
                        else if (!lCategoryDetected && (data.RowCount <= data.ColumnCount))
                            lPlotByRows = true;

                        // The returned value is the negation of lPlotByRows. Callers treat true as
                        // plotAsRows, which in turn maps to RowCol.Columns.
                        return !lPlotByRows;
                    }
            }

            // A stock block with exactly valueCount rows: when names sit in the data's first
            // column, they are moved into the category slot.
            if (data.RowCount == valueCount)
            {
                if (!seriesName.IsEmpty() && seriesName.Column == data.Column)
                {
                    if (category.IsEmpty())
                    {
                        category = seriesName;
                        seriesName = Reference.Empty;
                    }
                    else
                        Utils.Swap(ref category, ref seriesName);
                }

                return false;
            }

            // A stock block with exactly valueCount columns: names in the data's first row are
            // handled the same way, and true is returned.
            if (data.ColumnCount == valueCount)
            {
                if (!seriesName.IsEmpty() && seriesName.Row == data.Row)
                {
                    if (category.IsEmpty())
                    {
                        category = seriesName;
                        seriesName = Reference.Empty;
                    }
                    else
                        Utils.Swap(ref category, ref seriesName);
                }

                return true;
            }

            return null;
        }

        /// <summary>
        /// The cell is evaluated through the workbook's evaluation context, so a formula that
        /// yields empty text counts as empty. Numbers, booleans, errors and non-empty text do not.
        /// </summary>
        internal static bool IsEmptyCell(Worksheet worksheet, int r, int c)
        {
            CellValue value = new CellValue();
            worksheet.GetValue(worksheet._workbook.EvaluationContext, r, c, ref value);
            switch (value._valueType)
            {
                case ValueType.Empty:
                    return true;
                case ValueType.Text:
                    return value._text.Length == 0;
            }

            return false;
        }

        /// <summary>
        /// Booleans are treated like numbers, so TRUE and FALSE cells stay inside a numeric block
        /// during the corner scan.
        /// </summary>
        private static bool IsNumericOrEmpty(object value)
        {
            return value == null || CalcHelper.IsNumericValue(value) || value is bool;
        }

        /// <summary>
        /// Depends on enum order: every ChartType value at or after BoxWhisker counts as an
        /// extended chart.
        /// </summary>
        internal static bool IsChartEx(ChartType type)
        {
            return type >= ChartType.BoxWhisker;
        }

        /// <summary>
        /// Scatter types always take an extra X row or column. Bubble types take one when the count
        /// is 2, or when it is odd, so 3 gives X plus one Y and size pair while 4 gives none.
        /// </summary>
        private static bool HasExtraXValues(ChartType chartType, int count)
        {
            switch (chartType)
            {
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    if (count == 2)
                        return true;
                    return (count % 2) == 1;

                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Registers the source as an external variable at cell 0,0 of the chart's worksheet using
        /// the given formula and notation. Only when that succeeds does it set the chart as owner
        /// and attach the source to the calc engine. The cast goes through object because the
        /// generic owner interface cannot be checked at compile time.
        /// </summary>
        internal static void AttachFormulaDataSource<T>(ChartObject chartObject, CellRangeDataSource<T> source, string formula, bool isA1)
        {
            Worksheet ws = chartObject.Worksheet;
            Workbook wb = ws._workbook;
            Names names = wb._names;
            if (names.AddExternalVariable(ws, 0, 0, null, source, formula, isA1, null, false))
            {
                source.SetOwner((ICellRangeDataSourceOwner<T>)(object)chartObject);
                source.AttachToCalcEngine();
            }
        }

        /// <summary>
        /// Stock types need n + 1 columns, n columns with at least n rows, n + 1 rows, or more than
        /// n columns with n rows, where n is 3, 4 or 5 for HLC, OHLC or VHLC, and VOHLC. A 2x4 HLC
        /// block passes on its 4 columns, while a 2x3 block fails. Other types always pass.
        /// </summary>
        internal static bool IsValidDataRange(ChartType chartType, Reference dataRange)
        {
            switch (chartType)
            {
                case ChartType.StockHLC:
                    if (dataRange.ColumnCount == 4 || (dataRange.ColumnCount == 3 && dataRange.RowCount >= 3) || dataRange.RowCount == 4 || (dataRange.ColumnCount > 3 && dataRange.RowCount == 3))
                        return true;
                    break;

                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                    if (dataRange.ColumnCount == 5 || (dataRange.ColumnCount == 4 && dataRange.RowCount >= 4) || dataRange.RowCount == 5 || (dataRange.ColumnCount > 4 && dataRange.RowCount == 4))
                        return true;
                    break;

                case ChartType.StockVOHLC:
                    if (dataRange.ColumnCount == 6 || (dataRange.ColumnCount == 5 && dataRange.RowCount >= 5) || dataRange.RowCount == 6 || (dataRange.ColumnCount > 5 && dataRange.RowCount == 5))
                        return true;
                    break;

                default:
                    return true;
            }

            return false;
        }

        #region AddChart
        /// <exclude/>
        internal static bool AddChart(Workbook workbook, ChartObject chartObject, ChartType chartType, bool initializeSpPr, out bool? rAngAx, out int rotX, out int rotY, out int perspective, out DisplayBlanksAs displayBlanksAs)
        {
            var chart = CreateChart(workbook, chartObject, chartType, out var barChart, out rAngAx, out rotX, out rotY, out perspective, out var addValAxis
                , out var addValAxis2, out var catAxisType, out var addSeriesAxis, out displayBlanksAs);

            var plotArea = chartObject.PlotArea;
            // Axes are only created for an empty plot area. A plot area that already has axes
            // keeps them and the new chart is added on top.
            if (plotArea.GetAxisCount() == 0)
            {
                // Set present axes to chart
                plotArea.Initialize(workbook, chartObject, addValAxis, addValAxis2, catAxisType, addSeriesAxis, barChart != null, chartType, initializeSpPr);
                int axisCount = plotArea.GetAxisCount();
                if (axisCount > 0)
                {
                    // Secondary axes are only passed when no series axis is added. Charts with a
                    // depth axis get null for both secondary slots.
                    InitializeAxesSetting(plotArea.GetAxisByIndex(plotArea.GetAutoGeneratePrimaryCategoryIndex()),
                        plotArea.GetAxisByIndex(plotArea.GetAutoGeneratePrimaryValueIndex()),
                        !addSeriesAxis ? plotArea.GetAxisByIndex(plotArea.GetAutoGenerateSecondaryValueIndex()) : null,
                        !addSeriesAxis ? plotArea.GetAxisByIndex(plotArea.GetAutoGenerateSecondaryCategoryIndex()) : null, chartType);

                    switch (chartType)
                    {
                        // For surface charts the primary category axis and the series axis take
                        // the default gridline shape and outside tick marks.
                        case ChartType.Surface:
                        case ChartType.SurfaceWireframe:
                        {
                            plotArea.GetAxes(out var a, out _, out _, out _, out var seriesAxis);
                            if (a != null)
                            {
                                a.ShapeProperties = plotArea.GetDefaultGridlinesSpPr();
                                a.MajorTickMark = TickMark.Outside;
                            }

                            if (seriesAxis != null)
                            {
                                seriesAxis.ShapeProperties = plotArea.GetDefaultGridlinesSpPr();
                                seriesAxis.MajorTickMark = TickMark.Outside;
                            }
                        }
                            break;

                        case ChartType.SurfaceTopView:
                        case ChartType.SurfaceTopViewWireframe:
                        {
                            // Top-view surfaces hide the value axis labels. This assumes
                            // Initialize created a value axis for this type.
                            plotArea.GetAxes(out var a, out var a2, out _, out _, out _);
                            a2.TickLabelPosition = TickLabelPosition.None;
                        }
                            break;
                    }
                }
            }

            if (barChart != null)
            {
                // The volume column chart is added first. The stock chart is added with
                // AddChartCore and bound to the last two axes: the last as category and the
                // second-to-last as value. Adding the two in the other order would bind the stock
                // chart to different axes.
                plotArea.AddChart(barChart);
                plotArea.AddChartCore(chart);
                int axesCount = plotArea.GetAxisCount();
                var catAxis = plotArea.GetAxisByIndex(axesCount - 1);
                var valAxis = (IValueAxis)plotArea.GetAxisByIndex(axesCount - 2);
                chart.SetValueAxis(valAxis);
                chart.SetCategoryAxis(catAxis);
            }
            else
            {
                plotArea.AddChart(chart);
            }

            return true;
        }

        /// <exclude/>
        internal static void InitializeChartObject(Workbook workbook, GraphicFrame graphicFrame, ChartObject chartObject, bool addTitle, bool addLegend, bool? rAngAx, int rotX, int rotY, int perspective, DisplayBlanksAs? displayBlanksAs)
        {
            // Hands the 3D view values from AddChart to the chart object. DisplayBlanksAs is only
            // set when a value is supplied.
            chartObject.Initialize(workbook, addTitle, addLegend, rAngAx, rotX, rotY, perspective);
            if (displayBlanksAs != null)
                chartObject.DisplayBlanksAs = displayBlanksAs.Value;

            // Extended charts get an empty frame shape. Classic charts copy the chart-area shape
            // from their style resolved against the workbook theme.
            if (chartObject is ChartObjectEx)
            {
                graphicFrame.ShapeProperties = ShapeProperties.Empty;
            }
            else
            {
                var spPr = chartObject.Style.GetChartElementSpPr(ChartElement.ChartArea, chartObject.Worksheet._workbook.Theme, true);
                graphicFrame.ShapeProperties = spPr;
            }
        }

        /// <exclude/>
        internal static Chart CreateChart(Workbook workbook, ChartObject chartobject, ChartType chartType, out Chart barChart
            , out bool? rAngAx, out int rotX, out int rotY, out int perspective
            , out bool addValAxis, out bool addValAxis2, out AxisType? catAxisType
            , out bool addSeriesAxis, out DisplayBlanksAs displayBlanksAs)
        {
            // Defaults for every type: rotation 15 and 20, perspective 30, a value axis, a
            // category axis, blanks not plotted, and no right-angle flag. Each case only overrides
            // what differs. An unknown type returns null with these defaults left in the outs.
            Chart chart = null;
            barChart = null;

            rAngAx = null;
            rotX = 15;
            rotY = 20;
            perspective = 30;
            addSeriesAxis = false;
            addValAxis = true;
            addValAxis2 = false;
            catAxisType = AxisType.Category;
            displayBlanksAs = DisplayBlanksAs.NotPlotted;

            switch (chartType)
            {
                #region 3D Chart
                // Standard-grouping 3D types such as Area3D, Column3D, Line3D and the cone,
                // cylinder and pyramid Col types get a series axis and a false right-angle flag.
                // Clustered and stacked 3D bars and columns get true instead.
                case ChartType.Area3D:
                    chart = new Area3DChart { Grouping = Grouping.Standard };
                    rAngAx = false;
                    addSeriesAxis = true;
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.Area3DStacked:
                    chart = new Area3DChart { Grouping = Grouping.Stacked };
                    rAngAx = false;
                    addSeriesAxis = false;
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.Area3DStacked100:
                    chart = new Area3DChart { Grouping = Grouping.Stacked100 };
                    rAngAx = false;
                    addSeriesAxis = false;
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.Bar3DClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Bar };
                    rAngAx = true;
                    break;

                case ChartType.Bar3DStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.Bar3DStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.Column3D:
                    chart = new Bar3DChart { Grouping = BarGrouping.Standard };
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                case ChartType.Column3DClustered:
                    chart = new Bar3DChart();
                    rAngAx = true;
                    break;

                case ChartType.Column3DStacked:
                    chart = new Bar3DChart { Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.Column3DStacked100:
                    chart = new Bar3DChart { Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.Line3D:
                    chart = new Line3DChart();
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                // 3D pies have no axes and use rotation 30, 0.
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                    chart = new Pie3DChart();
                    rAngAx = false;
                    addValAxis = false;
                    catAxisType = null;
                    rotX = 30;
                    rotY = 0;
                    break;
                #endregion

                #region 2D Chart
                // Area and stacked line types plot blanks as zero, so a gap does not break a
                // filled area or a stacked total.
                case ChartType.Area:
                    chart = new AreaChart { Grouping = Grouping.Standard };
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.AreaStacked:
                    chart = new AreaChart { Grouping = Grouping.Stacked };
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.AreaStacked100:
                    chart = new AreaChart { Grouping = Grouping.Stacked100 };
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.BarClustered:
                    chart = new BarChart { Direction = BarDirection.Bar };
                    break;

                case ChartType.BarOfPie:
                    chart = new OfPieChart() { OfPieType = OfPieType.Bar };
                    addValAxis = false;
                    catAxisType = null;
                    break;

                case ChartType.BarStacked:
                    chart = new BarChart { Direction = BarDirection.Bar, Grouping = BarGrouping.Stacked };
                    break;

                case ChartType.BarStacked100:
                    chart = new BarChart { Direction = BarDirection.Bar, Grouping = BarGrouping.Stacked100 };
                    break;

                case ChartType.Bubble:
                    chart = new BubbleChart(false);
                    catAxisType = AxisType.Value;
                    break;

                case ChartType.Bubble3DEffect:
                    chart = new BubbleChart(true);
                    catAxisType = AxisType.Value;
                    break;

                case ChartType.ColumnClustered:
                    chart = new BarChart();
                    break;

                case ChartType.ColumnStacked:
                    chart = new BarChart { Grouping = BarGrouping.Stacked };
                    break;

                case ChartType.ColumnStacked100:
                    chart = new BarChart { Grouping = BarGrouping.Stacked100 };
                    break;

                case ChartType.ConeBarClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Clustered };
                    rAngAx = true;
                    break;

                case ChartType.ConeBarStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.ConeBarStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.ConeCol:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Standard };
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                case ChartType.ConeColClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Clustered };
                    rAngAx = true;
                    break;

                case ChartType.ConeColStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.ConeColStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.ConeToPoint, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.CylinderBarClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Clustered };
                    rAngAx = true;
                    break;

                case ChartType.CylinderBarStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.CylinderBarStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.CylinderCol:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Standard };
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                case ChartType.CylinderColClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Clustered };
                    rAngAx = true;
                    break;

                case ChartType.CylinderColStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.CylinderColStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.Cylinder, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                    chart = new DoughnutChart();
                    addValAxis = false;
                    catAxisType = null;
                    break;

                case ChartType.Line:
                    chart = new LineChart(false, Grouping.Standard, false);
                    break;

                case ChartType.LineMarkers:
                    chart = new LineChart(true, Grouping.Standard, false);
                    break;

                case ChartType.LineMarkersStacked:
                    chart = new LineChart(true, Grouping.Stacked, false);
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.LineMarkersStacked100:
                    chart = new LineChart(true, Grouping.Stacked100, false);
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.LineStacked:
                    chart = new LineChart(false, Grouping.Stacked, false);
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.LineStacked100:
                    chart = new LineChart(false, Grouping.Stacked100, false);
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    break;

                case ChartType.Pie:
                case ChartType.PieExploded:
                    chart = new PieChart();
                    addValAxis = false;
                    catAxisType = null;
                    break;

                case ChartType.PieOfPie:
                    chart = new OfPieChart();
                    addValAxis = false;
                    catAxisType = null;
                    break;

                case ChartType.PyramidBarClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.PyramidToPoint };
                    rAngAx = true;
                    break;

                case ChartType.PyramidBarStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.PyramidBarStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Bar, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.PyramidCol:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Standard };
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                case ChartType.PyramidColClustered:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Clustered };
                    rAngAx = true;
                    break;

                case ChartType.PyramidColStacked:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Stacked };
                    rAngAx = true;
                    break;

                case ChartType.PyramidColStacked100:
                    chart = new Bar3DChart { Direction = BarDirection.Column, BarShape = BarShape.PyramidToPoint, Grouping = BarGrouping.Stacked100 };
                    rAngAx = true;
                    break;

                case ChartType.Radar:
                    chart = new RadarChart();
                    break;

                case ChartType.RadarFilled:
                    chart = new RadarChart() { RadarStyle = RadarStyle.Filled };
                    break;

                case ChartType.RadarMarkers:
                    chart = new RadarChart() { RadarStyle = RadarStyle.Marker };
                    break;

                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    {
                        // Only StockVHLC and StockVOHLC, the latter reaching the default branch,
                        // count as having volume. Only they get the extra clustered column chart,
                        // which AddChart adds first.
                        bool withVolume;
                        switch (chartType)
                        {
                            case ChartType.StockHLC: withVolume = false; break;
                            case ChartType.StockOHLC: withVolume = false; break;
                            case ChartType.StockVHLC: withVolume = true; break;
                            default: withVolume = true; break;
                        }

                        var stockChart = new StockChart();
                        if (withVolume)
                            barChart = new BarChart { Direction = BarDirection.Column, Grouping = BarGrouping.Clustered };
                        chart = stockChart;
                    }
                    break;

                case ChartType.Surface:
                    chart = new SurfaceChart(false);
                    displayBlanksAs = DisplayBlanksAs.Zero;
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                // Top-view surfaces look straight down: rotation X 90, with rotation Y and
                // perspective 0.
                case ChartType.SurfaceTopView:
                    chart = new SurfaceChart(false);
                    rAngAx = false;
                    addSeriesAxis = true;
                    rotX = 90;
                    rotY = perspective = 0;
                    break;

                case ChartType.SurfaceTopViewWireframe:
                    chart = new SurfaceChart(true);
                    rAngAx = false;
                    addSeriesAxis = true;
                    rotX = 90;
                    rotY = perspective = 0;
                    break;

                case ChartType.SurfaceWireframe:
                    chart = new SurfaceChart(true);
                    rAngAx = false;
                    addSeriesAxis = true;
                    break;

                // Scatter styles differ only in ScatterStyle. All of them use a value axis in
                // place of a category axis.
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    ScatterStyle style;

                    switch (chartType)
                    {
                        case ChartType.XYScatter: style = ScatterStyle.Marker; break;
                        case ChartType.XYScatterLines: style = ScatterStyle.LineWithMarkers; break;
                        case ChartType.XYScatterLinesNoMarkers: style = ScatterStyle.Line; break;
                        case ChartType.XYScatterSmooth: style = ScatterStyle.SmoothWithMarkers; break;
                        default: style = ScatterStyle.Smooth; break;
                    }

                    catAxisType = AxisType.Value;
                    chart = new ScatterChart(style);
                    break;

                // Funnel keeps a category axis but has no value axis. Sunburst and Treemap have
                // neither, and Pareto adds a secondary value axis.
                case ChartType.Funnel:
                    addValAxis = false;
                    chart = new ChartEx(chartType);
                    break;

                case ChartType.Sunburst:
                case ChartType.Treemap:
                    addValAxis = false;
                    catAxisType = null;
                    chart = new ChartEx(chartType);
                    break;

                case ChartType.Pareto:
                    addValAxis2 = true;
                    chart = new ChartEx(chartType);
                    break;

                case ChartType.BoxWhisker:
                case ChartType.Histogram:
                case ChartType.Waterfall:
                    chart = new ChartEx(chartType);
                    break;

                default:
                    return null;
                #endregion
            }

            return chart;
        }

        /// <summary>
        /// Decides whether formatting of single data points carries over on a type change. Area,
        /// filled radar, stock and box-whisker targets never take it. Other targets take it unless
        /// the change goes from an extended chart to a classic one.
        /// </summary>
        internal static bool ShouldPickUpDataPoint(ChartType oldType, ChartType newType)
        {
            switch (newType)
            {
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                case ChartType.RadarFilled:
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                case ChartType.BoxWhisker:
                    return false;

                default:
                    return !IsChartEx(oldType) || IsChartEx(newType);
            }
        }
        #endregion

        #region CreateAxisDataSource, UnparseSourceReference
        /// <summary>
        /// AxisDataSource
        /// </summary>
        internal static AxisDataSource CreateAxisDataSource(ChartObject chartObject, ICategoryAxis catAxis, AxisDataSource axisDataSource, Worksheet worksheet, Reference[] references,
            bool? preferNumericDataSource = null, bool loadFormulas = true)
        {
            // The source starts as numeric and drops to string when any reference fails. An auto
            // category axis stays numeric only when every range is date formatted; a date axis, or
            // a preference for numeric data, only when no range holds text. Anything else is string.
            var isNumeric = true;
            // Each reference is tested in turn, and the first one that fails sets isNumeric false
            // and ends the loop.
            int referenceCount = references.Length;
            for (int i = 0; i < referenceCount; i++)
            {
                var reference = references[i];
                int r1 = reference.Row, c1 = reference.Column, r2 = reference.Row2, c2 = reference.Column2;
                if (catAxis != null)
                {
                    if (catAxis.Auto)
                    {
                        // A date-formatted range keeps isNumeric true and moves on to the next
                        // reference.
                        if (SpreadsheetHelper.IsFormattedWithDate(worksheet, r1, c1, r2, c2))
                            // handle data format later
                            continue;

                        isNumeric = false;
                        break;
                    }

                    if (!catAxis.IsDateAxis || worksheet.ContainsText(r1, c1, r2, c2))
                    {
                        isNumeric = false;
                        break;
                    }
                }
                else if (preferNumericDataSource == null || !preferNumericDataSource.Value || worksheet.ContainsText(r1, c1, r2, c2))
                {
                    isNumeric = false;
                    break;
                }
            }

            // The references become one formula text, so the data source holds a reference formula
            // and not a copy of the values.
            string source = UnparseSourceReference(chartObject, worksheet, references);
            // An existing data source is reused and only its numeric or string part is replaced. A
            // new one is created only when none was passed in.
            if (isNumeric) // for date formatted category axis
            {
                NumberReference lNumberReference = new NumberReference(source);
                if (axisDataSource == null)
                    axisDataSource = new AxisDataSource(lNumberReference);
                else
                    axisDataSource.NumericSource = lNumberReference;
            }
            else
            {
                StringDataSource lStringDataSource = new StringDataSource(source);
                if (axisDataSource == null)
                    axisDataSource = new AxisDataSource(lStringDataSource);
                else
                    axisDataSource.StringSource = lStringDataSource;
            }

            // With loadFormulas set, the formula is bound to the chart's workbook at once. Callers
            // that bind later pass false.
            if (loadFormulas)
                axisDataSource.LoadFormulaBindings(chartObject.Worksheet._workbook, chartObject, null);
            return axisDataSource;
        }

        internal static AxisDataSource CreateAxisDataSource(ChartObject chartObject, ICategoryAxis catAxis, AxisDataSource axisDataSource, Worksheet worksheet, int row, int column, int row2, int column2,
            bool? preferNumericDataSource = null, bool loadFormulas = true)
        {
            // isRange is true only when the block spans several rows and several columns. Such a
            // block becomes multi-level string categories and is never numeric, so A1:B5 is
            // multi-level while A1:A5 may be numeric.
            var isRange = row != row2 && column != column2;
            var isNumeric = false;
            if (!isRange)
            {
                // For a single row or column the numeric test matches the array overload: an auto
                // axis needs date formats, and a date axis or a numeric preference needs no text.
                if (catAxis != null)
                {
                    if (catAxis.Auto)
                        isNumeric = SpreadsheetHelper.IsFormattedWithDate(worksheet, row, column, row2, column2);
                    else if (catAxis.IsDateAxis)
                        isNumeric = !worksheet.ContainsText(row, column, row2, column2);
                }
                else if (preferNumericDataSource != null && preferNumericDataSource.Value)
                    isNumeric = !worksheet.ContainsText(row, column, row2, column2);
            }

            string source = UnparseSourceReference(chartObject, worksheet, row, column, row2, column2);
            if (isNumeric) // for date formatted category axis
            {
                var nr = new NumberReference(source);
                if (axisDataSource == null)
                    axisDataSource = new AxisDataSource(nr);
                else
                    axisDataSource.NumericSource = nr;
            }
            else if (isRange)
            {
                MultipleStringData lMulipleStringData = new MultipleStringData(source, null);
                if (axisDataSource == null)
                    axisDataSource = new AxisDataSource(lMulipleStringData);
                else
                    axisDataSource.MultiLevelStringSource = lMulipleStringData;
            }
            else
            {
                StringDataSource lStringDataSource = new StringDataSource(source);
                if (axisDataSource == null)
                    axisDataSource = new AxisDataSource(lStringDataSource);
                else
                    axisDataSource.StringSource = lStringDataSource;
            }

            if (loadFormulas)
                axisDataSource.LoadFormulaBindings(chartObject.Worksheet._workbook, chartObject, null);
            return axisDataSource;
        }

        /// <summary>
        /// Joins the text of every range with the formula engine's list separator. references must
        /// hold at least one element because element 0 starts the text.
        /// </summary>
        internal static string UnparseSourceReference(ChartObject chartObject, Worksheet worksheet, Reference[] references)
        {
            var a1 = references[0];
            string source = UnparseSourceReference(chartObject, worksheet, a1.Row, a1.Column, a1.Row2, a1.Column2);

            for (int i = 1; i < references.Length; ++i)
            {
                var a2 = references[i];
                source += worksheet._workbook._formulaEngine._listSeparator + UnparseSourceReference(chartObject, worksheet, a2.Row, a2.Column, a2.Row2, a2.Column2);
            }

            return source;
        }

        /// <summary>
        /// A source on the chart's own workbook becomes a plain A1 reference relative to the
        /// worksheet. Otherwise the external worksheet prefix is written, then '!', then the A1
        /// reference.
        /// </summary>
        internal static string UnparseSourceReference(ChartObject chartObject, Worksheet worksheet, int row, int column, int row2, int column2)
        {
            RangeReference rr = new RangeReference(row, column, row2, column2);
            Workbook chartWorkbook = chartObject.Worksheet.Workbook;
            if (chartWorkbook == worksheet.Workbook)
                return FormulaEngine.UnparseA1Reference(rr, worksheet, null);

            // Workaround : In worksheet A(KsWorkbook.ActiveSheet), insert a chart that has an external reference.
            // Then moving the chart sheet to workbook B, only references of the active sheet are valid.
            var sb = StringBuilderCache.Acquire();
            ExternalReferenceSourceExpression.Unparse(chartWorkbook.FormulaEngine, sb, chartWorkbook.GetExternalWorksheet(worksheet));
            sb.Append('!');
            FormulaEngine.UnparseA1Reference(ref rr, sb);
            return StringBuilderCache.GetStringAndRelease(sb);
        }
        #endregion

        #region Axis
        /// <summary>
        /// Sets axis positions and how the value axis crosses between categories, by chart type.
        /// Bar types get explicit positions, with the secondary value axis on top and the secondary
        /// category axis on the right. Area, bubble and scatter use Midpoint. Column, line and HLC
        /// or OHLC stock use Between, applied after the switch. The casts assume any value axis
        /// passed in is a ValueAxis.
        /// </summary>
        internal static void InitializeAxesSetting(Axis primaryCatAxis, Axis primaryValAxis, Axis secondValAxis, Axis secondCatAxis, ChartType chartType)
        {
            CrossBetween crossBetween;
            switch (chartType)
            {
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.ConeBarClustered:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.CylinderBarClustered:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.PyramidBarClustered:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                    {
                        if (primaryValAxis != null)
                        {
                            // Bar charts run horizontally, so each axis position is worked out
                            // from the other axis with the value flag set for the value axis.
                            primaryValAxis.Position = AxisImpl.GetInitAxisPosition(true, primaryValAxis.Crosses, primaryCatAxis);
                            ((ValueAxis)primaryValAxis).CrossBetween = CrossBetween.Between;
                        }

                        if (primaryCatAxis != null)
                            primaryCatAxis.Position = AxisImpl.GetInitAxisPosition(false, primaryCatAxis.Crosses, primaryValAxis);

                        if (secondValAxis != null)
                        {
                            ((ValueAxis)secondValAxis).CrossBetween = CrossBetween.Between;
                            secondValAxis.Position = Position.Top;
                        }

                        if (secondCatAxis != null)
                            secondCatAxis.Position = Position.Right;
                    }
                    return;

                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    crossBetween = CrossBetween.Midpoint;
                    break;

                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.Line3D:
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                case ChartType.ConeCol:
                case ChartType.ConeColClustered:
                case ChartType.ConeColStacked:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderCol:
                case ChartType.CylinderColClustered:
                case ChartType.CylinderColStacked:
                case ChartType.CylinderColStacked100:
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                case ChartType.PyramidCol:
                case ChartType.PyramidColClustered:
                case ChartType.PyramidColStacked:
                case ChartType.PyramidColStacked100:
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                    crossBetween = CrossBetween.Between;
                    break;

                // Surface charts only set Midpoint on the primary value axis and return early,
                // leaving the secondary axes unchanged.
                case ChartType.Surface:
                case ChartType.SurfaceWireframe:
                    if (primaryValAxis != null)
                        ((ValueAxis)primaryValAxis).CrossBetween = CrossBetween.Midpoint;
                    return;

                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                    if (primaryValAxis != null)
                    {
                        primaryValAxis.TickLabelPosition = TickLabelPosition.None;
                        ((ValueAxis)primaryValAxis).CrossBetween = CrossBetween.Midpoint;
                    }
                    return;

                // Volume stock charts place the secondary value axis on the right, crossing at the
                // maximum. This keeps the price scale apart from the volume columns on the primary
                // axis.
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    if (primaryValAxis != null)
                        ((ValueAxis)primaryValAxis).CrossBetween = CrossBetween.Between;

                    if (secondValAxis != null)
                    {
                        secondValAxis.Position = Position.Right;
                        secondValAxis.Crosses = Crosses.Maximum;
                        ((ValueAxis)secondValAxis).CrossBetween = CrossBetween.Between;
                    }
                    return;

                // Pareto fixes its secondary axis to 0..1 in percentage units for the cumulative
                // line. Both Pareto and Histogram set the category gap width to 0 so the bins
                // touch.
                case ChartType.Histogram:
                case ChartType.Pareto:
                    if (chartType == ChartType.Pareto && secondValAxis != null)
                    {
                        var valAxisEx = (ValueAxisEx)secondValAxis;
                        valAxisEx.Max = 1.0;
                        valAxisEx.Min = 0;
                        valAxisEx.AxisUnits = new AxisUnits() { _unit = DisplayUnit.Percentage };
                    }

                    if (primaryCatAxis is CategoryAxisEx catAxisEx)
                        catAxisEx.GapWidth = 0;
                    return;

                default:
                    return;
            }

            // Only reached by the Midpoint and Between groups. The chosen value is applied to both
            // value axes that exist.
            if (primaryValAxis != null)
                ((ValueAxis)primaryValAxis).CrossBetween = crossBetween;

            if (secondValAxis != null)
                ((ValueAxis)secondValAxis).CrossBetween = crossBetween;
        }

        /// <exclude/>
        internal static void CreateSecondaryAxes(Workbook workbook, ChartObject chartObject, ChartType chartType, Axis secondCatAxis, Axis secondValAxis)
        {
            // Adds secondary axes for the second type of a combo chart. GetAxesSettings returns a
            // null axis type only together with a false value flag, so topAxType.Value is safe
            // inside the if.
            PlotArea plotArea = chartObject.PlotArea;

            GetAxesSettings(chartType, out var addValAxis2, out var topAxType, out var addSeriesAx);
            if (addValAxis2)
            {
                if (secondValAxis == null)
                {
                    // With no secondary value axis yet, a fresh value axis is created together
                    // with a category axis, or a value axis for scatter-like types, and both are
                    // set up as secondary.
                    Axis valAx = new ValueAxis();
                    Axis catAx = topAxType.Value != AxisType.Category ? (Axis)new ValueAxis() : new CategoryAxis();
                    plotArea.Initialize(workbook, chartObject, valAx, catAx, null, topAxType.Value, false, true);
                    InitializeAxesSetting(null, null, valAx, catAx, chartType);
                }
                else
                {
                    // An existing secondary value axis is re-added only when the plot area lacks
                    // its id. Its partner then goes through AddAuxiliaryAxis, which may replace it
                    // with an axis of the right kind.
                    if (plotArea.GetAxis(secondValAxis.Id) == null)
                        plotArea.AddAxis(secondValAxis);

                    AddAuxiliaryAxis(secondValAxis, secondCatAxis, workbook, chartObject, chartType, topAxType.Value, false);
                }
            }
        }

        /// <exclude/>
        internal static void ReinitAxes(Workbook workbook, ChartObject chartObject, params ChartType[] chartTypes)
        {
            // Rebuilds the axes after a type change. The old axes are read first, the plot area is
            // cleared, and the old axis objects are re-added where the new primary type needs
            // them. Two types mark a combo, whose second type gets secondary axes at the end.
            PlotArea plotArea = chartObject.PlotArea;
            plotArea.GetAxes(out var primaryCatAxis, out var primaryValAxis, out var secondCatAxis, out var secondValAxis, out var seriesAxis);

            bool usedCombo = chartTypes.Length == 2;
            plotArea.ClearAxes();

            var primaryChartType = chartTypes[0];
            GetAxesSettings(primaryChartType, out var addValAxis, out var catAxisType, out var addSeriesAx);
            var isValueAxHorizontalPlot = IsValueAxisShowHorizontal(primaryChartType);

            if (catAxisType != null)
            {
                if (primaryCatAxis != null)
                {
                    // The category axis is positioned against the old value axis and re-added. It
                    // is replaced by a value axis copy when the new type needs one, as in a change
                    // from column to scatter.
                    primaryCatAxis.Position = AxisImpl.GetInitAxisPosition(!isValueAxHorizontalPlot, primaryCatAxis.Crosses, primaryValAxis);
                    // add axis from TypeRegistery to compatible
                    AddAuxiliaryAxis(primaryValAxis, primaryCatAxis, workbook, chartObject, primaryChartType, catAxisType.Value, true);
                }
            }

            if (addValAxis)
            {
                if (primaryValAxis != null)
                {
                    primaryValAxis.Position = AxisImpl.GetInitAxisPosition(isValueAxHorizontalPlot, primaryValAxis.Crosses, primaryCatAxis);
                    plotArea.AddAxis(primaryValAxis);
                    if (primaryValAxis is ValueAxis valAx)
                    {
                        valAx.CrossBetween = CrossBetween.Between;
                        InitTitleRotation(primaryValAxis, true, isValueAxHorizontalPlot);
                    }
                }
                else
                    plotArea.Initialize(workbook, chartObject, addValAxis, false, primaryCatAxis == null ? catAxisType : null, false, false, ChartType.ColumnClustered);
            }

            if (addSeriesAx)
            {
                if (seriesAxis == null)
                {
                    seriesAxis = new SeriesAxis() { };
                    plotArea.Initialize(workbook, chartObject, null, null, seriesAxis, AxisType.Category, true);
                    // The new series axis is made to cross the old primary value axis, which must
                    // exist at this point.
                    seriesAxis.CrossAx = primaryValAxis.Id;
                }
                else
                    plotArea.AddAxis(seriesAxis);
            }

            switch (primaryChartType)
            {
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    // Volume stock types get an extra value and category axis pair for the second
                    // chart.
                    plotArea.Initialize(workbook, chartObject, new ValueAxis(), new CategoryAxis(), null, AxisType.Category, false);
                    break;

                case ChartType.Pareto:
                    if (secondValAxis != null)
                        ((PlotAreaEx)plotArea).Add2ndValueAxis(secondValAxis);
                    plotArea.Initialize(workbook, chartObject, false, secondValAxis == null,
                        primaryCatAxis == null && primaryValAxis != null ? catAxisType : null, false, false, ChartType.ColumnClustered);
                    break;
            }

            // Reset position if needed
            int axesCount = plotArea.GetAxisCount();
            if (axesCount > 0)
            {
                plotArea.GetAxes(out var catAx, out var valAx, out var secCatAx, out var secValAx, out _);
                InitializeAxesSetting(catAx, valAx, secValAx, secCatAx, primaryChartType);
            }

            if (usedCombo)
            {
                // Create secondary axes
                primaryChartType = chartTypes[1];
                CreateSecondaryAxes(workbook, chartObject, primaryChartType, secondCatAxis, secondValAxis);
            }
        }

        /// <summary>
        /// Reports which axes a chart type needs: a value axis by default, a category axis by
        /// default, and a series axis for depth and surface types. Pie-like, sunburst and treemap
        /// types need neither, funnel needs no value axis, and scatter and bubble use a value axis
        /// in place of a category axis.
        /// </summary>
        internal static void GetAxesSettings(ChartType chartType, out bool addValAxis, out AxisType? catAxisType, out bool addSeriesAx)
        {
            addSeriesAx = false;
            addValAxis = true;
            catAxisType = AxisType.Category;

            switch (chartType)
            {
                case ChartType.Area3D:
                case ChartType.Column3D:
                case ChartType.Line3D:
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    addSeriesAx = true;
                    break;

                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.BarOfPie:
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                case ChartType.Pie:
                case ChartType.PieExploded:
                case ChartType.PieOfPie:
                case ChartType.Sunburst:
                case ChartType.Treemap:
                    catAxisType = null;
                    addValAxis = false;
                    break;

                case ChartType.Funnel:
                    addValAxis = false;
                    break;

                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    catAxisType = AxisType.Value;
                    break;
            }
        }

        /// <summary>
        /// When the aux axis is not of the kind the type needs, a new axis of the right kind is
        /// created, takes over the old settings through CopyFrom, and is cross-linked with
        /// primaryAxis in both directions. Otherwise the aux axis is re-added as it is. Either way
        /// the title rotation is reset for the direction of the chart.
        /// </summary>
        private static void AddAuxiliaryAxis(Axis primaryAxis, Axis auxAxis, Workbook workbook, ChartObject chartObject, ChartType chartType, AxisType type, bool isPrimaryAxIfInvalid)
        {
            PlotArea plotArea = chartObject.PlotArea;
            var showInValueAx = IsValueAxisShowHorizontal(chartType);
            if (IsInvalidAxisType(auxAxis, type))
            {
                Axis axis = type != AxisType.Category ? new ValueAxis() : (Axis)new CategoryAxis();
                plotArea.Initialize(workbook, chartObject, null, axis, null, type, isPrimaryAxIfInvalid);

                axis.CopyFrom(auxAxis);
                axis.CrossAx = primaryAxis.Id;
                axis.Position = AxisImpl.GetInitAxisPosition(!showInValueAx, axis.Crosses, primaryAxis);
                primaryAxis.CrossAx = axis.Id;
                InitTitleRotation(axis, false, showInValueAx);
            }
            else
            {
                plotArea.AddAxis(auxAxis);
                InitTitleRotation(auxAxis, false, showInValueAx);
            }
        }

        /// <summary>
        /// Only axes whose title has body properties are changed. An axis without a title, text or
        /// body properties is left alone.
        /// </summary>
        private static void InitTitleRotation(Axis axis, bool showInValueAxis, bool valueAxisShowHorizontal)
        {
            var bodyProperties = axis.Title?.TextDocument?.BodyProperties;
            if (bodyProperties != null)
                bodyProperties.Rotation = GetDefaultAxisTitleRotation(showInValueAxis, valueAxisShowHorizontal);
        }

        internal static bool IsValueAxisShowHorizontal(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.ConeBarClustered:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.CylinderBarClustered:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.PyramidBarClustered:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// For bar charts, with horizontal value axes, the value title gets 0 and the category
        /// title -90. For every other type it is the reverse: the value title gets -90 and the
        /// category title 0.
        /// </summary>
        internal static int GetDefaultAxisTitleRotation(bool showInValueAxis, bool valueAxisShowHorizontal = false)
        {
            if (valueAxisShowHorizontal)
            {
                return showInValueAxis ? 0 : -90;
            }

            return showInValueAxis ? -90 : 0;
        }

        /// <summary>
        /// AxisType.Category needs an ICategoryAxis, and every other type needs an IValueAxis. A
        /// null axis fails both tests, so it counts as invalid.
        /// </summary>
        private static bool IsInvalidAxisType(Axis axis, AxisType type)
        {
            switch (type)
            {
                case AxisType.Category: return !(axis is ICategoryAxis);
                default: return !(axis is IValueAxis);
            }
        }
        #endregion

        /// <summary>
        /// Extended chart types belong only on ChartObjectEx, and classic types only on other chart
        /// objects.
        /// </summary>
        internal static bool IsCompatibleChartType(ChartObject chartObject, ChartType chartType)
        {
            var chartEx = IsChartEx(chartType);
            if (chartObject is ChartObjectEx) return chartEx;
            return !chartEx;
        }

        /// <summary>
        /// Only for a date category axis: the count is capped at the number of category values,
        /// each point gets a date index from the layout, and sortedDataPointIndexes starts as
        /// 0..n-1. The two arrays are then passed together to ArrayHelper.Sort. A non-date axis
        /// returns false with both arrays null.
        /// </summary>
        internal static bool TryGetSortedDateData(ChartAxisLayout categoryAxisLayout, IAxisDataSource catAxisDataSource, Workbook workbook, int valueCount, out int[] dateIndexes, out int[] sortedDataPointIndexes, bool truncateIndex)
        {
            if (categoryAxisLayout.IsDateAxis)
            {
                valueCount = Math.Min(valueCount, catAxisDataSource.Count);
                sortedDataPointIndexes = new int[valueCount];
                dateIndexes = new int[valueCount];
                for (int i = 0; i < valueCount; i++)
                {
                    dateIndexes[i] = categoryAxisLayout.GetCategoryAxisIndex(workbook, catAxisDataSource, i, truncateIndex);
                    sortedDataPointIndexes[i] = i;
                }

                ArrayHelper.Sort(sortedDataPointIndexes, dateIndexes);
                return true;
            }

            dateIndexes = sortedDataPointIndexes = null;
            return false;
        }

        internal static bool IsInvalidDateTimeCategory(int catIndex)
        {
            // int.MaxValue is treated as the marker for a category with no usable date index.
            return catIndex == int.MaxValue;
        }

        /// <summary>
        /// Extended charts are always primary. int.MinValue marks a chart with no category axis,
        /// which counts as primary only when the plot area has no axes. Otherwise the chart is
        /// primary when its axis id matches the primary category axis.
        /// </summary>
        internal static AxisGroup GetAxisGroup(ChartObject chartObject, Chart chart)
        {
            if (chart is ChartEx) return AxisGroup.Primary;
            var categoryId = chart.CategoryAxisId;
            bool isPrimary = categoryId == int.MinValue ? chartObject.PlotArea.GetAxisCount() == 0 : chartObject.PlotArea.PrimaryCategoryAxis.Id == categoryId;
            return isPrimary ? AxisGroup.Primary : AxisGroup.Secondary;
        }

        internal static bool CanShowInComboChart(ChartType chartType)
        {
            // Types outside this list, such as 3D, stock, surface, bubble and extended types,
            // return false.
            switch (chartType)
            {
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                case ChartType.BarClustered:
                case ChartType.BarOfPie:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                case ChartType.Line:
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                case ChartType.Pie:
                case ChartType.PieExploded:
                case ChartType.PieOfPie:
                case ChartType.Radar:
                case ChartType.RadarFilled:
                case ChartType.RadarMarkers:
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Stock types need exactly 3, 4 or 5 series, matching their value count. Any other type
        /// accepts any count.
        /// </summary>
        internal static bool IsCompatibleSeriesCount(ChartType chartType, int seriesCount)
        {
            switch (chartType)
            {
                case ChartType.StockHLC: return seriesCount == 3;
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                    return seriesCount == 4;
                case ChartType.StockVOHLC: return seriesCount == 5;
            }

            return true;
        }

        /// <summary>
        /// Returns the formula text behind a defined name in A1 or R1C1 form, or null when the name
        /// or its expression is missing. A name whose expression refers, with the formula flag, to
        /// a hidden defined name returns the hidden name's expression instead.
        /// </summary>
        internal static string GetFormulaAsReference(DefinedName numDim, bool isA1)
        {
            if (numDim != null)
            {
                var expr = numDim._expression;
                if (expr != null)
                {
                    if (expr._exprType == ExpressionTypes.DefinedName)
                    {
                        var dne = (DefinedNameExpression)expr;
                        if ((dne._exprFlags & ExpressionFlags.Formula) != 0)
                        {
                            var dn = (DefinedName)dne.GetDefinedName();
                            if ((dn._flags & DefinedName.DefinedNameFlags.Hidden) != 0)
                            {
                                expr = dn.Expression;
                                var wb = (Workbook)numDim._workbook;
                                var formulaEngine = wb._formulaEngine;
                                // isR1C1 is true when the requested notation differs from the
                                // engine's own. The expression is then unparsed in a context
                                // opened with isA1, and ExitContext must follow. With an A1 engine
                                // and isA1 true it is false, and the plain Unparse is used.
                                var isR1C1 = isA1 ^ formulaEngine.IsA1Reference;
                                if (isR1C1)
                                {
                                    formulaEngine.EnterContext(wb, 0, 0, isA1);
                                    var r1c1 = formulaEngine.Unparse(expr);
                                    formulaEngine.ExitContext();
                                    return r1c1;
                                }
                                return formulaEngine.Unparse(wb, 0, 0, expr);
                            }
                        }
                    }

                    if (!isA1)
                        return numDim.RefersToR1C1;

                    return numDim.GetRefersTo(0, 0);
                }
            }

            return null;
        }

        #region Style
        /// <summary>
        /// Maps each chart type group to a fixed style id. Column clustered and any unlisted type
        /// share the same default id.
        /// </summary>
        internal static int GetDefaultStyle(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    return 276;
                case ChartType.Line:
                case ChartType.LineStacked:
                case ChartType.LineStacked100:
                    return 227;
                case ChartType.LineMarkers:
                case ChartType.LineMarkersStacked:
                case ChartType.LineMarkersStacked100:
                    return 332;
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    return 322;
                case ChartType.Line3D:
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    return 307;
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                case ChartType.Pie:
                case ChartType.PieExploded:
                    return 251;
                case ChartType.BarOfPie:
                case ChartType.PieOfPie:
                    return 333;
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                    return 262;
                case ChartType.Radar:
                case ChartType.RadarFilled:
                case ChartType.RadarMarkers:
                    return 317;
                case ChartType.XYScatter:
                case ChartType.XYScatterLines:
                case ChartType.XYScatterLinesNoMarkers:
                case ChartType.XYScatterSmooth:
                case ChartType.XYScatterSmoothNoMarkers:
                    return 240;
                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                    return 269;
                case ChartType.Funnel:
                    return 419;
                case ChartType.Histogram:
                case ChartType.Pareto:
                    return 366;
                case ChartType.Sunburst:
                    return 381;
                case ChartType.Treemap:
                    return 410;
                case ChartType.Waterfall:
                    return 395;
                case ChartType.BoxWhisker:
                    return 406;
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.ConeBarClustered:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.ConeCol:
                case ChartType.ConeColClustered:
                case ChartType.ConeColStacked:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderBarClustered:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.CylinderCol:
                case ChartType.CylinderColClustered:
                case ChartType.CylinderColStacked:
                case ChartType.CylinderColStacked100:
                case ChartType.PyramidBarClustered:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                case ChartType.PyramidCol:
                case ChartType.PyramidColClustered:
                case ChartType.PyramidColStacked:
                case ChartType.PyramidColStacked100:
                    return 286;
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                    return 297;
                case ChartType.BarClustered:
                    return 216;
                case ChartType.ColumnClustered:
                    return 201;
                default:
                    return 201;
            }
        }
        #endregion

        #region Combo

        /// <summary>
        /// Sets the type and axis of the series at index. Other series on the same axis with a
        /// different but compatible type are merged toward the new type. With [Line,
        /// ColumnClustered] on primary and series 1 set to LineStacked, series 0 becomes
        /// LineStacked. If every series ends on the secondary axis, all of them move back to
        /// primary.
        /// </summary>
        internal static void UpdateComboChartData(ChartCommand.SeriesChartTypeData[] options, int index, ChartType chartType, bool secondary)
        {
            bool autoSecondary = true;
            for (int i = 0; i < options.Length; i++)
            {
                ChartCommand.SeriesChartTypeData o = options[i];
                if (o.SeriesIndex == index)
                {
                    o.Type = chartType;
                    o.IsSecondaryAxis = secondary;
                }
                else if (o.IsSecondaryAxis == secondary && chartType != o.Type)
                {
                    if (CanComboChartTypes(chartType, o.Type))
                        o.Type = MergeChartType(o.Type, chartType);
                }

                // autoSecondary stays true only if every option is secondary. An empty array also
                // leaves it true, but then there is nothing to reset.
                autoSecondary &= o.IsSecondaryAxis;
            }

            if (autoSecondary)
            {
                for (int i = 0; i < options.Length; i++)
                {
                    ChartCommand.SeriesChartTypeData o = options[i];
                    o.IsSecondaryAxis = false;
                }
            }
        }

        /// <summary>
        /// Keeps a's marker choice and adopts b's grouping among line types. For example, a
        /// LineMarkersStacked100 with b Line gives LineMarkers. A non-line b is returned as it is,
        /// and a line pair with no rule keeps a.
        /// </summary>
        private static ChartType MergeChartType(ChartType a, ChartType b)
        {
            switch (b)
            {
                case ChartType.Line:
                case ChartType.LineMarkers:
                    switch (a)
                    {
                        case ChartType.LineMarkersStacked:
                        case ChartType.LineMarkersStacked100:
                            return ChartType.LineMarkers;
                        case ChartType.LineStacked:
                        case ChartType.LineStacked100:
                            return ChartType.Line;
                    }
                    break;

                case ChartType.LineMarkersStacked:
                case ChartType.LineStacked:
                    switch (a)
                    {
                        case ChartType.LineMarkers:
                        case ChartType.LineMarkersStacked100:
                            return ChartType.LineMarkersStacked;
                        case ChartType.Line:
                        case ChartType.LineStacked100:
                            return ChartType.LineStacked;
                    }
                    break;

                case ChartType.LineMarkersStacked100:
                case ChartType.LineStacked100:
                    switch (a)
                    {
                        case ChartType.LineMarkers:
                        case ChartType.LineMarkersStacked:
                            return ChartType.LineMarkersStacked100;
                        case ChartType.Line:
                        case ChartType.LineStacked:
                            return ChartType.LineStacked100;
                    }
                    break;

                default:
                    return b;
            }

            return a;
        }

        /// <summary>
        /// Only types of the same family combine: column with column, bar with bar, area with area,
        /// and line with line. Bubble and bar-of-pie never combine.
        /// </summary>
        private static bool CanComboChartTypes(ChartType a, ChartType b)
        {
            switch (a)
            {
                case ChartType.ColumnClustered:
                case ChartType.ColumnStacked:
                case ChartType.ColumnStacked100:
                    if (b == ChartType.ColumnClustered || b == ChartType.ColumnStacked || b == ChartType.ColumnStacked100)
                        return true;
                    break;

                case ChartType.BarClustered:
                case ChartType.BarStacked:
                case ChartType.BarStacked100:
                    if (b == ChartType.BarClustered || b == ChartType.BarStacked || b == ChartType.BarStacked100)
                        return true;
                    break;

                case ChartType.Area:
                case ChartType.AreaStacked:
                case ChartType.AreaStacked100:
                    if (b == ChartType.Area || b == ChartType.AreaStacked || b == ChartType.AreaStacked100)
                        return true;
                    break;

                case ChartType.Bubble:
                case ChartType.Bubble3DEffect:
                case ChartType.BarOfPie:
                    break;

                default:
                    if (IsLineChartType(a) && IsLineChartType(b))
                        return true;
                    break;
            }

            return false;
        }

        private static bool IsLineChartType(ChartType type)
        {
            return type == ChartType.Line || type == ChartType.LineMarkers || type == ChartType.LineMarkersStacked ||
                type == ChartType.LineMarkersStacked100 || type == ChartType.LineStacked || type == ChartType.LineStacked100;
        }
        #endregion

        /// <summary>
        /// Copies a hidden defined name under the next free chart name and adds it to the workbook,
        /// returning the new name. Visible names and other expressions return null.
        /// </summary>
        internal static string DuplicateDefinedName(Expression expression)
        {
            if (expression._exprType == ExpressionTypes.DefinedName)
            {
                IDefinedName name = ((DefinedNameExpression)expression).GetDefinedName();
                if (name is DefinedName dn && !dn.Visible)
                {
                    DefinedName newName = Names.DuplicateName(dn, null, null, (Workbook)dn._workbook, true, false);
                    newName.Name = GetChartDefinedNamePrefix(dn._workbook._names);
                    dn._workbook._names.AddDefinedName(null, newName);
                    return newName.Name;
                }
            }

            return null;
        }

        private static string GetChartDefinedNamePrefix(Names allNames)
        {
            // Prefix can't start with a number so entire prefix with a character
            const string prefix = "_xlchart.v1.";
            var id = 0;
            string name;
            // Counts up from 0 until a name is free. With _xlchart.v1.0 and _xlchart.v1.1 taken,
            // the result is _xlchart.v1.2.
            do
            {
                name = prefix + id.ToString(SpreadsheetHelper.InvariantCultureInfo);
                id++;
            } while (allNames.Get(name, null) != null);

            return name;
        }

        internal static void ReplaceChartStyleColor(ShapeProperties spPr, ShapeProperties autoSpPr, ColorStyle colorStyle)
        {
            // Uses point 0 of a set of 1, so the scheme color comes from the first entry of the
            // color style.
            ReplaceChartStyleColor(spPr, autoSpPr, colorStyle, 0, 1);
        }

        internal static void ReplaceChartStyleColor(ShapeProperties spPr, ShapeProperties autoSpPr, ColorStyle colorStyle, int varyColorIndex, int varyColorCount)
        {
            // Replace color by color style.
            var hasFill = spPr._fill != null;
            // Each of fill, line and effects is replaced with a clone of the auto value only when
            // it equals the auto value under the color style's scheme color. This way a part the
            // user never changed follows the style again, while edited parts stay.
            var hasLine = spPr._lineProperties != null;

            var effectCnt = spPr._effects._size;
            var autoEffectCnt = autoSpPr._effects._size;
            // Effects are compared only when both lists have the same non-zero length.
            var hasEffectStyle = effectCnt > 0 && effectCnt == autoEffectCnt;

            if (hasFill || hasLine || hasEffectStyle)
            {
                var srcColor = colorStyle.GetSchemeColor(varyColorIndex, varyColorCount); // GetSchemeColor from autoSpPr considers vary by dataPoint.

                if (hasFill && spPr._fill.Equals(autoSpPr._fill, colorStyle, srcColor))
                    spPr._fill = autoSpPr._fill.Clone();

                if (hasLine)
                {
                    var pen = spPr._lineProperties;
                    var penBrush = pen.Brush;
                    var autoPenBrush = autoSpPr._lineProperties?.Brush;
                    if (penBrush != null && penBrush.Equals(autoPenBrush, colorStyle, srcColor))
                        pen.Brush = autoPenBrush.Clone();
                }

                if (hasEffectStyle)
                {
                    // Check all effects are equal with auto effect
                    var effects = spPr._effects._innerArray;
                    var autoEffects = autoSpPr._effects._innerArray;

                    // Effects are handled all or nothing: the first mismatch returns before any
                    // effect is copied.
                    for (int i = 0; i < effectCnt; i++)
                    {
                        if (!effects[i].Equals(autoEffects[i], colorStyle, srcColor))
                            return;
                    }

                    // Copy all effects from auto effect at once.
                    for (int i = 0; i < effectCnt; i++)
                        effects[i] = autoEffects[i].Clone();
                }
            }
        }

        internal static bool Is3D(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Area3D:
                case ChartType.Area3DStacked:
                case ChartType.Area3DStacked100:
                case ChartType.Bar3DClustered:
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.Column3D:
                case ChartType.Column3DClustered:
                case ChartType.Column3DStacked:
                case ChartType.Column3DStacked100:
                case ChartType.Line3D:
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.ConeBarClustered:
                case ChartType.ConeBarStacked:
                case ChartType.ConeBarStacked100:
                case ChartType.ConeCol:
                case ChartType.ConeColClustered:
                case ChartType.ConeColStacked:
                case ChartType.ConeColStacked100:
                case ChartType.CylinderBarClustered:
                case ChartType.CylinderBarStacked:
                case ChartType.CylinderBarStacked100:
                case ChartType.CylinderCol:
                case ChartType.CylinderColClustered:
                case ChartType.CylinderColStacked:
                case ChartType.CylinderColStacked100:
                case ChartType.PyramidBarClustered:
                case ChartType.PyramidBarStacked:
                case ChartType.PyramidBarStacked100:
                case ChartType.PyramidCol:
                case ChartType.PyramidColClustered:
                case ChartType.PyramidColStacked:
                case ChartType.PyramidColStacked100:
                case ChartType.Surface:
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                case ChartType.SurfaceWireframe:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Treats shape properties as automatic when there is no fill, the fill is scheme based, a
        /// Pen line has no brush or a scheme brush, or any effect refers to the effect style. A
        /// null spPr is not automatic.
        /// </summary>
        internal static bool IsAutoColor(ShapeProperties spPr)
        {
            if (spPr != null)
            {
                if (spPr._fill == null)
                    return true;

                // fill that has SchemeColor is treated as automatic color
                if (spPr._fill.IsSchemeBased())
                    return true;

                // Check line properties has SchemeColor
                if (spPr._lineProperties is Pen lineProperties)
                {
                    var lineBrush = lineProperties.Brush;
                    if (lineBrush == null)
                        return true;

                    if (lineBrush.IsSchemeBased())
                        return true;
                }

                var effects = spPr._effects;
                int count = effects._size;
                if (count > 0)
                {
                    Effect[] innerArray = effects._innerArray;
                    for (int i = 0; i < count; i++)
                        if (innerArray[i].IsEffectStyleRef())
                            return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only at the first paragraph's default run format. A scheme-based fill there makes
        /// the text color automatic.
        /// </summary>
        internal static bool IsAutoColor(TextDocument textDocument)
        {
            if (textDocument != null && textDocument.ParagraphCount != 0)
            {
                var format = textDocument[0].DefaultFormat;
                if (format != null)
                {
                    var fill = format.Fill;
                    if (fill != null && fill.IsSchemeBased())
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Top-view surfaces have their value axis labels hidden when created. This restores them
        /// next to the axis when they are still hidden, using the value axis of the first chart in
        /// the plot area.
        /// </summary>
        internal static void EnsureAxisVisible(ChartObject chartObject, ChartType? chartType)
        {
            var type = chartType.HasValue ? chartType.Value : chartObject.GetChartType();
            switch (type)
            {
                case ChartType.SurfaceTopView:
                case ChartType.SurfaceTopViewWireframe:
                    var plotArea = chartObject.PlotArea;
                    var axis = plotArea.GetAxis(plotArea.GetChart(0).ValueAxisId);
                    if (axis.TickLabelPosition == TickLabelPosition.None)
                        axis.TickLabelPosition = TickLabelPosition.NextTo;
                    break;
            }
        }

        /// <summary>
        /// TextAlign.Unspecified and any other unlisted value become General.
        /// </summary>
        internal static HorizontalAlignment ToHorizontalAlignment(TextAlign textAlign)
        {
            switch (textAlign)
            {
                case TextAlign.Center: return HorizontalAlignment.Center;
                case TextAlign.Distributed: return HorizontalAlignment.Distributed;
                case TextAlign.Justified: return HorizontalAlignment.Justify;
                case TextAlign.Left: return HorizontalAlignment.Left;
                case TextAlign.Right: return HorizontalAlignment.Right;
                default: return HorizontalAlignment.General;
            }
        }

        /// <summary>
        /// Not an exact inverse of ToHorizontalAlignment: CenterAcrossSelection maps to Center and
        /// Fill to Distributed. General and the other unlisted values give Unspecified, which maps
        /// back to General.
        /// </summary>
        internal static TextAlign ToTextAlign(HorizontalAlignment value)
        {
            switch (value)
            {
                case HorizontalAlignment.Center:
                case HorizontalAlignment.CenterAcrossSelection:
                    return TextAlign.Center;

                case HorizontalAlignment.Distributed:
                case HorizontalAlignment.Fill:
                    return TextAlign.Distributed;

                case HorizontalAlignment.Justify:
                    return TextAlign.Justified;

                case HorizontalAlignment.Left:
                    return TextAlign.Left;

                case HorizontalAlignment.Right:
                    return TextAlign.Right;

                default: return TextAlign.Unspecified;
            }
        }

        /// <exclude/>
        public static bool IsChartElementShape(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            return shape is ChartElementShape;
        }

        /// <exclude/>
        public static bool IsSeriesShape(GrapeCity.Spreadsheet.Drawing.Shape shape)
        {
            return shape is SeriesShape;
        }
    }
}
