/*
 * Declares the contracts of a charting model, in three groups: trellis models, option types and
 * plugin factories. The trellis models form a grid in which an ITrellisModel holds header levels,
 * rows, columns and cells, and each row, column and cell points back to it through parent. The
 * option interfaces form a tree rooted at IConfigOption: plot areas hold axes and legends, and
 * plots hold encodings and config. The plugin factories create the view objects, and their
 * signatures chain them: a plot area view feeds a layout view, which feeds coordinate-system and
 * plot views, and a plot view feeds overlays.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;
using System.Drawing;

namespace DataVisualization.models {
  /// <summary>
  /// format turns an object into text using the given format string. In defaultFormat, percentage
  /// defaults to false, so a call that passes only a data type asks for the non-percentage variant.
  /// </summary>
  public interface IStringFormatting {
    string format(string format, object obj);
    string defaultFormat(DataVisualization.core.DataType dataType, bool percentage = false);
  }
  /// <summary>
  /// A drawable symbol whose color is kept as a string. render draws into the given rectangle
  /// through an IRender, and style is typed as object, so each implementer must cast it to whatever
  /// style type it expects.
  /// </summary>
  internal interface ISymbol {
    string color { get; set; } 
    void render(IRender render, System.Drawing.RectangleF rectangle, object style);
  }
  internal interface ISymbolProvider {
    /// <summary>
    /// Maps an integer index to a symbol string; the interface sets no range for index, so handling
    /// of out-of-range values is left to implementers.
    /// </summary>
    string getSymbol(int index);
  }
  /// <summary>
  /// One cell of the trellis grid, located by integer rowIndex and columnIndex and linked back to
  /// its parent. It carries its own plot list and item list.
  /// </summary>
  internal interface ITrellisCellModel : IModel {
    ITrellisModel parent { get; } 
    int rowIndex { get; } 
    int columnIndex { get; } 
    List<IPlotModel> plots { get; } 
    List<object> items { get; } 
  }
  internal interface ITrellisColumnHeaderModel : IModel {
    /// <summary>
    /// parent is typed as object and columnHeaders lists child headers, so headers can nest under
    /// other headers as well as under the trellis model.
    /// </summary>
    object parent { get; } 
    List<ITrellisColumnHeaderModel> columnHeaders { get; } 
    /// <summary>
    /// columnIndex and columnSpan are doubles here, unlike the integer columnIndex of
    /// ITrellisColumnModel, so code that mixes the two needs a conversion.
    /// </summary>
    double columnIndex { get; } 
    double columnSpan { get; } 
    string text { get; } 
    DataVisualization.options._TextStyleOption textStyle { get; set; } 
    /// <summary>
    /// selected and hover are settable, unlike the structural members, so interaction state can
    /// change without rebuilding the header.
    /// </summary>
    bool selected { get; set; } 
    bool hover { get; set; } 
    /// <summary>
    /// A method rather than a stored list, so each implementation decides how to gather the plots
    /// tied to this header.
    /// </summary>
    List<IPlotModel> relatedPlots();
  }
  internal interface ITrellisColumnModel : IModel {
    ITrellisModel parent { get; } 
    int columnIndex { get; } 
    ITrellisColumnHeaderModel columnHeader { get; } 
    List<ITrellisCellModel> cells { get; } 
    List<object> items { get; } 
  }
  /// <summary>
  /// Column and row headers are lists of lists, while columns and rows are flat lists. cells is
  /// two-dimensional, and each cell also carries its own row and column indices, which should agree
  /// with its position in this grid.
  /// </summary>
  internal interface ITrellisModel : IModel {
    IPlotAreaModel parent { get; } 
    List<List<ITrellisColumnHeaderModel>> columnHeaders { get; } 
    List<List<ITrellisRowHeaderModel>> rowHeaders { get; } 
    List<ITrellisColumnModel> columns { get; } 
    List<ITrellisRowModel> rows { get; } 
    List<List<ITrellisCellModel>> cells { get; } 
  }
  internal interface ITrellisRowHeaderModel : IModel {
    /// <summary>
    /// Mirrors ITrellisColumnHeaderModel along the other axis; rowIndex and rowSpan are doubles,
    /// and parent is an untyped object to allow nesting.
    /// </summary>
    object parent { get; } 
    List<ITrellisRowHeaderModel> rowHeaders { get; } 
    double rowIndex { get; } 
    double rowSpan { get; } 
    string text { get; } 
    DataVisualization.options._TextStyleOption textStyle { get; set; } 
    bool selected { get; set; } 
    bool hover { get; set; } 
    List<IPlotModel> relatedPlots();
  }
  /// <summary>
  /// Mirrors ITrellisColumnModel: the integer rowIndex, one header and the cells of that row.
  /// </summary>
  internal interface ITrellisRowModel : IModel {
    ITrellisModel parent { get; } 
    int rowIndex { get; } 
    ITrellisRowHeaderModel rowHeader { get; } 
    List<ITrellisCellModel> cells { get; } 
    List<object> items { get; } 
  }
  public interface IValueDefinition {
    string name { get; } 
    /// <summary>
    /// The label is exposed through a method while name is a property, so the label can be computed
    /// at call time.
    /// </summary>
    string _label();
  }
  /// <summary>
  /// Each member is a distinct bit (1, 2, 4), so kinds can be combined with bitwise OR; for example
  /// PlotColor | PlotSize gives 5, and testing value &amp; PlotShape on 5 gives 0.
  /// </summary>
  public enum _LegendKind
  {
    PlotColor = 1,
    PlotShape = 2,
    PlotSize = 4,
  }
}

namespace DataVisualization.options {
  internal interface IAggregateEncodingOption : IEncodingOption {
    /// <summary>
    /// Nullable, so null can mean that no aggregate was chosen, as distinct from any Aggregate
    /// value.
    /// </summary>
    Aggregate? aggregate { get; set; } 
  }
  /// <summary>
  /// Timing values are plain doubles, and staggering is a single switch alongside mode and easing.
  /// </summary>
  internal interface IAnimationOption {
    AnimationMode mode { get; set; } 
    double duration { get; set; } 
    AnimationEasing easing { get; set; } 
    double startDelay { get; set; } 
    bool staggering { get; set; } 
  }
  /// <summary>
  /// min and max are MultiType, so a bound can hold more than one kind of value.
  /// </summary>
  internal interface IAxisOption {
    AxisType type { get; set; } 
    List<string> plots { get; set; } 
    string title { get; set; } 
    AxisPosition position { get; set; } 
    AxisOverlappingLabels overlappingLabels { get; set; } 
    bool labels { get; set; } 
    MultiType min { get; set; } 
    MultiType max { get; set; } 
    string format { get; set; } 
    _ValueScaleOption scale { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _TextStyleOption hoverStyle { get; set; } 
    _LabelStyleOption labelStyle { get; set; } 
    _LabelStyleOption titleStyle { get; set; } 
    double majorUnit { get; set; } 
    double minorUnit { get; set; } 
    TickMark majorTicks { get; set; } 
    TickMark minorTicks { get; set; } 
    double majorTickSize { get; set; } 
    double minorTickSize { get; set; } 
    _LineStyleOption majorTickStyle { get; set; } 
    _LineStyleOption minorTickStyle { get; set; } 
    /// <summary>
    /// majorGrid is bool? while minorGrid is bool, so only the major grid can be left unset (null)
    /// as distinct from explicitly off.
    /// </summary>
    bool? majorGrid { get; set; } 
    bool minorGrid { get; set; } 
    _LineStyleOption majorGridStyle { get; set; } 
    _LineStyleOption minorGridStyle { get; set; } 
    _LineStyleOption lineStyle { get; set; } 
    double origin { get; set; } 
    bool reversed { get; set; } 
    double labelAngle { get; set; } 
    bool axisLine { get; set; } 
    double logBase { get; set; } 
    double width { get; set; } 
    double height { get; set; } 
  }
  /// <summary>
  /// Width and shape settings for bars; bottomWidth, topWidth and neckHeight sit beside the plain
  /// width and overlap.
  /// </summary>
  internal interface IBarOption {
    double bottomWidth { get; set; } 
    double topWidth { get; set; } 
    double neckHeight { get; set; } 
    double width { get; set; } 
    double overlap { get; set; } 
  }
  internal interface IBinOption {
    List<double> steps { get; set; } 
  }
  internal interface IBinTransformOption {
    /// <summary>
    /// bin is MultiType, so it can carry more than one kind of binning setting; field names the
    /// input.
    /// </summary>
    MultiType bin { get; set; } 
    string field { get; set; } 
    string asas { get; set; } 
  }
  internal interface ICategoryEncodingOption : IEncodingOption {
    /// <summary>
    /// sort is MultiType here, while color, shape and size encodings use OrderType, so category
    /// sorting can hold more than one kind of value.
    /// </summary>
    MultiType sort {    get; set; }
  }
  internal interface IColorEncodingOption : IEncodingOption {
    Aggregate? aggregate { get; set; } 
    OrderType sort { get; set; } 
  }
  /// <summary>
  /// One gradient stop, pairing a color string with a numeric stop position.
  /// </summary>
  internal interface IColorStopOption {
    string color { get; set; } 
    double stop { get; set; } 
  }
  /// <summary>
  /// Root of the option tree. Plot areas are a list whose placement pairs with plotAreaLayout, and
  /// palette and backgroundColor are MultiType.
  /// </summary>
  internal interface IConfigOption {
    _HeaderOption header { get; set; } 
    _FooterOption footer { get; set; } 
    MultiType palette { get; set; } 
    List<_PlotAreaOption> plotAreas { get; set; } 
    _PlotAreaLayoutOption plotAreaLayout { get; set; } 
    _LineStyleOption borderStyle { get; set; } 
    MultiType backgroundColor { get; set; } 
    _GlobalLegendOption legend { get; set; } 
    SelectionMode selectionMode { get; set; } 
    _SelectionStyleOption selectedStyle { get; set; } 
    _SelectionStyleOption unselectedStyle { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _BarOption bar { get; set; } 
    _PaddingOption padding { get; set; } 
  }
  internal interface IDataOption {
    string name { get; set; } 
    List<object> values { get; set; } 
    /// <summary>
    /// dateFormats is MultiType, so it can hold more than one kind of format setting; values is an
    /// untyped object list.
    /// </summary>
    MultiType dateFormats { get; set; } 
  }
  /// <summary>
  /// Series properties (fill, stroke, opacity) are kept separate from their symbol* counterparts,
  /// so markers can be styled apart from the series they belong to.
  /// </summary>
  public interface IDataPointStyleOption {
    double opacity { get; set; } 
    string fill { get; set; } 
    string stroke { get; set; } 
    double strokeWidth { get; set; } 
    string strokeDasharray { get; set; } 
    string symbolShape { get; set; } 
    double symbolOpacity { get; set; } 
    string symbolFill { get; set; } 
    string symbolStroke { get; set; } 
    double symbolStrokeWidth { get; set; } 
    string symbolStrokeDasharray { get; set; } 
  }
  /// <summary>
  /// Adds a sort, a nullable group that can be left unset, and an excludeNulls switch.
  /// </summary>
  internal interface IDetailEncodingOption : IEncodingOption {
    MultiType sort { get; set; } 
    Group? group { get; set; } 
    bool excludeNulls { get; set; } 
  }
  /// <summary>
  /// Base for most encodings: a field name plus a display label, both strings.
  /// </summary>
  internal interface IEncodingOption {
    string field { get; set; } 
    string label { get; set; } 
  }
  /// <summary>
  /// Has the same members as IHeaderOption, so header and footer settings follow the same shape.
  /// </summary>
  internal interface IFooterOption {
    string title { get; set; } 
    double height { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _PaddingOption padding { get; set; } 
    HAlign hAlign { get; set; } 
    VAlign vAlign { get; set; } 
  }
  /// <summary>
  /// Global legend settings. Compared with ILegendOption, it adds wrapping, width and height and
  /// drops type, title and ranges.
  /// </summary>
  internal interface IGlobalLegendOption {
    Orientation? orientation { get; set; } 
    Position? position { get; set; } 
    bool wrapping { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _TextStyleOption titleStyle { get; set; } 
    _TextStyleOption hoverStyle { get; set; } 
    _TextStyleOption filteredOutStyle { get; set; } 
    /// <summary>
    /// hidden is nullable, so null (not set) is kept distinct from an explicit true or false.
    /// </summary>
    bool? hidden { get; set; } 
    double width { get; set; } 
    double height { get; set; } 
    _PaddingOption padding { get; set; } 
    _PaddingOption itemPadding { get; set; } 
  }
  /// <summary>
  /// A gradient type plus an ordered list of color stops; the linear and radial variants extend it.
  /// </summary>
  internal interface IGradientOption {
    GradientType type { get; set; } 
    List<_ColorStopOption> colorStops { get; set; } 
  }
  internal interface IHeaderOption {
    string title { get; set; } 
    double height { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _PaddingOption padding { get; set; } 
    HAlign hAlign { get; set; } 
    VAlign vAlign { get; set; } 
  }
  /// <summary>
  /// Text style with padding added, used for axis labels and titles.
  /// </summary>
  internal interface ILabelStyleOption : ITextStyleOption {
    _PaddingOption padding { get; set; } 
  }
  internal interface ILayoutEncodingOption : IEncodingOption {
    string type { get; set; } 
  }
  internal interface ILegendOption {
    /// <summary>
    /// Per-plot-area legend; ranges lets one legend carry several titled ranges.
    /// </summary>
    LegendType type { get; set; }
    Orientation? orientation { get; set; } 
    Position? position { get; set; } 
    string title { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _TextStyleOption titleStyle { get; set; } 
    _TextStyleOption hoverStyle { get; set; } 
    _TextStyleOption filteredOutStyle { get; set; } 
    List<TitleRangeInfo> ranges { get; set; } 
    bool? hidden { get; set; } 
    _PaddingOption padding { get; set; } 
    _PaddingOption itemPadding { get; set; } 
  }
  internal interface ILineStyleOption {
    double opacity { get; set; } 
    string stroke { get; set; } 
    double strokeWidth { get; set; } 
    string strokeDasharray { get; set; } 
  }
  /// <summary>
  /// The linear variant adds an angle, typed MultiType so it can hold more than one kind of value.
  /// </summary>
  internal interface ILinearGradientOption : IGradientOption {
    MultiType angle { get; set; }
  }
  internal interface IOverlayOption {
    /// <summary>
    /// type is a string, as is the type exposed by IOverlayPlugin.
    /// </summary>
    string type { get; set; }
    OverlayPosition position { get; set; } 
    string label { get; set; } 
    _StyleOption style { get; set; }
  }
  internal interface IPaddingOption {
    double left { get; set; } 
    double top { get; set; } 
    double right { get; set; } 
    double bottom { get; set; } 
  }
  internal interface IPlotAreaLayoutOption {
    /// <summary>
    /// Column widths and row heights are strings, not numbers.
    /// </summary>
    List<string> columnWidths { get; set; } 
    List<string> rowHeights { get; set; } 
  }
  internal interface IPlotAreaOption {
    /// <summary>
    /// row and column are doubles that place this plot area.
    /// </summary>
    double row { get; set; } 
    double column { get; set; } 
    List<_AxisOption> axes { get; set; } 
    _GlobalLegendOption legend { get; set; }
    List<_LegendOption> legends { get; set; } 
    _LineStyleOption borderStyle { get; set; }
    string backgroundColor { get; set; }
    _PaddingOption padding { get; set; }
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; }
  }
  internal interface IPlotConfigOption {
    /// <summary>
    /// Per-plot rendering switches. The three animation settings are MultiType, and map holds
    /// map-specific configuration.
    /// </summary>
    bool radial { get; set; }
    bool symbols { get; set; }
    bool swapAxes { get; set; }
    ClippingMode clippingMode { get; set; }
    ShowNulls showNulls { get; set; }
    LineAspect lineAspect { get; set; }
    double offset { get; set; }
    double innerRadius { get; set; }
    double sweep { get; set; }
    double startAngle { get; set; } 
    List<_RuleOption> rules { get; set; }
    bool barLines { get; set; } 
    _DataPointStyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _DataPointStyleOption hoverStyle { get; set; } 
    _PlotConfigTextOption text { get; set; } 
    _PlotConfigTooltipOption tooltip { get; set; } 
    _PlotConfigTrellisOption trellis { get; set; } 
    MultiType loadAnimation { get; set; } 
    MultiType updateAnimation { get; set; } 
    MultiType hoverAnimation { get; set; } 
    List<_OverlayOption> overlays { get; set; } 
    DataVisualization.Map.options._MapConfigOption map { get; set; } 
  }
  internal interface IPlotConfigTextOption {
    string scope { get; set; } 
    string template { get; set; } 
    TextPosition position { get; set; } 
    double offset { get; set; } 
    OverlappingLabels overlappingLabels { get; set; } 
    _LineStyleOption connectingLine { get; set; } 
    LinePosition linePosition { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
  }
  internal interface IPlotConfigTooltipOption {
    string scope { get; set; } 
    string template { get; set; } 
    _StyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
  }
  internal interface IPlotConfigTrellisOption {
    _LineStyleOption style { get; set; } 
    _TextStyleOption textStyle { get; set; } 
    _TextStyleOption hoverStyle { get; set; } 
  }
  internal interface IPlotEncodingsOption {
    /// <summary>
    /// values, details, text and tooltip are lists, so one plot can encode several fields of each;
    /// category, color, size, shape and layout take one each.
    /// </summary>
    List<_ValueAggregateEncodingOption> values { get; set; } 
    _CategoryEncodingOption category { get; set; } 
    List<_DetailEncodingOption> details { get; set; } 
    _ColorEncodingOption color { get; set; } 
    _SizeEncodingOption size { get; set; } 
    _ShapeEncodingOption shape { get; set; } 
    List<_AggregateEncodingOption> text { get; set; } 
    List<_AggregateEncodingOption> tooltip { get; set; } 
    _LayoutEncodingOption layout { get; set; } 
  }
  internal interface IPlotOption {
    string name { get; set; } 
    /// <summary>
    /// type is a string, while IPlotPlugin exposes chartType as a string.
    /// </summary>
    string type { get; set; } 
    _PlotEncodingsOption encodings { get; set; } 
    _PlotConfigOption config { get; set; }
  }
  internal interface IRadialGradientOption : IGradientOption {
    GradientExtentKeyword extentKeyword { get; set; } 
    GradientPosition position { get; set; } 
  }
  /// <summary>
  /// value, start and end are typed as object, so they can hold any value type; axis names the
  /// target axis by string.
  /// </summary>
  internal interface IReferenceLineOverlayOption : IOverlayOption {
    ReferenceLineAggregate aggregate { get; set; } 
    object value { get; set; } 
    DetailLevel detailLevel { get; set; } 
    string axis { get; set; }
    object start { get; set; } 
    object end { get; set; } 
    string pointPath { get; set; } 
  }
  internal interface IRuleActionOption {
    /// <summary>
    /// Names a target element and a list of name/value property pairs to apply to it.
    /// </summary>
    string targetElement { get; set; } 
    List<_RuleActionPropertyOption> properties { get; set; } 
  }
  internal interface IRuleActionPropertyOption {
    string name { get; set; } 
    object value { get; set; } 
  }
  internal interface IRuleOption {
    /// <summary>
    /// A rule pairs a condition string and a type with the actions to run.
    /// </summary>
    string condition { get; set; } 
    string type { get; set; } 
    List<_RuleActionOption> actions { get; set; } 
  }
  internal interface ISelectionStyleOption : IDataPointStyleOption {
    /// <summary>
    /// Extends the data-point style with an adorners switch for selection state.
    /// </summary>
    bool adorners { get; set; } 
  }
  internal interface IShapeEncodingOption : IEncodingOption {
    Aggregate? aggregate { get; set; } 
    OrderType sort { get; set; } 
  }
  internal interface ISizeEncodingOption : IEncodingOption {
    Aggregate? aggregate { get; set; } 
    OrderType sort { get; set; } 
  }
  /// <summary>
  /// Both order and aggregate are nullable, so either can be left unset.
  /// </summary>
  internal interface ISortEncodingOption : IEncodingOption {
    OrderType? order { get; set; } 
    Aggregate? aggregate { get; set; } 
  }
  internal interface IStyleOption {
    _LineStyleOption borderStyle { get; set; } 
    /// <summary>
    /// backgroundColor and fill are MultiType, while stroke is a plain string.
    /// </summary>
    MultiType backgroundColor { get; set; } 
    string stroke { get; set; } 
    double strokeWidth { get; set; } 
    string strokeDasharray { get; set; } 
    MultiType fill { get; set; }
  }
  /// <summary>
  /// Three independent switches, so any combination of overline, line-through and underline can be
  /// set at once.
  /// </summary>
  public interface ITextDecorationOption {
    bool overline { get; set; } 
    bool lineThrough { get; set; } 
    bool underline { get; set; } 
  }
  internal interface ITextStyleOption {
    string color { get; set; } 
    double fontSize { get; set; } 
    string fontFamily { get; set; } 
    /// <summary>
    /// fontWeight is MultiType, so it can hold more than one kind of value, while fontStyle uses
    /// the FontStyle type.
    /// </summary>
    MultiType fontWeight { get; set; } 
    FontStyle fontStyle { get; set; } 
    _TextDecorationOption textDecoration { get; set; } 
  }
  /// <summary>
  /// Does not extend IEncodingOption; field and label are MultiType here rather than strings, so a
  /// value encoding can hold more than one kind of value.
  /// </summary>
  internal interface IValueAggregateEncodingOption {
    MultiType field { get; set; } 
    MultiType label { get; set; } 
    Aggregate? aggregate { get; set; } 
    bool excludeNulls { get; set; } 
  }
  internal interface IValueScaleOption {
    /// <summary>
    /// Nullable, so the scale type can be left unset.
    /// </summary>
    ValueScaleType? type { get; set; } 
  }
}

namespace DataVisualization.plugins {
  internal interface IAdornerRenderPlugin {
    /// <summary>
    /// Each plugin in this group exposes a create factory; this one returns a new adorner renderer.
    /// </summary>
    DataVisualization.models.IAdornerRender create();
  }
  internal interface ICoordinateSystemPlugin {
    /// <summary>
    /// Builds a coordinate-system view from the layout view it belongs to.
    /// </summary>
    _CoordinateSystemView create(_LayoutView layoutView);
  }
  internal interface IDataContentProviderPlugin {
    DataVisualization.models.IDataContentProvider create();
  }
  internal interface IDateParserPlugin {
    DataVisualization.models.IDateParser create();
  }
  internal interface ILayoutPlugin {
    /// <summary>
    /// Builds a layout view from the plot area view, the layout encoding and the list of plot
    /// options to be arranged.
    /// </summary>
    _LayoutView create(_PlotAreaView plotAreaView, DataVisualization.options._LayoutEncodingOption option, List<DataVisualization.options._PlotOption> plotOptions);
  }
  internal interface IOverlayPlugin {
    string type { get; }
    /// <summary>
    /// type identifies the overlay kind, and create builds the overlay for a given plot view and
    /// its option.
    /// </summary>
    _Overlay create(_PlotView plotview, DataVisualization.options.IOverlayOption option);
  }
  /// <summary>
  /// Identified by chartType, with a numeric priority alongside it; create builds the plot view
  /// within a layout view.
  /// </summary>
  internal interface IPlotPlugin {
    string chartType { get; } 
    double priority{ get; }
    _PlotView create(_LayoutView layoutView, DataVisualization.options._PlotOption option);
  }
  public interface IStringFormattingPlugin {
    /// <summary>
    /// Public, as IStringFormatting is, so formatters can be created outside this assembly.
    /// </summary>
    DataVisualization.models.IStringFormatting create();
  }
  internal interface ISymbolPlugin {
    DataVisualization.models.ISymbol create();
  }
}
