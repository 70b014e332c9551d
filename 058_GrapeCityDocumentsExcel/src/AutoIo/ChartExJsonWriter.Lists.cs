/*
 * Serializes chart and drawing model lists, and values that may hold one of several alternatives,
 * into JSON through a Newtonsoft JsonWriter. Each list method writes a JSON null for a null list;
 * otherwise it writes an array and hands every element, in list order, to a per-item writer in
 * this class or in DrawingJsonWriter. Each choice method tests its members in a fixed order and
 * writes only the first one that is set. If none is set, it writes a JSON null, so an empty value
 * and a null reference give the same output. Text members pass through ConvertBack on the shared
 * XmlEntityEscaper converter instance before they are written. Every method writes exactly one
 * JSON value, so callers must invoke it where the writer expects a value, such as after a property
 * name or inside an array.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System.Collections.Generic;
    internal partial class ChartExJsonWriter
    {
        /// <summary>
        /// A null list becomes JSON null and an empty list becomes [], so readers can tell an
        /// absent list from an empty one. Each ShapeContainer is written by WriteBlipEffects.
        /// WriteDrawingFillChoice also uses this method for its Children branch.
        /// </summary>
        private static void WriteDrawingShapeList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.ShapeContainer> value)
        {
            // This check must come before WriteStartArray; otherwise enumerating a null list would
            // throw after the writer had already opened an array.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.ShapeContainer item in value) WriteBlipEffects(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each DataPoint is written by WriteGradientStop, so the array holds one entry per point
        /// in list order.
        /// </summary>
        private static void WriteDrawingGroupList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.DataPoint> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.DataPoint item in value) WriteGradientStop(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// The only list here written with plain values rather than a per-item writer.
        /// WriteValue(int?) writes a JSON null for an element with no value, so a list of 1, null
        /// and 3 becomes [1,null,3] and keeps its length and positions.
        /// </summary>
        private static void WriteNullableIntList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<int?> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (int? item in value) writer.WriteValue(item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each PartFormats element is written by WriteColorChoice. WriteDrawingLineChoice calls
        /// this method for its Paragraphs branch.
        /// </summary>
        private static void WriteDrawingAnchorList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.PartFormats> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.PartFormats item in value) WriteColorChoice(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each OptionItem goes to DrawingJsonWriter.WriteExtension. That is the same writer
        /// WriteDrawingFrameChoice uses for its single Current item, so the list and single forms
        /// share an element format.
        /// </summary>
        private static void WriteDrawingFrameList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.OptionItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.OptionItem item in value) DrawingJsonWriter.WriteExtension(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each DataRange is written by DrawingJsonWriter.WriteDashStop.
        /// </summary>
        private static void WriteDrawingLayerList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.DataRange> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.DataRange item in value) DrawingJsonWriter.WriteDashStop(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ValueTag is written by DrawingJsonWriter.WriteGuide.
        /// </summary>
        private static void WriteDrawingPartList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.ValueTag> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.ValueTag item in value) DrawingJsonWriter.WriteGuide(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartTextItem is written by WriteIndexedValue.
        /// </summary>
        private static void WriteChartExSeriesList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ChartTextItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ChartTextItem item in value) WriteIndexedValue(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each SeriesInfo2 is written by WriteDataLabelSettings.
        /// </summary>
        private static void WriteChartExAxisList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.SeriesInfo2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.SeriesInfo2 item in value) WriteDataLabelSettings(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each CategoryTextItem is written by WriteDataIndex.
        /// </summary>
        private static void WriteChartExLabelList2(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.CategoryTextItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.CategoryTextItem item in value) WriteDataIndex(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartTextContainer is written by WriteSeriesPointStyle.
        /// </summary>
        private static void WriteChartExFormatList2(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ChartTextContainer> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ChartTextContainer item in value) WriteSeriesPointStyle(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ValueTextItem is written by WriteIndexedHolder.
        /// </summary>
        private static void WriteChartExPointList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ValueTextItem> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ValueTextItem item in value) WriteIndexedHolder(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartDocument is written by WriteChartSeriesOptions.
        /// </summary>
        private static void WriteChartExRangeList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ChartDocument> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ChartDocument item in value) WriteChartSeriesOptions(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartPartFacade is written by WriteAxisWithScaling.
        /// </summary>
        private static void WriteChartExBlockList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ChartPartFacade> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ChartPartFacade item in value) WriteAxisWithScaling(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartExPropertyBag is written by WriteChartExSeries.
        /// </summary>
        private static void WriteChartExTextList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<ChartEx.ChartExPropertyBag> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (ChartEx.ChartExPropertyBag item in value) WriteChartExSeries(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each ChartSeriesEntry is written by WriteCustomPath.
        /// </summary>
        private static void WriteDrawingBoxList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.ChartSeriesEntry> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.ChartSeriesEntry item in value) WriteCustomPath(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each DataPoint2 is written by WriteGeometryPoint.
        /// </summary>
        private static void WriteDrawingCellList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.DataPoint2> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.DataPoint2 item in value) WriteGeometryPoint(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Each DataLabel is written by WriteConnectionSite.
        /// </summary>
        private static void WriteDrawingShapeRefList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<Drawing.DataLabel> value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartArray();
            foreach (Drawing.DataLabel item in value) WriteConnectionSite(writer, item);
            writer.WriteEndArray();
        }
        
        /// <summary>
        /// Writes an IntegerValue as a bare JSON number or string rather than an object, so the
        /// JSON type shows which alternative was set. The number wins: with LongValue 5 and
        /// TextValue "x", only 5 is written.
        /// </summary>
        private static void WriteOptionalNumberOrText(Newtonsoft.Json.JsonWriter writer, IntegerValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // LongValue is tested before TextValue. Swapping the two checks would change the
            // output whenever both are set.
            if (value.LongValue != null)
            {
                writer.WriteValue(value.LongValue);
                return;
            }
            if (value.TextValue != null)
            {
                // The text goes through ConvertBack on the XmlEntityEscaper converter, so the JSON
                // carries the converted string and not the stored one.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // Reached only when the object exists but both members are null, so the output matches
            // the null-reference case.
            writer.WriteNull();
        }
        
        /// <summary>
        /// Same precedence as WriteOptionalNumberOrText, but the number is a nullable double tested
        /// with HasValue. A value of 0.0 still counts as set and is written as 0.0, not skipped.
        /// </summary>
        private static void WriteOptionalNumberOrTextAlt(Newtonsoft.Json.JsonWriter writer, DoubleOrTextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(value.DoubleValue);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// ItemList is preferred over SingleItem. When both are set, SingleItem is dropped from the
        /// output. The list branch produces an array through WriteDrawingBlockList, and the single
        /// branch produces whatever WriteNamedComponent writes.
        /// </summary>
        private static void WriteDrawingChoice(Newtonsoft.Json.JsonWriter writer, Drawing.StyleCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.ItemList != null)
            {
                WriteDrawingBlockList(writer, value.ItemList);
                return;
            }
            if (value.SingleItem != null)
            {
                WriteNamedComponent(writer, value.SingleItem);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Run is written through WriteHeaderFooterText and takes precedence. Position is written
        /// as a converted string only when Run is null.
        /// </summary>
        private static void WriteDrawingTextChoice(Newtonsoft.Json.JsonWriter writer, Drawing.GradientStop2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.Run != null)
            {
                WriteHeaderFooterText(writer, value.Run);
                return;
            }
            if (value.Position != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Position));
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Matches WriteOptionalNumberOrTextAlt for PercentValue: a set DoubleValue is written as a
        /// number, otherwise the converted TextValue, otherwise null.
        /// </summary>
        private static void WriteOptionalNumberOrTextB(Newtonsoft.Json.JsonWriter writer, PercentValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(value.DoubleValue);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Root goes through WriteTypeAndName before Children is considered, so a group with both
        /// writes only the root. Children are written as an array by WriteDrawingShapeList.
        /// </summary>
        private static void WriteDrawingFillChoice(Newtonsoft.Json.JsonWriter writer, Drawing.ShapeGroup value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.Root != null)
            {
                WriteTypeAndName(writer, value.Root);
                return;
            }
            if (value.Children != null)
            {
                WriteDrawingShapeList(writer, value.Children);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// TabStops is delegated to DrawingJsonWriter.WriteDuotoneColors and wins over Paragraphs.
        /// Paragraphs are written as an array through WriteDrawingAnchorList.
        /// </summary>
        private static void WriteDrawingLineChoice(Newtonsoft.Json.JsonWriter writer, Drawing.SpacingInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.TabStops != null)
            {
                DrawingJsonWriter.WriteDuotoneColors(writer, value.TabStops);
                return;
            }
            if (value.Paragraphs != null)
            {
                WriteDrawingAnchorList(writer, value.Paragraphs);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Current is preferred over Items. Both branches end in DrawingJsonWriter.WriteExtension
        /// per item, so a single option is written as one element and a list is written as an array
        /// of the same element format.
        /// </summary>
        private static void WriteDrawingFrameChoice(Newtonsoft.Json.JsonWriter writer, Drawing.OptionList value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.Current != null)
            {
                DrawingJsonWriter.WriteExtension(writer, value.Current);
                return;
            }
            if (value.Items != null)
            {
                WriteDrawingFrameList(writer, value.Items);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// A three-way choice checked in the order Value, Text, Reference. For example, with Value
        /// null, Text set and Reference set, only the converted Text is written. Reference is
        /// written by WriteHueValue only when both earlier members are null.
        /// </summary>
        private static void WriteDrawingValueChoice(Newtonsoft.Json.JsonWriter writer, Drawing.IntValueSource value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.Value != null)
            {
                // Value is passed to WriteValue as-is and written as a JSON number.
                writer.WriteValue(value.Value);
                return;
            }
            if (value.Text != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }
            if (value.Reference != null)
            {
                WriteHueValue(writer, value.Reference);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// The same three-way order as WriteDrawingValueChoice for DoubleValueSource, except that
        /// Reference is written by WriteSatLumValue.
        /// </summary>
        private static void WriteDrawingValueChoiceAlt(Newtonsoft.Json.JsonWriter writer, Drawing.DoubleValueSource value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.Value != null)
            {
                writer.WriteValue(value.Value);
                return;
            }
            if (value.Text != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }
            if (value.Reference != null)
            {
                WriteSatLumValue(writer, value.Reference);
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// NumericValue is preferred over TextValue, and a null NumericValue falls through to the
        /// text. The next two methods have the same body and differ only in the model type they
        /// accept.
        /// </summary>
        private static void WriteChartExOptionalValue(Newtonsoft.Json.JsonWriter writer, ChartEx.NumericValueSource value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.NumericValue != null)
            {
                writer.WriteValue(value.NumericValue);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Identical precedence for NumberOrTextValue: number first, then the converted text, then
        /// null.
        /// </summary>
        private static void WriteChartExOptionalValueAlt(Newtonsoft.Json.JsonWriter writer, ChartEx.NumberOrTextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.NumericValue != null)
            {
                writer.WriteValue(value.NumericValue);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            writer.WriteNull();
        }
        
        /// <summary>
        /// Identical precedence for NumericTextValue. The three ChartEx methods must be kept in
        /// step so that all three types serialize the same way.
        /// </summary>
        private static void WriteChartExOptionalValueB(Newtonsoft.Json.JsonWriter writer, ChartEx.NumericTextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            if (value.NumericValue != null)
            {
                writer.WriteValue(value.NumericValue);
                return;
            }
            if (value.TextValue != null)
            {
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            writer.WriteNull();
        }
    }
}
