/*
 * Turns a report tablix into a LayoutTable grid for Word export. The grid has one leading column
 * per row-hierarchy level plus one per visible body column, and one leading row per
 * column-hierarchy level. Corner cells, column headers and repeat-header flags fill those header
 * rows. ConvertMembers then appends a body row per visible leaf and places row headers to its
 * left. The finished grid may be rebuilt to move group columns first and to mirror it for non-LTR
 * layout.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	static class TablixPageBuilder
	{
		internal static LayoutTable BuildPage(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i)
		{
			return TablixPageBuilder.BuildTablixPage(i, CancellationToken.None);
		}

		internal static LayoutTable BuildTablixPage(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i, CancellationToken ct)
		{
			// A NoRows tablix becomes a one-cell placeholder only when it also has a message;
			// without one it is converted normally.
			var matrix = i.NoRows && !String.IsNullOrEmpty(i.NoRowsMessage) ? CreateNoRowsTable(i) : TablixPageBuilder.ConvertTablix(i, ct);
			matrix.Left = i.Left;
			matrix.Top = i.Top;
			matrix.PageBreakBefore = i.PageBreakAtStart;
			matrix.PageBreakAfter = i.PageBreakAtEnd;
			matrix.Bookmark = i.Bookmark;
			return matrix;
		}

		static LayoutTable ConvertTablix(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i, CancellationToken ct)
		{
			// rowsCount counts row-hierarchy levels, which become the leading header columns;
			// columnsCount counts column-hierarchy levels, which become the leading header rows.
			int rowsCount = i.RowHierarchy.LevelSizes.Count;
			int columnsCount = i.ColumnHierarchy.LevelSizes.Count;
			// These are the source body column indexes of visible column leaves, in display order;
			// entry j lands at grid column j + rowsCount.
			List<int> columnIndexes = TablixPageBuilder.CollectVisibleMembers(i.ColumnHierarchy.MemberCollection)
				.Select(m => m.MemberCellIndex).ToList();
			var columnWidths = i.ColumnHierarchy.LevelSizes.Select(i1 => Length.FromTwips(i1));

			// The third argument gives initial row heights, here one header row per
			// column-hierarchy level; body rows are appended later.
			var result = new LayoutTable(i, TablixPageBuilder.GetColumnWidths(i, columnIndexes), columnWidths, true);
			ConvertCornerMembers(i.Corner, result, ct);
			// Column headers start at grid row 0 and grid column rowsCount, right of the
			// row-header columns.
			ConvertRowMembers(i.ColumnHierarchy.MemberCollection.Where(i1 => !i1.Hidden), 0, rowsCount, result, ct);
			ConvertRepeatHeaders(i, result);

			// Body rows start after the header rows, and row headers start in column 0.
			ConvertMembers(i, columnIndexes, i.RowHierarchy.MemberCollection, columnsCount, 0, result, ct);
			// Both steps may return a new table, so result is reassigned before Height is set.
			result = RemoveGroupsBeforeRowHeaders(i, result);
			result = ChangeLayoutDirectionIfNeeded(i, result);

			result.Height = i.Height;
			return result;
		}

		/// <summary>
		/// Returns how many grid rows the visible members added: a leaf adds one body row, and a
		/// group recurses, then covers its rows with its header cell.
		/// </summary>
		static int ConvertMembers(
			global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i,
			List<int> columnIndexes,
			IEnumerable<global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> list,
			int rowIndex,
			int columnIndex,
			LayoutTable matrix,
			CancellationToken ct,
			MergeTracker hashMerging = null)
		{
			// The tracker is created once at the top call and passed to every recursion, so merge
			// state spans all body rows.
			hashMerging = hashMerging ?? new MergeTracker(columnIndexes.Count);

			int rowsCount = i.RowHierarchy.LevelSizes.Count;
			int result = 0;
			var isFirstMember = true;
			global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember lastMember = null;
			foreach (global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member in list.Where(_ => !_.Hidden))
			{
				lastMember = member;
				int memberRowsCount = 0;
				if (member.MemberCellIndex >= 0)
				{
					var row = i.Body.RowCollection[member.MemberCellIndex];
					var targetRow = matrix.AddRow(row.Height);
					++memberRowsCount;
					for (int j = 0; j < columnIndexes.Count; j++)
					{
						var cell = row.Cells[columnIndexes[j]];
						if (cell.CellContents != null)
						{
							IReportItem itemToBind = cell.CellContents.ReportItem;
							// Body cells sit right of the row-header columns; with two header
							// levels, visible column j = 0 goes to grid column 2.
							int columnIndexWithGroups = j + rowsCount;
							TableCell2 target = targetRow.Cells[columnIndexWithGroups];
							if (hashMerging.Apply(itemToBind, j, target, cell.AutoMerge)) 
								continue;
							target.ColumnSpan = cell.CellContents.ColSpan;
							target.RowSpan = cell.CellContents.RowSpan;
							CellExtensions.SetReportItem(target, itemToBind, ct);
						}
					}
				}
				else
				{
					// A non-collection member with a header takes up its header's span of columns,
					// so its children start that many columns to the right.
					bool skip = !member.IsCollection && member.TablixHeader != null;
					memberRowsCount = TablixPageBuilder.ConvertMembers(i, columnIndexes, member.Children, rowIndex, skip ? columnIndex + member.TablixHeader.SpanCount : columnIndex, matrix, ct, hashMerging);
				}

				// Members that added no rows, such as groups whose children are all hidden, get no
				// header and no page-break flags.
				if (memberRowsCount != 0)
				{
					if (member.TablixHeader != null && member.TablixHeader.CellContents != null)
					{
						// The header sits at the member's first row and spans every row it
						// produced; three child rows give RowSpan 3.
						var target2 = matrix[rowIndex, columnIndex];
						CellExtensions.SetReportItem(target2, member.TablixHeader.CellContents.ReportItem, ct);
						target2.ColumnSpan = member.TablixHeader.SpanCount;
						target2.RowSpan = memberRowsCount;
					}

					// With Between, every member except the first breaks before and every member
					// breaks after; the last member's break after is cleared below, so breaks fall
					// only between members.
					matrix.Rows[rowIndex].PageBreakBefore = member.PageBreak == PageBreakLocation.Start || member.PageBreak == PageBreakLocation.StartAndEnd || (member.PageBreak == PageBreakLocation.Between && !isFirstMember);
					matrix.Rows[rowIndex + memberRowsCount - 1].PageBreakAfter = member.PageBreak == PageBreakLocation.End || member.PageBreak == PageBreakLocation.StartAndEnd || member.PageBreak == PageBreakLocation.Between;

					rowIndex += memberRowsCount;
					result += memberRowsCount;
					isFirstMember = false;
				}
			}

			if (lastMember != null)
				if (lastMember.PageBreak == PageBreakLocation.Between )
					matrix.Rows[rowIndex - 1].PageBreakAfter = false;

			return result;
		}

		/// <summary>
		/// Moves the group columns that follow the header columns to the front; with widths
		/// [h0,h1,b0,b1,b2], two header columns and one group, the order becomes [b0,h0,h1,b1,b2].
		/// </summary>
		static LayoutTable RemoveGroupsBeforeRowHeaders(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i, LayoutTable matrix)
		{
			if (i.GroupsBeforeRowHeaders == 0)
				return matrix;

			var firstColumnMember = i.ColumnHierarchy.MemberCollection.FirstOrDefault();
			if (firstColumnMember != null && firstColumnMember.IsStatic)
				return matrix;

			int headerColumns = i.RowHierarchy.LevelSizes.Count;
			int groupColumns = i.GroupsBeforeRowHeaders;
			if (groupColumns > matrix.ColumnCount - headerColumns)
				groupColumns = matrix.ColumnCount - headerColumns;

			var widths = matrix.ColumnWidths;
			var newWidths = widths.Skip(headerColumns).Take(groupColumns)
				.Concat(widths.Take(headerColumns))
				.Concat(widths.Skip(headerColumns).Skip(groupColumns).Take(widths.Length - headerColumns - groupColumns));

			var reordered = new LayoutTable(i, newWidths, matrix.Rows.Select(_ => _.Height), true);

			for (int rowIndex = 0; rowIndex < matrix.RowCount; rowIndex++)
			{
				TableRow2 targetRow = reordered.Rows[rowIndex];
				TableRow2 sourceRow = matrix.Rows[rowIndex];
				targetRow.PageBreakAfter = sourceRow.PageBreakAfter;
				targetRow.PageBreakBefore = sourceRow.PageBreakBefore;
				targetRow.IsHeader = sourceRow.IsHeader;
				// The new row's cells are replaced by the source cell objects in the new order.
				targetRow.Cells.Clear();
				targetRow.Cells.AddRange(sourceRow.Cells.Skip(headerColumns).Take(groupColumns));
				targetRow.Cells.AddRange(sourceRow.Cells.Take(headerColumns));
				targetRow.Cells.AddRange(sourceRow.Cells.Skip(headerColumns).Skip(groupColumns).Take(matrix.ColumnCount - headerColumns - groupColumns));
				for (int colIndex = 0; colIndex < targetRow.Cells.Count; colIndex++)
				{
					TableCell2 cell = targetRow.Cells[colIndex];
					// Each moved cell gets its new column index, and its item is reattached to it.
					cell.ColumnIndex = colIndex;
					if (cell.Item != null)
						cell.Item.Parent = cell;
				}
			}

			return reordered;
		}

		/// <summary>
		/// For any direction other than LTR, builds a mirrored copy; with three columns, grid
		/// column 0 takes source column 2.
		/// </summary>
		static LayoutTable ChangeLayoutDirectionIfNeeded(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i, LayoutTable matrix)
		{
			if (i.LayoutDirection == TablixLayoutDirection.LTR)
				return matrix;

			var reversed = new LayoutTable(i, matrix.ColumnWidths.AsEnumerable().Reverse(), matrix.Rows.Select(_ => _.Height), true);

			for (int rowIndex = 0; rowIndex < matrix.RowCount; rowIndex++)
			{
				reversed.Rows[rowIndex].PageBreakAfter = matrix.Rows[rowIndex].PageBreakAfter;
				reversed.Rows[rowIndex].PageBreakBefore = matrix.Rows[rowIndex].PageBreakBefore;
				reversed.Rows[rowIndex].IsHeader = matrix.Rows[rowIndex].IsHeader;
				for (var colIndex = 0; colIndex < reversed.ColumnCount; colIndex++)
				{
					reversed[rowIndex, colIndex] = matrix[rowIndex, reversed.ColumnCount - colIndex - 1];
				}
			}

			return reversed;
		}

		/// <summary>
		/// When column headers repeat, marks the header rows, one per column-hierarchy level.
		/// </summary>
		static void ConvertRepeatHeaders(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i, LayoutTable matrix)
		{
			if (!i.RepeatColumnHeaders)
				return;
			{
				var level = 0;
				while (level < i.ColumnHierarchy.LevelSizes.Count)
				{
					matrix.Rows[level].IsHeader = true;
					level++;
				}
			}
		}

		/// <summary>
		/// Places column headers: the columnIndex parameter serves as the grid row (hierarchy
		/// depth) and rowIndex as the grid column, which advances across siblings.
		/// </summary>
		static void ConvertRowMembers(
			IEnumerable<global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> i,
			int columnIndex,
			int rowIndex,
			LayoutTable matrix,
			CancellationToken ct)
		{
			foreach (global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember member in i)
			{
				if (member.Hidden)
					continue;

				if (member.TablixHeader != null)
				{
					if (member.TablixHeader.CellContents != null)
					{
						// The header spans one grid column per visible leaf under the member.
						int span = TablixPageBuilder.GetMemberSpan(member);
						if (span == 0) 
							continue;
						var c = CellExtensions.SetReportItem(matrix[columnIndex, rowIndex], member.TablixHeader.CellContents.ReportItem, ct);
						c.ColumnSpan = span;
						c.RowSpan = member.TablixHeader.SpanCount;
					}
				}

				if (member.IsCollection)
				{
					TablixPageBuilder.ConvertRowMembers(member.Children, columnIndex, rowIndex, matrix, ct);
				}
				else
				{
					// A non-collection header fills SpanCount levels, so its children start that
					// many rows lower.
					TablixPageBuilder.ConvertRowMembers(member.Children, columnIndex + (member.TablixHeader?.SpanCount ?? 0), rowIndex, matrix, ct);
				}

				rowIndex += TablixPageBuilder.GetMemberSpan(member);
			}
		}

		/// <summary>
		/// Counts visible leaves: a visible leaf counts 1, a hidden member counts 0, and so does a
		/// member with no cell index and no children; a group with one visible and one hidden leaf
		/// gives 1.
		/// </summary>
		static int GetMemberSpan(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember i)
		{
			if (i.MemberCellIndex == -1 && i.Children.Count == 0)
				return 0;
			if (!i.Hidden)
			{
				if (i.Children.Count != 0)
					return i.Children.Sum(_ => TablixPageBuilder.GetMemberSpan(_));
				return 1;
			}
			return 0;
		}

		/// <summary>
		/// Copies corner cells to the same positions in the header region, taking spans from their
		/// contents; a null corner changes nothing.
		/// </summary>
		static void ConvertCornerMembers(
			global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixCorner i,
			LayoutTable matrix,
			CancellationToken ct)
		{
			if (i == null)
				return;
			for (int rowIndex = 0; rowIndex < i.RowCollection.Count; rowIndex++)
			{
				global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixCornerRow row = i.RowCollection[rowIndex];
				TableRow2 targetRow = matrix.Rows[rowIndex];
				for (int colIndex = 0; colIndex < row.CellCollection.Count; colIndex++)
				{
					global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixCornerCell cell = row.CellCollection[colIndex];
					if (cell.CellContents == null)
						continue;
					TableCell2 c = targetRow.Cells[colIndex];
					c.ColumnSpan = cell.CellContents.ColSpan;
					c.RowSpan = cell.CellContents.RowSpan;
					TableCell2 target = c;
					CellExtensions.SetReportItem(target, cell.CellContents.ReportItem, ct);
				}
			}
		}

		/// <summary>
		/// Row-header level widths come first, then visible body column widths, matching where
		/// ConvertMembers places cells.
		/// </summary>
		static IEnumerable<Length> GetColumnWidths(
			global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i,
			List<int> columnIndexes)
		{
			return i.RowHierarchy.LevelSizes.Select(_ => Length.FromTwips(_))
				.Concat(columnIndexes.Select(i1 => i.Body.ColumnCollection[i1]).Select(_ => _.Width));
		}

		static LayoutTable CreateNoRowsTable(global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablix i)
		{
			var result = new LayoutTable(i, new List<Length> { i.Width }, new List<Length> { i.Height }, true);
			CellExtensions.SetReportItem(result[0, 0], i.NoRowsTextBox, CancellationToken.None);
			return result;
		}

		/// <summary>
		/// Yields descendants before the member itself, and only members with a cell index; a
		/// hidden member drops its whole subtree.
		/// </summary>
		public static IEnumerable<global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> CollectVisibleMembers(IEnumerable<global::GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember> members)
		{
			foreach (var member in members.Where(_ => !_.Hidden))
			{
				foreach (var innerMember in CollectVisibleMembers(member.Children))
				{
					yield return innerMember;
				}

				if (member.MemberCellIndex == -1)
					continue;

				yield return member;
			}
		}
	}
}
