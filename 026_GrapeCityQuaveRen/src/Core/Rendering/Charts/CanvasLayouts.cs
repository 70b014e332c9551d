namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
using System.Collections.Generic;
using System.Linq;

internal static class CanvasLayouts
{
    /// <summary>
    /// Extension method that composes a physical layout for other report items which act like containers.
    /// </summary>
    /// <param name="container">The container instance.</param>
    /// <param name="context">The current context.</param>
    /// <param name="width">The width of the container.</param>
    /// <param name="height">The height of the container.</param>
    /// <param name="canShrink">A value indicating whether the container can shrink to submit its consumed space back.</param>
    /// <param name="canGrow">A value indicating whether the container can grow to consume more space.</param>
    /// <param name="consumeWhiteSpace">
    /// A value indicating whether the container must consume the specified space even if it has no children or content.
    /// </param>
    /// <returns>The layout fitting in the container's size.</returns>
    public static PageRemainder<PageRemainder<LayoutItem>> Canvas(this IReportItemContainer container,
        RenderContext3 context, int width, int height, bool canShrink = true, bool canGrow = true, bool consumeWhiteSpace = false)
        => container.ReportItems.Canvas(context, container, width, height, canShrink, canGrow, consumeWhiteSpace);

    /// <summary>
    /// Extension method that composes a physical layout for other report items which act like containers.
    /// </summary> 
    /// <param name="items">The collection of contained items.</param>
    /// <param name="context">The current context.</param>
    /// <param name="item">The container instance.</param>
    /// <param name="width">The width of the container.</param>
    /// <param name="height">The height of the container.</param>
    /// <param name="canShrink">A value indicating whether the container can shrink to submit its consumed space back.</param>
    /// <param name="canGrow">A value indicating whether the container can grow to consume more space.</param>
    /// <param name="consumeWhiteSpace">
    /// A value indicating whether the container must consume the specified space even if it has no children or content.
    /// </param>
    /// <returns>The layout fitting in the container's size.</returns>
    public static PageRemainder<PageRemainder<LayoutItem>> Canvas(this IEnumerable<IReportItem> items,
        RenderContext3 context, object item, int width, int height, bool canShrink = true, bool canGrow = true,
        bool consumeWhiteSpace = false)
    {
        // A null collection is treated as an empty container, so the canvas still takes its size
        // and whitespace rules.
        if (items == null)
            items = Enumerable.Empty<IReportItem>();

        // Each child is composed with auto sizing (null width and height) and placed at its own
        // design bounds.
        var childList = items.Select(child =>
            CanvasLayoutExtensions.Item(GetItemBounds(context, child), context.ComposeLayout(child, null, null), false));

        return CanvasLayoutExtensions.Canvas(childList, context.GalleyMode, item, width, height, canShrink, canGrow, consumeWhiteSpace);
    }

    private static Rect<int> GetItemBounds(RenderContext3 context, IReportItem reportItem)
    {
        // Fixed pages get their size from FixedPageLayouts rather than from stored bounds, because
        // the design bounds do not give their effective size.
        if (reportItem is IFixedPage page)
        {
            var location = ReportItemExtensions2.Location(page);
            var size = FixedPageLayouts.GetSize(context, page);
            return new Rect<int>(location, size);
        }

        return ReportItemExtensions2.GetBounds(reportItem);
    }
}
}
