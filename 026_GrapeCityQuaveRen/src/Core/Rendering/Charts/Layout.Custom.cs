/*
 * Lays out a custom report item through the layout manager named by LayoutManagerAttribute on the
 * item's type. For an adapter, the attribute is read from the original item's type. Without a
 * usable manager, it falls back to static layout. The layout nests two page-remainder functions.
 * The outer one measures vertically within the item's width and the space offered, and chains a
 * continuation from the returned content range while the manager asks to continue. For each
 * vertical piece, the inner one lays out horizontally within that piece's height in the same way.
 * A final callback wraps each piece in a LayoutBox3.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using System;
using System.Drawing;
using System.Linq;
using ILayoutManager = GrapeCity.QuaveRen.Extensibility.Layout.ILayoutManager;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
		internal static class ReportItemLayouts
	{
		public static PageRemainder<PageRemainder<LayoutItem>> CustomReportItemLayout(
			this IReportItem reportItem,
			ITextMetricsProvider metricsProvider,
			Size<int> size,
			Size<int>? pageSize,
			bool isFpl)
		{
			if (reportItem == null)
				throw new ArgumentNullException(nameof(reportItem));

			// Stays null when the attribute is absent or its type does not implement
			// ILayoutManager, because of the "as" cast.
			ILayoutManager manager = null;

			IReportItem itemForLayout;
			var refReportItem = reportItem as CustomReportItemAdapter;
			if (refReportItem != null)
				itemForLayout = refReportItem.OriginalReportItem;
			else
				itemForLayout = reportItem;
			var type = itemForLayout.GetType();

			if (type.IsDefined(typeof(LayoutManagerAttribute), false))
			{
				var atts = type.GetCustomAttributes(typeof(LayoutManagerAttribute), false);
				// Only the first attribute found is used.
				if (atts.Length > 0 && atts[0] is LayoutManagerAttribute attribute)
				{
					manager = Activator.CreateInstance(attribute.LayoutManagerType) as ILayoutManager;
				}
			}

			if (manager == null)
				return StaticItemLayouts.StaticItemLayout(reportItem, size, pageSize);

			// The manager works on the original item, not the adapter.
			manager.Initialize(itemForLayout, null);

			return Layout(
				manager,
				null,
				metricsProvider,
				size.Width,
				isFpl,
				reportItem is IDataRegion,
				(vArrangement, height, verticalContent) =>
				Layout(
					manager,
					metricsProvider,
					verticalContent,
					height,
					(hArrangement, width, finalContent) =>
					{
						// Layout ran on the original item, so a forkable content range is forked
						// onto the adapter before the box is built.
						if (itemForLayout != reportItem && finalContent is ICustomContentRange forked)
							finalContent = forked.Fork((ICustomReportItem) reportItem);
						return new LayoutBox3(
							finalContent,
							width,
							height,
							ArrangementHelpers.CombineArrangements(vArrangement, hArrangement));
					}));
				
			
		}

		/// <summary>
		/// Vertical pass. Each call measures one page piece starting from contentRange, which is
		/// null on the first pass.
		/// </summary>
		private static PageRemainder<T> Layout<T>(
			ILayoutManager manager,
			IContentRange contentRange,
			ITextMetricsProvider metricsProvider,
			int width,
			bool isFpl,
			bool isDataRegion,
			Func<Arrangement, int, GrapeCity.QuaveRen.Extensibility.Layout.LayoutResult, T> makeResult,
			bool firstPass = true)
		{
			return space =>
			{
				// No space left means this piece fails rather than producing an empty box.
				if (space <= 0)
					return ResultFactory.Fail<T>();

				var ctx = new LayoutContext(
					metricsProvider,
					contentRange,
					LayoutDirection.Vertical,
					new SizeF(width, space));

				var measureResult = manager.Measure(ctx);
				var le = measureResult;
				var cr = le.ContentRange;
				if (cr == null)
					return ResultFactory.Fail<T>();
				// A piece splits only when the manager both asks to continue vertically and
				// reports itself incomplete.
				var splitMe = le.ContinueVertically && !le.Complete;
				var size = (int) Math.Round(le.ActualSize.Height);
				// Take space 500 and a measured height of 800. When split, a fixed-page
				// non-data-region item takes the whole 500 and others take min(500, 800) = 500.
				// With space 900 and height 300, fixed-page non-data-region items would still use
				// 900. When not split, the measured height is used as is.
				var usedVSpace = splitMe ? (isFpl && !isDataRegion ? space : Math.Min(space, size)) : size;
				var result = makeResult(firstPass.CreateArrangement(!splitMe), usedVSpace, le);
				// The continuation resumes from the range returned by Measure, with firstPass
				// false.
				var continuation = !splitMe
					? null
					: Layout(
						manager,
						cr,
						metricsProvider,
						width,
						isFpl,
						isDataRegion,
						makeResult,
						false);
				return ResultFactory.SplitOrComplete(usedVSpace, result, continuation);
			};
		}

		/// <summary>
		/// Horizontal pass over the result of one vertical piece, with the height fixed to
		/// heightConstraint.
		/// </summary>
		private static PageRemainder<T> Layout<T>(
			ILayoutManager manager,
			ITextMetricsProvider metricsProvider,
			GrapeCity.QuaveRen.Extensibility.Layout.LayoutResult previousResult,
			int heightConstraint,
			Func<Arrangement, int, IContentRange, T> makeResult,
			bool firstPass = true)
		{
			return space =>
			{
				if (space <= 0)
					return ResultFactory.Fail<T>();

				var cr = previousResult.ContentRange as FormattedTextRange;
				// A text range whose start and width are both -1 is treated as not measurable.
				bool cannotMeasure = cr != null && cr.HorizontalStart == -1f && cr.HorizontalWidth == -1f;
				bool isInTextbox = previousResult.ContentRange.Owner is IFormattedText;
				var ctx = new LayoutContext(
					metricsProvider,
					previousResult.ContentRange,
					LayoutDirection.Horizontal,
					new SizeF(space, heightConstraint));

				// isinTextBox: textbox layout can measure its arrangement only after layout
				var measureResult = firstPass && !isInTextbox | cannotMeasure
					? previousResult
					: manager.Measure(ctx);
				// The | binds tighter than &&, so the vertical result is reused only on the first
				// pass, and only when the owner is not a text box or cannot be measured. Otherwise
				// Measure runs again. The context is then adjusted from the chosen result before
				// Layout.
				ctx = ctx.AdjustFromResult(measureResult);
				var layoutResult = manager.Layout(ctx) ;
				var le = layoutResult;
				var cr1 = le.ContentRange;
				var size = (int) Math.Round(le.ActualSize.Width);
				// A horizontal split chains a continuation from this layout result, so the next
				// piece starts where this one stopped.
				var splitMe = le.ContinueHorizontally && !le.Complete;
				var result = makeResult(firstPass.CreateArrangement(!splitMe), size, cr1);
				var continuation = !splitMe ? null : Layout(
					manager,
					metricsProvider,
					layoutResult,
					heightConstraint,
					makeResult,
					false);
				return ResultFactory.SplitOrComplete(size, result, continuation);
			};
		}
	}
}
