/*
 * Converts a matrix report item into a Word layout Grid. When the matrix has no rows and a no-rows
 * message, the result is a single cell holding the no-rows text box. Otherwise the grid is sized
 * from the header grouping lengths plus the visible data widths and heights. The corner, top
 * header, left header and data cells are filled in that order. Row page breaks and header-row
 * flags are applied last. AddHeaderCells serves both header directions: the caller passes
 * delegates that swap rows and columns, and a shared list of next free positions, one per grouping
 * level, that the recursion advances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout.Converters
{
	internal static class MatrixConverter
	{
		/// <summary>
		/// Overload for callers with no cancellation; it delegates with CancellationToken.None.
		/// </summary>
		internal static Grid Convert(IMatrix matrix)
		{
			return Convert(matrix, CancellationToken.None);
		}
		internal static Grid Convert(IMatrix matrix, CancellationToken cancel)
		{
			// The no-rows layout is used only when NoRows is set and the message is non-empty; an
			// empty message falls through to the normal layout.
			var grid = matrix.NoRows && !string.IsNullOrEmpty(matrix.NoRowsMessage)
				? ConvertNoRows(matrix)
				: ConvertMatrix(matrix, cancel);
			// Position, page breaks and bookmark are copied after either branch, so both layouts
			// keep the matrix placement.
			grid.Left = matrix.Left;
			grid.Top = matrix.Top;
			grid.PageBreakBefore = matrix.PageBreakAtStart;
			grid.PageBreakAfter = matrix.PageBreakAtEnd;
			grid.Bookmark = matrix.Bookmark;
			return grid;
		}

		private static Grid ConvertNoRows(IMatrix matrix)
		{
			// A single cell sized to the whole matrix width and height.
			var grid = new Grid(matrix, new List<Length> { matrix.Width }, new List<Length> { matrix.Height });
			grid[0, 0].SetReportItem(matrix.NoRowsTextBox, CancellationToken.None);
			grid[0, 0].IsFirstCell = true;
			return grid;
		}

		private static Grid ConvertMatrix(IMatrix matrix, CancellationToken cancel)
		{
			// Maps visible grid positions to source cell indexes, so hidden members leave no empty
			// Word rows or columns.
			var visibleCells = new VisibleCells(matrix, matrix.CellCollection);

			// Left header columns come first, then data columns. For example, two row groupings
			// and three visible data columns give five grid columns.
			var wordColumnWidths =
				matrix.RowGroupings.Select(x => x.Length).Concat(visibleCells.GetColumnWidths());

			var wordRowHeights =
				matrix.ColumnGroupings.Select(x => x.Length).Concat(visibleCells.GetRowHeights());

			var grid = new Grid(matrix, wordColumnWidths, wordRowHeights);
			// Reset all cells to first = false, will be set true for actual data cells later.
			foreach (var firstCell in grid.Rows.SelectMany(r => r.Cells))
			{
				firstCell.IsFirstCell = false;
			}
			// Corner part of the Matrix
			grid[0, 0].SetReportItem(matrix.Corner, cancel);
			// The corner spans every header column and header row, but at least one of each. With
			// no row groupings it still covers column 0.
			grid[0, 0].ColumnSpan = Math.Max(matrix.RowGroupings.Count, 1);
			grid[0, 0].RowSpan = Math.Max(matrix.ColumnGroupings.Count, 1);
			// Add top table header
			var leftColumnsCount = matrix.RowGroupings.Count;
			// Each column grouping level starts its next free column just right of the left header
			// columns. For example, with two row groupings the list starts as [2, 2, ...].
			AddHeaderCells(
				Enumerable.Repeat(leftColumnsCount, matrix.ColumnGroupings.Count).ToList(),
				matrix.ColumnMemberCollection,
				(level, index) => grid[level, index],
				member => member.ColumnSpan,
				member => member.RowSpan,
				(cell, span, spanOrt) =>
				{
					cell.ColumnSpan = span;
					cell.RowSpan = spanOrt;
				});
			// Add left table header
			var topRowsCount = matrix.ColumnGroupings.Count;
			// The same routine runs for rows. The cell lookup is transposed, so the level picks
			// the column and the position picks the row, starting below the top header rows.
			AddHeaderCells(
				Enumerable.Repeat(topRowsCount, matrix.RowGroupings.Count).ToList(),
				matrix.RowMemberCollection,
				(level, index) => grid[index, level],
				member => member.RowSpan,
				member => member.ColumnSpan,
				(cell, span, spanOrt) =>
				{
					cell.RowSpan = span;
					cell.ColumnSpan = spanOrt;
				});
			// Add main table cells
			if (matrix.CellCollection != null)
			{
				topRowsCount = matrix.ColumnGroupings.Count;
				leftColumnsCount = matrix.RowGroupings.Count;
				for (int y = 0; y < visibleCells.GetRowHeights().Count(); y++)
				{
					for (int x = 0; x < visibleCells.GetColumnWidths().Count(); x++)
					{
						// Data cell (x, y) lands after the header offsets; its content comes from
						// the source cell that the visible maps pick.
						grid[y + topRowsCount, x + leftColumnsCount].SetReportItem(visibleCells.GetCell(x, y).ReportItem, cancel);
						grid[y + topRowsCount, x + leftColumnsCount].IsFirstCell = true;
					}
				}
			}

			// Row break indexes are shifted past the top header rows. The first data row and
			// anything past the grid are dropped. For example, with two header rows, index 3 marks
			// grid row 5 with PageBreakBefore.
			GetPageBreaksIndexes(matrix.RowMemberCollection.ToList())
				.Select(i => i + topRowsCount)
				.Where(i => i < grid.RowCount && i > topRowsCount)
				.ToList()
				.ForEach(i => grid.Rows[i].PageBreakBefore = true);

			// Every top header row is flagged as a header row.
			for (int i = 0; i < matrix.ColumnGroupings.Count; i++)
			{
				grid.Rows[i].IsHeader = true;
			}

			// A defined FixedHeight takes precedence over Height.
			grid.Height = matrix.FixedHeight.IsUndefined ? matrix.Height : matrix.FixedHeight;

			return grid;
		}

		/// <summary>
		/// Walks the member tree depth-first and collects an index for each member with any page
		/// break location. Duplicates are removed and the result is sorted ascending.
		/// </summary>
		private static List<int> GetPageBreaksIndexes(List<IMatrixMember> list)
		{
			var result = new List<int>();
			list.ForEach(mm =>
			{
				// The index is the child count plus the member's cell index. For example, a leaf
				// with cell index 4 gives 4, and a member with two children whose first leaf has
				// index 4 gives 6.
				var currentIndex = (mm.Children?.Count ?? 0) + GetMemberCellIndex(mm);
				if (mm.PageBreak == PageBreakLocation.End || mm.PageBreak == PageBreakLocation.Start || mm.PageBreak == PageBreakLocation.StartAndEnd)
				{
					result.Add(currentIndex);
				}

				if (mm.Children != null)
				{
					result.AddRange(GetPageBreaksIndexes(mm.Children.ToList()));
				}
			});
			return result.Distinct().OrderBy(i => i).ToList();
		}
		// Member index of this member, not matter which level of children is checked
		private static int GetMemberCellIndex(IMatrixMember member)
		{
			// A member with index -1 takes the index of its first descendant that has one. A
			// childless member returns its own value, even -1.
			if (member.MemberCellIndex == -1 && member.Children != null && member.Children.Count != 0)
			{
				return GetMemberCellIndex(member.Children.First());
			}
			return member.MemberCellIndex;
		}

		/// <summary>
		/// Places visible members of one level and recurses into their children.
		/// levelCellsIndexes[level] holds the next free position on that level. It returns whether
		/// any visible member at this level has a report item.
		/// </summary>
		private static bool AddHeaderCells(List<int> levelCellsIndexes, IEnumerable<IMatrixMember> members, Func<int, int, GridCell> getCell, Func<IMatrixMember, int> getSpan, Func<IMatrixMember, int> getOrtSpan, Action<GridCell, int, int> setSpan)
		{
			var leafStatus = false;
			foreach (var currentLevelCell in members.Where(m => !m.Hidden))
			{
				// True if any visible member at this level has a report item; the caller uses it
				// to decide the perpendicular span.
				leafStatus = leafStatus || currentLevelCell.ReportItem != null;

				var indexOfLevel = currentLevelCell.GroupingIndex;

				var i = levelCellsIndexes[indexOfLevel];

				var gridCell = getCell(indexOfLevel, i);
				gridCell.SetReportItem(currentLevelCell.ReportItem, CancellationToken.None);
				// The span is at least 1. With children, it grows to the sum of the visible leaf
				// spans, so a parent covers all of its leaves.
				int span = Math.Max(1, getSpan(currentLevelCell));
				// if children exists - overriding span value
				if (currentLevelCell.Children != null && currentLevelCell.Children.Count > 0)
				{
					span = Math.Max(span, CalcSpan(currentLevelCell, getSpan));
				}

				var borderLength = 0;
				if (currentLevelCell.Children == null || currentLevelCell.Children.Count == 0)
				{
					// A childless member stretches across all deeper levels. For example, at level
					// 0 of three levels, borderLength is 3, and the loop below leaves it unchanged
					// because there are no children.
					borderLength = levelCellsIndexes.Count - indexOfLevel;
					var t = (IMatrixMember)currentLevelCell;
					while (t.Children != null && t.Children.Count != 0)
					{
						t = t.Children.First();
						borderLength--;
					}

					if (borderLength > 1)
					{
						// stretch cell, shift the indexes of the deeper levels by the span
						for (int k = 1; k < borderLength; k++)
						{
							// Deeper levels skip the positions this stretched cell covers, so
							// their next cells start after it.
							levelCellsIndexes[indexOfLevel + k] += span;
						}
					}
				}
				else
				{
					// rows span
					borderLength = currentLevelCell.Children.First().GroupingIndex - currentLevelCell.GroupingIndex;
				}

				// The recursion runs whenever Children is non-null. If no visible child has a
				// report item but this member has one, the perpendicular span comes from the
				// member itself.
				if (currentLevelCell.Children != null && !AddHeaderCells(levelCellsIndexes, currentLevelCell.Children, getCell, getSpan, getOrtSpan, setSpan)
					&& currentLevelCell.ReportItem != null && currentLevelCell.Children != null && currentLevelCell.Children.Count > 0)
				{
					borderLength = getOrtSpan(currentLevelCell);
				}
				
				// The perpendicular span is clamped to at least 1.
				setSpan(gridCell, span, Math.Max(1, borderLength));
				// advance the index of this level past the stretched cell
				i += span;

				// For example, with start 2 and span 3, the next member on this level begins at 5.
				levelCellsIndexes[indexOfLevel] = i;
			}

			return leafStatus;
		}

		/// <summary>
		/// Sums max(1, span) over visible leaves. A member whose children are all hidden yields 0,
		/// so the caller keeps its own span.
		/// </summary>
		private static int CalcSpan(IMatrixMember member, Func<IMatrixMember, int> getSpan)
		{
			int span = 0;
			if (member.Children != null && member.Children.Count > 0)
			{
				span += member.Children.Where(m => !m.Hidden).Sum(child => CalcSpan(child, getSpan));
			}
			else
			{
				return Math.Max(1, getSpan(member));
			}

			return span;
		}

		/// <summary>
		/// Holds, in display order, the source cell index of each visible leaf row and column
		/// member.
		/// </summary>
		private sealed class VisibleCells
		{
			private readonly IMatrixCellCollection _cells;
			private readonly IMatrix _matrix;
			private readonly IList<int> _rowMap = new List<int>();
			private readonly IList<int> _columnMap = new List<int>();


			public VisibleCells(IMatrix matrix, IMatrixCellCollection cells)
			{
				_matrix = matrix;
				_cells = cells;
				// In case of hidden columns and rows, we need to save the shifted coordinates
				// to avoid empty rows and columns in Word.

				// Collect all visible column and row indexes
				CollectVisibleMembers(matrix.RowMemberCollection, _rowMap);
				CollectVisibleMembers(matrix.ColumnMemberCollection, _columnMap);
			}

			public IEnumerable<Length> GetColumnWidths()
			{
				// Source indexes wrap around CellWidths by modulo. For example, index 5 with two
				// widths uses widths[1].
				return _columnMap.Select(colId => colId % _matrix.CellWidths.Count)
					.Select(colId => _matrix.CellWidths[colId]);
			}


			public IEnumerable<Length> GetRowHeights()
			{
				return _rowMap.Select(rowId => rowId % _matrix.CellHeights.Count)
					.Select(rowId => _matrix.CellHeights[rowId]);
			}

			/// <summary>
			/// Translates a visible (column, row) position into the source cell at the mapped row
			/// and column.
			/// </summary>
			public IMatrixCell GetCell(int col, int row)
			{
				var sourceColId = _columnMap[col];
				var sourceRowId = _rowMap[row];
				return _cells[sourceRowId, sourceColId];
			}

			private static void CollectVisibleMembers(IEnumerable<IMatrixMember> members, ICollection<int> map)
			{
				if (members == null)
					return;

				// Hidden members are skipped along with their whole subtree.
				foreach (var e in members.Where(m => !m.Hidden))
				{
					CollectVisibleMembers(e, map);
				}
			}

			private static void CollectVisibleMembers(IMatrixMember member, ICollection<int> map)
			{
				var countBeforeChildren = map.Count;

				CollectVisibleMembers(member.Children, map);

				// A member is added only when none of its children added anything, which covers
				// leaves and members whose children are all hidden.
				if (map.Count == countBeforeChildren)
				{
					map.Add(member.MemberCellIndex);
				}
			}
		}
	}


	internal class RowColumnCellsContext
	{
		public RowColumnCellsContext(int levelsCount)
		{
			// Starts with one zero entry per level.
			CellIndexes = Enumerable.Repeat(0, levelsCount).ToList();
		}

		public Grid Grid { get; set; }
		public List<int> CellIndexes { get; set; }
	}
}
