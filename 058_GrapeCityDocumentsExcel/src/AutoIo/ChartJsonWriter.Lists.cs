/*
 * Turns chart and drawing model objects into JSON by driving a Newtonsoft JsonWriter. All methods
 * here are static and keep no state, so the writer passed in is the only thing they share. A null
 * argument becomes JSON null in every method. The list methods wrap their elements in a JSON array
 * and hand each element to a per-item writer of the same class. The choice methods test a
 * wrapper's members in a fixed order and output only the first one that is set, either as a raw
 * number, as converted text, or through a nested writer, and fall back to null when nothing is
 * set.
 */
using System.Collections.Generic;
using System.Text.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#nullable enable
#pragma warning disable

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// Writes a nullable list of series items as a JSON array, one WriteNumericPoint call per
        /// element in list order. The caller must already have placed the writer where a value may
        /// go, such as after a property name or inside an array.
        /// </summary>
        static void WriteChartItemList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem>? items)
        {
            // A null list becomes a JSON null and not an empty array, so a reader can tell an
            // absent list from a present but empty one.
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            // An empty, non-null list falls through to here and produces "[]", because the loop
            // body never runs between the start and end markers.
            writer.WriteStartArray();
            foreach (var item in items)
            {
                // Each element's output depends entirely on WriteNumericPoint; the array brackets
                // are the only thing this method adds around it.
                WriteNumericPoint(writer, item);
            }
            // Closing the array is required for the writer's nesting to stay balanced; if a
            // per-item writer throws before this line, the array stays open in the writer.
            writer.WriteEndArray();
        }

        /// <summary>
        /// Same null, empty and ordering rules as WriteChartItemList, but each AxisValues element
        /// goes to WriteMultiLevelPoint, so a list of three values yields an array of three entries
        /// in the same order.
        /// </summary>
        static void WriteChartPointList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteMultiLevelPoint(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartDataView elements. Each element is written by
        /// WriteLineSeriesHeader, and a null list is written as null rather than as an empty array.
        /// </summary>
        static void WriteChartLabelList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteLineSeriesHeader(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartFrameView elements by calling WriteLineSeries for each
        /// element, in the list's own iteration order.
        /// </summary>
        static void WriteChartAxisList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFrameView>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteLineSeries(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Each ChartOptionsView element is written by WriteXYSeriesData. The list itself is only
        /// read through its enumerator and is not changed here.
        /// </summary>
        static void WriteChartSeriesList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptionsView>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteXYSeriesData(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartModelAccessor elements as an array whose entries come from
        /// WritePieSeriesData. A null list writes null.
        /// </summary>
        static void WriteChartLegendList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModelAccessor>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WritePieSeriesData(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Each ChartReference element goes to WriteLeaderLines. For example, an empty list
        /// produces "[]", while a null list produces null.
        /// </summary>
        static void WriteChartTitleList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteLeaderLines(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartAreaAccessor elements as an array, passing each element to
        /// WriteBarSeriesData one after another.
        /// </summary>
        static void WriteChartTrendlineList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaAccessor>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteBarSeriesData(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Each ChartDetailSettings element is written through WriteSeriesEntry. Elements keep the
        /// order in which the read-only list yields them.
        /// </summary>
        static void WriteChartMarkerList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailSettings>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteSeriesEntry(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartLabelItem elements. Each one is written by
        /// WriteSurfaceBandFormatEntry inside a single JSON array.
        /// </summary>
        static void WriteChartErrorBarList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelItem>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteSurfaceBandFormatEntry(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Each ChartDetailedSettings element goes to WriteScatterDataPoint. Null and empty lists
        /// behave as in the other list writers.
        /// </summary>
        static void WriteChartDataTableList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDetailedSettings>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteScatterDataPoint(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of ChartFormatLink elements as an array, writing each element with
        /// WriteAxisTextProps.
        /// </summary>
        static void WriteChartFormatList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormatLink>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteAxisTextProps(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of drawing ChartSeriesEntry elements, which is a type in the Drawing
        /// namespace and not the Chart one. Each element is written by WritePathElement.
        /// </summary>
        static void WriteDrawingShapeList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeriesEntry>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WritePathElement(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Each DataPoint2 element from the Drawing namespace is written by WritePoint2D inside one
        /// JSON array.
        /// </summary>
        static void WriteDrawingPictureList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint2>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WritePoint2D(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Serializes a list of drawing DataLabel elements, writing each one with
        /// WriteConnectionSite. This is the last of the list writers; the methods below choose one
        /// member of a wrapper instead of iterating.
        /// </summary>
        static void WriteDrawingGroupList(Newtonsoft.Json.JsonWriter writer, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataLabel>? items)
        {
            if (items is null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartArray();
            foreach (var item in items)
            {
                WriteConnectionSite(writer, item);
            }
            writer.WriteEndArray();
        }

        /// <summary>
        /// Writes an IntegerValue as a JSON integer when it holds a number, otherwise as text,
        /// otherwise as null. Only one of these is written per call.
        /// </summary>
        static void WriteNullableChartValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.IntegerValue? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            // The number is tested before the text, so it wins when both are set. For example,
            // LongValue 5 with TextValue "auto" writes 5 and the text is ignored.
            if (value.LongValue.HasValue)
            {
                // WriteValue gets the nullable long here, but HasValue was just checked, so a
                // number token is written and not null.
                writer.WriteValue(value.LongValue);
                return;
            }

            if (value.TextValue is not null)
            {
                // The text is not written as stored. It goes through ConvertBack of the shared
                // converter instance built with XmlEntityEscaper, and that result is what appears
                // in the JSON string.
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }

            // Reached when the wrapper exists but holds neither a number nor text. The output is
            // then the same null as for a null wrapper, so JSON alone cannot tell these two cases
            // apart.
            writer.WriteNull();
        }

        /// <summary>
        /// Writes a DataPointList as either its single DataPoint or its list of items. SingleItem
        /// is checked first, so a value with both set writes only the single point.
        /// </summary>
        static void WriteChartDataSource(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DataPointList? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteDataPoint(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                // The list branch passes the whole ItemList to a list writer, which decides how
                // the array and its elements look.
                WriteChartSeriesItemList(writer, value.ItemList);
                return;
            }

            // If neither SingleItem nor ItemList is set, null is written instead of an empty
            // array.
            writer.WriteNull();
        }

        /// <summary>
        /// Writes an ExtensionItemList as its single item through WriteExtensionItem, or else its
        /// list through WriteChartAxisItemList. The single item takes priority when both are
        /// present.
        /// </summary>
        static void WriteChartSeriesSource(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ExtensionItemList? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteExtensionItem(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteChartAxisItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Unlike most choice writers here, this one checks ItemList before SingleItem. A
        /// StyleCollection with both set therefore writes the list through WriteShapePathList, and
        /// the single item is dropped.
        /// </summary>
        static void WriteDrawingAnchor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.ItemList is not null)
            {
                WriteShapePathList(writer, value.ItemList);
                return;
            }

            if (value.SingleItem is not null)
            {
                // Reached only when ItemList is null. The single item is then written through
                // WriteTextDataRef.
                WriteTextDataRef(writer, value.SingleItem);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a GradientStop2 by preferring Run, which is written through
        /// WriteDrawingStringValue, over Position, which is written as converted text.
        /// </summary>
        static void WriteDrawingFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStop2? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Run is not null)
            {
                WriteDrawingStringValue(writer, value.Run);
                return;
            }

            if (value.Position is not null)
            {
                // Position is a string, and it is converted back with the same XmlEntityEscaper
                // converter that the numeric-or-text writers use before it is written.
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Position));
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a PercentValue as a JSON number when DoubleValue is set, else as converted text,
        /// else as null. For example, a DoubleValue of 0.5 writes 0.5 even if TextValue is also
        /// present.
        /// </summary>
        static void WriteNullableChartText(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.PercentValue? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(value.DoubleValue);
                return;
            }

            if (value.TextValue is not null)
            {
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a SpacingInfo as its TabStops through WriteColorChangeEffect when they are
        /// present, and otherwise as its Paragraphs through WriteShapeGuideList.
        /// </summary>
        static void WriteDrawingLine(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.SpacingInfo? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.TabStops is not null)
            {
                WriteColorChangeEffect(writer, value.TabStops);
                return;
            }

            if (value.Paragraphs is not null)
            {
                WriteShapeGuideList(writer, value.Paragraphs);
                return;
            }

            // Both TabStops and Paragraphs being null leads here, and the result is the same null
            // as for a null SpacingInfo.
            writer.WriteNull();
        }

        /// <summary>
        /// Writes an OptionList by giving priority to Current, which goes to WriteExtensionEntry,
        /// over Items, which go to WriteShapeTextBodyList.
        /// </summary>
        static void WriteDrawingEffect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionList? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Current is not null)
            {
                WriteExtensionEntry(writer, value.Current);
                return;
            }

            if (value.Items is not null)
            {
                WriteShapeTextBodyList(writer, value.Items);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Has the same number-then-text-then-null order as WriteNullableChartText, but takes a
        /// DoubleOrTextValue. The number is written as a double token.
        /// </summary>
        static void WriteNullableChartNumber(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.DoubleOrTextValue? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.DoubleValue.HasValue)
            {
                writer.WriteValue(value.DoubleValue);
                return;
            }

            if (value.TextValue is not null)
            {
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a ShapeGroup as its Root through WriteCustomEffectProperty when Root is set. Only
        /// otherwise are its Children written, through WritePictureEffectList.
        /// </summary>
        static void WriteDrawingGeometry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeGroup? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Root is not null)
            {
                WriteCustomEffectProperty(writer, value.Root);
                return;
            }

            if (value.Children is not null)
            {
                WritePictureEffectList(writer, value.Children);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Three-way choice with a fixed priority: integer Value, then Text, then Reference. For
        /// example, Value null, Text "x" and Reference set writes the converted "x", and Reference
        /// is ignored.
        /// </summary>
        static void WriteDrawingTransform(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.IntValueSource? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Value.HasValue)
            {
                writer.WriteValue(value.Value);
                return;
            }

            if (value.Text is not null)
            {
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }

            if (value.Reference is not null)
            {
                // Reference is written only when both Value and Text are absent. Its output comes
                // from WriteHueValue.
                WriteHueValue(writer, value.Reference);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Same three-way priority as WriteDrawingTransform, but Value is a double and Reference is
        /// written through WriteSatLumValue.
        /// </summary>
        static void WriteDrawingTransformAlt(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DoubleValueSource? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Value.HasValue)
            {
                writer.WriteValue(value.Value);
                return;
            }

            if (value.Text is not null)
            {
                writer.WriteValue(GrapeCity.Documents.Excel.AutoIo.ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }

            if (value.Reference is not null)
            {
                WriteSatLumValue(writer, value.Reference);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes an AreaChartCollection as its single AreaChart when that is set, and otherwise as
        /// its list through WriteChartTitleItemList.
        /// </summary>
        static void WriteChartFormatPart(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AreaChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteAreaChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteChartTitleItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Checks Items before Head, which is the reverse of WriteChartScene even though both
        /// methods use the same two bar writers. A SeriesCollection with both set writes only the
        /// list.
        /// </summary>
        static void WriteChartFillPart(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Items is not null)
            {
                WriteBarSeriesItemList(writer, value.Items);
                return;
            }

            if (value.Head is not null)
            {
                WriteBarChart(writer, value.Head);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a LineChartCollection as its single LineChart first, and otherwise as its list
        /// through WriteLineSeriesItemList.
        /// </summary>
        static void WriteChartBorder(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.LineChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteLineChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteLineSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Single StockChart first, then the list through WriteStockSeriesItemList.
        /// WriteChartTextFormat makes the same choice for a SeriesGroup.
        /// </summary>
        static void WriteChartShadow(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.StockChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteStockChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteStockSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a ScatterChartCollection as its single ScatterChart when set, and otherwise as
        /// its item list. WriteChartTextBody uses the same pair of writers.
        /// </summary>
        static void WriteChartGlow(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ScatterChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteScatterChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteScatterSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Single PieChart takes priority over the list written by WritePieSeriesItemList; null is
        /// written only when both are absent.
        /// </summary>
        static void WriteChartReflection(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.PieChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WritePieChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WritePieSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a DoughnutChartCollection as its single DoughnutChart when set, and otherwise as
        /// its item list.
        /// </summary>
        static void WriteChartSoftEdge(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.DoughnutChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteDoughnutChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteDoughnutSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// SingleItem is checked first here, whereas WriteChartFillPart checks its list first.
        /// Moving the checks in either method changes which member is written when both are set.
        /// </summary>
        static void WriteChartScene(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.BarChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteBarChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteBarSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes an OfPieChartCollection as its single item through WriteOfPieChart, and otherwise
        /// as its list through WriteOfPieSeriesItemList.
        /// </summary>
        static void WriteChartShape3D(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.OfPieChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteOfPieChart(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteOfPieSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// The single item of a BubbleChartCollection goes to WriteBubbleChartGroup and the list
        /// goes to WriteBubbleSeriesItemList, with the single item taking priority.
        /// </summary>
        static void WriteChartBevel(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.BubbleChartCollection? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteBubbleChartGroup(writer, value.SingleItem);
                return;
            }

            if (value.ItemList is not null)
            {
                WriteBubbleSeriesItemList(writer, value.ItemList);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Checks the list before the single item. A SeriesModelList with both set is written
        /// through WritePivotFormatItemList, and WriteErrorBars is used only when ItemList is null.
        /// </summary>
        static void WriteChartLayout(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModelList? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.ItemList is not null)
            {
                WritePivotFormatItemList(writer, value.ItemList);
                return;
            }

            if (value.SingleItem is not null)
            {
                WriteErrorBars(writer, value.SingleItem);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes a SeriesGroup with the stock writers: Primary through WriteStockChart first, then
        /// Series through WriteStockSeriesItemList, and null when both are absent.
        /// </summary>
        static void WriteChartTextFormat(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesGroup? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Primary is not null)
            {
                WriteStockChart(writer, value.Primary);
                return;
            }

            if (value.Series is not null)
            {
                WriteStockSeriesItemList(writer, value.Series);
                return;
            }

            writer.WriteNull();
        }

        /// <summary>
        /// Writes an AxisGroup4 with the scatter writers, preferring Primary over Items. A wrapper
        /// with neither member set writes null.
        /// </summary>
        static void WriteChartTextBody(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisGroup4? value)
        {
            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            if (value.Primary is not null)
            {
                WriteScatterChart(writer, value.Primary);
                return;
            }

            if (value.Items is not null)
            {
                WriteScatterSeriesItemList(writer, value.Items);
                return;
            }

            writer.WriteNull();
        }
    }
}
