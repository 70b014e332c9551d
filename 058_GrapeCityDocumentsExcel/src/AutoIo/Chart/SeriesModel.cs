/*
 * Stores nine series values: ChartTitleText, ChartLabelText and ChartCaptionText parts, a RefText
 * value format, two ChartPlotLinks ranges, a MarkerHolder, a ShapeStyleSet and an ExtensionList
 * layout. Properties write fields directly, so each reads null until set. SeriesModelList is a
 * SingleOrListContainer of this type.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class SeriesModel
{
  private ChartTitleText seriesData;
  private ChartLabelText markerData;
  private ChartCaptionText lineData;
  private RefText valueFormat;
  /// <summary>
  /// MinRange and MaxRange are independent slots; no ordering between them is enforced here.
  /// </summary>
  private ChartPlotLinks minRange;
  private ChartPlotLinks maxRange;
  private MarkerHolder fillData;
  private ShapeStyleSet fontFormat;
  private ExtensionList layoutData;

  public ChartTitleText SeriesData
  {
    get => this.seriesData;
    set => this.seriesData = value;
  }

  public ChartLabelText MarkerData
  {
    get => this.markerData;
    set => this.markerData = value;
  }

  public ChartCaptionText LineData
  {
    get => this.lineData;
    set => this.lineData = value;
  }

  public RefText ValueFormat
  {
    get => this.valueFormat;
    set => this.valueFormat = value;
  }

  public ChartPlotLinks MinRange
  {
    get => this.minRange;
    set => this.minRange = value;
  }

  public ChartPlotLinks MaxRange
  {
    get => this.maxRange;
    set => this.maxRange = value;
  }

  public MarkerHolder FillData
  {
    get => this.fillData;
    set => this.fillData = value;
  }

  public ShapeStyleSet FontFormat
  {
    get => this.fontFormat;
    set => this.fontFormat = value;
  }

  public ExtensionList LayoutData
  {
    get => this.layoutData;
    set => this.layoutData = value;
  }
}
