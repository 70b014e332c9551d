/*
 * Renders clustered series as filled ribbons and makes area-style legend entries. DrawSegmentBody
 * trims duplicate-X end points from a segment and adds one StrokedRibbonRenderer. CreateEntry
 * copies shadow fill, stroke and border line into a legend item. Axis bounds are delegated to
 * LineSeriesRenderer.CalculateBounds.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  sealed internal class LegendMarkerRenderer : ClusteredSeriesBase, IAxisRangeCalculator
  {
    public LegendMarkerRenderer(ChartLayer a) : base(a)
    {
    }

    public override LegendEntryBase[] CreateLegendEntries(DataSeries a)
    {
      return GetEntries(a, StdLegendMarkers.Area);
    }

    public override LegendEntryBase CreateEntry(StdLegendMarkers a, ElementStyle b, string c, LegendMarker d)
    {
      LegendItem2 e = new LegendItem2();
      e.Markers = a;
      e.Text = c;
      e.Label = d;
      // For styles other than ShadowStyle, the entry keeps only markers, text and label.
      if (b is ShadowStyle f)
      {
        e.Placement = f.ShadowFill;
        e.Layout = new LineBorder(((BorderStyle2) f).Stroke, 0);
        e.Line = ((BorderStyle2) f).BorderLine;
      }
      return new LegendMarkerEntry(e);
    }

    protected override void DrawSegmentBody(ChartRendererBase a, System.Collections.ArrayList b, DataSeries c)
    {
      if (!(c.Style is SoftShadowStyle d) || b.Count < 2)
        return;
      int count = b.Count;
      int num = 0;
      // A last or first point that shares X with its neighbour is dropped. For example, X values
      // 1,1,2,3,3 bring count from 5 to 3, and copying starts at index 1, giving 1,2,3.
      if (((PointF) b[count - 1]).X == ((PointF) b[count - 2]).X)
        --count;
      if (((PointF) b[0]).X == ((PointF) b[1]).X)
      {
        --count;
        num = 1;
      }
      // When fewer than two points remain after trimming, no ribbon is drawn.
      if (count < 2)
        return;
      PointF[] pointFArray = new PointF[count];
      for (int index = 0; index < count; ++index)
        pointFArray[index] = (PointF) b[index + num];
      Backdrop backdrop1 = (Backdrop) null;
      // ShadowFill is preferred over Fill, and with neither the backdrop stays null.
      if (((ShadowStyle) d).ShadowFill != null)
        backdrop1 = ((ShadowStyle) d).ShadowFill.babj;
      else if (d.Fill != null)
        backdrop1 = d.Fill.babj;
      // Blur is multiplied by StackScale before it reaches the ribbon.
      StrokedRibbonRenderer ribbon = new StrokedRibbonRenderer(((BorderStyle2) d).BorderLine, backdrop1, this.StackScale * d.Blur, d.Softness, pointFArray);
      // A zero-weight edge is removed, and a ribbon with neither edge nor fill is not added.
      if (ribbon.Edge != null && ribbon.Edge.Weight == 0)
        ribbon.Edge = null;
      if (ribbon.Edge != null || ribbon.Fill != null)
        a.AddItem(ribbon);
    }

    protected override float GetSegmentWidth(DataSeries a)
    {
      // A ShadowStyle's Blur replaces the base segment width.
      return (a.Style as ShadowStyle)?.Blur ?? base.GetSegmentWidth(a);
    }

    public void Calculate(IAxisValues a, out double b, out double c)
    {
      LineSeriesRenderer.CalculateBounds(a, out b, out c);
    }
  }
}
