/*
 * Exposes sixteen flat properties over four inner parts that are created only when needed: a
 * ChartSeriesLegendPair for the series and its layout, a BorderHolder, an AxisInfoHolder for grid
 * lines and axis info, and a ChartSeriesOptions for the remaining eleven formatting values.
 * Getters read through the null-conditional operator, so they return null and allocate nothing
 * while a part is absent. Setters create the part on first use and then write into it, so a part
 * exists once any of its properties has been set, even to null. SeriesListHolder2 keeps these
 * wrappers in its SeriesItems list.
 */
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

internal class ChartSeriesWrapper
{
  /// <summary>
  /// Backs PrimarySeries and ChartLayout; setting either one creates it.
  /// </summary>
  private ChartSeriesLegendPair seriesPair;
  /// <summary>
  /// Backs BorderFormat only; the border lives here, apart from OutlineFormat and the other RefText
  /// values in seriesOptions.
  /// </summary>
  private BorderHolder borderHolder;
  /// <summary>
  /// Backs GridLines and AxisInfo; a new AxisInfoHolder has both null, so setting GridLines alone
  /// leaves AxisInfo reading null.
  /// </summary>
  private AxisInfoHolder axisInfoHolder;
  /// <summary>
  /// Backs the eleven properties from SeriesLabels through ShapeFormat; no other property touches
  /// it.
  /// </summary>
  private ChartSeriesOptions seriesOptions;

  public SeriesValues PrimarySeries
  {
    get => this.seriesPair?.Series;
    set
    {
      if (this.seriesPair == null)
        this.seriesPair = new ChartSeriesLegendPair();
      this.seriesPair.Series = value;
    }
  }

  public ExtensionList ChartLayout
  {
    // ChartLayout reads and writes the pair's Legend member, so both names refer to the same
    // stored value.
    get => this.seriesPair?.Legend;
    set
    {
      if (this.seriesPair == null)
        this.seriesPair = new ChartSeriesLegendPair();
      this.seriesPair.Legend = value;
    }
  }

  public RefText BorderFormat
  {
    get => this.borderHolder?.Border;
    set
    {
      // Example: on a new wrapper BorderFormat reads null; after BorderFormat = x a BorderHolder
      // exists and reads return x, while seriesOptions stays null and FillFormat still reads null.
      if (this.borderHolder == null)
        this.borderHolder = new BorderHolder();
      this.borderHolder.Border = value;
    }
  }

  public TrendLineGroup GridLines
  {
    get => this.axisInfoHolder?.GridLines;
    set
    {
      if (this.axisInfoHolder == null)
        this.axisInfoHolder = new AxisInfoHolder();
      this.axisInfoHolder.GridLines = value;
    }
  }

  public SeriesLinkSet AxisInfo
  {
    get => this.axisInfoHolder?.AxisInfo;
    set
    {
      if (this.axisInfoHolder == null)
        this.axisInfoHolder = new AxisInfoHolder();
      this.axisInfoHolder.AxisInfo = value;
    }
  }

  public TextValue SeriesLabels
  {
    // SeriesLabels maps to the Options slot of ChartSeriesOptions.
    get => this.seriesOptions?.Options;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.Options = value;
    }
  }

  public ShapeStyleSet FontFormat
  {
    get => this.seriesOptions?.FontFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.FontFormat = value;
    }
  }

  public DocumentStyles DataTable
  {
    get => this.seriesOptions?.DataTable;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.DataTable = value;
    }
  }

  public NameValue ErrorStyle
  {
    get => this.seriesOptions?.ErrorStyle;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.ErrorStyle = value;
    }
  }

  public RefText FillFormat
  {
    get => this.seriesOptions?.FillFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.FillFormat = value;
    }
  }

  public RefText OutlineFormat
  {
    get => this.seriesOptions?.OutlineFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.OutlineFormat = value;
    }
  }

  public RefText ShadowFormat
  {
    get => this.seriesOptions?.ShadowFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.ShadowFormat = value;
    }
  }

  public RefText GlowFormat
  {
    get => this.seriesOptions?.GlowFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.GlowFormat = value;
    }
  }

  public RefText SoftEdgeFormat
  {
    get => this.seriesOptions?.SoftEdgeFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.SoftEdgeFormat = value;
    }
  }

  public RefText ReflectionFormat
  {
    get => this.seriesOptions?.ReflectionFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.ReflectionFormat = value;
    }
  }

  public TextRun2 ShapeFormat
  {
    get => this.seriesOptions?.ShapeFormat;
    set
    {
      if (this.seriesOptions == null)
        this.seriesOptions = new ChartSeriesOptions();
      this.seriesOptions.ShapeFormat = value;
    }
  }
}
