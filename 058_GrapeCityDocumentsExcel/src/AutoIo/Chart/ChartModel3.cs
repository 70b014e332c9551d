/*
 * Holds twelve independent references, from ShapeFormat through Layout, with field-backed
 * properties and no checks, so each starts null until set. Three of them, LabelSet, ErrorBarSet
 * and TrendlineSet, share the MarkerHolder type, and two, BorderFormat and OutlineFormat, share
 * RefText. ChartGroupData and ChartDataWrapper carry instances of this class in their PointItems
 * lists.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

internal class ChartModel3
{
  private TextRun2 shapeFormat;
  private ShapeStyleSet fontFormat;
  private SheetName axisGroup;
  private ChartFormulaHolder legendGroup;
  private ChartFormulaPair titleGroup;
  /// <summary>
  /// Three MarkerHolder slots of the same type follow; a value set through LabelSet is not seen
  /// through ErrorBarSet or TrendlineSet.
  /// </summary>
  private MarkerHolder labelSet;
  private MarkerHolder errorBarSet;
  private MarkerHolder trendlineSet;
  /// <summary>
  /// BorderFormat and OutlineFormat are separate RefText slots here, whereas ChartSeriesWrapper
  /// keeps its border in a BorderHolder and its outline in ChartSeriesOptions.
  /// </summary>
  private RefText borderFormat;
  private RefText outlineFormat;
  private ChartDataOptions plotArea;
  private ExtensionList layout;

  public TextRun2 ShapeFormat
  {
    get => this.shapeFormat;
    set => this.shapeFormat = value;
  }

  public ShapeStyleSet FontFormat
  {
    get => this.fontFormat;
    set => this.fontFormat = value;
  }

  public SheetName AxisGroup
  {
    get => this.axisGroup;
    set => this.axisGroup = value;
  }

  public ChartFormulaHolder LegendGroup
  {
    get => this.legendGroup;
    set => this.legendGroup = value;
  }

  public ChartFormulaPair TitleGroup
  {
    get => this.titleGroup;
    set => this.titleGroup = value;
  }

  public MarkerHolder LabelSet
  {
    get => this.labelSet;
    set => this.labelSet = value;
  }

  public MarkerHolder ErrorBarSet
  {
    get => this.errorBarSet;
    set => this.errorBarSet = value;
  }

  public MarkerHolder TrendlineSet
  {
    get => this.trendlineSet;
    set => this.trendlineSet = value;
  }

  public RefText BorderFormat
  {
    get => this.borderFormat;
    set => this.borderFormat = value;
  }

  public RefText OutlineFormat
  {
    get => this.outlineFormat;
    set => this.outlineFormat = value;
  }

  public ChartDataOptions PlotArea
  {
    get => this.plotArea;
    set => this.plotArea = value;
  }

  public ExtensionList Layout
  {
    get => this.layout;
    set => this.layout = value;
  }
}
