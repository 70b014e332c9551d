/*
 * Arranges map legend rows into columns filled top to bottom, measuring each row's cells and
 * opening a new column when the next row would overrun the height or width left.
 * CreateLayoutResult does this in one pass, tracking remaining space in leftSpace and, under equal
 * spacing, keeping all columns one width. With several columns, BalanceColumns then moves the last
 * row of each earlier column into the final one while that keeps it no taller than the tallest
 * other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class ColumnLegendLayout2 : LegendLayout3
    {
        public ColumnLegendLayout2(IMapLegend legend, IItemCollection<CellRow> legendRows)
            : base(legend, legendRows)
        {
        }

        protected override LayoutResult2 CreateLayoutResult(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            var columns = new List<LegendColumn> { new LegendColumn() };
            var isLegendFit = true;
            var col = columns[0];
            var leftSpace = new SizeF(constraints.Width, constraints.Height);
            var itemHeights = new float[LegendRows.Count];

            for (int itemIndex = 0; itemIndex < LegendRows.Count; ++itemIndex)
            {
                var item = LegendRows[itemIndex];
                // The first row sizes the sub-column array by its cell count; later rows are read
                // against it by index.
                if (col.SubColumns == null)
                    col.SubColumns = new float[item.Cells.Count];

                var itemContentSize = item.Cells.Select(cell => cell.Measure(tm, canvas, MaxSize)).ToArray();
                var totalHeight = itemContentSize.Max(size => size.Height);
                itemHeights[itemIndex] = totalHeight;

                // Each sub-column takes the wider of the column's width and this row's cell, so
                // the tests below use the column as it would be with the row added.
                var subColumns = itemContentSize.Select((size, i) => Math.Max(size.Width, col.SubColumns[i])).ToArray();
                var totalWidth = subColumns.Sum();

                float allowedWidthConstraint = leftSpace.Width;
                // Under equal spacing, widening this column widens the columns.Count - 1 others
                // too: growing from 50 to 60 with three columns costs 10 * 2 = 20 more.
                if (Legend.EquallySpacedItems)
                    allowedWidthConstraint -= (totalWidth - col.Width) * (columns.Count - 1);

                if (col.Height + totalHeight <= constraints.Height && totalWidth <= allowedWidthConstraint)
                {
                    col.NumberOfRows++;
                    col.Height += totalHeight;

                    if (Legend.EquallySpacedItems)
                    {
                        ApplyColumnWidth(columns, totalWidth, subColumns);
                        leftSpace.Width = allowedWidthConstraint;
                    }
                    else
                    {
                        col.Width = totalWidth;
                        col.SubColumns = subColumns;
                    }
                }
                else
                {
                    if (col.NumberOfRows > 0)
                    {
                        // A new column needs room: twice the row width under equal spacing,
                        // otherwise this column's width plus the row's.
                        var columnWidthConstraint = Legend.EquallySpacedItems ? totalWidth * 2 : col.Width + totalWidth;

                        if (!Legend.EquallySpacedItems)
                        {
                            // for equally spaced columns the geometry is computed in ApplyColumnWidth
                            // but for others we need to compute that here
                            subColumns = itemContentSize.Select(size => size.Width).ToArray();
                            totalWidth = subColumns.Sum();
                        }

                        if (allowedWidthConstraint >= columnWidthConstraint)
                        {
                            if (Legend.EquallySpacedItems)
                            {
                                ApplyColumnWidth(columns, totalWidth, subColumns);
                                leftSpace.Width = allowedWidthConstraint;
                            }
                            // The finished column's size comes off the space before the row starts
                            // a new one-row column.
                            leftSpace = ReduceLeftSpace(leftSpace, constraints, col.Width, col.Height);
                            col = new LegendColumn
                            {
                                NumberOfRows = 1,
                                Width = totalWidth,
                                Height = totalHeight,
                                SubColumns = subColumns
                            };
                            columns.Add(col);
                            continue;
                        }
                        isLegendFit = false;
                        break;
                    }
                    // A row that cannot fit even as a column's first row marks the legend as not
                    // fitting and empties the column list.
                    isLegendFit = false;
                    columns.Clear();
                }
            }
            // The last column is still open after the loop, so its size is taken off here.
            leftSpace = ReduceLeftSpace(leftSpace, constraints, col.Width, col.Height);

            //Balance if need
            if (columns.Count > 1)
            {
                leftSpace = BalanceColumns(columns, itemHeights, leftSpace, constraints);
            }
            // Remaining space is reported as magnitudes, so an overrun shows as a positive size.
            return new LayoutResult2{Columns = columns, LeftSpace = new SizeF(Math.Abs(leftSpace.Width), Math.Abs(leftSpace.Height)), IsFit = isLegendFit};
        }

        /// <summary>
        /// Commits a pass only when the final column, grown by the moved rows, stays no taller than
        /// the tallest shortened column; returns the space from the last LayoutColumns call, or the
        /// incoming leftSpace if none.
        /// </summary>
        private SizeF BalanceColumns(List<LegendColumn> columns, float[] itemHeights, SizeF leftSpace, SizeF constraints)
        {
            bool doBalance;
            var lastCol = columns.Last();
            do
            {
                //Try to move one item from each other column into the last column
                var itemsCounter = columns.Take(columns.Count - 1).Sum(col => col.NumberOfRows);
                float sizeLeft = 0;
                var newColumnsHeights = new float[columns.Count - 1];
                int currColumnIndex = 0;
                int currColumnItemCounter = 0;
                // Rows flow in order: each earlier column keeps NumberOfRows - 1 rows in
                // newColumnsHeights and the leftover rows go to sizeLeft; one earlier column of
                // three rows gives h0 + h1 there and h2 in sizeLeft.
                foreach (var itemHeight in LegendRows.Take(itemsCounter).Select((item, i) => itemHeights[i]))
                {
                    if (currColumnIndex < columns.Count - 1)
                    {
                        newColumnsHeights[currColumnIndex] += itemHeight;
                        currColumnItemCounter++;
                        if (currColumnItemCounter >= columns[currColumnIndex].NumberOfRows - 1)
                        {
                            currColumnItemCounter = 0;
                            currColumnIndex++;
                        }
                    }
                    else
                    {
                        sizeLeft += itemHeight;
                    }
                }
                var maxHeight = newColumnsHeights.Max();
                doBalance = sizeLeft > 0 && lastCol.Height + sizeLeft <= maxHeight;
                if (doBalance)
                {
                    for (var i = 0; i < columns.Count - 1; i++)
                    {
                        columns[i].NumberOfRows--;
                    }
                    // The final column gains exactly the rows the others lost, so the total row
                    // count is unchanged.
                    lastCol.NumberOfRows += columns.Count - 1;
                    leftSpace = LayoutColumns(columns,
                        constraints);

                }
            } while (doBalance);
            return leftSpace;
        }
    }
}
