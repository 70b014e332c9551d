/*
 * Builds LayoutTable grids from list and matrix data regions. Each builder fills the table's
 * cells, spans and row page-break flags, then copies position, region page breaks and bookmark
 * from the source item. A list becomes one column with a row per visible content. A matrix becomes
 * a grid with its header area first, then the data cells. MatrixLayout maps visible leaf members
 * to cell widths, heights and cells. FillMatrix places header members level by level, using a list
 * of start positions (one per grouping level) that it updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal static class ListTableBuilder
	{
		internal static LayoutTable CreateTable(IList i)
		{
			return CreateTable(i, CancellationToken.None);
		}

		internal static LayoutTable CreateTable(IList i, CancellationToken cancellationToken)
		{
			// The table starts with one column as wide as the list and no rows, so rows are added
			// per content below.
			var listTable = new LayoutTable(i, new[] {i.Width}, new Length[0], true);
			if (i.NoRows)
			{
				// When there is no data, the table gets a single zero-height row that holds only
				// the no-rows text box.
				CellExtensions.SetReportItem(listTable.AddRow(Length.Zero).Cells[0], i.NoRowsTextBox, cancellationToken);
			}
			else if (i.Contents != null)
			{
				var firstRow = true;
				IListContent lastContent = null;
				foreach (var content in i.Contents)
				{
					if (!((IReportItem)content).Hidden)
					{
						lastContent = content;
						var row = listTable.AddRow(i.Height);
						// With Between, every row gets PageBreakAfter and every row except the
						// first gets PageBreakBefore; Start and End set only one side.
						row.PageBreakAfter = content.PageBreak() == PageBreakLocation.End || content.PageBreak() == PageBreakLocation.StartAndEnd || content.PageBreak() == PageBreakLocation.Between;
						row.PageBreakBefore = content.PageBreak() == PageBreakLocation.Start || content.PageBreak() == PageBreakLocation.StartAndEnd || (content.PageBreak() == PageBreakLocation.Between && !firstRow);

						var cellContent = PageLayout.LayoutAsFlow(content.ReportItems, cancellationToken);

						var cell = row.Cells[0];
						cell.Item = cellContent;
						cell.Action = content.Action;

						// The column widens to the widest laid-out content, so the table can end
						// up wider than the list itself.
						if (listTable.ColumnWidths[0] < cellContent.ContentWidth)
							listTable.ColumnWidths[0] = cellContent.ContentWidth;

						// add filler cell if report items do not occupy all height
						if (cellContent.Items.Any())
						{
							// The content's bottom edge is the largest Top + Height of its
							// laid-out items.
							var possibleContentHeight = cellContent.Items.Max(x => x.Top + x.Height);
							if (possibleContentHeight < i.Height)
							{
								// Bottom padding fills the rest of the row; for example, a row
								// height of 2in with content ending at 1.5in gives 0.5in of
								// padding.
								cell.Style = new CellStyle(null) {PaddingBottom = i.Height - possibleContentHeight};
							}
						}

						firstRow = false;
					}
				}

				// A non-null lastContent means at least one row was added, so the last row exists
				// here.
				if (lastContent != null && lastContent.PageBreak() == PageBreakLocation.Between)
				{
					// Workaround to match WPF renderer somehow.
					listTable.Rows[listTable.RowCount - 1].PageBreakAfter = false;
				}
			}
			listTable.Left = i.Left;
			listTable.Top = i.Top;
			listTable.PageBreakAfter = i.PageBreakAtEnd;
			listTable.PageBreakBefore = i.PageBreakAtStart;
			listTable.Bookmark = i.Bookmark;
			// A defined FixedHeight overrides the list's own height.
			listTable.Height = i.FixedHeight.IsUndefined ? i.Height : i.FixedHeight;
			return listTable;
		}
	}

	internal static class MatrixTableBuilder
	{
		internal static LayoutTable CreateTable(IMatrix i)
		{
			return CreateTable(i, CancellationToken.None);
		}

		internal static LayoutTable CreateTable(IMatrix i, CancellationToken cancellationToken)
		{
			// The single-cell table is used only when there is no data and the no-rows message is
			// not empty; otherwise the full grid is built, even when empty.
			var convertedMatrix = i.NoRows && !string.IsNullOrEmpty(i.NoRowsMessage) ? ConvertToTable(i) : ConvertToGrid(i, cancellationToken);
			convertedMatrix.Left = i.Left;
			convertedMatrix.Top = i.Top;
			convertedMatrix.PageBreakBefore = i.PageBreakAtStart;
			convertedMatrix.PageBreakAfter = i.PageBreakAtEnd;
			convertedMatrix.Bookmark = i.Bookmark;
			return convertedMatrix;
		}

		private static LayoutTable ConvertToTable(IMatrix i)
		{
			var matrixTable = new LayoutTable(i, new List<Length> { i.Width }, new List<Length> { i.Height }, true);
			CellExtensions.SetReportItem(matrixTable[0, 0], i.NoRowsTextBox, CancellationToken.None);
			return matrixTable;
		}

		private static LayoutTable ConvertToGrid(IMatrix i, CancellationToken cancellationToken)
		{
			var grid = new MatrixGridState();
			var matrix = new MatrixLayout(i, i.CellCollection);
			// create grid of cells
			var columnWidths = i.RowGroupings.Select(x => x.Length).Concat(matrix.GetColumnWidths());
			var rowHeights = i.ColumnGroupings.Select(x => x.Length).Concat(matrix.GetRowHeights());

			grid.grid = new LayoutTable(i, columnWidths, rowHeights, false);

			var cornerCell = grid.grid[0, 0];
			CellExtensions.SetReportItem(cornerCell, i.Corner, cancellationToken);

			// The corner covers the whole header area, and it always spans at least one cell, even
			// when a side has no groupings.
			cornerCell.ColumnSpan = Math.Max(i.RowGroupings.Count, 1);
			cornerCell.RowSpan = Math.Max(i.ColumnGroupings.Count, 1);

			var nextColStrart = i.RowGroupings.Count;
			grid.firstRow = i.ColumnGroupings.Count;

			// Each column grouping level starts placing its members at the first data column.
			var membersPlacement = Enumerable.Repeat(nextColStrart, i.ColumnGroupings.Count).ToList();
			FillMatrix(membersPlacement, i.ColumnMemberCollection,
				(x, y) => grid.grid[x, y],
				x => x.ColumnSpan,
				x => x.RowSpan,
				(x, s, r) =>
				{
					x.ColumnSpan = s;
					x.RowSpan = r;
				});

			membersPlacement = Enumerable.Repeat(grid.firstRow, i.RowGroupings.Count).ToList();
			// Row members reuse FillMatrix with the axes swapped: the getter indexes [start,
			// level], and the spans are applied as RowSpan then ColumnSpan.
			FillMatrix(membersPlacement, i.RowMemberCollection,
				(x, y) => grid.grid[y, x],
				x => x.RowSpan,
				x => x.ColumnSpan,
				(x, s, r) =>
				{
					x.RowSpan = s;
					x.ColumnSpan = r;
				});

			// actual report items
			if (i.CellCollection != null)
			{
				grid.firstRow = i.ColumnGroupings.Count;
				nextColStrart = i.RowGroupings.Count;
				for (var y = 0; y < matrix.GetRowHeights().Count(); y++)
				{
					for (var x = 0; x < matrix.GetColumnWidths().Count(); x++)
					{
						var cell = matrix.GetCell(x, y);
						// Data cell (x, y) goes below the column headers and to the right of the
						// row headers.
						CellExtensions.SetReportItem(grid.grid[y + grid.firstRow, x + nextColStrart], cell.ReportItem, cancellationToken).IsFirstCell = true;
					}
				}
			}

			// set page breaks
			GetMembersInPageBreakOrder(i.RowMemberCollection.ToList())
				.Select(x => grid.firstRow + x)
				.Where(x => x < grid.grid.RowCount && x > grid.firstRow)
				.ToList()
				.ForEach(x => grid.grid.Rows[x].PageBreakBefore = true);

			// set repeating header rows
			for (int n = 0; n < i.ColumnGroupings.Count; n++)
			{
				// The column-header rows are flagged as header rows.
				grid.grid.Rows[n].IsHeader = true;
			}

			grid.grid.Height = i.FixedHeight.IsUndefined ? i.Height : i.FixedHeight;

			return grid.grid;
		}

		/// <summary>
		/// Returns sorted, distinct offsets for members with a Start, End or StartAndEnd break.
		/// Each offset is the child count plus the member cell index, gathered recursively. The
		/// caller adds firstRow and keeps only offsets inside the table after the first data row,
		/// and sets PageBreakBefore there.
		/// </summary>
		private static List<int> GetMembersInPageBreakOrder(List<IMatrixMember> me)
		{
			var result = new List<int>();

			me.ForEach(i =>
			{
				var memberSpan = (i.Children == null ? 0 : i.Children.Count) + GetMemberCellIndex(i);

				if (i.PageBreak() == PageBreakLocation.End || i.PageBreak() == PageBreakLocation.Start ||
					i.PageBreak() == PageBreakLocation.StartAndEnd)
				{
					result.Add(memberSpan);
				}

				if (i.Children != null)
				{
					result.AddRange(GetMembersInPageBreakOrder(i.Children.ToList()));
				}
			});

			return result.Distinct().OrderBy(x => x).ToList();
		}

		/// <summary>
		/// When a member has no cell index of its own (-1), it borrows the one from its first
		/// child, recursively. The result can still be -1.
		/// </summary>
		private static int GetMemberCellIndex(IMatrixMember m)
		{
			if (m.MemberCellIndex == -1 && m.Children != null && m.Children.Count > 0)
			{
				return GetMemberCellIndex(m.Children.First());
			}
			return m.MemberCellIndex;
		}

		/// <summary>
		/// Places visible members at their level (GroupingIndex) from startPoints, sets their
		/// spans, and recurses into children. It returns whether any visible member at this level
		/// has a report item.
		/// </summary>
		private static bool FillMatrix(List<int> startPoints, System.Collections.Generic.IEnumerable<IMatrixMember> members, Func<int, int, TableCell2> cellGetter, Func<IMatrixMember, int> spanGetter, Func<IMatrixMember, int> spanSubGetter, Action<TableCell2, int, int> actioner)
		{
			var itemsArePresent = false;
			foreach (var member in members.Where(x => !x.Hidden))
			{
				itemsArePresent = itemsArePresent || member.ReportItem != null;

				var index = member.GroupingIndex;
				var start = startPoints[index];

				var cell = cellGetter(index, start);
				cell = CellExtensions.SetReportItem(cell, member.ReportItem, CancellationToken.None);

				// The span along the axis is at least 1, and it is at least the summed leaf spans
				// of the visible descendants.
				var span = Math.Max(1, spanGetter(member));
				if (member.Children != null && member.Children.Count > 0)
				{
					span = Math.Max(span, GetSubSpan(member, spanGetter));
				}

				int spanSub;
				if (member.Children == null || member.Children.Count == 0)
				{
					// A leaf above the deepest level also covers every deeper level. For example,
					// a leaf at level 0 of two gets a cross span of 2, and level 1's start moves
					// past it.
					spanSub = startPoints.Count - index;
					var current = member;
					while (current.Children != null && current.Children.Count != 0)
					{
						current = current.Children.First();
						spanSub--;
					}

					if (spanSub > 1)
					{
						for (var i = 1; i < spanSub; i++)
						{
							startPoints[index + i] += span;
						}
					}
				}
				else
				{
					// A parent's cross span reaches down to the level of its first child.
					spanSub = member.Children.First().GroupingIndex - member.GroupingIndex;
				}

				// When no child carries a report item, a parent with a report item uses its own
				// cross-axis span instead.
				if (member.Children != null && !FillMatrix(startPoints, member.Children, cellGetter, spanGetter, spanSubGetter, actioner) && member.ReportItem != null &&
					member.Children != null && (member.Children.Count > 0))
				{
					spanSub = spanSubGetter(member);
				}

				// For example, with start points [1,1], a level-0 parent with two one-column leaf
				// children spans 2 columns at (0,1). Its children go to (1,1) and (1,2), and level
				// 0's start becomes 3.
				actioner(cell, span, Math.Max(1, spanSub));

				start += span;
				startPoints[index] = start;
			}

			return itemsArePresent;
		}

		/// <summary>
		/// Returns max(1, span) for a leaf and the sum over visible children otherwise. If all
		/// children are hidden, the result is 0.
		/// </summary>
		private static int GetSubSpan(IMatrixMember i, Func<IMatrixMember, int> getSpan)
		{
			var result = 0;
			if (i.Children != null && i.Children.Count > 0)
			{
				result += i.Children.Where(x => !x.Hidden).Sum(j => GetSubSpan(j, getSpan));
			}
			else
			{
				return Math.Max(1, getSpan(i));
			}
			return result;
		}

		/// <summary>
		/// Records the cell indices of visible leaf members in depth-first order, one list for row
		/// members and one for column members.
		/// </summary>
		private sealed class MatrixLayout
		{
			private readonly IMatrixCellCollection _cellCollection;
			private readonly IMatrix _matrix;
			private readonly IList<int> _rowIndices = new List<int>();
			private readonly IList<int> _columnIndices = new List<int>();

			public MatrixLayout(IMatrix matrix, IMatrixCellCollection cells)
			{
				_matrix = matrix;
				_cellCollection = cells;
				BuildCellIndices(_matrix.RowMemberCollection, _rowIndices);
				BuildCellIndices(_matrix.ColumnMemberCollection, _columnIndices);
			}

			private static void BuildCellIndices(IEnumerable<IMatrixMember> members, ICollection<int> indices)
			{
				if (members == null)
				{
					return;
				}

				foreach (var m in members.Where(x => !x.Hidden))
				{
					BuildCellIndices(m, indices);
				}
			}

			/// <summary>
			/// A member adds its own cell index only if its children added none, as when the
			/// children are null or all hidden.
			/// </summary>
			private static void BuildCellIndices(IMatrixMember member, ICollection<int> indices)
			{
				var num = indices.Count;
				BuildCellIndices(member.Children, indices);
				if (indices.Count == num)
				{
					indices.Add(member.MemberCellIndex);
				}
			}

			/// <summary>
			/// Indices wrap around the width list. For example, with two widths, indices [0,1,2]
			/// give widths 0, 1 and 0.
			/// </summary>
			public IEnumerable<Length> GetColumnWidths() => _columnIndices.Select(i => i % _matrix.CellWidths.Count).Select(i => _matrix.CellWidths[i]);

			public IEnumerable<Length> GetRowHeights() => _rowIndices.Select(i => i % _matrix.CellHeights.Count).Select(i => _matrix.CellHeights[i]);

			/// <summary>
			/// Translates data positions into cell collection indices through the leaf index lists.
			/// </summary>
			public IMatrixCell GetCell(int col, int row)
			{
				var colIndex = _columnIndices[col];
				var rowIndex = _rowIndices[row];
				return _cellCollection[rowIndex, colIndex];
			}

		}

		/// <summary>
		/// Holds the table and the first data row index, which the lambdas above capture.
		/// </summary>
		private sealed class MatrixGridState
		{
			public LayoutTable grid;
			public int firstRow;
		}
	}
}
