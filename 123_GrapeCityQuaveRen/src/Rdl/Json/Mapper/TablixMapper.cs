/*
 * Converts tablix data regions in both directions between the page report object model and the
 * JSON design model. Going to the design model, the header sizes of a hierarchy's members are
 * turned into a list of level sizes, and each header records how many levels it spans instead of
 * its size. Going back, each header size is rebuilt by adding up the level sizes it spans. The
 * same level bookkeeping is used both ways: a member's children start at its own level plus its
 * header's level count. Corner, body and member settings are copied field by field, and missing
 * design values are replaced with defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;
using Design = GrapeCity.QuaveRen.Rdl.Json.Design;

namespace GrapeCity.QuaveRen.Rdl.Json.Mapper
{
    internal static class TablixMapper
    {
        /// <summary>
        /// Builds the design tablix from the model, then lets MapHelper copy the shared data region
        /// and report item settings onto it.
        /// </summary>
        public static Design.Tablix Convert(PageReportModel.Tablix tablix)
        {
            Design.TablixCell[][] corner = null;
            if (tablix.TablixCorner != null)
            {
                // Each corner row becomes an array of cells, and a cell with no contents stays
                // null so the other cells keep their positions.
                corner = tablix.TablixCorner.TablixCornerRows
                    .Select(row => new {row, cells = row.TablixCornerCell.Select(
                        c => new {c, cell = c.CellContents})
                        .Select(a => a.cell == null ? null : new Design.TablixCell(a.cell.ReportItem, a.cell.RowSpan, a.cell.ColSpan))})
                    .Select(a => a.cells.ToArray())
                    .ToArray();
            }

            var ret = new Design.Tablix(
                ConvertHierarchy(tablix.TablixRowHierarchy),
                ConvertHierarchy(tablix.TablixColumnHierarchy),
                corner, ConvertBody(tablix.TablixBody))
            {
                RepeatColumnHeaders = tablix.RepeatColumnHeaders,
                RepeatRowHeaders = tablix.RepeatRowHeaders,
                GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders,
                LayoutDirection = tablix.LayoutDirection,
                OverflowName = tablix.OverflowName,
                FixedWidth = tablix.FixedWidth.IsValid ? tablix.FixedWidth : (PageReportModel.Length?)null,
                FixedHeight = tablix.FixedHeight.IsValid ? tablix.FixedHeight : (PageReportModel.Length?)null,
                SortExpressions = MapHelper.ConvertSorting(tablix.Sorting),
                FrozenRows = tablix.FrozenRows,
                FrozenColumns = tablix.FrozenColumns,
                RepeatToFill = tablix.RepeatToFill
            };
            MapHelper.ConvertDataRegion(ret, tablix);
            MapHelper.ConvertReportItem(ret, tablix);
            return ret;
        }

        /// <summary>
        /// Body columns keep only their widths, and rows keep their heights; a cell with no
        /// contents becomes null, otherwise it carries its item, spans and AutoMergeMode.
        /// </summary>
        private static Design.TablixBody ConvertBody(PageReportModel.TablixBody body)
        {
            return new Design.TablixBody(body.TablixColumns.Select(col => col.Width),
                body.TablixRows.Select(row => new {row, cells = row.TablixCells.Select(c => new {c, cc = c.CellContents})
                        .Select(a => a.cc == null
                            ? null
                            : new Design.TablixCell(a.cc.ReportItem, a.cc.RowSpan, a.cc.ColSpan)
                                {AutoMergeMode = a.c.AutoMergeMode
                            })})
                    .Select(a => new Design.TablixRow(a.row.Height, a.cells)));
        }

        /// <summary>
        /// The level sizes are computed once from the whole hierarchy and shared by every member
        /// conversion, and one index counter is created for the whole hierarchy.
        /// </summary>
        private static Design.TablixHierarchy ConvertHierarchy(PageReportModel.TablixHierarchy hierarchy)
        {
            var levelSizes = CollectLevelSizes(hierarchy.TablixMembers).ToArray();
            return new Design.TablixHierarchy(levelSizes, ConvertMembers(hierarchy.TablixMembers, MakeIndexFn(), 0, levelSizes));
        }

        /// <summary>
        /// Returns a closure over its own counter: each leaf member (no child members) gets the
        /// next index 0, 1, 2… in the order members are converted, and any member with children
        /// gets -1.
        /// </summary>
        private static IndexFn MakeIndexFn()
        {
            var index = 0;
            return (PageReportModel.TablixMember m) =>
                m.TablixMembers == null || m.TablixMembers.Count == 0 ? index++ : -1;
        }

        /// <summary>
        /// A null member list gives an empty sequence instead of failing.
        /// </summary>
        private static IEnumerable<Design.TablixMember> ConvertMembers(IEnumerable<PageReportModel.TablixMember> members,
            IndexFn bodyIndex, int startLevel, PageReportModel.Length[] levelSizes)
        {
            return members?.Select(m => ConvertMember(m, bodyIndex, startLevel, levelSizes)) ??
                   Enumerable.Empty<Design.TablixMember>();
        }

        /// <summary>
        /// startLevel is the level where this member's header begins, which is needed to work out
        /// how many levels the header spans.
        /// </summary>
        private static Design.TablixMember ConvertMember(PageReportModel.TablixMember member,
            IndexFn bodyIndex, int startLevel, PageReportModel.Length[] levelSizes)
        {
            var header = ConvertHeader(member.TablixHeader, startLevel, levelSizes);
            // A member without a header takes up no levels, so its children start at the same
            // level.
            var levelCount = header == null ? 0 : header.LevelCount ?? 1;
            // BodyIndex is evaluated before Children, so a parent is counted before its
            // descendants and leaves are numbered in document order.
            var ret = new Design.TablixMember
            {
                Type = "tablixmember",
                Group = MapHelper.ConvertGrouping(member.Grouping),
                SortExpressions = (member.Sorting ?? Enumerable.Empty<PageReportModel.SortBy>()).Select(
                    s => new Design.SortExpression {Direction = s.Direction, Value = s.SortExpression}).ToArray(),
                Header = header,
                BodyIndex = bodyIndex(member),
                Children = ConvertMembers(member.TablixMembers, bodyIndex, startLevel + levelCount, levelSizes).ToArray(),
                Visibility = member.Visibility,
                KeepWithGroup = member.KeepWithGroup,
                DataElementName = member.DataElementName,
                DataElementOutput = member.DataElementOutput,
                RepeatOnNewPage = member.RepeatOnNewPage,
                KeepTogether = member.KeepTogether
            };
            // BodyCount is the number of leaf body rows or columns under the member: for example,
            // children with counts 2 and 1 give 3, and a leaf gives 1.
            ret.BodyCount =
                ret.Children?.Length > 0 ? ret.Children.Sum(c => c.BodyCount ?? 1) : 1;
            return ret;
        }

        /// <summary>
        /// A header with no cell contents is dropped completely, so a member like that ends up with
        /// no design header and spans zero levels.
        /// </summary>
        private static Design.TablixHeader ConvertHeader(PageReportModel.TablixHeader header, int startLevel,
            PageReportModel.Length[] levelSizes)
        {
            if (header == null || header.CellContents == null)
            {
                return null;
            }

            var levelCount = CalculateLevelCount(header, startLevel, levelSizes);
            return new Design.TablixHeader
            {
                Item = header.CellContents.ReportItem,
                LevelCount = levelCount,
            };
        }

        /// <summary>
        /// Counts how many consecutive levels, starting at startLevel, the header size covers by
        /// subtracting one level size at a time.
        /// </summary>
        private static int CalculateLevelCount(PageReportModel.TablixHeader header, int startLevel,
            PageReportModel.Length[] levelSizes)
        {
            if (header == null)
            {
                return 0;
            }

            var totalSize = (int)header.Size.ToTwips();
            // The loop carries on only while more than levelSizes.Length + 1 twips remain, so a
            // leftover of a few twips does not count as another level.
            var maxSize = levelSizes.Length + 1;
            int i;
            // Example with levels [1440, 720] twips: a 2160-twip header at level 0 becomes 720 and
            // then 0, giving 2 levels; a 1440-twip header gives 1; a zero-size header gives 0. The
            // loop also stops once it runs out of levels.
            for (i = startLevel; totalSize > maxSize && i < levelSizes.Length; totalSize -=
                (int)levelSizes[i].ToTwips(), i++)
            {
            }

            return i - startLevel;
        }

        /// <summary>
        /// Turns the cumulative header boundaries into per-level widths.
        /// </summary>
        private static IEnumerable<PageReportModel.Length> CollectLevelSizes(
            IEnumerable<PageReportModel.TablixMember> tablixMembers)
        {
            var cellBoundaries = new HashSet<PageReportModel.Length>();
            CollectCellBoundaries(tablixMembers, PageReportModel.Length.Zero, cellBoundaries);
            // For example, nested headers of 1in then 0.5in, next to a single 1.5in header, give
            // the boundaries {1in, 1.5in} and so the level sizes [1in, 0.5in]; the 1.5in header
            // then spans 2 levels.
            var offsets = cellBoundaries.OrderBy(length => length).ToArray();
            return offsets.Select((o, i) => i > 0 ? o - offsets[i - 1] : o).ToArray();
        }

        /// <summary>
        /// Walks the members depth first, adding the end offset of each header to the set; the
        /// HashSet merges equal boundaries coming from different branches.
        /// </summary>
        private static void CollectCellBoundaries(IEnumerable<PageReportModel.TablixMember> tablixMembers,
            PageReportModel.Length offset, HashSet<PageReportModel.Length> lengths)
        {
            foreach (var member in tablixMembers)
            {
                var currentOffset = offset;
                if (member.TablixHeader != null)
                {
                    var size = member.TablixHeader.Size;
                    // A header that rounds to zero twips adds no boundary and does not move the
                    // offset for its children.
                    if ((int)size.ToTwips() > 0)
                    {
                        currentOffset = offset + size;
                        lengths.Add(offset + size);
                    }
                }

                if (member.TablixMembers.Count > 0)
                {
                    CollectCellBoundaries(member.TablixMembers, currentOffset, lengths);
                }
            }
        }

        /// <summary>
        /// Rebuilds the model tablix from the design, using defaults wherever a design value is
        /// null.
        /// </summary>
        public static PageReportModel.Tablix Convert(Design.Tablix tablix)
        {
            var ret = new PageReportModel.Tablix
            {
                RepeatColumnHeaders = tablix.RepeatColumnHeaders ?? false,
                RepeatRowHeaders = tablix.RepeatRowHeaders ?? false,
                RepeatToFill = tablix.RepeatToFill ?? false,
                GroupsBeforeRowHeaders = tablix.GroupsBeforeRowHeaders ?? 0,
                LayoutDirection = tablix.LayoutDirection ?? Defaults.LayoutDirection,
                OverflowName = tablix.OverflowName ?? string.Empty,
                FixedWidth = tablix.FixedWidth ?? PageReportModel.Length.Empty,
                FixedHeight = tablix.FixedHeight ?? PageReportModel.Length.Empty,
                FrozenRows = tablix.FrozenRows ?? 0,
                FrozenColumns = tablix.FrozenColumns ?? 0
            };
            MapHelper.ConvertDataRegion(ret, tablix);
            MapHelper.ConvertReportItem(ret, tablix);
            // Sorting is added after the initializer because it is a collection on the model
            // object rather than a settable value.
            ret.Sorting.AddRange(MapHelper.ConvertSorting(tablix.SortExpressions));
            FillHierarchy(ret.TablixRowHierarchy, tablix.RowHierarchy);
            FillHierarchy(ret.TablixColumnHierarchy, tablix.ColumnHierarchy);
            if (tablix.Corner != null)
            {
                var corner = new PageReportModel.TablixCorner();
                // The cells of each corner row are added as a side effect while the anonymous
                // objects are created, so every row gets its cells when AddRange below enumerates
                // the sequence; a null design cell becomes a corner cell with null contents.
                var rowItems = tablix.Corner.Select(row => new {row, cornerRow = new PageReportModel.TablixCornerRow()})
                    .Select(a => new {a, cornerCells = a.cornerRow.TablixCornerCell.AddRange(
                        a.row.Select(cell => new {cell, contents = cell == null ? null : new PageReportModel.CellContents
                        {
                            RowSpan = cell.RowSpan ?? 1,
                            ColSpan = cell.ColSpan ?? 1,
                            ReportItem = cell.Item
                        }}).Select(e => new PageReportModel.TablixCornerCell {CellContents = e.contents}))})
                    .Select(a => a.a.cornerRow);
                corner.TablixCornerRows.AddRange(rowItems);
                ret.TablixCorner = corner;
            }

            // A missing column list gives a body with no columns.
            ret.TablixBody.TablixColumns.AddRange(tablix.Body.Columns?.Select(
                col => new PageReportModel.TablixColumn {Width = col}) ?? Enumerable.Empty<PageReportModel.TablixColumn>());
            // A row with no height gets 0.25in, and its cells are filled in the same side-effect
            // way as the corner rows.
            ret.TablixBody.TablixRows.AddRange(tablix.Body.Rows
                .Select(row => new {row, tablixRow = new PageReportModel.TablixRow {Height = row.Height ?? (PageReportModel.Length)"0.25in"}})
                .Select(a => new {a, tablixCells = a.tablixRow.TablixCells.AddRange(
                    a.row.Cells.Select(cell => ConvertCell(cell)))})
                .Select(a => a.a.tablixRow));
            return ret;
        }

        /// <summary>
        /// Top-level members start at level 0, and the hierarchy's level sizes are used to rebuild
        /// each header size.
        /// </summary>
        private static void FillHierarchy(PageReportModel.TablixHierarchy target, Design.TablixHierarchy hierarchy)
        {
            target.TablixMembers.AddRange(hierarchy.Members.Select(
                m => ConvertMember(m, 0, hierarchy.LevelSizes)));
        }

        /// <summary>
        /// This reverses the header conversion: a header that spans levelCount levels starting at
        /// level gets the sum of those level sizes.
        /// </summary>
        private static PageReportModel.TablixMember ConvertMember(Design.TablixMember member, int level,
            PageReportModel.Length[] levelSizes)
        {
            var levelCount = member.Header == null ? 0 : member.Header.LevelCount ?? 1;
            // For example, with level sizes [1in, 0.5in], a header at level 0 with LevelCount 2
            // gets 1.5in, and one with LevelCount 1 gets 1in; an explicit LevelCount of 0 gives a
            // zero size. BodyIndex and BodyCount are not read here.
            var ret = new PageReportModel.TablixMember()
            {
                Grouping = MapHelper.ConvertGrouping(member.Group),

                TablixHeader = member.Header == null
                    ? null
                    : new PageReportModel.TablixHeader()
                    {
                        Size = levelCount > 1
                            ? Enumerable.Range(0, levelCount).Select(i => levelSizes[level + i]).Sum()
                            : levelCount == 1 ? levelSizes[level] : PageReportModel.Length.Zero,
                        CellContents = new PageReportModel.CellContents()
                        {
                            ReportItem = member.Header.Item
                        }
                    },
                Visibility = member.Visibility ?? new PageReportModel.Visibility(),
                KeepWithGroup = member.KeepWithGroup ?? Defaults.KeepWithGroup,
                DataElementName = member.DataElementName ?? string.Empty,
                DataElementOutput = member.DataElementOutput ?? Defaults.DataElementOutput,
                RepeatOnNewPage = member.RepeatOnNewPage ?? false,
                KeepTogether = member.KeepTogether ?? false
            };

            // A sort entry with no direction or value gets the default direction or an empty
            // expression.
            ret.Sorting.AddRange((member.SortExpressions ?? Enumerable.Empty<Design.SortExpression>()).Select(
                s => new PageReportModel.SortBy {Direction = s.Direction ?? Defaults.SortByDirection, SortExpression = s.Value ?? ExpressionInfo.EmptyString}).ToArray());

            // Children start after the levels spanned by this member's header, the same rule the
            // forward conversion uses.
            if (member.Children != null)
            {
                ret.TablixMembers.AddRange(
                    member.Children.Select(child => ConvertMember(child, level + levelCount, levelSizes)));
            }
            return ret;
        }

        /// <summary>
        /// A null design cell still produces a model cell, with no contents and the default
        /// AutoMergeMode; spans default to 1.
        /// </summary>
        private static PageReportModel.TablixCell ConvertCell(Design.TablixCell cell)
        {
            return new PageReportModel.TablixCell
            {
                CellContents = cell == null ? null : new PageReportModel.CellContents
                {
                    ReportItem = cell.Item,
                    RowSpan = cell.RowSpan ?? 1,
                    ColSpan = cell.ColSpan ?? 1
                },
                AutoMergeMode = cell?.AutoMergeMode ?? default
            };
        }

        /// <summary>
        /// Signature of the per-hierarchy leaf index counter built by MakeIndexFn.
        /// </summary>
        private delegate int IndexFn(PageReportModel.TablixMember member);
    }
}
