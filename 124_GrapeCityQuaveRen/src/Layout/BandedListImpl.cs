/*
 * Builds a lazy layout for a banded list by treating the list itself as the outermost group, then
 * recursing through nested groups down to detail bands. Each group's body (visible sub-groups or
 * visible details) is stacked vertically, then combined with its header and footer according to
 * the repeat-on-new-page, print-at-bottom and orphan-prevention settings. A Slicer is passed down
 * the recursion to every bottom-anchored footer. Page breaks and keep-together are applied per
 * band and per group. A list with no groups and no details becomes an empty canvas sized to its
 * bounds.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Collections;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

#nullable enable
namespace GrapeCity.QuaveRen.Layout
{
    internal static class BandedListImpl
    {
        /// <summary>
        /// Defines the default amount of space in twips to rewind a layout when a page break might create an orphaned header-only page.
        /// </summary>
        private const int PreventOrphanStepback = 5;

        /// <summary>
        /// Entry point for a whole list. It returns an empty canvas when there is nothing to lay
        /// out, picks a Slicer, lays the list out as a top-level group (shifted false), and finally
        /// passes the list's PageBreakAtStart to SuppressPageBreaks.
        /// </summary>
        public static LFunc<LFunc<IFragment>> BandedListLayout(this LayoutScope context, IBandedList list)
        {
            if (list.Groups == null || !list.Groups.Any())
            {
                // A null Details yields a null Any result, and the ?? turns that into true, so
                // null and empty details both count as empty here.
                if (!list.Details?.Any() ?? true)
                {
                    return EmptyCanvas(context, list);
                }
            }
            var slicer = new Slicer();
            // Only the first group's footer is checked. A non-default Slicer is built only when
            // that footer and the list footer both print at bottom, using the list footer's height
            // in twips.
            if (list.Footer != null && list.Groups?.Count > 0 && list.Groups[0].GroupFooter != null)
            {
                var hf = list.Footer;
                var gf = list.Groups[0].GroupFooter!;
                if (hf.PrintAtBottom && gf.PrintAtBottom)
                    slicer = new Slicer((int)hf.Height.ToTwips(), true);
            }
            return LayoutBandedListGroup(context, new BandedListGroupAdapter(list), list.ConsumeWhiteSpace, slicer, false)
                .SuppressPageBreaks(list.PageBreakAtStart);
        }

        /// <summary>
        /// Presents the list itself as a group, so one recursive routine can handle the list and
        /// its groups alike. The list header and footer become the group header and footer, and the
        /// list's groups become sub-groups. Page breaks, hiding and keep-together are fixed off
        /// here because the caller handles the list's own page break separately. The switch in
        /// LayoutBandedListGroup recognises this type and stacks the result with the list as its
        /// item.
        /// </summary>
        private sealed class BandedListGroupAdapter : IBandedListGroup, ISectionRegion
        {
            private readonly IBandedList _list;

            public BandedListGroupAdapter(IBandedList list)
            {
                _list = list;
            }

            public IBandedList List => _list;

            public string Name => string.Empty;

            public IHeaderBand GroupHeader => _list.Header;

            public IFooterBand GroupFooter => _list.Footer;

            public bool PageBreakAtStart => false;
            public bool PageBreakAtEnd => false;

            public PageBreakLocation PageBreak => PageBreakLocation.None;

            public EndSection EndSection => QuaveRen.Layout.EndSection.None;

            public bool Hidden => false;

            public bool KeepTogether => false;

            public bool PreventOrphanedHeader => _list.PreventOrphanedHeader;
            public bool PreventOrphanedFooter => _list.PreventOrphanedFooter;

            public IItemCollection<IBandedListGroup> SubGroups => _list.Groups;
            public IItemCollection<IBand> Details => _list.Details;
            
            public string DataCollectionName => "";
            public string DataElementName => "";
            public DataElementOutput DataElementOutput => DataElementOutput.NoOutput;

            public bool NewSection => false;
        }

        /// <summary>
        /// The page break and end-section settings come from the first group only and are applied
        /// once to the whole sequence; a null sequence gets no break. Every group here is nested,
        /// so it is laid out with shifted set to true.
        /// </summary>
        private static LazyList<LFunc<LFunc<IFragment>>> LayoutBandedListGroups(LayoutScope context,
            LazyList<IBandedListGroup> groups, bool consumeWhiteSpace, Slicer slicer)
        {
            var g = groups != null ? LazyList.FirstOrDefault(groups) : null;
            var pb = g != null ? g.PageBreak : PageBreakLocation.None;
            var eg = g != null ? g.EndSection : EndSection.None;
            return LazyList.Select(groups, tg => LayoutBandedListGroup(context, tg, consumeWhiteSpace, slicer, true))
                .ApplyPageBreak(pb, eg);
        }

        /// <summary>
        /// Same scheme as for groups: the first detail band decides the page break applied to the
        /// sequence. No Slicer is needed because details have no footers.
        /// </summary>
        private static LazyList<LFunc<LFunc<IFragment>>> LayoutDetails(LayoutScope context,
            LazyList<IBand> details, bool consumeWhiteSpace)
        {
            var d = details != null ? LazyList.FirstOrDefault(details) : null;
            var pb = d != null ? d.PageBreak : PageBreakLocation.None;
            var ed = d != null ? d.EndSection : EndSection.None;
            return LazyList.Select(details, band => LayoutBand(context, band, consumeWhiteSpace))
                .ApplyPageBreak(pb, ed);
        }

        /// <summary>
        /// Lays out one group recursively. If the group has sub-groups, its body is built from them
        /// and its details are ignored. Hidden header and footer bands are dropped before they are
        /// wrapped around the body.
        /// </summary>
        private static LFunc<LFunc<IFragment>> LayoutBandedListGroup(LayoutScope context, IBandedListGroup grp,
            bool consumeWhiteSpace, Slicer slicer, bool shifted)
        {
            var body = grp.SubGroups?.Count > 0
                ? LayoutBandedListGroups(context, grp.SubGroups.VisibilityFilter(false).ToLazyList(), consumeWhiteSpace, slicer)
                : LayoutDetails(context, grp.Details.VisibilityFilter(false).ToLazyList(), consumeWhiteSpace);
            var header = VisibilityFilter(grp.GroupHeader, context);
            var footer = VisibilityFilter(grp.GroupFooter, context);
            var res = body.VerticalStack();
            var headerLayout = header != null
                ? LayoutBand(context, header, consumeWhiteSpace)?.ApplyPageBreak(context, header)
                : null;
            var footerLayout = footer != null
                ? LayoutBand(context, footer, consumeWhiteSpace)?.ApplyPageBreak(context, footer)
                : null;
            // Only footers that print at bottom and are not repeated are pinned with
            // PlaceAtBottom. Repeated footers get their bottom placement from
            // RepeatFooterVertically in Group.
            if (footer != null && footer.PrintAtBottom && !footer.RepeatOnNewPage)
            {
                if (shifted)
                    footerLayout = PlaceAtBottom(footerLayout!, slicer);
                else
                {
                    //if first group don't use slicer shift because header hasn't printed yet;
                    slicer = new Slicer(0, slicer.Slice);
                    footerLayout = PlaceAtBottom(footerLayout!, slicer);
                }
            }
            // Group must run before the switch and keep-together, so that header, body and footer
            // are wrapped and kept together as one unit.
            res = Group(headerLayout, res, footerLayout, grp, header, footer, context.GalleyMode);
            // The adapter is stacked with the list as its item. Any other group is wrapped only
            // when NewSection is true, because the second case catches every group whose
            // NewSection is false.
            switch (grp)
            {
                case BandedListGroupAdapter _:
                    res = LazyList.Cons(res).VerticalStack(((BandedListGroupAdapter) grp).List);
                    break;
                case IBandedListGroup _ when !grp.NewSection:
                    break;
                default:
                    res = LazyList.Cons(res).VerticalStack(grp);
                    break;
            }
            // Keep-together is skipped in galley mode. When the section size is unknown,
            // Size<int>.Empty is passed instead.
            if (grp.KeepTogether && !context.GalleyMode)
            {
                res = res.KeepTogether(context.SectionSize ?? Size<int>.Empty);
            }
            return res;
        }

        /// <summary>
        /// Combines header, body and footer. The checks run in order of precedence: both repeated,
        /// then the footer merged into the body, then the header, then the footer. When both bands
        /// repeat, the early return ignores the orphan flags. Print-at-bottom for a repeated footer
        /// is switched off in galley mode.
        /// </summary>
        private static LFunc<LFunc<IFragment>> Group(LFunc<LFunc<IFragment>>? header, LFunc<LFunc<IFragment>> body,
            LFunc<LFunc<IFragment>>? footer, IBandedListGroup g, IHeaderBand? headerBand, IFooterBand? footerBand,
            bool galleyMode)
        {
            if (header == null && footer == null) return body;
            var repeatHeaderVertically = headerBand is { RepeatOnNewPage: true };
            var repeatFooterVertically = footerBand is { RepeatOnNewPage: true };
            if (repeatHeaderVertically && repeatFooterVertically)
            {
                return RepeatHeaderVertically(header!,
                    RepeatFooterVertically(body, footer!, footerBand!.PrintAtBottom && !galleyMode, null), null);
            }
            // Once the footer is part of the body, a repeated or orphan-protected header is
            // applied to the body and footer together.
            if (header != null && footer != null &&
                !(footerBand is {RepeatOnNewPage: true}) && !g.PreventOrphanedFooter) // "Repeat on new page" should override "prevent orphaned section"
            {
                // Footer is neither repeated nor kept from being orphaned. Merge with the body
                body = (body | LazyList.Cons(footer)).VerticalStack();
                footer = null;
            }
            if (header != null)
            {
                // Header precedence: repeat on new page, then orphan prevention with the default
                // stepback, then a plain vertical stack.
                body = repeatHeaderVertically ? RepeatHeaderVertically(header, body, null) 
                    : g.PreventOrphanedHeader ? PreventOrphans(header, body, PreventOrphanStepback, null) // "Repeat on new page" should override "prevent orphaned section"
                    : (header | LazyList.Cons(body)).VerticalStack();
            }
            if (footer != null)
            {
                body = repeatFooterVertically ? RepeatFooterVertically(body, footer, footerBand!.PrintAtBottom && !galleyMode, null) 
                    : g.PreventOrphanedFooter ? PreventOrphans(body, footer, PreventOrphanStepback, null) 
                    : (body | LazyList.Cons(footer)).VerticalStack();
            }
            return body;
        }

        /// <summary>
        /// Only items that are IToggleReceiver with Hidden set are dropped; any other item passes
        /// through unchanged.
        /// </summary>
        private static T? VisibilityFilter<T>(T? item, LayoutScope context) where T : class
        {
            if (item is IToggleReceiver tr && tr.Hidden)
                return null;
            return item;
        }

        /// <summary>
        /// Builds a canvas with no child items, sized to the item's bounds, so an empty list still
        /// takes up its designed space.
        /// </summary>
        public static LFunc<LFunc<IFragment>> EmptyCanvas(LayoutScope context, IReportItem item)
        {
            var size = item.GetBounds();
            return ReportCanvasLayout.Canvas(Enumerable.Empty<IReportItem>(), context, item, size.Width, size.Height);
        }

        /// <summary>
        /// Start or StartAndEnd adds a break before the band; End or StartAndEnd adds one after it.
        /// For example, StartAndEnd gives both breaks normally but only the break before during FPL
        /// rendering.
        /// </summary>
        private static LFunc<LFunc<IFragment>> ApplyPageBreak(this LFunc<LFunc<IFragment>> layout,
            LayoutScope context, IBand band)
        {
            if (band.PageBreak == PageBreakLocation.Start || band.PageBreak == PageBreakLocation.StartAndEnd)
                layout = layout.PageBreakBefore(EndSection.PageBreak);
            if (band.PageBreak == PageBreakLocation.End || band.PageBreak == PageBreakLocation.StartAndEnd)
                if (!context.IsFpl) // ignore page breaks at end during FPL rendering
                    layout = layout.PageBreakAfter(EndSection.PageBreak);
            return layout;
        }

        /// <summary>
        /// A null band gives a null layout, which callers carry with ?. operators. The band is cast
        /// to IReportItemContainer so its own items become the canvas content.
        /// </summary>
        private static LFunc<LFunc<IFragment>>? LayoutBand(LayoutScope context, IBand band, bool consumeWhiteSpace)
        {
            if (band == null) return null;
            var layout = ReportCanvasLayout.Canvas((IReportItemContainer)band, context, band.Width.ToLayoutUnits(),
                band.Height.ToLayoutUnits(), band.CanShrink, band.CanGrow, consumeWhiteSpace);
            if (band.KeepTogether && !context.GalleyMode)
            {
                layout = layout.KeepTogether(context.SectionSize ?? Size<int>.Empty);
            }
            return layout;
        }

        private static LFunc<LFunc<StackFragment>> RepeatHeaderVertically(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, object? item)
                => RepeatHeaderVertically(first, second,
                    (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items.AsEnumerable()));

        /// <summary>
        /// L.Repeat gets a combiner that chops the two results. A null result is replaced by an
        /// empty layout. A slice that was split continues with its tail. A finished slice continues
        /// as a zero-width empty fragment with the same height, which keeps later positions
        /// aligned.
        /// </summary>
        private static LFunc<LFunc<TR>> RepeatHeaderVertically<TR>(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, System.Func<int, int, LazyList<IFragment>, TR> combine)
                => L.Repeat(
                    first, second,
                    (height, r1, r2) => L.Chop(
                        new[] { r1, r2 }.Select(r => r != null ? r.Body : L.Empty(EmptyFragment.Instance)).ToLazyList(),
                        slices => slices.Select(slice => slice.IsSplit ? slice.Tail : _ => LResult.Complete(0, EmptyFragment.New(0, slice.Body.Height))
                        ),
                        (width, list2) => combine(width, height, list2.Select(lr => lr.Body))
                    ), false, 0, true);

        private static LFunc<LFunc<StackFragment>> RepeatFooterVertically(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, bool takeAllSpace, object? item)
                => RepeatFooterVertically(first, second, takeAllSpace,
                    (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items));

        /// <summary>
        /// Uses the same chop scheme as RepeatHeaderVertically, but pads the output, and passes
        /// takeAllSpace through to L.RepeatFooter.
        /// </summary>
        private static LFunc<LFunc<TR>> RepeatFooterVertically<TR>(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, bool takeAllSpace, System.Func<int, int, IEnumerable<IFragment>, TR> combine)
                => L.RepeatFooter(
                    first, second,
                    (height, r1, r2) => L.Chop(
                        new[] { r1, r2 }.Select(r => r != null ? r.Body : L.Empty(EmptyFragment.Instance)).ToLazyList(),
                        slices => slices.Select(slice => slice.IsSplit ? slice.Tail : _ => LResult.Complete(0, EmptyFragment.New(0, slice.Body.Height))
                        ),
                        (width, list2) =>
                        {
                            var l = list2.Select(lr => lr.Body).ToList();
                            var l1 = l.Sum(lr => lr.Height);
                            // Pads between body and footer when there is space left. For example,
                            // height 1000 with fragments 300 and 200 gives l1 = 500, so a 500-high
                            // empty fragment is inserted at index 1 and the footer moves to the
                            // bottom.
                            if (height > l1)
#pragma warning disable CA1859 // LazyList<IFragment>.Insert returns new immutable LazyList, IList<IFragment>.Insert mutates in place and also type cast fails.
                                l.Insert(1, EmptyFragment.New(width, height - l1));
#pragma warning restore CA1859
                            return combine(width, height, l);
                        }), takeAllSpace);

        private static LFunc<LFunc<StackFragment>> PreventOrphans(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, int preventOrphanStepback, object? item)
                => PreventOrphans(first, second, preventOrphanStepback,
                    (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items.AsEnumerable()));

        /// <summary>
        /// Uses the same chop-and-stack combiner as the repeat helpers, with the stepback handed to
        /// L.PreventOrphans. Group uses it both for header plus body and for body plus footer.
        /// </summary>
        private static LFunc<LFunc<TR>> PreventOrphans<TR>(LFunc<LFunc<IFragment>> first,
            LFunc<LFunc<IFragment>> second, int preventOrphanStepback, System.Func<int, int, LazyList<IFragment>, TR> combine)
                => L.PreventOrphans(
                    first, second, preventOrphanStepback, (height, r1, r2) => L.Chop(
                        new[] {r1, r2}.Select(r =>
                            r != null ? r.Body : L.Empty(EmptyFragment.Instance)).ToLazyList(),
                        slices => slices.Select(slice => slice.IsSplit ? slice.Tail : _ =>
                            LResult.Complete(0, EmptyFragment.New(0, slice.Body.Height))
                        ),
                        (width, list2) => combine(width, height, list2.Select(lr => lr.Body))));
        
        /// <summary>
        /// Pins a footer to the end of the available space. The spacer above the fragment is the
        /// placement shift minus the slicer's Shift, while the stack is declared shift plus the
        /// fragment's height. For example, shift 2000, Shift 300 and a fragment of height 400 give
        /// a 1700-high spacer inside a stack declared 2400 high. The second lambda only casts the
        /// fragments to IFragment.
        /// </summary>
        private static LFunc<LFunc<IFragment>> PlaceAtBottom<TI>(LFunc<LFunc<TI>> layout, Slicer slice) where TI : IFragment
        {
            var totalSlice = slice.Shift;
            return layout.PlaceAtEnd(slice.Slice,
                (shift, l) =>
                    l.Select(f => new StackFragment(Direction.Vertical, f.Width, shift + f.Height, new IFragment[]
                    {EmptyFragment.New(f.Width, shift - totalSlice), f}))
                , l => l.Select(f => (IFragment) f));
        }
    }
}
#nullable restore
