/*
 * Computes the bounding box of a set of map spatial elements, shifted by each element's offset, on
 * first access to any limit and caches it. An empty result becomes a zero rectangle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Afi = GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  internal sealed class SpatialElementLimits : Afi::IMapLimits
  {
    private readonly System.Lazy<System.Drawing.RectangleF> _bounds;
    public SpatialElementLimits(IEnumerable<Afi::IMapSpatialElement> elements)
    {
      if (elements == null) throw new ArgumentNullException(nameof(elements));
      _bounds = new System.Lazy<RectangleF>(() =>
      {
        // Elements without a shape are skipped; each shape rectangle is moved by OffsetX/OffsetY
        // before the union, e.g. bounds at (10,20) with offset (5,-5) contribute a rectangle at
        // (15,15).
        var limits = elements.Where(x => x.Shape != null).Select(x => new RectangleF(x.Shape.Bounds.X + (float)x.OffsetX, x.Shape.Bounds.Y + (float)x.OffsetY, x.Shape.Bounds.Width, x.Shape.Bounds.Height)).GetBounds();
        if (!limits.HasValue) return new RectangleF(0, 0, 0, 0);
        var bounds = limits.Value;
        // When both sizes are near zero (a single point), a 2x2 box centred on it is returned,
        // e.g. a point at (5,7) gives X 4 to 6 and Y 6 to 8, so the limits never collapse.
        if (bounds.Width < double.Epsilon && bounds.Height < double.Epsilon) return new RectangleF(bounds.X - 1, bounds.Y - 1, 2, 2);
        return bounds;
      });
    }
    public double MinimumX => Bounds.Left;
    public double MaximumX => Bounds.Right;
    public double MinimumY => Bounds.Top;
    public double MaximumY => Bounds.Bottom;
    private RectangleF Bounds => _bounds.Value;
  }
}
