/*
 * Stores eleven series formatting values behind ChartSeriesWrapper, which creates one the first
 * time any of its eleven matching properties is set. Six slots, FillFormat through
 * ReflectionFormat, share the RefText type and differ only in which field they write. No property
 * validates or defaults its value, so everything reads null until assigned.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

internal class ChartSeriesOptions
{
  /// <summary>
  /// ChartSeriesWrapper reaches this slot through its SeriesLabels property, not through a property
  /// named Options.
  /// </summary>
  private TextValue options;
  private ShapeStyleSet fontFormat;
  private DocumentStyles dataTable;
  private NameValue errorStyle;
  private RefText fillFormat;
  private RefText outlineFormat;
  private RefText shadowFormat;
  private RefText glowFormat;
  private RefText softEdgeFormat;
  private RefText reflectionFormat;
  /// <summary>
  /// The same TextRun2 slot type that AxisHolder reaches through its ShapeHolder.
  /// </summary>
  private TextRun2 shapeFormat;

  public TextValue Options
  {
    get => this.options;
    set => this.options = value;
  }

  public ShapeStyleSet FontFormat
  {
    get => this.fontFormat;
    set => this.fontFormat = value;
  }

  public DocumentStyles DataTable
  {
    get => this.dataTable;
    set => this.dataTable = value;
  }

  public NameValue ErrorStyle
  {
    get => this.errorStyle;
    set => this.errorStyle = value;
  }

  public RefText FillFormat
  {
    get => this.fillFormat;
    set => this.fillFormat = value;
  }

  public RefText OutlineFormat
  {
    get => this.outlineFormat;
    set => this.outlineFormat = value;
  }

  public RefText ShadowFormat
  {
    get => this.shadowFormat;
    set => this.shadowFormat = value;
  }

  public RefText GlowFormat
  {
    get => this.glowFormat;
    set => this.glowFormat = value;
  }

  public RefText SoftEdgeFormat
  {
    get => this.softEdgeFormat;
    set => this.softEdgeFormat = value;
  }

  public RefText ReflectionFormat
  {
    get => this.reflectionFormat;
    set => this.reflectionFormat = value;
  }

  public TextRun2 ShapeFormat
  {
    get => this.shapeFormat;
    set => this.shapeFormat = value;
  }
}
