/*
 * Expands a cloned tablix with toggle totals, and builds data-engine region definitions for banded
 * lists. GetTablixWithToggleTotals keeps one clone per original tablix in the ReportStore. On that
 * clone, the column hierarchy is walked first and then the row hierarchy. A grouped member with a
 * toggle, whose siblings share its visibility, gets a cloned subtree with inverted Hidden inserted
 * after it, and the body rows or columns under that subtree are duplicated. BandedList.Build turns
 * a custom report item's CustomData into a DataDef.Tablix whose row members come recursively from
 * its data groupings, registering toggles and sorts on the context along the way.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text.RegularExpressions;

using DataDef = GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
    public static partial class ReportBuilder
    {
        /// <summary>
        /// Adjust the clone body to add total
        /// </summary>
        /// <param name="body">TableixBody of clone object that has been cloned for header and detail region</param>
        /// <param name="bounds">Range that needs to be cloned, start is the start index that need to cloned, end is the index of last tablixMember </param>
        private static void CloneBodyForRowTotal(this TablixBody body, Range<int> bounds)
        {
            // Copies go directly after the range, in source order. For bounds 2..3, copies of rows
            // 2 and 3 land at 4 and 5, and the old row 4 moves to 6. Source index i always stays
            // below insertIndex, so reading body.TablixRows[i] is unaffected by the inserts.
            var insertIndex = bounds.End + 1;
            for (var i = bounds.Start; i <= bounds.End; i++)
            {
                var sourceRow = body.TablixRows[i];
                var newRow = new TablixRow { Height = sourceRow.Height };
                // Each new cell is given the source cell's CellContents value; no new contents
                // object is built here.
                newRow.TablixCells.AddRange(sourceRow.TablixCells.Select(cell => new TablixCell { CellContents = cell.CellContents }));
                body.TablixRows.Insert(insertIndex, newRow);
                insertIndex++;
            }
        }

        /// <summary>
        /// Leaf members of all top-level members, concatenated in hierarchy order.
        /// </summary>
        private static IEnumerable<TablixMember> IndexMembers(this TablixHierarchy hierarchy) =>
            hierarchy.TablixMembers.SelectMany(c => c.IndexMember());

        /// <summary>
        /// Yields the leaf members of the hierarchy depth-first, in order. The flat order
        /// lines up with the body rows or columns that the leaf members map to.
        /// </summary>
        private static IEnumerable<TablixMember> IndexMember(this TablixMember member)
        {
            // A leaf yields itself. A non-leaf yields only its descendants' leaves, because the
            // loop below runs over nothing for a leaf.
            if (!member.TablixMembers.Any())
                yield return member;
            foreach (var child in member.TablixMembers.SelectMany(c => c.IndexMember()))
                yield return child;
        }

        /// <summary>
        /// 添加toggle total
        /// </summary>
        /// <param name="member">member that has toggle and its index in parent level</param>
        /// <param name="parentMembers">parent members</param>
        /// <param name="indexedMembers">indexed members</param>
        /// <param name="level">depth of member</param>
        private static Range<int> AddToggleTotal(this TablixMember member, IList<TablixMember> parentMembers, IList<TablixMember> indexedMembers, int level)
        {
            // range collects the first and last cloned members reported by CloneSubTree. cloneRoot
            // only holds the cloned children until they are moved into parentMembers.
            var range = new Range<TablixMember>();
            var cloneRoot = new TablixMember();
            // clone the subtree
            CloneSubTree(member, cloneRoot, range, level, true);
            // Clones follow the member among its siblings. A member at index 1 gets its clones at
            // 2, 3, and so on, in clone order.
            var indexStart = parentMembers.IndexOf(member) + 1;
            foreach (var child in cloneRoot.TablixMembers)
            {
                // Hidden is the negation of the member's Hidden under the same ToggleItem. The
                // clone shows when the original is hidden and hides when it is shown.
                child.Visibility = new Visibility
                {
                    Hidden = member.Visibility.Hidden.Not(),
                    ToggleItem = member.Visibility.ToggleItem
                };
                parentMembers.Insert(indexStart, child);
                indexStart++;
            }
            // With a single recorded member, the range starts and ends at that member.
            if (range.End == null)
                range.End = range.Start;
            // Positions in the flat leaf list correspond to body rows or columns, and they become
            // the bounds of the body cloning.
            return new Range<int>
            {
                Start = indexedMembers.IndexOf(range.Start),
                End = indexedMembers.IndexOf(range.End),
            };
        }

        /// <summary>
        /// 添加toggle total 用于member
        /// </summary>
        /// <param name="member">当前member</param>
        /// <param name="parentMembers">上级member容器</param>
        /// <param name="indexedMembers">索引列表</param>
        /// <param name="body">内容</param>
        /// <param name="isColumn">member是否是column</param>
        /// <param name="level">深度</param>
        private static void AddToggleTotalForMember(TablixMember member, IList<TablixMember> parentMembers,
            IList<TablixMember> indexedMembers, TablixBody body, bool isColumn, int level, Report report)
        {
            // The member must be grouped and have a non-empty ToggleItem. Every other sibling's
            // Visibility must equal the member's Visibility; with no other siblings, All is true.
            if (member.Grouping != null && member.Visibility != null
                && !string.IsNullOrEmpty(member.Visibility.ToggleItem) && parentMembers.Where(e => e != member).All(e => e.Visibility == member.Visibility))
            {
                if (isColumn)
                    body.CloneBodyForColumnTotal(member.AddToggleTotal(parentMembers, indexedMembers, level), report);
                else
                    body.CloneBodyForRowTotal(member.AddToggleTotal(parentMembers, indexedMembers, level));
            }
            // Snapshot, because AddToggleTotal inserts clones into member.TablixMembers. Those
            // inserted clones are not visited by this loop.
            foreach (var it in member.TablixMembers.ToArray())
            {
                AddToggleTotalForMember(it, member.TablixMembers, indexedMembers, body, isColumn, level + 1, report);
            }
        }

        /// <summary>
        /// 添加toggle total
        /// </summary>
        /// <param name="originalTablix">原始的Tablix</param>
        internal static PageReportModel.Tablix AddToggleTotals(PageReportModel.Tablix originalTablix, Report report)
        {
            // Warning: it will clone a big tablix, need set the cache
            var clone = ReportComponentCloner.Clone(originalTablix, report);
            // Columns are processed before rows on the same body. Row copies made later therefore
            // include the cells added for column totals.
            AddToggleTotals(clone.TablixColumnHierarchy, clone.TablixBody, true, report);
            AddToggleTotals(clone.TablixRowHierarchy, clone.TablixBody, false, report);
            return clone;
        }

        private static void AddToggleTotals(TablixHierarchy tablixHierarchy, TablixBody tablixBody, bool isColumn, Report report)
        {
            // The leaf list is taken once, before any clone is inserted into this hierarchy.
            var indexedMembers = IndexMembers(tablixHierarchy).ToList();
            // Snapshot, so top-level clones inserted during the walk are not processed again.
            foreach (var it in tablixHierarchy.TablixMembers.ToArray())
            {
                AddToggleTotalForMember(it, tablixHierarchy.TablixMembers, indexedMembers, tablixBody, isColumn, 0, report);
            }
        }

        /// <summary>
        /// 返回 tablix with toggle
        /// </summary>
        /// <param name="reportStore">report data 缓存</param>
        /// <param name="tx">需要生成的 tablix</param>
        internal static PageReportModel.Tablix GetTablixWithToggleTotals(ReportStore reportStore, PageReportModel.Tablix tx, Report report)
        {
            // Repeated calls with the same tablix and store return the same already-expanded clone
            // instead of expanding again.
            if (reportStore.TablixClones.TryGetValue(tx, out var clone))
                return clone;

            // Only reached on a cache miss, so the Add below never meets an existing key for tx.
            clone = AddToggleTotals(tx, report);
            reportStore.TablixClones.Add(tx, clone);
            return clone;
        }

        private static class BandedList
        {
            public static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions.Region Build(Context parent, PageReportModel.CustomReportItem item, bool topLevel)
            {
                // A null CustomData yields no region. A CustomData of any other type also falls
                // through to the null return at the end.
                switch (item.CustomData)
                {
                    case null:
                        return null;
                    case GrapeCity.QuaveRen.PageReportModel.CustomData def:
                        var ctx = parent.MakeChildContext(item);
                        // Without a DataSetName, the data set inherited from the parent context is
                        // kept.
                        ctx.CurrentDataSet = def.DataSetName ?? ctx.CurrentDataSet;

                        var bl = BandedListLoader.FromCustomReportItem(item);
                        // Toggles and sorts of the item's report items are registered before the
                        // header and footer bands resolve their toggles.
                        ctx.RegisterToggleAndSort(item.ReportItems);
                        if (bl.Header != null)
                            ctx.ResolveToggle(bl.Header);
                        if (bl.Footer != null)
                            ctx.ResolveToggle(bl.Footer);

                        // Fields from the item, its custom properties and its report items, with
                        // duplicates removed by Uniq.
                        var fields =
                            Fields(item)
                            .Concat(CustomPropsFields(item.CustomProperties))
                            .Concat(Fields(item.ReportItems))
                            .Uniq();

                        // Each grouping is built in its own child context. Members yields exactly
                        // one member per grouping.
                        var members = def.DataRowGroupings
                            .SelectMany(g => Members(ctx.MakeChildContext(g.Grouping), g, bl), (g, m) => m)
                            .ToArray();

                        var content = new DataDef.Content(fields, Regions(ctx, GetScopeItems(item.ReportItems), false, true));

                        // One DataDef.TablixRow per data row. Each cell's fields come from its
                        // report items plus the Name and Value of each of its DataValues.
                        var body = def.DataRows.Select(row => new DataDef.TablixRow(row.DataCells.Select(cell => new DataDef.Content(
                            fields: Fields(cell.ReportItems)
                                .Concat(cell.DataValues.SelectMany(
                                    it => Fields(it.Name).Concat(Fields(it.Value)),
                                    (it, f) => f))
                                .Uniq(),
                            regions:
                            Regions(ctx, GetScopeItems(cell.ReportItems), false, true)))));

                        // The column member list is empty; the grouping members form the row side.
                        var res = new DataDef.Tablix(
                            item.Name,
                            Filters(def.Filters),
                            new DataDef.TablixMember[] { },
                            members,
                            content,
                            body,
                            null);

                        // Only a top-level build requests the data set; a nested build returns its
                        // region without a request.
                        if (topLevel)
                        {
                            ctx.RequestDataSet(res, def.DataSetName, item);
                        }
                        return res;
                }
                return null;
            }

            private static IEnumerable<DataDef.TablixMember> Members(Context ctx, DataGrouping def, GrapeCity.QuaveRen.PageReportModel.BandedList bl)
            {
                // A static grouping contributes no group, and a null grouping is replaced by an
                // empty Grouping; it is matched below by a null name.
                var g = def.Static ? null : Group(def.Grouping ?? new Grouping());
                var s = Sort(def.Sorting);
                // The banded-list group whose name equals the grouping's name. With a null
                // Grouping, it is compared against null.
                var l = bl.Groups.FirstOrDefault(x => x.Name == def.Grouping?.Name);

                var scopedItems = GetScopeItems(def.ReportItems).ToList();
                ctx.RegisterToggleAndSort(scopedItems);

                // With no matching group, the Details band is used. Otherwise the group's Header
                // and Footer are used, skipping any that are null.
                var bands = l == null ? new Band[] { bl.Details } : new Band[] { l.Header, l.Footer }.Where(x => x != null).ToArray();
                foreach (var band in bands)
                    ctx.ResolveToggle(band);

                // The member's fields include the visibility fields of the chosen bands, so their
                // toggle expressions get data.
                var content = new DataDef.Content(
                    fields: GroupFields(def.Grouping)
                        .Concat(Fields(def.Visibility))
                        .Concat(CustomPropsFields(def.CustomProperties))
                        .Concat(Fields(def.ReportItems))
                        .Concat(bands.SelectMany(x => Fields(x.Visibility)))
                        .Uniq(),
                    regions:
                        Regions(ctx, scopedItems, false, true).ToArray());

                // Nested groupings recurse with a child context per grouping, forming the member's
                // children.
                var children = def.DataGroupings
                    .SelectMany(
                        child => Members(ctx.MakeChildContext(child.Grouping), child, bl),
                        (child, m) => m)
                    .ToArray();

                var cell = new DataDef.TablixMember(g, s, content, children);

                // A one-element sequence, so the caller's SelectMany maps each grouping to a
                // single member.
                return new[] { cell };
            }
        }
    }
}
