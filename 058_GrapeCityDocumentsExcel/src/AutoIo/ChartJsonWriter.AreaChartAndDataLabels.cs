/*
 * Converts in-memory chart model objects to JSON through a Newtonsoft JsonWriter, with one static
 * method per model type. Each method writes a single JSON object whose keys match Office Open XML
 * chart element names such as ser, dLbls, numRef and extLst. The pattern is the same everywhere: a
 * null argument writes a JSON null; otherwise the method opens an object, writes one key for each
 * non-null member in a fixed order, and closes the object. Nested members are handed to other
 * Write methods, so data flows from chart groups down through series, label settings, data
 * sources, caches and points. Plain strings are passed through the ConvertBack of the shared
 * XmlEntityEscaper converter before they are written, and the JsonWriter is the only state the
 * methods share.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    using Newtonsoft.Json;

    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// Writes axId from DataItems, extLst from DataLayout, then grouping, varyColors, ser,
        /// dLbls and dropLines, in that order. Members that are null are skipped, so a model with
        /// only LinkFormat set produces {"varyColors": ...}, and a model with nothing set produces
        /// {}. WriteBarChartGroup uses this same key sequence, with gapDepth placed in front.
        /// </summary>
        static void WriteAreaChart(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartWrapperData value)
        {
            // A null model still has to produce a value, because a caller may already have written
            // a property name for it. Writing an explicit JSON null satisfies the writer, which
            // expects exactly one value after a name.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            // JSON key order follows the order of these checks, not the order in which members are
            // declared on the model. A missing member drops its key entirely rather than writing a
            // null.
            writer.WriteStartObject();
            if (value.DataItems != null)
            {
                // Every key written below is followed by exactly one helper call, and that call
                // must write one complete value (an object, array or null) to keep the JSON well
                // formed.
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.DataItems);
            }
            if (value.DataLayout != null)
            {
                // The extLst key is written right after axId here, before the grouping and series
                // keys, not at the end of the object.
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.DataLayout);
            }
            if (value.NameValue != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.NameValue);
            }
            if (value.LinkFormat != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.LinkFormat);
            }
            if (value.LinkedItems != null)
            {
                writer.WritePropertyName("ser");
                // The series list goes through WriteDataLabelItemList and the group-level labels
                // go through WriteDataLabels. Both are written under their own keys, so one group
                // can carry both.
                WriteDataLabelItemList(writer, value.LinkedItems);
            }
            if (value.LinkStyle != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.LinkStyle);
            }
            if (value.LinkTrend != null)
            {
                writer.WritePropertyName("dropLines");
                // dropLines uses the same writer as leaderLines and hiLowLines, so it can only
                // carry shape properties.
                WriteLeaderLines(writer, value.LinkTrend);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} from Text, or {} when Text is null. The area, bar and pie group
        /// writers all use this method for their grouping key.
        /// </summary>
        static void WriteGrouping(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartNameHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("val");
                // The JSON gets whatever ConvertBack returns for the model string, not the raw
                // string itself. Every direct string value in this class goes through the same
                // converter instance.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a single optional strRef key, handing TickLabels to WriteStringReference. An
        /// empty holder gives {}.
        /// </summary>
        static void WriteCategoryTextRef(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TickHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TickLabels != null)
            {
                writer.WritePropertyName("strRef");
                WriteStringReference(writer, value.TickLabels);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a single optional v key whose content comes from WriteDrawingStringValue.
        /// </summary>
        static void WriteValueWrapper(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ShapeHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.ShapeFormat != null)
            {
                writer.WritePropertyName("v");
                WriteDrawingStringValue(writer, value.ShapeFormat);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Combines the shapes of WriteCategoryTextRef and WriteValueWrapper, writing strRef first
        /// and then v. Nothing chooses between the two, so both keys appear when both members are
        /// set. WriteLineSeriesHeader uses this method for the series tx key.
        /// </summary>
        static void WriteSeriesText(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TickLabels != null)
            {
                writer.WritePropertyName("strRef");
                WriteStringReference(writer, value.TickLabels);
            }
            if (value.ShapeFormat != null)
            {
                writer.WritePropertyName("v");
                WriteDrawingStringValue(writer, value.ShapeFormat);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a series marker as symbol, size, spPr and extLst. WriteLineSeriesBody and
        /// WriteLineSeriesHeader use it for their marker key; that object is different from the
        /// plain marker flag in WriteLineChartSettings.
        /// </summary>
        static void WriteMarker(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartTextInfo value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            // The symbol comes from TextValue and is written as its own nested {"val": ...}
            // object, not as a bare string.
            if (value.TextValue != null)
            {
                writer.WritePropertyName("symbol");
                WriteMarkerSymbol(writer, value.TextValue);
            }
            if (value.TextStyleInfo != null)
            {
                // The size goes through WriteMarkerSize, which writes its number with
                // WriteNullableChartNumber instead of the WriteNullableChartValue used for gap
                // depth and similar values.
                writer.WritePropertyName("size");
                WriteMarkerSize(writer, value.TextStyleInfo);
            }
            if (value.FontFormat != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.FontFormat);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Layout);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} from Value after converting it, or {} when Value is null.
        /// </summary>
        static void WriteMarkerSymbol(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TextValueHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Value != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} through WriteNullableChartNumber, so the number formatting is
        /// whatever that helper chooses.
        /// </summary>
        static void WriteMarkerSize(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TextStyleHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartNumber(writer, value.TextStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes layout from GridLines and tx from AxisInfo. These are the same two keys and
        /// helpers that open WriteDataLabelEntry, WriteDataLabelsOptions and WriteLabelShape.
        /// </summary>
        static void WriteChartTitle(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisInfoHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.GridLines != null)
            {
                writer.WritePropertyName("layout");
                WritePlotAreaLayout(writer, value.GridLines);
            }
            if (value.AxisInfo != null)
            {
                writer.WritePropertyName("tx");
                WriteChartTextBody(writer, value.AxisInfo);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the label formatting block: numFmt, spPr, txPr, dLblPos, six show flags and
        /// separator, in that order. WriteDataLabelEntry, WriteDataLabels, WriteDataLabelsOptions
        /// and WritePieDataLabels end with the same sequence. The member feeding each key differs
        /// by type, so the mapping has to be checked in every method.
        /// </summary>
        static void WriteDataLabelSettings(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Options != null)
            {
                // Options supplies numFmt. WriteNumberFormat writes both formatCode and
                // sourceLinked as converted strings.
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Options);
            }
            if (value.FontFormat != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.FontFormat);
            }
            if (value.DataTable != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.DataTable);
            }
            if (value.ErrorStyle != null)
            {
                // The label position is a nested {"val": ...} object produced by
                // WriteDataLabelPosition.
                writer.WritePropertyName("dLblPos");
                WriteDataLabelPosition(writer, value.ErrorStyle);
            }
            // The six flags always come out in the order showLegendKey, showVal, showCatName,
            // showSerName, showPercent, showBubbleSize. Their members are not named after them;
            // here FillFormat feeds showLegendKey and ShadowFormat feeds showCatName.
            if (value.FillFormat != null)
            {
                writer.WritePropertyName("showLegendKey");
                WriteValAttribute(writer, value.FillFormat);
            }
            if (value.OutlineFormat != null)
            {
                writer.WritePropertyName("showVal");
                WriteValAttribute(writer, value.OutlineFormat);
            }
            if (value.ShadowFormat != null)
            {
                writer.WritePropertyName("showCatName");
                WriteValAttribute(writer, value.ShadowFormat);
            }
            if (value.GlowFormat != null)
            {
                writer.WritePropertyName("showSerName");
                WriteValAttribute(writer, value.GlowFormat);
            }
            if (value.SoftEdgeFormat != null)
            {
                writer.WritePropertyName("showPercent");
                WriteValAttribute(writer, value.SoftEdgeFormat);
            }
            if (value.ReflectionFormat != null)
            {
                writer.WritePropertyName("showBubbleSize");
                WriteValAttribute(writer, value.ReflectionFormat);
            }
            // The separator is a drawing string value, not a flag, and it is always the last key
            // of the label block.
            if (value.ShapeFormat != null)
            {
                writer.WritePropertyName("separator");
                WriteDrawingStringValue(writer, value.ShapeFormat);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one individual data label: idx, extLst, delete, layout and tx, followed by the
        /// full label formatting block from WriteDataLabelSettings. extLst comes second here,
        /// directly after idx, not at the end.
        /// </summary>
        static void WriteDataLabelEntry(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.PrimarySeries != null)
            {
                // idx uses WritePointCount, the same helper as ptCount and order, so index and
                // count share one JSON shape.
                writer.WritePropertyName("idx");
                WritePointCount(writer, value.PrimarySeries);
            }
            if (value.ChartLayout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.ChartLayout);
            }
            if (value.BorderFormat != null)
            {
                // delete is written before layout and text, so a label marked deleted still
                // carries any other members that are set. Nothing here suppresses them.
                writer.WritePropertyName("delete");
                WriteValAttribute(writer, value.BorderFormat);
            }
            if (value.GridLines != null)
            {
                writer.WritePropertyName("layout");
                WritePlotAreaLayout(writer, value.GridLines);
            }
            if (value.AxisInfo != null)
            {
                writer.WritePropertyName("tx");
                WriteChartTextBody(writer, value.AxisInfo);
            }
            // From numFmt onward the keys and helpers match WriteDataLabelSettings exactly, with
            // SeriesLabels feeding numFmt and the remaining members keeping the same names.
            if (value.SeriesLabels != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.SeriesLabels);
            }
            if (value.FontFormat != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.FontFormat);
            }
            if (value.DataTable != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.DataTable);
            }
            if (value.ErrorStyle != null)
            {
                writer.WritePropertyName("dLblPos");
                WriteDataLabelPosition(writer, value.ErrorStyle);
            }
            if (value.FillFormat != null)
            {
                writer.WritePropertyName("showLegendKey");
                WriteValAttribute(writer, value.FillFormat);
            }
            if (value.OutlineFormat != null)
            {
                writer.WritePropertyName("showVal");
                WriteValAttribute(writer, value.OutlineFormat);
            }
            if (value.ShadowFormat != null)
            {
                writer.WritePropertyName("showCatName");
                WriteValAttribute(writer, value.ShadowFormat);
            }
            if (value.GlowFormat != null)
            {
                writer.WritePropertyName("showSerName");
                WriteValAttribute(writer, value.GlowFormat);
            }
            if (value.SoftEdgeFormat != null)
            {
                writer.WritePropertyName("showPercent");
                WriteValAttribute(writer, value.SoftEdgeFormat);
            }
            if (value.ReflectionFormat != null)
            {
                writer.WritePropertyName("showBubbleSize");
                WriteValAttribute(writer, value.ReflectionFormat);
            }
            if (value.ShapeFormat != null)
            {
                writer.WritePropertyName("separator");
                WriteDrawingStringValue(writer, value.ShapeFormat);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a list of individual labels under dLbl (through WriteDataPointItemList) plus an
        /// optional extLst. It does not include the delete or show flags.
        /// </summary>
        static void WriteDataLabelItem(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesListHolder2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.SeriesItems != null)
            {
                writer.WritePropertyName("dLbl");
                WriteDataPointItemList(writer, value.SeriesItems);
            }
            if (value.ChartLayout != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.ChartLayout);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes only the delete flag, as a nested val attribute from Border.
        /// </summary>
        static void WriteDeleteFlag(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.BorderHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Border != null)
            {
                writer.WritePropertyName("delete");
                WriteValAttribute(writer, value.Border);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes showLeaderLines from SeriesFormat and leaderLines from TrendStyle. These are the
        /// same two keys that open WritePieDataLabels.
        /// </summary>
        static void WritePieLabelLeader(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.OutlineHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.SeriesFormat != null)
            {
                writer.WritePropertyName("showLeaderLines");
                WriteValAttribute(writer, value.SeriesFormat);
            }
            if (value.TrendStyle != null)
            {
                writer.WritePropertyName("leaderLines");
                WriteLeaderLines(writer, value.TrendStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes group- or series-level data labels: the dLbl list, extLst, delete,
        /// showLeaderLines and leaderLines, followed by the common label block. The area, bar and
        /// pie groups use it for their dLbls key, and so do both line series writers.
        /// </summary>
        static void WriteDataLabels(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Series != null)
            {
                writer.WritePropertyName("dLbl");
                // The per-point labels are written first, so consumers that read keys in order see
                // individual overrides before the shared defaults written below.
                WriteDataPointItemList(writer, value.Series);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            if (value.PrimaryShape != null)
            {
                writer.WritePropertyName("delete");
                WriteValAttribute(writer, value.PrimaryShape);
            }
            // SecondaryShape feeds showLeaderLines and PrimaryShape feeds delete; the member names
            // do not follow the keys.
            if (value.SecondaryShape != null)
            {
                writer.WritePropertyName("showLeaderLines");
                WriteValAttribute(writer, value.SecondaryShape);
            }
            if (value.Plot != null)
            {
                writer.WritePropertyName("leaderLines");
                WriteLeaderLines(writer, value.Plot);
            }
            // From here to the end, Layout, Position, AxisRef, Caption, Border, Fill, Outline,
            // Shadow, Glow, Bevel and TextStyle map to the same keys, in the same order, as in
            // WriteDataLabelsOptions and WritePieDataLabels.
            if (value.Layout != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Layout);
            }
            if (value.Position != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Position);
            }
            if (value.AxisRef != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.AxisRef);
            }
            if (value.Caption != null)
            {
                writer.WritePropertyName("dLblPos");
                WriteDataLabelPosition(writer, value.Caption);
            }
            if (value.Border != null)
            {
                writer.WritePropertyName("showLegendKey");
                WriteValAttribute(writer, value.Border);
            }
            if (value.Fill != null)
            {
                writer.WritePropertyName("showVal");
                WriteValAttribute(writer, value.Fill);
            }
            if (value.Outline != null)
            {
                writer.WritePropertyName("showCatName");
                WriteValAttribute(writer, value.Outline);
            }
            if (value.Shadow != null)
            {
                writer.WritePropertyName("showSerName");
                WriteValAttribute(writer, value.Shadow);
            }
            if (value.Glow != null)
            {
                writer.WritePropertyName("showPercent");
                WriteValAttribute(writer, value.Glow);
            }
            if (value.Bevel != null)
            {
                writer.WritePropertyName("showBubbleSize");
                WriteValAttribute(writer, value.Bevel);
            }
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("separator");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes layout and tx followed by the common label block. It has no idx, delete,
        /// leader-line or extLst keys.
        /// </summary>
        static void WriteDataLabelsOptions(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLayout value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TitleLayout != null)
            {
                writer.WritePropertyName("layout");
                WritePlotAreaLayout(writer, value.TitleLayout);
            }
            if (value.DataSource != null)
            {
                // DataSource feeds tx through WriteChartTextBody, while AxisRef below feeds txPr
                // through WriteDrawingTextBody. Two different helpers are used for the two text
                // keys.
                writer.WritePropertyName("tx");
                WriteChartTextBody(writer, value.DataSource);
            }
            if (value.Text != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Text);
            }
            if (value.Position != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Position);
            }
            if (value.AxisRef != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.AxisRef);
            }
            if (value.Name != null)
            {
                writer.WritePropertyName("dLblPos");
                WriteDataLabelPosition(writer, value.Name);
            }
            if (value.Border != null)
            {
                writer.WritePropertyName("showLegendKey");
                WriteValAttribute(writer, value.Border);
            }
            if (value.Fill != null)
            {
                writer.WritePropertyName("showVal");
                WriteValAttribute(writer, value.Fill);
            }
            if (value.Outline != null)
            {
                writer.WritePropertyName("showCatName");
                WriteValAttribute(writer, value.Outline);
            }
            if (value.Shadow != null)
            {
                writer.WritePropertyName("showSerName");
                WriteValAttribute(writer, value.Shadow);
            }
            if (value.Glow != null)
            {
                writer.WritePropertyName("showPercent");
                WriteValAttribute(writer, value.Glow);
            }
            if (value.Bevel != null)
            {
                writer.WritePropertyName("showBubbleSize");
                WriteValAttribute(writer, value.Bevel);
            }
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("separator");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes formatCode from Primary and sourceLinked from Secondary, each converted through
        /// ConvertBack. Either key can be missing: a model with only Primary set gives
        /// {"formatCode": ...} with no sourceLinked.
        /// </summary>
        static void WriteNumberFormat(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TextValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Primary != null)
            {
                writer.WritePropertyName("formatCode");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Primary));
            }
            if (value.Secondary != null)
            {
                writer.WritePropertyName("sourceLinked");
                // sourceLinked is written as a JSON string from the model's text, not as a JSON
                // boolean.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Secondary));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} from Name, or {} when Name is null. Every label writer here uses it
        /// for dLblPos.
        /// </summary>
        static void WriteDataLabelPosition(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.NameValue value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes showLeaderLines and leaderLines, then the common label block. This matches
        /// WriteDataLabels without its dLbl, extLst and delete keys.
        /// </summary>
        static void WritePieDataLabels(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Shape != null)
            {
                writer.WritePropertyName("showLeaderLines");
                WriteValAttribute(writer, value.Shape);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("leaderLines");
                WriteLeaderLines(writer, value.Anchor);
            }
            if (value.Text != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Text);
            }
            if (value.Position != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Position);
            }
            if (value.AxisRef != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.AxisRef);
            }
            if (value.Name != null)
            {
                writer.WritePropertyName("dLblPos");
                WriteDataLabelPosition(writer, value.Name);
            }
            if (value.Border != null)
            {
                writer.WritePropertyName("showLegendKey");
                WriteValAttribute(writer, value.Border);
            }
            if (value.Fill != null)
            {
                writer.WritePropertyName("showVal");
                WriteValAttribute(writer, value.Fill);
            }
            if (value.Outline != null)
            {
                writer.WritePropertyName("showCatName");
                WriteValAttribute(writer, value.Outline);
            }
            if (value.Shadow != null)
            {
                writer.WritePropertyName("showSerName");
                WriteValAttribute(writer, value.Shadow);
            }
            if (value.Glow != null)
            {
                writer.WritePropertyName("showPercent");
                WriteValAttribute(writer, value.Glow);
            }
            if (value.Bevel != null)
            {
                writer.WritePropertyName("showBubbleSize");
                WriteValAttribute(writer, value.Bevel);
            }
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("separator");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes only an optional spPr key. The dropLines, leaderLines and hiLowLines keys all use
        /// this method, so any change to its output affects all three.
        /// </summary>
        static void WriteLeaderLines(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartReference value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Position != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Position);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} from Name, converted the same way as the other direct strings.
        /// </summary>
        static void WriteValueElement(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SheetName value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} through WriteNullableChartValue from Formula, with the same shape as
        /// WriteFirstSliceAngle and WriteGapDepth.
        /// </summary>
        static void WriteBubbleScale(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Formula != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartValue(writer, value.Formula);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// This method is identical in structure to WriteBubbleScale but takes a different model
        /// type, so the two have to be kept in step by hand.
        /// </summary>
        static void WriteFirstSliceAngle(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartFormulaPair value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Formula != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartValue(writer, value.Formula);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes layout, tx, numFmt, spPr, txPr and extLst. It has no position, show flags or
        /// separator, so this object cannot express label visibility.
        /// </summary>
        static void WriteLabelShape(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TitleLayout != null)
            {
                writer.WritePropertyName("layout");
                WritePlotAreaLayout(writer, value.TitleLayout);
            }
            if (value.DataSource != null)
            {
                writer.WritePropertyName("tx");
                WriteChartTextBody(writer, value.DataSource);
            }
            if (value.Text != null)
            {
                writer.WritePropertyName("numFmt");
                WriteNumberFormat(writer, value.Text);
            }
            if (value.Position != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Position);
            }
            if (value.AxisRef != null)
            {
                writer.WritePropertyName("txPr");
                WriteDrawingTextBody(writer, value.AxisRef);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} from Title. WriteVisibleValue and WriteEnabledValue have the same
        /// shape but read Label and Caption.
        /// </summary>
        static void WriteCheckedValue(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartTitleText value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The value comes from Label and goes through the same ConvertBack as every other direct
        /// string.
        /// </summary>
        static void WriteVisibleValue(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLabelText value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Label != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// The value comes from Caption; an unset Caption produces {}.
        /// </summary>
        static void WriteEnabledValue(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartCaptionText value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Caption != null)
            {
                writer.WritePropertyName("val");
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a single optional numRef key from Layout through WriteNumericRef.
        /// </summary>
        static void WriteNumericReference(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaRef value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Layout != null)
            {
                writer.WritePropertyName("numRef");
                WriteNumericRef(writer, value.Layout);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes numLit through WriteNumericCache, the same writer used for numCache. Literal
        /// numbers and cached numbers therefore share one JSON shape.
        /// </summary>
        static void WriteNumericLiteral(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.LegendRef value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Definition != null)
            {
                writer.WritePropertyName("numLit");
                WriteNumericCache(writer, value.Definition);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes numRef and then numLit. Nothing chooses between them, so both keys appear when
        /// Layout and Definition are both set. The line series writers use this method for val.
        /// </summary>
        static void WriteNumericSource(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotLinks value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Layout != null)
            {
                writer.WritePropertyName("numRef");
                WriteNumericRef(writer, value.Layout);
            }
            if (value.Definition != null)
            {
                writer.WritePropertyName("numLit");
                WriteNumericCache(writer, value.Definition);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes f (the reference text as a drawing string value), then numCache and extLst. A
        /// reference with no cache gives just {"f": ...}.
        /// </summary>
        static void WriteNumericRef(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesLayout value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("f");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            if (value.Definition != null)
            {
                writer.WritePropertyName("numCache");
                WriteNumericCache(writer, value.Definition);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes one cached numeric point: idx, formatCode and v. Here idx goes through
        /// WriteNullableChartValue, not through the WritePointCount used for idx in
        /// WriteDataLabelEntry and WriteLineSeriesHeader.
        /// </summary>
        static void WriteNumericPoint(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesItem value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Formula != null)
            {
                writer.WritePropertyName("idx");
                WriteNullableChartValue(writer, value.Formula);
            }
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("formatCode");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            if (value.LabelStyle != null)
            {
                writer.WritePropertyName("v");
                WriteDrawingStringValue(writer, value.LabelStyle);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes formatCode, ptCount, the pt list and extLst. ptCount comes from ValueSource
        /// independently of Items, and nothing here checks that the two agree. With ValueSource set
        /// and Items null, the result has ptCount but no pt key.
        /// </summary>
        static void WriteNumericCache(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesDefinition value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("formatCode");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            if (value.ValueSource != null)
            {
                writer.WritePropertyName("ptCount");
                WritePointCount(writer, value.ValueSource);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("pt");
                WriteChartItemList(writer, value.Items);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a single optional multiLvlStrRef key from Layout.
        /// </summary>
        static void WriteMultiLevelStrSource(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisHolder2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Layout != null)
            {
                writer.WritePropertyName("multiLvlStrRef");
                WriteMultiLevelStrRef(writer, value.Layout);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes strLit from Binding through WriteStringCache.
        /// </summary>
        static void WriteStringLiteral(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisDefinitionHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Binding != null)
            {
                writer.WritePropertyName("strLit");
                WriteStringCache(writer, value.Binding);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes up to five category sources in the order multiLvlStrRef, numRef, numLit, strRef,
        /// strLit. None is preferred over another, so every non-null member appears. For example,
        /// PlotArea plus Binding produces both numRef and strLit. The line series writers use this
        /// method for cat.
        /// </summary>
        static void WriteCategorySource(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.AxisLayout != null)
            {
                writer.WritePropertyName("multiLvlStrRef");
                WriteMultiLevelStrRef(writer, value.AxisLayout);
            }
            if (value.PlotArea != null)
            {
                writer.WritePropertyName("numRef");
                WriteNumericRef(writer, value.PlotArea);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("numLit");
                WriteNumericCache(writer, value.Legend);
            }
            if (value.Drawing != null)
            {
                writer.WritePropertyName("strRef");
                WriteStringReference(writer, value.Drawing);
            }
            if (value.Binding != null)
            {
                writer.WritePropertyName("strLit");
                WriteStringCache(writer, value.Binding);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes f, multiLvlStrCache and extLst, mirroring WriteNumericRef but with a multi-level
        /// cache in place of numCache.
        /// </summary>
        static void WriteMultiLevelStrRef(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisLayout value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TextStyle != null)
            {
                writer.WritePropertyName("f");
                WriteDrawingStringValue(writer, value.TextStyle);
            }
            if (value.Definition != null)
            {
                writer.WritePropertyName("multiLvlStrCache");
                WriteMultiLevelStrCache(writer, value.Definition);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the pt list from Categories through WriteChartSeriesItemList, or {} when it is
        /// null.
        /// </summary>
        static void WriteMultiLevelPoint(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisValues value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Categories != null)
            {
                writer.WritePropertyName("pt");
                WriteChartSeriesItemList(writer, value.Categories);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes ptCount from ValueSource, the lvl list from Values, and extLst. As in
        /// WriteNumericCache, the count is not checked against the number of levels or points.
        /// </summary>
        static void WriteMultiLevelStrCache(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisSeriesLayout value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.ValueSource != null)
            {
                writer.WritePropertyName("ptCount");
                WritePointCount(writer, value.ValueSource);
            }
            if (value.Values != null)
            {
                writer.WritePropertyName("lvl");
                WriteChartPointList(writer, value.Values);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes gapDepth, axId and extLst. WriteBarChartGroup starts with these same three keys
        /// and then continues.
        /// </summary>
        static void WriteSeriesAxisInfo(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.AxisGroupLayout value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.Title);
            }
            if (value.ValueSources != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.ValueSources);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes gapDepth, axId and extLst, followed by grouping, varyColors, ser, dLbls and
        /// dropLines. Apart from the leading gapDepth, this is the key sequence of WriteAreaChart.
        /// </summary>
        static void WriteBarChartGroup(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartGroupContainer value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            // The Title member feeds gapDepth, not a title, and is written through WriteGapDepth.
            if (value.Title != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.Title);
            }
            if (value.ValueSources != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.ValueSources);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            if (value.GroupFlags != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.GroupFlags);
            }
            if (value.Shape != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Shape);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteDataLabelItemList(writer, value.Items);
            }
            if (value.Plot != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Plot);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("dropLines");
                WriteLeaderLines(writer, value.Anchor);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": ...} through WriteNullableChartValue from Text.
        /// </summary>
        static void WriteGapDepth(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TitleHolder value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Text != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartValue(writer, value.Text);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes hiLowLines, upDownBars, marker, smooth, axId and extLst. Here marker and smooth
        /// are val attributes, not nested marker objects.
        /// </summary>
        static void WriteLineChartSettings(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.LegendOptions value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.Anchor != null)
            {
                writer.WritePropertyName("hiLowLines");
                // hiLowLines reuses WriteLeaderLines, so it carries only shape properties.
                WriteLeaderLines(writer, value.Anchor);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("upDownBars");
                WriteUpDownBars(writer, value.Layout);
            }
            if (value.Shape != null)
            {
                writer.WritePropertyName("marker");
                WriteValAttribute(writer, value.Shape);
            }
            if (value.Outline != null)
            {
                writer.WritePropertyName("smooth");
                WriteValAttribute(writer, value.Outline);
            }
            if (value.ValueSources != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.ValueSources);
            }
            if (value.Extensions != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extensions);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes a line series' data keys: marker, dPt, dLbls, trendline, errBars, cat, val,
        /// smooth and extLst. WriteLineSeriesHeader writes the same nine keys from the same member
        /// names and then adds more.
        /// </summary>
        static void WriteLineSeriesBody(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TitleStyle != null)
            {
                writer.WritePropertyName("marker");
                WriteMarker(writer, value.TitleStyle);
            }
            if (value.SeriesItems != null)
            {
                writer.WritePropertyName("dPt");
                // Data point overrides go through WriteSurfaceSeriesItemList and trendlines go
                // through WriteRadarSeriesItemList; those list helpers decide the element shape.
                WriteSurfaceSeriesItemList(writer, value.SeriesItems);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
            }
            if (value.AxisItems != null)
            {
                writer.WritePropertyName("trendline");
                WriteRadarSeriesItemList(writer, value.AxisItems);
            }
            if (value.PlotRegion != null)
            {
                writer.WritePropertyName("errBars");
                // errBars is written by WriteChartLayout from PlotRegion.
                WriteChartLayout(writer, value.PlotRegion);
            }
            if (value.FormatStyle != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.FormatStyle);
            }
            if (value.DataLabel != null)
            {
                // val accepts both a numeric reference and a literal through WriteNumericSource,
                // and both are written if both are present.
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.DataLabel);
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("smooth");
                WriteValAttribute(writer, value.Brush);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes the nine keys of WriteLineSeriesBody followed by idx, order, tx and spPr. In the
        /// JSON, the series identity and text therefore come after the data and extLst.
        /// </summary>
        static void WriteLineSeriesHeader(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataView value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.TitleStyle != null)
            {
                writer.WritePropertyName("marker");
                WriteMarker(writer, value.TitleStyle);
            }
            if (value.SeriesItems != null)
            {
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.SeriesItems);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
            }
            if (value.AxisItems != null)
            {
                writer.WritePropertyName("trendline");
                WriteRadarSeriesItemList(writer, value.AxisItems);
            }
            if (value.PlotRegion != null)
            {
                writer.WritePropertyName("errBars");
                WriteChartLayout(writer, value.PlotRegion);
            }
            if (value.FormatStyle != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.FormatStyle);
            }
            if (value.DataLabel != null)
            {
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.DataLabel);
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("smooth");
                WriteValAttribute(writer, value.Brush);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }
            // idx and order both use WritePointCount and are read from PrimaryMarker and
            // SecondaryMarker.
            if (value.PrimaryMarker != null)
            {
                writer.WritePropertyName("idx");
                WritePointCount(writer, value.PrimaryMarker);
            }
            if (value.SecondaryMarker != null)
            {
                writer.WritePropertyName("order");
                WritePointCount(writer, value.SecondaryMarker);
            }
            if (value.NumberStyle != null)
            {
                // The series name goes through WriteSeriesText, so it can contain strRef, v, or
                // both.
                writer.WritePropertyName("tx");
                WriteSeriesText(writer, value.NumberStyle);
            }
            if (value.Font != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Font);
            }
            writer.WriteEndObject();
        }
        /// <summary>
        /// Writes grouping, varyColors, the ser list through WriteChartLabelList, dLbls and
        /// dropLines. Unlike the area and bar groups, it writes no axId or extLst.
        /// </summary>
        static void WritePieChartGroup(JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlot value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteStartObject();
            if (value.SeriesRef != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.SeriesRef);
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Brush);
            }
            if (value.Plots != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLabelList(writer, value.Plots);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
            }
            if (value.AxisSettings != null)
            {
                writer.WritePropertyName("dropLines");
                WriteLeaderLines(writer, value.AxisSettings);
            }
            writer.WriteEndObject();
        }
    }
}
