/*
 * Stores a block of grid positions as inclusive start and end row and column indices. The bounds
 * are given directly or taken from a list of TxCell objects. Its tests check a single position, a
 * spanned cell, or a span of rows or columns against the block. The span tests also need the
 * block's first index on the other axis to be at least the given level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal class CellRange
	{
		public int StartColumn { get; set; }

		public int EndColumn { get; set; }

		public int StartRow { get; set; }

		public int EndRow { get; set; }

		public List<TxCell> Cells { get; set; }

		public CellRange(int startColumn, int endColumn, int startRow, int endRow)
		{
			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
		}

		/// <summary>
		/// Bounds are the smallest and largest Row.Index and Column.Index over the cells, and spans
		/// are ignored: a lone cell at column 3 with ColSpan 2 still gives EndColumn 3.
		/// </summary>
		public CellRange(List<TxCell> cells)
		{
			// An empty list sets every bound to -1, so IsInRange(row, col) then matches only (-1,
			// -1).
			if (!cells.Any())
			{
				StartColumn = -1;
				EndColumn = -1;
				StartRow = -1;
				EndRow = -1;
				Cells = cells;
				return;
			}

			var minR = Int32.MaxValue;
			var minC = Int32.MaxValue;
			var maxR = -1;
			var maxC = -1;

			foreach (var cell in cells)
			{
				minR = cell.Row.Index < minR ? cell.Row.Index : minR;
				minC = cell.Column.Index < minC ? cell.Column.Index : minC;
				maxR = cell.Row.Index > maxR ? cell.Row.Index : maxR;
				maxC = cell.Column.Index > maxC ? cell.Column.Index : maxC;
			}

			StartColumn = minC;
			EndColumn = maxC;
			StartRow = minR;
			EndRow = maxR;
			Cells = cells;
		}

		public bool IsInRange(int row, int col)
		{
			if (row < StartRow || row > EndRow)
			{
				return false;
			}

			if (col < StartColumn || col > EndColumn)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Treats a1..b1 and a2..b2 as inclusive segments. The checks cover the first segment lying
		/// inside the second, reaching a2, or reaching b2; for example 2..4 against 3..6 passes the
		/// second check.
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

		public bool IsInRange(TxCell cell)
		{
			return AreSegmentsIntersect(StartColumn, EndColumn, cell.StartColumnIndex, cell.EndColumnIndex) &&
			       AreSegmentsIntersect(StartRow, EndRow, cell.StartRowIndex, cell.EndRowIndex);
		}

		/// <summary>
		/// Only StartRow and EndRow are compared with start..end, so a block of rows 1..5 against
		/// the span 2..3 gives false.
		/// </summary>
		public bool IsIntersectRows(int start, int end, int level)
		{
			return
				(StartRow >= start && StartRow <= end && StartColumn >= level) ||
				(EndRow >= start && EndRow <= end && StartColumn >= level);
		}

		public bool IsIntersectColumns(int start, int end, int level)
		{
			return
				(StartColumn >= start && StartColumn <= end && StartRow >= level) ||
				(EndColumn >= start && EndColumn <= end && StartRow >= level);
		}

		public bool IsSubsetOfRows(int start, int end, int level)
		{
			return
				(start <= StartRow && StartRow <= end) &&
				(start <= EndRow && EndRow <= end) &&
				StartColumn >= level;
		}

		public bool IsSubsetOfColumns(int start, int end, int level)
		{
			return
				(start <= StartColumn && StartColumn <= end) &&
				(start <= EndColumn && EndColumn <= end) &&
				StartRow >= level;
		}
	}
}
