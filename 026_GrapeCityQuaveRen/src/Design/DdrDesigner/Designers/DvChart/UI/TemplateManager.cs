/*
 * Sets up a chart plot and its two axes for a chosen chart template. It reuses the caller's plot
 * and axes when they are given and creates defaults when they are not. ApplyTemplate first resets
 * or builds the plot and axes into a ChartTemplateContext. It then hands that context to one
 * per-template method, which sets chart type, subtype, config flags, axis scale and format. Those
 * methods share helpers that rebuild each value encoding into a fixed number of expressions, as a
 * flat SimpleField or as a ComplexField with named subfields, and that set grouping and sorting on
 * detail encodings. The caller gets back the context, whose BarOption is replaced only by the pie,
 * doughnut, pyramid and funnel templates.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using DataEngine = GrapeCity.Enterprise.Data;
using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
using DetailEncoding = GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding.DetailEncoding;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    /// <summary>
    /// Holds no state of its own. Each call works only on the plot and axes passed in or created
    /// during that call, so the same plot can be re-templated again and again.
    /// </summary>
    internal static class TemplateManager
    {
        #region Fields and properties
        /// <summary>
        /// Title given to an X axis that CreateTemplateContext has to create because none was
        /// passed in; an existing axis keeps its own title.
        /// </summary>
        private const string AxisXTitle = "Category";
        /// <summary>
        /// Title for a newly created Y axis, used the same way as the X title.
        /// </summary>
        private const string AxisYTitle = "Value";
        /// <summary>
        /// Name given to a plot built when no plot is passed in. New axes list the resolved plot's
        /// name in their Plots collection, so a fresh plot and fresh axes are tied together through
        /// this value.
        /// </summary>
        private const string PlotName = "Plot1";
        /// <summary>
        /// Border style written to plot, axis line and grid styles by CreateAxis and by the line,
        /// candlestick and high-low templates.
        /// </summary>
        private const string SolidBorderStyle = "Solid";

        /// <summary>
        /// Result of applying a template: the plot and axes that were actually modified, plus bar
        /// geometry options. The caller must use these references rather than its own arguments,
        /// because a null argument is replaced by a newly created object.
        /// </summary>
        internal class ChartTemplateContext
        {
            public Plot Plot { get; }
            public Axis AxisX { get; }
            public Axis AxisY { get; }
            /// <summary>
            /// Starts as a fresh BarOption and is overwritten only by the pie, doughnut, pyramid
            /// and funnel templates; every other template leaves this default.
            /// </summary>
            public BarOption BarOption { get; set; } = new BarOption();

            public ChartTemplateContext(Plot plot, Axis axisX, Axis axisY)
            {
                Plot = plot;
                AxisX = axisX;
                AxisY = axisY;
            }
        }
        #endregion

        #region Main method
        /// <summary>
        /// Entry point. The plot and axes are reset before the switch, so radial layout, swapped
        /// axes, inner radius, percentage scale or a hidden axis left by an earlier template do not
        /// leak into the new one. Stacked and percent variants share one method with their plain
        /// variant, which tells them apart by the type argument. An unknown template value throws
        /// ArgumentOutOfRangeException, but only after the passed plot and axes have already been
        /// reset.
        /// </summary>
        public static ChartTemplateContext ApplyTemplate(Plot plot, Axis axisX, Axis axisY, DvChartTemplateType type)
        {
            var context = CreateTemplateContext(plot, axisX, axisY);
            switch (type)
            {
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
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            return context;
        }
        #endregion

        #region Context methods
        /// <summary>
        /// Order matters: the plot is resolved first because a newly created axis needs plot.Name
        /// to link itself to that plot. Passed objects are reset in place and returned, so the
        /// caller's own instances are the ones later modified. For example, a null plot with an
        /// existing X axis gives a new plot named Plot1, while that X axis keeps its current Plots
        /// list.
        /// </summary>
        private static ChartTemplateContext CreateTemplateContext(Plot plot, Axis axisX, Axis axisY)
        {
            plot = plot?.ResetPlot() ?? CreatePlot();
            axisX = axisX?.ResetAxis() ?? CreateAxis(AxisXTitle, AxisType.X, plot.Name);
            axisY = axisY?.ResetAxis() ?? CreateAxis(AxisYTitle, AxisType.Y, plot.Name);
            return new ChartTemplateContext(plot, axisX, axisY);
        }

        /// <summary>
        /// Column gives a plain chart with ungrouped details, while ColumnStacked and ColumnPercent
        /// both give a stacked subtype with stack-grouped details. Each value encoding is cut to
        /// one expression. Shape and size field expressions are emptied, so those encodings map no
        /// data after this template.
        /// </summary>
        private static void ApplyColumnTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            PlotChartSubtype plotChartSubtype = type == DvChartTemplateType.Column
                                ? PlotChartSubtype.Plain
                                : PlotChartSubtype.Stacked;
            DetailEncoding.GroupType groupType = type == DvChartTemplateType.Column
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Column;
            context.Plot.PlotChartSubtype = plotChartSubtype;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            // Plain and stacked variants get a linear scale and ColumnPercent gets Percentage.
            // Format is assigned only in the percent case, so the other variants keep the axis's
            // existing Format.
            context.AxisY.Scale = type == DvChartTemplateType.ColumnPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
            if (type == DvChartTemplateType.ColumnPercent)
            {
                context.AxisY.Format = @"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Matches the column template step for step, including PlotChartType.Column, except that
        /// SwapAxes is set. Bar, BarStacked and BarPercent map to subtype, grouping and Y scale
        /// exactly as the column variants do.
        /// </summary>
        private static void ApplyBarTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            PlotChartSubtype plotChartSubtype = type == DvChartTemplateType.Bar
                                ? PlotChartSubtype.Plain
                                : PlotChartSubtype.Stacked;
            DetailEncoding.GroupType groupType = type == DvChartTemplateType.Bar
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Column;
            context.Plot.PlotChartSubtype = plotChartSubtype;
            // SwapAxes is the only difference from the column template. ResetPlot restores the
            // default value on the next application, so switching back to a column template undoes
            // it.
            context.Plot.Config.SwapAxes = true;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.BarPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
            if (type == DvChartTemplateType.BarPercent)
            {
                context.AxisY.Format = @"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Lines use a plain subtype and PrepareDetails' defaults, so any stack grouping or sort
        /// left on details by a previous template is cleared. A solid plot border and symbols are
        /// turned on. LineSmooth selects the smooth line aspect and Line the default one. Value
        /// encodings are trimmed to one expression each.
        /// </summary>
        private static void ApplyLineTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            context.Plot.Type = ChartType.Line;
            context.Plot.PlotChartType = PlotChartType.Line;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Config.Style.BorderStyle.Default = SolidBorderStyle;
            context.Plot.Config.Symbols = true;
            context.Plot.Config.LineAspect = type == DvChartTemplateType.LineSmooth ? LineAspect.Smooth : LineAspect.Default;

            context.AxisY.Scale = type == DvChartTemplateType.ColumnPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
        }

        /// <summary>
        /// Follows the column pattern. Area is plain with ungrouped details, AreaStacked and
        /// AreaPercent are stacked with stack grouping, and only AreaPercent uses a percentage Y
        /// scale formatted with "f".
        /// </summary>
        private static void ApplyAreaTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            PlotChartSubtype plotChartSubtype = type == DvChartTemplateType.Area
                                ? PlotChartSubtype.Plain
                                : PlotChartSubtype.Stacked;
            DetailEncoding.GroupType groupType = type == DvChartTemplateType.Area
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Type = ChartType.Area;
            context.Plot.PlotChartType = PlotChartType.Area;
            context.Plot.PlotChartSubtype = plotChartSubtype;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.AreaPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
            if (type == DvChartTemplateType.AreaPercent)
            {
                context.AxisY.Format = @"f";
            }
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Pie and doughnut are a radial, stacked Bar-type plot with PlotChartType Pie, and they
        /// differ only in InnerRadius: 0.5 for Doughnut, 0 for Pie. Details are always
        /// stack-grouped, and both axes use a percentage scale. The X axis is hidden through
        /// AxisPosition.None, and ResetAxis brings it back to Near on the next application.
        /// Category, shape and size encodings are emptied, and BarOption gets a fixed set of
        /// widths, neck height and overlap.
        /// </summary>
        private static void ApplyPieTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Pie;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;
            context.Plot.Config.Radial = true;
            context.Plot.Config.InnerRadius = type == DvChartTemplateType.Doughnut ? 0.5 : 0;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack);

            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisX.Position = AxisPosition.None;
            context.AxisY.Format = @"f";
            context.BarOption = new BarOption() {BottomWidth = 0.55, NeckHeight = 1, TopWidth = 0.55, Overlap = 0, Width = 1};

            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// A radial PolarColumn plot. Spiral is plain with ungrouped details, SpiralStacked and
        /// SpiralPercent are stacked with stack grouping, and only SpiralPercent gets the
        /// percentage Y scale and "f" format.
        /// </summary>
        private static void ApplySpiralTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            PlotChartSubtype plotChartSubtype = type == DvChartTemplateType.Spiral
                                ? PlotChartSubtype.Plain
                                : PlotChartSubtype.Stacked;
            DetailEncoding.GroupType groupType = type == DvChartTemplateType.Spiral
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Config.Radial = true;
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.PolarColumn;
            context.Plot.PlotChartSubtype = plotChartSubtype;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.SpiralPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
            if (type == DvChartTemplateType.SpiralPercent)
            {
                context.AxisY.Format = @"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Like the spiral template but uses PolarBar with swapped axes. Polar, PolarStacked and
        /// PolarPercent map to subtype, grouping and Y scale the same way the spiral variants do.
        /// </summary>
        private static void ApplyPolarTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            PlotChartSubtype plotChartSubtype = type == DvChartTemplateType.Polar
                                ? PlotChartSubtype.Plain
                                : PlotChartSubtype.Stacked;
            DetailEncoding.GroupType groupType = type == DvChartTemplateType.Polar
                ? DetailEncoding.GroupType.None
                : DetailEncoding.GroupType.Stack;

            context.Plot.Config.Radial = true;
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.PolarBar;
            context.Plot.PlotChartSubtype = plotChartSubtype;
            context.Plot.Config.SwapAxes = true;

            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, groupType);

            context.AxisY.Scale = type == DvChartTemplateType.PolarPercent ? ValueScaleType.Percentage : ValueScaleType.Linear;
            if (type == DvChartTemplateType.PolarPercent)
            {
                context.AxisY.Format = @"f";
            }

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// A stacked Bar-type plot with stack-grouped details sorted ascending, percentage scales
        /// on both axes, and cleared category, shape and size encodings. It also sets its own fixed
        /// BarOption. The funnel template is the same except for its descending sort and different
        /// BarOption numbers.
        /// </summary>
        private static void ApplyPyramidTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Pyramid;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack, SortType.Ascending);

            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisY.Format = @"f";
            context.BarOption = new BarOption() { BottomWidth = 0.9, NeckHeight = 0, TopWidth = 0, Overlap = 0, Width = 0};

            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Matches the pyramid setup but sorts details in descending order and uses its own widths:
        /// BottomWidth 0.3, TopWidth 0.9, Width 0.9.
        /// </summary>
        private static void ApplyFunnelTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Funnel;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Stacked;
            PrepareSimpleValues(context.Plot.Encodings.Values);
            PrepareDetails(context.Plot.Encodings.Details, DetailEncoding.GroupType.Stack, SortType.Descending);

            context.AxisX.Scale = ValueScaleType.Percentage;
            context.AxisY.Scale = ValueScaleType.Percentage;
            context.AxisY.Format = @"f";
            context.BarOption = new BarOption() { BottomWidth = 0.3, NeckHeight = 0, TopWidth = 0.9, Overlap = 0, Width = 0.9};

            context.Plot.Encodings.Category.Field.Value.Clear();
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// A plain Scatter-type plot in which each value encoding is padded or trimmed to exactly
        /// two expressions and symbols are drawn as dots. Only the shape encoding is cleared, so a
        /// size field stays mapped.
        /// </summary>
        private static void ApplyBubbleTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Scatter;
            context.Plot.PlotChartType = PlotChartType.Bubble;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            PrepareSimpleValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Config.SymbolShape = SymbolShape.Dot;
            context.Plot.Encodings.Shape.Field.Value.Clear();
        }

        /// <summary>
        /// Like the bubble template, it uses the Scatter chart type and two expressions per value
        /// encoding. It sets no symbol shape, so it keeps the default from ResetPlot or CreatePlot,
        /// and it clears both shape and size.
        /// </summary>
        private static void ApplyScatterTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Scatter;
            context.Plot.PlotChartType = PlotChartType.Scatter;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            PrepareSimpleValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// A plain Bar-type plot with swapped axes. Its values become ComplexFields with subfields
        /// "lower" and "upper", taken from the first two expressions of each value encoding. For
        /// example, items [Start, End, Extra] give lower = Start and upper = End, and Extra is
        /// dropped.
        /// </summary>
        private static void ApplyGanttTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Bar;
            context.Plot.PlotChartType = PlotChartType.Gantt;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            context.Plot.Config.SwapAxes = true;
            PrepareComplexValues(context.Plot.Encodings.Values, 2);
            PrepareDetails(context.Plot.Encodings.Details);
            
            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
        }

        /// <summary>
        /// Turns each value encoding into a ComplexField whose "high", "low", "open" and "close"
        /// come from its first four expressions in that order, with missing ones padded by an empty
        /// expression. Details, color, shape and size are all cleared, and the plot border is set
        /// to solid.
        /// </summary>
        private static void ApplyCandlestickTemplate(ChartTemplateContext context)
        {
            context.Plot.Type = ChartType.Candlestick;
            context.Plot.PlotChartType = PlotChartType.Candlestick;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            context.Plot.Config.Style.BorderStyle.Default = SolidBorderStyle;
            PrepareComplexValues(context.Plot.Encodings.Values, 4);

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
            context.Plot.Encodings.Details.Clear();
            context.Plot.Encodings.Color.Field.Value.Clear();
        }

        /// <summary>
        /// HighLowOpenClose builds four subfields (high, low, open, close) per value encoding and
        /// HighLowClose builds three (high, low, close). The Y axis line and the plot border are
        /// made solid. Details, color, shape and size are emptied as in the candlestick template.
        /// </summary>
        private static void ApplyHighLowOpenCloseTemplate(ChartTemplateContext context, DvChartTemplateType type)
        {
            context.Plot.Type = ChartType.HighLowOpenClose;
            context.Plot.PlotChartType = type == DvChartTemplateType.HighLowOpenClose
                ? PlotChartType.HighLowOpenClose
                : PlotChartType.HighLowClose;
            context.Plot.PlotChartSubtype = PlotChartSubtype.Plain;
            context.Plot.Config.Style.BorderStyle.Default = SolidBorderStyle;
            // The count passed here must be one that CreateComplexValues handles (2, 3 or 4); any
            // other value yields a null subfield dictionary.
            PrepareComplexValues(context.Plot.Encodings.Values, type == DvChartTemplateType.HighLowClose ? 3 : 4);

            context.AxisY.LineStyle.BorderStyle.Default = SolidBorderStyle;

            context.Plot.Encodings.Shape.Field.Value.Clear();
            context.Plot.Encodings.Size.Field.Value.Clear();
            context.Plot.Encodings.Details.Clear();
            context.Plot.Encodings.Color.Field.Value.Clear();
        }
        #endregion

        #region Helpers for context
        /// <summary>
        /// Builds an axis from defaults with the given title, no major or minor tick marks, and a
        /// link to one plot by name. Only a Y axis gets a major grid, drawn solid; both kinds get a
        /// solid axis line.
        /// </summary>
        private static Axis CreateAxis(string title, AxisType type, string plotName)
        {
            var result = new Axis(null).SetDefault();
            result.Type = type;
            result.Title = title;
            result.MajorTicks = TickMark.None;
            result.MinorTicks = TickMark.None;
            // The Plots list holds plot names, and this is how the new axis is linked to the plot
            // that CreateTemplateContext resolved.
            result.Plots = new System.Collections.ObjectModel.Collection<string>() {plotName};
            if (type == AxisType.Y)
            {
                result.MajorGrid = true;
                result.MajorGridStyle.BorderStyle.Default = SolidBorderStyle;
            }

            result.LineStyle.BorderStyle.Default = SolidBorderStyle;

            return result;
        }

        /// <summary>
        /// SetDefault runs after the initializer, on a plot that already has its name and Bar type.
        /// </summary>
        private static Plot CreatePlot()
        {
            return new Plot()
            {
                Name = PlotName, 
                Type = ChartType.Bar
            }.SetDefault();
        }

        /// <summary>
        /// Copies six config values from a freshly defaulted Plot onto the existing one: radial,
        /// swap axes, line aspect, inner radius, symbol shape and border style. Only some templates
        /// set these values, so without this reset a radial or swapped setting from the last
        /// template would carry into a template that never assigns it. The plot's name and
        /// encodings are kept, and every template then sets Type itself.
        /// </summary>
        private static Plot ResetPlot(this Plot plot)
        {
            var newPlot = new Plot().SetDefault();
            plot.Config.Radial = newPlot.Config.Radial;
            plot.Config.SwapAxes = newPlot.Config.SwapAxes;
            plot.Config.LineAspect = newPlot.Config.LineAspect;
            plot.Config.InnerRadius = newPlot.Config.InnerRadius;
            plot.Config.SymbolShape = newPlot.Config.SymbolShape;
            plot.Config.Style.BorderStyle.Default = newPlot.Config.Style.BorderStyle.Default;
            return plot;
        }

        /// <summary>
        /// Restores only the scale to Linear and the position to Near. Title, format, tick marks,
        /// Plots and every other axis setting keep their current values.
        /// </summary>
        private static Axis ResetAxis(this Axis axis)
        {
            axis.Scale = ValueScaleType.Linear;
            axis.Position = AxisPosition.Near;
            return axis;
        }

        /// <summary>
        /// Rebuilds each value encoding as a new encoding whose SimpleField holds exactly minCount
        /// expressions, taken in order from the old field items and padded by GetValues. Example
        /// with minCount 2: [X] becomes [X, empty], and [X, Y, Z] becomes [X, Y]. The new list is
        /// gathered first and swapped in after the loop, because the collection can't be cleared
        /// while it is being enumerated. Only the field expressions carry over.
        /// </summary>
        private static void PrepareSimpleValues(System.Collections.ObjectModel.Collection<ValueAggregateEncoding> values, int minCount = 1)
        {
            if(values.Count > 0)
            { 
                var simples = new System.Collections.ObjectModel.Collection<ValueAggregateEncoding>();
                foreach (var value in values)
                {
                    var field = GetValues(value, minCount).ToArray();
                    var simple = CreateValueAggregateEncoding(field);
                    simples.Add(simple);
                }
                values.Clear();
                values.AddRange(simples);
            }
        }

        /// <summary>
        /// Same rebuild as PrepareSimpleValues, but each encoding's first minCount expressions
        /// become named subfields of a ComplexField via CreateComplexValues. With minCount 4, items
        /// [H, L] give high = H and low = L, with open and close set to the empty expression.
        /// </summary>
        private static void PrepareComplexValues(System.Collections.ObjectModel.Collection<ValueAggregateEncoding> values, int minCount)
        {
            if (values.Count > 0)
            { 
                var complicated = new System.Collections.ObjectModel.Collection<ValueAggregateEncoding>();
                foreach (var value in values)
                {
                    var values1 = GetValues(value, minCount);
                    var complicatedFields = CreateComplexValues(values1, minCount);
                    var complicates = CreateValueAggregateEncoding(complicatedFields);
                    complicated.Add(complicates);
                }
                values.Clear();
                values.AddRange(complicated);
            }
        }

        /// <summary>
        /// Writes the same group and sort settings onto every detail encoding. With the defaults,
        /// both are reset to None, which is how the line, bubble, scatter and Gantt templates clear
        /// any stacking or ordering from an earlier template. An empty collection is left
        /// unchanged.
        /// </summary>
        private static void PrepareDetails(System.Collections.ObjectModel.Collection<DetailEncoding> details, 
            DetailEncoding.GroupType groupType = DetailEncoding.GroupType.None, 
            SortType sortType = SortType.None)
        {
            if (details.Count > 0)
            {
                foreach (var detail in details)
                {
                    detail.Group = groupType; 
                    detail.Sort = sortType;
                }
            }
        }
        #endregion

        #region Helpers for tempale
        /// <summary>
        /// Wraps an ordered expression array in a new encoding whose only set member is a
        /// SimpleField.
        /// </summary>
        private static ValueAggregateEncoding CreateValueAggregateEncoding(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] values)
        {
            var simple = new ValueAggregateEncoding()
            {
                Field = CreateSimpleField(values)
            };
            return simple;
        }
        /// <summary>
        /// Adds the expressions in array order, so a position in the array becomes the same
        /// position in the field.
        /// </summary>
        private static SimpleField CreateSimpleField(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo[] values)
        {
            var field = new SimpleField();
            values.ForEach(v => field.Value.Add(v));
            return field;
        }

        /// <summary>
        /// Overload for named subfields: the dictionary is placed in a ComplexField on a new
        /// encoding.
        /// </summary>
        private static ValueAggregateEncoding CreateValueAggregateEncoding(Dictionary<string, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> values)
        {
            var complicates = new ValueAggregateEncoding()
            {
                Field = CreateComplexField(values)
            };
            return complicates;
        }

        private static ComplexField CreateComplexField(Dictionary<string, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> val)
        {
            var field = new ComplexField()
            {
                Subfields = val
            };
            return field;
        }

        /// <summary>
        /// Reads the expressions of the encoding's field items and returns exactly minCount of
        /// them. Items beyond minCount are dropped, and missing positions are filled with
        /// ExpressionInfo.EmptyString. For example, three items with minCount 1 give a one-element
        /// list holding the first item, and no items with minCount 2 give two empty expressions.
        /// The result is always long enough for the fixed indexes that CreateComplexValues reads.
        /// </summary>
        private static List<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> GetValues(ValueAggregateEncoding value, int minCount)
        {
            var expressions = value.GetFieldItems().Select(i => i.Value).ToArray();
            var result = new List<DataEngine.Expressions.ExpressionInfo>();

            for (int index = 0; index < minCount; index++)
            {
                if (expressions.Length > index)
                {
                    result.Add(expressions[index]);
                }
                else
                {
                    result.Add(DataEngine.Expressions.ExpressionInfo.EmptyString);
                }
            }
            return result;
        }

        /// <summary>
        /// Maps positional expressions to named subfields by count: 2 gives lower and upper, 3
        /// gives high, low and close, and 4 gives high, low, open and close, always in that
        /// positional order. Any other count returns null. Every index is in range because
        /// GetValues supplies exactly minCount entries.
        /// </summary>
        private static Dictionary<string, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> CreateComplexValues(List<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo> fields, int minCount)
        {
            Dictionary<string, DataEngine.Expressions.ExpressionInfo> values = null;
            if (minCount == 2)
            {
                values = new Dictionary<string, DataEngine.Expressions.ExpressionInfo>()
                {
                    ["lower"] = fields[0],
                    ["upper"] = fields[1]
                };
            }
            if(minCount == 4)
            {
                values = new Dictionary<string, DataEngine.Expressions.ExpressionInfo>()
                {
                    ["high"] = fields[0],
                    ["low"] = fields[1],
                    ["open"] = fields[2],
                    ["close"] = fields[3]
                };
            }
            if(minCount == 3)
            {
                values = new Dictionary<string, DataEngine.Expressions.ExpressionInfo>()
                {
                    ["high"] = fields[0],
                    ["low"] = fields[1],
                    ["close"] = fields[2]
                };
            }
            return values;
        }
        #endregion
    }
}
