/*
 * Keeps a RefText series format and a ChartReference trend style, both starting null and assigned
 * without checks.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class OutlineHolder
{
  private RefText seriesFormat;
  private ChartReference trendStyle;

  public RefText SeriesFormat
  {
    get => this.seriesFormat;
    set => this.seriesFormat = value;
  }

  public ChartReference TrendStyle
  {
    get => this.trendStyle;
    set => this.trendStyle = value;
  }
}
