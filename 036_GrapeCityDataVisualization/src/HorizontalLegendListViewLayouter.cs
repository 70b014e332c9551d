/*
 * Lays out legend rectangles along a horizontal strip in three groups: left-aligned,
 * center-aligned and right-aligned. Each push call adds one view, its rectangle and its margin to
 * a group chosen by the view option's hAlign. layout must be called after every push, because it
 * sets each rectangle's left from all groups at once. Left items are packed from the strip's
 * start, right items from its end, and center items are centered in the space between; all items
 * then go to layoutVertical in left, center, right order.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

internal class HorizontalLegendListViewLayouter : ILegendListViewLayouter
{
    readonly IRectangle _rect;
    readonly List<List<_LegendRect>> _groups;

    public HorizontalLegendListViewLayouter(IRectangle a)
    {
        _rect = a;
        _groups = new List<List<_LegendRect>> { new List<_LegendRect>(), new List<_LegendRect>(), new List<_LegendRect>() };
    }

    /// <summary>
    /// A null value and any value other than left or right go to the center group, index 1; left
    /// gives 0 and right gives 2.
    /// </summary>
    public static double GetGroupIndex(HAlign? a) =>
        a == null ? 1.0 : a == HAlign.left ? 0 : a == HAlign.right ? 2 : 1.0;

    public void push(ILegendView a, IRectangle b)
    {
        var option = a._option;
        var legendRect = new _LegendRect();
        legendRect.view = a;
        legendRect.rect = b;
        legendRect.margin = a._margin();
        _groups.get(GetGroupIndex(option.hAlign)).push(legendRect);
    }

    double GetTotalWidth(List<_LegendRect> items, an margins) =>
        items.reduce((double total, _LegendRect legendRect) => total + legendRect.rect.width + margins.d().Value, 0.0);

    public void layout()
    {
        var bounds = _rect;
        var leftItems = _groups.get(GetGroupIndex(HAlign.left));
        var rightItems = _groups.get(GetGroupIndex(HAlign.right));
        var centerItems = _groups.get(GetGroupIndex(HAlign.center));
        // The right group is reversed in place and then walked backwards below, so right items are
        // placed in push order, with the first one pushed nearest the right edge.
        rightItems.reverse();

        var margins = new an(leftItems.concat(centerItems, rightItems).map(legendRect => legendRect.margin), false);
        var position = margins.d().Value;
        foreach (var leftItem in leftItems)
        {
            leftItem.rect.left = bounds.left + position;
            position += leftItem.rect.width + margins.d().Value;
        }
        margins.a();

        var centerWidth = GetTotalWidth(centerItems, margins);
        var rightWidth = GetTotalWidth(rightItems, margins);
        var width = bounds.width;
        // If the groups need more than the bounds width, the width grows so right items sit after
        // the others instead of overlapping them; e.g. width 100, position 60, center 30, right 20
        // gives 110.
        if (position + centerWidth + rightWidth > width)
            width = position + centerWidth + rightWidth;

        var end = bounds.left + width;
        var spacing = margins.e().Value;
        var offset = spacing;
        for (var index = rightItems.Count - 1; index >= 0; index -= 1)
        {
            var rightItem = rightItems.get(index);
            rightItem.rect.left = end - rightItem.rect.width - offset;
            spacing = margins.e().Value;
            offset += rightItem.rect.width + spacing;
        }

        var remaining = width - position - offset;
        // The center block is shifted by half the leftover gap, with the last spacing added back;
        // e.g. width 200, position 40, offset 50, centerWidth 60, spacing 10 gives 40 + (110 - 60
        // + 10) / 2 = 70.
        position += (remaining - centerWidth + spacing) / 2;
        margins.b();

        foreach (var centerItem in centerItems)
        {
            centerItem.rect.left = bounds.left + position;
            position += centerItem.rect.width + margins.d().Value;
        }

        var layouter = new _LegendViewLayouter(bounds);
        layouter.layoutVertical(leftItems.concat(centerItems, rightItems));
    }
}
