/*
 * Converts a tablix between the page report model and the JSON design model, in both directions.
 * Going to JSON, the header sizes that the model stores per member become one shared array of
 * level sizes per hierarchy, and each header records how many consecutive levels it spans. Going
 * back, a header's size is rebuilt by summing the sizes of the levels it spans. Leaf members get
 * sequential body indices and every member a body count, which tie members to the body's rows or
 * columns. Corner and body cells are copied with their spans, and a cell with no contents stays in
 * its position as null or as an empty cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Json.Design;
using GrapeCity.QuaveRen.Rdl.Tools;
using DataRegion = GrapeCity.QuaveRen.PageReportModel.DataRegion;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using SortExpression = GrapeCity.QuaveRen.Rdl.Json.Design.SortExpression;
using Tablix = GrapeCity.QuaveRen.Rdl.Json.Design.Tablix;
using TablixBody = GrapeCity.QuaveRen.Rdl.Json.Design.TablixBody;
using TablixCell = GrapeCity.QuaveRen.Rdl.Json.Design.TablixCell;
using TablixHeader = GrapeCity.QuaveRen.Rdl.Json.Design.TablixHeader;
using TablixHierarchy = GrapeCity.QuaveRen.Rdl.Json.Design.TablixHierarchy;
using TablixMember = GrapeCity.QuaveRen.Rdl.Json.Design.TablixMember;
using TablixRow = GrapeCity.QuaveRen.Rdl.Json.Design.TablixRow;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class TablixConverter
	{
		/// <summary>
		/// Yields a member's body index, or -1 for a member that has children.
		/// </summary>
		private delegate int BodyIndexDelegate(PageReportModel.TablixMember member);

		public static Tablix Convert(PageReportModel.Tablix tablix)
		{
			// Stays null when the model has no corner, so the JSON tablix then has no corner.
			TablixCell[][] corner = null;
			if (tablix.TablixCorner != null)
			{
				// Each corner row becomes an array of cells, and a cell without contents becomes a
				// null entry so the other cells keep their positions.
				corner = tablix.TablixCorner.TablixCornerRows.Select(row => new
				{
					row,
					cells = row.TablixCornerCell.Select(c => new { c, cell = c.CellContents })
						.Select(b => b.cell == null ? null : new TablixCell(b.cell.ReportItem, b.cell.RowSpan, b.cell.ColSpan))
				}).Select(b => b.cells.ToArray()).ToArray();
			}
			var t = new Tablix(Convert(tablix.TablixRowHierarchy), Convert(tablix.TablixColumnHierarchy), corner, Convert(tablix.TablixBody))
			{
				RepeatColumnHeaders = tablix.RepeatColumnHeaders,
				RepeatRowHeaders = tablix.RepeatRowHeaders,
				GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders,
				LayoutDirection = tablix.LayoutDirection,
				OverflowName = tablix.OverflowName
			};
			// An invalid fixed size becomes null instead of being copied; the reverse conversion
			// maps null to Length.Empty.
			t.FixedWidth = tablix.FixedWidth.IsValid ? tablix.FixedWidth : (Length?) null;
			t.FixedHeight = tablix.FixedHeight.IsValid ? tablix.FixedHeight : (Length?) null;
			t.CustomProperties = tablix.CustomProperties.ToArray();
			t.SortExpressions = ReportConverter2.ConvertSorting(tablix.Sorting);
			t.FrozenRows = tablix.FrozenRows;
			t.FrozenColumns = tablix.FrozenColumns;
			t.RepeatToFill = tablix.RepeatToFill;
			// Properties common to data regions and report items are copied by ReportConverter2
			// after the tablix-specific ones.
			ReportConverter2.ConvertDataRegion(t, tablix);
			ReportConverter2.ConvertReportItem(t, tablix);
			return t;
		}

		private static TablixBody Convert(PageReportModel.TablixBody body)
		{
			// A cell with no contents becomes null, so AutoMergeMode is carried over only for
			// cells that have contents.
			return new TablixBody(body.TablixColumns.Select(col => col.Width), body.TablixRows.Select(row => new
			{
				row,
				cells = row.TablixCells.Select(c => new { c, cc = c.CellContents })
					.Select(b => b.cc == null ? null : new TablixCell(b.cc.ReportItem, b.cc.RowSpan, b.cc.ColSpan)
					{
						AutoMergeMode = b.c.AutoMergeMode,
					})
			}).Select(b => new TablixRow(b.row.Height, b.cells)));
		}

		private static TablixHierarchy Convert(PageReportModel.TablixHierarchy hierarchy)
		{
			// Level sizes come from the whole member tree first, because converting any header
			// needs them to count the levels it spans.
			var levelSizes = ConvertLengths(hierarchy.TablixMembers).ToArray();
			return new TablixHierarchy(levelSizes, ConvertTablixMembers(hierarchy.TablixMembers, ConvertTablixBody(), 0, levelSizes));
			// A fresh counter is made for each hierarchy, so row and column leaves are each
			// numbered from zero.
			BodyIndexDelegate ConvertTablixBody()
			{
				int index = 0;
				// Only leaves take the next index. BodyIndex is set before Children in the
				// initializer, so numbering runs depth-first, left to right: leaves A and B under
				// one parent, then a top-level leaf C, get 0, 1 and 2, and the parent gets -1.
				return m => m.TablixMembers == null || m.TablixMembers.Count == 0 ? index++ : -1;
			}
		}

		private static IEnumerable<TablixMember> ConvertTablixMembers(IEnumerable<PageReportModel.TablixMember> members, BodyIndexDelegate bodyIndex, int startLevel,
			Length[] levelSizes)
			=> members == null ? Enumerable.Empty<TablixMember>() : members.Select(m => ConvertTablixMember(m, bodyIndex, startLevel, levelSizes));

		private static TablixMember ConvertTablixMember(PageReportModel.TablixMember member, BodyIndexDelegate bodyIndex, int startLevel, Length[] levelSizes)
		{
			var header = ConvertTablixHeader(member.TablixHeader, startLevel, levelSizes);
			// A member without a header occupies no level, so its children start at the same level
			// as the member.
			var level = header == null ? 0 : header.LevelCount ?? 1;
			var result = new TablixMember
			{
				Type = "tablixmember",
				Group = ReportConverter2.ConvertGrouping(member.Grouping),
				SortExpressions = (member.Sorting ?? Enumerable.Empty<SortBy>()).Select(s => new SortExpression
				{
					Direction = s.Direction,
					Value = s.SortExpression
				}).ToArray(),
				Header = header,
				BodyIndex = bodyIndex(member),
				Children = ConvertTablixMembers(member.TablixMembers, bodyIndex, startLevel + level, levelSizes).ToArray(),
				Visibility = member.Visibility,
				KeepWithGroup = member.KeepWithGroup,
				DataElementName = member.DataElementName,
				DataElementOutput = member.DataElementOutput,
				RepeatOnNewPage = member.RepeatOnNewPage,
				KeepTogether = member.KeepTogether
			};
			// A leaf counts as one body row or column, and a parent sums its children's counts. A
			// parent over two leaves and a nested parent covering 3 gets 1 + 1 + 3 = 5.
			result.BodyCount = result.Children != null && result.Children.Length != 0 ? result.Children.Sum(c => c.BodyCount ?? 1) : 1;
			return result;
		}

		/// <summary>
		/// A header without cell contents is dropped even if it has a size, and its member is then
		/// treated as having no header.
		/// </summary>
		private static TablixHeader ConvertTablixHeader(PageReportModel.TablixHeader header, int startLevel, Length[] levelSizes)
			=> header == null || header.CellContents == null ? null : new TablixHeader { Item = header.CellContents.ReportItem, LevelCount = ConvertLevelCount(header, startLevel, levelSizes) };

		private static int ConvertLevelCount(PageReportModel.TablixHeader header, int startLevel, Length[] levelSizes)
		{
			if (header == null)
				return 0;
			var length = (int) header.Size.ToTwips();
			// Each level size is truncated to whole twips when subtracted, so the remainder can
			// drift by about one twip per level. The slack of levelSizes.Length + 1 twips stops
			// that drift from claiming an extra level.
			var tolerance = levelSizes.Length + 1;
			int i;
			// Levels from startLevel onward are consumed until the remainder is within tolerance
			// or no levels remain. With level sizes of 1440 and 720 twips, a 2160-twip header at
			// level 0 goes 2160, 720, 0 and spans 2 levels. A 1440-twip header spans 1 level.
			for (i = startLevel; length > tolerance && i < levelSizes.Length; i++)
			{
				length -= (int) levelSizes[i].ToTwips();
			}

			// A header no larger than the tolerance spans 0 levels.
			return i - startLevel;
		}

		/// <summary>
		/// Collects the distinct offsets at which headers end, measured from the hierarchy's edge,
		/// sorts them and takes successive differences. Top headers of 1in and 2in, with a 0.5in
		/// child under the 1in one, give offsets 1in, 1.5in and 2in, so the level sizes are 1in,
		/// 0.5in and 0.5in.
		/// </summary>
		private static IEnumerable<Length> ConvertLengths(IEnumerable<PageReportModel.TablixMember> tablixMembers)
		{
			var lengths = new HashSet<Length>();
			// Offset zero itself is never added, so the first level size is the smallest end
			// offset measured from zero.
			Add(tablixMembers, Length.Zero);
			var offsets = lengths.OrderBy(length => length).ToArray();
			return offsets.Select((o, i) => i <= 0 ? o : o - offsets[i - 1]).ToArray();

			void Add(IEnumerable<PageReportModel.TablixMember> members, Length offset)
			{
				foreach (var m in members)
				{
					var l = offset;
					// A header under one whole twip marks no level boundary, and its children keep
					// the parent's offset.
					if (m.TablixHeader != null && (int) m.TablixHeader.Size.ToTwips() > 0)
					{
						l = offset + m.TablixHeader.Size;
						lengths.Add(offset + m.TablixHeader.Size);
					}

					// The accumulated offset is passed down, so nested headers end at their
					// parent's end plus their own size.
					if (m.TablixMembers.Count > 0)
						Add(m.TablixMembers, l);
				}
			}
		}

		/// <summary>
		/// Rebuilds a model tablix from the JSON form and fills each absent value with a model
		/// default.
		/// </summary>
		public static PageReportModel.Tablix Convert(Tablix tablix)
		{
			var result = new PageReportModel.Tablix
			{
				RepeatColumnHeaders = tablix.RepeatColumnHeaders ?? default,
				RepeatRowHeaders = tablix.RepeatRowHeaders ?? default,
				RepeatToFill = tablix.RepeatToFill ?? default,
				GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders ?? default,
				LayoutDirection = tablix.LayoutDirection ?? DefaultValues3.LayoutDirection,
				OverflowName = tablix.OverflowName ?? string.Empty,
				FixedWidth = tablix.FixedWidth ?? Length.Empty,
				FixedHeight = tablix.FixedHeight ?? Length.Empty,
				FrozenRows = tablix.FrozenRows ?? 0,
				FrozenColumns = tablix.FrozenColumns ?? 0
			};
			ReportConverter2.ConvertDataRegion(result, tablix);
			ReportConverter2.ConvertReportItem(result, tablix);
			result.CustomProperties.AddRange(tablix.CustomProperties ?? Enumerable.Empty<CustomPropertyDefinition>());
			result.Sorting.AddRange(ReportConverter2.ConvertSorting(tablix.SortExpressions));
			Convert(result.TablixRowHierarchy, tablix.RowHierarchy);
			Convert(result.TablixColumnHierarchy, tablix.ColumnHierarchy);
			if (tablix.Corner != null)
			{
				var corner = new TablixCorner();
				// Cells are appended to each new corner row as a side effect of the query, so they
				// are added only while AddRange below enumerates the rows.
				var rows = tablix.Corner.Select(row => new { row, cornerRow = new TablixCornerRow() })
					.Select(b => new
					{
						pair = b,
						cells = b.cornerRow.TablixCornerCell.AddRange(b.row.Select(cell => new
						{
							cell,
							contents = cell == null ? null : new CellContents
							{
								RowSpan = cell.RowSpan ?? 1,
								ColSpan = cell.ColSpan ?? 1,
								ReportItem = cell.Item
							}
						}).Select(x => new TablixCornerCell { CellContents = x.contents }))
					})
					.Select(x => x.pair.cornerRow);
				corner.TablixCornerRows.AddRange(rows);
				result.TablixCorner = corner;
			}

			// A missing column list gives a body with no columns.
			result.TablixBody.TablixColumns.AddRange((tablix.Body.Columns ?? Enumerable.Empty<Length>()).Select(col => new TablixColumn { Width = col }));
			// A row without a height defaults to 0.25in. As in the corner, cells are appended
			// while AddRange enumerates the query.
			result.TablixBody.TablixRows.AddRange(tablix.Body.Rows
				.Select(row => new { row, tablixRow = new PageReportModel.TablixRow { Height = row.Height ?? (Length) "0.25in" } })
				.Select(b => new
				{
					pair = b,
					cells = b.tablixRow.TablixCells.AddRange(b.row.Cells.Select(cell => ConvertTablixCell(cell)))
				})
				.Select(x => x.pair.tablixRow));
			return result;
		}

		/// <summary>
		/// Top-level members start at level 0.
		/// </summary>
		private static void Convert(PageReportModel.TablixHierarchy target, TablixHierarchy hierarchy) => target.TablixMembers
			.AddRange(hierarchy.Members.Select(m => ConvertTablixMember(m, 0, hierarchy.LevelSizes)));

		private static PageReportModel.TablixMember ConvertTablixMember(TablixMember member, int level, Length[] levelSizes)
		{
			// Here a header with no level count is taken to span one level.
			var levelCount = member.Header == null ? 0 : member.Header.LevelCount ?? 1;
			// The header size is the sum of the level sizes it spans, starting at this member's
			// level. With level sizes of 1in and 0.5in, a level-0 header spanning 2 levels gets
			// 1.5in, and one spanning 0 levels gets zero.
			var result = new PageReportModel.TablixMember
			{
				Grouping = ReportConverter2.ConvertGrouping(member.Group),
				TablixHeader = member.Header == null ? null : new PageReportModel.TablixHeader
				{
					Size = levelCount > 1 ? Enumerable.Range(0, levelCount).Select(i => levelSizes[level + i]).Sum() : levelCount == 1 ? levelSizes[level] : Length.Zero,
					CellContents = new CellContents { ReportItem = member.Header.Item }
				},
				Visibility = member.Visibility ?? new Visibility(),
				KeepWithGroup = member.KeepWithGroup ?? DefaultValues3.KeepWithGroup,
				DataElementName = member.DataElementName ?? string.Empty,
				DataElementOutput = member.DataElementOutput ?? DefaultValues3.DataElementOutput,
				RepeatOnNewPage = member.RepeatOnNewPage ?? default,
				KeepTogether = member.KeepTogether ?? default
			};

			result.Sorting.AddRange((member.SortExpressions ?? Enumerable.Empty<SortExpression>()).Select(s => new SortBy
			{
				Direction = s.Direction ?? DefaultValues3.SortByDirection,
				SortExpression = s.Value ?? GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString
			}).ToArray());
			// Children start after the levels spanned by this member's header.
			if (member.Children != null)
				result.TablixMembers.AddRange(member.Children.Select(child => ConvertTablixMember(child, level + levelCount, levelSizes)));
			return result;
		}

		/// <summary>
		/// A null JSON cell yields a model cell with no contents and merge mode 0. A missing span
		/// defaults to 1.
		/// </summary>
		private static PageReportModel.TablixCell ConvertTablixCell(TablixCell cell) => new PageReportModel.TablixCell
		{
			CellContents = cell == null ? null : new CellContents
			{
				ReportItem = cell.Item,
				RowSpan = cell.RowSpan ?? 1,
				ColSpan = cell.ColSpan ?? 1,
			},
			AutoMergeMode = (MergePolicy) (cell?.AutoMergeMode ?? 0),
		};
	}
}
