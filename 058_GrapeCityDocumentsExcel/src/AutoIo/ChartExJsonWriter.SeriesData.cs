/*
 * Serializes the parts of an extended chart into JSON through a Newtonsoft JsonWriter: its series
 * layout, data labels, plot area, legend, page layout, theme colors and drawing properties. Each
 * private static method writes one kind of part, and every method has the same shape. A null part
 * becomes a JSON null; any other part becomes an object that holds only its non-null members, in a
 * fixed key order, with each nested part handed to the writer for its type. Every string value
 * passes through the XmlEntityEscaper converter's ConvertBack before it is written. The methods
 * keep no state, so the only thing calls share is the writer, which each call leaves just after
 * the one value it wrote.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    using Newtonsoft.Json;
    using DrawingHolder = GrapeCity.Documents.Excel.AutoIo.ChartEx.DrawingHolder; // two imported namespaces hold this name: the one this file means
    using SeriesInfo2 = GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo2; // two imported namespaces hold this name: the one this file means
    using OptionsHolder = GrapeCity.Documents.Excel.AutoIo.Drawing.OptionsHolder; // two imported namespaces hold this name: the one this file means
    using GrapeCity.Documents.Excel.AutoIo.ChartEx;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    internal partial class ChartExJsonWriter
    {
        /// <summary>
        /// Writes a container as an object with the single key v_. The number is written by
        /// WriteOptionalNumberOrTextAlt, not by the plain WriteOptionalNumberOrText that the other
        /// v_ writers below use. Both binSize writers reach the number through here. A container
        /// whose Context is null comes out as an empty object {}.
        /// </summary>
        private static void WriteValueContainer(JsonWriter writer, ContextHolder value)
        {
            // A null part still gets a value here, so a property name the caller has already
            // written is always followed by one. Every nested call in this file is guarded by its
            // own null check, so those calls never reach this branch; a null member simply has no
            // key at all.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // Everything between the start and end of the object is optional, so a part whose
            // members are all null is written as {} rather than skipped.
            writer.WriteStartObject();
            if (value.Context != null)
            {
                writer.WritePropertyName("v_");
                WriteOptionalNumberOrTextAlt(writer, value.Context);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps a bin size under the single key binSize. Traced through WriteValueContainer, a
        /// full value gives {"binSize":{"v_":n}}, where n is whatever WriteOptionalNumberOrTextAlt
        /// writes. WriteBinningOptions writes the same binSize key inline, next to the other
        /// binning members.
        /// </summary>
        private static void WriteBinSizeSpec(JsonWriter writer, ContextSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Context != null)
            {
                writer.WritePropertyName("binSize");
                WriteValueContainer(writer, value.Context);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Same v_ shape as WriteValueContainer, but the count goes through
        /// WriteOptionalNumberOrText. Bin counts and bin sizes therefore use different number
        /// helpers even though their JSON looks alike.
        /// </summary>
        private static void WriteBinCountValue(JsonWriter writer, SourceHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("v_");
                WriteOptionalNumberOrText(writer, value.Source);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps a bin count under binCount, taking the count from the wrapper's Holder. A full
        /// trace gives {"binCount":{"v_":n}}. A wrapper whose Holder is null gives {}.
        /// </summary>
        private static void WriteBinCountSpec(JsonWriter writer, SourceWrapper value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Holder != null)
            {
                writer.WritePropertyName("binCount");
                WriteBinCountValue(writer, value.Holder);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a binning's members in the order intervalClosed, underflow, overflow, binSize,
        /// binCount. intervalClosed is a converted string. underflow and overflow come from Start
        /// and End through WriteChartExOptionalValueAlt. binSize and binCount reuse the nested
        /// writers that WriteBinSizeSpec and WriteBinCountSpec wrap, so one object can hold both a
        /// size and a count when both members are set.
        /// </summary>
        private static void WriteBinningOptions(JsonWriter writer, LineStyleFacade value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("intervalClosed");
                // ConvertBack runs before WriteValue, so the JSON holds the converted string and
                // not the stored one. Every string value in this file takes the same path.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Start != null)
            {
                writer.WritePropertyName("underflow");
                WriteChartExOptionalValueAlt(writer, value.Start);
            }
            if (value.End != null)
            {
                writer.WritePropertyName("overflow");
                WriteChartExOptionalValueAlt(writer, value.End);
            }
            if (value.Context != null)
            {
                writer.WritePropertyName("binSize");
                WriteValueContainer(writer, value.Context);
            }
            if (value.Source != null)
            {
                writer.WritePropertyName("binCount");
                WriteBinCountValue(writer, value.Source);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes statistics as an object with one string key, quartileMethod, taken from the Label
        /// member. A holder whose Label is null gives {}.
        /// </summary>
        private static void WriteQuartileStatistics(JsonWriter writer, LabelHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("quartileMethod");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one text item as {"v_": ...} through WriteOptionalNumberOrText. It has the same
        /// shape as WriteBinCountValue and WriteIndexedHolder, but serves the ChartTextItem type.
        /// </summary>
        private static void WriteIndexedValue(JsonWriter writer, ChartTextItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("v_");
                WriteOptionalNumberOrText(writer, value.Text);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a subtotal collection as an object with the single key idx. A collection whose
        /// Items is null gives {}, not an empty array, because the key is left out entirely.
        /// </summary>
        private static void WriteSubtotalIndex(JsonWriter writer, ChartTextItemCollection value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Items != null)
            {
                writer.WritePropertyName("idx");
                // The list itself, and how its entries are shaped, is left to
                // WriteChartExSeriesList.
                WriteChartExSeriesList(writer, value.Items);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes five layout members in the order parentLabelLayout, visibility, statistics,
        /// subtotals, extLst. WriteSeriesLayoutSettings opens with the same five keys, in the same
        /// order and through the same writers, and then adds aggregation and binning. The two types
        /// therefore give matching JSON for the members they share.
        /// </summary>
        private static void WriteSeriesDataOptions(JsonWriter writer, ChartSeriesData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Format != null)
            {
                writer.WritePropertyName("parentLabelLayout");
                WriteStringValueElement(writer, value.Format);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("visibility");
                // The visibility key holds the Layout member as WriteBoxWhiskerOptions writes it.
                // The Data member goes under statistics, and the Items member under subtotals.
                WriteBoxWhiskerOptions(writer, value.Layout);
            }
            if (value.Data != null)
            {
                writer.WritePropertyName("statistics");
                WriteQuartileStatistics(writer, value.Data);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("subtotals");
                WriteSubtotalIndex(writer, value.Items);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"aggregation": ...} from the Axis member through WriteEmptyChartExOption. With
        /// Axis null the result is {}.
        /// </summary>
        private static void WriteAggregationOptions(JsonWriter writer, AxisContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Axis != null)
            {
                writer.WritePropertyName("aggregation");
                WriteEmptyChartExOption(writer, value.Axis);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"binning": ...} from the Legend member through WriteBinningOptions.
        /// WriteSeriesLayoutSettings writes the same key the same way as its last member.
        /// </summary>
        private static void WriteBinningContainer(JsonWriter writer, LegendContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Legend != null)
            {
                writer.WritePropertyName("binning");
                WriteBinningOptions(writer, value.Legend);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes up to seven keys: the five of WriteSeriesDataOptions, then aggregation and
        /// binning as WriteAggregationOptions and WriteBinningContainer write them alone. For
        /// example, a container with only Data and Legend set gives
        /// {"statistics":{...},"binning":{...}}, because every unset member is skipped rather than
        /// written as null. WriteChartSeriesOptions places this object under layoutPr.
        /// </summary>
        private static void WriteSeriesLayoutSettings(JsonWriter writer, ChartContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Format != null)
            {
                writer.WritePropertyName("parentLabelLayout");
                WriteStringValueElement(writer, value.Format);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("visibility");
                WriteBoxWhiskerOptions(writer, value.Layout);
            }
            if (value.Data != null)
            {
                writer.WritePropertyName("statistics");
                WriteQuartileStatistics(writer, value.Data);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("subtotals");
                WriteSubtotalIndex(writer, value.Items);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            if (value.Axis != null)
            {
                writer.WritePropertyName("aggregation");
                WriteEmptyChartExOption(writer, value.Axis);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("binning");
                WriteBinningOptions(writer, value.Legend);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one formatted point with the keys idx, spPr and extLst. The index goes through
        /// WriteOptionalNumberOrText, and the Drawing member goes through WriteShapeProperties, the
        /// same writer every other spPr in this file uses.
        /// </summary>
        private static void WriteSeriesPointStyle(JsonWriter writer, ChartTextContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("idx");
                WriteOptionalNumberOrText(writer, value.Text);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes three string flags, seriesName, categoryName and value, from the Name, Title and
        /// Description members in that order. A flag appears only when its member is non-null, so a
        /// flag that was never set and one that was set stay distinct in the JSON.
        /// </summary>
        private static void WriteDataLabelVisibility(JsonWriter writer, ChartNameInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("seriesName");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Title != null)
            {
                writer.WritePropertyName("categoryName");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            if (value.Description != null)
            {
                writer.WritePropertyName("value");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a single data label. idx comes first. Then follow the same pos, numFmt, spPr,
        /// txPr, visibility and separator members that WriteDataLabelsGroup writes for a whole
        /// group, and extLst comes last.
        /// </summary>
        private static void WriteDataLabelSettings(JsonWriter writer, SeriesInfo2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("idx");
                // The label's index is written through WriteOptionalNumberOrText, the same writer
                // used for idx in WriteSeriesPointStyle and WriteDataIndex.
                WriteOptionalNumberOrText(writer, value.Text);
            }
            if (value.Name != null)
            {
                writer.WritePropertyName("pos");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Label);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Line != null)
            {
                writer.WritePropertyName("txPr");
                WriteTextBody(writer, value.Line);
            }
            if (value.Info != null)
            {
                writer.WritePropertyName("visibility");
                WriteDataLabelVisibility(writer, value.Info);
            }
            if (value.Effect != null)
            {
                writer.WritePropertyName("separator");
                // The separator is written through WriteHeaderFooterText, so it comes out as
                // {"v_": "..."} rather than as a bare string.
                WriteHeaderFooterText(writer, value.Effect);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"idx": ...} from the Text member through WriteOptionalNumberOrText, for the
        /// CategoryTextItem type.
        /// </summary>
        private static void WriteDataIndex(JsonWriter writer, CategoryTextItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("idx");
                WriteOptionalNumberOrText(writer, value.Text);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the data labels of a series. The shared label settings come first, in the same
        /// order as in WriteDataLabelSettings but without idx. Next, dataLabel and dataLabelHidden
        /// hold two lists, and extLst closes the object. WriteChartSeriesOptions places this object
        /// under dataLabels.
        /// </summary>
        private static void WriteDataLabelsGroup(JsonWriter writer, SeriesBody value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("pos");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Label);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Line != null)
            {
                writer.WritePropertyName("txPr");
                WriteTextBody(writer, value.Line);
            }
            if (value.Info != null)
            {
                writer.WritePropertyName("visibility");
                WriteDataLabelVisibility(writer, value.Info);
            }
            if (value.Effect != null)
            {
                writer.WritePropertyName("separator");
                WriteHeaderFooterText(writer, value.Effect);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("dataLabel");
                // The per-label list comes from Items and is written by WriteChartExAxisList; each
                // entry's shape is decided there.
                WriteChartExAxisList(writer, value.Items);
            }
            if (value.Categories != null)
            {
                writer.WritePropertyName("dataLabelHidden");
                // The hidden-label list comes from the Categories member, written by
                // WriteChartExLabelList2.
                WriteChartExLabelList2(writer, value.Categories);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"v_": ...} from the Text member through WriteOptionalNumberOrText, for the
        /// ValueTextItem type.
        /// </summary>
        private static void WriteIndexedHolder(JsonWriter writer, ValueTextItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("v_");
                WriteOptionalNumberOrText(writer, value.Text);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one series with up to thirteen keys. layoutId, hidden and uniqueId are converted
        /// strings, and ownerIdx and formatIdx go through WriteOptionalNumberOrText. tx, spPr,
        /// dataPt, dataLabels, dataId, layoutPr and axisId each go to their own writer, and extLst
        /// comes last. Through dataLabels and layoutPr this method reaches the label, statistics
        /// and binning writers above.
        /// </summary>
        private static void WriteChartSeriesOptions(JsonWriter writer, ChartDocument value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("layoutId");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Title != null)
            {
                writer.WritePropertyName("hidden");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            if (value.Text != null)
            {
                writer.WritePropertyName("ownerIdx");
                WriteOptionalNumberOrText(writer, value.Text);
            }
            if (value.Description != null)
            {
                writer.WritePropertyName("uniqueId");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            if (value.Subtitle != null)
            {
                writer.WritePropertyName("formatIdx");
                WriteOptionalNumberOrText(writer, value.Subtitle);
            }
            if (value.Colors != null)
            {
                writer.WritePropertyName("tx");
                WriteChartExTextContent(writer, value.Colors);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Elements != null)
            {
                writer.WritePropertyName("dataPt");
                WriteChartExFormatList2(writer, value.Elements);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("dataLabels");
                WriteDataLabelsGroup(writer, value.Series);
            }
            if (value.Style != null)
            {
                writer.WritePropertyName("dataId");
                // dataId is the only member in this file written through WriteIntValue; every
                // other number goes through one of the WriteOptionalNumberOrText helpers.
                WriteIntValue(writer, value.Style);
            }
            if (value.Chart != null)
            {
                writer.WritePropertyName("layoutPr");
                // layoutPr holds the full seven-key layout from WriteSeriesLayoutSettings, not the
                // five-key form written by WriteSeriesDataOptions.
                WriteSeriesLayoutSettings(writer, value.Chart);
            }
            if (value.Values != null)
            {
                writer.WritePropertyName("axisId");
                WriteChartExPointList(writer, value.Values);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a legend. pos, align and overlay are converted strings from the Name, Title and
        /// Description members; spPr, txPr and extLst follow. WriteChartOptions places this object
        /// under legend.
        /// </summary>
        private static void WriteLegendOptions(JsonWriter writer, ChartSeriesInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("pos");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Title != null)
            {
                writer.WritePropertyName("align");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            if (value.Description != null)
            {
                writer.WritePropertyName("overlay");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Line != null)
            {
                writer.WritePropertyName("txPr");
                WriteTextBody(writer, value.Line);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a plot surface with only two possible keys, spPr and extLst. WritePlotAreaRegion
        /// places it under plotSurface.
        /// </summary>
        private static void WritePlotSurface(JsonWriter writer, DrawingHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a plot area region. plotSurface comes first, then the series list from Charts
        /// through WriteChartExRangeList, then extLst. The series themselves are written by the
        /// list writer, not here.
        /// </summary>
        private static void WritePlotAreaRegion(JsonWriter writer, ChartSheet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Drawing != null)
            {
                writer.WritePropertyName("plotSurface");
                WritePlotSurface(writer, value.Drawing);
            }
            if (value.Charts != null)
            {
                writer.WritePropertyName("series");
                WriteChartExRangeList(writer, value.Charts);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the plot area. plotAreaRegion comes first, then the axis list from Labels through
        /// WriteChartExBlockList, then spPr and extLst. Last are the n_ string and the c_ list from
        /// Tables through WriteChartExTextList, so these two keys follow extLst in the output.
        /// </summary>
        private static void WritePlotAreaOptions(JsonWriter writer, ChartWorkbook value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Sheet != null)
            {
                writer.WritePropertyName("plotAreaRegion");
                WritePlotAreaRegion(writer, value.Sheet);
            }
            if (value.Labels != null)
            {
                writer.WritePropertyName("axis");
                WriteChartExBlockList(writer, value.Labels);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Drawing);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            if (value.Name != null)
            {
                // n_ is a converted string from the Name member. c_ takes its list from the Tables
                // member.
                writer.WritePropertyName("n_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Tables != null)
            {
                writer.WritePropertyName("c_");
                WriteChartExTextList(writer, value.Tables);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the top of a chart: title through WriteChartTitle, then plotArea, legend and
        /// extLst. From here the calls run down through WritePlotAreaOptions, WritePlotAreaRegion
        /// and WritePlotSurface to WriteShapeProperties. They also run through WriteLegendOptions
        /// to the same shape and text writers, so one call emits the nested tree of every non-null
        /// part below it.
        /// </summary>
        private static void WriteChartOptions(JsonWriter writer, ChartPackage value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("title");
                WriteChartTitle(writer, value.Title);
            }
            if (value.Workbook != null)
            {
                writer.WritePropertyName("plotArea");
                WritePlotAreaOptions(writer, value.Workbook);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("legend");
                WriteLegendOptions(writer, value.Series);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionItem(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes header and footer options. alignWithMargins, differentOddEven and differentFirst
        /// are converted strings from the Name, Title and Description members. Six texts follow, in
        /// the order oddHeader, oddFooter, evenHeader, evenFooter, firstHeader, firstFooter, taken
        /// from the Shadow, Glow, SoftEdge, Reflection, Bevel and Outline members.
        /// WriteHeaderFooterText writes each one as {"v_": "..."}.
        /// </summary>
        private static void WriteHeaderFooterOptions(JsonWriter writer, EffectStyles value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("alignWithMargins");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Title != null)
            {
                writer.WritePropertyName("differentOddEven");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            if (value.Description != null)
            {
                writer.WritePropertyName("differentFirst");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            if (value.Shadow != null)
            {
                writer.WritePropertyName("oddHeader");
                WriteHeaderFooterText(writer, value.Shadow);
            }
            if (value.Glow != null)
            {
                writer.WritePropertyName("oddFooter");
                WriteHeaderFooterText(writer, value.Glow);
            }
            if (value.SoftEdge != null)
            {
                writer.WritePropertyName("evenHeader");
                WriteHeaderFooterText(writer, value.SoftEdge);
            }
            if (value.Reflection != null)
            {
                writer.WritePropertyName("evenFooter");
                WriteHeaderFooterText(writer, value.Reflection);
            }
            if (value.Bevel != null)
            {
                writer.WritePropertyName("firstHeader");
                WriteHeaderFooterText(writer, value.Bevel);
            }
            if (value.Outline != null)
            {
                writer.WritePropertyName("firstFooter");
                WriteHeaderFooterText(writer, value.Outline);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a text run as {"v_": "..."}, with the string converted like every other string
        /// here. Besides the six header and footer slots, data label separators also come through
        /// this method. A run whose Text is null gives {}.
        /// </summary>
        private static void WriteHeaderFooterText(JsonWriter writer, TextRun2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("v_");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes six margins, each through WriteOptionalNumberOrTextAlt. Top goes under l, Bottom
        /// under r, Left under t, Right under b, DiagonalDown under header and DiagonalUp under
        /// footer. The JSON key, not the member name, is what a reader of the output sees.
        /// </summary>
        private static void WritePageMargins(JsonWriter writer, BorderStyles value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Top != null)
            {
                writer.WritePropertyName("l");
                WriteOptionalNumberOrTextAlt(writer, value.Top);
            }
            if (value.Bottom != null)
            {
                writer.WritePropertyName("r");
                WriteOptionalNumberOrTextAlt(writer, value.Bottom);
            }
            if (value.Left != null)
            {
                writer.WritePropertyName("t");
                WriteOptionalNumberOrTextAlt(writer, value.Left);
            }
            if (value.Right != null)
            {
                writer.WritePropertyName("b");
                WriteOptionalNumberOrTextAlt(writer, value.Right);
            }
            if (value.DiagonalDown != null)
            {
                writer.WritePropertyName("header");
                WriteOptionalNumberOrTextAlt(writer, value.DiagonalDown);
            }
            if (value.DiagonalUp != null)
            {
                writer.WritePropertyName("footer");
                WriteOptionalNumberOrTextAlt(writer, value.DiagonalUp);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes page setup members. MainSection, AltSection, LegendPart, PlotPart and AxisPart go
        /// under paperSize, firstPageNumber, horizontalDpi, verticalDpi and copies, through
        /// WriteOptionalNumberOrText. TitleText, SubtitleText, FormulaText and FormatCode go under
        /// orientation, blackAndWhite, draft and useFirstPageNumber, as converted strings. Keys
        /// follow the order of the checks, so the three numbers horizontalDpi, verticalDpi and
        /// copies come after the four strings.
        /// </summary>
        private static void WritePageSetup(JsonWriter writer, ChartExPartSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.MainSection != null)
            {
                writer.WritePropertyName("paperSize");
                WriteOptionalNumberOrText(writer, value.MainSection);
            }
            if (value.AltSection != null)
            {
                writer.WritePropertyName("firstPageNumber");
                WriteOptionalNumberOrText(writer, value.AltSection);
            }
            if (value.TitleText != null)
            {
                writer.WritePropertyName("orientation");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TitleText));
            }
            if (value.SubtitleText != null)
            {
                writer.WritePropertyName("blackAndWhite");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.SubtitleText));
            }
            if (value.FormulaText != null)
            {
                writer.WritePropertyName("draft");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FormulaText));
            }
            if (value.FormatCode != null)
            {
                writer.WritePropertyName("useFirstPageNumber");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FormatCode));
            }
            if (value.LegendPart != null)
            {
                writer.WritePropertyName("horizontalDpi");
                WriteOptionalNumberOrText(writer, value.LegendPart);
            }
            if (value.PlotPart != null)
            {
                writer.WritePropertyName("verticalDpi");
                WriteOptionalNumberOrText(writer, value.PlotPart);
            }
            if (value.AxisPart != null)
            {
                writer.WritePropertyName("copies");
                WriteOptionalNumberOrText(writer, value.AxisPart);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes page layout options. headerFooter comes from DataPart, pageMargins from ViewPart
        /// and pageSetup from StylePart, each through its own writer above. A set with all three
        /// null gives {}.
        /// </summary>
        private static void WritePageLayoutOptions(JsonWriter writer, ChartExStyleSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.DataPart != null)
            {
                writer.WritePropertyName("headerFooter");
                WriteHeaderFooterOptions(writer, value.DataPart);
            }
            if (value.ViewPart != null)
            {
                writer.WritePropertyName("pageMargins");
                WritePageMargins(writer, value.ViewPart);
            }
            if (value.StylePart != null)
            {
                writer.WritePropertyName("pageSetup");
                WritePageSetup(writer, value.StylePart);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes up to twelve theme color keys, all converted strings: bg1, tx1, bg2, tx2, accent1
        /// to accent6, hlink and folHlink. They are taken, in that order, from the Heading,
        /// Subheading, Footnote, Prefix, Suffix, Unit, Source, Category, Series, Value, Note and
        /// Tag members. No color value is checked or reshaped here; whatever ConvertBack returns is
        /// written.
        /// </summary>
        private static void WriteThemeColors(JsonWriter writer, ChartExStringSet value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Heading != null)
            {
                writer.WritePropertyName("bg1");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Heading));
            }
            if (value.Subheading != null)
            {
                writer.WritePropertyName("tx1");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subheading));
            }
            if (value.Footnote != null)
            {
                writer.WritePropertyName("bg2");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Footnote));
            }
            if (value.Prefix != null)
            {
                writer.WritePropertyName("tx2");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Prefix));
            }
            if (value.Suffix != null)
            {
                writer.WritePropertyName("accent1");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Suffix));
            }
            if (value.Unit != null)
            {
                writer.WritePropertyName("accent2");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Unit));
            }
            if (value.Source != null)
            {
                writer.WritePropertyName("accent3");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
            }
            if (value.Category != null)
            {
                writer.WritePropertyName("accent4");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Category));
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("accent5");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Series));
            }
            if (value.Value != null)
            {
                writer.WritePropertyName("accent6");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            if (value.Note != null)
            {
                writer.WritePropertyName("hlink");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Note));
            }
            if (value.Tag != null)
            {
                writer.WritePropertyName("folHlink");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes text run properties in a fixed order: lang, altLang, sz, b, i, u, strike,
        /// baseline, ln, the four font slots latin, ea, cs and sym, and rtl. The four font slots
        /// take the Top, Left, Width and Height members in that order, each through WriteTextFont.
        /// The Margin member goes under rtl through WriteValElement.
        /// </summary>
        private static void WriteTextRunProperties(JsonWriter writer, ShapeProperties5 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("lang");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("altLang");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            if (value.Geometry != null)
            {
                writer.WritePropertyName("sz");
                WriteOptionalNumberOrText(writer, value.Geometry);
            }
            if (value.Description != null)
            {
                writer.WritePropertyName("b");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
            }
            if (value.Title != null)
            {
                writer.WritePropertyName("i");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            if (value.Subtitle != null)
            {
                writer.WritePropertyName("u");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));
            }
            if (value.Caption != null)
            {
                writer.WritePropertyName("strike");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            if (value.Border != null)
            {
                writer.WritePropertyName("baseline");
                // baseline is written with WriteOptionalNumberOrTextB, while sz a few keys above
                // uses WriteOptionalNumberOrText. The two numbers go through different helpers.
                WriteOptionalNumberOrTextB(writer, value.Border);
            }
            if (value.Font != null)
            {
                // The run's outline goes through WriteLineProperties, the same writer a shape uses
                // for its ln.
                writer.WritePropertyName("ln");
                WriteLineProperties(writer, value.Font);
            }
            if (value.Top != null)
            {
                writer.WritePropertyName("latin");
                WriteTextFont(writer, value.Top);
            }
            if (value.Left != null)
            {
                writer.WritePropertyName("ea");
                WriteTextFont(writer, value.Left);
            }
            if (value.Width != null)
            {
                writer.WritePropertyName("cs");
                WriteTextFont(writer, value.Width);
            }
            if (value.Height != null)
            {
                writer.WritePropertyName("sym");
                WriteTextFont(writer, value.Height);
            }
            if (value.Margin != null)
            {
                writer.WritePropertyName("rtl");
                WriteValElement(writer, value.Margin);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes shape properties. bwMode is a converted string and xfrm goes through
        /// DrawingJsonWriter.WriteTransform. ln comes from Fill through WriteLineProperties,
        /// scene3d from Legend through WriteScene3D, sp3d from Axis through Write3DProperties, and
        /// extLst from Plot. Nearly every chart part above sends its spPr here, so a change to this
        /// object's keys shows up throughout the chart JSON.
        /// </summary>
        private static void WriteShapeProperties(JsonWriter writer, SheetElement value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("bwMode");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("xfrm");
                DrawingJsonWriter.WriteTransform(writer, value.Layout);
            }
            if (value.Fill != null)
            {
                writer.WritePropertyName("ln");
                WriteLineProperties(writer, value.Fill);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("scene3d");
                WriteScene3D(writer, value.Legend);
            }
            if (value.Axis != null)
            {
                writer.WritePropertyName("sp3d");
                Write3DProperties(writer, value.Axis);
            }
            if (value.Plot != null)
            {
                writer.WritePropertyName("extLst");
                // This extLst goes through WriteExtensionList, as do those of the scene and
                // backdrop below. The chart parts above write their extLst through
                // WriteExtensionItem instead.
                WriteExtensionList(writer, value.Plot);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps the Settings member under the single key custGeom, written by WriteCustomGeometry.
        /// With Settings null the result is {}.
        /// </summary>
        private static void WriteCustomGeometryWrapper(JsonWriter writer, SettingsHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Settings != null)
            {
                writer.WritePropertyName("custGeom");
                WriteCustomGeometry(writer, value.Settings);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps the Options member under the single key prstGeom. With Options null the result is
        /// {}.
        /// </summary>
        private static void WritePresetGeometry(JsonWriter writer, OptionsHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Options != null)
            {
                writer.WritePropertyName("prstGeom");
                WritePresetGeometry(writer, value.Options);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps the Formatting member under the single key effectLst. With Formatting null the
        /// result is {}.
        /// </summary>
        private static void WriteEffectList(JsonWriter writer, FormattingHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Formatting != null)
            {
                writer.WritePropertyName("effectLst");
                WriteEffectList(writer, value.Formatting);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Wraps the Geometry member under the single key effectDag, written through
        /// WriteDrawingFillChoice. With Geometry null the result is {}.
        /// </summary>
        private static void WriteEffectDag(JsonWriter writer, GeometryHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Geometry != null)
            {
                writer.WritePropertyName("effectDag");
                WriteDrawingFillChoice(writer, value.Geometry);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a camera. prst is a converted string from Name, fov comes from Brush through
        /// WriteOptionalNumberOrText, and zoom comes from Pen through WriteOptionalNumberOrTextB.
        /// rot comes from Effects through WriteRotation, the same rotation writer WriteLightRig
        /// uses.
        /// </summary>
        private static void WriteCamera(JsonWriter writer, StrokeStyle value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("prst");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("fov");
                WriteOptionalNumberOrText(writer, value.Brush);
            }
            if (value.Pen != null)
            {
                writer.WritePropertyName("zoom");
                WriteOptionalNumberOrTextB(writer, value.Pen);
            }
            if (value.Effects != null)
            {
                writer.WritePropertyName("rot");
                WriteRotation(writer, value.Effects);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a rotation as lat, lon and rev from the Primary, Secondary and Tertiary members,
        /// each through WriteOptionalNumberOrText. For example, a rotation with only Tertiary set
        /// gives {"rev": ...}.
        /// </summary>
        private static void WriteRotation(JsonWriter writer, ThreeColorScheme value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Primary != null)
            {
                writer.WritePropertyName("lat");
                WriteOptionalNumberOrText(writer, value.Primary);
            }
            if (value.Secondary != null)
            {
                writer.WritePropertyName("lon");
                WriteOptionalNumberOrText(writer, value.Secondary);
            }
            if (value.Tertiary != null)
            {
                writer.WritePropertyName("rev");
                WriteOptionalNumberOrText(writer, value.Tertiary);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a light rig. rig and dir are converted strings from the Text and Font members,
        /// followed by rot through WriteRotation.
        /// </summary>
        private static void WriteLightRig(JsonWriter writer, TextStyle4 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("rig");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            if (value.Font != null)
            {
                writer.WritePropertyName("dir");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
            }
            if (value.Effects != null)
            {
                writer.WritePropertyName("rot");
                WriteRotation(writer, value.Effects);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a 3D scene: camera from Outline, lightRig from TextStyle, backdrop from Shadow
        /// and extLst from Layout. WriteShapeProperties calls this method for scene3d. From here
        /// the calls fan out to WriteCamera and WriteLightRig, which both reach WriteRotation, and
        /// to WriteBackdrop, which reaches WriteAnchorPoint and WriteVector3.
        /// </summary>
        private static void WriteScene3D(JsonWriter writer, ElementFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Outline != null)
            {
                writer.WritePropertyName("camera");
                WriteCamera(writer, value.Outline);
            }
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("lightRig");
                WriteLightRig(writer, value.TextStyle);
            }
            if (value.Shadow != null)
            {
                writer.WritePropertyName("backdrop");
                WriteBackdrop(writer, value.Shadow);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Layout);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a point as x, y and z from the Top, Bottom and Side members, each through
        /// WriteOptionalNumberOrText. WriteBackdrop places it under anchor.
        /// </summary>
        private static void WriteAnchorPoint(JsonWriter writer, CornerRadii value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Top != null)
            {
                writer.WritePropertyName("x");
                WriteOptionalNumberOrText(writer, value.Top);
            }
            if (value.Bottom != null)
            {
                writer.WritePropertyName("y");
                WriteOptionalNumberOrText(writer, value.Bottom);
            }
            if (value.Side != null)
            {
                writer.WritePropertyName("z");
                WriteOptionalNumberOrText(writer, value.Side);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a vector as dx, dy and dz from the Left, Top and Right members, each through
        /// WriteOptionalNumberOrText. WriteBackdrop uses it for both norm and up.
        /// </summary>
        private static void WriteVector3(JsonWriter writer, Padding value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Left != null)
            {
                writer.WritePropertyName("dx");
                WriteOptionalNumberOrText(writer, value.Left);
            }
            if (value.Top != null)
            {
                writer.WritePropertyName("dy");
                WriteOptionalNumberOrText(writer, value.Top);
            }
            if (value.Right != null)
            {
                writer.WritePropertyName("dz");
                WriteOptionalNumberOrText(writer, value.Right);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a backdrop. anchor goes through WriteAnchorPoint, norm from Inner and up from
        /// Outer both go through WriteVector3, and extLst comes from Frame. Leaving out one of the
        /// two vectors leaves out only its key.
        /// </summary>
        private static void WriteBackdrop(JsonWriter writer, ShadowFormat value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Corners != null)
            {
                writer.WritePropertyName("anchor");
                WriteAnchorPoint(writer, value.Corners);
            }
            if (value.Inner != null)
            {
                writer.WritePropertyName("norm");
                WriteVector3(writer, value.Inner);
            }
            if (value.Outer != null)
            {
                writer.WritePropertyName("up");
                WriteVector3(writer, value.Outer);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes line properties. w comes from Anchor through WriteOptionalNumberOrText, and cap,
        /// cmpd and algn are converted strings from the Label, Format and Unit members. headEnd and
        /// tailEnd come from Start and End through WriteLineEnd. Both shape properties and text run
        /// properties send their ln here, so both share this key set.
        /// </summary>
        private static void WriteLineProperties(JsonWriter writer, AxisLabel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Anchor != null)
            {
                writer.WritePropertyName("w");
                WriteOptionalNumberOrText(writer, value.Anchor);
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("cap");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            if (value.Format != null)
            {
                writer.WritePropertyName("cmpd");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Format));
            }
            if (value.Unit != null)
            {
                writer.WritePropertyName("algn");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Unit));
            }
            if (value.Start != null)
            {
                writer.WritePropertyName("headEnd");
                WriteLineEnd(writer, value.Start);
            }
            if (value.End != null)
            {
                writer.WritePropertyName("tailEnd");
                WriteLineEnd(writer, value.End);
            }
            writer.WriteEndObject();
        }
    }
}
