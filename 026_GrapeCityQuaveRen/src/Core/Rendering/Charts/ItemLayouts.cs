/*
 * Turns a report item into a lazily evaluated layout that can be split across pages. ComposeLayout
 * measures the item, replaces hidden items with empty boxes, asks SelectLayout for the
 * type-specific layout and then wraps it with arrangement, keep-together and page-break behaviour
 * according to the context. SelectLayout dispatches on the item's runtime type. Some branches call
 * ComposeLayout again (the no-rows text box) or build a container canvas, and the canvas composes
 * each child through ComposeLayout, so composition recurses through nested containers.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;

internal static class ItemLayouts
{
    /// <summary>
    /// Extension method that performs composition of any report item.
    /// </summary>
    /// <param name="reportItem">The report item instance.</param>
    /// <param name="context">The current context.</param>
    /// <param name="width">The available width or zero/null for auto sizing.</param>
    /// <param name="height">The available height or zero/null for auto sizing.</param>
    public static PageRemainder<PageRemainder<LayoutItem>> ComposeLayout(this RenderContext3 context,
        IReportItem reportItem, int? width, int? height)
    {
        // The measured size serves twice: it sizes the placeholder boxes for hidden items and is
        // the bound handed to SelectLayout.
        var measured = ReportItemExtensions3.MeasureItem(reportItem, width, height, true);

        bool hideItem = reportItem is IToggleReceiver other && !string.IsNullOrEmpty(other.ToggleItem);
        bool hiddenOnce = reportItem is ExpressionItem expressionItem && expressionItem.Program.IsDelayedHidden;
        // A hidden item becomes an empty box unless it is delayed-hidden and has no toggle item;
        // that one case falls through to normal layout. For example, Hidden=true,
        // IsDelayedHidden=true and an empty ToggleItem composes the item as if visible.
        if (reportItem.Hidden && (!hiddenOnce || hideItem))
        {
            // Toggled or dynamically hidden items collapse to zero height but keep their width;
            // any other hidden item keeps its measured height, so its space is still reserved.
            if (hideItem || reportItem.IsDynamicallyHidden)
                return CanvasLayoutExtensions.Divisible(measured.Width, 0, (w, h) => new EmptyBox(reportItem));
            return CanvasLayoutExtensions.Divisible(measured.Width, measured.Height, (w, h) => new EmptyBox(reportItem));
        }

        var layout = context.SelectLayout(reportItem, measured);

        // Arrangement is skipped inside table cells and for items that do not require it.
        layout = !context.InsideCell && ReportItemExtensions3.RequireArranging(reportItem, context)
            ? layout.Arrange(context.IsFpl)
            : layout;

        // Keep-together applies only to body items outside galley mode; a null SectionSize is
        // passed on as Size.Empty.
        if (reportItem.KeepTogether && context.PageSection == LayoutPageSectionType.SectionBody && context.GalleyMode == false)
        {
            layout = layout.KeepTogether(context.SectionSize ?? Size<int>.Empty);
        }

        var pageBreak = ReportItemExtensions3.GetPageBreak(reportItem);
        // The page break is applied last, so it wraps any keep-together and arrangement already
        // added.
        return pageBreak != BreakLocation.None ? layout.PageBreak(pageBreak) : layout;
    }

    /// <summary>
    /// Extension method that selects a proper layout method depending on the type of the report item.
    /// </summary>
    /// <param name="context">The current context.</param>
    /// <param name="reportItem">The report item instance.</param>
    /// <param name="size">The bounds the item must fit in.</param>
    public static PageRemainder<PageRemainder<LayoutItem>> SelectLayout(this RenderContext3 context,
        IReportItem reportItem, Size<int> size)
    {
        // The first matching case wins, so order matters for items that implement several
        // interfaces. A data region with no rows and a message renders its message before the
        // table, matrix or tablix cases are tried, and the specific containers come before
        // IReportItemContainer so that their own ConsumeWhiteSpace flag is used.
        switch (reportItem)
        {
            case ITextItem textItem:
            {
                // For text items backed by a TextBoxProgram with a static instance, the layout is
                // built once, memoized and stored on the program; later calls return the stored
                // layout. Without a static instance a fresh layout is built on every call.
                var interp = (textItem as ExpressionItem)?.Program as GrapeCity.QuaveRen.ReportsCore.Rendering.Components.TextBoxProgram;
                var textbox = interp?.StaticInstance;
                if (interp != null && interp.LayoutProgram != null)
                    return (PageRemainder<PageRemainder<LayoutItem>>)interp.LayoutProgram;
                var lazyList = context.TextBox(textItem, size.Width, size.Height);
                if (textbox != null && interp.LayoutProgram == null)
                    interp.LayoutProgram = lazyList = lazyList.Memoize();
                return lazyList;
            }
            case IDataRegion dataRegion when !string.IsNullOrEmpty(dataRegion.NoRowsMessage) && dataRegion.NoRows:
                return context.ComposeLayout(dataRegion.NoRowsTextBox, size.Width, size.Height);
            case IStaticItem _:
                return reportItem.StaticItemLayout(size, context.SectionSize);
            case ITocList list:
                // Lists lay out inside a data-region context rather than the caller's context.
                return context.EnterDataRegionContext().TocListLayout(list);
            case IList list:
                return context.EnterDataRegionContext().ListLayout(list, size);
            case ITable table:
                return context.TableLayout(table);
            case IMatrix matrix:
                return context.MatrixLayout(matrix);
            case ITablix grid:
                return context.TablixLayout(grid);
            case IBandedList bandedList:
                return context.BandedListLayout(bandedList);
            case ISubreport subreport:
                return context.SubreportLayout(subreport, size.Width, size.Height);
            case IFixedPage fixedPage:
                return context.FixedPageLayout(fixedPage);
            case ICustomReportItem cri:
                return cri.CustomReportItemLayout(context.TextMetricsProvider, size, context.SectionSize, context.IsFpl);
            case IRectangle rect:
                return ((IReportItemContainer)rect).Canvas(context, size.Width, size.Height, consumeWhiteSpace: rect.ConsumeWhiteSpace);
            case IContentPlaceHolder cph:
                return ((IReportItemContainer)cph).Canvas(context, size.Width, size.Height, consumeWhiteSpace: cph.ConsumeWhiteSpace);
            case IListContent lc:
                return ((IReportItemContainer)lc).Canvas(context, size.Width, size.Height, consumeWhiteSpace: lc.ConsumeWhiteSpace);
            case IReportItemContainer rc:
                return rc.Canvas(context, size.Width, size.Height, consumeWhiteSpace: false);
            case IShape _:
                return reportItem.StaticItemLayout(size, context.SectionSize);    // same as static
            default:
                return CanvasLayoutExtensions.Fixed(reportItem, size.Width, size.Height);
        }
    }
}
}
