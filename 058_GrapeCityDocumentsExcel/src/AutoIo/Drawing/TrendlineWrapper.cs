/*
 * Holds one TrendlineFormat; ShapeContainer creates this wrapper on first assignment to Trendline.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TrendlineWrapper
{
  private TrendlineFormat trendline;

  public TrendlineFormat Trendline
  {
    get => this.trendline;
    set => this.trendline = value;
  }
}
