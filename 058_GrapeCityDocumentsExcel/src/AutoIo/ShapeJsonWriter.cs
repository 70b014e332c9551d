/*
 * Writes a ChartOptions2 graph to a Newtonsoft JsonWriter as nested JSON, with one static method
 * per type. Each method calls the next for its child objects: WriteShapeInfo reaches
 * WriteStringHolder, WriteAxisScalePair (two AxisScale objects) and WriteSeriesOptions, which goes
 * on to WriteSeriesSpec with its DataPoint array and to WriteAxisOptions. Every method writes JSON
 * null for a null argument and otherwise emits only members that are non-null or have a value, so
 * an unset member leaves no key at all rather than a null key. Each JSON key is fixed in code and
 * is not derived from the member's name: Layout is written under props, Scales under anchorInfo
 * and Series under style. No state is kept between calls, but the writer must already be at a
 * point where a value is allowed, such as after a property name or inside an array.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
  /// <summary>
  /// Serializer for shape drawings.
  /// </summary>
  internal class ShapeJsonWriter
  {
    /// <summary>
    /// Serialize a shape drawing to JSON
    /// </summary>
    /// <param name="writer">JSON writer</param>
    /// <param name="value">Serialization target object</param>
    public static void WriteShapeInfo(JsonWriter writer, ChartOptions2 value)
    {
      // A null root produces the single token null, so the output can follow a property name
      // directly without the caller checking first.
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      // Members are written in a fixed order (props, anchorInfo, style), and each is skipped
      // entirely when null; a value with only Series set produces {"style": {...}}.
      if (value.Layout != null) {      writer.WritePropertyName("props");
      WriteStringHolder(writer, value.Layout); }if (value.Scales != null) {      writer.WritePropertyName("anchorInfo");
      WriteAxisScalePair(writer, value.Scales); }if (value.Series != null) {      writer.WritePropertyName("style");
      WriteSeriesOptions(writer, value.Series); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the nineteen members Text01 to Text19 in numeric order, each as a string under its
    /// own fixed key; a null member is omitted, so an all-null holder becomes the empty object {}.
    /// </summary>
    private static void WriteStringHolder(JsonWriter writer, StringHolder value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Text01 != null) {      writer.WritePropertyName("objectType");
      writer.WriteValue(value.Text01); }if (value.Text02 != null) {      writer.WritePropertyName("seltype");
      writer.WriteValue(value.Text02); }if (value.Text03 != null) {      writer.WritePropertyName("dx");
      writer.WriteValue(value.Text03); }if (value.Text04 != null) {      writer.WritePropertyName("fmlaLink");
      writer.WriteValue(value.Text04); }if (value.Text05 != null) {      writer.WritePropertyName("fmlaRange");
      writer.WriteValue(value.Text05); }if (value.Text06 != null) {      writer.WritePropertyName("min");
      writer.WriteValue(value.Text06); }if (value.Text07 != null) {      writer.WritePropertyName("max");
      writer.WriteValue(value.Text07); }if (value.Text08 != null) {      writer.WritePropertyName("inc");
      writer.WriteValue(value.Text08); }if (value.Text09 != null) {      writer.WritePropertyName("sel");
      writer.WriteValue(value.Text09); }if (value.Text10 != null) {      writer.WritePropertyName("multiSel");
      writer.WriteValue(value.Text10); }if (value.Text11 != null) {      writer.WritePropertyName("page");
      writer.WriteValue(value.Text11); }if (value.Text12 != null) {      writer.WritePropertyName("dropLines");
      writer.WriteValue(value.Text12); }if (value.Text13 != null) {      writer.WritePropertyName("dropStyle");
      writer.WriteValue(value.Text13); }if (value.Text14 != null) {      writer.WritePropertyName("val");
      writer.WriteValue(value.Text14); }if (value.Text15 != null) {      writer.WritePropertyName("firstButton");
      writer.WriteValue(value.Text15); }if (value.Text16 != null) {      writer.WritePropertyName("checked");
      writer.WriteValue(value.Text16); }if (value.Text17 != null) {      writer.WritePropertyName("lockText");
      writer.WriteValue(value.Text17); }if (value.Text18 != null) {      writer.WritePropertyName("noThreeD");
      writer.WriteValue(value.Text18); }if (value.Text19 != null) {      writer.WritePropertyName("horiz");
      writer.WriteValue(value.Text19); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Primary is written under startPoint and Secondary under endPoint, both with the same
    /// AxisScale layout, so the two halves differ only by key.
    /// </summary>
    private static void WriteAxisScalePair(JsonWriter writer, AxisScalePair value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Primary != null) {      writer.WritePropertyName("startPoint");
      WriteAxisScale(writer, value.Primary); }if (value.Secondary != null) {      writer.WritePropertyName("endPoint");
      WriteAxisScale(writer, value.Secondary); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// The four members are nullable values and are tested with HasValue; Minimum and MajorUnit set
    /// with the others unset yields an object holding only col and row.
    /// </summary>
    private static void WriteAxisScale(JsonWriter writer, AxisScale value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Minimum.HasValue) {      writer.WritePropertyName("col");
      writer.WriteValue(value.Minimum); }if (value.Maximum.HasValue) {      writer.WritePropertyName("colOffset");
      writer.WriteValue(value.Maximum); }if (value.MajorUnit.HasValue) {      writer.WritePropertyName("row");
      writer.WriteValue(value.MajorUnit); }if (value.MinorUnit.HasValue) {      writer.WritePropertyName("rowOffset");
      writer.WriteValue(value.MinorUnit); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Series is written under fill and Axis under line, each by its own writer.
    /// </summary>
    private static void WriteSeriesOptions(JsonWriter writer, SeriesOptions value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Series != null) {      writer.WritePropertyName("fill");
      WriteSeriesSpec(writer, value.Series); }if (value.Axis != null) {      writer.WritePropertyName("line");
      WriteAxisOptions(writer, value.Axis); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Reference members (Name, Format, Points) are tested for null and nullable members (Size,
    /// Enabled, Order, Count, Ratio) with HasValue; Points comes last, as the stops array.
    /// </summary>
    private static void WriteSeriesSpec(JsonWriter writer, SeriesSpec value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Name != null) {      writer.WritePropertyName("color");
      writer.WriteValue(value.Name); }if (value.Size.HasValue) {      writer.WritePropertyName("transparency");
      writer.WriteValue(value.Size); }if (value.Format != null) {      writer.WritePropertyName("src");
      writer.WriteValue(value.Format); }if (value.Enabled.HasValue) {      writer.WritePropertyName("tilePictureAsTexture");
      writer.WriteValue(value.Enabled); }if (value.Order.HasValue) {      writer.WritePropertyName("type");
      writer.WriteValue(value.Order); }if (value.Count.HasValue) {      writer.WritePropertyName("direction");
      writer.WriteValue(value.Count); }if (value.Ratio.HasValue) {      writer.WritePropertyName("angle");
      writer.WriteValue(value.Ratio); }if (value.Points != null) {      writer.WritePropertyName("stops");
      WriteDataPointList(writer, value.Points); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Writes one element of the stops array: Label goes under color, and Low and High appear only
    /// when they have a value.
    /// </summary>
    private static void WriteDataPoint(JsonWriter writer, DataPoint value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Label != null) {      writer.WritePropertyName("color");
      writer.WriteValue(value.Label); }if (value.Low.HasValue) {      writer.WritePropertyName("transparency");
      writer.WriteValue(value.Low); }if (value.High.HasValue) {      writer.WritePropertyName("position");
      writer.WriteValue(value.High); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// Gap, Minimum and Maximum are nullable values and Title, Format, Prefix and Suffix are
    /// references; each key is written only when its member is set.
    /// </summary>
    private static void WriteAxisOptions(JsonWriter writer, AxisOptions value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartObject();
;
      if (value.Gap.HasValue) {      writer.WritePropertyName("width");
      writer.WriteValue(value.Gap); }if (value.Title != null) {      writer.WritePropertyName("color");
      writer.WriteValue(value.Title); }if (value.Minimum.HasValue) {      writer.WritePropertyName("transparency");
      writer.WriteValue(value.Minimum); }if (value.Maximum.HasValue) {      writer.WritePropertyName("capType");
      writer.WriteValue(value.Maximum); }if (value.Format != null) {      writer.WritePropertyName("dashStyle");
      writer.WriteValue(value.Format); }if (value.Prefix != null) {      writer.WritePropertyName("lineStyle");
      writer.WriteValue(value.Prefix); }if (value.Suffix != null) {      writer.WritePropertyName("joinStyle");
      writer.WriteValue(value.Suffix); }
      writer.WriteEndObject();
    }

    /// <summary>
    /// A null list writes null instead of an empty array, and a null element writes null inside the
    /// array, so the element count is kept: [p1, null] becomes [{...}, null].
    /// </summary>
    private static void WriteDataPointList(JsonWriter writer, IReadOnlyList<DataPoint> value)
    {
      if (value == null) {      writer.WriteNull();
      return; }
      writer.WriteStartArray();
;
      for (int i = 0; i < value.Count; i++)
      {
        WriteDataPoint(writer, value[i]);
      }
      writer.WriteEndArray();
    }
  }

}
