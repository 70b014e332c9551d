/*
 * Turns a chart-space object graph into nested JSON through Json.NET's JsonWriter, using short
 * keys such as chartSpace, plotArea, txPr, bodyPr and extLst. WriteChartRoot is the public entry:
 * it opens the root object and passes each non-null member to a private writer, and those writers
 * call one another so the JSON nests like the object graph. Every writer follows one pattern. A
 * null argument becomes JSON null; otherwise it writes an object whose keys appear in a fixed
 * order, and only for members that are non-null or have a value. Most string members go through
 * ConvertBack on the XmlEntityEscaper ValueConverter instance before they are written. The writers
 * keep no state of their own, and each call writes exactly one JSON value at the writer's current
 * position.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
    using TextRun2 = GrapeCity.Documents.Excel.AutoIo.Drawing.TextRun2; // the text holder (Excel.TextRun2 is the rich-text range)
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    using DataLabel = GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel; // two imported namespaces hold this name: the one this file means
    using DataPoint = GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint; // two imported namespaces hold this name: the one this file means
    using SeriesHolder = GrapeCity.Documents.Excel.AutoIo.Chart.SeriesHolder; // two imported namespaces hold this name: the one this file means
    using CaptionText = GrapeCity.Documents.Excel.AutoIo.Chart.CaptionText; // two imported namespaces hold this name: the one this file means
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;

internal partial class ChartJsonWriter
{
    /// <summary>
    /// Public entry point for the whole graph. It writes null when value is null; otherwise it
    /// writes a root object with up to three keys, in the order chartSpace, lossless and rels. A
    /// ChartSpace whose Body, Title and Shape are all null still produces an empty object {} rather
    /// than null, so a reader can tell an empty chart space from a missing one.
    /// </summary>
    public static void WriteChartRoot(JsonWriter writer, ChartSpace value)
    {
        // This branch writes JSON null and returns before WriteStartObject, so no object is left
        // open. Every writer in this class starts with the same guard.
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        // From here on, each key is written only after its member is checked. WritePropertyName
        // must be followed by exactly one value, and each nested writer below supplies exactly
        // one, either an object or null.
        writer.WriteStartObject();
        if (value.Body != null)
        {
            writer.WritePropertyName("chartSpace");
            WriteChartSpaceContent(writer, value.Body);
        }
        // Title is written under the key lossless by WriteSeriesAnimation, whose object holds the
        // useAnimation and hoverStyle keys.
        if (value.Title != null)
        {
            writer.WritePropertyName("lossless");
            WriteSeriesAnimation(writer, value.Title);
        }
        if (value.Shape != null)
        {
            // Shape goes under rels through WriteSeriesTextRef, which gives an object with n_ and
            // c_ keys; the collection under c_ is written by WriteTextRunList.
            writer.WritePropertyName("rels");
            WriteSeriesTextRef(writer, value.Shape);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Wraps a DataLabelFormat as an object with at most the key f, whose value comes from
    /// WriteStringValueWrapper; when Content is null the result is {}. WriteExtensionItem uses it
    /// for the datalabelsRange key.
    /// </summary>
    private static void WriteFormulaWrapper(JsonWriter writer, DataLabelFormat value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Content != null)
        {
            writer.WritePropertyName("f");
            WriteStringValueWrapper(writer, value.Content);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the DataLabelText's Value under v_, so a data-label range nests as datalabelsRange,
    /// then f, then v_. The result is {"f":{"v_":...}} holding the converted string, or {"f":{}}
    /// when Value is null.
    /// </summary>
    private static void WriteStringValueWrapper(JsonWriter writer, DataLabelText value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Value != null)
        {
            writer.WritePropertyName("v_");
            // The string is not written raw. It passes through ConvertBack on the shared
            // ValueConverter instance parameterised with XmlEntityEscaper, and whatever that
            // returns is what lands in the JSON. The same step is applied to most string members
            // in this class.
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the object stored under rels: the Title string under n_ and the Entries collection
    /// under c_. WriteRelationship and WriteTextDataRef also use n_ for a name, so those writers
    /// share the same naming key.
    /// </summary>
    private static void WriteSeriesTextRef(JsonWriter writer, MetadataGroup value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Title != null)
        {
            writer.WritePropertyName("n_");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
        }
        // Entries is handed as a whole to WriteTextRunList, which writes exactly one value for c_;
        // how its elements are laid out is up to that writer.
        if (value.Entries != null)
        {
            writer.WritePropertyName("c_");
            WriteTextRunList(writer, value.Entries);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes one MetadataItem as an object with the keys n_, Id, Type and Target. Each key appears
    /// only when its string member is non-null, and each value goes through the same ConvertBack
    /// step. An item with only Name set produces {"n_":...} and nothing else.
    /// </summary>
    private static void WriteRelationship(JsonWriter writer, MetadataItem value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Name != null)
        {
            writer.WritePropertyName("n_");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
        }
        if (value.Kind != null)
        {
            writer.WritePropertyName("Id");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Kind));
        }
        if (value.Source != null)
        {
            writer.WritePropertyName("Type");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
        }
        if (value.Target != null)
        {
            writer.WritePropertyName("Target");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Target));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the lossless object: Visible under useAnimation and Series under hoverStyle, in that
    /// order.
    /// </summary>
    private static void WriteSeriesAnimation(JsonWriter writer, ChartNode value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        // Visible is a nullable value, so HasValue rather than a null test decides whether it is
        // included. Once HasValue holds, WriteValue receives a nullable whose value is set, so a
        // false or zero is still written instead of being dropped.
        if (value.Visible.HasValue)
        {
            writer.WritePropertyName("useAnimation");
            writer.WriteValue(value.Visible);
        }
        if (value.Series != null)
        {
            writer.WritePropertyName("hoverStyle");
            WriteHoverStyle(writer, value.Series);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the hoverStyle object with the keys applyHoverStyle, color, transparency, borderStyle
    /// and symbolStyle. Enabled and Weight are gated by HasValue; Title and the two nested members
    /// are gated by null checks.
    /// </summary>
    private static void WriteHoverStyle(JsonWriter writer, ChartElement value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Enabled.HasValue)
        {
            writer.WritePropertyName("applyHoverStyle");
            writer.WriteValue(value.Enabled);
        }
        // Unlike most strings in this class, this value goes straight to WriteValue with no
        // ConvertBack step. The color keys in WriteLineStyle and WriteSymbolStyle are written the
        // same way.
        if (value.Title != null)
        {
            writer.WritePropertyName("color");
            writer.WriteValue(value.Title);
        }
        if (value.Weight.HasValue)
        {
            writer.WritePropertyName("transparency");
            writer.WriteValue(value.Weight);
        }
        // Layout is written by WriteLineStyle and Border by WriteSymbolStyle. WriteSymbolStyle
        // calls WriteLineStyle again for its own borderStyle, so one hoverStyle can hold two
        // borderStyle objects at different depths.
        if (value.Layout != null)
        {
            writer.WritePropertyName("borderStyle");
            WriteLineStyle(writer, value.Layout);
        }
        if (value.Border != null)
        {
            writer.WritePropertyName("symbolStyle");
            WriteSymbolStyle(writer, value.Border);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a borderStyle object: X as width, Text as color, Y as transparency and Index as
    /// dashStyle. The three nullable members are gated by HasValue, so zero values still appear;
    /// Text is written as is.
    /// </summary>
    private static void WriteLineStyle(JsonWriter writer, ChartPosition value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.X.HasValue)
        {
            writer.WritePropertyName("width");
            writer.WriteValue(value.X);
        }
        if (value.Text != null)
        {
            writer.WritePropertyName("color");
            writer.WriteValue(value.Text);
        }
        if (value.Y.HasValue)
        {
            writer.WritePropertyName("transparency");
            writer.WriteValue(value.Y);
        }
        if (value.Index.HasValue)
        {
            writer.WritePropertyName("dashStyle");
            writer.WriteValue(value.Index);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a symbolStyle object with color, transparency and a nested borderStyle, in that
    /// order. Style is written without conversion, and Width only when it has a value.
    /// </summary>
    private static void WriteSymbolStyle(JsonWriter writer, ChartBorder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Style != null)
        {
            writer.WritePropertyName("color");
            writer.WriteValue(value.Style);
        }
        if (value.Width.HasValue)
        {
            writer.WritePropertyName("transparency");
            writer.WriteValue(value.Width);
        }
        // This nested borderStyle is the same writer hoverStyle uses, so any change to
        // WriteLineStyle shows up in both places.
        if (value.Position != null)
        {
            writer.WritePropertyName("borderStyle");
            WriteLineStyle(writer, value.Position);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the chartSpace object, the widest node under the root. Its keys come out in a fixed
    /// order: date1904, lang, roundedCorners, style, clrMapOvr, protection, chart, spPr, txPr,
    /// externalData, printSettings, userShapes and extLst. date1904 and roundedCorners both go
    /// through WriteValAttribute, so each comes out as {"val":...}.
    /// </summary>
    private static void WriteChartSpaceContent(JsonWriter writer, ChartModel value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        // The JSON key is set by the string literal in each block, not by the member name.
        // Renaming a member leaves the output unchanged, while changing a literal changes the key
        // every reader of this JSON sees.
        if (value.TitleFormat != null)
        {
            writer.WritePropertyName("date1904");
            WriteValAttribute(writer, value.TitleFormat);
        }
        if (value.Caption != null)
        {
            writer.WritePropertyName("lang");
            WriteLanguageSetting(writer, value.Caption);
        }
        if (value.LegendFormat != null)
        {
            writer.WritePropertyName("roundedCorners");
            WriteValAttribute(writer, value.LegendFormat);
        }
        if (value.Legend != null)
        {
            writer.WritePropertyName("style");
            WriteStyleSetting(writer, value.Legend);
        }
        // clrMapOvr is a flat map of colour-slot keys written by WriteColorScheme; unlike its
        // neighbours, it has no nested objects below it.
        if (value.AxisLabels != null)
        {
            writer.WritePropertyName("clrMapOvr");
            WriteColorScheme(writer, value.AxisLabels);
        }
        if (value.PlotAreaFormats != null)
        {
            writer.WritePropertyName("protection");
            WriteProtectionSettings(writer, value.PlotAreaFormats);
        }
        if (value.PlotArea != null)
        {
            writer.WritePropertyName("chart");
            WriteChartContent(writer, value.PlotArea);
        }
        if (value.DataFormat != null)
        {
            writer.WritePropertyName("spPr");
            WriteShapeProperties(writer, value.DataFormat);
        }
        if (value.BorderFormat != null)
        {
            writer.WritePropertyName("txPr");
            WriteDrawingTextBody(writer, value.BorderFormat);
        }
        // externalData, printSettings and userShapes each take their value from the member tested
        // just above them and are written by their own writers.
        if (value.ChartGroups != null)
        {
            writer.WritePropertyName("externalData");
            WriteExternalDataOptions(writer, value.ChartGroups);
        }
        if (value.AxisGroups != null)
        {
            writer.WritePropertyName("printSettings");
            WriteHeaderFooterOptions(writer, value.AxisGroups);
        }
        if (value.SeriesGroups != null)
        {
            writer.WritePropertyName("userShapes");
            WriteRelIdHolder(writer, value.SeriesGroups);
        }
        if (value.ExtensionList != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.ExtensionList);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Shared writer for single-value elements. It emits {"val": ...} from RefText.Text after
    /// ConvertBack, or {} when Text is null. It backs date1904, roundedCorners, autoTitleDeleted,
    /// overlay, plotVisOnly, showDLblsOverMax, dispNaAsBlank and all five protection keys, so a
    /// change here alters every one of them.
    /// </summary>
    private static void WriteValAttribute(JsonWriter writer, RefText value)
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
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Produces the same {"val": ...} shape as WriteValAttribute, but for a CaptionText, the
    /// Chart-namespace type chosen by the alias at the top. It is used for lang and for
    /// showDataLabelsRange.
    /// </summary>
    private static void WriteLanguageSetting(JsonWriter writer, CaptionText value)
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
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the style object. Its val comes from WriteNullableChartValue on Info rather than from
    /// a converted string, so the value takes whatever JSON form that writer produces.
    /// </summary>
    private static void WriteStyleSetting(JsonWriter writer, LegendInfo value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Info != null)
        {
            writer.WritePropertyName("val");
            WriteNullableChartValue(writer, value.Info);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes clrMapOvr as a flat object with up to twelve string keys: bg1, tx1, bg2, tx2, accent1
    /// to accent6, hlink and folHlink. Each key reads a differently named AxisLabelSet member, and
    /// each value passes through ConvertBack. A set with only Title and Subtitle gives
    /// {"bg1":...,"tx1":...}.
    /// </summary>
    private static void WriteColorScheme(JsonWriter writer, AxisLabelSet value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Title != null)
        {
            writer.WritePropertyName("bg1");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
        }
        if (value.Subtitle != null)
        {
            writer.WritePropertyName("tx1");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));
        }
        if (value.Header != null)
        {
            writer.WritePropertyName("bg2");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Header));
        }
        if (value.Footer != null)
        {
            writer.WritePropertyName("tx2");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Footer));
        }
        if (value.XAxisTitle != null)
        {
            writer.WritePropertyName("accent1");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.XAxisTitle));
        }
        if (value.YAxisTitle != null)
        {
            writer.WritePropertyName("accent2");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.YAxisTitle));
        }
        if (value.ZAxisTitle != null)
        {
            writer.WritePropertyName("accent3");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ZAxisTitle));
        }
        if (value.CategoryLabel != null)
        {
            writer.WritePropertyName("accent4");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.CategoryLabel));
        }
        if (value.ValueLabel != null)
        {
            writer.WritePropertyName("accent5");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.ValueLabel));
        }
        if (value.SeriesLabel != null)
        {
            writer.WritePropertyName("accent6");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.SeriesLabel));
        }
        if (value.NoteText != null)
        {
            writer.WritePropertyName("hlink");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.NoteText));
        }
        if (value.Tooltip != null)
        {
            writer.WritePropertyName("folHlink");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tooltip));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the protection object with five keys: chartObject, data, formatting, selection and
    /// userInterface. Each is a {"val": ...} object from WriteValAttribute, so a member with a null
    /// Text still appears as {}.
    /// </summary>
    private static void WriteProtectionSettings(JsonWriter writer, SeriesFormatSet value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.FillFormat != null)
        {
            writer.WritePropertyName("chartObject");
            WriteValAttribute(writer, value.FillFormat);
        }
        if (value.LineFormat != null)
        {
            writer.WritePropertyName("data");
            WriteValAttribute(writer, value.LineFormat);
        }
        if (value.ShadowFormat != null)
        {
            writer.WritePropertyName("formatting");
            WriteValAttribute(writer, value.ShadowFormat);
        }
        if (value.GlowFormat != null)
        {
            writer.WritePropertyName("selection");
            WriteValAttribute(writer, value.GlowFormat);
        }
        if (value.ThemeFormat != null)
        {
            writer.WritePropertyName("userInterface");
            WriteValAttribute(writer, value.ThemeFormat);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the chart object. Keys appear in the order title, autoTitleDeleted, view3D, floor,
    /// sideWall, backWall, plotArea, legend, plotVisOnly, dispBlanksAs, showDLblsOverMax and
    /// extLst. The order follows the if-blocks, so moving a block moves its key in the output.
    /// </summary>
    private static void WriteChartContent(JsonWriter writer, PlotAreaModel value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.PrimaryAxes != null)
        {
            writer.WritePropertyName("title");
            WriteChartTitle(writer, value.PrimaryAxes);
        }
        if (value.PlotFormat != null)
        {
            writer.WritePropertyName("autoTitleDeleted");
            WriteValAttribute(writer, value.PlotFormat);
        }
        if (value.Walls != null)
        {
            writer.WritePropertyName("view3D");
            WriteView3D(writer, value.Walls);
        }
        // floor, sideWall and backWall all go through WriteSurfaceFormat, so their JSON has the
        // same shape and differs only in the key and the member read.
        if (value.Floor != null)
        {
            writer.WritePropertyName("floor");
            WriteSurfaceFormat(writer, value.Floor);
        }
        if (value.BackWall != null)
        {
            writer.WritePropertyName("sideWall");
            WriteSurfaceFormat(writer, value.BackWall);
        }
        if (value.SideWall != null)
        {
            writer.WritePropertyName("backWall");
            WriteSurfaceFormat(writer, value.SideWall);
        }
        if (value.Depth3D != null)
        {
            writer.WritePropertyName("plotArea");
            WritePlotArea(writer, value.Depth3D);
        }
        if (value.PlotOptions != null)
        {
            writer.WritePropertyName("legend");
            WriteLegendOptions(writer, value.PlotOptions);
        }
        if (value.DataTableFormat != null)
        {
            writer.WritePropertyName("plotVisOnly");
            WriteValAttribute(writer, value.DataTableFormat);
        }
        if (value.Gridlines != null)
        {
            // dispBlanksAs is written by WriteSimpleValue rather than WriteValAttribute, so its
            // value takes whatever shape that writer gives.
            writer.WritePropertyName("dispBlanksAs");
            WriteSimpleValue(writer, value.Gridlines);
        }
        if (value.ViewFormat != null)
        {
            writer.WritePropertyName("showDLblsOverMax");
            WriteValAttribute(writer, value.ViewFormat);
        }
        if (value.ExtensionItems != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.ExtensionItems);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the title object: tx from WriteChartTextBody, then layout, overlay, spPr, txPr and
    /// extLst. txPr shares WriteDrawingTextBody with chartSpace and with the rich key, so title
    /// text and chart-wide text have the same bodyPr, lstStyle and p structure.
    /// </summary>
    private static void WriteChartTitle(JsonWriter writer, AxisGroup2 value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.SeriesLink != null)
        {
            writer.WritePropertyName("tx");
            WriteChartTextBody(writer, value.SeriesLink);
        }
        if (value.TrendLineGroup != null)
        {
            writer.WritePropertyName("layout");
            WritePlotAreaLayout(writer, value.TrendLineGroup);
        }
        if (value.AxisFormat != null)
        {
            writer.WritePropertyName("overlay");
            WriteValAttribute(writer, value.AxisFormat);
        }
        if (value.GridFormat != null)
        {
            writer.WritePropertyName("spPr");
            WriteShapeProperties(writer, value.GridFormat);
        }
        if (value.TickFormat != null)
        {
            writer.WritePropertyName("txPr");
            WriteDrawingTextBody(writer, value.TickFormat);
        }
        if (value.ExtensionItems != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.ExtensionItems);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes an object holding only strRef, built by WriteStringReference from the SeriesHolder
    /// (the Chart-namespace type chosen by the alias). WriteChartTextBody emits the same strRef key
    /// alongside rich.
    /// </summary>
    private static void WriteTitleStringRef(JsonWriter writer, SeriesHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Series != null)
        {
            writer.WritePropertyName("strRef");
            WriteStringReference(writer, value.Series);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes an object holding only rich, a drawing text body built by WriteDrawingTextBody.
    /// </summary>
    private static void WriteRichTextWrapper(JsonWriter writer, ValueFormatHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.ValueFormat != null)
        {
            writer.WritePropertyName("rich");
            WriteDrawingTextBody(writer, value.ValueFormat);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes tx for a title: strRef when SeriesRef is set and rich when ValueFormatRef is set. The
    /// two checks are independent, so if both members are set the object carries both keys, strRef
    /// first.
    /// </summary>
    private static void WriteChartTextBody(JsonWriter writer, SeriesLinkSet value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.SeriesRef != null)
        {
            writer.WritePropertyName("strRef");
            WriteStringReference(writer, value.SeriesRef);
        }
        if (value.ValueFormatRef != null)
        {
            writer.WritePropertyName("rich");
            WriteDrawingTextBody(writer, value.ValueFormatRef);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a strRef object. f is a {"v_": ...} object from WriteDrawingStringValue, strCache
    /// holds the cached points from WriteStringCache, and extLst holds any extensions.
    /// </summary>
    private static void WriteStringReference(JsonWriter writer, Series value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.SeriesShape != null)
        {
            writer.WritePropertyName("f");
            WriteDrawingStringValue(writer, value.SeriesShape);
        }
        if (value.SeriesData != null)
        {
            writer.WritePropertyName("strCache");
            WriteStringCache(writer, value.SeriesData);
        }
        if (value.SeriesExtensions != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.SeriesExtensions);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes one cached point: idx through WriteNullableChartValue, then v as a {"v_": ...} object
    /// from WriteDrawingStringValue.
    /// </summary>
    private static void WriteDataPoint(JsonWriter writer, DataPoint value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Value != null)
        {
            writer.WritePropertyName("idx");
            WriteNullableChartValue(writer, value.Value);
        }
        if (value.PointShape != null)
        {
            writer.WritePropertyName("v");
            WriteDrawingStringValue(writer, value.PointShape);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes strCache: ptCount from WritePointCount, the pt collection from WriteChartDataSource,
    /// then extLst. ptCount and pt come from separate members, and nothing in this writer makes the
    /// count match the number of points written.
    /// </summary>
    private static void WriteStringCache(JsonWriter writer, SeriesDataModel value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Values != null)
        {
            writer.WritePropertyName("ptCount");
            WritePointCount(writer, value.Values);
        }
        if (value.DataPoints != null)
        {
            writer.WritePropertyName("pt");
            WriteChartDataSource(writer, value.DataPoints);
        }
        if (value.Extensions != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.Extensions);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes ptCount as {"val": ...}, with the value produced by WriteNullableChartValue from
    /// Data.
    /// </summary>
    private static void WritePointCount(JsonWriter writer, SeriesValues value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Data != null)
        {
            writer.WritePropertyName("val");
            WriteNullableChartValue(writer, value.Data);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes one extension entry: uri as a converted string, then dataDisplayOptions16,
    /// showDataLabelsRange and datalabelsRange. showDataLabelsRange reuses WriteLanguageSetting and
    /// comes out as {"val": ...}; datalabelsRange nests as {"f":{"v_":...}}.
    /// </summary>
    private static void WriteExtensionItem(JsonWriter writer, DataLabel value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Text != null)
        {
            writer.WritePropertyName("uri");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
        }
        if (value.LabelShape != null)
        {
            writer.WritePropertyName("dataDisplayOptions16");
            WriteDataDisplayOptions(writer, value.LabelShape);
        }
        if (value.LabelCaption != null)
        {
            writer.WritePropertyName("showDataLabelsRange");
            WriteLanguageSetting(writer, value.LabelCaption);
        }
        if (value.LabelFormat != null)
        {
            writer.WritePropertyName("datalabelsRange");
            WriteFormulaWrapper(writer, value.LabelFormat);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes dataDisplayOptions16 with at most the key dispNaAsBlank, which is itself a {"val":
    /// ...} object.
    /// </summary>
    private static void WriteDataDisplayOptions(JsonWriter writer, DataLabelShape value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Shape != null)
        {
            writer.WritePropertyName("dispNaAsBlank");
            WriteValAttribute(writer, value.Shape);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes extLst as an object whose single key ext holds the Items written by
    /// WriteChartSeriesSource. It is reached from chartSpace, chart, title, strRef, strCache and
    /// lstStyle, so its shape is the same at every level.
    /// </summary>
    private static void WriteExtensionList(JsonWriter writer, ExtensionList value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Items != null)
        {
            writer.WritePropertyName("ext");
            WriteChartSeriesSource(writer, value.Items);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// This and the next four writers each wrap one paragraph part in a single-key object: pPr, r,
    /// br, fld or endParaRPr. They use the same keys and nested writers as WriteParagraphElement,
    /// but hold only one key per object.
    /// </summary>
    private static void WriteParagraphWrapper(JsonWriter writer, ShapeOutlineHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Outline != null)
        {
            writer.WritePropertyName("pPr");
            WriteParagraphProperties(writer, value.Outline);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Holds only r. The run under it is written by WriteTextRun with rPr and t.
    /// </summary>
    private static void WriteRunWrapper(JsonWriter writer, ShapeFillHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Fill != null)
        {
            writer.WritePropertyName("r");
            WriteTextRun(writer, value.Fill);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Holds only br. The break under it is written by WriteRunBreak and can carry only rPr.
    /// </summary>
    private static void WriteBreakWrapper(JsonWriter writer, ShapeEffectHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Effect != null)
        {
            writer.WritePropertyName("br");
            WriteRunBreak(writer, value.Effect);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Holds only fld. The field under it is written by WriteTextField.
    /// </summary>
    private static void WriteFieldWrapper(JsonWriter writer, ShapeTextFormatHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.TextFormat != null)
        {
            writer.WritePropertyName("fld");
            WriteTextField(writer, value.TextFormat);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Holds only endParaRPr, written by WriteRunProperties like every other run-property key here.
    /// </summary>
    private static void WriteEndParagraphWrapper(JsonWriter writer, ShapeTextBodyHolder value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.TextBody != null)
        {
            writer.WritePropertyName("endParaRPr");
            WriteRunProperties(writer, value.TextBody);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes one paragraph with up to five keys, in the order pPr, r, br, fld, endParaRPr. All
    /// five come from members of one FillSettings, so this object holds at most one run, one break
    /// and one field. r gets rPr and t; br gets only rPr.
    /// </summary>
    private static void WriteParagraphElement(JsonWriter writer, FillSettings value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Primary != null)
        {
            writer.WritePropertyName("pPr");
            WriteParagraphProperties(writer, value.Primary);
        }
        if (value.Gradient != null)
        {
            writer.WritePropertyName("r");
            WriteTextRun(writer, value.Gradient);
        }
        if (value.Pattern != null)
        {
            writer.WritePropertyName("br");
            WriteRunBreak(writer, value.Pattern);
        }
        if (value.Texture != null)
        {
            writer.WritePropertyName("fld");
            WriteTextField(writer, value.Texture);
        }
        if (value.Solid != null)
        {
            writer.WritePropertyName("endParaRPr");
            WriteRunProperties(writer, value.Solid);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes n_ and c_ like WriteSeriesTextRef, but c_ holds the Fills collection written by
    /// WriteShapeNodeList instead of a text-run list.
    /// </summary>
    private static void WriteTextDataRef(JsonWriter writer, StyleGroup value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Name != null)
        {
            writer.WritePropertyName("n_");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
        }
        if (value.Fills != null)
        {
            writer.WritePropertyName("c_");
            WriteShapeNodeList(writer, value.Fills);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a text body: bodyPr, then lstStyle, then the paragraphs under p from
    /// WriteDrawingAnchor. It backs txPr in chartSpace and title and the rich key, so every text
    /// body in this JSON has this three-key shape.
    /// </summary>
    private static void WriteDrawingTextBody(JsonWriter writer, DocumentStyles value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.ShapeProperties != null)
        {
            writer.WritePropertyName("bodyPr");
            WriteBodyProperties(writer, value.ShapeProperties);
        }
        if (value.PictureFill != null)
        {
            writer.WritePropertyName("lstStyle");
            WriteListStyle(writer, value.PictureFill);
        }
        if (value.Styles != null)
        {
            writer.WritePropertyName("p");
            WriteDrawingAnchor(writer, value.Styles);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes bodyPr. rot and the four insets lIns, tIns, rIns and bIns go through
    /// WriteNullableChartValue. vertOverflow, horzOverflow, vert, wrap, rtlCol, anchor, anchorCtr
    /// and upright are strings passed through ConvertBack. Keys come out in code order, from rot to
    /// upright, with any unset member simply skipped.
    /// </summary>
    private static void WriteBodyProperties(JsonWriter writer, ShapeProperties4 value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.AnchorMeasure != null)
        {
            writer.WritePropertyName("rot");
            WriteNullableChartValue(writer, value.AnchorMeasure);
        }
        if (value.Title != null)
        {
            writer.WritePropertyName("vertOverflow");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
        }
        if (value.Description != null)
        {
            writer.WritePropertyName("horzOverflow");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
        }
        if (value.AltText != null)
        {
            writer.WritePropertyName("vert");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltText));
        }
        if (value.Caption != null)
        {
            writer.WritePropertyName("wrap");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
        }
        if (value.WidthMeasure != null)
        {
            writer.WritePropertyName("lIns");
            WriteNullableChartValue(writer, value.WidthMeasure);
        }
        if (value.HeightMeasure != null)
        {
            writer.WritePropertyName("tIns");
            WriteNullableChartValue(writer, value.HeightMeasure);
        }
        if (value.OffsetMeasure != null)
        {
            writer.WritePropertyName("rIns");
            WriteNullableChartValue(writer, value.OffsetMeasure);
        }
        if (value.RotationMeasure != null)
        {
            writer.WritePropertyName("bIns");
            WriteNullableChartValue(writer, value.RotationMeasure);
        }
        if (value.Label != null)
        {
            writer.WritePropertyName("rtlCol");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
        }
        if (value.Tag != null)
        {
            writer.WritePropertyName("anchor");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
        }
        if (value.Note != null)
        {
            writer.WritePropertyName("anchorCtr");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Note));
        }
        if (value.Keywords != null)
        {
            writer.WritePropertyName("upright");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Keywords));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes the {"v_": ...} object used for the f of a strRef and the v of a cached point.
    /// TextRun2 here is the Drawing type fixed by the alias at the top.
    /// </summary>
    private static void WriteDrawingStringValue(JsonWriter writer, TextRun2 value)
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
    /// Writes a run as rPr, then t; the value under t is written by WriteDrawingFill from Stops.
    /// </summary>
    private static void WriteTextRun(JsonWriter writer, GradientFill value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Color != null)
        {
            writer.WritePropertyName("rPr");
            WriteRunProperties(writer, value.Color);
        }
        if (value.Stops != null)
        {
            writer.WritePropertyName("t");
            WriteDrawingFill(writer, value.Stops);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a break. rPr, taken from the PatternFill's Color, is the only key it can hold.
    /// </summary>
    private static void WriteRunBreak(JsonWriter writer, PatternFill value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Color != null)
        {
            writer.WritePropertyName("rPr");
            WriteRunProperties(writer, value.Color);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a field with id and type as converted strings, then rPr, pPr and t. It is the one
    /// run-level writer here that also carries paragraph properties.
    /// </summary>
    private static void WriteTextField(JsonWriter writer, TextureFill value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Name != null)
        {
            writer.WritePropertyName("id");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
        }
        if (value.Path != null)
        {
            writer.WritePropertyName("type");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Path));
        }
        if (value.Color != null)
        {
            writer.WritePropertyName("rPr");
            WriteRunProperties(writer, value.Color);
        }
        if (value.Paint != null)
        {
            writer.WritePropertyName("pPr");
            WriteParagraphProperties(writer, value.Paint);
        }
        if (value.Stop != null)
        {
            writer.WritePropertyName("t");
            WriteDrawingFill(writer, value.Stop);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes lstStyle. Layer1 goes to defPPr, and LayerN for N from 2 to 10 goes to lvl(N-1)pPr;
    /// for example, Layer4 is written as lvl3pPr and Layer10 as lvl9pPr. All ten go through
    /// WriteParagraphProperties, and ImageData closes the object as extLst.
    /// </summary>
    private static void WriteListStyle(JsonWriter writer, PictureFill value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        // defPPr is written first and the lvl keys follow in rising order, so the output order
        // matches the Layer1 to Layer10 order of these blocks.
        if (value.Layer1 != null)
        {
            writer.WritePropertyName("defPPr");
            WriteParagraphProperties(writer, value.Layer1);
        }
        if (value.Layer2 != null)
        {
            writer.WritePropertyName("lvl1pPr");
            WriteParagraphProperties(writer, value.Layer2);
        }
        if (value.Layer3 != null)
        {
            writer.WritePropertyName("lvl2pPr");
            WriteParagraphProperties(writer, value.Layer3);
        }
        if (value.Layer4 != null)
        {
            writer.WritePropertyName("lvl3pPr");
            WriteParagraphProperties(writer, value.Layer4);
        }
        if (value.Layer5 != null)
        {
            writer.WritePropertyName("lvl4pPr");
            WriteParagraphProperties(writer, value.Layer5);
        }
        if (value.Layer6 != null)
        {
            writer.WritePropertyName("lvl5pPr");
            WriteParagraphProperties(writer, value.Layer6);
        }
        if (value.Layer7 != null)
        {
            writer.WritePropertyName("lvl6pPr");
            WriteParagraphProperties(writer, value.Layer7);
        }
        if (value.Layer8 != null)
        {
            writer.WritePropertyName("lvl7pPr");
            WriteParagraphProperties(writer, value.Layer8);
        }
        if (value.Layer9 != null)
        {
            writer.WritePropertyName("lvl8pPr");
            WriteParagraphProperties(writer, value.Layer9);
        }
        if (value.Layer10 != null)
        {
            writer.WritePropertyName("lvl9pPr");
            WriteParagraphProperties(writer, value.Layer10);
        }
        if (value.ImageData != null)
        {
            writer.WritePropertyName("extLst");
            WriteExtensionList(writer, value.ImageData);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes a pPr object, shared by defPPr, the lvl keys, paragraph pPr and field pPr. marL,
    /// marR, lvl, indent and defTabSz go through WriteNullableChartValue. algn, rtl, eaLnBrk,
    /// latinLnBrk, hangingPunct and fontAlgn are converted strings. After these come up to ten
    /// bullet keys, then defRPr and three spacing keys.
    /// </summary>
    private static void WriteParagraphProperties(JsonWriter writer, ShapeInfo value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.RefA != null)
        {
            writer.WritePropertyName("marL");
            WriteNullableChartValue(writer, value.RefA);
        }
        if (value.RefB != null)
        {
            writer.WritePropertyName("marR");
            WriteNullableChartValue(writer, value.RefB);
        }
        if (value.RefC != null)
        {
            writer.WritePropertyName("lvl");
            WriteNullableChartValue(writer, value.RefC);
        }
        if (value.RefD != null)
        {
            writer.WritePropertyName("indent");
            WriteNullableChartValue(writer, value.RefD);
        }
        if (value.NameText != null)
        {
            writer.WritePropertyName("algn");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.NameText));
        }
        if (value.RefE != null)
        {
            writer.WritePropertyName("defTabSz");
            WriteNullableChartValue(writer, value.RefE);
        }
        if (value.IdText != null)
        {
            writer.WritePropertyName("rtl");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.IdText));
        }
        if (value.LabelText != null)
        {
            writer.WritePropertyName("eaLnBrk");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.LabelText));
        }
        if (value.NoteText != null)
        {
            writer.WritePropertyName("latinLnBrk");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.NoteText));
        }
        if (value.CodeText != null)
        {
            writer.WritePropertyName("hangingPunct");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.CodeText));
        }
        if (value.TitleText != null)
        {
            writer.WritePropertyName("fontAlgn");
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TitleText));
        }
        // The bullet keys are written independently, so buClrTx and buClr, or buNone and buChar,
        // can appear together. Every set member appears, in the order of these blocks.
        if (value.Transform != null)
        {
            writer.WritePropertyName("buClrTx");
            WriteNoBulletColor(writer, value.Transform);
        }
        if (value.Format != null)
        {
            writer.WritePropertyName("buClr");
            WriteColorChoice(writer, value.Format);
        }
        if (value.StyleColor != null)
        {
            writer.WritePropertyName("buSzTx");
            WriteBulletSizeTextMarker(writer, value.StyleColor);
        }
        if (value.StyleLine != null)
        {
            writer.WritePropertyName("buSzPct");
            WriteBulletSizePercent(writer, value.StyleLine);
        }
        if (value.StyleFill != null)
        {
            writer.WritePropertyName("buSzPts");
            WriteBulletSizePoints(writer, value.StyleFill);
        }
        if (value.TextBody != null)
        {
            writer.WritePropertyName("buFontTx");
            WriteBulletFontTextMarker(writer, value.TextBody);
        }
        if (value.TextLabel != null)
        {
            writer.WritePropertyName("buFont");
            WriteTypeface(writer, value.TextLabel);
        }
        if (value.Geometry != null)
        {
            writer.WritePropertyName("buNone");
            WriteEmptyMarker(writer, value.Geometry);
        }
        if (value.Line != null)
        {
            writer.WritePropertyName("buAutoNum");
            WriteBuildStep(writer, value.Line);
        }
        if (value.Fill != null)
        {
            writer.WritePropertyName("buChar");
            WriteCharacterRef(writer, value.Fill);
        }
        if (value.Effects != null)
        {
            writer.WritePropertyName("buBlip");
            WriteBlipBullet(writer, value.Effects);
        }
        if (value.Detail != null)
        {
            writer.WritePropertyName("defRPr");
            WriteRunProperties(writer, value.Detail);
        }
        // lnSpc, spcBef and spcAft all go through WriteLineSpacing, so their JSON has one shape
        // and differs only in the key.
        if (value.ItemA != null)
        {
            writer.WritePropertyName("lnSpc");
            WriteLineSpacing(writer, value.ItemA);
        }
        if (value.ItemB != null)
        {
            writer.WritePropertyName("spcBef");
            WriteLineSpacing(writer, value.ItemB);
        }
        if (value.ItemC != null)
        {
            writer.WritePropertyName("spcAft");
            WriteLineSpacing(writer, value.ItemC);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes {} for a non-null ArrowHead. The object has no members, so the presence of the
    /// buClrTx key is the whole output; a null member omits the key entirely.
    /// </summary>
    private static void WriteNoBulletColor(JsonWriter writer, ArrowHead value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        writer.WriteEndObject();
    }

    /// <summary>
    /// Like WriteNoBulletColor, this writes only an empty object, here for buSzTx.
    /// </summary>
    private static void WriteBulletSizeTextMarker(JsonWriter writer, ShadowEffect value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes buSzPct as {"val": ...} from the converted Text string, or {} when Text is null.
    /// </summary>
    private static void WriteBulletSizePercent(JsonWriter writer, ShadowText value)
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
            writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes buSzPts as {"val": ...}, taking the value from WriteNullableChartValue rather than
    /// from a converted string, unlike buSzPct.
    /// </summary>
    private static void WriteBulletSizePoints(JsonWriter writer, ShadowOffset value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        if (value.Measure != null)
        {
            writer.WritePropertyName("val");
            WriteNullableChartValue(writer, value.Measure);
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Writes {} for buFontTx. As with buClrTx and buSzTx, a non-null member gives a key holding an
    /// empty object, and a null member leaves the key out.
    /// </summary>
    private static void WriteBulletFontTextMarker(JsonWriter writer, GlowEffect value)
    {
        if (value == null)
        {
            writer.WriteNull();
            return;
        }

        writer.WriteStartObject();
        writer.WriteEndObject();
    }
}
}
