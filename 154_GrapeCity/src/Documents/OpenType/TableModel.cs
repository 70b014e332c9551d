/*
 * Holds a recognised table's bounds, rows, columns and cells and exposes them through ITable. Cell
 * lookup by coordinate scans the cell list, so a merged cell is found from any position it covers.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Recognition.Model;

namespace GrapeCity.Documents.OpenType
{
	internal class TableModel : ITable
	{
		public Quadrilateral Bounds;

		public readonly ListEx<TableRow, ITableRow> RowList = new ListEx<TableRow, ITableRow>();
		public readonly ListEx<TableColumn2, ITableCol> ColList = new ListEx<TableColumn2, ITableCol>();
		public readonly ListEx<TableCell2, ITableCell> CellList = new ListEx<TableCell2, ITableCell>();

		/// <summary>
		/// Returns the first cell whose row and column ranges both contain the coordinate. For
		/// example, RowIndex 2 with RowSpan 2 covers rows 2 and 3. The method gives null when no
		/// cell matches, and a cell with a zero span never matches.
		/// </summary>
		public TableCell2 FindCell(int row, int col)
		{
			foreach (var cell in this.CellList)
			{
				if (cell.RowIndex <= row && row < cell.RowIndex + cell.RowSpan && cell.ColIndex <= col && col < cell.ColIndex + cell.ColSpan)
				{
					return cell;
				}
			}

			return null;
		}

		Quadrilateral ITable.GetBounds()
		{
			return Bounds;
		}

		IReadOnlyList<ITableRow> ITable.Rows => this.RowList;

		IReadOnlyList<ITableCol> ITable.Cols => this.ColList;

		IReadOnlyList<ITableCell> ITable.Cells => this.CellList;

		ITableCell ITable.GetCell(int row, int col)
		{
			return this.FindCell(row, col);
		}
	}
}
