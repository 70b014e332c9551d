/*
 * Composes layouts for report bodies, fixed-height page sections and subreports. BodyLayout lays
 * the body's items on a canvas and, when the body has several columns and outer bounds are given,
 * flows that canvas into columns. PageSectionLayout builds a canvas that cannot shrink or grow and
 * caps the space it reports at the section's height. SubreportLayout picks the error text, the
 * no-rows text, a size-error text box in FPL mode or the subreport body layout, and first makes
 * the subreport's bookmark lookups go to the parent report through BookmarkServiceProxy.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Servicing;
using System;
using System.Linq;

internal static class SectionLayouts
{
    /// <summary>
    /// Performs a composition layout of a report body.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="body">The body instance being composed.</param>
    /// <param name="item">The item that owns the body content.</param>
    /// <param name="contentSize">The size of the body content area.</param>
    /// <param name="size">The bounds which the body can wrap around.</param>
    /// <returns>The body layout.</returns>
    public static PageRemainder<PageRemainder<LayoutItem>> BodyLayout(this RenderContext3 context, IBody body, object item, Size<int> contentSize, Size<int>? size, bool consumeWhiteSpace, bool? isFpl = null)
    {
        // Columns are used only when outer bounds are supplied; without them a multi-column body
        // is laid out as a single canvas.
        if (body.Columns > 1 && size.HasValue)
        {
            var columns = body.Columns;
            var space = body.ColumnSpacing.ToLayoutUnits();
            // The column width is derived from the outer width, the column count and the spacing,
            // and the column context is entered before the body context.
            var width = ColumnLayout.CalculateColumnSize(columns, space, size.Value.Width);
            var renderer = context.EnterColumnContext(width).EnterBodyContext(isFpl);

            var content = body.ReportItems.Canvas(renderer, item, width: contentSize.Width, height: contentSize.Height);
            // Only the single-column path passes consumeWhiteSpace through; here the canvas uses
            // its default of false.
            return ColumnLayout.Cols(content, columns, space, width, item);
        }

        return body.ReportItems.Canvas(context.EnterBodyContext(isFpl), item, width: contentSize.Width, height: contentSize.Height, consumeWhiteSpace: consumeWhiteSpace);
    }

    /// <summary>
    /// Performs a composition layout of a page section.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="section">The section.</param>
    /// <param name="pageWidth">The full width of the report page.</param>
    public static PageRemainder<PageRemainder<LayoutItem>> PageSectionLayout(this RenderContext3 context, IPageSection section, int pageWidth)
    {
        var height = section.Height.ToLayoutUnits();
        var canvas = ((IReportItemContainer)section).Canvas(context, pageWidth, height, canShrink: false, canGrow: false);
        // The canvas is invoked with the offered space, and a failed result is returned unchanged.
        // A successful one claims at most the section height: with height 500, an offer of 300
        // reports 300 and an offer of 800 reports 500.
        LayoutResult2<PageRemainder<LayoutItem>> invokeCanvas(int space)
        {
            var result = canvas.Invoke(space);
            if (result.IsFailed)
                return result;
            return ResultFactory.Complete<PageRemainder<LayoutItem>>(Math.Min(space, height), result.Body);
        }
        return new PageRemainder<PageRemainder<LayoutItem>>(invokeCanvas).Arrange(context.IsFpl);
    }

    /// <summary>
    /// Performs a composition layout of a subreport.
    /// </summary>
    /// <param name="context">The context.</param>
    /// <param name="subreport">The subreport instance.</param>
    /// <param name="width">The effective subreport's width.</param>
    /// <param name="height">The effective subreport's height.</param>
    public static PageRemainder<PageRemainder<LayoutItem>> SubreportLayout(this RenderContext3 context, ISubreport subreport, int width, int height)
    {
        // Error output takes precedence over the no-rows message, which is shown only when its
        // text box has content and the subreport has no rows.
        if (subreport.ProcessedWithError)
        {
            return context.ComposeLayout(subreport.ErrorTextBox, width, height);
        }

        if (!string.IsNullOrEmpty(subreport.NoRowsTextBox?.ContentValue) && subreport.NoRows)
        {
            return context.ComposeLayout(subreport.NoRowsTextBox, width, height);
        }

        var r = subreport.Report;
        var reportServices = r.GetService<IServiceContainer>();
        var currentServices = context.Report.GetService<IServiceContainer>();
        // Only a subreport with its own service container gets the proxy, so its bookmark page
        // numbers resolve against the parent report.
        if (reportServices != currentServices)
        {
            reportServices.ReplaceService<IBookmarkService>(new BookmarkServiceProxy(context.Report));
        }

        var reportWidth = r.Width.ToLayoutUnits();
        var bodyHeight = r.Body.Height.ToLayoutUnits();
        var requiredSize = RenderContext3.GetFixedBodySize(r.Body);

        if (context.IsFpl)
        {
            // In FPL mode a subreport smaller than its fixed body size is an error rather than a
            // layout that grows.
            if (width < requiredSize.Width || height < requiredSize.Height)
                throw GrapeCity.QuaveRen.Rendering.Layout.LayoutException.SubreportTooSmall(subreport.Name, r.Name);
        }

        // The subreport is never given less than its report width or required body height; with
        // width 300 and report width 400 the available width becomes 400.
        var availableSize = new Size<int>(Math.Max(reportWidth, width), Math.Max(requiredSize.Height, height));

        // Multi-column bodies use the design width and body height as content size, while the
        // available size still bounds the columns.
        var bodySize = r.Body.Columns > 1 ? new Size<int>(reportWidth, bodyHeight) : availableSize;

        if (context.IsFpl && GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.IsFixedPage(r))
        {
            // For a fixed-page subreport in FPL mode, the body size less margins must fit the
            // given bounds; otherwise a text box covering the subreport shows a message formatted
            // with both values, taken from the localized text service or the built-in resource
            // when that yields null.
            var bodyWidth = r.Width - (r.LeftMargin + r.RightMargin);
            var effectiveHeight = r.Body.Height - (r.TopMargin + r.BottomMargin);
            if (bodyWidth.ToLayoutUnits() > width ||
                effectiveHeight.ToLayoutUnits() > height)
            {
                string message = string.Format(context.Report.GetService<ILocalizedTextService>()?.GetLocalizedText("FplSubreportInvalidSize") ??
                                GrapeCity.QuaveRen.Rendering.Properties.Resources.FplSubreportInvalidSize, bodyWidth, effectiveHeight);
                return context.ComposeLayout((subreport as ExpressionItem).CreateCoveringTextBox(message), width, height);
            }
        }

        var content = context.BodyLayout(r.Body, new EmptyReportItem(r.Body), bodySize, availableSize, r.ConsumeContainerWhitespace, GrapeCity.QuaveRen.Rendering.Components.LayoutAreaExtensionsPublic.IsFixedPage(r));

        var arrangements = new[] { content };

        // The body layout is wrapped in a one-element vertical stack owned by the subreport item.
        return CanvasLayoutExtensions.VerticalStack(arrangements.ToLazyList(), subreport);
    }

    private sealed class BookmarkServiceProxy : IBookmarkService
    {
        private readonly IReport parentReport;
        private IBookmarkService parentService;

        private IBookmarkService ParentService
        {
            // The parent service is looked up on first use and cached; a null result is not
            // cached, so the lookup repeats on the next call.
            get { return parentService ?? (parentService = parentReport.GetService<IBookmarkService>()); }
        }

        public BookmarkServiceProxy(IReport parentReport)
        {
            if (parentReport == null)
                throw new ArgumentException(nameof(parentReport));
            this.parentReport = parentReport;
        }

        public int? ResolvePageNumber(string bookmark)
        {
            // Without a bookmark service on the parent, bookmarks resolve to no page number.
            if (ParentService == null)
                return null;
            return ParentService.ResolvePageNumber(bookmark);
        }
    }
}
}
