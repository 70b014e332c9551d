/*
 * Turns line-series segments into stroked ribbons. CreateSegment builds a StrokedRibbonRenderer
 * only for a SoftShadowStyle, and DrawPolyline gives that ribbon the segment's points and adds it
 * to the renderer.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  sealed internal class AreaPainter : LineSeries
  {
    public AreaPainter(ChartLayer a) : base(a)
    {
    }

    protected override ChartItem CreateSegment(ElementStyle a)
    {
      ChartItem item = (ChartItem) null;
      if (a is SoftShadowStyle style)
        item = (ChartItem) new StrokedRibbonRenderer(((BorderStyle2) style).BorderLine, style.Fill.babj, style.Blur, style.Softness, (PointF[]) null);
      return item;
    }

    protected override void DrawPolyline(
      ChartRendererBase a,
      ChartItem b,
      PointF[] c,
      LineJoin d)
    {
      // Nothing is added when a style gave no ribbon (null) or when the run has zero or one point.
      if (!(b is StrokedRibbonRenderer ribbon) || c.Length <= 1)
        return;
      ribbon.Points = c;
      a.AddItem(ribbon);
    }
  }
}
