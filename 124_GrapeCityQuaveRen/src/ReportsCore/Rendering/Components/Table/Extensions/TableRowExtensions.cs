/*
 * Yields the cells of a row whose starting column is hidden, advancing the column index by each
 * cell's span. Rows that are not the concrete TableRow yield nothing.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Table.Extensions
{
    internal static class TableRowExtensions
    {
        public static IEnumerable<ITableCell> GetCellsFromHiddenColumns(this ITableRow row)
        {
            var colind = 0;

            if (row is GrapeCity.QuaveRen.Rendering.Components.Table.TableRow tableRow)
            {
                foreach (var cell in row.Cells)
                {
                    if (tableRow.Table.Columns[colind].Hidden)
                    {
                        yield return cell;
                    }
                    // A cell starting at column 1 with ColSpan 2 moves the index to 3, so only
                    // each cell's first column decides whether it is returned.
                    colind += cell.ColSpan;
                }
            }
        }
    }
}
