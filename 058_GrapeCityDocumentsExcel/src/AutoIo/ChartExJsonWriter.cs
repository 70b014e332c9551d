/*
 * Turns an in-memory ChartEx chart model into JSON through a Newtonsoft JsonWriter, starting at
 * WriteChartExDocument and recursing one static method per model type. Every writer follows the
 * same contract. A null argument becomes a JSON null. Otherwise it writes one object that holds a
 * key only for each non-null member, always in the fixed order of its if-blocks. Plain strings
 * pass through ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack before being
 * written. Measure-like members go through WriteOptionalNumberOrText, and collections go to list
 * writers such as WriteChartExFormatList. The only shared state is the JsonWriter passed down the
 * calls: a caller writes a property name and the callee must then write exactly one value.
 */
namespace GrapeCity.Documents.Excel.AutoIo;
using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)

using System.Linq;
using OptionsHolder = GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder; // two imported namespaces hold this name: the one this file means
using SeriesList = GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesList; // two imported namespaces hold this name: the one this file means
using DataPoint = GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint; // two imported namespaces hold this name: the one this file means
using LineStyle2 = GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2; // two imported namespaces hold this name: the one this file means
using Newtonsoft.Json;
using System.IO;
using GrapeCity.Documents.Excel.AutoIo.ChartEx;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

internal partial class ChartExJsonWriter
{
    /// <summary>
    /// Entry point for the whole chart. A null holder is written as a JSON null, so whatever slot
    /// the caller opened still receives one value. Otherwise the result is an object whose only
    /// possible key is "chartSpace". For example, a holder whose Document is null produces {}
    /// rather than null, which lets a reader tell "no holder" apart from "holder without a
    /// document".
    /// </summary>
    public static void WriteChartExDocument(JsonWriter jsonWriter, ChartExDataHolder dataHolder)
{
            if (dataHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            // From here to WriteEndObject there is no early return, so the object is always
            // closed. This matters because callers further up may still be inside their own
            // objects.
            jsonWriter.WriteStartObject();
            if (dataHolder.Document != null)
            {
                jsonWriter.WritePropertyName("chartSpace");
                // WriteChartSpace writes exactly one value, either an object or null, which
                // satisfies the property name just written.
                WriteChartSpace(jsonWriter, dataHolder.Document);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Maps the document's members to JSON keys in this order: Sheet→chartData, Workbook→chart,
        /// Drawing→spPr, Chart→txPr, Strings→clrMapOvr, Styles→printSettings, Metadata→extLst. The
        /// member names do not describe the keys, so the code below is the only record of the
        /// mapping. A document with only Sheet and Metadata set yields {"chartData":…, "extLst":…}
        /// with no other keys.
        /// </summary>
        private static void WriteChartSpace(JsonWriter jsonWriter, ChartEx.ChartExDocument document)
{
            // The null branch lets the method stand alone even though WriteChartExDocument already
            // checks Document before calling it.
            if (document == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (document.Sheet != null)
            {
                // Each WritePropertyName must be followed by exactly one nested write.
                // Newtonsoft's writer rejects a property name or WriteEndObject that arrives while
                // a name is still waiting for its value.
                jsonWriter.WritePropertyName("chartData");
                WriteChartData(jsonWriter, document.Sheet);
            }
            if (document.Workbook != null)
            {
                jsonWriter.WritePropertyName("chart");
                WriteChartOptions(jsonWriter, document.Workbook);
            }
            if (document.Drawing != null)
            {
                jsonWriter.WritePropertyName("spPr");
                WriteShapeProperties(jsonWriter, document.Drawing);
            }
            if (document.Chart != null)
            {
                jsonWriter.WritePropertyName("txPr");
                // Chart is written with WriteTextBody, so the chart-wide txPr uses the same
                // bodyPr/lstStyle/p layout as any other text body.
                WriteTextBody(jsonWriter, document.Chart);
            }
            if (document.Strings != null)
            {
                jsonWriter.WritePropertyName("clrMapOvr");
                WriteThemeColors(jsonWriter, document.Strings);
            }
            if (document.Styles != null)
            {
                jsonWriter.WritePropertyName("printSettings");
                WritePageLayoutOptions(jsonWriter, document.Styles);
            }
            if (document.Metadata != null)
            {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionItem(jsonWriter, document.Metadata);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Produces {"val": text} from RefText.Text. A null Text gives {} instead of "val": null,
        /// so the output never carries an explicit null for this key, only its absence.
        /// </summary>
        private static void WriteValElement(JsonWriter jsonWriter, RefText refText)
{
            if (refText == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (refText.Text != null)
            {
                jsonWriter.WritePropertyName("val");
                // This ConvertBack call is the single conversion step applied to every plain
                // string in this writer. Changing it here without changing the other call sites
                // would make string keys inconsistent across the output.
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(refText.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Same shape as WriteValElement but under the key "uri". The only input is TextItem.Text,
        /// and a null Text yields an empty object.
        /// </summary>
        private static void WriteUriElement(JsonWriter jsonWriter, TextItem textItem)
{
            if (textItem == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (textItem.Text != null)
            {
                jsonWriter.WritePropertyName("uri");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(textItem.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Wraps a TextItemList as {"ext": list}, with the list itself written by
        /// WriteChartExDataRefList. This one method serves every "extLst" except the one in
        /// WriteListStyle, which uses WriteExtensionList. A change here therefore alters the chart
        /// space, chart data, id extension and dimension data set outputs together.
        /// </summary>
        private static void WriteExtensionItem(JsonWriter jsonWriter, TextItemList textItemList)
{
            if (textItemList == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (textItemList.Items != null)
            {
                jsonWriter.WritePropertyName("ext");
                WriteChartExDataRefList(jsonWriter, textItemList.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Formula becomes "formatCode" and CachedText becomes "sourceLinked", both as converted
        /// strings. sourceLinked is written with WriteValue(string), so it stays a JSON string even
        /// when it holds a flag-like value.
        /// </summary>
        private static void WriteNumberFormat(JsonWriter jsonWriter, SeriesReference seriesReference)
{
            if (seriesReference == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (seriesReference.Formula != null)
            {
                jsonWriter.WritePropertyName("formatCode");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(seriesReference.Formula));
            }
            if (seriesReference.CachedText != null)
            {
                jsonWriter.WritePropertyName("sourceLinked");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(seriesReference.CachedText));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Code becomes "r:id" and Display becomes "autoUpdate". The colon in "r:id" is part of the
        /// key as written, not a namespace separator that JSON understands.
        /// </summary>
        private static void WriteExternalDataReference(JsonWriter jsonWriter, FormatCode formatCode)
{
            if (formatCode == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (formatCode.Code != null)
            {
                // The key is written literally; any consumer has to match the exact text "r:id".
                jsonWriter.WritePropertyName("r:id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(formatCode.Code));
            }
            if (formatCode.Display != null)
            {
                jsonWriter.WritePropertyName("autoUpdate");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(formatCode.Display));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Key becomes "dir" and Value becomes "v_", each converted independently. With only Value
        /// set, the result is {"v_": …} and "dir" is absent. Every "f" key in the dimension and
        /// formula-value writers goes through this method, so its shape applies to all of them.
        /// </summary>
        private static void WriteDirectionValue(JsonWriter jsonWriter, TextPair textPair)
{
            if (textPair == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (textPair.Key != null)
            {
                jsonWriter.WritePropertyName("dir");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(textPair.Key));
            }
            if (textPair.Value != null)
            {
                jsonWriter.WritePropertyName("v_");
                // "v_" carries a trailing underscore and "dir" does not; the names must match
                // exactly what the rest of the JSON pipeline expects.
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack( textPair.Value));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes {"val": …} from CellReference.Reference. The form of the value, number or text,
        /// is decided entirely by WriteOptionalNumberOrText, not here.
        /// </summary>
        private static void WriteIntValue(JsonWriter jsonWriter, CellReference cellReference)
{
            if (cellReference == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (cellReference.Reference != null)
            {
                jsonWriter.WritePropertyName("val");
                WriteOptionalNumberOrText(jsonWriter, cellReference.Reference);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Index "idx" comes from the reference through WriteOptionalNumberOrText, while "v_" is
        /// always a converted string. A data point with only Text set therefore gives {"v_": …}
        /// with no index.
        /// </summary>
        private static void WriteIndexedValue(JsonWriter jsonWriter, DataPoint dataPoint)
{
            if (dataPoint == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (dataPoint.Reference != null)
            {
                jsonWriter.WritePropertyName("idx");
                WriteOptionalNumberOrText(jsonWriter, dataPoint.Reference);
            }
            if (dataPoint.Text != null)
            {
                jsonWriter.WritePropertyName("v_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack( dataPoint.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a point cache: "ptCount" from Reference and "pt" from Points through
        /// WriteChartExLabelList. The two come from separate members and nothing here compares the
        /// count with the list length, so keeping them consistent is up to whoever builds the
        /// DataLevel.
        /// </summary>
        private static void WritePointCache(JsonWriter jsonWriter, DataLevel dataLevel)
{
            if (dataLevel == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (dataLevel.Reference != null)
            {
                // ptCount precedes pt in the output because of the order of these blocks, not
                // because of any sorting.
                jsonWriter.WritePropertyName("ptCount");
                WriteOptionalNumberOrText(jsonWriter, dataLevel.Reference);
            }
            if (dataLevel.Points != null)
            {
                jsonWriter.WritePropertyName("pt");
                WriteChartExLabelList(jsonWriter, dataLevel.Points);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes a dimension from CategoryData: Name→type, Header→f (through WriteDirectionValue),
        /// Levels→lvl (through WriteChartExAxisItemList). WriteDimensionReference produces the
        /// identical layout for CategoryDataSet, so a change to the key set usually has to be made
        /// in both.
        /// </summary>
        private static void WriteMultiLevelDimension(JsonWriter jsonWriter, CategoryData categoryData)
{
            if (categoryData == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (categoryData.Name != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(categoryData.Name));
            }
            if (categoryData.Header != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, categoryData.Header);
            }
            if (categoryData.Levels != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExAxisItemList(jsonWriter, categoryData.Levels);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Reduced form of the dimension writers: only "lvl", through the same
        /// WriteChartExAxisItemList, with no type or formula.
        /// </summary>
        private static void WriteLevelList(JsonWriter jsonWriter, LevelList levelList)
{
            if (levelList == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (levelList.Levels != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExAxisItemList(jsonWriter, levelList.Levels);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Same keys and helpers as WriteMultiLevelDimension, applied to CategoryDataSet. For
        /// example, a set with Name and Levels but no Header produces {"type": …, "lvl": …}.
        /// </summary>
        private static void WriteDimensionReference(JsonWriter jsonWriter, CategoryDataSet categoryDataSet)
{
            if (categoryDataSet == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (categoryDataSet.Name != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(categoryDataSet.Name));
            }
            if (categoryDataSet.Header != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, categoryDataSet.Header);
            }
            if (categoryDataSet.Levels != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExAxisItemList(jsonWriter, categoryDataSet.Levels);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// "idx" and "v_" use two different helpers: WriteOptionalNumberOrText for Reference and
        /// WriteOptionalNumberOrTextAlt for Value. Editing one helper does not change the other
        /// key's formatting.
        /// </summary>
        private static void WriteIndexedLevelValue(JsonWriter jsonWriter, DataItem dataItem)
{
            if (dataItem == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (dataItem.Reference != null)
            {
                jsonWriter.WritePropertyName("idx");
                WriteOptionalNumberOrText(jsonWriter, dataItem.Reference);
            }
            if (dataItem.Value != null)
            {
                jsonWriter.WritePropertyName("v_");
                // This is the only call to WriteOptionalNumberOrTextAlt in this file; every other
                // optional value uses WriteOptionalNumberOrText.
                WriteOptionalNumberOrTextAlt(jsonWriter, dataItem.Value);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Numeric cache layout: "ptCount" from Reference, "formatCode" from Text as a converted
        /// string, and "pt" from Items through WriteChartExSubtotalList. This differs from
        /// WritePointCache by the extra formatCode key and by the list writer used for pt.
        /// </summary>
        private static void WriteNumericCache(JsonWriter jsonWriter, ValueData valueData)
{
            if (valueData == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (valueData.Reference != null)
            {
                jsonWriter.WritePropertyName("ptCount");
                WriteOptionalNumberOrText(jsonWriter, valueData.Reference);
            }
            if (valueData.Text != null)
            {
                jsonWriter.WritePropertyName("formatCode");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(valueData.Text));
            }
            if (valueData.Items != null)
            {
                jsonWriter.WritePropertyName("pt");
                WriteChartExSubtotalList(jsonWriter, valueData.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// String-level dimension from ValueSeries: Name→type, Header→f, Items→lvl through
        /// WriteChartExDataPointSeqList. It differs from WriteMultiLevelDimension only in the list
        /// writer used for lvl.
        /// </summary>
        private static void WriteStringLevelDimension(JsonWriter jsonWriter, ValueSeries valueSeries)
{
            if (valueSeries == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (valueSeries.Name != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(valueSeries.Name));
            }
            if (valueSeries.Header != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, valueSeries.Header);
            }
            if (valueSeries.Items != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExDataPointSeqList(jsonWriter, valueSeries.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Holds only the "lvl" list, written through WriteChartExDataPointSeqList as in the string
        /// dimension writers.
        /// </summary>
        private static void WriteStringLevelList(JsonWriter jsonWriter, ItemList itemList)
{
            if (itemList == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (itemList.Items != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExDataPointSeqList(jsonWriter, itemList.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Same layout as WriteStringLevelDimension but for ValueSeriesSet; the two need to change
        /// together if a key is added.
        /// </summary>
        private static void WriteStringDimension(JsonWriter jsonWriter, ValueSeriesSet valueSeriesSet)
{
            if (valueSeriesSet == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (valueSeriesSet.Name != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(valueSeriesSet.Name));
            }
            if (valueSeriesSet.Header != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, valueSeriesSet.Header);
            }
            if (valueSeriesSet.Items != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteChartExDataPointSeqList(jsonWriter, valueSeriesSet.Items);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes "id" from Reference through WriteOptionalNumberOrText and "extLst" from TextItems
        /// through WriteExtensionItem.
        /// </summary>
        private static void WriteIdExtension(JsonWriter jsonWriter, ReferenceData referenceData)
{
            if (referenceData == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (referenceData.Reference != null)
            {
                jsonWriter.WritePropertyName("id");
                WriteOptionalNumberOrText(jsonWriter, referenceData.Reference);
            }
            if (referenceData.TextItems != null)
            {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionItem(jsonWriter, referenceData.TextItems);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Wraps a ChartEx SeriesList as {"numDim": …}; the alias above fixes SeriesList to the
        /// ChartEx namespace type.
        /// </summary>
        private static void WriteNumericDimensionData(JsonWriter jsonWriter, SeriesList seriesList)
{
            if (seriesList == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (seriesList.Series != null)
            {
                jsonWriter.WritePropertyName("numDim");
                WriteChartExDataDimensionList(jsonWriter, seriesList.Series);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Wraps a CategoryList as {"strDim": …}, with the items written by
        /// WriteChartExSeriesRefList.
        /// </summary>
        private static void WriteStringDimensionData(JsonWriter jsonWriter, CategoryList categoryList)
{
            if (categoryList == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (categoryList.Categories != null)
            {
                jsonWriter.WritePropertyName("strDim");
                WriteChartExSeriesRefList(jsonWriter, categoryList.Categories);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Combines the keys of WriteIdExtension, WriteNumericDimensionData and
        /// WriteStringDimensionData in one object: id, extLst, numDim, strDim. For example, a set
        /// with only Series and Categories gives {"numDim": …, "strDim": …}. Numeric dimensions are
        /// always written before string dimensions.
        /// </summary>
        private static void WriteDimensionDataSet(JsonWriter jsonWriter, ChartDataSet chartDataSet)
{
            if (chartDataSet == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (chartDataSet.Reference != null)
            {
                jsonWriter.WritePropertyName("id");
                WriteOptionalNumberOrText(jsonWriter, chartDataSet.Reference);
            }
            if (chartDataSet.Texts != null)
            {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionItem(jsonWriter, chartDataSet.Texts);
            }
            if (chartDataSet.Series != null)
            {
                jsonWriter.WritePropertyName("numDim");
                WriteChartExDataDimensionList(jsonWriter, chartDataSet.Series);
            }
            if (chartDataSet.Categories != null)
            {
                jsonWriter.WritePropertyName("strDim");
                WriteChartExSeriesRefList(jsonWriter, chartDataSet.Categories);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Top of the chart data branch: Format→externalData (WriteExternalDataReference),
        /// Data→data (WriteChartExFormatList), Texts→extLst (WriteExtensionItem). It is reached
        /// from WriteChartSpace through document.Sheet.
        /// </summary>
        private static void WriteChartData(JsonWriter jsonWriter, ChartDataSource chartDataSource)
{
            if (chartDataSource == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (chartDataSource.Format != null)
            {
                jsonWriter.WritePropertyName("externalData");
                WriteExternalDataReference(jsonWriter, chartDataSource.Format);
            }
            if (chartDataSource.Data != null)
            {
                jsonWriter.WritePropertyName("data");
                WriteChartExFormatList(jsonWriter, chartDataSource.Data);
            }
            if (chartDataSource.Texts != null)
            {
                jsonWriter.WritePropertyName("extLst");
                WriteExtensionItem(jsonWriter, chartDataSource.Texts);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Formula plus value: Name→f through WriteDirectionValue and Shape→v through
        /// WriteHeaderFooterText. WriteFormulaValueRef writes the same two keys for ShapeBinding,
        /// and WriteValueOnly writes only "v".
        /// </summary>
        private static void WriteFormulaValueCell(JsonWriter jsonWriter, DrawingLabel drawingLabel)
{
            if (drawingLabel == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (drawingLabel.Name != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, drawingLabel.Name);
            }
            if (drawingLabel.Shape != null)
            {
                jsonWriter.WritePropertyName("v");
                WriteHeaderFooterText(jsonWriter, drawingLabel.Shape);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Value without a formula: only "v", through WriteHeaderFooterText.
        /// </summary>
        private static void WriteValueOnly(JsonWriter jsonWriter, ShapeHolder shapeHolder)
{
            if (shapeHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shapeHolder.Shape != null)
            {
                jsonWriter.WritePropertyName("v");
                WriteHeaderFooterText(jsonWriter, shapeHolder.Shape);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Same f/v layout as WriteFormulaValueCell, on ShapeBinding. An object with only Shape set
        /// matches WriteValueOnly's output exactly.
        /// </summary>
        private static void WriteFormulaValueRef(JsonWriter jsonWriter, ShapeBinding shapeBinding)
{
            if (shapeBinding == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shapeBinding.Name != null)
            {
                jsonWriter.WritePropertyName("f");
                WriteDirectionValue(jsonWriter, shapeBinding.Name);
            }
            if (shapeBinding.Shape != null)
            {
                jsonWriter.WritePropertyName("v");
                WriteHeaderFooterText(jsonWriter, shapeBinding.Shape);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Single-member wrapper {"pPr": …}. The paragraph-property object itself comes from
        /// WriteParagraphProperties, which WriteParagraph, WriteTextField and WriteListStyle also
        /// use.
        /// </summary>
        private static void WriteParagraphPropsHolder(JsonWriter jsonWriter, StyleHolder styleHolder)
{
            if (styleHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (styleHolder.Style != null)
            {
                jsonWriter.WritePropertyName("pPr");
                WriteParagraphProperties(jsonWriter, styleHolder.Style);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Single-member wrapper {"r": …} around one text run written by WriteTextRun.
        /// </summary>
        private static void WriteTextRunHolder(JsonWriter jsonWriter, ElementHolder elementHolder)
{
            if (elementHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (elementHolder.Element != null)
            {
                jsonWriter.WritePropertyName("r");
                WriteTextRun(jsonWriter, elementHolder.Element);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Single-member wrapper {"br": …}; the break is written by WriteLineBreakProperties and so
        /// carries at most an "rPr".
        /// </summary>
        private static void WriteLineBreakHolder(JsonWriter jsonWriter, FrameHolder frameHolder)
{
            if (frameHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (frameHolder.Frame != null)
            {
                jsonWriter.WritePropertyName("br");
                WriteLineBreakProperties(jsonWriter, frameHolder.Frame);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Single-member wrapper {"fld": …} around WriteTextField. OptionsHolder here is the
        /// ChartEx type chosen by the alias at the top.
        /// </summary>
        private static void WriteTextFieldHolder(JsonWriter jsonWriter, OptionsHolder optionsHolder)
{
            if (optionsHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (optionsHolder.Options != null)
            {
                jsonWriter.WritePropertyName("fld");
                WriteTextField(jsonWriter, optionsHolder.Options);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Single-member wrapper {"endParaRPr": …}. These five holder writers each emit one
        /// paragraph child alone, whereas WriteParagraph puts all of them in one object.
        /// </summary>
        private static void WriteEndParagraphRunHolder(JsonWriter jsonWriter, FrameHolder2 frameHolder)
{
            if (frameHolder == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (frameHolder.Frame != null)
            {
                jsonWriter.WritePropertyName("endParaRPr");
                WriteTextCharacterProperties(jsonWriter, frameHolder.Frame);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes one paragraph from FillSettings: Primary→pPr, Gradient→r, Pattern→br,
        /// Texture→fld, Solid→endParaRPr. Each key appears at most once, so "r" is a single run
        /// object, not an array. A paragraph with only Gradient and Solid set gives {"r": …,
        /// "endParaRPr": …}.
        /// </summary>
        private static void WriteParagraph(JsonWriter jsonWriter, FillSettings fillSettings)
{
            if (fillSettings == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (fillSettings.Primary != null)
            {
                jsonWriter.WritePropertyName("pPr");
                WriteParagraphProperties(jsonWriter, fillSettings.Primary);
            }
            if (fillSettings.Gradient != null)
            {
                jsonWriter.WritePropertyName("r");
                WriteTextRun(jsonWriter, fillSettings.Gradient);
            }
            if (fillSettings.Pattern != null)
            {
                jsonWriter.WritePropertyName("br");
                WriteLineBreakProperties(jsonWriter, fillSettings.Pattern);
            }
            if (fillSettings.Texture != null)
            {
                jsonWriter.WritePropertyName("fld");
                WriteTextField(jsonWriter, fillSettings.Texture);
            }
            if (fillSettings.Solid != null)
            {
                jsonWriter.WritePropertyName("endParaRPr");
                WriteTextCharacterProperties(jsonWriter, fillSettings.Solid);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Name becomes "n_" as a converted string and Fills becomes "c_" through
        /// WriteDrawingItemList. The trailing underscores are part of the key names.
        /// </summary>
        private static void WriteNamedComponent(JsonWriter jsonWriter, StyleGroup styleGroup)
{
            if (styleGroup == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (styleGroup.Name != null)
            {
                jsonWriter.WritePropertyName("n_");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack( styleGroup.Name));
            }
            if (styleGroup.Fills != null)
            {
                jsonWriter.WritePropertyName("c_");
                WriteDrawingItemList(jsonWriter, styleGroup.Fills);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Text body layout: ShapeProperties→bodyPr (WriteBodyProperties), PictureFill→lstStyle
        /// (WriteListStyle), Styles→p (WriteDrawingChoice). WriteChartSpace uses this for the
        /// chart's "txPr".
        /// </summary>
        private static void WriteTextBody(JsonWriter jsonWriter, DocumentStyles documentStyles)
{
            if (documentStyles == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (documentStyles.ShapeProperties != null)
            {
                jsonWriter.WritePropertyName("bodyPr");
                WriteBodyProperties(jsonWriter, documentStyles.ShapeProperties);
            }
            if (documentStyles.PictureFill != null)
            {
                jsonWriter.WritePropertyName("lstStyle");
                WriteListStyle(jsonWriter, documentStyles.PictureFill);
            }
            if (documentStyles.Styles != null)
            {
                jsonWriter.WritePropertyName("p");
                WriteDrawingChoice(jsonWriter, documentStyles.Styles);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes 13 possible body keys. Five of them come from measures through
        /// WriteOptionalNumberOrText: rot, lIns, tIns, rIns, bIns. The other eight are converted
        /// strings: vertOverflow, horzOverflow, vert, wrap, rtlCol, anchor, anchorCtr, upright. The
        /// member names (Title, Caption, Tag…) do not describe the keys, so use this code as the
        /// mapping. For example, only WidthMeasure and Tag set yields {"lIns": …, "anchor": …}.
        /// </summary>
        private static void WriteBodyProperties(JsonWriter jsonWriter, ShapeProperties4 shapeProperties)
{
            if (shapeProperties == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shapeProperties.AnchorMeasure != null)
            {
                jsonWriter.WritePropertyName("rot");
                WriteOptionalNumberOrText(jsonWriter, shapeProperties.AnchorMeasure);
            }
            if (shapeProperties.Title != null)
            {
                jsonWriter.WritePropertyName("vertOverflow");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Title));
            }
            if (shapeProperties.Description != null)
            {
                jsonWriter.WritePropertyName("horzOverflow");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Description));
            }
            if (shapeProperties.AltText != null)
            {
                jsonWriter.WritePropertyName("vert");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.AltText));
            }
            if (shapeProperties.Caption != null)
            {
                jsonWriter.WritePropertyName("wrap");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Caption));
            }
            if (shapeProperties.WidthMeasure != null)
            {
                jsonWriter.WritePropertyName("lIns");
                WriteOptionalNumberOrText(jsonWriter, shapeProperties.WidthMeasure);
            }
            if (shapeProperties.HeightMeasure != null)
            {
                jsonWriter.WritePropertyName("tIns");
                WriteOptionalNumberOrText(jsonWriter, shapeProperties.HeightMeasure);
            }
            if (shapeProperties.OffsetMeasure != null)
            {
                jsonWriter.WritePropertyName("rIns");
                WriteOptionalNumberOrText(jsonWriter, shapeProperties.OffsetMeasure);
            }
            if (shapeProperties.RotationMeasure != null)
            {
                jsonWriter.WritePropertyName("bIns");
                WriteOptionalNumberOrText(jsonWriter, shapeProperties.RotationMeasure);
            }
            if (shapeProperties.Label != null)
            {
                jsonWriter.WritePropertyName("rtlCol");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Label));
            }
            if (shapeProperties.Tag != null)
            {
                jsonWriter.WritePropertyName("anchor");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Tag));
            }
            if (shapeProperties.Note != null)
            {
                jsonWriter.WritePropertyName("anchorCtr");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Note));
            }
            if (shapeProperties.Keywords != null)
            {
                jsonWriter.WritePropertyName("upright");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeProperties.Keywords));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// A text run: Color→rPr through WriteTextCharacterProperties and Stops→t through
        /// WriteDrawingTextChoice. A run with no text still yields an object, possibly empty.
        /// </summary>
        private static void WriteTextRun(JsonWriter jsonWriter, GradientFill gradientFill)
{
            if (gradientFill == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (gradientFill.Color != null)
            {
                jsonWriter.WritePropertyName("rPr");
                WriteTextCharacterProperties(jsonWriter, gradientFill.Color);
            }
            if (gradientFill.Stops != null)
            {
                jsonWriter.WritePropertyName("t");
                WriteDrawingTextChoice(jsonWriter, gradientFill.Stops);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// A line break carries only run properties: Color→rPr. Every other member of PatternFill
        /// is ignored by this writer.
        /// </summary>
        private static void WriteLineBreakProperties(JsonWriter jsonWriter, PatternFill patternFill)
{
            if (patternFill == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (patternFill.Color != null)
            {
                jsonWriter.WritePropertyName("rPr");
                WriteTextCharacterProperties(jsonWriter, patternFill.Color);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Text field layout: Name→id and Path→type as converted strings, then Color→rPr, Paint→pPr
        /// and Stop→t through the same helpers used by runs and paragraphs. The field is written as
        /// one object with these keys in this order.
        /// </summary>
        private static void WriteTextField(JsonWriter jsonWriter, TextureFill textureFill)
{
            if (textureFill == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (textureFill.Name != null)
            {
                jsonWriter.WritePropertyName("id");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack( textureFill.Name));
            }
            if (textureFill.Path != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack( textureFill.Path));
            }
            if (textureFill.Color != null)
            {
                jsonWriter.WritePropertyName("rPr");
                WriteTextCharacterProperties(jsonWriter, textureFill.Color);
            }
            if (textureFill.Paint != null)
            {
                jsonWriter.WritePropertyName("pPr");
                WriteParagraphProperties(jsonWriter, textureFill.Paint);
            }
            if (textureFill.Stop != null)
            {
                jsonWriter.WritePropertyName("t");
                WriteDrawingTextChoice(jsonWriter, textureFill.Stop);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// List style with a one-step offset. Layer1 maps to "defPPr", and LayerN for N from 2 to
        /// 10 maps to "lvl(N-1)pPr"; for example, Layer4 becomes "lvl3pPr" and Layer10 becomes
        /// "lvl9pPr". Every level is written by WriteParagraphProperties.
        /// </summary>
        private static void WriteListStyle(JsonWriter jsonWriter, PictureFill pictureFill)
{
            if (pictureFill == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (pictureFill.Layer1 != null)
            {
                jsonWriter.WritePropertyName("defPPr");
                // All ten levels share the one paragraph-properties writer, so a change there
                // alters every list level at once.
                WriteParagraphProperties(jsonWriter, pictureFill.Layer1);
            }
            if (pictureFill.Layer2 != null)
            {
                jsonWriter.WritePropertyName("lvl1pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer2);
            }
            if (pictureFill.Layer3 != null)
            {
                jsonWriter.WritePropertyName("lvl2pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer3);
            }
            if (pictureFill.Layer4 != null)
            {
                jsonWriter.WritePropertyName("lvl3pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer4);
            }
            if (pictureFill.Layer5 != null)
            {
                jsonWriter.WritePropertyName("lvl4pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer5);
            }
            if (pictureFill.Layer6 != null)
            {
                jsonWriter.WritePropertyName("lvl5pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer6);
            }
            if (pictureFill.Layer7 != null)
            {
                jsonWriter.WritePropertyName("lvl6pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer7);
            }
            if (pictureFill.Layer8 != null)
            {
                jsonWriter.WritePropertyName("lvl7pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer8);
            }
            if (pictureFill.Layer9 != null)
            {
                jsonWriter.WritePropertyName("lvl8pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer9);
            }
            if (pictureFill.Layer10 != null)
            {
                jsonWriter.WritePropertyName("lvl9pPr");
                WriteParagraphProperties(jsonWriter, pictureFill.Layer10);
            }
            if (pictureFill.ImageData != null)
            {
                jsonWriter.WritePropertyName("extLst");
                // This extLst goes through WriteExtensionList, a different method from the
                // WriteExtensionItem used for the other extLst keys, so its JSON shape is set
                // elsewhere.
                WriteExtensionList(jsonWriter, pictureFill.ImageData);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Writes up to 26 paragraph-property keys in a fixed order. First the margins, level,
        /// indent and alignment group, then the bullet keys (buClrTx through buBlip), then defRPr
        /// and the three spacing keys. Numeric-like values use WriteOptionalNumberOrText, and flags
        /// like rtl or eaLnBrk are converted strings. Each bullet member is checked on its own, so
        /// if both Transform and Format are set, both "buClrTx" and "buClr" are written; nothing
        /// here picks only one.
        /// </summary>
        private static void WriteParagraphProperties(JsonWriter jsonWriter, ShapeInfo shapeInfo)
{
            if (shapeInfo == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shapeInfo.RefA != null)
            {
                jsonWriter.WritePropertyName("marL");
                // marL, marR, lvl, indent and defTabSz all go through WriteOptionalNumberOrText,
                // while algn and the line-break flags are plain converted strings.
                WriteOptionalNumberOrText(jsonWriter, shapeInfo.RefA);
            }
            if (shapeInfo.RefB != null)
            {
                jsonWriter.WritePropertyName("marR");
                WriteOptionalNumberOrText(jsonWriter, shapeInfo.RefB);
            }
            if (shapeInfo.RefC != null)
            {
                jsonWriter.WritePropertyName("lvl");
                WriteOptionalNumberOrText(jsonWriter, shapeInfo.RefC);
            }
            if (shapeInfo.RefD != null)
            {
                jsonWriter.WritePropertyName("indent");
                WriteOptionalNumberOrText(jsonWriter, shapeInfo.RefD);
            }
            if (shapeInfo.NameText != null)
            {
                jsonWriter.WritePropertyName("algn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.NameText));
            }
            if (shapeInfo.RefE != null)
            {
                jsonWriter.WritePropertyName("defTabSz");
                WriteOptionalNumberOrText(jsonWriter, shapeInfo.RefE);
            }
            if (shapeInfo.IdText != null)
            {
                jsonWriter.WritePropertyName("rtl");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.IdText));
            }
            if (shapeInfo.LabelText != null)
            {
                jsonWriter.WritePropertyName("eaLnBrk");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.LabelText));
            }
            if (shapeInfo.NoteText != null)
            {
                jsonWriter.WritePropertyName("latinLnBrk");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.NoteText));
            }
            if (shapeInfo.CodeText != null)
            {
                jsonWriter.WritePropertyName("hangingPunct");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.CodeText));
            }
            if (shapeInfo.TitleText != null)
            {
                jsonWriter.WritePropertyName("fontAlgn");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shapeInfo.TitleText));
            }
            if (shapeInfo.Transform != null)
            {
                jsonWriter.WritePropertyName("buClrTx");
                // WriteBulletColorFollowText reads nothing from Transform, so this key is always
                // written as {} when the member is non-null.
                WriteBulletColorFollowText(jsonWriter, shapeInfo.Transform);
            }
            if (shapeInfo.Format != null)
            {
                jsonWriter.WritePropertyName("buClr");
                // WriteColorChoice is also used for "solidFill" in WriteFillProperties, so the
                // bullet color and fill color share one JSON shape.
                WriteColorChoice(jsonWriter, shapeInfo.Format);
            }
            if (shapeInfo.StyleColor != null)
            {
                jsonWriter.WritePropertyName("buSzTx");
                WriteBulletSizeFollowText(jsonWriter, shapeInfo.StyleColor);
            }
            if (shapeInfo.StyleLine != null)
            {
                jsonWriter.WritePropertyName("buSzPct");
                WriteBulletSizePercent(jsonWriter, shapeInfo.StyleLine);
            }
            if (shapeInfo.StyleFill != null)
            {
                jsonWriter.WritePropertyName("buSzPts");
                WriteBulletSizePoints(jsonWriter, shapeInfo.StyleFill);
            }
            if (shapeInfo.TextBody != null)
            {
                jsonWriter.WritePropertyName("buFontTx");
                WriteBulletFontFollowText(jsonWriter, shapeInfo.TextBody);
            }
            if (shapeInfo.TextLabel != null)
            {
                jsonWriter.WritePropertyName("buFont");
                WriteTextFont(jsonWriter, shapeInfo.TextLabel);
            }
            if (shapeInfo.Geometry != null)
            {
                jsonWriter.WritePropertyName("buNone");
                // Like buClrTx, buSzTx and buFontTx, this key is an empty-object presence marker:
                // its writer emits {} whatever the Geometry holds.
                WriteBulletNone(jsonWriter, shapeInfo.Geometry);
            }
            if (shapeInfo.Line != null)
            {
                jsonWriter.WritePropertyName("buAutoNum");
                WriteBulletAutoNumber(jsonWriter, shapeInfo.Line);
            }
            if (shapeInfo.Fill != null)
            {
                jsonWriter.WritePropertyName("buChar");
                WriteBulletChar(jsonWriter, shapeInfo.Fill);
            }
            if (shapeInfo.Effects != null)
            {
                jsonWriter.WritePropertyName("buBlip");
                WriteBulletPicture(jsonWriter, shapeInfo.Effects);
            }
            if (shapeInfo.Detail != null)
            {
                jsonWriter.WritePropertyName("defRPr");
                // defRPr uses the same character-properties writer as rPr and endParaRPr, so
                // default run properties look the same as explicit ones.
                WriteTextCharacterProperties(jsonWriter, shapeInfo.Detail);
            }
            if (shapeInfo.ItemA != null)
            {
                jsonWriter.WritePropertyName("lnSpc");
                // lnSpc, spcBef and spcAft all pass through WriteSpacing. Each can therefore hold
                // spcPct, spcPts, or both, if both members are set.
                WriteSpacing(jsonWriter, shapeInfo.ItemA);
            }
            if (shapeInfo.ItemB != null)
            {
                jsonWriter.WritePropertyName("spcBef");
                WriteSpacing(jsonWriter, shapeInfo.ItemB);
            }
            if (shapeInfo.ItemC != null)
            {
                jsonWriter.WritePropertyName("spcAft");
                WriteSpacing(jsonWriter, shapeInfo.ItemC);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Presence marker. A non-null ArrowHead always produces {} and a null one produces null;
        /// none of its members are read. The same holds for WriteBulletSizeFollowText,
        /// WriteBulletFontFollowText and WriteBulletNone.
        /// </summary>
        private static void WriteBulletColorFollowText(JsonWriter jsonWriter, ArrowHead arrowHead)
{
            if (arrowHead == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Emits {} for any non-null ShadowEffect. Only whether the member is set reaches the JSON.
        /// </summary>
        private static void WriteBulletSizeFollowText(JsonWriter jsonWriter, ShadowEffect shadowEffect)
{
            if (shadowEffect == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Percent size is written from ShadowText.Text as a converted string under "val". This
        /// differs from WriteBulletSizePoints, whose val goes through WriteOptionalNumberOrText.
        /// </summary>
        private static void WriteBulletSizePercent(JsonWriter jsonWriter, ShadowText shadowText)
{
            if (shadowText == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shadowText.Text != null)
            {
                jsonWriter.WritePropertyName("val");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(shadowText.Text));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Point size: ShadowOffset.Measure becomes "val" through WriteOptionalNumberOrText. A null
        /// Measure gives {}.
        /// </summary>
        private static void WriteBulletSizePoints(JsonWriter jsonWriter, ShadowOffset shadowOffset)
{
            if (shadowOffset == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shadowOffset.Measure != null)
            {
                jsonWriter.WritePropertyName("val");
                WriteOptionalNumberOrText(jsonWriter, shadowOffset.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Emits {} for any non-null GlowEffect, marking that the bullet font follows the text.
        /// </summary>
        private static void WriteBulletFontFollowText(JsonWriter jsonWriter, GlowEffect glowEffect)
{
            if (glowEffect == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Emits {} for any non-null ReflectionEffect; the key name alone carries the meaning.
        /// </summary>
        private static void WriteBulletNone(JsonWriter jsonWriter, ReflectionEffect reflectionEffect)
{
            if (reflectionEffect == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Auto-numbered bullet: Name→type as a converted string and Measure→startAt through
        /// WriteOptionalNumberOrText. Either key may be missing; for example, only Name set gives
        /// {"type": …}.
        /// </summary>
        private static void WriteBulletAutoNumber(JsonWriter jsonWriter, ReflectionSettings reflectionSettings)
{
            if (reflectionSettings == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (reflectionSettings.Name != null)
            {
                jsonWriter.WritePropertyName("type");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(reflectionSettings.Name));
            }
            if (reflectionSettings.Measure != null)
            {
                jsonWriter.WritePropertyName("startAt");
                WriteOptionalNumberOrText(jsonWriter, reflectionSettings.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Bullet character: HyperlinkTarget.Address is converted and written under "char". No
        /// other member is read.
        /// </summary>
        private static void WriteBulletChar(JsonWriter jsonWriter, HyperlinkTarget hyperlinkTarget)
{
            if (hyperlinkTarget == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (hyperlinkTarget.Address != null)
            {
                jsonWriter.WritePropertyName("char");
                jsonWriter.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(hyperlinkTarget.Address));
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Picture bullet: Link goes under "blip" and is written by DrawingJsonWriter.WriteBlip.
        /// That call has to produce exactly one value to complete the property opened here.
        /// </summary>
        private static void WriteBulletPicture(JsonWriter jsonWriter, HyperlinkSettings hyperlinkSettings)
{
            if (hyperlinkSettings == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (hyperlinkSettings.Link != null)
            {
                jsonWriter.WritePropertyName("blip");
                DrawingJsonWriter.WriteBlip(jsonWriter, hyperlinkSettings.Link);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// The parameter is the fully qualified Drawing.LineStyle2, because the LineStyle2 alias at
        /// the top refers to the ChartEx type. Dash becomes "spcPct" and Join becomes "spcPts"; if
        /// both are non-null, both keys appear.
        /// </summary>
        private static void WriteSpacing(JsonWriter jsonWriter, GrapeCity.Documents.Excel.AutoIo.Drawing.LineStyle2 lineStyle)
{
            if (lineStyle == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (lineStyle.Dash != null)
            {
                jsonWriter.WritePropertyName("spcPct");
                WriteSpacingPercent(jsonWriter, lineStyle.Dash);
            }
            if (lineStyle.Join != null)
            {
                jsonWriter.WritePropertyName("spcPts");
                WriteSpacingPoints(jsonWriter, lineStyle.Join);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Percent spacing: DashStyle2.Measure goes under "val" through WriteOptionalNumberOrText;
        /// a null Measure leaves {}.
        /// </summary>
        private static void WriteSpacingPercent(JsonWriter jsonWriter, DashStyle2 dashStyle)
{
            if (dashStyle == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (dashStyle.Measure != null)
            {
                jsonWriter.WritePropertyName("val");
                WriteOptionalNumberOrText(jsonWriter, dashStyle.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Point spacing has the same {"val": …} shape as the percent form, read from
        /// JoinStyle.Measure.
        /// </summary>
        private static void WriteSpacingPoints(JsonWriter jsonWriter, JoinStyle joinStyle)
{
            if (joinStyle == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (joinStyle.Measure != null)
            {
                jsonWriter.WritePropertyName("val");
                WriteOptionalNumberOrText(jsonWriter, joinStyle.Measure);
            }
            jsonWriter.WriteEndObject();
        }
        
        /// <summary>
        /// Fill properties: Shapes→noFill, Group→solidFill, Transform→gradFill, Drawing→blipFill,
        /// TextBox→pattFill, Layout→grpFill. Every non-null member is written, so more than one
        /// fill key can appear in the same object. blipFill is the only fill delegated to
        /// DrawingJsonWriter, through WriteBlipFill; the rest use helpers called by name here.
        /// </summary>
        private static void WriteFillProperties(JsonWriter jsonWriter, ShapeSettings shapeSettings)
{
            if (shapeSettings == null)
            {
                jsonWriter.WriteNull();
                return;
            }
            jsonWriter.WriteStartObject();
            if (shapeSettings.Shapes != null)
            {
                jsonWriter.WritePropertyName("noFill");
                WriteNoFill(jsonWriter, shapeSettings.Shapes);
            }
            if (shapeSettings.Group != null)
            {
                jsonWriter.WritePropertyName("solidFill");
                WriteColorChoice(jsonWriter, shapeSettings.Group);
            }
            if (shapeSettings.Transform != null)
            {
                jsonWriter.WritePropertyName("gradFill");
                WriteGradientFill(jsonWriter, shapeSettings.Transform);
            }
            if (shapeSettings.Drawing != null)
            {
                jsonWriter.WritePropertyName("blipFill");
                // DrawingJsonWriter.WriteBlipFill must write exactly one value to close the
                // "blipFill" property before the next key.
                DrawingJsonWriter.WriteBlipFill(jsonWriter, shapeSettings.Drawing);
            }
            if (shapeSettings.TextBox != null)
            {
                jsonWriter.WritePropertyName("pattFill");
                WritePatternFill(jsonWriter, shapeSettings.TextBox);
            }
            if (shapeSettings.Layout != null)
            {
                jsonWriter.WritePropertyName("grpFill");
                WriteGroupFill(jsonWriter, shapeSettings.Layout);
            }
            jsonWriter.WriteEndObject();
        }
}
