/*
 * Holds the seven group-side values that ChartDataWrapper exposes: two read-only lists,
 * ChartOptions, SeriesModelList, AxisContainer, ChartPlotLinks and ExtensionList. Properties
 * assign fields directly with no validation or defaults, so every member starts null.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartGroupData
{
  /// <summary>
  /// Stores the list reference given to the setter, so if a caller keeps a mutable list behind it,
  /// later changes to that list show through here.
  /// </summary>
  private IReadOnlyList<ChartBackdropModel> seriesItems;
  private ChartOptions seriesStyle;
  private IReadOnlyList<ChartModel3> pointItems;
  private SeriesModelList options;
  private AxisContainer colorScheme;
  private ChartPlotLinks valueRange;
  private ExtensionList chartLayout;

  public IReadOnlyList<ChartBackdropModel> SeriesItems
  {
    get => this.seriesItems;
    set => this.seriesItems = value;
  }

  public ChartOptions SeriesStyle
  {
    get => this.seriesStyle;
    set => this.seriesStyle = value;
  }

  public IReadOnlyList<ChartModel3> PointItems
  {
    get => this.pointItems;
    set => this.pointItems = value;
  }

  public SeriesModelList Options
  {
    get => this.options;
    set => this.options = value;
  }

  public AxisContainer ColorScheme
  {
    get => this.colorScheme;
    set => this.colorScheme = value;
  }

  public ChartPlotLinks ValueRange
  {
    get => this.valueRange;
    set => this.valueRange = value;
  }

  public ExtensionList ChartLayout
  {
    get => this.chartLayout;
    set => this.chartLayout = value;
  }
}
