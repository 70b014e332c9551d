/*
 * Lays out map legend rows side by side, one row per column while the width allows, then stacks
 * further rows under existing columns. When a row no longer fits across, FillColumns adds a row to
 * a column within the height limit, and if width is overrun the last column is removed and its
 * rows redistributed. ItemHeights supplies the height of the row each column would take next.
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
    internal class RowLegendLayout2 : LegendLayout3
    {
        public RowLegendLayout2(IMapLegend legend, IItemCollection<CellRow> legendRows)
            : base(legend, legendRows)
        {
        }

        protected override LayoutResult2 CreateLayoutResult(ITextMetricsProvider tm, IDrawingCanvas canvas, SizeF constraints)
        {
            var leftSpace = new SizeF(constraints.Width, constraints.Height);
            var isLegendFit = true;
            var columns = new List<LegendColumn>();
            var itemHeights = new float[LegendRows.Count];

            for (int itemIndex = 0; itemIndex < LegendRows.Count; ++itemIndex)
            {
                var item = LegendRows[itemIndex];
                var itemContentSize = item.Cells.Select(cell => cell.Measure(tm, canvas, MaxSize)).ToArray();
                var subColumns = itemContentSize.Select(size => size.Width).ToArray();
                // DefaultIfEmpty gives a row without cells a height of 0.
                var totalHeight = itemContentSize.DefaultIfEmpty().Max(size => size.Height);
                itemHeights[itemIndex] = totalHeight;

                LegendColumn col;

                float totalWidth;
                float allowedWidthConstraint = leftSpace.Width;
                // Under equal spacing all columns share the first column's sub-column widths, so
                // any growth is paid once per existing column.
                if (Legend.EquallySpacedItems && columns.Count > 0)
                {
                    col = columns.First();
                    for (int subColIndex = 0; subColIndex < subColumns.Length; subColIndex++)
                        subColumns[subColIndex] = Math.Max(subColumns[subColIndex], col.SubColumns[subColIndex]);
                    totalWidth = subColumns.Sum();
                    allowedWidthConstraint -= (totalWidth - col.Width) * columns.Count;
                }
                else
                {
                    totalWidth = subColumns.Sum();
                }

                // A row that fits across becomes a new one-row column.
                if (totalWidth <= allowedWidthConstraint)
                {
                    columns.Add(new LegendColumn
                    {
                        SubColumns = subColumns,
                        Width = totalWidth,
                        Height = totalHeight,
                        NumberOfRows = 1
                    });
                    if (Legend.EquallySpacedItems)
                    {
                        // Every column, the new one included, is reset to the shared width and
                        // sub-columns.
                        foreach (var legendColumn in columns)
                        {
                            legendColumn.Width = totalWidth;
                            Array.Copy(subColumns, legendColumn.SubColumns, subColumns.Length);
                        }
                        leftSpace.Width = allowedWidthConstraint;
                    }
                    leftSpace = ReduceLeftSpace(leftSpace, constraints, totalWidth, totalHeight);
                }
                else
                {
                    leftSpace = FillColumns(1, columns, itemHeights, constraints, leftSpace, out isLegendFit);
                    // Removing a column moves its rows into the rest until width is no longer
                    // overrun or one column is left.
                    while (leftSpace.Width < 0 && columns.Count > 1)
                    {
                        //Remove last column
                        var itemsInLastCol = columns.Last().NumberOfRows;
                        columns.RemoveAt(columns.Count - 1);
                        leftSpace = FillColumns(itemsInLastCol, columns, itemHeights, constraints, leftSpace, out isLegendFit);
                        if (!isLegendFit)
                            break;

                    }
                }
                if (!isLegendFit)
                    break;
            }
            return new LayoutResult2 { Columns = columns, LeftSpace = new SizeF(Math.Abs(leftSpace.Width), Math.Abs(leftSpace.Height)), IsFit = isLegendFit };
        }

        /// <summary>
        /// Adds itemsNumber rows one at a time to the column MinObject selects by new height among
        /// those within constraints.Height, relaying out after each; isFit turns false once no
        /// column can take a row.
        /// </summary>
        private SizeF FillColumns(int itemsNumber, List<LegendColumn> columns, float[] itemHeights, SizeF constraints, SizeF leftSpace, out bool isFit)
        {
            for (int i = 0; i < itemsNumber; i++)
            {
                var nextItemHeights = ItemHeights(columns, itemHeights).ToArray();
                var minHeightColumnResult =
                    columns.Select((col, colIndex) => new { Column = col, NewHeight = col.Height + nextItemHeights[colIndex], ColIndex = colIndex })
                        .Where(x => x.NewHeight <= constraints.Height)
                        .DefaultIfEmpty(new { Column = (LegendColumn)null, NewHeight = 0f, ColIndex = -1 })
                        .MinObject(x => x.NewHeight);

                if (minHeightColumnResult.Column == null)
                {
                    isFit = false;
                    return leftSpace;
                }
                minHeightColumnResult.Column.NumberOfRows++;
                leftSpace = LayoutColumns(columns, constraints);
            }
            isFit = true;
            return leftSpace;
        }

        /// <summary>
        /// Rows flow through columns in order, so a column's next row follows the running row
        /// total: counts 2 and 3 with six rows yield itemHeights[2] and itemHeights[5], and 0 once
        /// the total reaches the end.
        /// </summary>
        private static IEnumerable<float> ItemHeights(ICollection<LegendColumn> columns, float[] itemHeights)
        {
            var readItems = 0;
            foreach (var col in columns)
            {
                readItems += col.NumberOfRows;
                yield return readItems < itemHeights.Length ? itemHeights[readItems] : 0;
            }
        }
    }
}
