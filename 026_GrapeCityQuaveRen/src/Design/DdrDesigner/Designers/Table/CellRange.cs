/*
 * Describes a rectangular block of table cells by its first and last row and column. The bounds
 * are either passed in directly or computed as the bounding box of a list of cells. CheckShape
 * then tests whether the cells fill that box with no holes. Cells keeps the list exactly as
 * passed, and the first constructor leaves Cells for the caller to set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
	internal class CellRange
	{
		public int StartColumn { get; set; }
		public int EndColumn { get; set; }
		public int StartRow { get; set; }
		public int EndRow { get; set; }
		public List<Cell> Cells { get; set; }

		public CellRange(int startColumn, int endColumn, int startRow, int endRow)
		{
			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
		}

		public CellRange(List<Cell> cells)
		{
			// An empty list gets -1 for every bound. CheckShape then builds a 1 by 1 grid that no
			// cell marks, so it returns false.
			if (!cells.Any())
			{
				StartColumn = -1;
				EndColumn = -1;
				StartRow = -1;
				EndRow = -1;
				Cells = cells;
				return;
			}

			// Minimums start at Int32.MaxValue and maximums at -1, so the first cell replaces all
			// four.
			int startRow = Int32.MaxValue;
			int startColumn = Int32.MaxValue;
			int endRow = -1;
			int endColumn = -1;

			foreach (Cell c in cells)
			{
				startRow = c.FirstRow < startRow ? c.FirstRow : startRow;
				startColumn = c.FirstColumn < startColumn ? c.FirstColumn : startColumn;

				endRow = c.LastRow > endRow ? c.LastRow : endRow;
				endColumn = c.LastColumn > endColumn ? c.LastColumn : endColumn;
			}

			StartColumn = startColumn;
			EndColumn = endColumn;
			StartRow = startRow;
			EndRow = endRow;
			Cells = cells;
		}

		public bool CheckShape()
		{
			int startCol = StartColumn;
			int startRow = StartRow;
			int totalWidth = EndColumn - StartColumn;
			// The grid covers the bounding box with indexes shifted to start at zero, and each
			// cell marks its whole span. Only holes fail the check, not overlaps: cells at (0,0)
			// and (1,1) leave two of the four grid entries false.
			bool[,] dummyCells = new bool[EndRow - StartRow + 1, totalWidth + 1];

			foreach (Cell c in Cells)
			{
				int cellStartCol = c.FirstColumn - startCol;
				int cellSpartRow = c.FirstRow - startRow;
				int height = c.LastRow - c.FirstRow + 1;
				int width = c.LastColumn - c.FirstColumn + 1;

				for (int i = 0; i < height; i++)
				{
					for (int j = 0; j < width; j++)
					{
						dummyCells[cellSpartRow + i, cellStartCol + j] = true;
					}
				}
			}

			var dummyArray = dummyCells;

			var rows = dummyArray.GetUpperBound(0);
			var cols = dummyArray.GetUpperBound(1);
			for (var r = dummyArray.GetLowerBound(0); r <= rows; r++)
			{
				for (var c = dummyArray.GetLowerBound(1); c <= cols; c++)
				{
					if (dummyArray[r, c] == false)
						return false;
				}
			}

			return true;
		}
	}
}
