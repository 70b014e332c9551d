/*
 * Gathers thirty optional drawing parts, each reached through its own one-field wrapper held in a
 * private field. Every property follows one pattern. The getter uses ?. so it returns null while
 * the wrapper is absent and never allocates. The setter creates the wrapper on first use and then
 * stores the value, even when the value is null. No two properties share a wrapper, so setting one
 * never creates or changes another; for example, assigning Legend leaves Plot returning null.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeContainer
{
  /// <summary>
  /// Each field starts null and is set only by its matching property setter. Once created, a
  /// wrapper is kept, and later assignments overwrite only its inner value.
  /// </summary>
  private FillWrapper fill;
  private TitleWrapper title;
  private AxisWrapper axis;
  private LegendWrapper legend;
  private PlotWrapper plot;
  private SeriesWrapper series;
  private FormatWrapper format;
  private BorderWrapper border;
  private MarkerWrapper marker;
  private LabelWrapper label;
  private GridWrapper gridlines;
  private TextBodyWrapper textBody;
  private ErrorBarWrapper errorBars;
  private TrendlineWrapper trendline;
  private DataPointWrapper dataPoint;
  private DataPointList dataPoints;
  private SeriesDataWrapper seriesData;
  private TickWrapper ticks;
  private DataLabelsWrapper dataLabels;
  private ChartAreaWrapper chartArea;
  private LayoutWrapper layout;
  private ShapeWrapper shape;
  private ViewWrapper view;
  private SheetWrapper sheet;
  private WorkbookWrapper workbook;
  private CommentWrapper comment;
  private HyperlinkWrapper hyperlink;
  private ImageWrapper2 image;
  private ConnectorWrapper connector;
  private GroupWrapper group;

  /// <summary>
  /// Trace: setting Fill = g creates a FillWrapper in fill and stores g, so Fill then returns g.
  /// Format still returns null because it uses the separate format field.
  /// </summary>
  public ShapeGroup Fill
  {
    get => this.fill?.Fill;
    set
    {
      if (this.fill == null)
        this.fill = new FillWrapper();
      this.fill.Fill = value;
    }
  }

  public TitleText Title
  {
    get => this.title?.Title;
    set
    {
      if (this.title == null)
        this.title = new TitleWrapper();
      this.title.Title = value;
    }
  }

  public AxisFormat Axis
  {
    get => this.axis?.Axis;
    set
    {
      if (this.axis == null)
        this.axis = new AxisWrapper();
      this.axis.Axis = value;
    }
  }

  public LegendFormat Legend
  {
    get => this.legend?.Legend;
    set
    {
      if (this.legend == null)
        this.legend = new LegendWrapper();
      this.legend.Legend = value;
    }
  }

  public PlotFormat Plot
  {
    get => this.plot?.Plot;
    set
    {
      if (this.plot == null)
        this.plot = new PlotWrapper();
      this.plot.Plot = value;
    }
  }

  /// <summary>
  /// Series, DataPoint and DataPoints all carry PartFormats values but go through three separate
  /// wrappers, so assigning one does not fill the others.
  /// </summary>
  public PartFormats Series
  {
    get => this.series?.Series;
    set
    {
      if (this.series == null)
        this.series = new SeriesWrapper();
      this.series.Series = value;
    }
  }

  /// <summary>
  /// Returns a FillWrapper rather than its inner ShapeGroup, and stores it inside a FormatWrapper.
  /// Reaching the group takes Format.Fill. That group is distinct from the one behind the Fill
  /// property unless the same object is assigned to both.
  /// </summary>
  public FillWrapper Format
  {
    get => this.format?.Format;
    set
    {
      if (this.format == null)
        this.format = new FormatWrapper();
      this.format.Format = value;
    }
  }

  public BorderFormat Border
  {
    get => this.border?.Border;
    set
    {
      if (this.border == null)
        this.border = new BorderWrapper();
      this.border.Border = value;
    }
  }

  public MarkerFormat Marker
  {
    get => this.marker?.Marker;
    set
    {
      if (this.marker == null)
        this.marker = new MarkerWrapper();
      this.marker.Marker = value;
    }
  }

  public LabelFormat Label
  {
    get => this.label?.Label;
    set
    {
      if (this.label == null)
        this.label = new LabelWrapper();
      this.label.Label = value;
    }
  }

  public FontSize Gridlines
  {
    get => this.gridlines?.Gridlines;
    set
    {
      if (this.gridlines == null)
        this.gridlines = new GridWrapper();
      this.gridlines.Gridlines = value;
    }
  }

  public TextBodyFormat TextBody
  {
    get => this.textBody?.TextBody;
    set
    {
      if (this.textBody == null)
        this.textBody = new TextBodyWrapper();
      this.textBody.TextBody = value;
    }
  }

  public ErrorBarFormat ErrorBars
  {
    get => this.errorBars?.ErrorBars;
    set
    {
      if (this.errorBars == null)
        this.errorBars = new ErrorBarWrapper();
      this.errorBars.ErrorBars = value;
    }
  }

  public TrendlineFormat Trendline
  {
    get => this.trendline?.Trendline;
    set
    {
      if (this.trendline == null)
        this.trendline = new TrendlineWrapper();
      this.trendline.Trendline = value;
    }
  }

  public PartFormats DataPoint
  {
    get => this.dataPoint?.DataPoint;
    set
    {
      if (this.dataPoint == null)
        this.dataPoint = new DataPointWrapper();
      this.dataPoint.DataPoint = value;
    }
  }

  /// <summary>
  /// Stores the list reference as given, so later changes made through another reference to a
  /// mutable list show through this getter.
  /// </summary>
  public IReadOnlyList<PartFormats> DataPoints
  {
    get => this.dataPoints?.DataPoints;
    set
    {
      if (this.dataPoints == null)
        this.dataPoints = new DataPointList();
      this.dataPoints.DataPoints = value;
    }
  }

  public ShapeSettings SeriesData
  {
    get => this.seriesData?.SeriesData;
    set
    {
      if (this.seriesData == null)
        this.seriesData = new SeriesDataWrapper();
      this.seriesData.SeriesData = value;
    }
  }

  /// <summary>
  /// ValueAxisFormat adds its own lazily created holders beneath TickWrapper, so a value assigned
  /// here can still return null for its inner properties.
  /// </summary>
  public ValueAxisFormat Ticks
  {
    get => this.ticks?.Ticks;
    set
    {
      if (this.ticks == null)
        this.ticks = new TickWrapper();
      this.ticks.Ticks = value;
    }
  }

  /// <summary>
  /// DataLabelsFormat creates its MarkerFormat and PartFormats only when its own setters run, so
  /// assigning a new DataLabelsFormat here creates no inner holders.
  /// </summary>
  public DataLabelsFormat DataLabels
  {
    get => this.dataLabels?.DataLabels;
    set
    {
      if (this.dataLabels == null)
        this.dataLabels = new DataLabelsWrapper();
      this.dataLabels.DataLabels = value;
    }
  }

  public DecorationMarker ChartArea
  {
    get => this.chartArea?.ChartArea;
    set
    {
      if (this.chartArea == null)
        this.chartArea = new ChartAreaWrapper();
      this.chartArea.ChartArea = value;
    }
  }

  public LayoutFormat Layout
  {
    get => this.layout?.Layout;
    set
    {
      if (this.layout == null)
        this.layout = new LayoutWrapper();
      this.layout.Layout = value;
    }
  }

  /// <summary>
  /// ShapeFormat5 splits its values between a TriColor and a PartFormats, and each is created on
  /// first use of its own setters.
  /// </summary>
  public ShapeFormat5 Shape
  {
    get => this.shape?.Shape;
    set
    {
      if (this.shape == null)
        this.shape = new ShapeWrapper();
      this.shape.Shape = value;
    }
  }

  public EmphasisInfo View
  {
    get => this.view?.View;
    set
    {
      if (this.view == null)
        this.view = new ViewWrapper();
      this.view.View = value;
    }
  }

  /// <summary>
  /// Sheet and Workbook return the types named ShapeAppearanceWrapper and TextBodyWrapper2, each
  /// stored one level down in SheetWrapper and WorkbookWrapper.
  /// </summary>
  public ShapeAppearanceWrapper Sheet
  {
    get => this.sheet?.Sheet;
    set
    {
      if (this.sheet == null)
        this.sheet = new SheetWrapper();
      this.sheet.Sheet = value;
    }
  }

  public TextBodyWrapper2 Workbook
  {
    get => this.workbook?.Workbook;
    set
    {
      if (this.workbook == null)
        this.workbook = new WorkbookWrapper();
      this.workbook.Workbook = value;
    }
  }

  public ShapeAppearance Comment
  {
    get => this.comment?.Comment;
    set
    {
      if (this.comment == null)
        this.comment = new CommentWrapper();
      this.comment.Comment = value;
    }
  }

  public HyperlinkFormat Hyperlink
  {
    get => this.hyperlink?.Hyperlink;
    set
    {
      if (this.hyperlink == null)
        this.hyperlink = new HyperlinkWrapper();
      this.hyperlink.Hyperlink = value;
    }
  }

  public ImageFormat Image
  {
    get => this.image?.Image;
    set
    {
      if (this.image == null)
        this.image = new ImageWrapper2();
      this.image.Image = value;
    }
  }

  public ConnectorFormat Connector
  {
    get => this.connector?.Connector;
    set
    {
      if (this.connector == null)
        this.connector = new ConnectorWrapper();
      this.connector.Connector = value;
    }
  }

  /// <summary>
  /// Like every other setter here, this one allocates only its GroupWrapper. The caller must build
  /// the GroupFormat2 itself before assigning it.
  /// </summary>
  public GroupFormat2 Group
  {
    get => this.group?.Group;
    set
    {
      if (this.group == null)
        this.group = new GroupWrapper();
      this.group.Group = value;
    }
  }
}
