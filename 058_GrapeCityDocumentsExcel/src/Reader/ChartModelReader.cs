/*
 * Converts a parsed chart part into the drawing object model. ReadChart(Stream) parses the stream
 * with ChartPartDocument and hands its root to ReadChartSpace, which descends through the chart
 * body, plot area, chart-type groups, axes and series by calling one small Read method per XML
 * node type. Each of those methods returns a new model object, or null when its node is null.
 * Shape and table-grid conversions are delegated to DrawingPartLoader, and every such call
 * receives the same shapeCache dictionary owned by the reader instance. The finished model and the
 * root's title are written onto the binding taken from the series binding passed to the
 * constructor.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using SeriesCollection = GrapeCity.Documents.Excel.Drawing.OOModels.SeriesCollection; // two imported namespaces hold this name: the one this file means
using XmlAxisLayout = GrapeCity.Documents.Excel.AutoIo.Chart.AxisLayout;
using XmlChartOptions = GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptions;
using XmlDataLabel = GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel;
using XmlExtensionList = GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionList;
using XmlMarkerHolder = GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder;
using XmlPlotAreaModel = GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel;
using XmlSeries = GrapeCity.Documents.Excel.AutoIo.Chart.Series;
using XmlTextValue = GrapeCity.Documents.Excel.AutoIo.Chart.TextValue;
using ModelChartOptions = GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions;
using ModelDataLabel = GrapeCity.Documents.Excel.Drawing.OOModels.DataLabel;
using ModelExtensionList = GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
using ModelMarkerHolder = GrapeCity.Documents.Excel.Drawing.OOModels.MarkerHolder;
using ModelPlotAreaModel = GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaModel;
using ModelSeries = GrapeCity.Documents.Excel.Drawing.OOModels.Series;
using ModelTextValue = GrapeCity.Documents.Excel.Drawing.OOModels.TextValue;

namespace GrapeCity.Documents.Excel.Reader
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  /// <summary>
  /// Holds the target binding and the shape cache for one conversion. ReadChart(Stream) is the only
  /// public method besides the constructor; every other member is a private converter reached from
  /// it, directly or through nested calls.
  /// </summary>
  internal class ChartModelReader : ChartReaderBase
  {
    /// <summary>
    /// Set once in the constructor from seriesBinding.Binding; ReadChart writes the converted model
    /// to its Value and the chart-space title to its Source.
    /// </summary>
    private ChartDataBinding binding;
    private ChartSeriesBinding seriesBinding;
    /// <summary>
    /// Keyed by string, each key holding a list of objects. Every
    /// DrawingPartLoader.ConvertChartShape and ConvertTableGrid call in this class receives this
    /// one dictionary, so whatever one conversion stores in it is visible to later conversions for
    /// the life of this reader.
    /// </summary>
    private Dictionary<string, List<object>> shapeCache;

    /// <summary>
    /// Creates the cache before anything else, so no later conversion is handed a null dictionary.
    /// seriesBinding must be non-null because its Binding is read immediately. The workbook context
    /// is handed to the base class rather than kept in a field here.
    /// </summary>
    public ChartModelReader(ChartSeriesBinding seriesBinding, WorkbookContext context)
    {
      shapeCache = new Dictionary<string, List<object>>();
      this.seriesBinding = seriesBinding; binding = seriesBinding.Binding; base.Context = context;
    }

    /// <summary>
    /// Parses the whole stream into a ChartPartDocument first and converts its root afterwards. The
    /// binding is only written after Read returns, so if Read throws, Value and Source keep
    /// whatever they held before.
    /// </summary>
    public override void ReadChart(System.IO.Stream stream)
    {
      ChartPartDocument reader = new ChartPartDocument();
      reader.Read(stream);
      // A null Root flows through ReadChartSpace as null, so Value becomes null rather than an
      // empty model.
      binding.Value = this.ReadChartSpace(reader.Root);
      // Source is the root's Title, read with ?. so that a missing root also gives null here
      // instead of throwing.
      binding.Source = reader.Root?.Title;
    }

    /// <summary>
    /// Unwraps the chart-space element; only node.Body is passed on for conversion.
    /// </summary>
    private ChartPartModel ReadChartSpace(ChartSpace node) {
      // Every Read method opens with this guard, so a missing XML element maps to a null model
      // property rather than an empty object, and callers can pass child nodes straight through
      // without checking them first.
      if (node == null) { return null; };
      return this.ReadChart(node.Body);
    }

    /// <summary>
    /// Builds the top-level ChartPartModel by mapping each child of the chart body to one model
    /// property. Flag-like children go through ValueConversions.IsEnabled on their Text and are
    /// converted to BoolFlag; structured children go to their own Read method; DataFormat and
    /// BorderFormat go to DrawingPartLoader with the shared cache. Target and source names do not
    /// line up, for example Legend is read from node.Caption and ChartArea from node.Legend, so
    /// follow the initializer rather than the names when changing it.
    /// </summary>
    private ChartPartModel ReadChart(GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel node) {
      if (node == null) { return null; };
      // Text is always a new RichText. When SeriesGroups is null, ReadStringValue returns null and
      // the ?. leaves that RichText with a null Text instead of leaving the property itself null.
      return new ChartPartModel()
      {
        TitleModel = (BoolFlag)ValueConversions.IsEnabled(node.TitleFormat?.Text, null),
        Legend = this.ReadCaption(node.Caption),
        Caption = (BoolFlag)ValueConversions.IsEnabled(node.LegendFormat?.Text, null),
        ChartArea = this.ReadLegendInfo(node.Legend),
        AxisSet = ReadAxisLabels(node.AxisLabels),
        GridlineSet = ReadSeriesFormats(node.PlotAreaFormats),
        Background = ReadPlotArea(node.PlotArea),
        Fill = DrawingPartLoader.ConvertChartShape(node.DataFormat, shapeCache),
        Effects = DrawingPartLoader.ConvertTableGrid(node.BorderFormat, shapeCache),
        Layout = this.ReadDataLabel(node.ChartGroups),
        Theme = this.ReadExportOptions(node.AxisGroups),
        Text = new RichText() { Text = this.ReadStringValue(node.SeriesGroups)?.Name },
        Transform = ReadExtensionList(node.ExtensionList)
      };
    }

    /// <summary>
    /// Copies the caption text unchanged; no leading '=' is stripped here, unlike the series and
    /// axis formula readers.
    /// </summary>
    private ModelTextValue ReadCaption(CaptionText node) {
      if (node == null) { return null; };
      return new ModelTextValue()
      {
        Text = node.Text,
      };
    }

    /// <summary>
    /// Reads Info as an integer through IntegerValue.GetLongOrDefault and narrows the resulting
    /// long to a byte with an explicit cast.
    /// </summary>
    private ModelChartOptions ReadLegendInfo(LegendInfo node) {
      if (node == null) { return null; };
      return new ModelChartOptions()
      {
        Flags = (System.Byte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Info),
      };
    }

    /// <summary>
    /// Parses twelve text slots of the label set into the same enum type, EmptyStyleSetModel, one
    /// per AxisSet property, and stores the .Value of each parse result. Slots are paired in
    /// initializer order: Title to XAxis, Subtitle to YAxis, Header to ZAxis, and so on through
    /// Tooltip to DisplayUnits.
    /// </summary>
    private AxisSet ReadAxisLabels(AxisLabelSet node) {
      if (node == null) { return null; };
      return new AxisSet()
      {
        XAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.Title).Value,
        YAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.Subtitle).Value,
        ZAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.Header).Value,
        SecondaryXAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.Footer).Value,
        SecondaryYAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.XAxisTitle).Value,
        CategoryAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.YAxisTitle).Value,
        ValueAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.ZAxisTitle).Value,
        SeriesAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.CategoryLabel).Value,
        MajorGridlines = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.ValueLabel).Value,
        MinorGridlines = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.SeriesLabel).Value,
        TitleAxis = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.NoteText).Value,
        DisplayUnits = ValueConversions.ParseNullableEnum<EmptyStyleSetModel>(node.Tooltip).Value,
      };
    }

    /// <summary>
    /// Turns five child format nodes into BoolFlag values via IsEnabled on their Text. Unlike most
    /// readers here, the children are dereferenced without ?., so FillFormat, LineFormat,
    /// ShadowFormat, GlowFormat and ThemeFormat must all be present whenever the set itself is.
    /// </summary>
    private ColorSet ReadSeriesFormats(SeriesFormatSet node) {
      if (node == null) { return null; };
      return new ColorSet()
      {
        Primary = (BoolFlag)ValueConversions.IsEnabled(node.FillFormat.Text, null),
        Secondary = (BoolFlag)ValueConversions.IsEnabled(node.LineFormat.Text, null),
        Tertiary = (BoolFlag)ValueConversions.IsEnabled(node.ShadowFormat.Text, null),
        Quaternary = (BoolFlag)ValueConversions.IsEnabled(node.GlowFormat.Text, null),
        Background = (BoolFlag)ValueConversions.IsEnabled(node.ThemeFormat.Text, null),
      };
    }

    /// <summary>
    /// Maps the plot area onto a DrawingModel. Floor, BackWall and SideWall all go through
    /// ReadMarkerSet, Walls through ReadFormatSet, and Depth3D through ReadPlotAreaContainer, which
    /// is where the chart-type groups and axes are gathered. PlotFormat, DataTableFormat and
    /// ViewFormat have their Text read without ?., so they must be present when the plot area is.
    /// </summary>
    private DrawingModel ReadPlotArea(XmlPlotAreaModel node) {
      if (node == null) { return null; };
      return new DrawingModel()
      {
        Layout = ReadAxisGroup(node.PrimaryAxes),
        Owner = (BoolFlag)ValueConversions.IsEnabled(node.PlotFormat.Text, null),
        Border = ReadFormatSet(node.Walls),
        Fill = ReadMarkerSet(node.Floor),
        Line = ReadMarkerSet(node.BackWall),
        Shadow = ReadMarkerSet(node.SideWall),
        Container = ReadPlotAreaContainer(node.Depth3D),
        Options = ReadShapeOptions(node.PlotOptions),
        Theme = (BoolFlag)ValueConversions.IsEnabled(node.DataTableFormat.Text, null),
        Size = ReadSizeOption(node.Gridlines),
        Background = (BoolFlag)ValueConversions.IsEnabled(node.ViewFormat.Text, null),
        Effects = ReadExtensionList(node.ExtensionItems),
      };
    }

    /// <summary>
    /// Converts an axis group into a DataSeries. Geometry is the one property here that is never
    /// null for a non-null node: a missing AxisFormat yields a BoolFlag from its parameterless
    /// constructor instead of an IsEnabled result. GridFormat and TickFormat go to the two
    /// DrawingPartLoader converters with the shared cache.
    /// </summary>
    private DataSeries ReadAxisGroup(GrapeCity.Documents.Excel.AutoIo.Chart.AxisGroup2 node) {
      if (node == null) { return null; };
      return new DataSeries()
      {
        Position = ReadSeriesLink(node.SeriesLink) ,
        Legend = ReadTrendLineGroup(node.TrendLineGroup),
        Geometry = (node.AxisFormat != null ? (BoolFlag)ValueConversions.IsEnabled(node.AxisFormat.Text, null) : new BoolFlag()),
        Transform = DrawingPartLoader.ConvertChartShape(node.GridFormat, shapeCache),
        Outline = DrawingPartLoader.ConvertTableGrid(node.TickFormat, shapeCache),
        Format = ReadExtensionList(node.ExtensionItems),
      };
    }

      /// <summary>
      /// Pairs the referenced series, converted by ReadSeries, with a table-grid conversion of
      /// ValueFormatRef; either half is null when its node is missing.
      /// </summary>
      private GroupedExtension ReadSeriesLink(SeriesLinkSet node) {
      if (node == null) { return null; };
      return new GroupedExtension()
      {
        Group = ReadSeries(node.SeriesRef),
        Font = DrawingPartLoader.ConvertTableGrid(node.ValueFormatRef, shapeCache),
      };
    }

    /// <summary>
    /// Turns a series reference into an ExtensionGroup whose Title is the reference formula without
    /// its leading equals sign. A missing SeriesShape or Text gives an empty string rather than
    /// null, so Title is never null for a non-null node.
    /// </summary>
    private ExtensionGroup ReadSeries(XmlSeries node)
    {
      if (node == null) { return null; };
      var formula = node.SeriesShape?.Text ?? String.Empty;
      // Only one leading '=' is removed, compared ordinally: '=Sheet1!$B$2' becomes 'Sheet1!$B$2',
      // '==A1' becomes '=A1', and text without a leading '=' is kept as is.
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }
      return new ExtensionGroup()
      {
        Title = formula,
        Data = ReadSeriesData(node.SeriesData),
        Extensions = ReadExtensionList(node.SeriesExtensions),
      };
    }

    /// <summary>
    /// Builds a NamedValue from one data point: the integer Value, read as a long and cast to uint,
    /// and the point's text, which stays null when PointShape or its Text is missing.
    /// </summary>
    private NamedValue ReadDataPoint(GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint node) {
      if (node == null) { return null; };
      return new NamedValue()
      {
        Value = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.Value),
        Name = node.PointShape?.Text,
      };
    }

    /// <summary>
    /// Builds the set with Index and Extensions in the initializer, then fills its Values
    /// collection in a second step.
    /// </summary>
    private NamedValueSet ReadSeriesData(SeriesDataModel node) {
      if (node == null) { return null; };
      var values = new NamedValueSet()
      {
        Index = ReadUIntValue(node.Values),
        Extensions = ReadExtensionList(node.Extensions),
      };
      // ConvertInto writes into values.Values, so it has to run after the initializer has created
      // the object; when DataPoints is null nothing is added and Values keeps what NamedValueSet's
      // construction gave it.
      node.DataPoints?.ConvertInto(values.Values, ReadDataPoint);
      return values;
    }

    /// <summary>
    /// Shared by many unrelated index-like fields, such as data sources, markers, series, floors
    /// and walls. It reads node.Data through GetLongOrDefault and narrows the long to UInt32 with
    /// an explicit cast.
    /// </summary>
    private UIntValue ReadUIntValue(SeriesValues node)
    {
      if (node == null) { return null; };
      return new UIntValue()
      {
        Index = (System.UInt32)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Data),
      };
    }

    /// <summary>
    /// Reads the same SeriesValues input as ReadUIntValue but stores it as a signed Int32 Count. It
    /// fills the Items lists of most chart-type readers and the BaseExtensions and Extensions
    /// properties of all four axis readers.
    /// </summary>
    private IntValue ReadIntValue(SeriesValues node) {
      if (node == null) { return null; };
      return new IntValue()
      {
        Count = (System.Int32)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Data),
      };
    }

    /// <summary>
    /// Converts one extension item; Guid is copied from node.Text. Payload is chosen in order: a
    /// FlagHolder holding true when LabelShape.Shape.Text is exactly "1"; otherwise a FormulaHolder
    /// when LabelFormat.Content.Value is present; otherwise null. A shape text of "1" therefore
    /// wins even if a formula is present too.
    /// </summary>
    private ExtensionEntry ReadExtensionEntry(XmlDataLabel node) {
      if (node == null) { return null; };
      System.Object payload = null;
      if (node.LabelShape != null && node.LabelShape.Shape != null && (node.LabelShape.Shape.Text == "1"))
      {
        payload = new FlagHolder()
        {
          Flag = new BoolFlag()
          {
            Value = true,
          },
        };
      } else if (node.LabelFormat?.Content?.Value != null) {
        payload = new FormulaHolder()
        {
          Formula = node.LabelFormat.Content.Value,
        };
      }
      BoolFlag flag = null;
      // Flag stays null when the caption text is absent; otherwise only "0" gives false. For
      // example "1", "true" and an empty string all give true, which differs from ReadSeriesFlag
      // and ReadExtensionFlag, where only "1" gives true.
      if (node.LabelCaption?.Text != null) {
        flag = new BoolFlag()
        {
          Value = node.LabelCaption.Text != "0",
        };
      }
      return new ExtensionEntry()
      {
        Guid = node.Text,
        Payload = payload,
        Flag = flag,
      };
    }

    /// <summary>
    /// Returns null both for a missing list and for a list whose Items is null, so such an element
    /// yields a null model rather than one with an empty Entries list. Each item is converted by
    /// ReadExtensionEntry through SelectList.
    /// </summary>
    private ModelExtensionList ReadExtensionList(XmlExtensionList node) {
      if (node == null || node.Items == null) { return null; };
      return new ModelExtensionList()
      {
        Entries = ValueConversions.SelectList<ExtensionEntry, XmlDataLabel>(node.Items, ReadExtensionEntry),
      };
    }

    /// <summary>
    /// Wraps trend-line settings and their extension list in a LegendOptions model. It is reused
    /// for several groups beyond trend lines, including the plot layout, grid lines, title layout,
    /// data table and shape-option layout nodes.
    /// </summary>
    private GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions ReadTrendLineGroup(TrendLineGroup node) {
      if (node == null) { return null; };
      return new GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions()
      {
        Body = ReadTrendLineSettings(node.TrendLine),
        Format = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Fills a PlotArea from trend-line settings: Formula becomes a label placement, four text
    /// slots become ScaleOptions units, and the four marker holders become doubles through
    /// ReadDouble.
    /// </summary>
    private PlotArea ReadTrendLineSettings(TrendLineSettings node) {
      if (node == null) { return null; };
      return new PlotArea()
      {
        Layout = ReadFormulaText(node.Formula),
        Frame = ReadValueText(node.Name),
        Grid = ReadValueText(node.Caption),
        Wall = ReadValueText(node.Unit),
        Floor = ReadValueText(node.Note),
        LineStyle = ReadDouble(node.MarkerStart),
        BarStyle = ReadDouble(node.MarkerEnd),
        Ribbon = ReadDouble(node.MarkerMid),
        Shadow = ReadDouble(node.MarkerTail),
        Geometry = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Parses the node text as a LayoutTarget, passing LayoutTarget.outer as the default argument.
    /// </summary>
    private LabelPlacementOptions ReadFormulaText(FormulaText node) {
      if (node == null) { return null; };
      return new LabelPlacementOptions()
      {
        Placement = ValueConversions.ParseEnum(node.Text, LayoutTarget.outer),
      };
    }

    /// <summary>
    /// Parses Value as a DimensionMode, passing DimensionMode.factor as the default argument.
    /// </summary>
    private ScaleOptions ReadValueText(ValueText node) {
      if (node == null) { return null; };
      return new ScaleOptions()
      {
        Unit = ValueConversions.ParseEnum(node.Value, DimensionMode.factor),
      };
    }

    private DoubleValue ReadDouble(XmlMarkerHolder node) {
      if (node == null) { return null; };
      return new DoubleValue()
      {
        Number = DoubleOrTextValue.ToDouble(node?.Symbol),
      };
    }

    /// <summary>
    /// Builds a ShapeStyle from five small numeric holders, each narrowed to its own integer width
    /// (one signed byte, three UInt16 values and one byte), plus an Outline flag whose Text is read
    /// without ?. and an extension list.
    /// </summary>
    private ShapeStyle ReadFormatSet(ChartFormatSet node) {
      if (node == null) { return null; };
      return new ShapeStyle()
      {
        Opacity = ReadLayoutInfo(node.Layout),
        Width = ReadBorderInfo(node.Border),
        Height = ReadFillInfo(node.Fill),
        Rotation = ReadShadowInfo(node.Shadow),
        Geometry = (BoolFlag)ValueConversions.IsEnabled(node.Outline.Text, null),
        Depth = ReadEffectInfo(node.Effects),
        Format = ReadExtensionList(node.Options),
      };
    }

    /// <summary>
    /// Reads Anchor as a long and casts it to a signed byte.
    /// </summary>
    private SByteValue ReadLayoutInfo(LayoutInfo node) {
      if (node == null) { return null; };
      return new SByteValue()
      {
        Value = (System.SByte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Anchor),
      };
    }

    /// <summary>
    /// Reads Line as a long and casts it to UInt16; ReadFillInfo and ReadShadowInfo do the same for
    /// Brush and Offset.
    /// </summary>
    private UShortPercentValue ReadBorderInfo(BorderInfo node) {
      if (node == null) { return null; };
      return new UShortPercentValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Line),
      };
    }

    private UShortZeroValue ReadFillInfo(FillInfo node) {
      if (node == null) { return null; };
      return new UShortZeroValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Brush),
      };
    }

    private UShortHundredValue ReadShadowInfo(ShadowInfo node) {
      if (node == null) { return null; };
      return new UShortHundredValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Offset),
      };
    }

    /// <summary>
    /// Reads Glow as a long and casts it to an unsigned byte.
    /// </summary>
    private ByteThirtyValue ReadEffectInfo(EffectInfo node) {
      if (node == null) { return null; };
      return new ByteThirtyValue()
      {
        Value = (System.Byte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Glow),
      };
    }

    /// <summary>
    /// Used for Floor, BackWall and SideWall alike; each becomes a TextBox2 with a marker size
    /// index, a chart-shape conversion of Symbol and an extension list.
    /// </summary>
    private TextBox2 ReadMarkerSet(MarkerSet node) {
      if (node == null) { return null; };
      return new TextBox2()
      {
        Paragraph = ReadMarkerSize(node.Marker),
        Transform = DrawingPartLoader.ConvertChartShape(node.Symbol, shapeCache),
        Format = ReadExtensionList(node.Style),
      };
    }

    /// <summary>
    /// The same long-to-UInt32 conversion as ReadUIntValue, but taken from a MarkerInfo's Size
    /// attribute.
    /// </summary>
    private UIntValue ReadMarkerSize(MarkerInfo node) {
      if (node == null) { return null; };
      return new UIntValue()
      {
        Index = (System.UInt32)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Size),
      };
    }

    /// <summary>
    /// Converts one value axis into a ChartBinding. Visibility is fixed to AxisType2.Value whatever
    /// the input says; ReadCategoryAxis sets AxisType2.Category in the same property. The run from
    /// Effects through Appearance uses the same helpers as the category, date and series axis
    /// readers, each fed from its own source nodes. StrokeStyle has its Text read without ?., so it
    /// must be present.
    /// </summary>
    private ChartBinding ReadValueAxis(ChartModel2 node) {
      if (node == null) { return null; };
      return new ChartBinding()
      {
        Visibility = AxisType2.Value,
        Series = ReadAlignment(node.LayoutFrame),
        Label = ReadScale(node.LeftOptions),
        Marker = ReadScale(node.RightOptions),
        Format = ReadFormatSetModel(node.SpacingOptions),
        Effects = ReadExtensionList(node.SettingsOptions),
        BaseExtensions = ReadIntValue(node.ThemeStyle),
        Bounds = ReadBoundsFormat(node.PaletteStyle),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.StrokeStyle.Text, null),
        AxisPosition = ReadAxisPosition(node.GradientStyle),
        Entries = ReadEntryList(node.HeaderFormat),
        Options = ReadEntryList(node.FooterFormat),
        Effect = ReadAxisGroup(node.FormatStyle),
        Fill = ReadFlaggedText(node.TextFormat),
        TickMark = ReadTickMark(node.AxisFormat),
        MinorTickMark = ReadTickMark(node.SecondaryAxisFormat),
        LabelPosition = ReadLabelPosition(node.GridFormat),
        Style = DrawingPartLoader.ConvertChartShape(node.SymbolFormat, shapeCache),
        Shadow = DrawingPartLoader.ConvertTableGrid(node.BackgroundFormat, shapeCache),
        Extensions = ReadIntValue(node.ExtraFormat),
        Crosses = ReadCrosses(node.AnnotationData),
        Appearance = ReadDouble(node.NoteData),
      };
    }

    /// <summary>
    /// Converts a category axis into a SeriesDetailExtended with Visibility fixed to
    /// AxisType2.Category. Before the shared axis properties it reads Frame and Border flags, a
    /// text alignment wrapper, a size, and two UInt16 values from Position and Alignment. Frame,
    /// Border and Outline are dereferenced without ?., so all three must be present.
    /// </summary>
    private SeriesDetailExtended ReadCategoryAxis(CategoryAxisModel node) {
      if (node == null) { return null; };
      return new SeriesDetailExtended()
      {
        Visibility = AxisType2.Category,
        Caption = (BoolFlag)ValueConversions.IsEnabled(node.Frame.Text, null),
        Font = ReadWrapper(node.Fill),
        Size = ReadSize(node.Layout),
        Width = ReadUShort(node.Position),
        Height = ReadUShort(node.Alignment),
        Rotation = (BoolFlag)ValueConversions.IsEnabled(node.Border.Text, null),
        Effects = ReadExtensionList(node.Format),
        BaseExtensions = ReadIntValue(node.Labels),
        Bounds = ReadBoundsFormat(node.Text),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.Outline.Text, null),
        AxisPosition = ReadAxisPosition(node.Marker),
        Entries = ReadEntryList(node.Legend),
        Options = ReadEntryList(node.Title),
        Effect = ReadAxisGroup(node.Style),
        Fill = ReadFlaggedText(node.Gridlines),
        TickMark = ReadTickMark(node.Ticks),
        MinorTickMark = ReadTickMark(node.NumberFormat),
        LabelPosition = ReadLabelPosition(node.Orientation),
        Style = DrawingPartLoader.ConvertChartShape(node.Transform, shapeCache),
        Shadow = DrawingPartLoader.ConvertTableGrid(node.Effects, shapeCache),
        Extensions = ReadIntValue(node.Anchor),
        Crosses = ReadCrosses(node.Palette),
        Appearance = ReadDouble(node.Scheme),
      };
    }

    /// <summary>
    /// Converts a date axis into a ShapeBinding. Three TimeUnit2 values come from Position, Border
    /// and Fill, each with days as the default argument, interleaved with two ScaleValue amounts
    /// from Alignment and Format; the rest follows the shared axis pattern. Frame and Marker must
    /// be present because their Text is read directly.
    /// </summary>
    private ShapeBinding ReadDateAxis(DateAxisModel node) {
      if (node == null) { return null; };
      return new ShapeBinding()
      {
        Owner = (BoolFlag)ValueConversions.IsEnabled(node.Frame.Text, null),
        Geometry = ReadSize(node.Layout),
        StartPoint = ReadTimeUnit(node.Position),
        StartMarker = ReadScale(node.Alignment),
        EndPoint = ReadTimeUnit(node.Border),
        EndMarker = ReadScale(node.Format),
        Anchor = ReadTimeUnit(node.Fill),
        Effects = ReadExtensionList(node.Outline),
        BaseExtensions = ReadIntValue(node.Labels),
        Bounds = ReadBoundsFormat(node.Text),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.Marker.Text, null),
        AxisPosition = ReadAxisPosition(node.Legend),
        Entries = ReadEntryList(node.Title),
        Options = ReadEntryList(node.Style),
        Effect = ReadAxisGroup(node.Gridlines),
        Fill = ReadFlaggedText(node.Ticks),
        TickMark = ReadTickMark(node.NumberFormat),
        MinorTickMark = ReadTickMark(node.Orientation),
        LabelPosition = ReadLabelPosition(node.Transform),
        Style = DrawingPartLoader.ConvertChartShape(node.Effects, shapeCache),
        Shadow = DrawingPartLoader.ConvertTableGrid(node.Anchor, shapeCache),
        Extensions = ReadIntValue(node.Tick),
        Crosses = ReadCrosses(node.Palette),
        Appearance = ReadDouble(node.Scheme),
      };
    }

    /// <summary>
    /// Converts a series axis into a ConnectorBinding: two UInt16 values from the gridline nodes,
    /// then the shared axis properties. Outline must be present because its Text is read directly.
    /// </summary>
    private ConnectorBinding ReadSeriesAxis(SeriesAxisModel node) {
      if (node == null) { return null; };
      return new ConnectorBinding()
      {
        Source = ReadUShort(node.MajorGridlines),
        Target = ReadUShort(node.MinorGridlines),
        Effects = ReadExtensionList(node.Format),
        BaseExtensions = ReadIntValue(node.Labels),
        Bounds = ReadBoundsFormat(node.Text),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.Outline.Text, null),
        AxisPosition = ReadAxisPosition(node.Marker),
        Entries = ReadEntryList(node.Legend),
        Options = ReadEntryList(node.Title),
        Effect = ReadAxisGroup(node.Style),
        Fill = ReadFlaggedText(node.Gridlines),
        TickMark = ReadTickMark(node.Ticks),
        MinorTickMark = ReadTickMark(node.NumberFormat),
        LabelPosition = ReadLabelPosition(node.Orientation),
        Style = DrawingPartLoader.ConvertChartShape(node.Transform, shapeCache),
        Shadow = DrawingPartLoader.ConvertTableGrid(node.Effects, shapeCache),
        Extensions = ReadIntValue(node.Anchor),
        Crosses = ReadCrosses(node.Palette),
        Appearance = ReadDouble(node.Scheme),
      };
    }

    /// <summary>
    /// Gathers every chart-type group and axis of the plot area into one ObjectContainer in three
    /// passes. First Root, Theme and Format are set from the layout, frame and caption nodes. Then
    /// ChartTags drive the chart groups and AxisTags the axes, so Items and Links follow tag order
    /// rather than a fixed type order. Finally each entry of node.Series is converted, appending to
    /// Items or Links or replacing Root, Theme or Format.
    /// </summary>
    private ObjectContainer ReadPlotAreaContainer(PlotAreaModel2 node) {
      if (node == null) { return null; };
      ObjectContainer container = new ObjectContainer();
      container.Root = ReadTrendLineGroup(node.PlotLayout);
      container.Theme = DrawingPartLoader.ConvertChartShape(node.PlotFrame, shapeCache);
      container.Format = ReadExtensionList(node.PlotCaption);
      // ChartTags is enumerated without a null check, so it must be non-null. Tags are compared
      // with ordinal, case-sensitive equality, and a tag that matches no branch, or whose
      // collection is null, is skipped. ConvertInto branches hand the whole collection and a
      // converter to Items; the others Add one converted object. A repeated tag converts the same
      // data again: tags "Area3DChart","Area3DChart" add two objects built from one node.
      foreach (System.String chartTag in node.ChartTags) {
        if (chartTag == "AreaChart" && node.AreaChart != null) {
          node.AreaChart.ConvertInto(container.Items, ReadAreaChart);
        } else if (chartTag == "Area3DChart" && node.Area3DChart != null) {
          container.Items.Add(ReadArea3DChart(node.Area3DChart));
        } else if (chartTag == "BarChart" && node.BarChart != null) {
          node.BarChart.ConvertInto(container.Items, ReadBarChart);
        } else if (chartTag == "Bar3DChart" && node.Bar3DChart != null) {
          container.Items.Add(ReadBar3DChart(node.Bar3DChart));
        } else if (chartTag == "LineChart" && node.LineChart != null) {
          node.LineChart.ConvertInto(container.Items, ReadLineChart);
        } else if (chartTag == "Line3DChart" && node.Line3DChart != null) {
          container.Items.Add(ReadLine3DChart(node.Line3DChart));
        } else if (chartTag == "StockChart" && node.StockChart != null) {
          node.StockChart.ConvertInto(container.Items, ReadStockChart);
        } else if (chartTag == "RadarChart" && node.RadarChart != null) {
          container.Items.Add(ReadRadarChart(node.RadarChart));
        } else if (chartTag == "ScatterChart" && node.ScatterChart != null) {
          node.ScatterChart.ConvertInto(container.Items, ReadScatterChart);
        } else if (chartTag == "PieChart" && node.PieChart != null) {
          node.PieChart.ConvertInto(container.Items, ReadPieChart);
        } else if (chartTag == "Pie3DChart" && node.Pie3DChart != null) {
          container.Items.Add(ReadPie3DChart(node.Pie3DChart));
        } else if (chartTag == "DoughnutChart" && node.DoughnutChart != null) {
          node.DoughnutChart.ConvertInto(container.Items, ReadDoughnutChart);
        } else if (chartTag == "OfPieChart" && node.OfPieChart != null) {
          node.OfPieChart.ConvertInto(container.Items, ReadOfPieChart);
        } else if (chartTag == "SurfaceChart" && node.SurfaceChart != null) {
          container.Items.Add(ReadSurfaceChart(node.SurfaceChart));
        } else if (chartTag == "Surface3DChart" && node.Surface3DChart != null) {
          container.Items.Add(ReadSurface3DChart(node.Surface3DChart));
        } else if (chartTag == "BubbleChart" && node.BubbleChart != null) {
          node.BubbleChart.ConvertInto(container.Items, ReadBubbleChart);
        }
      }

      // AxisTags must also be non-null. catAx and valAx append every converted axis through
      // AddRange, while dateAx and serAx add only the single value FirstOrDefaultValue returns
      // from the converted list, one object per tag occurrence. Every branch also requires a
      // non-empty list, so an empty list adds nothing.
      foreach (System.String axisTag in node.AxisTags) {
        if (axisTag == "catAx" && node.CategoryAxes != null && node.CategoryAxes.Count > 0) {
          container.Links.AddRange(ValueConversions.SelectList<SeriesDetailExtended,CategoryAxisModel>(node.CategoryAxes, ReadCategoryAxis));
        } else if (axisTag == "valAx" && node.ValueAxes != null && node.ValueAxes.Count > 0) {
          container.Links.AddRange(ValueConversions.SelectList<ChartBinding, ChartModel2>(node.ValueAxes, ReadValueAxis));
        } else if (axisTag == "dateAx" && node.DateAxes != null && node.DateAxes.Count > 0) {
          container.Links.Add(ValueConversions.FirstOrDefaultValue(ValueConversions.SelectList<ShapeBinding, DateAxisModel>(node.DateAxes, ReadDateAxis)));
        } else if (axisTag == "serAx" && node.SeriesAxes != null && node.SeriesAxes.Count > 0) {
          container.Links.Add(ValueConversions.FirstOrDefaultValue(ValueConversions.SelectList<ConnectorBinding, SeriesAxisModel>(node.SeriesAxes, ReadSeriesAxis)));
        }
      }

      // Series entries are handled after both tag passes, and each part must be non-null. Only the
      // first non-null property in the fixed order below is used, so a part carrying both an area
      // chart and a value axis contributes only the area chart. Chart parts append to Items and
      // axis parts to Links in Series order; PlotArea, Border and Label replace Root, Theme and
      // Format, and a later part overrides both an earlier one and the first pass.
      if (node.Series != null) {
        foreach (ChartPartSet2 part in node.Series) {
          if (part.ChartArea != null) {
            container.Items.Add(ReadAreaChart(part.ChartArea));
          } else if (part.Layout != null) {
            container.Items.Add(ReadArea3DChart(part.Layout));
          } else if (part.Fill != null) {
            container.Items.Add(ReadBarChart(part.Fill));
          } else if (part.Frame != null) {
            container.Items.Add(ReadBar3DChart(part.Frame));
          } else if (part.Axis != null) {
            container.Items.Add(ReadLineChart(part.Axis));
          } else if (part.Gridlines != null) {
            container.Items.Add(ReadLine3DChart(part.Gridlines));
          } else if (part.Series != null) {
            container.Items.Add(ReadStockChart(part.Series));
          } else if (part.DataLabels != null) {
            container.Items.Add(ReadRadarChart(part.DataLabels));
          } else if (part.Category != null) {
            container.Items.Add(ReadScatterChart(part.Category));
          } else if (part.Trendline != null) {
            container.Items.Add(ReadPieChart(part.Trendline));
          } else if (part.ErrorBars != null) {
            container.Items.Add(ReadPie3DChart(part.ErrorBars));
          } else if (part.Marker != null) {
            container.Items.Add(ReadDoughnutChart(part.Marker));
          } else if (part.Shadow != null) {
            container.Items.Add(ReadOfPieChart(part.Shadow));
          } else if (part.Glow != null) {
            container.Items.Add(ReadSurfaceChart(part.Glow));
          } else if (part.Effect != null) {
            container.Items.Add(ReadSurface3DChart(part.Effect));
          } else if (part.Scene != null) {
            container.Items.Add(ReadBubbleChart(part.Scene));
          } else if (part.Caption != null) {
            container.Links.Add(ReadCategoryAxis(part.Caption));
          } else if (part.Outline != null) {
            container.Links.Add(ReadValueAxis(part.Outline));
          } else if (part.TextFrame != null) {
            container.Links.Add(ReadDateAxis(part.TextFrame));
          } else if (part.Highlight != null) {
            container.Links.Add(ReadSeriesAxis(part.Highlight));
          } else if (part.PlotArea != null) {
            container.Root = ReadTrendLineGroup(part.PlotArea);
          } else if (part.Border != null) {
            container.Theme = DrawingPartLoader.ConvertChartShape(part.Border, shapeCache);
          } else if (part.Label != null) {
            container.Format = ReadExtensionList(part.Label);
          }
        }
      }
      return container;
    }

    /// <summary>
    /// Builds a ComplexShape from a backdrop node: two index values through ReadUIntValue, floor
    /// and wall frame flags read with ?., line options from the floor shape, a chart-shape
    /// conversion of WallRegion and an extension list. It is the per-item converter for the
    /// ChartGroups lists of the line, text, placeholder, effect, shape-body and group node readers.
    /// </summary>
    private ComplexShape ReadBackdrop(ChartBackdropModel node) {
      if (node == null) { return null; };
      return new ComplexShape()
      {
        Paragraph = ReadUIntValue(node.FloorData),
        Geometry = (BoolFlag)ValueConversions.IsEnabled(node.FloorFrame?.Text, null),
        Line = ReadLineOptions(node.FloorShape),
        Fill = (BoolFlag)ValueConversions.IsEnabled(node.WallFrame?.Text, null),
        Caption = ReadUIntValue(node.WallData),
        Transform = DrawingPartLoader.ConvertChartShape(node.WallRegion, shapeCache),
        Format = ReadExtensionList(node.WallText),
      };
    }

    /// <summary>
    /// Converts one series frame. Name is the ShapeFormat text as is, a TrendlineType2 is parsed
    /// with linear as the default argument, two byte values come from the legend and title groups,
    /// and three doubles come from the label, error-bar and trendline sets. BorderFormat and
    /// OutlineFormat must be present because their Text is read directly.
    /// </summary>
    private SeriesFrame ReadSeriesFrame(ChartModel3 node) {
      if (node == null) { return null; };
      return new SeriesFrame()
      {
        Name = node.ShapeFormat?.Text,
        Transform = DrawingPartLoader.ConvertChartShape(node.FontFormat, shapeCache),
        Optional = ReadOptionalValue(node.AxisGroup),
        ByteTwo = ReadByteTwo(node.LegendGroup),
        OptionalByte = ReadOptionalByte(node.TitleGroup),
        Brush = ReadDouble(node.LabelSet),
        Brush2 = ReadDouble(node.ErrorBarSet),
        Brush3 = ReadDouble(node.TrendlineSet),
        Geometry = (BoolFlag)ValueConversions.IsEnabled(node.BorderFormat.Text, null),
        Geometry2 = (BoolFlag)ValueConversions.IsEnabled(node.OutlineFormat.Text, null),
        LabelBox = ReadLabelBox(node.PlotArea),
        Format = ReadExtensionList(node.Layout),
      };
    }

    /// <summary>
    /// Per-item converter that ConvertInto uses to fill the Labels collections of the line,
    /// shape-text, series-text, shape-body and group nodes. It reads an axis direction, an
    /// error-bar direction and an amount type (defaults both and fixedVal), a ValueFormat flag that
    /// must be present, two extension containers for the min and max ranges, a double, a chart
    /// shape and an extension list.
    /// </summary>
    private SeriesRoot ReadSeriesRoot(SeriesModel node) {
      if (node == null) { return null; };
      return new SeriesRoot()
      {
        SymbolHolder = ReadSymbolHolder(node.SeriesData),
        Resize = ReadResizeMode(node.MarkerData),
        Size = ReadSizeMode(node.LineData),
        Geometry = (BoolFlag)ValueConversions.IsEnabled(node.ValueFormat.Text, null),
        Shadow = ReadExtensionContainer(node.MinRange),
        Shadow2 = ReadExtensionContainer(node.MaxRange),
        Brush = ReadDouble(node?.FillData),
        Transform = DrawingPartLoader.ConvertChartShape(node.FontFormat, shapeCache),
        Format = ReadExtensionList(node.LayoutData),
      };
    }

    /// <summary>
    /// Builds a LineNode in two stages: the initializer sets the lists and frame, then the
    /// remaining properties are assigned one at a time. The casts to BarPlotAreaModel and
    /// ModelPlotAreaModel select which declared PrimaryAxis or SecondaryAxis member receives each
    /// value, so a ChartSeries, an ExtensionContainer and UIntValue objects land in same-named
    /// members declared at different levels of the type hierarchy.
    /// </summary>
    private LineNode ReadLineNode(ChartDataWrapper node) {
      if (node == null) { return null; };
      var line = new LineNode()
      {
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.SeriesItems, ReadBackdrop),
        Frame = ReadChartGroup(node.SeriesStyle),
        Drawings = ValueConversions.SelectList<SeriesFrame, ChartModel3>(node.PointItems, ReadSeriesFrame),
      };
      ((BarPlotAreaModel)line).PrimaryAxis = ReadChartSeries(node.ColorScheme);
      line.SecondaryAxis = ReadExtensionContainer(node?.ValueRange);
      line.Transform = ReadExtensionList(node.ChartLayout);
      ((ModelPlotAreaModel)line).PrimaryAxis = ReadUIntValue(node.PrimaryAxis);
      ((ModelPlotAreaModel)line).SecondaryAxis = ReadUIntValue(node.SecondaryAxis);
      line.PlotFormat = ReadAxisTitle(node.AxisStyle);
      line.Fill = DrawingPartLoader.ConvertChartShape(node.TextFormat, shapeCache);
      // Runs last and writes into line.Labels; a null Options leaves Labels as construction left
      // it.
      node.Options?.ConvertInto(line.Labels, ReadSeriesRoot);
      return line;
    }

    /// <summary>
    /// Converts an area chart group into a ShapeGroupWide: series value indexes as IntValue items,
    /// a grouping mode, a LinkFormat flag that must be present, one LineNode per linked item, a
    /// chart group and an entry list. It is also the converter ConvertInto receives for the plot
    /// area's AreaChart collection.
    /// </summary>
    private ShapeGroupWide ReadAreaChart(ChartWrapperData node) {
      if (node == null) { return null; };
      return new ShapeGroupWide()
      {
        Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.DataItems, ReadIntValue),
        Insets = ReadExtensionList(node.DataLayout),
        Mode = ReadGrouping(node.NameValue),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.LinkFormat.Text, null),
        Items6 = ValueConversions.SelectList<LineNode, ChartDataWrapper>(node.LinkedItems, ReadLineNode),
        Insets6 = ReadChartGroup(node.LinkStyle),
        Options = ReadEntryList(node.LinkTrend),
      };
    }

    /// <summary>
    /// Parses the text as a GroupingType with standard as the default argument; shared by the area,
    /// 3-D area, line and 3-D line readers.
    /// </summary>
    private ModeHolder ReadGrouping(ChartNameHolder node) {
      if (node == null) { return null; };
      return new ModeHolder()
      {
        Mode = ValueConversions.ParseEnum(node.Text, GroupingType.standard),
      };
    }

    /// <summary>
    /// Pairs a series conversion of TickLabels, whose formula loses its leading '=' in ReadSeries,
    /// with the ShapeFormat text copied as is.
    /// </summary>
    private AxisTitle ReadAxisTitle(AxisHolder node) {
      if (node == null) { return null; };
      return new AxisTitle()
      {
        Font = ReadSeries(node.TickLabels),
        Caption = node.ShapeFormat?.Text,
      };
    }

    /// <summary>
    /// Combines a marker symbol from TextValue, a byte width from TextStyleInfo, a chart shape and
    /// an extension list; used for backdrop floor shapes and the title styles of text, placeholder
    /// and series-text nodes.
    /// </summary>
    private LineOptions ReadLineOptions(ChartTextInfo node) {
      if (node == null) { return null; };
      return new LineOptions()
      {
        Animation = ReadAnimation(node.TextValue),
        Width = ReadByteFive(node.TextStyleInfo),
        Transform = DrawingPartLoader.ConvertChartShape(node.FontFormat, shapeCache),
        Format = ReadExtensionList(node.Layout),
      };
    }

    /// <summary>
    /// Parses node.Value as a MarkerSymbol and stores the .Value of the parse result.
    /// </summary>
    private AnimationHolder ReadAnimation(TextValueHolder node) {
      if (node == null) { return null; };
      return new AnimationHolder()
      {
        Animation = ValueConversions.ParseNullableEnum<MarkerSymbol>(node?.Value).Value,
      };
    }

    private ByteFiveValue ReadByteFive(TextStyleHolder node) {
      if (node == null) { return null; };
      return new ByteFiveValue()
      {
        Value = System.Convert.ToByte(DoubleOrTextValue.ToDouble(node?.TextStyle)),
      };
    }

    /// <summary>
    /// Converts one series wrapper into a GroupShape. Six effect flags go through IsEnabled on text
    /// read with ?., the remaining parts through their own readers and DrawingPartLoader, and Name
    /// is the ShapeFormat text as is.
    /// </summary>
    private GroupShape ReadGroupShape(ChartSeriesWrapper node) {
      if (node == null) { return null; };
      // Parsed before the initializer so the nullable result can be tested: when it has a value
      // that bool is converted to BoolFlag for Geometry, otherwise Geometry is null rather than a
      // false flag.
      bool? hasBorder = ValueConversions.ParseBool(node.BorderFormat?.Text);
      return new GroupShape()
      {
        Paragraph = ReadUIntValue(node.PrimarySeries),
        Legend = ReadTrendLineGroup(node.GridLines),
        Position = ReadSeriesLink(node.AxisInfo),
        GlowPart = ReadSeriesCollection(node.ChartLayout),
        TextBody = ReadFlaggedText(node.SeriesLabels),
        Transform = DrawingPartLoader.ConvertChartShape(node.FontFormat, shapeCache),
        Outline = DrawingPartLoader.ConvertTableGrid(node.DataTable, shapeCache),
        Marker = ReadMarkerRef(node.ErrorStyle),
        Fill = (BoolFlag)ValueConversions.IsEnabled(node.FillFormat?.Text, null),
        Line = (BoolFlag)ValueConversions.IsEnabled(node.OutlineFormat?.Text, null),
        Shadow = (BoolFlag)ValueConversions.IsEnabled(node.ShadowFormat?.Text, null),
        Glow = (BoolFlag)ValueConversions.IsEnabled(node.GlowFormat?.Text, null),
        SoftEdge = (BoolFlag)ValueConversions.IsEnabled(node.SoftEdgeFormat?.Text, null),
        Effect = (BoolFlag)ValueConversions.IsEnabled(node.ReflectionFormat?.Text, null),
        Geometry = hasBorder.HasValue ? (BoolFlag)hasBorder.GetValueOrDefault() : null,
        Name = node.ShapeFormat?.Text,
      };
    }

    /// <summary>
    /// Checks only node for null, not node.Items, before handing Items to SelectList; each item
    /// becomes a ModelSeries through ReadSeriesEntry.
    /// </summary>
    private SeriesCollection ReadSeriesCollection(XmlExtensionList node) {
      if (node == null) { return null; };
      return new SeriesCollection()
      {
        Series = ValueConversions.SelectList<ModelSeries, XmlDataLabel>(node.Items, ReadSeriesEntry),
      };
    }

    /// <summary>
    /// Reads the same XmlDataLabel type as ReadExtensionEntry but keeps only its Text as Name and
    /// its caption as a flag; LabelShape and LabelFormat are not read.
    /// </summary>
    private ModelSeries ReadSeriesEntry(XmlDataLabel node) {
      if (node == null) { return null; };
      return new ModelSeries()
      {
        Name = node.Text,
        Format = ReadSeriesFlag(node.LabelCaption),
      };
    }

    /// <summary>
    /// True only for caption text exactly "1": "0", "true" or any other text give false, and a null
    /// caption gives a null flag.
    /// </summary>
    private BoolFlag ReadSeriesFlag(CaptionText node) {
      if (node == null) { return null; };
      return new BoolFlag()
      {
        Value = node.Text == "1",
      };
    }

    /// <summary>
    /// Converts a chart options node into a ChartGroup. Each series wrapper becomes a GroupShape
    /// child, extensions go to ExtensionList2, and seven flag properties come from IsEnabled.
    /// Geometry alone uses ParseBool on PrimaryShape, so it stays null when the parse has no value.
    /// Name is the TextStyle text. Nearly every chart-type reader calls this for its frame or
    /// legend group.
    /// </summary>
    private ChartGroup ReadChartGroup(XmlChartOptions node) {
      if (node == null) { return null; };
      bool? hasShape = ValueConversions.ParseBool(node.PrimaryShape?.Text);
      return new ChartGroup()
      {
        Children = ValueConversions.SelectList<GroupShape, ChartSeriesWrapper>(node.Series, ReadGroupShape),
        Reflection = ReadExtensionList2(node.Extensions),
        SoftEdgeLayer = ReadEntryList(node.Plot),
        Shape = (BoolFlag)ValueConversions.IsEnabled(node.SecondaryShape?.Text, null),
        Geometry = hasShape.HasValue ? (BoolFlag)hasShape.GetValueOrDefault() : null,
        TextBody = ReadFlaggedText(node.Layout),
        Transform = DrawingPartLoader.ConvertChartShape(node.Position, shapeCache),
        Outline = DrawingPartLoader.ConvertTableGrid(node.AxisRef, shapeCache),
        Marker = ReadMarkerRef(node.Caption),
        Fill = (BoolFlag)ValueConversions.IsEnabled(node.Border?.Text, null),
        Line = (BoolFlag)ValueConversions.IsEnabled(node.Fill?.Text, null),
        Shadow = (BoolFlag)ValueConversions.IsEnabled(node.Outline?.Text, null),
        Glow = (BoolFlag)ValueConversions.IsEnabled(node.Shadow?.Text, null),
        SoftEdge = (BoolFlag)ValueConversions.IsEnabled(node.Glow?.Text, null),
        Effect = (BoolFlag)ValueConversions.IsEnabled(node.Bevel?.Text, null),
        Name = node.TextStyle?.Text,
      };
    }

    /// <summary>
    /// Like ReadSeriesCollection, checks only node and not Items; each item becomes an
    /// ExtensionItem whose Uri is the item text.
    /// </summary>
    private ExtensionList2 ReadExtensionList2(XmlExtensionList node) {
      if (node == null) { return null; };
      return new ExtensionList2()
      {
        Extensions = ValueConversions.SelectList<ExtensionItem, XmlDataLabel>(node.Items, ReadExtensionItem),
      };
    }

    private ExtensionItem ReadExtensionItem(XmlDataLabel node) {
      if (node == null) { return null; };
      return new ExtensionItem()
      {
        Uri = node.Text,
        Body = ReadExtensionFlag(node.LabelCaption),
      };
    }

    /// <summary>
    /// Same rule as ReadSeriesFlag: only the exact text "1" is true, and a null caption gives a
    /// null flag.
    /// </summary>
    private BoolFlag ReadExtensionFlag(CaptionText node) {
      if (node == null) { return null; };
      return new BoolFlag()
      {
        Value = node.Text == "1",
      };
    }

    /// <summary>
    /// Name is copied from Primary; Visible holds the IsEnabled result on Secondary directly,
    /// without the BoolFlag conversion used elsewhere.
    /// </summary>
    private FlaggedText ReadFlaggedText(XmlTextValue node) {
      if (node == null) { return null; };
      return new FlaggedText()
      {
        Name = node.Primary,
        Visible = ValueConversions.IsEnabled(node.Secondary, null),
      };
    }

    /// <summary>
    /// Parses Name as DataLabelPosition2 and stores the .Value of the parse result.
    /// </summary>
    private MarkerRef ReadMarkerRef(NameValue node) {
      if (node == null) { return null; };
      return new MarkerRef()
      {
        Marker = ValueConversions.ParseNullableEnum<DataLabelPosition2>(node?.Name).Value,
      };
    }

    /// <summary>
    /// Wraps a chart-shape conversion of Position, passing the shared shapeCache like every other
    /// DrawingPartLoader call.
    /// </summary>
    private GrapeCity.Documents.Excel.Drawing.OOModels.EntryList ReadEntryList(ChartReference node) {
      if (node == null) { return null; };
      return new GrapeCity.Documents.Excel.Drawing.OOModels.EntryList()
      {
        Settings = DrawingPartLoader.ConvertChartShape(node.Position, shapeCache),
      };
    }

    /// <summary>
    /// Parses Name as TrendlineType2, passing linear as the default argument.
    /// </summary>
    private OptionalValue ReadOptionalValue(SheetName node) {
      if (node == null) { return null; };
      return new OptionalValue()
      {
        Value = ValueConversions.ParseEnum<TrendlineType2>(node.Name, TrendlineType2.linear),
      };
    }

    /// <summary>
    /// Reads Formula as a long and casts it to a byte; ReadOptionalByte does the same from a
    /// ChartFormulaPair, differing only in input and result types.
    /// </summary>
    private ByteTwoValue ReadByteTwo(ChartFormulaHolder node) {
      if (node == null) { return null; };
      return new ByteTwoValue()
      {
        Value = (System.Byte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Formula),
      };
    }

    private OptionalByte ReadOptionalByte(ChartFormulaPair node) {
      if (node == null) { return null; };
      return new OptionalByte()
      {
        Value = (System.Byte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Formula),
      };
    }

    /// <summary>
    /// Builds a LabelBox from a legend options group, a series link, flagged text, a chart shape
    /// and a table-grid conversion, and an extension list.
    /// </summary>
    private LabelBox ReadLabelBox(ChartDataOptions node) {
      if (node == null) { return null; };
      return new LabelBox()
      {
        Legend = ReadTrendLineGroup(node.TitleLayout),
        Position = ReadSeriesLink(node.DataSource),
        Text = ReadFlaggedText(node.Text),
        Transform = DrawingPartLoader.ConvertChartShape(node.Position, shapeCache),
        Outline = DrawingPartLoader.ConvertTableGrid(node.AxisRef, shapeCache),
        Format = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Parses Title as AxisDirection and stores the .Value of the parse result.
    /// </summary>
    private SymbolHolder ReadSymbolHolder(ChartTitleText node) {
      if (node == null) { return null; };
      return new SymbolHolder()
      {
        Symbol = ValueConversions.ParseNullableEnum<AxisDirection>(node?.Title).Value,
      };
    }

    /// <summary>
    /// Parses Label as ErrorBarDirection2, passing both as the default argument.
    /// </summary>
    private ResizeModeOption ReadResizeMode(ChartLabelText node) {
      if (node == null) { return null; };
      return new ResizeModeOption()
      {
        Mode = ValueConversions.ParseEnum<ErrorBarDirection2>(node.Label, ErrorBarDirection2.both),
      };
    }

    /// <summary>
    /// Parses Caption as ErrorBarAmountType, passing fixedVal as the default argument.
    /// </summary>
    private SizeModeOption ReadSizeMode(ChartCaptionText node) {
      if (node == null) { return null; };
      return new SizeModeOption()
      {
        Mode = ValueConversions.ParseEnum<ErrorBarAmountType>(node.Caption, ErrorBarAmountType.fixedVal),
      };
    }

    /// <summary>
    /// Combines content from Layout with a part from Definition. ReadExtensionContent builds
    /// another part from its own Definition, so one container can hold two separately converted
    /// parts.
    /// </summary>
    private ExtensionContainer ReadExtensionContainer(ChartPlotLinks node) {
      if (node == null) { return null; };
      return new ExtensionContainer()
      {
        Content = ReadExtensionContent(node.Layout),
        Extension = ReadExtensionPart(node.Definition),
      };
    }

    /// <summary>
    /// Strips one leading '=' from the formula the same way ReadSeries does, so '=Sheet1!$C$1:$C$5'
    /// becomes 'Sheet1!$C$1:$C$5', and a missing TextStyle or Text gives an empty Identifier rather
    /// than null.
    /// </summary>
    private ExtensionContent ReadExtensionContent(SeriesLayout node) {
      if (node == null) { return null; };
      var formula = node.TextStyle?.Text ?? String.Empty;
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }
      return new ExtensionContent()
      {
        Identifier = formula,
        ExtensionPart = ReadExtensionPart(node.Definition),
        ExtensionItems = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Code is Formula read as a long and cast to uint; Note and Title are copied text and stay
    /// null when their nodes are missing.
    /// </summary>
    private NamedRef ReadNamedRef(SeriesItem node) {
      if (node == null) { return null; };
      return new NamedRef()
      {
        Code = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.Formula),
        Note = node.TextStyle?.Text,
        Title = node.LabelStyle?.Text,
      };
    }

    /// <summary>
    /// Key is copied text, Index comes from ReadUIntValue, and each series item becomes a NamedRef
    /// through SelectList.
    /// </summary>
    private GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart ReadExtensionPart(SeriesDefinition node) {
      if (node == null) { return null; };
      return new GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart()
      {
        Key = node.TextStyle?.Text,
        Index = ReadUIntValue(node.ValueSource),
        NamedRefs = ValueConversions.SelectList<NamedRef, SeriesItem>(node.Items, ReadNamedRef),
        ExtensionList = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Gathers a series' parts: a title text with its formula, an extension content, an extension
    /// part, the series reference and its data set. Each caller stores the result through a cast to
    /// BarPlotAreaModel or LinePlotAreaModel.
    /// </summary>
    private ChartSeries ReadChartSeries(AxisContainer node) {
      if (node == null) { return null; };
      return new ChartSeries()
      {
        Title = ReadChartText(node.AxisLayout),
        Line = ReadExtensionContent(node.PlotArea),
        Marker = ReadExtensionPart(node.Legend),
        Label = ReadSeries(node.Drawing),
        Tooltip = ReadSeriesData(node.Binding),
      };
    }

    /// <summary>
    /// Applies the same single leading '=' removal as ReadSeries, so Text is never null for a
    /// non-null node; the Definition becomes grouped named values.
    /// </summary>
    private ChartText ReadChartText(XmlAxisLayout node) {
      if (node == null) { return null; };
      var formula = node.TextStyle?.Text ?? String.Empty;
      if (formula.StartsWith("=", StringComparison.Ordinal))
      {
        formula = formula.Substring(1);
      }
      return new ChartText()
      {
        Text = formula,
        Fill = ReadNamedValueGroups(node.Definition),
        Outline = ReadExtensionList(node.Extensions),
      };
    }

    /// <summary>
    /// Index and Extensions belong to the outer set, while each entry of node.Values becomes its
    /// own NamedValueSet holding only converted data points. For example, two entries with three
    /// and two categories give Groups two sets of three and two NamedValues. When node.Values is
    /// null, Groups is left as construction left it.
    /// </summary>
    private NamedValueGroupSet ReadNamedValueGroups(AxisSeriesLayout node) {
      if (node == null) { return null; };
      var groups = new NamedValueGroupSet()
      {
        Index = ReadUIntValue(node.ValueSource),
        Extensions = ReadExtensionList(node.Extensions),
      };
      if (node.Values != null)
      {
        if (groups.Groups == null) groups.Groups = new List<NamedValueSet>();
        foreach (var axisValues in node.Values)
        {
          var valueSet = new NamedValueSet()
          {
            Values = ValueConversions.SelectList<NamedValue, GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint>(axisValues.Categories, ReadDataPoint),
          };
          groups.Groups.Add(valueSet);
        }
      }
      return groups;
    }

    /// <summary>
    /// Follows the ShapeGroupWide pattern with a ShapeGroupCaption: the initializer's Items is a
    /// ShadowBlurValue from Title, while the cast to ChartGroupBase assigns the differently typed
    /// Items list of series indexes. Shape must be present because its Text is read directly.
    /// </summary>
    private ShapeGroupCaption ReadArea3DChart(ChartGroupContainer node) {
      if (node == null) { return null; };
      var chart = new ShapeGroupCaption()
      {
        Items = ReadShadowBlur(node.Title),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.ValueSources, ReadIntValue);
      chart.Insets = ReadExtensionList(node.Extensions);
      chart.Mode = ReadGrouping(node.GroupFlags);
      chart.Text = (BoolFlag)ValueConversions.IsEnabled(node.Shape.Text, null);
      chart.Items6 = ValueConversions.SelectList<LineNode, ChartDataWrapper>(node.Items, ReadLineNode);
      chart.Insets6 = ReadChartGroup(node.Plot);
      chart.Options = ReadEntryList(node.Anchor);
      return chart;
    }

    /// <summary>
    /// Reads Text as a long and casts it to UInt16; reused for the title, range span, font and
    /// other single-number nodes of several chart groups.
    /// </summary>
    private ShadowBlurValue ReadShadowBlur(TitleHolder node) {
      if (node == null) { return null; };
      return new ShadowBlurValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Text),
      };
    }

    /// <summary>
    /// Builds a ShapeText with the same two-stage, cast-directed assignment as ReadLineNode, plus
    /// Layout line options. SecondaryAxis appears three times with three value types, a BoolFlag
    /// from Brush, an ExtensionContainer and a UIntValue, and the cast on each line decides which
    /// member gets which. Brush must be present.
    /// </summary>
    private ShapeText ReadShapeText(ChartDataView node) {
      if (node == null) { return null; };
      var text = new ShapeText()
      {
        Layout = ReadLineOptions(node.TitleStyle),
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.SeriesItems, ReadBackdrop),
        Frame = ReadChartGroup(node.Legend),
        Drawings = ValueConversions.SelectList<SeriesFrame, ChartModel3>(node.AxisItems, ReadSeriesFrame),
      };
      ((BarPlotAreaModel)text).PrimaryAxis = ReadChartSeries(node.FormatStyle);
      ((BarPlotAreaModel)text).SecondaryAxis = ReadExtensionContainer(node?.DataLabel);
      text.SecondaryAxis = (BoolFlag)ValueConversions.IsEnabled(node.Brush.Text, null);
      text.Transform = ReadExtensionList(node.FrameShape);
      ((ModelPlotAreaModel)text).PrimaryAxis = ReadUIntValue(node.PrimaryMarker);
      ((ModelPlotAreaModel)text).SecondaryAxis = ReadUIntValue(node.SecondaryMarker);
      text.PlotFormat = ReadAxisTitle(node.NumberStyle);
      text.Fill = DrawingPartLoader.ConvertChartShape(node.Font, shapeCache);
      node.PlotRegion?.ConvertInto(text.Labels, ReadSeriesRoot);
      return text;
    }

    /// <summary>
    /// Converts a line chart group into a ChartAxisElement: three flags read with ?., two entry
    /// lists, a series format, a grouping mode and one ShapeText per plot. The casts to
    /// ChartGroupBase set the base Items and Insets, which differ in type from the Items and Insets
    /// set in the initializer.
    /// </summary>
    private ChartAxisElement ReadLineChart(ChartPlotView node) {
      if (node == null) { return null; };
      var chart = new ChartAxisElement()
      {
        Title = (BoolFlag)ValueConversions.IsEnabled(node.RenderBrush?.Text, null),
        Labels = (BoolFlag)ValueConversions.IsEnabled(node.RenderSecondaryBrush?.Text, null),
        Items = ReadEntryList(node.RenderAxisSettings),
        Insets = ReadSeriesFormat(node.LabelSettings),
        Mode = ReadGrouping(node.SeriesRef),
        Offset = (BoolFlag)ValueConversions.IsEnabled(node.PlotBrush?.Text, null),
        Items2 = ValueConversions.SelectList<ShapeText, ChartDataView>(node.Plots, ReadShapeText),
        Insets2 = ReadChartGroup(node.Legend),
        Options = ReadEntryList(node.PlotAxisSettings),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Markers, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.FrameShape);
      return chart;
    }

    /// <summary>
    /// Combines a UInt16 from RangeSpan, two chart-shape transforms for the primary and secondary
    /// text settings, and an extension list.
    /// </summary>
    private SeriesFormat ReadSeriesFormat(ChartLabelData node) {
      if (node == null) { return null; };
      return new SeriesFormat()
      {
        Fill = ReadShadowBlur(node.RangeSpan),
        Border = ReadTransformHolder(node.TextSettings),
        Shadow = ReadTransformHolder(node.SecondaryTextSettings),
        Effects = ReadExtensionList(node.FrameShape),
      };
    }

    /// <summary>
    /// Wraps a single chart-shape conversion of the node's Font.
    /// </summary>
    private TransformHolder ReadTransformHolder(ChartTextData node) {
      if (node == null) { return null; };
      return new TransformHolder()
      {
        Transform = DrawingPartLoader.ConvertChartShape(node.Font, shapeCache),
      };
    }

    /// <summary>
    /// Like ReadLineChart without the two leading flags or a series format; Brush must be present
    /// because its Text is read directly.
    /// </summary>
    private ChartTitleElement ReadLine3DChart(ChartSeriesView node) {
      if (node == null) { return null; };
      var chart = new ChartTitleElement()
      {
        Items = ReadShadowBlur(node.RangeSpan),
        Insets = ReadExtensionList(node.FrameShape),
        Offset = (BoolFlag)ValueConversions.IsEnabled(node.Brush.Text, null),
        Mode = ReadGrouping(node.SeriesRef),
        Insets2 = ReadChartGroup(node.Legend),
        Options = ReadEntryList(node.AxisSettings),
        Items2 = ValueConversions.SelectList<ShapeText, ChartDataView>(node.Plots, ReadShapeText),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Markers, ReadIntValue);
      return chart;
    }

    /// <summary>
    /// Converts a stock chart group: one ShapeText per plot, entry lists for primary and secondary
    /// axis settings and a series format, with no grouping mode read.
    /// </summary>
    private LegendElement ReadStockChart(ChartAreaData node) {
      if (node == null) { return null; };
      var chart = new LegendElement()
      {
        Items = ValueConversions.SelectList<ShapeText, ChartDataView>(node.Plots, ReadShapeText),
        Insets = ReadChartGroup(node.Legend),
        Options = ReadEntryList(node.AxisSettings),
        Layout = ReadEntryList(node.SecondaryAxisSettings),
        Frame = ReadSeriesFormat(node.LabelSettings),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Markers, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.FrameShape);
      return chart;
    }

    /// <summary>
    /// Same cast-directed assignments as ReadShapeText, but with no Drawings list, no Brush flag
    /// and no Labels collection filled.
    /// </summary>
    private PlaceholderNode ReadPlaceholderNode(ChartFrameView node) {
      if (node == null) { return null; };
      var placeholder = new PlaceholderNode()
      {
        Layout = ReadLineOptions(node.TitleStyle),
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.SeriesItems, ReadBackdrop),
        Frame = ReadChartGroup(node.Legend),
      };
      ((BarPlotAreaModel)placeholder).PrimaryAxis = ReadChartSeries(node.FormatStyle);
      placeholder.SecondaryAxis = ReadExtensionContainer(node?.DataLabel);
      placeholder.Transform = ReadExtensionList(node.FrameShape);
      ((ModelPlotAreaModel)placeholder).PrimaryAxis = ReadUIntValue(node.PrimaryMarker);
      ((ModelPlotAreaModel)placeholder).SecondaryAxis = ReadUIntValue(node.SecondaryMarker);
      placeholder.PlotFormat = ReadAxisTitle(node.NumberStyle);
      placeholder.Fill = DrawingPartLoader.ConvertChartShape(node.Font, shapeCache);
      return placeholder;
    }

    /// <summary>
    /// Converts a radar chart group: a radar style, a Brush flag that must be present, and one
    /// PlaceholderNode per frame.
    /// </summary>
    private LineSeriesElement ReadRadarChart(ChartGroupData2 node) {
      if (node == null) { return null; };
      var chart = new LineSeriesElement()
      {
        Items = ReadRadarStyle(node.ChartTitle),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.Brush.Text, null),
        Items4 = ValueConversions.SelectList<PlaceholderNode, ChartFrameView>(node.Frames, ReadPlaceholderNode),
        Insets4 = ReadChartGroup(node.Legend),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Markers, ReadIntValue);
      chart.Insets = ReadExtensionList(node.FrameShape);
      return chart;
    }

    /// <summary>
    /// Parses Text as RadarStyle, passing standard as the default argument.
    /// </summary>
    private SeriesTypeHolder ReadRadarStyle(ChartCaption node) {
      if (node == null) { return null; };
      return new SeriesTypeHolder()
      {
        Kind = ValueConversions.ParseEnum<RadarStyle>(node.Text, RadarStyle.standard),
      };
    }

    /// <summary>
    /// Same sequence as ReadShapeText, but the ChartSeries and ExtensionContainer go through a
    /// LinePlotAreaModel cast instead of BarPlotAreaModel; here DataLabel is passed without ?.,
    /// which makes no difference after the guard.
    /// </summary>
    private SeriesText ReadSeriesText(ChartOptionsView node) {
      if (node == null) { return null; };
      var text = new SeriesText()
      {
        Layout = ReadLineOptions(node.TitleStyle),
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.SeriesItems, ReadBackdrop),
        Frame = ReadChartGroup(node.Legend),
        Drawings = ValueConversions.SelectList<SeriesFrame, ChartModel3>(node.AxisItems, ReadSeriesFrame),
      };
      ((LinePlotAreaModel)text).PrimaryAxis = ReadChartSeries(node.FormatStyle);
      ((LinePlotAreaModel)text).SecondaryAxis = ReadExtensionContainer(node.DataLabel);
      text.SecondaryAxis = (BoolFlag)ValueConversions.IsEnabled(node.Brush.Text, null);
      text.Transform = ReadExtensionList(node.FrameShape);
      ((ModelPlotAreaModel)text).PrimaryAxis = ReadUIntValue(node.PrimaryMarker);
      ((ModelPlotAreaModel)text).SecondaryAxis = ReadUIntValue(node.SecondaryMarker);
      text.PlotFormat = ReadAxisTitle(node.NumberStyle);
      text.Fill = DrawingPartLoader.ConvertChartShape(node.Font, shapeCache);
      node.PlotRegion?.ConvertInto(text.Labels, ReadSeriesRoot);
      return text;
    }

    /// <summary>
    /// Converts a scatter chart group: a scatter style, a Brush flag that must be present, and one
    /// SeriesText per options view.
    /// </summary>
    private DataPointElement ReadScatterChart(ChartLayoutData node) {
      if (node == null) { return null; };
      var chart = new DataPointElement()
      {
        Items = ReadScatterStyle(node.LayoutTitle),
        Text = (BoolFlag)ValueConversions.IsEnabled(node.Brush.Text, null),
        Items3 = ValueConversions.SelectList<SeriesText, ChartOptionsView>(node.OptionsViews, ReadSeriesText),
        Insets3 = ReadChartGroup(node.Legend),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Markers, ReadIntValue);
      chart.Insets = ReadExtensionList(node.FrameShape);
      return chart;
    }

    /// <summary>
    /// Parses Text as SeriesChartStyle, passing marker as the default argument.
    /// </summary>
    private ModelMarkerHolder ReadScatterStyle(ChartLayoutName node) {
      if (node == null) { return null; };
      return new ModelMarkerHolder()
      {
        Marker = ValueConversions.ParseEnum<SeriesChartStyle>(node.Text, SeriesChartStyle.marker),
      };
    }

    /// <summary>
    /// Builds an EffectNode: the initializer sets a UIntValue PrimaryAxis from Source, the lists
    /// and the frame; the cast assignments then supply the ChartSeries and the two UIntValue axis
    /// members of the base types.
    /// </summary>
    private EffectNode ReadEffectNode(ChartModelAccessor node) {
      if (node == null) { return null; };
      var effect = new EffectNode()
      {
        PrimaryAxis = ReadUIntValue(node.Source),
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.Series, ReadBackdrop),
        Frame = ReadChartGroup(node.Layout),
      };
      ((BarPlotAreaModel)effect).PrimaryAxis = ReadChartSeries(node.Style);
      effect.SecondaryAxis = ReadExtensionContainer(node?.Options);
      effect.Transform = ReadExtensionList(node.Frame);
      ((ModelPlotAreaModel)effect).PrimaryAxis = ReadUIntValue(node.Tag);
      ((ModelPlotAreaModel)effect).SecondaryAxis = ReadUIntValue(node.Label);
      effect.PlotFormat = ReadAxisTitle(node.Comment);
      effect.Fill = DrawingPartLoader.ConvertChartShape(node.Annotation, shapeCache);
      return effect;
    }

    /// <summary>
    /// Converts a pie chart group into a SeriesLineElement: a UInt16 from Title, one EffectNode per
    /// item, a chart group, and an Anchor flag that must be present.
    /// </summary>
    private SeriesLineElement ReadPieChart(AxisModelAccessor node) {
      if (node == null) { return null; };
      return new SeriesLineElement()
      {
        Legend = ReadUShortNone(node.Title),
        Insets = ReadExtensionList(node.Frame),
        Items7 = ValueConversions.SelectList<EffectNode, ChartModelAccessor>(node.Items, ReadEffectNode),
        Insets7 = ReadChartGroup(node.Layout),
        Items = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null),
      };
    }

    /// <summary>
    /// Reads Text as a long and casts it to UInt16.
    /// </summary>
    private UShortNoneValue ReadUShortNone(TitleModel node) {
      if (node == null) { return null; };
      return new UShortNoneValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Text),
      };
    }

    /// <summary>
    /// Like ReadPieChart without the Title value.
    /// </summary>
    private SeriesBarElement ReadPie3DChart(LegendAccessor node) {
      if (node == null) { return null; };
      return new SeriesBarElement()
      {
        Items7 = ValueConversions.SelectList<EffectNode, ChartModelAccessor>(node.Items, ReadEffectNode),
        Insets7 = ReadChartGroup(node.Layout),
        Insets = ReadExtensionList(node.Frame),
        Items = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null),
      };
    }

    /// <summary>
    /// Like ReadPieChart plus a byte from Frame; the Anchor flag is assigned through a
    /// ChartSeriesElement cast because the initializer's Items already holds that byte value.
    /// </summary>
    private SeriesNoteElement ReadDoughnutChart(PlotAreaAccessor node) {
      if (node == null) { return null; };
      var chart = new SeriesNoteElement()
      {
        Legend = ReadUShortNone(node.Title),
        Items = ReadByteTen(node.Frame),
        Insets = ReadExtensionList(node.Extent),
      };
      ((ChartSeriesElement)chart).Items = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null);
      chart.Items7 = ValueConversions.SelectList<EffectNode, ChartModelAccessor>(node.Items, ReadEffectNode);
      chart.Insets7 = ReadChartGroup(node.Layout);
      return chart;
    }

    /// <summary>
    /// Reads Color as a long and casts it to a byte.
    /// </summary>
    private ByteTenValue ReadByteTen(FrameModel node) {
      if (node == null) { return null; };
      return new ByteTenValue()
      {
        Value = (System.Byte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Color),
      };
    }

    /// <summary>
    /// Builds a ShapeBody. ChartGroups is assigned twice through different static types: the
    /// ModelPlotAreaModel cast receives the backdrop list, and the uncast member receives the bar
    /// shape option. Anchor must be present because its Text is read directly.
    /// </summary>
    private ShapeBody ReadShapeBody(ChartAreaAccessor node) {
      if (node == null) { return null; };
      var body = new ShapeBody()
      {
        PrimaryAxis = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null),
      };
      ((ModelPlotAreaModel)body).ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.Series, ReadBackdrop);
      body.Frame = ReadChartGroup(node.Layout);
      body.Drawings = ValueConversions.SelectList<SeriesFrame, ChartModel3>(node.Points, ReadSeriesFrame);
      ((BarPlotAreaModel)body).PrimaryAxis = ReadChartSeries(node.Style);
      body.SecondaryAxis = ReadExtensionContainer(node?.Options);
      body.ChartGroups = ReadBarShape(node.Caption);
      body.Transform = ReadExtensionList(node.Frame);
      ((ModelPlotAreaModel)body).PrimaryAxis = ReadUIntValue(node.Tag);
      ((ModelPlotAreaModel)body).SecondaryAxis = ReadUIntValue(node.Label);
      body.PlotFormat = ReadAxisTitle(node.Comment);
      body.Fill = DrawingPartLoader.ConvertChartShape(node.Annotation, shapeCache);
      node.Point?.ConvertInto(body.Labels, ReadSeriesRoot);
      return body;
    }

    /// <summary>
    /// Converts a bar chart group into a PlotAreaElement, including bar direction and grouping;
    /// Anchor is read with ?. here, whereas ReadBar3DChart reads it directly.
    /// </summary>
    private PlotAreaElement ReadBarChart(SeriesGroupAccessor node) {
      if (node == null) { return null; };
      var chart = new PlotAreaElement()
      {
        Caption = ReadShadowBlur(node.Font),
        Items = ReadSByteZero(node.Fill),
        Insets = ValueConversions.SelectList<GrapeCity.Documents.Excel.Drawing.OOModels.EntryList, ChartReference>(node.Points, ReadEntryList),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Ranges, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.Frame);
      chart.Sizing = ReadBarDirection(node.Name);
      chart.Direction = ReadBarGrouping(node.Format);
      chart.Text = (BoolFlag)ValueConversions.IsEnabled(node.Anchor?.Text, null);
      chart.Items5 = ValueConversions.SelectList<ShapeBody, ChartAreaAccessor>(node.Areas, ReadShapeBody);
      chart.Insets5 = ReadChartGroup(node.Layout);
      return chart;
    }

    /// <summary>
    /// Parses Value as BarDirection, passing col as the default argument.
    /// </summary>
    private SizingValue ReadBarDirection(ItemName node) {
      if (node == null) { return null; };
      return new SizingValue()
      {
        Sizing = ValueConversions.ParseEnum<BarDirection>(node.Value, BarDirection.col),
      };
    }

    /// <summary>
    /// Parses Value as BarGrouping, passing clustered as the default argument.
    /// </summary>
    private DirectionValue ReadBarGrouping(ItemFormat node) {
      if (node == null) { return null; };
      return new DirectionValue()
      {
        Direction = ValueConversions.ParseEnum<BarGrouping>(node.Value, BarGrouping.clustered),
      };
    }

    /// <summary>
    /// Parses Value as Bar3DShape, passing box as the default argument.
    /// </summary>
    private BoxShapeOption ReadBarShape(ItemTitle node) {
      if (node == null) { return null; };
      return new BoxShapeOption()
      {
        Shape = ValueConversions.ParseEnum<Bar3DShape>(node.Value, Bar3DShape.box),
      };
    }

    /// <summary>
    /// Reads Color as a long and casts it to a signed byte.
    /// </summary>
    private SByteZeroValue ReadSByteZero(FillModel node) {
      if (node == null) { return null; };
      return new SByteZeroValue()
      {
        Value = (System.SByte)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Color),
      };
    }

    /// <summary>
    /// Like ReadBarChart but with two UInt16 font values and a bar shape in place of the entry
    /// lists; Anchor must be present.
    /// </summary>
    private ValueAxisElement ReadBar3DChart(MarkerAccessor node) {
      if (node == null) { return null; };
      var chart = new ValueAxisElement()
      {
        Caption = ReadShadowBlur(node.PrimaryFont),
        Items = ReadShadowBlur(node.SecondaryFont),
        Insets = ReadBarShape(node.Caption),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Ranges, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.Frame);
      chart.Sizing = ReadBarDirection(node.Name);
      chart.Direction = ReadBarGrouping(node.Format);
      chart.Text = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null);
      chart.Items5 = ValueConversions.SelectList<ShapeBody, ChartAreaAccessor>(node.Areas, ReadShapeBody);
      chart.Insets5 = ReadChartGroup(node.Layout);
      return chart;
    }

    /// <summary>
    /// Converts an of-pie chart group: type, split type, a split double, the custom split item
    /// list, a second-plot size value and entry lists, then the ChartSeriesElement members through
    /// casts. Anchor must be present.
    /// </summary>
    private SeriesDetailElement ReadOfPieChart(DataAccessor node) {
      if (node == null) { return null; };
      var chart = new SeriesDetailElement()
      {
        Items = ReadOfPieType(node.Source),
        Insets = ReadShadowBlur(node.Font),
        Scale = ReadSplitType(node.SourceFormat),
        Alignment = ReadDouble(node.Spec),
        Items7 = ReadItemList(node.Values),
        Insets7 = ReadUShortSeventyFive(node.Labels),
        Legend = ValueConversions.SelectList<GrapeCity.Documents.Excel.Drawing.OOModels.EntryList, ChartReference>(node.Points, ReadEntryList),
      };
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.Frame);
      ((ChartSeriesElement)chart).Items = (BoolFlag)ValueConversions.IsEnabled(node.Anchor.Text, null);
      ((ChartSeriesElement)chart).Items7 = ValueConversions.SelectList<EffectNode, ChartModelAccessor>(node.Items, ReadEffectNode);
      ((ChartSeriesElement)chart).Insets7 = ReadChartGroup(node.Layout);
      return chart;
    }

    /// <summary>
    /// Parses Value as OfPieChartType, passing pie as the default argument.
    /// </summary>
    private TintValue ReadOfPieType(SourceName node) {
      if (node == null) { return null; };
      return new TintValue()
      {
        Value = ValueConversions.ParseEnum<OfPieChartType>(node.Value, OfPieChartType.pie),
      };
    }

    /// <summary>
    /// Parses Value as ValueSourceType, passing auto as the default argument.
    /// </summary>
    private AutoModeOption ReadSplitType(SourceFormat node) {
      if (node == null) { return null; };
      return new AutoModeOption()
      {
        Mode = ValueConversions.ParseEnum<ValueSourceType>(node.Value, ValueSourceType.auto),
      };
    }

    /// <summary>
    /// Converts each item to a UIntValue through ReadUIntValue.
    /// </summary>
    private ItemList ReadItemList(ValueList node) {
      if (node == null) { return null; };
      return new ItemList()
      {
        Items = ValueConversions.SelectList<UIntValue,SeriesValues>(node.Items, ReadUIntValue),
      };
    }

    /// <summary>
    /// Reads Border as a long and casts it to UInt16.
    /// </summary>
    private UShortSeventyFiveValue ReadUShortSeventyFive(ChartBorderHolder node) {
      if (node == null) { return null; };
      return new UShortSeventyFiveValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Border),
      };
    }

    /// <summary>
    /// Builds a MarkerNode purely through assignments, with no initializer values; its pattern
    /// matches ReadPlaceholderNode without line options, backdrops or frame.
    /// </summary>
    private MarkerNode ReadMarkerNode(ChartDetailSettings node) {
      if (node == null) { return null; };
      var marker = new MarkerNode();
      ((BarPlotAreaModel)marker).PrimaryAxis = ReadChartSeries(node.Title);
      marker.SecondaryAxis = ReadExtensionContainer(node?.DataRange);
      marker.Transform = ReadExtensionList(node.Legend);
      ((ModelPlotAreaModel)marker).PrimaryAxis = ReadUIntValue(node.PrimarySeries);
      ((ModelPlotAreaModel)marker).SecondaryAxis = ReadUIntValue(node.SecondarySeries);
      marker.PlotFormat = ReadAxisTitle(node.Marker);
      marker.Fill = DrawingPartLoader.ConvertChartShape(node.TextStyle, shapeCache);
      return marker;
    }

    /// <summary>
    /// Sets the base Items and Insets through ChartGroupBase, then the derived Items flag, which
    /// needs ShapeProperties present, the MarkerNode list and the link style list.
    /// ReadSurface3DChart repeats this exactly for its own node type.
    /// </summary>
    private TickLabelHeader ReadSurfaceChart(ChartSeriesSettings node) {
      if (node == null) { return null; };
      var chart = new TickLabelHeader();
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Values, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.Legend);
      chart.Items = (BoolFlag)ValueConversions.IsEnabled(node.ShapeProperties.Text, null);
      chart.Insets = ValueConversions.SelectList<MarkerNode, ChartDetailSettings>(node.Items, ReadMarkerNode);
      chart.Layout = ReadLinkStyleList(node.Labels);
      return chart;
    }

    /// <summary>
    /// Pairs a UIntValue from Series with a chart-shape conversion of TextStyle.
    /// </summary>
    private LinkStyleItem ReadLinkStyleItem(ChartLabelItem node) {
      if (node == null) { return null; };
      return new LinkStyleItem()
      {
        Hyperlink = ReadUIntValue(node.Series),
        Style = DrawingPartLoader.ConvertChartShape(node.TextStyle, shapeCache),
      };
    }

    private LinkStyleList ReadLinkStyleList(ChartLabelCollection node) {
      if (node == null) { return null; };
      return new LinkStyleList()
      {
        Items = ValueConversions.SelectList<LinkStyleItem, ChartLabelItem>(node.Items, ReadLinkStyleItem),
      };
    }

    private TickLabelFooter ReadSurface3DChart(GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesOptions2 node) {
      if (node == null) { return null; };
      var chart = new TickLabelFooter();
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Values, ReadIntValue);
      ((ChartGroupBase)chart).Insets = ReadExtensionList(node.Legend);
      chart.Items = (BoolFlag)ValueConversions.IsEnabled(node.ShapeProperties.Text, null);
      chart.Insets = ValueConversions.SelectList<MarkerNode, ChartDetailSettings>(node.Items, ReadMarkerNode);
      chart.Layout = ReadLinkStyleList(node.Labels);
      return chart;
    }

    /// <summary>
    /// Builds a GroupNode with the same cast-directed pattern; the initializer's PrimaryAxis is a
    /// flag, the LinePlotAreaModel cast takes the ChartSeries, and the ModelPlotAreaModel cast
    /// takes a UIntValue. PlotFormat and Fill also receive different values through the uncast and
    /// cast assignments.
    /// </summary>
    private GroupNode ReadGroupNode(ChartDetailedSettings node) {
      if (node == null) { return null; };
      var group = new GroupNode()
      {
        PrimaryAxis = (BoolFlag)ValueConversions.IsEnabled(node.ShapeProperties?.Text, null),
        ChartGroups = ValueConversions.SelectList<ComplexShape, ChartBackdropModel>(node.SeriesItems, ReadBackdrop),
        Frame = ReadChartGroup(node.DataLabels),
        Drawings = ValueConversions.SelectList<SeriesFrame, ChartModel3>(node.PointData, ReadSeriesFrame),
      };
      ((LinePlotAreaModel)group).PrimaryAxis = ReadChartSeries(node.Title);
      group.SecondaryAxis = ReadExtensionContainer(node.CategoryRange);
      group.PlotFormat = ReadExtensionContainer(node.ValueRange);
      group.Fill = (BoolFlag)ValueConversions.IsEnabled(node.Outline?.Text, null);
      group.Transform = ReadExtensionList(node.Legend);
      ((ModelPlotAreaModel)group).PrimaryAxis = ReadUIntValue(node.PrimarySeries);
      ((ModelPlotAreaModel)group).SecondaryAxis = ReadUIntValue(node.SecondarySeries);
      ((ModelPlotAreaModel)group).PlotFormat = ReadAxisTitle(node.Marker);
      ((ModelPlotAreaModel)group).Fill = DrawingPartLoader.ConvertChartShape(node.TextStyle, shapeCache);
      node.Trendline?.ConvertInto(group.Labels, ReadSeriesRoot);
      return group;
    }

    /// <summary>
    /// Converts a bubble chart group: flags read with ?., one GroupNode per detailed item, a uint
    /// from Axis and a size target; base Items come through the ChartGroupBase cast.
    /// </summary>
    private AxisElement ReadBubbleChart(ChartExtendedSettings node) {
      if (node == null) { return null; };
      var chart = new AxisElement()
      {
        Items = (BoolFlag)ValueConversions.IsEnabled(node.ShapeProperties?.Text, null),
        Items8 = ValueConversions.SelectList<GroupNode, ChartDetailedSettings>(node.DetailedItems, ReadGroupNode),
        Insets8 = ReadChartGroup(node.DataLabels),
        Frame = (BoolFlag)ValueConversions.IsEnabled(node.Outline?.Text, null),
        Gradient = ReadUIntHundred(node.Axis),
        Offset = (BoolFlag)ValueConversions.IsEnabled(node.LineShape?.Text, null),
        Bounds = ReadFillArea(node.Caption),
      };
      ((ChartGroupBase)chart).Items = ValueConversions.SelectList<IntValue, SeriesValues>(node.Values, ReadIntValue);
      chart.Insets = ReadExtensionList(node.Legend);
      return chart;
    }

    /// <summary>
    /// Reads Format as a long and casts it to uint.
    /// </summary>
    private UIntHundredValue ReadUIntHundred(ChartAxisHolder node) {
      if (node == null) { return null; };
      return new UIntHundredValue()
      {
        Value = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Format),
      };
    }

    /// <summary>
    /// Parses Text as SizeTarget, passing area as the default argument.
    /// </summary>
    private FillAreaOption ReadFillArea(ChartCaptionHolder node) {
      if (node == null) { return null; };
      return new FillAreaOption()
      {
        Area = ValueConversions.ParseEnum<SizeTarget>(node.Text, SizeTarget.area),
      };
    }

    /// <summary>
    /// Used by every axis reader for Bounds: an amount double, a bounds mode, two doubles and an
    /// extension list.
    /// </summary>
    private BoundsFormat ReadBoundsFormat(ChartShapeStyle node) {
      if (node == null) { return null; };
      return new BoundsFormat()
      {
        Amount = ReadAmount(node.Fill),
        BoundsMode = ReadBoundsMode(node.Border),
        Appearance = ReadDouble(node.Color),
        Shape = ReadDouble(node.Shadow),
        Effects = ReadExtensionList(node.Offset),
      };
    }

    private AmountValue ReadAmount(ChartFillHolder node) {
      if (node == null) { return null; };
      return new AmountValue()
      {
        Amount = DoubleOrTextValue.ToDouble(node?.FillFormat),
      };
    }

    /// <summary>
    /// Parses LineStyle as AxisOrientation, passing minMax as the default argument.
    /// </summary>
    private BoundsModeValue ReadBoundsMode(ChartLineStyleHolder node) {
      if (node == null) { return null; };
      return new BoundsModeValue()
      {
        BoundsMode = ValueConversions.ParseEnum<AxisOrientation>(node.LineStyle, AxisOrientation.minMax),
      };
    }

    /// <summary>
    /// Parses Name as LegendPosition2 and stores the .Value of the parse result.
    /// </summary>
    private AxisPositionValue ReadAxisPosition(ChartSeriesNameHolder node) {
      if (node == null) { return null; };
      return new AxisPositionValue()
      {
        AxisPosition = ValueConversions.ParseNullableEnum<LegendPosition2>(node?.Name).Value,
      };
    }

    /// <summary>
    /// Parses Text as TickMarkType, passing cross as the default argument; axis readers call it for
    /// both major and minor tick marks.
    /// </summary>
    private TickMarkValue ReadTickMark(ChartAxisLabel node) {
      if (node == null) { return null; };
      return new TickMarkValue()
      {
        TickMark = ValueConversions.ParseEnum<TickMarkType>(node.Text, TickMarkType.cross),
      };
    }

    /// <summary>
    /// Parses Code as TickLabelPosition2, passing nextTo as the default argument.
    /// </summary>
    private LabelPositionValue ReadLabelPosition(ChartFormatCodeHolder node) {
      if (node == null) { return null; };
      return new LabelPositionValue()
      {
        LabelPosition = ValueConversions.ParseEnum<TickLabelPosition2>(node.Code, TickLabelPosition2.nextTo),
      };
    }

    /// <summary>
    /// Parses Name as CrossesType; the next two readers follow the same .Value pattern for
    /// AxisPositionType.
    /// </summary>
    private CrossesValue ReadCrosses(ChartPlotAreaName node) {
      if (node == null) { return null; };
      return new CrossesValue()
      {
        Crosses = ValueConversions.ParseNullableEnum<CrossesType>(node?.Name).Value,
      };
    }

    private AlignmentHolder ReadAlignment(ChartDisplayText node) {
      if (node == null) { return null; };
      return new AlignmentHolder()
      {
        Alignment = ValueConversions.ParseNullableEnum<AxisPositionType>(node?.Text).Value,
      };
    }

    private ScaleValue ReadScale(ChartGradientHolder node) {
      if (node == null) { return null; };
      return new ScaleValue()
      {
        Amount = DoubleOrTextValue.ToDouble(node?.Gradient),
      };
    }

    /// <summary>
    /// Combines a marker format, an extension list, a double and a built-in unit type.
    /// </summary>
    private FormatSet ReadFormatSetModel(ChartMarkerOptions node) {
      if (node == null) { return null; };
      return new FormatSet()
      {
        Format = ReadMarkerFormat(node.Marker),
        Effects = ReadExtensionList(node.Legend),
        Appearance = ReadDouble(node.Color),
        Unit = ReadUnit(node.FontName),
      };
    }

    /// <summary>
    /// Parses Name as BuiltInUnitType, passing thousands as the default argument.
    /// </summary>
    private UnitValue ReadUnit(ChartFontNameHolder node) {
      if (node == null) { return null; };
      return new UnitValue()
      {
        Unit = ValueConversions.ParseEnum<BuiltInUnitType>(node.Name, BuiltInUnitType.thousands),
      };
    }

    /// <summary>
    /// Combines a legend options group, a series link, a chart shape and a table-grid conversion.
    /// </summary>
    private MarkerFormat ReadMarkerFormat(ChartMarkerDetails node) {
      if (node == null) { return null; };
      return new MarkerFormat()
      {
        Tags = ReadTrendLineGroup(node.DataTable),
        Marker = ReadSeriesLink(node.TextFormat),
        Style = DrawingPartLoader.ConvertChartShape(node.TextStyle, shapeCache),
        Shadow = DrawingPartLoader.ConvertTableGrid(node.Hyperlink, shapeCache),
      };
    }

    private Wrapper ReadWrapper(ChartTitleTextHolder node) {
      if (node == null) { return null; };
      return new Wrapper()
      {
        Inner = ValueConversions.ParseNullableEnum<GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2>(node?.Text).Value,
      };
    }

    /// <summary>
    /// Reads Outline as a long and casts it to UInt16; ReadUShort does the same from Shadow.
    /// </summary>
    private SizeValue ReadSize(ChartOutlineHolder node) {
      if (node == null) { return null; };
      return new SizeValue()
      {
        Size = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Outline),
      };
    }

    private UShortValue ReadUShort(ChartShadowHolder node) {
      if (node == null) { return null; };
      return new UShortValue()
      {
        Value = (System.UInt16)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node?.Shadow),
      };
    }

    /// <summary>
    /// Parses Text as TimeUnit2, passing days as the default argument.
    /// </summary>
    private TimeUnitValue ReadTimeUnit(ChartSubtitleHolder node) {
      if (node == null) { return null; };
      return new TimeUnitValue()
      {
        Unit = ValueConversions.ParseEnum<TimeUnit2>(node.Text, TimeUnit2.days),
      };
    }

    /// <summary>
    /// Builds one ShapeLink from an index, an extension list, a flag read with ?. and a table-grid
    /// conversion.
    /// </summary>
    private ShapeLink ReadShapeLink(ChartFormatLink node) {
      if (node == null) { return null; };
      return new ShapeLink()
      {
        Model = ReadUIntValue(node.DataFormat),
        Fill = ReadExtensionList(node.Style),
        Owner = (BoolFlag)ValueConversions.IsEnabled(node.ShapeFormat?.Text, null),
        Style = DrawingPartLoader.ConvertTableGrid(node.FillFormat, shapeCache),
      };
    }

    /// <summary>
    /// Converts the plot options: a legend layout position, one ShapeLink per series, a legend
    /// options group, an Outline flag that must be present, and two DrawingPartLoader conversions.
    /// </summary>
    private ShapeOptions ReadShapeOptions(ChartSeriesModel node) {
      if (node == null) { return null; };
      return new ShapeOptions()
      {
        Size = ReadFormatRef(node.Title),
        Links = ValueConversions.SelectList<ShapeLink, ChartFormatLink>(node.Series, ReadShapeLink),
        Font = ReadTrendLineGroup(node.Layout),
        Owner = (BoolFlag)ValueConversions.IsEnabled(node.Outline.Text, null),
        Frame = DrawingPartLoader.ConvertChartShape(node.Border, shapeCache),
        Style = DrawingPartLoader.ConvertTableGrid(node.Fill, shapeCache),
        Fill = ReadExtensionList(node.Text),
      };
    }

    /// <summary>
    /// Parses Text as LegendLayoutPosition, passing r as the default argument.
    /// </summary>
    private FormatRef ReadFormatRef(TitleModel2 node) {
      if (node == null) { return null; };
      return new FormatRef()
      {
        Value = ValueConversions.ParseEnum<LegendLayoutPosition>(node.Text, LegendLayoutPosition.r),
      };
    }

    /// <summary>
    /// Parses Text as BlankCellsDisplay, passing zero as the default argument.
    /// </summary>
    private SizeOption ReadSizeOption(LabelModel2 node) {
      if (node == null) { return null; };
      return new SizeOption()
      {
        Value = ValueConversions.ParseEnum<BlankCellsDisplay>(node.Text, BlankCellsDisplay.zero),
      };
    }

    /// <summary>
    /// Copies Text as is; Format must be present because its Text is read directly.
    /// </summary>
    private ModelDataLabel ReadDataLabel(ItemModel node) {
      if (node == null) { return null; };
      return new ModelDataLabel()
      {
        Text = node.Text,
        Owner = (BoolFlag)ValueConversions.IsEnabled(node.Format.Text, null),
      };
    }

    /// <summary>
    /// Groups three independent sections; any of them is null when its node is missing.
    /// </summary>
    private ExportOptions ReadExportOptions(ChartStyleSet2 node) {
      if (node == null) { return null; };
      return new ExportOptions()
      {
        Print = ReadPrintSettings(node.Axis),
        Margins = ReadMargins(node.Plot),
        View = ReadViewSettings(node.Legend),
      };
    }

    /// <summary>
    /// ShowGridlines passes "1" as the second IsEnabled argument, while ShowHeaders and
    /// ShowFormulas pass "0". The six text properties are copied and stay null when their nodes are
    /// missing.
    /// </summary>
    private PrintSettings ReadPrintSettings(AxisStyle node) {
      if (node == null) { return null; };
      return new PrintSettings()
      {
        ShowGridlines = ValueConversions.IsEnabled(node.Name, "1"),
        ShowHeaders = ValueConversions.IsEnabled(node.NumberFormat, "0"),
        ShowFormulas = ValueConversions.IsEnabled(node.Label, "0"),
        Header = node.LineFormat?.Text,
        Footer = node.MajorLine?.Text,
        Prefix = node.MinorLine?.Text,
        Suffix = node.GridLine?.Text,
        Label = node.TickLine?.Text,
        Caption = node.AxisLine?.Text,
      };
    }

    private Margins2 ReadMargins(PlotStyle node) {
      if (node == null) { return null; };
      return new Margins2()
      {
        Top = DoubleOrTextValue.ToDouble(node.Area),
        Bottom = DoubleOrTextValue.ToDouble(node.Wall),
        Left = DoubleOrTextValue.ToDouble(node.Floor),
        Right = DoubleOrTextValue.ToDouble(node.Series),
        HeaderMargin = DoubleOrTextValue.ToDouble(node.PointFill),
        FooterMargin = DoubleOrTextValue.ToDouble(node.Highlight),
      };
    }

    /// <summary>
    /// Integer attributes are read as longs and cast to uint for Scale, Zoom and PrintScale and to
    /// int for the page size. The @ prefix lets the default enum member name be used even though
    /// default is a C# keyword.
    /// </summary>
    private ViewSettings ReadViewSettings(LegendStyle node) {
      if (node == null) { return null; };
      return new ViewSettings()
      {
        Scale = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.Frame),
        Zoom = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.Background),
        ViewMode = ValueConversions.ParseEnum(node.Font, GrapeCity.Documents.Excel.Drawing.OOModels.PageOrientation2.@default),
        ShowGrid = ValueConversions.IsEnabled(node.FontName, "0"),
        ShowRuler = ValueConversions.IsEnabled(node.FontSize, "0"),
        ShowHeadings = ValueConversions.IsEnabled(node.Color, "0"),
        PageWidth = (int)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.TextFrame),
        PageHeight = (int)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.TextBackground),
        PrintScale = (uint)GrapeCity.Documents.Excel.AutoIo.IntegerValue.GetLongOrDefault(node.TextOutline),
      };
    }

    /// <summary>
    /// Copies Text into Name; ReadChart wraps this Name in the chart's RichText.
    /// </summary>
    private StringValue ReadStringValue(NoteModel node) {
      if (node == null) { return null; };
      return new StringValue()
      {
        Name = node.Text,
      };
    }
  }
}
