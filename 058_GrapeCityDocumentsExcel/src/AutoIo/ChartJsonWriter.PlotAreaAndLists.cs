/*
 * Serializes chart and drawing model objects to JSON through a Newtonsoft JsonWriter, with one
 * static writer per model type. Each object writer writes JSON null for a null model. Otherwise it
 * opens an object, writes each non-null member under a fixed key in a fixed order, and closes it,
 * so a null member is left out rather than written as null. Each list writer writes null for a
 * null list, or an array whose items are handed one by one to an element writer. The writers call
 * into one another, with WritePlotArea fanning out to the chart-group and axis writers. Their only
 * shared state is the JsonWriter passed down, which must be positioned where a value is expected.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// Writes a ShadowData as an object with up to seven keys. Name and Style become the
        /// strings gdRefX and gdRefY. Color, Size, Fill and Opacity go to minX, maxX, minY and maxY
        /// through WriteNullableChartValue, and Anchor goes to pos through WritePoint2D. With only
        /// Name and Anchor set, the output is {"gdRefX": ..., "pos": ...}.
        /// </summary>
        static void WriteGuideRange(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShadowData x)
        {
            if (x == null)
            {
                // A null model still produces a value, JSON null, so a property name the caller
                // has already written gets its value and the JsonWriter state stays consistent.
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            // Members that are null are skipped, not written as null, so a reader sees a missing
            // key for an unset member.
            if (x.Name != null)
            {
                json.WritePropertyName("gdRefX");
                // The string is passed through ConvertBack on the shared converter instance
                // parameterized by XmlEntityEscaper before it is written; it is not written as
                // stored.
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Name));
            }


            if (x.Color != null)
            {
                json.WritePropertyName("minX");
                // WriteNullableChartValue only receives Color when it is non-null, because this
                // check runs first.
                WriteNullableChartValue(json, x.Color);
            }


            if (x.Size != null)
            {
                json.WritePropertyName("maxX");
                WriteNullableChartValue(json, x.Size);
            }


            // Style is written under gdRefY after the three X keys, so key order in the output
            // follows the order of these checks, not the order of members in ShadowData.
            if (x.Style != null)
            {
                json.WritePropertyName("gdRefY");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Style));
            }


            if (x.Fill != null)
            {
                json.WritePropertyName("minY");
                WriteNullableChartValue(json, x.Fill);
            }


            if (x.Opacity != null)
            {
                json.WritePropertyName("maxY");
                WriteNullableChartValue(json, x.Opacity);
            }


            if (x.Anchor != null)
            {
                json.WritePropertyName("pos");
                WritePoint2D(json, x.Anchor);
            }


            // A model whose members are all null still reaches this point and yields {}, which
            // differs from the null written for a null model.
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes an AltText as an object with at most one key, blend, holding Value after
        /// ConvertBack; a null Value yields {}.
        /// </summary>
        static void WriteBlendEffect(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.AltText x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Value != null)
            {
                json.WritePropertyName("blend");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Value));
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes TopLeft, BottomRight and Offset under r, g and b, each through
        /// WriteNullableChartText. Each key is independent, so {"g": ...} alone is a possible
        /// result.
        /// </summary>
        static void WriteRgbColor(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchorSet x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.TopLeft != null)
            {
                json.WritePropertyName("r");
                WriteNullableChartText(json, x.TopLeft);
            }


            if (x.BottomRight != null)
            {
                json.WritePropertyName("g");
                WriteNullableChartText(json, x.BottomRight);
            }


            if (x.Offset != null)
            {
                json.WritePropertyName("b");
                WriteNullableChartText(json, x.Offset);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes ShapeName2.Name under val after ConvertBack. WriteColorName and WriteColorVal
        /// produce the same {"val": ...} shape from ShapeText.Text and
        /// ShapeDescription.Description.
        /// </summary>
        static void WriteValueColor(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Name != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Name));
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Uses two value writers: hue comes from Fill through WriteNullableChartValue, while sat
        /// and lum come from Outline and Geometry through WriteNullableChartText. A change to
        /// either writer affects only its own keys.
        /// </summary>
        static void WriteHslColor(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatting x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Fill != null)
            {
                json.WritePropertyName("hue");
                WriteNullableChartValue(json, x.Fill);
            }


            if (x.Outline != null)
            {
                json.WritePropertyName("sat");
                WriteNullableChartText(json, x.Outline);
            }


            if (x.Geometry != null)
            {
                json.WritePropertyName("lum");
                WriteNullableChartText(json, x.Geometry);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes up to two strings, Address under val and Location under lastClr, each after
        /// ConvertBack. With only Location set, the output is {"lastClr": ...}.
        /// </summary>
        static void WriteSystemColor(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeHyperlink2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Address != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Address));
            }


            if (x.Location != null)
            {
                json.WritePropertyName("lastClr");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Location));
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Same pattern as WriteValueColor, reading Text from a ShapeText.
        /// </summary>
        static void WriteColorName(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeText x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Text != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Text));
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Same pattern again, reading Description from a ShapeDescription.
        /// </summary>
        static void WriteColorVal(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDescription x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Description != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(x.Description));
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// The single-key writers from here on behave alike: a null holder gives null, a holder
        /// whose member is null gives {}, and otherwise one key holds the nested writer's output.
        /// This one writes Layout under area3DChart through WriteBarChartGroup, the same writer
        /// WritePlotArea uses for that key.
        /// </summary>
        static void WriteArea3DChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.LayoutHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Layout != null)
            {
                json.WritePropertyName("area3DChart");
                WriteBarChartGroup(json, x.Layout);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Title under lineChart through WriteChartBorder. WritePlotArea and
        /// WriteLineChartOption fill the same key through WriteLineChart, so the nested content
        /// here follows WriteChartBorder instead.
        /// </summary>
        static void WriteLineChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.TitleHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Title != null)
            {
                json.WritePropertyName("lineChart");
                WriteChartBorder(json, x.Title);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Group under stockChart through WriteChartTextFormat. WritePlotArea and
        /// WriteStockChartOption use WriteStockChart for that key.
        /// </summary>
        static void WriteStockChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesGroupHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Group != null)
            {
                json.WritePropertyName("stockChart");
                WriteChartTextFormat(json, x.Group);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Group under scatterChart through WriteChartTextBody. WritePlotArea and
        /// WriteScatterChartOption use WriteScatterChart for that key.
        /// </summary>
        static void WriteScatterChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.AxisGroupHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Group != null)
            {
                json.WritePropertyName("scatterChart");
                WriteChartTextBody(json, x.Group);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes a LegendData as an object with up to four keys: Entries under symbol through
        /// WriteMarkerSymbol, EntryList under size through WriteMarkerSize, Format under spPr
        /// through WriteShapeProperties, and Text under extLst through WriteExtensionList.
        /// </summary>
        static void WriteMarker(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.LegendData x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Entries != null)
            {
                json.WritePropertyName("symbol");
                WriteMarkerSymbol(json, x.Entries);
            }


            if (x.EntryList != null)
            {
                json.WritePropertyName("size");
                WriteMarkerSize(json, x.EntryList);
            }


            if (x.Format != null)
            {
                json.WritePropertyName("spPr");
                WriteShapeProperties(json, x.Format);
            }


            if (x.Text != null)
            {
                json.WritePropertyName("extLst");
                WriteExtensionList(json, x.Text);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes only the extLst key, from Text, using the same call WriteMarker uses for its last
        /// key.
        /// </summary>
        static void WriteExtensionListHolder(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.TextHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Text != null)
            {
                json.WritePropertyName("extLst");
                WriteExtensionList(json, x.Text);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes a ChartPartSet2 as an object with up to 23 keys in fixed order: layout, sixteen
        /// chart-group keys from areaChart to bubbleChart, the axis keys catAx, valAx, dateAx and
        /// serAx, then spPr and extLst. Nothing here limits how many groups appear together. A
        /// model with both Fill and Axis set yields barChart and lineChart in the same object.
        /// </summary>
        static void WritePlotArea(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            // The key written is the string given here, while the nested content comes from the
            // writer called. Trace output by these pairs rather than by member names; for example,
            // Trendline ends up under pieChart.
            if (x.PlotArea != null)
            {
                json.WritePropertyName("layout");
                WritePlotAreaLayout(json, x.PlotArea);
            }


            if (x.ChartArea != null)
            {
                json.WritePropertyName("areaChart");
                WriteAreaChart(json, x.ChartArea);
            }


            if (x.Layout != null)
            {
                json.WritePropertyName("area3DChart");
                WriteBarChartGroup(json, x.Layout);
            }


            // Axis goes to lineChart through WriteLineChart, exactly as in WriteLineChartOption.
            // Keeping each member-to-writer pair the same in both places keeps the whole-area
            // output and the single-key output consistent.
            if (x.Axis != null)
            {
                json.WritePropertyName("lineChart");
                WriteLineChart(json, x.Axis);
            }


            // Gridlines is written through WriteArea3DChart under line3DChart, while the
            // area3DChart key above uses WriteBarChartGroup.
            if (x.Gridlines != null)
            {
                json.WritePropertyName("line3DChart");
                WriteArea3DChart(json, x.Gridlines);
            }


            if (x.Series != null)
            {
                json.WritePropertyName("stockChart");
                WriteStockChart(json, x.Series);
            }


            if (x.DataLabels != null)
            {
                json.WritePropertyName("radarChart");
                WriteRadarChart(json, x.DataLabels);
            }


            if (x.Category != null)
            {
                json.WritePropertyName("scatterChart");
                WriteScatterChart(json, x.Category);
            }


            if (x.Trendline != null)
            {
                json.WritePropertyName("pieChart");
                WritePieChart(json, x.Trendline);
            }


            if (x.ErrorBars != null)
            {
                json.WritePropertyName("pie3DChart");
                WriteExtensionPieChart(json, x.ErrorBars);
            }


            if (x.Marker != null)
            {
                json.WritePropertyName("doughnutChart");
                WriteDoughnutChart(json, x.Marker);
            }


            if (x.Fill != null)
            {
                json.WritePropertyName("barChart");
                WriteBarChart(json, x.Fill);
            }


            // Frame fills bar3DChart here, while WriteBar3DChartSelection fills the same key from
            // a BorderHolder2's Border.
            if (x.Frame != null)
            {
                json.WritePropertyName("bar3DChart");
                WriteBar3DChart(json, x.Frame);
            }


            if (x.Shadow != null)
            {
                json.WritePropertyName("ofPieChart");
                WriteOfPieChart(json, x.Shadow);
            }


            if (x.Glow != null)
            {
                json.WritePropertyName("surfaceChart");
                WriteSurfaceChartGroup(json, x.Glow);
            }


            if (x.Effect != null)
            {
                json.WritePropertyName("surface3DChart");
                WriteSurfaceAxisGroup(json, x.Effect);
            }


            if (x.Scene != null)
            {
                json.WritePropertyName("bubbleChart");
                WriteBubbleChartGroup(json, x.Scene);
            }


            // The axis keys follow all chart-group keys, so in the output every group comes before
            // every axis, whatever members the model has set.
            if (x.Caption != null)
            {
                json.WritePropertyName("catAx");
                WriteCategoryAxisFull(json, x.Caption);
            }


            if (x.Outline != null)
            {
                json.WritePropertyName("valAx");
                WriteValueAxisWithCrosses(json, x.Outline);
            }


            if (x.TextFrame != null)
            {
                json.WritePropertyName("dateAx");
                WriteDateAxisFull(json, x.TextFrame);
            }


            // Highlight fills serAx here, while WriteSerAxSelection fills it from CurrentChart.
            if (x.Highlight != null)
            {
                json.WritePropertyName("serAx");
                WriteSeriesAxisFull(json, x.Highlight);
            }


            // spPr and extLst close the object, after the axes.
            if (x.Border != null)
            {
                json.WritePropertyName("spPr");
                WriteShapeProperties(json, x.Border);
            }


            if (x.Label != null)
            {
                json.WritePropertyName("extLst");
                WriteExtensionList(json, x.Label);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes a PlotAreaHolder as {"layout": ...}, handing its PlotArea member to
        /// WritePlotAreaLayout. That is the same writer WritePlotArea uses for its own layout key.
        /// </summary>
        static void WritePlotAreaLayout(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.PlotArea != null)
            {
                json.WritePropertyName("layout");
                WritePlotAreaLayout(json, x.PlotArea);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes ChartArea under areaChart through WriteAreaChart, matching the areaChart key of
        /// WritePlotArea.
        /// </summary>
        static void WriteAreaChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.ChartArea != null)
            {
                json.WritePropertyName("areaChart");
                WriteAreaChart(json, x.ChartArea);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Produces the same area3DChart shape as WriteArea3DChartSelection, but reads ChartLayout
        /// from a ChartLayoutHolder instead of Layout from a LayoutHolder.
        /// </summary>
        static void WriteArea3DChartOption(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLayoutHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.ChartLayout != null)
            {
                json.WritePropertyName("area3DChart");
                WriteBarChartGroup(json, x.ChartLayout);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Axis under lineChart through WriteLineChart, matching WritePlotArea's lineChart
        /// key.
        /// </summary>
        static void WriteLineChartOption(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.AxisHolder3 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Axis != null)
            {
                json.WritePropertyName("lineChart");
                WriteLineChart(json, x.Axis);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Gridlines under line3DChart through WriteArea3DChart, matching WritePlotArea.
        /// </summary>
        static void WriteLine3DChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.GridlinesHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Gridlines != null)
            {
                json.WritePropertyName("line3DChart");
                WriteArea3DChart(json, x.Gridlines);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Series under stockChart through WriteStockChart, matching WritePlotArea.
        /// </summary>
        static void WriteStockChartOption(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.SeriesHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Series != null)
            {
                json.WritePropertyName("stockChart");
                WriteStockChart(json, x.Series);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes DataLabels under radarChart through WriteRadarChart, matching WritePlotArea.
        /// </summary>
        static void WriteRadarChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.DataLabelsHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.DataLabels != null)
            {
                json.WritePropertyName("radarChart");
                WriteRadarChart(json, x.DataLabels);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Category under scatterChart through WriteScatterChart, matching WritePlotArea.
        /// </summary>
        static void WriteScatterChartOption(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.CategoryHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Category != null)
            {
                json.WritePropertyName("scatterChart");
                WriteScatterChart(json, x.Category);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Trendline under pieChart through WritePieChart, matching WritePlotArea.
        /// </summary>
        static void WritePieChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.TrendlineHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Trendline != null)
            {
                json.WritePropertyName("pieChart");
                WritePieChart(json, x.Trendline);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes ErrorBars under pie3DChart through WriteExtensionPieChart, matching
        /// WritePlotArea.
        /// </summary>
        static void WritePie3DChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ErrorBarsHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.ErrorBars != null)
            {
                json.WritePropertyName("pie3DChart");
                WriteExtensionPieChart(json, x.ErrorBars);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Marker under doughnutChart through WriteDoughnutChart, matching WritePlotArea.
        /// </summary>
        static void WriteDoughnutChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Marker != null)
            {
                json.WritePropertyName("doughnutChart");
                WriteDoughnutChart(json, x.Marker);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Fill under barChart through WriteBarChart, matching WritePlotArea.
        /// </summary>
        static void WriteBarChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.FillHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Fill != null)
            {
                json.WritePropertyName("barChart");
                WriteBarChart(json, x.Fill);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Border under bar3DChart through WriteBar3DChart, the same writer WritePlotArea
        /// uses with its Frame member.
        /// </summary>
        static void WriteBar3DChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.BorderHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Border != null)
            {
                json.WritePropertyName("bar3DChart");
                WriteBar3DChart(json, x.Border);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Shadow under ofPieChart through WriteOfPieChart, matching WritePlotArea.
        /// </summary>
        static void WriteOfPieChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ShadowHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Shadow != null)
            {
                json.WritePropertyName("ofPieChart");
                WriteOfPieChart(json, x.Shadow);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Glow under surfaceChart through WriteSurfaceChartGroup, matching WritePlotArea.
        /// </summary>
        static void WriteSurfaceChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.GlowHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Glow != null)
            {
                json.WritePropertyName("surfaceChart");
                WriteSurfaceChartGroup(json, x.Glow);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Effect under surface3DChart through WriteSurfaceAxisGroup, matching
        /// WritePlotArea.
        /// </summary>
        static void WriteSurface3DChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.EffectHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Effect != null)
            {
                json.WritePropertyName("surface3DChart");
                WriteSurfaceAxisGroup(json, x.Effect);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Scene under bubbleChart through WriteBubbleChartGroup, matching WritePlotArea.
        /// </summary>
        static void WriteBubbleChartSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.SceneHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Scene != null)
            {
                json.WritePropertyName("bubbleChart");
                WriteBubbleChartGroup(json, x.Scene);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Caption under catAx through WriteCategoryAxisFull, matching WritePlotArea.
        /// </summary>
        static void WriteCatAxSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.CaptionHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Caption != null)
            {
                json.WritePropertyName("catAx");
                WriteCategoryAxisFull(json, x.Caption);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Outline under valAx through WriteValueAxisWithCrosses, matching WritePlotArea.
        /// </summary>
        static void WriteValAxSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.OutlineHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.Outline != null)
            {
                json.WritePropertyName("valAx");
                WriteValueAxisWithCrosses(json, x.Outline);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes TextFrame under dateAx through WriteDateAxisFull, matching WritePlotArea.
        /// </summary>
        static void WriteDateAxSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.TextFrameHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.TextFrame != null)
            {
                json.WritePropertyName("dateAx");
                WriteDateAxisFull(json, x.TextFrame);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes CurrentChart under serAx through WriteSeriesAxisFull, the same writer
        /// WritePlotArea applies to Highlight.
        /// </summary>
        static void WriteSerAxSelection(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ChartContextHolder x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.CurrentChart != null)
            {
                json.WritePropertyName("serAx");
                WriteSeriesAxisFull(json, x.CurrentChart);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// Writes a ChartLayoutHolder2 as {"extLst": ...} and passes CurrentLayout to
        /// WriteExtensionList. The overload is picked by CurrentLayout's declared type. If that
        /// type is ChartLayoutHolder2, each level nests one more extLst object until a null member
        /// ends the chain with {}.
        /// </summary>
        static void WriteExtensionList(JsonWriter json, GrapeCity.Documents.Excel.AutoIo.Chart.ChartLayoutHolder2 x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartObject();


            if (x.CurrentLayout != null)
            {
                json.WritePropertyName("extLst");
                WriteExtensionList(json, x.CurrentLayout);
            }


            json.WriteEndObject();
        }
        /// <summary>
        /// The list writers share one pattern: a null list gives JSON null, an empty list gives [],
        /// and otherwise items are written in list order by one element writer. This one writes
        /// MetadataItem items through WriteRelationship.
        /// </summary>
        static void WriteTextRunList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            // Items are not filtered here. A null item is passed as it is, and the element writer
            // decides what to emit for it.
            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.MetadataItem val in x)
            {
                WriteRelationship(json, val);
            }


            // The array is closed only after the loop, so an exception thrown by an element writer
            // leaves the JsonWriter inside an open array.
            json.WriteEndArray();
        }
        /// <summary>
        /// Writes chart DataPoint items through WriteDataPoint.
        /// </summary>
        static void WriteChartSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.DataPoint val in x)
            {
                WriteDataPoint(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes DataLabel items through WriteExtensionItem.
        /// </summary>
        static void WriteChartAxisItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.DataLabel val in x)
            {
                WriteExtensionItem(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes FillSettings items through WriteParagraphElement.
        /// </summary>
        static void WriteShapeNodeList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.FillSettings val in x)
            {
                WriteParagraphElement(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes StyleGroup items through WriteTextDataRef.
        /// </summary>
        static void WriteShapePathList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.StyleGroup val in x)
            {
                WriteTextDataRef(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes each nullable int with JsonWriter.WriteValue(int?), which writes null for an item
        /// without a value. A list of 1, null and 3 therefore comes out as [1,null,3], keeping its
        /// positions.
        /// </summary>
        static void WriteNullableIntList(JsonWriter json, System.Collections.Generic.IReadOnlyList<int?> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (int? val in x)
            {
                json.WriteValue(val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes PartFormats items through WriteColorChoice.
        /// </summary>
        static void WriteShapeGuideList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats val in x)
            {
                WriteColorChoice(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes the drawing DataPoint type, not the chart DataPoint type used by
        /// WriteChartSeriesItemList, through WriteGradientStop.
        /// </summary>
        static void WriteShapeConnectionList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint val in x)
            {
                WriteGradientStop(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes OptionItem items through WriteExtensionEntry.
        /// </summary>
        static void WriteShapeTextBodyList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem val in x)
            {
                WriteExtensionEntry(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ShapeContainer items through WriteBlipEffects.
        /// </summary>
        static void WritePictureEffectList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer val in x)
            {
                WriteBlipEffects(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes DataRange items through WriteDashSpace.
        /// </summary>
        static void WriteFillStopList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange val in x)
            {
                WriteDashSpace(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ValueTag items through WriteGuide.
        /// </summary>
        static void WriteShapeRunList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag val in x)
            {
                WriteGuide(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartWrapperData items through WriteAreaChart, the writer used for the areaChart
        /// key, so each item has that shape.
        /// </summary>
        static void WriteChartTitleItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartWrapperData> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartWrapperData val in x)
            {
                WriteAreaChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes SeriesGroupAccessor items through WriteBarChart, the writer behind the barChart
        /// key.
        /// </summary>
        static void WriteBarSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesGroupAccessor> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.SeriesGroupAccessor val in x)
            {
                WriteBarChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartModel2 items through WriteValueAxisWithCrosses, so each item has the same
        /// shape as a valAx value.
        /// </summary>
        static void WriteValueAxisItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel2> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel2 val in x)
            {
                WriteValueAxisWithCrosses(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes CategoryAxisModel items through WriteCategoryAxisFull, the writer behind catAx.
        /// </summary>
        static void WriteCategoryAxisItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisModel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.CategoryAxisModel val in x)
            {
                WriteCategoryAxisFull(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes DateAxisModel items through WriteDateAxisFull, the writer behind dateAx.
        /// </summary>
        static void WriteDateAxisItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.DateAxisModel val in x)
            {
                WriteDateAxisFull(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes SeriesAxisModel items through WriteSeriesAxisFull, the writer behind serAx.
        /// </summary>
        static void WriteSeriesAxisItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.SeriesAxisModel val in x)
            {
                WriteSeriesAxisFull(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartPlotView items through WriteLineChart, the writer behind lineChart.
        /// </summary>
        static void WriteLineSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartPlotView val in x)
            {
                WriteLineChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartAreaData items through WriteStockChart, the writer behind stockChart.
        /// </summary>
        static void WriteStockSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartAreaData val in x)
            {
                WriteStockChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartLayoutData items through WriteScatterChart, the writer behind scatterChart.
        /// </summary>
        static void WriteScatterSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartLayoutData> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartLayoutData val in x)
            {
                WriteScatterChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes AxisModelAccessor items through WritePieChart, the writer behind pieChart.
        /// </summary>
        static void WritePieSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.AxisModelAccessor val in x)
            {
                WritePieChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes PlotAreaAccessor items through WriteDoughnutChart, the writer behind
        /// doughnutChart.
        /// </summary>
        static void WriteDoughnutSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.PlotAreaAccessor val in x)
            {
                WriteDoughnutChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes DataAccessor items through WriteOfPieChart, the writer behind ofPieChart.
        /// </summary>
        static void WriteOfPieSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.DataAccessor val in x)
            {
                WriteOfPieChart(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartExtendedSettings items through WriteBubbleChartGroup, the writer behind
        /// bubbleChart.
        /// </summary>
        static void WriteBubbleSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartExtendedSettings val in x)
            {
                WriteBubbleChartGroup(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartPartSet2 items through WritePlotArea. Because WritePlotArea writes null for
        /// a null model, a list holding one plot area and then a null comes out as [{...},null].
        /// </summary>
        static void WritePlotAreaList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet2 val in x)
            {
                WritePlotArea(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes SeriesValues items through WritePointCount.
        /// </summary>
        static void WriteChartLegendItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.SeriesValues val in x)
            {
                WritePointCount(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartBackdropModel items through WriteBubbleSeriesData.
        /// </summary>
        static void WriteSurfaceSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartBackdropModel val in x)
            {
                WriteBubbleSeriesData(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartModel3 items through WriteTrendline.
        /// </summary>
        static void WriteRadarSeriesItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartModel3 val in x)
            {
                WriteTrendline(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes SeriesModel items through WriteErrorBars.
        /// </summary>
        static void WritePivotFormatItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.SeriesModel val in x)
            {
                WriteErrorBars(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartDataWrapper items through WriteSeriesWithHeader.
        /// </summary>
        static void WriteDataLabelItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartDataWrapper val in x)
            {
                WriteSeriesWithHeader(json, val);
            }


            json.WriteEndArray();
        }
        /// <summary>
        /// Writes ChartSeriesWrapper items through WriteDataLabelEntry.
        /// </summary>
        static void WriteDataPointItemList(JsonWriter json, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper> x)
        {
            if (x == null)
            {
                json.WriteNull();

                return;
            }
            json.WriteStartArray();


            foreach (GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesWrapper val in x)
            {
                WriteDataLabelEntry(json, val);
            }


            json.WriteEndArray();
        }
    }
}
