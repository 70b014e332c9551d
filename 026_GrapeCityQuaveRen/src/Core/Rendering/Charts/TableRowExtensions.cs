/*
 * Yields the cells of a row that start in hidden parent-table columns, advancing the column index
 * by each cell's ColSpan; other row types yield nothing.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System.Collections.Generic;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;

	internal static class TableRowExtensions
	{
		public static IEnumerable<ITableCell> GetCellsFromHiddenColumns(this ITableRow row)
		{
			var table = row as TableRowRenderer;

			if (table != null)
			{
				var columnNumber = 0;

				foreach (var cell in row.Cells)
				{
					if (table.ParentTable.Columns[columnNumber].Hidden)
					{
						yield return cell;
					}

					columnNumber += cell.ColSpan;
				}
			}
		}
	}
}
