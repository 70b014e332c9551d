using System.Linq;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
	/// <summary>
	/// Represents the selected cells in the <see cref="ListDesigner"/> grid.
	/// </summary>
	internal class CellRange
	{
		/// <summary>
		/// Represents the index of the first column in the selection.
		/// </summary>
		public int StartColumn { get; set; }

		/// <summary>
		/// Represents the index of the last column in the selection.
		/// </summary>
		public int EndColumn { get; set; }

		/// <summary>
		/// Represents the index of the first row in the selection.
		/// </summary>
		public int StartRow { get; set; }

		///<summary>
		/// Represents the index of the last row in the selection.
		/// </summary>
		public int EndRow { get; set; }

		/// <summary>
		/// Represents the list of <see cref="Cell"/> in the collection.
		/// </summary>
		public List<Cell> Cells { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="CellRange"/> class.
		/// </summary>
		/// <param name="startColumn">The index of the first column in the selection.</param>
		/// <param name="endColumn">The index of the last column in the selection.</param>
		/// <param name="startRow">The index of the first row in the selection.</param>
		/// <param name="endRow">The index of the last row in the selection.</param>
		public CellRange(int startColumn, int endColumn, int startRow, int endRow)
		{
			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CellRange"/> class.
		/// </summary>
		/// <param name="cells">Cells in the collection.</param>
		public CellRange(List<Cell> cells)
		{
			// An empty list yields -1 for every bound. IsInRange(row, col) then matches only (-1,
			// -1), which never occurs for a real cell.
			if (!cells.Any())
			{
				StartColumn = -1;
				EndColumn = -1;
				StartRow = -1;
				EndRow = -1;
				Cells = cells;

				return;
			}

			// The start bounds begin at int.MaxValue and the end bounds at -1, so the first cell
			// replaces all four.
			int startRow = int.MaxValue;
			int startColumn = int.MaxValue;
			int endRow = -1;
			int endColumn = -1;
			foreach (var cell in cells)
			{
				// Only each cell's start row and column are read, so spans are ignored. A single
				// cell at (2, 3) with ColSpan 2 still gives EndColumn 3, not 4.
				startRow = cell.Row.Index < startRow ? cell.Row.Index : startRow;
				startColumn = cell.Column.Index < startColumn ? cell.Column.Index : startColumn;
				endRow = cell.Row.Index > endRow ? cell.Row.Index : endRow;
				endColumn = cell.Column.Index > endColumn ? cell.Column.Index : endColumn;
			}

			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
			Cells = cells;
		}

		/// <summary>
		/// Determines whether cell with specified row and column index is in range of selection.
		/// </summary>
		/// <param name="row">Row index in grid.</param>
		/// <param name="col">Column index in grid.</param>
		/// <returns><c>true</c> in case cell with row <paramref name="row"/> and column <paramref name="col"/> is in selection; othervise, <c>false</c>.</returns>
		public bool IsInRange(int row, int col)
		{
			return row >= StartRow && row <= EndRow && col >= StartColumn && col <= EndColumn;
		}

		/// <summary>
		/// The first check covers [a1, b1] lying inside [a2, b2]. The other two cover [a1, b1]
		/// reaching across a2 or across b2. Example: (1, 4) against (3, 6) is true by the second
		/// check, and (5, 6) against (1, 4) is false.
		/// </summary>
		private static bool AreSegmentsIntersect(int a1, int b1, int a2, int b2)
		{
			if (a1 >= a2 && b1 <= b2)
			{
				return true;
			}

			if (a1 <= a2 && b1 >= a2)
			{
				return true;
			}

			if (a1 <= b2 && b1 >= b2)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Determines whether part of cell with specified row and column index is in range of selection.
		/// </summary>
		/// <param name="cell">The cell for checking the intersection.</param>
		/// <returns><c>true</c> in case cell with row <paramref name="cell"/> is in selection; othervise, <c>false</c>.</returns>
		public bool IsInRange(Cell cell)
		{
			// This uses the cell's full span, so a merged cell counts as soon as any of its rows
			// and any of its columns overlap the range.
			return AreSegmentsIntersect(StartColumn, EndColumn, cell.StartColumnIndex, cell.EndColumnIndex) && AreSegmentsIntersect(StartRow, EndRow, cell.StartRowIndex, cell.EndRowIndex);
		}

		/// <summary>
		/// Determines whether part of rows with specified indexes are in range of selection.
		/// </summary>
		/// <param name="start">The start index of the row.</param>
		/// <param name="end">The end index of the row.</param>
		/// <param name="level">The level check for the column start.</param>
		/// <returns><c>true</c> in case rows with from <paramref name="start"/> to <paramref name="end"/> is in selection; othervise, <c>false</c>.</returns>
		public bool IsIntersectRows(int start, int end, int level)
		{
			// This holds only when the range's first or last row falls inside [start, end]. A
			// range that runs past both ends of [start, end] is not counted. Level is always
			// compared with StartColumn.
			return (StartRow >= start && StartRow <= end && StartColumn >= level) ||
				(EndRow >= start && EndRow <= end && StartColumn >= level);
		}

		/// <summary>
		/// Determines whether part of columns with specified indexes are in range of selection.
		/// </summary>
		/// <param name="start">The start index of the column.</param>
		/// <param name="end">The end index of the column.</param>
		/// <param name="level">The level check for the row start.</param>
		/// <returns><c>true</c> in case columns with from <paramref name="start"/> to <paramref name="end"/> is in selection; othervise, <c>false</c>.</returns>
		public bool IsIntersectColumns(int start, int end, int level)
		{
			// This mirrors IsIntersectRows with the axes swapped. Level is compared with StartRow.
			return (StartColumn >= start && StartColumn <= end && StartRow >= level) ||
				(EndColumn >= start && EndColumn <= end && StartRow >= level);
		}

		/// <summary>
		/// Determines whether rows with specified indexes contains the range of selection.
		/// </summary>
		/// <param name="start">The start index of the row.</param>
		/// <param name="end">The end index of the row.</param>
		/// <param name="level">The level check for the column start.</param>
		/// <returns><c>true</c> in case rows from <paramref name="start"/> to <paramref name="end"/> is containing the selection; othervise, <c>false</c>.</returns>
		public bool IsSubsetOfRows(int start, int end, int level)
		{
			// Both ends of the range must lie within [start, end], and the range must start at or
			// after column level.
			return start <= StartRow && StartRow <= end && start <= EndRow && EndRow <= end && StartColumn >= level;
		}

		/// <summary>
		/// Determines whether columns with specified indexes contains the range of selection.
		/// </summary>
		/// <param name="start">The start index of the column.</param>
		/// <param name="end">The end index of the column.</param>
		/// <param name="level">The level check for the row start.</param>
		/// <returns><c>true</c> in case columns <paramref name="start"/> to <paramref name="end"/> is containing the selection; othervise, <c>false</c>.</returns>
		public bool IsSubsetOfColumns(int start, int end, int level)
		{
			return start <= StartColumn && StartColumn <= end && start <= EndColumn && EndColumn <= end && StartRow >= level;
		}
	}
}
