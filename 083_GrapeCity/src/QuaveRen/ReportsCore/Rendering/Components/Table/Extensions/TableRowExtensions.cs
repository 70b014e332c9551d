/*
 * Lazily yields a row's cells whose first column is hidden, tracking the column position by
 * summing each cell's span.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Rendering.Components.Table;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Table.Extensions
{
	internal static class TableRowExtensions
	{
		public static IEnumerable<ITableCell> GetCellsFromHiddenColumns(this ITableRow row)
		{
			int columnIndex = 0;
			TableRow tableRow = row as TableRow;
			// Rows that are not TableRow yield nothing.
			if (tableRow == null)
			{
				yield break;
			}
			foreach (ITableCell cell in row.Cells)
			{
				// Only a cell's first column counts: with spans 2,1, the second cell is checked
				// against column 2.
				if (((IToggleReceiver)tableRow.Table.Columns[columnIndex]).Hidden)
				{
					yield return cell;
				}
				columnIndex += cell.ColSpan;
			}
		}
	}
}
