/*
 * Converts a page report's item tree in place. Classic charts become plot-based charts and
 * matrices become tablixes. Containers, lists, tables, tablixes, fixed pages and banded lists are
 * walked so that their nested items get the same conversion. Every item goes through the private
 * Transform, which picks a converter by runtime type, logs any change of type or any caught
 * exception, and keeps the original item when conversion fails. Matrix conversion builds member
 * trees level by level, then repeats body cells so each leaf member gets one. Repeated parts are
 * serialization copies with fresh unique names, and containers, tables, tablixes and the body grow
 * to fit what they hold.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using PDV = GrapeCity.QuaveRen.PageReportModel.DV;
using MDV = GrapeCity.QuaveRen.PageReportModel.DV;
using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
using ChartPalette = GrapeCity.QuaveRen.PageReportModel.ChartPalette;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;

namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
    /// <summary>
    /// Instances are created only by the static Transform(Report) and serve a single report. The
    /// readonly fields below are the per-run state that every converter method shares.
    /// </summary>
    public class ReportItemsTransformer
    {
        /// <summary>
        /// The report being converted. Its body is the root of the walk, and its width may be
        /// enlarged at the end.
        /// </summary>
        private readonly Report report;
        /// <summary>
        /// Registry of every item and group name already in the report or generated during the run.
        /// It is shared with the copier so that copies never reuse a taken name.
        /// </summary>
        private readonly NameProvider nameProvider;
        /// <summary>
        /// Serializer source bound to the report being converted; the copier uses it to make deep
        /// copies.
        /// </summary>
        private readonly IComponentSerializationProvider serializationProvider;
        /// <summary>
        /// Makes independent copies of report items, tablix members, rows and cells, renaming
        /// everything inside each copy.
        /// </summary>
        private readonly ReportComponentCopier reportComponentCopier;
        /// <summary>
        /// Collects one entry per item whose type changed or whose conversion threw;
        /// TransformReport returns these entries.
        /// </summary>
        private readonly TransformationInfo transformationInfo;

        /// <summary>
        /// Lists, for each legend kind, the plot chart types that can show that legend.
        /// CreatePlotLegends emits one legend for each key whose list shares at least one type with
        /// the chart's plots. For example, plots that are all Line produce Color, Shape and Size
        /// legends, while plots that are all Pie produce only a Color legend.
        /// </summary>
        private static readonly Dictionary<LegendType, List<PlotChartType>> supportedPlotTypes
            = new Dictionary<LegendType, List<PlotChartType>>()
            {
                { LegendType.Color, new List<PlotChartType>()
                  {
                      PlotChartType.Bar,
                      PlotChartType.Column,
                      PlotChartType.Area,
                      PlotChartType.Bubble,
                      PlotChartType.Funnel,
                      PlotChartType.Gantt,
                      PlotChartType.Pie,
                      PlotChartType.Pyramid,
                      PlotChartType.Line,
                      PlotChartType.Scatter,
                      PlotChartType.PolarBar,
                      PlotChartType.PolarColumn
                  }
                },
                { LegendType.Shape, new List<PlotChartType>()
                  {
                      PlotChartType.Line,
                      PlotChartType.Scatter
                  }
                },
                { LegendType.Size, new List<PlotChartType>()
                  {
                      PlotChartType.Line,
                      PlotChartType.Bubble
                  }
                }
            };

        #region ReportItem Transform

        /// <summary>
        /// Builds the new chart in a fixed order. Shared data-region settings and the title come
        /// first, then one plot per series, then the plot area with its axes, then the per-plot
        /// legends and the global legend. The plot area and the legends must follow the plot loop,
        /// because they read the complete plot list and the plot-to-axis mapping that the loop
        /// fills.
        /// </summary>
        private ReportItem TransformChart(Chart chart)
        {
            // Throws for inputs that cannot be mapped. Transform catches the exception, logs it
            // and keeps the classic chart unchanged.
            CheckPreconditions(chart);

            var dvChart = new MDV.Chart();

            // Only a custom palette is carried over, together with its color expressions. Any
            // other palette leaves the new chart's default palette in place.
            switch (chart.Palette)
            {
                case ChartPalette.Custom:
                    dvChart.Palette = MDV.ChartPalette.Custom;

                    dvChart.CustomPalette = new ExpressionInfoCollection().
                        AddRange(chart.ChartCustomPaletteColors);
                    break;
            }

            // This also copies Name, position and size, so the new chart keeps the source chart's
            // identity on the page.
            CopyDataRegionProperties(dvChart, chart);

            //Chart title
            dvChart.Header = CreateChartTitle(chart);

            SetDefaultBarSettings(dvChart, chart);

            // Each pair holds a generated plot name and the classic value-axis name of its series.
            // CreatePlotArea uses these pairs to attach each plot to its matching value axis.
            var valueAxes = new List<Tuple<string, string>>();

            foreach (var field in chart.ChartData)
            {
                // The count is read before the Add below, so it equals the series index and the
                // plots are named Plot0, Plot1 and so on.
                var plot = CreatePlot(chart, field, valueAxes.Count);

                dvChart.Plots.Add(plot);

                valueAxes.Add(Tuple.Create(plot.Name, field.ValueAxisName));
            }

            dvChart.PlotArea = CreatePlotArea(chart, valueAxes);

            dvChart.PlotArea.Legends.AddRange(CreatePlotLegends(dvChart.Plots, chart.Legend));

            dvChart.Legend = CreateGlobalLegend(chart.Legend);

            return dvChart;
        }

        /// <summary>
        /// Rejects a null chart. It also rejects a PolarArea chart whose subtype has no entry in
        /// ChartTypeMapper.SubtypeMap, and the Unspecified, Lock, Other and NamedSet types. All
        /// other types pass without checks.
        /// </summary>
        private void CheckPreconditions(Chart chart)
        {
            if (chart == null)
                throw new ArgumentNullException(nameof(chart));

            switch (chart.Type)
            {
                case ChartType.PolarArea:
                    if (!ChartTypeMapper.SubtypeMap.ContainsKey(chart.Subtype))
                    {
                        throw new Exception(string.Format("Chart type '{0}' and subtype '{1}' are incompatible.",
                            chart.Type, chart.Subtype));
                    }
                    break;
                case ChartType.Unspecified:
                case ChartType.Lock:
                case ChartType.Other:
                case ChartType.NamedSet:
                    throw new Exception(string.Format(
                        GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.ChartNotSupportedByDvChartsException,
                        chart.Type));
            }
        }

        /// <summary>
        /// Pyramid and Funnel get fixed bar shapes, and Doughnut gets full width. Any other type
        /// turns its PointWidth percentage into a fraction capped at 1 and uses it for both Width
        /// and BottomWidth. For example, PointWidth 80 gives 0.8 and 150 gives 1. A missing or zero
        /// PointWidth leaves the bar defaults untouched.
        /// </summary>
        private void SetDefaultBarSettings(MDV.Chart dvChart, Chart chart)
        {
            switch (chart.Type)
            {
                case ChartType.Pyramid:
                    dvChart.Bar.BottomWidth = 0.9;
                    dvChart.Bar.NeckHeight = 0;
                    dvChart.Bar.Overlap = 0;
                    dvChart.Bar.TopWidth = 0;
                    dvChart.Bar.Width = 0;
                    break;
                case ChartType.Funnel:
                    dvChart.Bar.BottomWidth = 0.3;
                    dvChart.Bar.NeckHeight = 0;
                    dvChart.Bar.Overlap = 0;
                    dvChart.Bar.TopWidth = 0.9;
                    dvChart.Bar.Width = 0.9;
                    break;
                case ChartType.Doughnut:
                    dvChart.Bar.Width = 1;
                    break;
                default:
                    // Non-positive values are ignored here, so only widths from 1 percent upward
                    // reach the division.
                    if (chart.PointWidth.HasValue && chart.PointWidth.Value > 0)
                    {
                        double pointWidth = Math.Min((double)chart.PointWidth.Value / 100, 1);

                        dvChart.Bar.Width = pointWidth;
                        dvChart.Bar.BottomWidth = pointWidth;
                    }
                    break;
            }
        }

        /// <summary>
        /// Visible is inverted into Hidden, and position and layout go through the mapper tables.
        /// The classic legend style supplies the font settings for both the item text and the
        /// legend title.
        /// </summary>
        private GlobalLegendOption CreateGlobalLegend(PageReportModel.Legend classicLegend)
        {
            var legend = new GlobalLegendOption()
            {
                Hidden = !classicLegend.Visible,
                Style = classicLegend.Style,
                Position = ChartTypeMapper.LegendPositionMap[classicLegend.Position],
                Orientation = ChartTypeMapper.LegendOrientationMap[classicLegend.Layout]
            };

            CopyTextStyle(legend.TextStyle, classicLegend.Style);
            CopyTextStyle(legend.TitleStyle, classicLegend.Style);

            return legend;
        }

        /// <summary>
        /// Takes caption, style and alignment from the classic title. The font settings are copied
        /// again into TextStyle so the title text uses the classic font.
        /// </summary>
        private HeaderFooterOption CreateChartTitle(Chart chart)
        {
            var chartTitle = new PDV.HeaderFooterOption();

            chartTitle.Title = chart.Title.Caption;
            chartTitle.Style = chart.Title.Style;
            chartTitle.HAlign = ChartTypeMapper.TitleAlignmentMap[chart.Title.Position];

            CopyTextStyle(chartTitle.TextStyle, chart.Title.Style);

            return chartTitle;
        }

        /// <summary>
        /// When ChartTypeExtensions2.IsChartSubtypeValid is true, each series is mapped with its
        /// own type and subtype. Otherwise every series uses the chart's type with the Plain
        /// subtype. The converted type info decides which encodings the plot gets. Category,
        /// details and color encodings are added only when that type supports them.
        /// </summary>
        private PDV.Plot CreatePlot(Chart chart, ChartSeries field, int count)
        {
            bool isSpiderChart = ChartTypeExtensions2.IsChartSubtypeValid(chart);

            var fieldType = isSpiderChart ? field.Type : chart.Type;
            var subtype = ChartTypeMapper.ConvertToDvChartProperties(fieldType, isSpiderChart ? field.Subtype : ChartSubtype.Plain);

            var plot = new MDV.Plot()
            {
                Config = CreatePlotConfig(chart, field),
                Encodings =
                {
                    Values = CreateValueEncodings(chart, field)
                }
            };

            // An unsupported category or details encoding is set to null rather than left at its
            // default.
            plot.Encodings.Category = subtype.SupportsCategoryEncoding() ? CreateCategoryEncoding(chart) : null;

            plot.Encodings.Details = subtype.SupportsDetailsEncoding() ? CreateDetailsEncoding(chart, subtype) : null;

            // The name is unique within the chart only, and it matches the name paired with this
            // series in the valueAxes list.
            plot.Name = string.Format("Plot{0}", count);
            plot.Type = subtype.Type;
            plot.PlotChartType = subtype.PlotChartType;
            plot.PlotChartSubtype = subtype.PlotChartSubType;

            // The color field is the first expression of the first details encoding, aggregated as
            // a list, when one exists. Otherwise it is the fixed expression text below with no
            // aggregate.
            if (subtype.SupportsColorEncoding())
            {
                string valuesName = "VALUESNAME";
                AggregateType aggregateType = AggregateType.None;

                if (plot.Encodings.Details.Any() && plot.Encodings.Details[0].Field.Value.Any())
                {
                    valuesName = (string)plot.Encodings.Details[0].Field.Value[0];
                    aggregateType = AggregateType.List;
                }

                plot.Encodings.Color = new AggregateEncoding
                {
                    Aggregate = aggregateType,
                    Field = new SimpleField
                    {
                        Value = new ExpressionInfoCollection()
                        {
                            ExpressionInfo.Parse(valuesName)
                        }
                    }
                };
            }

            // The size encoding is driven by the chart's own type, not the series type, and it
            // reads the series' third data value (index 2).
            if (chart.Type == ChartType.Bubble)
            {
                plot.Encodings.Size = new AggregateEncoding
                {
                    Field = new SimpleField
                    {
                        Value = new ExpressionInfoCollection()
                        {
                            GetDataValue(field, 2)
                        }
                    }
                };
            }
            
            return plot;
        }

        /// <summary>
        /// Produces a collection with exactly one value encoding. A series with no data points gets
        /// a single empty expression. Otherwise the layout depends on the effective type, chosen as
        /// in CreatePlot. Only the first data point is read, through GetDataValue, so a missing
        /// index yields an empty expression instead of an exception.
        /// </summary>
        private Collection<ValueAggregateEncoding> CreateValueEncodings(Chart chart, ChartSeries field)
        {
            if (field.DataPoints.Count == 0)
            {
                return new Collection<ValueAggregateEncoding>
                {
                    new ValueAggregateEncoding
                    {
                        Field = new SimpleField
                        {
                            Value = new ExpressionInfoCollection
                            {
                                string.Empty
                            }
                        }
                    }
                };
            }

            var valueEncodings = new Collection<ValueAggregateEncoding>();

            var currentValueEncoding = new ValueAggregateEncoding();

            var fieldType = chart.Type;

            if (ChartTypeExtensions2.IsChartSubtypeValid(chart))
                fieldType = field.Type;

            switch (fieldType)
            {
                case ChartType.Stock:
                    Dictionary<string, ExpressionInfo> values = new Dictionary<string, ExpressionInfo>();

                    // OpenHighLowClose and Candlestick read four values in the order low, high,
                    // open, close. Every other stock subtype reads three values: high, low, close.
                    // For example, data values [L, H, O, C] map to low=L, high=H, open=O, close=C.
                    if (field.Subtype == ChartSubtype.OpenHighLowClose 
                        || field.Subtype == ChartSubtype.Candlestick)
                    {
                        values = new Dictionary<string, ExpressionInfo>()
                        {
                            { "low", GetDataValue(field, 0) },
                            { "high", GetDataValue(field, 1) },
                            { "open", GetDataValue(field, 2) },
                            { "close", GetDataValue(field, 3) }
                        };
                    }
                    else
                    {
                        values = new Dictionary<string, ExpressionInfo>()
                        {
                            { "high", GetDataValue(field, 0) },
                            { "low", GetDataValue(field, 1) },
                            { "close", GetDataValue(field, 2) }
                        };
                    }

                    currentValueEncoding.Field = new ComplexField
                        {
                            Subfields = values
                        };
                    break;
                // Gantt series supply a range: value 0 is the lower bound and value 1 the upper
                // bound.
                case ChartType.Gantt:
                    currentValueEncoding.Field = new ComplexField
                    {
                        Subfields =
                        {
                            { "lower", GetDataValue(field, 0) },
                            { "upper", GetDataValue(field, 1) }
                        }
                    };
                    break;
                // Point and Range put their first two values into one simple field, in order,
                // rather than into named subfields.
                case ChartType.Point:
                case ChartType.Range:
                    currentValueEncoding.Field = new SimpleField
                    {
                        Value = new ExpressionInfoCollection()
                        {
                            GetDataValue(field, 0),
                            GetDataValue(field, 1)
                        }
                    };
                    break;
                default:
                    currentValueEncoding.Field = new SimpleField
                    {
                        Value = new ExpressionInfoCollection()
                        {
                            GetDataValue(field, 0)
                        }
                    };
                    break;
            }

            valueEncodings.Add(currentValueEncoding);

            return valueEncodings;
        }

        /// <summary>
        /// All group expressions of all category groupings are flattened, in order, into one
        /// category field. Sorting comes only from the first grouping that has any sort, and only
        /// its first sort expression and direction are used.
        /// </summary>
        private CategoryEncoding CreateCategoryEncoding(Chart chart)
        {
            var categoryEncoding = new CategoryEncoding
            {
                Field = new SimpleField
                {
                    Value = new ExpressionInfoCollection().
                        AddRange(chart.CategoryGroupings.SelectMany(c => c.DynamicCategories.Grouping.GroupExpressions)),
                },
            };

            var sorting = chart.CategoryGroupings.FirstOrDefault(c =>
                c.DynamicCategories.Sorting != null && c.DynamicCategories.Sorting.Count > 0);

            if (sorting != null)
            {
                categoryEncoding.SortingField = sorting.DynamicCategories.Sorting[0].SortExpression;
                categoryEncoding.Sort = ChartTypeMapper.SortTypeMap[sorting.DynamicCategories.Sorting[0].Direction];
            }

            return categoryEncoding;
        }

        /// <summary>
        /// Circular and funnel charts get a single details encoding. It joins all series group
        /// expressions followed by all category group expressions, takes its sort from the first
        /// sort found in the same order, and falls back to the chart type's default sort when there
        /// is none. Any other chart gets one details encoding per series group expression.
        /// </summary>
        private Collection<DetailEncoding> CreateDetailsEncoding(Chart chart, ChartTypeInfo dvChartType)
        {
            if (ChartTypeExtensions2.IsCircularOrFunnel(chart))
            {
                var expressions = new ExpressionInfoCollection()
                    .AddRange(
                        chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Grouping.GroupExpressions).
                        Concat(chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Grouping.GroupExpressions)));

                var sortings = chart.SeriesGroupings.SelectMany(s => s.DynamicSeries.Sorting).
                    Concat(chart.CategoryGroupings.SelectMany(s => s.DynamicCategories.Sorting));

                return new Collection<DetailEncoding>
                {
                    new DetailEncoding
                    {
                        Field = new SimpleField
                        {
                            Value = expressions
                        },
                        Group = dvChartType.DetailGroupType,
                        SortingField = sortings.Any()
                            ? sortings.First().SortExpression
                            : ExpressionInfo.EmptyString,
                        Sort = sortings.Any()
                            ? ChartTypeMapper.SortTypeMap[sortings.First().Direction]
                            : dvChartType.DefaultSortType,

                        SortingAggregate = AggregateType.None
                    }
                };
            }

            var result = new Collection<DetailEncoding>();

            // Every expression of a series grouping shares that grouping's first sort. A grouping
            // with no sort gets an empty sort field and the default SortType.
            chart.SeriesGroupings.ForEach(seriesGrouping =>
            {
                var sorting = seriesGrouping.DynamicSeries.Sorting.FirstOrDefault();

                seriesGrouping.DynamicSeries.Grouping.GroupExpressions.ForEach(groupExpression =>
                {
                    result.Add(new DetailEncoding
                    {
                        Field = new SimpleField
                        {
                            Value = new ExpressionInfoCollection().AddRange(new[] { groupExpression }),
                        },
                        Group = dvChartType.DetailGroupType,
                        SortingField = sorting?.SortExpression ?? ExpressionInfo.EmptyString,
                        Sort = sorting == null ? default(PDV.SortType) : ChartTypeMapper.SortTypeMap[sorting.Direction],
                    });
                });
            });

            return result;
        }

        /// <summary>
        /// Reads value i of the first data point only. It returns an empty expression when there
        /// are no data points or fewer than i+1 values. For example, with three values, i=3 returns
        /// empty.
        /// </summary>
        private ExpressionInfo GetDataValue(ChartSeries field, int i)
        {
            if (field.DataPoints.Count == 0 || field.DataPoints[0].DataValues.Count <= i)
                return string.Empty;

            return field.DataPoints[0].DataValues[i].Value;
        }

        /// <summary>
        /// Sets fixed defaults: clipping, gaps for nulls, a full 360-degree sweep and a start angle
        /// of 0. Exploded charts get a 0.2 offset, doughnuts a 0.5 inner radius, pie and doughnut
        /// charts are radial, and bar and Gantt charts swap axes. Bar lines are on when the series
        /// line border style is neither "Inherit" nor "None". Everything after the data point check
        /// comes from the first data point only.
        /// </summary>
        private PDV.PlotConfig CreatePlotConfig(Chart chart, ChartSeries field)
        {
            bool isSpiderChart = ChartTypeExtensions2.IsChartSubtypeValid(chart);

            var fieldType = isSpiderChart ? field.Type : chart.Type;
            var fieldSubtype = isSpiderChart ? field.Subtype : ChartSubtype.Plain;

            var plotConfig = new PlotConfig
            {
                ClippingMode = ClippingMode.Clip,
                Offset = chart.Subtype == ChartSubtype.Exploded ? 0.2 : 0,
                InnerRadius = chart.Type == ChartType.Doughnut ? 0.5 : 0,
                Radial = ChartTypeExtensions2.IsPieOrDoughnut(chart),
                ShowNulls = ShowNulls.Gaps,
                StartAngle = 0,
                SwapAxes = ChartTypeExtensions2.IsBarOrGantt(chart),
                Sweep = 360,
                BarLines = chart.PlotArea.SeriesLineStyle.BorderStyle.Default != "Inherit" 
                    && chart.PlotArea.SeriesLineStyle.BorderStyle.Default != "None"
            };

            if (field.DataPoints.Count > 0)
            {
                plotConfig.Action = field.DataPoints[0].Action;
                plotConfig.Style = field.DataPoints[0].Style;

                // A fresh Style's border is the baseline for "still default". Line and stock
                // series whose border style matches it get an explicit Solid border style.
                var defaultBorder = new Style().Border;

                if (fieldType == ChartType.Line || fieldType == ChartType.Stock)
                {
                    if (plotConfig.Style.Border.Style == defaultBorder.Style)
                        plotConfig.Style.BorderStyle.Default = "Solid";
                }

                // The marker type picks the symbol shape. Symbols are switched on for any marker
                // type other than None.
                plotConfig.SymbolShape = ChartTypeMapper.SymbolShapeMap[field.DataPoints[0].Marker.Type];

                if (field.DataPoints[0].Marker.Type != MarkerType.None)
                    plotConfig.Symbols = true;

                // Curved lines need both a Line type and a Smooth or SmoothLine subtype. Every
                // other combination draws a polyline.
                bool isSmooth = (fieldSubtype == ChartSubtype.Smooth
                        || fieldSubtype == ChartSubtype.SmoothLine)
                        && fieldType == ChartType.Line;

                plotConfig.LineAspect = isSmooth ? PDV.LineAspect.Curve : PDV.LineAspect.Polyline;

                // Any non-empty tooltip is replaced by a template that shows the value field. The
                // original tooltip expression is not carried into the template.
                if (field.DataPoints[0].ToolTip != ExpressionInfo.EmptyString)
                {
                    plotConfig.Tooltip = new TooltipConfig()
                    {
                        Template = "{valueField.value}"
                    };
                }

                // A hidden label still gets a TextConfig, but with an empty template. The
                // connecting line is a 1pt black border that is Solid only for pie and doughnut
                // series and None for all others.
                if (field.DataPoints[0].DataLabel != null)
                {
                    plotConfig.Text = new TextConfig()
                    {
                        Style = field.DataPoints[0].DataLabel.Style,
                        Template = field.DataPoints[0].DataLabel.Visible ? "{valueField.value}" : "",
                        TextPosition = ChartTypeMapper.TextPositionMap[field.DataPoints[0].DataLabel.Position],
                        ConnectingLine = new Style
                        {
                            Border = new Border
                            {
                                Color = ExpressionInfo.Parse("Black"),
                                Width = ExpressionInfo.Parse("1pt"),
                                Style = (fieldType == ChartType.Pie
                                    || fieldType == ChartType.Doughnut)
                                    ? ExpressionInfo.Parse("Solid")
                                    : ExpressionInfo.Parse("None")
                            }
                        }
                    };
                }
            }

            return plotConfig;
        }

        /// <summary>
        /// The first axis is the category axis, and every plot is listed on it. After it comes one
        /// value axis per classic value axis, each listing the plots whose series named that axis.
        /// For example, the pairs [(Plot0,"Primary"),(Plot1,"Secondary")] give a category axis with
        /// both plots, a Primary axis with Plot0 and a Secondary axis with Plot1. A series naming
        /// an axis that does not exist is listed only on the category axis.
        /// </summary>
        private PDV.PlotArea CreatePlotArea(Chart chart, List<Tuple<string, string>> plotMapping)
        {
            var plotArea = new PDV.PlotArea();
            plotArea.SetDefault();

            var firstAxis = CreateChartAxis(chart, chart.CategoryAxis.Axis, isAxisX: true);
            firstAxis.Plots.AddRange(plotMapping.Select(x => x.Item1));

            plotArea.Axes.Add(firstAxis);

            // Value axes keep their classic order, so Axes[1] corresponds to ChartValueAxes[0].
            for (int i = 0; i < chart.ChartValueAxes.Count(); ++i)
            {
                var plotsMappedOnAxis = plotMapping
                    .FindAll(r => r.Item2 == chart.ChartValueAxes[i].Axis.Name)
                    .Select(s => s.Item1);

                var secondaryAxis = CreateChartAxis(chart, chart.ChartValueAxes[i].Axis, isAxisX: false);
                secondaryAxis.Plots.AddRange(plotsMappedOnAxis);

                plotArea.Axes.Add(secondaryAxis);
            }

            plotArea.Style = chart.PlotArea.Style;

            plotArea.Style.BackgroundColor = ExpressionInfo.Parse("Inherit");

            return plotArea;
        }

        /// <summary>
        /// Maps one classic axis to a new axis. Formats equal to inherit are removed, and a value
        /// axis on a proportional chart with no format gets the "p0" format. The label angle comes
        /// from the style's Angle when it parses as an integer, otherwise from the text orientation
        /// map. Tick sizes come from the grid line border widths, with inherit values removed.
        /// </summary>
        private MDV.Axis CreateChartAxis(Chart chart, PageReportModel.Axis axis, bool isAxisX)
        {
            var cutInheritedFunction = CutInherited(axis.Style.Format);

            int newAngle;

            // Circular and funnel charts get no axis position. The category axis sits Far when the
            // first value axis is reversed. A value axis takes its position from the category
            // axis's Reverse flag and from its own Location.
            MDV.Axis dvAxis = new MDV.Axis
            {
                Type = isAxisX ? 
                    PDV.AxisType.Category : PDV.AxisType.Value,
                AxisLine = axis.Visible,
                Format = ChartTypeExtensions2.IsProportional(chart) && !isAxisX && cutInheritedFunction.IsEmptyString ? 
                    GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse("p0") : cutInheritedFunction,
                LabelStyle = new Style(),
                Labels = axis.Visible,
                LabelAngle = int.TryParse((string)axis.Style.Angle, out newAngle) ?
                    newAngle : ChartTypeMapper.LabelAngleMap[axis.LabelsTextOrientation],
                MajorGrid = axis.MajorGridLines.ShowGridLines,
                MajorGridStyle = axis.MajorGridLines.Style,
                MajorTickSize = CutInherited(axis.MajorGridLines.Style.Border.Width),
                MajorTickStyle = axis.MajorGridLines.Style,
                MajorUnit = axis.MajorInterval,
                Max = axis.Max,
                MinorGrid = axis.MinorGridLines.ShowGridLines,
                MinorGridStyle = axis.MinorGridLines.Style,
                MinorTickSize = CutInherited(axis.MinorGridLines.Style.Border.Width),
                MinorTickStyle = axis.MinorGridLines.Style,
                MinorUnit = axis.MinorInterval,
                Min = axis.Min,
                Origin = axis.CrossAt,
                Reversed = axis.Reverse,
                Position = ChartTypeExtensions2.IsCircularOrFunnel(chart) ? PDV.AxisPosition.None 
                    : isAxisX ? GetXAxisPosition(chart.ChartValueAxes[0].Axis.Reverse) 
                    : GetYAxisPosition(chart.CategoryAxis.Axis.Reverse, axis.Location),
                Style = axis.Style,
                Title = axis.Title.Caption,
                TitleStyle = axis.Title.Style,
            };

            dvAxis.LineStyle.Border = axis.Style.Border;

            PDV.TickMark tickMark;

            // Tick marks are converted by enum member name. A name with no matching TickMark
            // member leaves the axis default.
            if (Enum.TryParse(axis.MajorTickMarks.ToString(), out tickMark))
                dvAxis.MajorTicks = tickMark;

            if (Enum.TryParse(axis.MinorTickMarks.ToString(), out tickMark))
                dvAxis.MinorTicks = tickMark;

            // Precedence is logarithmic first, then ordinal for a scalar category axis, then
            // percentage for the value axis of a proportional chart. Any other axis keeps the
            // default scale.
            if (axis.LogScale)
            {
                dvAxis.Scale = MDV.ValueScaleType.Logarithmic;
            }
            else if (axis.Scalar && isAxisX)
            {
                dvAxis.Scale = MDV.ValueScaleType.Ordinal;
            }
            else
            {
                if (!isAxisX && ChartTypeExtensions2.IsProportional(chart))
                    dvAxis.Scale = MDV.ValueScaleType.Percentage;
            }

            // Both the axis text and the tick labels get the classic axis font settings.
            CopyTextStyle(dvAxis.TextStyle, axis.Style);
            CopyTextStyle(dvAxis.LabelStyle, axis.Style);

            return dvAxis;
        }

        /// <summary>
        /// Near by default. A reversed first value axis moves the category axis to the Far side.
        /// </summary>
        private PDV.AxisPosition GetXAxisPosition(bool isFirstYAxisfromClassicReversed)
        {
            if (isFirstYAxisfromClassicReversed)
            {
                return PDV.AxisPosition.Far;
            }
            else
            {
                return PDV.AxisPosition.Near; 
            }
        }

        /// <summary>
        /// Location Min gives Near and anything else gives Far. A reversed category axis swaps both
        /// results, so Min with a reversed X axis gives Far.
        /// </summary>
        private PDV.AxisPosition GetYAxisPosition(bool XReversed, PageReportModel.Axis.AxisLocation YLocation)
        {
            if (!XReversed)
            {
                if (YLocation == PageReportModel.Axis.AxisLocation.Min)
                {
                    return PDV.AxisPosition.Near;
                }
                else
                {
                    return PDV.AxisPosition.Far;
                }
            }
            else
            {
                if (YLocation == PageReportModel.Axis.AxisLocation.Min)
                {
                    return PDV.AxisPosition.Far;
                }
                else
                {
                    return PDV.AxisPosition.Near;
                }
            }
        }

        /// <summary>
        /// Orientation and position are resolved once and shared by every legend. The legend kinds
        /// come from supportedPlotTypes, matched against the plot types actually present. The
        /// result is a list, so its text styles can be set after creation.
        /// </summary>
        private IEnumerable<MDV.LegendOption> CreatePlotLegends(Collection<MDV.Plot> plots, PageReportModel.Legend classicLegend)
        {
            var orientation = ChartTypeMapper.LegendOrientationMap[classicLegend.Layout];
            var position = ChartTypeMapper.LegendPositionMap[classicLegend.Position];

            var legends = supportedPlotTypes.Where(x =>
                x.Value.Intersect(plots.Select(y => y.PlotChartType).ToList()).Any()).Select(z =>
                    new MDV.LegendOption
                    {
                        Type = z.Key,
                        Style = classicLegend.Style,
                        Orientation = orientation,
                        Position = position,
                        Hidden = !classicLegend.Visible
                    }).ToList();

            foreach (var legend in legends)
            {
                CopyTextStyle(legend.TextStyle, classicLegend.Style);
                CopyTextStyle(legend.TitleStyle, classicLegend.Style);
            }

            return legends;
        }

        /// <summary>
        /// Builds a tablix from a matrix. The default column members, row members, body rows and
        /// body columns are cleared first. The corner is sized by the grouping counts. The column
        /// hierarchy and then the row hierarchy are built, and each returns its leaf members and
        /// its static members. The body is then filled to match those leaves, and the overall size
        /// is computed from the result.
        /// </summary>
        private ReportItem TransformMatrix(Matrix matrix)
        {
            if (matrix == null)
                throw new ArgumentNullException(nameof(matrix));

            var tablix = new Tablix();

            CopyDataRegionProperties(tablix, matrix);

            tablix.GroupsBeforeRowHeaders = matrix.GroupsBeforeRowHeaders;
            tablix.LayoutDirection = matrix.LayoutDirection;
            // Both header kinds always repeat, whatever the matrix settings are.
            tablix.RepeatColumnHeaders = true;
            tablix.RepeatRowHeaders = true;
            tablix.TablixCorner = null;

            var columnHierarchy = tablix.TablixColumnHierarchy;
            columnHierarchy.TablixMembers.Clear();

            var rowHierarchy = tablix.TablixRowHierarchy;
            rowHierarchy.TablixMembers.Clear();

            var tablixBody = tablix.TablixBody;
            tablixBody.TablixColumns.Clear();
            tablixBody.TablixRows.Clear();

            int rowGroupingsCount = matrix.RowGroupings.Count;
            int columnGroupingsCount = matrix.ColumnGroupings.Count;
            // Column groupings become corner rows and row groupings become corner cells. For
            // example, 2 column groupings and 3 row groupings give a corner of 2 rows by 3 cells.
            tablix.TablixCorner = MakeTablixCorner(matrix.Corner, columnGroupingsCount, rowGroupingsCount);

            IList<TablixMember> columnHierarchyStatics = null;
            IList<TablixMember> columnHierarchyLeaves = ProcessColumnGroupings(matrix.ColumnGroupings, columnHierarchy, ref columnHierarchyStatics);

            IList<TablixMember> rowHierarchyStatics = null;
            IList<TablixMember> rowHierarchyLeaves = ProcessRowGroupings(matrix.RowGroupings, rowHierarchy, ref rowHierarchyStatics);

            ProcessMatrixRowsColumns(matrix.MatrixRows, matrix.MatrixColumns, tablixBody,
                rowHierarchyStatics, rowHierarchyLeaves, columnHierarchyStatics, columnHierarchyLeaves);

            AdjustSizes(tablix);

            return tablix;
        }

        /// <summary>
        /// Returns null when there is no corner or when either axis has no groupings. Only cell
        /// (0,0) holds content, spanning every corner row and column; the other cells have null
        /// contents. Only the first report item of the matrix corner is converted and used.
        /// </summary>
        private TablixCorner MakeTablixCorner(Corner matrixCorner, int cornerRowSpan, int cornerColSpan)
        {
            if (matrixCorner == null || cornerColSpan <= 0 || cornerRowSpan <= 0)
                return null;

            var corner = new TablixCorner();

            corner.TablixCornerRows.Clear();

            foreach (var rowIndex in Enumerable.Range(0, cornerRowSpan))
            {
                var row = new TablixCornerRow();

                row.TablixCornerCell.Clear();

                foreach (var cellIndex in Enumerable.Range(0, cornerColSpan))
                {
                    var item = rowIndex == 0 && cellIndex == 0 ? 
                        new TablixCornerCell
                        {
                            CellContents = new CellContents
                            {
                                ColSpan = cornerColSpan,
                                RowSpan = cornerRowSpan,
                                ReportItem = Transform(matrixCorner.ReportItems[0])
                            }
                        
                        } : new TablixCornerCell
                        {
                            CellContents = null
                        };

                    row.TablixCornerCell.Add(item);
                }

                corner.TablixCornerRows.Add(row);
            }

            return corner;
        }

        /// <summary>
        /// Gathers, level by level, each column grouping's dynamic part, static part and height.
        /// Each level's height becomes the header size of that level's members.
        /// </summary>
        private IList<TablixMember> ProcessColumnGroupings(IEnumerable<ColumnGrouping> columnGroupings,
            TablixHierarchy columnHierarchy, ref IList<TablixMember> columnHierarchyStatics)
        {
            var dynamicsList = new List<DynamicColumnsRows>();
            var staticsList = new List<IEnumerable<StaticRowColumn>>();
            var levelSizes = new List<Length>();

            columnGroupings.ForEach(cg =>
            {
                dynamicsList.Add(cg.DynamicColumns);
                staticsList.Add(cg.StaticColumns);

                levelSizes.Add(cg.Height);
            });

            return ProcessColumnRowGroupings(dynamicsList, staticsList, levelSizes,
                columnHierarchy, ref columnHierarchyStatics, isColumnHierarchy: true);
        }

        /// <summary>
        /// Same as the column version, but each row level is sized by the grouping's width, since
        /// row headers lay out horizontally.
        /// </summary>
        private IList<TablixMember> ProcessRowGroupings(IEnumerable<RowGrouping> rowGroupings,
            TablixHierarchy rowHierarchy, ref IList<TablixMember> rowHierarchyStatics)
        {
            var dynamicsList = new List<DynamicColumnsRows>();
            var staticsList = new List<IEnumerable<StaticRowColumn>>();
            var levelSizes = new List<Length>();

            rowGroupings.ForEach(rg =>
            {
                dynamicsList.Add(rg.DynamicRows);
                staticsList.Add(rg.StaticRows);

                levelSizes.Add(rg.Width);
            });

            return ProcessColumnRowGroupings(dynamicsList, staticsList, levelSizes,
                rowHierarchy, ref rowHierarchyStatics, isColumnHierarchy: false);
        }

        /// <summary>
        /// Builds a member tree one level at a time. previousLevelMembers starts as the same list
        /// object as rootLevelMembers, so members added at level 0 become the root. Each level must
        /// have dynamic members, which are used first, or static members; otherwise it throws.
        /// Returns the members of the last level, which are the leaves. hierarchyStatics receives
        /// the members of the last static level, or an empty list.
        /// </summary>
        private IList<TablixMember> ProcessColumnRowGroupings(IList<DynamicColumnsRows> dynamicColumnsRowsList,
            IList<IEnumerable<StaticRowColumn>> staticRowsColumnsList, IList<Length> levelSizes,
            TablixHierarchy hierarchy, ref IList<TablixMember> hierarchyStatics, bool isColumnHierarchy)
        {
            IEnumerable<TablixMember> staticLevelMembers = null;
            var rootLevelMembers = new List<TablixMember>();
            var previousLevelMembers = rootLevelMembers;

            Enumerable.Range(0, levelSizes.Count()).ForEach(index =>
            {
                var currentLevelMembers = new List<TablixMember>();

                int previousLevelCount = previousLevelMembers.Count();

                // A level counts as dynamic or static only when it has at least one report item.
                // When a level has both, only the dynamic part is used.
                bool hasDynamics = dynamicColumnsRowsList[index] != null && dynamicColumnsRowsList[index].ReportItems.Any();
                bool hasStatics = staticRowsColumnsList[index] != null && staticRowsColumnsList[index].Any();

                if (hasDynamics)
                {
                    var dynamicsRowsColumns = dynamicColumnsRowsList[index];

                    // The header shows the converted first report item, and the grouping gets page
                    // breaks via Patch. Visibility and sorting come from the matrix group.
                    var tablixMember = new TablixMember
                    {
                        TablixHeader = new TablixHeader
                        {
                            Size = levelSizes[index],
                            CellContents = new CellContents
                            {
                                ReportItem = Transform(dynamicsRowsColumns.ReportItems[0])
                            }
                        },
                        Grouping = Patch(dynamicsRowsColumns.Grouping),
                        Visibility = dynamicsRowsColumns.Visibility
                    };

                    tablixMember.Sorting.Clear();
                    tablixMember.Sorting.AddRange(dynamicsRowsColumns.Sorting);

                    var subtotal = dynamicsRowsColumns.Subtotal;

                    bool hasSubtotal = subtotal != null && subtotal.ReportItems.Count > 0;

                    SubtotalPosition? subtotalPosition = null;
                    if (hasSubtotal)
                        subtotalPosition = subtotal.Position;

                    // The subtotal member has no grouping and the same header size as the group.
                    // GetMembersToAdd places it before or after the group member according to its
                    // position.
                    TablixMember subtotalMember = !hasSubtotal ? null : new TablixMember
                    {
                        TablixHeader = new TablixHeader
                        {
                            Size = levelSizes[index],
                            CellContents = new CellContents
                            {
                                ReportItem = Transform(subtotal.ReportItems[0])
                            }
                        },
                        Grouping = null,
                        DataElementName = subtotal.DataElementName,
                        DataElementOutput = subtotal.DataElementOutput
                    };

                    // At the first level, the group and optional subtotal are added straight to
                    // the root list, through the shared list object, and also become this level's
                    // members.
                    if (previousLevelCount == 0)
                    {
                        var membersToAdd = GetMembersToAdd(hasSubtotal, subtotalPosition ?? default(SubtotalPosition),
                            tablixMember, subtotalMember);

                        previousLevelMembers.AddRange(membersToAdd);
                        currentLevelMembers.AddRange(membersToAdd);
                    }
                    else
                    {
                        // New members go under previous-level members that have a grouping. For
                        // example, with level 0 [G, S] where S is a subtotal, level 1 attaches
                        // only under G.
                        var copyMemberIndices = previousLevelMembers.FindAll(m => m.Grouping != null).
                            Select(m => previousLevelMembers.IndexOf(m)).ToArray();

                        if (copyMemberIndices.Count() <= 0)
                        {
                            // When no previous member has a grouping, the fallback targets members
                            // whose parent has a grouping or whose parent is not a TablixMember.
                            copyMemberIndices = previousLevelMembers.FindAll(m => m.Parent is TablixMember ?
                                (m.Parent as TablixMember).Grouping != null : true).
                                    Select(m => previousLevelMembers.IndexOf(m)).ToArray();
                        }

                        // Sorting makes copyMemberIndices[0] the first target in member order.
                        // That target receives the original member objects, and every later target
                        // receives copies.
                        Array.Sort(copyMemberIndices);

                        Enumerable.Range(0, previousLevelCount).ForEach(i =>
                        {
                            if (Enumerable.Contains(copyMemberIndices, i))
                            {
                                TablixMember currentTablixMember;

                                if (i == copyMemberIndices[0])
                                    currentTablixMember = tablixMember;
                                else
                                {
                                    currentTablixMember = this.Copy(tablixMember);
                                }

                                var currentSubtotalMember = GetSubtotalMember(hasSubtotal, i == copyMemberIndices[0], subtotalMember);

                                var membersToAdd = GetMembersToAdd(hasSubtotal, subtotalPosition ?? default(SubtotalPosition),
                                    currentTablixMember, currentSubtotalMember);

                                this.AddChildren(previousLevelMembers[i], membersToAdd);

                                currentLevelMembers.AddRange(membersToAdd);
                            }
                            else
                            {
                                // A member that gets no children extends into this level. Its
                                // header grows by this level's size and it stays a leaf. For
                                // example, a 0.25in subtotal header becomes 0.5in after one more
                                // 0.25in level.
                                previousLevelMembers[i].TablixHeader.Size = Length.Add(previousLevelMembers[i].TablixHeader.Size, levelSizes[index]);

                                currentLevelMembers.Add(previousLevelMembers[i]);
                            }
                        });
                    }
                }
                else if (hasStatics)
                {
                    var staticRowColumns = staticRowsColumnsList[index];

                    var staticMembers = new List<TablixMember>();

                    staticRowColumns.ForEach(s =>
                    {
                        staticMembers.Add(new TablixMember
                        {
                            TablixHeader = new TablixHeader
                            {
                                Size = levelSizes[index],
                                CellContents = new CellContents
                                {
                                    ReportItem = this.Transform(s.ReportItems[0])
                                }
                            },
                            Grouping = null
                        });
                    });

                    if (previousLevelCount == 0)
                    {
                        previousLevelMembers.AddRange(staticMembers);
                        currentLevelMembers.AddRange(staticMembers);
                    }
                    else
                    {
                        // Static members must hang under exactly one grouped previous member; zero
                        // or several throw.
                        var indices = previousLevelMembers.FindAll(m => m.Grouping != null).
                            Select(m => previousLevelMembers.IndexOf(m)).ToArray();

                        if (indices.Count() != 1)
                            throw new Exception("Invalid Matrix structure.");

                        // Every previous member receives the static set, including non-grouped
                        // ones such as subtotals. The grouped one gets the originals and all
                        // others get copies.
                        for (int i = 0; i < previousLevelCount; ++i)
                        {
                            var members = Enumerable.Select(staticMembers, m => i == indices[0] ? m : this.Copy(m)).ToArray();

                            this.AddChildren(previousLevelMembers[i], members);

                            currentLevelMembers.AddRange(members);
                        }
                    }

                    // Remembers this level so the body builder knows which members split cells
                    // into static positions.
                    staticLevelMembers = currentLevelMembers;
                }
                else
                {
                    // The message names the hierarchy, for example "ColumnGrouping must have
                    // either DynamicColumns or StaticColumns."
                    throw new Exception(string.Format("{0}Grouping must have either Dynamic{0}s or Static{0}s.",
                             isColumnHierarchy ? "Column" : "Row"));
                }

                previousLevelMembers = currentLevelMembers;
            });

            // The built root replaces whatever the hierarchy held before.
            hierarchy.TablixMembers.Clear();

            hierarchy.TablixMembers.AddRange(rootLevelMembers);

            hierarchyStatics = new List<TablixMember>(staticLevelMembers ?? Enumerable.Empty<TablixMember>());

            return previousLevelMembers;
        }

        private void AddChildren(TablixMember member, IEnumerable<TablixMember> children)
        {
            if (member == null)
                throw new ArgumentNullException(nameof(member));

            if (children == null)
                throw new ArgumentNullException(nameof(children));

            member.TablixMembers.AddRange(children);
        }

        /// <summary>
        /// Returns null without a subtotal. With one, the first target gets the original subtotal
        /// member and each later target gets a copy.
        /// </summary>
        private TablixMember GetSubtotalMember(bool hasSubtotal, bool isOriginal, TablixMember original)
        {
            if (!hasSubtotal)
                return null;

            if (!isOriginal)
                return Copy(original);
            else
                return original;
        }

        /// <summary>
        /// With no subtotal, only the member is returned. The default SubtotalPosition puts the
        /// subtotal after the group member, and any other value puts it first.
        /// </summary>
        private IEnumerable<TablixMember> GetMembersToAdd(bool hasSubtotal,
            SubtotalPosition position, TablixMember tablixMember, TablixMember subtotalMember)
        {
            if (!hasSubtotal)
                return new[] { tablixMember };

            return position != default(SubtotalPosition) ? new[] { subtotalMember, tablixMember } : 
                new[] { tablixMember, subtotalMember };
        }

        /// <summary>
        /// Fills the tablix body from the matrix rows and columns. It first checks that rows,
        /// columns and both leaf lists exist and are not empty. Each matrix cell becomes a
        /// one-by-one tablix cell holding its converted first report item. The column scheme then
        /// repeats cells within each row and repeats columns, and the row scheme repeats whole
        /// rows. The first use of a source element reuses it, and every other use is a copy.
        /// </summary>
        private void ProcessMatrixRowsColumns(IEnumerable<MatrixRow> matrixRows, IEnumerable<MatrixColumn> matrixColumns,
            TablixBody body,
            IList<TablixMember> rowHierarchyStatics, IList<TablixMember> rowHierarchyLeaves,
            IList<TablixMember> columnHierarchyStatics, IList<TablixMember> columnHierarchyLeaves)
        {
            if (matrixRows == null || !matrixRows.Any())
                throw new Exception("Matrix has no rows.");
            if (matrixColumns == null || !matrixColumns.Any())
                throw new Exception("Matrix has no columns.");
            if (rowHierarchyStatics == null)
                throw new ArgumentNullException(nameof(rowHierarchyStatics));
            if (rowHierarchyLeaves == null || !rowHierarchyLeaves.Any())
                throw new ArgumentException(nameof(rowHierarchyLeaves));
            if (columnHierarchyStatics == null)
                throw new ArgumentNullException(nameof(columnHierarchyStatics));
            if (columnHierarchyLeaves == null || !columnHierarchyLeaves.Any())
                throw new ArgumentException(nameof(columnHierarchyLeaves));

            var initialRows = new List<TablixRow>();

            matrixRows.ForEach(row =>
            {
                var currentRow = new TablixRow
                {
                    Height = row.Height
                };

                currentRow.TablixCells.Clear();
                currentRow.TablixCells.AddRange(Enumerable.Select(row.MatrixCells, cell =>
                    new TablixCell
                    {
                        CellContents = new CellContents
                        {
                            ColSpan = 1,
                            RowSpan = 1,
                            ReportItem = this.Transform(cell.ReportItems[0])
                        }
                    }).ToArray());

                initialRows.Add(currentRow);
            });

            var initialColumns = matrixColumns.Select(column => new TablixColumn { Width = column.Width }).ToList();

            var resultRows = new List<TablixRow>();
            var resultColumns = new List<TablixColumn>();

            // The scheme is built from the first row's cell count and applied to every row. Each
            // entry's Key indexes into a row's cells.
            var cellsScheme = BuildRowsCellsScheme(columnHierarchyStatics, columnHierarchyLeaves,
                initialRows[0].TablixCells.Count);

            initialRows.ForEach(row =>
            {
                var currentRow = new TablixRow
                {
                    Height = row.Height
                };

                currentRow.TablixCells.Clear();
                currentRow.TablixCells.AddRange(Enumerable.Select(cellsScheme,
                    desc => new { Desc = desc, InitialCell = row.TablixCells[desc.Key] }).
                    Select(b =>
                    {
                        // A true Value reuses the source cell. A false Value makes a renamed copy,
                        // so no cell object appears twice.
                        if (b.Desc.Value)
                            return b.InitialCell;

                        return this.Copy(b.InitialCell);
                    }).ToArray());

                resultRows.Add(currentRow);
            });

            // Columns follow the same scheme as the cells, so the column count always matches the
            // cells per row.
            cellsScheme.ForEach(desc => resultColumns.Add(desc.Value ?
                initialColumns[desc.Key] : this.Copy(initialColumns[desc.Key])));

            initialRows = resultRows;
            resultRows = new List<TablixRow>();

            // Rows are repeated by the row hierarchy's scheme. Each entry's Key picks a row
            // already expanded by columns.
            BuildRowsCellsScheme(rowHierarchyStatics, rowHierarchyLeaves, initialRows.Count).
                ForEach(desc => resultRows.Add(desc.Value ?
                    initialRows[desc.Key] : this.Copy(initialRows[desc.Key])));

            body.TablixRows.Clear();

            body.TablixRows.AddRange(resultRows);

            body.TablixColumns.Clear();

            body.TablixColumns.AddRange(resultColumns);
        }

        /// <summary>
        /// Returns one entry per output cell or row, in leaf order. Each entry holds a source index
        /// and whether the original is reused. The statics parameter tells which leaves map to
        /// which source. Any shape it cannot map throws "Invalid Matrix structure."
        /// </summary>
        private IEnumerable<KeyValuePair<int, bool>> BuildRowsCellsScheme(
            IList<TablixMember> hierarchyStatics, IList<TablixMember> hierarchyLeaves, int initialRowsCellsCount)
        {
            var rowsCellsScheme = new List<KeyValuePair<int, bool>>();

            // With no static level there must be exactly one source cell and exactly one dynamic
            // leaf. Every leaf maps to source 0, and only the dynamic leaf reuses the original.
            // For example, leaves [G, S] give [(0,true),(0,false)].
            if (hierarchyStatics.Count() == 0)
            {
                if (initialRowsCellsCount != 1)
                    throw new Exception("Invalid Matrix structure.");

                var dynamicLeaves = hierarchyLeaves.Where(m => m.Grouping != null).ToArray();

                if (dynamicLeaves.Length != 1)
                    throw new Exception("Invalid Matrix structure.");

                var dynamicLeafIndex = hierarchyLeaves.IndexOf(dynamicLeaves[0]);

                Enumerable.Range(0, hierarchyLeaves.Count()).ForEach(i => rowsCellsScheme.Add(new KeyValuePair<int, bool>(0, i == dynamicLeafIndex)));
            }
            else
            {
                // Static members are grouped by parent, assuming each member's Parent is the
                // member it was added under. Take level 0 as group G plus subtotal S, and level 1
                // as statics A and B: G holds A and B, and S holds copies A' and B'. This gives
                // the scheme [(0,t),(1,t),(0,f),(1,f)], which is four columns in which the last
                // two are copies.
                var staticsByParent = hierarchyStatics.GroupBy(m => m.Parent).ToArray();

                var initialRowCellsIndices =  Enumerable.Range(0, initialRowsCellsCount);

                staticsByParent.ForEach(groupByParent =>
                {
                    var parentMember = groupByParent.Key as TablixMember;

                    // Under a grouped parent, or at the root, each static is the ancestor that
                    // assigns leaves to it. The position of a static's bucket is the source cell
                    // index.
                    if (parentMember == null || parentMember.Grouping != null)
                    {
                        var staticMembersInGroup = groupByParent.ToArray();

                        var leavesByStatics = hierarchyLeaves.
                            GroupBy(m => this.GetAncestor(m, staticMembersInGroup)).
                            Where(groupByStatic => groupByStatic.Key != null).ToList();

                        // Every static must cover the same number of leaves, or the columns could
                        // not line up.
                        if (!leavesByStatics.All(x => x.Count() == leavesByStatics[0].Count()))
                        {
                            throw new Exception("Invalid Matrix structure.");
                        }

                        Enumerable.Range(0, leavesByStatics.Count()).ForEach(leafGroupIndex =>
                        {
                            var leafGroup = leavesByStatics[leafGroupIndex];

                            var leaves = leafGroup.ToList();

                            var dynamics = leaves.FindAll(l => l.Grouping != null);

                            var count = dynamics.Count();

                            // A bucket with no dynamic leaf is valid only when its one leaf is the
                            // static itself, which then maps straight to its source.
                            if (count == 0)
                            {
                                if (leaves.Count == 1 && leaves[0] == leafGroup.Key)
                                {
                                    rowsCellsScheme.Add(new KeyValuePair<int, bool>(leafGroupIndex, true));
                                }
                                else
                                    throw new Exception("Invalid Matrix structure.");

                                return;
                            }
                            else if (count == 1)
                            {
                                // With exactly one dynamic leaf, every leaf in the bucket maps to
                                // that bucket's source, and only the dynamic leaf keeps the
                                // original.
                                var dynamicLeafIndex = leaves.IndexOf(dynamics[0]);

                                Enumerable.Range(0, leaves.Count()).ForEach(leafIndex =>
                                    rowsCellsScheme.Add(new KeyValuePair<int, bool>(leafGroupIndex, leafIndex == dynamicLeafIndex)));
                            }
                            else
                                throw new Exception("Invalid Matrix structure.");
                        });
                    }
                    else
                    {
                        // Under a non-grouped parent, such as a subtotal, the statics must
                        // themselves be leaves. Each source index is then emitted once as a copy.
                        if (groupByParent.Any(m => !hierarchyLeaves.Contains(m)))
                            throw new Exception("Invalid Matrix structure.");

                        initialRowCellsIndices.ForEach(i => rowsCellsScheme.Add(new KeyValuePair<int, bool>(i, false)));
                    }
                });
            }

            return rowsCellsScheme;
        }

        /// <summary>
        /// Walks up from the member, starting with the member itself, through its TablixMember
        /// parents. It returns the first one found in the candidate set, or null when the chain
        /// ends without a match.
        /// </summary>
        private TablixMember GetAncestor(TablixMember member, IEnumerable<TablixMember> possibleAncestors)
        {
            TablixMember ancestor = member;

            while (ancestor != null)
            {
                if (possibleAncestors.Contains(ancestor))
                    return ancestor;

                ancestor = ancestor.Parent as TablixMember;
            }

            return null;
        }

        #endregion

        #region Copy Methods

        /// <summary>
        /// These overloads hand off to the shared copier, so every copy gets fresh names registered
        /// in the same name registry.
        /// </summary>
        private ReportItem Copy(ReportItem reportItem)
        {
            return reportComponentCopier.Copy(reportItem);
        }

        private TablixMember Copy(TablixMember tablixMember)
        {
            return reportComponentCopier.Copy(tablixMember);
        }

        private TablixRow Copy(TablixRow tablixRow)
        {
            return reportComponentCopier.Copy(tablixRow);
        }

        private TablixCell Copy(TablixCell tablixCell)
        {
            return reportComponentCopier.Copy(tablixCell);
        }

        /// <summary>
        /// Columns hold only a width, so a new object with the same Width is enough and no
        /// serialization or renaming is needed.
        /// </summary>
        private TablixColumn Copy(TablixColumn tablixColumn)
        {
            if (tablixColumn == null)
                throw new ArgumentNullException(nameof(tablixColumn));

            return new TablixColumn()
            {
                Width = tablixColumn.Width
            };
        }

        #endregion

        #region Class ctor and main methods

        /// <summary>
        /// Public entry point. It converts the report in place and returns the log entries for
        /// items whose type changed or whose conversion failed.
        /// </summary>
        public static TransformationInfoEntry[] Transform(Report pageReport)
        {
            if (pageReport == null)
                throw new ArgumentNullException(nameof(pageReport));

            var artt = new ReportItemsTransformer(pageReport);

            return artt.TransformReport();
        }

        /// <summary>
        /// The name registry is filled from the existing report before the copier is built. As a
        /// result, generated names avoid every name already in use, and the copier records the
        /// names it assigns in the same registry.
        /// </summary>
        private ReportItemsTransformer(Report pageReport)
        {
            if (pageReport == null)
                throw new ArgumentNullException(nameof(pageReport));

            report = pageReport;
            nameProvider = new NameProvider(pageReport);
            serializationProvider = new DesignerSerializationProvider(() => pageReport);
            reportComponentCopier = new ReportComponentCopier(nameProvider, serializationProvider);
            transformationInfo = new TransformationInfo();
        }

        private TransformationInfoEntry[] TransformReport()
        {
            ProcessReport(report);
            return GetTransformationInfo();
        }

        private void ProcessReport(Report report)
        {
            if (report == null) throw new ArgumentNullException(nameof(report));
            ProcessBody(report.Body);
        }

        /// <summary>
        /// Converts the body's top-level items, then grows the report width and the body height to
        /// the bounding box of those items. Neither size is ever reduced.
        /// </summary>
        private void ProcessBody(Body body)
        {
            if (body == null)
                throw new ArgumentNullException(nameof(body));

            this.ProcessIRdlContainer(body);

            var boundingSize = GetBoundingRectangleSizes(body.ReportItems);

            // The width being enlarged belongs to the parent report, so a body that is not inside
            // a Report throws.
            if (!(body.Parent is Report parentReport))
                throw new Exception("Body parent must be Report");

            if (parentReport.Width < boundingSize.Item1)
                parentReport.Width = boundingSize.Item1;

            if (body.Height < boundingSize.Item2)
                body.Height = boundingSize.Item2;
        }

        /// <summary>
        /// Wraps every conversion. Name and source type are captured first so they are still
        /// available when conversion fails. A change of type, such as Matrix to Tablix, is logged,
        /// while in-place conversions are not. An exception is logged with the source type as both
        /// source and result, and the original item is returned, so one failure does not stop the
        /// items around it.
        /// </summary>
        private ReportItem Transform(ReportItem reportItem)
        {
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));

            var name = reportItem.Name;
            var sourceType = reportItem.GetType();
            try
            {
                var result = TransformReportItem(reportItem);

                var resultType = result.GetType();

                // Types are compared by name and namespace rather than by reference.
                if (sourceType.Name != resultType.Name || sourceType.Namespace != resultType.Namespace)
                    LogTransformationInfo(name, sourceType.Name, resultType.Name);

                return result;
            }
            catch (Exception ex)
            {
                LogTransformationInfo(name, sourceType.Name, sourceType.Name, new[] { ex });
                return reportItem;
            }
        }

        /// <summary>
        /// Checks run in order and the first match wins. A custom item that is not a BandedList
        /// falls through to the other checks. Types that match none of them are returned unchanged.
        /// </summary>
        private ReportItem TransformReportItem(ReportItem reportItem)
        {
            if (reportItem == null)
                throw new ArgumentNullException(nameof(reportItem));

            if (reportItem is CustomReportItem customReportItem)
            {
                if (customReportItem.Type == "BandedList")
                    return TransformBandedList(customReportItem);
            }

            if (reportItem is Container container)
                return TransformContainer(container);

            if (reportItem is FixedPage fixedPage)
                return TransformFixedPage(fixedPage);

            if (reportItem is PageReportModel.List list)
                return TransformList(list);

            if (reportItem is Matrix matrix)
                return TransformMatrix(matrix);

            if (reportItem is Table table)
                return TransformTable(table);

            if (reportItem is Tablix tablix)
                return TransformTablix(tablix);

            if (reportItem is Chart chart)
                return TransformChart(chart);

            return reportItem;
        }

        /// <summary>
        /// ToArray forces every conversion before Clear runs. Select is lazy, and without it the
        /// loop would read the collection after it had been emptied. Converted items keep their
        /// original order.
        /// </summary>
        private void ProcessIRdlContainer(IRdlContainer container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            var result = container.ReportItems.Select(ri => this.Transform(ri)).ToArray();

            container.ReportItems.Clear();

            container.ReportItems.AddRange(result);
        }

        /// <summary>
        /// Returns the largest right edge and the largest bottom edge, starting from zero, so an
        /// empty list gives (0, 0). For example, items spanning 1in+2in and 0.5in+3in give a width
        /// of 3.5in.
        /// </summary>
        private Tuple<Length, Length> GetBoundingRectangleSizes(IEnumerable<ReportItem> reportItems)
        {
            Length resultWidth = Length.Zero, resultHeight = Length.Zero;

            reportItems.ForEach(ri =>
            {
                Length right = ri.Left + ri.Width;
                if (resultWidth < right) resultWidth = right;

                Length bottom = ri.Top + ri.Height;
                if (resultHeight < bottom) resultHeight = bottom;
            });

            return new Tuple<Length, Length>(resultWidth, resultHeight);
        }

        /// <summary>
        /// Grows a container only, and only along sizes that are valid, so a container with an
        /// invalid width or height keeps it.
        /// </summary>
        private void AdjustContainerSize<T>(T container) where T : ReportItem, IRdlContainer
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            var boundingSize = GetBoundingRectangleSizes(container.ReportItems);

            var myWidth = container.Width;

            if (myWidth.IsValid && container.Width < boundingSize.Item1)
                container.Width = boundingSize.Item1;

            var myHeight = container.Height;

            if (myHeight.IsValid && container.Height < boundingSize.Item2)
                container.Height = boundingSize.Item2;
        }

        /// <summary>
        /// Children are converted first so the size check sees their final bounds.
        /// </summary>
        private ReportItem TransformContainer(Container container)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            ProcessIRdlContainer(container);

            AdjustContainerSize(container);

            return container;
        }

        /// <summary>
        /// Converts the items of every row grouping and then every column grouping, including their
        /// nested groupings. The banded list is returned as the same object.
        /// </summary>
        private ReportItem TransformBandedList(CustomReportItem bList)
        {
            foreach (var grouping in bList.CustomData.DataRowGroupings.Concat(bList.CustomData.DataColumnGroupings))
            {
                TransformDataGrouping(grouping);
            }

            return bList;
        }

        /// <summary>
        /// Nested groupings are handled first, then this grouping's own items, replaced in place by
        /// index.
        /// </summary>
        private void TransformDataGrouping(DataGrouping dataGrouping)
        {
            foreach (var nested in dataGrouping.DataGroupings)
            {
                TransformDataGrouping(nested);
            }

            for (int i = 0; i < dataGrouping.ReportItems.Count; i++)
            {
                dataGrouping.ReportItems[i] = Transform(dataGrouping.ReportItems[i]);
            }
        }


        /// <summary>
        /// Each page is processed like a container, but no size adjustment is made here.
        /// </summary>
        private ReportItem TransformFixedPage(FixedPage fixedPage)
        {
            if (fixedPage == null) throw new ArgumentNullException(nameof(fixedPage));

            fixedPage.Pages.ForEach(page =>
            {
                ProcessIRdlContainer(page);
            });

            return fixedPage;
        }

        private ReportItem TransformList(PageReportModel.List list)
        {
            if (list == null)
                throw new ArgumentNullException(nameof(list));

            ProcessIRdlContainer(list);

            AdjustContainerSize(list);

            return list;
        }

        /// <summary>
        /// Copies the general item settings, including Name, so the new item keeps the source's
        /// name and place on the page.
        /// </summary>
        private void CopyReportItemProperties(ReportItem target, ReportItem source)
        {
            target.Action = source.Action;
            target.Bookmark = source.Bookmark;
            target.Custom = source.Custom;
            target.DataElementName = source.DataElementName;
            target.DataElementOutput = source.DataElementOutput;
            target.Height = source.Height;
            target.KeepTogether = source.KeepTogether;
            target.Label = source.Label;
            target.LayerName = source.LayerName;
            target.Left = source.Left;
            target.LinkToChild = source.LinkToChild;
            target.Name = source.Name;
            target.Style = source.Style;
            target.ToolTip = source.ToolTip;
            target.Top = source.Top;
            target.Visibility = source.Visibility;
            target.Width = source.Width;
            target.ZIndex = source.ZIndex;
        }

        /// <summary>
        /// Adds the item settings plus the data-region settings. Dataset parameters are appended to
        /// whatever the target already has, while filters are cleared before copying.
        /// </summary>
        private void CopyDataRegionProperties(DataRegion target, DataRegion source)
        {
            CopyReportItemProperties(target, source);

            target.DataSetName = source.DataSetName;

            target.DataSetParameters.AddRange(source.DataSetParameters);

            target.Filters.Clear();
            source.Filters.ForEach(f => target.Filters.Add(f));

            target.FixedHeight = source.FixedHeight;
            target.FixedWidth = source.FixedWidth;
            target.NewSection = source.NewSection;
            target.NoRows = source.NoRows;

            target.OverflowName = source.OverflowName;

            target.PageBreakAtEnd = source.PageBreakAtEnd;
            target.PageBreakAtStart = source.PageBreakAtStart;
        }

        /// <summary>
        /// Treats null, empty, "inherit" and "inherited" (in any letter case) as no value and
        /// returns the empty expression. For example, "Inherit" becomes empty and "2pt" is
        /// unchanged.
        /// </summary>
        private ExpressionInfo CutInherited(ExpressionInfo expr)
        {
            if (string.IsNullOrEmpty((string)expr) ||
                string.Equals((string)expr, "inherit", StringComparison.OrdinalIgnoreCase) ||
                string.Equals((string)expr, "inherited", StringComparison.OrdinalIgnoreCase))
            {
                return ExpressionInfo.EmptyString;
            }

            return expr;
        }

        /// <summary>
        /// Copies only font and text-layout properties; border, background and padding of the
        /// target are left as they are.
        /// </summary>
        private void CopyTextStyle(Style target, Style source)
        {
            target.Color = source.Color;
            target.FontFamily = source.FontFamily;
            target.FontSize = source.FontSize;
            target.FontStyle = source.FontStyle;
            target.FontWeight = source.FontWeight;
            target.TextAlign = source.TextAlign;
            target.TextDecoration = source.TextDecoration;
            target.TextIndent = source.TextIndent;
            target.TextJustify = source.TextJustify;
        }

        /// <summary>
        /// Combines the two flags into one break location: both give StartAndEnd, only start gives
        /// Start, only end gives End, and neither gives None.
        /// </summary>
        BreakLocation GetBreakLocation(bool pageBreakAtStart, bool pageBreakAtEnd)
        {
            if (pageBreakAtStart && pageBreakAtEnd)
                return BreakLocation.StartAndEnd;

            if (pageBreakAtStart && !pageBreakAtEnd)
                return BreakLocation.Start;

            if (!pageBreakAtStart && pageBreakAtEnd)
                return BreakLocation.End;

            return BreakLocation.None;
        }

        /// <summary>
        /// Modifies the grouping itself. A missing PageBreak is created from the flags. An existing
        /// PageBreak is filled only when its location is None, so an explicit location always wins.
        /// A null grouping passes through as null.
        /// </summary>
        Grouping Patch(Grouping grouping)
        {
            if (grouping == null)
                return null;

            var breakLocation = GetBreakLocation(grouping.PageBreakAtStart, grouping.PageBreakAtEnd);
            if (grouping.PageBreak == null)
            {
                grouping.PageBreak = new PageBreak
                {
                    BreakLocation = breakLocation
                };
            }
            else if (grouping.PageBreak.BreakLocation == BreakLocation.None)
                grouping.PageBreak.BreakLocation = breakLocation;

            return grouping;
        }

        /// <summary>
        /// Converts the items in the header, footer, detail rows and every group header and footer.
        /// It then sets the table width to the sum of its column widths and the height to the sum
        /// of every row height.
        /// </summary>
        private ReportItem TransformTable(Table table)
        {
            if (table == null)
                throw new ArgumentNullException(nameof(table));

            // header
            TransformTableHeaderFooter(table.Header);

            // footer
            TransformTableHeaderFooter(table.Footer);

            // details
            if (table.Details != null)
            {
                table.Details.TableRows.ForEach(row =>
                {
                    row.TableCells.ForEach(cell =>
                    {
                        var result = cell.ReportItems.Select(i => this.Transform(i)).ToArray();

                        cell.ReportItems.Clear();

                        cell.ReportItems.AddRange(result);
                    });
                });
            }

            // groups
            table.TableGroups.ForEach(tableGroup =>
            {
                TransformTableHeaderFooter(tableGroup.Header);
                TransformTableHeaderFooter(tableGroup.Footer);
            });

            // size adjustment
            table.Width = GetTableWidth(table);
            table.Height = GetTableHeight(table);

            return table;
        }

        /// <summary>
        /// Adds all column widths, starting from zero.
        /// </summary>
        static Length GetTableWidth(Table table)
        {
            Length width = Length.Zero;

            table.TableColumns.ForEach(column => width = Length.Add(width, column.Width));

            return width;
        }

        /// <summary>
        /// Header and footer rows, detail rows and every group's header and footer rows all add to
        /// the height.
        /// </summary>
        static Length GetTableHeight(Table table)
        {
            Length height = Length.Zero;

            height = Length.Add(height, GetTableHeaderFooterHeight(table.Header));
            height = Length.Add(height, GetTableHeaderFooterHeight(table.Footer));

            if (table.Details != null)
            {
                table.Details.TableRows.ForEach(row => height = Length.Add(height, row.Height));
            }

            table.TableGroups.ForEach(tableGroup =>
            {
                height = Length.Add(height, GetTableHeaderFooterHeight(tableGroup.Header));
                height = Length.Add(height, GetTableHeaderFooterHeight(tableGroup.Footer));
            });

            return height;
        }

        /// <summary>
        /// A missing header or footer adds zero height.
        /// </summary>
        static Length GetTableHeaderFooterHeight(HeaderFooter headerFooter)
        {
            Length height = Length.Zero;

            var rows = headerFooter == null ? null : headerFooter.TableRows;

            (rows ?? Enumerable.Empty<TableRow>()).ForEach(row => height = Length.Add(height, row.Height));

            return height;
        }

        /// <summary>
        /// Replaces each cell's items with their converted forms. ToArray runs all conversions
        /// before the collection is cleared.
        /// </summary>
        private void TransformTableHeaderFooter(HeaderFooter headerFooter)
        {
            if (headerFooter == null)
                return;

            headerFooter.TableRows.ForEach(row =>
            {
                row.TableCells.ForEach(cell =>
                {
                    var result = cell.ReportItems.Select(i => this.Transform(i)).ToArray();

                    cell.ReportItems.Clear();

                    cell.ReportItems.AddRange(result);
                });
            });
        }

        /// <summary>
        /// Converts the item in each corner cell, each header in both hierarchies and each body
        /// cell, skipping cells without contents. Size is recomputed afterward, because converted
        /// items can change the tablix layout.
        /// </summary>
        private ReportItem TransformTablix(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));

            var corner = tablix.TablixCorner;

            if (corner != null)
            {
                corner.TablixCornerRows.ForEach(row =>
                {
                    row.TablixCornerCell.ForEach(cell =>
                    {
                        var cc = cell.CellContents;

                        if (cc != null)
                            cc.ReportItem = this.Transform(cc.ReportItem);
                    });
                });
            }

            ProcessHierarchy(tablix.TablixColumnHierarchy);

            ProcessHierarchy(tablix.TablixRowHierarchy);

            tablix.TablixBody.TablixRows.ForEach(row =>
            {
                row.TablixCells.ForEach(cell =>
                {
                    var cc = cell.CellContents;

                    if (cc != null)
                        cc.ReportItem = this.Transform(cc.ReportItem);
                });
            });

            AdjustSizes(tablix);

            return tablix;
        }

        private void ProcessHierarchy(TablixHierarchy hierarchy)
        {
            ProcessTablixMembers(hierarchy.TablixMembers);
        }

        /// <summary>
        /// Walks the member tree depth first, converting each header item before visiting that
        /// member's children.
        /// </summary>
        private void ProcessTablixMembers(IEnumerable<TablixMember> members)
        {
            if (members == null)
                return;

            members.ForEach(m =>
            {
                if (m.TablixHeader != null)
                {
                    if (m.TablixHeader.CellContents != null)
                        m.TablixHeader.CellContents.ReportItem = this.Transform(m.TablixHeader.CellContents.ReportItem);
                }

                ProcessTablixMembers(m.TablixMembers);
            });
        }

        /// <summary>
        /// Recomputes the outer size from the tablix's own structure, ignoring the previous Width
        /// and Height.
        /// </summary>
        private static void AdjustSizes(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));

            AdjustInternalSizes(tablix);

            tablix.Width = CalculateWidth(tablix);
            tablix.Height = CalculateHeight(tablix);
        }

        private static void AdjustInternalSizes(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));
        }

        /// <summary>
        /// Width is the depth of the row headers plus every body column. For example, row levels of
        /// 1in and 0.5in with columns of 2in and 2in give 5.5in.
        /// </summary>
        internal static Length CalculateWidth(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));

            Length width = Length.Zero;

            width = Length.Add(width, SumLevelSizes(tablix.TablixRowHierarchy.TablixMembers));

            tablix.TablixBody.TablixColumns.ForEach(c => width = Length.Add(width, c.Width));

            return width;
        }

        /// <summary>
        /// Height is the depth of the column headers plus every body row height.
        /// </summary>
        internal static Length CalculateHeight(Tablix tablix)
        {
            if (tablix == null)
                throw new ArgumentNullException(nameof(tablix));

            Length height = Length.Zero;

            height = Length.Add(height, SumLevelSizes(tablix.TablixColumnHierarchy.TablixMembers));

            tablix.TablixBody.TablixRows.ForEach(r => height = Length.Add(height, r.Height));

            return height;
        }

        /// <summary>
        /// Follows only the first member at each level down to a leaf, adding up header sizes, and
        /// counts a missing header as zero. For example, 0.5in above 0.25in gives 0.75in.
        /// </summary>
        private static Length SumLevelSizes(IEnumerable<TablixMember> members)
        {
            if (members == null || !members.Any())
                return Length.Zero;

            var first = members.ElementAt(0);

            var firstSize = first.TablixHeader == null ? Length.Zero : first.TablixHeader.Size;

            return Length.Add(firstSize, SumLevelSizes(first.TablixMembers));
        }

        #endregion

        #region Utility methods

        private TransformationInfoEntry[] GetTransformationInfo()
        {
            return transformationInfo.GetEntries();
        }

        private void LogTransformationInfo(string name, string sourceType, string resultType,
            IEnumerable<Exception> errors = null)
        {
            transformationInfo.Log(name, sourceType, resultType, errors);
        }

        #endregion

        #region Nested types

        /// <summary>
        /// Keeps item names and group names in separate sets, stored in lower case, so uniqueness
        /// checks ignore letter case.
        /// </summary>
        private class NameProvider
        {
            readonly HashSet<string> reportItemNames;
            readonly HashSet<string> groupNames;

            public NameProvider(Report report)
            {
                if (report == null) throw new ArgumentNullException(nameof(report));

                reportItemNames = new HashSet<string>();
                groupNames = new HashSet<string>();

                CollectNames(report);
            }

            /// <summary>
            /// Visits every component of the report. Any string Name property goes into the
            /// item-name set, and the name of any Grouping property goes into the group-name set.
            /// </summary>
            void CollectNames(IReportComponent component)
            {
                ComponentTraversal.Traverse(component, c =>
                {
                    if (c == null)
                        return;

                    if (c.GetProperty("Name") is String name)
                        Add(reportItemNames, name);

                    if (!(c.GetProperty("Grouping") is Grouping grouping))
                        return;

                    Add(groupNames, grouping.Name);
                });
            }

            /// <summary>
            /// Uses the template, or the item's type name when no template is given, to generate a
            /// free name. The name is registered right away, so the next call cannot return it.
            /// </summary>
            public void SetName(ReportItem reportItem, string template = null)
            {
                if (reportItem == null)
                    return;

                var name = GenerateName(reportItemNames,
                    string.IsNullOrEmpty(template) ? reportItem.GetType().Name : template);

                reportItem.Name = name;

                Add(reportItemNames, name);
            }

            /// <summary>
            /// Same as for items, but group names default to the "Group" template and are checked
            /// against the group-name set.
            /// </summary>
            public void SetName(Grouping grouping, string template = null)
            {
                if (grouping == null)
                    return;

                var name = GenerateName(groupNames,
                    string.IsNullOrEmpty(template) ? "Group" : template);

                grouping.Name = name;

                Add(groupNames, name);
            }

            /// <summary>
            /// Appends 1, 2, 3 and so on until the name is free. For example, with "textbox1" and
            /// "textbox2" taken, the template "Textbox" yields "Textbox3".
            /// </summary>
            string GenerateName(ICollection<string> existingNames, string template = null)
            {
                var nameTemplate = string.IsNullOrEmpty(template) ? "Item" : template;

                int index = 0;
                string name;

                do
                {
                    name = string.Format("{0}{1}", nameTemplate, ++index);
                } while (Contains(existingNames, name));

                return name;
            }

            /// <summary>
            /// Lower-cases the name to match how names are stored. Null or empty names are looked
            /// up as they are.
            /// </summary>
            bool Contains(ICollection<string> existingNames, string name)
            {
                return existingNames.Contains(
                    string.IsNullOrEmpty(name) ? name : name.ToLower()
                );
            }

            /// <summary>
            /// Null or empty names are never registered.
            /// </summary>
            void Add(ICollection<string> existingNames, string name)
            {
                if (!string.IsNullOrEmpty(name))
                    existingNames.Add(name.ToLower());
            }
        }

        /// <summary>
        /// Makes deep copies by serializing and deserializing, then renames everything inside the
        /// copy through the shared registry. The member, row and cell overloads wrap their input in
        /// a temporary tablix so that the item serializer can handle them.
        /// </summary>
        private class ReportComponentCopier
        {
            readonly NameProvider nameProvider;
            readonly IComponentSerializationProvider serializationProvider;

            public ReportComponentCopier(NameProvider _nameProvider,
                IComponentSerializationProvider serializationProvider)
            {
                if (_nameProvider == null)
                    throw new ArgumentNullException(nameof(_nameProvider));

                if (serializationProvider == null)
                    throw new ArgumentNullException(nameof(serializationProvider));

                nameProvider = _nameProvider;
                this.serializationProvider = serializationProvider;
            }

            private void SetName(ReportItem reportItem, string template = null)
            {
                nameProvider.SetName(reportItem, template);
            }

            private void SetName(Grouping grouping, string template = null)
            {
                nameProvider.SetName(grouping, template);
            }

            /// <summary>
            /// Round-trips the item through its type's serializer, using a memory stream as UTF-8
            /// text. It then gives every report item in the copy a fresh name based on its type,
            /// and a fresh name to every grouping that already had one. It throws when no
            /// serializer is found, the output is empty, or the result is not a ReportItem.
            /// </summary>
            public ReportItem Copy(ReportItem reportItem)
            {
                if (reportItem == null)
                    return null;

                var type = reportItem.GetType();

                var serializer = serializationProvider.GetSerializer(type) as IComponentSerializationService;

                if (serializer == null)
                    throw new Exception(string.Format("Cannot get serializer for {0}.", type.FullName));

                string ss = string.Empty;

                using (var ms = new MemoryStream())
                {
                    serializer.Serialize(reportItem, ms);

                    // ASCIIEncoding.UTF8 is the inherited Encoding.UTF8 property, so the bytes are
                    // decoded as UTF-8.
                    ss = ASCIIEncoding.UTF8.GetString(ms.ToArray());
                }

                if (string.IsNullOrEmpty(ss))
                    throw new Exception(string.Format("Cannot serialize {0}.", type.FullName));

                var deserializedObject = serializer.Deserialize(new MemoryStream(ASCIIEncoding.UTF8.GetBytes(ss)))
                    as ReportItem;

                if (deserializedObject == null)
                    throw new Exception(string.Format("Cannot deserialize {0}.", type.FullName));

                ComponentTraversal.Traverse(deserializedObject, c =>
                {
                    if (c == null)
                        return;

                    if (c is ReportItem reportItemComponent)
                        SetName(reportItemComponent, null);

                    // Unnamed groupings keep no name; only named ones are renamed, so they do not
                    // collide with the source.
                    if (c.GetProperty("Grouping") is Grouping grouping &&
                        !string.IsNullOrEmpty(grouping.Name))
                    {
                        SetName(grouping, null);
                    }
                });

                return deserializedObject;
            }

            /// <summary>
            /// The member is placed in a temporary tablix's column hierarchy, and the whole tablix
            /// is copied. The single member is taken back out of the copy. The member's Parent is
            /// saved first and restored afterward, so the source stays attached where it was.
            /// </summary>
            public TablixMember Copy(TablixMember member)
            {
                if (member == null)
                    throw new ArgumentNullException(nameof(member));

                var parent = member.Parent;

                var dummyTablix = new Tablix { Name = "DummyForCopyingTablixMember" };

                dummyTablix.TablixColumnHierarchy.TablixMembers.Clear();
                dummyTablix.TablixColumnHierarchy.TablixMembers.Add(member);

                var copiedTablix = Copy(dummyTablix) as Tablix;

                if (copiedTablix == null || copiedTablix.TablixColumnHierarchy == null ||
                    copiedTablix.TablixColumnHierarchy.TablixMembers == null ||
                    copiedTablix.TablixColumnHierarchy.TablixMembers.Count != 1 ||
                    copiedTablix.TablixColumnHierarchy.TablixMembers[0] == null)
                {
                    throw new Exception(string.Format("Cannot copy {0}.", dummyTablix.GetType().FullName));
                }

                member.Parent = parent;

                return copiedTablix.TablixColumnHierarchy.TablixMembers[0];
            }

            /// <summary>
            /// Same wrapping as for members, with the row as the temporary tablix's only body row.
            /// The row's Parent is restored after copying.
            /// </summary>
            public TablixRow Copy(TablixRow row)
            {
                if (row == null)
                    throw new ArgumentNullException(nameof(row));

                var parent = row.Parent;

                var dummyTablix = new Tablix { Name = "DummyForCopyingTablixRow" };

                dummyTablix.TablixBody.TablixRows.Clear();
                dummyTablix.TablixBody.TablixRows.Add(row);

                var copiedTablix = Copy(dummyTablix) as Tablix;

                if (copiedTablix == null || copiedTablix.TablixBody == null ||
                    copiedTablix.TablixBody.TablixRows == null ||
                    copiedTablix.TablixBody.TablixRows.Count != 1 ||
                    copiedTablix.TablixBody.TablixRows[0] == null)
                {
                    throw new Exception(string.Format("Cannot copy {0}.", dummyTablix.GetType().FullName));
                }

                row.Parent = parent;

                return copiedTablix.TablixBody.TablixRows[0];
            }

            /// <summary>
            /// The cell needs a row as well as a tablix. A temporary row with a fixed height holds
            /// it, and the copy's single cell is returned. The cell's Parent is restored afterward.
            /// </summary>
            public TablixCell Copy(TablixCell cell)
            {
                if (cell == null)
                    throw new ArgumentNullException(nameof(cell));

                var parent = cell.Parent;

                var dummyTablix = new Tablix();

                dummyTablix.Name = "DummyForCopyingTablixCell";

                var dummyRow = new TablixRow
                {
                    Height = "0.25in"
                };

                dummyRow.TablixCells.Clear();
                dummyRow.TablixCells.Add(cell);

                dummyTablix.TablixBody.TablixRows.Clear();
                dummyTablix.TablixBody.TablixRows.Add(dummyRow);

                var copiedTablix = Copy(dummyTablix) as Tablix;

                if (copiedTablix == null || copiedTablix.TablixBody == null ||
                    copiedTablix.TablixBody.TablixRows == null ||
                    copiedTablix.TablixBody.TablixRows.Count != 1 ||
                    copiedTablix.TablixBody.TablixRows[0] == null ||
                    copiedTablix.TablixBody.TablixRows[0].TablixCells == null ||
                    copiedTablix.TablixBody.TablixRows[0].TablixCells.Count != 1 ||
                    copiedTablix.TablixBody.TablixRows[0].TablixCells[0] == null)
                {
                    throw new Exception(string.Format("Cannot copy {0}.", dummyTablix.GetType().FullName));
                }

                cell.Parent = parent;

                return copiedTablix.TablixBody.TablixRows[0].TablixCells[0];
            }
        }

        /// <summary>
        /// Collects log entries in call order; GetEntries returns a snapshot array.
        /// </summary>
        private class TransformationInfo
        {
            readonly List<TransformationInfoEntry> info;

            public TransformationInfo()
            {
                info = new List<TransformationInfoEntry>();
            }

            public TransformationInfoEntry[] GetEntries()
            {
                return info.ToArray();
            }

            /// <summary>
            /// Name and both type names must be non-empty. An empty error list is stored as null,
            /// and any errors are wrapped and turned into an array right away.
            /// </summary>
            public void Log(string name, string sourceType, string resultType, IEnumerable<Exception> errors)
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentException(nameof(name));

                if (string.IsNullOrEmpty(sourceType))
                    throw new ArgumentException(nameof(sourceType));

                if (string.IsNullOrEmpty(resultType))
                    throw new ArgumentException(nameof(resultType));

                IEnumerable<TransformationError> transformationErrors = null;

                if (errors != null && errors.Any())
                {
                    transformationErrors = errors.Select(e => new TransformationError(e));
                }

                info.Add(new TransformationInfoEntry
                {
                    Name = name,
                    SourceType = sourceType,
                    ResultType = resultType,
                    Errors = transformationErrors == null ? null : transformationErrors.ToArray()
                });
            }
        }

        #endregion
    }
}
