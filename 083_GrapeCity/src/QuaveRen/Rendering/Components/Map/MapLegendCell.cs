/*
 * Wraps one legend element in padding. Measure takes the padding off the constraints before asking
 * the element for its size, then adds the padding back and clamps the result to the constraints.
 * Arrange only records the bounds. Render reads those recorded bounds, so Arrange must run first,
 * and it insets them by the padding before handing the inner rectangle to the element.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal sealed class MapLegendCell
  {
    public MapLegendCell(IMapLegendElement item) : this(item, default(MapPadding))
    {
    }

    public MapLegendCell(IMapLegendElement item, MapPadding padding)
    {
      if (item == null) throw new ArgumentNullException(nameof(item));
      Item = item;
      Padding = padding;
    }

    public IMapLegendElement Item { get; private set; }

    public MapPadding Padding { get; private set; }

    public SizeFEx MeasuredSize { get; private set; }

    public RectangleFEx ArrangedBounds { get; private set; }

    public SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constaints)
    {
      // The inner constraint never goes below zero. For example, a width of 100 with Padding.Width
      // 10 asks the item for 90, and an item answer of 95 becomes min(105, 100) = 100.
      var sz = Item.Measure(tm, new SizeFEx(Math.Max(constaints.Width - Padding.Width, 0), Math.Max(constaints.Height - Padding.Height, 0)));
      return MeasuredSize = new SizeFEx(Math.Min(sz.Width + Padding.Width, constaints.Width), Math.Min(sz.Height + Padding.Height, constaints.Height));
    }

    public void Arrange(ITextMetricsProvider tm, RectangleFEx bounds) => ArrangedBounds = bounds;

    public void Render(IMapRenderDevice context)
    {
      // This mirrors Measure: the item gets the arranged bounds minus the padding, with width and
      // height clamped at zero.
      var itemBounds = new RectangleFEx(
        ArrangedBounds.Left + Padding.Left,
        ArrangedBounds.Top + Padding.Top,
        Math.Max(ArrangedBounds.Width - Padding.Width, 0),
        Math.Max(ArrangedBounds.Height - Padding.Height, 0));

      Item.Render(context, itemBounds);
    }
  }
}
