/*
 * Presents eleven flat properties over two inner parts that are created only when needed: the
 * first seven forward to a ChartGroupData and the last four to a ChartAxisData. Every getter reads
 * through the null-conditional operator, so it returns null and creates nothing while its part is
 * absent. Every setter creates its part on first use and then stores the value there.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
namespace GrapeCity.Documents.Excel.AutoIo.Chart;

internal class ChartDataWrapper
{
  /// <summary>
  /// Null until any of the seven group setters runs; nothing in this class sets it back to null.
  /// </summary>
  private ChartGroupData groupData;
  /// <summary>
  /// Null until any of the four axis setters runs, so reading an axis property before that yields
  /// null.
  /// </summary>
  private ChartAxisData axisData;

  public IReadOnlyList<ChartBackdropModel> SeriesItems
  {
    get => this.groupData?.SeriesItems;
    set
    {
      // Setting any value, even null, creates the part, so after SeriesItems = null the wrapper
      // holds a new ChartGroupData whose other six members read null.
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.SeriesItems = value;
    }
  }

  public ChartOptions SeriesStyle
  {
    get => this.groupData?.SeriesStyle;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.SeriesStyle = value;
    }
  }

  public IReadOnlyList<ChartModel3> PointItems
  {
    get => this.groupData?.PointItems;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.PointItems = value;
    }
  }

  public SeriesModelList Options
  {
    get => this.groupData?.Options;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.Options = value;
    }
  }

  public AxisContainer ColorScheme
  {
    get => this.groupData?.ColorScheme;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.ColorScheme = value;
    }
  }

  public ChartPlotLinks ValueRange
  {
    get => this.groupData?.ValueRange;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.ValueRange = value;
    }
  }

  public ExtensionList ChartLayout
  {
    get => this.groupData?.ChartLayout;
    set
    {
      if (this.groupData == null)
        this.groupData = new ChartGroupData();
      this.groupData.ChartLayout = value;
    }
  }

  public SeriesValues PrimaryAxis
  {
    get => this.axisData?.PrimaryAxis;
    set
    {
      // Example: setting only PrimaryAxis on a new wrapper creates a ChartAxisData with
      // SecondaryAxis, AxisStyle and TextFormat still null, while groupData stays null.
      if (this.axisData == null)
        this.axisData = new ChartAxisData();
      this.axisData.PrimaryAxis = value;
    }
  }

  public SeriesValues SecondaryAxis
  {
    get => this.axisData?.SecondaryAxis;
    set
    {
      if (this.axisData == null)
        this.axisData = new ChartAxisData();
      this.axisData.SecondaryAxis = value;
    }
  }

  public AxisHolder AxisStyle
  {
    get => this.axisData?.AxisStyle;
    set
    {
      if (this.axisData == null)
        this.axisData = new ChartAxisData();
      this.axisData.AxisStyle = value;
    }
  }

  public ShapeStyleSet TextFormat
  {
    get => this.axisData?.TextFormat;
    set
    {
      if (this.axisData == null)
        this.axisData = new ChartAxisData();
      this.axisData.TextFormat = value;
    }
  }
}
