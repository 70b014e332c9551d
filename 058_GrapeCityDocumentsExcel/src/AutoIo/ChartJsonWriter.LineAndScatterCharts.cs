using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonWriter
    {
        #region Serialization

        /// <summary>
        /// Writes a line chart group as a JSON object, or a JSON null when there is no group. Each
        /// property is written only when its source member is non-null, so an unset member is left
        /// out rather than written as null.
        /// </summary>
        private static void WriteLineChart(JsonWriter wr, Chart.ChartPlotView e)
        {
            // A null input still has to produce exactly one JSON value, because the caller may
            // already have written the property name for it.
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            // Properties come out in the order of these checks. Moving a block changes the key
            // order in the output JSON, though not its content.
            wr.WriteStartObject();
            if (e.RenderAxisSettings != null)
            {
                // Each property name must be followed by exactly one value. The helper supplies
                // it, writing either an object or a null.
                wr.WritePropertyName("hiLowLines");
                WriteLeaderLines(wr, e.RenderAxisSettings);
            }
            if (e.LabelSettings != null)
            {
                wr.WritePropertyName("upDownBars");
                WriteUpDownBars(wr, e.LabelSettings);
            }
            if (e.RenderBrush != null)
            {
                wr.WritePropertyName("marker");
                WriteValAttribute(wr, e.RenderBrush);
            }
            if (e.RenderSecondaryBrush != null)
            {
                wr.WritePropertyName("smooth");
                WriteValAttribute(wr, e.RenderSecondaryBrush);
            }
            if (e.Markers != null)
            {
                // The axId list is written by the legend item list helper. Its array shape comes
                // from that helper.
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                // Extension lists nest. The helper recurses into the inner list until it reaches a
                // null one.
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }
            if (e.SeriesRef != null)
            {
                wr.WritePropertyName("grouping");
                WriteGrouping(wr, e.SeriesRef);
            }
            if (e.PlotBrush != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.PlotBrush);
            }
            if (e.Plots != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLabelList(wr, e.Plots);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.PlotAxisSettings != null)
            {
                wr.WritePropertyName("dropLines");
                WriteLeaderLines(wr, e.PlotAxisSettings);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the up/down bar settings of a chart group: the gap width, the two bar formats and
        /// the extension list.
        /// </summary>
        private static void WriteUpDownBars(JsonWriter wr, Chart.ChartLabelData e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.RangeSpan != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.RangeSpan);
            }
            if (e.TextSettings != null)
            {
                // The up and down formats share one writer. Only the property name tells them
                // apart in the output.
                wr.WritePropertyName("upBars");
                WriteUpDownBarFormat(wr, e.TextSettings);
            }
            if (e.SecondaryTextSettings != null)
            {
                wr.WritePropertyName("downBars");
                WriteUpDownBarFormat(wr, e.SecondaryTextSettings);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a single shape-properties value in an object. When Font is null, the output is an
        /// empty object, not a null.
        /// </summary>
        private static void WriteUpDownBarFormat(JsonWriter wr, Chart.ChartTextData e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Font != null)
            {
                wr.WritePropertyName("spPr");
                WriteShapeProperties(wr, e.Font);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a series-axis style object with the gap depth, the axis ids and the extension
        /// list.
        /// </summary>
        private static void WriteSerAxis(JsonWriter wr, Chart.ChartSeriesData2 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.RangeSpan != null)
            {
                wr.WritePropertyName("gapDepth");
                WriteGapDepth(wr, e.RangeSpan);
            }
            if (e.Markers != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a 3-D area chart group. Its keys match those of the other group writers, so a
        /// reader can handle them the same way.
        /// </summary>
        private static void WriteArea3DChart(JsonWriter wr, Chart.ChartSeriesView e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.RangeSpan != null)
            {
                wr.WritePropertyName("gapDepth");
                WriteGapDepth(wr, e.RangeSpan);
            }
            if (e.Markers != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }
            if (e.SeriesRef != null)
            {
                wr.WritePropertyName("grouping");
                WriteGrouping(wr, e.SeriesRef);
            }
            if (e.Brush != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Brush);
            }
            if (e.Plots != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLabelList(wr, e.Plots);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.AxisSettings != null)
            {
                wr.WritePropertyName("dropLines");
                WriteLeaderLines(wr, e.AxisSettings);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a stock chart group. Two leader-line members map to the two keys dropLines and
        /// hiLowLines. Swapping them changes which lines a reader sees.
        /// </summary>
        private static void WriteStockChart(JsonWriter wr, Chart.ChartAreaData e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Plots != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLabelList(wr, e.Plots);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.AxisSettings != null)
            {
                wr.WritePropertyName("dropLines");
                WriteLeaderLines(wr, e.AxisSettings);
            }
            if (e.SecondaryAxisSettings != null)
            {
                wr.WritePropertyName("hiLowLines");
                WriteLeaderLines(wr, e.SecondaryAxisSettings);
            }
            if (e.LabelSettings != null)
            {
                wr.WritePropertyName("upDownBars");
                WriteUpDownBars(wr, e.LabelSettings);
            }
            if (e.Markers != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the shared body of a radar series: marker, data points, labels, categories,
        /// values and extensions. It has no idx, order, tx or spPr keys.
        /// </summary>
        private static void WriteRadarSeriesBody(JsonWriter wr, Chart.ChartFrameData e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.TitleStyle != null)
            {
                wr.WritePropertyName("marker");
                WriteMarker(wr, e.TitleStyle);
            }
            if (e.SeriesItems != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.SeriesItems);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.FormatStyle != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.FormatStyle);
            }
            if (e.DataLabel != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.DataLabel);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a full line series. It has the same keys as the radar body plus idx, order, tx
        /// and spPr, which are written last.
        /// </summary>
        private static void WriteLineSeries(JsonWriter wr, Chart.ChartFrameView e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.TitleStyle != null)
            {
                wr.WritePropertyName("marker");
                WriteMarker(wr, e.TitleStyle);
            }
            if (e.SeriesItems != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.SeriesItems);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.FormatStyle != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.FormatStyle);
            }
            if (e.DataLabel != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.DataLabel);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }
            // Both idx and order go through the point-count writer. They differ only by the
            // property name.
            if (e.PrimaryMarker != null)
            {
                wr.WritePropertyName("idx");
                WritePointCount(wr, e.PrimaryMarker);
            }
            if (e.SecondaryMarker != null)
            {
                wr.WritePropertyName("order");
                WritePointCount(wr, e.SecondaryMarker);
            }
            if (e.NumberStyle != null)
            {
                wr.WritePropertyName("tx");
                WriteSeriesText(wr, e.NumberStyle);
            }
            if (e.Font != null)
            {
                wr.WritePropertyName("spPr");
                WriteShapeProperties(wr, e.Font);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a radar chart group. Its series come from Frames through the chart axis list
        /// writer.
        /// </summary>
        private static void WriteRadarChart(JsonWriter wr, Chart.ChartGroupData2 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.ChartTitle != null)
            {
                wr.WritePropertyName("radarStyle");
                WriteRadarStyle(wr, e.ChartTitle);
            }
            if (e.Brush != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Brush);
            }
            if (e.Frames != null)
            {
                wr.WritePropertyName("ser");
                WriteChartAxisList(wr, e.Frames);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.Markers != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a single string value under "val". An unset Text gives an empty object.
        /// </summary>
        private static void WriteRadarStyle(JsonWriter wr, Chart.ChartCaption e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Text != null)
            {
                wr.WritePropertyName("val");
                // The text is run back through the XML entity escaper's reverse conversion before
                // it is written as a JSON string.
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Text));
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the body of an XY series. The x values come from FormatStyle through the category
        /// source writer, and the y values come from DataLabel through the numeric source writer.
        /// </summary>
        private static void WriteXYSeriesBody(JsonWriter wr, Chart.ChartOptions2 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.TitleStyle != null)
            {
                wr.WritePropertyName("marker");
                WriteMarker(wr, e.TitleStyle);
            }
            if (e.SeriesItems != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.SeriesItems);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.AxisItems != null)
            {
                wr.WritePropertyName("trendline");
                WriteRadarSeriesItemList(wr, e.AxisItems);
            }
            if (e.PlotRegion != null)
            {
                wr.WritePropertyName("errBars");
                WriteChartLayout(wr, e.PlotRegion);
            }
            if (e.FormatStyle != null)
            {
                wr.WritePropertyName("xVal");
                WriteCategorySource(wr, e.FormatStyle);
            }
            if (e.DataLabel != null)
            {
                wr.WritePropertyName("yVal");
                WriteNumericSource(wr, e.DataLabel);
            }
            if (e.Brush != null)
            {
                wr.WritePropertyName("smooth");
                WriteValAttribute(wr, e.Brush);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a full XY series: the XY body keys followed by idx, order, tx and spPr.
        /// </summary>
        private static void WriteXYSeriesData(JsonWriter wr, Chart.ChartOptionsView e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.TitleStyle != null)
            {
                wr.WritePropertyName("marker");
                WriteMarker(wr, e.TitleStyle);
            }
            if (e.SeriesItems != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.SeriesItems);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.AxisItems != null)
            {
                wr.WritePropertyName("trendline");
                WriteRadarSeriesItemList(wr, e.AxisItems);
            }
            if (e.PlotRegion != null)
            {
                wr.WritePropertyName("errBars");
                WriteChartLayout(wr, e.PlotRegion);
            }
            if (e.FormatStyle != null)
            {
                wr.WritePropertyName("xVal");
                WriteCategorySource(wr, e.FormatStyle);
            }
            if (e.DataLabel != null)
            {
                wr.WritePropertyName("yVal");
                WriteNumericSource(wr, e.DataLabel);
            }
            if (e.Brush != null)
            {
                wr.WritePropertyName("smooth");
                WriteValAttribute(wr, e.Brush);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }
            if (e.PrimaryMarker != null)
            {
                wr.WritePropertyName("idx");
                WritePointCount(wr, e.PrimaryMarker);
            }
            if (e.SecondaryMarker != null)
            {
                wr.WritePropertyName("order");
                WritePointCount(wr, e.SecondaryMarker);
            }
            if (e.NumberStyle != null)
            {
                wr.WritePropertyName("tx");
                WriteSeriesText(wr, e.NumberStyle);
            }
            if (e.Font != null)
            {
                wr.WritePropertyName("spPr");
                WriteShapeProperties(wr, e.Font);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a scatter chart group. Its series list comes from OptionsViews.
        /// </summary>
        private static void WriteScatterChart(JsonWriter wr, Chart.ChartLayoutData e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.LayoutTitle != null)
            {
                wr.WritePropertyName("scatterStyle");
                WriteScatterStyle(wr, e.LayoutTitle);
            }
            if (e.Brush != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Brush);
            }
            if (e.OptionsViews != null)
            {
                wr.WritePropertyName("ser");
                WriteChartSeriesList(wr, e.OptionsViews);
            }
            if (e.Legend != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Legend);
            }
            if (e.Markers != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Markers);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Scatter style is written the same way as radar style: a single reverse-converted string
        /// under "val".
        /// </summary>
        private static void WriteScatterStyle(JsonWriter wr, Chart.ChartLayoutName e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Text != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Text));
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the pie-only settings of a chart group: the first slice angle and the extension
        /// list.
        /// </summary>
        private static void WritePieChartSettings(JsonWriter wr, Chart.ChartRef e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.AnchorPoint != null)
            {
                wr.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(wr, e.AnchorPoint);
            }
            if (e.FrameShape != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.FrameShape);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the body of a pie series. The explosion key reuses the point-count writer.
        /// </summary>
        private static void WritePieSeriesBody(JsonWriter wr, Chart.ChartModel4 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Source != null)
            {
                wr.WritePropertyName("explosion");
                WritePointCount(wr, e.Source);
            }
            if (e.Series != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.Series);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }
            if (e.Style != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.Style);
            }
            if (e.Options != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.Options);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a full pie series: the pie body keys followed by idx, order, tx and spPr.
        /// </summary>
        private static void WritePieSeriesData(JsonWriter wr, Chart.ChartModelAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Source != null)
            {
                wr.WritePropertyName("explosion");
                WritePointCount(wr, e.Source);
            }
            if (e.Series != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.Series);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }
            if (e.Style != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.Style);
            }
            if (e.Options != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.Options);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Tag != null)
            {
                wr.WritePropertyName("idx");
                WritePointCount(wr, e.Tag);
            }
            if (e.Label != null)
            {
                wr.WritePropertyName("order");
                WritePointCount(wr, e.Label);
            }
            if (e.Comment != null)
            {
                wr.WritePropertyName("tx");
                WriteSeriesText(wr, e.Comment);
            }
            if (e.Annotation != null)
            {
                wr.WritePropertyName("spPr");
                WriteShapeProperties(wr, e.Annotation);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a 3-D pie chart group. It has no first slice angle and no extension list of its
        /// own.
        /// </summary>
        private static void WritePie3DChart(JsonWriter wr, Chart.SeriesModel2 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Items != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLegendList(wr, e.Items);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a pie chart group. The first slice angle and the extension list are written
        /// before the shared group keys.
        /// </summary>
        private static void WritePieChart(JsonWriter wr, Chart.AxisModelAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Title != null)
            {
                wr.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(wr, e.Title);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Items != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLegendList(wr, e.Items);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a nullable chart value under "val". An unset Text gives an empty object.
        /// </summary>
        private static void WriteFirstSliceAngle(JsonWriter wr, Chart.TitleModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Text != null)
            {
                wr.WritePropertyName("val");
                WriteNullableChartValue(wr, e.Text);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes an extension list whose only content is another nested extension list. The
        /// recursion ends at the first null Frame, which is then written as null under its key.
        /// </summary>
        private static void WriteExtensionList(JsonWriter wr, Chart.LabelModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a pie chart group with an extension list first, followed by varyColors, ser and
        /// dLbls.
        /// </summary>
        private static void WriteExtensionPieChart(JsonWriter wr, Chart.LegendAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Items != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLegendList(wr, e.Items);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the doughnut-only settings: the first slice angle, the hole size and the
        /// extension list.
        /// </summary>
        private static void WriteDoughnutSettings(JsonWriter wr, Chart.PlotAreaModel3 e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Title != null)
            {
                wr.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(wr, e.Title);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("holeSize");
                WriteHoleSize(wr, e.Frame);
            }
            if (e.Extent != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Extent);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a doughnut chart group: the doughnut settings followed by the shared pie group
        /// keys.
        /// </summary>
        private static void WriteDoughnutChart(JsonWriter wr, Chart.PlotAreaAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Title != null)
            {
                wr.WritePropertyName("firstSliceAng");
                WriteFirstSliceAngle(wr, e.Title);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("holeSize");
                WriteHoleSize(wr, e.Frame);
            }
            if (e.Extent != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Extent);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Items != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLegendList(wr, e.Items);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a nullable chart value under "val". An unset Color gives an empty object.
        /// </summary>
        private static void WriteHoleSize(JsonWriter wr, Chart.FrameModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Color != null)
            {
                wr.WritePropertyName("val");
                WriteNullableChartValue(wr, e.Color);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the bar-only settings: the gap width, the overlap, the series lines, the axis ids
        /// and the extension list.
        /// </summary>
        private static void WriteBarChartSettings(JsonWriter wr, Chart.SheetModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Font != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.Font);
            }
            if (e.Fill != null)
            {
                wr.WritePropertyName("overlap");
                WriteOverlap(wr, e.Fill);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("serLines");
                WriteChartTitleList(wr, e.Points);
            }
            if (e.Ranges != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Ranges);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the body of a bar series. The shape key is emitted between val and extLst.
        /// </summary>
        private static void WriteBarSeriesBody(JsonWriter wr, Chart.ChartAreaModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Anchor != null)
            {
                wr.WritePropertyName("invertIfNegative");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Series != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.Series);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("trendline");
                WriteRadarSeriesItemList(wr, e.Points);
            }
            if (e.Point != null)
            {
                wr.WritePropertyName("errBars");
                WriteChartLayout(wr, e.Point);
            }
            if (e.Style != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.Style);
            }
            if (e.Options != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.Options);
            }
            if (e.Caption != null)
            {
                wr.WritePropertyName("shape");
                WriteShape(wr, e.Caption);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a full bar series: the bar body keys followed by idx, order, tx and spPr.
        /// </summary>
        private static void WriteBarSeriesData(JsonWriter wr, Chart.ChartAreaAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Anchor != null)
            {
                wr.WritePropertyName("invertIfNegative");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Series != null)
            {
                wr.WritePropertyName("dPt");
                WriteSurfaceSeriesItemList(wr, e.Series);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("trendline");
                WriteRadarSeriesItemList(wr, e.Points);
            }
            if (e.Point != null)
            {
                wr.WritePropertyName("errBars");
                WriteChartLayout(wr, e.Point);
            }
            if (e.Style != null)
            {
                wr.WritePropertyName("cat");
                WriteCategorySource(wr, e.Style);
            }
            if (e.Options != null)
            {
                wr.WritePropertyName("val");
                WriteNumericSource(wr, e.Options);
            }
            if (e.Caption != null)
            {
                wr.WritePropertyName("shape");
                WriteShape(wr, e.Caption);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Tag != null)
            {
                wr.WritePropertyName("idx");
                WritePointCount(wr, e.Tag);
            }
            if (e.Label != null)
            {
                wr.WritePropertyName("order");
                WritePointCount(wr, e.Label);
            }
            if (e.Comment != null)
            {
                wr.WritePropertyName("tx");
                WriteSeriesText(wr, e.Comment);
            }
            if (e.Annotation != null)
            {
                wr.WritePropertyName("spPr");
                WriteShapeProperties(wr, e.Annotation);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the keys shared by bar chart groups: the direction, grouping, varyColors, the
        /// series list and the data labels.
        /// </summary>
        private static void WriteBarChartCore(JsonWriter wr, Chart.SeriesGroupModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Name != null)
            {
                wr.WritePropertyName("barDir");
                WriteBarDirection(wr, e.Name);
            }
            if (e.Format != null)
            {
                wr.WritePropertyName("grouping");
                WriteGrouping(wr, e.Format);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Areas != null)
            {
                wr.WritePropertyName("ser");
                // The bar series array is produced by the chart trendline list writer.
                WriteChartTrendlineList(wr, e.Areas);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a 2-D bar chart group. The bar settings keys come first and the shared bar group
        /// keys follow, so each key appears at most once.
        /// </summary>
        private static void WriteBarChart(JsonWriter wr, Chart.SeriesGroupAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Font != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.Font);
            }
            if (e.Fill != null)
            {
                wr.WritePropertyName("overlap");
                WriteOverlap(wr, e.Fill);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("serLines");
                WriteChartTitleList(wr, e.Points);
            }
            if (e.Ranges != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Ranges);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Name != null)
            {
                wr.WritePropertyName("barDir");
                WriteBarDirection(wr, e.Name);
            }
            if (e.Format != null)
            {
                wr.WritePropertyName("grouping");
                WriteGrouping(wr, e.Format);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Areas != null)
            {
                wr.WritePropertyName("ser");
                WriteChartTrendlineList(wr, e.Areas);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a single reverse-converted string under "val". Grouping, shape, pie-of-pie type
        /// and split type all use this same pattern.
        /// </summary>
        private static void WriteBarDirection(JsonWriter wr, Chart.ItemName e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Value != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Value));
            }

            wr.WriteEndObject();
        }

        private static void WriteGrouping(JsonWriter wr, Chart.ItemFormat e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Value != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Value));
            }

            wr.WriteEndObject();
        }

        private static void WriteShape(JsonWriter wr, Chart.ItemTitle e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Value != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Value));
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Wraps a nullable chart value under "val". An unset Color gives an empty object.
        /// </summary>
        private static void WriteOverlap(JsonWriter wr, Chart.FillModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Color != null)
            {
                wr.WritePropertyName("val");
                WriteNullableChartValue(wr, e.Color);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the 3-D bar settings. Gap width and gap depth share one writer and differ only by
        /// key.
        /// </summary>
        private static void WriteBar3DSettings(JsonWriter wr, Chart.MarkerModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.PrimaryFont != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.PrimaryFont);
            }
            if (e.SecondaryFont != null)
            {
                wr.WritePropertyName("gapDepth");
                WriteGapDepth(wr, e.SecondaryFont);
            }
            if (e.Caption != null)
            {
                wr.WritePropertyName("shape");
                WriteShape(wr, e.Caption);
            }
            if (e.Ranges != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Ranges);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a 3-D bar chart group: the 3-D bar settings followed by the shared bar group
        /// keys.
        /// </summary>
        private static void WriteBar3DChart(JsonWriter wr, Chart.MarkerAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.PrimaryFont != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.PrimaryFont);
            }
            if (e.SecondaryFont != null)
            {
                wr.WritePropertyName("gapDepth");
                WriteGapDepth(wr, e.SecondaryFont);
            }
            if (e.Caption != null)
            {
                wr.WritePropertyName("shape");
                WriteShape(wr, e.Caption);
            }
            if (e.Ranges != null)
            {
                wr.WritePropertyName("axId");
                WriteChartLegendItemList(wr, e.Ranges);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Name != null)
            {
                wr.WritePropertyName("barDir");
                WriteBarDirection(wr, e.Name);
            }
            if (e.Format != null)
            {
                wr.WritePropertyName("grouping");
                WriteGrouping(wr, e.Format);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Areas != null)
            {
                wr.WritePropertyName("ser");
                WriteChartTrendlineList(wr, e.Areas);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the pie-of-pie settings: the type, gap, split rule and position, custom split,
        /// second pie size, series lines and the extension list.
        /// </summary>
        private static void WriteOfPieSettings(JsonWriter wr, Chart.DataModel e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Source != null)
            {
                wr.WritePropertyName("ofPieType");
                WriteOfPieType(wr, e.Source);
            }
            if (e.Font != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.Font);
            }
            if (e.SourceFormat != null)
            {
                wr.WritePropertyName("splitType");
                WriteSplitType(wr, e.SourceFormat);
            }
            if (e.Spec != null)
            {
                wr.WritePropertyName("splitPos");
                WriteLayoutCoordinate(wr, e.Spec);
            }
            if (e.Values != null)
            {
                wr.WritePropertyName("custSplit");
                WriteSecondPieData(wr, e.Values);
            }
            if (e.Labels != null)
            {
                wr.WritePropertyName("secondPieSize");
                WriteValueHolder(wr, e.Labels);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("serLines");
                WriteChartTitleList(wr, e.Points);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes a pie-of-pie chart group: the pie-of-pie settings followed by varyColors, ser and
        /// dLbls.
        /// </summary>
        private static void WriteOfPieChart(JsonWriter wr, Chart.DataAccessor e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Source != null)
            {
                wr.WritePropertyName("ofPieType");
                WriteOfPieType(wr, e.Source);
            }
            if (e.Font != null)
            {
                wr.WritePropertyName("gapWidth");
                WriteGapDepth(wr, e.Font);
            }
            if (e.SourceFormat != null)
            {
                wr.WritePropertyName("splitType");
                WriteSplitType(wr, e.SourceFormat);
            }
            if (e.Spec != null)
            {
                wr.WritePropertyName("splitPos");
                WriteLayoutCoordinate(wr, e.Spec);
            }
            if (e.Values != null)
            {
                wr.WritePropertyName("custSplit");
                WriteSecondPieData(wr, e.Values);
            }
            if (e.Labels != null)
            {
                wr.WritePropertyName("secondPieSize");
                WriteValueHolder(wr, e.Labels);
            }
            if (e.Points != null)
            {
                wr.WritePropertyName("serLines");
                WriteChartTitleList(wr, e.Points);
            }
            if (e.Frame != null)
            {
                wr.WritePropertyName("extLst");
                WriteExtensionList(wr, e.Frame);
            }
            if (e.Anchor != null)
            {
                wr.WritePropertyName("varyColors");
                WriteValAttribute(wr, e.Anchor);
            }
            if (e.Items != null)
            {
                wr.WritePropertyName("ser");
                WriteChartLegendList(wr, e.Items);
            }
            if (e.Layout != null)
            {
                wr.WritePropertyName("dLbls");
                WriteDataLabels(wr, e.Layout);
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the pie-of-pie type as a reverse-converted string under "val". An unset Value
        /// gives an empty object.
        /// </summary>
        private static void WriteOfPieType(JsonWriter wr, Chart.SourceName e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Value != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Value));
            }

            wr.WriteEndObject();
        }

        /// <summary>
        /// Writes the split type as a reverse-converted string under "val". An unset Value gives an
        /// empty object.
        /// </summary>
        private static void WriteSplitType(JsonWriter wr, Chart.SourceFormat e)
        {
            if (e == null)
            {
                wr.WriteNull();
                return;
            }

            wr.WriteStartObject();
            if (e.Value != null)
            {
                wr.WritePropertyName("val");
                wr.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(e.Value));
            }

            wr.WriteEndObject();
        }

        #endregion
    }
}
