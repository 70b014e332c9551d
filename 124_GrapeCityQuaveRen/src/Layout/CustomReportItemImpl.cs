/*
 * Builds the deferred layout for a report item as a nested pair of layout functions: the outer one
 * splits the item across vertical space and the inner one splits each vertical piece across
 * horizontal space, producing one Fragment per piece. The item's runtime type, or the wrapped item
 * when an adapter is passed, must carry LayoutManagerAttribute for a layout manager to be created;
 * otherwise static item layout is used. The manager is initialized once and is shared by every
 * vertical and horizontal step: Measure drives the vertical split and Layout produces the final
 * content for each horizontal piece.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Internal;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using OMatrix = System.Drawing.Drawing2D.Matrix;
using LayoutContext = GrapeCity.QuaveRen.Extensibility.Layout.LayoutContext;

namespace GrapeCity.QuaveRen.Layout
{
    internal static class CustomReportItemImpl
    {
        public static LFunc<LFunc<IFragment>> CustomReportItemLayout(
            this IReportItem reportItem,
            ITextMetricsProvider metricsProvider,
            Size<int> size, Size<int>? pageSize, bool isFpl)
        {
            if (reportItem == null)
            {
                throw new ArgumentNullException(nameof(reportItem));
            }
            ILayoutManager manager = null;
            IReportItem itemForLayout = reportItem;
            switch (reportItem)
            {
                // Unwrapping the adapter makes the attribute lookup and manager initialization use
                // the wrapped item, while reportItem itself still decides the data-region check
                // and the fallback.
                case CustomReportItemAdapter adapter:
                    itemForLayout = adapter.OriginalReportItem;
                    break;
            }
            var type = itemForLayout.GetType();
            // Passing false means only attributes declared directly on this type are found, not
            // ones on base types.
            if (type.IsDefined(typeof(LayoutManagerAttribute), false))
            {
                var attrs2 = (type.GetCustomAttributes(typeof(LayoutManagerAttribute), false));
                if (attrs2.Length > 0 && attrs2[0] is LayoutManagerAttribute attr)
                {
                    // Activator.CreateInstance needs a public parameterless constructor; the "as"
                    // cast leaves manager null when the type is not an ILayoutManager, which also
                    // leads to the static fallback.
                    manager = Activator.CreateInstance(attr.LayoutManagerType) as ILayoutManager;
                }
            }
            if (manager == null)
            {
                return StaticItemImpl.StaticItemLayout(reportItem, size, pageSize);
            }
            // Initialize runs before any Measure or Layout call, since every layout step shares
            // this one instance.
            manager.Initialize(itemForLayout, null);
            bool isDataRegion = reportItem is IDataRegion;
            LFunc<LFunc<Fragment>> lf = AdaptVerticalLayout(
                manager, null, metricsProvider, size, isFpl, isDataRegion,
                (vArrangement, height, verticalContent) =>
                {
                    // we have all vertical content, but need to process the horizontal content
                    // before continuing
                    return AdaptHorizontalLayout(manager, metricsProvider, verticalContent, height,
                        (hArrangement, width, finalContent) =>
                        {
                            // substitute custom item in content range to allow restoration of layout
                            switch (finalContent)
                            {
                                // The fork happens only when the adapter was unwrapped, so that
                                // the content range refers back to the adapter passed in.
                                case ICustomContentRange customContentRange
                                when itemForLayout != reportItem:
                                    finalContent = customContentRange.Fork((ICustomReportItem)reportItem);
                                    break;
                            }
                            return new Fragment(finalContent, width, height, U.CombineArrangements(vArrangement, hArrangement));
                        }, firstPass: true);
                }, firstPass: true);
            return lf;
        }


        /// <summary>
        /// Adapts vertical layout to QuaveRen layout.
        /// </summary>
        private static LFunc<TR> AdaptVerticalLayout<TR>(
            ILayoutManager manager, IContentRange contentRange, ITextMetricsProvider metricsProvider,
            Size<int> availableSize, bool isFpl, bool isDataRegion,
            Func<Arrangement, int, LayoutResult, TR> makeResult, bool firstPass = true)
        {
            // The space argument is the vertical room offered for this piece; each call measures
            // again from contentRange, which is null for the first piece and the previous piece's
            // content for later ones.
            return new LFunc<TR>(space =>
            {
                if (space <= 0)
                {
                    return LResult.Fail<TR>();
                }
                SizeF availableSizeF = new SizeF(availableSize.Width, availableSize.Height);
                // Width stays fixed at the available width while height is limited to the offered
                // space; the full available size goes along separately.
                LayoutContext context = new LayoutContext(metricsProvider, contentRange,
                    LayoutDirection.Vertical, new SizeF(availableSize.Width, space), availableSizeF);
                LayoutResult result = manager.Measure(context);
                var finalContent = result.ContentRange;
                if (finalContent == null)
                {
                    return LResult.Fail<TR>(); // this should not happen but ¯\_(ツ)_/¯
                }
                // Splitting continues only while the manager both asks for it and has not reported
                // completion.
                bool continueVertically = result.ContinueVertically && !result.Complete;
                int actualHeight = (int)Math.Round(result.ActualSize.Height);
                // With space 300 and a measured height of 250 while still continuing, a
                // non-data-region item in FPL mode takes all 300 and any other item takes 250; a
                // final piece always uses its measured height, even when that exceeds the space.
                var height = continueVertically ?
                    isFpl && !isDataRegion ? space : Math.Min(space, actualHeight)
                    : actualHeight;
                var vResult = makeResult(U.CreateArrangement(firstPass, !continueVertically), height, result);
                // The continuation resumes from this piece's content, with firstPass false so its
                // arrangement is not marked as the first.
                var continuation =
                    continueVertically
                    ? AdaptVerticalLayout(
                        manager, finalContent, metricsProvider, availableSize, isFpl, isDataRegion,
                        makeResult, firstPass: false)
                    : null;
                var lr = LResult.SplitOrComplete(height, vResult, continuation, EndSection.None);
                return lr;
            });
        }

        ///  <summary>
        ///  Adapts horizontal layout to QuaveRen layout.
        ///  </summary>
        private static LFunc<TR> AdaptHorizontalLayout<TR>(
            ILayoutManager manager, ITextMetricsProvider metricsProvider,
            LayoutResult previousResult, int heightConstraint,
            Func<Arrangement, int, IContentRange, TR> makeResult, bool firstPass = true)
        {
            // Here space is the horizontal room, and heightConstraint stays fixed at the height
            // chosen for the enclosing vertical piece.
            return new LFunc<TR>(space =>
            {
                if (space <= 0)
                {
                    return LResult.Fail<TR>();
                }
                // A formatted-text range whose horizontal start and width are both -1 counts as
                // being inside a cell.
                bool isInCell = previousResult.ContentRange is GrapeCity.QuaveRen.FormattedText.FormattedTextContentRange fctr
                                && fctr.HorizontalStart == -1 && fctr.HorizontalWidth == -1;
                var isRoot = previousResult.ContentRange.Owner is IFormattedText;
                var context = new LayoutContext(metricsProvider,
                    previousResult.ContentRange,
                    LayoutDirection.Horizontal,
                    new SizeF(space, heightConstraint),
                    default);
                // On the first pass the vertical Measure result is reused unless the range's owner
                // is formatted text outside a cell, in which case it is measured again
                // horizontally; later passes always measure.
                LayoutResult result = firstPass && (!isRoot || isInCell) ? previousResult : manager.Measure(context);

                // Layout receives a context adjusted from the measure result, and its content and
                // size become this piece's output.
                context = context.AdjustFromResult(result);
                result = manager.Layout(context);
                var finalContent = result.ContentRange;
                var finalSize = result.ActualSize;
                Debug.Assert(finalContent != null);
                Debug.Assert(finalContent.Surface != null);

                int actualWidth = (int)Math.Round(finalSize.Width);
                var continueHorizontally = result.ContinueHorizontally && !result.Complete;
                var hResult = makeResult(U.CreateArrangement(firstPass, !continueHorizontally), actualWidth, finalContent);
                // The next horizontal piece resumes from this Layout result rather than from the
                // vertical result.
                var continuation = continueHorizontally ? AdaptHorizontalLayout(manager, metricsProvider, result, heightConstraint, makeResult, false) : null;
                var lr = LResult.SplitOrComplete(actualWidth, hResult, continuation, EndSection.None);
                return lr;
            });
        }
    }
}
