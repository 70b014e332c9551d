/*
 * Lays out a report item through a layout manager declared on the item's type, and falls back to
 * static layout when no such manager exists. The layout is built in two nested stages. The
 * vertical stage measures the content against the available height and produces a chain of page
 * slices. Each slice's measured content is then passed to the horizontal stage, which measures and
 * lays it out against the available width. Both stages share one manager instance, initialized
 * once, so its internal state carries across every slice in order. Each final piece becomes a
 * Fragment whose arrangement combines the vertical and horizontal first/last flags.
 */
using System;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Layout;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class CustomReportItemImpl
    {
        public static LFunc<LFunc<IFragment>> CustomReportItemLayout(this IReportItem reportItem, Size<int> size, Size<int>? pageSize, bool isFpl)
        {
            if (reportItem == null) throw new ArgumentNullException("reportItem");

            ILayoutManager manager = null;

            // An adapter wraps the real custom item, so the manager is looked up on and
            // initialized with the original item rather than the wrapper.
            var adaptedReportItem = reportItem as CustomReportItemAdapter;
            var itemForLayout = adaptedReportItem == null ? reportItem : adaptedReportItem.OriginalReportItem;

            var reportItemType = itemForLayout.GetType();
            // Only an attribute declared directly on the type counts, since inherit is false, and
            // only the first one is used. If the created object is not an ILayoutManager, `as`
            // yields null and the static fallback below runs.
            if (reportItemType.IsDefined(typeof(LayoutManagerAttribute), inherit: false))
            {
                var layoutAttributes = reportItemType.GetCustomAttributes(typeof(LayoutManagerAttribute), false);
                if (layoutAttributes.Length > 0)
                    if (layoutAttributes[0] is LayoutManagerAttribute info)
                        manager = Activator.CreateInstance(info.LayoutManagerType) as ILayoutManager;
            }

            if (manager == null)
                return StaticItemImpl.StaticItemLayout(reportItem, size, pageSize);

            manager.Initialize(itemForLayout, null);
            return AdaptVerticalLayout(manager, null, size.Width, isFpl, reportItem is IDataRegion,
                (vArrangement, height, verticalContent) => AdaptHorizontalLayout(
                    manager, verticalContent, height, (hArrangement, width, finalContent) =>
                    {
                        // When the item was unwrapped, custom content ranges are forked onto the
                        // adapter so the fragment refers to the item that was passed in.
                        if (finalContent is GrapeCity.QuaveRen.Extensibility.Layout.Internal.ICustomContentRange range && itemForLayout != reportItem)
                            finalContent = range.Fork((ICustomReportItem)reportItem);
                        return new Fragment(finalContent, width, height, U.CombineArrangements(vArrangement, hArrangement));
                    })
            );
        }

        private static LFunc<TR> AdaptVerticalLayout<TR>(
            ILayoutManager manager, IContentRange contentRange, int width, bool isFpl, bool isDataRegion,
            Func<Arrangement, int, LayoutResult, TR> makeResult, bool firstPass = true)
        {
            return new LFunc<TR>(space =>
            {
                // Zero or negative remaining height cannot hold any slice, so the step fails
                // instead of asking the manager to measure.
                if (space <= 0)
                    return LResult.Fail<TR>();

                var context = new LayoutContext(contentRange, LayoutDirection.Vertical, new SizeFEx(width, space));
                var result = manager.Measure(context);
                var contentRangeResult = result.ContentRange;
                if (contentRangeResult == null)
                    return LResult.Fail<TR>();

                var continueVertically = result.ContinueVertically && !result.Complete;
                var actualContentHeight = (int)Math.Round(result.ActualSize.Height);

                // For example, with 500 of space and content measured at 300 that still continues,
                // a fixed-page, non-data-region item takes all 500, while any other item takes
                // min(500, 300) = 300. A finished slice always uses its rounded measured height.
                int actualHeight = continueVertically
                    ? isFpl && !isDataRegion ? space : Math.Min(space, actualContentHeight)
                    : actualContentHeight;
                var r0 = makeResult(U.CreateArrangement(firstPass, last: !continueVertically), actualHeight, result);
                // The continuation resumes from the content range the manager returned, with
                // firstPass false, so later slices are not marked as first.
                var l0 = continueVertically
                    ? AdaptVerticalLayout(manager, contentRangeResult, width, isFpl, isDataRegion, makeResult, firstPass: false)
                    : null;

                return LResult.SplitOrComplete(actualHeight, r0, l0);
            });
        }

        private static LFunc<TR> AdaptHorizontalLayout<TR>(
            ILayoutManager manager, LayoutResult previousResult, int heightConstraint,
            Func<Arrangement, int, IContentRange, TR> makeResult, bool firstPass = true)
        {
            return new LFunc<TR>(space =>
            {
                if (space <= 0)
                    return LResult.Fail<TR>();

                // When the range is not formatted text, both values become 0 rather than -1, so a
                // formatted-text owner then counts as having them set.
                var horizontalStart = (previousResult.ContentRange as GrapeCity.QuaveRen.FormattedText.FormattedTextContentRange)?.HorizontalStart ?? 0f;
                var horizontalWidth = (previousResult.ContentRange as GrapeCity.QuaveRen.FormattedText.FormattedTextContentRange)?.HorizontalWidth ?? 0f;
                var horizontalStartNotSet = horizontalStart == -1;
                var horizontalWidthNotSet = horizontalWidth == -1;
                var ownerIsFormattedText = previousResult.ContentRange.Owner is IFormattedText;

                var context0 = new LayoutContext(previousResult.ContentRange, LayoutDirection.Horizontal, new SizeFEx(space, heightConstraint));
                // On the first pass the vertical measurement is reused, unless the owner is
                // formatted text and HorizontalStart or HorizontalWidth is not -1. In that case,
                // and on every later pass, the content is measured again horizontally within the
                // given width and the fixed height.
                var result = firstPass && !(ownerIsFormattedText && !(horizontalStartNotSet && horizontalWidthNotSet)) ? previousResult : manager.Measure(context0);
                var context = context0.AdjustFromResult(result);
                // Layout runs on a context adjusted from the measurement, and its result supplies
                // the final content, width and continuation flag.
                result = manager.Layout(context);

                var finalContent = result.ContentRange;
                var actualWidth = (int)Math.Round(result.ActualSize.Width);
                var continueHorizontally = result.ContinueHorizontally && !result.Complete;
                var r0 = makeResult(U.CreateArrangement(firstPass, last: !continueHorizontally), actualWidth, finalContent);
                // The next horizontal slice continues from this layout result, while the height
                // stays fixed at the vertical slice's height.
                var l0 = continueHorizontally ? AdaptHorizontalLayout(manager, result, heightConstraint, makeResult, firstPass: false) : null;

                return LResult.SplitOrComplete(actualWidth, r0, l0);
            });
        }
    }
}
