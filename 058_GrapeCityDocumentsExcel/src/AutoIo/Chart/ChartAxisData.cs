/*
 * Stores two SeriesValues axes, an AxisHolder style and a ShapeStyleSet text format, each null
 * until set. ChartDataWrapper creates one when any of its four axis properties is first set.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartAxisData
{
  private SeriesValues primaryAxis;
  private SeriesValues secondaryAxis;
  private AxisHolder axisStyle;
  private ShapeStyleSet textFormat;

  public SeriesValues PrimaryAxis
  {
    get => this.primaryAxis;
    set => this.primaryAxis = value;
  }

  public SeriesValues SecondaryAxis
  {
    get => this.secondaryAxis;
    set => this.secondaryAxis = value;
  }

  public AxisHolder AxisStyle
  {
    get => this.axisStyle;
    set => this.axisStyle = value;
  }

  public ShapeStyleSet TextFormat
  {
    get => this.textFormat;
    set => this.textFormat = value;
  }
}
