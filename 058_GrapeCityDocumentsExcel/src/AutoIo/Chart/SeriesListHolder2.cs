/*
 * Groups a read-only list of ChartSeriesWrapper items with one ExtensionList layout; both are
 * plain fields that start null, and the list reference is kept as given.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class SeriesListHolder2
{
  private IReadOnlyList<ChartSeriesWrapper> seriesItems;
  private ExtensionList chartLayout;

  public IReadOnlyList<ChartSeriesWrapper> SeriesItems
  {
    get => this.seriesItems;
    set => this.seriesItems = value;
  }

  public ExtensionList ChartLayout
  {
    get => this.chartLayout;
    set => this.chartLayout = value;
  }
}
