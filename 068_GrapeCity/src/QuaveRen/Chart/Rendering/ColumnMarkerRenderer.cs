/*
 * Marker renderer whose X positions are generated rather than read. SplitValues builds an X view
 * from the source axis scale and takes Y and size from the series' first two views. GetPointRange
 * limits drawn indices to the visible part of the scale.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using System;
using System.Globalization;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  sealed internal class ColumnMarkerRenderer : MarkerSeriesRenderer
  {
    public ColumnMarkerRenderer(ChartLayer a) : base(a)
    {
    }

    protected override void SplitValues(
      DataSeries a,
      out SeriesView datax,
      out SeriesView data1,
      out SeriesView data2)
    {
      int count = a.Points.Count;
      int num = this.MapSeriesIndex(SeriesIndexes.Count);
      // A series with fewer views than the Count mapping, which is two here, throws.
      if (count < num)
        throw new InvalidOperationException(string.Format((IFormatProvider) CultureInfo.CurrentCulture, StringTable.GetString(50729), (object) 3));
      // X values come from a ValueRange built from 0.5 and ScaleMax + 0.5, not from series data.
      datax = new SeriesView(new ValueRange(0.5, this.Context.SourceSpace.ScaleMax + 0.5));
      data1 = a.Points[0];
      data2 = a.Points[1];
    }

    protected override void GetPointRange(DataSeries a, out int minBar, out int maxBar)
    {
      minBar = Math.Max((int) this.Context.SourceSpace.ScaleMin, 0);
      // Both bounds are truncated, clamped to the series length and kept at 0 or above. For
      // example, ScaleMin 2.7, ScaleMax 8.2 and 5 points give indices 2 to 4.
      maxBar = Math.Min((int) this.Context.SourceSpace.ScaleMax - 1, a.FirstPoint.Count - 1);
    }

    /// <summary>
    /// YValue maps to view 0, the Y view, and Value to view 1, the size view.
    /// </summary>
    public override int MapSeriesIndex(SeriesIndexes a)
    {
      int num;
      switch (a)
      {
        // XValue and any other index map to -1 because X comes from the generated range.
        case SeriesIndexes.Count:
          num = 2;
          break;
        case SeriesIndexes.Value:
          num = 1;
          break;
        case SeriesIndexes.YValue:
          num = 0;
          break;
        default:
          num = -1;
          break;
      }
      return num;
    }
  }
}
