/*
 * Draws area series as a curve with tension 0.5, plus a fill under the curve and rectangular drops
 * at its ends. DrawSegmentOutline trims duplicate-X end points, then steps from -1 to 3. Steps -1
 * and 3 may add a horizontal drop, depending on the renderer's orientation. Steps 0 and 2 add
 * vertical drops at the curve's ends, and step 1 adds the ribbon and the curve fill. The step
 * order fixes the order in which items are added. Drop heights use minY and maxY.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  sealed internal class SplineRenderer : AreaSeriesBase
  {
    /// <summary>
    /// Used for both the ribbon and the fill curve.
    /// </summary>
    private float tension = 0.5f;

    public SplineRenderer(ChartLayer a) : base(a, true)
    {
    }

    protected override void DrawSegmentOutline(
      ChartRendererBase a,
      System.Collections.ArrayList b,
      DataSeries c)
    {
      if (!(c.Style is ShadowStyle g) || b.Count < 2)
        return;
      int count = b.Count;
      int num1 = 0;
      // A last or first point that shares X with its neighbour is dropped, and fewer than two
      // remaining points draws nothing.
      if (((PointF) b[count - 1]).X == ((PointF) b[count - 2]).X)
        --count;
      if (((PointF) b[0]).X == ((PointF) b[1]).X)
      {
        --count;
        num1 = 1;
      }
      if (count < 2)
        return;
      PointF[] pointFArray1 = new PointF[count];
      for (int index = 0; index < count; ++index)
        pointFArray1[index] = (PointF) b[index + num1];
      Backdrop backdrop1 = (Backdrop) null;
      // ShadowFill is preferred over Fill, and with neither the backdrop is null.
      if (g.ShadowFill != null)
        backdrop1 = g.ShadowFill.babj;
      else if (g.Fill != null)
        backdrop1 = g.Fill.babj;
      StrokedRibbonRenderer ribbon = new StrokedRibbonRenderer(((BorderStyle2) g).BorderLine, backdrop1, g.Blur, this.tension, pointFArray1);
      // A zero-weight edge is removed, and a ribbon with neither edge nor fill is skipped at step
      // 1.
      if (ribbon.Edge != null && ribbon.Edge.Weight == 0)
        ribbon.Edge = null;
      for (int step = -1; step < 4; ++step)
      {
        if (step == 1)
        {
          if (ribbon.Edge != null || ribbon.Fill != null)
            a.AddItem(ribbon);
          this.FillCurveArea(a, ((BorderStyle2) g).BorderLine, backdrop1, pointFArray1);
        }
        else if (step == 0 || step == 2)
        {
          PointF first = (PointF) b[0];
          // Without kxc, the ends swap: step 0 uses the last trimmed point and step 2 the first.
          bool flipped = !a.ContainsPointAt(OrientationKind.kxc);
          PointF edge = pointFArray1[flipped ? (step == 0 ? count - 1 : 0) : (step == 0 ? 0 : count - 1)];
          // A vertical drop is drawn only when that end's Y differs from the untrimmed first
          // point's Y.
          if (edge.Y != first.Y)
            this.DrawVerticalDrop(a, g, first, edge);
        }
        else if (step == 3 && a.ContainsPointAt(-OrientationKind.kxd) || step == -1 && a.ContainsPointAt(OrientationKind.kxd))
        {
          // The horizontal drop runs from the untrimmed first point to the last trimmed point and
          // is skipped when their X values match.
          PointF start = (PointF) b[0];
          PointF end = pointFArray1[count - 1];
          if (start.X != end.X)
            this.DrawHorizontalDrop(a, g, start, end);
        }
      }
    }

    /// <summary>
    /// Within a state scope, moves the origin to (d.X, c.Y) with rotated axes and adds a rectangle
    /// Blur wide and d.Y - c.Y tall. The backdrop comes from Fill or else ShadowFill. A gradient
    /// with Gradient 0 becomes a solid of its second colour; otherwise it is fitted to a Blur by
    /// (maxY - minY) box.
    /// </summary>
    private void DrawVerticalDrop(ChartRendererBase a, ShadowStyle b, PointF c, PointF d)
    {
      using (new ChartRendererBase.StateScope(a))
      {
        a.SetPoints(a.BasePoint + new OrientationKind(d.X, c.Y, 0.0f), -OrientationKind.kxe, OrientationKind.kxd);
        RectangleF barBound = new RectangleF(0.0f, 0.0f, b.Blur, this.maxY - this.minY);
        Backdrop backdrop = b.Fill != null ? b.Fill.babj : b.ShadowFill.babj;
        if (backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient && backdrop.Gradient == 0)
          backdrop = new Backdrop(backdrop.GraphicsColor2);
        else
          backdrop.FitToRectangle(barBound);
        RectanglePolygon polygon = new RectanglePolygon(((BorderStyle2) b).BorderLine, backdrop, 0.0f, 0.0f, b.Blur, d.Y - c.Y);
        a.AddItem(polygon);
      }
    }

    private void DrawHorizontalDrop(ChartRendererBase a, ShadowStyle b, PointF c, PointF d)
    {
      using (new ChartRendererBase.StateScope(a))
      {
        // Origin moves to (c.X, 0). The rectangle is d.X - c.X long and Blur thick, and the
        // gradient is fitted to its absolute length.
        a.SetPoints(a.BasePoint + new OrientationKind(c.X, 0.0f, 0.0f), OrientationKind.kxc, -OrientationKind.kxe);
        RectangleF barBound = new RectangleF(0.0f, 0.0f, Math.Abs(d.X - c.X), b.Blur);
        Backdrop backdrop = b.Fill != null ? b.Fill.babj : b.ShadowFill.babj;
        if (backdrop.GraphicsBackdropStyle == BackdropStyle.Gradient && backdrop.Gradient == 0)
          backdrop = new Backdrop(backdrop.GraphicsColor2);
        else
          backdrop.FitToRectangle(barBound);
        RectanglePolygon polygon = new RectanglePolygon(((BorderStyle2) b).BorderLine, backdrop, 0.0f, 0.0f, d.X - c.X, b.Blur);
        a.AddItem(polygon);
      }
    }

    /// <summary>
    /// Flattens the curve with tolerance 1 and pads one point at each end. The padded points copy X
    /// from the first and last curve points and leave Y at 0, so the filled polygon closes along Y
    /// = 0. For example, 10 flattened points become 12.
    /// </summary>
    private void FillCurveArea(ChartRendererBase a, Line b, Backdrop c, PointF[] d)
    {
      GraphicsPath path = new GraphicsPath();
      using (path)
      {
        path.AddCurve(d, this.tension);
        path.Flatten(new Matrix(), 1f);
        int length = path.PathPoints.Length;
        PointF[] points = new PointF[length + 2];
        path.PathPoints.CopyTo((Array) points, 1);
        points[0].X = path.PathPoints[0].X;
        points[length + 1].X = path.PathPoints[length - 1].X;
        a.FillBackdrop(c, points);
      }
    }

    public override LegendEntryBase[] CreateLegendEntries(DataSeries a)
    {
      return GetEntries(a, StdLegendMarkers.Area);
    }
  }
}
