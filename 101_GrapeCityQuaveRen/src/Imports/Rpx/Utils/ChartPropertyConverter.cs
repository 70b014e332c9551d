/*
 * Translates a section-report chart control into page-report chart models. It can write either the
 * classic chart model (chart type, category and series groupings, value axes, data points, legend,
 * titles, 3D settings) or the Design Viewer model (plots, axes, encodings and legends). Both
 * ConvertSeries overloads walk the control's series in order and rebuild their target collections,
 * sending styling through shared helpers such as ConvertAxis, ConvertChartLine, ConvertChartBorder
 * and ConvertBackdrop. Enumerated values are mapped through the static dictionaries at the end via
 * ConvertWithDictionary, which logs a trace warning and substitutes a fixed fallback for any value
 * a table lacks. Field-based value expressions get a Sum, First or Average aggregate chosen from
 * the runtime type of the first point's first Y value. Settings that exist once per chart, such as
 * the category axis and the legend, are overwritten by each series that supplies them, so the last
 * one wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using Axis = GrapeCity.QuaveRen.PageReportModel.Axis;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using DV = GrapeCity.QuaveRen.PageReportModel.DV;
using ChartType = GrapeCity.QuaveRen.Chart.ChartType;
using ReportChartType = GrapeCity.QuaveRen.PageReportModel.ChartType;
using Marker = GrapeCity.QuaveRen.PageReportModel.Marker;
using Legend = GrapeCity.QuaveRen.PageReportModel.Legend;
using Title = GrapeCity.QuaveRen.PageReportModel.Title;
using DataPoint = GrapeCity.QuaveRen.PageReportModel.DataPoint;
using Line = GrapeCity.QuaveRen.Chart.Graphics.Line;
using LineStyle = GrapeCity.QuaveRen.Chart.Graphics.LineStyle;

namespace GrapeCity.QuaveRen.Imports.Rpx.Utils
{
    internal static partial class ChartPropertyConverter
    {
        /// <summary>
        /// Prefixes joined with the chart control's name, so a chart named Chart1 gets the data set
        /// name ChartDataSet_Chart1 and the data source name ChartDataSource_Chart1; each chart
        /// name yields its own pair.
        /// </summary>
        private const string DataSetName = "ChartDataSet_";
        private const string DataSourceName = "ChartDataSource_";

        /// <summary>
        /// Builds the chart's data source and data set from the control's DataSource by handing the
        /// two prefixed names to DataSourceConverter, returning that converter's result unchanged.
        /// </summary>
        internal static DataSourceConverter.DataSourceConversionResult ConvertDataSource(ChartControl srChart)
        {
            return DataSourceConverter.ConvertDataSource(srChart.DataSource, DataSourceName + srChart.Name,
                DataSetName + srChart.Name, true);
        }


        /// <summary>
        /// Sets the chart-level type and subtype and, for most cases, the series type and subtype
        /// from the section-report series type. 3D variants map to the same target as their flat
        /// counterparts; depth is handled separately by Convert3D from the chart area projection.
        /// Because the chart-level fields are written for every series, the last converted series
        /// decides the chart's type.
        /// </summary>
        private static void ConvertChartType(PageReportModel.Chart prChart, ChartSeries prSeries, Series srSeries)
        {
            switch (srSeries.Type)
            {
                case ChartType.Area:
                case ChartType.Area3D:
                    prChart.Type = ReportChartType.Area;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Area;
                    return;

                // Only the chart-level type and subtype are written for bars; prSeries keeps
                // whatever type and subtype it already had.
                case ChartType.Bar2D:
                case ChartType.Bar3D:
                    prChart.Type = ReportChartType.Column;
                    prChart.Subtype = ChartSubtype.Plain;
                    return;

                case ChartType.Bezier:
                case ChartType.Bezier3D:
                    prChart.Type = ReportChartType.Line;
                    prChart.Subtype = ChartSubtype.Smooth;
                    prSeries.Type = ReportChartType.Line;
                    prSeries.Subtype = ChartSubtype.Smooth;
                    return;

                // Smoothed XY curves become scatter charts, with the Smooth subtype set on the
                // chart only; the series subtype is left as it was.
                case ChartType.BezierXY:
                case ChartType.BezierXY3D:
                    prChart.Type = ReportChartType.Scatter;
                    prChart.Subtype = ChartSubtype.Smooth;

                    prSeries.Type = ReportChartType.Scatter;
                    return;

                // Bubble charts get no subtype here, so both subtypes keep their current values.
                case ChartType.Bubble:
                case ChartType.BubbleXY:
                    prChart.Type = ReportChartType.Bubble;

                    prSeries.Type = ReportChartType.Bubble;
                    return;

                case ChartType.Candle:
                    prChart.Type = ReportChartType.Stock;
                    prChart.Subtype = ChartSubtype.Candlestick;

                    prSeries.Type = ReportChartType.Stock;
                    prSeries.Subtype = ChartSubtype.Candlestick;
                    return;

                case ChartType.Doughnut:
                case ChartType.Doughnut3D:
                    prChart.Type = ReportChartType.Doughnut;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Doughnut;
                    return;

                case ChartType.Funnel:
                case ChartType.Funnel3D:
                    prChart.Type = ReportChartType.Funnel;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Funnel;
                    return;

                case ChartType.Gantt:
                case ChartType.Gantt3D:
                    prChart.Type = ReportChartType.Gantt;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Gantt;
                    return;

                case ChartType.HiLo:
                    prChart.Type = ReportChartType.Stock;
                    prChart.Subtype = ChartSubtype.HighLowClose;

                    prSeries.Type = ReportChartType.Stock;
                    prSeries.Subtype = ChartSubtype.HighLowClose;
                    return;

                case ChartType.HiLoOpenClose:
                    prChart.Type = ReportChartType.Stock;
                    prChart.Subtype = ChartSubtype.OpenHighLowClose;

                    prSeries.Type = ReportChartType.Stock;
                    prSeries.Subtype = ChartSubtype.OpenHighLowClose;
                    return;

                case ChartType.HorizontalBar:
                case ChartType.HorizontalBar3D:
                    prChart.Type = ReportChartType.Bar;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Bar;
                    prSeries.Subtype = ChartSubtype.Plain;
                    return;

                case ChartType.Kagi:
                case ChartType.Kagi3D:
                    prChart.Type = ReportChartType.Kagi;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Kagi;
                    return;

                case ChartType.Line:
                case ChartType.Line3D:
                    prChart.Type = ReportChartType.Line;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Line;
                    return;

                case ChartType.LineXY:
                    prChart.Type = ReportChartType.Scatter;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Scatter;
                    return;

                case ChartType.PointAndFigure:
                    prChart.Type = ReportChartType.PointAndFigure;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.PointAndFigure;
                    return;

                case ChartType.Pyramid:
                case ChartType.Pyramid3D:
                    prChart.Type = ReportChartType.Pyramid;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Pyramid;
                    return;

                case ChartType.Renko:
                case ChartType.Renko3D:
                    prChart.Type = ReportChartType.Renko;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Renko;
                    return;

                case ChartType.Scatter:
                    prChart.Type = ReportChartType.Scatter;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.Scatter;
                    return;

                case ChartType.StackedArea:
                case ChartType.StackedArea3D:
                    prChart.Type = ReportChartType.Area;
                    prChart.Subtype = ChartSubtype.Stacked;

                    prSeries.Type = ReportChartType.Area;
                    prSeries.Subtype = ChartSubtype.Stacked;
                    return;

                case ChartType.StackedArea100Pct:
                case ChartType.StackedArea3D100Pct:
                    prChart.Type = ReportChartType.Area;
                    prChart.Subtype = ChartSubtype.PercentStacked;

                    prSeries.Type = ReportChartType.Area;
                    prSeries.Subtype = ChartSubtype.PercentStacked;
                    return;

                case ChartType.StackedBar:
                case ChartType.StackedBar3D:
                    prChart.Type = ReportChartType.Column;
                    prChart.Subtype = ChartSubtype.Stacked;

                    prSeries.Type = ReportChartType.Column;
                    prSeries.Subtype = ChartSubtype.Stacked;
                    return;

                case ChartType.StackedBar100Pct:
                case ChartType.StackedBar3D100Pct:
                    prChart.Type = ReportChartType.Column;
                    prChart.Subtype = ChartSubtype.PercentStacked;

                    prSeries.Type = ReportChartType.Column;
                    prSeries.Subtype = ChartSubtype.PercentStacked;
                    return;

                case ChartType.ThreeLineBreak:
                case ChartType.ThreeLineBreak3D:
                    prChart.Type = ReportChartType.ThreeLineBreak;
                    prChart.Subtype = ChartSubtype.Plain;

                    prSeries.Type = ReportChartType.ThreeLineBreak;
                    return;

                // Point charts change nothing, so chart and series keep the types they already
                // held.
                case ChartType.Point:
                case ChartType.Point3D:
                    return;

                // Unlisted types only log a warning and leave both models untouched.
                default:
                    Trace.TraceWarning(Strings.UnknownChartType, srSeries.Type);
                    return;
            }
        }

        /// <summary>
        /// XY types plot X as a value (the chart's own type table); an unknown type counts as
        /// categorical.
        /// </summary>
        private static bool IsXYType(ChartType type)
        {
            var config = GrapeCity.QuaveRen.Chart.Rendering.ChartTypeRegistry.GetChartTypeConfig(type);
            return config != null && config.IsXY;
        }

        /// <summary>
        /// True only for the numeric primitives within the TypeCode range checked below; the
        /// aggregate choice in both ConvertSeries paths depends on it.
        /// </summary>
        internal static bool IsNumericType(Type type)
        {
            // Arrays are rejected before the TypeCode check; every other type is judged by its
            // TypeCode.
            if (type.IsArray)
                return false;

            // TypeCode values from Int16 to Decimal cover Int16, UInt16, Int32, UInt32, Int64,
            // UInt64, Single, Double and Decimal. Byte, SByte, Char, Boolean, DateTime and String
            // lie outside the range and count as non-numeric. An enum reports its underlying
            // integer code, so an int-based enum counts as numeric.
            var typeCode = Type.GetTypeCode(type);
            if (typeCode >= TypeCode.Int16 && typeCode <= TypeCode.Decimal)
                return true;

            return false;
        }

        /// <summary>
        /// Converts the chart series.
        /// </summary>
        /// <param name="prChart">The Chart.</param>
        /// <param name="srChart">The chart control holding the series.</param>
        /// <param name="isXmlDatasource">Is current Chart has XmlDataSource </param>
        internal static void ConvertSeries(PageReportModel.Chart prChart, ChartControl srChart, bool isXmlDatasource = false)
        {
            // Value axes and series groupings are rebuilt on every call, but category groupings
            // are not cleared, so groupings already on the chart remain and take part in the
            // duplicate check below.
            prChart.ChartValueAxes.Clear();
            prChart.SeriesGroupings.Clear();

            // A single series grouping is shared by all series; each series adds one static member
            // labelled with its name, so the member order matches the series order.
            SeriesGrouping seriesGrouping = new SeriesGrouping();
            prChart.SeriesGroupings.Add(seriesGrouping);

            foreach (Series srSeries in srChart.Series)
            {
                // X Axis

                ConvertAxis(prChart.CategoryAxis.Axis, srSeries.AxisX);

                // A category grouping is built only for series with an X member; it is named after
                // the series, and the grouping expression doubles as its label.
                if (srSeries.ValueMemberX != null)
                {
                    CategoryGrouping categoryGrouping = new CategoryGrouping();
                    categoryGrouping.DynamicCategories.Grouping.Name = srSeries.Name;
                    ExpressionInfo groupingExpression = PropertyConverter.DataFieldToExpression(srSeries.ValueMemberX,
                        srChart.Name, isXmlDatasource);
                    categoryGrouping.DynamicCategories.Grouping.GroupExpressions.Add(groupingExpression);
                    categoryGrouping.DynamicCategories.Grouping.Label = groupingExpression;
                    // Series bound to the same X field share one category grouping: the new
                    // grouping is dropped when any existing one already contains an equal
                    // expression.
                    if (!prChart.CategoryGroupings.Where(categories =>
                            categories.DynamicCategories.Grouping.GroupExpressions.Contains(groupingExpression)).Any())
                    {
                        prChart.CategoryGroupings.Add(categoryGrouping);
                    }
                }

                // Y Axis

                ValueCategoryAxis yAxis = new ValueCategoryAxis();
                // Each series gets its own value axis, named after its Y axis by ConvertAxis; the
                // ChartSeries created below links to it through that name.
                ConvertAxis(yAxis.Axis, srSeries.AxisY);
                prChart.ChartValueAxes.Add(yAxis);

                // Data Points and Value

                DataPoint dataPoint = new DataPoint();
                // For XY types the X field becomes the first data value, ahead of the Y values;
                // categorical series carry X only through the category grouping.
                if (srSeries.ValueMemberX != null)
                {
                    if (IsXYType(srSeries.Type))
                    {
                        dataPoint.DataValues.Add(CreateDataValue(srSeries.ValueMemberX, srChart.Name,
                            isXmlDatasource));
                    }
                }

                // Y values are read only when an X member is present as well. ValueMembersY is
                // split on commas without trimming, so "Sales,Cost" yields two data values in that
                // order.
                if (srSeries.ValueMemberX != null && srSeries.ValueMembersY != null)
                {
                    string[] memberYNames = srSeries.ValueMembersY.Split(',');
                    foreach (var field in memberYNames)
                    {
                        var dataValue = CreateDataValue(field, srChart.Name, isXmlDatasource);
                        // Field-based values are wrapped in an aggregate chosen from the first
                        // point's first Y value: a numeric runtime type gives =Sum and any other
                        // type gives =First. With no points the prefix stays empty, so only the
                        // parentheses are added around the argument.
                        if (dataValue.Value.Expression.IndexOf("Fields!") != -1)
                        {
                            var aggregateFunction = "";
                            if (srSeries.Points.Count > 0)
                            {
                                var type = srSeries.Points[0].YValues[0].GetType();
                                aggregateFunction = IsNumericType(type) ? "=Sum" : "=First";
                            }

                            // Substring(1) drops the first character, so for an expression text of
                            // =Fields!Sales.Value the argument is Fields!Sales.Value and the
                            // result is =Sum(Fields!Sales.Value).
                            var argument = dataValue.Value.ToString().Substring(1);
                            dataValue.Value = ExpressionInfo.FromString(aggregateFunction + "(" + argument + ")");
                        }

                        dataPoint.DataValues.Add(dataValue);
                    }
                }

                // Styling is read from the series property bag by key; a missing entry, or one of
                // another type, fails the as-cast and is skipped.
                var marker = srSeries.Properties["Marker"] as Chart.Marker;
                if (marker != null)
                {
                    ConvertLabel(dataPoint.DataLabel, marker.Label);
                    ConvertMarker(dataPoint.Marker, marker);
                }

                // Draw Customizable Component BorderLine
                var line = srSeries.Properties["BorderLine"] as Line;
                if (line != null)
                {
                    ConvertChartLine(dataPoint.Style, line);
                }

                // Draw Customizable Component Backdrop

                var backdrop = srSeries.Properties["Backdrop"] as Backdrop;
                // No image list is passed, so a picture backdrop leaves the data point style
                // unchanged; solid and gradient backdrops still apply.
                if (backdrop != null)
                {
                    ConvertBackdrop(dataPoint.Style, backdrop, null);
                }

                // Chart Series

                var chartSeries = new ChartSeries();
                // The value axis name links this series to the axis added above, and
                // ConvertChartType runs after the series exists because it writes the series type
                // as well as the chart type.
                chartSeries.ValueAxisName = yAxis.Axis.Name;
                chartSeries.DataPoints.Add(dataPoint);

                ConvertChartType(prChart, chartSeries, srSeries);
                prChart.ChartData.Add(chartSeries);

                var staticMember = new StaticMember();
                staticMember.Label = srSeries.Name;
                seriesGrouping.StaticSeries.Add(staticMember);

                // Legend

                if (srSeries.Legend != null)
                {
                    // Every series that has a legend overwrites the single chart legend, so the
                    // last such series decides its settings.
                    ConvertLegend(prChart.Legend, srSeries.Legend);
                }
            }
        }

        #region Design Viewer
        
        /// <summary>
        /// Converts the SR Series of the Chart Control into the according Design Viewer
        /// objects of the Print Report Chart, i.e. Plot, Axis, and Legend.
        /// </summary>
        /// <param name="dvChart">The DV Chart containing the Design Viewer objects into
        /// which the Series will be converted to.</param>
        /// <param name="srChart">Chart control containing the Series.</param>
        /// <param name="config">Config containing additional information.</param>
        /// <see cref="ChartControl.Series"/>
        public static void ConvertSeries(GrapeCity.QuaveRen.PageReportModel.DV.Chart dvChart, ChartControl srChart, ChartConverter.Config config)
        {
            // Only the plot area's axes and legends are cleared; plots are appended to
            // dvChart.Plots without clearing it first.
            dvChart.PlotArea.Axes.Clear();
            dvChart.PlotArea.Legends.Clear();

            foreach (Series series in srChart.Series)
            {
                var plot = CreatePlot(series, config);

                // Each series contributes its own X and Y axis, and both record the plot's name,
                // which is the series name.
                foreach (var axis in CreateAxes(series))
                {
                    axis.Plots.Add(plot.Name);
                    dvChart.PlotArea.Axes.Add(axis);
                }

                var legend = series.Legend != null ? CreateLegend(series.Legend) : null;
                if (legend != null)
                    dvChart.PlotArea.Legends.Add(legend);
                // The global legend is overwritten by every series, so the last series' legend
                // settings win. A null legend is skipped there, as it is above.
                ConvertGlobalLegend(dvChart.Legend, series.Legend);
                dvChart.Plots.Add(plot);
            }
        }

        /// <summary>
        /// Builds a per-series legend option for the plot area. Hidden is the inverse of Visible,
        /// the header text becomes the title, and the header and label fonts style the title and
        /// item text separately. Position and orientation go through the shared alignment and
        /// grid-layout mappings.
        /// </summary>
        private static DV.LegendOption CreateLegend(Chart.Legend srLegend)
        {
            var dvLegend = new DV.LegendOption(srLegend.Name, null)
            {
                Title = srLegend.Header.Text,
                Hidden = !srLegend.Visible,
                Position = ConvertDVPosition(srLegend.Alignment),
                Orientation = ConvertDVOrientation(srLegend.GridLayout)
            };

            ConvertChartBorder(dvLegend.Style, srLegend.Border);
            ConvertBackdrop(dvLegend.Style, srLegend.Backdrop);
            dvLegend.TitleStyle.Color = PropertyConverter.ConvertColor(srLegend.Header.Font.Color);
            PropertyConverter.ConvertFont(srLegend.Header.Font.Font, dvLegend.TitleStyle, srLegend.Header.Name);
            dvLegend.TextStyle.Color = PropertyConverter.ConvertColor(srLegend.LabelsFont.Color);
            PropertyConverter.ConvertFont(srLegend.LabelsFont.Font, dvLegend.TextStyle, srLegend.Name);

            return dvLegend;
        }

        /// <summary>
        /// Always two axes, X first and then Y, each built from the series' own axis settings.
        /// </summary>
        private static IEnumerable<DV.Axis> CreateAxes(Series series)
        {
            return new[]
            {
                CreateAxis(series.AxisX, DV.AxisType.X),
                CreateAxis(series.AxisY, DV.AxisType.Y),
            };
        }

        /// <summary>
        /// The chain order matters: CreateConfig reads PlotChartType and PlotChartSubtype, which
        /// ConvertType sets, to decide radial, donut and swapped-axis settings.
        /// </summary>
        private static DV.Plot CreatePlot(Series series, ChartConverter.Config config)
        {
            var plot = new DV.Plot { Name = series.Name };

            return plot
                .ConvertType(series)
                .CreateConfig(series)
                .CreateEncodings(series, config);
        }

        /// <summary>
        /// LabelAngle truncates the float label angle toward zero, so 45.7 becomes 45; Min and Max
        /// go through the same DoubleToExpression conversion as the classic axis.
        /// </summary>
        private static DV.Axis CreateAxis(AxisBase srAxis, DV.AxisType type = DV.AxisType.X)
        {
            var axis = new DV.Axis(null)
            {
                Type = type,
                Title = srAxis.Title,
                AxisLine = srAxis.Visible,
                Labels = srAxis.LabelsVisible,
                LabelAngle = (int)srAxis.LabelFont.Angle,
                Min = PropertyConverter.DoubleToExpression(srAxis.Min),
                Max = PropertyConverter.DoubleToExpression(srAxis.Max)
            };

            // Title and label fonts are converted separately, each keyed by the axis name, and the
            // label format string is copied as it stands.
            axis.TitleStyle.Color = PropertyConverter.ConvertColor(srAxis.TitleFont.Color);
            PropertyConverter.ConvertFont(srAxis.TitleFont.Font, axis.TitleStyle, srAxis.Name);
            ConvertChartLine(axis.LineStyle, srAxis.Line);

            axis.LabelStyle.Color = PropertyConverter.ConvertColor(srAxis.LabelFont.Color);
            axis.LabelStyle.Format = srAxis.LabelFormat;
            PropertyConverter.ConvertFont(srAxis.LabelFont.Font, axis.LabelStyle, srAxis.Name);

            ConvertTickMarks(axis, srAxis);
            ConvertGridLines(axis, srAxis);

            // This block must follow ConvertTickMarks and ConvertGridLines: a hidden axis switches
            // off the title, line, labels, ticks and grids that those calls may have switched on.
            if (!srAxis.Visible)
            {
                axis.Title = string.Empty;
                axis.AxisLine = false;
                axis.Labels = false;
                axis.MinorGrid = false;
                axis.MinorTicks = GrapeCity.QuaveRen.PageReportModel.TickMark.None;
                axis.MajorGrid = false;
                axis.MajorTicks = GrapeCity.QuaveRen.PageReportModel.TickMark.None;
            }

            return axis;
        }

        /// <summary>
        /// Maps the series type to the plot's report type, DV plot type and subtype. Several
        /// families share a target: Point and Bezier plot as lines, and the 100-percent stacked
        /// types become plain Stacked. Kagi, Renko, ThreeLineBreak and PointAndFigure have no case
        /// here and fall through to the warning, leaving the plot's type fields as they were.
        /// </summary>
        private static DV.Plot ConvertType(this DV.Plot plot, Series series)
        {
            switch (series.Type)
            {
                case ChartType.Area:
                case ChartType.Area3D:
                    plot.Type = ReportChartType.Area;
                    plot.PlotChartType = DV.PlotChartType.Area;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.Bar2D:
                case ChartType.Bar3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Column;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.Bezier:
                case ChartType.Bezier3D:
                case ChartType.Line:
                case ChartType.Line3D:
                case ChartType.Point:
                case ChartType.Point3D:
                    plot.Type = ReportChartType.Line;
                    plot.PlotChartType = DV.PlotChartType.Line;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.BezierXY:
                case ChartType.BezierXY3D:
                case ChartType.LineXY:
                case ChartType.Scatter:
                    plot.Type = ReportChartType.Scatter;
                    plot.PlotChartType = DV.PlotChartType.Scatter;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                // Bubbles keep the Scatter report type but use the Bubble plot type.
                case ChartType.Bubble:
                case ChartType.BubbleXY:
                    plot.Type = ReportChartType.Scatter;
                    plot.PlotChartType = DV.PlotChartType.Bubble;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.Candle:
                    plot.Type = ReportChartType.Candlestick;
                    plot.PlotChartType = DV.PlotChartType.Candlestick;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.None;
                    break;

                // Doughnut is the only case that pairs Pie with Stacked, which CreateConfig reads
                // as a donut and gives an inner radius.
                case ChartType.Doughnut:
                case ChartType.Doughnut3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Pie;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
                    break;

                case ChartType.Funnel:
                case ChartType.Funnel3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Funnel;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
                    break;

                case ChartType.Gantt:
                case ChartType.Gantt3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Gantt;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.HiLo:
                    plot.Type = ReportChartType.HighLow;
                    plot.PlotChartType = DV.PlotChartType.HighLowClose;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.None;
                    break;

                case ChartType.HiLoOpenClose:
                    plot.Type = ReportChartType.HighLow;
                    plot.PlotChartType = DV.PlotChartType.HighLowOpenClose;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.None;
                    break;

                case ChartType.HorizontalBar:
                case ChartType.HorizontalBar3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Bar;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Clustered;
                    break;

                case ChartType.Pyramid:
                case ChartType.Pyramid3D:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Pyramid;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
                    break;

                case ChartType.StackedArea:
                case ChartType.StackedArea3D:
                case ChartType.StackedArea100Pct:
                case ChartType.StackedArea3D100Pct:
                    plot.Type = ReportChartType.Area;
                    plot.PlotChartType = DV.PlotChartType.Area;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
                    break;

                case ChartType.StackedBar:
                case ChartType.StackedBar3D:
                case ChartType.StackedBar100Pct:
                case ChartType.StackedBar3D100Pct:
                    plot.Type = ReportChartType.Column;
                    plot.PlotChartType = DV.PlotChartType.Column;
                    plot.PlotChartSubtype = DV.PlotChartSubtype.Stacked;
                    break;

                default:
                    Trace.TraceWarning(Strings.UnknownChartType, series.Type);
                    break;
            }

            return plot;
        }

        /// <summary>
        /// Pie plots are radial, and a Pie plot with the Stacked subtype is a donut with inner
        /// radius 0.5; every other plot has radius 0. Bar and Gantt plots set SwapAxes. Clipping,
        /// offset, start angle and the 360-degree sweep are fixed, and nulls are shown as zeros.
        /// </summary>
        private static DV.Plot CreateConfig(this DV.Plot plot, Series series)
        {
            var isRadial =plot.PlotChartType == DV.PlotChartType.Pie;
            var isDonut = isRadial && plot.PlotChartSubtype == DV.PlotChartSubtype.Stacked;
            var swapAxes = plot.PlotChartType == DV.PlotChartType.Bar || plot.PlotChartType == DV.PlotChartType.Gantt;
            var config = new DV.PlotConfig
            {
                ClippingMode = DV.ClippingMode.Off,
                Offset = 0,
                InnerRadius = isDonut ? 0.5 : 0,
                Radial = isRadial,
                ShowNulls = DV.ShowNulls.Zeros,
                StartAngle = 0,
                SwapAxes = swapAxes,
                Sweep = 360
            };

            // Background and border come from the series' chart area. No image list is passed, so
            // picture backdrops are not carried over, and a missing tooltip leaves the template
            // null.
            ConvertBackdrop(config.Style, series.ChartArea.Backdrop);
            ConvertChartBorder(config.Style, series.ChartArea.Border);
            config.Tooltip.Template = series.Tooltip?.Format;
            plot.Config = config;
            return plot;
        }

        /// <summary>
        /// Values and category are built independently from the same series members; both take the
        /// XML-source flag from config.
        /// </summary>
        private static DV.Plot CreateEncodings(this DV.Plot plot, Series series, ChartConverter.Config config)
        {
            plot.Encodings = new DV.PlotEncodings
            {
                Values = CreateValueEncodings(series, config),
                Category = CreateCategoryEncoding(series, config)
            };
            return plot;
        }

        /// <summary>
        /// Collects value expressions in the same order as the classic data point: X first for XY
        /// types, then each comma-separated Y field. The Y fields are added only when an X member
        /// exists. The name passed to DataFieldToExpression here is the series name.
        /// </summary>
        private static Collection<DV.ValueAggregateEncoding> CreateValueEncodings(Series series, ChartConverter.Config config)
        {
            var expressions = new List<ExpressionInfo>();
            if (series.ValueMemberX != null)
            {
                if (IsXYType(series.Type))
                {
                    expressions.Add(PropertyConverter.DataFieldToExpression(series.ValueMemberX, series.Name, config.IsXmlDatasource));
                }
            }

            if (series.ValueMemberX != null && series.ValueMembersY != null)
            {
                var memberYNames = series.ValueMembersY.Split(',');
                expressions.AddRange(memberYNames.Select(field => PropertyConverter.DataFieldToExpression(field, series.Name, config.IsXmlDatasource)));
            }

            // Each expression becomes one value encoding with its own aggregate, keeping the
            // collection order.
            return new Collection<DV.ValueAggregateEncoding>(expressions.Select(expression =>
                    CreateValueAggregateEncoding(expression, series))
                .ToList());
        }

        private static DV.ValueAggregateEncoding CreateValueAggregateEncoding(ExpressionInfo expression,
            Series series)
        {
            var field = new DV.SimpleField { Value = new ExpressionInfoCollection { expression } };

            return new DV.ValueAggregateEncoding
            {
                Aggregate = GetAggregateType(expression, series),
                Field = field
            };
        }

        /// <summary>
        /// Average is returned for expressions without Fields! and for series with no points.
        /// Otherwise the runtime type of the first point's first Y value decides: a double gives
        /// Sum and a string gives First.
        /// </summary>
        private static DV.AggregateType GetAggregateType(ExpressionInfo expression, Series series)
        {
            var aggregateType = DV.AggregateType.Average;

            if (!expression.Expression.Contains("Fields!") || series.Points.Count <= 0)
                return aggregateType;

            var type = series.Points[0].YValues[0].GetType();
            aggregateType = IsNumericType(type) ? DV.AggregateType.Sum : DV.AggregateType.First;

            return aggregateType;
        }

        /// <summary>
        /// The category is always the X member, sorted ascending, with an empty sorting field.
        /// </summary>
        private static DV.ValueAggregateEncoding.CategoryEncoding CreateCategoryEncoding(Series series, ChartConverter.Config config)
        {
            var expression = PropertyConverter.DataFieldToExpression(series.ValueMemberX, series.Name, config.IsXmlDatasource);
            var field = new DV.SimpleField { Value = new ExpressionInfoCollection { expression } };

            return new DV.ValueAggregateEncoding.CategoryEncoding { Field = field, Sort = DV.SortType.Ascending, SortingField = ExpressionInfo.EmptyString };
        }

        /// <summary>
        /// Wraps one field converted by DataFieldToExpression in a DataValue for the classic data
        /// point.
        /// </summary>
        private static DataValue CreateDataValue(string expression, string chartName, bool isXmlDatasource = false)
        {
            return new DataValue { Value = PropertyConverter.DataFieldToExpression(expression, chartName, isXmlDatasource) };
        }

        /// <summary>
        /// Copies the same settings as CreateLegend, except the title text, onto the chart-wide
        /// legend, and returns without change when either side is null.
        /// </summary>
        private static void ConvertGlobalLegend(DV.GlobalLegendOption dvLegend, Chart.Legend srLegend)
        {
            if (dvLegend == null || srLegend == null)
                return;

            dvLegend.Hidden = !srLegend.Visible;
            dvLegend.Orientation = ConvertDVOrientation(srLegend.GridLayout);
            dvLegend.Position = ConvertDVPosition(srLegend.Alignment);
            ConvertChartBorder(dvLegend.Style, srLegend.Border);
            ConvertBackdrop(dvLegend.Style, srLegend.Backdrop);
            dvLegend.TitleStyle.Color = PropertyConverter.ConvertColor(srLegend.Header.Font.Color);
            PropertyConverter.ConvertFont(srLegend.Header.Font.Font, dvLegend.TitleStyle, srLegend.Header.Name);
            dvLegend.TextStyle.Color = PropertyConverter.ConvertColor(srLegend.LabelsFont.Color);
            PropertyConverter.ConvertFont(srLegend.LabelsFont.Font, dvLegend.TextStyle, srLegend.Name);
        }
        #endregion

        /// <summary>
        /// Size becomes a point length, so a size of 8 gives 8pt; unmapped styles fall back to Auto
        /// with a warning.
        /// </summary>
        private static void ConvertMarker(Marker prMarker, Chart.Marker srMarker)
        {
            if (srMarker == null)
                return;

            prMarker.Size = new Length(srMarker.Size + "pt");
            prMarker.Type = ConvertMarkerStyle(srMarker.Style);
        }

        private static void ConvertLabel(DataLabel dataLabel, LabelInfo label)
        {
            if (label == null)
                return;

            // A label is shown only when its format string is not empty; its position falls back
            // to Top for unmapped alignments.
            dataLabel.Visible = label.Format != "";
            dataLabel.Position = ConvertLabelPosition(label.Alignment);
            PropertyConverter.ConvertFont(label.Font.Font, dataLabel.Style, "ChartMarker");
            dataLabel.Style.Color = PropertyConverter.ConvertColor(label.Font.Color);

            ConvertBackdrop(dataLabel.Style, label.Backdrop);
            // The label border goes through ConvertChartLine, which writes the color and weight
            // and then the mapped dash style.
            ConvertChartLine(dataLabel.Style, label.Border);

            // Formats outside the five known strings map to an empty format and log a warning.
            dataLabel.Style.Format = ConvertLabelFormat(label.Format);
        }

        private static Position ConvertLabelPosition(Alignment alignment)
        {
            return ConvertWithDictionary(LabelPositionDictionary, alignment, Position.Top,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, from, fallback));
        }

        /// <summary>
        /// Example: "{Value:#.00}" becomes f and "{Pct:#}%" becomes p, while "{Value:0.0}" has no
        /// entry and becomes an empty format.
        /// </summary>
        private static ExpressionInfo ConvertLabelFormat(string format)
        {
            return ExpressionInfo.FromString(ConvertWithDictionary(LabelFormatDictionary, format, "",
                (@from, fallback) => Trace.TraceWarning(Strings.UnknownLabelFormat, @from, fallback)));
        }

        /// <summary>
        /// Writes explicit values for the classic legend with smart settings off; DockInsideArea
        /// maps to InsidePlotArea, and the grid layout becomes Column, Row or Table.
        /// </summary>
        private static void ConvertLegend(Legend prLegend, Chart.Legend srLegend)
        {
            prLegend.Visible = srLegend.Visible;
            prLegend.UseSmartSettings = false;

            // Unmapped alignments fall back to LeftCenter with a warning.
            prLegend.Position = ConvertLegendPosition(srLegend.Alignment);
            prLegend.InsidePlotArea = srLegend.DockInsideArea;

            PropertyConverter.ConvertFont(srLegend.LabelsFont.Font, prLegend.Style, srLegend.Name);
            prLegend.Style.Color = PropertyConverter.ConvertColor(srLegend.LabelsFont.Color);

            ConvertChartBorder(prLegend.Style, srLegend.Border);

            prLegend.Layout = ConvertGridLayout(srLegend.GridLayout);

            ConvertBackdrop(prLegend.Style, srLegend.Backdrop);
        }

        /// <summary>
        /// Fills a classic axis from a section-report axis; the same routine serves the shared
        /// category axis and each series' own value axis.
        /// </summary>
        private static void ConvertAxis(Axis prAxis, AxisBase srAxis)
        {
            prAxis.Title.Caption = srAxis.Title;

            PropertyConverter.ConvertFont(srAxis.TitleFont.Font, prAxis.Title.Style, srAxis.Name);
            prAxis.Title.Style.Color = PropertyConverter.ConvertColor(srAxis.TitleFont.Color);

            ConvertTitleRotation(prAxis, srAxis);
            // The line conversion writes prAxis.Style before the label font is applied to the same
            // style.
            ConvertChartLine(prAxis.Style, srAxis.Line);

            PropertyConverter.ConvertFont(srAxis.LabelFont.Font, prAxis.Style, srAxis.Name);
            // A zero label angle leaves Style.Angle untouched; any other angle is stored as its
            // string, so 45 becomes "45", and the labels are then marked Rotated.
            if (srAxis.LabelFont.Angle != 0f)
                prAxis.Style.Angle = srAxis.LabelFont.Angle.ToString();

            // Axis visibility follows LabelsVisible rather than the axis Visible flag, major
            // gridlines follow MajorTick.Visible, and major tick marks are always Outside.
            prAxis.Visible = srAxis.LabelsVisible;
            prAxis.LabelsTextOrientation = srAxis.LabelFont.Angle != 0f
                ? AxisLabelOrientation.Rotated
                : AxisLabelOrientation.Horizontal;

            prAxis.MajorGridLines.ShowGridLines = srAxis.MajorTick.Visible;
            prAxis.MajorTickMarks = TickMark.Outside;

            prAxis.Min = PropertyConverter.DoubleToExpression(srAxis.Min);
            prAxis.Max = PropertyConverter.DoubleToExpression(srAxis.Max);

            // The name is copied from the section-report axis; ConvertSeries reads it back for the
            // series ValueAxisName.
            prAxis.Name = srAxis.Name;
        }

        /// <summary>
        /// Each tick set is None when invisible; when visible, the one LabelsInside flag chooses
        /// Inside or Outside for both minor and major ticks.
        /// </summary>
        private static void ConvertTickMarks(DV.Axis dvAxis, AxisBase srAxis)
        {
            dvAxis.MinorTicks = srAxis.MinorTick.Visible
                ? srAxis.LabelsInside
                    ? GrapeCity.QuaveRen.PageReportModel.TickMark.Inside
                    : GrapeCity.QuaveRen.PageReportModel.TickMark.Outside
                : GrapeCity.QuaveRen.PageReportModel.TickMark.None;

            dvAxis.MajorTicks = srAxis.MajorTick.Visible
                ? srAxis.LabelsInside
                    ? GrapeCity.QuaveRen.PageReportModel.TickMark.Inside
                    : GrapeCity.QuaveRen.PageReportModel.TickMark.Outside
                : GrapeCity.QuaveRen.PageReportModel.TickMark.None;
        }

        /// <summary>
        /// A grid shows when its gridline style is anything but None; the line style is converted
        /// in either case.
        /// </summary>
        private static void ConvertGridLines(DV.Axis dvAxis, AxisBase srAxis)
        {
            dvAxis.MinorGrid = srAxis.MinorTick.GridLine.Style != LineStyle.None;
            ConvertChartLine(dvAxis.MinorGridStyle, srAxis.MinorTick.GridLine);

            dvAxis.MajorGrid = srAxis.MajorTick.GridLine.Style != LineStyle.None;
            ConvertChartLine(dvAxis.MajorGridStyle, srAxis.MajorTick.GridLine);
        }

        /// <summary>
        /// Only the first chart area's projection is read. An Identical projection leaves the 3D
        /// properties untouched; otherwise 3D is enabled with simple shading, Orthogonal becomes
        /// Orthographic and any other projection Perspective.
        /// </summary>
        public static void Convert3D(ThreeDProperties prThreeDProperties, ChartControl srChart)
        {
            var srProjection = srChart.ChartAreas[0].Projection;
            if (srProjection.ProjectionType == ProjectionType.Identical)
                return;

            prThreeDProperties.Enabled = true;
            prThreeDProperties.ProjectionMode = srProjection.ProjectionType == ProjectionType.Orthogonal
                ? ThreeDPropertiesProjectionMode.Orthographic
                : ThreeDPropertiesProjectionMode.Perspective;

            prThreeDProperties.Shading = ThreeDPropertiesShading.Simple;
            // Rotations are truncated to int and 0 is replaced by 10: a vertical rotation of 0.6
            // truncates to 0 and yields 10, while -30.2 yields -30. Inclination follows the same
            // rule using the horizontal rotation.
            prThreeDProperties.Rotation = (int) srProjection.VerticalRotation == 0
                ? 10
                : (int) srProjection.VerticalRotation;

            prThreeDProperties.Inclination = (int) srProjection.HorizontalRotation == 0
                ? 10
                : (int) srProjection.HorizontalRotation;

            // Wall thickness is the larger of the two wall widths, truncated, so widths 3 and 5.5
            // give 5.
            prThreeDProperties.WallThickness = (int) Math.Max(srChart.ChartAreas[0].WallXZ.Width,
                srChart.ChartAreas[0].WallYZ.Width);
        }

        /// <summary>
        /// No image list is passed, so a picture backdrop leaves the plot area style unchanged.
        /// </summary>
        internal static void ConvertChartAreaBackground(PlotArea prChartArea, PlaneItem srChartArea)
        {
            ConvertBackdrop(prChartArea.Style, srChartArea.Backdrop);
        }

        /// <summary>
        /// A null or hidden title leaves the DV title untouched. The single alignment feeds both
        /// tables, so TopLeft gives VAlign Top and HAlign Left; unmapped values fall back to Middle
        /// and Center.
        /// </summary>
        internal static void ConvertChartTitle(DV.HeaderFooterOption dvTitle, Chart.Title srTitle)
        {
            if (srTitle == null || !srTitle.Visible)
                return;

            dvTitle.Title = srTitle.Text;
            PropertyConverter.ConvertFont(srTitle.Font.Font, dvTitle.TextStyle, "Chart Title");
            dvTitle.TextStyle.Color = PropertyConverter.ConvertColor(srTitle.Font.Color);
            ConvertChartBorder(dvTitle.Style, srTitle.Border);
            ConvertBackdrop(dvTitle.Style, srTitle.Backdrop);
            dvTitle.VAlign = ConvertWithDictionary(VerticalAlignDictionary, srTitle.Alignment, DV.VAlign.Middle,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, @from, fallback));
            dvTitle.HAlign = ConvertWithDictionary(HorizontalAlignDictionary, srTitle.Alignment, DV.HAlign.Center,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, @from, fallback));
        }

        /// <summary>
        /// A null or hidden title leaves the classic title untouched; otherwise text, font, color,
        /// backdrop, border and position are copied in that order.
        /// </summary>
        internal static void ConvertChartTitle(Title prTitle, Chart.Title srTitle)
        {
            if (srTitle == null || !srTitle.Visible)
                return;

            prTitle.Caption = srTitle.Text;

            PropertyConverter.ConvertFont(srTitle.Font.Font, prTitle.Style, "Chart Title");
            prTitle.Style.Color = PropertyConverter.ConvertColor(srTitle.Font.Color);
            ConvertBackdrop(prTitle.Style, srTitle.Backdrop);
            ConvertChartBorder(prTitle.Style, srTitle.Border);

            // TitlePositionDictionary has no Top or Bottom entries, so those alignments fall back
            // to Center with a warning, while TopLeft becomes Near.
            prTitle.Position = ConvertTitlePosition(srTitle.Alignment);
        }

        /// <summary>
        /// Angles of 45 or more become Rotated270, angles of -45 or less become Rotated90, and
        /// anything between is horizontal; for example 90 gives Rotated270, -60 gives Rotated90 and
        /// 30 stays horizontal.
        /// </summary>
        private static void ConvertTitleRotation(Axis prAxis, AxisBase srAxis)
        {
            var angle = srAxis.TitleFont.Angle;
            if (angle >= 45f)
            {
                prAxis.Title.TextOrientation = AxisTextOrientation.Rotated270;
            }
            else if (angle <= -45f)
            {
                prAxis.Title.TextOrientation = AxisTextOrientation.Rotated90;
            }
            else
            {
                prAxis.Title.TextOrientation = AxisTextOrientation.Horizontal;
            }
        }

        /// <summary>
        /// Each of these wrappers pairs one dictionary with a fallback and a warning message:
        /// Center for titles, LeftCenter for classic legends, Left for DV legends and Auto for
        /// markers.
        /// </summary>
        private static TitlePosition ConvertTitlePosition(Alignment alignment)
        {
            return ConvertWithDictionary(TitlePositionDictionary, alignment, TitlePosition.Center,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, from, fallback));
        }

        private static LegendPosition ConvertLegendPosition(Alignment alignment)
        {
            return ConvertWithDictionary(LegendPositionDictionary, alignment, LegendPosition.LeftCenter,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, from, fallback));
        }

        private static PageReportModel.Position ConvertDVPosition(Alignment alignment)
        {
            return ConvertWithDictionary(LegendDVPositionDictionary, alignment, PageReportModel.Position.Left,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownAlignment, from, fallback));
        }

        private static MarkerType ConvertMarkerStyle(MarkerStyle markerStyle)
        {
            return ConvertWithDictionary(MarkerStyleDictionary, markerStyle, MarkerType.Auto,
                (from, fallback) => Trace.TraceWarning(Strings.UnknownMarkerStyle, from, fallback));
        }

        /// <summary>
        /// Returns the mapped value when from is a key; otherwise calls onError with the key and
        /// the fallback and returns the fallback, so callers log and continue instead of failing. A
        /// Dictionary rejects null keys, so a null string key makes ContainsKey throw
        /// ArgumentNullException.
        /// </summary>
        private static TTarget ConvertWithDictionary<TFrom, TTarget>(IDictionary<TFrom, TTarget> dictionary, TFrom from,
            TTarget fallback, Action<TFrom, TTarget> onError)
        {
            TTarget target;
            if (!dictionary.ContainsKey(from))
            {
                onError(@from, fallback);
                target = fallback;
            }
            else
            {
                target = dictionary[@from];
            }

            return target;
        }

        /// <summary>
        /// Sets the default border color from the border's line and then applies the line itself.
        /// </summary>
        internal static void ConvertChartBorder(Style style, Chart.Border border)
        {
            style.BorderColor.Default = PropertyConverter.ConvertColor(border.Line.Color);
            ConvertChartLine(style, border.Line);
        }

        /// <summary>
        /// Same steps as ConvertChartBorder, but taking the line directly instead of a border
        /// object.
        /// </summary>
        internal static void ConvertChartSeriesLine(Style style, Line seriesLine)
        {
            style.BorderColor.Default = PropertyConverter.ConvertColor(seriesLine.Color);
            ConvertChartLine(style, seriesLine);
        }

        /// <summary>
        /// Hands the line color and weight, with a fixed Solid style, to the shared helper, then
        /// writes the mapped dash style, so BorderStyle.Default ends as the line's own style.
        /// </summary>
        internal static void ConvertChartLine(Style style, Line srLine)
        {
            PropertyConverter.ConvertLineStyle(style, srLine.Color, SectionReportModel.LineStyle.Solid, srLine.Weight,
                "ChartProperty");

            style.BorderStyle.Default = ConvertBorderStyle(srLine.Style);
        }

        /// <summary>
        /// Unmapped styles become Solid with a warning; the string result converts implicitly to
        /// ExpressionInfo.
        /// </summary>
        private static ExpressionInfo ConvertBorderStyle(LineStyle borderLineStyle)
        {
            return ConvertWithDictionary(BorderLineStyleDictionary, borderLineStyle, "Solid",
                (from, fallback) => Trace.TraceWarning(Strings.BorderStyleNotRecognized, from, fallback));
        }

        /// <summary>
        /// Exactly one column and zero rows gives Column, and zero columns with one row gives Row;
        /// every other shape, such as 1 by 1 or 2 by 3, gives Table.
        /// </summary>
        private static GrapeCity.QuaveRen.PageReportModel.LegendLayout ConvertGridLayout(GridLayout gridLayout)
        {
            if (gridLayout.Columns == 1 && gridLayout.Rows == 0)
                return GrapeCity.QuaveRen.PageReportModel.LegendLayout.Column;

            if (gridLayout.Columns == 0 && gridLayout.Rows == 1)
                return GrapeCity.QuaveRen.PageReportModel.LegendLayout.Row;

            return GrapeCity.QuaveRen.PageReportModel.LegendLayout.Table;
        }

        /// <summary>
        /// Only the Column layout becomes Vertical; Row and Table both become Horizontal.
        /// </summary>
        private static DV.Orientation ConvertDVOrientation(GridLayout gridLayout)
        {
            if (ConvertGridLayout(gridLayout) == GrapeCity.QuaveRen.PageReportModel.LegendLayout.Column)
                return DV.Orientation.Vertical;

            return DV.Orientation.Horizontal;
        }

        /// <summary>
        /// Only Solid, Gradient and Picture change the style; any other backdrop style leaves it as
        /// it is. Both colors are converted up front even when only one is used.
        /// </summary>
        internal static void ConvertBackdrop(Style style, Backdrop backdrop,
            IList<EmbeddedImage> images = null)
        {
            var color = PropertyConverter.ConvertColor(backdrop.Color);
            var color2 = PropertyConverter.ConvertColor(backdrop.Color2);

            switch (backdrop.Style)
            {
                case BackdropStyle.Solid:
                    style.BackgroundColor = color;
                    break;

                case BackdropStyle.Gradient:
                    // Unmapped gradient types fall back to "None" with a warning.
                    var gradientType = ConvertWithDictionary(GradientTypeDictionary, backdrop.Gradient, "None",
                        (from, fallback) => Trace.TraceWarning(Strings.UnknownGradientType, from, fallback));

                    style.BackgroundGradientType = gradientType;
                    // FromCenter and ToCenter both map to Center, so ToCenter swaps start and end
                    // colors: with Color red and Color2 blue it starts blue and ends red.
                    var reversed = backdrop.Gradient == GradientType.ToCenter;
                    style.BackgroundColor = reversed ? color2 : color;
                    style.BackgroundGradientEndColor = reversed ? color : color2;
                    break;

                case BackdropStyle.Picture:
                    // Pictures are embedded only when both an image list and a picture are given.
                    // The name uses the list count before the image is added, so a list already
                    // holding two images yields Picture2, and the image bytes are stored as
                    // Base64.
                    if (images != null && backdrop.Picture != null)
                    {
                        var image = new EmbeddedImage
                        {
                            Name = string.Format("Picture{0}", images.Count),
                            ImageData =
                                Convert.ToBase64String(ControlConverter.StreamFromImage(backdrop.Picture).ToArray()),
                            MIMEType = ControlConverter.MimeTypeFromImage(backdrop.Picture)
                        };

                        style.BackgroundImage.Source = ImageSource.Embedded;
                        style.BackgroundImage.Value = image.Name;
                        style.BackgroundImage.MIMEType = image.MIMEType;
                        images.Add(image);
                    }

                    break;
            }
        }

        /// <summary>
        /// Center and Left both map to LeftCenter; corner alignments keep their side and corner, so
        /// TopLeft becomes LeftTop.
        /// </summary>
        private static readonly Dictionary<Alignment, LegendPosition> LegendPositionDictionary =
            new Dictionary<Alignment, LegendPosition>
            {
                {Alignment.Center, LegendPosition.LeftCenter},
                {Alignment.Left, LegendPosition.LeftCenter},
                {Alignment.Right, LegendPosition.RightCenter},
                {Alignment.Top, LegendPosition.TopCenter},
                {Alignment.Bottom, LegendPosition.BottomCenter},
                {Alignment.TopLeft, LegendPosition.LeftTop},
                {Alignment.TopRight, LegendPosition.RightTop},
                {Alignment.BottomLeft, LegendPosition.LeftBottom},
                {Alignment.BottomRight, LegendPosition.RightBottom}
            };

        /// <summary>
        /// Only horizontal placement is kept, as Near, Center or Far; Top and Bottom have no entry
        /// and take the fallback.
        /// </summary>
        private static readonly Dictionary<Alignment, TitlePosition> TitlePositionDictionary =
            new Dictionary<Alignment, TitlePosition>
            {
                {Alignment.Center, TitlePosition.Center},
                {Alignment.Left, TitlePosition.Near},
                {Alignment.TopLeft, TitlePosition.Near},
                {Alignment.BottomLeft, TitlePosition.Near},
                {Alignment.Right, TitlePosition.Far},
                {Alignment.TopRight, TitlePosition.Far},
                {Alignment.BottomRight, TitlePosition.Far}
            };

        /// <summary>
        /// Six line styles are mapped; any other style falls back to Solid in ConvertBorderStyle.
        /// </summary>
        private static readonly Dictionary<LineStyle, string> BorderLineStyleDictionary =
            new Dictionary<LineStyle, string>
            {
                {LineStyle.None, "None"},
                {LineStyle.Solid, "Solid"},
                {LineStyle.Dash, "Dashed"},
                {LineStyle.DashDot, "DashDot"},
                {LineStyle.DashDotDot, "DashDotDot"},
                {LineStyle.Dot, "Dotted"}
            };

        /// <summary>
        /// Paired with HorizontalAlignDictionary below: together the nine alignments split into a
        /// vertical and a horizontal part.
        /// </summary>
        private static readonly Dictionary<Alignment, DV.VAlign> VerticalAlignDictionary =
            new Dictionary<Alignment, DV.VAlign>
            {
                {Alignment.TopLeft, DV.VAlign.Top},
                {Alignment.Top, DV.VAlign.Top},
                {Alignment.TopRight, DV.VAlign.Top},
                {Alignment.BottomLeft, DV.VAlign.Bottom},
                {Alignment.Bottom, DV.VAlign.Bottom},
                {Alignment.BottomRight, DV.VAlign.Bottom},
                {Alignment.Left, DV.VAlign.Middle},
                {Alignment.Center, DV.VAlign.Middle},
                {Alignment.Right, DV.VAlign.Middle}
            };

        private static readonly Dictionary<Alignment, DV.HAlign> HorizontalAlignDictionary =
            new Dictionary<Alignment, DV.HAlign>
            {
                {Alignment.TopLeft, DV.HAlign.Left},
                {Alignment.Left, DV.HAlign.Left},
                {Alignment.BottomLeft, DV.HAlign.Left},
                {Alignment.Top, DV.HAlign.Center},
                {Alignment.Center, DV.HAlign.Center},
                {Alignment.Bottom, DV.HAlign.Center},
                {Alignment.TopRight, DV.HAlign.Right},
                {Alignment.Right, DV.HAlign.Right},
                {Alignment.BottomRight, DV.HAlign.Right}
            };

        /// <summary>
        /// Corner alignments collapse to their side, Top and Bottom keep their edge, and Center
        /// maps to Left.
        /// </summary>
        private static readonly Dictionary<Alignment, PageReportModel.Position> LegendDVPositionDictionary =
            new Dictionary<Alignment, PageReportModel.Position>
            {
                {Alignment.TopLeft, PageReportModel.Position.Left},
                {Alignment.Left, PageReportModel.Position.Left},
                {Alignment.BottomLeft, PageReportModel.Position.Left},
                {Alignment.Top, PageReportModel.Position.Top},
                {Alignment.Center, PageReportModel.Position.Left},
                {Alignment.Bottom, PageReportModel.Position.Bottom},
                {Alignment.TopRight, PageReportModel.Position.Right},
                {Alignment.Right, PageReportModel.Position.Right},
                {Alignment.BottomRight, PageReportModel.Position.Right},
            };

        /// <summary>
        /// Star3 and Star5 both become Triangle, and Star4 becomes Auto.
        /// </summary>
        private static readonly Dictionary<MarkerStyle, MarkerType> MarkerStyleDictionary =
            new Dictionary<MarkerStyle, MarkerType>
            {
                {MarkerStyle.None, MarkerType.None},
                {MarkerStyle.Cross, MarkerType.Cross},
                {MarkerStyle.Circle, MarkerType.Circle},
                {MarkerStyle.Diamond, MarkerType.Diamond},
                {MarkerStyle.Star3, MarkerType.Triangle},
                {MarkerStyle.Star4, MarkerType.Auto},
                {MarkerStyle.Star5, MarkerType.Triangle},
                {MarkerStyle.Square, MarkerType.Square},
                {MarkerStyle.Triangle, MarkerType.Triangle}
            };

        /// <summary>
        /// Both center gradients map to Center; ConvertBackdrop tells them apart by swapping
        /// colors.
        /// </summary>
        private static readonly Dictionary<GradientType, string> GradientTypeDictionary =
            new Dictionary<GradientType, string>
            {
                {GradientType.DiagonalUp, "DiagonalRight"},
                {GradientType.DiagonalDown, "DiagonalLeft"},
                {GradientType.Horizontal, "LeftRight"},
                {GradientType.Vertical, "TopBottom"},
                {GradientType.FromCenter, "Center"},
                {GradientType.ToCenter, "Center"}
            };

        /// <summary>
        /// Keys must match the section-report format string exactly, including braces and the
        /// percent sign; the empty key keeps an empty format without a warning.
        /// </summary>
        private static readonly Dictionary<string, string> LabelFormatDictionary =
            new Dictionary<string, string>
            {
                {"", ""},
                {"{Value:#.00}", "f"},
                {"{Value:#}", "f0"},
                {"{Pct:#}%", "p"},
                {"{PPct:#}%", "p0"}
            };

        /// <summary>
        /// A one-to-one mapping of all nine alignments to data label positions.
        /// </summary>
        private static readonly Dictionary<Alignment, Position> LabelPositionDictionary =
            new Dictionary<Alignment, Position>
            {
                {Alignment.Center, Position.Center},
                {Alignment.Left, Position.Left},
                {Alignment.Right, Position.Right},
                {Alignment.Top, Position.Top},
                {Alignment.Bottom, Position.Bottom},
                {Alignment.TopLeft, Position.TopLeft},
                {Alignment.TopRight, Position.TopRight},
                {Alignment.BottomLeft, Position.BottomLeft},
                {Alignment.BottomRight, Position.BottomRight}
            };
    }
}
