/*
 * Draws each index of a four-view series as an ErrorBarElement. BeginPoint caches the series, its
 * point views and a fresh element. GetPointLocation reads that cached state for each index, and
 * EndPoint nulls it again. GetPointLocation therefore only works between those two calls.
 */
using GrapeCity.QuaveRen.Chart.Core.Draw;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
  sealed internal class CandlestickRenderer : SeriesRendererBase
  {
    private SeriesViewCollection values;
    private ErrorBarElement errorBar;
    private DataSeries series;

    public CandlestickRenderer(ChartLayer a) : base(a)
    {
    }

    protected override void BeginPoint(ChartRendererBase a, DataSeries b)
    {
      this.values = b.Points;
      this.errorBar = new ErrorBarElement();
      this.series = b;
    }

    protected override void EndPoint(ChartRendererBase a, DataSeries b)
    {
      this.values = (SeriesViewCollection) null;
      this.errorBar = (ErrorBarElement) null;
      this.series = (DataSeries) null;
    }

    protected override void GetPointLocation(ChartRendererBase a, float p, int index, out PointF p1)
    {
      // If any of the four views reports the index as selected, the point gets PointF.Empty and
      // nothing is drawn.
      for (int index1 = 0; index1 < 4; ++index1)
      {
        if (this.values[index1].IsSelected(index))
        {
          p1 = PointF.Empty;
          return;
        }
      }
      AxisBase2 axis = this.Context.TargetSpace;
      // Each of views 0 to 3 is mapped through the target axis, and the four positions become the
      // bar bounds at x position p.
      double num1 = axis.ValueToPosition(this.values[0][index]);
      double num2 = axis.ValueToPosition(this.values[1][index]);
      double num3 = axis.ValueToPosition(this.values[2][index]);
      double num4 = axis.ValueToPosition(this.values[3][index]);
      this.errorBar.SetBounds(p, num1, num2, num3, num4);
      // The style is read at FirstIndex + index, while the value views are read at index itself.
      this.errorBar.ErrorBar = this.series.Presentation[this.FirstIndex + index].bacr as ErrorBarStyle;
      this.errorBar.Draw(a);
      // The reported location is at view 0's position.
      p1 = new PointF(p, (float) num1);
    }

    public override int MapSeriesIndex(SeriesIndexes a)
    {
      // A Count of four matches the four views read above, and other indexes use the base mapping.
      if (a == SeriesIndexes.Count)
        return 4;
      return base.MapSeriesIndex(a);
    }

    public override LegendEntryBase[] CreateLegendEntries(DataSeries a)
    {
      return new LegendEntryBase[1]
      {
        (LegendEntryBase) new LegendShapeEntry(a, LegendRendererBase.GetSeriesName(a))
      };
    }
  }
}
