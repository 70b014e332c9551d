/*
 * Stores a ChartNameHolder, a RefText link format, a list of ChartDataWrapper items, ChartOptions
 * and a ChartReference, all starting null. ChartWrapperData creates one on the first set of any of
 * its five link properties and forwards to it.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartLinkData
{
  private ChartNameHolder chartName;
  private RefText linkFormat;
  private IReadOnlyList<ChartDataWrapper> linkedItems;
  private ChartOptions linkStyle;
  private ChartReference linkTrend;

  public ChartNameHolder ChartName
  {
    get => this.chartName;
    set => this.chartName = value;
  }

  public RefText LinkFormat
  {
    get => this.linkFormat;
    set => this.linkFormat = value;
  }

  public IReadOnlyList<ChartDataWrapper> LinkedItems
  {
    get => this.linkedItems;
    set => this.linkedItems = value;
  }

  public ChartOptions LinkStyle
  {
    get => this.linkStyle;
    set => this.linkStyle = value;
  }

  public ChartReference LinkTrend
  {
    get => this.linkTrend;
    set => this.linkTrend = value;
  }
}
