/*
 * Turns chart model objects into nested JSON through a Newtonsoft JsonWriter, using one private
 * static method per chart element inside the partial ChartJsonWriter class. Each method follows
 * one pattern. A null model becomes a JSON null; otherwise the method opens an object, writes one
 * key for each non-null property by calling the writer for that property's type, and closes the
 * object. Methods call one another and other helpers of the class, so a top-level chart call walks
 * the model tree depth first and emits keys in the fixed order of its checks. Several methods come
 * in pairs, where the second writes all of the first one's keys and then appends more.
 */
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonWriter
    {
        #region Serialization

        /// <summary>
        /// Writes a line-chart object using fixed property-to-key pairs. For example,
        /// RenderAxisSettings becomes "hiLowLines" and PlotAxisSettings becomes "dropLines", both
        /// through WriteLeaderLines. Keys appear in the order of the checks below. A null property
        /// produces no key at all rather than a JSON null, so a model whose properties are all null
        /// yields {}.
        /// </summary>
        private static void WriteLineChart(JsonWriter writer, Chart.ChartPlotView value)
        {
            // Every call in this file checks the argument for null before calling, so this branch
            // only produces output when some other caller passes null. The result is a bare JSON
            // null in the value slot that caller opened.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            // Each guard pairs one property name with exactly one value write. Writing the name
            // without the value that follows would leave the writer waiting for a value, so both
            // lines must stay together inside the same if.
            if (value.RenderAxisSettings != null)
            {
                writer.WritePropertyName("hiLowLines");
                WriteLeaderLines(writer, value.RenderAxisSettings);
            }
            if (value.LabelSettings != null)
            {
                writer.WritePropertyName("upDownBars");
                WriteUpDownBars(writer, value.LabelSettings);
            }
            if (value.RenderBrush != null)
            {
                writer.WritePropertyName("marker");
                // RenderBrush, RenderSecondaryBrush and, further down, PlotBrush all go through
                // WriteValAttribute, so "marker", "smooth" and "varyColors" take that helper's
                // shape.
                WriteValAttribute(writer, value.RenderBrush);
            }
            if (value.RenderSecondaryBrush != null)
            {
                writer.WritePropertyName("smooth");
                WriteValAttribute(writer, value.RenderSecondaryBrush);
            }
            if (value.Markers != null)
            {
                // Markers is written as a list under "axId". The same WriteChartLegendItemList
                // call fills the "axId" key in the other chart writers of this file.
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }
            // SeriesRef goes through WriteGrouping, which writes a single string "val" object.
            if (value.SeriesRef != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.SeriesRef);
            }
            if (value.PlotBrush != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.PlotBrush);
            }
            // The series list is written through WriteChartLabelList, the same list writer
            // WriteArea3DChart and WriteStockChart use for their "ser" keys.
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
            if (value.PlotAxisSettings != null)
            {
                writer.WritePropertyName("dropLines");
                WriteLeaderLines(writer, value.PlotAxisSettings);
            }

            // The object is closed even when no key was written, so the caller's property always
            // receives a complete value.
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the up/down bar group in this order: RangeSpan becomes "gapWidth" through
        /// WriteGapDepth, the two text-settings properties become "upBars" and "downBars", and
        /// FrameShape becomes "extLst".
        /// </summary>
        private static void WriteUpDownBars(JsonWriter writer, Chart.ChartLabelData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.RangeSpan != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.RangeSpan);
            }
            if (value.TextSettings != null)
            {
                writer.WritePropertyName("upBars");
                // TextSettings and SecondaryTextSettings share WriteUpDownBarFormat. Up bars and
                // down bars therefore have identical JSON shapes and differ only by key.
                WriteUpDownBarFormat(writer, value.TextSettings);
            }
            if (value.SecondaryTextSettings != null)
            {
                writer.WritePropertyName("downBars");
                WriteUpDownBarFormat(writer, value.SecondaryTextSettings);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Produces an object with at most one key, "spPr", taken from Font through
        /// WriteShapeProperties. A model whose Font is null serializes as {}.
        /// </summary>
        private static void WriteUpDownBarFormat(JsonWriter writer, Chart.ChartTextData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Font != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Font);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "gapDepth", "axId" and "extLst" from RangeSpan, Markers and FrameShape, in that
        /// order.
        /// </summary>
        private static void WriteSerAxis(JsonWriter writer, Chart.ChartSeriesData2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.RangeSpan != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.RangeSpan);
            }
            if (value.Markers != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Starts with the same three keys as WriteSerAxis ("gapDepth", "axId", "extLst") and then
        /// adds grouping, colour variation, series, data labels and drop lines. Its output is
        /// therefore a superset of that shape for a ChartSeriesView.
        /// </summary>
        private static void WriteArea3DChart(JsonWriter writer, Chart.ChartSeriesView value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.RangeSpan != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.RangeSpan);
            }
            if (value.Markers != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }
            if (value.SeriesRef != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.SeriesRef);
            }
            // Brush feeds "varyColors" here, while in WriteLineChart the same key comes from
            // PlotBrush.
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

        /// <summary>
        /// Writes a stock-chart object in this order: "ser", "dLbls", "dropLines", "hiLowLines",
        /// "upDownBars", "axId" and "extLst". AxisSettings and SecondaryAxisSettings both go
        /// through WriteLeaderLines, so the two line keys share one shape.
        /// </summary>
        private static void WriteStockChart(JsonWriter writer, Chart.ChartAreaData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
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
            if (value.SecondaryAxisSettings != null)
            {
                writer.WritePropertyName("hiLowLines");
                WriteLeaderLines(writer, value.SecondaryAxisSettings);
            }
            if (value.LabelSettings != null)
            {
                // LabelSettings reuses WriteUpDownBars, so the stock chart's "upDownBars" has the
                // same structure as the line chart's.
                writer.WritePropertyName("upDownBars");
                WriteUpDownBars(writer, value.LabelSettings);
            }
            if (value.Markers != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a series body with "marker", "dPt", "dLbls", "cat", "val" and "extLst". The
        /// category source comes from FormatStyle and the value source from DataLabel.
        /// </summary>
        private static void WriteRadarSeriesBody(JsonWriter writer, Chart.ChartFrameData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.TitleStyle != null)
            {
                // TitleStyle is written through WriteMarker. The line and XY series writers use
                // the same call for their "marker" key.
                writer.WritePropertyName("marker");
                WriteMarker(writer, value.TitleStyle);
            }
            if (value.SeriesItems != null)
            {
                // Data points go through WriteSurfaceSeriesItemList. The line, XY, pie and bar
                // series writers in this file also use it for "dPt".
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.SeriesItems);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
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
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the same six keys as WriteRadarSeriesBody, in the same order, and then appends
        /// "idx", "order", "tx" and "spPr". For example, a model with only PrimaryMarker and Font
        /// set produces {"idx": ..., "spPr": ...}.
        /// </summary>
        private static void WriteLineSeries(JsonWriter writer, Chart.ChartFrameView value)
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
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }
            // PrimaryMarker and SecondaryMarker both go through WritePointCount, so "idx" and
            // "order" share one value shape.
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
            // NumberStyle supplies the series text under "tx" through WriteSeriesText.
            if (value.NumberStyle != null)
            {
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
        /// Writes a radar-chart object: "radarStyle" from ChartTitle, "varyColors", "ser" from
        /// Frames through WriteChartAxisList, then "dLbls", "axId" and "extLst".
        /// </summary>
        private static void WriteRadarChart(JsonWriter writer, Chart.ChartGroupData2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.ChartTitle != null)
            {
                writer.WritePropertyName("radarStyle");
                WriteRadarStyle(writer, value.ChartTitle);
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Brush);
            }
            // Unlike the line and area charts, the radar series list is written by
            // WriteChartAxisList.
            if (value.Frames != null)
            {
                writer.WritePropertyName("ser");
                WriteChartAxisList(writer, value.Frames);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
            }
            if (value.Markers != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps one string in {"val": ...}. Text is passed through ConvertBack of the
        /// XmlEntityEscaper value converter before it is written, so the JSON holds the converter's
        /// output rather than Text itself. A null Text yields {}.
        /// </summary>
        private static void WriteRadarStyle(JsonWriter writer, Chart.ChartCaption value)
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
                // WriteScatterStyle, WriteBarDirection, WriteGrouping, WriteShape, WriteOfPieType
                // and WriteSplitType apply the same conversion. Change them together so all string
                // "val" keys stay consistent.
                writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes an XY series body in this order: the point keys "marker", "dPt" and "dLbls", then
        /// "trendline" and "errBars", then the value sources "xVal" and "yVal", and finally
        /// "smooth" and "extLst".
        /// </summary>
        private static void WriteXYSeriesBody(JsonWriter writer, Chart.ChartOptions2 value)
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
            // AxisItems becomes "trendline" through WriteRadarSeriesItemList, and PlotRegion
            // becomes "errBars" through WriteChartLayout. The bar series writers use these same
            // two helpers.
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
                writer.WritePropertyName("xVal");
                // The x values reuse WriteCategorySource and the y values reuse
                // WriteNumericSource. Those are the writers that fill "cat" and "val" in the other
                // series bodies.
                WriteCategorySource(writer, value.FormatStyle);
            }
            if (value.DataLabel != null)
            {
                writer.WritePropertyName("yVal");
                WriteNumericSource(writer, value.DataLabel);
            }
            // In these XY writers, Brush feeds "smooth", whereas in the chart-level writers Brush
            // feeds "varyColors".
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
        /// Repeats WriteXYSeriesBody's nine keys in the same order for a ChartOptionsView and then
        /// appends "idx", "order", "tx" and "spPr". When editing either method, keep the shared
        /// part in step with the other.
        /// </summary>
        private static void WriteXYSeriesData(JsonWriter writer, Chart.ChartOptionsView value)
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
                writer.WritePropertyName("xVal");
                WriteCategorySource(writer, value.FormatStyle);
            }
            if (value.DataLabel != null)
            {
                writer.WritePropertyName("yVal");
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
        /// Writes a scatter-chart object: "scatterStyle" from LayoutTitle, "varyColors", "ser" from
        /// OptionsViews through WriteChartSeriesList, then "dLbls", "axId" and "extLst".
        /// </summary>
        private static void WriteScatterChart(JsonWriter writer, Chart.ChartLayoutData value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.LayoutTitle != null)
            {
                writer.WritePropertyName("scatterStyle");
                WriteScatterStyle(writer, value.LayoutTitle);
            }
            if (value.Brush != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Brush);
            }
            // OptionsViews is the only collection here and goes through WriteChartSeriesList. That
            // writer is distinct from the list writers the line, radar and pie charts use.
            if (value.OptionsViews != null)
            {
                writer.WritePropertyName("ser");
                WriteChartSeriesList(writer, value.OptionsViews);
            }
            if (value.Legend != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Legend);
            }
            if (value.Markers != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Markers);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the same single-key {"val": ...} shape as WriteRadarStyle, using the converted
        /// Text of a ChartLayoutName. A null Text leaves the object empty.
        /// </summary>
        private static void WriteScatterStyle(JsonWriter writer, Chart.ChartLayoutName value)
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
        /// Writes only "firstSliceAng" from AnchorPoint and "extLst" from FrameShape. WritePieChart
        /// begins with these same two keys before its series keys.
        /// </summary>
        private static void WritePieChartSettings(JsonWriter writer, Chart.ChartRef value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.AnchorPoint != null)
            {
                writer.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(writer, value.AnchorPoint);
            }
            if (value.FrameShape != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.FrameShape);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a pie series body: "explosion" from Source through WritePointCount, then "dPt",
        /// "dLbls", "cat", "val" and "extLst". The property names (Series, Layout, Style, Options,
        /// Frame) differ from the line series writers, but the JSON keys for points, labels and
        /// sources are the same.
        /// </summary>
        private static void WritePieSeriesBody(JsonWriter writer, Chart.ChartModel4 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("explosion");
                WritePointCount(writer, value.Source);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.Series);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }
            if (value.Style != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.Style);
            }
            if (value.Options != null)
            {
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.Options);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes all six keys of WritePieSeriesBody in the same order, then "idx" from Tag,
        /// "order" from Label, "tx" from Comment and "spPr" from Annotation. This tail matches the
        /// one the line and XY series data writers append.
        /// </summary>
        private static void WritePieSeriesData(JsonWriter writer, Chart.ChartModelAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("explosion");
                WritePointCount(writer, value.Source);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.Series);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }
            if (value.Style != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.Style);
            }
            if (value.Options != null)
            {
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.Options);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Tag != null)
            {
                writer.WritePropertyName("idx");
                WritePointCount(writer, value.Tag);
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("order");
                WritePointCount(writer, value.Label);
            }
            if (value.Comment != null)
            {
                writer.WritePropertyName("tx");
                WriteSeriesText(writer, value.Comment);
            }
            if (value.Annotation != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Annotation);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "varyColors", "ser" and "dLbls" only. The series list goes through
        /// WriteChartLegendList, which the pie, doughnut and of-pie writers also use for "ser".
        /// </summary>
        private static void WritePie3DChart(JsonWriter writer, Chart.SeriesModel2 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLegendList(writer, value.Items);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Combines the two pie settings keys, "firstSliceAng" and "extLst", with the three keys
        /// WritePie3DChart writes, in that order. For example, a model with Title and Items set
        /// gives {"firstSliceAng": ..., "ser": ...}.
        /// </summary>
        private static void WritePieChart(JsonWriter writer, Chart.AxisModelAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(writer, value.Title);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLegendList(writer, value.Items);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the model's Text in {"val": ...} through WriteNullableChartValue. Unlike the
        /// string helpers, no escaping converter is applied on this path.
        /// </summary>
        private static void WriteFirstSliceAngle(JsonWriter writer, Chart.TitleModel value)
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
        /// Writes {"extLst": ...}, where the value is this same method applied to Frame, so a chain
        /// of LabelModel objects nests one level per link. For example, two linked models with a
        /// null Frame on the second give {"extLst":{"extLst":{}}}. The recursion stops only at a
        /// null Frame, so the chain has to end.
        /// </summary>
        private static void WriteExtensionList(JsonWriter writer, Chart.LabelModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the same three keys as WritePie3DChart, with "extLst" from Frame placed in front
        /// of them.
        /// </summary>
        private static void WriteExtensionPieChart(JsonWriter writer, Chart.LegendAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLegendList(writer, value.Items);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "firstSliceAng" from Title, "holeSize" from Frame and "extLst" from Extent. Here
        /// Frame feeds the hole size, unlike the pie writers, where Frame feeds "extLst".
        /// </summary>
        private static void WriteDoughnutSettings(JsonWriter writer, Chart.PlotAreaModel3 value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(writer, value.Title);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("holeSize");
                WriteHoleSize(writer, value.Frame);
            }
            if (value.Extent != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extent);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes WriteDoughnutSettings' three keys, then "varyColors", "ser" and "dLbls". The
        /// result is the pie chart layout with "holeSize" inserted after "firstSliceAng".
        /// </summary>
        private static void WriteDoughnutChart(JsonWriter writer, Chart.PlotAreaAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Title != null)
            {
                writer.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(writer, value.Title);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("holeSize");
                WriteHoleSize(writer, value.Frame);
            }
            if (value.Extent != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Extent);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLegendList(writer, value.Items);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a single-key object {"val": ...} from Color through WriteNullableChartValue. A
        /// null Color writes {}, and a null model writes null.
        /// </summary>
        private static void WriteHoleSize(JsonWriter writer, Chart.FrameModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Color != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartValue(writer, value.Color);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes bar settings: "gapWidth" from Font through WriteGapDepth, "overlap" from Fill,
        /// "serLines" from Points through WriteChartTitleList, "axId" from Ranges and "extLst" from
        /// Frame.
        /// </summary>
        private static void WriteBarChartSettings(JsonWriter writer, Chart.SheetModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Font != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.Font);
            }
            if (value.Fill != null)
            {
                // Fill goes through WriteOverlap, which writes a nullable numeric "val" rather
                // than an escaped string.
                writer.WritePropertyName("overlap");
                WriteOverlap(writer, value.Fill);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("serLines");
                WriteChartTitleList(writer, value.Points);
            }
            if (value.Ranges != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Ranges);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a bar series body with "invertIfNegative", "dPt", "dLbls", "trendline",
        /// "errBars", "cat", "val", "shape" and "extLst". Here Anchor feeds "invertIfNegative"
        /// through WriteValAttribute, while the bar chart writers use Anchor for "varyColors".
        /// </summary>
        private static void WriteBarSeriesBody(JsonWriter writer, Chart.ChartAreaModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Anchor != null)
            {
                writer.WritePropertyName("invertIfNegative");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.Series);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("trendline");
                WriteRadarSeriesItemList(writer, value.Points);
            }
            if (value.Point != null)
            {
                writer.WritePropertyName("errBars");
                WriteChartLayout(writer, value.Point);
            }
            if (value.Style != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.Style);
            }
            if (value.Options != null)
            {
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.Options);
            }
            // Caption is written through WriteShape. That string helper also fills the "shape" key
            // in the 3-D bar writers.
            if (value.Caption != null)
            {
                writer.WritePropertyName("shape");
                WriteShape(writer, value.Caption);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Repeats WriteBarSeriesBody's nine keys in order, then appends "idx", "order", "tx" and
        /// "spPr" from Tag, Label, Comment and Annotation. This is the same tail the pie series
        /// data writer uses.
        /// </summary>
        private static void WriteBarSeriesData(JsonWriter writer, Chart.ChartAreaAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Anchor != null)
            {
                writer.WritePropertyName("invertIfNegative");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Series != null)
            {
                writer.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(writer, value.Series);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("trendline");
                WriteRadarSeriesItemList(writer, value.Points);
            }
            if (value.Point != null)
            {
                writer.WritePropertyName("errBars");
                WriteChartLayout(writer, value.Point);
            }
            if (value.Style != null)
            {
                writer.WritePropertyName("cat");
                WriteCategorySource(writer, value.Style);
            }
            if (value.Options != null)
            {
                writer.WritePropertyName("val");
                WriteNumericSource(writer, value.Options);
            }
            if (value.Caption != null)
            {
                writer.WritePropertyName("shape");
                WriteShape(writer, value.Caption);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Tag != null)
            {
                writer.WritePropertyName("idx");
                WritePointCount(writer, value.Tag);
            }
            if (value.Label != null)
            {
                writer.WritePropertyName("order");
                WritePointCount(writer, value.Label);
            }
            if (value.Comment != null)
            {
                writer.WritePropertyName("tx");
                WriteSeriesText(writer, value.Comment);
            }
            if (value.Annotation != null)
            {
                writer.WritePropertyName("spPr");
                WriteShapeProperties(writer, value.Annotation);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the bar core keys "barDir", "grouping", "varyColors", "ser" and "dLbls". The
        /// series list goes through WriteChartTrendlineList.
        /// </summary>
        private static void WriteBarChartCore(JsonWriter writer, Chart.SeriesGroupModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Name != null)
            {
                writer.WritePropertyName("barDir");
                WriteBarDirection(writer, value.Name);
            }
            if (value.Format != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.Format);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Areas != null)
            {
                writer.WritePropertyName("ser");
                WriteChartTrendlineList(writer, value.Areas);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Joins the two bar halves: the five WriteBarChartSettings keys first, then the five
        /// WriteBarChartCore keys, giving at most ten keys in that fixed order. A model with only
        /// Name and Areas set produces {"barDir": ..., "ser": ...}.
        /// </summary>
        private static void WriteBarChart(JsonWriter writer, Chart.SeriesGroupAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Font != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.Font);
            }
            if (value.Fill != null)
            {
                writer.WritePropertyName("overlap");
                WriteOverlap(writer, value.Fill);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("serLines");
                WriteChartTitleList(writer, value.Points);
            }
            if (value.Ranges != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Ranges);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            // The second half starts here. Its checks and calls are the same as in
            // WriteBarChartCore, so keep the two in step when editing.
            if (value.Name != null)
            {
                writer.WritePropertyName("barDir");
                WriteBarDirection(writer, value.Name);
            }
            if (value.Format != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.Format);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Areas != null)
            {
                writer.WritePropertyName("ser");
                WriteChartTrendlineList(writer, value.Areas);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes {"val": ...} from Value after the XmlEntityEscaper converter's ConvertBack.
        /// WriteGrouping, WriteShape, WriteOfPieType and WriteSplitType share this shape and differ
        /// only in the model type they read.
        /// </summary>
        private static void WriteBarDirection(JsonWriter writer, Chart.ItemName value)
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
        /// Grouping writer called by the line, 3-D area and bar writers. A null Value yields an
        /// empty object rather than a "val" of null.
        /// </summary>
        private static void WriteGrouping(JsonWriter writer, Chart.ItemFormat value)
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
        /// Same string-to-{"val"} shape as WriteBarDirection, reading ItemTitle.Value.
        /// </summary>
        private static void WriteShape(JsonWriter writer, Chart.ItemTitle value)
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
        /// Single-key {"val": ...} from Color through WriteNullableChartValue, the same shape as
        /// WriteHoleSize and WriteFirstSliceAngle.
        /// </summary>
        private static void WriteOverlap(JsonWriter writer, Chart.FillModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Color != null)
            {
                writer.WritePropertyName("val");
                WriteNullableChartValue(writer, value.Color);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes 3-D bar settings. PrimaryFont and SecondaryFont both go through WriteGapDepth, as
        /// "gapWidth" and "gapDepth"; then come "shape", "axId" and "extLst".
        /// </summary>
        private static void WriteBar3DSettings(JsonWriter writer, Chart.MarkerModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.PrimaryFont != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.PrimaryFont);
            }
            if (value.SecondaryFont != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.SecondaryFont);
            }
            if (value.Caption != null)
            {
                writer.WritePropertyName("shape");
                WriteShape(writer, value.Caption);
            }
            if (value.Ranges != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Ranges);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes WriteBar3DSettings' five keys followed by the five core bar keys, the same way
        /// WriteBarChart extends WriteBarChartSettings.
        /// </summary>
        private static void WriteBar3DChart(JsonWriter writer, Chart.MarkerAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.PrimaryFont != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.PrimaryFont);
            }
            if (value.SecondaryFont != null)
            {
                writer.WritePropertyName("gapDepth");
                WriteGapDepth(writer, value.SecondaryFont);
            }
            if (value.Caption != null)
            {
                writer.WritePropertyName("shape");
                WriteShape(writer, value.Caption);
            }
            if (value.Ranges != null)
            {
                writer.WritePropertyName("axId");
                WriteChartLegendItemList(writer, value.Ranges);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Name != null)
            {
                writer.WritePropertyName("barDir");
                WriteBarDirection(writer, value.Name);
            }
            if (value.Format != null)
            {
                writer.WritePropertyName("grouping");
                WriteGrouping(writer, value.Format);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Areas != null)
            {
                writer.WritePropertyName("ser");
                WriteChartTrendlineList(writer, value.Areas);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes of-pie settings in this fixed order: "ofPieType", "gapWidth", "splitType",
        /// "splitPos" from Spec through WriteLayoutCoordinate, "custSplit" from Values through
        /// WriteSecondPieData, "secondPieSize" from Labels through WriteValueHolder, then
        /// "serLines" and "extLst".
        /// </summary>
        private static void WriteOfPieSettings(JsonWriter writer, Chart.DataModel value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("ofPieType");
                WriteOfPieType(writer, value.Source);
            }
            if (value.Font != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.Font);
            }
            if (value.SourceFormat != null)
            {
                writer.WritePropertyName("splitType");
                WriteSplitType(writer, value.SourceFormat);
            }
            if (value.Spec != null)
            {
                writer.WritePropertyName("splitPos");
                WriteLayoutCoordinate(writer, value.Spec);
            }
            if (value.Values != null)
            {
                writer.WritePropertyName("custSplit");
                WriteSecondPieData(writer, value.Values);
            }
            if (value.Labels != null)
            {
                writer.WritePropertyName("secondPieSize");
                WriteValueHolder(writer, value.Labels);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("serLines");
                WriteChartTitleList(writer, value.Points);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the eight of-pie settings keys, then "varyColors", "ser" and "dLbls". These last
        /// three are the same tail the pie, 3-D pie and doughnut writers end with.
        /// </summary>
        private static void WriteOfPieChart(JsonWriter writer, Chart.DataAccessor value)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            writer.WriteStartObject();
            if (value.Source != null)
            {
                writer.WritePropertyName("ofPieType");
                WriteOfPieType(writer, value.Source);
            }
            if (value.Font != null)
            {
                writer.WritePropertyName("gapWidth");
                WriteGapDepth(writer, value.Font);
            }
            if (value.SourceFormat != null)
            {
                writer.WritePropertyName("splitType");
                WriteSplitType(writer, value.SourceFormat);
            }
            if (value.Spec != null)
            {
                writer.WritePropertyName("splitPos");
                WriteLayoutCoordinate(writer, value.Spec);
            }
            if (value.Values != null)
            {
                writer.WritePropertyName("custSplit");
                WriteSecondPieData(writer, value.Values);
            }
            if (value.Labels != null)
            {
                writer.WritePropertyName("secondPieSize");
                WriteValueHolder(writer, value.Labels);
            }
            if (value.Points != null)
            {
                writer.WritePropertyName("serLines");
                WriteChartTitleList(writer, value.Points);
            }
            if (value.Frame != null)
            {
                writer.WritePropertyName("extLst");
                WriteExtensionList(writer, value.Frame);
            }
            if (value.Anchor != null)
            {
                writer.WritePropertyName("varyColors");
                WriteValAttribute(writer, value.Anchor);
            }
            if (value.Items != null)
            {
                writer.WritePropertyName("ser");
                WriteChartLegendList(writer, value.Items);
            }
            if (value.Layout != null)
            {
                writer.WritePropertyName("dLbls");
                WriteDataLabels(writer, value.Layout);
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// String {"val": ...} writer for SourceName.Value, converted the same way as in
        /// WriteBarDirection.
        /// </summary>
        private static void WriteOfPieType(JsonWriter writer, Chart.SourceName value)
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
        /// String {"val": ...} writer for SourceFormat.Value. A null Value leaves the object empty,
        /// and a null model writes null.
        /// </summary>
        private static void WriteSplitType(JsonWriter writer, Chart.SourceFormat value)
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

        #endregion
    }
}
