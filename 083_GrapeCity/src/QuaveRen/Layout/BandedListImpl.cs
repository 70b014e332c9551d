/*
 * Builds the lazy layout for a banded list: a list with neither groups nor details becomes an
 * empty canvas, and any other list is wrapped as one top-level group and laid out recursively.
 * Each group stacks its visible subgroups vertically, or its visible detail bands when it has no
 * subgroups, then joins that body to its header and footer according to the repeat,
 * print-at-bottom and orphan settings. Bands become canvases, and page-break and keep-together
 * flags wrap the resulting layout functions. The repeat and orphan helpers join the two partial
 * results of a page the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Enumerable = System.Linq.Enumerable;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class BandedListImpl
	{
		/// <summary>
		/// Step-back count passed to the PreventOrphans combinator for both orphaned headers and
		/// orphaned footers.
		/// </summary>
		private const int PreventOrphanStepback = 5;

		#region Layout

		public static LFunc<LFunc<IFragment>> BandedListLayout(this LayoutScope context, IBandedList list)
		{
			// Null and empty collections count alike here, so a list with no groups and no detail
			// bands is drawn as a blank area of its own bounds.
			if ((list.Groups == null || list.Groups.Count == 0)
				&& (list.Details == null || !Enumerable.Any(list.Details)))
			{
				return EmptyCanvas(context, list);
			}

			// Runtime BandedList is equivalent to a single group.
			// Use the same group layout code, but don't repeat resulting fragments (don't apply Repeating layout) because it is not required
			var res = LayoutBandedListGroup(context, new BandedListGroupAdapter(list), list.ConsumeWhiteSpace);
			return res.SuppressPageBreaks(((IPageRegion)list).PageBreakAtStart);
		}

		/// <summary>
		/// Presents the list itself as a group. The list header and footer act as the group header
		/// and footer, and the list groups act as subgroups. Page breaks, hiding and keep-together
		/// are fixed off here, so the group code adds none of its own for the list.
		/// </summary>
		private class BandedListGroupAdapter : IBandedListGroup, ISectionRegion
		{
			private readonly IBandedList _list;
			public BandedListGroupAdapter(IBandedList list) { _list = list; }

			public IBandedList List => _list;
			public string Name => string.Empty;
			public IHeaderBand GroupHeader => _list.Header;
			public IFooterBand GroupFooter => _list.Footer;

			public bool PageBreakAtStart => false;
			public bool PageBreakAtEnd => false;
			public bool Hidden => false;
			public bool KeepTogether => false;
			public bool PreventOrphanedHeader => _list.PreventOrphanedHeader;
			public bool PreventOrphanedFooter => _list.PreventOrphanedFooter;

			public IItemCollection<IBandedListGroup> SubGroups => _list.Groups;
			public IItemCollection<IBand> Details => _list.Details;

			// ISectionRegion implementation:
			public string DataCollectionName => "";
			public string DataElementName => "";
			public DataElementOutput DataElementOutput => DataElementOutput.Output;
			public bool NewSection => false;
		}

		/// <summary>
		/// Recursive: each visible subgroup is laid out by this same method, and the recursion
		/// stops at groups whose detail bands are laid out directly.
		/// </summary>
		private static LFunc<LFunc<IFragment>> LayoutBandedListGroup(LayoutScope context, IBandedListGroup grp, bool consumeWhiteSpace)
		{
			// Subgroups take precedence, and detail bands are used only when SubGroups is null or
			// empty.
			var subgroups = grp.SubGroups != null && grp.SubGroups.Count > 0
				? grp.SubGroups.VisibilityFilter().ToLazyList()
					.Select(tg => LayoutBandedListGroup(context, tg, consumeWhiteSpace))
				: grp.Details.VisibilityFilter().ToLazyList()
					.Select(band => LayoutBand(context, band, consumeWhiteSpace));
			var header = VisibilityFilter(grp.GroupHeader, context);
			var footer = VisibilityFilter(grp.GroupFooter, context);
			// These only trace a warning and layout continues; in Group, RepeatOnNewPage is
			// checked first for the header and for the footer.
			if (header != null && header.PageBreakAtEnd && header.RepeatOnNewPage)
				DiagContext.Layout.TraceWarning("Inconsistent header settings: RepeatOnNewPage cannot be used with PageBreakAtEnd");
			if (footer != null && footer.PageBreakAtStart && footer.RepeatOnNewPage)
				DiagContext.Layout.TraceWarning("Inconsistent footer settings: RepeatOnNewPage cannot be used with PageBreakAtStart");

			var body = subgroups.VerticalStack();
			var headerl = header != null ? LayoutBand(context, header, consumeWhiteSpace) : null;
			var footerl = footer != null ? LayoutBand(context, footer, consumeWhiteSpace) : null;
			// Only a non-repeating footer is moved to the bottom here; a repeating footer gets
			// bottom placement through the takeAllSpace flag in Group, outside galley mode.
			if (footer != null && footer.PrintAtBottom && !footer.RepeatOnNewPage)
				footerl = PlaceAtBottom(footerl);
			body = Group(headerl, body, footerl, grp, header, footer, context.GalleyMode);
			// The stack built below is tagged with the underlying list for the top-level adapter
			// and with the group itself otherwise.
			object item = (grp as BandedListGroupAdapter)?.List ?? (object)grp;
			// The adapter returns false for NewSection, so the type test is what gives the
			// top-level list its own wrapping stack.
			body = ((ISectionRegion)grp).NewSection || grp is BandedListGroupAdapter
				? LazyList.Cons(body).VerticalStack(item)
				: body;
			// Keep-together is skipped in galley mode and is bounded by the section size, or by an
			// empty size when none is set.
			if (grp.KeepTogether && !context.GalleyMode)
				body = body.KeepTogether(context.SectionSize ?? Size<int>.Empty);
			if (grp.PageBreakAtStart)
				body = body.PageBreakBefore();
			if (grp.PageBreakAtEnd)
				body = body.PageBreakAfter();
			return body;
		}

		/// <summary>
		/// Example: the header repeats, the footer does not, and PreventOrphanedFooter is false.
		/// The footer is appended to the body, footer is cleared, and the header is then repeated
		/// over body plus footer.
		/// </summary>
		private static LFunc<LFunc<IFragment>> Group(LFunc<LFunc<IFragment>> header, LFunc<LFunc<IFragment>> body, LFunc<LFunc<IFragment>> footer, IBandedListGroup g, IHeaderBand headerBand, IFooterBand footerBand, bool galleyMode)
		{
			if (header == null && footer == null)
				return body;
			bool repHeader = headerBand != null && headerBand.RepeatOnNewPage;
			bool repFooter = footerBand != null && footerBand.RepeatOnNewPage;
			if (repHeader)
			{
				// When both repeat, the footer is repeated around the body first and the header
				// around that, and the method returns early. A repeating header alone falls
				// through to the steps below.
				if (repFooter)
					return RepeatHeaderVertically(header, RepeatFooterVertically(body, footer, footerBand.PrintAtBottom && !galleyMode), null);
			}
			// move the body and the footer them together to the next page if the footer is not repeating
			if (header != null && footer != null && !repFooter && !g.PreventOrphanedFooter)
			{
				// Merging the footer into the body makes it move to the next page together with
				// the end of the body.
				body = (body | LazyList.Cons(footer)).VerticalStack();
				footer = null;
			}
			// The header is handled in this order: repeat first, then orphan prevention, then a
			// plain stack.
			if (header != null)
				body = repHeader ? RepeatHeaderVertically(header, body, null)
					: g.PreventOrphanedHeader ? PreventOrphans(header, body, PreventOrphanStepback, null)
					: (header | LazyList.Cons(body)).VerticalStack();
			if (footer != null)
				body = repFooter ? RepeatFooterVertically(body, footer, footerBand.PrintAtBottom && !galleyMode, null)
					: g.PreventOrphanedFooter ? PreventOrphans(body, footer, PreventOrphanStepback, null)
					: (body | LazyList.Cons(footer)).VerticalStack();
			return body;
		}

		private static T VisibilityFilter<T>(T item, LayoutScope context) where T : class
		{
			// Only items implementing IToggleReceiver can be hidden; any other item, and null, is
			// returned unchanged.
			var collection = item as IToggleReceiver;
			if (collection != null && collection.Hidden)
				return null;
			return item;
		}
		/// <summary>
		/// Lays out no child items in a canvas the size of the item's bounds.
		/// </summary>
		public static LFunc<LFunc<IFragment>> EmptyCanvas(LayoutScope context, IReportItem item) =>
			ReportCanvasLayout.Canvas(Enumerable.Empty<IReportItem>(), context,
				item, item.GetBounds().Width, item.GetBounds().Height, true, true, false);

		private static LFunc<LFunc<IFragment>> LayoutBand(LayoutScope context, IBand band, bool consumeWhiteSpace)
		{
			// A null band gives a null layout, which Group treats as a missing header or footer.
			if (band == null)
				return null;
			// It is a band (implementation of sections) - not a separate canvas! Only
			// canvas doesn't have header/footer.
			var body = ReportCanvasLayout.Canvas(band, context, ((IReportItem)band).Width.ToLayoutUnits(),
				((IReportItem)band).Height.ToLayoutUnits(), band.CanShrink, band.CanGrow, consumeWhiteSpace);
			if (band.KeepTogether && !context.GalleyMode)
				body = body.KeepTogether(context.SectionSize ?? Size<int>.Empty);
			if (band.PageBreakAtStart)
				body = body.PageBreakBefore();
			// A page break after the band is not added when the context is in FPL mode.
			if (band.PageBreakAtEnd && !context.IsFpl)
				body = body.PageBreakAfter();
			return body;
		}

		private static LFunc<LFunc<StackFragment>> RepeatHeaderVertically(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, object item)
		{
			// Fixes the result to a vertical StackFragment tagged with item.
			return RepeatHeaderVertically<StackFragment>(first, second, (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items.AsEnumerable()));
		}
		private static LFunc<LFunc<TR>> RepeatHeaderVertically<TR>(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, Func<int, int, LazyList<IFragment>, TR> combine)
		{
			// Either part result may be null and is replaced by an empty layout. A split slice
			// contributes its tail, and an unsplit slice becomes a zero-width empty fragment of
			// the same height, so the vertical space is kept.
			return first.Repeat(second, (height, r1, r2) =>
			{
				IResult<LFunc<IFragment>>[] results = { r1, r2 };
				var b1 = results.Select(r => r != null ? r.Body : L.Empty<IFragment>(EmptyFragment.Instance)).ToLazyList();
				// will simply combine vertically if possible
				return b1.Chop(slices => slices.Select(slice =>
						slice.IsSplit ? slice.Tail :
						new LFunc<IFragment>(_ => LResult.Complete<EmptyFragment>(0,
							EmptyFragment.New(0, slice.Body.Height)))),
					(width, list2) => combine.Invoke(width, height, list2.Select(lr => lr.Body)));
			});
		}

		private static LFunc<LFunc<StackFragment>> RepeatFooterVertically(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, bool takeAllSpace, object item = null)
		{
			return RepeatFooterVertically<StackFragment>(first, second, takeAllSpace, (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items));
		}
		private static LFunc<LFunc<TR>> RepeatFooterVertically<TR>(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, bool takeAllSpace, Func<int, int, IEnumerable<IFragment>, TR> combine)
		{
			return first.RepeatFooter(second, (height, r1, r2) =>
			{
				IResult<LFunc<IFragment>>[] results = { r1, r2 };
				var b1 = results.Select(r => r != null ? r.Body : L.Empty<IFragment>(EmptyFragment.Instance)).ToLazyList();
				// will simply combine vertically if possible
				return b1.Chop(slices => slices.Select(slice =>
						slice.IsSplit ? slice.Tail :
						new LFunc<IFragment>(_ => LResult.Complete<EmptyFragment>(0,
							EmptyFragment.New(0, slice.Body.Height)))),
					(width, list2) =>
					{
						var combineResult = list2.Select(lr => lr.Body).ToList();
						// pad with empty to match the height
						int delta = height - combineResult.Sum(lr => lr.Height);
						// The spacer goes at index 1, between the first part and the footer, so
						// the footer ends at the bottom. Example: height 500 with parts of 300 and
						// 50 inserts a 150-high spacer.
						if (delta > 0)
							combineResult.Insert(1, EmptyFragment.New(width, delta));
						return combine.Invoke(width, height, combineResult);
					});
			}, takeAllSpace);
		}

		private static LFunc<LFunc<StackFragment>> PreventOrphans(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, int preventOrphanStepback, object item = null)
		{
			return PreventOrphans<StackFragment>(first, second, preventOrphanStepback, (w, h, items) => new StackFragment(Direction.Vertical, item, w, h, items.AsEnumerable()));
		}
		/// <summary>
		/// Uses the same pairing of page parts as the repeat helpers, but passes through the
		/// PreventOrphans combinator with the step-back count.
		/// </summary>
		private static LFunc<LFunc<TR>> PreventOrphans<TR>(LFunc<LFunc<IFragment>> first, LFunc<LFunc<IFragment>> second, int preventOrphanStepback, Func<int, int, LazyList<IFragment>, TR> combine)
		{
			return first.PreventOrphans(second, preventOrphanStepback, (height, r1, r2) =>
			{
				IResult<LFunc<IFragment>>[] results = { r1, r2 };
				var b1 = results.Select(r => r != null ? r.Body : L.Empty<IFragment>(EmptyFragment.Instance)).ToLazyList();
				// will simply combine vertically if possible
				return b1.Chop(slices => slices.Select(slice =>
						slice.IsSplit ? slice.Tail :
						new LFunc<IFragment>(_ => LResult.Complete<EmptyFragment>(0,
							EmptyFragment.New(0, slice.Body.Height)))),
					(width, list2) => combine.Invoke(width, height, list2.Select(lr => lr.Body)));
			});
		}

		private static LFunc<LFunc<IFragment>> PlaceAtBottom<TI>(LFunc<LFunc<TI>> layout) where TI : IFragment
		{
			// PlaceAtEnd supplies the shift. Each fragment is stacked under an empty spacer of
			// that height, so a 40-high footer with shift 120 becomes a 160-high stack. The second
			// function only upcasts to IFragment.
			return layout.PlaceAtEnd((shift, l) => l.Select(f =>
			{
				return new StackFragment(Direction.Vertical, f.Width, shift + f.Height,
					new IFragment[] { EmptyFragment.New(f.Width, shift),
					f });
			}), l => l.Select(f => (IFragment)f));
		}

		#endregion Layout
	}
}
