/*
 * Lays out legend rectangles down a vertical strip in three groups: top-aligned, middle-aligned
 * and bottom-aligned. Each push call adds one view, its rectangle and its margin to a group chosen
 * by the view option's vAlign. layout must run after every push, because it sets each rectangle's
 * top from all groups together. Top items stack from the strip's top, bottom items from its
 * bottom, and middle items are centered in the gap between; all items are then passed to
 * layoutHorizontal in top, middle, bottom order.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

internal class VerticalLegendListViewLayouter : ILegendListViewLayouter
{
    readonly IRectangle _rect;
    readonly List<List<_LegendRect>> _groups;

    public VerticalLegendListViewLayouter(IRectangle a)
    {
        _rect = a;
        _groups = new List<List<_LegendRect>> { new List<_LegendRect>(), new List<_LegendRect>(), new List<_LegendRect>() };
    }

    /// <summary>
    /// A null value and any value other than top or bottom go to the middle group, index 1; top
    /// gives 0 and bottom gives 2.
    /// </summary>
    public static double GetGroupIndex(VAlign? a) =>
        a == null ? 1.0 : a == VAlign.top ? 0 : a == VAlign.bottom ? 2 : 1.0;

    public void push(ILegendView a, IRectangle b)
    {
        var option = a._option;
        var legendRect = new _LegendRect();
        legendRect.view = a;
        legendRect.rect = b;
        legendRect.margin = a._margin();
        _groups.get(GetGroupIndex(option.vAlign)).push(legendRect);
    }

    double GetTotalHeight(List<_LegendRect> items, an margins) =>
        items.reduce((double total, _LegendRect legendRect) => total + legendRect.rect.height + margins.d().Value, 0.0);

    public void layout()
    {
        var bounds = _rect;
        var topItems = _groups.get(GetGroupIndex(VAlign.top));
        var bottomItems = _groups.get(GetGroupIndex(VAlign.bottom));
        var middleItems = _groups.get(GetGroupIndex(VAlign.middle));
        // Reversing here and walking the list backwards below places bottom items in push order,
        // the first one pushed sitting lowest.
        bottomItems.reverse();

        var margins = new an(topItems.concat(middleItems, bottomItems).map(legendRect => legendRect.margin), true);
        var position = margins.d().Value;
        foreach (var topItem in topItems)
        {
            topItem.rect.top = bounds.top + position;
            position += topItem.rect.height + margins.d().Value;
        }
        margins.a();

        var middleHeight = GetTotalHeight(middleItems, margins);
        var bottomHeight = GetTotalHeight(bottomItems, margins);
        var height = bounds.height;
        // When the groups are taller than the bounds, height grows so bottom items stack below the
        // rest; e.g. height 80, position 50, middle 20, bottom 30 gives 100.
        if (position + middleHeight + bottomHeight > height)
            height = position + middleHeight + bottomHeight;

        var end = bounds.top + height;
        var spacing = margins.e().Value;
        var offset = spacing;
        for (var index = bottomItems.Count - 1; index >= 0; index -= 1)
        {
            var bottomItem = bottomItems.get(index);
            bottomItem.rect.top = end - bottomItem.rect.height - offset;
            spacing = margins.e().Value;
            offset += bottomItem.rect.height + spacing;
        }

        var remaining = height - position - offset;
        // The middle block moves down by half the leftover gap, plus the last spacing; e.g. height
        // 300, position 60, offset 40, middleHeight 100, spacing 20 gives 60 + (200 - 100 + 20) /
        // 2 = 120.
        position += (remaining - middleHeight + spacing) / 2;
        margins.b();

        foreach (var middleItem in middleItems)
        {
            middleItem.rect.top = bounds.top + position;
            position += middleItem.rect.height + margins.d().Value;
        }

        var layouter = new _LegendViewLayouter(bounds);
        layouter.layoutHorizontal(topItems.concat(middleItems, bottomItems));
    }
}
