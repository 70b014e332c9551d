/*
 * Draws markers sized by a third value view. LayoutLegend first scans every series to size a
 * SeriesPointBuffer. Then, per series, it sets maxSize, baseSize and sizeScale from the style and
 * calls DrawMarker, whose ScaleValue reads those fields, so they must be set for the same series
 * first. SplitValues and GetPointRange are the hooks subclasses use to change which views and
 * indices are drawn. Each drawn marker's position also goes into the buffer, which is added to the
 * context's shapes.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  internal class MarkerSeriesRenderer : LegendRendererBase
  {
    /// <summary>
    /// Largest marker size for the current series.
    /// </summary>
    private float maxSize;
    /// <summary>
    /// Size added to every scaled value.
    /// </summary>
    private double baseSize;
    /// <summary>
    /// Pixels per size unit. At 0, every marker is baseSize clamped to [1, maxSize].
    /// </summary>
    private double sizeScale = 1.0;

    public MarkerSeriesRenderer(ChartLayer a) : base(a)
    {
    }

    public override void LayoutLegend(ChartRendererBase a, ref RenderContext b)
    {
      IEnumerable enumerable = this.__n8cd7613cbba05ca501511efb();
      int seriesCount = 0;
      int a1 = 0;
      // The first pass finds the widest index range so that the buffer can hold every series.
      foreach (DataSeries item in enumerable)
      {
        int num1;
        int num2;
        this.GetPointRange(item, out num1, out num2);
        a1 = Math.Max(a1, num2 - num1 + 1);
        ++seriesCount;
      }
      SeriesPointBuffer a2 = new SeriesPointBuffer(this.Context, b.Scale, b.Index, false);
      a2.AllocatePoints(seriesCount, a1);
      int index = 0;
      // The second pass visits series in the same order, and index gives each one its buffer row.
      foreach (DataSeries c in enumerable)
      {
        // A style that is not a MarkerStyle2 falls back to a circle marker with no border style.
        MarkerStyle2 markerStyle = c.Style as MarkerStyle2 ?? new MarkerStyle2((BorderStyle2) null, LegendMarker.MarkerType.Circle);
        // maxSize is the shorter axis length times Size. For example, lengths 400 and 300 with
        // Size 0.1 give 30.
        this.maxSize = (float) Math.Min(this.Context.SourceSpace.Length, this.Context.TargetSpace.Length) * markerStyle.Size;
        double num1 = markerStyle.XValue;
        double num2 = markerStyle.YValue;
        // A NaN XValue becomes the size view's max, and a NaN YValue becomes its min.
        if (double.IsNaN(num1) || double.IsNaN(num2))
        {
          double min;
          double max;
          c.Points[this.MapSeriesIndex(SeriesIndexes.Value)].GetMinMax(out min, out max);
          if (double.IsNaN(num1))
            num1 = max;
          if (double.IsNaN(num2))
            num2 = min;
        }
        this.baseSize = num2;
        // The reference value num1 maps to maxSize - 1 above baseSize. For example, maxSize 30 and
        // num1 58 give 0.5. A zero reference or a maxSize of 1 or less gives 0.
        this.sizeScale = num1 == 0.0 || (double) this.maxSize <= 1.0 ? 0.0 : Math.Abs(((double) this.maxSize - 1.0) / num1);
        this.DrawMarker(a, c, index++, a2);
      }
      a2.SetEntries(this.__n8cd7613cbba05ca501511efb());
      b.Shapes.Add((object) a2);
    }

    protected void DrawMarker(ChartRendererBase a, DataSeries b, int c, SeriesPointBuffer d)
    {
      int minBar;
      int maxBar;
      this.GetPointRange(b, out minBar, out maxBar);
      // An empty range draws nothing.
      if (maxBar < minBar)
        return;
      SeriesView datax;
      SeriesView data1;
      SeriesView data2;
      this.SplitValues(b, out datax, out data1, out data2);
      DataMarker marker = new DataMarker(LegendMarker.MarkerType.None, PointF.Empty, 0.0f);
      for (int index = minBar; index <= maxBar; ++index)
      {
        // An index is skipped when data1 is null, when data1 reports it visible, or when any of
        // the three views reports it selected.
        if (data1 != null && !data1.IsVisible(index) && !datax.IsSelected(index) && !data1.IsSelected(index) && !data2.IsSelected(index))
        {
          using (new ChartExtensions.DrawScope(b.MouseHandler, a, index))
          {
            BorderStyle2 style = b.Presentation[index].bacr as BorderStyle2;
            // The per-point style is wrapped as a circle marker when it is not a MarkerStyle2.
            MarkerStyle2 markerStyle = style as MarkerStyle2 ?? new MarkerStyle2(style, LegendMarker.MarkerType.Circle);
            // X maps through the source axis and Y through the target axis.
            PointF pointF = new PointF((float) this.Context.SourceSpace.ValueToPosition(datax[index]), (float) this.Context.TargetSpace.ValueToPosition(data1[index]));
            marker.MarkerType = markerStyle.Shape;
            marker.Outline = ((BorderStyle2) markerStyle).Stroke;
            marker.Location = pointF;
            marker.Size = this.ScaleValue(data2[index]);
            // The fill is flagged InvertedY and fitted to a square of side Size centred on the
            // point.
            if (markerStyle.Fill != null)
            {
              markerStyle.Fill.babj.InvertedY = true;
              RectangleF barBound = new RectangleF(pointF.X, pointF.Y, 0.0f, 0.0f);
              barBound.Inflate(marker.Size / 2f, marker.Size / 2f);
              markerStyle.Fill.babj.FitToRectangle(barBound);
              marker.Backdrop = markerStyle.Fill.babj;
            }
            // The buffered point is shifted by half the marker size in Y and stored at row c,
            // column index - minBar.
            pointF.Y += marker.Size / 2f;
            d.SetPoint(c, index - minBar, pointF);
            a.AddItem(marker);
          }
        }
      }
    }

    /// <summary>
    /// Scales linearly and clamps to [1, maxSize], after first rounding the value to float. With
    /// sizeScale 0.5, baseSize 2 and maxSize 30: 10 gives 7, 100 gives 30 and -10 gives 1.
    /// </summary>
    protected float ScaleValue(double a)
    {
      double num = (double) (float) a * this.sizeScale + this.baseSize;
      num = Math.Min((double) this.maxSize, num);
      num = Math.Max(1.0, num);
      return (float) num;
    }

    public override int MapSeriesIndex(SeriesIndexes a)
    {
      int num;
      switch (a)
      {
        // View 0 holds X, view 1 holds Y and view 2 holds size.
        case SeriesIndexes.Count:
          num = 3;
          break;
        case SeriesIndexes.Value:
          num = 2;
          break;
        case SeriesIndexes.XValue:
          num = 0;
          break;
        case SeriesIndexes.YValue:
          num = 1;
          break;
        default:
          num = -1;
          break;
      }
      return num;
    }

    protected virtual void SplitValues(
      DataSeries a,
      out SeriesView datax,
      out SeriesView data1,
      out SeriesView data2)
    {
      int count = a.Points.Count;
      int num = 3;
      // A series with fewer than three views throws.
      if (count < num)
        throw new InvalidOperationException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, StringTable.GetString(50911), (object) 3));
      datax = a.Points[0];
      data1 = a.Points[1];
      data2 = a.Points[2];
    }

    /// <summary>
    /// The range covers every index of the first view. An empty view gives maxBar -1, so DrawMarker
    /// returns.
    /// </summary>
    protected virtual void GetPointRange(DataSeries a, out int minBar, out int maxBar)
    {
      minBar = 0;
      maxBar = a.FirstPoint.Count - 1;
    }

    public override LegendEntryBase[] CreateLegendEntries(DataSeries a)
    {
      return this.GetEntries(a, StdLegendMarkers.Bar);
    }
  }
}
