/*
 * Builds page-by-page layouts for a banded list by treating the list as the outermost group and
 * recursing through groups down to detail bands. Each group stacks its visible subgroups, or at
 * the deepest level its visible detail bands, and then attaches its header and footer bands. The
 * repeat-on-new-page, orphan-prevention and print-at-bottom flags decide how header and footer are
 * combined with the body. A single ShiftSlice is created at the top and passed down unchanged, so
 * nested footers printed at the bottom can leave room for the list footer. Keep-together and
 * page-break settings are wrapped around each group and band last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	static class BandedListLayouts
	{
		/// <summary>
		/// Step-back count passed to PreventOrphans whenever a header or footer is kept from being
		/// orphaned.
		/// </summary>
		const int
			VerStack = 5;

		/// <summary>
		/// Produce a list layout from a banded list definition.
		/// </summary>
		public static PageRemainder<PageRemainder<LayoutItem>> BandedListLayout(this RenderContext3 context, IBandedList list)
		{
			// Without groups and without detail bands, the result is an empty canvas sized to the
			// list's bounds.
			var groups = list.Groups;
			bool hasGroups = groups != null && groups.Count != 0;
			if (!hasGroups && (list.Details == null || !list.Details.Any()))
				return EmptyCanvas(context, list);

			// The default slicer is used unless the list footer and the first group's footer both
			// print at the bottom. In that case the shift is the list footer height in twips, so
			// nested bottom footers stop above it. Only groups[0] is checked here.
			var slicer = new ShiftSlice();
			if (list.Footer != null && hasGroups && groups[0].GroupFooter != null)
			{
				var listFooter = list.Footer;
				var groupFooter = groups[0].GroupFooter;
				if (listFooter.PrintAtBottom && groupFooter.PrintAtBottom)
					slicer = new ShiftSlice((int)listFooter.Height.ToTwips(), true);
			}
			// The list is wrapped in an adapter so it goes through the same group path. Passing
			// shifted as false marks this call as the top level.
			return LayoutCombinators.SuppressPageBreaks(
				BandedListGroupLayout(context, new BandedListGroupAdapter(list), list.ConsumeWhiteSpace, slicer, false),
				list.PageBreakAtStart);
		}

		/// <summary>
		/// Produce the layout of a banded list group
		/// </summary>
		static PageRemainder<PageRemainder<LayoutItem>> BandedListGroupLayout(
			RenderContext3 context, IBandedListGroup grp, bool consumeWhiteSpace, ShiftSlice slicer, bool shifted)
		{
			// Subgroups take precedence, so a group that has subgroups never lays out its own
			// Details. Hidden items are filtered out first. Nested calls pass shifted as true.
			var components = grp.SubGroups != null && grp.SubGroups.Count > 0
				? LazyListExtensions.Select(
					LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter(grp.SubGroups, false)),
					(IBandedListGroup tg) => BandedListGroupLayout(context, tg, consumeWhiteSpace, slicer, true))
				: LazyListExtensions.Select(
					LazyListExtensions.ToLazyList(VisibilityFilters.VisibilityFilter(grp.Details, false)),
					(IBand band) => BandedListRowLayout(context, band, consumeWhiteSpace));
			// A header or footer hidden through its toggle is treated as absent.
			var hdr = WithoutToggle(grp.GroupHeader, context);
			var ftr = WithoutToggle(grp.GroupFooter, context);
			// Conflicting band settings only produce a trace warning, and layout continues with
			// them as they are.
			if (hdr != null && hdr.PageBreakAtEnd && hdr.RepeatOnNewPage)
			{
				System.Diagnostics.Trace.TraceWarning("Inconsistent header settings: RepeatOnNewPage cannot be used with PageBreakAtEnd");
			}
			if (ftr != null && ftr.PageBreakAtStart && ftr.RepeatOnNewPage)
			{
				System.Diagnostics.Trace.TraceWarning("Inconsistent footer settings: RepeatOnNewPage cannot be used with PageBreakAtStart");
			}

			PageRemainder<PageRemainder<LayoutItem>> body1 = CanvasLayoutExtensions.VerticalStack(components, null);

			PageRemainder<PageRemainder<LayoutItem>> header = hdr != null ? BandedListRowLayout(context, hdr, consumeWhiteSpace) : null;
			PageRemainder<PageRemainder<LayoutItem>> footer = ftr != null ? BandedListRowLayout(context, ftr, consumeWhiteSpace) : null;

			// Only a non-repeating footer that prints at the bottom is pinned to the end of the
			// page. Nested groups use the shared shift. The top level uses a zero shift with the
			// same Slice flag, because its footer is the list footer itself.
			if (ftr != null && ftr.PrintAtBottom && !ftr.RepeatOnNewPage)
			{
				if (shifted)
					footer = PlaceAtEnd(footer, slicer);
				else
				{
					var outerSlicer = new ShiftSlice(0, slicer.Slice);
					footer = PlaceAtEnd(footer, outerSlicer);
				}
			}

			PageRemainder<PageRemainder<LayoutItem>> body2 = CombineHeaderBodyFooter(header, body1, footer, grp, hdr, ftr, context.GalleyMode);

			// The top-level list is always wrapped in its own vertical stack tagged with the
			// IBandedList. A real group is wrapped only when NewSection is set.
			var alignment = grp as BandedListGroupAdapter;
			object item = alignment != null ? alignment.List : (object)grp;
			PageRemainder<PageRemainder<LayoutItem>> body3 = (!grp.NewSection && alignment == null)
				? body2
				: CanvasLayoutExtensions.VerticalStack(LazyListExtensions.Cons(body2), item);
			var body4 = body3;
			// KeepTogether is skipped in galley mode. When no section size is known, Size.Empty is
			// passed.
			if (grp.KeepTogether && context.GalleyMode == false)
			{
				body4 =
					CanvasLayoutExtensions.KeepTogether(body3, context.SectionSize ?? Size<int>.Empty);
			}
			// For the adapter both flags are false, so the list-level page break is handled in
			// BandedListLayout instead.
			if (grp.PageBreakAtStart)
				body4 = LayoutCombinators.PageBreakBefore(body4);
			if (grp.PageBreakAtEnd)
				body4 = LayoutCombinators.PageBreakAfter(body4);
			return body4;
		}

		static PageRemainder<PageRemainder<LayoutItem>> CombineHeaderBodyFooter(
			PageRemainder<PageRemainder<LayoutItem>> header,
			PageRemainder<PageRemainder<LayoutItem>> body,
			PageRemainder<PageRemainder<LayoutItem>> footer,
			IBandedListGroup g,
			IHeaderBand headerBand,
			IFooterBand footerBand,
			bool galleyMode)
		{
			// With neither header nor footer present, the body is returned unchanged.
			if (header == null && footer == null)
				return body;

			bool repeatingHeader = headerBand != null && headerBand.RepeatOnNewPage;
			bool repeatingFooter = footerBand != null && footerBand.RepeatOnNewPage;
			// When both bands repeat, the footer is first joined to the body with the
			// repeating-footer combinator, and the header then repeats over that result. The
			// footer fills the remaining page space only when it prints at the bottom outside
			// galley mode.
			if (repeatingHeader & repeatingFooter)
			{
				return CombineAll(header,
					CombineHorizontal(body, footer, footerBand.PrintAtBottom && !galleyMode, null),
					null);
			}

			// A non-repeating footer that is allowed to be orphaned is folded into the body here.
			// The header logic then sees a single block, and clearing footer skips the footer step
			// below.
			if (header != null && footer != null && !repeatingFooter && !g.PreventOrphanedFooter)
			{
				body = CanvasLayoutExtensions.VerticalStack(body | LazyListExtensions.Cons(footer), null);
				footer = null;
			}
			// The header is repeated on every page, kept from being orphaned from the body, or
			// simply stacked above it.
			if (header != null)
			{
				body =
					repeatingHeader
						? CombineAll(header, body, null)
						: g.PreventOrphanedHeader
							? PreventOrphans(header, body, VerStack, null)
							: CanvasLayoutExtensions.VerticalStack(header | LazyListExtensions.Cons(body), null);
			}
			// A non-repeating footer reaches this step only when the header is null or
			// PreventOrphanedFooter is set.
			if (footer != null)
			{
				body =
					repeatingFooter
						? CombineHorizontal(body, footer, footerBand.PrintAtBottom && !galleyMode, null)
						: g.PreventOrphanedFooter == false
							? CanvasLayoutExtensions.VerticalStack(body | LazyListExtensions.Cons(footer), null)
							: PreventOrphans(body, footer, VerStack, null);
			}
			return body;
		}

		/// <summary>
		/// Items that are not toggle receivers are returned as they are. Hidden toggle receivers
		/// become null, which callers treat as no band.
		/// </summary>
		static T WithoutToggle<T>(T item, RenderContext3 context) where T : class
		{
			var toggle = item as IToggleReceiver;
			if (toggle != null && toggle.Hidden)
				return default(T);
			return item;
		}

		/// <summary>
		/// Lays out no child items, using only the item's own bounds.
		/// </summary>
		public static PageRemainder<PageRemainder<LayoutItem>> EmptyCanvas(RenderContext3 context, IReportItem item)
		{
			var bounds = ReportItemExtensions2.GetBounds(item);
			return CanvasLayouts.Canvas(Enumerable.Empty<IReportItem>(), context, item,
				bounds.Width, bounds.Height, true, true, false);
		}

		static PageRemainder<PageRemainder<LayoutItem>> BandedListRowLayout(RenderContext3 context, IBand band, bool consumeWhiteSpace)
		{
			// A null band yields a null layout, which the group code reads as a missing header or
			// footer.
			if (band == null)
				return null;
			PageRemainder<PageRemainder<LayoutItem>> layout = CanvasLayouts.Canvas((IReportItemContainer)band, context,
				ReportItemExtensions2.ToLayoutUnits(band.Width), ReportItemExtensions2.ToLayoutUnits(band.Height),
				band.CanShrink, band.CanGrow, consumeWhiteSpace);
			if (band.KeepTogether && !context.GalleyMode)
				layout = CanvasLayoutExtensions.KeepTogether(layout, context.SectionSize ?? Size<int>.Empty);
			if (band.PageBreakAtStart)
				layout = LayoutCombinators.PageBreakBefore(layout);
			// A break after the band is skipped when context.IsFpl is set.
			if (band.PageBreakAtEnd && !context.IsFpl)
				layout = LayoutCombinators.PageBreakAfter(layout);
			return layout;
		}

		/// <summary>
		/// A null result becomes an empty layout, so Chop always receives exactly two entries.
		/// </summary>
		static PageRemainder<LayoutItem> GetLayoutBodyOrEmpty(LayoutResult2<PageRemainder<LayoutItem>> result)
		{
			return result == null ? LayoutCombinators.Empty<LayoutItem>(EmptyBox.Instance) : result.Body;
		}

		/// <summary>
		/// A split slice continues with its tail. A finished slice is replaced by a zero-width
		/// empty box of the same height, so its vertical space is kept.
		/// </summary>
		static LazyList<PageRemainder<LayoutItem>> SelectSliceLayouts(LazyList<LayoutResult2<LayoutItem>> slices)
		{
			return LazyListExtensions.Select(slices, slice => slice.IsSplit
				? slice.Tail
				: new PageRemainder<LayoutItem>(b => ResultFactory.Complete<EmptyBox>(0, EmptyBox.New(0, slice.Body.Height))));
		}

		static PageRemainder<PageRemainder<CompositeBox>> CombineAll(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, object item)
		{
			return CombineAll(first, second, (w, h, items) => new CompositeBox(Direction.Vertical, item, w, h, LazyListExtensions.AsEnumerable(items)));
		}

		/// <summary>
		/// On each page, Repeat hands over the page height and the current remainders of both
		/// layouts. These are chopped together and passed to combine, which builds the page's box
		/// at that height.
		/// </summary>
		static PageRemainder<PageRemainder<T>> CombineAll<T>(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, Func<int, int, LazyList<LayoutItem>, T> combine)
		{
			return LayoutCombinators.Repeat<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>, PageRemainder<T>>(first, second,
				(height, r1, r2) => LayoutCombinators.Chop<LayoutItem, T>(
					LazyListExtensions.ToLazyList(new[] { r1, r2 }.Select(GetLayoutBodyOrEmpty)),
					SelectSliceLayouts,
					(width, list2) => combine(width, height, LazyListExtensions.Select(list2, lr => lr.Body))),
				false, 0);
		}

		static PageRemainder<PageRemainder<CompositeBox>> CombineHorizontal(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, bool takeAllSpace, object item)
		{
			return CombineHorizontal(first, second, takeAllSpace, (w, h, items) => new CompositeBox(Direction.Vertical, item, w, h, items));
		}

		/// <summary>
		/// After chopping, any height not used by the two parts is inserted as an empty box at
		/// index 1, between body and footer, which pushes the footer down. For example, a height of
		/// 1000 with a body of 600 and a footer of 100 inserts a 300-high filler.
		/// </summary>
		static PageRemainder<PageRemainder<T2>> CombineHorizontal<T2>(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, bool takeAllSpace, Func<int, int, IEnumerable<LayoutItem>, T2> combine)
		{
			return LayoutCombinators.RepeatFooter<PageRemainder<LayoutItem>, PageRemainder<LayoutItem>, PageRemainder<T2>>(first, second,
				(height, r1, r2) => LayoutCombinators.Chop<LayoutItem, T2>(
					LazyListExtensions.ToLazyList(new[] { r1, r2 }.Select(GetLayoutBodyOrEmpty)),
					SelectSliceLayouts,
					(width, list2) =>
					{
						IList<LayoutItem> items = LazyListExtensions.ToList(LazyListExtensions.Select(list2, lr => lr.Body));
						int used = items.Sum(lr => lr.Height);
						if (height > used)
							items.Insert(1, EmptyBox.New(width, height - used));
						return combine(width, height, items);
					}),
				takeAllSpace);
		}

		static PageRemainder<PageRemainder<CompositeBox>> PreventOrphans(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, int preventOrphanStepback, object item)
		{
			return PreventOrphans(first, second, preventOrphanStepback, (w, h, items) => new CompositeBox(Direction.Vertical, item, w, h, LazyListExtensions.AsEnumerable(items)));
		}

		/// <summary>
		/// Works like CombineAll but goes through LayoutCombinators.PreventOrphans with the given
		/// step-back.
		/// </summary>
		static PageRemainder<PageRemainder<T>> PreventOrphans<T>(PageRemainder<PageRemainder<LayoutItem>> first, PageRemainder<PageRemainder<LayoutItem>> second, int preventOrphanStepback, Func<int, int, LazyList<LayoutItem>, T> combine)
		{
			return LayoutCombinators.PreventOrphans<PageRemainder<LayoutItem>, PageRemainder<T>>(first, second, preventOrphanStepback,
				(height, r1, r2) => LayoutCombinators.Chop<LayoutItem, T>(
					LazyListExtensions.ToLazyList(new[] { r1, r2 }.Select(GetLayoutBodyOrEmpty)),
					SelectSliceLayouts,
					(width, list2) => combine(width, height, LazyListExtensions.Select(list2, lr => lr.Body))));
		}

		/// <summary>
		/// Wraps the footer in a box whose height is shift plus the footer height. The box holds a
		/// spacer of shift minus Shift, followed by the footer, which leaves Shift of free space
		/// below. For example, with shift 500, Shift 300 and a footer of 200: the spacer is 200,
		/// the box is 700, and the footer ends 300 above the box bottom. The last selector passes
		/// the layout through unchanged.
		/// </summary>
		static PageRemainder<PageRemainder<LayoutItem>> PlaceAtEnd<T2>(PageRemainder<PageRemainder<T2>> layout, ShiftSlice slice)
			where T2 : LayoutItem
		{
			int totalSlice = slice.Shift;
			return LayoutCombinators.PlaceAtEnd<PageRemainder<T2>, PageRemainder<LayoutItem>>(layout, slice.Slice,
				(shift, l) => LayoutCombinators.Select<CompositeBox, T2>(l, f => new CompositeBox(Direction.Vertical,
					f.Width, shift + f.Height, new LayoutItem[] { EmptyBox.New(f.Width, shift - totalSlice), f })),
				l => LayoutCombinators.Select<LayoutItem, T2>(l, f => f));
		}

		/// <summary>
		/// Presents an IBandedList as a group: header, footer, groups, details and the orphan flags
		/// come from the list. Page breaks, Hidden, KeepTogether and NewSection are all false,
		/// names are empty, and no data element is output.
		/// </summary>
		sealed class BandedListGroupAdapter : IBandedListGroup, ISectionRegion
		{
			readonly IBandedList list;

			public BandedListGroupAdapter(IBandedList list)
			{
				this.list = list;
			}

			public IBandedList List
			{
				get { return list; }
			}

			public string Name
			{
				get { return string.Empty; }
			}

			public IHeaderBand GroupHeader
			{
				get { return list.Header; }
			}

			public IFooterBand GroupFooter
			{
				get { return list.Footer; }
			}

			public bool PageBreakAtStart
			{
				get { return false; }
			}

			public bool PageBreakAtEnd
			{
				get { return false; }
			}

			public bool Hidden
			{
				get { return false; }
			}

			public bool KeepTogether
			{
				get { return false; }
			}

			public bool PreventOrphanedHeader
			{
				get { return list.PreventOrphanedHeader; }
			}

			public bool PreventOrphanedFooter
			{
				get { return list.PreventOrphanedFooter; }
			}

			public IItemCollection<IBandedListGroup> SubGroups
			{
				get { return list.Groups; }
			}

			public IItemCollection<IBand> Details
			{
				get { return list.Details; }
			}

			public string DataCollectionName
			{
				get { return ""; }
			}

			public string DataElementName
			{
				get { return ""; }
			}

			public DataElementOutput DataElementOutput
			{
				get { return DataElementOutput.NoOutput; }
			}

			public bool NewSection
			{
				get { return false; }
			}
		}
	}
}
