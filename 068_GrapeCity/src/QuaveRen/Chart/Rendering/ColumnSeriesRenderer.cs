/*
 * Abstract base for renderers that share one index window across all their series. LayoutLegend
 * counts the series, finds the longest first view and sets FirstIndex and PointCount from the
 * source axis. Only then does it call RenderItems, which subclasses implement using those fields.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  internal abstract class ColumnSeriesRenderer : LegendRendererBase
  {
    protected int FirstIndex;
    protected int PointCount;
    protected int ItemCount;

    protected abstract void RenderItems(ChartRendererBase a, ref RenderContext b);

    protected ColumnSeriesRenderer(ChartLayer a)
      : base(a)
    {
    }

    public override void LayoutLegend(ChartRendererBase a, ref RenderContext b)
    {
      int a1 = 0;
      System.Collections.IEnumerable enumerable = this.__n8cd7613cbba05ca501511efb();
      this.ItemCount = 0;
      // ItemCount counts the series, and a1 keeps the longest first-view length.
      foreach (DataSeries item in enumerable)
      {
        ++this.ItemCount;
        a1 = System.Math.Max(a1, item.FirstPoint.Count);
      }
      if (this.ItemCount == 0)
        return;
      AxisBase2 axis = this.Context.SourceSpace;
      this.FirstIndex = (int) axis.ScaleMin;
      // PointCount is the truncated ScaleMax capped at the longest series, minus FirstIndex. For
      // example, ScaleMin 3, ScaleMax 10 and longest 7 give 4. Zero or fewer points, or a scale
      // whose max is not above its min, skips RenderItems.
      this.PointCount = System.Math.Min((int) axis.ScaleMax, a1) - this.FirstIndex;
      if (this.PointCount <= 0 || axis.ScaleMax <= axis.ScaleMin)
        return;
      this.RenderItems(a, ref b);
    }

    public override int MapSeriesIndex(SeriesIndexes a)
    {
      int num;
      switch (a)
      {
        // One view serves both Value and YValue.
        case SeriesIndexes.Count:
          num = 1;
          break;
        case SeriesIndexes.Value:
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
