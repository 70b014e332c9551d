/*
 * Keeps two references, GridLines and AxisInfo, with no checks. ChartSeriesWrapper creates one of
 * these only when needed and forwards both of its properties of those names to it.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class AxisInfoHolder
{
  private TrendLineGroup gridLines;
  private SeriesLinkSet axisInfo;

  public TrendLineGroup GridLines
  {
    get => this.gridLines;
    set => this.gridLines = value;
  }

  public SeriesLinkSet AxisInfo
  {
    get => this.axisInfo;
    set => this.axisInfo = value;
  }
}
