/*
 * Serializes the chart models of the AutoIo chart layer to JSON through Newtonsoft's JsonWriter,
 * with one private static method per model type in this part of the partial ChartJsonWriter class.
 * Every method follows the same pattern. A null model becomes the JSON token null. Otherwise an
 * object is opened, each non-null member is written under a fixed key by handing it to another
 * Write method of the class, and the object is closed. The Choice methods wrap exactly one member
 * under one key. The Full and combined methods first emit the keys of a matching Properties or
 * header method, then the keys common to all axes or series, so the flat and split shapes use the
 * same key names. The methods share no state and can be called in any order, as long as the writer
 * is at a position where a JSON value may start, such as just after WritePropertyName.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
  internal partial class ChartJsonWriter
  {
    /// <summary>
    /// Writes a one-key wrapper for a pie chart group held in a CalloutInfo, and there are three
    /// outcomes. A null model gives the token null. A model whose Callout is null gives an empty
    /// object {}. A model with a Callout gives {"pieChart": ...}, whose body is produced by
    /// WritePieChart.
    /// </summary>
    private static void WritePieChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.CalloutInfo value)
    {
      // The null branch still emits a value token, so a property name the caller has just written
      // always gets a value. The early return also means WriteStartObject and WriteEndObject are
      // only reached as a pair on the non-null path.
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // The key is left out rather than written as null. This is how the output tells an absent
      // member ({}) apart from an absent wrapper (null).
      if (value.Callout != null) { writer.WritePropertyName("pieChart"); WritePieChart(writer, value.Callout); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Same wrapper shape as WritePieChartChoice, taking its body from TrendlineInfo.Trendline
    /// under the key pie3DChart. WriteExtensionPieChart is also the writer WritePlotArea uses for
    /// its pie3DChart key, so both paths produce the same body shape.
    /// </summary>
    private static void WritePie3DChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TrendlineInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Trendline != null) { writer.WritePropertyName("pie3DChart"); WriteExtensionPieChart(writer, value.Trendline); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps ErrorBarInfo.ErrorBar as doughnutChart through WriteDoughnutChart. WritePlotArea
    /// writes its own doughnutChart key through WriteChartSoftEdge, so changing one of these body
    /// writers does not affect the other path.
    /// </summary>
    private static void WriteDoughnutChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ErrorBarInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.ErrorBar != null) { writer.WritePropertyName("doughnutChart"); WriteDoughnutChart(writer, value.ErrorBar); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps SeriesListHolder.SeriesList as barChart through WriteChartFillPart. The barChart key
    /// inside WritePlotArea goes through WriteChartScene instead, so the two paths are edited
    /// separately.
    /// </summary>
    private static void WriteBarChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesListHolder value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.SeriesList != null) { writer.WritePropertyName("barChart"); WriteChartFillPart(writer, value.SeriesList); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps DataLabelInfo.DataLabel as bar3DChart through WriteBar3DChart, the same writer
    /// WritePlotArea uses for that key.
    /// </summary>
    private static void WriteBar3DChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.DataLabel != null) { writer.WritePropertyName("bar3DChart"); WriteBar3DChart(writer, value.DataLabel); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps TickInfo.Tick as ofPieChart through WriteOfPieChart. WritePlotArea uses
    /// WriteChartShape3D for its ofPieChart key.
    /// </summary>
    private static void WriteOfPieChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TickInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Tick != null) { writer.WritePropertyName("ofPieChart"); WriteOfPieChart(writer, value.Tick); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps ChartSheetInfo.Sheet as surfaceChart through WriteSurfaceChartGroup, the same writer
    /// WritePlotArea uses for surfaceChart.
    /// </summary>
    private static void WriteSurfaceChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSheetInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Sheet != null) { writer.WritePropertyName("surfaceChart"); WriteSurfaceChartGroup(writer, value.Sheet); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps TextBlockInfo.TextBlock as surface3DChart through WriteSurfaceAxisGroup, matching the
    /// writer WritePlotArea uses for surface3DChart.
    /// </summary>
    private static void WriteSurface3DChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TextBlockInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.TextBlock != null) { writer.WritePropertyName("surface3DChart"); WriteSurfaceAxisGroup(writer, value.TextBlock); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps PictureInfo.Picture as bubbleChart through WriteBubbleChartGroup. WritePlotArea routes
    /// its bubbleChart key through WriteChartBevel.
    /// </summary>
    private static void WriteBubbleChartChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.PictureInfo value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Picture != null) { writer.WritePropertyName("bubbleChart"); WriteBubbleChartGroup(writer, value.Picture); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes only the keys specific to a value axis: crossBetween, majorUnit, minorUnit, dispUnits
    /// and extLst, in that order. WriteValueAxisWithCrosses writes the same five keys, in the same
    /// order and with the same writers, before adding the common axis keys. A change here usually
    /// needs the same change there.
    /// </summary>
    private static void WriteValueAxisProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsSet value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Frame != null) { writer.WritePropertyName("crossBetween"); WriteCrossesTypeValue(writer, value.Frame); }
      // majorUnit and minorUnit share WriteDisplayUnitValue; only the key and the source member
      // (Left versus Right) differ. For example, a model with Left set and Right null gives
      // {"majorUnit": ...} and no minorUnit key.
      if (value.Left != null) { writer.WritePropertyName("majorUnit"); WriteDisplayUnitValue(writer, value.Left); }
      if (value.Right != null) { writer.WritePropertyName("minorUnit"); WriteDisplayUnitValue(writer, value.Right); }
      // dispUnits is a nested object written by WriteDisplayUnitsGroup, unlike the two unit keys
      // above, which go through the single-value writer.
      if (value.Spacing != null) { writer.WritePropertyName("dispUnits"); WriteDisplayUnitsGroup(writer, value.Spacing); }
      if (value.Settings != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Settings); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the fourteen keys common to every axis kind, from axId through crossAx, taken from a
    /// ChartStyleSet. A model with only Theme and Extra set is traced to {"axId": ..., "crossAx":
    /// ...}, and every other key is omitted.
    /// </summary>
    private static void WriteValueAxis(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartStyleSet value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // axId and crossAx are both written by WritePointCount, so a crossAx value has exactly the
      // same JSON shape as an axId value.
      if (value.Theme != null) { writer.WritePropertyName("axId"); WritePointCount(writer, value.Theme); }
      if (value.Palette != null) { writer.WritePropertyName("scaling"); WriteScalingOptions(writer, value.Palette); }
      // The delete flag uses WriteValAttribute, the same writer used for other single-attribute
      // flags in this class, such as auto, noMultiLvlLbl, varyColors and invertIfNegative.
      if (value.Stroke != null) { writer.WritePropertyName("delete"); WriteValAttribute(writer, value.Stroke); }
      if (value.Gradient != null) { writer.WritePropertyName("axPos"); WriteAxisPosValue(writer, value.Gradient); }
      // Both gridline keys go through WriteLeaderLines. Whichever of HeaderStyle and FooterStyle
      // is non-null decides which gridline sets appear, and neither, one or both may be written.
      if (value.HeaderStyle != null) { writer.WritePropertyName("majorGridlines"); WriteLeaderLines(writer, value.HeaderStyle); }
      if (value.FooterStyle != null) { writer.WritePropertyName("minorGridlines"); WriteLeaderLines(writer, value.FooterStyle); }
      if (value.Format != null) { writer.WritePropertyName("title"); WriteChartTitle(writer, value.Format); }
      if (value.TextStyle != null) { writer.WritePropertyName("numFmt"); WriteNumberFormat(writer, value.TextStyle); }
      // Major and minor tick marks share WriteTickMarkValue, and each comes from its own member:
      // AxisStyle for major, SecondaryAxisStyle for minor.
      if (value.AxisStyle != null) { writer.WritePropertyName("majorTickMark"); WriteTickMarkValue(writer, value.AxisStyle); }
      if (value.SecondaryAxisStyle != null) { writer.WritePropertyName("minorTickMark"); WriteTickMarkValue(writer, value.SecondaryAxisStyle); }
      if (value.GridStyle != null) { writer.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(writer, value.GridStyle); }
      if (value.SymbolStyle != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.SymbolStyle); }
      if (value.Background != null) { writer.WritePropertyName("txPr"); WriteDrawingTextBody(writer, value.Background); }
      if (value.Extra != null) { writer.WritePropertyName("crossAx"); WritePointCount(writer, value.Extra); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// One-key wrapper for crosses, written through WriteCrossesValue. Paired with
    /// WriteCrossesAtChoice, it lets the two alternatives be written as separate objects.
    /// </summary>
    private static void WriteCrossesChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAnnotationHolder value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Annotation != null) { writer.WritePropertyName("crosses"); WriteCrossesValue(writer, value.Annotation); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// One-key wrapper for crossesAt, written through WriteLayoutCoordinate. This is the same
    /// writer used for the trendline forward, backward and intercept values and the error-bar val,
    /// so all of them share one JSON shape.
    /// </summary>
    private static void WriteCrossesAtChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartNoteHolder value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Note != null) { writer.WritePropertyName("crossesAt"); WriteLayoutCoordinate(writer, value.Note); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Flat form of a value axis with up to 21 keys. It writes the five keys of
    /// WriteValueAxisProperties, then the fourteen of WriteValueAxis, then crosses and crossesAt.
    /// Each group keeps the key order of the method it mirrors.
    /// </summary>
    private static void WriteValueAxisWithCrosses(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel2 value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.LayoutFrame != null) { writer.WritePropertyName("crossBetween"); WriteCrossesTypeValue(writer, value.LayoutFrame); }
      if (value.LeftOptions != null) { writer.WritePropertyName("majorUnit"); WriteDisplayUnitValue(writer, value.LeftOptions); }
      if (value.RightOptions != null) { writer.WritePropertyName("minorUnit"); WriteDisplayUnitValue(writer, value.RightOptions); }
      if (value.SpacingOptions != null) { writer.WritePropertyName("dispUnits"); WriteDisplayUnitsGroup(writer, value.SpacingOptions); }
      if (value.SettingsOptions != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.SettingsOptions); }
      // From here on, the keys and writers match WriteValueAxis one for one. Only the member names
      // carry a Style or Format suffix, so the mapping is checked by position, not by name.
      if (value.ThemeStyle != null) { writer.WritePropertyName("axId"); WritePointCount(writer, value.ThemeStyle); }
      if (value.PaletteStyle != null) { writer.WritePropertyName("scaling"); WriteScalingOptions(writer, value.PaletteStyle); }
      if (value.StrokeStyle != null) { writer.WritePropertyName("delete"); WriteValAttribute(writer, value.StrokeStyle); }
      if (value.GradientStyle != null) { writer.WritePropertyName("axPos"); WriteAxisPosValue(writer, value.GradientStyle); }
      if (value.HeaderFormat != null) { writer.WritePropertyName("majorGridlines"); WriteLeaderLines(writer, value.HeaderFormat); }
      if (value.FooterFormat != null) { writer.WritePropertyName("minorGridlines"); WriteLeaderLines(writer, value.FooterFormat); }
      if (value.FormatStyle != null) { writer.WritePropertyName("title"); WriteChartTitle(writer, value.FormatStyle); }
      if (value.TextFormat != null) { writer.WritePropertyName("numFmt"); WriteNumberFormat(writer, value.TextFormat); }
      if (value.AxisFormat != null) { writer.WritePropertyName("majorTickMark"); WriteTickMarkValue(writer, value.AxisFormat); }
      if (value.SecondaryAxisFormat != null) { writer.WritePropertyName("minorTickMark"); WriteTickMarkValue(writer, value.SecondaryAxisFormat); }
      if (value.GridFormat != null) { writer.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(writer, value.GridFormat); }
      if (value.SymbolFormat != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.SymbolFormat); }
      if (value.BackgroundFormat != null) { writer.WritePropertyName("txPr"); WriteDrawingTextBody(writer, value.BackgroundFormat); }
      if (value.ExtraFormat != null) { writer.WritePropertyName("crossAx"); WritePointCount(writer, value.ExtraFormat); }
      // crosses and crossesAt are each written whenever their own member is non-null,
      // independently of each other.
      if (value.AnnotationData != null) { writer.WritePropertyName("crosses"); WriteCrossesValue(writer, value.AnnotationData); }
      if (value.NoteData != null) { writer.WritePropertyName("crossesAt"); WriteLayoutCoordinate(writer, value.NoteData); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps the value-axis list as valAx through WriteValueAxisItemList, the same list writer
    /// WritePlotArea uses for its ValueAxes.
    /// </summary>
    private static void WriteValueAxisChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelList value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Models != null) { writer.WritePropertyName("valAx"); WriteValueAxisItemList(writer, value.Models); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the keys specific to a category axis: auto, lblAlgn, lblOffset, tickLblSkip,
    /// tickMarkSkip, noMultiLvlLbl and extLst. WriteCategoryAxisFull starts with the same seven
    /// keys from the same member names.
    /// </summary>
    private static void WriteCategoryAxisProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisShapeData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Frame != null) { writer.WritePropertyName("auto"); WriteValAttribute(writer, value.Frame); }
      // Each key is bound to its own value-holder writer: WriteValueHolderString for lblAlgn and
      // WriteValueHolderSt for lblOffset. The two skip keys share WriteValueHolderSl.
      if (value.Fill != null) { writer.WritePropertyName("lblAlgn"); WriteValueHolderString(writer, value.Fill); }
      if (value.Layout != null) { writer.WritePropertyName("lblOffset"); WriteValueHolderSt(writer, value.Layout); }
      if (value.Position != null) { writer.WritePropertyName("tickLblSkip"); WriteValueHolderSl(writer, value.Position); }
      if (value.Alignment != null) { writer.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(writer, value.Alignment); }
      if (value.Border != null) { writer.WritePropertyName("noMultiLvlLbl"); WriteValAttribute(writer, value.Border); }
      if (value.Format != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Format); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Flat form of a category axis. It writes the seven category keys first, then the fourteen
    /// common axis keys, then crosses and crossesAt. A full model with only Frame and Anchor set
    /// gives {"auto": ..., "crossAx": ...}.
    /// </summary>
    private static void WriteCategoryAxisFull(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Frame != null) { writer.WritePropertyName("auto"); WriteValAttribute(writer, value.Frame); }
      if (value.Fill != null) { writer.WritePropertyName("lblAlgn"); WriteValueHolderString(writer, value.Fill); }
      if (value.Layout != null) { writer.WritePropertyName("lblOffset"); WriteValueHolderSt(writer, value.Layout); }
      if (value.Position != null) { writer.WritePropertyName("tickLblSkip"); WriteValueHolderSl(writer, value.Position); }
      if (value.Alignment != null) { writer.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(writer, value.Alignment); }
      if (value.Border != null) { writer.WritePropertyName("noMultiLvlLbl"); WriteValAttribute(writer, value.Border); }
      if (value.Format != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Format); }
      // The common keys come from members whose names do not match the keys. Labels feeds axId,
      // Text feeds scaling and Anchor feeds crossAx, so edits must follow this list, not the
      // member names.
      if (value.Labels != null) { writer.WritePropertyName("axId"); WritePointCount(writer, value.Labels); }
      if (value.Text != null) { writer.WritePropertyName("scaling"); WriteScalingOptions(writer, value.Text); }
      if (value.Outline != null) { writer.WritePropertyName("delete"); WriteValAttribute(writer, value.Outline); }
      if (value.Marker != null) { writer.WritePropertyName("axPos"); WriteAxisPosValue(writer, value.Marker); }
      if (value.Legend != null) { writer.WritePropertyName("majorGridlines"); WriteLeaderLines(writer, value.Legend); }
      if (value.Title != null) { writer.WritePropertyName("minorGridlines"); WriteLeaderLines(writer, value.Title); }
      if (value.Style != null) { writer.WritePropertyName("title"); WriteChartTitle(writer, value.Style); }
      if (value.Gridlines != null) { writer.WritePropertyName("numFmt"); WriteNumberFormat(writer, value.Gridlines); }
      if (value.Ticks != null) { writer.WritePropertyName("majorTickMark"); WriteTickMarkValue(writer, value.Ticks); }
      if (value.NumberFormat != null) { writer.WritePropertyName("minorTickMark"); WriteTickMarkValue(writer, value.NumberFormat); }
      if (value.Orientation != null) { writer.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(writer, value.Orientation); }
      if (value.Transform != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.Transform); }
      if (value.Effects != null) { writer.WritePropertyName("txPr"); WriteDrawingTextBody(writer, value.Effects); }
      if (value.Anchor != null) { writer.WritePropertyName("crossAx"); WritePointCount(writer, value.Anchor); }
      if (value.Palette != null) { writer.WritePropertyName("crosses"); WriteCrossesValue(writer, value.Palette); }
      if (value.Scheme != null) { writer.WritePropertyName("crossesAt"); WriteLayoutCoordinate(writer, value.Scheme); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps the category-axis list as catAx through WriteCategoryAxisItemList, the writer
    /// WritePlotArea also uses for CategoryAxes.
    /// </summary>
    private static void WriteCategoryAxisChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxes value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Entries != null) { writer.WritePropertyName("catAx"); WriteCategoryAxisItemList(writer, value.Entries); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the keys specific to a date axis: auto, lblOffset, baseTimeUnit, majorUnit,
    /// majorTimeUnit, minorUnit, minorTimeUnit and extLst. Each numeric unit is followed directly
    /// by its time unit in the output.
    /// </summary>
    private static void WriteDateAxisProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisShapeData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Frame != null) { writer.WritePropertyName("auto"); WriteValAttribute(writer, value.Frame); }
      if (value.Layout != null) { writer.WritePropertyName("lblOffset"); WriteValueHolderSt(writer, value.Layout); }
      // The three time-unit keys use WriteValueHolderText. The numeric majorUnit and minorUnit use
      // WriteDisplayUnitValue, the same writer the value axis uses for those key names.
      if (value.Position != null) { writer.WritePropertyName("baseTimeUnit"); WriteValueHolderText(writer, value.Position); }
      if (value.Alignment != null) { writer.WritePropertyName("majorUnit"); WriteDisplayUnitValue(writer, value.Alignment); }
      if (value.Border != null) { writer.WritePropertyName("majorTimeUnit"); WriteValueHolderText(writer, value.Border); }
      if (value.Format != null) { writer.WritePropertyName("minorUnit"); WriteDisplayUnitValue(writer, value.Format); }
      if (value.Fill != null) { writer.WritePropertyName("minorTimeUnit"); WriteValueHolderText(writer, value.Fill); }
      if (value.Outline != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Outline); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Flat form of a date axis. It writes the eight date keys, then the fourteen common axis keys,
    /// then crosses and crossesAt, giving at most 24 keys.
    /// </summary>
    private static void WriteDateAxisFull(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Frame != null) { writer.WritePropertyName("auto"); WriteValAttribute(writer, value.Frame); }
      if (value.Layout != null) { writer.WritePropertyName("lblOffset"); WriteValueHolderSt(writer, value.Layout); }
      if (value.Position != null) { writer.WritePropertyName("baseTimeUnit"); WriteValueHolderText(writer, value.Position); }
      if (value.Alignment != null) { writer.WritePropertyName("majorUnit"); WriteDisplayUnitValue(writer, value.Alignment); }
      if (value.Border != null) { writer.WritePropertyName("majorTimeUnit"); WriteValueHolderText(writer, value.Border); }
      if (value.Format != null) { writer.WritePropertyName("minorUnit"); WriteDisplayUnitValue(writer, value.Format); }
      if (value.Fill != null) { writer.WritePropertyName("minorTimeUnit"); WriteValueHolderText(writer, value.Fill); }
      if (value.Outline != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Outline); }
      // In DateAxisModel the common keys map differently from the category model. Marker feeds
      // delete, Legend feeds axPos, Anchor feeds txPr and Tick feeds crossAx, so member names do
      // not carry across axis models.
      if (value.Labels != null) { writer.WritePropertyName("axId"); WritePointCount(writer, value.Labels); }
      if (value.Text != null) { writer.WritePropertyName("scaling"); WriteScalingOptions(writer, value.Text); }
      if (value.Marker != null) { writer.WritePropertyName("delete"); WriteValAttribute(writer, value.Marker); }
      if (value.Legend != null) { writer.WritePropertyName("axPos"); WriteAxisPosValue(writer, value.Legend); }
      if (value.Title != null) { writer.WritePropertyName("majorGridlines"); WriteLeaderLines(writer, value.Title); }
      if (value.Style != null) { writer.WritePropertyName("minorGridlines"); WriteLeaderLines(writer, value.Style); }
      if (value.Gridlines != null) { writer.WritePropertyName("title"); WriteChartTitle(writer, value.Gridlines); }
      if (value.Ticks != null) { writer.WritePropertyName("numFmt"); WriteNumberFormat(writer, value.Ticks); }
      if (value.NumberFormat != null) { writer.WritePropertyName("majorTickMark"); WriteTickMarkValue(writer, value.NumberFormat); }
      if (value.Orientation != null) { writer.WritePropertyName("minorTickMark"); WriteTickMarkValue(writer, value.Orientation); }
      if (value.Transform != null) { writer.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(writer, value.Transform); }
      if (value.Effects != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.Effects); }
      if (value.Anchor != null) { writer.WritePropertyName("txPr"); WriteDrawingTextBody(writer, value.Anchor); }
      if (value.Tick != null) { writer.WritePropertyName("crossAx"); WritePointCount(writer, value.Tick); }
      if (value.Palette != null) { writer.WritePropertyName("crosses"); WriteCrossesValue(writer, value.Palette); }
      if (value.Scheme != null) { writer.WritePropertyName("crossesAt"); WriteLayoutCoordinate(writer, value.Scheme); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps the date-axis list as dateAx through WriteDateAxisItemList, matching the dateAx key of
    /// WritePlotArea.
    /// </summary>
    private static void WriteDateAxisChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DateAxes value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Entries != null) { writer.WritePropertyName("dateAx"); WriteDateAxisItemList(writer, value.Entries); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes only three keys for a series axis: tickLblSkip, tickMarkSkip and extLst.
    /// WriteSeriesAxisFull begins with the same three.
    /// </summary>
    private static void WriteSeriesAxisProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisShapeData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // The members named MajorGridlines and MinorGridlines feed the two skip counts through
      // WriteValueHolderSl. In the full model, the gridline keys come from Legend and Title
      // instead.
      if (value.MajorGridlines != null) { writer.WritePropertyName("tickLblSkip"); WriteValueHolderSl(writer, value.MajorGridlines); }
      if (value.MinorGridlines != null) { writer.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(writer, value.MinorGridlines); }
      if (value.Format != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Format); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Flat form of a series axis. It writes the three series-axis keys, then the fourteen common
    /// axis keys, then crosses and crossesAt.
    /// </summary>
    private static void WriteSeriesAxisFull(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.MajorGridlines != null) { writer.WritePropertyName("tickLblSkip"); WriteValueHolderSl(writer, value.MajorGridlines); }
      if (value.MinorGridlines != null) { writer.WritePropertyName("tickMarkSkip"); WriteValueHolderSl(writer, value.MinorGridlines); }
      if (value.Format != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Format); }
      if (value.Labels != null) { writer.WritePropertyName("axId"); WritePointCount(writer, value.Labels); }
      if (value.Text != null) { writer.WritePropertyName("scaling"); WriteScalingOptions(writer, value.Text); }
      if (value.Outline != null) { writer.WritePropertyName("delete"); WriteValAttribute(writer, value.Outline); }
      if (value.Marker != null) { writer.WritePropertyName("axPos"); WriteAxisPosValue(writer, value.Marker); }
      // Legend and Title feed majorGridlines and minorGridlines through WriteLeaderLines,
      // following the same member mapping as WriteCategoryAxisFull.
      if (value.Legend != null) { writer.WritePropertyName("majorGridlines"); WriteLeaderLines(writer, value.Legend); }
      if (value.Title != null) { writer.WritePropertyName("minorGridlines"); WriteLeaderLines(writer, value.Title); }
      if (value.Style != null) { writer.WritePropertyName("title"); WriteChartTitle(writer, value.Style); }
      if (value.Gridlines != null) { writer.WritePropertyName("numFmt"); WriteNumberFormat(writer, value.Gridlines); }
      if (value.Ticks != null) { writer.WritePropertyName("majorTickMark"); WriteTickMarkValue(writer, value.Ticks); }
      if (value.NumberFormat != null) { writer.WritePropertyName("minorTickMark"); WriteTickMarkValue(writer, value.NumberFormat); }
      if (value.Orientation != null) { writer.WritePropertyName("tickLblPos"); WriteTickLabelPosValue(writer, value.Orientation); }
      if (value.Transform != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.Transform); }
      if (value.Effects != null) { writer.WritePropertyName("txPr"); WriteDrawingTextBody(writer, value.Effects); }
      if (value.Anchor != null) { writer.WritePropertyName("crossAx"); WritePointCount(writer, value.Anchor); }
      if (value.Palette != null) { writer.WritePropertyName("crosses"); WriteCrossesValue(writer, value.Palette); }
      if (value.Scheme != null) { writer.WritePropertyName("crossesAt"); WriteLayoutCoordinate(writer, value.Scheme); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps the series-axis list as serAx through WriteSeriesAxisItemList, the writer
    /// WritePlotArea uses for SeriesAxes.
    /// </summary>
    private static void WriteSeriesAxisChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxes value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Entries != null) { writer.WritePropertyName("serAx"); WriteSeriesAxisItemList(writer, value.Entries); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a plot area with up to 25 keys in this fixed order: layout, spPr, extLst, sixteen
    /// chart-group keys, four axis lists, and then n_ and c_. A plot area holding a bar group and a
    /// line group with one value axis and one category axis gives lineChart, barChart, valAx and
    /// catAx in that order, whatever order the model sets them in.
    /// </summary>
    private static void WritePlotArea(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaModel2 value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // layout uses WritePlotAreaLayout here, a writer specific to the plot area.
      if (value.PlotLayout != null) { writer.WritePropertyName("layout"); WritePlotAreaLayout(writer, value.PlotLayout); }
      if (value.PlotFrame != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.PlotFrame); }
      if (value.PlotCaption != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.PlotCaption); }
      // Each chart-group key appears at most once per plot area and has its own body writer.
      // Several of these differ from the writers used by the single-key Choice methods for the
      // same key.
      if (value.AreaChart != null) { writer.WritePropertyName("areaChart"); WriteChartFormatPart(writer, value.AreaChart); }
      if (value.Area3DChart != null) { writer.WritePropertyName("area3DChart"); WriteBarChartGroup(writer, value.Area3DChart); }
      if (value.LineChart != null) { writer.WritePropertyName("lineChart"); WriteChartBorder(writer, value.LineChart); }
      if (value.Line3DChart != null) { writer.WritePropertyName("line3DChart"); WriteArea3DChart(writer, value.Line3DChart); }
      if (value.StockChart != null) { writer.WritePropertyName("stockChart"); WriteChartShadow(writer, value.StockChart); }
      if (value.RadarChart != null) { writer.WritePropertyName("radarChart"); WriteRadarChart(writer, value.RadarChart); }
      if (value.ScatterChart != null) { writer.WritePropertyName("scatterChart"); WriteChartGlow(writer, value.ScatterChart); }
      if (value.PieChart != null) { writer.WritePropertyName("pieChart"); WriteChartReflection(writer, value.PieChart); }
      if (value.Pie3DChart != null) { writer.WritePropertyName("pie3DChart"); WriteExtensionPieChart(writer, value.Pie3DChart); }
      if (value.DoughnutChart != null) { writer.WritePropertyName("doughnutChart"); WriteChartSoftEdge(writer, value.DoughnutChart); }
      if (value.BarChart != null) { writer.WritePropertyName("barChart"); WriteChartScene(writer, value.BarChart); }
      if (value.Bar3DChart != null) { writer.WritePropertyName("bar3DChart"); WriteBar3DChart(writer, value.Bar3DChart); }
      if (value.OfPieChart != null) { writer.WritePropertyName("ofPieChart"); WriteChartShape3D(writer, value.OfPieChart); }
      if (value.SurfaceChart != null) { writer.WritePropertyName("surfaceChart"); WriteSurfaceChartGroup(writer, value.SurfaceChart); }
      if (value.Surface3DChart != null) { writer.WritePropertyName("surface3DChart"); WriteSurfaceAxisGroup(writer, value.Surface3DChart); }
      if (value.BubbleChart != null) { writer.WritePropertyName("bubbleChart"); WriteChartBevel(writer, value.BubbleChart); }
      // The axes are written as four separate lists, one per axis kind. Several axes of one kind
      // sit inside a single list value, not under repeated keys.
      if (value.ValueAxes != null) { writer.WritePropertyName("valAx"); WriteValueAxisItemList(writer, value.ValueAxes); }
      if (value.CategoryAxes != null) { writer.WritePropertyName("catAx"); WriteCategoryAxisItemList(writer, value.CategoryAxes); }
      if (value.DateAxes != null) { writer.WritePropertyName("dateAx"); WriteDateAxisItemList(writer, value.DateAxes); }
      if (value.SeriesAxes != null) { writer.WritePropertyName("serAx"); WriteSeriesAxisItemList(writer, value.SeriesAxes); }
      // The name is the only value in this file written directly rather than through a helper. It
      // is passed through ConvertBack of the string converter parameterized with XmlEntityEscaper,
      // and the result is written as a JSON string.
      if (value.Name != null) { writer.WritePropertyName("n_"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name)); }
      // c_ holds the Series member as a list produced by WritePlotAreaList. It is the last key of
      // the object.
      if (value.Series != null) { writer.WritePropertyName("c_"); WritePlotAreaList(writer, value.Series); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes an axId list from ChartLegendModel.Entries through WriteChartLegendItemList, followed
    /// by an optional extLst. Entries is written as a single list value under one key.
    /// </summary>
    private static void WriteAxisIdAndExtList(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLegendModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.Entries != null) { writer.WritePropertyName("axId"); WriteChartLegendItemList(writer, value.Entries); }
      if (value.Text != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Text); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the per-point keys idx, invertIfNegative, marker, bubble3D, explosion, spPr and
    /// extLst from a ChartBackdropModel. idx and explosion both go through WritePointCount.
    /// invertIfNegative and bubble3D both go through WriteValAttribute.
    /// </summary>
    private static void WriteBubbleSeriesData(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.FloorData != null) { writer.WritePropertyName("idx"); WritePointCount(writer, value.FloorData); }
      if (value.FloorFrame != null) { writer.WritePropertyName("invertIfNegative"); WriteValAttribute(writer, value.FloorFrame); }
      if (value.FloorShape != null) { writer.WritePropertyName("marker"); WriteMarker(writer, value.FloorShape); }
      if (value.WallFrame != null) { writer.WritePropertyName("bubble3D"); WriteValAttribute(writer, value.WallFrame); }
      if (value.WallData != null) { writer.WritePropertyName("explosion"); WritePointCount(writer, value.WallData); }
      if (value.WallRegion != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.WallRegion); }
      if (value.WallText != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.WallText); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a trendline from a ChartModel3 with up to twelve keys, from name through extLst. The
    /// member names match none of the keys, so the mapping is carried only by these statements.
    /// </summary>
    private static void WriteTrendline(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3 value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.ShapeFormat != null) { writer.WritePropertyName("name"); WriteDrawingStringValue(writer, value.ShapeFormat); }
      if (value.FontFormat != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.FontFormat); }
      // trendlineType, order and period use three different writers: WriteValueElement,
      // WriteBubbleScale and WriteFirstSliceAngle.
      if (value.AxisGroup != null) { writer.WritePropertyName("trendlineType"); WriteValueElement(writer, value.AxisGroup); }
      if (value.LegendGroup != null) { writer.WritePropertyName("order"); WriteBubbleScale(writer, value.LegendGroup); }
      if (value.TitleGroup != null) { writer.WritePropertyName("period"); WriteFirstSliceAngle(writer, value.TitleGroup); }
      // forward, backward and intercept all use WriteLayoutCoordinate, so a trendline with
      // LabelSet and TrendlineSet set gives {"forward": ..., "intercept": ...} with matching value
      // shapes.
      if (value.LabelSet != null) { writer.WritePropertyName("forward"); WriteLayoutCoordinate(writer, value.LabelSet); }
      if (value.ErrorBarSet != null) { writer.WritePropertyName("backward"); WriteLayoutCoordinate(writer, value.ErrorBarSet); }
      if (value.TrendlineSet != null) { writer.WritePropertyName("intercept"); WriteLayoutCoordinate(writer, value.TrendlineSet); }
      // dispRSqr and dispEq are single flags written through WriteValAttribute, from BorderFormat
      // and OutlineFormat respectively.
      if (value.BorderFormat != null) { writer.WritePropertyName("dispRSqr"); WriteValAttribute(writer, value.BorderFormat); }
      if (value.OutlineFormat != null) { writer.WritePropertyName("dispEq"); WriteValAttribute(writer, value.OutlineFormat); }
      // trendlineLbl is a nested object written by WriteLabelShape from the PlotArea member.
      if (value.PlotArea != null) { writer.WritePropertyName("trendlineLbl"); WriteLabelShape(writer, value.PlotArea); }
      if (value.Layout != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.Layout); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes an error-bar object from a SeriesModel with up to nine keys: errDir, errBarType,
    /// errValType, noEndCap, plus, minus, val, spPr and extLst.
    /// </summary>
    private static void WriteErrorBars(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // The three leading keys each use a distinct writer: WriteCheckedValue for errDir,
      // WriteVisibleValue for errBarType and WriteEnabledValue for errValType.
      if (value.SeriesData != null) { writer.WritePropertyName("errDir"); WriteCheckedValue(writer, value.SeriesData); }
      if (value.MarkerData != null) { writer.WritePropertyName("errBarType"); WriteVisibleValue(writer, value.MarkerData); }
      if (value.LineData != null) { writer.WritePropertyName("errValType"); WriteEnabledValue(writer, value.LineData); }
      if (value.ValueFormat != null) { writer.WritePropertyName("noEndCap"); WriteValAttribute(writer, value.ValueFormat); }
      // plus takes MinRange and minus takes MaxRange, both through WriteNumericSource. The pairing
      // is fixed by these two statements, not by the member names.
      if (value.MinRange != null) { writer.WritePropertyName("plus"); WriteNumericSource(writer, value.MinRange); }
      if (value.MaxRange != null) { writer.WritePropertyName("minus"); WriteNumericSource(writer, value.MaxRange); }
      // val uses WriteLayoutCoordinate, the same single-number shape used for crossesAt.
      if (value.FillData != null) { writer.WritePropertyName("val"); WriteLayoutCoordinate(writer, value.FillData); }
      if (value.FontFormat != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.FontFormat); }
      if (value.LayoutData != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.LayoutData); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the seven series keys dPt, dLbls, trendline, errBars, cat, val and extLst.
    /// WriteSeriesWithHeader starts with the same seven, from the same members and with the same
    /// writers.
    /// </summary>
    private static void WriteChartSeriesElements(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartGroupData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      // dPt and trendline are written as lists, through WriteSurfaceSeriesItemList and
      // WriteRadarSeriesItemList. errBars goes through WriteChartLayout as a single value.
      if (value.SeriesItems != null) { writer.WritePropertyName("dPt"); WriteSurfaceSeriesItemList(writer, value.SeriesItems); }
      if (value.SeriesStyle != null) { writer.WritePropertyName("dLbls"); WriteDataLabels(writer, value.SeriesStyle); }
      if (value.PointItems != null) { writer.WritePropertyName("trendline"); WriteRadarSeriesItemList(writer, value.PointItems); }
      if (value.Options != null) { writer.WritePropertyName("errBars"); WriteChartLayout(writer, value.Options); }
      if (value.ColorScheme != null) { writer.WritePropertyName("cat"); WriteCategorySource(writer, value.ColorScheme); }
      if (value.ValueRange != null) { writer.WritePropertyName("val"); WriteNumericSource(writer, value.ValueRange); }
      if (value.ChartLayout != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.ChartLayout); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the series header keys idx, order, tx and spPr from a ChartAxisData. idx and order
    /// share WritePointCount, so both have the same value shape.
    /// </summary>
    private static void WriteSeriesHeader(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAxisData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.PrimaryAxis != null) { writer.WritePropertyName("idx"); WritePointCount(writer, value.PrimaryAxis); }
      if (value.SecondaryAxis != null) { writer.WritePropertyName("order"); WritePointCount(writer, value.SecondaryAxis); }
      if (value.AxisStyle != null) { writer.WritePropertyName("tx"); WriteSeriesText(writer, value.AxisStyle); }
      if (value.TextFormat != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.TextFormat); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Flat form of a series. The seven keys of WriteChartSeriesElements come first and the four
    /// header keys of WriteSeriesHeader come after them. A model with only ValueRange and
    /// PrimaryAxis set gives {"val": ..., "idx": ...}, with idx after val.
    /// </summary>
    private static void WriteSeriesWithHeader(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.SeriesItems != null) { writer.WritePropertyName("dPt"); WriteSurfaceSeriesItemList(writer, value.SeriesItems); }
      if (value.SeriesStyle != null) { writer.WritePropertyName("dLbls"); WriteDataLabels(writer, value.SeriesStyle); }
      if (value.PointItems != null) { writer.WritePropertyName("trendline"); WriteRadarSeriesItemList(writer, value.PointItems); }
      if (value.Options != null) { writer.WritePropertyName("errBars"); WriteChartLayout(writer, value.Options); }
      if (value.ColorScheme != null) { writer.WritePropertyName("cat"); WriteCategorySource(writer, value.ColorScheme); }
      if (value.ValueRange != null) { writer.WritePropertyName("val"); WriteNumericSource(writer, value.ValueRange); }
      if (value.ChartLayout != null) { writer.WritePropertyName("extLst"); WriteExtensionList(writer, value.ChartLayout); }
      if (value.PrimaryAxis != null) { writer.WritePropertyName("idx"); WritePointCount(writer, value.PrimaryAxis); }
      if (value.SecondaryAxis != null) { writer.WritePropertyName("order"); WritePointCount(writer, value.SecondaryAxis); }
      if (value.AxisStyle != null) { writer.WritePropertyName("tx"); WriteSeriesText(writer, value.AxisStyle); }
      if (value.TextFormat != null) { writer.WritePropertyName("spPr"); WriteShapeProperties(writer, value.TextFormat); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a chart group from a ChartLinkData with the keys grouping, varyColors, ser, dLbls and
    /// dropLines. The series go under a single ser key as a list built by WriteDataLabelItemList.
    /// </summary>
    private static void WriteChartGroup(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLinkData value)
    {
      if (value == null) { writer.WriteNull(); return; };
      writer.WriteStartObject();
      if (value.ChartName != null) { writer.WritePropertyName("grouping"); WriteGrouping(writer, value.ChartName); }
      if (value.LinkFormat != null) { writer.WritePropertyName("varyColors"); WriteValAttribute(writer, value.LinkFormat); }
      if (value.LinkedItems != null) { writer.WritePropertyName("ser"); WriteDataLabelItemList(writer, value.LinkedItems); }
      if (value.LinkStyle != null) { writer.WritePropertyName("dLbls"); WriteDataLabels(writer, value.LinkStyle); }
      // dropLines uses WriteLeaderLines, the same writer as the axis gridline keys.
      if (value.LinkTrend != null) { writer.WritePropertyName("dropLines"); WriteLeaderLines(writer, value.LinkTrend); }
      writer.WriteEndObject();
    }
  }
}
