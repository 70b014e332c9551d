/*
 * Stores table rows and flattens them into their cells' report items for scope lookups.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents collection of TableRow elements.
	/// </summary>
	[System.Serializable]
	public sealed class TableRowCollection : ItemCollection<TableRow>
	{

		internal TableRowCollection() : base() { }

		internal static IEnumerable<ReportItem> ReportItemsFromTableRows(IEnumerable<TableRow> rows)
		{
			// Evaluation is deferred, so items come row by row, then cell by cell, as the rows
			// stand when the result is enumerated.
			var cells = rows.SelectMany(row => row.TableCells, (row, cell) => new { row, cell });
			return cells.SelectMany(a => a.cell.ReportItems.Cast<ReportItem>(), (a, ri) => ri);
		}
	}
}
