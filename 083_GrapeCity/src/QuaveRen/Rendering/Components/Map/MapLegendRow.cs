/*
 * Lays out legend cells side by side with an optional background colour. MeasuredSize is
 * recomputed from the cells' last measured sizes on every read, so the cells must be measured
 * first. Arrange records only the row's bounds, and each cell keeps its own arranged bounds.
 * Render paints the background and then each cell in order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
  internal sealed class MapLegendRow
  {
    private readonly IItemCollection<MapLegendCell> _cells;

    public MapLegendRow(IEnumerable<MapLegendCell> cells)
    {
      if (cells == null) throw new ArgumentNullException(nameof(cells));
      _cells = cells.ToItemCollection();
    }

    public IItemCollection<MapLegendCell> Cells => _cells;

    public string Backcolor { get; set; }

    public bool IsHidden { get; set; }

    public RectangleFEx ArrangedBounds { get; private set; }

    public SizeFEx MeasuredSize
    {
      get
      {
        // Widths add up and height is the tallest cell. Cells of 30×10 and 50×20 give 80×20, and
        // an empty row gives 0×0.
        float width = 0;
        float height = 0;
        foreach (var cell in Cells)
        {
          width += cell.MeasuredSize.Width;
          height = Math.Max(height, cell.MeasuredSize.Height);
        }

        return new SizeFEx(width, height);
      }
    }

    public void Arrange(ITextMetricsProvider tm, RectangleFEx rect) => ArrangedBounds = rect;

    public void Render(IMapRenderDevice context)
    {
      // The background is filled before the cells so they paint over it. A null or empty colour
      // string skips the fill.
      if (!string.IsNullOrEmpty(Backcolor))
      {
        using (var brush = context.Canvas.CreateSolidBrush(ColorExtension.ToColor(Backcolor)))
        {
          context.Canvas.FillRectangle(brush, ArrangedBounds);
        }
      }
      foreach (var cell in Cells) cell.Render(context);
    }
  }
}
