/*
 * Serializes chart model objects into JSON with Newtonsoft's JsonWriter, one static writer per
 * model type, each naming its keys after chart XML elements such as ser, axId, scaling or
 * pageMargins. Every writer follows one pattern: a null model becomes a JSON null; otherwise an
 * object is opened, each non-null member is written under a fixed key by delegating to the writer
 * for that member's type, and the object is closed. Writers call one another recursively, so a
 * group writer such as WriteBubbleChartGroup produces a nested tree through the list, label and
 * shape-property writers. String leaves pass through the XmlEntityEscaper value converter's
 * ConvertBack before being written. No state is shared between calls; each writer simply leaves
 * the JsonWriter just after one complete value, so the caller can write its next property.
 */
#nullable enable
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Chart;

namespace GrapeCity.Documents.Excel.AutoIo
{
internal partial class ChartJsonWriter
{
/// <summary>
/// Writes a one-key object whose secondPiePt content comes from WriteChartLegendItemList. When
/// Items is null the result is an empty object {}, which differs from the JSON null written when
/// the whole model is null.
/// </summary>
private static void WriteSecondPieData(JsonWriter writer,ValueList value) {
// A null model is written as a JSON null rather than skipped, because the caller has already
// written a property name and the JsonWriter expects a value after it. Every call site in this
// file checks for null before calling, so this branch runs only when a caller passes null
// directly.
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Items!=null){writer.WritePropertyName("secondPiePt");WriteChartLegendItemList(writer,value.Items);}
writer.WriteEndObject(); }
/// <summary>
/// Wraps Border as {"val": ...} through the nullable chart value writer. The key comes from the
/// string literal, not the member name, so the JSON shows val whichever model field supplies it.
/// </summary>
private static void WriteValueHolder(JsonWriter writer,ChartBorderHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Border!=null){writer.WritePropertyName("val");WriteNullableChartValue(writer,value.Border);}
writer.WriteEndObject(); }
/// <summary>
/// Writes a category and value pair: Title goes under cat, DataRange under val and Legend under
/// extLst. Keys appear in this order whenever present; for example, a model with only DataRange set
/// yields {"val": ...}.
/// </summary>
private static void WriteCategoryValueSeries(JsonWriter writer,ChartCoreSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Title!=null){writer.WritePropertyName("cat");WriteCategorySource(writer,value.Title);}
if(value.DataRange!=null){writer.WritePropertyName("val");WriteNumericSource(writer,value.DataRange);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// Emits the same cat, val and extLst keys as WriteCategoryValueSeries, then idx and order, series
/// text under tx and shape properties under spPr.
/// </summary>
private static void WriteSeriesEntry(JsonWriter writer,ChartDetailSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Title!=null){writer.WritePropertyName("cat");WriteCategorySource(writer,value.Title);}
if(value.DataRange!=null){writer.WritePropertyName("val");WriteNumericSource(writer,value.DataRange);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
// PrimarySeries and SecondarySeries both go through WritePointCount, so idx and order always have
// the same JSON shape.
if(value.PrimarySeries!=null){writer.WritePropertyName("idx");WritePointCount(writer,value.PrimarySeries);}
if(value.SecondarySeries!=null){writer.WritePropertyName("order");WritePointCount(writer,value.SecondarySeries);}
if(value.Marker!=null){writer.WritePropertyName("tx");WriteSeriesText(writer,value.Marker);}
if(value.TextStyle!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.TextStyle);}
writer.WriteEndObject(); }
/// <summary>
/// Writes wireframe, ser and bandFmts in that order. The ser list comes from WriteChartMarkerList,
/// and bandFmts comes from WriteBandFormatList, which is defined in this file.
/// </summary>
private static void WriteSurfaceBandGroup(JsonWriter writer,ChartSeriesGroup value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.ShapeProperties!=null){writer.WritePropertyName("wireframe");WriteValAttribute(writer,value.ShapeProperties);}
if(value.Items!=null){writer.WritePropertyName("ser");WriteChartMarkerList(writer,value.Items);}
if(value.Labels!=null){writer.WritePropertyName("bandFmts");WriteBandFormatList(writer,value.Labels);}
writer.WriteEndObject(); }
/// <summary>
/// Writes axId and extLst first, then the same three keys as WriteSurfaceBandGroup in the same
/// order. WriteSurfaceAxisGroup emits this identical key sequence from a ChartSeriesOptions2 model.
/// </summary>
private static void WriteSurfaceChartGroup(JsonWriter writer,ChartSeriesSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
// axId reuses WriteChartLegendItemList, the same list writer that WriteSecondPieData uses for
// secondPiePt.
if(value.Values!=null){writer.WritePropertyName("axId");WriteChartLegendItemList(writer,value.Values);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
if(value.ShapeProperties!=null){writer.WritePropertyName("wireframe");WriteValAttribute(writer,value.ShapeProperties);}
if(value.Items!=null){writer.WritePropertyName("ser");WriteChartMarkerList(writer,value.Items);}
if(value.Labels!=null){writer.WritePropertyName("bandFmts");WriteBandFormatList(writer,value.Labels);}
writer.WriteEndObject(); }
/// <summary>
/// Writes idx through WritePointCount and spPr through WriteShapeProperties. An empty object
/// results when both members are null.
/// </summary>
private static void WriteSurfaceBandFormatEntry(JsonWriter writer,ChartLabelItem value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Series!=null){writer.WritePropertyName("idx");WritePointCount(writer,value.Series);}
if(value.TextStyle!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.TextStyle);}
writer.WriteEndObject(); }
/// <summary>
/// Nests the collection's Items under a single bandFmt key through WriteChartErrorBarList. When
/// called from the surface writers, the output is {"bandFmts": {"bandFmt": ...}}.
/// </summary>
private static void WriteBandFormatList(JsonWriter writer,ChartLabelCollection value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Items!=null){writer.WritePropertyName("bandFmt");WriteChartErrorBarList(writer,value.Items);}
writer.WriteEndObject(); }
/// <summary>
/// Same key order and delegate writers as WriteSurfaceChartGroup. Only the model type differs.
/// </summary>
private static void WriteSurfaceAxisGroup(JsonWriter writer,ChartSeriesOptions2 value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Values!=null){writer.WritePropertyName("axId");WriteChartLegendItemList(writer,value.Values);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
if(value.ShapeProperties!=null){writer.WritePropertyName("wireframe");WriteValAttribute(writer,value.ShapeProperties);}
if(value.Items!=null){writer.WritePropertyName("ser");WriteChartMarkerList(writer,value.Items);}
if(value.Labels!=null){writer.WritePropertyName("bandFmts");WriteBandFormatList(writer,value.Labels);}
writer.WriteEndObject(); }
/// <summary>
/// Writes up to ten series keys in a fixed order, from invertIfNegative through extLst.
/// WriteScatterDataPoint emits these same ten keys and then appends idx, order, tx and spPr.
/// </summary>
private static void WriteBarDataPoint(JsonWriter writer,ChartFullSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.ShapeProperties!=null){writer.WritePropertyName("invertIfNegative");WriteValAttribute(writer,value.ShapeProperties);}
if(value.SeriesItems!=null){writer.WritePropertyName("dPt");WriteSurfaceSeriesItemList(writer,value.SeriesItems);}
if(value.DataLabels!=null){writer.WritePropertyName("dLbls");WriteDataLabels(writer,value.DataLabels);}
// PointData is written under trendline through WriteRadarSeriesItemList, and Trendline is written
// under errBars through WriteChartLayout. The key strings, not the member names, decide where each
// value lands in the JSON.
if(value.PointData!=null){writer.WritePropertyName("trendline");WriteRadarSeriesItemList(writer,value.PointData);}
if(value.Trendline!=null){writer.WritePropertyName("errBars");WriteChartLayout(writer,value.Trendline);}
// xVal uses the category-source writer. yVal and bubbleSize both use the numeric-source writer, so
// those two keys share one JSON shape.
if(value.Title!=null){writer.WritePropertyName("xVal");WriteCategorySource(writer,value.Title);}
if(value.CategoryRange!=null){writer.WritePropertyName("yVal");WriteNumericSource(writer,value.CategoryRange);}
if(value.ValueRange!=null){writer.WritePropertyName("bubbleSize");WriteNumericSource(writer,value.ValueRange);}
if(value.Outline!=null){writer.WritePropertyName("bubble3D");WriteValAttribute(writer,value.Outline);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// Writes the same first ten keys as WriteBarDataPoint, then idx, order, tx and spPr as in
/// WriteSeriesEntry. A model with only Marker and Outline set yields {"bubble3D": ..., "tx": ...},
/// because the order follows these statements and not how the members are declared.
/// </summary>
private static void WriteScatterDataPoint(JsonWriter writer,ChartDetailedSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.ShapeProperties!=null){writer.WritePropertyName("invertIfNegative");WriteValAttribute(writer,value.ShapeProperties);}
if(value.SeriesItems!=null){writer.WritePropertyName("dPt");WriteSurfaceSeriesItemList(writer,value.SeriesItems);}
if(value.DataLabels!=null){writer.WritePropertyName("dLbls");WriteDataLabels(writer,value.DataLabels);}
if(value.PointData!=null){writer.WritePropertyName("trendline");WriteRadarSeriesItemList(writer,value.PointData);}
if(value.Trendline!=null){writer.WritePropertyName("errBars");WriteChartLayout(writer,value.Trendline);}
if(value.Title!=null){writer.WritePropertyName("xVal");WriteCategorySource(writer,value.Title);}
if(value.CategoryRange!=null){writer.WritePropertyName("yVal");WriteNumericSource(writer,value.CategoryRange);}
if(value.ValueRange!=null){writer.WritePropertyName("bubbleSize");WriteNumericSource(writer,value.ValueRange);}
if(value.Outline!=null){writer.WritePropertyName("bubble3D");WriteValAttribute(writer,value.Outline);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
if(value.PrimarySeries!=null){writer.WritePropertyName("idx");WritePointCount(writer,value.PrimarySeries);}
if(value.SecondarySeries!=null){writer.WritePropertyName("order");WritePointCount(writer,value.SecondarySeries);}
if(value.Marker!=null){writer.WritePropertyName("tx");WriteSeriesText(writer,value.Marker);}
if(value.TextStyle!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.TextStyle);}
writer.WriteEndObject(); }
/// <summary>
/// Writes a bubble chart group with varyColors, the ser list through WriteChartDataTableList,
/// dLbls, bubble3D, bubbleScale, showNegBubbles, sizeRepresents, axId and extLst. The three
/// flag-style keys, varyColors, bubble3D and showNegBubbles, all go through WriteValAttribute.
/// </summary>
private static void WriteBubbleChartGroup(JsonWriter writer,ChartExtendedSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.ShapeProperties!=null){writer.WritePropertyName("varyColors");WriteValAttribute(writer,value.ShapeProperties);}
if(value.DetailedItems!=null){writer.WritePropertyName("ser");WriteChartDataTableList(writer,value.DetailedItems);}
if(value.DataLabels!=null){writer.WritePropertyName("dLbls");WriteDataLabels(writer,value.DataLabels);}
if(value.Outline!=null){writer.WritePropertyName("bubble3D");WriteValAttribute(writer,value.Outline);}
// bubbleScale and sizeRepresents each use a one-key wrapper that is defined directly below this
// method.
if(value.Axis!=null){writer.WritePropertyName("bubbleScale");WriteBubbleScaleValue(writer,value.Axis);}
if(value.LineShape!=null){writer.WritePropertyName("showNegBubbles");WriteValAttribute(writer,value.LineShape);}
if(value.Caption!=null){writer.WritePropertyName("sizeRepresents");WriteSizeRepresentsValue(writer,value.Caption);}
if(value.Values!=null){writer.WritePropertyName("axId");WriteChartLegendItemList(writer,value.Values);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// Wraps Format as {"val": ...} using the nullable chart value writer, and gives {} when Format is
/// null.
/// </summary>
private static void WriteBubbleScaleValue(JsonWriter writer,ChartAxisHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Format!=null){writer.WritePropertyName("val");WriteNullableChartValue(writer,value.Format);}
writer.WriteEndObject(); }
/// <summary>
/// Writes the sizeRepresents value as a plain string under val. When Text is null the result is an
/// empty object.
/// </summary>
private static void WriteSizeRepresentsValue(JsonWriter writer,ChartCaptionHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
// The string is not written raw. It first goes through ConvertBack on the shared XmlEntityEscaper
// converter instance, and every string leaf in this file uses this same call.
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Writes a value axis with up to sixteen keys, from axId through crossesAt. Three pairs share a
/// writer and so share a shape: axId and crossAx use WritePointCount, majorGridlines and
/// minorGridlines use WriteLeaderLines, and majorTickMark and minorTickMark use WriteTickMarkValue.
/// </summary>
private static void WriteValueAxisOptions(JsonWriter writer,ChartStyleSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Series!=null){writer.WritePropertyName("axId");WritePointCount(writer,value.Series);}
if(value.AxisSettings!=null){writer.WritePropertyName("scaling");WriteScalingOptions(writer,value.AxisSettings);}
if(value.ShapeProperties!=null){writer.WritePropertyName("delete");WriteValAttribute(writer,value.ShapeProperties);}
if(value.Trendline!=null){writer.WritePropertyName("axPos");WriteAxisPosValue(writer,value.Trendline);}
if(value.TitleFont!=null){writer.WritePropertyName("majorGridlines");WriteLeaderLines(writer,value.TitleFont);}
if(value.LabelFont!=null){writer.WritePropertyName("minorGridlines");WriteLeaderLines(writer,value.LabelFont);}
if(value.Orientation!=null){writer.WritePropertyName("title");WriteChartTitle(writer,value.Orientation);}
if(value.Gridlines!=null){writer.WritePropertyName("numFmt");WriteNumberFormat(writer,value.Gridlines);}
if(value.Scale!=null){writer.WritePropertyName("majorTickMark");WriteTickMarkValue(writer,value.Scale);}
if(value.Crossing!=null){writer.WritePropertyName("minorTickMark");WriteTickMarkValue(writer,value.Crossing);}
if(value.Format!=null){writer.WritePropertyName("tickLblPos");WriteTickLabelPosValue(writer,value.Format);}
if(value.TextStyle!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.TextStyle);}
if(value.Hyperlink!=null){writer.WritePropertyName("txPr");WriteDrawingTextBody(writer,value.Hyperlink);}
if(value.Marker!=null){writer.WritePropertyName("crossAx");WritePointCount(writer,value.Marker);}
if(value.PlotArea!=null){writer.WritePropertyName("crosses");WriteCrossesValue(writer,value.PlotArea);}
// crossesAt goes through WriteLayoutCoordinate, the same writer WriteScalingOptions uses for max
// and min.
if(value.LegendOptions!=null){writer.WritePropertyName("crossesAt");WriteLayoutCoordinate(writer,value.LegendOptions);}
writer.WriteEndObject(); }
/// <summary>
/// Writes the scaling block as logBase, orientation, max, min and extLst in that order. max and min
/// are coordinate numbers from WriteLayoutCoordinate.
/// </summary>
private static void WriteScalingOptions(JsonWriter writer,ChartShapeStyle value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Fill!=null){writer.WritePropertyName("logBase");WriteLogBaseValue(writer,value.Fill);}
if(value.Border!=null){writer.WritePropertyName("orientation");WriteOrientationValue(writer,value.Border);}
if(value.Color!=null){writer.WritePropertyName("max");WriteLayoutCoordinate(writer,value.Color);}
if(value.Shadow!=null){writer.WritePropertyName("min");WriteLayoutCoordinate(writer,value.Shadow);}
if(value.Offset!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Offset);}
writer.WriteEndObject(); }
/// <summary>
/// logBase wraps a nullable number under val, whereas WriteOrientationValue below writes a
/// converted string under val.
/// </summary>
private static void WriteLogBaseValue(JsonWriter writer,ChartFillHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.FillFormat!=null){writer.WritePropertyName("val");WriteNullableChartNumber(writer,value.FillFormat);}
writer.WriteEndObject(); }
/// <summary>
/// This writer and the next four (axPos, tick mark, tick label position and crosses) each produce
/// {"val": "&lt;string&gt;"}, or {} when their single string member is null.
/// </summary>
private static void WriteOrientationValue(JsonWriter writer,ChartLineStyleHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.LineStyle!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.LineStyle));}
writer.WriteEndObject(); }
/// <summary>
/// Same string-under-val shape as WriteOrientationValue, taken from the Name member.
/// </summary>
private static void WriteAxisPosValue(JsonWriter writer,ChartSeriesNameHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Name!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Name));}
writer.WriteEndObject(); }
private static void WriteTickMarkValue(JsonWriter writer,ChartAxisLabel value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
private static void WriteTickLabelPosValue(JsonWriter writer,ChartFormatCodeHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Code!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Code));}
writer.WriteEndObject(); }
private static void WriteCrossesValue(JsonWriter writer,ChartPlotAreaName value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Name!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Name));}
writer.WriteEndObject(); }
/// <summary>
/// Writes a converted string under val, with the same shape as WriteCrossesValue but from a
/// ChartDisplayText model.
/// </summary>
private static void WriteCrossesTypeValue(JsonWriter writer,ChartDisplayText value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Writes a nullable number under val, the same shape as WriteLogBaseValue.
/// </summary>
private static void WriteDisplayUnitValue(JsonWriter writer,ChartGradientHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Gradient!=null){writer.WritePropertyName("val");WriteNullableChartNumber(writer,value.Gradient);}
writer.WriteEndObject(); }
/// <summary>
/// Writes the dispUnitsLbl and extLst keys. WriteDisplayUnitsGroup below writes these two and then
/// adds custUnit and builtInUnit.
/// </summary>
private static void WriteDisplayUnitsOptions(JsonWriter writer,ChartMarkerGroup value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Marker!=null){writer.WritePropertyName("dispUnitsLbl");WriteDisplayUnitLabel(writer,value.Marker);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// A one-key wrapper whose custUnit value is a coordinate number from WriteLayoutCoordinate.
/// </summary>
private static void WriteCustomUnitHolder(JsonWriter writer,ChartColorHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Color!=null){writer.WritePropertyName("custUnit");WriteLayoutCoordinate(writer,value.Color);}
writer.WriteEndObject(); }
/// <summary>
/// A one-key wrapper whose builtInUnit value is itself an object from WriteBuiltInUnitValue, giving
/// {"builtInUnit": {"val": ...}}.
/// </summary>
private static void WriteBuiltInUnitHolder(JsonWriter writer,ChartFontHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.FontName!=null){writer.WritePropertyName("builtInUnit");WriteBuiltInUnitValue(writer,value.FontName);}
writer.WriteEndObject(); }
/// <summary>
/// Combines the keys of WriteDisplayUnitsOptions, WriteCustomUnitHolder and WriteBuiltInUnitHolder
/// into one object, in that order. If Color and FontName are both non-null, both custUnit and
/// builtInUnit are written; this method does not choose between them.
/// </summary>
private static void WriteDisplayUnitsGroup(JsonWriter writer,ChartMarkerOptions value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Marker!=null){writer.WritePropertyName("dispUnitsLbl");WriteDisplayUnitLabel(writer,value.Marker);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
if(value.Color!=null){writer.WritePropertyName("custUnit");WriteLayoutCoordinate(writer,value.Color);}
if(value.FontName!=null){writer.WritePropertyName("builtInUnit");WriteBuiltInUnitValue(writer,value.FontName);}
writer.WriteEndObject(); }
private static void WriteBuiltInUnitValue(JsonWriter writer,ChartFontNameHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Name!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Name));}
writer.WriteEndObject(); }
/// <summary>
/// Writes a display-units label as layout through WritePlotAreaLayout, tx through
/// WriteChartTextBody, and then spPr and txPr.
/// </summary>
private static void WriteDisplayUnitLabel(JsonWriter writer,ChartMarkerDetails value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.DataTable!=null){writer.WritePropertyName("layout");WritePlotAreaLayout(writer,value.DataTable);}
if(value.TextFormat!=null){writer.WritePropertyName("tx");WriteChartTextBody(writer,value.TextFormat);}
if(value.TextStyle!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.TextStyle);}
if(value.Hyperlink!=null){writer.WritePropertyName("txPr");WriteDrawingTextBody(writer,value.Hyperlink);}
writer.WriteEndObject(); }
/// <summary>
/// WriteValueHolderString and WriteValueHolderText write a converted string under val.
/// WriteValueHolderSt and WriteValueHolderSl write a nullable chart value under val.
/// </summary>
private static void WriteValueHolderString(JsonWriter writer,ChartTitleTextHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
private static void WriteValueHolderSt(JsonWriter writer,ChartOutlineHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Outline!=null){writer.WritePropertyName("val");WriteNullableChartValue(writer,value.Outline);}
writer.WriteEndObject(); }
private static void WriteValueHolderSl(JsonWriter writer,ChartShadowHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Shadow!=null){writer.WritePropertyName("val");WriteNullableChartValue(writer,value.Shadow);}
writer.WriteEndObject(); }
private static void WriteValueHolderText(JsonWriter writer,ChartSubtitleHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Pairs an idx number with an extLst. WriteAxisTextProps uses these same two writers for its first
/// two keys.
/// </summary>
private static void WriteIndexExtension(JsonWriter writer,ChartSeriesLegendPair value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Series!=null){writer.WritePropertyName("idx");WritePointCount(writer,value.Series);}
if(value.Legend!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// Writes only the delete flag through WriteValAttribute.
/// </summary>
private static void WriteDeleteFlag(JsonWriter writer,ChartShapeHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Shape!=null){writer.WritePropertyName("delete");WriteValAttribute(writer,value.Shape);}
writer.WriteEndObject(); }
/// <summary>
/// Writes only txPr through WriteDrawingTextBody.
/// </summary>
private static void WriteTxPrHolder(JsonWriter writer,ChartHyperlinkHolder value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Hyperlink!=null){writer.WritePropertyName("txPr");WriteDrawingTextBody(writer,value.Hyperlink);}
writer.WriteEndObject(); }
/// <summary>
/// Writes idx, extLst, delete and txPr in one object. These are the keys of WriteIndexExtension,
/// WriteDeleteFlag and WriteTxPrHolder combined, in that order.
/// </summary>
private static void WriteAxisTextProps(JsonWriter writer,ChartFormatLink value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.DataFormat!=null){writer.WritePropertyName("idx");WritePointCount(writer,value.DataFormat);}
if(value.Style!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Style);}
if(value.ShapeFormat!=null){writer.WritePropertyName("delete");WriteValAttribute(writer,value.ShapeFormat);}
if(value.FillFormat!=null){writer.WritePropertyName("txPr");WriteDrawingTextBody(writer,value.FillFormat);}
writer.WriteEndObject(); }
/// <summary>
/// Writes a legend as legendPos, legendEntry through WriteChartFormatList, layout, the overlay
/// flag, spPr, txPr and extLst, in that order.
/// </summary>
private static void WriteLegendOptions(JsonWriter writer,ChartSeriesModel value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Title!=null){writer.WritePropertyName("legendPos");WriteLegendPosValue(writer,value.Title);}
if(value.Series!=null){writer.WritePropertyName("legendEntry");WriteChartFormatList(writer,value.Series);}
if(value.Layout!=null){writer.WritePropertyName("layout");WritePlotAreaLayout(writer,value.Layout);}
if(value.Outline!=null){writer.WritePropertyName("overlay");WriteValAttribute(writer,value.Outline);}
if(value.Border!=null){writer.WritePropertyName("spPr");WriteShapeProperties(writer,value.Border);}
if(value.Fill!=null){writer.WritePropertyName("txPr");WriteDrawingTextBody(writer,value.Fill);}
if(value.Text!=null){writer.WritePropertyName("extLst");WriteExtensionList(writer,value.Text);}
writer.WriteEndObject(); }
/// <summary>
/// legendPos is written as {"val": "&lt;string&gt;"} from Text, or {} when Text is null.
/// </summary>
private static void WriteLegendPosValue(JsonWriter writer,TitleModel2 value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Produces the same {"val": string} shape as WriteLegendPosValue, but from a LabelModel2 model.
/// </summary>
private static void WriteSimpleValue(JsonWriter writer,LabelModel2 value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("val");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Writes the r:id key as a converted string, then autoUpdate through WriteValAttribute. The colon
/// is just part of the property name string, and JSON needs no special handling for it.
/// </summary>
private static void WriteExternalDataOptions(JsonWriter writer,ItemModel value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("r:id");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
if(value.Format!=null){writer.WritePropertyName("autoUpdate");WriteValAttribute(writer,value.Format);}
writer.WriteEndObject(); }
/// <summary>
/// Writes headerFooter, pageMargins and pageSetup. Each is delegated to one of the writers defined
/// right after this method.
/// </summary>
private static void WriteHeaderFooterOptions(JsonWriter writer,ChartStyleSet2 value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Axis!=null){writer.WritePropertyName("headerFooter");WriteHeaderFooterValues(writer,value.Axis);}
if(value.Plot!=null){writer.WritePropertyName("pageMargins");WritePageMarginsValues(writer,value.Plot);}
if(value.Legend!=null){writer.WritePropertyName("pageSetup");WritePageSetupValues(writer,value.Legend);}
writer.WriteEndObject(); }
/// <summary>
/// Writes three plain strings (alignWithMargins, differentOddEven and differentFirst), then six
/// header and footer texts through WriteDrawingStringValue, with odd pages first, then even pages,
/// then the first page. The first three pass through ConvertBack and WriteValue(string), so the
/// JSON holds them as text.
/// </summary>
private static void WriteHeaderFooterValues(JsonWriter writer,AxisStyle value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Name!=null){writer.WritePropertyName("alignWithMargins");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Name));}
if(value.NumberFormat!=null){writer.WritePropertyName("differentOddEven");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.NumberFormat));}
if(value.Label!=null){writer.WritePropertyName("differentFirst");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Label));}
if(value.LineFormat!=null){writer.WritePropertyName("oddHeader");WriteDrawingStringValue(writer,value.LineFormat);}
if(value.MajorLine!=null){writer.WritePropertyName("oddFooter");WriteDrawingStringValue(writer,value.MajorLine);}
if(value.MinorLine!=null){writer.WritePropertyName("evenHeader");WriteDrawingStringValue(writer,value.MinorLine);}
if(value.GridLine!=null){writer.WritePropertyName("evenFooter");WriteDrawingStringValue(writer,value.GridLine);}
if(value.TickLine!=null){writer.WritePropertyName("firstHeader");WriteDrawingStringValue(writer,value.TickLine);}
if(value.AxisLine!=null){writer.WritePropertyName("firstFooter");WriteDrawingStringValue(writer,value.AxisLine);}
writer.WriteEndObject(); }
/// <summary>
/// Writes the six margins l, r, t, b, header and footer, each as a nullable number. A null member
/// omits its key, so {"l": ..., "footer": ...} is possible output with the other four margins left
/// out.
/// </summary>
private static void WritePageMarginsValues(JsonWriter writer,PlotStyle value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Area!=null){writer.WritePropertyName("l");WriteNullableChartNumber(writer,value.Area);}
if(value.Wall!=null){writer.WritePropertyName("r");WriteNullableChartNumber(writer,value.Wall);}
if(value.Floor!=null){writer.WritePropertyName("t");WriteNullableChartNumber(writer,value.Floor);}
if(value.Series!=null){writer.WritePropertyName("b");WriteNullableChartNumber(writer,value.Series);}
if(value.PointFill!=null){writer.WritePropertyName("header");WriteNullableChartNumber(writer,value.PointFill);}
if(value.Highlight!=null){writer.WritePropertyName("footer");WriteNullableChartNumber(writer,value.Highlight);}
writer.WriteEndObject(); }
/// <summary>
/// Writes up to eleven page-setup keys. paperSize, firstPageNumber, horizontalDpi, verticalDpi and
/// copies go through WriteNullableChartValue. paperHeight, paperWidth, orientation, blackAndWhite,
/// draft and useFirstPageNumber are written as converted strings.
/// </summary>
private static void WritePageSetupValues(JsonWriter writer,LegendStyle value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Frame!=null){writer.WritePropertyName("paperSize");WriteNullableChartValue(writer,value.Frame);}
if(value.Title!=null){writer.WritePropertyName("paperHeight");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Title));}
if(value.Subtitle!=null){writer.WritePropertyName("paperWidth");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));}
if(value.Background!=null){writer.WritePropertyName("firstPageNumber");WriteNullableChartValue(writer,value.Background);}
if(value.Font!=null){writer.WritePropertyName("orientation");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Font));}
if(value.FontName!=null){writer.WritePropertyName("blackAndWhite");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.FontName));}
if(value.FontSize!=null){writer.WritePropertyName("draft");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.FontSize));}
if(value.Color!=null){writer.WritePropertyName("useFirstPageNumber");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Color));}
if(value.TextFrame!=null){writer.WritePropertyName("horizontalDpi");WriteNullableChartValue(writer,value.TextFrame);}
if(value.TextBackground!=null){writer.WritePropertyName("verticalDpi");WriteNullableChartValue(writer,value.TextBackground);}
if(value.TextOutline!=null){writer.WritePropertyName("copies");WriteNullableChartValue(writer,value.TextOutline);}
writer.WriteEndObject(); }
/// <summary>
/// Writes only the r:id string, the same key that WriteExternalDataOptions writes first.
/// </summary>
private static void WriteRelIdHolder(JsonWriter writer,NoteModel value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.Text!=null){writer.WritePropertyName("r:id");writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Text));}
writer.WriteEndObject(); }
/// <summary>
/// Unlike the other writers here, this one reads value-type members. Scale, Offset and Precision
/// are checked with HasValue, and only Format is a reference checked against null. The keys are
/// width, color, transparency and dashStyle, in that order.
/// </summary>
private static void WriteLineFormatOptions(JsonWriter writer,NumericSettings value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
// The HasValue guard leaves width out entirely when Scale is unset, instead of writing a JSON null
// for it, which matches how null reference members are skipped elsewhere in this file.
if(value.Scale.HasValue)
{
writer.WritePropertyName("width"); writer.WriteValue(value.Scale);
}
if(value.Format!=null)
{
// color is the only string key in this object and goes through the same ConvertBack call as every
// other string leaf.
writer.WritePropertyName("color"); writer.WriteValue(ValueConverter<string,string,XmlEntityEscaper>.Instance.ConvertBack(value.Format));
}
if(value.Offset.HasValue)
{
// transparency and dashStyle follow the same HasValue rule as width, so an unset Offset or
// Precision omits its key.
writer.WritePropertyName("transparency"); writer.WriteValue(value.Offset);
}
if(value.Precision.HasValue)
{
writer.WritePropertyName("dashStyle"); writer.WriteValue(value.Precision);
}
writer.WriteEndObject(); }
/// <summary>
/// Writes a text paragraph as pPr, r, br, fld and endParaRPr, each through its own writer. Each
/// member is passed whole to its writer, so r, br and fld each appear at most once as keys in this
/// object.
/// </summary>
private static void WriteChartParagraphOptions(JsonWriter writer,SeriesFormatSet2 value) {
if (value==null) { writer.WriteNull(); return; }
writer.WriteStartObject();
if(value.DataFormat!=null){writer.WritePropertyName("pPr");WriteParagraphProperties(writer,value.DataFormat);}
if(value.PointFormat!=null){writer.WritePropertyName("r");WriteTextRun(writer,value.PointFormat);}
if(value.LineFormat!=null){writer.WritePropertyName("br");WriteRunBreak(writer,value.LineFormat);}
if(value.AreaFormat!=null){writer.WritePropertyName("fld");WriteTextField(writer,value.AreaFormat);}
if(value.MarkerFormat!=null){writer.WritePropertyName("endParaRPr");WriteRunProperties(writer,value.MarkerFormat);}
writer.WriteEndObject(); }
}}
