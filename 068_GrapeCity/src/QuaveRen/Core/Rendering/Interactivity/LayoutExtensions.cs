/*
 * Lays out a report item whose type, or the type of the item inside a wrapper, carries a layout
 * manager attribute. The manager is created by reflection, and static layout is used when there is
 * none. Layout runs as nested deferred results: the outer one splits content vertically over the
 * space each page offers, and for each vertical piece the inner one splits it horizontally. Each
 * step returns a fragment and, when the manager reports more to place, a deferred command for the
 * next fragment. Arrangement flags record whether a fragment is first and last in its direction
 * and are combined for the final sized content.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Tablix.Runtime;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.Enterprise.Data.DataRuntime;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Internal;
using GrapeCity.QuaveRen.Rendering.Flow;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal static class LayoutExtensions
    {
        public static DeferredResult<DeferredResult<LayoutCell>> CustomReportItemLayout(this IReportItem reportItem, ITextMetricsProvider metricsProvider,
            Size<int> size, Size<int>? pageSize, bool isFpl)
        {
            IReportItem itemForLayout;
            ILayoutManager manager = null;
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));

            // Attribute lookup and manager initialization use the unwrapped item. The data region
            // check and the final content still use the item as passed in.
            itemForLayout = reportItem is ItemWrapper wrapper ? wrapper.OriginalReportItem : reportItem;
            var t = itemForLayout.GetType();
            if (t.IsDefined(typeof(LayoutManagerAttribute), false))
            {
                var ob = t.GetCustomAttributes(typeof(LayoutManagerAttribute), false);
                if (ob.Length > 0 && ob[0] is LayoutManagerAttribute attrib1)
                    manager = Activator.CreateInstance(attrib1.LayoutManagerType) as ILayoutManager;
            }
            // A missing attribute, or a created type that is not an ILayoutManager, leads to
            // static layout.
            if (manager == null)
                return StaticLayout.StaticItemLayout(reportItem, size, pageSize);

            manager.Initialize(itemForLayout, null);

            return Layouting(manager, null, metricsProvider, size, isFpl, reportItem is IDataRegion,
                (vArrangement, height, verticalContent) =>
                    Layouting(manager, metricsProvider, verticalContent, height,
                        (hArrangement, width, finalContent) =>
                        {
                            // When the item was unwrapped, the content range is forked for the
                            // passed-in item so the result belongs to it rather than to the
                            // wrapped original.
                            if (finalContent is ICustomContentRange content && itemForLayout != reportItem)
                                finalContent = content.Fork((ICustomReportItem)reportItem);
                            return new SizedContent(
                                finalContent, width, height, ArrangementHelper.CombineArrangements(vArrangement, hArrangement));
                        }));
        }

        private static DeferredResult<T> Layouting<T>(ILayoutManager manager,
            IContentRange contentRange,
            ITextMetricsProvider metricsProvider,
            Size<int> availableSize,
            bool isFpl,
            bool isDataRegion,
            Func<Arrangement, int, LayoutResult, T> makeResult,
            bool firstPass = true)
        {
            return new DeferredResult<T>(space =>
            {
                // No remaining space means nothing can be placed, so the step fails. It also fails
                // when the manager returns no content range.
                if (space <= 0)
                    return LayoutOutcomes.Fail<T>();

                // Width stays fixed at the available width, and the offered space becomes the
                // height limit.
                var minSize = new SizeF(availableSize.Width, availableSize.Height);

                var layoutContext = new LayoutContext(metricsProvider, contentRange, LayoutDirection.Vertical,
                    new SizeF(availableSize.Width, space), minSize);
                LayoutResult res = manager.Measure(layoutContext);
                IContentRange content = res.ContentRange;
                if (content == null)
                    return LayoutOutcomes.Fail<T>();

                // Content continues only while the manager asks to continue vertically and has not
                // marked the result complete.
                bool @continue = res.ContinueVertically && !res.Complete;
                int height = (int)Math.Round(res.ActualSize.Height);
                // While continuing, an FPL item that is not a data region claims all offered
                // space; any other item takes the smaller of space and measured height. A finished
                // fragment takes its measured height. Example: with 300 offered, a continuing
                // measurement of 200 gives 200 normally but 300 for an FPL non-data-region item,
                // and a complete measurement of 120 gives 120.
                int actualSpace = @continue ? (isFpl && !isDataRegion) ? space : Math.Min(space, height) : height;
                T result = makeResult(ArrangementHelper.CreateArrangement(firstPass, !@continue), actualSpace, res);
                // The next step resumes from the content range just returned and is marked as not
                // the first pass.
                var nextResultCommand = @continue ? Layouting(manager, content, metricsProvider, availableSize,
                    isFpl, isDataRegion, makeResult, false) : null;
                return LayoutOutcomes.SplitOrComplete(actualSpace, result, nextResultCommand);
            });
        }
        private static DeferredResult<T> Layouting<T>(ILayoutManager manager, ITextMetricsProvider metricsProvider,
            LayoutResult previousResult, int heightConstraint, Func<Arrangement, int, IContentRange, T> makeResult,
            bool firstPass = true)
        {
            return new DeferredResult<T>(space =>
            {
                if (space <= 0)
                    return LayoutOutcomes.Fail<T>();

                // Content counts as unsplit when it is a split range with both split bounds at -1.
                bool isUnsplit = previousResult.ContentRange is SplitContentRange r &&
                                 r.SplitStart == -1f && r.SplitEnd == -1f;
                bool isFormattedText = previousResult.ContentRange.Owner is IFormattedText;

                var l = new LayoutContext(metricsProvider, previousResult.ContentRange, LayoutDirection.Horizontal,
                    new SizeF(space, heightConstraint), new SizeF());
                // On the first horizontal pass the vertical measurement is reused, unless the
                // content is formatted text that has been split. Split formatted text, like every
                // later pass, is measured again with the offered width as the limit.
                LayoutResult res = firstPass && (!isFormattedText || isUnsplit) ? previousResult : manager.Measure(l);
                // The context is adjusted from the measurement before the final layout call, whose
                // size and content form the fragment.
                l = l.AdjustFromResult(res);
                res = manager.Layout(l);

                IContentRange content = res.ContentRange;
                SizeF s = res.ActualSize;
                // A horizontal fragment takes its rounded laid-out width, not the whole offered
                // space.
                int actualSpace = (int)Math.Round(s.Width);
                bool @continue = res.ContinueHorizontally && !res.Complete;

                T result = makeResult(ArrangementHelper.CreateArrangement(firstPass, !@continue), actualSpace, content);

                var nextResultCommand = @continue ? Layouting(manager, metricsProvider, res,
                    heightConstraint, makeResult,false) : null;

                return LayoutOutcomes.SplitOrComplete(actualSpace, result, nextResultCommand);
            });
        }
    }
}
