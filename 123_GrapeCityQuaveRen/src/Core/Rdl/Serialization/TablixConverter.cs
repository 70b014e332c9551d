/*
 * Converts a tablix between the page report model and the JSON design form, in both directions.
 * The model stores each row or column header with an absolute size. The JSON form stores a header
 * as a count of levels in a shared array of level sizes. Going out, GetOffsets builds that array
 * from all header depths and GetHeaderSpans turns each size into a level count; coming back, the
 * level sizes are summed into a size again. Leaf members of each hierarchy are numbered
 * depth-first as body indices, and each member's BodyCount records how many leaves lie beneath it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Json = GrapeCity.QuaveRen.Rdl.Json;

    internal static class TablixConverter
    {
        /// <summary>
        /// Builds the JSON tablix from the model. The corner, both hierarchies and the body go to
        /// the constructor, and scalar settings are copied. Data region and report item settings
        /// are then written into the new object.
        /// </summary>
        public static GrapeCity.QuaveRen.Rdl.Json.Design.Tablix Convert(GrapeCity.QuaveRen.PageReportModel.Tablix tablix)
        {
            // Stays null when the model has no corner, so the JSON tablix then has no corner.
            GrapeCity.QuaveRen.Rdl.Json.Design.TablixCell[][] corner = null;

            if (tablix.TablixCorner != null)
            {
                // Each corner row becomes an array of cells, and a corner cell without contents
                // becomes a null entry so positions are kept. Unlike body cells, corner cells
                // carry no AutoMergeMode.
                corner = tablix.TablixCorner.TablixCornerRows
                    .Select(row => (row: row, cells: row.TablixCornerCell.Select(cell => (c: cell, cc: cell.CellContents)).Select(tcc => tcc.cc == null ? null : new Json.Design.TablixCell(tcc.cc.ReportItem, tcc.cc.RowSpan, tcc.cc.ColSpan))))
                    .Select(r => r.cells.ToArray())
                    .ToArray();
            }

            // An invalid FixedWidth or FixedHeight becomes null here; the reverse conversion turns
            // null back into Length.Empty.
            var rdlTablix = new GrapeCity.QuaveRen.Rdl.Json.Design.Tablix(
                    ConvertHierarchy(tablix.TablixRowHierarchy),
                    ConvertHierarchy(tablix.TablixColumnHierarchy),
                    corner,
                    ConvertBody(tablix.TablixBody))
            {
                RepeatColumnHeaders = tablix.RepeatColumnHeaders,
                RepeatRowHeaders = tablix.RepeatRowHeaders,
                GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders,
                LayoutDirection = tablix.LayoutDirection,
                OverflowName = tablix.OverflowName,
                FixedWidth = tablix.FixedWidth.IsValid ? tablix.FixedWidth : (Length?)null,
                FixedHeight = tablix.FixedHeight.IsValid ? tablix.FixedHeight : (Length?)null,
                SortExpressions = ReportConverter.ConvertSorting(tablix.Sorting),
                FrozenRows = tablix.FrozenRows,
                FrozenColumns = tablix.FrozenColumns,
                RepeatToFill = tablix.RepeatToFill
            };

            ReportConverter.ConvertDataRegion(rdlTablix, tablix);
            ReportConverter.ConvertReportItem(rdlTablix, tablix);

            return rdlTablix;
        }

        private static Json.Design.TablixBody ConvertBody(PageReportModel.TablixBody body)
        {
            // Columns keep only their widths. Rows keep their height and cells: a cell without
            // contents becomes null, and any other cell carries its item, spans and AutoMergeMode.
            return new Json.Design.TablixBody(
                body.TablixColumns.Select(column => column.Width),
                body.TablixRows.Select(row => (row: row, cells: row.TablixCells.Select(cell => (c: cell, cc: cell.CellContents)).Select(tcc => tcc.cc == null ? null : new Json.Design.TablixCell(tcc.cc.ReportItem, tcc.cc.RowSpan, tcc.cc.ColSpan)
                {
                    AutoMergeMode = tcc.c.AutoMergeMode
                }))).Select(r => new Json.Design.TablixRow(r.row.Height, r.cells)));
        }

        private static Json.Design.TablixHierarchy ConvertHierarchy(PageReportModel.TablixHierarchy hierarchy)
        {
            // Level sizes come first because header level counts are measured against them. Each
            // hierarchy gets its own body index generator, so row leaves and column leaves each
            // count from zero.
            var levelSizes = GetOffsets(hierarchy.TablixMembers).ToArray();
            return new Json.Design.TablixHierarchy(levelSizes, ConvertMembers(hierarchy.TablixMembers, CreateBodyIndexGenerator(), 0, levelSizes));
        }

        private static BodyIndexSelector CreateBodyIndexGenerator()
        {
            // The counter lives in the closure, so one generator numbers leaves across the whole
            // hierarchy. A member without children gets the next index (0, 1, 2, ...), and a
            // member with children gets -1.
            var index = 0;
            return member => member.TablixMembers == null || member.TablixMembers.Count == 0 ? index++ : -1;
        }

        private delegate int BodyIndexSelector(PageReportModel.TablixMember member);

        /// <summary>
        /// A null member list yields an empty sequence. The result is lazy, so body indices are
        /// handed out in the order the sequence is enumerated.
        /// </summary>
        private static IEnumerable<Json.Design.TablixMember> ConvertMembers(IEnumerable<PageReportModel.TablixMember> members, BodyIndexSelector bodyIndex, int startLevel, Length[] levelSizes)
        {
            if (members == null)
                return Enumerable.Empty<Json.Design.TablixMember>();
            return members.Select(member => ConvertMember(member, bodyIndex, startLevel, levelSizes));
        }

        private static Json.Design.TablixMember ConvertMember(PageReportModel.TablixMember member, BodyIndexSelector bodyIndex, int startLevel, Length[] levelSizes)
        {
            var header = ConvertHeader(member.TablixHeader, startLevel, levelSizes);
            // A member with no header occupies no levels, so its children start at the same level.
            var levelCount = header == null ? 0 : header.LevelCount ?? 1;
            // Initializer assignments run in order, so BodyIndex is taken for a member before its
            // Children are converted. This gives pre-order numbering: for a parent of leaves L1
            // and L2 followed by leaf L3, the leaves get 0, 1 and 2, and the parent gets -1.
            var result = new Json.Design.TablixMember()
            {
                Type = "tablixmember",
                Group = ReportConverter.ConvertGrouping(member.Grouping),
                SortExpressions = (member.Sorting ?? Enumerable.Empty<SortBy>()).Select(s => new Json.Design.SortExpression()
                {
                    Direction = s.Direction,
                    Value = s.SortExpression
                }).ToArray(),
                Header = header,
                BodyIndex = bodyIndex(member),
                Children = ConvertMembers(member.TablixMembers, bodyIndex, startLevel + levelCount, levelSizes).ToArray(),
                Visibility = member.Visibility,
                KeepWithGroup = member.KeepWithGroup,
                DataElementName = member.DataElementName,
                DataElementOutput = member.DataElementOutput,
                RepeatOnNewPage = member.RepeatOnNewPage,
                KeepTogether = member.KeepTogether,
            };
            // BodyCount is the number of leaves under the member: a leaf counts 1 and a parent
            // sums its children. For example, a parent of two leaves gets 2, and a parent holding
            // that parent plus one leaf gets 3.
            result.BodyCount = result.Children != null && result.Children.Length > 0 ? result.Children.Select(c => c.BodyCount ?? 1).Sum() : 1;
            return result;
        }

        private static Json.Design.TablixHeader ConvertHeader(PageReportModel.TablixHeader header, int startLevel, Length[] levelSizes)
        {
            // A header without cell contents is dropped, so the member is treated as headerless
            // and spans zero levels.
            if (header == null || header.CellContents == null)
                return null;
            int levelCount = GetHeaderSpans(header, startLevel, levelSizes);
            return new Json.Design.TablixHeader()
            {
                Item = header.CellContents.ReportItem,
                LevelCount = levelCount
            };
        }

        /// <summary>
        /// Counts how many consecutive level sizes, starting at level, are used up by the header
        /// size. With level sizes of 1440 and 720 twips, a 2160-twip header at level 0 subtracts
        /// both and spans 2 levels. A 1440-twip header reaches 0 after one subtraction and spans 1.
        /// </summary>
        private static int GetHeaderSpans(PageReportModel.TablixHeader header, int level, Length[] levelSizes)
        {
            if (header == null)
                return 0;
            int remainder = (int)header.Size.ToTwips();
            // A leftover no larger than the level count plus one twip ends the loop, so remainders
            // from truncating sizes to whole twips don't claim an extra level. A zero-size header
            // spans no levels, and the loop also stops at the last level.
            int length = levelSizes.Length + 1;
            int i = level;
            while (remainder > length && i < levelSizes.Length)
            {
                remainder -= (int)levelSizes[i].ToTwips();
                i++;
            }
            return i - level;
        }

        /// <summary>
        /// Returns the size of each header level. Every distinct cumulative header end marks a
        /// level boundary, and after sorting each boundary minus the previous one is that level's
        /// size. Example: a 1in header with a 0.5in child ends at 1in and 1.5in, and a separate
        /// 1.5in header repeats 1.5in, which the set ignores. The levels are therefore 1in and
        /// 0.5in.
        /// </summary>
        private static IEnumerable<Length> GetOffsets(IEnumerable<PageReportModel.TablixMember> members)
        {
            var lengths = new HashSet<Length>();
            GetOffsets(members, Length.Zero, lengths);
            var offsets = lengths.OrderBy(x => x).ToArray();
            return offsets.Select((l, i) => i > 0 ? l - offsets[i - 1] : l).ToArray();
        }
        /// <summary>
        /// Walks the tree depth-first, adding header sizes along each path. A header of zero twips
        /// adds no boundary and doesn't move the level, so its children are measured from the
        /// parent's position.
        /// </summary>
        private static void GetOffsets(IEnumerable<PageReportModel.TablixMember> members, Length level, HashSet<Length> lengths)
        {
            foreach (var member in members)
            {
                var newLevel = level;
                if (member.TablixHeader != null)
                {
                    var length = member.TablixHeader.Size;
                    if ((int)length.ToTwips() > 0)
                    {
                        newLevel = level + length;
                        lengths.Add(level + length);
                    }
                }
                if (member.TablixMembers.Count > 0)
                    GetOffsets(member.TablixMembers, newLevel, lengths);
            }
        }

        /// <summary>
        /// Rebuilds the model tablix from the JSON form. Each missing JSON setting is replaced with
        /// its model default before the sorting, hierarchies, corner and body are filled.
        /// </summary>
        public static Tablix Convert(GrapeCity.QuaveRen.Rdl.Json.Design.Tablix tablix)
        {
            var result = new Tablix()
            {
                RepeatColumnHeaders = tablix.RepeatColumnHeaders ?? false,
                RepeatRowHeaders = tablix.RepeatRowHeaders ?? false,
                RepeatToFill = tablix.RepeatToFill ?? false,
                GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders ?? 0,
                LayoutDirection = tablix.LayoutDirection ?? ReportDefaults2.LayoutDirection,
                OverflowName = tablix.OverflowName ?? string.Empty,
                FixedWidth = tablix.FixedWidth ?? Length.Empty,
                FixedHeight = tablix.FixedHeight ?? Length.Empty,
                FrozenRows = tablix.FrozenRows ?? 0,
                FrozenColumns = tablix.FrozenColumns ?? 0,
            };

            ReportConverter.ConvertDataRegion(result, tablix);
            ReportConverter.ConvertReportItem(result, tablix);

            result.Sorting.AddRange(ReportConverter.ConvertSorting(tablix.SortExpressions));

            // Members are appended to the hierarchy objects the new tablix already holds.
            ConvertHierarchy(result.TablixRowHierarchy, tablix.RowHierarchy);
            ConvertHierarchy(result.TablixColumnHierarchy, tablix.ColumnHierarchy);
            if(tablix.Corner != null)
            {
                var cor = new TablixCorner();

                // Each row's cells are added as a side effect inside the Select, so they are
                // filled only when TablixCornerRows.AddRange enumerates the sequence. Null JSON
                // cells become corner cells without contents.
                var cornerRows = tablix.Corner.Select(row => (row: row, cornerRow: new TablixCornerRow())).Select(cr => (pair: cr, cells: cr.cornerRow.TablixCornerCell.AddRange(cr.row.Select(c => new TablixCornerCell()
                {
                    CellContents = c != null ? Convert(c.Item, c.RowSpan, c.ColSpan) : null
                })))).Select(cr => cr.pair.cornerRow);

                cor.TablixCornerRows.AddRange(cornerRows);

                result.TablixCorner = cor;
            }

            var columns = tablix.Body.Columns;
            // A missing column list gives no columns. A row without a height gets 0.25in, and its
            // cells are added the same deferred way when TablixRows.AddRange enumerates.
            result.TablixBody.TablixColumns.AddRange(columns?.Select(c => new TablixColumn() { Width = c }) ?? Enumerable.Empty<TablixColumn>());
            result.TablixBody.TablixRows.AddRange(tablix.Body.Rows.Select(row => (row: row, tablixRow: new TablixRow()
            {
                Height = row.Height ?? (Length)"0.25in"
            })).Select(r => (pair: r, cells: r.tablixRow.TablixCells.AddRange(r.row.Cells.Select(c => Convert(c))))).Select(r => r.pair.tablixRow));

            return result;
        }


        private static void ConvertHierarchy(PageReportModel.TablixHierarchy orig, Json.Design.TablixHierarchy hierarchy)
        {
            // Top-level members start at level 0 and share the hierarchy's LevelSizes for
            // rebuilding header sizes.
            orig.TablixMembers.AddRange(hierarchy.Members.Select(m => Convert(m, 0, hierarchy.LevelSizes)));
        }
        /// <summary>
        /// Reverses ConvertMember: missing settings take model defaults, and the header size is
        /// rebuilt from the level sizes. Children start at level plus this member's level count.
        /// BodyIndex and BodyCount are not read.
        /// </summary>
        private static TablixMember Convert(Json.Design.TablixMember member, int level, Length[] levelSizes)
        {
            var levelCount = member.Header == null ? 0 : member.Header.LevelCount ?? 1;
            var result = new TablixMember()
            {
                Grouping = ReportConverter.ConvertGrouping(member.Group),
                Visibility = member.Visibility ?? new Visibility(),
                KeepWithGroup = member.KeepWithGroup ?? ReportDefaults2.KeepWithGroup,
                DataElementName = member.DataElementName ?? string.Empty,
                DataElementOutput = member.DataElementOutput ?? ReportDefaults2.DataElementOutput,
                RepeatOnNewPage = member.RepeatOnNewPage ?? false,
                KeepTogether = member.KeepTogether ?? false,
            };

            // The header size is the sum of levelCount sizes starting at level. With level sizes
            // 1in and 0.5in, a two-level header at level 0 gets 1.5in, a one-level header at level
            // 1 gets 0.5in, and a zero-level header gets zero. Parent links the header back to its
            // member.
            result.TablixHeader = member.Header == null ? null : new TablixHeader()
            {
                Size = levelCount > 1 ? Enumerable.Range(0, levelCount).Select(i => levelSizes[level + i]).Sum() : levelCount == 1 ? levelSizes[level] : Length.Zero,
                CellContents = Convert(member.Header.Item, null, null),
                Parent = result
            };
            result.Sorting.AddRange((member.SortExpressions ?? Enumerable.Empty<Json.Design.SortExpression>()).Select(se => new SortBy()
            {
                Direction = se.Direction ?? ReportDefaults2.SortByDirection,
                SortExpression = se.Value ?? ExpressionInfo.EmptyString
            }).ToArray());

            if (member.Children != null)
                result.TablixMembers.AddRange(member.Children.Select(m => Convert(m, level + levelCount, levelSizes)));

            return result;
        }

        /// <summary>
        /// Wraps a report item in cell contents with both spans defaulting to 1. Item must not be
        /// null, since its Parent is set to the new contents.
        /// </summary>
        private static CellContents Convert(PageReportModel.ReportItem item, int? rowSpan = null, int? colSpan = null)
        {
            var result = new CellContents()
            {
                ReportItem = item,
                RowSpan = rowSpan ?? 1,
                ColSpan = colSpan ?? 1
            };
            result.ReportItem.Parent = result;
            return result;
        }

        /// <summary>
        /// A null JSON cell still yields a body cell, with no contents and the default MergePolicy,
        /// so each row keeps its cell count. A missing AutoMergeMode also falls back to the
        /// default.
        /// </summary>
        private static TablixCell Convert(Json.Design.TablixCell cell)
        {
            return new TablixCell()
            {
                CellContents = cell != null ? Convert(cell.Item, cell.RowSpan, cell.ColSpan) : null,
                AutoMergeMode = cell != null ? cell.AutoMergeMode.GetValueOrDefault()
                                             : default(MergePolicy)
            };
        }
    }
}
