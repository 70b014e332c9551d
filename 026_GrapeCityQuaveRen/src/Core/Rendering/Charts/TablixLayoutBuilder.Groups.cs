namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System.Collections.Generic;
    using System.Linq;
    using ITablixMember = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix.ITablixMember;
    using PageBreakLocation = GrapeCity.QuaveRen.Extensibility.Rendering.Components.PageBreakLocation;
    using RowsLayout = PageRemainder<GridElement<PageRemainder<LayoutItem>>>;

    internal sealed partial class TablixLayoutBuilder
    {
        /// <summary>
        /// Lays out the visible sibling row members group by group (BreakIntoAdjacentGroups): a run of
        /// plain members gives one layout each; a collection with its adjacent header and footer members
        /// gives one group layout (the header and footer kept together, repeated and kept from being
        /// orphaned as the members ask). In the main group of a RepeatToFill tablix the group's parts
        /// are kept on the result (RepeatToFillGroup) and the page rest is filled with blank rows
        /// (FillGroupSpace), unless the footer prints at the bottom. Written from LayoutRowMembers, its
        /// caller, and the helpers of this class that only it uses.
        /// </summary>
        private IEnumerable<LazyList<RowsLayout>> LayoutMemberGroups(IEnumerable<ITablixMember> rowMembers, bool isMainGroup)
        {
            foreach (var group in BreakIntoAdjacentGroups(VisibilityFilters.VisibilityFilter<ITablixMember>(rowMembers, false)))
            {
                if (group.Members != null)
                {
                    var list = LazyListExtensions.Where(
                        LazyListExtensions.Select(
                            LazyListExtensions.Where(LazyListExtensions.ToLazyList(group.Members), m => m != null),
                            m => LayoutRowMember(m, false, false)),
                        x => x != null);
                    if (!LazyListExtensions.IsEmpty(list))
                        yield return list;
                    continue;
                }

                var member = group.Collection;
                var body = LayoutRowMember(member, false, false);
                RowsLayout header = null;
                RowsLayout footer = null;
                // The footer is printed at the bottom only on fixed pages.
                var options = new GrapeCity.QuaveRen.Layout.GroupOptions
                {
                    ParallelismDegree = 0,
                    PreventOrphanStepback = 5,
                    PrintFooterAtBottom = context.IsFpl && HasFooterAtBottom(member)
                };
                if (group.Header != null && group.Header.Count > 0)
                {
                    options.RepeatHeader = group.RepeatHeader;
                    options.PreventOrphanedHeader = member.PageBreak != PageBreakLocation.Start && member.PageBreak != PageBreakLocation.StartAndEnd;
                    header = ApplyKeepTogether(StackMembers(group.Header));
                }
                if (group.Footer != null && group.Footer.Count > 0)
                {
                    options.RepeatFooter = group.RepeatFooter;
                    options.PreventOrphanedFooter = member.PageBreak != PageBreakLocation.End && member.PageBreak != PageBreakLocation.StartAndEnd;
                    footer = ApplyKeepTogether(StackMembers(group.Footer));
                }

                var keepParts = repeatToFill && isMainGroup;
                if (header != null || body != null || footer != null)
                    body = LayoutCombinators.Group<GridElement<PageRemainder<LayoutItem>>>(
                        header, body, footer, ReplicateRows(member), options,
                        (size, hr, br, fr) => GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>(
                            size,
                            LazyListExtensions.ConsOrNil(hr) | LazyListExtensions.ConsOrNil(br) | LazyListExtensions.ConsOrNil(fr),
                            keepParts ? new RepeatToFillGroup(hr, br, fr) : null));

                if (keepParts && !options.PrintFooterAtBottom && body != null)
                    body = FillGroupSpace(body, header, footer, options, member);

                if (body != null)
                    yield return LazyListExtensions.Cons(body);
            }
        }

        private RowsLayout StackMembers(IEnumerable<ITablixMember> members)
        {
            return LayoutCombinators.Stack<GridElement<PageRemainder<LayoutItem>>, GridElement<PageRemainder<LayoutItem>>>(
                LazyListExtensions.Select(LazyListExtensions.ToLazyList(members), m => LayoutRowMember(m, false, false)),
                GridLayoutHelper.MakeCol<PageRemainder<LayoutItem>>);
        }
    }
}
