/*
 * Builds page-splittable layouts for list report items. Each visible content item becomes a
 * section, and the sections are stacked vertically. Lists whose name contains "_para_" have their
 * sections pre-measured in parallel batches at a fixed estimate height. TocListLayout wraps the
 * list layout so that it takes at least a minimum height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class ListLayoutExtensions
	{
		private const int ParallelBatchSize = 3;
		/// <summary>
		/// Shared across all lists, these count how many TakeAtLeastStatic wrapper calls reused the
		/// estimate and how many calls were made in total.
		/// </summary>
		private static int reusedEstimates;
		private static int estimateRequests;

		public static PageRemainder<PageRemainder<LayoutItem>> TocListLayout(this RenderContext3 context, ITocList list)
		{
			var listHeight = (int) list.Height.ToTwips();
			var listWidth = (int) list.Width.ToTwips();
			var isEmpty = !list.Contents.Any();
			var defaultSection = ListLayout(context, list, list.Size());
			// In FPL mode the minimum is the list's own height; otherwise it is the size the
			// default layout produces for that height. Boxes take height sz when it is given, and
			// an empty list's width is clamped to min(vspace, listWidth).
			return defaultSection.TakeAtLeast(context.IsFpl ? listHeight : defaultSection.Invoke(listHeight).Size,
				(int? sz, PageRemainder<CompositeBox> l2) => new PageRemainder<CompositeBox>(vspace =>
					LayoutCombinators.Convert(l2.Invoke(vspace), (CompositeBox f2) => new CompositeBox(f2.Direction, f2.Item, isEmpty ? Math.Min(vspace, listWidth) : f2.Width, sz ?? f2.Height, f2.Content))));
		}

		public static PageRemainder<PageRemainder<CompositeBox>> ListLayout(this RenderContext3 context, IList list, Layout.Size<int> itemSize)
		{
			// A list with no rows lays out as a single divisible empty box of the list's width and
			// height.
			if (list.NoRows)
			{
				var height = ReportItemExtensions2.ToLayoutUnits(list.Height);
				return LazyListExtensions.Cons(CanvasLayoutExtensions.Divisible<LayoutItem>(ReportItemExtensions2.ToLayoutUnits(list.Width), height, (w, h) => EmptyBox.Instance)).VerticalStack(list);
			}

			var layout = list.Contents.VisibilityFilter(false).Select(item => SelectListContentLayout(context, item, itemSize.Width, itemSize.Height)).ToLazyList();
			if (list.Name.Contains("_para_"))
			{
				layout = TakeStaticSectionsRepeatedly(layout).ToLazyList();
			}

			return layout.VerticalStack(list).SuppressPageBreaks(list.PageBreakAtStart);
		}

		private static IEnumerable<PageRemainder<PageRemainder<LayoutItem>>> TakeStaticSectionsRepeatedly(LazyList<PageRemainder<PageRemainder<LayoutItem>>> items)
		{
			var estimateSize = 28800;
			var rest = items;
			while (rest != null)
			{
				// Up to three sections are measured at once, each at the fixed estimate height.
				var sections = LayoutCombinators.ParallelMap(rest.Take(ParallelBatchSize).ToArray(), func => TakeAtLeastStatic(func, estimateSize));
				foreach (var section in sections)
				{
					// Applied once per yielded section, so the while loop stops when rest becomes
					// null.
					rest = ~rest;
					yield return section;
				}
			}
		}

		private static PageRemainder<PageRemainder<LayoutItem>> SelectListContentLayout(RenderContext3 context, IListContent content, int? width = null, int? height = null)
		{
			context.RegisterBookmark((IDocumentMapItem) content);
			var originalSection = context.SelectLayout(content, content.MeasureItem(width, height, false));
			PageRemainder<PageRemainder<LayoutItem>> procSection = content.NewSection
				? new[] {originalSection}.ToLazyList().VerticalStack(content)
				: originalSection;
			// Keep-together is skipped in galley mode, and an empty size is used when the context
			// has no section size.
			if (content.KeepTogether && !context.GalleyMode)
				procSection = procSection.KeepTogether(context.SectionSize ?? Layout.Size<int>.Empty);
			if (content.PageBreakAtStart)
				procSection = procSection.PageBreakBefore();
			if (content.PageBreakAtEnd)
				procSection = procSection.PageBreakAfter();
			return procSection;
		}

		private static PageRemainder<PageRemainder<LayoutItem>> TakeAtLeastStatic(PageRemainder<PageRemainder<LayoutItem>> l, int estimateSize)
		{
			var result = l.Invoke(estimateSize);
			return new PageRemainder<PageRemainder<LayoutItem>>(size =>
			{
				estimateRequests++;
				// Reuse needs a strictly larger request and a completed estimate: with an estimate
				// of size 20000, a request for 30000 reuses it, while 10000 lays out again.
				if (result.Size < size && result.IsCompleted)
				{
					reusedEstimates++;
					return result;
				}
				return l.Invoke(size);
			});
		}
	}
}
