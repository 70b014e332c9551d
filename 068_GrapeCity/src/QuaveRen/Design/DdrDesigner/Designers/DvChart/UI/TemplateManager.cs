/*
 * Rewrites a chart plot and its X and Y axes in place so they match one chosen chart template,
 * such as column, pie, funnel, scatter or candlestick. ApplyTemplate first builds a
 * ChartTemplateContext. That step resets the plot and axes it was given, or creates defaults when
 * they are null. It then dispatches on the template type to one Apply method, which sets the chart
 * type, subtype, config flags, axis scale and format, and reshapes the value and detail encodings.
 * The caller receives the context, including a BarOption that only the pie, pyramid and funnel
 * templates fill in.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    /// <summary>
    /// Chart template manager.
    /// </summary>
    internal static class TemplateManager
    {
        /// <summary>
        /// x-axis title
        /// </summary>
        private const string AxisXTitle = "Category";

        /// <summary>
        /// y-axis title
        /// </summary>
        private const string AxisYTitle = "Value";

        /// <summary>
        /// plot name
        /// </summary>
        private const string PlotName = "Plot1";

        /// <summary>
        /// Solid border style
        /// </summary>
        private const string SolidBorderStyle = "Solid";

        /// <summary>
        /// Applies the selected template.
        /// </summary>
        /// <param name="plot">plot</param>
        /// <param name="axisX">x-axis</param>
        /// <param name="axisY">y-axis</param>
        /// <param name="type">template type</param>
        /// <returns>context after configuration action</returns>
        public static ChartTemplateContext ApplyTemplate(Plot plot, Axis axisX, Axis axisY, DvChartTemplateType type)
        {
            // The context is built before the type is checked, so an unrecognised type throws only
            // after the passed plot and axes have already been reset in place.
            var context = CreateTemplateContext(plot, axisX, axisY);
            switch (type)
            {
                // The stacked and percent variants of a family share one Apply method, which
                // branches on the exact type. Pyramid, funnel, bubble, scatter, gantt and
                // candlestick are single types and take no type argument.
                case DvChartTemplateType.Column:
                case DvChartTemplateType.ColumnStacked:
                case DvChartTemplateType.ColumnPercent:
                    ApplyColumnTemplate(context, type);
                    break;
                case DvChartTemplateType.Bar:
                case DvChartTemplateType.BarStacked:
                case DvChartTemplateType.BarPercent:
                    ApplyBarTemplate(context, type);
                    break;
                case DvChartTemplateType.Line:
                case DvChartTemplateType.LineSmooth:
                    ApplyLineTemplate(context, type);
                    break;
                case DvChartTemplateType.Area:
                case DvChartTemplateType.AreaStacked:
                case DvChartTemplateType.AreaPercent:
                    ApplyAreaTemplate(context, type);
                    break;
                case DvChartTemplateType.Pie:
                case DvChartTemplateType.Doughnut:
                    ApplyPieTemplate(context, type);
                    break;
                case DvChartTemplateType.Spiral:
                case DvChartTemplateType.SpiralStacked:
                case DvChartTemplateType.SpiralPercent:
                    ApplySpiralTemplate(context, type);
                    break;
                case DvChartTemplateType.Polar:
                case DvChartTemplateType.PolarStacked:
                case DvChartTemplateType.PolarPercent:
                    ApplyPolarTemplate(context, type);
                    break;
                case DvChartTemplateType.Pyramid:
                    ApplyPyramidTemplate(context);
                    break;
                case DvChartTemplateType.Funnel:
                    ApplyFunnelTemplate(context);
                    break;
                case DvChartTemplateType.Bubble:
                    ApplyBubbleTemplate(context);
                    break;
                case DvChartTemplateType.Scatter:
                    ApplyScatterTemplate(context);
                    break;
                case DvChartTemplateType.Gantt:
                    ApplyGanttTemplate(context);
                    break;
                case DvChartTemplateType.Candlestick:
                    ApplyCandlestickTemplate(context);
                    break;
                case DvChartTemplateType.HighLowClose:
                case DvChartTemplateType.HighLowOpenClose:
                    ApplyHighLowOpenCloseTemplate(context, type);
                    break;
                default:
                    // No Apply method runs for an unlisted enum value, so the partially reset plot
                    // and axes are left as they are when this throws.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }

            // The returned context holds the same Plot and Axis instances that were passed in,
            // when they were non-null, so the caller's objects are already updated.
            return context;
        }

        /// <summary>
        /// Creates the template context.
        /// </summary>
        /// <param name="plot">old plot</param>
        /// <param name="axisX">old axis X</param>
        /// <param name="axisY">old axis Y</param>
        /// <returns>template context</returns>
        private static ChartTemplateContext CreateTemplateContext(Plot plot, Axis axisX, Axis axisY)
        {
            // The plot must be resolved first, because both axes created below take its Name as
            // their only plot reference. ResetPlot mutates and returns the existing instance
            // rather than copying it.
            plot = plot?.ResetPlot() ?? CreatePlot();
            // Only a missing axis gets a fresh title and styling. An existing axis keeps its title
            // and only has its scale and position reset.
            axisX = axisX?.ResetAxis() ?? CreateAxis(AxisXTitle, AxisType.X, plot.Name);
            axisY = axisY?.ResetAxis() ?? CreateAxis(AxisYTitle, AxisType.Y, plot.Name);
            return new ChartTemplateContext(plot, axisX, axisY);
        }

        /// <summary>
        /// Applies the column chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyColumnTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // Only the plain Column type gets Plain and no grouping. ColumnStacked and
            // ColumnPercent both become Stacked with Stack grouping, and they differ only in the
            // Y-axis scale and format set below.
            var subtype = type == DvChartTemplateType.Column ? PlotChartSubtype.Plain : PlotChartSubtype.Stacked;
            var groupType = type == DvChartTemplateType.Column
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            // Column charts use the Bar chart type, with Column as the finer plot chart type.
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Column;
            context.Plot.PlotChartSubtype = subtype;

            // Each value encoding keeps just its first expression, so a value that held several
            // fields after a scatter or candlestick template shrinks back to one.
            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            // For example, ColumnPercent gives a Percentage scale plus the "f" format, while
            // Column and ColumnStacked give Linear. The format is set only in the percent case, so
            // otherwise whatever format the axis already had stays.
            context.AxisY.Scale = type == DvChartTemplateType.ColumnPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
            if (type == DvChartTemplateType.ColumnPercent)
            {
                context.AxisY.Format = (ExpressionInfo)"f";
            }

            // Shape and size encodings have no meaning for columns, so their field lists are
            // emptied rather than left over from a previous template.
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the bar chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyBarTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // Bars mirror the column logic: Bar is Plain with no grouping, and BarStacked and
            // BarPercent are Stacked with Stack grouping.
            var subtype = type == DvChartTemplateType.Bar ? PlotChartSubtype.Plain : PlotChartSubtype.Stacked;
            var groupType = type == DvChartTemplateType.Bar
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Column;
            context.Plot.PlotChartSubtype = subtype;
            // A bar chart is the column plot type with the axes swapped, which lays the columns
            // out horizontally. ResetPlot restores SwapAxes to the default, so other templates do
            // not inherit this flag.
            context.Plot.Config.SwapAxes = true;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.BarPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
            if (type == DvChartTemplateType.BarPercent)
            {
                context.AxisY.Format = (ExpressionInfo)"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the line chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyLineTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // Line templates are always Plain. Their details are reset to no grouping and no
            // sorting through the default arguments of PrepareDetails.
            context.Plot.Type = ChartType.Line;
            context.Plot.PlotChartType = PlotChartType.Line;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details);

            // Lines are drawn with a solid border style and point symbols turned on.
            context.Plot.Config.Style.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;
            context.Plot.Config.Symbols = true;
            // Line gives straight segments; LineSmooth is the only other type routed here and
            // gives smooth curves.
            context.Plot.Config.LineAspect = type == DvChartTemplateType.Line ? LineAspect.Linear : LineAspect.Smooth;
            context.AxisY.Scale = type == DvChartTemplateType.ColumnPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
        }

        /// <summary>
        /// Applies the area chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyAreaTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // Area follows the same pattern as column: Area is Plain and ungrouped, while
            // AreaStacked and AreaPercent are Stacked with Stack grouping.
            var subtype = type == DvChartTemplateType.Area ? PlotChartSubtype.Plain : PlotChartSubtype.Stacked;
            var groupType = type == DvChartTemplateType.Area
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Type = ChartType.Area;
            context.Plot.PlotChartType = PlotChartType.Area;
            context.Plot.PlotChartSubtype = subtype;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.AreaPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
            if (type == DvChartTemplateType.AreaPercent)
            {
                context.AxisY.Format = (ExpressionInfo)"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the pie chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyPieTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // A pie is a stacked bar chart drawn radially, so all slices share one stack whose
            // total forms the full circle.
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Pie;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;

            context.Plot.Config.Radial = true;
            // An inner radius of 0.5 cuts the centre out for a doughnut. A plain pie uses 0, a
            // full disc.
            context.Plot.Config.InnerRadius = type == DvChartTemplateType.Doughnut ? .5 : 0;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack);

            // Both axes use percentage scales so the stacked slices are shown as shares of the
            // whole. The category axis is hidden, because a pie has no visible axis line.
            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisX.Position = AxisPosition.None;
            context.AxisY.Format = (ExpressionInfo)"f";

            // These pie shape options are returned through the context for the caller to apply. A
            // width of 1 and an overlap of 0 let the slices fill the whole ring.
            context.BarOption = new BarOption
            {
                BottomWidth = .55,
                NeckHeight = 1,
                TopWidth = .55,
                Overlap = 0,
                Width = 1,
            };

            // Category is cleared as well as shape and size, so every value falls into one stack
            // instead of one stack per category.
            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the spiral chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplySpiralTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // A spiral is the polar column plot type drawn radially. Spiral is Plain, and
            // SpiralStacked and SpiralPercent are Stacked with Stack grouping.
            var subtype = type == DvChartTemplateType.Spiral ? PlotChartSubtype.Plain : PlotChartSubtype.Stacked;
            var groupType = type == DvChartTemplateType.Spiral
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            // The Radial flag is set here, and ResetPlot clears it again when a non-radial
            // template is applied next.
            context.Plot.Config.Radial = true;
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.PolarColumn;
            context.Plot.PlotChartSubtype = subtype;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.SpiralPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
            if (type == DvChartTemplateType.SpiralPercent)
            {
                context.AxisY.Format = (ExpressionInfo)"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the polar chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyPolarTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            // Polar uses the same plain-or-stacked split as spiral. It differs by using the polar
            // bar plot type with the axes swapped.
            var subtype = type == DvChartTemplateType.Polar ? PlotChartSubtype.Plain : PlotChartSubtype.Stacked;
            var groupType = type == DvChartTemplateType.Polar
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Config.Radial = true;
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.PolarBar;
            context.Plot.PlotChartSubtype = subtype;
            context.Plot.Config.SwapAxes = true;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.PolarPercent
                ? ValueScaleType.Percentage
                : ValueScaleType.Linear;
            if (type == DvChartTemplateType.PolarPercent)
            {
                context.AxisY.Format = (ExpressionInfo)"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the pyramid chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyPyramidTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Pyramid;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            // Pyramid details are stacked and sorted ascending, so every category forms a layer of
            // one stack.
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack, SortType.Ascending);

            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisY.Format = (ExpressionInfo)"f";

            // A top width of 0 and a bottom width of 0.9 give the tapering pyramid outline. This
            // option replaces whatever BarOption the context already had.
            context.BarOption = new BarOption
            {
                BottomWidth = .9,
                NeckHeight = 0,
                TopWidth = 0,
                Overlap = 0,
                Width = 0,
            };

            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the funnel chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyFunnelTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Funnel;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;

            PrepareSimpleValues(context.Plot.Encodings.Values, 1);
            // Funnel details are sorted descending, the reverse of the pyramid.
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack, SortType.Descending);

            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisY.Format = (ExpressionInfo)"f";

            // A top width of 0.9 narrowing to a bottom width of 0.3 gives the funnel shape, wide
            // at the top.
            context.BarOption = new BarOption
            {
                BottomWidth = .3,
                NeckHeight = 0,
                TopWidth = .9,
                Overlap = 0,
                Width = .9,
            };

            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the bubble chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyBubbleTemplate(ChartTemplateContext context)
        {
            // Bubbles use the scatter chart type, and each value encoding keeps two expressions,
            // padded when fewer exist.
            context.Plot.Type = ChartType.Scatter;
            context.Plot.PlotChartType = PlotChartType.Bubble;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            // The minimum of two means a value with only one expression gains a second slot filled
            // with ExpressionInfo.EmptyString.
            PrepareSimpleValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Config.Symbols = true;
            context.Plot.Config.SymbolShape = SymbolShape.Dot;

            // Unlike scatter, the bubble template keeps the Size encoding and clears only Shape,
            // because bubble size comes from that encoding.
            context.Plot.Encodings.Shape.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the scatter chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyScatterTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Scatter;
            context.Plot.PlotChartType = PlotChartType.Scatter;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            context.Plot.Config.Symbols = true;

            PrepareSimpleValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the gantt chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyGanttTemplate(ChartTemplateContext context)
        {
            // Gantt bars are horizontal because the axes are swapped, and each value is turned
            // into a two-part complex field.
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Gantt;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            context.Plot.Config.SwapAxes = true;

            // With a count of 2, CreateComplexValues maps the first two expressions to "lower" and
            // "upper", for example [Start, End] becomes lower=Start, upper=End.
            PrepareComplexValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Applies the candlestick chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        private static void ApplyCandlestickTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Candlestick;
            context.Plot.PlotChartType = PlotChartType.Candlestick;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            context.Plot.Config.Style.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;

            // A count of 4 maps the first four expressions in order to high, low, open and close.
            PrepareComplexValues(context.Plot.Encodings.Values, 4);

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
            // The whole details collection is emptied, not just regrouped, and the color field is
            // cleared too, so each candle is drawn from the values alone.
            context.Plot.Encodings.Details.Clear();
            context.Plot.Encodings.Color.Field.Value.Clear();
        }

        /// <summary>
        /// Apply the high low open close chart template.
        /// </summary>
        /// <param name="context">the chart template context</param>
        /// <param name="type">template type</param>
        private static void ApplyHighLowOpenCloseTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            context.Plot.Type = ChartType.HighLowOpenClose;
            // Both types share the HighLowOpenClose chart type and differ only in the plot chart
            // type and the number of value parts.
            context.Plot.PlotChartType = type == DvChartTemplateType.HighLowOpenClose
                ? PlotChartType.HighLowOpenClose
                : PlotChartType.HighLowClose;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;

            context.Plot.Config.Style.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;

            // HighLowClose takes 3 parts, keyed high, low and close, while HighLowOpenClose takes
            // 4, adding open in third position.
            PrepareComplexValues(context.Plot.Encodings.Values, type == DvChartTemplateType.HighLowClose ? 3 : 4);

            // This template is the only one that also sets the Y axis line to a solid border
            // style.
            context.AxisY.LineStyle.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
            context.Plot.Encodings.Details.Clear();
            context.Plot.Encodings.Color.Field.Value.Clear();
        }

        /// <summary>
        /// Creates the axis.
        /// </summary>
        /// <returns>new axis</returns>
        private static Axis CreateAxis(string title, AxisType type, string plotName)
        {
            // Creates a default axis bound to the named plot. It is used only when
            // CreateTemplateContext receives no axis.
            Axis axis = new Axis().SetDefault();
            axis.Type = type;
            axis.Title = (ExpressionInfo)title;
            axis.MajorTicks = TickMark.None;
            axis.MinorTicks = TickMark.None;
            // The axis references its plot by name, so the name passed in must match the plot's
            // Name for the axis to attach to it.
            axis.Plots = new Collection<string> { plotName };
            // Only the Y axis gets major grid lines, drawn solid. Both axes get a solid axis line.
            if (type == AxisType.Y)
            {
                axis.MajorGrid = true;
                axis.MajorGridStyle.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;
            }

            axis.LineStyle.BorderStyle.Default = (ExpressionInfo)SolidBorderStyle;
            return axis;
        }

        /// <summary>
        /// Creates the plot.
        /// </summary>
        /// <returns>new plot</returns>
        private static Plot CreatePlot()
        {
            // A new plot is named "Plot1" with the Bar chart type, and SetDefault runs after these
            // initializer values are set.
            var plot = new Plot { Name = PlotName, Type = ChartType.Bar }.SetDefault();
            return plot;
        }

        /// <summary>
        /// Resets the plot.
        /// </summary>
        /// <param name="plot">old plot</param>
        /// <returns>new plot</returns>
        private static Plot ResetPlot(this Plot plot)
        {
            // A freshly defaulted plot serves only as the source of default values. The six config
            // settings below are copied back onto the existing plot, which is returned.
            var newPlot = new Plot().SetDefault();
            plot.Config.Radial = newPlot.Config.Radial;
            plot.Config.SwapAxes = newPlot.Config.SwapAxes;
            plot.Config.LineAspect = newPlot.Config.LineAspect;
            plot.Config.InnerRadius = newPlot.Config.InnerRadius;
            plot.Config.SymbolShape = newPlot.Config.SymbolShape;
            // Other plot settings, including its encodings, are kept, so each Apply method must
            // set or clear whatever else its template depends on.
            plot.Config.Style.BorderStyle.Default = newPlot.Config.Style.BorderStyle.Default;
            return plot;
        }

        /// <summary>
        /// Resets the axis.
        /// </summary>
        /// <param name="axis">the old axis</param>
        /// <returns>the axis</returns>
        private static Axis ResetAxis(this Axis axis)
        {
            // Only Scale and Position are reset, to Linear and Near. Pie sets Position to None,
            // and this restores the axis when another template follows.
            axis.Scale = ValueScaleType.Linear;
            axis.Position = AxisPosition.Near;
            return axis;
        }

        /// <summary>
        /// Prepares the simple chart values.
        /// </summary>
        /// <param name="values">chart values</param>
        /// <param name="minCount">min count of values</param>
        private static void PrepareSimpleValues(Collection<ValueAggregateEncoding> values, int minCount = 1)
        {
            // An empty values collection is left empty, so no placeholder value encoding is added.
            if (values.Count > 0)
            {
                // New encodings are gathered in a separate collection because changing the
                // collection while the foreach walks it would break the enumeration.
                var newValues = new Collection<ValueAggregateEncoding>();
                foreach (var value in values)
                {
                    // Only the expressions carry over. Each replacement encoding gets a new
                    // SimpleField and is otherwise built with its constructor defaults, with
                    // exactly minCount expressions.
                    var newValue = CreateValueAggregateEncoding(GetValues(value, minCount).ToArray());
                    newValues.Add(newValue);
                }
                
                // The collection instance is cleared and refilled rather than replaced, so the
                // plot keeps the same Values collection object.
                values.Clear();
                values.AddRange(newValues);
            }
        }

        /// <summary>
        /// Prepares the complex chart values.
        /// </summary>
        /// <param name="values">chart values</param>
        /// <param name="minCount">min count of values</param>
        private static void PrepareComplexValues(Collection<ValueAggregateEncoding> values, int minCount)
        {
            // Same rebuild pattern as PrepareSimpleValues, but each value becomes a ComplexField
            // with named subfields.
            if (values.Count > 0)
            {
                var newValues = new Collection<ValueAggregateEncoding>();
                foreach (var value in values)
                {
                    // GetValues first pads or trims the expressions to exactly minCount, so
                    // CreateComplexValues can index positions 0 to minCount-1 without going out of
                    // range.
                    var newValue = CreateValueAggregateEncoding(
                        CreateComplexValues(GetValues(value, minCount), minCount));
                    newValues.Add(newValue);
                }
                
                values.Clear();
                values.AddRange(newValues);
            }
        }

        /// <summary>
        /// Prepare details.
        /// </summary>
        /// <param name="details">details</param>
        /// <param name="groupType">type group</param>
        /// <param name="sortType">sort type</param>
        private static void PrepareDetails(
            Collection<DetailEncoding> details,
            DetailEncoding.GroupType groupType = DetailEncoding.GroupType.None,
            SortType sortType = SortType.None)
        {
            // Every existing detail gets the same grouping and sort. With no arguments, both are
            // reset to None.
            if (details.Count > 0)
            {
                foreach (var item in details)
                {
                    item.Group = groupType;
                    item.Sort = sortType;
                }
            }
        }

        /// <summary>
        /// Creates the simple value aggregate encoding.
        /// </summary>
        /// <param name="values">values</param>
        /// <returns>simple value aggregate encoding</returns>
        private static ValueAggregateEncoding CreateValueAggregateEncoding(ExpressionInfo[] values)
        {
            // Wraps an ordered expression array in a plain single-list field. The overload taking
            // a dictionary builds the named complex form instead.
            return new ValueAggregateEncoding { Field = CreateSimpleField(values) };
        }

        /// <summary>
        /// Creates the simple field.
        /// </summary>
        /// <param name="values">fields</param>
        /// <returns>simple field</returns>
        private static SimpleField CreateSimpleField(ExpressionInfo[] values)
        {
            var field = new SimpleField();
            // Expressions are added in array order, so their positions match the order GetValues
            // produced.
            values.ForEach(v => field.Value.Add(v));
            return field;
        }

        /// <summary>
        /// Creates the complex value aggregate encoding.
        /// </summary>
        /// <param name="values">values</param>
        /// <returns>complex value aggregate encoding</returns>
        private static ValueAggregateEncoding CreateValueAggregateEncoding(Dictionary<string, ExpressionInfo> values)
        {
            return new ValueAggregateEncoding { Field = CreateComplexField(values) };
        }

        /// <summary>
        /// Creates the complex field.
        /// </summary>
        /// <param name="val">fields</param>
        /// <returns>complex field</returns>
        private static ComplexField CreateComplexField(Dictionary<string, ExpressionInfo> val)
        {
            // The dictionary is assigned directly as the subfield map, keyed by names such as
            // "high" or "lower".
            return new ComplexField { Subfields = val };
        }

        /// <summary>
        /// Gets the values of value encoding.
        /// </summary>
        /// <param name="value">value encoding</param>
        /// <param name="minCount">min count of fields</param>
        /// <returns>fields</returns>
        private static List<ExpressionInfo> GetValues(ValueAggregateEncoding value, int minCount)
        {
            // Produces exactly minCount expressions from the existing ones, keeping the leading
            // ones in order.
            var fields = value.GetExpressions();
            var list = new List<ExpressionInfo>();
            // Missing positions are padded with ExpressionInfo.EmptyString and extra expressions
            // are dropped. For example, [A, B, C] with a count of 2 gives [A, B], and [A] with a
            // count of 2 gives [A, EmptyString].
            for (var i = 0; i < minCount; i++)
            {
                if (fields.Length > i)
                {
                    list.Add(fields[i]);
                }
                else
                {
                    list.Add(ExpressionInfo.EmptyString);
                }
            }

            return list;
        }

        /// <summary>
        /// Creates the complex values.
        /// </summary>
        /// <param name="fields">fields</param>
        /// <param name="minCount">min count of fields</param>
        /// <returns>complex value encoding</returns>
        private static Dictionary<string, ExpressionInfo> CreateComplexValues(
            List<ExpressionInfo> fields,
            int minCount)
        {
            // The subfield keys depend only on the count. 2 gives lower and upper, 3 gives high,
            // low and close, and 4 gives high, low, open and close, taken from the fields in that
            // positional order.
            Dictionary<string, ExpressionInfo> value = null;
            if (minCount == 2)
            {
                value = new Dictionary<string, ExpressionInfo> { { "lower", fields[0] }, { "upper", fields[1] } };
            }

            // The three checks are separate ifs, and at most one can match, because each compares
            // the count to a different number.
            if (minCount == 4)
            {
                value = new Dictionary<string, ExpressionInfo>
                {
                    { "high", fields[0] }, { "low", fields[1] }, { "open", fields[2] }, { "close", fields[3] }
                };
            }

            if (minCount == 3)
            {
                value = new Dictionary<string, ExpressionInfo>
                {
                    { "high", fields[0] }, { "low", fields[1] }, { "close", fields[2] }
                };
            }

            // For a count other than 2, 3 or 4, no branch runs and the result is null.
            return value;
        }

        /// <summary>
        /// Chart template context.
        /// </summary>
        internal class ChartTemplateContext
        {
            /// <summary>
            /// Initializes the new instance of <see cref="ChartTemplateContext"/>.
            /// </summary>
            /// <param name="plot">plot</param>
            /// <param name="axisX">x-axis</param>
            /// <param name="axisY">y-axis</param>
            public ChartTemplateContext(Plot plot, Axis axisX, Axis axisY)
            {
                // The plot and axes are get-only and set once here. Templates change their
                // properties but never swap the instances, while BarOption starts as a new default
                // and may be replaced.
                Plot = plot;
                AxisX = axisX;
                AxisY = axisY;
            }

            /// <summary>
            /// Gets the plot.
            /// </summary>
            public Plot Plot { get; }

            /// <summary>
            /// Gets the x-axis.
            /// </summary>
            public Axis AxisX { get; }

            /// <summary>
            /// Gets the y-axis.
            /// </summary>
            public Axis AxisY { get; }

            /// <summary>
            /// Gets or set the BarOption.
            /// </summary>
            public BarOption BarOption { get; set; } = new BarOption();
        }
    }
}
