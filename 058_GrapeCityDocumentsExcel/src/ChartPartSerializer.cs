/*
 * Converts an in-memory chart part model into a tree of output chart objects and writes that tree
 * as a chart part document. WriteTo starts the walk at BuildChartSpace. Apart from
 * BuildChartParts, each Build method takes one source node, returns null for a null source,
 * creates its target and fills each property in one of three ways: it calls another Build method
 * on a child node, maps a list through ValueConversions.SelectList or SetFrom, or hands the value
 * to a ValueConversions or DrawingRelsPart converter. The output tree therefore follows the shape
 * of the input tree. The two readonly fields, set once in the constructor, are the only state the
 * methods share.
 */
using System;
using AxisHolder = GrapeCity.Documents.Excel.AutoIo.Chart.AxisHolder; // two imported namespaces hold this name: the one this file means
using ChartModel = GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel; // two imported namespaces hold this name: the one this file means
using PlotArea = GrapeCity.Documents.Excel.AutoIo.Drawing.PlotArea; // two imported namespaces hold this name: the one this file means
using LegendOptions = GrapeCity.Documents.Excel.AutoIo.Chart.LegendOptions; // two imported namespaces hold this name: the one this file means
using CaptionText = GrapeCity.Documents.Excel.AutoIo.Chart.CaptionText; // two imported namespaces hold this name: the one this file means
using DataLabelText = GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelText; // two imported namespaces hold this name: the one this file means
using DataLabelFormat = GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelFormat; // two imported namespaces hold this name: the one this file means
using DataPointList = GrapeCity.Documents.Excel.AutoIo.Chart.DataPointList; // two imported namespaces hold this name: the one this file means
using ShapeLink = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeLink; // two imported namespaces hold this name: the one this file means
using MarkerFormat = GrapeCity.Documents.Excel.AutoIo.Drawing.MarkerFormat; // two imported namespaces hold this name: the one this file means
using AxisGroup2 = GrapeCity.Documents.Excel.AutoIo.Chart.AxisGroup2; // two imported namespaces hold this name: the one this file means
using ChartSeriesOptions2 = GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesOptions2; // two imported namespaces hold this name: the one this file means
using ColorSet = GrapeCity.Documents.Excel.AutoIo.Drawing.ColorSet; // two imported namespaces hold this name: the one this file means
using ShapeText = GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeText; // two imported namespaces hold this name: the one this file means
using TitleHolder = GrapeCity.Documents.Excel.AutoIo.Chart.TitleHolder; // two imported namespaces hold this name: the one this file means
using ChartSeries = GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries; // two imported namespaces hold this name: the one this file means
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Excel.AutoIo;
using GrapeCity.Documents.Excel.AutoIo.Chart;
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using ShapeStyle = GrapeCity.Documents.Excel.Drawing.OOModels.ShapeStyle; // two imported namespaces hold this name: the one this file means
using OO = GrapeCity.Documents.Excel.Drawing.OOModels;
using IoChart = GrapeCity.Documents.Excel.AutoIo.Chart;

namespace GrapeCity.Documents.Excel
{
  /// <summary>
  /// Chart part writer built over one ChartDataBinding. The base XmlPart gets no name here, and
  /// IsBinary reports true. No conversion happens until WriteTo is called; the constructor only
  /// stores its inputs.
  /// </summary>
  internal class ChartPartSerializer : XmlPart
  {
    #region private fields
    /// <summary>
    /// Model to convert, taken from the binding's Value with an as-cast. It is null whenever Value
    /// is not a ChartPartModel, and BuildChartSpace then returns a null root.
    /// </summary>
    private readonly ChartPartModel _chartSpace;
    /// <summary>
    /// Chart node passed through unchanged onto ChartSpace.Title; no Build method converts it.
    /// </summary>
    private readonly ChartNode _omChart;
    #endregion

    /// <summary>
    /// Captures both inputs and does no other work. The (string) cast gives the null argument a
    /// type for base constructor overload resolution.
    /// </summary>
    public ChartPartSerializer(ChartDataBinding source) : base((string)null)
    {
      this._chartSpace = source.Value as ChartPartModel;
      this._omChart = source.Source;
    }

    /// <summary>
    /// Returns true no matter what the model contains.
    /// </summary>
    public override bool IsBinary { get { return true; } }

    /// <summary>
    /// The whole output tree is built inside the object initializer before Write is called, so an
    /// exception from any Build method is raised before anything is written to the stream. A null
    /// model produces a document whose Root is null.
    /// </summary>
    public override void WriteTo(Stream stream)
    {
      new ChartPartDocument() { Root = this.BuildChartSpace(this._chartSpace) }.Write(stream);
    }

    /// <summary>
    /// Top of the conversion. The body comes from BuildChartModel over the same source, while Title
    /// is the chart node held from the binding, not a converted copy.
    /// </summary>
    private ChartSpace BuildChartSpace(ChartPartModel source)
    {
      if (source == null) return null;

      ChartSpace obj = new ChartSpace();
      obj.Body = this.BuildChartModel(source);
      obj.Title = this._omChart;
      return obj;
    }

    /// <summary>
    /// Fills one output ChartModel from the members of the top-level model. Pairs are fixed by the
    /// code, not by matching names: Legend feeds Caption, Caption feeds LegendFormat, ChartArea
    /// feeds Legend, Layout feeds ChartGroups and Theme feeds AxisGroups. A change on either side
    /// must keep these pairs in step. Each child builder accepts null and leaves its property null.
    /// </summary>
    private ChartModel BuildChartModel(ChartPartModel source)
    {
      if (source == null) return null;

      ChartModel obj = new ChartModel();
      obj.TitleFormat = ValueConversions.ToVisibilityName(source.TitleModel);
      obj.Caption = this.BuildCaptionText(source.Legend);
      obj.LegendFormat = ValueConversions.ToVisibilityName(source.Caption);
      obj.Legend = this.BuildLegendInfo(source.ChartArea);
      obj.AxisLabels = BuildAxisLabels(source.AxisSet);
      obj.PlotAreaFormats = BuildSeriesFormats(source.GridlineSet);
      obj.PlotArea = BuildPlotAreaModel(source.Background);
      // DataFormat and BorderFormat use the shared DrawingRelsPart converters with a null second
      // argument, plus false for shape properties. Every shape-property and text-body conversion
      // in this class is called with these same arguments.
      obj.DataFormat = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      obj.BorderFormat = DrawingRelsPart.ConvertTextBody(source.Effects, null);
      obj.ChartGroups = this.BuildItemModel(source.Layout);
      obj.AxisGroups = this.BuildStyleSet(source.Theme);
      // Unlike the other members, SeriesGroups is never null, because a new StringValue is always
      // wrapped. Its Name is null when source.Text is null, and the NoteModel then carries a null
      // Text.
      obj.SeriesGroups = this.BuildNoteModel(new StringValue { Name = source.Text?.Text });
      obj.ExtensionList = BuildExtensionList(source.Transform);
      return obj;
    }

    /// <summary>
    /// Only the Text string is copied into the caption; no other member of the source TextValue is
    /// read.
    /// </summary>
    private CaptionText BuildCaptionText(OO.TextValue source)
    {
      if (source == null) return null;

      CaptionText obj = new CaptionText();
      obj.Text = source.Text;
      return obj;
    }

    /// <summary>
    /// Only the integer Flags of the chart options is kept, wrapped through IntegerValue.FromInt.
    /// For example, Flags 5 gives an Info built from 5.
    /// </summary>
    private LegendInfo BuildLegendInfo(OO.ChartOptions source)
    {
      if (source == null) return null;

      LegendInfo obj = new LegendInfo();
      obj.Info = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Flags);
      return obj;
    }

    /// <summary>
    /// Writes each of the twelve axis-set members as its ToString text, in declaration order. XAxis
    /// goes to Title, YAxis to Subtitle, ZAxis to Header, and so on through TitleAxis to NoteText
    /// and DisplayUnits to Tooltip.
    /// </summary>
    private AxisLabelSet BuildAxisLabels(AxisSet source)
    {
      if (source == null) return null;

      AxisLabelSet obj = new AxisLabelSet();
      obj.Title = source.XAxis.ToString();
      obj.Subtitle = source.YAxis.ToString();
      obj.Header = source.ZAxis.ToString();
      obj.Footer = source.SecondaryXAxis.ToString();
      obj.XAxisTitle = source.SecondaryYAxis.ToString();
      obj.YAxisTitle = source.CategoryAxis.ToString();
      obj.ZAxisTitle = source.ValueAxis.ToString();
      obj.CategoryLabel = source.SeriesAxis.ToString();
      obj.ValueLabel = source.MajorGridlines.ToString();
      obj.SeriesLabel = source.MinorGridlines.ToString();
      obj.NoteText = source.TitleAxis.ToString();
      obj.Tooltip = source.DisplayUnits.ToString();
      return obj;
    }

    /// <summary>
    /// Maps the five color slots, in the order Primary, Secondary, Tertiary, Quaternary and
    /// Background, to the fill, line, shadow, glow and theme formats. Each is stored as a
    /// visibility name from ValueConversions.ToVisibilityName.
    /// </summary>
    private SeriesFormatSet BuildSeriesFormats(OO.ColorSet source)
    {
      if (source == null) return null;

      SeriesFormatSet obj = new SeriesFormatSet();
      obj.FillFormat = ValueConversions.ToVisibilityName(source.Primary);
      obj.LineFormat = ValueConversions.ToVisibilityName(source.Secondary);
      obj.ShadowFormat = ValueConversions.ToVisibilityName(source.Tertiary);
      obj.GlowFormat = ValueConversions.ToVisibilityName(source.Quaternary);
      obj.ThemeFormat = ValueConversions.ToVisibilityName(source.Background);
      return obj;
    }

    /// <summary>
    /// Builds the plot area from the drawing model. Walls comes from the shape style through
    /// BuildChartFormatSet. Floor, BackWall and SideWall each run a different TextBox2 (Fill, Line,
    /// Shadow) through the same BuildMarkerSet. Depth3D starts the BuildPlotAreaModel2 branch,
    /// which is where the grouped chart elements of the container are converted.
    /// </summary>
    private IoChart.PlotAreaModel BuildPlotAreaModel(DrawingModel source)
    {
      if (source == null) return null;

      IoChart.PlotAreaModel obj = new IoChart.PlotAreaModel();
      obj.PrimaryAxes = BuildAxisGroup(source.Layout);
      obj.PlotFormat = ValueConversions.ToVisibilityName(source.Owner);
      obj.Walls = BuildChartFormatSet(source.Border);
      obj.Floor = BuildMarkerSet(source.Fill);
      obj.BackWall = BuildMarkerSet(source.Line);
      obj.SideWall = BuildMarkerSet(source.Shadow);
      obj.Depth3D = BuildPlotAreaModel2(source.Container);
      obj.PlotOptions = BuildChartSeriesModel(source.Options);
      obj.DataTableFormat = ValueConversions.ToVisibilityName(source.Theme);
      obj.Gridlines = BuildLabelModel2(source.Size);
      obj.ViewFormat = ValueConversions.ToVisibilityName(source.Background);
      obj.ExtensionItems = BuildExtensionList(source.Effects);
      return obj;
    }

    /// <summary>
    /// Builds an axis group from a data series. The position link and legend options go to
    /// BuildSeriesLink and BuildTrendLineGroup, Geometry becomes a visibility name, and Transform
    /// and Outline go through the shared DrawingRelsPart converters. The axis and detail builders
    /// further down also call this method on their Effect member.
    /// </summary>
    private AxisGroup2 BuildAxisGroup(DataSeries source)
    {
      if (source == null) return null;

      AxisGroup2 obj = new AxisGroup2();
      obj.SeriesLink = BuildSeriesLink(source.Position);
      obj.TrendLineGroup = BuildTrendLineGroup(source.Legend);
      obj.AxisFormat = ValueConversions.ToVisibilityName(source.Geometry);
      obj.GridFormat = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.TickFormat = DrawingRelsPart.ConvertTextBody(source.Outline, null);
      obj.ExtensionItems = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Pairs the series built from the extension group with the text body converted from its Font.
    /// Either one can be null without affecting the other.
    /// </summary>
    private SeriesLinkSet BuildSeriesLink(GroupedExtension source)
    {
      if (source == null) return null;

      SeriesLinkSet obj = new SeriesLinkSet();
      obj.SeriesRef = BuildSeries(source.Group);
      obj.ValueFormatRef = DrawingRelsPart.ConvertTextBody(source.Font, null);
      return obj;
    }

    /// <summary>
    /// Builds a series node. The title is wrapped in a new TextRun2, the data goes to
    /// BuildSeriesData, and nested extensions go to BuildExtensionList, which returns null for an
    /// empty list.
    /// </summary>
    private IoChart.Series BuildSeries(ExtensionGroup source)
    {
      if (source == null) return null;

      IoChart.Series obj = new IoChart.Series();
      // The TextRun2 is created even when Title is null, so SeriesShape is never null for a
      // non-null source.
      obj.SeriesShape = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Title);
      obj.SeriesData = BuildSeriesData(source.Data);
      obj.SeriesExtensions = BuildExtensionList(source.Extensions);
      return obj;
    }

    /// <summary>
    /// Builds one data point. The numeric Value becomes an IntegerValue through FromLong and the
    /// Name is wrapped in a TextRun2. For example, a NamedValue with Value 42 and Name "A" gives
    /// Value 42 and a PointShape wrapping "A".
    /// </summary>
    private GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint BuildDataPoint(NamedValue source)
    {
      if (source == null) return null;

      GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint obj = new GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint();
      obj.Value = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Value);
      obj.PointShape = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Name);
      return obj;
    }

    /// <summary>
    /// Builds series data. Index becomes the Values entry, and each NamedValue of source.Values is
    /// mapped to one DataPoint by SetFrom calling BuildDataPoint. The result is cast to
    /// DataPointList to match the DataPoints property.
    /// </summary>
    private SeriesDataModel BuildSeriesData(NamedValueSet source)
    {
      if (source == null) return null;

      SeriesDataModel obj = new SeriesDataModel();
      obj.Values = BuildIndexValues(source.Index);
      obj.DataPoints = (DataPointList)new DataPointList().SetFrom<NamedValue>(source.Values, BuildDataPoint);
      obj.Extensions = BuildExtensionList(source.Extensions);
      return obj;
    }

    /// <summary>
    /// Count-based SeriesValues, used for the many IntValue lists in this class. It stores the
    /// Count member, so an IntValue with Count 3 gives Data of 3.
    /// </summary>
    private SeriesValues BuildCountValues(IntValue source)
    {
      if (source == null) return null;

      SeriesValues obj = new SeriesValues();
      obj.Data = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Count);
      return obj;
    }

    /// <summary>
    /// Index-based counterpart of BuildCountValues. It stores the Index member through FromLong
    /// instead of FromInt, so a UIntValue with Index 7 gives Data of 7.
    /// </summary>
    private SeriesValues BuildIndexValues(UIntValue source)
    {
      if (source == null) return null;

      SeriesValues obj = new SeriesValues();
      obj.Data = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Index);
      return obj;
    }

    /// <summary>
    /// Turns one extension entry into a DataLabel keyed by its Guid. The payload decides which of
    /// LabelShape and LabelFormat is filled, and never both. A FlagHolder payload can only produce
    /// a shape. Only a payload that is not a FlagHolder is tested as a FormulaHolder.
    /// </summary>
    private IoChart.DataLabel BuildExtensionLabel(ExtensionEntry source)
    {
      if (source == null) return null;

      DataLabelShape shape = null;
      DataLabelFormat format = null;
      FlagHolder flagHolder = source.Payload as FlagHolder;
      if (flagHolder != null)
      {
        // A shape is made only when the flag exists and IsSet is true. A flag that is present but
        // not set leaves shape null and does not fall through to the formula check.
        if (flagHolder.Flag != null && flagHolder.Flag.IsSet)
        {
          shape = new DataLabelShape();
          // The boolean is written as text: true gives "1" and false gives "0".
          shape.Shape = new RefText() { Text = flagHolder.Flag.Value ? "1" : "0" };
        }
      }
      else
      {
        FormulaHolder formulaHolder = source.Payload as FormulaHolder;
        // A FormulaHolder whose Formula is null produces no format, the same as any other payload
        // type.
        if (formulaHolder != null && formulaHolder.Formula != null)
        {
          format = new DataLabelFormat();
          format.Content = new DataLabelText() { Value = formulaHolder.Formula };
        }
      }

      CaptionText caption = null;
      // This does not depend on the payload: the entry's own flag sets the caption under the same
      // IsSet rule. Example: a FlagHolder payload set to true and an unset entry flag give shape
      // "1", format null and caption null.
      if (source.Flag != null && source.Flag.IsSet)
      {
        caption = new CaptionText() { Text = source.Flag.Value ? "1" : "0" };
      }

      IoChart.DataLabel obj = new IoChart.DataLabel();
      obj.Text = source.Guid;
      obj.LabelShape = shape;
      obj.LabelFormat = format;
      obj.LabelCaption = caption;
      return obj;
    }

    /// <summary>
    /// Shared by many builders for nested extension lists. A null list, a null Entries collection
    /// and an empty one all return null, so the output never holds an empty extension container
    /// from this path. Otherwise each entry becomes a DataLabel through BuildExtensionLabel.
    /// </summary>
    private IoChart.ExtensionList BuildExtensionList(OO.ExtensionList source)
    {
      if (source == null || source.Entries == null || source.Entries.Count == 0) return null;

      IoChart.ExtensionList obj = new IoChart.ExtensionList();
      obj.Items = new ExtensionItemList()
      {
        ItemList = ValueConversions.SelectList<IoChart.DataLabel, ExtensionEntry>(source.Entries, BuildExtensionLabel)
      };
      return obj;
    }

    /// <summary>
    /// Turns legend options into a trend line group: Body goes to BuildTrendLineSettings and Format
    /// to BuildExtensionList. Several unrelated sources reuse this builder, including data series,
    /// group shapes, label boxes, marker formats, shape options and the container root.
    /// </summary>
    private TrendLineGroup BuildTrendLineGroup(OO.LegendOptions source)
    {
      if (source == null) return null;

      TrendLineGroup obj = new TrendLineGroup();
      obj.TrendLine = BuildTrendLineSettings(source.Body);
      obj.Extensions = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Reads the plot area members by position. Layout becomes the Formula text. Frame, Grid, Wall
    /// and Floor each become a ValueText. LineStyle, BarStyle, Ribbon and Shadow become the start,
    /// end, mid and tail markers through BuildMarkerHolder.
    /// </summary>
    private TrendLineSettings BuildTrendLineSettings(OO.PlotArea source)
    {
      if (source == null) return null;

      TrendLineSettings obj = new TrendLineSettings();
      obj.Formula = BuildFormulaText(source.Layout);
      obj.Name = BuildValueText(source.Frame);
      obj.Caption = BuildValueText(source.Grid);
      obj.Unit = BuildValueText(source.Wall);
      obj.Note = BuildValueText(source.Floor);
      obj.MarkerStart = BuildMarkerHolder(source.LineStyle);
      obj.MarkerEnd = BuildMarkerHolder(source.BarStyle);
      obj.MarkerMid = BuildMarkerHolder(source.Ribbon);
      obj.MarkerTail = BuildMarkerHolder(source.Shadow);
      obj.Extensions = BuildExtensionList(source.Geometry);
      return obj;
    }

    /// <summary>
    /// Keeps only the placement, as its ToString text.
    /// </summary>
    private FormulaText BuildFormulaText(LabelPlacementOptions source)
    {
      if (source == null) return null;

      FormulaText obj = new FormulaText();
      obj.Text = source.Placement.ToString();
      return obj;
    }

    /// <summary>
    /// Keeps only the Unit, as its ToString text.
    /// </summary>
    private ValueText BuildValueText(ScaleOptions source)
    {
      if (source == null) return null;

      ValueText obj = new ValueText();
      obj.Value = source.Unit.ToString();
      return obj;
    }

    /// <summary>
    /// Wraps a double in the numeric branch of a DoubleOrTextValue; no other member of it is set
    /// here. For example, Number 1.5 gives Symbol.DoubleValue 1.5. Many builders in this class pass
    /// their DoubleValue members through this one method.
    /// </summary>
    private IoChart.MarkerHolder BuildMarkerHolder(DoubleValue source)
    {
      if (source == null) return null;

      IoChart.MarkerHolder obj = new IoChart.MarkerHolder();
      obj.Symbol = new DoubleOrTextValue()
      {
        DoubleValue = source.Number
      };
      return obj;
    }

    /// <summary>
    /// Maps the style's numeric members into small holder objects, each through its own one-field
    /// builder. Opacity goes to Layout, Width to Border, Height to Fill, Rotation to Shadow and
    /// Depth to Effects. Geometry becomes a visibility name and Format becomes the extension list.
    /// </summary>
    private ChartFormatSet BuildChartFormatSet(ShapeStyle source)
    {
      if (source == null) return null;

      ChartFormatSet obj = new ChartFormatSet();
      obj.Layout = BuildLayoutInfo(source.Opacity);
      obj.Border = BuildBorderInfo(source.Width);
      obj.Fill = BuildFillInfo(source.Height);
      obj.Shadow = BuildShadowInfo(source.Rotation);
      obj.Outline = ValueConversions.ToVisibilityName(source.Geometry);
      obj.Effects = BuildEffectInfo(source.Depth);
      obj.Options = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// This and the next four holders each copy a single Value into an IntegerValue through FromInt
    /// and return null for a null source. The wrapper type of the source does not change the stored
    /// number; for example, Value 12 gives Anchor 12.
    /// </summary>
    private LayoutInfo BuildLayoutInfo(SByteValue source)
    {
      if (source == null) return null;

      LayoutInfo obj = new LayoutInfo();
      obj.Anchor = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Same rule as BuildLayoutInfo, storing Value in Line.
    /// </summary>
    private BorderInfo BuildBorderInfo(UShortPercentValue source)
    {
      if (source == null) return null;

      BorderInfo obj = new BorderInfo();
      obj.Line = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Same rule, storing Value in Brush.
    /// </summary>
    private FillInfo BuildFillInfo(UShortZeroValue source)
    {
      if (source == null) return null;

      FillInfo obj = new FillInfo();
      obj.Brush = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Same rule, storing Value in Offset.
    /// </summary>
    private ShadowInfo BuildShadowInfo(UShortHundredValue source)
    {
      if (source == null) return null;

      ShadowInfo obj = new ShadowInfo();
      obj.Offset = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Same rule, storing Value in Glow.
    /// </summary>
    private EffectInfo BuildEffectInfo(ByteThirtyValue source)
    {
      if (source == null) return null;

      EffectInfo obj = new EffectInfo();
      obj.Glow = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Builds a marker set from a text box. Paragraph gives the marker size through
    /// BuildMarkerInfo, Transform goes through ConvertShapeProperties, and Format becomes the
    /// extension-list Style.
    /// </summary>
    private MarkerSet BuildMarkerSet(TextBox2 source)
    {
      if (source == null) return null;

      MarkerSet obj = new MarkerSet();
      obj.Marker = BuildMarkerInfo(source.Paragraph);
      obj.Symbol = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.Style = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Reads the UIntValue's Index member, not a Value, through FromLong.
    /// </summary>
    private MarkerInfo BuildMarkerInfo(UIntValue source)
    {
      if (source == null) return null;

      MarkerInfo obj = new MarkerInfo();
      obj.Size = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Index);
      return obj;
    }

    /// <summary>
    /// Converts a ChartBinding link into ChartModel2. Apart from ThemeStyle, each property comes
    /// from one source member through the matching small builder. From Bounds onward, members are
    /// mapped to builders the same way as in BuildCategoryAxis, BuildDateAxis and BuildSeriesAxis,
    /// though the target property names differ.
    /// </summary>
    private ChartModel2 BuildChartModel2(ChartBinding source)
    {
      if (source == null) return null;

      ChartModel2 obj = new ChartModel2();
      obj.LayoutFrame = BuildDisplayText(source.Series);
      obj.LeftOptions = BuildGradientHolder(source.Label);
      obj.RightOptions = BuildGradientHolder(source.Marker);
      obj.SpacingOptions = BuildMarkerOptions(source.Format);
      obj.SettingsOptions = BuildExtensionList(source.Effects);
      // ThemeStyle is always created, unlike the results of BuildCountValues. Data is null when
      // BaseExtensions is null and otherwise holds the element count, so three extensions give
      // Data of 3 and an empty collection gives 0.
      obj.ThemeStyle = new SeriesValues() { Data = source.BaseExtensions == null ? null : GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.BaseExtensions.Count) };
      obj.PaletteStyle = BuildShapeStyle(source.Bounds);
      obj.StrokeStyle = ValueConversions.ToVisibilityName(source.Text);
      obj.GradientStyle = BuildSeriesNameHolder(source.AxisPosition);
      obj.HeaderFormat = BuildChartReference(source.Entries);
      obj.FooterFormat = BuildChartReference(source.Options);
      obj.FormatStyle = BuildAxisGroup(source.Effect);
      obj.TextFormat = BuildTextValue(source.Fill);
      obj.AxisFormat = BuildAxisLabel(source.TickMark);
      obj.SecondaryAxisFormat = BuildAxisLabel(source.MinorTickMark);
      obj.GridFormat = BuildFormatCodeHolder(source.LabelPosition);
      obj.SymbolFormat = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      obj.BackgroundFormat = DrawingRelsPart.ConvertTextBody(source.Shadow, null);
      obj.ExtraFormat = BuildCountValues(source.Extensions);
      obj.AnnotationData = BuildPlotAreaName(source.Crosses);
      obj.NoteData = BuildMarkerHolder(source.Appearance);
      return obj;
    }

    /// <summary>
    /// Builds a category axis model from a SeriesDetailExtended link. The leading members are
    /// specific to this type: caption, font, size, width and height, and rotation. From Bounds
    /// onward the mapping matches the other axis builders. BaseExtensions and Extensions both
    /// become count values.
    /// </summary>
    private CategoryAxisModel BuildCategoryAxis(SeriesDetailExtended source)
    {
      if (source == null) return null;

      CategoryAxisModel obj = new CategoryAxisModel();
      obj.Frame = ValueConversions.ToVisibilityName(source.Caption);
      obj.Fill = BuildTitleTextHolder(source.Font);
      obj.Layout = BuildOutlineHolder(source.Size);
      obj.Position = BuildShadowHolder(source.Width);
      obj.Alignment = BuildShadowHolder(source.Height);
      obj.Border = ValueConversions.ToVisibilityName(source.Rotation);
      obj.Format = BuildExtensionList(source.Effects);
      obj.Labels = BuildCountValues(source.BaseExtensions);
      obj.Text = BuildShapeStyle(source.Bounds);
      obj.Outline = ValueConversions.ToVisibilityName(source.Text);
      obj.Marker = BuildSeriesNameHolder(source.AxisPosition);
      obj.Legend = BuildChartReference(source.Entries);
      obj.Title = BuildChartReference(source.Options);
      obj.Style = BuildAxisGroup(source.Effect);
      obj.Gridlines = BuildTextValue(source.Fill);
      obj.Ticks = BuildAxisLabel(source.TickMark);
      obj.NumberFormat = BuildAxisLabel(source.MinorTickMark);
      obj.Orientation = BuildFormatCodeHolder(source.LabelPosition);
      obj.Transform = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      obj.Effects = DrawingRelsPart.ConvertTextBody(source.Shadow, null);
      obj.Anchor = BuildCountValues(source.Extensions);
      obj.Palette = BuildPlotAreaName(source.Crosses);
      obj.Scheme = BuildMarkerHolder(source.Appearance);
      return obj;
    }

    /// <summary>
    /// Builds a date axis model from a ShapeBinding link. The start, end and anchor points become
    /// subtitle holders and the start and end markers become gradient holders; the shared axis
    /// mapping follows.
    /// </summary>
    private DateAxisModel BuildDateAxis(ShapeBinding source)
    {
      if (source == null) return null;

      DateAxisModel obj = new DateAxisModel();
      obj.Frame = ValueConversions.ToVisibilityName(source.Owner);
      obj.Layout = BuildOutlineHolder(source.Geometry);
      obj.Position = BuildSubtitleHolder(source.StartPoint);
      obj.Alignment = BuildGradientHolder(source.StartMarker);
      obj.Border = BuildSubtitleHolder(source.EndPoint);
      obj.Format = BuildGradientHolder(source.EndMarker);
      obj.Fill = BuildSubtitleHolder(source.Anchor);
      obj.Outline = BuildExtensionList(source.Effects);
      obj.Labels = BuildCountValues(source.BaseExtensions);
      obj.Text = BuildShapeStyle(source.Bounds);
      obj.Marker = ValueConversions.ToVisibilityName(source.Text);
      obj.Legend = BuildSeriesNameHolder(source.AxisPosition);
      obj.Title = BuildChartReference(source.Entries);
      obj.Style = BuildChartReference(source.Options);
      obj.Gridlines = BuildAxisGroup(source.Effect);
      obj.Ticks = BuildTextValue(source.Fill);
      obj.NumberFormat = BuildAxisLabel(source.TickMark);
      obj.Orientation = BuildAxisLabel(source.MinorTickMark);
      obj.Transform = BuildFormatCodeHolder(source.LabelPosition);
      obj.Effects = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      obj.Anchor = DrawingRelsPart.ConvertTextBody(source.Shadow, null);
      obj.Tick = BuildCountValues(source.Extensions);
      obj.Palette = BuildPlotAreaName(source.Crosses);
      obj.Scheme = BuildMarkerHolder(source.Appearance);
      return obj;
    }

    /// <summary>
    /// Builds a series axis model from a ConnectorBinding link. Source and Target become the major
    /// and minor gridline shadow holders; the shared axis mapping follows.
    /// </summary>
    private SeriesAxisModel BuildSeriesAxis(ConnectorBinding source)
    {
      if (source == null) return null;

      SeriesAxisModel obj = new SeriesAxisModel();
      obj.MajorGridlines = BuildShadowHolder(source.Source);
      obj.MinorGridlines = BuildShadowHolder(source.Target);
      obj.Format = BuildExtensionList(source.Effects);
      obj.Labels = BuildCountValues(source.BaseExtensions);
      obj.Text = BuildShapeStyle(source.Bounds);
      obj.Outline = ValueConversions.ToVisibilityName(source.Text);
      obj.Marker = BuildSeriesNameHolder(source.AxisPosition);
      obj.Legend = BuildChartReference(source.Entries);
      obj.Title = BuildChartReference(source.Options);
      obj.Style = BuildAxisGroup(source.Effect);
      obj.Gridlines = BuildTextValue(source.Fill);
      obj.Ticks = BuildAxisLabel(source.TickMark);
      obj.NumberFormat = BuildAxisLabel(source.MinorTickMark);
      obj.Orientation = BuildFormatCodeHolder(source.LabelPosition);
      obj.Transform = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      obj.Effects = DrawingRelsPart.ConvertTextBody(source.Shadow, null);
      obj.Anchor = BuildCountValues(source.Extensions);
      obj.Palette = BuildPlotAreaName(source.Crosses);
      obj.Scheme = BuildMarkerHolder(source.Appearance);
      return obj;
    }

    /// <summary>
    /// Wraps the container's converted parts under the fixed name "plotArea". BuildChartParts
    /// depends on the null check here, because it reads source without testing it.
    /// </summary>
    private PlotAreaModel2 BuildPlotAreaModel2(ObjectContainer source)
    {
      if (source == null) return null;

      PlotAreaModel2 obj = new PlotAreaModel2();
      obj.Name = "plotArea";
      obj.Series = BuildChartParts(source);
      return obj;
    }

    /// <summary>
    /// Flattens an object container into an ordered list of parts, each of which sets one property.
    /// The order is fixed: the root trend line group, one part per element of Items, one part per
    /// element of Links, then a border part from Theme and a label part from Format. Example: two
    /// items and one link give 1 + 2 + 1 + 2 = 6 parts.
    /// </summary>
    private IReadOnlyList<ChartPartSet2> BuildChartParts(ObjectContainer source)
    {
      List<ChartPartSet2> parts = new List<ChartPartSet2>();

      parts.Add(new ChartPartSet2() { PlotArea = BuildTrendLineGroup(source.Root) });

      // A null or empty Items adds nothing here, so the shortest possible list has the three fixed
      // parts.
      if (source.Items != null && source.Items.Count > 0)
      {
        foreach (ChartGroupBase group in source.Items)
        {
          var item = new ChartPartSet2();
          // The part is added before its type is tested, so an element that matches none of the
          // tests still produces an empty part. Item i therefore always sits at position i + 1 of
          // the list.
          parts.Add(item);
          // The tests run in this order and the first match wins, so each element fills exactly
          // one property of its part. A type that passes more than one test only ever reaches the
          // earliest branch.
          if (group is ShapeGroupWide)
          {
            item.ChartArea = this.BuildChartWrapperData((ShapeGroupWide)group);
          }
          else if (group is ShapeGroupCaption)
          {
            item.Layout = this.BuildChartGroupContainer((ShapeGroupCaption)group);
          }
          else if (group is PlotAreaElement)
          {
            item.Fill = this.BuildSeriesGroupAccessor((PlotAreaElement)group);
          }
          else if (group is ValueAxisElement)
          {
            item.Frame = this.BuildMarkerAccessor((ValueAxisElement)group);
          }
          else if (group is ChartAxisElement)
          {
            item.Axis = this.BuildChartPlotView((ChartAxisElement)group);
          }
          else if (group is ChartTitleElement)
          {
            item.Gridlines = this.BuildChartSeriesView((ChartTitleElement)group);
          }
          else if (group is LegendElement)
          {
            item.Series = this.BuildChartAreaData((LegendElement)group);
          }
          else if (group is LineSeriesElement)
          {
            item.DataLabels = this.BuildChartGroupData((LineSeriesElement)group);
          }
          else if (group is DataPointElement)
          {
            item.Category = this.BuildChartLayoutData((DataPointElement)group);
          }
          else if (group is SeriesLineElement)
          {
            item.Trendline = this.BuildAxisModelAccessor((SeriesLineElement)group);
          }
          else if (group is SeriesDetailElement)
          {
            item.Shadow = this.BuildDataAccessor((SeriesDetailElement)group);
          }
          else if (group is SeriesNoteElement)
          {
            item.Marker = this.BuildPlotAreaAccessor((SeriesNoteElement)group);
          }
          else if (group is SeriesBarElement)
          {
            item.ErrorBars = this.BuildLegendAccessor((SeriesBarElement)group);
          }
          else if (group is TickLabelHeader)
          {
            item.Glow = this.BuildSeriesSettings((TickLabelHeader)group);
          }
          else if (group is TickLabelFooter)
          {
            item.Effect = this.BuildSeriesOptions((TickLabelFooter)group);
          }
          else if (group is AxisElement)
          {
            item.Scene = this.BuildExtendedSettings((AxisElement)group);
          }
        }
      }

      // A null or empty Links adds no parts, so the trailing parts follow the item parts directly.
      if (source.Links != null && source.Links.Count > 0)
      {
        foreach (SeriesFormatDetail detail in source.Links)
        {
          var detailPart = new ChartPartSet2();
          // Same rule as for Items: each link adds a part even when none of the four types
          // matches.
          parts.Add(detailPart);
          if (detail is SeriesDetailExtended)
          {
            detailPart.Caption = this.BuildCategoryAxis((SeriesDetailExtended)detail);
          }
          else if (detail is ShapeBinding)
          {
            detailPart.TextFrame = this.BuildDateAxis((ShapeBinding)detail);
          }
          else if (detail is ConnectorBinding)
          {
            detailPart.Highlight = this.BuildSeriesAxis((ConnectorBinding)detail);
          }
          else if (detail is ChartBinding)
          {
            detailPart.Outline = this.BuildChartModel2((ChartBinding)detail);
          }
        }
      }

      // The two trailing parts are added in every case, even when Theme or Format is null.
      parts.Add(new ChartPartSet2() { Border = DrawingRelsPart.ConvertShapeProperties(source.Theme, null, false) });
      parts.Add(new ChartPartSet2() { Label = BuildExtensionList(source.Format) });

      return parts;
    }

    /// <summary>
    /// Builds a backdrop from a complex shape. Paragraph and Caption become floor and wall index
    /// values, Geometry and Fill become visibility names, and Line goes to BuildChartTextInfo.
    /// </summary>
    private ChartBackdropModel BuildBackdrop(ComplexShape source)
    {
      if (source == null) return null;
      ChartBackdropModel obj = new ChartBackdropModel();
      obj.FloorData = BuildIndexValues(source.Paragraph);
      obj.FloorFrame = ValueConversions.ToVisibilityName(source.Geometry);
      obj.FloorShape = this.BuildChartTextInfo(source.Line);
      obj.WallFrame = ValueConversions.ToVisibilityName(source.Fill);
      obj.WallData = BuildIndexValues(source.Caption);
      obj.WallRegion = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.WallText = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Converts a series frame to ChartModel3. Name goes into a TextRun2 through a property
    /// initializer rather than the constructor used elsewhere. The three brushes become marker
    /// holders, the two geometries become visibility names, and LabelBox goes to
    /// BuildChartDataOptions.
    /// </summary>
    private ChartModel3 BuildChartModel3(SeriesFrame source)
    {
      if (source == null) return null;
      ChartModel3 obj = new ChartModel3();
      obj.ShapeFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2() { Text = source.Name };
      obj.FontFormat = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.AxisGroup = this.BuildSheetName(source.Optional);
      obj.LegendGroup = this.BuildFormulaHolder(source.ByteTwo);
      obj.TitleGroup = BuildFormulaPair(source.OptionalByte);
      obj.LabelSet = BuildMarkerHolder(source.Brush);
      obj.ErrorBarSet = BuildMarkerHolder(source.Brush2);
      obj.TrendlineSet = BuildMarkerHolder(source.Brush3);
      obj.BorderFormat = ValueConversions.ToVisibilityName(source.Geometry);
      obj.OutlineFormat = ValueConversions.ToVisibilityName(source.Geometry2);
      obj.PlotArea = this.BuildChartDataOptions(source.LabelBox);
      obj.Layout = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Converts a series root to SeriesModel. The symbol, resize and size options become text
    /// holders through ToString. Shadow and Shadow2 both go through BuildPlotLinks, into the min
    /// and max ranges. Brush becomes a marker holder.
    /// </summary>
    private SeriesModel BuildSeriesModel(SeriesRoot source)
    {
      if (source == null) return null;
      SeriesModel obj = new SeriesModel();
      obj.SeriesData = this.BuildChartTitleText(source.SymbolHolder);
      obj.MarkerData = this.BuildChartLabelText(source.Resize);
      obj.LineData = this.BuildChartCaptionText(source.Size);
      obj.ValueFormat = ValueConversions.ToVisibilityName(source.Geometry);
      obj.MinRange = this.BuildPlotLinks(source.Shadow);
      obj.MaxRange = this.BuildPlotLinks(source.Shadow2);
      obj.FillData = BuildMarkerHolder(source.Brush);
      obj.FontFormat = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.LayoutData = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Converts one line node. The casts read PrimaryAxis and SecondaryAxis as declared on
    /// BarPlotAreaModel and on OO.PlotAreaModel. These are members of different types: the bar
    /// PrimaryAxis feeds BuildAxisContainer, while the OO.PlotAreaModel one feeds BuildIndexValues.
    /// Keep each cast when editing.
    /// </summary>
    private ChartDataWrapper BuildChartDataWrapper(LineNode source)
    {
      if (source == null) return null;
      ChartDataWrapper obj = new ChartDataWrapper();
      // Each ComplexShape of ChartGroups becomes one backdrop, and each SeriesFrame of Drawings
      // becomes one ChartModel3.
      obj.SeriesItems = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.SeriesStyle = this.BuildChartOptions(source.Frame);
      obj.PointItems = ValueConversions.SelectList<ChartModel3, SeriesFrame>(source.Drawings, this.BuildChartModel3);
      // SetFrom fills a new SeriesModelList by passing each SeriesRoot through BuildSeriesModel.
      // The result is cast to SeriesModelList to match Options.
      obj.Options = (SeriesModelList)new SeriesModelList().SetFrom<SeriesRoot>(source.Labels, this.BuildSeriesModel);
      obj.ColorScheme = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      // The uncast SecondaryAxis is a plot-links source, unlike the OO.PlotAreaModel SecondaryAxis
      // read two lines below.
      obj.ValueRange = this.BuildPlotLinks(source.SecondaryAxis);
      obj.ChartLayout = BuildExtensionList(source.Transform);
      obj.PrimaryAxis = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondaryAxis = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.AxisStyle = this.BuildAxisHolder(source.PlotFormat);
      obj.TextFormat = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a wide shape group to ChartWrapperData. Items gives count values and Mode a name
    /// holder. Each LineNode of Items6 goes through BuildChartDataWrapper, and Insets6 goes through
    /// BuildChartOptions.
    /// </summary>
    private ChartWrapperData BuildChartWrapperData(ShapeGroupWide source)
    {
      if (source == null) return null;
      ChartWrapperData obj = new ChartWrapperData();
      obj.DataItems = ValueConversions.SelectList<SeriesValues, IntValue>(source.Items, BuildCountValues);
      obj.DataLayout = BuildExtensionList(source.Insets);
      obj.NameValue = this.BuildChartNameHolder(source.Mode);
      obj.LinkFormat = ValueConversions.ToVisibilityName(source.Text);
      obj.LinkedItems = ValueConversions.SelectList<ChartDataWrapper, LineNode>(source.Items6, this.BuildChartDataWrapper);
      obj.LinkStyle = this.BuildChartOptions(source.Insets6);
      obj.LinkTrend = this.BuildChartReference(source.Options);
      return obj;
    }

    /// <summary>
    /// Stores the mode as its ToString text.
    /// </summary>
    private ChartNameHolder BuildChartNameHolder(ModeHolder source)
    {
      if (source == null) return null;
      ChartNameHolder obj = new ChartNameHolder();
      obj.Text = source.Mode.ToString();
      return obj;
    }

    /// <summary>
    /// Builds an axis holder from an axis title. Font goes to BuildSeries, which takes an extension
    /// group, and Caption is wrapped in a TextRun2.
    /// </summary>
    private AxisHolder BuildAxisHolder(AxisTitle source)
    {
      if (source == null) return null;
      AxisHolder obj = new AxisHolder();
      obj.TickLabels = BuildSeries(source.Font);
      obj.ShapeFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Caption);
      return obj;
    }

    /// <summary>
    /// Converts line options. Animation and Width are each reduced to one value, Transform goes
    /// through ConvertShapeProperties, and Format becomes the extension list.
    /// </summary>
    private ChartTextInfo BuildChartTextInfo(LineOptions source)
    {
      if (source == null) return null;

      ChartTextInfo obj = new ChartTextInfo();
      obj.TextValue = this.BuildTextValueHolder(source.Animation);
      obj.TextStyleInfo = this.BuildTextStyleHolder(source.Width);
      obj.FontFormat = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.Layout = BuildExtensionList(source.Format);
      return obj;
    }

    /// <summary>
    /// Stores the animation as its ToString text.
    /// </summary>
    private TextValueHolder BuildTextValueHolder(AnimationHolder source)
    {
      if (source == null) return null;

      TextValueHolder obj = new TextValueHolder();
      obj.Value = source.Animation.ToString();
      return obj;
    }

    private TextStyleHolder BuildTextStyleHolder(ByteFiveValue source)
    {
      if (source == null) return null;

      TextStyleHolder obj = new TextStyleHolder();
      obj.TextStyle = new DoubleOrTextValue()
      {
        DoubleValue = Convert.ToDouble(source.Value)
      };
      return obj;
    }

    /// <summary>
    /// Converts a group shape to ChartSeriesWrapper. GlowPart feeds the series extension list. The
    /// six effect members Fill, Line, Shadow, Glow, SoftEdge and Effect become visibility names in
    /// that order, and Name is wrapped in a TextRun2.
    /// </summary>
    private ChartSeriesWrapper BuildChartSeriesWrapper(GroupShape source)
    {
      if (source == null) return null;

      ChartSeriesWrapper obj = new ChartSeriesWrapper();
      obj.PrimarySeries = BuildIndexValues(source.Paragraph);
      obj.ChartLayout = this.BuildSeriesCollectionExtensions(source.GlowPart);
      obj.BorderFormat = ValueConversions.ToVisibilityName(source.Geometry);
      obj.GridLines = BuildTrendLineGroup(source.Legend);
      obj.AxisInfo = BuildSeriesLink(source.Position);
      obj.SeriesLabels = this.BuildTextValue(source.TextBody);
      obj.FontFormat = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.DataTable = DrawingRelsPart.ConvertTextBody(source.Outline, null);
      obj.ErrorStyle = this.BuildNameValue(source.Marker);
      obj.FillFormat = ValueConversions.ToVisibilityName(source.Fill);
      obj.OutlineFormat = ValueConversions.ToVisibilityName(source.Line);
      obj.ShadowFormat = ValueConversions.ToVisibilityName(source.Shadow);
      obj.GlowFormat = ValueConversions.ToVisibilityName(source.Glow);
      obj.SoftEdgeFormat = ValueConversions.ToVisibilityName(source.SoftEdge);
      obj.ReflectionFormat = ValueConversions.ToVisibilityName(source.Effect);
      obj.ShapeFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Name);
      return obj;
    }

    /// <summary>
    /// Unlike BuildExtensionList, only a null source returns null. An empty Series collection still
    /// produces a container holding whatever SelectList returns for it.
    /// </summary>
    private IoChart.ExtensionList BuildSeriesCollectionExtensions(OO.SeriesCollection source)
    {
      if (source == null) return null;

      IoChart.ExtensionList obj = new IoChart.ExtensionList();
      obj.Items = new ExtensionItemList()
      {
        ItemList = ValueConversions.SelectList<IoChart.DataLabel, OO.Series>(source.Series, this.BuildSeriesLabel)
      };
      return obj;
    }

    /// <summary>
    /// Each series becomes a DataLabel whose Text is the series name and whose caption is "1" or
    /// "0" from its Format flag.
    /// </summary>
    private IoChart.DataLabel BuildSeriesLabel(OO.Series source)
    {
      if (source == null) return null;

      IoChart.DataLabel obj = new IoChart.DataLabel();
      obj.Text = source.Name;
      obj.LabelCaption = this.BuildSeriesCaption(source.Format);
      return obj;
    }

    /// <summary>
    /// Writes "1" for true and "0" for false. No IsSet test is made here, unlike in
    /// BuildExtensionLabel.
    /// </summary>
    private CaptionText BuildSeriesCaption(BoolFlag source)
    {
      if (source == null) return null;

      CaptionText obj = new CaptionText();
      obj.Text = source.Value ? "1" : "0";
      return obj;
    }

    /// <summary>
    /// Converts a chart group to ChartOptions. It parallels BuildChartSeriesWrapper: Children are
    /// mapped through that method, and Reflection goes through BuildExtensionItems. Most of the
    /// element builders below pass their Frame, Insets and numbered Insets members through this
    /// method.
    /// </summary>
    private IoChart.ChartOptions BuildChartOptions(ChartGroup source)
    {
      if (source == null) return null;

      IoChart.ChartOptions obj = new IoChart.ChartOptions();
      obj.Series = ValueConversions.SelectList<ChartSeriesWrapper, GroupShape>(source.Children, this.BuildChartSeriesWrapper);
      obj.Extensions = this.BuildExtensionItems(source.Reflection);
      obj.PrimaryShape = ValueConversions.ToVisibilityName(source.Geometry);
      obj.SecondaryShape = ValueConversions.ToVisibilityName(source.Shape);
      obj.Plot = this.BuildChartReference(source.SoftEdgeLayer);
      obj.Layout = this.BuildTextValue(source.TextBody);
      obj.Position = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.AxisRef = DrawingRelsPart.ConvertTextBody(source.Outline, null);
      obj.Caption = this.BuildNameValue(source.Marker);
      obj.Border = ValueConversions.ToVisibilityName(source.Fill);
      obj.Fill = ValueConversions.ToVisibilityName(source.Line);
      obj.Outline = ValueConversions.ToVisibilityName(source.Shadow);
      obj.Shadow = ValueConversions.ToVisibilityName(source.Glow);
      obj.Glow = ValueConversions.ToVisibilityName(source.SoftEdge);
      obj.Bevel = ValueConversions.ToVisibilityName(source.Effect);
      obj.TextStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Name);
      return obj;
    }

    /// <summary>
    /// Built the same way as BuildSeriesCollectionExtensions: only a null source returns null, and
    /// each ExtensionItem becomes a DataLabel keyed by its Uri.
    /// </summary>
    private IoChart.ExtensionList BuildExtensionItems(ExtensionList2 source)
    {
      if (source == null) return null;

      IoChart.ExtensionList obj = new IoChart.ExtensionList();
      obj.Items = new ExtensionItemList()
      {
        ItemList = ValueConversions.SelectList<IoChart.DataLabel, ExtensionItem>(source.Extensions, this.BuildExtensionItemLabel)
      };
      return obj;
    }

    private IoChart.DataLabel BuildExtensionItemLabel(ExtensionItem source)
    {
      if (source == null) return null;

      IoChart.DataLabel obj = new IoChart.DataLabel();
      obj.Text = source.Uri;
      obj.LabelCaption = this.BuildItemCaption(source.Body);
      return obj;
    }

    /// <summary>
    /// Same rule as BuildSeriesCaption: true gives "1" and false gives "0".
    /// </summary>
    private CaptionText BuildItemCaption(BoolFlag source)
    {
      if (source == null) return null;

      CaptionText obj = new CaptionText();
      obj.Text = source.Value ? "1" : "0";
      return obj;
    }

    /// <summary>
    /// Name is copied as Primary. Secondary is the Visible flag rendered by
    /// ValueConversions.ToFlagString, with null passed as the second argument.
    /// </summary>
    private IoChart.TextValue BuildTextValue(FlaggedText source)
    {
      if (source == null) return null;

      IoChart.TextValue obj = new IoChart.TextValue();
      obj.Primary = source.Name;
      obj.Secondary = ValueConversions.ToFlagString(source.Visible, null);
      return obj;
    }

    /// <summary>
    /// Stores the marker as its ToString text in Name.
    /// </summary>
    private NameValue BuildNameValue(MarkerRef source)
    {
      if (source == null) return null;

      NameValue obj = new NameValue();
      obj.Name = source.Marker.ToString();
      return obj;
    }

    /// <summary>
    /// Only the entry list's Settings are kept, converted through ConvertShapeProperties into
    /// Position.
    /// </summary>
    private ChartReference BuildChartReference(OO.EntryList source)
    {
      if (source == null) return null;

      ChartReference obj = new ChartReference();
      obj.Position = DrawingRelsPart.ConvertShapeProperties(source.Settings, null, false);
      return obj;
    }

    /// <summary>
    /// Stores Value as its ToString text.
    /// </summary>
    private SheetName BuildSheetName(OptionalValue source)
    {
      if (source == null) return null;

      SheetName obj = new SheetName();
      obj.Name = source.Value.ToString();
      return obj;
    }

    /// <summary>
    /// ByteTwoValue here and OptionalByte below both end up as an IntegerValue built by FromInt
    /// from Value.
    /// </summary>
    private ChartFormulaHolder BuildFormulaHolder(ByteTwoValue source)
    {
      if (source == null) return null;

      ChartFormulaHolder obj = new ChartFormulaHolder();
      obj.Formula = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    private ChartFormulaPair BuildFormulaPair(OptionalByte source)
    {
      if (source == null) return null;

      ChartFormulaPair obj = new ChartFormulaPair();
      obj.Formula = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts a label box to ChartDataOptions, reusing the legend, position and text builders
    /// that group shapes also use.
    /// </summary>
    private ChartDataOptions BuildChartDataOptions(LabelBox source)
    {
      if (source == null) return null;

      ChartDataOptions obj = new ChartDataOptions();
      obj.TitleLayout = BuildTrendLineGroup(source.Legend);
      obj.DataSource = BuildSeriesLink(source.Position);
      obj.Text = this.BuildTextValue(source.Text);
      obj.Position = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      obj.AxisRef = DrawingRelsPart.ConvertTextBody(source.Outline, null);
      obj.Extensions = BuildExtensionList(source.Format);
      return obj;
    }

    private ChartTitleText BuildChartTitleText(SymbolHolder source)
    {
      if (source == null) return null;

      ChartTitleText obj = new ChartTitleText();
      obj.Title = source.Symbol.ToString();
      return obj;
    }

    /// <summary>
    /// This holder and the ones just above and below differ only in their target type; each stores
    /// its source as ToString text.
    /// </summary>
    private ChartLabelText BuildChartLabelText(ResizeModeOption source)
    {
      if (source == null) return null;

      ChartLabelText obj = new ChartLabelText();
      obj.Label = source.Mode.ToString();
      return obj;
    }

    private ChartCaptionText BuildChartCaptionText(SizeModeOption source)
    {
      if (source == null) return null;

      ChartCaptionText obj = new ChartCaptionText();
      obj.Caption = source.Mode.ToString();
      return obj;
    }

    /// <summary>
    /// Pairs the converted content with a definition built from the container's own Extension.
    /// ExtensionContent carries its own ExtensionPart, so BuildSeriesDefinition can run twice for
    /// one container.
    /// </summary>
    private ChartPlotLinks BuildPlotLinks(ExtensionContainer source)
    {
      if (source == null) return null;

      ChartPlotLinks obj = new ChartPlotLinks();
      obj.Layout = this.BuildSeriesLayout(source.Content);
      obj.Definition = this.BuildSeriesDefinition(source.Extension);
      return obj;
    }

    /// <summary>
    /// Converts extension content to a series layout. Identifier is wrapped in a TextRun2,
    /// ExtensionPart goes to BuildSeriesDefinition, and ExtensionItems become the extension list.
    /// </summary>
    private SeriesLayout BuildSeriesLayout(ExtensionContent source)
    {
      if (source == null) return null;
      SeriesLayout obj = new SeriesLayout();
      obj.TextStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Identifier);
      obj.Definition = this.BuildSeriesDefinition(source.ExtensionPart);
      obj.Extensions = BuildExtensionList(source.ExtensionItems);
      return obj;
    }

    /// <summary>
    /// Converts a named ref to SeriesItem. Code goes through FromLong, and Note and Title are each
    /// wrapped in a TextRun2.
    /// </summary>
    private SeriesItem BuildSeriesItem(NamedRef source)
    {
      if (source == null) return null;
      SeriesItem obj = new SeriesItem();
      obj.Formula = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Code);
      obj.TextStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Note);
      obj.LabelStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Title);
      return obj;
    }

    /// <summary>
    /// Converts an extension part to SeriesDefinition. Key is wrapped in a TextRun2, Index becomes
    /// index values, and each NamedRef goes through BuildSeriesItem.
    /// </summary>
    private SeriesDefinition BuildSeriesDefinition(GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionPart source)
    {
      if (source == null) return null;
      SeriesDefinition obj = new SeriesDefinition();
      obj.TextStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Key);
      obj.ValueSource = BuildIndexValues(source.Index);
      obj.Items = ValueConversions.SelectList<SeriesItem, NamedRef>(source.NamedRefs, this.BuildSeriesItem);
      obj.Extensions = BuildExtensionList(source.ExtensionList);
      return obj;
    }

    /// <summary>
    /// Converts a chart series to AxisContainer, sending each member to a different builder: title
    /// to axis layout, line to series layout, marker to definition, label to series, and tooltip to
    /// series data.
    /// </summary>
    private AxisContainer BuildAxisContainer(OO.ChartSeries source)
    {
      if (source == null) return null;

      AxisContainer obj = new AxisContainer();
      obj.AxisLayout = this.BuildAxisLayout(source.Title);
      obj.PlotArea = this.BuildSeriesLayout(source.Line);
      obj.Legend = this.BuildSeriesDefinition(source.Marker);
      obj.Drawing = BuildSeries(source.Label);
      obj.Binding = BuildSeriesData(source.Tooltip);
      return obj;
    }

    /// <summary>
    /// Text is wrapped in a TextRun2, Fill goes to BuildAxisSeriesLayout, and Outline becomes the
    /// extension list.
    /// </summary>
    private IoChart.AxisLayout BuildAxisLayout(ChartText source)
    {
      if (source == null) return null;

      IoChart.AxisLayout obj = new IoChart.AxisLayout();
      obj.TextStyle = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Text);
      obj.Definition = this.BuildAxisSeriesLayout(source.Fill);
      obj.Extensions = BuildExtensionList(source.Outline);
      return obj;
    }

    /// <summary>
    /// Maps each NamedValue through BuildDataPoint into Categories.
    /// </summary>
    private AxisValues BuildAxisValues(NamedValueList source)
    {
      if (source == null) return null;

      AxisValues obj = new AxisValues();
      obj.Categories = ValueConversions.SelectList<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint, NamedValue>(source.Values, BuildDataPoint);
      return obj;
    }

    /// <summary>
    /// Builds one AxisValues per value group. When Groups is null, Values stays null. Otherwise the
    /// list built in the loop replaces the first-group list set above. For example, two groups give
    /// two AxisValues in group order, and an empty Groups gives an empty list.
    /// </summary>
    private AxisSeriesLayout BuildAxisSeriesLayout(NamedValueGroupSet source)
    {
      if (source == null) return null;

      NamedValueSet firstGroup = source.Groups == null ? null : source.Groups.FirstOrDefault();
      AxisSeriesLayout obj = new AxisSeriesLayout();
      obj.ValueSource = BuildIndexValues(source.Index);
      obj.Values = firstGroup == null ? null : ValueConversions.ToList<AxisValues>(new AxisValues()
      {
        Categories = ValueConversions.SelectList<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint, NamedValue>(firstGroup.Values, BuildDataPoint)
      });
      obj.Extensions = BuildExtensionList(source.Extensions);
      if (source.Groups != null)
      {
        List<AxisValues> values = new List<AxisValues>();
        foreach (NamedValueSet group in source.Groups)
        {
          AxisValues item = new AxisValues();
          item.Categories = ValueConversions.SelectList<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint, NamedValue>(group.Values, BuildDataPoint);
          values.Add(item);
        }
        // This assignment replaces the earlier Values, so the single-group list never reaches the
        // output when Groups is not null.
        obj.Values = values;
      }
      return obj;
    }

    /// <summary>
    /// Converts a caption shape group to ChartGroupContainer. source.Items and
    /// ((ChartGroupBase)source).Items are different members: the first is a ShadowBlurValue used
    /// for the title, the second the IntValue list declared on the base type. The cast decides
    /// which one is mapped.
    /// </summary>
    private ChartGroupContainer BuildChartGroupContainer(ShapeGroupCaption source)
    {
      if (source == null) return null;

      ChartGroupContainer obj = new ChartGroupContainer();
      obj.Title = this.BuildTitleHolder(source.Items);
      obj.ValueSources = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Extensions = BuildExtensionList(source.Insets);
      obj.GroupFlags = this.BuildChartNameHolder(source.Mode);
      obj.Shape = ValueConversions.ToVisibilityName(source.Text);
      obj.Items = ValueConversions.SelectList<ChartDataWrapper, LineNode>(source.Items6, this.BuildChartDataWrapper);
      obj.Plot = this.BuildChartOptions(source.Insets6);
      obj.Anchor = this.BuildChartReference(source.Options);
      return obj;
    }

    /// <summary>
    /// Stores the blur Value through FromInt.
    /// </summary>
    private TitleHolder BuildTitleHolder(ShadowBlurValue source)
    {
      if (source == null) return null;
      TitleHolder obj = new TitleHolder();
      obj.Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts shape text to ChartDataView, following the pattern of BuildChartDataWrapper.
    /// SecondaryAxis is read three ways: through BarPlotAreaModel for BuildPlotLinks, uncast for
    /// the Brush visibility name, and through OO.PlotAreaModel for index values.
    /// </summary>
    private ChartDataView BuildChartDataView(OO.ShapeText source)
    {
      if (source == null) return null;
      ChartDataView obj = new ChartDataView();
      obj.TitleStyle = this.BuildChartTextInfo(source.Layout);
      obj.SeriesItems = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.Legend = this.BuildChartOptions(source.Frame);
      obj.AxisItems = ValueConversions.SelectList<ChartModel3, SeriesFrame>(source.Drawings, this.BuildChartModel3);
      obj.PlotRegion = (SeriesModelList)new SeriesModelList().SetFrom<SeriesRoot>(source.Labels, this.BuildSeriesModel);
      obj.FormatStyle = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      obj.DataLabel = this.BuildPlotLinks(((BarPlotAreaModel)source).SecondaryAxis);
      obj.Brush = ValueConversions.ToVisibilityName(source.SecondaryAxis);
      obj.FrameShape = BuildExtensionList(source.Transform);
      obj.PrimaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.NumberStyle = this.BuildAxisHolder(source.PlotFormat);
      obj.Font = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a chart axis element to ChartPlotView. Title, Labels and Offset become visibility
    /// names, and each OO.ShapeText in Items2 becomes a ChartDataView. The base-type Items and
    /// Insets give the markers and frame.
    /// </summary>
    private ChartPlotView BuildChartPlotView(ChartAxisElement source)
    {
      if (source == null) return null;
      ChartPlotView obj = new ChartPlotView();
      obj.RenderAxisSettings = this.BuildChartReference(source.Items);
      obj.LabelSettings = this.BuildChartLabelData(source.Insets);
      obj.RenderBrush = ValueConversions.ToVisibilityName(source.Title);
      obj.RenderSecondaryBrush = ValueConversions.ToVisibilityName(source.Labels);
      obj.Markers = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.FrameShape = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.SeriesRef = this.BuildChartNameHolder(source.Mode);
      obj.PlotBrush = ValueConversions.ToVisibilityName(source.Offset);
      obj.Plots = ValueConversions.SelectList<ChartDataView, OO.ShapeText>(source.Items2, this.BuildChartDataView);
      obj.Legend = this.BuildChartOptions(source.Insets2);
      obj.PlotAxisSettings = this.BuildChartReference(source.Options);
      return obj;
    }

    /// <summary>
    /// Converts a series format to label data. Fill goes to a title holder, Border and Shadow each
    /// to text data, and Effects to the extension list.
    /// </summary>
    private ChartLabelData BuildChartLabelData(SeriesFormat source)
    {
      if (source == null) return null;
      ChartLabelData obj = new ChartLabelData();
      obj.RangeSpan = this.BuildTitleHolder(source.Fill);
      obj.TextSettings = this.BuildChartTextData(source.Border);
      obj.SecondaryTextSettings = this.BuildChartTextData(source.Shadow);
      obj.FrameShape = BuildExtensionList(source.Effects);
      return obj;
    }

    /// <summary>
    /// Only the holder's Transform is kept, converted through ConvertShapeProperties.
    /// </summary>
    private ChartTextData BuildChartTextData(TransformHolder source)
    {
      if (source == null) return null;
      ChartTextData obj = new ChartTextData();
      obj.Font = DrawingRelsPart.ConvertShapeProperties(source.Transform, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a chart title element to ChartSeriesView. It matches BuildChartPlotView, except
    /// that the range span comes from Items through BuildTitleHolder and no label data is built.
    /// </summary>
    private ChartSeriesView BuildChartSeriesView(ChartTitleElement source)
    {
      if (source == null) return null;

      ChartSeriesView obj = new ChartSeriesView();
      obj.RangeSpan = this.BuildTitleHolder(source.Items);
      obj.Markers = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.FrameShape = BuildExtensionList(source.Insets);
      obj.SeriesRef = this.BuildChartNameHolder(source.Mode);
      obj.Brush = ValueConversions.ToVisibilityName(source.Offset);
      obj.Plots = ValueConversions.SelectList<ChartDataView, OO.ShapeText>(source.Items2, this.BuildChartDataView);
      obj.Legend = this.BuildChartOptions(source.Insets2);
      obj.AxisSettings = this.BuildChartReference(source.Options);
      return obj;
    }

    /// <summary>
    /// Converts a legend element to ChartAreaData. Here the uncast Items is the ShapeText list,
    /// while the count values come from the base-type Items through the cast.
    /// </summary>
    private ChartAreaData BuildChartAreaData(LegendElement source)
    {
      if (source == null) return null;

      ChartAreaData obj = new ChartAreaData();
      obj.Plots = ValueConversions.SelectList<ChartDataView, OO.ShapeText>(source.Items, this.BuildChartDataView);
      obj.Legend = this.BuildChartOptions(source.Insets);
      obj.AxisSettings = this.BuildChartReference(source.Options);
      obj.SecondaryAxisSettings = this.BuildChartReference(source.Layout);
      obj.LabelSettings = this.BuildChartLabelData(source.Frame);
      obj.Markers = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.FrameShape = BuildExtensionList(((ChartGroupBase)source).Insets);
      return obj;
    }

    /// <summary>
    /// Converts a placeholder node to ChartFrameView, following the line-node pattern without
    /// AxisItems, PlotRegion or Brush.
    /// </summary>
    private ChartFrameView BuildChartFrameView(PlaceholderNode source)
    {
      if (source == null) return null;
      ChartFrameView obj = new ChartFrameView();
      obj.TitleStyle = this.BuildChartTextInfo(source.Layout);
      obj.SeriesItems = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.Legend = this.BuildChartOptions(source.Frame);
      obj.FormatStyle = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      obj.DataLabel = this.BuildPlotLinks(source.SecondaryAxis);
      obj.FrameShape = BuildExtensionList(source.Transform);
      obj.PrimaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.NumberStyle = this.BuildAxisHolder(source.PlotFormat);
      obj.Font = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a line series element to ChartGroupData2. Each PlaceholderNode of Items4 becomes a
    /// ChartFrameView, and Insets4 supplies the options.
    /// </summary>
    private ChartGroupData2 BuildChartGroupData(LineSeriesElement source)
    {
      if (source == null) return null;
      ChartGroupData2 obj = new ChartGroupData2();
      obj.ChartTitle = this.BuildChartCaption(source.Items);
      obj.Brush = ValueConversions.ToVisibilityName(source.Text);
      obj.Frames = ValueConversions.SelectList<ChartFrameView, PlaceholderNode>(source.Items4, this.BuildChartFrameView);
      obj.Legend = this.BuildChartOptions(source.Insets4);
      obj.Markers = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.FrameShape = BuildExtensionList(source.Insets);
      return obj;
    }

    /// <summary>
    /// Stores the series kind as its ToString text.
    /// </summary>
    private ChartCaption BuildChartCaption(SeriesTypeHolder source)
    {
      if (source == null) return null;
      ChartCaption obj = new ChartCaption();
      obj.Text = source.Kind.ToString();
      return obj;
    }

    /// <summary>
    /// Converts series text to ChartOptionsView. It follows BuildChartDataView, but the axes are
    /// read through LinePlotAreaModel instead of BarPlotAreaModel.
    /// </summary>
    private ChartOptionsView BuildChartOptionsView(SeriesText source)
    {
      if (source == null) return null;
      ChartOptionsView obj = new ChartOptionsView();
      obj.TitleStyle = this.BuildChartTextInfo(source.Layout);
      obj.SeriesItems = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.Legend = this.BuildChartOptions(source.Frame);
      obj.AxisItems = ValueConversions.SelectList<ChartModel3, SeriesFrame>(source.Drawings, this.BuildChartModel3);
      obj.PlotRegion = (SeriesModelList)new SeriesModelList().SetFrom<SeriesRoot>(source.Labels, this.BuildSeriesModel);
      obj.FormatStyle = this.BuildAxisContainer(((LinePlotAreaModel)source).PrimaryAxis);
      obj.DataLabel = this.BuildPlotLinks(((LinePlotAreaModel)source).SecondaryAxis);
      obj.Brush = ValueConversions.ToVisibilityName(source.SecondaryAxis);
      obj.FrameShape = BuildExtensionList(source.Transform);
      obj.PrimaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondaryMarker = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.NumberStyle = this.BuildAxisHolder(source.PlotFormat);
      obj.Font = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a data point element to ChartLayoutData. Each SeriesText in Items3 becomes a
    /// ChartOptionsView.
    /// </summary>
    private ChartLayoutData BuildChartLayoutData(DataPointElement source)
    {
      if (source == null) return null;
      ChartLayoutData obj = new ChartLayoutData();
      obj.LayoutTitle = this.BuildChartLayoutName(source.Items);
      obj.Brush = ValueConversions.ToVisibilityName(source.Text);
      obj.OptionsViews = ValueConversions.SelectList<ChartOptionsView, SeriesText>(source.Items3, this.BuildChartOptionsView);
      obj.Legend = this.BuildChartOptions(source.Insets3);
      obj.Markers = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.FrameShape = BuildExtensionList(source.Insets);
      return obj;
    }

    /// <summary>
    /// Stores the marker as its ToString text.
    /// </summary>
    private ChartLayoutName BuildChartLayoutName(OO.MarkerHolder source)
    {
      if (source == null) return null;
      ChartLayoutName obj = new ChartLayoutName();
      obj.Text = source.Marker.ToString();
      return obj;
    }

    /// <summary>
    /// Converts an effect node to ChartModelAccessor. Source and Tag both come from
    /// BuildIndexValues: Source from the uncast PrimaryAxis, and Tag from the one read through
    /// OO.PlotAreaModel.
    /// </summary>
    private ChartModelAccessor BuildChartModelAccessor(EffectNode source)
    {
      if (source == null) return null;
      ChartModelAccessor obj = new ChartModelAccessor();
      obj.Source = BuildIndexValues(source.PrimaryAxis);
      obj.Series = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.Layout = this.BuildChartOptions(source.Frame);
      obj.Style = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      obj.Options = this.BuildPlotLinks(source.SecondaryAxis);
      obj.Frame = BuildExtensionList(source.Transform);
      obj.Tag = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.Label = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.Comment = this.BuildAxisHolder(source.PlotFormat);
      obj.Annotation = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a series line element to AxisModelAccessor. Legend gives the title, Items a
    /// visibility name, and each EffectNode of Items7 a ChartModelAccessor.
    /// </summary>
    private AxisModelAccessor BuildAxisModelAccessor(SeriesLineElement source)
    {
      if (source == null) return null;
      AxisModelAccessor obj = new AxisModelAccessor();
      obj.Title = this.BuildTitleModel(source.Legend);
      obj.Frame = BuildExtensionList(source.Insets);
      obj.Anchor = ValueConversions.ToVisibilityName(source.Items);
      obj.Items = ValueConversions.SelectList<ChartModelAccessor, EffectNode>(source.Items7, this.BuildChartModelAccessor);
      obj.Layout = this.BuildChartOptions(source.Insets7);
      return obj;
    }

    /// <summary>
    /// Stores Value through FromInt.
    /// </summary>
    private TitleModel BuildTitleModel(UShortNoneValue source)
    {
      if (source == null) return null;
      TitleModel obj = new TitleModel();
      obj.Text = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts a bar series element to LegendAccessor, following the series line pattern but
    /// without a title.
    /// </summary>
    private LegendAccessor BuildLegendAccessor(SeriesBarElement source)
    {
      if (source == null) return null;
      LegendAccessor obj = new LegendAccessor();
      obj.Frame = BuildExtensionList(source.Insets);
      obj.Anchor = ValueConversions.ToVisibilityName(source.Items);
      obj.Items = ValueConversions.SelectList<ChartModelAccessor, EffectNode>(source.Items7, this.BuildChartModelAccessor);
      obj.Layout = this.BuildChartOptions(source.Insets7);
      return obj;
    }

    /// <summary>
    /// Converts a series note element. Its own Items is a ByteTenValue used for the frame color,
    /// while the cast to ChartSeriesElement reads that type's Items for the Anchor visibility name.
    /// </summary>
    private PlotAreaAccessor BuildPlotAreaAccessor(SeriesNoteElement source)
    {
      if (source == null) return null;
      PlotAreaAccessor obj = new PlotAreaAccessor();
      obj.Title = this.BuildTitleModel(source.Legend);
      obj.Frame = this.BuildFrameModel(source.Items);
      obj.Extent = BuildExtensionList(source.Insets);
      obj.Anchor = ValueConversions.ToVisibilityName(((ChartSeriesElement)source).Items);
      obj.Items = ValueConversions.SelectList<ChartModelAccessor, EffectNode>(source.Items7, this.BuildChartModelAccessor);
      obj.Layout = this.BuildChartOptions(source.Insets7);
      return obj;
    }

    /// <summary>
    /// Stores Value through FromInt as the frame color.
    /// </summary>
    private FrameModel BuildFrameModel(ByteTenValue source)
    {
      if (source == null) return null;
      FrameModel obj = new FrameModel();
      obj.Color = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts a shape body to ChartAreaAccessor. ChartGroups is read twice: through
    /// OO.PlotAreaModel as a ComplexShape list for Series, and uncast as a BoxShapeOption for
    /// Caption.
    /// </summary>
    private ChartAreaAccessor BuildChartAreaAccessor(ShapeBody source)
    {
      if (source == null) return null;
      ChartAreaAccessor obj = new ChartAreaAccessor();
      obj.Anchor = ValueConversions.ToVisibilityName(source.PrimaryAxis);
      obj.Series = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(((OO.PlotAreaModel)source).ChartGroups, BuildBackdrop);
      obj.Layout = this.BuildChartOptions(source.Frame);
      obj.Points = ValueConversions.SelectList<ChartModel3, SeriesFrame>(source.Drawings, this.BuildChartModel3);
      obj.Style = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      obj.Options = this.BuildPlotLinks(source.SecondaryAxis);
      obj.Caption = this.BuildItemTitle(source.ChartGroups);
      obj.Frame = BuildExtensionList(source.Transform);
      obj.Tag = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.Label = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.Comment = this.BuildAxisHolder(source.PlotFormat);
      obj.Annotation = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      obj.Point = (SeriesModelList)new SeriesModelList().SetFrom<SeriesRoot>(source.Labels, this.BuildSeriesModel);
      return obj;
    }

    /// <summary>
    /// Chooses a shape by element count. A null or empty array gives null, exactly one element
    /// fills Head only, and two or more fill Items only. For example, a one-element array sets Head
    /// and leaves Items unset, and a three-element array sets Items with three accessors.
    /// </summary>
    private IoChart.SeriesCollection BuildSeriesCollection(PlotAreaElement[] source)
    {
      if (source == null || source.Length == 0)
        return null;

      IoChart.SeriesCollection obj = new IoChart.SeriesCollection();
      if (source.Length == 1)
      {
        obj.Head = this.BuildSeriesGroupAccessor(source[0]);
      }
      else
      {
        obj.Items = ValueConversions.SelectList<SeriesGroupAccessor, PlotAreaElement>(source, this.BuildSeriesGroupAccessor);
      }
      return obj;
    }

    /// <summary>
    /// Converts a plot area element to SeriesGroupAccessor. Caption gives the font and the uncast
    /// Items a fill model. Each entry list of the uncast Insets becomes a chart reference, while
    /// the base-type Items and Insets give the ranges and frame. Sizing and Direction become text
    /// holders, and each ShapeBody of Items5 becomes a ChartAreaAccessor.
    /// </summary>
    private SeriesGroupAccessor BuildSeriesGroupAccessor(PlotAreaElement source)
    {
      if (source == null) return null;
      SeriesGroupAccessor obj = new SeriesGroupAccessor();
      obj.Font = this.BuildTitleHolder(source.Caption);
      obj.Fill = this.BuildFillModel(source.Items);
      obj.Points = ValueConversions.SelectList<ChartReference, OO.EntryList>(source.Insets, this.BuildChartReference);
      obj.Ranges = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Frame = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.Name = this.BuildItemName(source.Sizing);
      obj.Format = this.BuildItemFormat(source.Direction);
      obj.Anchor = ValueConversions.ToVisibilityName(source.Text);
      obj.Areas = ValueConversions.SelectList<ChartAreaAccessor, ShapeBody>(source.Items5, this.BuildChartAreaAccessor);
      obj.Layout = this.BuildChartOptions(source.Insets5);
      return obj;
    }

    /// <summary>
    /// Stores the sizing as its ToString text.
    /// </summary>
    private ItemName BuildItemName(SizingValue source)
    {
      if (source == null) return null;
      ItemName obj = new ItemName();
      obj.Value = source.Sizing.ToString();
      return obj;
    }

    /// <summary>
    /// Stores the direction as its ToString text.
    /// </summary>
    private ItemFormat BuildItemFormat(DirectionValue source)
    {
      if (source == null) return null;
      ItemFormat obj = new ItemFormat();
      obj.Value = source.Direction.ToString();
      return obj;
    }

    /// <summary>
    /// Stores the shape as its ToString text.
    /// </summary>
    private ItemTitle BuildItemTitle(BoxShapeOption source)
    {
      if (source == null) return null;
      ItemTitle obj = new ItemTitle();
      obj.Value = source.Shape.ToString();
      return obj;
    }

    /// <summary>
    /// Stores Value through FromInt as the fill color.
    /// </summary>
    private FillModel BuildFillModel(SByteZeroValue source)
    {
      if (source == null) return null;
      FillModel obj = new FillModel();
      obj.Color = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts a value axis element to MarkerAccessor. Caption and the uncast Items both become
    /// title holders, and the uncast Insets becomes a title through BuildItemTitle. The base-type
    /// Items and Insets give the ranges and frame.
    /// </summary>
    private MarkerAccessor BuildMarkerAccessor(ValueAxisElement source)
    {
      if (source == null) return null;

      MarkerAccessor obj = new MarkerAccessor();
      obj.PrimaryFont = this.BuildTitleHolder(source.Caption);
      obj.SecondaryFont = this.BuildTitleHolder(source.Items);
      obj.Caption = this.BuildItemTitle(source.Insets);
      obj.Ranges = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Frame = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.Name = this.BuildItemName(source.Sizing);
      obj.Format = this.BuildItemFormat(source.Direction);
      obj.Anchor = ValueConversions.ToVisibilityName(source.Text);
      obj.Areas = ValueConversions.SelectList<ChartAreaAccessor, ShapeBody>(source.Items5, this.BuildChartAreaAccessor);
      obj.Layout = this.BuildChartOptions(source.Insets5);
      return obj;
    }

    /// <summary>
    /// Converts a series detail element to DataAccessor. The element's own Items, Insets, Items7
    /// and Insets7 feed the source name, font, value list and border. The same names read through
    /// ChartSeriesElement feed Anchor, Items and Layout, so each cast selects a different member.
    /// </summary>
    private DataAccessor BuildDataAccessor(SeriesDetailElement source)
    {
      if (source == null) return null;

      DataAccessor obj = new DataAccessor();
      obj.Source = this.BuildSourceName(source.Items);
      obj.Font = this.BuildTitleHolder(source.Insets);
      obj.SourceFormat = this.BuildSourceFormat(source.Scale);
      obj.Spec = BuildMarkerHolder(source.Alignment);
      obj.Values = this.BuildValueList(source.Items7);
      obj.Labels = this.BuildBorderHolder(source.Insets7);
      obj.Points = ValueConversions.SelectList<ChartReference, OO.EntryList>(source.Legend, this.BuildChartReference);
      obj.Frame = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.Anchor = ValueConversions.ToVisibilityName(((ChartSeriesElement)source).Items);
      obj.Items = ValueConversions.SelectList<ChartModelAccessor, EffectNode>(((ChartSeriesElement)source).Items7, this.BuildChartModelAccessor);
      obj.Layout = this.BuildChartOptions(((ChartSeriesElement)source).Insets7);
      return obj;
    }

    /// <summary>
    /// Stores Value as its ToString text.
    /// </summary>
    private SourceName BuildSourceName(TintValue source)
    {
      if (source == null) return null;
      SourceName obj = new SourceName();
      obj.Value = source.Value.ToString();
      return obj;
    }

    /// <summary>
    /// Stores the mode as its ToString text.
    /// </summary>
    private SourceFormat BuildSourceFormat(AutoModeOption source)
    {
      if (source == null) return null;

      SourceFormat obj = new SourceFormat();
      obj.Value = source.Mode.ToString();
      return obj;
    }

    /// <summary>
    /// Maps each unsigned entry through BuildIndexValues.
    /// </summary>
    private ValueList BuildValueList(ItemList source)
    {
      if (source == null) return null;

      ValueList obj = new ValueList();
      obj.Items = ValueConversions.SelectList<SeriesValues, UIntValue>(source.Items, BuildIndexValues);
      return obj;
    }

    /// <summary>
    /// Stores Value through FromInt.
    /// </summary>
    private ChartBorderHolder BuildBorderHolder(UShortSeventyFiveValue source)
    {
      if (source == null) return null;

      ChartBorderHolder obj = new ChartBorderHolder();
      obj.Border = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Converts a marker node to ChartDetailSettings, following the line-node pattern reduced to
    /// axes, plot links, extensions and fill.
    /// </summary>
    private ChartDetailSettings BuildDetailSettings(MarkerNode source)
    {
      if (source == null) return null;

      ChartDetailSettings obj = new ChartDetailSettings();
      obj.Title = this.BuildAxisContainer(((BarPlotAreaModel)source).PrimaryAxis);
      obj.DataRange = this.BuildPlotLinks(source.SecondaryAxis);
      obj.Legend = BuildExtensionList(source.Transform);
      obj.PrimarySeries = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondarySeries = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.Marker = this.BuildAxisHolder(source.PlotFormat);
      obj.TextStyle = DrawingRelsPart.ConvertShapeProperties(source.Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts a tick label header to ChartSeriesSettings. Each MarkerNode of Insets becomes
    /// detail settings, and Layout becomes the label collection. BuildSeriesOptions below does the
    /// same for footers, producing ChartSeriesOptions2.
    /// </summary>
    private ChartSeriesSettings BuildSeriesSettings(TickLabelHeader source)
    {
      if (source == null) return null;
      ChartSeriesSettings obj = new ChartSeriesSettings();
      obj.Values = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Legend = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.ShapeProperties = ValueConversions.ToVisibilityName(source.Items);
      obj.Items = ValueConversions.SelectList<ChartDetailSettings, MarkerNode>(source.Insets, this.BuildDetailSettings);
      obj.Labels = this.BuildLabelCollection(source.Layout);
      return obj;
    }

    /// <summary>
    /// Converts a link style item. Hyperlink gives index values, and Style goes through
    /// ConvertShapeProperties.
    /// </summary>
    private ChartLabelItem BuildLabelItem(LinkStyleItem source)
    {
      if (source == null) return null;

      ChartLabelItem obj = new ChartLabelItem();
      obj.Series = BuildIndexValues(source.Hyperlink);
      obj.TextStyle = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      return obj;
    }

    /// <summary>
    /// Maps each LinkStyleItem through BuildLabelItem into Items.
    /// </summary>
    private ChartLabelCollection BuildLabelCollection(LinkStyleList source)
    {
      if (source == null) return null;

      ChartLabelCollection obj = new ChartLabelCollection();
      obj.Items = ValueConversions.SelectList<ChartLabelItem, LinkStyleItem>(source.Items, this.BuildLabelItem);
      return obj;
    }

    private ChartSeriesOptions2 BuildSeriesOptions(TickLabelFooter source)
    {
      if (source == null) return null;
      ChartSeriesOptions2 obj = new ChartSeriesOptions2();
      obj.Values = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Legend = BuildExtensionList(((ChartGroupBase)source).Insets);
      obj.ShapeProperties = ValueConversions.ToVisibilityName(source.Items);
      obj.Items = ValueConversions.SelectList<ChartDetailSettings, MarkerNode>(source.Insets, this.BuildDetailSettings);
      obj.Labels = this.BuildLabelCollection(source.Layout);
      return obj;
    }

    /// <summary>
    /// Converts a group node to ChartDetailedSettings, reading the axes through LinePlotAreaModel
    /// and OO.PlotAreaModel. The uncast SecondaryAxis and PlotFormat both go through
    /// BuildPlotLinks, while the cast PlotFormat feeds BuildAxisHolder.
    /// </summary>
    private ChartDetailedSettings BuildDetailedSettings(GroupNode source)
    {
      if (source == null) return null;
      ChartDetailedSettings obj = new ChartDetailedSettings();
      obj.ShapeProperties = ValueConversions.ToVisibilityName(source.PrimaryAxis);
      obj.SeriesItems = ValueConversions.SelectList<ChartBackdropModel, ComplexShape>(source.ChartGroups, BuildBackdrop);
      obj.DataLabels = this.BuildChartOptions(source.Frame);
      obj.PointData = ValueConversions.SelectList<ChartModel3, SeriesFrame>(source.Drawings, this.BuildChartModel3);
      obj.Trendline = (SeriesModelList)new SeriesModelList().SetFrom<SeriesRoot>(source.Labels, this.BuildSeriesModel);
      obj.Title = this.BuildAxisContainer(((LinePlotAreaModel)source).PrimaryAxis);
      obj.CategoryRange = this.BuildPlotLinks(source.SecondaryAxis);
      obj.ValueRange = this.BuildPlotLinks(source.PlotFormat);
      obj.Outline = ValueConversions.ToVisibilityName(source.Fill);
      obj.Legend = BuildExtensionList(source.Transform);
      obj.PrimarySeries = BuildIndexValues(((OO.PlotAreaModel)source).PrimaryAxis);
      obj.SecondarySeries = BuildIndexValues(((OO.PlotAreaModel)source).SecondaryAxis);
      obj.Marker = this.BuildAxisHolder(((OO.PlotAreaModel)source).PlotFormat);
      obj.TextStyle = DrawingRelsPart.ConvertShapeProperties(((OO.PlotAreaModel)source).Fill, null, false);
      return obj;
    }

    /// <summary>
    /// Converts an axis element to ChartExtendedSettings. Each GroupNode of Items8 becomes detailed
    /// settings, Gradient becomes an axis format holder, and Bounds becomes a caption holder.
    /// </summary>
    private ChartExtendedSettings BuildExtendedSettings(AxisElement source)
    {
      if (source == null) return null;
      ChartExtendedSettings obj = new ChartExtendedSettings();
      obj.ShapeProperties = ValueConversions.ToVisibilityName(source.Items);
      obj.DetailedItems = ValueConversions.SelectList<ChartDetailedSettings, GroupNode>(source.Items8, this.BuildDetailedSettings);
      obj.DataLabels = this.BuildChartOptions(source.Insets8);
      obj.Outline = ValueConversions.ToVisibilityName(source.Frame);
      obj.Axis = this.BuildAxisFormatHolder(source.Gradient);
      obj.LineShape = ValueConversions.ToVisibilityName(source.Offset);
      obj.Caption = this.BuildCaptionHolder(source.Bounds);
      obj.Values = ValueConversions.SelectList<SeriesValues, IntValue>(((ChartGroupBase)source).Items, BuildCountValues);
      obj.Legend = BuildExtensionList(source.Insets);
      return obj;
    }

    /// <summary>
    /// Stores Value through FromLong rather than FromInt.
    /// </summary>
    private ChartAxisHolder BuildAxisFormatHolder(UIntHundredValue source)
    {
      if (source == null) return null;
      ChartAxisHolder obj = new ChartAxisHolder();
      obj.Format = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Value);
      return obj;
    }

    /// <summary>
    /// Stores the area as its ToString text.
    /// </summary>
    private ChartCaptionHolder BuildCaptionHolder(FillAreaOption source)
    {
      if (source == null) return null;
      ChartCaptionHolder obj = new ChartCaptionHolder();
      obj.Text = source.Area.ToString();
      return obj;
    }

    /// <summary>
    /// Converts a bounds format to ChartShapeStyle. Amount goes to a fill holder and BoundsMode to
    /// a line style; Appearance and Shape each become a marker holder.
    /// </summary>
    private ChartShapeStyle BuildShapeStyle(BoundsFormat source)
    {
      if (source == null) return null;
      ChartShapeStyle obj = new ChartShapeStyle();
      obj.Fill = this.BuildFillHolder(source.Amount);
      obj.Border = this.BuildLineStyleHolder(source.BoundsMode);
      obj.Color = BuildMarkerHolder(source.Appearance);
      obj.Shadow = BuildMarkerHolder(source.Shape);
      obj.Offset = BuildExtensionList(source.Effects);
      return obj;
    }

    /// <summary>
    /// Wraps Amount in the numeric branch of a DoubleOrTextValue.
    /// </summary>
    private ChartFillHolder BuildFillHolder(AmountValue source)
    {
      if (source == null) return null;
      ChartFillHolder obj = new ChartFillHolder();
      obj.FillFormat = new DoubleOrTextValue()
      {
        DoubleValue = source.Amount
      };
      return obj;
    }

    /// <summary>
    /// This holder and the five after it each keep one member of their source as its ToString text.
    /// </summary>
    private ChartLineStyleHolder BuildLineStyleHolder(BoundsModeValue source)
    {
      if (source == null) return null;
      ChartLineStyleHolder obj = new ChartLineStyleHolder();
      obj.LineStyle = source.BoundsMode.ToString();
      return obj;
    }

    private ChartSeriesNameHolder BuildSeriesNameHolder(AxisPositionValue source)
    {
      if (source == null) return null;
      ChartSeriesNameHolder obj = new ChartSeriesNameHolder();
      obj.Name = source.AxisPosition.ToString();
      return obj;
    }

    private ChartAxisLabel BuildAxisLabel(TickMarkValue source)
    {
      if (source == null) return null;
      ChartAxisLabel obj = new ChartAxisLabel();
      obj.Text = source.TickMark.ToString();
      return obj;
    }

    private ChartFormatCodeHolder BuildFormatCodeHolder(LabelPositionValue source)
    {
      if (source == null) return null;
      ChartFormatCodeHolder obj = new ChartFormatCodeHolder();
      obj.Code = source.LabelPosition.ToString();
      return obj;
    }

    private ChartPlotAreaName BuildPlotAreaName(CrossesValue source)
    {
      if (source == null) return null;
      ChartPlotAreaName obj = new ChartPlotAreaName();
      obj.Name = source.Crosses.ToString();
      return obj;
    }

    private ChartDisplayText BuildDisplayText(AlignmentHolder source)
    {
      if (source == null) return null;
      ChartDisplayText obj = new ChartDisplayText();
      obj.Text = source.Alignment.ToString();
      return obj;
    }

    /// <summary>
    /// Same wrapping as BuildFillHolder, applied to a scale amount.
    /// </summary>
    private ChartGradientHolder BuildGradientHolder(ScaleValue source)
    {
      if (source == null) return null;
      ChartGradientHolder obj = new ChartGradientHolder();
      obj.Gradient = new DoubleOrTextValue()
      {
        DoubleValue = source.Amount
      };
      return obj;
    }

    /// <summary>
    /// Converts a format set to marker options. Format goes to BuildMarkerDetails, and Unit becomes
    /// a font name holder.
    /// </summary>
    private ChartMarkerOptions BuildMarkerOptions(FormatSet source)
    {
      if (source == null) return null;
      ChartMarkerOptions obj = new ChartMarkerOptions();
      obj.Marker = this.BuildMarkerDetails(source.Format);
      obj.Legend = BuildExtensionList(source.Effects);
      obj.Color = BuildMarkerHolder(source.Appearance);
      obj.FontName = this.BuildFontNameHolder(source.Unit);
      return obj;
    }

    private ChartFontNameHolder BuildFontNameHolder(UnitValue source)
    {
      if (source == null) return null;
      ChartFontNameHolder obj = new ChartFontNameHolder();
      obj.Name = source.Unit.ToString();
      return obj;
    }

    /// <summary>
    /// Converts a marker format. Tags becomes a trend line group and Marker a series link, and
    /// Style and Shadow go through the shared converters.
    /// </summary>
    private ChartMarkerDetails BuildMarkerDetails(OO.MarkerFormat source)
    {
      if (source == null) return null;
      ChartMarkerDetails obj = new ChartMarkerDetails();
      obj.DataTable = BuildTrendLineGroup(source.Tags);
      obj.TextFormat = BuildSeriesLink(source.Marker);
      obj.TextStyle = DrawingRelsPart.ConvertShapeProperties(source.Style, null, false);
      obj.Hyperlink = DrawingRelsPart.ConvertTextBody(source.Shadow, null);
      return obj;
    }

    /// <summary>
    /// Stores Inner as its ToString text.
    /// </summary>
    private ChartTitleTextHolder BuildTitleTextHolder(Wrapper source)
    {
      if (source == null) return null;
      ChartTitleTextHolder obj = new ChartTitleTextHolder();
      obj.Text = source.Inner.ToString();
      return obj;
    }

    /// <summary>
    /// Stores Size through FromInt.
    /// </summary>
    private ChartOutlineHolder BuildOutlineHolder(SizeValue source)
    {
      if (source == null) return null;
      ChartOutlineHolder obj = new ChartOutlineHolder();
      obj.Outline = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Size);
      return obj;
    }

    /// <summary>
    /// Stores Value through FromInt.
    /// </summary>
    private ChartShadowHolder BuildShadowHolder(UShortValue source)
    {
      if (source == null) return null;
      ChartShadowHolder obj = new ChartShadowHolder();
      obj.Shadow = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.Value);
      return obj;
    }

    /// <summary>
    /// Stores the time unit as its ToString text.
    /// </summary>
    private ChartSubtitleHolder BuildSubtitleHolder(TimeUnitValue source)
    {
      if (source == null) return null;
      ChartSubtitleHolder obj = new ChartSubtitleHolder();
      obj.Text = source.Unit.ToString();
      return obj;
    }

    /// <summary>
    /// Converts a shape link. Model gives index values, Fill the extension list, Owner a visibility
    /// name, and Style goes through ConvertTextBody.
    /// </summary>
    private ChartFormatLink BuildFormatLink(OO.ShapeLink source)
    {
      if (source == null) return null;
      ChartFormatLink obj = new ChartFormatLink();
      obj.DataFormat = BuildIndexValues(source.Model);
      obj.Style = BuildExtensionList(source.Fill);
      obj.ShapeFormat = ValueConversions.ToVisibilityName(source.Owner);
      obj.FillFormat = DrawingRelsPart.ConvertTextBody(source.Style, null);
      return obj;
    }

    /// <summary>
    /// Converts the shape options used for the plot area. Size gives a title and each ShapeLink
    /// goes through BuildFormatLink. Font becomes a trend line group, and Frame and Style go
    /// through the shared converters.
    /// </summary>
    private ChartSeriesModel BuildChartSeriesModel(ShapeOptions source)
    {
      if (source == null) return null;
      ChartSeriesModel obj = new ChartSeriesModel();
      obj.Title = this.BuildTitleModel2(source.Size);
      obj.Series = ValueConversions.SelectList<ChartFormatLink, OO.ShapeLink>(source.Links, this.BuildFormatLink);
      obj.Layout = BuildTrendLineGroup(source.Font);
      obj.Outline = ValueConversions.ToVisibilityName(source.Owner);
      obj.Border = DrawingRelsPart.ConvertShapeProperties(source.Frame, null, false);
      obj.Fill = DrawingRelsPart.ConvertTextBody(source.Style, null);
      obj.Text = BuildExtensionList(source.Fill);
      return obj;
    }

    /// <summary>
    /// Stores Value as its ToString text.
    /// </summary>
    private TitleModel2 BuildTitleModel2(FormatRef source)
    {
      if (source == null) return null;
      TitleModel2 obj = new TitleModel2();
      obj.Text = source.Value.ToString();
      return obj;
    }

    /// <summary>
    /// Stores Value as its ToString text.
    /// </summary>
    private LabelModel2 BuildLabelModel2(SizeOption source)
    {
      if (source == null) return null;
      LabelModel2 obj = new LabelModel2();
      obj.Text = source.Value.ToString();
      return obj;
    }

    /// <summary>
    /// Converts a data label: Text is copied and Owner becomes a visibility name.
    /// </summary>
    private ItemModel BuildItemModel(OO.DataLabel source)
    {
      if (source == null) return null;
      ItemModel obj = new ItemModel();
      obj.Text = source.Text;
      obj.Format = ValueConversions.ToVisibilityName(source.Owner);
      return obj;
    }

    /// <summary>
    /// Converts export options to ChartStyleSet2. Print, Margins and View each go to their own
    /// style builder.
    /// </summary>
    private ChartStyleSet2 BuildStyleSet(ExportOptions source)
    {
      if (source == null) return null;
      ChartStyleSet2 obj = new ChartStyleSet2();
      obj.Axis = this.BuildAxisStyle(source.Print);
      obj.Plot = this.BuildPlotStyle(source.Margins);
      obj.Legend = this.BuildLegendStyle(source.View);
      return obj;
    }

    /// <summary>
    /// Converts print settings. Three flags are rendered by ToFlagString, with "1" passed for
    /// ShowGridlines and "0" for ShowHeaders and ShowFormulas. Six strings are then each wrapped in
    /// a TextRun2.
    /// </summary>
    private AxisStyle BuildAxisStyle(PrintSettings source)
    {
      if (source == null) return null;
      AxisStyle obj = new AxisStyle();
      obj.Name = ValueConversions.ToFlagString(source.ShowGridlines, "1");
      obj.NumberFormat = ValueConversions.ToFlagString(source.ShowHeaders, "0");
      obj.Label = ValueConversions.ToFlagString(source.ShowFormulas, "0");
      obj.LineFormat = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Header);
      obj.MajorLine = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Footer);
      obj.MinorLine = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Prefix);
      obj.GridLine = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Suffix);
      obj.TickLine = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Label);
      obj.AxisLine = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2(source.Caption);
      return obj;
    }

    /// <summary>
    /// Copies the six margins into numeric DoubleOrTextValue branches in the order top, bottom,
    /// left, right, header, footer. For example, Top 0.75 gives Area.DoubleValue 0.75.
    /// </summary>
    private PlotStyle BuildPlotStyle(Margins2 source)
    {
      if (source == null) return null;
      PlotStyle obj = new PlotStyle();
      obj.Area = new DoubleOrTextValue() { DoubleValue = source.Top };
      obj.Wall = new DoubleOrTextValue() { DoubleValue = source.Bottom };
      obj.Floor = new DoubleOrTextValue() { DoubleValue = source.Left };
      obj.Series = new DoubleOrTextValue() { DoubleValue = source.Right };
      obj.PointFill = new DoubleOrTextValue() { DoubleValue = source.HeaderMargin };
      obj.Highlight = new DoubleOrTextValue() { DoubleValue = source.FooterMargin };
      return obj;
    }

    /// <summary>
    /// Converts view settings. Scale, Zoom and PrintScale go through FromLong, PageWidth and
    /// PageHeight through FromInt, and ViewMode becomes ToString text. Three flags go through
    /// ToFlagString with "0" passed.
    /// </summary>
    private LegendStyle BuildLegendStyle(ViewSettings source)
    {
      if (source == null) return null;
      LegendStyle obj = new LegendStyle();
      obj.Frame = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Scale);
      obj.Background = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.Zoom);
      obj.Font = source.ViewMode.ToString();
      obj.FontName = ValueConversions.ToFlagString(source.ShowGrid, "0");
      obj.FontSize = ValueConversions.ToFlagString(source.ShowRuler, "0");
      obj.Color = ValueConversions.ToFlagString(source.ShowHeadings, "0");
      obj.TextFrame = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.PageWidth);
      obj.TextBackground = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromInt(source.PageHeight);
      obj.TextOutline = GrapeCity.Documents.Excel.AutoIo.IntegerValue.FromLong(source.PrintScale);
      return obj;
    }

    /// <summary>
    /// Receives the StringValue built in BuildChartModel, so source is never null on that path and
    /// only Name can be null.
    /// </summary>
    private NoteModel BuildNoteModel(StringValue source)
    {
      if (source == null) return null;
      NoteModel obj = new NoteModel();
      obj.Text = source.Name;
      return obj;
    }
  }
}
