/*
 * A row collection that can also flatten rows into the report items held in their cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A collection of TableRows.
    /// </summary>
    [Serializable]
    public sealed class TableRowCollection : ItemCollection<TableRow>
    {
        internal TableRowCollection() : base()
        {
        }

        /// <summary>
        /// Lazy, and ordered by rows, then each row's cells, then each cell's items. Cast throws on
        /// any item that is not a ReportItem.
        /// </summary>
        internal static IEnumerable<ReportItem> ReportItemsFromTableRows(IEnumerable<TableRow> rows)
        {
            return rows.SelectMany(row => row.TableCells)
                .SelectMany(cell => cell.ReportItems.Cast<ReportItem>(), (cell, ri) => ri);
        }
    }
}
